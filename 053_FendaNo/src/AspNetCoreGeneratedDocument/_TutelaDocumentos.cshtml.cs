/*
 * Renders a list of tutela documents as an HTML section, with the stylesheet, markup and client
 * script that act on it. ExecuteAsync writes the CSS first, then either an error alert or one row
 * per document. ViewBag.EsGestion chooses the row type: a review row with a view button, a
 * validity icon and a Si/No dropdown per criterion, or an upload row with a PDF picker and a
 * delete button. Each row's element ids are built from CodTipoDocumento so the script can find it,
 * and every script function calls a controller action through Url.Action. After an upload, delete
 * or criterion change, the script reloads the whole section into #documentos through
 * CargarDocumentos.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using FendaNo;
    using FendaNo.Comun;
    using FendaNo.Comun.Global;
    using FendaNo.Comun.Control;
    using FendaNo.Areas;
    using FendaNo.Controllers;
    using FendaNo.Models;
    using FendaNo.Comun.Enums;
    using FendaNo.Modelo;
    using FendaNo.Comun.Atributos;
    using FendaNo.Controllers.Parametrizacion.Personas;
    using FendaNo.Controllers.Documentos;
    using FendaNo.Proceso.Procesos.Nomina.Contrato;
    using FendaNo.Modelo.SolucionBPMN;
    using FendaNo.Proceso.Procesos.Documentos;
    using FendaNo.Proceso.Procesos.Solicitudes.Cero;
    using FendaNo.Comun.Control.Respuestas;
    using FendaNo.Proceso.Procesos;
    using FendaNo.Proceso.Procesos.MallaValidadora;
    using FendaNo.Modelo.ViewModels;
    using FendaNo.Modelo.ProcesoDatos;
    using FendaNo.Controllers.Solicitudes.PE;
    using FendaNo.Areas.Utilidades.Controllers;
    using FendaNo.Proceso.Procesos.Expediente;
    using FendaNo.Modelo.Estructuras;
    using System.Collections.Generic;
    using FendaNo.Proceso.Procesos.PE;
    using System;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Routing;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Primitives;
    using System.Linq;
    using System.Threading.Tasks;
    #line hidden
    #nullable restore
    // Ties this page class to its Razor source and to the area's _ViewImports by a SHA-256
    // checksum; the Identifier metadata below is the view path used to find the page at runtime.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"f4912fc885640fd446aa94cd7500970429016dd7d8cd01f3b015175ea6ed1381", @"/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable disable
    #nullable restore
    internal sealed class Areas_PE_Views_Shared__TutelaDocumentos : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<List<FendaNo.Modelo.PE.TutelaDocumento>>
    #nullable disable
    {
        #nullable restore
        /// <summary>
        /// Razor sets each [RazorInject] property before ExecuteAsync runs. Only Url and Html are
        /// read in this page; ModelExpressionProvider, Component and Json are injected but never
        /// used here.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        #nullable disable
        #nullable restore
        /// <summary>
        /// Url.Action is called with an action name only, so every route it builds stays on the
        /// controller and area that rendered this page. The script's AJAX calls therefore reach
        /// actions beside the one that served the list.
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
        /// The Html helper is typed to the same List&lt;TutelaDocumento&gt; as Model. It is used
        /// for the hidden RedirectTo fields and the anti-forgery token.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<List<FendaNo.Modelo.PE.TutelaDocumento>> Html { get; private set; }
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole response in one pass, in order: stylesheet, then an alert or the rows,
        /// then the token, then the script. Nothing is awaited, so the method finishes
        /// synchronously. The script is written after both branches, so it is present even when the
        /// error alert replaces the rows.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Row layout is a flex line split into three boxes: box02 (type name plus info icon)
            // 30%, box03 (file name) 30%, and box04 (buttons) 40%, which adds up to 100% of the
            // row width. Inside box02 the name and icon take 90% and 10%.
            WriteLiteral(@"<style>
    .box01 {
        color: black;
        display: flex;
        align-items: flex-end;
        margin-top: 8px;
        margin-bottom: 8px;
    }

    .box02 {
        width: 30%;
        height: 40px;
    }

    .box03 {
        width: 30%;
        height: 40px;
    }

    .box04 {
        width: 40%;
        height: 40px;
    }

    /*box 2*/
    .documentoTipoTexto {
        width: 100%;
        max-width: 90%;
        height: 40px;
        text-align: left;
        font-weight: bold;
        text-overflow: ellipsis;
        overflow: hidden;
    }

    .documentoTipoIcon {
        width: 100%;
        max-width: 10%;
        height: 40px;
        text-align: center;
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
        text-a");
            // The stylesheet is written in several consecutive literal chunks. The breaks fall
            // mid-word, as in "text-a" and "lign", but the chunks join back into unbroken CSS in
            // the output.
            WriteLiteral(@"lign: left;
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
 ");
            // Corner radii are zeroed on the inner controls so the buttons join into one bar. Only
            // the criteria dropdown keeps 4px right corners (forced with !important) to close the
            // group on the right.
            WriteLiteral(@"       max-width: 75%;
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
        height: 250px;
        max-height: 250px;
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
    ");
            // iconoCumple, iconoNoCumple and iconoSinEvaluar give green, red and black icon
            // colours for met, unmet and unevaluated states. None of these classes is applied by
            // this markup itself.
            WriteLiteral(@"}

    .iconoSinEvaluar {
        color: black;
    }
    /*box 4*/
</style>

");
#nullable restore
#line 97 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
 // A non-null ViewBag.MensajeError replaces the whole document list with a red alert. In that case
 // no header and no rows are written at all.
 if(ViewBag.MensajeError != null)
{

#line default
#line hidden
#nullable disable
            // The message is written through Write, so Razor HTML-encodes it before it goes into
            // the alert.
            WriteLiteral("    <div class=\"alert alert-danger\">\r\n        <strong>Danger!</strong> ");
#nullable restore
#line 100 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                            Write(ViewBag.MensajeError);

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
    </div>
");
#nullable restore
#line 102 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
}
else
{

#line default
#line hidden
#nullable disable
            // The "Documentos" header is written whenever there is no error, even when Model is
            // null.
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
#line 112 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
     // A null model gives the header with no rows. An empty list gives the header and an empty row
     // container.
     if (Model != null)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n");
#nullable restore
#line 115 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                 // Each TutelaDocumento becomes one box01 row. disabled2 and fileName are reset on
                 // every pass, so no state carries over from the previous document.
                 foreach (var item in Model)
                {
                    //desabilitar documento
                    string disabled2 = ""; string fileName = "";
                    // Existe == 1 is the only case treated as "file present". Then the original
                    // file name is shown and the buttons stay enabled. Any other value (0, 2, ...)
                    // blanks the name and makes disabled2 "disabled".
                    if(item.Existe == 1)
                    {
                        disabled2 = ""; fileName = item.NombreOriginal;
                    }
                    else
                    {
                        disabled2 = "disabled"; fileName = "";
                    }
                    

#line default
#line hidden
#nullable disable
            // The row's id is "documento" followed by CodTipoDocumento, so code 3 gives
            // id="documento3". Seleccionar, SeleccionarArchivo and SubirDocumento all scope their
            // lookups to this id, which is why two rows with the same type code would share
            // lookups.
            WriteLiteral("                    <div class=\"box01 input-group\" id=\"documento");
#nullable restore
#line 127 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                             Write(item.CodTipoDocumento);

#line default
#line hidden
#nullable disable
            WriteLiteral(@""">
                        <div class=""box02 input-group-prepend"">
                            <span class=""input-group-text documentoTipoTexto"">
                                ");
#nullable restore
#line 130 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                           // Required documents get a leading asterisk: EsObligatorio "S" with
                           // TipoDocumento "X" prints "*X". Any other EsObligatorio value, null
                           // included, prints the name alone.
                           Write((item.EsObligatorio == "S" ? "*" : "") + item.TipoDocumento);

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n                            </span>\r\n                            <span class=\"input-group-text documentoTipoIcon\" data-toggle=\"popover\" title=\"Información\" data-content=\"");
#nullable restore
#line 132 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                                          // Observaciones becomes the popover text behind the
                                                                                                                                          // info icon. Write encodes it, so quotes in the text
                                                                                                                                          // cannot close the data-content attribute early.
                                                                                                                                          Write(item.Observaciones);

#line default
#line hidden
#nullable disable
            WriteLiteral(@""">
                                <i class=""fas fa-info text-black iconoWidth""></i>
                            </span>
                        </div>
                        <div class=""box03"">
                            <input class=""form-control documentoAdjuntoTexto""");
            // fileName fills the id, name and value attributes of the read-only text box. The box
            // is always rendered disabled, so it only displays the name.
            BeginWriteAttribute("id", " id=\"", 5134, "\"", 5148, 1);
#nullable restore
#line 136 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5139, fileName, 5139, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" type=\"text\"");
            BeginWriteAttribute("name", " name=\"", 5161, "\"", 5177, 1);
#nullable restore
#line 136 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5168, fileName, 5168, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 5178, "\"", 5195, 1);
#nullable restore
#line 136 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5186, fileName, 5186, 9, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" disabled=""disabled"">
                        </div>
                        <div class=""box04"">
                            <div class=""input-group-prepend"">
");
#nullable restore
#line 139 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                 // ViewBag.EsGestion picks the staff review layout (true) or the
                                 // upload layout (false). The two branches render different
                                 // buttons for the same document.
                                 if (ViewBag.EsGestion)
                                {

#line default
#line hidden
#nullable disable
#nullable restore
#line 141 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                           // Stores the document's view URL in a hidden field
                                           // named "RedirectTo" + CodTramite + CodTipoDocumento.
                                           // With CodTramite 12 and CodTipoDocumento 3 that is
                                           // "RedirectTo123". MostrarDocumento builds the same key
                                           // from its two arguments to read the URL back.
                                           Write(Html.Hidden("RedirectTo" + item.CodTramite.ToString() + item.CodTipoDocumento.ToString(), Url.Action("CargarDocumentoST", new { codTramite = item.CodTramite, codTipoDocumento = item.CodTipoDocumento })));

#line default
#line hidden
#nullable disable
            // A hidden input whose id is the bare type code and whose value is EsValido, marked
            // with class esValidoTxt. It exposes each document's validity to script that selects
            // on that class.
            WriteLiteral("                                    <input type=\"hidden\"");
            BeginWriteAttribute("id", " id=\"", 5726, "\"", 5753, 1);
#nullable restore
#line 142 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5731, item.CodTipoDocumento, 5731, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 5754, "\"", 5776, 1);
#nullable restore
#line 142 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5762, item.EsValido, 5762, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The required flag is copied into a read-only hidden input with id "valObli" + code,
            // for example "valObli3". The flag then sits next to the validity value for
            // client-side checks.
            WriteLiteral(" class=\"esValidoTxt\" />\r\n                                    <input type=\"hidden\" class=\"form-control EsObligatorio\"");
            BeginWriteAttribute("value", " value=\"", 5893, "\"", 5920, 1);
#nullable restore
#line 143 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5901, item.EsObligatorio, 5901, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 5921, "\"", 5974, 1);
#nullable restore
#line 143 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 5926, "valObli"+item.CodTipoDocumento, 5926, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                                    <button class=\"btn solicitud-campo documentoBotonesIcon documentoBotonesVer\" type=\"button\"");
            // The onclick value is assembled from five parts. With CodTramite 12 and
            // CodTipoDocumento 3 it renders onclick="MostrarDocumento(12, 3);". The space comes
            // from the prefix on the fourth part.
            BeginWriteAttribute("onclick", " onclick=\"", 6115, "\"", 6184, 5);
            WriteAttributeValue("", 6125, "MostrarDocumento(", 6125, 17, true);
#nullable restore
#line 144 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 6142, item.CodTramite, 6142, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 6158, ",", 6158, 1, true);
#nullable restore
#line 144 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 6159, item.CodTipoDocumento, 6160, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 6182, ");", 6182, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 144 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                               // disabled2 is written as a bare attribute after the
                                                                                                                               // onclick. When Existe is not 1 it emits "disabled",
                                                                                                                               // so the view button cannot be clicked for a missing
                                                                                                                               // file.
                                                                                                                               Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                                        <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                                    </button>\r\n                                    <button class=\"btn btn-primary solicitud-campo documentoBotonesTextoIcon\" type=\"button\"");
            // Same five-part pattern as the view button, giving MostrarObservaciones(12, 3). It is
            // also disabled when no file exists.
            BeginWriteAttribute("onclick", " onclick=\"", 6454, "\"", 6527, 5);
            WriteAttributeValue("", 6464, "MostrarObservaciones(", 6464, 21, true);
#nullable restore
#line 145 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 6485, item.CodTramite, 6485, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 6501, ",", 6501, 1, true);
#nullable restore
#line 145 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 6502, item.CodTipoDocumento, 6503, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 6525, ");", 6525, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 145 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                             Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                                        Obs\r\n                                    </button>\r\n");
#nullable restore
#line 147 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                     // EsValido "S" shows a green-class docOk button with a check
                                     // icon, and "N" shows docFail with a cross icon. Any other
                                     // value, null included, shows docDefault with an empty span.
                                     // All three use the ids btnProp{code} and spanProp{code}, so
                                     // script can restyle the same element whatever state was
                                     // rendered.
                                     if (item.EsValido == "S")
                                    {
                                       

#line default
#line hidden
#nullable disable
            WriteLiteral("                                       <div class=\"input-group-append\">\r\n\t\t\t\t\t\t                    <button class=\"btn docOk\"");
            BeginWriteAttribute("id", " id=\"", 6860, "\"", 6913, 1);
#nullable restore
#line 149 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 6865, "btnProp"+item.CodTipoDocumento, 6865, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\t                    <span class=\"far fa-check-square fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 6994, "\"", 7048, 1);
#nullable restore
#line 150 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 6999, "spanProp"+item.CodTipoDocumento, 6999, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n\t\t\t\t\t\t                    </button>\r\n\t\t\t\t\t                    </div>\r\n");
#nullable restore
#line 153 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                    }
                                    else if (item.EsValido == "N")
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <div class=\"input-group-append\">\r\n                                            <button class=\"btn docFail\"");
            BeginWriteAttribute("id", " id=\"", 7420, "\"", 7473, 1);
#nullable restore
#line 156 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 7425, "btnProp"+item.CodTipoDocumento, 7425, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                                                <span class=\"far fa-times-circle fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 7575, "\"", 7629, 1);
#nullable restore
#line 157 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 7580, "spanProp"+item.CodTipoDocumento, 7580, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                                            </button>\r\n                                        </div>\r\n");
#nullable restore
#line 160 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                    }
                                    else
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <div class=\"input-group-append\">\r\n\t\t\t\t\t\t                    <button class=\"btn docDefault\"");
            BeginWriteAttribute("id", " id=\"", 7993, "\"", 8046, 1);
#nullable restore
#line 163 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 7998, "btnProp"+item.CodTipoDocumento, 7998, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\t                    <span");
            BeginWriteAttribute("id", " id=\"", 8082, "\"", 8136, 1);
#nullable restore
#line 164 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 8087, "spanProp"+item.CodTipoDocumento, 8087, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n\t\t\t\t\t\t                    </button>\r\n\t\t\t\t\t                    </div>\r\n");
#nullable restore
#line 167 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                    }

#line default
#line hidden
#nullable disable
            // The criteria dropdown toggle is named "valido" + code and carries disabled2. Its
            // criteria can only be opened when the document exists.
            WriteLiteral(@"                                    <div class=""dropdown documentoBotonesCriterios"">
                                        <button class=""btn btn-default btn-sm dropdown-toggle selectCumpleDdownToggle"" type=""button""");
            BeginWriteAttribute("name", " name=\"", 8474, "\"", 8511, 2);
            WriteAttributeValue("", 8481, "valido", 8481, 6, true);
#nullable restore
#line 169 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 8487, item.CodTipoDocumento, 8487, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" ");
#nullable restore
#line 169 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                                                                      Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral(@">
                                            Seleccionar
                                        </button>
                                        <ul class=""dropdown-menu selectCumpleDdownMenu""");
            // The criterio attribute holds the number of criteria. When Criterios is null the
            // value is null, and Razor then leaves the whole attribute out instead of writing it
            // empty.
            BeginWriteAttribute("criterio", " criterio=\"", 8787, "\"", 8819, 1);
#nullable restore
#line 172 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 8798, item.Criterios?.Count, 8798, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" aria-labelledby=\"dropdownMenu1\">\r\n");
#nullable restore
#line 173 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                             // With no criteria list the dropdown renders as an
                                             // empty ul. Otherwise criteria are grouped under one
                                             // heading per phase.
                                             if (item.Criterios != null)
                                            {
                                                //obtener listado fases unicas
                                                var fases = item.Criterios.Select(x => x.Fase).Distinct().ToList();
                                                foreach (var fase in fases)
                                                {
                                                    //obtener criterios por fase
                                                    var criterios = item.Criterios.Where(x => x.Fase == fase).ToList();

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                    <li class=\"text-bold\">");
#nullable restore
#line 181 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                     // The phase heading text comes from
                                                                     // FasesEnum.FilterById, which receives the phase
                                                                     // cast to int and whose Nombre property is printed.
                                                                     Write(FendaNo.Modelo.PE.FasesEnum.FilterById((int)fase).Nombre);

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n");
#nullable restore
#line 182 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                    foreach (var i in criterios)
                                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                        <li class=\"row\">\r\n                                                            <div class=\"col-sm-6 form-group form-check\">\r\n                                                                <label class=\"FormaEtiquetaOpcional\">");
#nullable restore
#line 185 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                Write(i.Criterio);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                                                <label class=\"form-check-label\">\r\n                                                                    <input type=\"radio\"");
            // Both radios of a criterion share one name: CodTipoDocumento, CodCriterio and Fase
            // joined with no separator. Type 3, criterion 12, phase 1 gives name="3121", which is
            // what makes Si and No exclusive within that pair.
            BeginWriteAttribute("name", "\r\n                                                                           name=\"", 10086, "\"", 10212, 3);
#nullable restore
#line 187 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 10169, item.CodTipoDocumento, 10169, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10191, i.CodCriterio, 10191, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10205, i.Fase, 10205, 7, false);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                           class=\"inputCriterio\"");
            // Changing a radio calls ActualizarDocumento with tramite, type, criterion, phase and
            // this.value. Checking Si sends the string "true" as cumple.
            BeginWriteAttribute("onchange", "\r\n                                                                           onchange=\"", 10311, "\"", 10497, 10);
            WriteAttributeValue("", 10398, "ActualizarDocumento(", 10398, 20, true);
#nullable restore
#line 190 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 10418, item.CodTramite, 10418, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10434, ",", 10434, 1, true);
#nullable restore
#line 190 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 10435, item.CodTipoDocumento, 10436, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10458, ",", 10458, 1, true);
#nullable restore
#line 190 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 10459, i.CodCriterio, 10460, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10474, ",", 10474, 1, true);
#nullable restore
#line 190 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 10475, i.Fase, 10476, 7, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10483, ",", 10483, 1, true);
            WriteAttributeValue(" ", 10484, "this.value);", 10485, 13, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                           value=\"true\" ");
#nullable restore
#line 191 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                            // Si is pre-checked when Cumple is "S" and No when
                                                                            // it is "N". Any other Cumple leaves both radios
                                                                            // unchecked, meaning not yet evaluated.
                                                                            Write(i.Cumple == "S" ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" /> Si\r\n                                                                </label>\r\n                                                                <label class=\"form-check-label\">\r\n                                                                    <input type=\"radio\"");
            BeginWriteAttribute("name", "\r\n                                                                           name=\"", 10891, "\"", 11017, 3);
#nullable restore
#line 194 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 10974, item.CodTipoDocumento, 10974, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10996, i.CodCriterio, 10996, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11010, i.Fase, 11010, 7, false);
            EndWriteAttribute();
            WriteLiteral("\r\n                                                                           class=\"inputCriterio\"");
            BeginWriteAttribute("onchange", "\r\n                                                                           onchange=\"", 11116, "\"", 11302, 10);
            WriteAttributeValue("", 11203, "ActualizarDocumento(", 11203, 20, true);
#nullable restore
#line 197 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 11223, item.CodTramite, 11223, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11239, ",", 11239, 1, true);
#nullable restore
#line 197 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 11240, item.CodTipoDocumento, 11241, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11263, ",", 11263, 1, true);
#nullable restore
#line 197 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 11264, i.CodCriterio, 11265, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11279, ",", 11279, 1, true);
#nullable restore
#line 197 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 11280, i.Fase, 11281, 7, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11288, ",", 11288, 1, true);
            WriteAttributeValue(" ", 11289, "this.value);", 11290, 13, true);
            EndWriteAttribute();
            // The No radio repeats the Si radio's name and onchange, differing only in
            // value="false". Checking it sends cumple=false.
            WriteLiteral("\r\n                                                                           value=\"false\" ");
#nullable restore
#line 198 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                             Write(i.Cumple == "N" ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(" /> No\r\n                                                                </label>\r\n                                                            </div>\r\n                                                        </li>\r\n");
#nullable restore
#line 202 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                    }
                                                }
                                            }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        </ul>\r\n                                    </div>\r\n");
#nullable restore
#line 207 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                }
                                else
                                {

#line default
#line hidden
#nullable disable
            // Upload layout: a hidden file input that only accepts .pdf. Its change event starts
            // SeleccionarArchivo with the row's codes.
            WriteLiteral("                                    <div class=\"d-none\"><input id=\"file\" type=\"file\" name=\"file\" accept=\".pdf\"");
            BeginWriteAttribute("onchange", " onchange=\"", 12105, "\"", 12177, 5);
            WriteAttributeValue("", 12116, "SeleccionarArchivo(", 12116, 19, true);
#nullable restore
#line 208 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 12135, item.CodTramite, 12135, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12151, ",", 12151, 1, true);
#nullable restore
#line 208 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 12152, item.CodTipoDocumento, 12153, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12175, ");", 12175, 2, true);
            EndWriteAttribute();
            WriteLiteral("></div>\r\n");
#nullable restore
#line 209 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                        // When a file exists the picker is replaced by a link to
                                        // CargarDocumentoST that opens in a new tab. Otherwise a
                                        // Seleccionar button opens the hidden file dialog, so a
                                        // new file can only be chosen while none is stored.
                                        if(item.Existe == 1)
                                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <a");
            BeginWriteAttribute("href", " href=\"", 12328, "\"", 12447, 1);
#nullable restore
#line 211 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
// This link is built with the same CargarDocumentoST route and codes as the hidden RedirectTo
// field in the review layout.
WriteAttributeValue("", 12335, Url.Action("CargarDocumentoST", new { codTramite = item.CodTramite, codTipoDocumento = item.CodTipoDocumento }), 12335, 112, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"btn documentoBotonesIcon selectCumpleDdownToggle\" style=\"background-color: black\" target=\"_blank\"><i class=\"fa fa-eye text-white\"></i></a>\r\n");
#nullable restore
#line 212 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                        }
                                        else
                                        {

#line default
#line hidden
#nullable disable
            // Seleccionar receives only the type code because the file input is found inside the
            // #documento{code} row.
            WriteLiteral("                                        <button class=\"btn btn-default btn-sm documentoBotonesIcon selectCumpleDdownToggle\"");
            BeginWriteAttribute("onclick", " onclick=\"", 12841, "\"", 12887, 3);
            WriteAttributeValue("", 12851, "Seleccionar(", 12851, 12, true);
#nullable restore
#line 214 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 12863, item.CodTipoDocumento, 12863, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12885, ");", 12885, 2, true);
            EndWriteAttribute();
            WriteLiteral(" type=\"button\" >\r\n                                            Seleccionar\r\n                                        </button>\r\n");
#nullable restore
#line 217 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                    <button class=\"btn btn-primary solicitud-campo documentoBotonesTextoIcon\" type=\"button\"");
            BeginWriteAttribute("onclick", " onclick=\"", 13176, "\"", 13249, 5);
            WriteAttributeValue("", 13186, "MostrarObservaciones(", 13186, 21, true);
#nullable restore
#line 218 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 13207, item.CodTramite, 13207, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13223, ",", 13223, 1, true);
#nullable restore
#line 218 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 13224, item.CodTipoDocumento, 13225, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13247, ");", 13247, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 218 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                             Write(disabled2);

#line default
#line hidden
#nullable disable
            // The delete button calls EliminarDocumento and carries disabled2, so it is only
            // active when Existe is 1.
            WriteLiteral(">\r\n                                        Obs\r\n                                    </button>\r\n                                    <button class=\"btn btn-danger solicitud-campo cert\" type=\"button\"");
            BeginWriteAttribute("onclick", " onclick=\"", 13457, "\"", 13527, 5);
            WriteAttributeValue("", 13467, "EliminarDocumento(", 13467, 18, true);
#nullable restore
#line 219 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue("", 13485, item.CodTramite, 13485, 16, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13501, ",", 13501, 1, true);
#nullable restore
#line 219 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
WriteAttributeValue(" ", 13502, item.CodTipoDocumento, 13503, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13525, ");", 13525, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line 219 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                                                                                                             Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral("><i class=\"fa fa-trash text-white\"></i></button>\r\n");
#nullable restore
#line 220 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </div>\r\n                        </div>\r\n                    </div>\r\n");
#nullable restore
#line 224 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </div>\r\n        </div>\r\n");
#nullable restore
#line 227 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 227 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
     
}

#line default
#line hidden
#nullable disable
            // The anti-forgery token that EliminarDocumento posts with the delete.
            Write(Html.AntiForgeryToken());
            // Seleccionar simulates a click on the row's hidden file input, which opens the
            // browser's file dialog. The upload itself starts from that input's change event.
            WriteLiteral(@"
    <script>

        function Seleccionar(codTipoDocumento) {
            $(""#documento"" + codTipoDocumento).find(""input[type='file']"").click();
        }

        function SeleccionarArchivo(codTramite, codTipoDocumento) {
            var filename = $(""#documento"" + codTipoDocumento).find(""input[type='file']"").val().split('\\').pop();
            $(""#documento"" + codTipoDocumento).find(""input[id='fileText']"").val(filename);
            SubirDocumento(codTramite, codTipoDocumento);
        }

        function CargarDocumentos(esGestion) {
            var fase = $(""#Fase"").val();
            $('#documentos').load('");
#nullable restore
#line 248 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                              Write(Url.Action("CargarDocumentosTutela"));

#line default
#line hidden
#nullable disable
            // ValidarCumpleDocumentos runs on a fixed 1000 ms timer started when the load request
            // begins, not from load's completion callback.
            WriteLiteral(@"' + ""?codTramite="" + $(""#tramiteTutela_CodTramiteTutela"").val() + '&esGestion=' + esGestion + '&fase=' + fase);
            setTimeout(() => {
            ValidarCumpleDocumentos();
            }, ""1000"");
        }

        function SubirDocumento(codTramite, codTipoDocumento) {
            if (window.FormData !== undefined) {
                var fileUpload = $(""#documento"" + codTipoDocumento).find(""input[type='file']"").get(0);
                if (fileUpload.files.length == 0) {
                    MostrarNotificacion(""Atención!"", ""Debe seleccionar un archivo primero."", ""warning"");
                    return;
                }

                var files = fileUpload.files;
                var fileData = new FormData();
                fileData.append(files[0].name, files[0]);
                fileData.append('CodTramite', codTramite);
                fileData.append('CodTipoDocumento', codTipoDocumento);

                $.ajax({
                    url: '");
#nullable restore
#line 269 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                     Write(Url.Action("GuardarDocumentoST"));

#line default
#line hidden
#nullable disable
            // A result with EsValido 1 reloads the list in upload mode ("N") and reports success;
            // any other value shows the server's Mensaje. The "loading" class on body is removed
            // only in the success handler.
            WriteLiteral(@"',
                    type: ""POST"",
                    contentType: false,
                    processData: false,
                    data: fileData,
                    success: function (result) {
                        $(""body"").removeClass(""loading"");
                        if (result.EsValido == 1) {
                            CargarDocumentos(""N"");
                            MostrarNotificacion(""Atención!"", ""Se cargó el documento exitosamente."", ""success"")
                        }
                        else {
                            MostrarNotificacion(""Atención!"", result.Mensaje, ""warning"");
                        }
                    },
                    error: function (err) {
                        MostrarNotificacion(""Atención!"", err.statusText, ""error"");
                    }
                });
            }
            else {
                MostrarNotificacion(""Atención!"", ""FormData is not supported."", ""warning"");
            }
        }

        func");
            // Delete asks for confirmation first, then sends a POST with both codes and the page's
            // anti-forgery token. Success reloads the list in staff mode.
            WriteLiteral(@"tion EliminarDocumento(codTramite, codTipoDocumento) {
            if (confirm(""¿Esta seguro de eliminar el documento?"")) {
                $.post('");
#nullable restore
#line 296 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                  Write(Url.Action("EliminarDocumentoST"));

#line default
#line hidden
#nullable disable
            // The codes travel in the query string, while the form body carries only the token
            // read from the hidden __RequestVerificationToken input.
            WriteLiteral(@"' + ""?codTramite="" + codTramite + '&codTipoDocumento=' + codTipoDocumento, { __RequestVerificationToken: $('input[name=""__RequestVerificationToken""]').val() }, function (result) {
                    if (result.EsValido == 1) {
                        CargarDocumentos(""N"");
                        MostrarNotificacion(""Atención!"", ""Se eliminó el documento exitosamente."", ""success"")
                    }
                    else {
                        MostrarNotificacion(""Atención!"", result.Mensaje, ""warning"");
                    }
                });
            }
        }

        function MostrarObservaciones(codTramite, codTipoDocumento) {
            $.get('");
#nullable restore
#line 309 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
              Write(Url.Action("MostrarObservacionesST"));

#line default
#line hidden
#nullable disable
            // MostrarObservacionesST returns HTML, which is injected into the #documentoModal body
            // before the modal is shown.
            WriteLiteral(@"' + ""?codTramite="" + codTramite + '&codTipoDocumento=' + codTipoDocumento, function (result) {
                $(""#documentoModal .modal-body"").html(result);
                $('#documentoModal').modal('show')
            });
        }

        function AgregarObservaciones(codTramite, codTipoDocumento) {
            if ($(""#ObservacionesDoc"").val().length > 0) {
                var data = { CodPrestacion: codTramite, CodTipoDocumento: codTipoDocumento, Observaciones: $(""#ObservacionesDoc"").val() };
                $.post('");
#nullable restore
#line 316 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                   Write(Url.Action("AgregarObservacionesST"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"', data, function (result) {
                    if (result.EsValido == 1) {
                        CargarObservaciones(codTramite, codTipoDocumento);
                        $(""#ObservacionesDoc"").val("""");
                    }
                    else {
                        Alerta(result.Mensaje, ""warning"");
                    }
                });
            }
        }

        function MostrarDocumento(codTramite, codTipoDocumento) {
            var url = $(""#RedirectTo"" + codTramite + codTipoDocumento).val();
            window.open(url, '_blank');
        }

        function CargarObservaciones(codTramite, codTipoDocumento) {
            $('#observacionesLista').load('");
#nullable restore
#line 334 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
                                      Write(Url.Action("CargarObservacionesST"));

#line default
#line hidden
#nullable disable
            // Reloads #observacionesLista with the current observations for one document, using
            // the same two query keys as the modal.
            WriteLiteral(@"' + ""?codTramite="" + codTramite + ""&codTipoDocumento="" + codTipoDocumento);
        }

        function ActualizarDocumento(codTramite, codTipoDocumento, codCriterioDocumento, fase, cumple) {
            $.get('");
#nullable restore
#line 337 "/Areas/PE/Views/Shared/_TutelaDocumentos.cshtml"
              Write(Url.Action("ActualizarDocumentoTutela"));

#line default
#line hidden
#nullable disable
            // With esValido 1, only respuesta "S" triggers a reload, done in review mode through
            // RespuestaDocumento. Any other respuesta leaves the page as it is. A failed result is
            // shown in a swal warning with the server message.
            WriteLiteral(@"' + ""?codPrestacion="" + codTramite + '&codTipoDocumento=' + codTipoDocumento + '&codCriterio=' + codCriterioDocumento + '&fase=' + fase + '&cumple=' + cumple, function (result) {
                if (result.esValido == 1) {
                    if (result.respuesta == ""S"") {
                        RespuestaDocumento();
                    };
                }
                else {

                    swal({
                        title: 'Atencion!',
                        text: result.mensaje,
                        type: 'warning',
                        confirmButtonText: 'Aceptar',
                    });

                }
            });
        }

        function RespuestaDocumento() {
            CargarDocumentos(""S"");
        }

    </script>


");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
