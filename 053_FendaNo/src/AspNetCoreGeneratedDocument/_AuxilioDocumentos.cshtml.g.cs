#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Areas.PE.Models;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.HUM.TO;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.PE.TO;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.PE.Tipo_TO;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "C:\src\Frontend\FendaNo\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.Tipo_TO;

#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
using Helpers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
using Modelo.Entidades.Custom;

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"6430b0e7a18ab8020b5a752142d2e008a7dba54ca2a0748ce9d2860b336aa54e", @"/Areas/PE/Views/Shared/_AuxilioDocumentos.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Shared/_AuxilioDocumentos.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Areas_PE_Views_Shared__AuxilioDocumentos : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<List<FendaNo.Modelo.PE.TO.AuxilioDocumento_TO>>
    #nullable disable
    {
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<List<FendaNo.Modelo.PE.TO.AuxilioDocumento_TO>> Html { get; private set; }
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("<style>\r\n    .box01 {\r\n        color: black;\r\n        display: flex;\r\n        align-items: flex-end;\r\n        margin-top: 8px;\r\n        margin-bottom: 8px;\r\n        border: 1px solid black;\r\n        border-radius: 5px;\r\n        padding: 10px;\r\n    }\r\n\r\n\r\n    .box02 {\r\n        width: 25%;\r\n        height: 40px;\r\n        display: flex;\r\n        align-items: center;\r\n    }\r\n\r\n\r\n\r\n    .box03 {\r\n        width: 25%;\r\n        height: 40px;\r\n    }\r\n\r\n    .box04 {\r\n        width: 50%;\r\n        height: 40px;\r\n    }\r\n\r\n    /*box 2*/\r\n    .documentoTipoTexto {\r\n        flex: 1;\r\n        height: 40px;\r\n        line-height: 40px;\r\n        text-align: left;\r\n        font-weight: bold;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n\r\n    .documentoTipoIcon {\r\n        height: 20px;\r\n        width: 20px;\r\n        display: flex;\r\n        padding-right:5px;\r\n        align-items: center;\r\n        justify-content: center;\r\n        background-color: white;\r\n        cursor: pointer;\r\n        border-bottom-right");
            WriteLiteral("-radius: 0px;\r\n        border-top-right-radius: 0px;\r\n    }\r\n    /*box 2*/\r\n\r\n    /*box 3*/\r\n    .documentoAdjuntoTexto {\r\n        width: 100%;\r\n        max-width: 100%;\r\n        height: 40px;\r\n        text-align: left;\r\n        border-bottom-left-radius: 0px;\r\n        border-top-left-radius: 0px;\r\n        border-bottom-right-radius: 0px;\r\n        border-top-right-radius: 0px;\r\n    }\r\n    /*box 3*/\r\n\r\n    /*box 4*/\r\n    .documentoBotonesIcon {\r\n        width: 50px;\r\n        height: 40px;\r\n        text-align: center;\r\n        vertical-align: middle;\r\n        border-bottom-left-radius: 0px;\r\n        border-top-left-radius: 0px;\r\n        border-bottom-right-radius: 0px;\r\n        border-top-right-radius: 0px;\r\n    }\r\n\r\n    .documentoBotonesTextoIcon {\r\n        height: 40px;\r\n        text-align: center;\r\n        vertical-align: middle;\r\n        border-bottom-left-radius: 0px;\r\n        border-top-left-radius: 0px;\r\n        border-bottom-right-radius: 0px;\r\n        border-top-right-radius: 0px;\r\n    }\r\n\r\n    .docume");
            WriteLiteral("ntoBotonesVer {\r\n        background-color: black;\r\n    }\r\n\r\n        .documentoBotonesVer:hover {\r\n            background-color: #212121;\r\n        }\r\n\r\n    .documentoBotonesCriterios {\r\n        width: 100%;\r\n        max-width: 45%;\r\n        height: 40px;\r\n        border-bottom-left-radius: 0px;\r\n        border-top-left-radius: 0px;\r\n        border-bottom-right-radius: 4px !important;\r\n        border-top-right-radius: 4px !important;\r\n    }\r\n\r\n    .selectCumpleDdownToggle {\r\n        width: 100%;\r\n        height: 40px;\r\n        font-size: 15px;\r\n        padding: 5px;\r\n        text-decoration: none;\r\n        background-color: #ffffff;\r\n        display: inline-block;\r\n        border: 1px solid #000000;\r\n        margin-bottom: -1px;\r\n    }\r\n\r\n    .selectCumpleDdownMenu {\r\n        font-size: 15px;\r\n        margin: 0;\r\n        list-style: none;\r\n        white-space: nowrap;\r\n        border: 1px solid black;\r\n        padding: 10px;\r\n        background-color: #ffffff;\r\n        width: 300px;\r\n        height: 150px;\r\n   ");
            WriteLiteral("     max-height: 150px;\r\n        overflow: auto;\r\n    }\r\n\r\n    .iconoWidth {\r\n        width: 100%;\r\n    }\r\n\r\n    .iconoCumple {\r\n        color: green;\r\n    }\r\n\r\n    .iconoNoCumple {\r\n        color: red;\r\n    }\r\n\r\n    .iconoSinEvaluar {\r\n        color: black;\r\n    }\r\n\r\n    /*box 4*/\r\n</style>\r\n");
            if (ViewBag.MensajeError != null)
            {
                WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
#nullable restore
#line 200 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                           Write(ViewBag.MensajeError);

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n    </div>\r\n");
            }
            else
            {
                WriteLiteral("    <div class=\"divider-10\"></div>\r\n    <div class=\"separator\"></div>\r\n    <div class=\"row\">\r\n        <div class=\"col-sm-12\">\r\n            <div class=\"form-group\">\r\n                <label class=\"FormaEtiquetaOpcional\"><strong>Documentos</strong></label>\r\n            </div>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 214 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
    if (Model != null)
    {

#line default
#line hidden
#nullable disable
                WriteLiteral("        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
#nullable restore
#line 218 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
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
                BeginWriteAttribute("id", " id=\"", 4592, "\"", 4630, 2);
                WriteAttributeValue("", 4597, "documento", 4597, 9, true);
#nullable restore
#line 234 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 4606, item.CodTipoDocumento, 4606, 24, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n                        <div class=\"box02\">\r\n                            <span class=\"input-group-addon documentoTipoTexto\">\r\n                                <span class=\"text-danger\">");
#nullable restore
#line 237 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                     Write(item.EsObligatorio == "S" ? "*" : "");

#line default
#line hidden
#nullable disable
                WriteLiteral("</span>");
#nullable restore
#line 237 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                                            Write(item.TipoDocumento);

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                            </span>\r\n                            <span class=\"input-group-addon documentoTipoIcon\" data-toggle=\"popover\" title=\"Información\" data-content=\"");
#nullable restore
#line 239 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                                                                                                                      Write(item.Observaciones);

#line default
#line hidden
#nullable disable
                WriteLiteral("\">\r\n                                <svg fill=\"#000000\" version=\"1.1\" id=\"Capa_1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"\r\n                                     width=\"20px\" height=\"20px\" viewBox=\"0 0 416.979 416.979\"\r\n                                     xml:space=\"preserve\">\r\n                                <g>\r\n                                                            <path d=\"M356.004,61.156c-81.37-81.47-213.377-81.551-294.848-0.182c-81.47,81.371-81.552,213.379-0.181,294.85\r\n                                  c81.369,81.47,213.378,81.551,294.849,0.181C437.293,274.636,437.375,142.626,356.004,61.156z M237.6,340.786\r\n                                  c0,3.217-2.607,5.822-5.822,5.822h-46.576c-3.215,0-5.822-2.605-5.822-5.822V167.885c0-3.217,2.607-5.822,5.822-5.822h46.576\r\n                                  c3.215,0,5.822,2.604,5.822,5.822V340.786z M208.49,137.901c-18.618,0-33.766-15.146-33.766-33.765\r\n                                  c0-18.617,15.147-33.766,33.766-33.766c1");
                WriteLiteral("8.619,0,33.766,15.148,33.766,33.766C242.256,122.755,227.107,137.901,208.49,137.901z\" />\r\n                                          </g>\r\n                                </svg>\r\n\r\n                            </span>\r\n\r\n                        </div>\r\n                        <div class=\"box03\">\r\n                            <div class=\"d-none\">\r\n                                <input id=\"file\" type=\"file\" name=\"file\" accept=\".pdf\"");
                BeginWriteAttribute("onchange", " onchange=\"", 6530, "\"", 6605, 5);
                WriteAttributeValue("", 6541, "SeleccionarArchivo(", 6541, 19, true);
#nullable restore
#line 258 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 6560, item.CodPrestacion, 6560, 19, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 6579, ",", 6579, 1, true);
#nullable restore
#line 258 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue(" ", 6580, item.CodTipoDocumento, 6581, 22, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 6603, ");", 6603, 2, true);
                EndWriteAttribute();
                WriteLiteral(">\r\n                            </div>\r\n                            <input class=\"form-control documentoAdjuntoTexto\" id=\"fileText\" type=\"text\" name=\"fileText\"");
                BeginWriteAttribute("value", " value=\"", 6764, "\"", 6781, 1);
#nullable restore
#line 261 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 6772, fileName, 6772, 9, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" disabled=\"disabled\">\r\n                        </div>\r\n                        <div class=\"box04\">\r\n                            <div class=\"input-group-btn\">\r\n                                ");
#nullable restore
#line 265 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                           Write(Html.Hidden("RedirectTo" + item.CodPrestacion.ToString() + item.CodTipoDocumento.ToString(), Url.Action("CargarDocumentoSP", new { CodPrestacion = item.CodPrestacion, CodTipoDocumento = item.CodTipoDocumento })));

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                                <button class=\"btn btn-primary solicitud-campo documentoBotonesTextoIcon\" type=\"button\"");
                BeginWriteAttribute("onclick", " onclick=\"", 7284, "\"", 7330, 3);
                WriteAttributeValue("", 7294, "Seleccionar(", 7294, 12, true);
#nullable restore
#line 266 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 7306, item.CodTipoDocumento, 7306, 22, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 7328, ");", 7328, 2, true);
                EndWriteAttribute();
                WriteLiteral(" ");
#nullable restore
#line 266 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                                                                                                        Write(disabled1);

#line default
#line hidden
#nullable disable
                WriteLiteral(">\r\n                                    Seleccionar\r\n                                </button>\r\n                                <button class=\"btn solicitud-campo documentoBotonesIcon documentoBotonesVer\" type=\"button\"");
                BeginWriteAttribute("onclick", " onclick=\"", 7559, "\"", 7631, 5);
                WriteAttributeValue("", 7569, "MostrarDocumento(", 7569, 17, true);
#nullable restore
#line 269 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 7586, item.CodPrestacion, 7586, 19, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 7605, ",", 7605, 1, true);
#nullable restore
#line 269 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue(" ", 7606, item.CodTipoDocumento, 7607, 22, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 7629, ");", 7629, 2, true);
                EndWriteAttribute();
                WriteLiteral(@"  style=""padding:2px"">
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
-2012 4275 -2299 486 -97 816 -130 13");
                WriteLiteral("20 -130 383 -1 517 7 845 49 1372 176\r\n2726 781 3982 1781 517 411 1037 915 1406 1362 l78 93 -27 32 c-463 555 -984\r\n1081 -1491 1504 -1537 1283 -3211 1885 -4953 1782z m464 -584 c362 -42 679\r\n-139 1002 -304 957 -491 1538 -1464 1501 -2511 -22 -585 -223 -1125 -593\r\n-1590 -87 -109 -314 -336 -424 -424 -403 -322 -876 -525 -1410 -607 -214 -33\r\n-590 -33 -810 0 -560 83 -1055 305 -1470 656 -119 101 -310 302 -403 423 -298\r\n389 -481 840 -542 1332 -30 243 -15 583 35 831 237 1162 1221 2047 2440 2193\r\n160 19 514 20 674 1z\" />\r\n                                                <path d=\"M6325 4819 c-557 -58 -1040 -395 -1274 -889 -180 -380 -196 -802 -47\r\n-1188 166 -430 522 -771 959 -917 203 -68 276 -79 527 -79 212 0 232 1 345 28\r\n147 34 230 64 360 126 437 210 750 611 852 1090 28 130 25 469 -4 600 -58 259\r\n-165 475 -334 677 -331 394 -863 606 -1384 552z\" />\r\n                                            </g>\r\n                                        </svg>\r\n                                    </span>\r\n                                </b");
                WriteLiteral("utton>\r\n");
                WriteLiteral("                                <button class=\"btn btn-danger solicitud-campo documentoBotonesIcon\" type=\"button\"");
                BeginWriteAttribute("onclick", " onclick=\"", 10099, "\"", 10172, 5);
                WriteAttributeValue("", 10109, "EliminarDocumento(", 10109, 18, true);
#nullable restore
#line 293 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 10127, item.CodPrestacion, 10127, 19, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 10146, ",", 10146, 1, true);
#nullable restore
#line 293 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue(" ", 10147, item.CodTipoDocumento, 10148, 22, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue("", 10170, ");", 10170, 2, true);
                EndWriteAttribute();
                WriteLiteral(@"  style=""padding:2px"">
                                    <span>
                                        <svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round"" class=""feather feather-trash-2""><polyline points=""3 6 5 6 21 6""></polyline><path d=""M19 6v14a2 2 0 0 1-2 2H7a2 2 0 0 1-2-2V6m3 0V4a2 2 0 0 1 2-2h4a2 2 0 0 1 2 2v2""></path><line x1=""10"" y1=""11"" x2=""10"" y2=""17""></line><line x1=""14"" y1=""11"" x2=""14"" y2=""17""></line></svg>
                                    </span>
                                </button>
");
                WriteLiteral("                                <button class=\"btn btn-default btn-sm dropdown-toggle selectCumpleDdownToggle documentoBotonesCriterios\" type=\"button\"");
                BeginWriteAttribute("name", " name=\"", 12154, "\"", 12191, 2);
                WriteAttributeValue("", 12161, "valido", 12161, 6, true);
#nullable restore
#line 300 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 12167, item.CodTipoDocumento, 12167, 24, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" ");
#nullable restore
#line 300 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                                                                                                                                        Write(disabled2);

#line default
#line hidden
#nullable disable
                WriteLiteral(">\r\n                                    Criterios\r\n                                </button>\r\n                                <ul class=\"dropdown-menu selectCumpleDdownMenu\"");
                BeginWriteAttribute("criterio", " criterio=\"", 12441, "\"", 12473, 1);
#nullable restore
#line 303 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
WriteAttributeValue("", 12452, item.Criterios?.Count ?? 0, 12452, 21, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" aria-labelledby=\"dropdownMenu1\">\r\n");
#nullable restore
#line 304 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                     if (item.Criterios != null)
                                    {
                                        var fases = item.Criterios.Select(x => x.Fase).Distinct().ToList();
                                        foreach (var fase in fases)
                                        {
                                            var criterios = item.Criterios.Where(x => x.Fase == fase).ToList();

#line default
#line hidden
#nullable disable
                WriteLiteral("                                            <li class=\"text-bold\">");
#nullable restore
#line 309 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                             Write(FasesEnum.FilterById((int)fase).Nombre);

#line default
#line hidden
#nullable disable
                WriteLiteral("</li>\r\n");
#nullable restore
#line 310 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                            foreach (var item_cri in criterios)
                                            {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                <li class=\"row\">\r\n                                                    <div class=\"col-sm-12 form-group\">\r\n                                                        <label class=\"FormaEtiquetaOpcional\">");
#nullable restore
#line 313 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                                                        Write(item_cri.Criterio);

#line default
#line hidden
#nullable disable
                WriteLiteral(":</label>\r\n");
#nullable restore
#line 314 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                          if (item_cri.Cumple == "S")
                                                        {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                            <label class=\"iconoCumple\">Cumple</label>\r\n");
#nullable restore
#line 316 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                        }
                                                        else if (item_cri.Cumple == "N")
                                                        {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                            <label class=\"iconoNoCumple\">No cumple</label>\r\n");
#nullable restore
#line 319 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                        }
                                                        else
                                                        {

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                            <label class=\"iconoSinEvaluar\">...</label>\r\n");
#nullable restore
#line 322 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                                        }

#line default
#line hidden
#nullable disable
                WriteLiteral("                                                    </div>\r\n                                                </li>\r\n");
#nullable restore
#line 325 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                            }
                                        }
                                    }

#line default
#line hidden
#nullable disable
                WriteLiteral("                                </ul>\r\n                            </div>\r\n                        </div>\r\n                    </div>\r\n");
#nullable restore
#line 331 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                }

#line default
#line hidden
#nullable disable
                WriteLiteral("            </div>\r\n        </div>\r\n");
#nullable restore
#line 334 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 334 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
}

#line default
#line hidden
#nullable disable
            // The anti-forgery token that EliminarDocumento posts with the delete.
            Write(Html.AntiForgeryToken());
            WriteLiteral("\r\n<script>\r\n    function Alerta(mensajeConfirmacion,tipo) {\r\n        swal({\r\n            title: \'Atencion!\',\r\n            text: mensajeConfirmacion,\r\n            type: tipo,\r\n            padding: \'2em\'\r\n        }).then(function (result) {\r\n            if (result.value) {\r\n                $(\'#btn-hl\').addClass(\'d-none\');\r\n                $(\'#btn-hs\').removeClass(\'d-none\');\r\n                $(\'#tab-factores\').tab(\'show\');\r\n            }\r\n        });\r\n    }\r\n    function Seleccionar(codTipoDocumento) {\r\n        $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").click();\r\n    }\r\n\r\n    function SeleccionarArchivo(codPrestacion, codTipoDocumento) {\r\n        var filename = $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").val().split(\'\\\\\').pop();\r\n        $(\"#documento\" + codTipoDocumento).find(\"input[id=\'fileText\']\").val(filename);\r\n        SubirDocumento(codPrestacion, codTipoDocumento);\r\n    }\r\n\r\n    function SubirDocumento(codPrestacion, codTipoDocumento) {\r\n        if (window.FormData !==");
            WriteLiteral(" undefined) {\r\n            var fileUpload = $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").get(0);\r\n            if (fileUpload.files.length == 0) {\r\n                Alerta(\"Debe seleccionar un archivo primero\", \"warning\");\r\n                return;\r\n            }\r\n\r\n            var files = fileUpload.files;\r\n            var fileData = new FormData();\r\n            fileData.append(files[0].name, files[0]);\r\n            fileData.append(\'CodPrestacion\', codPrestacion);\r\n            fileData.append(\'CodTipoDocumento\', codTipoDocumento);\r\n\r\n            $(\"body\").addClass(\"loading\");\r\n            $.ajax({\r\n                url: \'");
#nullable restore
#line 384 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                     Write(Url.Action("GuardarDocumentoSP",null));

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
        Confirmar(""¿Esta seguro de eliminar el documento?"", function () {
            $.post('");
#nullable restore
#line 415 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
             Write(Url.Action("EliminarDocumentoSP",null));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \'&codTipoDocumento=\' + codTipoDocumento, { __RequestVerificationToken: $(\'input[name=\"__RequestVerificationToken\"]\').val() }, function (result) {\r\n                if (result.esValido == 1) {\r\n                    Alerta(\"Se elimino el documento exitosamente\", \"info\");\r\n                    CargarDocumentos();\r\n                }\r\n                else {\r\n                    Alerta(result.mensaje, \"warning\");\r\n                }\r\n            });\r\n        });\r\n    }\r\n\r\n    function MostrarDocumento(codPrestacion, codTipoDocumento) {\r\n        var url = $(\"#RedirectTo\" + codPrestacion + codTipoDocumento).val();\r\n        window.open(url, \'_blank\');\r\n    }\r\n\r\n    function MostrarObservaciones(codPrestacion, codTipoDocumento) {\r\n        $.get(\'");
#nullable restore
#line 442 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
         Write(Url.Action("MostrarObservaciones",null));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \'&codTipoDocumento=\' + codTipoDocumento, function (result) {\r\n            $(\"#documentoModal .modal-body\").html(result);\r\n            $(\'#documentoModal\').modal(\'show\')\r\n        });\r\n    }\r\n\r\n    function AgregarObservaciones(codPrestacion, codTipoDocumento) {\r\n        if ($(\"#Observaciones\").val().length > 0) {\r\n            var data = { CodPrestacion: codPrestacion, CodTipoDocumento: codTipoDocumento, Observaciones: $(\"#Observaciones\").val() };\r\n            $.post(\'");
#nullable restore
#line 450 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
             Write(Url.Action("AgregarObservaciones",null));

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
#line 461 "C:\src\Frontend\FendaNo\Areas\PE\Views\Shared\_AuxilioDocumentos.cshtml"
                                  Write(Url.Action("CargarObservaciones",null));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion + \"&codTipoDocumento=\" + codTipoDocumento);\r\n    }\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
