#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #nullable restore
    #line (1,2)-(1,28) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.FO;

    #line default
    #line hidden
    #nullable disable

    #nullable restore
    #line (2,2)-(2,26) 2 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.OM;

    #line default
    #line hidden
    #nullable disable

#nullable restore
#line (1,2)-(1,87) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
using FendaNo.Modelo.PE.TO

#line default
#line hidden
#nullable disable
    ;
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"eb6ec0d944d26106c7ae2a4d509359762890b4b38200ecc61072c5c7992db727", @"/Areas/PE/Views/Shared/_PrestacionDocumentosPension.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Shared/_PrestacionDocumentosPension.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Shared__PrestacionDocumentosPension : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<global::System.Collections.Generic.List<global::FendaNo.Modelo.PE.TO.PrestacionDocumentoPension_TO>>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral(@"<style>
    .selectCumpleDdownMenu {
        margin: 0;
        margin-left: 78%;
        list-style: none;
        white-space: nowrap;
        border: 1px solid black;
        padding: 10px;
        background-color: #ffffff;
        width: 300px !important;
    }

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
        width: 40%;
        height: 40px;
    }

    .box04 {
        width: 35%;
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

   ");
            WriteLiteral(@" .documentoTipoIcon {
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

    .documentoBotonesTextoI");
            WriteLiteral(@"con {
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

    .");
            WriteLiteral(@"selectCumpleDdownMenu {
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

</style>
");
 if (ViewBag.MensajeError != null)
{
    WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
    Write(ViewBag.MensajeError);
    WriteLiteral("\r\n    </div>\r\n");
}
else
{
    WriteLiteral("    <div class=\"divider-10\"></div>\r\n    <div class=\"separator\"></div>\r\n    <div class=\"row\">\r\n        <div class=\"col-sm-12\">\r\n            <div class=\"form-group\">\r\n                <label class=\"FormaEtiquetaOpcional\"><strong>Documentos</strong></label>\r\n            </div>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line (128,5)-(167,6) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
    if (Model != null)
    {

#line default
#line hidden
#nullable disable
        WriteLiteral("        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
#nullable restore
#line (131,21)-(164,22) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                foreach (var item in Model)
                {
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

#line default
#line hidden
#nullable disable

        WriteLiteral("                    <div class=\"box01 input-group\"");
        BeginWriteAttribute("id", " id=\"", 4932, "\"", 4970, 2);
        WriteAttributeValue("", 4937, "documento", 4937, 9, true);
#nullable restore
#line (160,172)-(160,196) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 4946, item.CodTipoDocumento, 4946, 24, false);

#line default
#line hidden
#nullable disable
        EndWriteAttribute();
        WriteLiteral(" style=\"margin-bottom: 0.25rem;\">\r\n                        <div class=\"box02\">\r\n                            <span class=\"input-group-addon documentoTipoTexto\">\r\n                                <span class=\"text-danger\">");
#nullable restore
#line (163,59)-(163,112) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(item.EsObligatorio == "S" ? "*" : "");

#line default
#line hidden
#nullable disable
        WriteLiteral("</span>");
#nullable restore
#line (163,116)-(163,140) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(item.TipoDocumento);

#line default
#line hidden
#nullable disable
        WriteLiteral("\r\n                            </span>\r\n                            <span class=\"input-group-addon documentoTipoIcon\" data-toggle=\"popover\" title=\"Información\" data-content=\"");
#nullable restore
#line (165,168)-(165,191) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(item.Observaciones);

#line default
#line hidden
#nullable disable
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
        BeginWriteAttribute("onchange", " onchange=\"", 6896, "\"", 6971, 5);
        WriteAttributeValue("", 6907, "SeleccionarArchivo(", 6907, 19, true);
#nullable restore
#line (191,160)-(191,183) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 6926, item.CodPrestacion, 6926, 19, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 6945, ",", 6945, 1, true);
#nullable restore
#line (191,182)-(191,206) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue(" ", 6946, item.CodTipoDocumento, 6947, 22, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 6969, ");", 6969, 2, true);
        EndWriteAttribute();
        WriteLiteral(">\r\n                            </div>\r\n                            <input class=\"form-control documentoAdjuntoTexto\" id=\"fileText\" type=\"text\" name=\"fileText\"");
        BeginWriteAttribute("value", " value=\"", 7130, "\"", 7147, 1);
#nullable restore
#line (194,158)-(194,167) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 7138, fileName, 7138, 9, false);

#line default
#line hidden
#nullable disable
        EndWriteAttribute();
        WriteLiteral(" disabled=\"disabled\">\r\n                        </div>\r\n                        <div class=\"box04\">\r\n                            <div class=\"input-group-btn\">\r\n                                ");
#nullable restore
#line (197,33)-(197,218) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Html.Hidden("RedirectTo" + item.CodPrestacion.ToString() + item.CodTipoDocumento.ToString(), Url.Action("CargarDocumentoSP", new { codPrestacion = item.CodPrestacion, codTipoDocumento = item.CodTipoDocumento })));

#line default
#line hidden
#nullable disable
        WriteLiteral("\r\n                                <button class=\"btn btn-primary solicitud-campo\" type=\"button\"");
        BeginWriteAttribute("onclick", " onclick=\"", 7624, "\"", 7670, 3);
        WriteAttributeValue("", 7634, "Seleccionar(", 7634, 12, true);
#nullable restore
#line (198,167)-(198,191) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 7646, item.CodTipoDocumento, 7646, 22, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 7668, ");", 7668, 2, true);
        EndWriteAttribute();
        WriteLiteral(" ");
#nullable restore
#line (198,222)-(198,235) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(disabled1);

#line default
#line hidden
#nullable disable
        WriteLiteral(">\r\n                                    Seleccionar\r\n                                </button>\r\n                                <button class=\"btn\" type=\"button\"");
        BeginWriteAttribute("onclick", " onclick=\"", 7842, "\"", 7914, 5);
        WriteAttributeValue("", 7852, "MostrarDocumento(", 7852, 17, true);
#nullable restore
#line (201,158)-(201,182) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 7869, item.CodPrestacion, 7869, 19, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 7888, ",", 7888, 1, true);
#nullable restore
#line (201,181)-(201,205) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue(" ", 7889, item.CodTipoDocumento, 7890, 22, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 7912, ");", 7912, 2, true);
        EndWriteAttribute();
        WriteLiteral(@" style=""background-color: black"">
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
          ");
        WriteLiteral(@"      -2012 4275 -2299 486 -97 816 -130 1320 -130 383 -1 517 7 845 49 1372 176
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
                -165 475 -334 677 -331 394 -");
        WriteLiteral(@"863 606 -1384 552z"" />
                                            </g>
                                        </svg>
                                    </span>
                                </button>
                                <button class=""btn btn-primary"" type=""button""");
        BeginWriteAttribute("onclick", " onclick=\"", 10250, "\"", 10326, 5);
        WriteAttributeValue("", 10260, "MostrarObservaciones(", 10260, 21, true);
#nullable restore
#line (224,164)-(224,188) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 10281, item.CodPrestacion, 10281, 19, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 10300, ",", 10300, 1, true);
#nullable restore
#line (224,187)-(224,211) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue(" ", 10301, item.CodTipoDocumento, 10302, 22, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 10324, ");", 10324, 2, true);
        EndWriteAttribute();
        WriteLiteral(" ");
#nullable restore
#line (224,218)-(224,231) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(disabled2);

#line default
#line hidden
#nullable disable
        WriteLiteral(">Obs</button>\r\n                                <button class=\"btn btn-danger solicitud-campo\" type=\"button\"");
        BeginWriteAttribute("onclick", " onclick=\"", 10445, "\"", 10518, 5);
        WriteAttributeValue("", 10455, "EliminarDocumento(", 10455, 18, true);
#nullable restore
#line (225,172)-(225,196) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 10473, item.CodPrestacion, 10473, 19, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 10492, ",", 10492, 1, true);
#nullable restore
#line (225,195)-(225,219) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue(" ", 10493, item.CodTipoDocumento, 10494, 22, false);

#line default
#line hidden
#nullable disable
        WriteAttributeValue("", 10516, ");", 10516, 2, true);
        EndWriteAttribute();
        WriteLiteral(@">
                                    <span>
                                        <svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round"" class=""feather feather-trash-2""><polyline points=""3 6 5 6 21 6""></polyline><path d=""M19 6v14a2 2 0 0 1-2 2H7a2 2 0 0 1-2-2V6m3 0V4a2 2 0 0 1 2-2h4a2 2 0 0 1 2 2v2""></path><line x1=""10"" y1=""11"" x2=""10"" y2=""17""></line><line x1=""14"" y1=""11"" x2=""14"" y2=""17""></line></svg>
                                    </span>
                                </button>
");
        WriteLiteral("                                <ul class=\"dropdown-menu selectCumpleDdownMenu\"");
        BeginWriteAttribute("criterio", " criterio=\"", 12503, "\"", 12535, 1);
#nullable restore
#line (234,129)-(234,154) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
WriteAttributeValue("", 12514, item.Criterios?.Count, 12514, 21, false);

#line default
#line hidden
#nullable disable
        EndWriteAttribute();
        WriteLiteral(">\r\n");
#nullable restore
#line (235,49)-(247,50) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                    if (item.Criterios != null)
                                    {
                                        foreach (var criterio in item.Criterios)
                                        {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                            <li class=\"row\">\r\n                                                <div class=\"col-sm-12 form-group\">\r\n                                                    <label class=\"FormaEtiquetaOpcional\">");
#nullable restore
#line (240,97)-(240,130) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(criterio.CriterioDocumento);

#line default
#line hidden
#nullable disable
        WriteLiteral("</label>\r\n");
#nullable restore
#line (241,53)-(245,52) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                                    if (criterio.Cumple == "S")
                                                    {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                        <label style=\"color: green;\">Cumple</label>\r\n");
#nullable restore
#line (243,55)-(247,52) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                                    }
                                                    else if (criterio.Cumple == "N")
                                                    {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                        <label style=\"color: red;\">No cumple</label>\r\n");
#nullable restore
#line (245,55)-(249,52) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                                    }
                                                    else
                                                    {

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                        <label style=\"color: black;\">...</label>\r\n");
#nullable restore
#line (247,55)-(250,52) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                                    }

#line default
#line hidden
#nullable disable
        WriteLiteral("                                                </div>\r\n                                            </li>\r\n");
#nullable restore
#line (250,41)-(251,42) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                                        }
                                    }

#line default
#line hidden
#nullable disable
        WriteLiteral("                                </ul>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n");
#nullable restore
#line (258,21)-(262,22) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
                }

#line default
#line hidden
#nullable disable
        WriteLiteral("            </div>\r\n        </div>\r\n");
#nullable restore
#line (264,5)-(265,6) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
    }

#line default
#line hidden
#nullable disable

#nullable restore
#line (265,7)-(266,1) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
}

#line default
#line hidden
#nullable disable

        // The anti-forgery token that EliminarDocumento posts with the delete.
        Write(Html.AntiForgeryToken());
        WriteLiteral("\r\n<script>\r\n    function Seleccionar(codTipoDocumento) {\r\n        $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").click();\r\n    }\r\n\r\n    function SeleccionarArchivo(codPrestacion, codTipoDocumento) {\r\n        var filename = $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").val().split(\'\\\\\').pop();\r\n        $(\"#documento\" + codTipoDocumento).find(\"input[id=\'fileText\']\").val(filename);\r\n        SubirDocumento(codPrestacion, codTipoDocumento);\r\n    }\r\n\r\n    function SubirDocumento(codPrestacion, codTipoDocumento) {\r\n        if (window.FormData !== undefined) {\r\n            var fileUpload = $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").get(0);\r\n            if (fileUpload.files.length == 0) {\r\n                Alerta(\"Debe seleccionar un archivo primero\", \"warning\");\r\n                return;\r\n            }\r\n\r\n            var files = fileUpload.files;\r\n            var fileData = new FormData();\r\n            fileData.append(files[0].name, files[0]);\r\n            fileData.appe");
            WriteLiteral("nd(\'CodPrestacion\', codPrestacion);\r\n            fileData.append(\'CodTipoDocumento\', codTipoDocumento);\r\n\r\n            $(\"body\").addClass(\"loading\");\r\n            $.ajax({\r\n                url: \'");
#nullable restore
#line (293,22)-(293,53) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Url.Action("GuardarDocumentoSP"));

#line default
#line hidden
#nullable disable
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
                        Alerta(result.mensaje, ""warning"");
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
        Confirm");
            WriteLiteral("ar(\"¿Esta seguro de eliminar el documento?\", function () {\r\n            $.post(\'");
#nullable restore
#line (322,18)-(322,52) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Url.Action("EliminarDocumentoSP"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' + ""?codPrestacion="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, { __RequestVerificationToken: $('input[name=""__RequestVerificationToken""]').val() }, function (result) {
                if (result.esValido == 1) {
                    Alerta(""Se elimino el documento exitosamente"", ""info"");
                    CargarDocumentos();
                }
                else {
                    Alerta(result.mensaje, ""warning"");
                }
            });
        });
    }


    function MostrarObservaciones(codPrestacion, codTipoDocumento) {
        $.get('");
#nullable restore
#line (336,15)-(336,50) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Url.Action("MostrarObservaciones"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"' + ""?codPrestacion="" + codPrestacion + '&codTipoDocumento=' + codTipoDocumento, function (result) {
            $(""#documentoModal .modal-body"").html(result);
            CargarObservaciones(codPrestacion, codTipoDocumento);
            $('#documentoModal').modal('show')
        });

        
    }

    function AgregarObservaciones(codPrestacion, codTipoDocumento) {
        if ($(""#Observaciones"").val().length > 0) {
            var data = { CodPrestacion: codPrestacion, CodTipoDocumento: codTipoDocumento, Observaciones: $(""#Observaciones"").val() };
            $.post('");
#nullable restore
#line (346,20)-(346,57) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Url.Action("AgregarObservaciones"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"', data, function (result) {
                if (result.esValido == 1) {
                    CargarObservaciones(codPrestacion, codTipoDocumento);
                    $(""#Observaciones"").val("""");
                }
                else {
                    Alerta(result.mensaje, ""warning"");
                }
            });
        }
    }

    function CargarObservaciones(codPrestacion, codTipoDocumento) {
        $('#observacionesLista').load('");
#nullable restore
#line (357,39)-(357,75) 1 "D:\Reparacion_Soft_2025\Publico\Web.Solucion\Areas\PE\Views\Shared\_PrestacionDocumentosPension.cshtml"
Write(Url.Action("CargarObservaciones"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \"&codTipoDocumento=\" + codTipoDocumento);\r\n    }\r\n\r\n    function MostrarDocumento(codPrestacion, codTipoDocumento) {\r\n        var url = $(\"#RedirectTo\" + codPrestacion + codTipoDocumento).val();\r\n        window.open(url, \'_blank\');\r\n    }\r\n\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<global::System.Collections.Generic.List<global::FendaNo.Modelo.PE.TO.PrestacionDocumentoPension_TO>> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
