/*
 * Renders the document section of a benefit form from a list of PrestacionDocumento_TO rows,
 * followed by the browser script that acts on those rows. After an inline stylesheet, a non-null
 * ViewBag.MensajeError replaces the whole list with a red alert. Otherwise each row gets a
 * container whose id the script uses to find that row's file input and name box. Each row's Existe
 * value decides which buttons start disabled. The script always follows, and its upload, view and
 * delete calls go to controller actions whose URLs Url.Action resolves on the server while the
 * page renders.
 */
#pragma warning disable 1591
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
    // Each pair ties a SHA256 hash to an app-relative source path: one for this view and one for
    // the PE area's _ViewImports. An edit to either source can therefore be detected against this
    // class.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"125a8371ca00fdc28522c78a3d0a1d25dc50de266cd9a84a8c326c4e4b508d9a", @"/Areas/PE/Views/Shared/_PrestacionDocumentos.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Shared/_PrestacionDocumentos.cshtml")]
    #nullable restore
    internal sealed class Areas_PE_Views_Shared__PrestacionDocumentos : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<System.Collections.Generic.List<FendaNo.Modelo.PE.TO.PrestacionDocumento_TO>>
    #nullable disable
    {
        #nullable restore
        /// <summary>
        /// The properties marked with RazorInject are filled in by the view activator before
        /// ExecuteAsync runs. Only Url and Html are used in this view.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        #nullable disable
        #nullable restore
        /// <summary>
        /// Url.Action is called with an action name alone, so the links use the controller and area
        /// of the current request.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        #nullable disable
        #nullable restore
        /// <summary>
        /// Typed to the same list as the model. Only Html.Hidden is called, to carry one URL per
        /// row.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<System.Collections.Generic.List<FendaNo.Modelo.PE.TO.PrestacionDocumento_TO>> Html { get; private set; }
        #nullable disable
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole response in order with no awaits, which is why the async-without-await
        /// warning is switched off around it. Every branch below only decides which literals and
        /// values get appended.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The stylesheet is split over several WriteLiteral calls, and the splits fall inside
            // words, for example "border-bottom-righ" ending here and "t-radius" starting the next
            // chunk. The chunks only form valid CSS when they are written back to back in this
            // order.
            WriteLiteral("<style>\r\n    .box01 {\r\n        color: black;\r\n        display: flex;\r\n        align-items: flex-end;\r\n        margin-top: 8px;\r\n        margin-bottom: 8px;\r\n        border: 1px solid black;\r\n        border-radius: 5px;\r\n        padding: 10px;\r\n    }\r\n\r\n\r\n    .box02 {\r\n        width: 25%;\r\n        height: 40px;\r\n        display: flex;\r\n        align-items: center;\r\n    }\r\n\r\n\r\n\r\n    .box03 {\r\n        width: 50%;\r\n        height: 40px;\r\n    }\r\n\r\n    .box04 {\r\n        width: 25%;\r\n        height: 40px;\r\n    }\r\n\r\n    /*box 2*/\r\n    .documentoTipoTexto {\r\n        flex: 1;\r\n        height: 40px;\r\n        line-height: 40px;\r\n        text-align: left;\r\n        font-weight: bold;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n\r\n    .documentoTipoIcon {\r\n        height: 20px;\r\n        width: 20px;\r\n        display: flex;\r\n        padding-right: 5px;\r\n        align-items: center;\r\n        justify-content: center;\r\n        background-color: white;\r\n        cursor: pointer;\r\n        border-bottom-righ");
            WriteLiteral(@"t-radius: 0px;
        border-top-right-radius: 0px;
    }
    /*box 2*/

    /*box 3*/
    .documentoAdjuntoTexto {
        width: 100%;
        max-width: 100%;
        height: 40px;
        text-align: left;
        border-bottom-left-radius: 0px;
        border-top-left-radius: 0px;
        border-bottom-right-radius: 0px;
        border-top-right-radius: 0px;
    }
    /*box 3*/

    /*box 4*/
    .documentoBotonesIcon {
        width: 50px;
        height: 40px;
        text-align: center;
        vertical-align: middle;
        border-bottom-left-radius: 0px;
        border-top-left-radius: 0px;
        border-bottom-right-radius: 0px;
        border-top-right-radius: 0px;
    }

    .documentoBotonesTextoIcon {
        height: 40px;
        text-align: center;
        vertical-align: middle;
        border-bottom-left-radius: 0px;
        border-top-left-radius: 0px;
        border-bottom-right-radius: 0px;
        border-top-right-radius: 0px;
    }

    .docum");
            // This chunk continues the class name cut off at the end of the previous one. It also
            // holds the view-button colours and the dropdown styles.
            WriteLiteral(@"entoBotonesVer {
        background-color: black;
    }

        .documentoBotonesVer:hover {
            background-color: #212121;
        }

    .documentoBotonesCriterios {
        width: 100%;
        max-width: 45%;
        height: 40px;
        border-bottom-left-radius: 0px;
        border-top-left-radius: 0px;
        border-bottom-right-radius: 4px !important;
        border-top-right-radius: 4px !important;
    }

    .selectCumpleDdownToggle {
        width: 100%;
        height: 40px;
        font-size: 15px;
        padding: 5px;
        text-decoration: none;
        background-color: #ffffff;
        display: inline-block;
        border: 1px solid #000000;
        margin-bottom: -1px;
    }

    .selectCumpleDdownMenu {
        font-size: 15px;
        margin: 0;
        list-style: none;
        white-space: nowrap;
        border: 1px solid black;
        padding: 10px;
        background-color: #ffffff;
        width: 300px;
        height: 150px;
  ");
            // The check-icon, times-icon and slash-icon classes set the colour and size of the
            // three status badges chosen per row further down.
            WriteLiteral(@"      max-height: 150px;
        overflow: auto;
    }

    .iconoWidth {
        width: 100%;
    }

    .iconoCumple {
        color: green;
    }

    .iconoNoCumple {
        color: red;
    }

    .iconoSinEvaluar {
        color: black;
    }

    .check-icon {
        color: green; /* Cambia el color de la marca de verificación según sea necesario */
        width: 24px; /* Ajusta el ancho según sea necesario */
        height: 24px; /* Ajusta la altura según sea necesario */
    }

    .times-icon {
        color: red; /* Cambia el color de la marca de verificación según sea necesario */
        width: 15px; /* Ajusta el ancho según sea necesario */
        height: 15px; /* Ajusta la altura según sea necesario */
    }

    .slash-icon {
        color: black; /* Cambia el color de la barra inclinada según sea necesario */
        width: 15px; /* Ajusta el ancho según sea necesario */
        height: 15px; /* Ajusta la altura según sea necesario */
    }




   ");
            // Closes the style element. Everything after this point depends on the error and model
            // checks.
            WriteLiteral(" /*box 4*/\r\n</style>\r\n");
 // With an error message present, only the alert is written and the list is skipped entirely. The
 // script block at the end is still emitted, because it sits outside this if/else.
 if (ViewBag.MensajeError != null)
{
            WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
                            // The message goes through Write, which HTML-encodes it before it is
                            // placed inside the alert.
                            Write(ViewBag.MensajeError);
            WriteLiteral("\r\n    </div>\r\n");
}
else
{
            WriteLiteral(@"    <div class=""divider-10""></div>
    <div class=""separator""></div>
    <div class=""row"">
        <div class=""col-sm-12"">
            <div class=""form-group"">
                <label class=""FormaEtiquetaOpcional""><strong>Documentos</strong></label>
            </div>
        </div>
    </div>
");
     // A null model still leaves the "Documentos" heading written above, but no row wrapper. An
     // empty list writes the wrapper with no boxes inside.
     if (Model != null)
    {
            WriteLiteral("        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
                 foreach (var item in Model)
                {
                    // These two switches are written as bare attributes inside the button tags,
                    // and an empty string adds nothing. With Existe equal to 1, disabled1 is
                    // "disabled", so Seleccionar is off while view and delete are on, and the name
                    // box shows NombreOriginal. Any other Existe value, including 0, reverses this
                    // and leaves the name box empty.
                    string disabled1;
                    string disabled2;
                    string fileName;
                    if (item.Existe == 1)
                    {
                        disabled1 = "disabled";
                        disabled2 = "";
                        fileName = item.NombreOriginal;
                    }
                    else
                    {
                        disabled1 = "";
                        disabled2 = "disabled";
                        fileName = "";
                    }
            WriteLiteral("                    <div class=\"box01 input-group\"");
            // Builds the container id from the literal "documento" plus CodTipoDocumento, so type
            // 7 gives id="documento7". The script finds each row only by this id, so each
            // CodTipoDocumento needs to appear once in the list for the lookup to reach the
            // intended row.
            BeginWriteAttribute("id", " id=\"", 5347, "\"", 5385, 2);
            WriteAttributeValue("", 5352, "documento", 5352, 9, true);
WriteAttributeValue("", 5361, item.CodTipoDocumento, 5361, 24, false);
            EndWriteAttribute();
            WriteLiteral(">\r\n                        <div class=\"box02\">\r\n                            <span class=\"input-group-addon documentoTipoTexto\">\r\n                                <span class=\"text-danger\">");
                                                    // The red asterisk appears only when EsObligatorio
                                                    // is exactly "S". Any other value, null included,
                                                    // writes an empty string.
                                                    Write(item.EsObligatorio == "S" ? "*" : "");
            WriteLiteral("</span>");
                                                                                          Write(item.TipoDocumento);
            WriteLiteral("\r\n                            </span>\r\n                            <span class=\"input-group-addon documentoTipoIcon\" data-toggle=\"popover\" title=\"Información\" data-content=\"");
                                                                                                                                                                       // Observaciones fills the popover's data-content
                                                                                                                                                                       // attribute. Write encodes it, so quotes in the text
                                                                                                                                                                       // cannot end the attribute early.
                                                                                                                                                                       Write(item.Observaciones);
            WriteLiteral(@""">
                                <svg fill=""#000000"" version=""1.1"" id=""Capa_1"" xmlns=""http://www.w3.org/2000/svg"" xmlns:xlink=""http://www.w3.org/1999/xlink""
                                     width=""20px"" height=""20px"" viewBox=""0 0 416.979 416.979""
                                     xml:space=""preserve"">
                                <g>
                                <path d=""M356.004,61.156c-81.37-81.47-213.377-81.551-294.848-0.182c-81.47,81.371-81.552,213.379-0.181,294.85
                                  c81.369,81.47,213.378,81.551,294.849,0.181C437.293,274.636,437.375,142.626,356.004,61.156z M237.6,340.786
                                  c0,3.217-2.607,5.822-5.822,5.822h-46.576c-3.215,0-5.822-2.605-5.822-5.822V167.885c0-3.217,2.607-5.822,5.822-5.822h46.576
                                  c3.215,0,5.822,2.604,5.822,5.822V340.786z M208.49,137.901c-18.618,0-33.766-15.146-33.766-33.765
                                  c0-18.617,15.147-33.766,33.766-33.766c18.619,0,33.766,15.148,33.766");
            WriteLiteral(@",33.766C242.256,122.755,227.107,137.901,208.49,137.901z"" />
                                                      </g>
                                            </svg>

                            </span>

                        </div>
                        <div class=""box03"">
                            <div class=""d-none"">
                                <input id=""file"" type=""file"" name=""file"" accept="".pdf""");
            // The change handler receives both codes without quotes. For CodPrestacionEconomica 15
            // and CodTipoDocumento 7 it is written as onchange="SeleccionarArchivo(15, 7);", the
            // space after the comma coming from the prefix given for the second value.
            BeginWriteAttribute("onchange", " onchange=\"", 7281, "\"", 7365, 5);
            WriteAttributeValue("", 7292, "SeleccionarArchivo(", 7292, 19, true);
WriteAttributeValue("", 7311, item.CodPrestacionEconomica, 7311, 28, false);
            WriteAttributeValue("", 7339, ",", 7339, 1, true);
WriteAttributeValue(" ", 7340, item.CodTipoDocumento, 7341, 22, false);
            WriteAttributeValue("", 7363, ");", 7363, 2, true);
            EndWriteAttribute();
            // The visible name box is always disabled, so the user cannot type in it. It only
            // changes through the row's value or through SeleccionarArchivo setting it after a
            // file is picked.
            WriteLiteral(">\r\n                            </div>\r\n                            <input class=\"form-control documentoAdjuntoTexto\" id=\"fileText\" type=\"text\" name=\"fileText\"");
            BeginWriteAttribute("value", " value=\"", 7524, "\"", 7541, 1);
WriteAttributeValue("", 7532, fileName, 7532, 9, false);
            EndWriteAttribute();
            WriteLiteral(" disabled=\"disabled\">\r\n                        </div>\r\n                        <div class=\"box04\">\r\n                            <div class=\"input-group-btn\">\r\n                                ");
                           // The hidden field's name joins the two codes with no separator, so 15
                           // and 7 give "RedirectTo157". Html.Hidden also uses that name as the
                           // element id, which is what MostrarDocumento reads. Its value is the
                           // CargarDocumentoSP URL with both codes as route values.
                           Write(Html.Hidden("RedirectTo" + item.CodPrestacionEconomica.ToString() + item.CodTipoDocumento.ToString(), Url.Action("CargarDocumentoSP", new { CodPrestacionEconomica = item.CodPrestacionEconomica, CodTipoDocumento = item.CodTipoDocumento })));
            WriteLiteral("\r\n                                <button class=\"btn btn-primary solicitud-campo documentoBotonesTextoIcon\" type=\"button\"");
            // Seleccionar gets only the type code, because it just needs to find the row container
            // and click its hidden file input.
            BeginWriteAttribute("onclick", " onclick=\"", 8071, "\"", 8117, 3);
            WriteAttributeValue("", 8081, "Seleccionar(", 8081, 12, true);
WriteAttributeValue("", 8093, item.CodTipoDocumento, 8093, 22, false);
            WriteAttributeValue("", 8115, ");", 8115, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
                                                                                                                                                // disabled1 lands right after the onclick attribute,
                                                                                                                                                // making this button inactive when the row already
                                                                                                                                                // has a stored file.
                                                                                                                                                Write(disabled1);
            WriteLiteral(">\r\n                                    Seleccionar\r\n                                </button>\r\n                                <button class=\"btn solicitud-campo documentoBotonesIcon documentoBotonesVer\" type=\"button\"");
            // The view button passes both codes so the script can rebuild the hidden field's id.
            // disabled2 keeps the button off when the row has no file.
            BeginWriteAttribute("onclick", " onclick=\"", 8346, "\"", 8427, 5);
            WriteAttributeValue("", 8356, "MostrarDocumento(", 8356, 17, true);
WriteAttributeValue("", 8373, item.CodPrestacionEconomica, 8373, 28, false);
            WriteAttributeValue("", 8401, ",", 8401, 1, true);
WriteAttributeValue(" ", 8402, item.CodTipoDocumento, 8403, 22, false);
            WriteAttributeValue("", 8425, ");", 8425, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
                                                                                                                                                                      Write(disabled2);
            WriteLiteral(@" style=""padding:2px"">
                                    <span>
                                        <svg version=""1.0"" xmlns=""http://www.w3.org/2000/svg""
                                             width=""1480.000000pt"" height=""662.000000pt"" viewBox=""0 0 1280.000000 662.000000""
                                             preserveAspectRatio=""xMidYMid meet"">
                                            <metadata>
                                                Created by potrace 1.15, written by Peter Selinger 2001-2017
                                            </metadata>
                                            <g transform=""translate(0.000000,662.000000) scale(0.100000,-0.100000)""
                                               fill=""#808080"" stroke=""none"">
                                                <path d=""M6330 6609 c-1718 -102 -3518 -884 -5200 -2260 -336 -274 -685 -593
-956 -873 l-173 -178 91 -99 c144 -156 523 -517 803 -764 1394 -1232 2845
-2012 4275 -2299 486 -97 816 -130 132");
            WriteLiteral(@"0 -130 383 -1 517 7 845 49 1372 176
2726 781 3982 1781 517 411 1037 915 1406 1362 l78 93 -27 32 c-463 555 -984
1081 -1491 1504 -1537 1283 -3211 1885 -4953 1782z m464 -584 c362 -42 679
-139 1002 -304 957 -491 1538 -1464 1501 -2511 -22 -585 -223 -1125 -593
-1590 -87 -109 -314 -336 -424 -424 -403 -322 -876 -525 -1410 -607 -214 -33
-590 -33 -810 0 -560 83 -1055 305 -1470 656 -119 101 -310 302 -403 423 -298
389 -481 840 -542 1332 -30 243 -15 583 35 831 237 1162 1221 2047 2440 2193
160 19 514 20 674 1z"" />
                                                <path d=""M6325 4819 c-557 -58 -1040 -395 -1274 -889 -180 -380 -196 -802 -47
-1188 166 -430 522 -771 959 -917 203 -68 276 -79 527 -79 212 0 232 1 345 28
147 34 230 64 360 126 437 210 750 611 852 1090 28 130 25 469 -4 600 -58 259
-165 475 -334 677 -331 394 -863 606 -1384 552z"" />
                                            </g>
                                        </svg>
                                    </span>
                                </bu");
            WriteLiteral("tton>\r\n");
            WriteLiteral("                                <button class=\"btn btn-danger solicitud-campo documentoBotonesIcon\" type=\"button\"");
            // The delete button uses the same two-code call shape and the same disabled2 switch as
            // the view button, so viewing and deleting are enabled together.
            BeginWriteAttribute("onclick", " onclick=\"", 10878, "\"", 10960, 5);
            WriteAttributeValue("", 10888, "EliminarDocumento(", 10888, 18, true);
WriteAttributeValue("", 10906, item.CodPrestacionEconomica, 10906, 28, false);
            WriteAttributeValue("", 10934, ",", 10934, 1, true);
WriteAttributeValue(" ", 10935, item.CodTipoDocumento, 10936, 22, false);
            WriteAttributeValue("", 10958, ");", 10958, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
                                                                                                                                                                           Write(disabled2);
            WriteLiteral(@" style=""padding:2px"">
                                    <span>
                                        <svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round"" class=""feather feather-trash-2""><polyline points=""3 6 5 6 21 6""></polyline><path d=""M19 6v14a2 2 0 0 1-2 2H7a2 2 0 0 1-2-2V6m3 0V4a2 2 0 0 1 2-2h4a2 2 0 0 1 2 2v2""></path><line x1=""10"" y1=""11"" x2=""10"" y2=""17""></line><line x1=""14"" y1=""11"" x2=""14"" y2=""17""></line></svg>
                                    </span>
                                </button>
");
                                // EsValido picks one of three badges: "S" shows the green check,
                                // "N" shows the red cross, and any other value, null included,
                                // shows the neutral lines icon. None of these buttons has a click
                                // handler here; they only display the status.
                                if (item.EsValido == "S")
                                { 
            WriteLiteral("                                    <button class=\"btn btn-default solicitud-campo\" type=\"button\" title=\"Cumple/No cumple\">\r\n                                        <span class=\"check-icon\">\r\n                                            <svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\" width=\"24\" height=\"24\">\r\n                                                <path fill=\"currentColor\" d=\"M9 16.2l-4.8-4.8-1.4 1.4 6.2 6.2 13.4-13.4-1.4-1.4z\" />\r\n                                            </svg>\r\n                                        </span>\r\n                                    </button>\r\n");
                                }
                                else if (item.EsValido == "N")
                                { 
            WriteLiteral("                                    <button class=\"btn btn-default solicitud-campo\" type=\"button\" title=\"Cumple/No cumple\">\r\n                                        <span class=\"times-icon\">\r\n                                            <svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\" width=\"15\" height=\"15\">\r\n                                                <path fill=\"currentColor\" d=\"M19.708 17.294l-5.292-5.292 5.292-5.292-1.414-1.414-5.292 5.292-5.292-5.292-1.414 1.414 5.292 5.292-5.292 5.292 1.414 1.414 5.292-5.292 5.292 5.292 1.414-1.414z\" />\r\n                                            </svg>\r\n                                        </span>\r\n                                    </button>\r\n");
                                }
                                else
                                { 
            WriteLiteral("                                    <button class=\"btn btn-default solicitud-campo\" type=\"button\" title=\"Cumple/No cumple\">\r\n                                        <span class=\"slash-icon\">\r\n                                            <svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\" width=\"15\" height=\"15\">\r\n                                                <path fill=\"currentColor\" d=\"M5 4h14v2H5zM5 10h14v2H5zM5 16h14v2H5z\" />\r\n                                            </svg>\r\n                                        </span>\r\n\r\n                                    </button>\r\n");
                                }
            // Closes the button group, box04 and the row container for this item before the loop
            // moves to the next document.
            WriteLiteral("                            </div>\r\n                        </div>\r\n                    </div>\r\n");
                }
            WriteLiteral("            </div>\r\n        </div>\r\n");
    }
}
            // Seleccionar opens the hidden picker by clicking it. SeleccionarArchivo keeps only
            // the text after the last backslash, because browsers report a placeholder path such
            // as C:\fakepath\name.pdf. It then starts the upload at once, with no separate confirm
            // step. SubirDocumento stops with a warning when no file is selected.
            WriteLiteral(@"
<script>
    function Seleccionar(codTipoDocumento) {
        $(""#documento"" + codTipoDocumento).find(""input[type='file']"").click();
    }

    function SeleccionarArchivo(codPrestacion, codTipoDocumento) {
        var filename = $(""#documento"" + codTipoDocumento).find(""input[type='file']"").val().split('\\').pop();
        $(""#documento"" + codTipoDocumento).find(""input[id='fileText']"").val(filename);
        SubirDocumento(codPrestacion, codTipoDocumento);
    }

    function SubirDocumento(codPrestacion, codTipoDocumento) {
        if (window.FormData !== undefined) {
            var fileUpload = $(""#documento"" + codTipoDocumento).find(""input[type='file']"").get(0);
            if (fileUpload.files.length == 0) {
                Alerta(""Debe seleccionar un archivo primero"", ""warning"");
                return;
            }

            var files = fileUpload.files;
            var fileData = new FormData();
            fileData.append(files[0].name, files[0]);
            fileData.appe");
            // The file goes into FormData under its own file name as the key, next to
            // CodPrestacion and CodTipoDocumento. The loading class added to the body is removed
            // in both the success and error callbacks.
            WriteLiteral("nd(\'CodPrestacion\', codPrestacion);\r\n            fileData.append(\'CodTipoDocumento\', codTipoDocumento);\r\n\r\n            $(\"body\").addClass(\"loading\");\r\n            $.ajax({\r\n                url: \'");
                 // The upload URL is resolved once on the server and embedded as a literal string
                 // in the script.
                 Write(Url.Action("GuardarDocumentoSP"));
            // With contentType and processData both false, jQuery sends the FormData untouched,
            // and the browser sets the multipart boundary itself. On success, esValido equal to 1
            // triggers CargarDocumentos and an info alert. Otherwise the warning text is taken
            // from Mensaje if defined, or else from mensaje, so either casing of the reply field
            // works.
            WriteLiteral(@"',
                type: ""POST"",
                contentType: false,
                processData: false,
                data: fileData,
                success: function (result) {
                    $(""body"").removeClass(""loading"");
                    if (result.esValido == 1) {
                        CargarDocumentos();
                        Alerta(""Se cargo el documento exitosamente"", ""info"");
                    }
                    else {
                        if(result.Mensaje != undefined) Alerta(result.Mensaje, ""warning"");
                        else Alerta(result.mensaje, ""warning"");
                    }
                },
                error: function (err) {
                    $(""body"").removeClass(""loading"");
                    Alerta(err.statusText, ""error"");
                }
            });
        }
        else {
            Alerta(""FormData is not supported."", ""error"");
        }
    }

    function EliminarDocumento(codPrestacion, codTipoDocumento) ");
            // The delete request is only sent from inside the Confirmar callback, so nothing
            // happens unless the user confirms.
            WriteLiteral("{\r\n        Confirmar(\"¿Esta seguro de eliminar el documento?\", function () {\r\n            $.post(\'");
                       Write(Url.Action("EliminarDocumentoSP"));
            // The delete sends the codes as query parameters named codPrestacionEconomica and
            // codTipoDocumento, and it has no error callback. MostrarDocumento does no request of
            // its own: it reads the URL from the row's hidden field and opens it in a new tab.
            WriteLiteral(@"' + ""?codPrestacionEconomica="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, function (result) {
                if (result.esValido == 1) {
                    CargarDocumentos();
                    Alerta(""Se elimino el documento exitosamente"", ""info"");
                }
                else {
                    Alerta(result.Mensaje, ""warning"");
                }
            });
        });
    }

    function MostrarDocumento(codPrestacion, codTipoDocumento) {
        var url = $(""#RedirectTo"" + codPrestacion + codTipoDocumento).val();
        window.open(url, '_blank');
    }

    function MostrarObservaciones(codPrestacion, codTipoDocumento) {
        $.get('");
         // MostrarObservaciones fetches HTML with the codes as codPrestacion and codTipoDocumento,
         // puts it into the body of #documentoModal, and only then shows the modal.
         Write(Url.Action("MostrarObservaciones"));
            WriteLiteral(@"' + ""?codPrestacion="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, function (result) {
            $(""#documentoModal .modal-body"").html(result);
            $('#documentoModal').modal('show')
        });
    }

    function AgregarObservaciones(codPrestacion, codTipoDocumento) {
        if ($(""#Observaciones"").val().length > 0) {
            var data = { CodPrestacion: codPrestacion, CodTipoDocumento: codTipoDocumento, Observaciones: $(""#Observaciones"").val() };
            $.post('");
               // AgregarObservaciones posts only when #Observaciones holds at least one character.
               // An empty box sends nothing and shows no message.
               Write(Url.Action("AgregarObservaciones"));
            // On success the notes list is reloaded and the text box is cleared. Clearing happens
            // only then, so rejected text stays in place for the user to correct.
            WriteLiteral(@"', data, function (result) {
                if (result.esValido == 1) {
                    CargarObservaciones(codPrestacion, codTipoDocumento);
                    $(""#Observaciones"").val("""");
                }
                else {
                    Alerta(result.Mensaje, ""warning"");
                }
            });
        }
    }

    function CargarObservaciones(codPrestacion, codTipoDocumento) {
        $('#observacionesLista').load('");
                                 // jQuery's load fetches the notes with GET and replaces the
                                 // contents of #observacionesLista with the HTML that comes back.
                                 Write(Url.Action("CargarObservaciones"));
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \"&codTipoDocumento=\" + codTipoDocumento);\r\n    }\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
