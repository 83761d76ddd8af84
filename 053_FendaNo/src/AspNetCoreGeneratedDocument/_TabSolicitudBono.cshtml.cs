/*
 * Renders a Bono request tab as HTML from a SolicitudBono_M model. It shows read-only request,
 * entity, contribution-week, fund and bank fields, then per-document validation controls, an
 * optional administrative-act history table and an optional payment-proof block, followed by a
 * modal and an inline script. ExecuteAsync writes everything in document order; three flags
 * computed at its start from the Bono state code and the act file name decide which optional
 * blocks appear and which criterion phase is listed. The element ids it emits (btnProp/spanProp
 * plus the document type code, filePago, btn_Eliminar, btn_Seleccionar, verDocumento, AprobarPago)
 * are the handles the embedded script functions use to change the page after their AJAX calls
 * return.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line (2,8)-(21,26) "/Areas/PE/Views/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (3,8)-(39,9) "/Areas/PE/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
#nullable disable
#nullable restore
#line (4,8)-(38,10) "/Areas/PE/Views/_ViewImports.cshtml"
using Microsoft.AspNetCore.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line (5,8)-(47,49) "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;

#line default
#line hidden
#nullable disable
#nullable restore
#line (6,8)-(41,18) "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Comun;

#line default
#line hidden
#nullable disable
#nullable restore
#line (1,2)-(1,37) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
using FendaNo.Modelo.Utilidades;

#line default
#line hidden
#nullable disable
#nullable restore
#line (2,2)-(2,35) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
using FendaNo.Modelo.PE;

#line default
#line hidden
#nullable disable
    // These attributes carry SHA-256 checksums and the identifier path of the Razor files the
    // class renders, as metadata the Razor hosting layer can read to match this class to its view
    // path; the hash strings are opaque values and nothing in the rendering depends on them.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"4b91d8e91c67c96ab81a2114b68d21ddc99531ab599d7b30b2116a91c1d4d0e2", @"/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Areas_PE_Views_Bono__TabSolicitudBono : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<SolicitudBono_M>
    #nullable disable
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the whole response by appending to the page's output in a fixed sequence:
        /// WriteLiteral emits markup unchanged, Write and WriteAttributeValue HTML-encode model
        /// values, and C# branches decide which chunks are emitted at all. Nothing is awaited, so
        /// the method finishes synchronously. It reads Model, ViewData and the injected Url helper,
        /// so all three must be populated before it runs.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Output starts with a line break so the style block below begins on its own line.
            WriteLiteral("\r\n");
#nullable restore
#line (3, 1) - (170, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"


    // Only state code 9 sets this flag, and its sole use is choosing the criterion phase in each
    // document's Validar menu: with code 9 the menus list phase-9 criteria, with any other code
    // they list phase-0 criteria.
    bool validacionLiquidacion = Model.Bono.CodEstadoPrestacionBono == 9;
    // True for state codes 25, 19 or 20, and only then is the Reportar Pago block rendered. Codes
    // 19 and 20 additionally disable that block's buttons further down, so a request in state 25
    // gets working payment controls while one in state 19 sees them greyed out.
    bool cargarDocPago = Model.Bono.CodEstadoPrestacionBono == 25 || Model.Bono.CodEstadoPrestacionBono == 19 || Model.Bono.CodEstadoPrestacionBono == 20;
    // The null-conditional chain turns a missing BonoActo, or a missing inner BonoActo, into null,
    // which IsNullOrWhiteSpace counts as blank. The act section later reads
    // Model.BonoActo.BonoActo and BonoActoDetLista directly, so this flag is the check that keeps
    // those reads from running when there is no act file.
    bool mostrarActo = !string.IsNullOrWhiteSpace(Model.BonoActo?.BonoActo?.NOMBREARCHIVO);

#line default
#line hidden
#nullable disable

            // Static styles and the first section heading. docOk, docFail and docDefault colour a
            // document's status button green, red or grey; the server picks one when rendering and
            // actualizarCriterio in the script swaps between docOk and docFail after each
            // criterion update.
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
        <label><strong>Información de la Solicitud</strong></label>
    </div>
</div>

<div class=""form-row mb-4"">
    <div class=""form-group col-md-4"">
        <label for=""TipoPrestacion"">Tipo Prestación</label>
        <input type=""text"" class=""form-control""");
            // Opens a value attribute. The numbers are the character positions of the attribute's
            // prefix and suffix within the template, and the final 1 says a single value part
            // follows. For a single-part attribute a null value leaves the attribute out, so an
            // empty model field yields an input with no value rather than value="".
            BeginWriteAttribute("value", " value=\"", 2915, "\"", 2949, 1);
#nullable restore
#line (129, 1) - (129, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// The trailing false marks the part as a model value rather than literal text, so it is
// HTML-encoded before being written into the attribute.
WriteAttributeValue("", 2923, Model.Bono.TipoPrestacion, 2923, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""SubTipoPrestacion"">Subtipo Prestación</label>
        <input type=""text"" class=""form-control""");
            // Subtipo Prestación follows the same single-value pattern as Tipo Prestación.
            BeginWriteAttribute("value", " value=\"", 3127, "\"", 3164, 1);
#nullable restore
#line (133, 1) - (133, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 3135, Model.Bono.SubTipoPrestacion, 3135, 29, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""TipoTramite"">Tipo Trámite</label>
        <input type=""text"" class=""form-control""");
            // Tipo Trámite is likewise a read-only input filled from the Bono model.
            BeginWriteAttribute("value", " value=\"", 3330, "\"", 3361, 1);
#nullable restore
#line (137, 1) - (137, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 3338, Model.Bono.TipoTramite, 3338, 23, false);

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
            // The benefit code shown here is the same CodPrestacion that the payment-block script
            // calls receive.
            BeginWriteAttribute("value", " value=\"", 3570, "\"", 3603, 1);
#nullable restore
#line (143, 1) - (143, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 3578, Model.Bono.CodPrestacion, 3578, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""FechaSolicitud"">Fecha Solicitud</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3775, "\"", 3809, 1);
#nullable restore
#line (147, 1) - (147, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// FechaSolicitud is written with no format call, so its text is whatever the property's own string
// conversion produces, unlike the radicado and entity dates, which use ToShortDateString.
WriteAttributeValue("", 3783, Model.Bono.FechaSolicitud, 3783, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""EstadoPrestacionBono"">Estado Prestacón</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3988, "\"", 4028, 1);
#nullable restore
#line (151, 1) - (151, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Shows the state description; the numeric CodEstadoPrestacionBono behind it drives the flags
// computed at the start.
WriteAttributeValue("", 3996, Model.Bono.EstadoPrestacionBono, 3996, 32, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n");
#nullable restore
#line (155, 1) - (155, 27) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
     // The radicado row exists only when Fecharadicado has a value; with null both Numero Radicado
     // and Fecha Radicado are left out entirely, not rendered empty.
     if (Model.Bono.Fecharadicado.HasValue)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-6"">
            <label for=""NumeroRadicado"">Numero Radicado</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4299, "\"", 4333, 1);
#nullable restore
#line (158, 1) - (158, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// NumeroRadicado is shown only inside the Fecharadicado branch, so a number without a date never
// appears.
WriteAttributeValue("", 4307, Model.Bono.NumeroRadicado, 4307, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-6"">
            <label for=""FechaRadicado"">Fecha Radicado</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4519, "\"", 4621, 1);
#nullable restore
#line (162, 1) - (162, 101) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// ToShortDateString formats with the current culture's short date pattern, so the same date can
// read differently on servers with different culture settings.
WriteAttributeValue("", 4527, Model.Bono.Fecharadicado.HasValue ? Model.Bono.Fecharadicado.Value.ToShortDateString() : "", 4527, 94, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line (165, 1) - (165, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
     
    }

#line default
#line hidden
#nullable disable
            // Opens the Datos Entidad section; the literal carries the heading and the first input
            // up to its value attribute.
            WriteLiteral("\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Datos Entidad</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-6\">\r\n        <label for=\"NombreEntidad\">Nombre Entidad</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 4987, "\"", 5020, 1);
#nullable restore
#line (181, 1) - (181, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 4995, Model.Bono.NombreEntidad, 4995, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-6"">
        <label for=""FechaEntradaVigenciaEntidad"">Fecha de Entrada en Vigencia</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5218, "\"", 5312, 1);
#nullable restore
#line (185, 1) - (185, 87) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// FechaEntradaVigenciaEntidad is called with ToShortDateString directly, which requires a
// non-nullable DateTime, so a date is always printed here whenever Bono is present.
WriteAttributeValue("", 5226, Model.Bono != null ? Model.Bono.FechaEntradaVigenciaEntidad.ToShortDateString() : "", 5226, 86, false);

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
            BeginWriteAttribute("value", " value=\"", 5534, "\"", 5620, 1);
#nullable restore
#line (191, 1) - (191, 79) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// FechaInicioEmpleado is formatted the same way, using the current culture's short date pattern.
WriteAttributeValue("", 5542, Model.Bono != null ? Model.Bono.FechaInicioEmpleado.ToShortDateString() : "", 5542, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-6"">
        <label for=""SemanasBono"">Semanas Cotizadas para Bono</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5801, "\"", 5834, 1);
#nullable restore
#line (195, 1) - (195, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// SemanasBono is written as-is through its own string conversion.
WriteAttributeValue("", 5809, Model.Bono.SemanasBono, 5809, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The Registro Semanas Cotizadas section reuses the same three Bono values shown
            // above: FechaInicioEmpleado as the period start, FechaEntradaVigenciaEntidad as the
            // period end and SemanasBono, so both sections always display identical data.
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Registro Semanas Cotizadas</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"FechaInicioEmpleado\">Fecha Inicio Periodo</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 6214, "\"", 6300, 1);
#nullable restore
#line (208, 1) - (208, 79) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 6222, Model.Bono != null ? Model.Bono.FechaInicioEmpleado.ToShortDateString() : "", 6222, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""FechaEntradaVigenciaEntidad"">Fecha Fin Periodo</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6487, "\"", 6581, 1);
#nullable restore
#line (212, 1) - (212, 87) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Period end comes from FechaEntradaVigenciaEntidad, the same field shown as the entity's start of
// validity.
WriteAttributeValue("", 6495, Model.Bono != null ? Model.Bono.FechaEntradaVigenciaEntidad.ToShortDateString() : "", 6495, 86, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""SemanasBono"">Semanas Cotizadas para Bono</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6762, "\"", 6795, 1);
#nullable restore
#line (216, 1) - (216, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 6770, Model.Bono.SemanasBono, 6770, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Opens the Datos AFP section, whose fields all come from Bono.
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label><strong>Datos AFP</strong></label>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"FondoPension\">Nombre Fondo</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 7143, "\"", 7175, 1);
#nullable restore
#line (229, 1) - (229, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 7151, Model.Bono.FondoPension, 7151, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""NitFondo"">Nit Fondo</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 7335, "\"", 7363, 1);
#nullable restore
#line (233, 1) - (233, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// NitFondo is displayed unformatted.
WriteAttributeValue("", 7343, Model.Bono.NitFondo, 7343, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""Solicitante"">Nombre Funcionario</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 7535, "\"", 7568, 1);
#nullable restore
#line (237, 1) - (237, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 7543, Model.Bono.Solicitante, 7543, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Second AFP row: the official's document, phone and e-mail.
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"CodSolicitante\">Documento Funcionario</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 7785, "\"", 7819, 1);
#nullable restore
#line (243, 1) - (243, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 7793, Model.Bono.CodSolicitante, 7793, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CelularFondo"">Teléfono</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 7982, "\"", 8014, 1);
#nullable restore
#line (247, 1) - (247, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 7990, Model.Bono.CelularFondo, 7990, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CorreoFondo"">Correo electrónico</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8186, "\"", 8219, 1);
#nullable restore
#line (251, 1) - (251, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 8194, Model.Bono.CorreoFondo, 8194, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Bank row: bank, account type and account number, all read-only.
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-3\">\r\n    <div class=\"form-group col-md-4\">\r\n        <label for=\"Banco\">Banco</label>\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8411, "\"", 8436, 1);
#nullable restore
#line (257, 1) - (257, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 8419, Model.Bono.Banco, 8419, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""CuentaTipo"">Tipo Cuenta</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8600, "\"", 8630, 1);
#nullable restore
#line (261, 1) - (261, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 8608, Model.Bono.CuentaTipo, 8608, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
    </div>
    <div class=""form-group col-md-4"">
        <label for=""NumeroCuenta"">Número Cuenta</label>
        <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8798, "\"", 8832, 1);
#nullable restore
#line (265, 1) - (265, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 8806, Model.Bono.NumeroCuenta, 8806, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The observations area is a textarea; the literal stops inside its opening tag so the
            // next attribute can be appended.
            WriteLiteral(" readonly>\r\n    </div>\r\n</div>\r\n\r\n<div class=\"form-row mb-4\">\r\n    <div class=\"form-group col-md-12\">\r\n        <label for=\"Observacion\">Observaciones</label>\r\n        <textarea class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 9030, "\"", 9056, 1);
#nullable restore
#line (271, 1) - (271, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 9038, Model.Observacion, 9038, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>");
            // HTML shows a textarea's body text, not a value attribute, so this encoded Write of
            // Observacion is what the user actually sees in the box.
            Write(Model.Observacion);
            WriteLiteral("</textarea>\r\n    </div>\r\n</div>\r\n\r\n");
#nullable restore
#line (274, 1) - (301, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
     // With Documentos null the whole Documentos section, heading included, is skipped; an empty
     // list prints the heading with no rows under it.
     if (Model.Documentos != null)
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
#line (280, 1) - (296, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        // Each document gets one input group whose element ids all end in CodTipoDocumento, so the
        // ids on the page are distinct only while no two documents share a type code; the script's
        // getElementById lookups depend on that.
        foreach (var item in Model.Documentos)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""input-group mb-4"">



            <div class=""d-none"" style=""width: 100%"">
                <input class=""form-control""");
            // Hidden file input with id "file" plus the type code, for example "file7" for type 7.
            BeginWriteAttribute("id", " id=\"", 9495, "\"", 9545, 1);
#nullable restore
#line (285, 1) - (285, 50) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 9500, "file" + item.CodTipoDocumento, 9500, 45, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" type=\"file\" name=\"file\" accept=\".pdf\"");
            // Builds the onchange handler from five parts: the literal call prefix, CodPrestacion,
            // a comma, the type code and the closing text. With CodPrestacion 120 and type 7 the
            // result is SeleccionarArchivo(120, 7);.
            BeginWriteAttribute("onchange", " onchange=\"", 9584, "\"", 9659, 5);
            WriteAttributeValue("", 9595, "SeleccionarArchivo(", 9595, 19, true);
#nullable restore
#line (285, 134) - (285, 154) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 9614, item.CodPrestacion, 9614, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 9633, ",", 9633, 1, true);
            // The " " first argument is the part's prefix, which puts a space between the comma
            // and the type code.
            WriteAttributeValue(" ", 9634, 
#nullable restore
#line (285, 156) - (285, 179) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
item.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 9635, 22, false);
            WriteAttributeValue("", 9657, ");", 9657, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n            </div>\r\n            <input type=\"hidden\" class=\"form-control\"");
            // Hidden input holding EsObligatorio, with id "valObli" plus the type code, for
            // example valObli7.
            BeginWriteAttribute("value", " value=\"", 9736, "\"", 9763, 1);
#nullable restore
#line (286, 113) - (286, 132) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 9744, item.EsObligatorio, 9744, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 9764, "\"", 9817, 1);
#nullable restore
#line (286, 155) - (286, 181) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 9769, "valObli" + item.CodTipoDocumento, 9769, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n            <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 9883, "\"", 9960, 1);
#nullable restore
#line (287, 103) - (287, 174) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// A required document is marked by a leading asterisk: EsObligatorio "S" with TipoDocumento
// "Soporte" shows "*Soporte"; any other value, null included, shows the name alone.
WriteAttributeValue("", 9891, (item.EsObligatorio == "S" ? "*" : "") + item.TipoDocumento, 9891, 69, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n\r\n");
#nullable restore
#line (289, 13) - (289, 141) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            bool o = true;
            // Any() calls Criterios directly, so this line expects the list to be non-null.
            bool hayCriterios = item.Criterios.Any();
            // All() is true for an empty list, so the hayCriterios guard is what stops a document
            // without criteria from counting as fulfilled. For example, answers S,S give true; S,N
            // or S,null give false.
            bool itemsCumplen = hayCriterios ? item.Criterios.All(x => x.Cumple == "S") : false;
            // True as soon as one criterion is "N". For example, S,N gives true, while S,null and
            // an empty list give false.
            bool itemsNoCumplen = hayCriterios ? item.Criterios.Any(x => x.Cumple == "N") : false;

            // Picks the status button: every criterion "S" gives green docOk, any "N" gives red
            // docFail, and every other case (no criteria, or a mix of "S" with unanswered) gives
            // grey docDefault. The green test runs first, but the two cannot both be true, so the
            // order does not change the outcome.
            if (itemsCumplen)
            {

#line default
#line hidden
#nullable disable
            // Green button with a check icon; the button id is btnProp plus the type code and the
            // span id is spanProp plus the type code.
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docOk\"");
            BeginWriteAttribute("id", " id=\"", 10422, "\"", 10475, 1);
#nullable restore
#line (296, 53) - (296, 99) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// All three branches emit the same btnProp id, so actualizarCriterio can find the button whichever
// colour it started with.
WriteAttributeValue("", 10427, "btnProp" + item.CodTipoDocumento, 10427, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-check-square fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 10557, "\"", 10611, 1);
#nullable restore
#line (297, 87) - (297, 137) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// The span id follows the same spanProp pattern; the script replaces its class to change the icon.
WriteAttributeValue("", 10562, "spanProp" + item.CodTipoDocumento, 10562, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n                    </div>\r\n");
#nullable restore
#line (299, 17) - (299, 29) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            }
            else if (itemsNoCumplen)
            {

#line default
#line hidden
#nullable disable
            // Red button with a cross icon, carrying the same id pair as the green branch.
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docFail\"");
            BeginWriteAttribute("id", " id=\"", 10870, "\"", 10923, 1);
#nullable restore
#line (301, 54) - (301, 100) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 10875, "btnProp" + item.CodTipoDocumento, 10875, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span class=\"far fa-times-circle fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 11005, "\"", 11059, 1);
#nullable restore
#line (302, 88) - (302, 138) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 11010, "spanProp" + item.CodTipoDocumento, 11010, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n                    </div>\r\n");
#nullable restore
#line (304, 17) - (304, 24) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            }
            else
            {

#line default
#line hidden
#nullable disable
            // Grey button whose span has no icon class until actualizarCriterio sets one after a
            // successful update.
            WriteLiteral("                    <div class=\"input-group-append\">\r\n                        <button class=\"btn docDefault\"");
            BeginWriteAttribute("id", " id=\"", 11301, "\"", 11354, 1);
#nullable restore
#line (306, 56) - (306, 102) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 11306, "btnProp" + item.CodTipoDocumento, 11306, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <span");
            BeginWriteAttribute("id", " id=\"", 11391, "\"", 11445, 1);
#nullable restore
#line (307, 38) - (307, 88) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 11396, "spanProp" + item.CodTipoDocumento, 11396, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n                        </button>\r\n                    </div>\r\n");
#nullable restore
#line (309, 17) - (309, 26) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            }

#line default
#line hidden
#nullable disable
            // Validar dropdown toggle; its name attribute carries the document's NombreOriginal.
            WriteLiteral(@"                <div class=""input-group-append"">
                    <div class=""dropdown divCriterios"">
                        <button class=""btn"" style=""background-color: #ffffff; height: 45.5px; width: 150px;""");
            BeginWriteAttribute("name", " name=\"", 12550, "\"", 12577, 1);
#nullable restore
#line (312, 166) - (312, 186) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 12557, item.NombreOriginal, 12557, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" data-toggle=""dropdown"" aria-haspopup=""true"" aria-expanded=""false"">
                            Validar
                        </button>

");
#nullable restore
#line (315, 25) - (338, 34) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                         if (item.Criterios != null || item.Criterios.Any())
                        {

#line default
#line hidden
#nullable disable
            // Dropdown list whose first item is the fixed phase heading.
            WriteLiteral(@"                            <ul class=""dropdown-menu menuCriterios"" aria-labelledby=""dropdownMenu"">
                                <li class=""text-bold"">");
#nullable restore
#line (317, 57) - (317, 80) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                                                // Write HTML-encodes the Nombre of
                                                // FasesEnum.ValidacionDocumentos and prints it as
                                                // the heading, whichever phase the list below is
                                                // filtered to.
                                                Write(FasesEnum.ValidacionDocumentos.Nombre);

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n\r\n");
#nullable restore
#line (319, 29) - (319, 111) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                                // Phase selection: state 9 gives fase 9, every other state gives
                                // fase 0. For a request in state 25 only criteria with Fase 0 are
                                // listed.
                                decimal fase = validacionLiquidacion ? 9 : 0;
                                // Where is lazy, so the filter runs as the foreach below iterates;
                                // with no matching criteria the menu holds only the heading.
                                var data = item.Criterios.Where(x => x.Fase == fase);

                                foreach (var criterio in data)
                                {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                        <li class=""row"">
                                            <div class=""col-sm-6 form-group form-check"">
                                                <label class=""FormaEtiquetaOpcional"">");
#nullable restore
#line (324, 75) - (324, 103) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                                                                            // Criterion text, HTML-encoded.
                                                                            Write(criterio.Criterio);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n                                                <label class=\"form-check-label\">\r\n                                                    <input type=\"radio\"");
            BeginWriteAttribute("name", "\r\n                                       name=\"", 13761, "\"", 13886, 1);
#nullable restore
#line (326, 83) - (326, 201) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Both radios of a criterion get the same name, which makes them one exclusive Si/NO group. For
// type 7 and criterion 3 the name is optcriterio-73; the two codes are joined as text with no
// separator between them.
WriteAttributeValue("", 13808, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 13808, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"true\"");
            // Ten parts build actualizarCriterio(prestación, type, criterion, phase, true);. For
            // CodPrestacion 120, type 7, criterion 3 and phase 0 the handler reads
            // actualizarCriterio(120, 7, 3, 0, true);. Each value part after the first has a " "
            // prefix, giving the spaces after the commas.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 13940, "\"", 14108, 10);
            WriteAttributeValue("", 13991, "actualizarCriterio(", 13991, 19, true);
#nullable restore
#line (328, 19) - (328, 145) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 14010, criterio.CodPrestacion, 14010, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 14033, ",", 14033, 1, true);
            WriteAttributeValue(" ", 14034, 
#nullable restore
#line (328, 147) - (328, 172) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 14035, 26, false);
            WriteAttributeValue("", 14061, ",", 14061, 1, true);
            WriteAttributeValue(" ", 14062, 
#nullable restore
#line (328, 174) - (328, 195) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 14063, 21, false);
            WriteAttributeValue("", 14084, ",", 14084, 1, true);
            WriteAttributeValue(" ", 14085, 
#nullable restore
#line (328, 197) - (328, 211) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.Fase

#line default
#line hidden
#nullable disable
            , 14086, 14, false);
            WriteAttributeValue("", 14100, ",", 14100, 1, true);
            // Literal closing part: the boolean for the Si radio and the end of the call.
            WriteAttributeValue(" ", 14101, "true);", 14102, 7, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line (329, 38) - (329, 96) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Writes the bare word checked inside the input tag when Cumple is "S", so the saved answer is
// preselected; otherwise nothing is added.
Write(criterio.Cumple == "S" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(@" /> Si
                                                </label>
                                                <label class=""form-check-label"">
                                                    <input type=""radio""");
            BeginWriteAttribute("name", "\r\n                                       name=\"", 14421, "\"", 14546, 1);
#nullable restore
#line (332, 83) - (332, 201) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// The NO radio gets the same group name as its Si twin.
WriteAttributeValue("", 14468, "optcriterio-" + criterio.CodTipoDocumento + criterio.CodCriterio, 14468, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n                                       value=\"false\"");
            // The same ten-part call as the Si radio, ending in false instead of true.
            BeginWriteAttribute("onchange", "\r\n                                       onchange=\"", 14601, "\"", 14770, 10);
            WriteAttributeValue("", 14652, "actualizarCriterio(", 14652, 19, true);
#nullable restore
#line (334, 19) - (334, 145) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 14671, criterio.CodPrestacion, 14671, 23, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 14694, ",", 14694, 1, true);
            WriteAttributeValue(" ", 14695, 
#nullable restore
#line (334, 147) - (334, 172) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 14696, 26, false);
            WriteAttributeValue("", 14722, ",", 14722, 1, true);
            WriteAttributeValue(" ", 14723, 
#nullable restore
#line (334, 174) - (334, 195) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.CodCriterio

#line default
#line hidden
#nullable disable
            , 14724, 21, false);
            WriteAttributeValue("", 14745, ",", 14745, 1, true);
            WriteAttributeValue(" ", 14746, 
#nullable restore
#line (334, 197) - (334, 211) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
criterio.Fase

#line default
#line hidden
#nullable disable
            , 14747, 14, false);
            WriteAttributeValue("", 14761, ",", 14761, 1, true);
            WriteAttributeValue(" ", 14762, "false);", 14763, 8, true);
            EndWriteAttribute();
            WriteLiteral("\r\n                                       ");
#nullable restore
#line (335, 38) - (335, 96) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// NO is preselected only for "N". Any other Cumple value leaves both radios unchecked, which
// matches the grey docDefault status chosen above.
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
#line (339, 33) - (339, 42) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                                }

#line default
#line hidden
#nullable disable
            WriteLiteral("                            </ul>\r\n");
#nullable restore
#line (341, 29) - (341, 38) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </div>\r\n                </div>\r\n");
            // Edit button that opens the observations modal for this document.
            WriteLiteral("\r\n            <button class=\"btn\" style=\"background-color: #007bff; height: 45.5px\" dropdown-toggle\"");
            BeginWriteAttribute("name", " name=\"", 15332, "\"", 15359, 1);
#nullable restore
#line (345, 149) - (345, 169) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 15339, item.NombreOriginal, 15339, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"");
            // Click handler mostrarObservacionesDocumentoBono(CodPrestacion, TypeCode), for
            // example mostrarObservacionesDocumentoBono(120, 7);.
            BeginWriteAttribute("onclick", " onclick=\"", 15426, "\"", 15515, 5);
            WriteAttributeValue("", 15436, "mostrarObservacionesDocumentoBono(", 15436, 34, true);
#nullable restore
#line (345, 247) - (345, 267) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 15470, item.CodPrestacion, 15470, 19, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 15489, ",", 15489, 1, true);
            WriteAttributeValue(" ", 15490, 
#nullable restore
#line (345, 269) - (345, 292) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
item.CodTipoDocumento

#line default
#line hidden
#nullable disable
            , 15491, 22, false);
            WriteAttributeValue("", 15513, ");", 15513, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                <i class=\"far far fa-edit fa-lg text-white\"> </i>\r\n            </button>\r\n            <div class=\"input-group-append\">\r\n                <a");
            BeginWriteAttribute("href", " href=\"", 15673, "\"", 15790, 1);
#nullable restore
#line (348, 49) - (348, 147) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Url.Action targets the CargarDocumento action of the current controller and area. Route values
// that the route template does not consume are appended as a query string, for example
// ?codPrestacion=120&codTipoDocumento=7.
WriteAttributeValue("", 15680, Url.Action("CargarDocumento", new { codPrestacion = item.CodPrestacion, codTipoDocumento = item.CodTipoDocumento }), 15680, 110, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" class=""btn"" style=""background-color: black"">
                    <i class=""far fa-eye fa-lg text-white""></i>
                </a>
            </div>

        </div>
");
#nullable restore
#line (353, 9) - (354, 9) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        }
    }

#line default
#line hidden
#nullable disable

            WriteLiteral("\r\n\r\n");
#nullable restore
#line (356, 1) - (378, 1) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
     // The act section depends on the mostrarActo flag; without an act file name nothing from
     // Model.BonoActo is read here.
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
#line (374, 17) - (375, 49) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                // Rows are sorted by the flow step's ORDENPASO, ascending. OrderBy is stable, so
                // entries with the same step keep their list order. Each row reads BonoActoFlujo
                // and BonoActoDet with no null checks.
                foreach (var item in Model.BonoActo.BonoActoDetLista.OrderBy(x => x.BonoActoFlujo.ORDENPASO))
                {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line (377, 28) - (377, 49) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                       // Step name from the flow definition.
                       Write(item.BonoActoFlujo.PASO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (378, 28) - (378, 39) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                       // Row state text, HTML-encoded.
                       Write(item.Estado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (379, 28) - (379, 58) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                       // User assigned to this step.
                       Write(item.BonoActoDet.USUARIOASIGNADO);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (380, 28) - (380, 110) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                       // FECHA is nullable; a step without a date gets an empty cell instead of a
                       // formatted date.
                       Write(item.BonoActoDet.FECHA.HasValue ? item.BonoActoDet.FECHA.Value.ToShortDateString() : "");

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line (381, 28) - (381, 51) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                       // Step observations are written as one more cell in the row.
                       Write(item.BonoActoDet.OBSERVACIONES);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line (383, 17) - (384, 17) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                }

#line default
#line hidden
#nullable disable
            WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n    <div class=\"input-group mb-4\">\r\n        <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 17259, "\"", 17313, 1);
#nullable restore
#line (389, 60) - (389, 108) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Shows the act's original file name in a read-only input.
WriteAttributeValue("", 17267, Model.BonoActo.BonoActo.NOMBREARCHIVOORIGINAL, 17267, 46, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n        <div class=\"input-group-append\">\r\n            <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            // Builds verDocumentoAA(CODPRESTACION, CODBONOACTO);, for example verDocumentoAA(120,
            // 45);. The href is "#", so navigation comes from this handler.
            BeginWriteAttribute("onclick", " onclick=\"", 17453, "\"", 17556, 5);
            WriteAttributeValue("", 17463, "verDocumentoAA(", 17463, 15, true);
#nullable restore
#line (391, 165) - (391, 205) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 17478, Model.BonoActo.BonoActo.CODPRESTACION, 17478, 38, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 17516, ",", 17516, 1, true);
            WriteAttributeValue(" ", 17517, 
#nullable restore
#line (391, 207) - (391, 245) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
Model.BonoActo.BonoActo.CODBONOACTO

#line default
#line hidden
#nullable disable
            , 17518, 36, false);
            WriteAttributeValue("", 17554, ");", 17554, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n                <i class=\"far fa-eye fa-lg text-white\"></i>\r\n            </a>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line (395, 9) - (396, 9) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
    }

#line default
#line hidden
#nullable disable

            WriteLiteral("\r\n");
#nullable restore
#line (398, 1) - (441, 22) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
     // Payment block. The three strings below start with visible and enabled defaults and are
     // narrowed by the state code and by whether a payment document exists.
     if (cargarDocPago)
    {
        // display controls the verDocumento viewer; disabled is written into Notificar Pago, and
        // disabled2 into Eliminar and Seleccionar.
        string display = "flex";
        string disabled = "";
        string disabled2 = "";

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Reportar Pago</strong></label>
        </div>
    </div>
    <div class=""input-group mb-4"">
        <input type=""text"" class=""form-control"" value=""Documento comprobante de pago"" readonly />
        <div class=""d-none"" style=""width: 100%"">
            <input class=""form-control"" id=""filePago"" type=""file"" name=""file"" accept="".pdf""");
            // The hidden filePago input calls SeleccionarArchivo with the request's CodPrestacion
            // as soon as a file is chosen, so choosing a file starts the upload right away.
            BeginWriteAttribute("onchange", " onchange=\"", 18212, "\"", 18269, 3);
            WriteAttributeValue("", 18223, "SeleccionarArchivo(", 18223, 19, true);
#nullable restore
#line (407, 123) - (407, 148) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 18242, Model.Bono.CodPrestacion, 18242, 25, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 18267, ");", 18267, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n        </div>\r\n");
#nullable restore
#line (409, 9) - (412, 9) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        // States 19 and 20 disable both Notificar Pago and the document buttons. Since this runs
        // before the document check, the else branch below can only add to the restrictions, never
        // undo them.
        if (Model.Bono.CodEstadoPrestacionBono == 19 || Model.Bono.CodEstadoPrestacionBono == 20)
        {
            disabled = "disabled";
            disabled2 = "disabled";
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line (414, 9) - (421, 9) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        // With a payment document on file, Eliminar is shown and Seleccionar is hidden. Without
        // one, Eliminar is hidden, Seleccionar is shown, the viewer is hidden and Notificar Pago
        // is disabled. So state 25 with a document leaves everything enabled; state 19 with a
        // document shows the viewer but disables every button; state 25 without a document offers
        // only Seleccionar.
        if (Model.ExisteDocPago)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <button class=\"btn\" style=\"background-color: red; height: 45.5px; width: 150px; color: #ffffff\" id=\"btn_Eliminar\"");
            BeginWriteAttribute("onclick", " onclick=\"", 18744, "\"", 18805, 3);
            // Handler EliminarDocumento(event, CodPrestacion); event is passed so the function can
            // cancel the button's default action.
            WriteAttributeValue("", 18754, "EliminarDocumento(event,", 18754, 24, true);
            WriteAttributeValue(" ", 18778, 
#nullable restore
#line (416, 163) - (416, 188) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
Model.Bono.CodPrestacion

#line default
#line hidden
#nullable disable
            , 18779, 25, false);
            WriteAttributeValue("", 18804, ")", 18804, 1, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line (416, 197) - (416, 208) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// disabled2 is written as bare text inside the tag: "disabled" turns the button off, and the empty
// string adds nothing.
Write(disabled2);

#line default
#line hidden
#nullable disable
            // Seleccionar is rendered but hidden with display:none, so the script can reveal it
            // after a delete without a reload.
            WriteLiteral(">\r\n                Eliminar\r\n            </button>\r\n            <button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px; display:none\" name=\"NombreOriginal\" id=\"btn_Seleccionar\" onclick=\"SeleccionarDocumento(event);\" ");
#nullable restore
#line (419, 187) - (419, 198) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                                                                                                                                                                                                                                                     Write(disabled2);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n                Seleccionar\r\n            </button>\r\n");
#nullable restore
#line (421, 13) - (425, 14) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        }
        else
        {
            // No document yet: hide the viewer and disable notification until an upload succeeds.
            display = "none";
            disabled = "disabled";

#line default
#line hidden
#nullable disable
            // Eliminar is rendered hidden in this branch so a later upload can show it on the
            // client.
            WriteLiteral("            <button class=\"btn\" style=\"background-color: red; height: 45.5px; width: 150px; color: #ffffff; display: none\" id=\"btn_Eliminar\"");
            BeginWriteAttribute("onclick", " onclick=\"", 19369, "\"", 19430, 3);
            WriteAttributeValue("", 19379, "EliminarDocumento(event,", 19379, 24, true);
            WriteAttributeValue(" ", 19403, 
#nullable restore
#line (424, 181) - (424, 206) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
Model.Bono.CodPrestacion

#line default
#line hidden
#nullable disable
            , 19404, 25, false);
            WriteAttributeValue("", 19429, ")", 19429, 1, true);
            EndWriteAttribute();
            // Seleccionar is visible here and is not given disabled2, so it stays clickable in
            // every state that reaches this branch.
            WriteLiteral(">\r\n                Eliminar\r\n            </button>\r\n            <button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px;\" name=\"NombreOriginal\" id=\"btn_Seleccionar\" onclick=\"SeleccionarDocumento(event);\">\r\n                Seleccionar\r\n            </button>\r\n");
#nullable restore
#line (429, 9) - (429, 16) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("        <div class=\"input-group-append\" id=\"verDocumento\"");
            // Two-part style attribute producing display: flex or display: none for the viewer
            // wrapper.
            BeginWriteAttribute("style", " style=\"", 19784, "\"", 19809, 2);
            WriteAttributeValue("", 19792, "display:", 19792, 8, true);
            WriteAttributeValue(" ", 19800, 
#nullable restore
#line (431, 77) - (431, 85) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
display

#line default
#line hidden
#nullable disable
            , 19801, 8, false);
            EndWriteAttribute();
            WriteLiteral(">\r\n            <a href=\"#\" class=\"btn\" style=\"background-color: black\" target=\"_blank\"");
            BeginWriteAttribute("onclick", " onclick=\"", 19896, "\"", 19963, 3);
            WriteAttributeValue("", 19906, "VerDocumentoPago(", 19906, 17, true);
#nullable restore
#line (432, 162) - (432, 202) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// The argument is read through null-conditionals from the act, not from Bono; when there is no act
// the value is null, that part writes nothing, and the handler becomes VerDocumentoPago();.
WriteAttributeValue("", 19923, Model.BonoActo?.BonoActo?.CODPRESTACION, 19923, 38, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 19961, ");", 19961, 2, true);
            EndWriteAttribute();
            WriteLiteral(@">
                <i class=""far fa-eye fa-lg text-white""></i>
            </a>
        </div>
    </div>
    <div class=""form-row mb-4 justify-content-center"">
        <button type=""button"" class=""btn btn-primary mt-2 Apro"" name=""AprobarPago"" id=""AprobarPago""");
            // Notificar Pago calls NotificarPago(CodPrestacion), for example NotificarPago(120);.
            BeginWriteAttribute("onclick", " onclick=\"", 20229, "\"", 20280, 3);
            WriteAttributeValue("", 20239, "NotificarPago(", 20239, 14, true);
#nullable restore
#line (436, 136) - (436, 161) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
WriteAttributeValue("", 20253, Model.Bono.CodPrestacion, 20253, 25, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 20278, ");", 20278, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line (436, 168) - (436, 178) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Bare disabled attribute, set by state 19/20 or by a missing document.
Write(disabled);

#line default
#line hidden
#nullable disable
            WriteLiteral(">Notificar Pago</button>\r\n    </div>\r\n");
#nullable restore
#line (438, 9) - (439, 9) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
    }

#line default
#line hidden
#nullable disable

            // Shared modal for document observations; its body is filled by
            // cargarObservacionDocumentoBono.
            WriteLiteral(@"


<div id=""documentoModal"" class=""modal fade"" role=""dialog"">
    <div class=""modal-dialog"" style=""width: 50vw; height: 80vh; max-width: 55vw;"">
        <div class=""modal-content"">
            <div class=""modal-header"">
                <button type=""button"" class=""close"" data-dismiss=""modal"">&times;</button>
            </div>
            <div class=""modal-body"">
                <input type=""hidden"" id=""repoDocumentos""");
            BeginWriteAttribute("value", " value=\"", 20764, "\"", 20799, 1);
#nullable restore
#line (450, 56) - (450, 83) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Reads repoDocumentos from ViewData; if the key is absent the value is null and, being the only
// part, the value attribute is left out.
WriteAttributeValue("", 20772, ViewData["repoDocumentos"], 20772, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Opens the script. actualizarCriterio POSTs the five arguments to the
            // ActualizarCriterio endpoint, sending the prestación code under the key codBono, and
            // adds the loading class to body. On done it recolours that document's
            // btnProp/spanProp pair: esValido truthy gives green with a check, falsy gives red
            // with a cross. It removes loading on both done and fail, but a failed call leaves the
            // colours as they were.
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
	
	function actualizarCriterio(codBono, codTipoDocumento, codCriterioDocumento, fase, valor) {
		var idBtn = ""btnProp"" + codTipoDocumento.toString();
		var idSpan = ""spanProp"" + codTipoDocumento.toString();
		var data = {
            ""codBono"": codBono,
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
#line (482, 10) - (482, 45) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
// Url.Action resolves the endpoint on the server, so the script posts to the current controller's
// ActualizarCriterio route.
Write(Url.Action("ActualizarCriterio"));

#line default
#line hidden
#nullable disable
            // cargarObservacionDocumentoBono requests CargarObservaciones with a relative URL,
            // resolved against the current page address rather than through Url.Action, and runs
            // synchronously so the HTML is in place before mostrarObservacionesDocumentoBono shows
            // the modal. agregarObservacionDocumentoBono POSTs only when #doc-observaciones holds
            // text and, on esValido 1, reloads the list. SeleccionarDocumento cancels the button's
            // default action and clicks the hidden #filePago input. SubirDocumento stops with a
            // warning if no file is chosen.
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

    function mostrarObservacionesDocumentoBono(codBono, codTipoDocumento) {
        cargarObservacionDocumentoBono(codBono, codTipoDocumento);
        $('#documentoModal').modal('show');
    }

    function cargarObservacionDocumentoBono(codBono, codTipoDocumento) {
        $.ajax({
            url: ""CargarObservaciones"" + ""?codBono="" + codBono + ""&codTipoDocumento="" + codTipoDocumento,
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

    function agregarObservacionDocumentoBono(codBono, codTipoDocumento) {
        var observaciones = $(""#doc-observaciones"").val();

        if (observaciones.length > 0) {
            $.ajax({
                url: ""AgregarObservaciones"",
                type: ""POST"",
                data: { CodBono: codBono, CodTipoDocumento: codTipoDocumento, Observacion: observaciones },
                async: false,
                success: function (result) {
                    if (result.esValido == 1) {
                        cargarObservacionDocumentoBono(codBono, codTipoDocumento);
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


    //Documento Pago
    function SeleccionarDocumento(e) {
        e.preventDefault();
        $(""#filePago"").click();
    }

    function SeleccionarArchivo(codPrestacion) {
        var filename = $(""#filePago"").val().split('\\').pop();
        SubirDocumento(codPrestacion);
    }

    function SubirDocumento(codPrestacion) {
        if (window.FormData !== undefined) {
            var fileUpload = $(""#filePago"").get(0);
            if (fileUpload.files.length == 0) {
                Alerta(""Debe seleccionar un archivo primero"", ""warning"");
                return;
            }

            var files = fileUpload.files;
            var fileData = new FormData();
            fileData.append(files[0].name, files[0]);
            fileData.append('codPrestacion', codPrestacion);

            $.ajax({
                url: '");
#nullable restore
#line (579, 22) - (579, 53) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
                 // GuardarDocumento receives a FormData whose file entry is keyed by the file's
                 // own name, plus codPrestacion; contentType and processData are false so jQuery
                 // sends it as multipart unchanged.
                 Write(Url.Action("GuardarDocumento"));

#line default
#line hidden
#nullable disable
            // On esValido 1 the page switches to the document-present layout without a reload:
            // Seleccionar is hidden, Eliminar and the viewer are shown, and AprobarPago (Notificar
            // Pago) is enabled. Any other result shows result.Mensaje in an alert.
            WriteLiteral(@"',
                type: ""POST"",
                contentType: false,
                processData: false,
                data: fileData,
                success: function (result) {
                    if (result.esValido == 1) {
                        $(""#eli-doc"").prop('disabled', false);
                        $(""#sel-doc"").prop('disabled', true);
                        swal({
                            title: 'Info',
                            text: ""Se Cargo el Documento Correctamente"",
                            type: 'success',
                            confirmButtonText: 'Aceptar',
                        });

                        $(""#btn_Seleccionar"").hide();
                        $(""#btn_Eliminar"").show();
                        $(""#verDocumento"").css(""display"", ""flex"");
                        $(""#AprobarPago"").attr(""disabled"", false);

                    }
                    else {
                        alert(result.Mensaje);
                    }
     ");
            // Transport errors show the status text; browsers without FormData get an error alert
            // and no request is made.
            WriteLiteral(@"           },
                error: function (err) {
                    alert(err.statusText);
                }
            });
        }
        else {
            Alerta(""FormData is not supported."", ""error"");
        }
    }

    function EliminarDocumento(e, codPrestacion) {
        e.preventDefault();
        if (confirm(""¿Esta seguro de eliminar el documento?"")) {
            $.get('");
#nullable restore
#line (629, 18) - (629, 53) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
             // EliminarDocumento asks for confirmation first, then sends a GET with codPrestacion
             // in the query string. On esValido 1 it reverses the upload toggles: Eliminar is
             // hidden, Seleccionar is shown, the viewer is hidden and Notificar Pago is disabled
             // again.
             Write(Url.Action("EliminarDocumento"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' + \"?codPrestacion=\" + codPrestacion, function (result) {\r\n                if (result.esValido == 1) {\r\n                    $(\"#eli-doc\").prop(\'disabled\', true);\r\n                    $(\"#sel-doc\").prop(\'disabled\', false);\r\n\r\n                    swal({\r\n                        title: \'Info\',\r\n                        text: \"Se Elimino el Documento Correctamente\",\r\n                        type: \'success\',\r\n                        confirmButtonText: \'Aceptar\',\r\n                    });\r\n\r\n                    $(\"#btn_Eliminar\").hide();\r\n                    $(\"#btn_Seleccionar\").show();\r\n                    $(\"#verDocumento\").css(\"display\", \"none\");\r\n                    $(\"#AprobarPago\").attr(\"disabled\", true);\r\n                }\r\n                else {\r\n                    Alerta(result.Mensaje, \"warning\");\r\n                }\r\n            });\r\n        }\r\n    }\r\n\r\n    function VerDocumentoPago(codPrestacion) {\r\n        var url = \'");
#nullable restore
#line (660, 17) - (660, 57) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            // VerDocumentoPago appends codPrestacion to the CargarDocumentoPago URL and opens it
            // in a new tab.
            Write(Url.Action("CargarDocumentoPago"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\';\r\n        url += \"?codPrestacion=\" + codPrestacion;\r\n        window.open(url, \'_blank\');\r\n    }\r\n\r\n    function NotificarPago(codPrestacion) {\r\n        var data = {\r\n            codPrestacion: codPrestacion\r\n        };\r\n        $.ajax({\r\n            method: \"POST\",\r\n            url: \"");
#nullable restore
#line (666, 17) - (666, 50) "/Areas/PE/Views/Bono/_TabSolicitudBono.cshtml"
            // NotificarPago POSTs synchronously and reloads the page when esValido is truthy, so
            // the server re-renders the tab with the new state code; otherwise it shows
            // result.mensaje.
            Write(Url.Action("NotificarPago"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@""",
            data: data,
            dataType: ""json"",
            async: false,
            cache: false
        }).done(function (result) {
            if (result.esValido) {
                location.reload();
            }
            else {
                alert(result.mensaje);
            }
        }).fail(function () {
            alert(""Error en el llamado ajax"");
        });
    }
</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are assigned by the framework's page activator before
        /// ExecuteAsync; their default! initialisers only satisfy nullable analysis. Url is the one
        /// ExecuteAsync reads, for every action link and script endpoint.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        /// <summary>
        /// Url.Action calls in ExecuteAsync use this helper, with the current request's route
        /// values as ambient values.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        /// <summary>
        /// The HTML helper is typed to the same SolicitudBono_M model as the page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<SolicitudBono_M> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
