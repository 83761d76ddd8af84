/*
 * Renders a list of EscalamientonDocumento items as one row per document, or only an alert when
 * ViewBag.MensajeError is set. Each row shows TipoDocumento and, when Existe is 1, NombreOriginal.
 * ViewBag.EsGestion chooses between a single eye link for viewing and a set of Seleccionar, Ver
 * and Eliminar controls. The inline script handles uploads and deletes: Seleccionar clicks the
 * row's hidden file input, whose onchange calls SeleccionarArchivo, which fills in the file name
 * and calls SubirDocumento to post to GuardarDocumento, while EliminarDocumento posts to its own
 * action after the user confirms. The script finds each row by the id "documento" plus
 * CodTipoDocumento, so the markup and the script must build that id the same way.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Areas_PE_Views_Shared__EscalamientoDocumentos), @"mvc.1.0.view", @"/Areas/PE/Views/Shared/_EscalamientoDocumentos.cshtml")]
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Web;

#line default
#line hidden
#line 1 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo;

#line default
#line hidden
#line 1 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Rendering;

#line default
#line hidden
#line 2 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Http.Abstractions;

#line default
#line hidden
#line 3 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
#line 4 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Razor.Runtime;

#line default
#line hidden
#line 5 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.TagHelpers;

#line default
#line hidden
#line 6 "..\..\Areas\PE\Views\_ViewImports.cshtml"
using FendaNo.Modelo.PE;

#line default
#line hidden
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime;
    using Microsoft.AspNetCore.Razor.Hosting;
    /// <summary>
    /// These attributes record a SHA-256 hash of each source file the page was built from, namely
    /// the partial itself and the area's _ViewImports, under the identifier given for the view.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"3ae392078a52c03f082161f36f69c13c07726017bd6549d9a9dc291b72dff1d1", @"/Areas/PE/Views/Shared/_EscalamientoDocumentos.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute(@"Identifier", @"/Areas/PE/Views/Shared/_EscalamientoDocumentos.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Shared__EscalamientoDocumentos : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<List<FendaNo.Modelo.PE.EscalamientonDocumento>>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole partial in document order into the page's output buffer. Nothing is
        /// awaited, so the body runs to completion inside the returned task.
        /// </summary>
        public override async Task ExecuteAsync()
        {
// The empty style block is written on every render, before the error check.
WriteLiteral("<style>\r\n    \r\n</style>\r\n\r\n");
#line 5 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
 // Only null counts as "no error" here. An empty string in ViewBag.MensajeError still shows the
 // alert, with no text after the label, and it replaces the document list. The script at the end
 // is written in both branches.
 if ( (ViewBag.MensajeError != null) )
{

#line default
#line hidden
WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
#line 7 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                            // Razor's Write HTML-encodes the message, so markup inside
                            // MensajeError shows as text.
                            Write(ViewBag.MensajeError);

#line default
#line hidden
WriteLiteral("\r\n    </div>\r\n");
#line 8 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
}
else
{

#line default
#line hidden
// The "Documentos" header is written whenever there is no error, even when Model is null.
WriteLiteral("    <div class=\"divider-10\"></div>\r\n    <div class=\"separator\"></div>\r\n    <div class=\"row\">\r\n        <div class=\"col-sm-12\">\r\n            <div class=\"form-group\">\r\n                <label class=\"FormaEtiquetaOpcional\"><strong>Documentos</strong></label>\r\n            </div>\r\n        </div>\r\n    </div>\r\n");
#line 18 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
    // A null Model leaves only the header. An empty list writes the row wrappers with no document
    // rows inside them.
    if (Model != null)
    {

#line default
#line hidden
WriteLiteral("        <div class=\"row\"></div>\r\n        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
#line 22 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                 foreach (EscalamientonDocumento item in Model)
                {
                    // These three strings are declared without initial values because both
                    // branches below assign all of them before they are written.
                    string disabled1;
                    string disabled2;
                    string fileName;

                    // Only Existe == 1 counts as an existing document. Then disabled1 = "disabled"
                    // turns off Seleccionar, disabled2 = "" leaves Ver and Eliminar active, and
                    // the stored name is shown. Any other value, such as 0 or 2, reverses this:
                    // Seleccionar is active, Ver and Eliminar get "disabled", and the name box
                    // stays empty.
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
WriteLiteral("                    <div class=\"input-group mb-4\"");
// The id is built from two parts, the literal "documento" and CodTipoDocumento. For example,
// CodTipoDocumento 7 gives id="documento7". The script reaches a row only through this id, so rows
// are told apart only by CodTipoDocumento.
BeginWriteAttribute("id", " id=\"", 1350, "\"", 1388, 2);
WriteAttributeValue("", 1355, "documento", 1355, 9, true);
#line 39 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 1364, item.CodTipoDocumento, 1364, 24, false);

#line default
#line hidden
EndWriteAttribute();
WriteLiteral(">\r\n\r\n\r\n                        <input type=\"text\" class=\"form-control\"");
BeginWriteAttribute("value", " value=\"", 1459, "\"", 1486, 1);
#line 42 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
// The document type name goes into a read-only text box, so it is shown but not edited.
WriteAttributeValue("", 1467, item.TipoDocumento, 1467, 19, false);

#line default
#line hidden
EndWriteAttribute();
WriteLiteral(" readonly />\r\n                        <input id=\"fileText\" type=\"text\" class=\"form-control\" name=\"fileText\"");
BeginWriteAttribute("value", " value=\"", 1594, "\"", 1611, 1);
#line 43 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
// fileName is NombreOriginal for an existing document and "" otherwise, so the name box starts
// empty until SeleccionarArchivo fills it in.
WriteAttributeValue("", 1602, fileName, 1602, 9, false);

#line default
#line hidden
EndWriteAttribute();
WriteLiteral(" readonly=\"readonly\">\r\n                        <div class=\"input-group-append\">\r\n");
#line 45 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                             // EsGestion is read through the dynamic ViewBag and must hold a bool.
                             // A missing value cannot be converted to a condition and throws at
                             // render time.
                             if (ViewBag.EsGestion)
                            {
                                // In this mode the row only offers viewing. An existing document
                                // gets a live link, and any other gets a button with no href.
                                if (item.Existe == 1)
                                {

#line default
#line hidden
WriteLiteral("                                    <a");
BeginWriteAttribute("href", " href=\"", 1907, "\"", 2094, 1);
#line 48 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
// With only an action name, Url.Action resolves against the current controller and route values.
// strPara takes EsEntidadApi lowercased, so True becomes "true" in the query string. EsEntidadApi
// must be set, because ToString is called on it.
WriteAttributeValue("", 1914, Url.Action("CargarDocumentoSP", new { intCodEscalamiento = item.CodEscalamiento, intCodTipoDocumento = item.CodTipoDocumento, strPara = (ViewBag.EsEntidadApi).ToString().ToLower() }), 1914, 180, false);

#line default
#line hidden
EndWriteAttribute();
WriteLiteral(" class=\"btn\" style=\"background-color: black\" target=\"_blank\"><i class=\"far fa-eye text-white\"></i></a>\r\n");
#line 49 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                }
                                else
                                {

#line default
#line hidden
// No link target is written here, so the eye button opens nothing for a document that does not
// exist.
WriteLiteral("                                    <a class=\"btn\" style=\"background-color: black\" disabled ><i class=\"far fa-eye text-white\"></i></a>\r\n");
#line 51 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                }
                            }
                            else
                            {


#line default
#line hidden
// The file input is hidden by d-none and accepts .pdf. Its onchange is assembled from 7 parts.
// With CodEscalamiento 15, CodTipoDocumento 7 and EsEntidadApi true, it reads
// onchange="SeleccionarArchivo(15, 7, true);".
WriteLiteral("                                <div class=\"d-none\"><input id=\"file\" type=\"file\" name=\"file\" accept=\".pdf\"");
BeginWriteAttribute("onchange", " onchange=\"", 2680, "\"", 2801, 7);
WriteAttributeValue("", 2691, "SeleccionarArchivo(", 2691, 19, true);
#line 55 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 2710, item.CodEscalamiento, 2710, 21, false);

#line default
#line hidden
WriteAttributeValue("", 2731, ",", 2731, 1, true);
WriteAttributeValue(" ", 2732, item.CodTipoDocumento, 2733, 22, false);
#line 55 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 2755, ",", 2755, 1, true);
WriteAttributeValue(" ", 2756, ( ViewBag.EsEntidadApi).ToString().ToLower(), 2757, 42, false);
WriteAttributeValue("", 2799, ");", 2799, 2, true);
EndWriteAttribute();
WriteLiteral("></div>\r\n                                <button class=\"btn btn-primary solicitud-campo cert\" type=\"button\"");
// This produces onclick="Seleccionar(7);" for CodTipoDocumento 7, which clicks the hidden file
// input of the row with id documento7.
BeginWriteAttribute("onclick", " onclick=\"", 2909, "\"", 2955, 3);
WriteAttributeValue("", 2919, "Seleccionar(", 2919, 12, true);
#line 56 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 2931, item.CodTipoDocumento, 2931, 22, false);

#line default
#line hidden
WriteAttributeValue("", 2953, ");", 2953, 2, true);
EndWriteAttribute();
WriteLiteral(" ");
#line 56 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                                                                                                                                                // disabled1 is written outside any attribute, so
                                                                                                                                                                // "disabled" lands in the tag as a bare attribute
                                                                                                                                                                // when the document already exists, and nothing is
                                                                                                                                                                // written otherwise.
                                                                                                                                                                Write(disabled1);

#line default
#line hidden
WriteLiteral(">Seleccionar</button>\r\n                                <a");
// The Ver link points to the same CargarDocumentoSP address as the eye link in management mode and
// opens in a new tab.
BeginWriteAttribute("href", " href=\"", 3024, "\"", 3211, 1);
#line 57 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 3031, Url.Action("CargarDocumentoSP", new { intCodEscalamiento = item.CodEscalamiento, intCodTipoDocumento = item.CodTipoDocumento, strPara = (ViewBag.EsEntidadApi).ToString().ToLower() }), 3031, 180, false);

#line default
#line hidden
EndWriteAttribute();
WriteLiteral(" class=\"btn\" style=\"background-color: black; color: white;\" target=\"_blank\" ");
#line 57 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                                                                                                                                                                                                                                  // A non-empty disabled2 marks Ver as disabled only
                                                                                                                                                                                                                                                  // when Existe is not 1.
                                                                                                                                                                                                                                                  Write(disabled2);

#line default
#line hidden
WriteLiteral(">Ver</a>\r\n                                <button class=\"btn btn-danger solicitud-campo cert\" type=\"button\"");
// Built the same way as the onchange above. The example values give onclick="EliminarDocumento(15,
// 7, true);".
BeginWriteAttribute("onclick", " onclick=\"", 3405, "\"", 3524, 7);
WriteAttributeValue("", 3415, "EliminarDocumento(", 3415, 18, true);
#line 58 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 3433, item.CodEscalamiento, 3433, 21, false);

#line default
#line hidden
WriteAttributeValue("", 3454, ",", 3454, 1, true);
WriteAttributeValue(" ", 3455, item.CodTipoDocumento, 3456, 22, false);
#line 58 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
WriteAttributeValue("", 3478, ",", 3478, 1, true);
WriteAttributeValue(" ", 3479, ( ViewBag.EsEntidadApi).ToString().ToLower(), 3480, 42, false);
WriteAttributeValue("", 3522, ");", 3522, 2, true);
EndWriteAttribute();
WriteLiteral(" ");
#line 58 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                                                                                                                                                                                 // Eliminar is disabled under the same condition as
                                                                                                                                                                                                 // Ver, so only existing documents can be deleted
                                                                                                                                                                                                 // from the page.
                                                                                                                                                                                                 Write(disabled2);

#line default
#line hidden
WriteLiteral(">Eliminar</button>\r\n");
#line 60 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                            }

#line default
#line hidden
// Closes the append group and the row's input-group for each item, in both modes.
WriteLiteral("                        </div>\r\n                    </div>\r\n");
#line 64 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                }

#line default
#line hidden
// Closes the column and row that wrap all document rows. This is written only when Model is not
// null.
WriteLiteral("            </div>\r\n        </div>\r\n");
#line 67 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
    }
}

#line default
#line hidden
// The script is written on every render, including the error branch and a null Model.
// SeleccionarArchivo keeps the text after the last backslash because browsers report a picked file
// as a path. For example, C:\fakepath\informe.pdf becomes informe.pdf in the fileText box of the
// row. SubirDocumento stops with an alert if no file is chosen, and it sends the code fields under
// the names codEscalamiento, CodTipoDocumento and esEntidadApi.
WriteLiteral("\r\n <script>\r\n    function Seleccionar(codTipoDocumento) {\r\n        $(\"#documento\" + codTi" +
"poDocumento).find(\"input[type=\'file\']\").click();\r\n    }\r\n\r\n    function SeleccionarArchi" +
"vo(codEscalamiento, codTipoDocumento) {\r\n        var filename = $(\"#documento\" + codTipoD" +
"ocumento).find(\"input[type=\'file\']\").val().split(\'\\\\\').pop();\r\n        $(\"#documento" +
"\" + codTipoDocumento).find(\"input[id=\'fileText\']\").val(filename);\r\n        SubirDocume" +
"nto(codEscalamiento, codTipoDocumento);\r\n    }\r\n\r\n    function SubirDocumento(codEscala" +
"miento, codTipoDocumento) {\r\n        if (window.FormData !== undefined) {\r\n            va" +
"r fileUpload = $(\"#documento\" + codTipoDocumento).find(\"input[type=\'file\']\").get(0);\r\n" +
"            if (fileUpload.files.length == 0) {\r\n                alert(\"Atención!\", \"Deb" +
"e seleccionar un archivo primero.\");\r\n                return;\r\n            }\r\n\r\n     " +
"       var files = fileUpload.files;\r\n            var fileData = new FormData();\r\n      " +
"      fileData.append(files[0].name, files[0]);\r\n            fileData.append(\'codEscalamie" +
"nto\', codEscalamiento);\r\n            fileData.append(\'CodTipoDocumento\', codTipoDocumen" +
"to);\r\n            fileData.append(\'esEntidadApi\', ");
#line 100 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                        // The lowercased value is written into the script as a
                                        // bare literal. True becomes true, so the FormData field
                                        // carries the text "true" or "false".
                                        Write((ViewBag.EsEntidadApi).ToString().ToLower());

#line default
#line hidden
WriteLiteral(");\r\n\r\n            $.ajax({\r\n                url: \'");
#line 102 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                 // The action URL is written inside a single-quoted JavaScript string that forms
                 // the upload address.
                 Write(Url.Action("GuardarDocumento"));

#line default
#line hidden
// contentType and processData are both false so jQuery sends the FormData untouched and the
// browser sets the multipart boundary. With either one left on, the upload body is corrupted. The
// file is appended under its own name rather than a fixed key, so the action has to read it from
// the form's file collection. The page reloads only when resultado == 1 (GuardarDocumento
// answers Resultado and Mensaje); otherwise a warning is shown.
WriteLiteral("\',\r\n                type: \"POST\",\r\n                contentType: false,\r\n                processData: false,\r\n" +
"                data: fileData,\r\n                success: function (result) {\r\n                    $(\"body\").removeClass(\"loading\");\r\n" +
"                    if (result.resultado == 1) {\r\n                        window.location.reload();\r\n                    }\r\n" +
"                    else {\r\n                        MostrarNotificacion(\"Atención!\", result.mensaje, \"warning\");\r\n                    }\r\n                },\r\n                error: function (err) {\r\n                    MostrarNotificacion(\"Atención!\", \"No se pudo subir el documento.\", \"warning\");\r\n" +
"                }\r\n            });\r\n        }\r\n        else {\r\n            MostrarNotificacion(\"Atención!\", \"FormData is not supported.\", \"warning\");\r\n" +
"        }\r\n    }\r\n\r\n    function EliminarDocumento(codEscalamiento, codTipoDocumento) {\r\n" +
"        if (confirm(\"¿Esta seguro de eliminar el documento?\")) {\r\n            $.post(\'");
#line 126 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
             // Only the action path is rendered here. The query string is concatenated in
             // JavaScript from the arguments passed to EliminarDocumento.
             Write(Url.Action("EliminarDocumento"));

#line default
#line hidden
// Deletion goes through a POST with the codes in the query string and the page's anti-forgery
// token in the body, and only after the user confirms. Here too, the page reloads only when
// esValido == 1.
WriteLiteral("\' + \"?codEscalamiento=\" + codEscalamiento + \'&codTipoDocumento=\' + codTipoDocumento" +
" + \'&esEntidadApi=\' + ");
#line 126 "..\..\Areas\PE\Views\Shared\_EscalamientoDocumentos.cshtml"
                                                                                                       // The same lowercased flag ends the query string.
                                                                                                       // The example row gives
                                                                                                       // ?codEscalamiento=15&codTipoDocumento=7&esEntidadApi=true.
                                                                                                       Write((ViewBag.EsEntidadApi).ToString().ToLower());

#line default
#line hidden
// This partial writes no token input itself. jQuery's val() reads the first
// __RequestVerificationToken input elsewhere on the page and yields undefined when there is none.
WriteLiteral(", { __RequestVerificationToken: $(\'input[name=\"__RequestVerificationToken\"]\').val() }, function (result) {\r\n                if (result.esValido == 1) {\r\n                    window.location.reload();\r\n" +
"                }\r\n                else {\r\n                }\r\n            });\r\n        }\r\n    }\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are assigned by the view activator before ExecuteAsync
        /// runs.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Every link target and AJAX endpoint in this partial comes from this helper, so they
        /// resolve relative to the request that rendered the view.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<List<FendaNo.Modelo.PE.EscalamientonDocumento>> Html { get; private set; }
    }
}
#pragma warning restore 1591
