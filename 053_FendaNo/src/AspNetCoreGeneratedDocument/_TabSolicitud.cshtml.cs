/*
 * Renders the read-only request tab of a benefit case as HTML, typed to
 * SolicitudPrestacionOTViewModel and produced by ExecuteAsync, which writes literal markup and
 * HTML-encoded model values in document order. Besides the model it reads three ViewData entries:
 * ModelPresOTActo, which holds the administrative acts list; EsConsultor, which must hold a bool;
 * and repoDocumentos. Flags computed at the top and properties on the model decide which optional
 * sections appear. These sections are embargoes, substitution pension, disability or death data,
 * severance data, fund history, beneficiaries, documents with validation criteria, cuotas partes
 * and administrative acts. The other-document partial, cuotas partes and acts sections sit inside
 * the documents null check, so a null Documents list hides them as well. Interactive parts only
 * emit inline handlers that call JavaScript functions by name, passing record codes as arguments.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using FendaNo.Comun.Enums;
    using FendaNo.Modelo.PE;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using System.Linq;
    using System.Collections.Generic;
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"e7bb0cd413325f228ea40c56722c2ee8a6224920ae40bf4199e79d4e92213ae3", @"/Areas/PE/Views/PrestacionSXM/_TabSolicitud.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/PrestacionSXM/_TabSolicitud.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_PrestacionSXM__TabSolicitud : Microsoft.AspNetCore.Mvc.Razor.RazorPage<FendaNo.Modelo.PE.SolicitudPrestacionOTViewModel>
    {
        /// <summary>
        /// Properties marked with RazorInject are filled by the view activator from dependency
        /// injection before ExecuteAsync runs. The null! initializers only quiet nullable warnings,
        /// so none of these may be read from a constructor.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = null!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = null!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = null!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = null!;
        /// <summary>
        /// This typed helper is the one used for both PartialAsync calls below. Because it is bound
        /// to the page's own model type, expression-based helpers would resolve against
        /// SolicitudPrestacionOTViewModel.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FendaNo.Modelo.PE.SolicitudPrestacionOTViewModel> Html { get; private set; } = null!;
        #pragma warning disable 1998
        /// <summary>
        /// Builds the whole tab in one top-to-bottom pass. Text reaches the page output in exactly
        /// the order of the calls, so moving a Write or WriteLiteral moves that markup. The only
        /// awaits are the two partial renders, and each finishes before anything after it is
        /// written.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // WriteLiteral emits its text verbatim without HTML encoding. Write and
            // WriteAttributeValue encode dynamic values, so model strings cannot inject markup
            // through these paths.
            WriteLiteral("\r\n");
#nullable restore
#line 1 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
  
    var empleado = Model.Empleado;
    // Null here skips the fund history block further down, including the disability radios and the
    // last-entry date that sit inside that block. A non-null empty list still shows those fields,
    // followed by an informational alert.
    var historiaFondoPrivado = Model.HistoriaFondoPrivado; 
    // The documents list gates much more than the document rows. The other-document partial,
    // cuotas partes and administrative acts are all nested inside the same null check.
    var documentos = Model.Documentos;
    // This is true only when the benefit status code is exactly 9. Together with
    // habilitarDocumentos below, it decides whether each document row gets its status button and
    // criteria menu.
    var pagFinalizar = Model.CodEstadoPrestacion == 9;
    // The as cast yields null when the ViewData key is absent or holds another type, and it does
    // so without throwing. A null list then hides the acts section and forces habilitarDocumentos
    // to false.
    var otActos = ViewData["ModelPresOTActo"] as List<PresOTActo_M>;
    // Unboxing requires a boxed bool under this key. A missing entry or another type throws before
    // any markup is written, so the controller must always set EsConsultor.
    var esConsultor = (bool)ViewData["EsConsultor"];
    // The resulting string is written later as a bare attribute on the criteria dropdown button.
    // "disabled" stops consultants from opening the menu, and the empty string leaves the button
    // usable.
    var disabledConsultor = esConsultor ? "disabled" : "";
    // The beneficiaries partial is rendered only when this is non-null, and the value is passed to
    // that partial as its model.
    var prestacionBeneficch = Model.PrestacionBeneficiario;
    // The cuotas partes section needs this to be non-null and its EsCoutaParte flag to equal "S".
    var CP = Model.CuotasPartes;
    // Only the first act in the ViewData list feeds the document-enabling check below. Acts after
    // the first do not affect it.
    var pOTActo = otActos?.FirstOrDefault();
    // This takes the last detail in the list's stored order. The acts table later sorts details by
    // ORDENPASO for display, so last here means last as supplied and not necessarily the highest
    // step.
    var actodet = pOTActo?.OTActoDetLista?.LastOrDefault();
    // The null-conditional chain makes any missing link compare as null, which is not equal to "I"
    // or "S", so the result is false. The result is true only when the last detail's ESTADO is
    // exactly "I" and its flow step's PASOFOMAG is exactly "S". A list with no acts gives false.
    var habilitarDocumentos = actodet?.PresOTActoDet?.ESTADO == "I" && actodet?.PresOTActoFlujo?.PASOFOMAG == "S";

#line default
#line hidden
#nullable disable
            // The style block defines the classes used later: docOk, docFail and docDefault colour
            // the per-document status button, and divCriterios and menuCriterios size the criteria
            // dropdown. The form rows that follow are plain read-only inputs, so nothing on this
            // tab posts values back.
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
        <label>Resolución objeto de la solicitud</label>
        <input type=""text"" class=""form-control""");
            // For an attribute with a single dynamic value, the page runtime holds back the prefix
            // until it sees the value. If that value is null or false, the whole attribute is
            // omitted, so a missing value produces an input with no value attribute rather than
            // value="".
            BeginWriteAttribute("value", " value=\"", 2855, "\"", 2901, 1);
#nullable restore
#line 107 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// When Prestacion is null, the null-conditional makes the value null, which drops the attribute as
// described above. The same guard protects each Prestacion field in these first rows.
WriteAttributeValue("", 2863, Model.Prestacion?.RadicacionesPrevias, 2863, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Número Radicado</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 3052, "\"", 3090, 1);
#nullable restore
#line 111 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 3060, Model.Prestacion?.NumRadicado, 3060, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Fecha Radicado</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 3240, "\"", 3304, 1);
#nullable restore
#line 115 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The custom pattern gives a four-digit year and two-digit month and day separated by hyphens, so
// the text does not depend on the server's short-date culture setting. A null date drops the
// attribute.
WriteAttributeValue("", 3248, Model.Prestacion?.FechaRadicado?.ToString("yyyy-MM-dd"), 3248, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n<div class=\"form-row mb-4\">\r\n   <div class=\"form-group col-md-4\">\r\n        <label>Número Acto</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 3487, "\"", 3521, 1);
#nullable restore
#line 121 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 3495, Model.Prestacion?.NumActo, 3495, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Fecha Acto</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 3667, "\"", 3727, 1);
#nullable restore
#line 125 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 3675, Model.Prestacion?.FechaActo?.ToString("yyyy-MM-dd"), 3675, 52, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Fecha Notificación</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 3881, "\"", 3949, 1);
#nullable restore
#line 129 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 3889, Model.Prestacion?.FechaNotificacion?.ToString("yyyy-MM-dd"), 3889, 60, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Fecha Pago</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 4132, "\"", 4192, 1);
#nullable restore
#line 135 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 4140, Model.Prestacion?.FechaPago?.ToString("yyyy-MM-dd"), 4140, 52, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-4\">\r\n        <label>Valor Pago</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 4338, "\"", 4389, 1);
#nullable restore
#line 139 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The "N" format uses the current culture's group and decimal separators with two decimals. For
// example, 1234567.5 prints as 1,234,567.50 where commas group and a point marks decimals, and as
// 1.234.567,50 where the roles are swapped.
WriteAttributeValue("", 4346, Model.Prestacion?.ValorPago?.ToString("N"), 4346, 43, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-6\">\r\n        <label>Motivo</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 4570, "\"", 4591, 1);
#nullable restore
#line 145 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// Motivo and Descripcion are read straight from the model with no null-conditional. A null string
// simply drops the value attribute, leaving an empty read-only field.
WriteAttributeValue("", 4578, Model.Motivo, 4578, 13, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n    <div class=\"form-group col-md-6\">\r\n        <label>Descripción</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 4738, "\"", 4764, 1);
#nullable restore
#line 149 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 4746, Model.Descripcion, 4746, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Embargos</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <label>\r\n        ¿Tiene Embargos?\r\n        <strong>\r\n            ");
#nullable restore
#line 161 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
       // The same boolean is used at once to print Sí or No and to decide whether the embargo
       // table appears. The label and the table therefore always agree.
       Write(Model.TieneEmbargos ? "Sí" : "No");

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </strong>\r\n    </label>\r\n</div>\r\n\r\n");
#nullable restore
#line 165 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // When TieneEmbargos is false, ListaEmbargos is never touched, so it may be null in that case.
 // When it is true, the list must be non-null because it is enumerated right away.
 if (Model.TieneEmbargos)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""table-responsive mb-4 mt-4"">
        <table id=""default-noordering"" class=""table table-hover"" style=""width:100%"">
            <thead>
                <tr>
                    <th>Número Oficio</th>
                    <th>Número Expediente</th>
                    <th>Juzgado</th>
                    <th>Tipo Embargo</th>
                    <th>Subtipo Embargo</th>
                    <th>Valor Novedad</th>
                    <th>Valor Acumulado</th>
                    <th>Aplica</th>
                </tr>
            </thead>
            <tbody>
");
#nullable restore
#line 184 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                 // OrderBy sorts ascending by CODEMBARGO and is stable, so embargoes with equal
                 // codes keep their incoming order. Every entry must have non-null Embargo,
                 // EmbargoAplica, Juzgado, SubtipoEmbargo and Novedad objects, because all of them
                 // are dereferenced without null checks.
                 foreach (var embargo in Model.ListaEmbargos.OrderBy(x => x.Embargo.CODEMBARGO))
                {
                    // The labels are added in a fixed order of Pensiones, then Cesantias, then Int
                    // Cesantias. The order of the flags in the data does not change that order.
                    var aplicaA = new List<string>();

                    // This is ordinal, case-sensitive string equality. Only an exact "S" counts,
                    // so "s", "N", an empty string or null all mean the embargo does not apply to
                    // that item.
                    if (embargo.EmbargoAplica.APLICAPENSIONES == "S")
                    {
                        aplicaA.Add("Pensiones");
                    }
                    if (embargo.EmbargoAplica.APLICACESANTIAS == "S")
                    {
                        aplicaA.Add("Cesantias");
                    }
                    if (embargo.EmbargoAplica.APLICAINTCESANTIAS == "S")
                    {
                        aplicaA.Add("Int Cesantias");
                    }
                    // With flags S, N, S the cell reads "Pensiones, Int Cesantias". With no "S"
                    // flags, Join returns an empty string and the Aplica cell is left blank.
                    var aplica = string.Join(", ", aplicaA);

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line 207 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       // Each Write HTML-encodes its value. A null value writes nothing, which
                       // leaves an empty cell instead of failing.
                       Write(embargo.Embargo.NUMEROOFICIO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 208 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       Write(embargo.Embargo.PROCESO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 209 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       Write(embargo.Juzgado.TERCERO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 210 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       Write(embargo.TipoEmbargo);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 211 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       Write(embargo.SubtipoEmbargo.EMBARGOSUBTIPO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 212 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       // A null VALOR falls back to the literal "0". A present value uses the
                       // culture-dependent "N" format with two decimals.
                       Write(embargo.Novedad.VALOR?.ToString("N") ?? "0");

#line default
#line hidden
#nullable disable
#nullable restore
#line 212 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                   // The percent sign is appended only when a value
                                                                   // exists and TIPOVALOR is exactly "P". VALOR 15 with
                                                                   // TIPOVALOR "P" shows 15.00% in a point-decimal
                                                                   // culture. A null VALOR shows just 0 even with "P",
                                                                   // because the first test fails.
                                                                   Write(embargo.Novedad.VALOR != null && embargo.Novedad.TIPOVALOR == "P" ? "%" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 213 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       // The accumulated value uses the same null-to-"0" fallback as the novelty
                       // value. No percent sign is ever added here, whatever the embargo's value
                       // type.
                       Write(embargo.Embargo.VALORACUMULADO?.ToString("N") ?? "0");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 214 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                       Write(aplica);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line 216 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n");
            // This button is written only inside the embargo branch. Its Bootstrap data-toggle and
            // data-target attributes open the element whose id is observacionesEmbargoModal.
            WriteLiteral("    <button type=\"button\" class=\"btn btn-primary mt-2\" data-toggle=\"modal\" data-target=\"#observacionesEmbargoModal\">Observaciones Embargos</button>\r\n");
#nullable restore
#line 222 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 225 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // The section renders only when a substitution pension record is present. Inside it, the four
 // fields are read with no further null checks on PensionSustitucion.
 if (Model != null && Model.PensionSustitucion != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Pensión Sustitución</strong></label>
        </div>
    </div>
");
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-3"">
            <label>Tipo Pensión</label>
            <input type=""text""");
            BeginWriteAttribute("value", " value=\"", 7830, "\"", 7878, 1);
#nullable restore
#line 236 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// A null TIPOPRESTACION drops the value attribute, leaving the box empty. The same applies to the
// other three fields in this row.
WriteAttributeValue("", 7838, Model.PensionSustitucion.TIPOPRESTACION, 7838, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" class=""form-control"" readonly />
        </div>
        <div class=""form-group col-md-3"">
            <label>Tipo Vinculación</label>
            <input type=""text""");
            BeginWriteAttribute("value", " value=\"", 8048, "\"", 8097, 1);
#nullable restore
#line 240 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 8056, Model.PensionSustitucion.VINCULACIONTIPO, 8056, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" class=""form-control"" readonly />
        </div>
        <div class=""form-group col-md-3"">
            <label>Fecha Resolución</label>
            <input type=""text""");
            BeginWriteAttribute("value", " value=\"", 8267, "\"", 8337, 1);
#nullable restore
#line 244 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// ToShortDateString follows the current culture's short-date pattern. Unlike the fixed
// year-month-day fields elsewhere on the tab, this date can look different depending on the
// server's culture.
WriteAttributeValue("", 8275, Model.PensionSustitucion.FECHARESOLUCION?.ToShortDateString(), 8275, 62, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" class=""form-control"" readonly />
        </div>
        <div class=""form-group col-md-3"">
            <label>Número Resolución</label>
            <input type=""text""");
            BeginWriteAttribute("value", " value=\"", 8508, "\"", 8558, 1);
#nullable restore
#line 248 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 8516, Model.PensionSustitucion.NUMERORESOLUCION, 8516, 42, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"form-control\" readonly />\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 251 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 253 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // The && operator evaluates left to right and stops at the first false operand, so Pension is
 // read only when EsPension is true. Whenever EsPension is true, Pension must be non-null.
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
            BeginWriteAttribute("value", " value=\"", 9092, "\"", 9156, 1);
#nullable restore
#line 260 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// ToString without a format uses the current culture, so a value of 52.5 shows as 52.5 or 52,5.
// Properties ending in Ref fill this "resolution being adjusted" block, and the block after it
// shows the current values.
WriteAttributeValue("", 9100, Model.Pension.PorcentajeCapacidadLaboralRef?.ToString(), 9100, 56, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label>Fecha Dictamen</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9322, "\"", 9385, 1);
#nullable restore
#line 264 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 9330, Model.Pension.FechaDictamenRef?.ToString("yyyy-MM-dd"), 9330, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label>Fecha Estructuración</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9557, "\"", 9626, 1);
#nullable restore
#line 268 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 9565, Model.Pension.FechaEstructuracionRef?.ToString("yyyy-MM-dd"), 9565, 61, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
            // This block repeats the same three disability fields, read from the properties
            // without the Ref suffix. Readers can then compare the referenced resolution with the
            // current benefit side by side.
            WriteLiteral(@"    <div class=""col-sm-12"">
        <div class=""form-group"">
            <label class=""FormaEtiquetaOpcional""><strong>Prestación actual</strong></label>
        </div>
    </div>
    <div class=""form-row mb-4"">
        <div class=""form-group col-md-6"">
            <label>Porcentaje de pérdida de capacidad laboral</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 10051, "\"", 10112, 1);
#nullable restore
#line 276 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// A null percentage gives null through the null-conditional, which drops the attribute. The field
// then appears empty rather than showing 0.
WriteAttributeValue("", 10059, Model.Pension.PorcentajeCapacidadLaboral?.ToString(), 10059, 53, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label>Fecha Dictamen</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 10278, "\"", 10338, 1);
#nullable restore
#line 280 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 10286, Model.Pension.FechaDictamen?.ToString("yyyy-MM-dd"), 10286, 52, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Estructuración</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 10510, "\"", 10576, 1);
#nullable restore
#line 284 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 10518, Model.Pension.FechaEstructuracion?.ToString("yyyy-MM-dd"), 10518, 58, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 287 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 289 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // Consider a ruling on a disability pension, where EsFallo, EsPension and EsInvalidez are true
 // and EsFallecimiento is false. The condition passes, but the inner death check fails, so only an
 // empty form row is written.
 if (Model.EsFallo && Model.EsPension && (Model.Pension.EsInvalidez || Model.Pension.EsFallecimiento))
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    <div class=\"form-row mb-4\">\r\n");
#nullable restore
#line 291 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
         // The death date is the only field in this block. It appears only for pensions flagged
         // EsFallecimiento, even though the outer condition also admits disability cases.
         if (Model.Pension.EsFallecimiento)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""form-group col-md-4"">
                <label>Fecha Fallecimiento</label>
                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 10972, "\"", 11037, 1);
#nullable restore
#line 294 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 10980, Model.Pension.FechaFallecimiento?.ToString("yyyy-MM-dd"), 10980, 57, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n            </div>\r\n");
#nullable restore
#line 296 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 298 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 300 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // Severance details appear only for rulings (EsFallo) on severance (EsCesantia). The two flags
 // are independent of the pension conditions above, so a model could show both sections.
 if (Model.EsFallo && Model.EsCesantia)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-4"">
            <label>Tipo Cesantía</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 11311, "\"", 11338, 1);
#nullable restore
#line 303 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// Each plain string field drops its value attribute when null. The nullable date fields in the
// next row use a null-conditional before formatting for the same reason.
WriteAttributeValue("", 11319, Model.TipoCesantia, 11319, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Motivo</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 11496, "\"", 11525, 1);
#nullable restore
#line 307 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 11504, Model.MotivoCesantia, 11504, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Motivo Cambio Régimen</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 11698, "\"", 11732, 1);
#nullable restore
#line 311 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 11706, Model.MotivoCambioRegimen, 11706, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n    <div class=\"form-row mb-4\">\r\n        <div class=\"form-group col-md-4\">\r\n            <label>Régimen Parcial</label>\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 11944, "\"", 11973, 1);
#nullable restore
#line 316 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 11952, Model.RegimenParcial, 11952, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Desde</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 12136, "\"", 12199, 1);
#nullable restore
#line 320 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The partial-regime start and end dates use the fixed year-month-day pattern. A null date leaves
// its field empty.
WriteAttributeValue("", 12144, Model.RegimenParcialFechaDesde?.ToString("yyyy-MM-dd"), 12144, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label>Fecha Hasta</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 12362, "\"", 12425, 1);
#nullable restore
#line 324 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 12370, Model.RegimenParcialFechaHasta?.ToString("yyyy-MM-dd"), 12370, 55, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 327 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 329 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // All content up to the matching brace depends on the fund history list being non-null. That
 // includes the disability question and the last-entry date, even though neither one is read from
 // the list.
 if (historiaFondoPrivado != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-3"">
        <div class=""form-group col-md-2"">
            <div>
                <label for=""TieneHijoConDiscapacidad"">¿Tiene hijo con discapacidad permanente?</label>
            </div>
            <label");
            // With zero value parts, the runtime writes the prefix and suffix with nothing between
            // them, so the label renders with an empty class attribute.
            BeginWriteAttribute("class", " class=\"", 12752, "\"", 12760, 0);
            EndWriteAttribute();
            // The radio has no name and is disabled. The user cannot change it, and browsers leave
            // disabled inputs out of form submissions.
            WriteLiteral(">\r\n                <input type=\"radio\" class=\"form-control\" value=\"true\" disabled ");
#nullable restore
#line 335 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                // Write inserts the bare word checked inside the
                                                                                // tag, or nothing. Because the second radio tests
                                                                                // the negation of the same bool, exactly one of the
                                                                                // pair is ever checked.
                                                                                Write(Model.TieneHijoConDiscapacidad ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(">Si\r\n            </label>\r\n            <label");
            BeginWriteAttribute("class", " class=\"", 12938, "\"", 12946, 0);
            EndWriteAttribute();
            WriteLiteral(">\r\n                <input type=\"radio\" class=\"form-control\" value=\"false\" disabled ");
#nullable restore
#line 338 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                 // This mirrors the Si radio with the bool negated.
                                                                                 // When TieneHijoConDiscapacidad is false, this No
                                                                                 // option is the checked one.
                                                                                 Write(!Model.TieneHijoConDiscapacidad ? "checked" : "");

#line default
#line hidden
#nullable disable
            WriteLiteral(@">No
            </label>
        </div>
        <div class=""form-group col-md-6"">
            <label for=""FechaUltimoIngreso"">Fecha Último Ingreso a La Docencia Oficial</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 13314, "\"", 13370, 1);
#nullable restore
#line 342 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// FechaUltimoIngreso is formatted without a null-conditional, so it is a non-nullable date. An
// unset value prints as DateTime.MinValue in year-month-day form, with year 0001.
WriteAttributeValue("", 13322, Model.FechaUltimoIngreso.ToString("yyyy-MM-dd"), 13322, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 345 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"

        // Count is read as a property, so the list must be a materialized collection. Zero entries
        // switch the output from the table to the informational alert in the else branch.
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
#line 366 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                     // Rows come out in the list's own order. No sorting is applied here, unlike
                     // the embargo and act-detail tables.
                     foreach (var item in historiaFondoPrivado)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <tr>\r\n                            <td>");
#nullable restore
#line 368 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                           Write(item.FondoPrivado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 369 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                           // FechaIni and FechaFin are formatted without null-conditionals, so
                           // both must hold a value. They use the fixed year-month-day pattern.
                           Write(item.FechaIni.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 370 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                           Write(item.FechaFin.ToString("yyyy-MM-dd"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            <td>");
#nullable restore
#line 371 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                           // The "#0" format prints at least one digit and no decimals, rounding a
                           // fractional value. For example, 12.6 shows as 13 and 0.4 shows as 0.
                           Write(item.Semanas.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        </tr>\r\n");
#nullable restore
#line 373 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");
#nullable restore
#line 376 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"

        }
        else
        {

#line default
#line hidden
#nullable disable
            // This alert replaces the table when the list exists but is empty. A null list reaches
            // neither branch, because the whole block is skipped.
            WriteLiteral(@"        <div class=""row"">
            <div class=""col-sm-12"">
                <div class=""alert alert-info"" role=""alert"">No ha cargado información de fondos privados y publicos</div>
            </div>
        </div>
");
#nullable restore
#line 382 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
        }


    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 386 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // The beneficiaries area is left out entirely when the model carries no beneficiary data, so the
 // partial never receives a null model from this call.
 if (prestacionBeneficch != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    <div class=\"mt-4\">\r\n        <div class=\"col-md-12 layout-spacing\">\r\n            ");
#nullable restore
#line 389 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
       // PartialAsync renders the named partial with the given model and returns HTML content.
       // Write outputs that content without encoding it again. The await ensures the partial's
       // markup lands here, before the documents section.
       Write(await Html.PartialAsync("_TabBeneficiarios", prestacionBeneficch));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 392 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 394 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
 // A null list skips the documents heading and rows, and also every section nested up to the
 // matching closing brace: the other-document partial, cuotas partes and administrative acts. An
 // empty list writes the heading only.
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
#line 399 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
     // Each document produces one input group holding its type name, then the optional status and
     // criteria controls, then the edit button and view link.
     foreach (var documento in documentos)
    {

#line default
#line hidden
#nullable disable
            // The document type text box is read-only. Like the other inputs on the tab, it
            // carries no name, so nothing here is submitted.
            WriteLiteral("        <div class=\"input-group mb-4\">\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 15446, "\"", 15473, 1);
#nullable restore
#line 401 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// A null TipoDocumento drops the value attribute, leaving an empty box in front of the buttons.
WriteAttributeValue("", 15454, documento.TipoDocumento, 15454, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n\r\n");
#nullable restore
#line 403 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            // The status button and criteria menu appear when the first act's last step is enabled
            // or the status code is 9. In every other case the row shows only the type name, the
            // edit button and the view link.
            if (habilitarDocumentos || pagFinalizar)
            {
                // A null criteria collection counts as none, as the menu further down also allows.
                var tieneCriterios = documento.Criterios != null && documento.Criterios.Any();
                // The && operator only evaluates All when tieneCriterios is already true. On its
                // own, All returns true for an empty sequence, so this guard is what keeps a
                // document with no criteria out of the green state.
                var cumpleCriterios = tieneCriterios && documento.Criterios.All(x => x.Cumple == "S");
                // This counts criteria from every phase, but the menu below lists only the
                // ValidacionLiquidacionGalbedex phase, so an "N" in another phase can turn the
                // button red without a visible cause. Worked cases: Cumple values S,S give green;
                // S,N give red; S with a null value give gray; no criteria at all gives gray.
                var noCumpleCriterios = tieneCriterios && documento.Criterios.Any(x => x.Cumple == "N");

#line default
#line hidden
#nullable disable
            // This wrapper holds exactly one of the three status buttons. The literal written
            // after the if/else chain closes it and opens the dropdown wrapper.
            WriteLiteral("                    <div class=\"input-group-append\">\r\n");
#nullable restore
#line 409 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        // cumpleCriterios requires every value to be "S" and noCumpleCriterios
                        // requires at least one "N". They can never both be true, so the branch
                        // order only decides that gray is the fallback.
                        if (cumpleCriterios)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral("                        <button class=\"btn docOk\"");
            // All three branches give the button the same id, "btnProp" followed by the type code,
            // so script can find it whatever its colour. Type code 4 gives btnProp4, and two
            // documents with the same type code would produce duplicate ids.
            BeginWriteAttribute("id", " id=\"", 15974, "\"", 16027, 1);
#nullable restore
#line 411 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 15979, "btnProp" + documento.CodTipoDocumento, 15979, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-check-square fa-2x text-white\"");
            // The icon span likewise gets "spanProp" plus the type code. This lets its icon
            // classes be swapped in place without knowing which branch rendered it.
            BeginWriteAttribute("id", " id=\"", 16109, "\"", 16163, 1);
#nullable restore
#line 412 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 16114, "spanProp" + documento.CodTipoDocumento, 16114, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n");
#nullable restore
#line 414 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }
                        else if (noCumpleCriterios)
                        {

#line default
#line hidden
#nullable disable
            // The red variant differs from the green one only in the docFail class and the
            // times-circle icon. The ids are built the same way.
            WriteLiteral("                        <button class=\"btn docFail\"");
            BeginWriteAttribute("id", " id=\"", 16422, "\"", 16475, 1);
#nullable restore
#line 416 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 16427, "btnProp" + documento.CodTipoDocumento, 16427, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-times-circle fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 16557, "\"", 16611, 1);
#nullable restore
#line 417 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 16562, "spanProp" + documento.CodTipoDocumento, 16562, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n");
#nullable restore
#line 419 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }
                        else
                        {

#line default
#line hidden
#nullable disable
            // The gray fallback button's span has an id but no icon classes. The button stays
            // empty until something sets an icon on that span.
            WriteLiteral("                        <button class=\"btn docDefault\"");
            BeginWriteAttribute("id", " id=\"", 16853, "\"", 16906, 1);
#nullable restore
#line 421 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 16858, "btnProp" + documento.CodTipoDocumento, 16858, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span");
            // The id on the empty span matches the pattern used in the other branches. This gives
            // the gray state the same hook for changing the icon later.
            BeginWriteAttribute("id", " id=\"", 16943, "\"", 16997, 1);
#nullable restore
#line 422 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 16948, "spanProp" + documento.CodTipoDocumento, 16948, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n");
#nullable restore
#line 424 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // The criteria dropdown button is fixed at 150 pixels wide and labelled Seleccionar.
            // Its data-toggle attribute makes Bootstrap open the list that follows it.
            WriteLiteral("                    </div>\r\n                <div class=\"input-group-append\">\r\n                    <div class=\"dropdown divCriterios\">\r\n                        <button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px;\"");
            BeginWriteAttribute("name", " name=\"", 17307, "\"", 17334, 1);
#nullable restore
#line 427 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The name attribute takes the document's original file name. A null name drops the attribute.
WriteAttributeValue("", 17314, documento.NombreOriginal, 17314, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" ");
#nullable restore
#line 427 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                                                                                // The "disabled" or empty string from the top of the
                                                                                                                                                                                // page goes in as a bare attribute. For consultants
                                                                                                                                                                                // the button cannot be clicked, so the criteria menu
                                                                                                                                                                                // cannot be opened or changed.
                                                                                                                                                                                Write(disabledConsultor);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                            Seleccionar\r\n                        </button>\r\n\r\n");
#nullable restore
#line 430 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                            // With no criteria collection, no list is written, and the Seleccionar
                            // button above then has nothing to open.
                            if (documento.Criterios != null)
                            {

#line default
#line hidden
#nullable disable
            // The unordered list carries the dropdown-menu class that Bootstrap shows and hides.
            // menuCriterios fixes its width at 300 pixels.
            WriteLiteral("                            <ul class=\"dropdown-menu menuCriterios\" aria-labelledby=\"dropdownMenu\">\r\n                                <li class=\"text-bold\">");
#nullable restore
#line 432 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                     // The bold first item names the phase whose criteria
                                                     // are listed. It is written even when no criteria
                                                     // match that phase, which leaves a menu holding only
                                                     // the heading.
                                                     Write(FasesEnum.ValidacionLiquidacionGalbedex.Nombre);

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n\r\n");
#nullable restore
#line 434 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                    // Only criteria whose Fase equals the Id of
                                    // ValidacionLiquidacionGalbedex are listed, matching the phase
                                    // name in the header above.
                                    foreach (var criterio in documento.Criterios.Where(x => x.Fase == FasesEnum.ValidacionLiquidacionGalbedex.Id))
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                        <li class=""row"">
                                            <div class=""col-sm-6 form-group form-check"">
                                                <label class=""FormaEtiquetaOpcional"">");
#nullable restore
#line 437 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                               // Each criterion's text is HTML-encoded into its
                                                                               // label. The Si and NO radios for that criterion sit
                                                                               // beside it.
                                                                               Write(criterio.Criterio);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                                <label class=\"form-check-label\">\r\n                                                    <input type=\"radio\"");
            // The name attribute's prefix carries a line break and indentation, which are harmless
            // inside the tag. What matters is that both radios of one criterion get the same name.
            BeginWriteAttribute("name", "\r\n                                       name=\"", 18469, "\"", 18594, 1);
#nullable restore
#line 440 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The name concatenates the codes with no separator. Type 1 with criterion 23 gives
// optcriterio-123, and so does type 12 with criterion 3, which would join two criteria into one
// radio group.
WriteAttributeValue("", 18516, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 18516, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"true\"");
            // The handler is assembled from ten parts: the function name, four codes each preceded
            // by a comma and space, and the closing flag. CodPrestacion 10, type 2, criterion 5
            // and phase 3 give actualizarCriterio(10, 2, 5, 3, true);.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 18648, "\"", 18816, 10);
            // Each code is inserted without quotes. Numeric codes therefore reach the JavaScript
            // function as numbers rather than strings.
            WriteAttributeValue("", 18699, "actualizarCriterio(", 18699, 19, true);
#nullable restore
#line 442 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 18718, criterio.CodPrestacion, 18718, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 18741, ",", 18741, 1, true);
            WriteAttributeValue(" ", 18742, 
#nullable restore
#line 442 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                      criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 18743, 26, false);
            WriteAttributeValue("", 18769, ",", 18769, 1, true);
            WriteAttributeValue(" ", 18770, 
#nullable restore
#line 442 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                                                            criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 18771, 21, false);
            WriteAttributeValue("", 18792, ",", 18792, 1, true);
            WriteAttributeValue(" ", 18793, 
#nullable restore
#line 442 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                                                                                       criterio.Fase

#line default
#line hidden
#nullable disable
            , 18794, 14, false);
            WriteAttributeValue("", 18808, ",", 18808, 1, true);
            // The literal true tells the handler that the Si option was chosen. The NO radio below
            // passes false in the same position.
            WriteAttributeValue(" ", 18809, "true);", 18810, 7, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line 443 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                  // Only an exact "S" checks Si. With a null or any other value,
                                  // neither radio starts checked, which corresponds to the gray
                                  // status button.
                                  Write(criterio.Cumple == "S" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(@" /> Si
                                                </label>
                                                <label class=""form-check-label"">
                                                    <input type=""radio""");
            // This radio uses the same name as the Si radio for the same criterion, so the browser
            // keeps the two options mutually exclusive.
            BeginWriteAttribute("name", "\r\n                                       name=\"", 19129, "\"", 19254, 1);
#nullable restore
#line 446 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 19176, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 19176, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"false\"");
            // The NO handler has the same argument list as the Si handler except for the final
            // false. Any change to the argument order must be made in both places.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 19309, "\"", 19478, 10);
            WriteAttributeValue("", 19360, "actualizarCriterio(", 19360, 19, true);
#nullable restore
#line 448 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 19379, criterio.CodPrestacion, 19379, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 19402, ",", 19402, 1, true);
            WriteAttributeValue(" ", 19403, 
#nullable restore
#line 448 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                       criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 19404, 26, false);
            WriteAttributeValue("", 19430, ",", 19430, 1, true);
            WriteAttributeValue(" ", 19431, 
#nullable restore
#line 448 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                                                             criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 19432, 21, false);
            WriteAttributeValue("", 19453, ",", 19453, 1, true);
            WriteAttributeValue(" ", 19454, 
#nullable restore
#line 448 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                                                                                        criterio.Fase

#line default
#line hidden
#nullable disable
            , 19455, 14, false);
            WriteAttributeValue("", 19469, ",", 19469, 1, true);
            WriteAttributeValue(" ", 19470, "false);", 19471, 8, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line 449 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                  // Only an exact "N" checks NO. It is the same value that turns
                                  // the status button red.
                                  Write(criterio.Cumple == "N" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(@" /> NO
                                                </label>
                                            </div>
                                        </li>
");
#nullable restore
#line 453 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </ul>\r\n");
#nullable restore
#line 455 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                            }

#line default
#line hidden
#nullable disable
            // This closes the dropdown and its wrapper and ends the block that only appears when
            // documents are enabled or the status code is 9.
            WriteLiteral("                    </div>\r\n                </div>\r\n");
#nullable restore
#line 458 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            }

#line default
#line hidden
#nullable disable
            // The edit button is written for every document, outside the enabling condition. It
            // does not use disabledConsultor, so consultants can still click it.
            WriteLiteral("\r\n            <button class=\"btn\" style=\"background-color: #007bff; height: 45.5px\" dropdown-toggle");
            BeginWriteAttribute("name", " name=\"", 20039, "\"", 20066, 1);
#nullable restore
#line 460 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 20046, documento.NombreOriginal, 20046, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"");
            // The click passes three codes without quotes. CodPrestacion 10, type 2 and entity 7
            // give mostrarObservacionesDocumentoEntidad(10, 2, 7);.
            BeginWriteAttribute("onclick", " onclick=\"", 20133, "\"", 20243, 7);
            WriteAttributeValue("", 20143, "mostrarObservacionesDocumentoEntidad(", 20143, 37, true);
#nullable restore
#line 460 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 20180, documento.CodPrestacion, 20180, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 20199, ",", 20199, 1, true);
            WriteAttributeValue(" ", 20200, 
#nullable restore
#line 460 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                            documento.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 20201, 22, false);
            WriteAttributeValue("", 20223, ",", 20223, 1, true);
            WriteAttributeValue(" ", 20224, 
#nullable restore
#line 460 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                                      documento.CodEntidad

#line default
#line hidden
#nullable disable
            , 20225, 16, false);
            WriteAttributeValue("", 20241, ");", 20241, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                <i class=""far far fa-edit fa-lg text-white""> </i>
            </button>
            <div class=""input-group-append"">
                <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            // The view link's href is only "#", so the document is reached through the
            // verDocumento click handler, which receives the benefit code and the document type
            // code.
            BeginWriteAttribute("onclick", " onclick=\"", 20470, "\"", 20538, 5);
            WriteAttributeValue("", 20480, "verDocumento(", 20480, 13, true);
#nullable restore
#line 463 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 20493, documento.CodPrestacion, 20493, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 20512, ",", 20512, 1, true);
            WriteAttributeValue(" ", 20513, 
#nullable restore
#line 463 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                      documento.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 20514, 22, false);
            WriteAttributeValue("", 20536, ");", 20536, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                    <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                </a>\r\n            </div>\r\n\r\n        </div>\r\n");
#nullable restore
#line 469 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 471 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
     // The Model null test here runs inside a block that has already read Model members. The check
     // that matters is PreOtroDocumento, which hides the partial when it is null.
     if (Model != null && Model.PreOtroDocumento != null)
    {

#line default
#line hidden
#nullable disable
#nullable restore
#line 473 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
   // The other-document partial receives PreOtroDocumento as its model. Its output is written in
   // place, ahead of the cuotas partes section.
   Write(await Html.PartialAsync("_PrestacionOtroDocumento", Model.PreOtroDocumento));

#line default
#line hidden
#nullable disable
#nullable restore
#line 475 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 477 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
     // The section needs a cuotas partes object whose EsCoutaParte is exactly "S". Any other
     // value, including null, hides the report, the silence document and all the responses.
     if (CP != null && CP.EsCoutaParte == "S")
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
            // The report's original file name is shown read-only. A null name leaves the box
            // empty.
            BeginWriteAttribute("value", " value=\"", 21306, "\"", 21352, 1);
#nullable restore
#line 491 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 21314, CP?.CPNomArchivoOriginal, 21314, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 492 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            // IsNullOrWhiteSpace treats null, an empty string and spaces alike. Any of these
            // replaces the clickable eye link with a gray, inert span, so no call is made without
            // a file.
            if (!string.IsNullOrWhiteSpace(CP?.CPNomArchivoOriginal))
            {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""input-group-append"">
                <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            // verDocumentoCuotaParte receives only the benefit code. This link is reached only
            // when the report file name is present.
            BeginWriteAttribute("onclick", " onclick=\"", 21592, "\"", 21658, 3);
            WriteAttributeValue("", 21602, "verDocumentoCuotaParte(", 21602, 23, true);
#nullable restore
#line 494 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 21625, CP?.CodPrestacion, 21625, 31, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 21656, ");", 21656, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                    <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                </a>\r\n            </div>\r\n");
#nullable restore
#line 497 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
            // The gray span keeps the row layout the same as when a file exists, but it carries no
            // handler.
            WriteLiteral(@"            <div class=""input-group-append"">
                <span class=""btn"" style=""background-color: grey"">
                    <i class=""far fa-eye fa-lg text-white""></i>
                </span>
            </div>
");
#nullable restore
#line 503 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 505 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
        // The silence sub-block is skipped when CP.Silencio is null. Inside the block, the ?.
        // operators on Silencio therefore never short-circuit.
        if (CP.Silencio != null)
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
            BeginWriteAttribute("value", " value=\"", 22377, "\"", 22425, 1);
#nullable restore
#line 511 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The displayed name and the visibility test both use NOMBREARCHIVO. Unlike the other file rows,
// no separate original name is shown.
WriteAttributeValue("", 22385, CP.Silencio?.NOMBREARCHIVO, 22385, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 512 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                // The same whitespace test as the report decides between a live link and a gray
                // span for the silence document.
                if (!string.IsNullOrWhiteSpace(CP.Silencio?.NOMBREARCHIVO))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                <div class=""input-group-append"">
                    <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            BeginWriteAttribute("onclick", " onclick=\"", 22683, "\"", 22756, 3);
            WriteAttributeValue("", 22693, "verDocumentoSilencio(", 22693, 21, true);
#nullable restore
#line 514 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// This call takes CODPRESTACION from the silence record itself rather than from CP.CodPrestacion,
// so the two objects must carry matching benefit codes.
WriteAttributeValue("", 22714, CP.Silencio?.CODPRESTACION, 22714, 40, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 22754, ");", 22754, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                        <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                    </a>\r\n                </div>\r\n");
#nullable restore
#line 517 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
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
#line 523 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("        </div>\r\n");
#nullable restore
#line 525 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
        }
        // Any is called directly on Lista, and Enumerable.Any throws on a null source. When the
        // section is shown, Lista must be at least an empty collection.
        if (CP.Lista.Any())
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
#line 533 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            // Each response row shows the fund name and the name of its supporting file, then
            // either a live link or a gray placeholder.
            foreach (var item in CP.Lista)
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"input-group mb-4\">\r\n                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 23603, "\"", 23622, 1);
#nullable restore
#line 535 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// FONDO identifies the fund whose response this row represents. Its CODFONDO is passed to the
// viewer link below.
WriteAttributeValue("", 23611, item.FONDO, 23611, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 23692, "\"", 23727, 1);
#nullable restore
#line 536 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 23700, item.SOPORTENOMBREORIGINAL, 23700, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n");
#nullable restore
#line 537 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                // Whether the eye link is clickable depends only on the support file name, one
                // response at a time. Some rows can have links while others do not.
                if (!string.IsNullOrWhiteSpace(item.SOPORTENOMBREORIGINAL))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                    <div class=""input-group-append"">
                        <a href=""#"" class=""btn"" style=""background-color: black"" target=""_blank""");
            BeginWriteAttribute("onclick", " onclick=\"", 23989, "\"", 24080, 5);
            WriteAttributeValue("", 23999, "verDocumentoRespuestaCuotaParte(", 23999, 32, true);
#nullable restore
#line 539 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The call pairs the benefit code from CP with the fund code from the item. A benefit code of 10
// and fund code 3 give verDocumentoRespuestaCuotaParte(10, 3);.
WriteAttributeValue("", 24031, CP?.CodPrestacion, 24031, 31, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 24062, ",", 24062, 1, true);
            WriteAttributeValue(" ", 24063, 
#nullable restore
#line 539 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                       item.CODFONDO

#line default
#line hidden
#nullable disable
            , 24064, 14, false);
            WriteAttributeValue("", 24078, ");", 24078, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                        </a>\r\n                    </div>\r\n");
#nullable restore
#line 542 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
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
#line 548 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </div>\r\n");
#nullable restore
#line 550 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
            }
        }
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 554 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
     // If the ViewData entry is null, missing, of another type or empty, the whole acts accordion
     // is skipped. Any is only reached when the list is non-null.
     if (otActos != null && otActos.Any())
    {
        // The counter gives each card a unique suffix for the ids and targets that tie its header
        // to its body.
        var i = 0;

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
#line 561 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
         // Acts are listed in the order supplied in ViewData. The document-enabling flag at the
         // top looks only at the first of them.
         foreach (var otActo in otActos)
        {
            // The increment comes before first use, so the suffixes start at 1. Three acts give
            // aa1, aa2 and aa3, with headers aaHeader1 to aaHeader3.
            i++;

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"card no-outer-spacing\">\r\n                <div class=\"card-header\"");
            // The header id, aaHeader plus the counter, is what the body's aria-labelledby points
            // back to.
            BeginWriteAttribute("id", " id=\"", 25066, "\"", 25083, 2);
            WriteAttributeValue("", 25071, "aaHeader", 25071, 8, true);
#nullable restore
#line 564 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 25079, i, 25079, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The data-target is "#aa" followed by the counter. It must match the body id written
            // further down, or the header will toggle nothing.
            WriteLiteral(">\r\n                    <section class=\"mb-0 mt-0\">\r\n                        <div role=\"menu\" class=\"collapsed\" data-toggle=\"collapse\" data-target=\"#aa");
#nullable restore
#line 566 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                // Write encodes the integer counter, which produces
                                                                                                // plain digits.
                                                                                                Write(i);

#line default
#line hidden
#nullable disable
            WriteLiteral("\" aria-expanded=\"true\"");
            // aria-controls repeats the body id without the hash so assistive technology can link
            // the header to the panel it opens.
            BeginWriteAttribute("aria-controls", " aria-controls=\"", 25260, "\"", 25282, 2);
            WriteAttributeValue("", 25276, "aa", 25276, 2, true);
#nullable restore
#line 566 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 25278, i, 25278, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@">
                            <strong style=""font-size: 14px;"">Acto Administrativo</strong>
                            <div class=""icons""><svg xmlns=""http://www.w3.org/2000/svg"" width=""24"" height=""24"" viewBox=""0 0 24 24"" fill=""none"" stroke=""currentColor"" stroke-width=""2"" stroke-linecap=""round"" stroke-linejoin=""round"" class=""feather feather-chevron-down""><polyline points=""6 9 12 15 18 9""></polyline></svg></div>
                        </div>
                    </section>
                </div>
                <div");
            // The body id uses the same "aa" plus counter pattern as the header's data-target and
            // aria-controls.
            BeginWriteAttribute("id", " id=\"", 25809, "\"", 25820, 2);
            WriteAttributeValue("", 25814, "aa", 25814, 2, true);
#nullable restore
#line 572 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 25816, i, 25816, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The body has the collapse class without show, so every act's details start closed.
            WriteLiteral(" class=\"collapse\"");
            // aria-labelledby names this card's header id, so the open panel is announced with its
            // header text.
            BeginWriteAttribute("aria-labelledby", " aria-labelledby=\"", 25838, "\"", 25868, 2);
            WriteAttributeValue("", 25856, "aaHeader", 25856, 8, true);
#nullable restore
#line 572 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 25864, i, 25864, 4, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // data-parent makes Bootstrap close any other open card in #aaAccordion when one
            // opens, so at most one act is expanded at a time.
            WriteLiteral(@" data-parent=""#aaAccordion"">
                    <div class=""card-body"">
                        <div class=""table-responsive mb-4 mt-4"">
                            <table");
            // With zero value parts, the table's id renders as an empty id attribute.
            BeginWriteAttribute("id", " id=\"", 26044, "\"", 26049, 0);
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
#line 590 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                     // OTActoDetLista must be non-null. OrderBy sorts ascending by
                                     // ORDENPASO and keeps equal steps in their original order.
                                     // Each detail needs non-null PresOTActoFlujo and
                                     // PresOTActoDet, because both are read without null checks.
                                     foreach (var actosDetalle in otActo.OTActoDetLista.OrderBy(x => x.PresOTActoFlujo.ORDENPASO))
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                        <tr>\r\n                                            <td>");
#nullable restore
#line 592 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                           // The step name comes from the flow record. The state
                                           // on the next line comes from the detail wrapper's own
                                           // Estado property rather than the raw ESTADO code.
                                           Write(actosDetalle.PresOTActoFlujo.PASO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 593 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                           // This column shows the wrapper's Estado text rather
                                           // than the single-letter ESTADO code that the top of
                                           // the page tests for "I".
                                           Write(actosDetalle.Estado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 594 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                           Write(actosDetalle.PresOTActoDet.USUARIOASIGNADO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 595 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                           // A null FECHA becomes an empty cell through the ??
                                           // fallback. A present date uses the culture's
                                           // short-date pattern.
                                           Write(actosDetalle.PresOTActoDet.FECHA?.ToShortDateString() ?? "");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                            <td>");
#nullable restore
#line 596 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                           // Observations are HTML-encoded, so any markup typed
                                           // into them shows as text.
                                           Write(actosDetalle.PresOTActoDet.OBSERVACIONES);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                        </tr>\r\n");
#nullable restore
#line 598 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                                </tbody>\r\n                            </table>\r\n                        </div>\r\n");
#nullable restore
#line 601 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        // Visibility depends on the stored NOMBREARCHIVO, while the box shows
                        // NOMBREARCHIVOORIGINAL. After this test passes, PresOTActo is known to be
                        // non-null for the plain member accesses inside.
                        if (!string.IsNullOrWhiteSpace(otActo.PresOTActo?.NOMBREARCHIVO))
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                            <div class=""input-group mb-4"">
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 27725, "\"", 27771, 1);
#nullable restore
#line 603 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The original file name is displayed, and the stored name has already decided that the row
// exists. A null original name simply leaves the box empty.
WriteAttributeValue("", 27733, otActo.PresOTActo.NOMBREARCHIVOORIGINAL, 27733, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                                <div class=\"input-group-append\">\r\n                                    <a href=\"#\" class=\"btn\" style=\"background-color: black\"");
            // The viewer call takes the act's benefit code and its own act code. For example, 10
            // and 44 give verDocumentoAA(10, 44);.
            BeginWriteAttribute("onclick", " onclick=\"", 27943, "\"", 28032, 5);
            WriteAttributeValue("", 27953, "verDocumentoAA(", 27953, 15, true);
#nullable restore
#line 605 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 27968, otActo.PresOTActo.CODPRESTACION, 27968, 30, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 27998, ",", 27998, 1, true);
            WriteAttributeValue(" ", 27999, 
#nullable restore
#line 605 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                      otActo.PresOTActo.CODPRESOTACTO

#line default
#line hidden
#nullable disable
            , 28000, 30, false);
            WriteAttributeValue("", 28030, ");", 28030, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                                        <i class=""far fa-eye fa-lg text-white""></i>
                                    </a>
                                </div>
                            </div>
");
#nullable restore
#line 609 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 610 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                         // The appeal block appears only when an appeal file name is present. Its
                         // observation text and file row share this single condition.
                         if (!string.IsNullOrWhiteSpace(otActo.OTRecurso?.NOMBREARCHIVO))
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
            BeginWriteAttribute("value", " value=\"", 28919, "\"", 28956, 1);
#nullable restore
#line 618 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// OTRecurso is read without ?. here because the condition above already proved it non-null.
WriteAttributeValue("", 28927, otActo.OTRecurso.OBSERVACIONES, 28927, 29, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n                                </div>\r\n                            </div>\r\n");
            WriteLiteral("                            <div class=\"input-group mb-3\">\r\n                                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 29176, "\"", 29221, 1);
#nullable restore
#line 622 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 29184, otActo.OTRecurso.NOMBREARCHIVOORIGINAL, 29184, 37, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                                <div class=\"input-group-append\">\r\n                                    <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            // The appeal viewer receives a single argument, the appeal record's own code, with no
            // benefit code.
            BeginWriteAttribute("onclick", " onclick=\"", 29409, "\"", 29475, 3);
            WriteAttributeValue("", 29419, "verDocumentoAARecurso(", 29419, 22, true);
#nullable restore
#line 624 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 29441, otActo.OTRecurso.CODPRESOTRECURSO, 29441, 32, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 29473, ");", 29473, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <i class=\"far fa-eye fa-lg text-white\"></i>\r\n                                    </a>\r\n                                </div>\r\n                            </div>\r\n");
#nullable restore
#line 628 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            // The notification fields are written for every act, whether or not a notification
            // exists. When ActoNotificacion is null, each ?. chain yields null and the inputs
            // render empty.
            WriteLiteral("\r\n                        <div class=\"form-row mb-3\">\r\n                            <div class=\"form-group col-md-3\">\r\n                                <label>Estado Citación Notificación Personal AA</label>\r\n                                <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 29987, "\"", 30019, 1);
#nullable restore
#line 632 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 29995, otActo.EstadoNotificacion, 29995, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Notificación</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 30269, "\"", 30339, 1);
#nullable restore
#line 636 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// Notification, posting and removal dates all use the culture's short-date pattern, unlike the
// fixed year-month-day fields at the top of the tab.
WriteAttributeValue("", 30277, otActo.ActoNotificacion?.FECHANOTIFICACION?.ToShortDateString(), 30277, 62, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Fijación Edicto</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 30592, "\"", 30658, 1);
#nullable restore
#line 640 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 30600, otActo.ActoNotificacion?.FECHAFIJACION?.ToShortDateString(), 30600, 58, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label>Fecha Desfijación Edicto</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 30914, "\"", 30983, 1);
#nullable restore
#line 644 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 30922, otActo.ActoNotificacion?.FECHADESFIJACION?.ToShortDateString(), 30922, 61, false);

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
            BeginWriteAttribute("value", " value=\"", 31321, "\"", 31375, 1);
#nullable restore
#line 649 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The accepted-terms timestamp is written without an explicit format, so it appears in its default
// string form for the current culture.
WriteAttributeValue("", 31329, otActo.ActoNotificacion?.FECHAHORAACEPTATERMINO, 31329, 46, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n                            </div>\r\n                        </div>\r\n");
#nullable restore
#line 653 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        // Once this test passes, ActoNotificacion is non-null, so the edict fields
                        // inside can be read without null-conditionals.
                        if (!string.IsNullOrWhiteSpace(otActo?.ActoNotificacion?.EDICTOARCHIVO))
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
            BeginWriteAttribute("value", " value=\"", 31998, "\"", 32043, 1);
#nullable restore
#line 660 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// The box shows the edict's original file name, while the test above used EDICTOARCHIVO to decide
// whether to show the row.
WriteAttributeValue("", 32006, otActo.ActoNotificacion.EDICTOORIGINAL, 32006, 37, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n                                <div class=\"input-group-append\">\r\n                                    <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            // The edict viewer takes both codes from the notification record. A benefit code of 10
            // and act code 44 give verDocumentoEdicto(10, 44);.
            BeginWriteAttribute("onclick", " onclick=\"", 32231, "\"", 32336, 5);
            WriteAttributeValue("", 32241, "verDocumentoEdicto(", 32241, 19, true);
#nullable restore
#line 662 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
WriteAttributeValue("", 32260, otActo.ActoNotificacion.CODPRESTACION, 32260, 36, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 32296, ",", 32296, 1, true);
            WriteAttributeValue(" ", 32297, 
#nullable restore
#line 662 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                                                                                                        otActo.ActoNotificacion.CODPRESOTACTO

#line default
#line hidden
#nullable disable
            , 32298, 36, false);
            WriteAttributeValue("", 32334, ");", 32334, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                                        <i class=""far fa-eye fa-lg text-white""></i>
                                    </a>
                                </div>
                            </div>
");
#nullable restore
#line 666 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </div>\r\n                </div>\r\n            </div>\r\n");
#nullable restore
#line 670 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n");
#nullable restore
#line 672 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
    }
}

#line default
#line hidden
#nullable disable
            // The document modal comes after the closing brace of the documents block, so it is
            // written on every render even when the other sections are skipped.
            WriteLiteral(@"
<div id=""documentoModal"" class=""modal fade"" role=""dialog"">
    <div class=""modal-dialog"" style=""width: 50vw; height: 80vh; max-width: 55vw;"">
        <div class=""modal-content"">
            <div class=""modal-header"">
                <button type=""button"" class=""close"" data-dismiss=""modal"">&times;</button>
            </div>
            <div class=""modal-body"">
                <input type=""hidden"" id=""repoDocumentos""");
            // The hidden input has the fixed id repoDocumentos, so script can read the stored
            // value by that id.
            BeginWriteAttribute("value", " value=\"", 33096, "\"", 33131, 1);
#nullable restore
#line 681 "C:\_AppWeb\humano_desarrollo_FLujo_Dev\PE\Areas\PE\Views\PrestacionSXM\_TabSolicitud.cshtml"
// ViewData returns an object. A missing entry is null and drops the value attribute, while any
// other value is written through its string form with attribute encoding.
WriteAttributeValue("", 33104, ViewData["repoDocumentos"], 33104, 27, false);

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
    }
}
#pragma warning restore 1591
