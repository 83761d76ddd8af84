/*
 * Renders a list of documents for one or more Prestacion records, with one box per document type.
 * Each box shows a required-field marker, the type name, an information popover, the attached file
 * name, and buttons to choose, view and delete a file. ExecuteAsync first writes a style block. It
 * then writes either an error alert, when ViewBag.MensajeError is set, or the document rows, and
 * after either branch it writes an anti-forgery token and a script block. The script finds each
 * row's elements through ids built from CodTipoDocumento and CodPrestacion, so the ids written
 * into the markup and the ids the functions look up must stay in step. A row's Existe value
 * decides which of its buttons are enabled.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 3 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.PE.TO;

#line default
#line hidden
#nullable disable
    // Registers the page under its view path so the view engine can locate it. The two checksum
    // attributes record SHA256 hashes of the view and of the imports file it depends on.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/PrestacionOtrosTramites/_PrestacionDocumentosOT.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"db0c0c42773c1ee0eeebcb3b5aa0ab37bf4b6d2238b9ad2d1fab0ca7bd9176b4", @"/Areas/PE/Views/PrestacionOtrosTramites/_PrestacionDocumentosOT.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    #nullable restore
    internal sealed class Areas_PE_Views_PrestacionOtrosTramites__PrestacionDocumentosOT : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<List<PrestacionDocumentoOT_TO>>
    #nullable disable
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Lays out each row. box01 is a flex row holding box02 (25%, type label and info
            // icon), box03 (50%, file name) and box04 (25%, buttons). The zeroed border radii make
            // the joined input-group parts meet flush.
            WriteLiteral(@"<style>
    .box01 {
        color: black;
        display: flex;
        align-items: flex-end;
        margin-top: 8px;
        margin-bottom: 8px;
        border: 1px solid black;
        border-radius: 5px;
        padding: 10px;
    }


    .box02 {
        width: 25%;
        height: 40px;
        display: flex;
        align-items: center;
    }



    .box03 {
        width: 50%;
        height: 40px;
    }

    .box04 {
        width: 25%;
        height: 40px;
    }

    /*box 2*/
    .documentoTipoTexto {
        flex: 1;
        height: 40px;
        line-height: 40px;
        text-align: left;
        font-weight: bold;
        text-overflow: ellipsis;
        overflow: hidden;
    }

    .documentoTipoIcon {
        height: 20px;
        width: 20px;
        display: flex;
        padding-right: 5px;
        align-items: center;
        justify-content: center;
        background-color: white;
        cursor: pointer;
        border-bottom-right-radius: 0px;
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

    .documentoBotonesVer {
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
        max-height: 150px;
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




    /*box 4*/
</style>
");
#nullable restore
#line 268 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
 // When the controller sets an error message, only the alert is rendered and no header or rows
 // appear. The token and script after the closing brace are still written in both branches.
 if (ViewBag.MensajeError != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
#nullable restore
#line 271 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                           // The message goes through Write, so it is HTML-encoded rather than
                           // inserted as markup.
                           Write(ViewBag.MensajeError);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n    </div>\r\n");
#nullable restore
#line 273 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
}
else
{

#line default
#line hidden
#nullable disable
            // The "Documentos" header is written whenever there is no error, even if Model is null
            // or empty.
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
#nullable restore
#line 284 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
 // A null model yields only the header. An empty list yields the header plus an empty row
 // container, because the foreach below runs zero times.
 if (Model != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
#nullable restore
#line 287 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                 // Each item becomes one box01 row. All later ids, hidden fields and onclick
                 // arguments for that row come from this item's CodPrestacion and
                 // CodTipoDocumento.
                 foreach (var item in Model)
                {
                    // disabled1 is written into the Seleccionar button. It holds "disabled" when a
                    // file already exists, so a second file cannot be chosen until the current one
                    // is deleted.
                    string disabled1;
                    // disabled2 is written into the view and delete buttons. It holds "disabled"
                    // when there is no file, so there is nothing to view or delete.
                    string disabled2;
                    // The name shown in the read-only text box: the stored original name when a
                    // file exists, otherwise empty.
                    string fileName;
                    // Only the exact value 1 counts as an attached file; 0 or any other value
                    // takes the else branch. Example: Existe = 1 gives Seleccionar disabled, view
                    // and delete enabled, and NombreOriginal shown. Existe = 0 gives the reverse
                    // with a blank name.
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

#line default
#line hidden
#nullable disable
            // The row's id is "documento" followed by CodTipoDocumento, e.g. 7 gives documento7.
            // Seleccionar, SeleccionarArchivo and SubirDocumento locate the row's file and text
            // inputs by this id.
            WriteLiteral("                    <div class=\"box01 input-group\"");
            // The arguments are the attribute name, the prefix and its source offset, the suffix
            // and its offset, and the count of value parts that follow (two here: the literal
            // "documento" and the code).
            BeginWriteAttribute("id", " id=\"", 5349, "\"", 5387, 2);
            WriteAttributeValue("", 5354, "documento", 5354, 9, true);
#nullable restore
#line 308 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
// The false flag marks this part as code rather than literal text, so its value is HTML-encoded
// before being written.
WriteAttributeValue("", 5363, item.CodTipoDocumento, 5363, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                        <div class=\"box02\">\r\n                            <span class=\"input-group-addon documentoTipoTexto\">\r\n                                <span class=\"text-danger\">");
#nullable restore
#line 311 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                    // A red asterisk appears only when EsObligatorio is
                                                    // exactly "S". The comparison is case-sensitive, so
                                                    // "s" or null produce nothing.
                                                    Write(item.EsObligatorio == "S" ? "*" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral("</span>");
#nullable restore
#line 311 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                                                                     // The document type name follows the marker inside
                                                                                                     // the same bold, ellipsis-truncated label.
                                                                                                     Write(item.TipoDocumento);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            </span>\r\n                            <span class=\"input-group-addon documentoTipoIcon\" data-toggle=\"popover\" title=\"Información\" data-content=\"");
#nullable restore
#line 313 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                                                                                                                                                      // The item's observations become the popover body of
                                                                                                                                                                                      // the info icon. Write encodes quotes, so the text
                                                                                                                                                                                      // cannot break out of the data-content attribute.
                                                                                                                                                                                      Write(item.Observaciones);

#line default
#line hidden
#nullable disable
            // Inline SVG information icon shown inside the popover trigger.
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
            // The real file input stays hidden inside d-none and is opened by the Seleccionar
            // button. accept=".pdf" only filters the browser's picker and does not restrict what
            // the server receives.
            WriteLiteral(@",33.766C242.256,122.755,227.107,137.901,208.49,137.901z"" />
                                                                  </g>
                                                        </svg>

                            </span>

                        </div>
                        <div class=""box03"">
                            <div class=""d-none"">
                                <input id=""file"" type=""file"" name=""file"" accept="".pdf""");
            // The onchange value is assembled from five parts. The literal "SeleccionarArchivo(",
            // CodPrestacion and "," come first, then CodTipoDocumento with a one-space prefix,
            // then ");". Example: 12 and 7 give onchange="SeleccionarArchivo(12, 7);".
            BeginWriteAttribute("onchange", " onchange=\"", 7307, "\"", 7382, 5);
            WriteAttributeValue("", 7318, "SeleccionarArchivo(", 7318, 19, true);
#nullable restore
#line 339 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
WriteAttributeValue("", 7337, item.CodPrestacion, 7337, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 7356, ",", 7356, 1, true);
            WriteAttributeValue(" ", 7357, 
#nullable restore
#line 339 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
  item.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 7358, 22, false);
            WriteAttributeValue("", 7380, ");", 7380, 2, true);
            EndWriteAttribute();
            // The text box is written with disabled="disabled", so it only displays the file name
            // and is never edited. SeleccionarArchivo fills it in script after a file is picked.
            WriteLiteral(">\r\n                            </div>\r\n                            <input class=\"form-control documentoAdjuntoTexto\" id=\"fileText\" type=\"text\" name=\"fileText\"");
            BeginWriteAttribute("value", " value=\"", 7541, "\"", 7558, 1);
#nullable restore
#line 342 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
// fileName is NombreOriginal or empty, as chosen by the Existe test above.
WriteAttributeValue("", 7549, fileName, 7549, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" disabled=\"disabled\">\r\n                        </div>\r\n                        <div class=\"box04\">\r\n                            <div class=\"input-group-btn\">\r\n                                ");
#nullable restore
#line 346 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                           // Stores the URL of CargarDocumentoSPO for this row in a hidden field
                           // named "RedirectTo" + CodPrestacion + CodTipoDocumento, e.g. 12 and 7
                           // give "RedirectTo127". Html.Hidden also uses that name as the element
                           // id, which MostrarDocumento reads.
                           Write(Html.Hidden("RedirectTo" + item.CodPrestacion.ToString() + item.CodTipoDocumento.ToString(), Url.Action("CargarDocumentoSPO", new { CodPrestacion = item.CodPrestacion, CodTipoDocumento = item.CodTipoDocumento })));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                                <button class=\"btn btn-primary solicitud-campo documentoBotonesTextoIcon\" type=\"button\"");
            // Clicking calls Seleccionar with the row's CodTipoDocumento, which opens that row's
            // hidden file picker. The upload then starts from the picker's change event.
            BeginWriteAttribute("onclick", " onclick=\"", 8062, "\"", 8108, 3);
            WriteAttributeValue("", 8072, "Seleccionar(", 8072, 12, true);
#nullable restore
#line 347 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
WriteAttributeValue("", 8084, item.CodTipoDocumento, 8084, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8106, ");", 8106, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 347 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                                            // disabled1 is written as bare text inside the tag,
                                                                            // becoming either a boolean disabled attribute or
                                                                            // nothing.
                                                                            Write(disabled1);

#line default
#line hidden
#nullable disable
            WriteLiteral(@">
                                    Seleccionar
                                </button>
                                <button class=""btn solicitud-campo documentoBotonesIcon documentoBotonesVer"" type=""button""");
            // The view button calls MostrarDocumento(CodPrestacion, CodTipoDocumento). The same
            // space-prefixed second argument as in onchange gives e.g. MostrarDocumento(12, 7).
            BeginWriteAttribute("onclick", " onclick=\"", 8337, "\"", 8409, 5);
            WriteAttributeValue("", 8347, "MostrarDocumento(", 8347, 17, true);
#nullable restore
#line 350 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
WriteAttributeValue("", 8364, item.CodPrestacion, 8364, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8383, ",", 8383, 1, true);
            WriteAttributeValue(" ", 8384, 
#nullable restore
#line 350 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
  item.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 8385, 22, false);
            WriteAttributeValue("", 8407, ");", 8407, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 350 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                                                                                                                                                              // Disabled when the row has no file (disabled2).
                                                                                                                                                                                              Write(disabled2);

#line default
#line hidden
#nullable disable
            // Inline SVG eye icon drawn in grey for the view button.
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
            // The delete button passes the same pair of codes to EliminarDocumento, which asks for
            // confirmation before posting.
            WriteLiteral("                                <button class=\"btn btn-danger solicitud-campo documentoBotonesIcon\" type=\"button\"");
            BeginWriteAttribute("onclick", " onclick=\"", 10860, "\"", 10933, 5);
            WriteAttributeValue("", 10870, "EliminarDocumento(", 10870, 18, true);
#nullable restore
#line 365 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
WriteAttributeValue("", 10888, item.CodPrestacion, 10888, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10907, ",", 10907, 1, true);
            WriteAttributeValue(" ", 10908, 
#nullable restore
#line 365 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
      item.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 10909, 22, false);
            WriteAttributeValue("", 10931, ");", 10931, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 365 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                                                                                                                                                                                  // Like the view button, delete is disabled when the
                                                                                                                                                                                                  // row has no file.
                                                                                                                                                                                                  Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral(@" style=""padding:2px"">
                                    <span>
                                        <svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round"" class=""feather feather-trash-2""><polyline points=""3 6 5 6 21 6""></polyline><path d=""M19 6v14a2 2 0 0 1-2 2H7a2 2 0 0 1-2-2V6m3 0V4a2 2 0 0 1 2-2h4a2 2 0 0 1 2 2v2""></path><line x1=""10"" y1=""11"" x2=""10"" y2=""17""></line><line x1=""14"" y1=""11"" x2=""14"" y2=""17""></line></svg>
                                    </span>
                                </button>
");
            // Closes the button group, box04 and this row's box01 before the loop continues with
            // the next item.
            WriteLiteral("                            </div>\r\n                        </div>\r\n                    </div>\r\n");
#nullable restore
#line 383 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                }

#line default
#line hidden
#nullable disable
            // Closes the row and column that wrap all document boxes.
            WriteLiteral("            </div>\r\n        </div>\r\n");
#nullable restore
#line 386 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
}

#line default
#line hidden
#nullable disable
#nullable restore
#line 387 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
}

#line default
#line hidden
#nullable disable
            // The anti-forgery token that EliminarDocumento posts with the delete.
            Write(Html.AntiForgeryToken());
            // Seleccionar triggers a click on the row's hidden file input. SeleccionarArchivo
            // keeps only the text after the last backslash of the input's value, e.g. "dir\\a.pdf"
            // becomes "a.pdf". It shows that name and immediately uploads. SubirDocumento stops
            // with a warning if no file is selected.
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
            // The file is appended under its own name, followed by both codes as form fields. The
            // body gets the "loading" class until the request finishes, and both the success and
            // error handlers remove it.
            WriteLiteral("nd(\'CodPrestacion\', codPrestacion);\r\n            fileData.append(\'CodTipoDocumento\', codTipoDocumento);\r\n\r\n            $(\"body\").addClass(\"loading\");\r\n            $.ajax({\r\n                url: \'");
#nullable restore
#line 416 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                 // Url.Action with only an action name resolves against the current route's
                 // controller and area, so this URL follows wherever the page is rendered.
                 Write(Url.Action("GuardarDocumentoSPO"));

#line default
#line hidden
#nullable disable
            // contentType and processData set to false make jQuery send the FormData as multipart
            // unchanged. A result with esValido equal to 1 shows a success message and calls
            // CargarDocumentos. Any other result shows result.Mensaje, and transport errors show
            // the HTTP status text.
            WriteLiteral(@"',
                type: ""POST"",
                contentType: false,
                processData: false,
                data: fileData,
                success: function (result) {
                    $(""body"").removeClass(""loading"");
                    if (result.esValido == 1) {
                        Alerta(""Se cargo el documento exitosamente"", ""info"");
                        CargarDocumentos();
                    }
                    else {
                        Alerta(result.Mensaje, ""warning"");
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

    function EliminarDocumento(codPrestacion, codTipoDocumento) {
        Confirmar(""¿Esta seguro de eliminar el documento?"",""warning"", function () {
            $.post('");
#nullable restore
#line 447 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
              // The delete URL carries both codes in the query string, while the verification
              // token travels in the POST body.
              Write(Url.Action("EliminarDocumentoSPO"));

#line default
#line hidden
#nullable disable
            // The token is read from the hidden __RequestVerificationToken input written before
            // this script. On esValido 1 the list is reloaded through CargarDocumentos; otherwise
            // the server message is shown as a warning.
            WriteLiteral(@"' + ""?codPrestacion="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, { __RequestVerificationToken: $('input[name=""__RequestVerificationToken""]').val() }, function (result) {
                if (result.esValido == 1) {
                    Alerta(""Se elimino el documento exitosamente"", ""info"");
                    CargarDocumentos();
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
#nullable restore
#line 466 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
          // MostrarObservaciones requests HTML for the pair of codes, places it in the body of
          // #documentoModal and then shows the modal.
          Write(Url.Action("MostrarObservaciones"));

#line default
#line hidden
#nullable disable
            // AgregarObservaciones posts only when #Observaciones holds at least one character.
            // The data object's property names CodPrestacion, CodTipoDocumento and Observaciones
            // are what the server action receives.
            WriteLiteral(@"' + ""?codPrestacion="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, function (result) {
            $(""#documentoModal .modal-body"").html(result);
            $('#documentoModal').modal('show')
        });
    }

    function AgregarObservaciones(codPrestacion, codTipoDocumento) {
        if ($(""#Observaciones"").val().length > 0) {
            var data = { CodPrestacion: codPrestacion, CodTipoDocumento: codTipoDocumento, Observaciones: $(""#Observaciones"").val() };
            $.post('");
#nullable restore
#line 474 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
               Write(Url.Action("AgregarObservaciones"));

#line default
#line hidden
#nullable disable
            // On success the observation list is reloaded and the text box cleared. On failure the
            // server's Mensaje is shown and the typed text is kept.
            WriteLiteral("\', data, function (result) {\r\n                if (result.esValido == 1) {\r\n                    CargarObservaciones(codPrestacion, codTipoDocumento);\r\n                    $(\"#Observaciones\").val(\"\");\r\n                }\r\n                else {\r\n                    Alerta(result.Mensaje, \"warning\");\r\n                }\r\n            });\r\n        }\r\n    }\r\n\r\n    function CargarObservaciones(codPrestacion, codTipoDocumento) {\r\n        $(\'#observacionesLista\').load(\'");
#nullable restore
#line 488 "C:\Users\devuser\Desktop\Humano Activo - por probar 03-07-2025\App\FendaNo.Web\Areas\PE\Views\PrestacionOtrosTramites\_PrestacionDocumentosOT.cshtml"
                                 // CargarObservaciones uses jQuery load to replace the contents of
                                 // #observacionesLista with the HTML returned for the given codes.
                                 Write(Url.Action("CargarObservaciones"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \"&codTipoDocumento=\" + codTipoDocumento);\r\n    }\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Set by the framework's property injection when the page is activated. The default!
        /// initializers only satisfy nullable analysis until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        /// <summary>
        /// Url builds the GuardarDocumentoSPO, EliminarDocumentoSPO, MostrarObservaciones,
        /// AgregarObservaciones, CargarObservaciones and CargarDocumentoSPO links above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        /// <summary>
        /// Typed to the page's model, List&lt;PrestacionDocumentoOT_TO&gt;. It supplies the Hidden
        /// field per row and the anti-forgery token.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<List<PrestacionDocumentoOT_TO>> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
