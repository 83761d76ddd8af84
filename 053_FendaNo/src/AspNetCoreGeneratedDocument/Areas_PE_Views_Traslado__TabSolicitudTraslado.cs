/*
 * Renders a read-only tab for a SolicitudTraslado_M model. It shows the fields of Model.Traslado
 * grouped under headings, the Observacion text, one row of controls per entry in Model.Documentos
 * and, when mostrarActo holds, the act steps of Model.TrasladoActo. Two flags computed at the top
 * steer later branches: validacionLiquidacion picks which criteria phase the dropdowns list, and
 * mostrarActo gates the act section. Element ids built from each document's CodTipoDocumento
 * (btnProp, spanProp) link the markup to the inline script. That script's actualizarCriterio posts
 * a criterion answer to ActualizarCriterio and recolors that document's button from the reply,
 * while observations are read and added through a shared modal filled by further AJAX calls.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::Microsoft.AspNetCore.Mvc.ModelBinding;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Filters;
    using global::Microsoft.AspNetCore.Mvc.Localization;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.TagHelpers;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using FendaNo.Modelo.PE;
    using FendaNo.Web.Helpers;
    using FendaNo.Modelo.HU;
    using FendaNo.Web.Helpers;
    using FendaNo.Modelo.BO;
    using FendaNo.Comun.Enums;
    using FendaNo.Modelo.BD;
    using FendaNo.Modelo.PE;

    /// <summary>
    /// The two checksum attributes hold Sha256 hashes of the view file and of the area's
    /// _ViewImports, and the Identifier metadata is the view path this page class answers to.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "c079263d958eb3c9af6dec01462a2689d6b6ebbabb088f70a8055e37f9c25ad9", "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", "/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Traslado__TabSolicitudTraslado : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<SolicitudTraslado_M>
    {
 /// <summary>
 /// Writes the tab strictly top to bottom into the page output, so the order of the calls is the
 /// order of the HTML. Model and Model.Traslado are read without checks in the first field group,
 /// so both must be set before rendering starts.
 /// </summary>
 async public override global::System.Threading.Tasks.Task ExecuteAsync()
{
    WriteLiteral("\r\n");
#nullable restore
#line (1,2)-(3,740) 44 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"


    // True only when CodEstadoPrestacionTraslado equals 9. Its single use is choosing the criteria
    // phase shown in each document's dropdown: a status of 9 lists Fase 9 criteria, while a status
    // of 3 lists Fase 0 criteria.
    bool validacionLiquidacion = Model.Traslado.CodEstadoPrestacionTraslado == 9;
    // The null-conditional chain makes this false when TrasladoActo or its inner TrasladoActo is
    // null, or when NOMBREARCHIVO is null, empty or only whitespace. The act section below reads
    // Model.TrasladoActo.TrasladoActo directly, so this flag is what keeps those reads from
    // hitting a null.
    bool mostrarActo = !string.IsNullOrWhiteSpace(Model.TrasladoActo?.TrasladoActo?.NOMBREARCHIVO);

#line default
#line hidden
#nullable disable
    // docOk, docFail and docDefault give the per-document status button its green, red or gray
    // look. The markup picks one of the three at render time, and the script later swaps only
    // between docOk and docFail. menuCriterios sizes the criteria dropdown list.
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
    <div class=""form-group col-md-12"">
        <label><strong>Información de la Autorización del Traslado Aportes por el Docente</strong></label>
    </div>
</div>

<div class=""form-row mb-4"">
    <div class=""form-group col-md-4"">
        <label for=""TipoPrestacion"">Tipo Prestación</label>
        <input type=""text"" class=""form-control""");
    // Each attribute goes through BeginWriteAttribute, WriteAttributeValue and EndWriteAttribute.
    // The numeric arguments are source positions and lengths used for tracing, and the last
    // argument of BeginWriteAttribute counts the value parts. With a single part that is null (or
    // false), the whole attribute is dropped, so a null TipoPrestacion renders an input with no
    // value attribute at all rather than value="".
    BeginWriteAttribute("value", " value=\"", 2426, "\"", 2464, 1);
#nullable restore
#line (148,49)-(148,79) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Non-literal parts (final argument false) are HTML-encoded before writing, so a quote inside
// TipoPrestacion appears as &quot; within the attribute instead of ending it.
WriteAttributeValue("", 2434, Model.Traslado.TipoPrestacion, 2434, 30, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""SubTipoPrestacion"">Subtipo Prestación</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 2642, "\"", 2683, 1);
#nullable restore
#line (151,49)-(151,82) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 2650, Model.Traslado.SubTipoPrestacion, 2650, 33, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""TipoTramite"">Tipo Trámite</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 2849, "\"", 2884, 1);
#nullable restore
#line (154,49)-(154,76) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 2857, Model.Traslado.TipoTramite, 2857, 27, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
</div>

<div class=""form-row mb-4"">
    <div class=""form-group col-md-4"">
        <label for=""CodPrestacion"">Cod Prestación</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 3093, "\"", 3130, 1);
#nullable restore
#line (159,49)-(159,78) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 3101, Model.Traslado.CodPrestacion, 3101, 29, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""FechaSolicitud"">Fecha Solicitud</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 3302, "\"", 3340, 1);
#nullable restore
#line (162,49)-(162,79) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// FechaSolicitud is written with its default string form, unlike the other dates on this tab,
// which go through ToShortDateString.
WriteAttributeValue("", 3310, Model.Traslado.FechaSolicitud, 3310, 30, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""EstadoPrestacionTraslado"">Estado Prestacón</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 3523, "\"", 3571, 1);
#nullable restore
#line (165,49)-(165,89) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 3531, Model.Traslado.EstadoPrestacionTraslado, 3531, 40, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n");
#nullable restore
#line (168,2)-(184,3) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// The radicado pair renders only when Fecharadicado has a value, so NumeroRadicado stays hidden
// for any request without Fecharadicado, even if the number itself is set.
if (Model.Traslado.Fecharadicado.HasValue)
{

#line default
#line hidden
#nullable disable
    WriteLiteral("    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-6\">\r\n            <label for=\"NumeroRadicado\">Numero Radicado</label>\r\n            <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 3846, "\"", 3884, 1);
#nullable restore
#line (172,53)-(172,83) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 3854, Model.Traslado.NumeroRadicado, 3854, 30, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label for=""FechaRadicado"">Fecha Radicado</label>
            <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 4070, "\"", 4180, 1);
#nullable restore
#line (176,55)-(176,159) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// ToShortDateString follows the current culture's short date pattern and drops the time part.
// Inside this block HasValue is already true, so the empty-string branch is not reached.
WriteAttributeValue("", 4078, Model.Traslado.Fecharadicado.HasValue ? Model.Traslado.Fecharadicado.Value.ToShortDateString() : "", 4078, 102, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line (178,3)-(178,4) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
}

#line default
#line hidden
#nullable disable
    // The entity block and the weeks block that follows read only Model.Traslado properties; none
    // of them depends on the two flags computed at the top.
    WriteLiteral("\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Datos Entidad</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-6\">\r\n        <label for=\"NombreEntidad\">Nombre Entidad</label>\r\n        <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 4546, "\"", 4583, 1);
#nullable restore
#line (188,49)-(188,78) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 4554, Model.Traslado.NombreEntidad, 4554, 29, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-6"">
        <label for=""FechaEntradaVigenciaEntidad"">Fecha de Entrada en Vigencia</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 4781, "\"", 4883, 1);
#nullable restore
#line (191,49)-(191,143) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// FechaEntradaVigenciaEntidad is called without .Value, so unlike Fecharadicado it is not a
// Nullable<DateTime>; it renders a date whenever Model.Traslado is set.
WriteAttributeValue("", 4789, Model.Traslado != null ? Model.Traslado.FechaEntradaVigenciaEntidad.ToShortDateString() : "", 4789, 94, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
</div>

<div class=""form-row mb-3"">
    <div class=""form-group col-md-6"">
        <label for=""FechaInicioEmpleado"">Fecha Inicio Empleado</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 5105, "\"", 5199, 1);
#nullable restore
#line (197,49)-(197,136) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// FechaInicioEmpleado appears twice on the tab: here, and again as the period start in the weeks
// block below.
WriteAttributeValue("", 5113, Model.Traslado != null ? Model.Traslado.FechaInicioEmpleado.ToShortDateString() : "", 5113, 86, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-6"">
        <label for=""SemanasTraslado"">Semanas Cotizadas para Bono</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 5384, "\"", 5425, 1);
#nullable restore
#line (200,49)-(200,85) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// SemanasTraslado is likewise shown twice, here and in the weeks block, so both inputs always
// carry the same number.
WriteAttributeValue("", 5392, Model.Traslado.SemanasTraslado, 5392, 33, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Registro Semanas Cotizadas</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"FechaInicioEmpleado\">Fecha Inicio Periodo</label>\r\n        <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 5805, "\"", 5899, 1);
#nullable restore
#line (210,49)-(210,136) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// The weeks block reuses existing properties rather than period-specific ones. Its start is
// FechaInicioEmpleado, its end is FechaEntradaVigenciaEntidad and its weeks are SemanasTraslado,
// so changing any of those properties changes both blocks at once.
WriteAttributeValue("", 5813, Model.Traslado != null ? Model.Traslado.FechaInicioEmpleado.ToShortDateString() : "", 5813, 86, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""FechaEntradaVigenciaEntidad"">Fecha Fin Periodo</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 6086, "\"", 6188, 1);
#nullable restore
#line (213,49)-(213,143) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 6094, Model.Traslado != null ? Model.Traslado.FechaEntradaVigenciaEntidad.ToShortDateString() : "", 6094, 94, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""SemanasTraslado"">Semanas Cotizadas para Bono</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 6373, "\"", 6414, 1);
#nullable restore
#line (216,49)-(216,85) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 6381, Model.Traslado.SemanasTraslado, 6381, 33, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    // The fund and contact fields are plain encoded text with no null tests. A null value just
    // leaves its input without a value attribute.
    WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Datos AFP</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"FondoPension\">Nombre Fondo</label>\r\n        <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 6762, "\"", 6798, 1);
#nullable restore
#line (226,49)-(226,79) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 6770, Model.Traslado.FondoPension, 6770, 28, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""NitFondo"">Nit Fondo</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 6958, "\"", 6990, 1);
#nullable restore
#line (229,49)-(229,75) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 6966, Model.Traslado.NitFondo, 6966, 24, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""Solicitante"">Nombre Funcionario</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 7162, "\"", 7199, 1);
#nullable restore
#line (232,49)-(232,80) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 7170, Model.Traslado.Solicitante, 7170, 29, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"CodSolicitante\">Documento Funcionario</label>\r\n        <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 7416, "\"", 7454, 1);
#nullable restore
#line (237,49)-(237,81) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 7424, Model.Traslado.CodSolicitante, 7424, 30, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CelularFondo"">Teléfono</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 7617, "\"", 7653, 1);
#nullable restore
#line (240,49)-(240,79) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 7625, Model.Traslado.CelularFondo, 7625, 28, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CorreoFondo"">Correo electrónico</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 7825, "\"", 7862, 1);
#nullable restore
#line (243,49)-(243,80) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 7833, Model.Traslado.CorreoFondo, 7833, 29, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
</div>

<div class=""form-row mb-3"">
    <div class=""form-group col-md-4"">
        <label for=""Banco"">Banco</label>
        <input type=""text"" class=""form-control""");
    // Bank, account type and account number are shown as stored, with no masking or formatting
    // applied here.
    BeginWriteAttribute("value", " value=\"", 8054, "\"", 8083, 1);
#nullable restore
#line (248,49)-(248,72) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 8062, Model.Traslado.Banco, 8062, 21, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CuentaTipo"">Tipo Cuenta</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 8247, "\"", 8281, 1);
#nullable restore
#line (251,49)-(251,77) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 8255, Model.Traslado.CuentaTipo, 8255, 26, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""NumeroCuenta"">Número Cuenta</label>
        <input type=""text"" class=""form-control""");
    BeginWriteAttribute("value", " value=\"", 8449, "\"", 8487, 1);
#nullable restore
#line (254,49)-(254,79) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 8457, Model.Traslado.NumeroCuenta, 8457, 30, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@" readonly>
    </div>
</div>

<div class=""form-row mb-4"">
    <div class=""form-group col-md-12"">
        <label for=""Observacion"">Observaciones</label>
        <textarea class=""form-control"" readonly>");
#nullable restore
#line (260,51)-(260,69) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Write HTML-encodes Observacion, so markup typed into it shows as text inside the textarea. A
// null value writes nothing and leaves the textarea empty.
Write(Model.Observacion);

#line default
#line hidden
#nullable disable
    WriteLiteral("</textarea>\r\n    </div>\r\n</div>\r\n\r\n");
#nullable restore
#line (263,2)-(320,3) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// The whole documents section, heading included, depends on Documentos being non-null. An empty
// but non-null list still prints the heading, with no rows below it.
if (Model.Documentos != null)
{

#line default
#line hidden
#nullable disable
    WriteLiteral("    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-12\">\r\n            <label><strong>Documentos</strong></label>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line (269,6)-(312,209) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
    // Each document yields a row of controls whose ids all end in CodTipoDocumento (file, valObli,
    // btnProp, spanProp). The script finds the status button by that id with getElementById, which
    // returns the first match, so codes need to be unique within Documentos for updates to land on
    // the right row.
    foreach (var item in Model.Documentos)
    {

#line default
#line hidden
#nullable disable
    WriteLiteral("        <div class=\"input-group mb-4\">\r\n\r\n\r\n\r\n            <div class=\"d-none\" style=\"width: 100%\">\r\n                <input class=\"form-control\"");
    BeginWriteAttribute("id", " id=\"", 9150, "\"", 9200, 1);
#nullable restore
#line (276,49)-(276,95) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// A CodTipoDocumento of 12, for instance, gives the id file12.
WriteAttributeValue("", 9155, "file" + item.CodTipoDocumento, 9155, 45, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" type=\"file\" name=\"file\" accept=\".pdf\"");
    // Five parts join into the handler, and the space prefix on the fourth part puts a space after
    // the comma. With CodPrestacion 100 and CodTipoDocumento 12 the result is
    // onchange="SeleccionarArchivo(100, 12);".
    BeginWriteAttribute("onchange", " onchange=\"", 9239, "\"", 9314, 5);
    WriteAttributeValue("", 9250, "SeleccionarArchivo(", 9250, 19, true);
#nullable restore
#line (276,125)-(276,140) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 9269, item.CodPrestacion, 9269, 19, false);

#line default
#line hidden
#nullable disable
    WriteAttributeValue("", 9288, ",", 9288, 1, true);
    WriteAttributeValue(" ", 9289, 
#nullable restore
#line (276,143)-(276,160) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
item.CodTipoDocumento

#line default
#line hidden
#nullable disable
    , 9290, 22, false);
    WriteAttributeValue("", 9312, ");", 9312, 2, true);
    EndWriteAttribute();
    WriteLiteral(">\r\n            </div>\r\n            <input type=\"hidden\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 9391, "\"", 9418, 1);
#nullable restore
#line (277,66)-(277,94) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Stores the raw EsObligatorio value under the id valObli plus the code, where script can read it
// by id without parsing the visible label. A null value omits the attribute.
WriteAttributeValue("", 9399, item.EsObligatorio, 9399, 19, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    BeginWriteAttribute("id", " id=\"", 9419, "\"", 9472, 1);
#nullable restore
#line (277,99)-(277,148) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 9424, "valObli" + item.CodTipoDocumento, 9424, 48, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly />\r\n            <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 9538, "\"", 9615, 1);
#nullable restore
#line (278,57)-(278,135) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Only an exact, case-sensitive "S" adds the asterisk. With TipoDocumento X, "S" shows *X, while
// "s", "N" or null show X alone.
WriteAttributeValue("", 9546, (item.EsObligatorio == "S" ? "*" : "") + item.TipoDocumento, 9546, 69, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly />\r\n\r\n");
#nullable restore
#line (280,13)-(298,9) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
            // The status colour looks at every criterion of the document across all phases, while
            // the dropdown below lists only one phase.
            var hayCriterios = item.Criterios.Any();
            // All returns true on an empty sequence, so it is combined with hayCriterios; without
            // that, a document with no criteria would show green.
            var itemsCumplen = hayCriterios && item.Criterios.All(x => x.Cumple == "S");
            // Green needs every criterion to be "S", and red needs at least one "N". Anything else
            // falls to gray, including no criteria at all or a mix of "S" with other values such
            // as null. For example, [S, N] is red, [S, null] is gray and [S, S] is green.
            var itemsNoCumplen = hayCriterios && item.Criterios.Any(x => x.Cumple == "N");
            if (itemsCumplen)
            {

#line default
#line hidden
#nullable disable
    // The btnProp and spanProp ids are the handles actualizarCriterio uses to replace these
    // classes after a server reply.
    WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docOk\"");
    BeginWriteAttribute("id", " id=\"", 10077, "\"", 10130, 1);
#nullable restore
#line (295,77)-(295,129) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 10082, "btnProp" + item.CodTipoDocumento, 10082, 48, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(">\r\n                            <span class=\"far fa-check-square fa-2x text-white\"");
    BeginWriteAttribute("id", " id=\"", 10212, "\"", 10266, 1);
#nullable restore
#line (296,87)-(296,139) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 10217, "spanProp" + item.CodTipoDocumento, 10217, 49, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@"></span>
                        </button>
                    </div>
");
#nullable restore
#line (298,20)-(322,6) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
            }
            else if (itemsNoCumplen)
            {

#line default
#line hidden
#nullable disable
    WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docFail\"");
    BeginWriteAttribute("id", " id=\"", 10525, "\"", 10578, 1);
#nullable restore
#line (318,78)-(318,130) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 10530, "btnProp" + item.CodTipoDocumento, 10530, 48, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(">\r\n                            <span class=\"far fa-times-circle fa-2x text-white\"");
    BeginWriteAttribute("id", " id=\"", 10660, "\"", 10714, 1);
#nullable restore
#line (319,88)-(319,140) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 10665, "spanProp" + item.CodTipoDocumento, 10665, 49, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@"></span>
                        </button>
                    </div>
");
#nullable restore
#line (321,20)-(342,6) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
    WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docDefault\"");
    BeginWriteAttribute("id", " id=\"", 10956, "\"", 11009, 1);
#nullable restore
#line (338,81)-(338,133) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 10961, "btnProp" + item.CodTipoDocumento, 10961, 48, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    // In the gray case the span has no class, so it shows no icon until actualizarCriterio sets
    // one.
    WriteLiteral(">\r\n                            <span");
    BeginWriteAttribute("id", " id=\"", 11046, "\"", 11100, 1);
#nullable restore
#line (339,34)-(339,86) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 11051, "spanProp" + item.CodTipoDocumento, 11051, 49, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(@"></span>
                        </button>
                    </div>
");
#nullable restore
            }

#line default
#line hidden
#nullable disable
    // Each document's Validar button opens a Bootstrap dropdown through data-toggle, and its name
    // attribute carries NombreOriginal.
    WriteLiteral("                <div class=\"input-group-append\">\r\n                    <div class=\"dropdown divCriterios\">\r\n                        <button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px;\"");
    BeginWriteAttribute("name", " name=\"", 11410, "\"", 11437, 1);
#nullable restore
#line (345,135)-(345,154) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 11417, item.NombreOriginal, 11417, 20, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\">\r\n                            Validar\r\n                        </button>\r\n\r\n");
#nullable restore
#line (349,25)-(363,25) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                        if ((item.Criterios != null || item.Criterios.Any()))
                        {

#line default
#line hidden
#nullable disable
    WriteLiteral("                            <ul class=\"dropdown-menu menuCriterios\" aria-labelledby=\"dropdownMenu\">\r\n                                <li class=\"text-bold\">");
#nullable restore
#line (351,57)-(351,109) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                                // The heading is always the Nombre of
                                                // FasesEnum.ValidacionDocumentos, reached through an
                                                // explicit conversion to Enumerador, even when the
                                                // list below shows Fase 9 criteria.
                                                Write(((Enumerador)FasesEnum.ValidacionDocumentos).Nombre);

#line default
#line hidden
#nullable disable
    WriteLiteral("</li>\r\n\r\n");
#nullable restore
#line (353,33)-(353,56) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                // Criteria are filtered to a single phase: 9 when
                                // validacionLiquidacion holds, otherwise 0. Criteria with any
                                // other Fase never appear in this list, though they still count
                                // toward the status colour above. With status 9 and criteria [Fase
                                // 0: S, Fase 9: N], the button is red and the list shows only the
                                // Fase 9 one, marked NO.
                                var fase = validacionLiquidacion ? 9 : 0;
                                var data = item.Criterios.Where(x => x.Fase == fase);

                                // Each criterion gets a Si/NO pair of radio buttons. Because the
                                // pair shares one name, the browser allows only one of the two to
                                // be selected.
                                foreach (var criterio in data)
                                {

#line default
#line hidden
#nullable disable
    WriteLiteral("                                        <li class=\"row\">\r\n                                            <div class=\"col-sm-6 form-group form-check\">\r\n                                                <label class=\"FormaEtiquetaOpcional\">");
#nullable restore
#line (357,89)-(357,109) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                                                            Write(criterio.Criterio);

#line default
#line hidden
#nullable disable
    WriteLiteral("</label>\r\n                                                <label class=\"form-check-label\">\r\n                                                    <input type=\"radio\"");
    BeginWriteAttribute("name", "\r\n                                       name=\"", 12621, "\"", 12746, 1);
#nullable restore
#line (359,71)-(359,145) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Because the left operand is a string, the codes are appended as text rather than added.
// CodTipoDocumento 12 and CodCriterio 3 give optcriterio-123, not optcriterio-15.
WriteAttributeValue("", 12668, "optcriterio-"+criterio.CodTipoDocumento + criterio.CodCriterio, 12668, 78, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral("\r\n                                       value=\"true\"");
    // Ten parts build the call. With CodPrestacion 100, CodTipoDocumento 12, CodCriterio 3 and
    // Fase 0 it reads actualizarCriterio(100, 12, 3, 0, true); the NO button below differs only in
    // ending with false. The script names its first parameter codTraslado, so CodPrestacion is
    // what reaches that slot.
    BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 12800, "\"", 12968, 10);
    WriteAttributeValue("", 12851, "actualizarCriterio(", 12851, 19, true);
#nullable restore
#line (360,80)-(360,103) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 12870, criterio.CodPrestacion, 12870, 23, false);

#line default
#line hidden
#nullable disable
    WriteAttributeValue("", 12893, ",", 12893, 1, true);
    WriteAttributeValue(" ", 12894, 
#nullable restore
#line (360,106)-(360,135) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
    , 12895, 26, false);
    WriteAttributeValue("", 12921, ",", 12921, 1, true);
    WriteAttributeValue(" ", 12922, 
#nullable restore
#line (360,138)-(360,164) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.CodCriterio

#line default
#line hidden
#nullable disable
    , 12923, 21, false);
    WriteAttributeValue("", 12944, ",", 12944, 1, true);
    WriteAttributeValue(" ", 12945, 
#nullable restore
#line (360,167)-(360,182) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.Fase

#line default
#line hidden
#nullable disable
    , 12946, 14, false);
    WriteAttributeValue("", 12960, ",", 12960, 1, true);
    WriteAttributeValue(" ", 12961, "true);", 12962, 7, true);
    EndWriteAttribute();
    WriteLiteral("\r\n                                       ");
#nullable restore
#line (361,40)-(361,85) 8 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                  // Cumple "S" pre-checks Si. Any value other than "S" or "N",
                                  // null included, leaves both buttons of the pair unchecked.
                                  Write(criterio.Cumple == "S" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
    WriteLiteral(" /> Si\r\n                                                </label>\r\n                                                <label class=\"form-check-label\">\r\n                                                    <input type=\"radio\"");
    BeginWriteAttribute("name", "\r\n                                       name=\"", 13281, "\"", 13406, 1);
#nullable restore
#line (363,71)-(363,145) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 13328, "optcriterio-"+criterio.CodTipoDocumento + criterio.CodCriterio, 13328, 78, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral("\r\n                                       value=\"false\"");
    BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 13461, "\"", 13630, 10);
    WriteAttributeValue("", 13512, "actualizarCriterio(", 13512, 19, true);
#nullable restore
#line (364,80)-(364,103) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 13531, criterio.CodPrestacion, 13531, 23, false);

#line default
#line hidden
#nullable disable
    WriteAttributeValue("", 13554, ",", 13554, 1, true);
    WriteAttributeValue(" ", 13555, 
#nullable restore
#line (364,106)-(364,135) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
    , 13556, 26, false);
    WriteAttributeValue("", 13582, ",", 13582, 1, true);
    WriteAttributeValue(" ", 13583, 
#nullable restore
#line (364,138)-(364,164) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.CodCriterio

#line default
#line hidden
#nullable disable
    , 13584, 21, false);
    WriteAttributeValue("", 13605, ",", 13605, 1, true);
    WriteAttributeValue(" ", 13606, 
#nullable restore
#line (364,167)-(364,182) 7 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
criterio.Fase

#line default
#line hidden
#nullable disable
    , 13607, 14, false);
    WriteAttributeValue("", 13621, ",", 13621, 1, true);
    WriteAttributeValue(" ", 13622, "false);", 13623, 8, true);
    EndWriteAttribute();
    WriteLiteral("\r\n                                       ");
#nullable restore
#line (365,40)-(365,85) 8 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                  // Mirrors the Si check above for "N", so at most one button of
                                  // the pair is ever pre-checked.
                                  Write(criterio.Cumple == "N" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
    WriteLiteral(" /> NO\r\n                                                </label>\r\n                                            </div>\r\n                                        </li>\r\n");
#nullable restore
#line (368,33)-(368,34) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                                }

#line default
#line hidden
#nullable disable
    WriteLiteral("                            </ul>\r\n");
#nullable restore
#line (370,29)-(370,31) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                        }

#line default
#line hidden
#nullable disable
    WriteLiteral("                    </div>\r\n                </div>\r\n");
    WriteLiteral("\r\n            <button class=\"btn\" style=\"background-color: #007bff; height: 45.5px\" dropdown-toggle\"");
    BeginWriteAttribute("name", " name=\"", 14192, "\"", 14219, 1);
#nullable restore
#line (378,101)-(378,120) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 14199, item.NombreOriginal, 14199, 20, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"");
    // Opens the observations modal for this document with its CodPrestacion and CodTipoDocumento,
    // for example mostrarObservacionesDocumentoTraslado(100, 12);.
    BeginWriteAttribute("onclick", " onclick=\"", 14286, "\"", 14379, 5);
    WriteAttributeValue("", 14296, "mostrarObservacionesDocumentoTraslado(", 14296, 38, true);
#nullable restore
#line (378,202)-(378,219) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 14334, item.CodPrestacion, 14334, 19, false);

#line default
#line hidden
#nullable disable
    WriteAttributeValue("", 14353, ",", 14353, 1, true);
    WriteAttributeValue(" ", 14354, 
#nullable restore
#line (378,222)-(378,239) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
item.CodTipoDocumento

#line default
#line hidden
#nullable disable
    , 14355, 22, false);
    WriteAttributeValue("", 14377, ");", 14377, 2, true);
    EndWriteAttribute();
    WriteLiteral(">\r\n                <i class=\"far far fa-edit fa-lg text-white\"> </i>\r\n            </button>\r\n            <div class=\"input-group-append\">\r\n                <a");
    BeginWriteAttribute("href", " href=\"", 14537, "\"", 14654, 1);
#nullable restore
#line (381,89)-(381,199) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Url.Action fills controller and area from the current request, so the link targets
// CargarDocumento on the controller that served this tab. Both codes are supplied as route or
// query values.
WriteAttributeValue("", 14544, Url.Action("CargarDocumento", new{ codPrestacion = item.CodPrestacion, codTipoDocumento= item.CodTipoDocumento }), 14544, 110, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" class=\"btn\" style=\"background-color: black\">\r\n                    <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                </a>\r\n            </div>\r\n");
    WriteLiteral("\r\n        </div>\r\n");
#nullable restore
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line (386,15)-(387,1) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
}

#line default
#line hidden
#nullable disable
    WriteLiteral("\r\n");
#nullable restore
#line (388,2)-(563,3) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Everything in this block reads Model.TrasladoActo and its inner TrasladoActo without null checks
// and depends on mostrarActo having confirmed both are set.
if (mostrarActo)
{

#line default
#line hidden
#nullable disable
    WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Acto Administrativo</strong></label>
        </div>
    </div>
    <div class=""table-responsive mb-4 mt-4"">
        <table id=""default-noordering"" class=""table table-hover"" style=""width:100%"">
            <thead>
                <tr>
                    <th>Paso</th>
                    <th>Estado</th>
                    <th>Usuario</th>
                    <th>Fecha</th>
                </tr>
            </thead>
            <tbody>
");
#nullable restore
#line (405,16)-(418,5) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                // Rows follow ascending TrasladoActoFlujo.ORDENPASO. OrderBy is a stable sort, so
                // steps with equal order keep their list order. Every item needs non-null
                // TrasladoActoFlujo and TrasladoActoDet, because both are read without checks.
                foreach (var item in Model.TrasladoActo.TrasladoActoDetLista.OrderBy(x => x.TrasladoActoFlujo.ORDENPASO))
                {

#line default
#line hidden
#nullable disable
    WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line (408,28)-(408,48) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                       Write(item.TrasladoActoFlujo.PASO);

#line default
#line hidden
#nullable disable
    WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (409,28)-(409,40) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                       Write(item.Estado);

#line default
#line hidden
#nullable disable
    WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (410,28)-(410,68) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                       Write(item.TrasladoActoDet.USUARIOASIGNADO);

#line default
#line hidden
#nullable disable
    WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (411,28)-(411,140) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                       // A null FECHA leaves the date cell empty instead of throwing on .Value.
                       Write(item.TrasladoActoDet.FECHA.HasValue ? item.TrasladoActoDet.FECHA.Value.ToShortDateString() : "");

#line default
#line hidden
#nullable disable
    WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (412,28)-(412,70) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                       Write(item.TrasladoActoDet.OBSERVACIONES);

#line default
#line hidden
#nullable disable
    WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line (414,17)-(416,17) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
                }

#line default
#line hidden
#nullable disable
    WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n    <div class=\"input-group mb-4\">\r\n        <input type=\"text\" class=\"form-control\"");
    BeginWriteAttribute("value", " value=\"", 16153, "\"", 16215, 1);
#nullable restore
#line (420,47)-(420,117) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// Shows NOMBREARCHIVOORIGINAL, while mostrarActo was decided on NOMBREARCHIVO. The two can differ,
// and a null original name just leaves this input blank.
WriteAttributeValue("", 16161, Model.TrasladoActo.TrasladoActo.NOMBREARCHIVOORIGINAL, 16161, 54, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    WriteLiteral(" readonly />\r\n        <div class=\"input-group-append\">\r\n            <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
    // The eye link has href "#", so what it does comes from the onclick call
    // verDocumentoAA(CODPRESTACION, CODTRASLADOACTO), for example verDocumentoAA(100, 7);.
    BeginWriteAttribute("onclick", " onclick=\"", 16355, "\"", 16478, 5);
    WriteAttributeValue("", 16365, "verDocumentoAA(", 16365, 15, true);
#nullable restore
#line (422,134)-(422,184) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
WriteAttributeValue("", 16380, Model.TrasladoActo.TrasladoActo.CODPRESTACION, 16380, 46, false);

#line default
#line hidden
#nullable disable
    WriteAttributeValue("", 16426, ",", 16426, 1, true);
    WriteAttributeValue(" ", 16427, 
#nullable restore
#line (422,187)-(422,236) 5 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
Model.TrasladoActo.TrasladoActo.CODTRASLADOACTO

#line default
#line hidden
#nullable disable
    , 16428, 48, false);
    WriteAttributeValue("", 16476, ");", 16476, 2, true);
    EndWriteAttribute();
    WriteLiteral(">\r\n                <i class=\"far fa-eye fa-lg text-white\"></i>\r\n            </a>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
}

#line default
#line hidden
#nullable disable
    // One modal is shared by all documents. Each open refills #row-observaciones for the chosen
    // document, replacing whatever the previous one showed.
    WriteLiteral(@"
<div id=""documentoModal"" class=""modal fade"" role=""dialog"">
    <div class=""modal-dialog"" style=""width: 50vw; height: 80vh; max-width: 55vw;"">
        <div class=""modal-content"">
            <div class=""modal-header"">
                <button type=""button"" class=""close"" data-dismiss=""modal"">&times;</button>
            </div>
            <div class=""modal-body"">
                <input type=""hidden"" id=""repoDocumentos""");
    BeginWriteAttribute("value", " value=\"", 17020, "\"", 17055, 1);
#nullable restore
#line (436,64)-(436,83) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// ViewData returns null for a missing repoDocumentos key, and a single null part drops the
// attribute, so in that case the hidden input has no value.
WriteAttributeValue("", 17028, ViewData["repoDocumentos"], 17028, 27, false);

#line default
#line hidden
#nullable disable
    EndWriteAttribute();
    // actualizarCriterio derives the button and span ids from codTipoDocumento, posts the five
    // values and marks the body with the loading class while the request runs. The reply alone
    // decides the colour: a truthy esValido sets green and anything else sets red, whichever radio
    // was clicked. On failure only the loading class is removed, so the radio keeps its new state
    // while the button keeps its old colour.
    WriteLiteral(@" />
                <div class=""row"">
                    <div id=""row-observaciones"" class=""col-sm-12 text-center"">
                    </div>
                </div>
            </div>
        </div>
    </div>
</div>

<script>

    function actualizarCriterio(codTraslado, codTipoDocumento, codCriterioDocumento, fase, valor) {
        var idBtn = ""btnProp"" + codTipoDocumento.toString();
        var idSpan = ""spanProp"" + codTipoDocumento.toString();
        var data = {
            ""codTraslado"": codTraslado,
            ""codTipoDocumento"": codTipoDocumento,
            ""codCriterio"": codCriterioDocumento,
            ""fase"": fase,
            ""valor"": valor
        };

        $(""body"").addClass(""loading"");
        $.ajax({
            method: ""POST"",
            url: """);
#nullable restore
#line (461,19)-(461,55) 37 "/Areas/PE/Views/Traslado/_TabSolicitudTraslado.cshtml"
// The URL is resolved on the server against the current controller, so moving the view to another
// controller moves the target with it.
Write(Url.Action("ActualizarCriterio"));

#line default
#line hidden
#nullable disable
    // mostrarObservacionesDocumentoTraslado loads first and shows the modal second. Since that
    // load runs with async false, the modal opens only after either the content or the error alert
    // is in place.
    WriteLiteral(@""",
            data: data,
            dataType: ""json"",
            async: true,
            cache: false
        }).done(function (result) {
            if (result.esValido) {
                document.getElementById(idBtn).setAttribute(""class"", ""btn docOk"");
                document.getElementById(idSpan).setAttribute(""class"", ""far fa-check-square fa-2x text-white"");
            }
            else {
                document.getElementById(idBtn).setAttribute(""class"", ""btn docFail"");
                document.getElementById(idSpan).setAttribute(""class"", ""far fa-times-circle fa-2x text-white"");
            }

            $(""body"").removeClass(""loading"");
        }).fail(function () {
            $(""body"").removeClass(""loading"");
        });
    }

    function mostrarObservacionesDocumentoTraslado(codTraslado, codTipoDocumento) {
        cargarObservacionDocumentoTraslado(codTraslado, codTipoDocumento);
        $('#documentoModal').modal('show');
    }

    function cargarObservacionD");
    // cargarObservacionDocumentoTraslado uses a relative URL, so it resolves against the current
    // page's path rather than through Url.Action, and the codes are joined into the query string
    // without encoding. Returned HTML replaces #row-observaciones, and an error shows a warning
    // with the HTTP status text. agregarObservacionDocumentoTraslado sends nothing when
    // #doc-observaciones holds an empty string.
    WriteLiteral(@"ocumentoTraslado(codTraslado, codTipoDocumento) {
        $.ajax({
            url: ""CargarObservaciones"" + ""?codTraslado="" + codTraslado + ""&codTipoDocumento="" + codTipoDocumento,
            type: ""GET"",
            async: false,
            success: function (html) {
                $('#row-observaciones').html(html);
            },
            error: function (err, err2, err3) {
                swal({
                    title: 'Atencion!',
                    text: err.statusText,
                    type: 'warning',
                    confirmButtonText: 'Aceptar',
                });
            }
        });
    }

    function agregarObservacionDocumentoTraslado(codTraslado, codTipoDocumento) {
        var observaciones = $(""#doc-observaciones"").val();

        if (observaciones.length > 0) {
            $.ajax({
                url: ""AgregarObservaciones"",
                type: ""POST"",
                data: { CodTraslado: codTraslado, CodTipoDocumento: codTipoDocumento, Obs");
    // Loose equality means esValido == 1 accepts both 1 and true. On success the list is reloaded
    // for the same document; otherwise result.mensaje is shown in a warning.
    WriteLiteral(@"ervacion: observaciones },
                async: false,
                success: function (result) {
                    if (result.esValido == 1) {
                        cargarObservacionDocumentoTraslado(codTraslado, codTipoDocumento);
                    }
                    else {
                        swal({
                            title: 'Atencion!',
                            text: result.mensaje,
                            type: 'warning',
                            confirmButtonText: 'Aceptar',
                        });
                    }
                },
                error: function (err, err2, err3) {
                    swal({
                        title: 'Atencion!',
                        text: err.statusText,
                        type: 'warning',
                        confirmButtonText: 'Aceptar',
                    });
                }
            });
        }
    }
</script>");
}

        /// <summary>
        /// Properties marked RazorInject are set by the page activator before ExecuteAsync runs;
        /// the null initializers hold only until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = null;

        /// <summary>
        /// Url builds both the CargarDocumento link and the ActualizarCriterio endpoint written
        /// into the script.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = null;

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = null;

        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = null;

        /// <summary>
        /// Html is typed to SolicitudTraslado_M, matching the model type the page declares.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<SolicitudTraslado_M> Html { get; private set; } = null;
    }
}
#pragma warning restore 1591
