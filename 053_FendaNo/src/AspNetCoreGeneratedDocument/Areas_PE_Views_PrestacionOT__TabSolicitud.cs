/*
 * Renders the read-only "Solicitud" tab of a benefit request as HTML. It covers filing and act
 * data, pension or severance details, fund history, beneficiaries, the document list with its
 * criteria checklist, quota-share files, and the administrative acts with their workflow steps.
 * ExecuteAsync reads the SolicitudPrestacionOTViewModel and three ViewData entries
 * (ModelPresOTActo, EsConsultor and repoDocumentos). It writes markup top to bottom and skips each
 * section whose data is null or whose flags do not match. Two flags computed at the start decide
 * whether each document row gets a status button and a criteria dropdown. Buttons and links only
 * emit calls to browser functions such as actualizarCriterio and verDocumento, passing record
 * codes as arguments.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.Localization;
    using FendaNo.Modelo.PE;
#nullable restore
#line 1 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
using FendaNo.Proceso;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
using FendaNo.Comun.Enums;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
using FendaNo.Web;

#line default
#line hidden
#nullable disable
    // The two SHA-256 checksum attributes pair this page class with its .cshtml file and with the
    // area's _ViewImports. When Razor runtime compilation is enabled, it compares such checksums
    // with the files on disk to decide whether the page is stale. The identifier attribute holds
    // the path the view engine uses to find this page. CreateNewOnMetadataUpdate lets hot reload
    // replace the type with a new one instead of patching it in place.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"762dc76efed21b22698d127f1d31e015d3beb89412f051cdc3e01848f96bf8e0", @"/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #line hidden
    internal sealed class Areas_PE_Views_PrestacionOT__TabSolicitud : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<SolicitudPrestacionOTViewModel>
    #nullable disable
    {
        /// <summary>
        /// Writes the tab in one pass, strictly in document order, so moving a block moves it on
        /// the page. Each WriteLiteral emits fixed markup, and each Write or attribute call emits a
        /// model value HTML-encoded. The method is async only for its two PartialAsync awaits.
        /// Model must be non-null, because the locals below read it before any null check is made.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");

            var empleado = Model.Empleado;
            // These locals each gate a whole section further down. historiaFondoPrivado,
            // documentos, beneficiariosLista and modelo are tested for null there, and a null one
            // removes its section instead of throwing.
            var historiaFondoPrivado = Model.HistoriaFondoPrivado;
            var documentos = Model.Documentos;
            // True only when CodEstadoPrestacion equals 9; any other value leaves it false.
            // Together with esPasoNotificacionGalbedex it decides whether document rows show their
            // status button and criteria menu.
            var estaEnRevision = Model.CodEstadoPrestacion == 9;
            // The `as` cast yields null when the controller did not store ModelPresOTActo, or
            // stored it as another type. Every later use goes through ?. or an explicit null
            // check. A missing entry therefore only hides the acts accordion and makes
            // esPasoNotificacionGalbedex false.
            var pres_acto = ViewData["ModelPresOTActo"] as List<PresOTActo_M>;
            // Unlike the acts entry, EsConsultor is unboxed directly, so the controller must
            // always set it to a bool. A missing key makes this cast throw before any of the form
            // is written.
            var esConsultor = (bool)ViewData["EsConsultor"];
            // Bare attribute text that is written into every criteria dropdown button. For a
            // consultant the button renders disabled, so the criteria radios inside its menu
            // cannot be reached. Otherwise nothing is written.
            string disabled = esConsultor ? "disabled" : "";
            var beneficiariosLista = Model.PrestacionBeneficiario;
            var modelo = Model.CuotasPartes;
            // Only the first act feeds the notification flag. From it the last entry of
            // OTActoDetLista is taken in stored order, which need not be the step with the highest
            // ORDENPASO that ends the sorted table further down. Either lookup yields null on an
            // empty list, and the ?. chain then carries the null through.
            var presOTActo = pres_acto?.FirstOrDefault();
            var presOTActoDet = presOTActo?.OTActoDetLista?.LastOrDefault();
            // True only when that last detail has ESTADO "I" and its flow step has PASOFOMAG "S".
            // A null detail, PresOTActoDet or PresOTActoFlujo makes the comparison false rather
            // than throwing. Example: ESTADO "I" with PASOFOMAG "N" gives false, so unless
            // estaEnRevision is true, documents show no status button or criteria menu.
            var esPasoNotificacionGalbedex = presOTActoDet?.PresOTActoDet?.ESTADO == "I" && presOTActoDet?.PresOTActoFlujo?.PASOFOMAG == "S";

            // docOk, docFail and docDefault colour each document's status button green, red or
            // grey. divCriterios and menuCriterios size the criteria dropdown box and its menu.
            // These styles are emitted inline with the tab itself.
            WriteLiteral(@"
<style>
    .divCriterios {
        height: 40px;
        width: 100%;
        max-width: 75%;
        border-bottom-left-radius: 0px;
        border-top-left-radius: 0px;
        border-bottom-right-radius: 4px !important;
        border-top-right-radius: 4px !important;
    }

    .menuCriterios {
        width: 100%;
        font-size: 15px;
        margin: 0;
        list-style: none;
        white-space: nowrap;
        border: 1px solid black;
        padding: 10px;
        background-color: #ffffff;
        width: 300px !important;
    }

    .text-bold {
        font-weight: bold;
    }

    .docOk {
        width: 50px;
        padding: 0px;
        background-color: green;
    }

    .docFail {
        width: 50px;
        padding: 0px;
        background-color: red;
    }

    .docDefault {
        width: 50px;
        padding: 0px;
        background-color: gray;
    }

    .menuAprobar1 {
        position: fixed;
        bottom: 120px;
        right: 50px;
        height: 100px;
        width: 100px;
        z-index: 9999;
    }

    .menuAprobar2 {
        background-color: #00397d;
        height: 100px;
        width: 100px;
        border-radius: 55px;
        display: flex;
        align-items: center;
        justify-content: center;
    }

    .menuAprobar3 {
        cursor: pointer;
        background-color: #fff;
        height: 90px;
        width: 90px;
        border-radius: 55px;
        display: flex;
        align-items: center;
        justify-content: center;
    }

        .menuAprobar3 span {
            font-size: large;
            font-weight: 600;
            color: black;
        }
</style>


<div class=""form-row mb-4"">
    <div class=""form-group col-md-4"">
        <label>Radicaciones Previas</label>
        <input type=""text"" class=""form-control""");
            // Every read-only field here follows the same pattern. The value goes through the
            // attribute writer, which HTML-encodes it. A null value, such as one from a missing
            // Prestacion, leaves out the value attribute entirely, so the box shows empty instead
            // of failing.
            BeginWriteAttribute("value", " value=\"", 2842, "\"", 2888, 1);
#nullable restore
#line 100 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 2850, Model.Prestacion?.RadicacionesPrevias, 2850, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label>Número Radicado</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3039, "\"", 3077, 1);
#nullable restore
#line 104 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 3047, Model.Prestacion?.NumRadicado, 3047, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label>Fecha Radicado</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3227, "\"", 3291, 1);
#nullable restore
#line 108 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Dates are formatted as yyyy-MM-dd, so 5 March 2021 shows as 2021-03-05. A null Prestacion or
// null FechaRadicado short-circuits the whole expression to null, and the field stays empty.
WriteAttributeValue("", 3235, Model.Prestacion?.FechaRadicado?.ToString("yyyy-MM-dd"), 3235, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
</div>
<div class=""form-row mb-4"">
   <div class=""form-group col-md-4"">
        <label>Número Acto</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3474, "\"", 3508, 1);
#nullable restore
#line 114 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 3482, Model.Prestacion?.NumActo, 3482, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label>Fecha Acto</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3654, "\"", 3714, 1);
#nullable restore
#line 118 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 3662, Model.Prestacion?.FechaActo?.ToString("yyyy-MM-dd"), 3662, 52, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label>Fecha Notificación</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3868, "\"", 3936, 1);
#nullable restore
#line 122 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 3876, Model.Prestacion?.FechaNotificacion?.ToString("yyyy-MM-dd"), 3876, 60, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
</div>
<div class=""form-row mb-4"">
    <div class=""form-group col-md-4"">
        <label>Pensión Reconocida</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4127, "\"", 4171, 1);
#nullable restore
#line 127 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// PensionReconocida is written as its own text with no format call, unlike the date fields around
// it.
WriteAttributeValue("", 4135, Model.Prestacion?.PensionReconocida, 4135, 36, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
</div>

<div class=""form-row mb-4"">
    <div class=""form-group col-md-6"">
        <label>Motivo</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4352, "\"", 4373, 1);
#nullable restore
#line 134 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Motivo and Descripcion come from the view model root, not from Prestacion, so they still show
// when Prestacion is null.
WriteAttributeValue("", 4360, Model.Motivo, 4360, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-6"">
        <label>Descripción</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4520, "\"", 4546, 1);
#nullable restore
#line 138 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 4528, Model.Descripcion, 4528, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n");
#nullable restore
#line 141 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// The substitution block appears only when PensionSustitucion is set. Inside, its properties are
// read without ?. because this test already proved the object exists.
if (this.Model != null && this.Model.PensionSustitucion != null)
{

#line default
#line hidden
#nullable disable
            // The caption row and the four-field row are written as separate literals but form one
            // block. Both sit inside the PensionSustitucion test, so neither can appear without
            // the other.
            WriteLiteral("    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-12\">\r\n            <label><strong>Pensión Sustitución</strong></label>\r\n        </div>\r\n    </div>\r\n");
            WriteLiteral("    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-3\">\r\n            <label>Tipo Pensión</label>\r\n            <input type=\"text\"");
            BeginWriteAttribute("value", " value=\"", 4960, "\"", 5008, 1);
#nullable restore
#line 153 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// TIPOPRESTACION and VINCULACIONTIPO are shown exactly as stored. A null one drops its value
// attribute and leaves that box empty.
WriteAttributeValue("", 4968, Model.PensionSustitucion.TIPOPRESTACION, 4968, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"form-control\" readonly />\r\n        </div>\r\n        <div class=\"form-group col-md-3\">\r\n            <label>Tipo Vinculación</label>\r\n            <input type=\"text\"");
            BeginWriteAttribute("value", " value=\"", 5178, "\"", 5227, 1);
#nullable restore
#line 157 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 5186, Model.PensionSustitucion.VINCULACIONTIPO, 5186, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"form-control\" readonly />\r\n        </div>\r\n        <div class=\"form-group col-md-3\">\r\n            <label>Fecha Resolución</label>\r\n            <input type=\"text\"");
            BeginWriteAttribute("value", " value=\"", 5397, "\"", 5467, 1);
#nullable restore
#line 161 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// FECHARESOLUCION uses ToShortDateString, which follows the current culture. Its date order can
// therefore differ from the yyyy-MM-dd fields above. A null date gives an empty field.
WriteAttributeValue("", 5405, Model.PensionSustitucion.FECHARESOLUCION?.ToShortDateString(), 5405, 62, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"form-control\" readonly />\r\n        </div>\r\n        <div class=\"form-group col-md-3\">\r\n            <label>Número Resolución</label>\r\n            <input type=\"text\"");
            BeginWriteAttribute("value", " value=\"", 5638, "\"", 5688, 1);
#nullable restore
#line 165 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 5646, Model.PensionSustitucion.NUMERORESOLUCION, 5646, 42, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"form-control\" readonly />\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 167 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 168 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// The && conditions are evaluated left to right with short-circuiting, so Pension is only read
// when EsPension is true. When EsPension holds, Pension must be non-null or this test throws. The
// block shows the values of the resolution being adjusted (the ...Ref properties) first, and the
// current benefit's values second.
if (Model.EsPension && Model.Pension.EsInvalidez)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""col-sm-12"">
        <div class=""form-group"">
            <label class=""FormaEtiquetaOpcional""><strong>Resolución objeto de ajuste y/o reliquidación</strong></label>
        </div>
    </div>
    <div class=""form-row mb-4"">
        <div class=""form-group col-md-6"">
            <label>Porcentaje de pérdida de capacidad laboral</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6222, "\"", 6286, 1);
#nullable restore
#line 174 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Converted with the type's default ToString, so a fractional percentage uses the current
// culture's decimal separator. A null value leaves the box empty.
WriteAttributeValue("", 6230, Model.Pension.PorcentajeCapacidadLaboralRef?.ToString(), 6230, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n        <div class=\"form-group col-md-6\">\r\n            <label>Fecha Dictamen</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 6452, "\"", 6515, 1);
#nullable restore
#line 178 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 6460, Model.Pension.FechaDictamenRef?.ToString("yyyy-MM-dd"), 6460, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label>Fecha Estructuración</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6687, "\"", 6756, 1);
#nullable restore
#line 182 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 6695, Model.Pension.FechaEstructuracionRef?.ToString("yyyy-MM-dd"), 6695, 61, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
            // Repeats the three disability fields from the current benefit (the properties without
            // Ref), so the adjusted resolution and the current one can be read side by side.
            WriteLiteral(@"    <div class=""col-sm-12"">
        <div class=""form-group"">
            <label class=""FormaEtiquetaOpcional""><strong>Prestación actual</strong></label>
        </div>
    </div>
    <div class=""form-row mb-4"">
        <div class=""form-group col-md-6"">
            <label>Porcentaje de pérdida de capacidad laboral</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 7181, "\"", 7242, 1);
#nullable restore
#line 190 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 7189, Model.Pension.PorcentajeCapacidadLaboral?.ToString(), 7189, 53, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n        <div class=\"form-group col-md-6\">\r\n            <label>Fecha Dictamen</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 7408, "\"", 7468, 1);
#nullable restore
#line 194 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 7416, Model.Pension.FechaDictamen?.ToString("yyyy-MM-dd"), 7416, 52, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Estructuración</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 7640, "\"", 7706, 1);
#nullable restore
#line 198 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 7648, Model.Pension.FechaEstructuracion?.ToString("yyyy-MM-dd"), 7648, 58, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 201 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 203 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// All three conditions must hold: EsFallo, a pension, and either disability or death. Example:
// EsFallo true, EsPension true, EsInvalidez true and EsFallecimiento false enters the block but
// skips the inner test, so only an empty form-row is written.
if (Model.EsFallo && Model.EsPension && (Model.Pension.EsInvalidez || Model.Pension.EsFallecimiento))
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    <div class=\"form-row mb-4\">\r\n");
#nullable restore
#line 205 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        // Only the death case has a field in this row. A null FechaFallecimiento leaves the date
        // box empty.
        if (Model.Pension.EsFallecimiento)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"form-group col-md-4\">\r\n                <label>Fecha Fallecimiento</label>\r\n                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8102, "\"", 8167, 1);
#nullable restore
#line 207 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 8110, Model.Pension.FechaFallecimiento?.ToString("yyyy-MM-dd"), 8110, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n            </div>\r\n");
#nullable restore
#line 209 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 211 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 213 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Severance rulings show TipoCesantia, MotivoCesantia, MotivoCambioRegimen and the partial-regime
// period. Every value is read from the view model root, so no Pension object is needed here.
if (Model.EsFallo && Model.EsCesantia)
{

#line default
#line hidden
#nullable disable
            // All six severance values are single-value attributes, so any null among them drops
            // its value attribute and shows an empty box rather than throwing.
            WriteLiteral("    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-4\">\r\n            <label>Tipo Cesantía</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8441, "\"", 8468, 1);
#nullable restore
#line 216 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 8449, Model.TipoCesantia, 8449, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n        <div class=\"form-group col-md-4\">\r\n            <label>Motivo</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8626, "\"", 8655, 1);
#nullable restore
#line 220 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 8634, Model.MotivoCesantia, 8634, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Motivo Cambio Régimen</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8828, "\"", 8862, 1);
#nullable restore
#line 224 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 8836, Model.MotivoCambioRegimen, 8836, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
    </div>
    <div class=""form-row mb-4"">
        <div class=""form-group col-md-4"">
            <label>Régimen Parcial</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9074, "\"", 9103, 1);
#nullable restore
#line 229 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 9082, Model.RegimenParcial, 9082, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Desde</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9266, "\"", 9329, 1);
#nullable restore
#line 233 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Each end of the partial-regime period is nullable on its own. An open-ended period therefore
// shows Fecha Desde with an empty Fecha Hasta, both in yyyy-MM-dd.
WriteAttributeValue("", 9274, Model.RegimenParcialFechaDesde?.ToString("yyyy-MM-dd"), 9274, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Hasta</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9492, "\"", 9555, 1);
#nullable restore
#line 237 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 9500, Model.RegimenParcialFechaHasta?.ToString("yyyy-MM-dd"), 9500, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 240 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 242 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// A null history hides the whole block, including the disabled radios and the last-entry date. An
// empty but non-null list still shows those, followed by the info alert instead of the table.
if (historiaFondoPrivado != null)
{

#line default
#line hidden
#nullable disable
            // The two radios carry no name attribute and are disabled. They display the stored
            // answer, but browsers do not submit disabled inputs, so they never post a value.
            WriteLiteral(@"    <div class=""form-row mb-3"">
        <div class=""form-group col-md-2"">
            <div>
                <label for=""TieneHijoConDiscapacidad"">¿Tiene hijo con discapacidad permanente?</label>
            </div>
            <label");
            BeginWriteAttribute("class", " class=\"", 9882, "\"", 9890, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                <input type=\"radio\" class=\"form-control\" value=\"true\" disabled ");
#nullable restore
#line 246 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Exactly one radio gets checked, because the second test is the negation of the first. Write
// encodes the text, which leaves "checked" or an empty string unchanged.
Write(Model.TieneHijoConDiscapacidad ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(">Si\r\n            </label>\r\n            <label");
            BeginWriteAttribute("class", " class=\"", 10068, "\"", 10076, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                <input type=\"radio\" class=\"form-control\" value=\"false\" disabled ");
#nullable restore
#line 248 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
Write(!Model.TieneHijoConDiscapacidad ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(">No\r\n            </label>\r\n        </div>\r\n        <div class=\"form-group col-md-6\">\r\n            <label for=\"FechaUltimoIngreso\">Fecha Último Ingreso a La Docencia Oficial</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 10444, "\"", 10500, 1);
#nullable restore
#line 252 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Formatted without ?., so FechaUltimoIngreso is a non-nullable date. An unset default value
// prints as 0001-01-01.
WriteAttributeValue("", 10452, Model.FechaUltimoIngreso.ToString("yyyy-MM-dd"), 10452, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 255 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
    // Count drives the choice between table and alert. Zero rows switch to the alert, and one or
    // more rows build the table.
    if (historiaFondoPrivado.Count > 0)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row mb-4"">
            <div class=""form-group col-md-12"">
                <label><strong>Historia fondos privados y públicos</strong></label>
            </div>
        </div>
        <div class=""table-responsive mb-4 mt-4"">
            <table id=""default-noordering"" class=""table table-hover"" style=""width:100%"">
                <thead>
                    <tr>
                        <th>Caja o Fondo</th>
                        <th>Desde</th>
                        <th>Hasta</th>
                        <th>Semanas Cotizadas</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line 277 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                     // Rows keep the list's own order; nothing here sorts them by date.
                     foreach (var hist in historiaFondoPrivado)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <tr>\r\n                            <td>");
#nullable restore
#line 279 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                           Write(hist.FondoPrivado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 280 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                           Write(hist.FechaIni.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 281 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                           Write(hist.FechaFin.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 282 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                           // The custom format #0 prints a whole number with at least one digit
                           // and rounds any fraction. For example, 12.6 weeks shows as 13 and 0.4
                           // shows as 0.
                           Write(hist.Semanas.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        </tr>\r\n");
#nullable restore
#line 284 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");
#nullable restore
#line 287 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
    }
    else
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""row"">
            <div class=""col-sm-12"">
                <div class=""alert alert-info"" role=""alert"">No ha cargado información de fondos privados y publicos</div>
            </div>
        </div>
");
#nullable restore
#line 292 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 294 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 296 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Any non-null list, even an empty one, is handed to the _TabBeneficiarios partial. A null list
// writes nothing for this section.
if (beneficiariosLista != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""mt-4"">
        <div class=""col-md-12 layout-spacing"">
            ");
#nullable restore
#line 300 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
       // Writing the partial's IHtmlContent inserts its markup without encoding it again. Awaiting
       // the call places that output exactly at this point of the tab.
       Write(await Html.PartialAsync("_TabBeneficiarios", beneficiariosLista));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 303 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 305 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Each document gets one input-group row. The row holds a read-only type box, optional status and
// criteria controls, an edit button and a view link.
if (documentos != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Documentos</strong></label>
        </div>
    </div>
");
#nullable restore
#line 311 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
     // Documents appear in list order; nothing here sorts or filters them.
     foreach (var documento in documentos)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div class=\"input-group mb-4\">\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 12576, "\"", 12603, 1);
#nullable restore
#line 313 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 12584, documento.TipoDocumento, 12584, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n\r\n");
#nullable restore
#line 315 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            // The status button and criteria menu appear only at the notification step or while
            // the request is in review. Otherwise the row holds just the type box, the edit button
            // and the view link.
            if (esPasoNotificacionGalbedex || estaEnRevision)
            {
                // hasCriterios guards the two LINQ tests because All returns true on an empty
                // sequence. Without the guard, a document with no criteria would turn green.
                var hasCriterios = documento.Criterios != null && documento.Criterios.Any();
                // Status is computed over every criterion of the document, whatever its phase,
                // while the menu below lists only one phase. Examples: Cumple values S and S give
                // green; S and N give red; S and an unset value give grey; no criteria at all
                // gives grey.
                var isDocOk = hasCriterios && documento.Criterios.All(x => x.Cumple == "S");
                var isDocFail = hasCriterios && documento.Criterios.Any(x => x.Cumple == "N");

                // isDocOk and isDocFail cannot both be true, because all-S rules out any N. The
                // order of these branches therefore does not change the colour chosen.
                if (isDocOk)
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docOk\"");
            BeginWriteAttribute("id", " id=\"", 13104, "\"", 13157, 1);
#nullable restore
#line 321 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// Button and span ids are btnProp and spanProp followed by CodTipoDocumento, so type 15 gives
// btnProp15 and spanProp15. These ids stay unique only while each CodTipoDocumento appears once in
// the list.
WriteAttributeValue("", 13109, "btnProp" + documento.CodTipoDocumento, 13109, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-check-square fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 13239, "\"", 13293, 1);
#nullable restore
#line 322 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 13244, "spanProp" + documento.CodTipoDocumento, 13244, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@"></span>
                        </button>
                    </div>
");
#nullable restore
#line 325 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                }
                else if (isDocFail)
                {

#line default
#line hidden
#nullable disable
            // The red branch writes the same id pair as the green one and changes only the button
            // class and icon. A script that finds the button by id therefore works whichever
            // colour was chosen.
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docFail\"");
            BeginWriteAttribute("id", " id=\"", 13552, "\"", 13605, 1);
#nullable restore
#line 328 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 13557, "btnProp" + documento.CodTipoDocumento, 13557, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-times-circle fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 13687, "\"", 13741, 1);
#nullable restore
#line 329 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 13692, "spanProp" + documento.CodTipoDocumento, 13692, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@"></span>
                        </button>
                    </div>
");
#nullable restore
#line 332 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docDefault\"");
            BeginWriteAttribute("id", " id=\"", 13983, "\"", 14036, 1);
#nullable restore
#line 335 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 13988, "btnProp" + documento.CodTipoDocumento, 13988, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // In the grey case the span gets its id but no icon class, so the button shows as a
            // plain grey block.
            WriteLiteral(">\r\n                            <span");
            BeginWriteAttribute("id", " id=\"", 14073, "\"", 14127, 1);
#nullable restore
#line 336 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 14078, "spanProp" + documento.CodTipoDocumento, 14078, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n                    </div>\r\n");
#nullable restore
#line 339 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                }

#line default
#line hidden
#nullable disable
            // This Bootstrap dropdown toggle carries the document's NombreOriginal as its name.
            // The disabled text written right after it decides whether it can open.
            WriteLiteral("                <div class=\"input-group-append\">\r\n                    <div class=\"dropdown divCriterios\">\r\n                        <button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px;\"");
            BeginWriteAttribute("name", " name=\"", 14437, "\"", 14464, 1);
#nullable restore
#line 342 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 14444, documento.NombreOriginal, 14444, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" ");
#nullable restore
#line 342 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                                                             // Writes "disabled" for a consultant and nothing
                                                                                                                                                                                             // otherwise.
                                                                                                                                                                                             Write(disabled);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                            Seleccionar\r\n                        </button>\r\n\r\n");
#nullable restore
#line 345 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                         // Null criteria leave the dropdown button with no menu at all. An empty
                         // list still writes the menu, with only its bold heading.
                         if (documento.Criterios != null)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <ul class=\"dropdown-menu menuCriterios\" aria-labelledby=\"dropdownMenu\">\r\n                                <li class=\"text-bold\">");
#nullable restore
#line 347 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                 Write(FasesEnum.ValidacionLiquidacionGalbedex.Nombre);

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n\r\n");
#nullable restore
#line 349 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                 // Only criteria of the ValidacionLiquidacionGalbedex phase are
                                 // listed. The bold heading above uses that same phase's name, so
                                 // the heading and the filter must change together.
                                 foreach (var criterio in documento.Criterios.Where(x => x.Fase == FasesEnum.ValidacionLiquidacionGalbedex.Id))
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                        <li class=""row"">
                                            <div class=""col-sm-6 form-group form-check"">
                                                <label class=""FormaEtiquetaOpcional"">");
#nullable restore
#line 351 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                // One list item is written per criterion of the
                                                                                // filtered phase. Its Si and NO radios share one
                                                                                // name, so the browser lets only one of them be
                                                                                // selected.
                                                                                Write(criterio.Criterio);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                                <label class=\"form-check-label\">\r\n                                                    <input type=\"radio\"");
            BeginWriteAttribute("name", "\r\n                                       name=\"", 15599, "\"", 15724, 1);
#nullable restore
#line 353 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// The group name joins the two codes with no separator. CodTipoDocumento 4 and CodCriterio 17 give
// optcriterio-417, and both radios of the criterion use that same name.
WriteAttributeValue("", 15646, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 15646, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"true\"");
            // The handler is built piece by piece. The literal parts are written as they are, and
            // the four codes are encoded and separated by a comma and a space. Example: codes 100,
            // 4 and 17 with phase 3 give actualizarCriterio(100, 4, 17, 3, true);.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 15778, "\"", 15946, 10);
            WriteAttributeValue("", 15829, "actualizarCriterio(", 15829, 19, true);
#nullable restore
#line 355 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 15848, criterio.CodPrestacion, 15848, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 15871, ",", 15871, 1, true);
            WriteAttributeValue(" ", 15872, 
#nullable restore
#line 355 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                       criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 15873, 26, false);
            WriteAttributeValue("", 15899, ",", 15899, 1, true);
            WriteAttributeValue(" ", 15900, 
#nullable restore
#line 355 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                                                 criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 15901, 21, false);
            WriteAttributeValue("", 15922, ",", 15922, 1, true);
            WriteAttributeValue(" ", 15923, 
#nullable restore
#line 355 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                                                                  criterio.Fase

#line default
#line hidden
#nullable disable
            , 15924, 14, false);
            WriteAttributeValue("", 15938, ",", 15938, 1, true);
            WriteAttributeValue(" ", 15939, "true);", 15940, 7, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line 356 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                  // Si is pre-checked when Cumple is S, and NO below is
                                  // pre-checked for N. Any other value, null included, leaves both
                                  // radios unchecked.
                                  Write(criterio.Cumple == "S" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(@" /> Si
                                                </label>
                                                <label class=""form-check-label"">
                                                    <input type=""radio""");
            BeginWriteAttribute("name", "\r\n                                       name=\"", 16259, "\"", 16384, 1);
#nullable restore
#line 361 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 16306, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 16306, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"false\"");
            // This is the same call as on the Si radio but ends in false, so the browser function
            // gets the chosen answer as its last argument.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 16439, "\"", 16608, 10);
            WriteAttributeValue("", 16490, "actualizarCriterio(", 16490, 19, true);
#nullable restore
#line 363 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 16509, criterio.CodPrestacion, 16509, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 16532, ",", 16532, 1, true);
            WriteAttributeValue(" ", 16533, 
#nullable restore
#line 363 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                        criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 16534, 26, false);
            WriteAttributeValue("", 16560, ",", 16560, 1, true);
            WriteAttributeValue(" ", 16561, 
#nullable restore
#line 363 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                                                  criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 16562, 21, false);
            WriteAttributeValue("", 16583, ",", 16583, 1, true);
            WriteAttributeValue(" ", 16584, 
#nullable restore
#line 363 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                                                                   criterio.Fase

#line default
#line hidden
#nullable disable
            , 16585, 14, false);
            WriteAttributeValue("", 16599, ",", 16599, 1, true);
            WriteAttributeValue(" ", 16600, "false);", 16601, 8, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line 364 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                  Write(criterio.Cumple == "N" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(" /> NO\r\n                                                </label>\r\n                                            </div>\r\n                                        </li>\r\n");
#nullable restore
#line 368 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </ul>\r\n");
#nullable restore
#line 370 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </div>\r\n                </div>\r\n");
#nullable restore
#line 373 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            }

#line default
#line hidden
#nullable disable
            // The edit button is written for every document, whatever the state flags. Its onclick
            // builds mostrarObservacionesDocumentoEntidad(CodPrestacion, CodTipoDocumento,
            // CodEntidad), for example mostrarObservacionesDocumentoEntidad(100, 4, 2);.
            WriteLiteral("\r\n            <button class=\"btn\" style=\"background-color: #007bff; height: 45.5px\" dropdown-toggle");
            BeginWriteAttribute("name", " name=\"", 17169, "\"", 17196, 1);
#nullable restore
#line 375 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 17176, documento.NombreOriginal, 17176, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"");
            BeginWriteAttribute("onclick", " onclick=\"", 17263, "\"", 17373, 7);
            WriteAttributeValue("", 17273, "mostrarObservacionesDocumentoEntidad(", 17273, 37, true);
#nullable restore
#line 375 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 17310, documento.CodPrestacion, 17310, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 17329, ",", 17329, 1, true);
            WriteAttributeValue(" ", 17330, 
#nullable restore
#line 375 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                        documento.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 17331, 22, false);
            WriteAttributeValue("", 17353, ",", 17353, 1, true);
            WriteAttributeValue(" ", 17354, 
#nullable restore
#line 375 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                                             documento.CodEntidad

#line default
#line hidden
#nullable disable
            , 17355, 16, false);
            WriteAttributeValue("", 17371, ");", 17371, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                <i class=""far far fa-edit fa-lg text-white""> </i>
            </button>
            <div class=""input-group-append"">
                <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            // The view link's onclick passes the document's CodPrestacion and CodTipoDocumento to
            // verDocumento, for example verDocumento(100, 4);.
            BeginWriteAttribute("onclick", " onclick=\"", 17600, "\"", 17668, 5);
            WriteAttributeValue("", 17610, "verDocumento(", 17610, 13, true);
#nullable restore
#line 378 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 17623, documento.CodPrestacion, 17623, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 17642, ",", 17642, 1, true);
            WriteAttributeValue(" ", 17643, 
#nullable restore
#line 378 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                            documento.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 17644, 22, false);
            WriteAttributeValue("", 17666, ");", 17666, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                    <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                </a>\r\n            </div>\r\n\r\n        </div>\r\n");
#nullable restore
#line 384 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
    }
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 387 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// When PreOtroDocumento is set, the _PrestacionOtroDocumento partial renders it in place, and its
// markup is written unencoded. When it is null, nothing is written here.
if (Model != null && Model.PreOtroDocumento != null)
{
    

#line default
#line hidden
#nullable disable
#nullable restore
#line 389 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
Write(await Html.PartialAsync("_PrestacionOtroDocumento", Model.PreOtroDocumento));

#line default
#line hidden
#nullable disable
#nullable restore
#line 389 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                  
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 393 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            // The section needs both a CuotasPartes object and EsCoutaParte equal to exactly "S".
            // Any other value, including lowercase s or null, hides the report, the silence file
            // and the fund answers together.
            if (modelo != null && modelo.EsCoutaParte == "S")
            {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Cuotas Partes</strong></label>
        </div>
    </div>
    <div class=""form-row"">
        <div class=""form-group col-md-3"">
            <label for=""Edicto"">Reporte Cuotas Partes</label>
        </div>
    </div>
    <div class=""input-group mb-4"">
        <input type=""text"" class=""form-control""");
            // The report box shows CPNomArchivoOriginal. The same value decides below whether a
            // live link or a grey span follows it.
            BeginWriteAttribute("value", " value=\"", 18436, "\"", 18482, 1);
#nullable restore
#line 403 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 18444, modelo?.CPNomArchivoOriginal, 18444, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 404 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        // A blank or whitespace-only file name gives a grey span instead of a link, so there is
        // nothing to click.
        if (!string.IsNullOrWhiteSpace(modelo?.CPNomArchivoOriginal))
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"input-group-append\">\r\n                <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            BeginWriteAttribute("onclick", " onclick=\"", 18722, "\"", 18788, 3);
            WriteAttributeValue("", 18732, "verDocumentoCuotaParte(", 18732, 23, true);
#nullable restore
#line 406 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// verDocumentoCuotaParte receives only CodPrestacion, so the report is identified by the benefit
// alone. A null here is skipped by the attribute writer, which would leave
// verDocumentoCuotaParte();.
WriteAttributeValue("", 18755, modelo?.CodPrestacion, 18755, 31, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 18786, ");", 18786, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                    <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                </a>\r\n            </div>\r\n");
#nullable restore
#line 409 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        }
        else
        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""input-group-append"">
                <span class=""btn"" style=""background-color: grey"">
                    <i class=""far fa-eye fa-lg text-white""></i>
                </span>
            </div>
");
#nullable restore
#line 415 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 417 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        // The silence block appears only when a Silencio object exists. Its file box and link then
        // follow the same blank-name rule as the report.
        if (modelo.Silencio != null)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row"">
            <div class=""form-group col-md-3"">
                <label for=""Edicto"">Silencio Administrativo</label>
            </div>
        </div>
        <div class=""input-group mb-4"">
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 19507, "\"", 19555, 1);
#nullable restore
#line 423 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 19515, modelo.Silencio?.NOMBREARCHIVO, 19515, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 424 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            // With a non-blank NOMBREARCHIVO, verDocumentoSilencio gets the silence record's own
            // CODPRESTACION. Otherwise a grey span without an action takes the link's place.
            if (!string.IsNullOrWhiteSpace(modelo.Silencio?.NOMBREARCHIVO))
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <div class=\"input-group-append\">\r\n                    <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            BeginWriteAttribute("onclick", " onclick=\"", 19813, "\"", 19886, 3);
            WriteAttributeValue("", 19823, "verDocumentoSilencio(", 19823, 21, true);
#nullable restore
#line 426 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 19844, modelo.Silencio?.CODPRESTACION, 19844, 40, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 19884, ");", 19884, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                        <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                    </a>\r\n                </div>\r\n");
#nullable restore
#line 429 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                <div class=""input-group-append"">
                    <span class=""btn"" style=""background-color: grey"">
                        <i class=""far fa-eye fa-lg text-white""></i>
                    </span>
                </div>
");
#nullable restore
#line 435 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("        </div>\r\n");
#nullable restore
#line 437 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        }
        // Lista is read without a null check, so it must be non-null whenever this section shows.
        // An empty list only skips the answers caption and rows.
        if (modelo.Lista.Any())
        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row"">
            <div class=""form-group col-md-3"">
                <label for=""Edicto"">Respuestas Cuotas Partes</label>
            </div>
        </div>
");
#nullable restore
#line 443 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            // One row is written per fund answer, with the FONDO name, the SOPORTENOMBREORIGINAL
            // file name, and a view link or grey span.
            foreach (var cuota in modelo.Lista)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"input-group mb-4\">\r\n                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 20733, "\"", 20752, 1);
#nullable restore
#line 445 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 20741, cuota.FONDO, 20741, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 20822, "\"", 20857, 1);
#nullable restore
#line 446 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 20830, cuota.SOPORTENOMBREORIGINAL, 20830, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 447 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                if (!string.IsNullOrWhiteSpace(cuota.SOPORTENOMBREORIGINAL))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            BeginWriteAttribute("onclick", " onclick=\"", 21119, "\"", 21210, 5);
            // The answer link pairs the benefit with the fund, for example
            // verDocumentoRespuestaCuotaParte(100, 7);. The fund code CODFONDO tells apart answers
            // of the same benefit.
            WriteAttributeValue("", 21129, "verDocumentoRespuestaCuotaParte(", 21129, 32, true);
#nullable restore
#line 449 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 21161, modelo?.CodPrestacion, 21161, 31, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 21192, ",", 21192, 1, true);
            WriteAttributeValue(" ", 21193, 
#nullable restore
#line 449 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                                   cuota.CODFONDO

#line default
#line hidden
#nullable disable
            , 21194, 14, false);
            WriteAttributeValue("", 21208, ");", 21208, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                        </a>\r\n                    </div>\r\n");
#nullable restore
#line 452 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                }
                else
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <div class=""input-group-append"">
                        <span class=""btn"" style=""background-color: grey"">
                            <i class=""far fa-eye fa-lg text-white""></i>
                        </span>
                    </div>
");
#nullable restore
#line 458 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </div>\r\n");
#nullable restore
#line 460 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
            }
        }
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 464 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// The acts accordion appears only for a non-null, non-empty list. index numbers the cards and ties
// each header to its collapsible body.
if (pres_acto != null && pres_acto.Any())
{
    var index = 0;

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Actos Administrativos</strong></label>
        </div>
    </div>
    <div id=""aaAccordion"" class=""no-outer-spacing"">
");
#nullable restore
#line 472 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
         foreach (var presOtActo in pres_acto)
        {
            // Incremented before use, so the first act gets aaHeader1 and body aa1, the second
            // aaHeader2 and aa2. The header's data-target #aa1 and aria-controls aa1 must match
            // the body id. Every body names #aaAccordion as its parent, so Bootstrap keeps at most
            // one act open.
            index++;

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""card no-outer-spacing"">
                <div class=""card-header""");
            // The header id is aaHeader followed by index with no separator. The body's
            // aria-labelledby is built the same way and must stay equal to it.
            BeginWriteAttribute("id", " id=\"", 22196, "\"", 22213, 2);
            WriteAttributeValue("", 22201, "aaHeader", 22201, 8, true);
#nullable restore
#line 475 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 22209, index, 22209, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                    <section class=\"mb-0 mt-0\">\r\n                        <div role=\"menu\" class=\"collapsed\" data-toggle=\"collapse\" data-target=\"#aa");
#nullable restore
#line 477 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                       Write(index);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" aria-expanded=\"true\"");
            BeginWriteAttribute("aria-controls", " aria-controls=\"", 22390, "\"", 22412, 2);
            WriteAttributeValue("", 22406, "aa", 22406, 2, true);
#nullable restore
#line 477 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 22408, index, 22408, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <strong style=\"font-size: 14px;\">Acto Administrativo</strong>\r\n                            <div class=\"icons\"><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\" class=\"feather feather-chevron-down\"><polyline points=\"6 9 12 15 18 9\"></polyline></svg></div>\r\n                        </div>\r\n                    </section>\r\n                </div>\r\n                <div");
            // Bodies start closed because they carry only the collapse class. Clicking the header
            // that targets #aa plus the same index opens one.
            BeginWriteAttribute("id", " id=\"", 22939, "\"", 22950, 2);
            WriteAttributeValue("", 22944, "aa", 22944, 2, true);
#nullable restore
#line 481 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 22946, index, 22946, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"collapse\"");
            BeginWriteAttribute("aria-labelledby", " aria-labelledby=\"", 22968, "\"", 22998, 2);
            WriteAttributeValue("", 22986, "aaHeader", 22986, 8, true);
#nullable restore
#line 481 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 22994, index, 22994, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" data-parent=""#aaAccordion"">
                    <div class=""card-body"">
                        <div class=""table-responsive mb-4 mt-4"">
                            <table");
            BeginWriteAttribute("id", " id=\"", 23174, "\"", 23179, 0);
            EndWriteAttribute();
            WriteLiteral(@" class=""table table-hover"" style=""width:100%"">
                                <thead>
                                    <tr>
                                        <th>Paso</th>
                                        <th>Estado</th>
                                        <th>Usuario</th>
                                        <th>Fecha</th>
                                        <th>Observaciones</th>
                                    </tr>
                                </thead>
                                <tbody>
");
#nullable restore
#line 498 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                     // Steps are sorted by PresOTActoFlujo.ORDENPASO, and OrderBy
                                     // keeps list order for equal values. Every detail must have a
                                     // PresOTActoFlujo and a PresOTActoDet, since the sort and the
                                     // cells read them without ?.. A null OTActoDetLista makes
                                     // OrderBy throw.
                                     foreach (var detalle in presOtActo.OTActoDetLista.OrderBy(x => x.PresOTActoFlujo.ORDENPASO))
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                        <tr>
                                            <td>");
#nullable restore
#line 500 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                           // PASO names the step from the flow record. Estado
                                           // comes from the detail wrapper itself, not from
                                           // PresOTActoDet.
                                           Write(detalle.PresOTActoFlujo.PASO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 501 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                           Write(detalle.Estado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 502 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                           Write(detalle.PresOTActoDet.USUARIOASIGNADO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 503 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                           // A null FECHA prints an empty cell. Otherwise
                                           // ToShortDateString gives the current culture's short
                                           // date.
                                           Write(detalle.PresOTActoDet.FECHA != null ? detalle.PresOTActoDet.FECHA.Value.ToShortDateString() : "");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 504 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                           // Observations are HTML-encoded, so any markup typed
                                           // into one shows as plain text.
                                           Write(detalle.PresOTActoDet.OBSERVACIONES);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                        </tr>\r\n");
#nullable restore
#line 506 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                </tbody>\r\n                            </table>\r\n                        </div>\r\n");
#nullable restore
#line 509 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        // The act file row appears only when PresOTActo exists and has a non-blank
                        // NOMBREARCHIVO. Inside, PresOTActo is read without ?. for that reason.
                        // The box shows NOMBREARCHIVOORIGINAL, and the link passes CODPRESTACION
                        // and CODPRESOTACTO to verDocumentoAA.
                        if (!string.IsNullOrWhiteSpace(presOtActo.PresOTActo?.NOMBREARCHIVO))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                            <div class=\"input-group mb-4\">\r\n                                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 24855, "\"", 24901, 1);
#nullable restore
#line 511 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 24863, presOtActo.PresOTActo.NOMBREARCHIVOORIGINAL, 24863, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly />
                                <div class=""input-group-append"">
                                    <a href=""#"" class=""btn"" style=""background-color: black""");
            BeginWriteAttribute("onclick", " onclick=\"", 25073, "\"", 25162, 5);
            WriteAttributeValue("", 25083, "verDocumentoAA(", 25083, 15, true);
#nullable restore
#line 513 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 25098, presOtActo.PresOTActo.CODPRESTACION, 25098, 30, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 25128, ",", 25128, 1, true);
            WriteAttributeValue(" ", 25129, 
#nullable restore
#line 513 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                                      presOtActo.PresOTActo.CODPRESOTACTO

#line default
#line hidden
#nullable disable
            , 25130, 30, false);
            WriteAttributeValue("", 25160, ");", 25160, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                                        <i class=""far fa-eye fa-lg text-white""></i>
                                    </a>
                                </div>
                            </div>
");
#nullable restore
#line 517 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        }
                        // The appeal block appears only when OTRecurso exists with a non-blank
                        // NOMBREARCHIVO. It shows the appeal's observations and original file
                        // name, and its link is built from CODPRESOTRECURSO alone.
                        if (!string.IsNullOrWhiteSpace(presOtActo.OTRecurso?.NOMBREARCHIVO))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                            <div class=""form-row mb-3"">
                                <div class=""form-group col-md-12"">
                                    <label>Recurso interpuesto</label>
                                </div>
                            </div>
                            <div class=""form-row mb-3"">
                                <div class=""form-group col-md-12"">
                                    <label>Observación</label>
                                    <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 26049, "\"", 26086, 1);
#nullable restore
#line 528 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 26057, presOtActo.OTRecurso.OBSERVACIONES, 26057, 29, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                                </div>
                            </div>
                            <div class=""input-group mb-3"">
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 26306, "\"", 26351, 1);
#nullable restore
#line 532 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 26314, presOtActo.OTRecurso.NOMBREARCHIVOORIGINAL, 26314, 37, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly />
                                <div class=""input-group-append"">
                                    <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            BeginWriteAttribute("onclick", " onclick=\"", 26539, "\"", 26605, 3);
            WriteAttributeValue("", 26549, "verDocumentoAARecurso(", 26549, 22, true);
#nullable restore
#line 534 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 26571, presOtActo.OTRecurso.CODPRESOTRECURSO, 26571, 32, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 26603, ");", 26603, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                                    </a>\r\n                                </div>\r\n                            </div>\r\n");
#nullable restore
#line 538 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // The notification fields are written for every act. EstadoNotificacion always shows,
            // and ActoNotificacion is read with ?., so a missing notification leaves the three
            // dates and the acceptance field empty.
            WriteLiteral(@"
                        <div class=""form-row mb-3"">
                            <div class=""form-group col-md-3"">
                                <label>Estado Citación Notificación Personal AA</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 27117, "\"", 27149, 1);
#nullable restore
#line 543 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 27125, presOtActo.EstadoNotificacion, 27125, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Notificación</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 27399, "\"", 27469, 1);
#nullable restore
#line 547 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// The three notification dates use ToShortDateString, so their order follows the server culture
// rather than the yyyy-MM-dd used in the top section.
WriteAttributeValue("", 27407, presOtActo.ActoNotificacion?.FECHANOTIFICACION?.ToShortDateString(), 27407, 62, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Fijación Edicto</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 27722, "\"", 27788, 1);
#nullable restore
#line 551 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 27730, presOtActo.ActoNotificacion?.FECHAFIJACION?.ToShortDateString(), 27730, 58, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Desfijación Edicto</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 28044, "\"", 28113, 1);
#nullable restore
#line 555 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 28052, presOtActo.ActoNotificacion?.FECHADESFIJACION?.ToShortDateString(), 28052, 61, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                        </div>
                        <div class=""form-row mb-3"">
                            <div class=""form-group col-md-3"">
                                <label>Fecha Acepta Terminos</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 28451, "\"", 28505, 1);
#nullable restore
#line 560 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
// FECHAHORAACEPTATERMINO is written without an explicit format call, unlike the three dates beside
// it. It shows as its own text form.
WriteAttributeValue("", 28459, presOtActo.ActoNotificacion?.FECHAHORAACEPTATERMINO, 28459, 46, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n                            </div>\r\n                        </div>\r\n");
#nullable restore
#line 563 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        // The edict row needs a non-blank EDICTOARCHIVO. Inside, ActoNotificacion
                        // is read without ?. because this test already proved it exists. The box
                        // shows EDICTOORIGINAL, and the link passes CODPRESTACION and
                        // CODPRESOTACTO to verDocumentoEdicto.
                        if (!string.IsNullOrWhiteSpace(presOtActo?.ActoNotificacion?.EDICTOARCHIVO))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                            <div class=""form-row"">
                                <div class=""form-group col-md-3"">
                                    <label for=""Edicto"">Edicto Acto Administrativo</label>
                                </div>
                            </div>
                            <div class=""input-group mb-4"">
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 29128, "\"", 29173, 1);
#nullable restore
#line 569 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 29136, presOtActo.ActoNotificacion.EDICTOORIGINAL, 29136, 37, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly />
                                <div class=""input-group-append"">
                                    <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            BeginWriteAttribute("onclick", " onclick=\"", 29361, "\"", 29466, 5);
            WriteAttributeValue("", 29371, "verDocumentoEdicto(", 29371, 19, true);
#nullable restore
#line 571 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 29390, presOtActo.ActoNotificacion.CODPRESTACION, 29390, 36, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 29426, ",", 29426, 1, true);
            WriteAttributeValue(" ", 29427, 
#nullable restore
#line 571 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                                                                                                             presOtActo.ActoNotificacion.CODPRESOTACTO

#line default
#line hidden
#nullable disable
            , 29428, 36, false);
            WriteAttributeValue("", 29464, ");", 29464, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                                        <i class=""far fa-eye fa-lg text-white""></i>
                                    </a>
                                </div>
                            </div>
");
#nullable restore
#line 575 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </div>\r\n                </div>\r\n            </div>\r\n");
#nullable restore
#line 579 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 581 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            // The modal is written once, after all sections, whatever data was present.
            // row-observaciones is empty in this markup, so anything shown in it has to be
            // inserted by script.
            WriteLiteral(@"
<div id=""documentoModal"" class=""modal fade"" role=""dialog"">
    <div class=""modal-dialog"" style=""width: 50vw; height: 80vh; max-width: 55vw;"">
        <div class=""modal-content"">
            <div class=""modal-header"">
                <button type=""button"" class=""close"" data-dismiss=""modal"">&times;</button>
            </div>
            <div class=""modal-body"">
                <input type=""hidden"" id=""repoDocumentos""");
            // The repoDocumentos ViewData entry is encoded into the hidden input. If the
            // controller did not set it, the null value leaves out the value attribute.
            BeginWriteAttribute("value", " value=\"", 30226, "\"", 30261, 1);
#nullable restore
#line 591 "/Areas/PE/Views/PrestacionOT/_TabSolicitud.cshtml"
WriteAttributeValue("", 30234, ViewData["repoDocumentos"], 30234, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" />
                <div class=""row"">
                    <div id=""row-observaciones"" class=""col-sm-12 text-center"">
                    </div>
                </div>
            </div>
        </div>
    </div>
</div>");
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Properties marked RazorInject are filled by the framework when the page is activated,
        /// before ExecuteAsync runs. default! only silences nullable warnings and supplies no
        /// value.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        /// <summary>
        /// Html is typed to SolicitudPrestacionOTViewModel. Its PartialAsync renders the
        /// beneficiaries and other-document partials above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<SolicitudPrestacionOTViewModel> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
