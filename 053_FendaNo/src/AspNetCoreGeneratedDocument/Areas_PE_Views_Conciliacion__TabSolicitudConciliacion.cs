/*
 * Renders the request tab of a conciliation record as HTML from a Conciliacion_M model. The tab
 * holds read-only request and Legis fields, extra dates inside a form when ViewData flags a
 * payment approval, one control row per document, an observations box, an escalation table, a
 * modal and inline JavaScript. ExecuteAsync writes all of this in document order through the
 * page's output writer. A scope manager, built on first use, and a runner handle the single form
 * tag helper. The script functions call controller actions whose URLs come from Url.Action, or
 * from relative paths, and keep each document's buttons in step with the state the server
 * rendered, finding them by ids that end in the document's CodTipoDocumento.
 */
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
    #line default
    #line hidden
    #line (1,2)-(1,15) "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Web;

#line default
#line hidden
    #line (2,2)-(2,34) "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Modelo.PE;

#line default
#line hidden
#line (3,2)-(3,36) "/Areas/PE/Views/_ViewImports.cshtml"
using FendaNo.Comun.Enums;

#line default
#line hidden
#line (4,2)-(4,20) "/Areas/PE/Views/_ViewImports.cshtml"

#line default
#line hidden
#line (5,2)-(5,14) "/Areas/PE/Views/_ViewImports.cshtml"
using System;

#line default
#line hidden
    // Records a SHA-256 checksum for each source view this page is produced from: the tab view
    // itself and the area's _ViewImports. ASP.NET Core can compare them with the files on disk to
    // tell whether the page no longer matches its source. The hex strings are only hashes and
    // carry no meaning of their own.
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"dfebdc90426f8879833afd0e01ca13dc2d4390dd70a8d205900b8b04d0f02fe8", @"/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    #nullable restore
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml")]
    #pragma warning restore 1591
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Conciliacion__TabSolicitudConciliacion : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<FendaNo.Modelo.PE.Conciliacion_M>
    {
        /// <summary>
        /// Context of the tag helper element currently being rendered. The scope manager's Begin
        /// assigns it and End replaces it with the parent context, so it is only meaningful between
        /// those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// Holds a new FormTagHelper each time the payment-approval form renders; the field only
        /// lets the creation step and the Add step share the instance.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        /// <summary>
        /// Paired with the form helper on the same element. It writes out any content that other
        /// helpers on the page queued for the end of the form.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        /// <summary>
        /// Runs the helpers attached to an execution context. It is created with the page and
        /// reused for every tag helper element the page renders.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Backing store for the scope manager property below. It stays null on renders that never
        /// reach a tag helper element, that is when Model is null or the payment-approval flag is
        /// false.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // Built on first access only, and every later Begin and End pair on this page goes
                // through the same instance, which keeps the stack of nested element contexts
                // consistent.
                if (__backed__tagHelperScopeManager == null)
                {
                    // The manager is given the page's own StartTagHelperWritingScope and
                    // EndTagHelperWritingScope, so markup written inside a tag helper's body is
                    // captured into a buffer the helper can read or replace, instead of going
                    // straight to the response.
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole tab top to bottom. Literal markup goes out unencoded through
        /// WriteLiteral. Values from Model, ViewData or the loop items go through Write or
        /// WriteAttributeValue, which HTML-encode strings, while IHtmlContent results such as the
        /// anti-forgery token and action links are written as they are. The awaits occur only
        /// around the form tag helper, so the rest of the output is written synchronously.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#nullable restore
#line (1,2)-(1,89) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
  
	// Captured once at the top. The document section further down is gated on this list being
	// non-null, not on the Model check that guards the request fields.
	var modelDocumentos = Model.Documentos;

#line default
#line hidden
#nullable disable
            // Page-local styles. docOk, docFail and docDefault give the 50px status button its
            // green, red or gray state, and both the server branches and the script functions
            // switch between these three classes. divCriterios and menuCriterios size the Validar
            // dropdown and its criteria list. The menuAprobar classes build a fixed round badge
            // near the lower right corner of the viewport.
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

");
#nullable restore
#line (63,2)-(63,11) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
 // The request block, the Legis block and the payment-approval form render only when a model was
 // passed. The document list, observations box, escalation table, modal and script that follow lie
 // outside this block and render either way.
 if (Model != null) {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"	<div class=""form-row mb-4"">
		<div class=""form-group col-md-12"">
			<label><strong>Información de la Solicitud</strong></label>
		</div>
	</div>
");
            // Each field below is a read-only text input whose value attribute is written in three
            // steps: BeginWriteAttribute writes the name and the opening quote,
            // WriteAttributeValue writes the encoded value, and EndWriteAttribute closes the
            // quote. The numeric arguments are character offsets and lengths in the view source,
            // used for instrumentation, and they do not change the HTML.
            WriteLiteral(@"	<div class=""form-row mb-4"">
		<div class=""form-group col-md-4"">
			<label for=""CodConciliacion"">Código Conciliacion</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 2075, "\"", 2105, 1);
#nullable restore
#line (80,26)-(80,48) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// When an attribute has a single dynamic part, Razor leaves the whole attribute out if that part
// is null, so a null CodConciliacion gives an input with no value attribute at all rather than
// value="".
WriteAttributeValue("", 2083, Model.CodConciliacion, 2083, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""FechaCreacion"">Fecha Solicitud</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 2262, "\"", 2310, 1);
#nullable restore
#line (84,26)-(84,66) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// ToShortDateString formats by the current thread culture, so whether the day or the month comes
// first depends on the server's culture settings, not on the browser's.
WriteAttributeValue("", 2270, Model.FechaCreacion.ToShortDateString(), 2270, 40, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""FechaRadicado"">Estado Solicitud</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 2468, "\"", 2501, 1);
#nullable restore
#line (88,26)-(88,57) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 2476, Model.EstadoConciliacion, 2476, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
#nullable restore
#line (90,3)-(90,32) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	// The radicado row appears only once FechaRadicado has a value, so a request that has not been
	// filed shows neither the number field nor the date field.
	if (Model.FechaRadicado.HasValue)
	{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"		<div class=""form-row mb-4"">
			<div class=""form-group col-md-6"">
				<label for=""NumeroRadicado"">Numero Radicado</label>
				<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 2746, "\"", 2775, 1);
#nullable restore
#line (94,27)-(94,48) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 2754, Model.NumeroRadicado, 2754, 21, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
			</div>
			<div class=""form-group col-md-6"">
				<label for=""FechaRadicado"">Fecha Radicado</label>
				<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 2935, "\"", 3027, 1);
#nullable restore
#line (97,27)-(97,162) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// A missing date becomes an empty string, not null, so here the value attribute is still written,
// as value="", unlike the omitted attribute a null model value gives.
WriteAttributeValue("", 2943, Model.FechaRadicado.HasValue ? Model.FechaRadicado.Value.ToShortDateString() : "", 2943, 84, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t\t</div>\r\n\t\t</div>\r\n");
#nullable restore
#line (99,3)-(99,4) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	}

#line default
#line hidden
#nullable disable
            WriteLiteral(@"	<div class=""form-row mb-4"">
		<div class=""form-group col-md-12"">
			<label><strong>Información Legis</strong></label>
		</div>
	</div>
");
            // Legis block: consecutive number, state and assignment date, followed by zone,
            // assigned lawyer and claimant's representative in the next row.
            WriteLiteral(@"	<div class=""form-row mb-3"">
		
		<div class=""form-group col-md-4"">
			<label for=""ConsecutivoLegis"">Consecutivo Legis</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3383, "\"", 3414, 1);
#nullable restore
#line (111,27)-(111,58) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 3391, Model.ConsecutivoLegis, 3391, 23, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""EstadoLegis"">Estado Legis</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3566, "\"", 3592, 1);
#nullable restore
#line (115,27)-(115,52) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 3574, Model.EstadoLegis, 3574, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""FechaAsigLegis"">Fecha Asignación Legis</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 3757, "\"", 3851, 1);
#nullable restore
#line (119,27)-(119,151) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Same pattern as the filing date: FechaAsigLegis without a value yields an empty string and an
// empty but present value attribute.
WriteAttributeValue("", 3765, Model.FechaAsigLegis.HasValue ? Model.FechaAsigLegis.Value.ToShortDateString() : "", 3765, 86, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
            WriteLiteral(@"	<div class=""form-row mb-3"">
		<div class=""form-group col-md-4"">
			<label for=""Zona"">Zona</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4029, "\"", 4048, 1);
#nullable restore
#line (127,27)-(127,41) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 4037, Model.Zona, 4037, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""AbogadoAsignado"">Abogado Asignado</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4208, "\"", 4238, 1);
#nullable restore
#line (131,27)-(131,58) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 4216, Model.AbogadoAsignado, 4216, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""ApoderadoDemandante"">Apoderado Demandante</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4406, "\"", 4440, 1);
#nullable restore
#line (135,27)-(135,62) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// ApoderadoDemandante is shown here and again in the claimant row below under a longer label; both
// inputs read the same property, so they always show the same text.
WriteAttributeValue("", 4414, Model.ApoderadoDemandante, 4414, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
            WriteLiteral(@"	<div class=""form-row mb-3"">
		<div class=""form-group col-md-4"">
			<label for=""ValorMora"">Valor Mora</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4629, "\"", 4653, 1);
#nullable restore
#line (143,27)-(143,48) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 4637, Model.ValorMora, 4637, 16, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""ValorConciliado"">Valor Conciliado (Total)</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 4821, "\"", 4851, 1);
#nullable restore
#line (147,27)-(147,58) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 4829, Model.ValorConciliado, 4829, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""PorcentajeConciliado"">Porcentaje Conciliación</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5023, "\"", 5058, 1);
#nullable restore
#line (151,27)-(151,62) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 5031, Model.PorcentajeConciliado, 5031, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
            // Claimant row: name, identity document number, and the representative again.
            WriteLiteral(@"	<div class=""form-row mb-3"">
		<div class=""form-group col-md-4"">
			<label for=""NombreDemandante"">Nombre Demandante</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5261, "\"", 5292, 1);
#nullable restore
#line (159,27)-(159,58) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 5269, Model.NombreDemandante, 5269, 23, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""NumeroDocDemandante"">Numero Documento Demandante</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5467, "\"", 5501, 1);
#nullable restore
#line (163,27)-(163,62) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 5475, Model.NumeroDocDemandante, 5475, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""ApoderadoDemandante"">Apoderado Demandante / Convocante</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5682, "\"", 5716, 1);
#nullable restore
#line (167,27)-(167,62) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 5690, Model.ApoderadoDemandante, 5690, 26, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
            // Resolution row. Resolucion, FechaResolucion and RadicadoExpediente are written
            // exactly as the model holds them, with no formatting call, unlike the dates above
            // that go through ToShortDateString.
            WriteLiteral(@"	<div class=""form-row mb-3"">
		<div class=""form-group col-md-4"">
			<label for=""Resolucion"">Resolucion de Cesantias</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5919, "\"", 5944, 1);
#nullable restore
#line (175,27)-(175,44) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 5927, Model.Resolucion, 5927, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""FechaResolucion"">Fecha Resolucion Cesantias</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6114, "\"", 6144, 1);
#nullable restore
#line (179,27)-(179,52) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 6122, Model.FechaResolucion, 6122, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
		</div>
		<div class=""form-group col-md-4"">
			<label for=""RadicadoExpediente"">Radicado Expediente</label>
			<input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6310, "\"", 6343, 1);
#nullable restore
#line (183,27)-(183,56) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 6318, Model.RadicadoExpediente, 6318, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n\t\t</div>\r\n\t</div>\r\n");
#nullable restore
#line (185,3)-(185,64) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	// Unboxing cast: the controller must store a bool under EsAprobacionPago for every request
	// that renders this tab with a model. A missing key yields null, and the cast then throws
	// instead of reading as false.
	if ((bool)ViewData["EsAprobacionPago"])
	{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"		<div class=""form-row mb-4"">
			<div class=""form-group col-md-12"">
				<label><strong>Datos Adicionales del proceso</strong></label>
			</div>
		</div>
");
            // The extra dates sit inside a form element handled by tag helpers; the hf-body div
            // around it is plain markup.
            WriteLiteral("\t\t<div class=\"hf-body\">\r\n\t\t\t");
            // Opens the form's tag helper scope. The lambda passed here is the element's child
            // content and is not run now, only when the output content is requested below. The id
            // string only distinguishes this element within the page.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "dfebdc90426f8879833afd0e01ca13dc2d4390dd70a8d205900b8b04d0f02fe820968", async() => {
                // Five read-only inputs carry the flatpickr-input and active classes but are
                // marked readonly, so their values are display only. Each value is written exactly
                // as the model holds it.
                WriteLiteral(@"
				<div class=""form-row mb-3"">
					<div class=""form-group col-md-4"">
						<label for=""ConsecutivoLegis"">Fecha Ejecutoria (Aclaratoria)</label>
						<input type=""text"" class=""form-control flatpickr-input active""");
                BeginWriteAttribute("value", " value=\"", 6837, "\"", 6868, 1);
#nullable restore
#line (200,33)-(200,64) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 6845, Model.FechaEjecutoria2, 6845, 23, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" readonly>
					</div>
					<div class=""form-group col-md-4"">
						<label for=""EstadoLegis"">Fecha Autoaclaratoria</label>
						<input type=""text"" class=""form-control flatpickr-input active""");
                BeginWriteAttribute("value", " value=\"", 7064, "\"", 7099, 1);
#nullable restore
#line (204,33)-(204,68) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 7072, Model.FechaAutoAclaratoria, 7072, 27, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" readonly>
					</div>
					<div class=""form-group col-md-4"">
						<label for=""FechaAsigLegis"">Fecha Solicitud Cumplimiento </label>
						<input type=""text"" class=""form-control flatpickr-input active""");
                BeginWriteAttribute("value", " value=\"", 7306, "\"", 7347, 1);
#nullable restore
#line (208,33)-(208,74) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 7314, Model.FechaSolicitudCumplimiento, 7314, 33, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" readonly>
					</div>
					<div class=""form-group col-md-4"">
						<label for=""NombreDemandante"">Fecha Pago Preacta</label>
						<input type=""text"" class=""form-control flatpickr-input active""");
                BeginWriteAttribute("value", " value=\"", 7545, "\"", 7576, 1);
#nullable restore
#line (212,33)-(212,64) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 7553, Model.FechaPagoPreActa, 7553, 23, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(@" readonly>
					</div>
					<div class=""form-group col-md-4"">
						<label for=""NombreDemandante"">Fecha Pago Galbedex</label>
						<input type=""text"" class=""form-control flatpickr-input active""");
                BeginWriteAttribute("value", " value=\"", 7772, "\"", 7801, 1);
#nullable restore
#line (216,33)-(216,65) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 7780, Model.FechaPagoGalbedex, 7780, 21, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(" readonly>\r\n\t\t\t\t\t</div>\r\n\t\t\t\t</div>\r\n\t\t\t");
            }
            );
            // CreateTagHelper builds each helper through the page's tag helper factory, which
            // fills in its services and view context. Adding both helpers to the context before
            // RunAsync is what attaches them to this form element.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            // Runs Init and then ProcessAsync on each added helper in their Order sequence,
            // letting them change the form tag's attributes and content before it is written.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // If no helper replaced the content, SetOutputContentAsync runs the child-content
            // lambda above inside a writing scope, so the five date inputs end up inside the
            // form's output.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // Writes the finished element: start tag with its attributes, pre-content, content,
            // post-content and end tag.
            Write(__tagHelperExecutionContext.Output);
            // Pops this element's context. The value returned is the parent context, which is null
            // here because the form is not nested inside another tag helper element.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n\t\t</div>\r\n");
#nullable restore
#line (223,3)-(223,4) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	}

#line default
#line hidden
#nullable disable
#nullable restore
#line (224,2)-(224,3) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line (226,2)-(226,17) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
 // An empty but non-null document list still prints the Documentos heading, with no rows under it.
 if (modelDocumentos != null)
{

#line default
#line hidden
#nullable disable
            WriteLiteral(@"	<div class=""form-row mb-4"">
		<div class=""form-group col-md-12"">
			<label><strong>Documentos</strong></label>
		</div>
	</div>
");
#nullable restore
#line (232,3)-(232,37) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	// One input-group row per document. Every client-side id in the row ends in
	// item.CodTipoDocumento; for code 7 they are file7, valObli7, btnProp7, spanProp7,
	// btn_Eliminar_7, btn_Seleccionar_7 and btn_Validar_7. The script functions rebuild those ids
	// from the code alone, so each document in the list needs a distinct CodTipoDocumento.
	foreach (var item in modelDocumentos)
	{

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t<div class=\"input-group mb-4\">\r\n");
#nullable restore
#line (234,3)-(234,70) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			// "disabled" when the document has no stored file, meaning Existe is anything but 1,
			// and an empty string otherwise. It is written raw into the tags of the Validar
			// button, the observations button and the view link; an empty string adds nothing to
			// them.
			string hidden = item.Existe == 1 ? "" : "disabled";

#line default
#line hidden
#nullable disable
            // The real file input sits in a d-none div. The visible Seleccionar button clicks it
            // through SeleccionarDocumento, and its onchange handler starts the upload.
            WriteLiteral("\r\n\r\n\t\t\t<div class=\"d-none\" style=\"width: 100%\">\r\n\t\t\t\t<input class=\"form-control\"");
            BeginWriteAttribute("id", " id=\"", 8268, "\"", 8318, 1);
#nullable restore
#line (238,34)-(238,80) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 8273, "file" + item.CodTipoDocumento, 8273, 45, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" type=\"file\" name=\"file\" accept=\".pdf\"");
            // onchange is built from five parts: the literals around two encoded codes, the second
            // code with a leading space. CodConciliacion 10 and CodTipoDocumento 7 give
            // onchange="SeleccionarArchivo(10, 7);". The codes are placed unquoted in the call.
            BeginWriteAttribute("onchange", " onchange=\"", 8357, "\"", 8434, 5);
            WriteAttributeValue("", 8368, "SeleccionarArchivo(", 8368, 19, true);
#nullable restore
#line (238,187)-(238,208) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 8387, item.CodConciliacion, 8387, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8408, ",", 8408, 1, true);
#nullable restore
#line (238,231)-(238,255) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 8409, item.CodTipoDocumento, 8410, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 8432, ");", 8432, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t</div>\r\n\t\t\t<input type=\"hidden\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8493, "\"", 8520, 1);
#nullable restore
#line (240,48)-(240,71) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Puts the raw EsObligatorio value into the page as a hidden input whose id is valObli followed by
// the document code, where scripts can read it by id.
WriteAttributeValue("", 8501, item.EsObligatorio, 8501, 19, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 8521, "\"", 8574, 1);
#nullable restore
#line (240,72)-(240,125) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 8526, "valObli" + item.CodTipoDocumento, 8526, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n\t\t\t<input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("value", " value=\"", 8631, "\"", 8708, 1);
#nullable restore
#line (241,47)-(241,147) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Required documents get a leading asterisk: EsObligatorio "S" with TipoDocumento "Acta" shows
// "*Acta". Any other value, including lower-case "s" or null, shows the name alone.
WriteAttributeValue("", 8639, (item.EsObligatorio == "S" ? "*" : "") + item.TipoDocumento, 8639, 69, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly />\r\n\r\n");
#nullable restore
#line (244,4)-(244,62) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			// The status colour is taken from all of the document's criteria, across every phase,
			// while the Validar menu further down lists only the current phase's criteria.
			bool hayCriterios = item.Criterios.Any();

#line default
#line hidden
#nullable disable
#nullable restore
#line (245,4)-(245,72) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			// Worked cases: criteria "S","S" give green; "S","N" give red; "S" and null give gray,
			// because they are not all "S" and none is "N"; an empty list gives gray, because
			// hayCriterios guards both flags and All on an empty list would otherwise return true.
			bool itemsCumplen = hayCriterios && item.Criterios.All(x => x.Cumple == "S");

#line default
#line hidden
#nullable disable
#nullable restore
#line (246,4)-(246,74) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			bool itemsNoCumplen = hayCriterios && item.Criterios.Any(x => x.Cumple == "N");

#line default
#line hidden
#nullable disable
#nullable restore
#line (248,4)-(248,19) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			// Green is tested first, so a document whose criteria are all "S" never reaches the
			// red test. The three branches differ only in the button's class and the span's icon
			// classes, and the gray branch gives the span no classes at all.
			if (itemsCumplen) {

#line default
#line hidden
#nullable disable
            // btnProp and spanProp plus the code are the ids that actualizarCriterio and
            // EliminarDocumento later restyle without reloading the page.
            WriteLiteral("\t\t\t\t\t<div class=\"input-group-append\">\r\n\t\t\t\t\t\t<button class=\"btn docOk\"");
            BeginWriteAttribute("id", " id=\"", 9059, "\"", 9112, 1);
#nullable restore
#line (250,27)-(250,79) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9064, "btnProp" + item.CodTipoDocumento, 9064, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\t<span class=\"far fa-check-square fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 9173, "\"", 9227, 1);
#nullable restore
#line (251,60)-(251,113) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9178, "spanProp" + item.CodTipoDocumento, 9178, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n\t\t\t\t\t\t</button>\r\n\t\t\t\t\t</div>\r\n");
#nullable restore
#line (254,4)-(254,38) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			} else if (itemsNoCumplen) {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t<div class=\"input-group-append\">\r\n\t\t\t\t\t\t<button class=\"btn docFail\"");
            BeginWriteAttribute("id", " id=\"", 9382, "\"", 9435, 1);
#nullable restore
#line (256,27)-(256,79) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9387, "btnProp" + item.CodTipoDocumento, 9387, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\t<span class=\"far fa-times-circle fa-2x text-white\"");
            BeginWriteAttribute("id", " id=\"", 9496, "\"", 9550, 1);
#nullable restore
#line (257,61)-(257,114) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9501, "spanProp" + item.CodTipoDocumento, 9501, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n\t\t\t\t\t\t</button>\r\n\t\t\t\t\t</div>\r\n");
#nullable restore
#line (260,4)-(260,11) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			} else {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t<div class=\"input-group-append\">\r\n\t\t\t\t\t\t<button class=\"btn docDefault\"");
            BeginWriteAttribute("id", " id=\"", 9690, "\"", 9743, 1);
#nullable restore
#line (262,29)-(262,81) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9695, "btnProp" + item.CodTipoDocumento, 9695, 48, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\t<span");
            BeginWriteAttribute("id", " id=\"", 9759, "\"", 9813, 1);
#nullable restore
#line (263,34)-(263,87) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 9764, "spanProp" + item.CodTipoDocumento, 9764, 49, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("></span>\r\n\t\t\t\t\t\t</button>\r\n\t\t\t\t\t</div>\r\n");
#nullable restore
#line (266,4)-(266,5) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
			}

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t<div class=\"input-group-append\">\r\n");
#nullable restore
#line (268,4)-(268,21) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
				// Starting state of the file buttons. With a stored file, Eliminar is visible and
				// Seleccionar is hidden by display:none; without one, the reverse. Both buttons
				// are always rendered so that SubirDocumento and EliminarDocumento can simply show
				// or hide them by id.
				if (item.Existe == 1) {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t<button class=\"btn\" style=\"background-color: red; height: 45.5px; width: 150px; color: #ffffff\"");
            BeginWriteAttribute("id", " id=\"", 10039, "\"", 10079, 2);
            WriteAttributeValue("", 10044, "btn_Eliminar_", 10044, 13, true);
#nullable restore
#line (270,161)-(270,183) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10057, item.CodTipoDocumento, 10057, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Built as EliminarDocumento(event, 10, 7) for conciliation 10 and document type 7.
            // The event argument lets the handler cancel the button's default action before asking
            // for confirmation.
            BeginWriteAttribute("onclick", " onclick=\"", 10080, "\"", 10161, 5);
            WriteAttributeValue("", 10090, "EliminarDocumento(event,", 10090, 24, true);
#nullable restore
#line (270,226)-(270,243) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10114, item.CodConciliacion, 10115, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10136, ",", 10136, 1, true);
#nullable restore
#line (270,265)-(270,289) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10137, item.CodTipoDocumento, 10138, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10160, ")", 10160, 1, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\tEliminar\r\n\t\t\t\t\t\t</button>\r\n");
            WriteLiteral("\t\t\t\t\t\t<button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px; display:none\"");
            BeginWriteAttribute("name", " name=\"", 10302, "\"", 10329, 1);
#nullable restore
#line (274,269)-(274,292) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10309, item.NombreOriginal, 10309, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 10330, "\"", 10373, 2);
            WriteAttributeValue("", 10335, "btn_Seleccionar_", 10335, 16, true);
#nullable restore
#line (274,319)-(274,341) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10351, item.CodTipoDocumento, 10351, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Only the document code is passed, because the handler just clicks the matching
            // hidden file input. The conciliation code reaches the upload later, through that
            // input's onchange.
            BeginWriteAttribute("onclick", " onclick=\"", 10374, "\"", 10436, 3);
            WriteAttributeValue("", 10384, "SeleccionarDocumento(event,", 10384, 27, true);
#nullable restore
#line (274,403)-(274,427) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10411, item.CodTipoDocumento, 10412, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10434, ");", 10434, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\tSeleccionar\r\n\t\t\t\t\t\t</button>\r\n");
#nullable restore
#line (279,5)-(279,11) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
				} else {

#line default
#line hidden
#nullable disable
            // Same two buttons for a document with no stored file: Eliminar starts hidden and
            // Seleccionar visible, with the same ids and handlers as above.
            WriteLiteral("\t\t\t\t\t\t<button class=\"btn\" style=\"background-color: red; height: 45.5px; width: 150px; color: #ffffff; display: none\"");
            BeginWriteAttribute("id", " id=\"", 10620, "\"", 10660, 2);
            WriteAttributeValue("", 10625, "btn_Eliminar_", 10625, 13, true);
#nullable restore
#line (281,163)-(281,185) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10638, item.CodTipoDocumento, 10638, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 10661, "\"", 10742, 5);
            WriteAttributeValue("", 10671, "EliminarDocumento(event,", 10671, 24, true);
#nullable restore
#line (281,228)-(281,245) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10695, item.CodConciliacion, 10696, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10717, ",", 10717, 1, true);
#nullable restore
#line (281,267)-(281,291) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10718, item.CodTipoDocumento, 10719, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 10741, ")", 10741, 1, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\tEliminar\r\n\t\t\t\t\t\t</button>\r\n");
            WriteLiteral("\t\t\t\t\t\t<button class=\"btn\" style=\"background-color: #ffffff; height: 45.5px; width: 150px;\"");
            BeginWriteAttribute("name", " name=\"", 10870, "\"", 10897, 1);
#nullable restore
#line (285,271)-(285,294) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10877, item.NombreOriginal, 10877, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 10898, "\"", 10941, 2);
            WriteAttributeValue("", 10903, "btn_Seleccionar_", 10903, 16, true);
#nullable restore
#line (285,321)-(285,343) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 10919, item.CodTipoDocumento, 10919, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("onclick", " onclick=\"", 10942, "\"", 11004, 3);
            WriteAttributeValue("", 10952, "SeleccionarDocumento(event,", 10952, 27, true);
#nullable restore
#line (285,405)-(285,429) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 10979, item.CodTipoDocumento, 10980, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 11002, ");", 11002, 2, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n\t\t\t\t\t\t\tSeleccionar\r\n\t\t\t\t\t\t</button>\r\n");
#nullable restore
#line (290,4)-(290,5) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
					}

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t</div>\r\n");
            // Validar dropdown: a button that toggles a Bootstrap dropdown listing the current
            // phase's criteria, each with a Si/NO radio pair.
            WriteLiteral(@"				<div class=""input-group-append"">

					<div class=""dropdown divCriterios"">
						<button class=""btn"" style=""background-color: #ffffff; height: 45.5px; width: 150px;""");
            BeginWriteAttribute("name", " name=\"", 11239, "\"", 11266, 1);
#nullable restore
#line (295,100)-(295,123) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 11246, item.NombreOriginal, 11246, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("id", " id=\"", 11267, "\"", 11306, 2);
            WriteAttributeValue("", 11272, "btn_Validar_", 11272, 12, true);
#nullable restore
#line (295,150)-(295,172) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 11284, item.CodTipoDocumento, 11284, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\" ");
#nullable restore
#line (295,213)-(295,220) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// The hidden string lands here as a bare attribute. Without a stored file the button is rendered
// disabled and the criteria menu cannot be opened; SubirDocumento enables it after an upload and
// EliminarDocumento disables it again.
Write(hidden);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n\t\t\t\t\t\t\tValidar\r\n\t\t\t\t\t\t</button>\r\n\r\n");
#nullable restore
#line (298,6)-(298,95) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
						if (item.Criterios != null || item.Criterios.Any()) {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t\t<ul class=\"dropdown-menu menuCriterios\" aria-labelledby=\"dropdownMenu\">\r\n\t\t\t\t\t\t\t\t<li class=\"text-bold\">");
#nullable restore
#line (300,31)-(300,66) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// The menu's title is always the name of the ValidacionDocumentos entry of FasesEnum, whatever
// phase Model.FaseActual holds.
Write(FasesEnum.ValidacionDocumentos.Nombre);

#line default
#line hidden
#nullable disable
            WriteLiteral("</li>\r\n\r\n");
#nullable restore
#line (302,11)-(302,120) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
								// Only criteria whose Fase equals the current phase id are listed.
								// Where is deferred, so the filter runs as the foreach walks it,
								// and a phase with no criteria gives a menu holding just the
								// title.
								var data = item.Criterios.Where(x => x.Fase == Model.FaseActual.Id);

#line default
#line hidden
#nullable disable
#nullable restore
#line (303,11)-(303,47) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
								foreach (var criterio in data)
								{

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t\t\t\t\t<li class=\"row\">\r\n\t\t\t\t\t\t\t\t\t\t\t<div class=\"col-sm-6 form-group form-check\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t<label class=\"FormaEtiquetaOpcional\">");
#nullable restore
#line (308,48)-(308,70) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(criterio.Criterio);

#line default
#line hidden
#nullable disable
            WriteLiteral("</label>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<label class=\"form-check-label\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t<input type=\"radio\"");
            BeginWriteAttribute("name", "\r\n\t\t\t\t\t\t\t\t   \tname=\"", 12031, "\"", 12129, 1);
#nullable restore
#line (311,27)-(311,98) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Both radios of one criterion share the name optcriterio- followed by the document code and the
// criterion code, for example optcriterio-712 for document 7 and criterion 12, so the browser lets
// only one of Si and NO be selected for that criterion.
WriteAttributeValue("", 12051, "optcriterio-"+criterio.CodTipoDocumento+criterio.CodCriterio, 12051, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n\t\t\t\t\t\t\t\t   \tvalue=\"true\"");
            // onchange is built from ten parts: literal commas and a closing "true);" sit between
            // the four encoded codes, giving for example actualizarCriterio(10, 7, 12, 2, true).
            // The Si radio always passes true and the NO radio always passes false, matching their
            // value attributes.
            BeginWriteAttribute("onchange", "\r\n\t\t\t\t\t\t\t\t   \tonchange=\"", 12156, "\"", 12299, 10);
            WriteAttributeValue("", 12180, "actualizarCriterio(", 12180, 19, true);
#nullable restore
#line (313,18)-(313,59) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 12199, criterio.CodConciliacion, 12199, 25, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12224, ",", 12224, 1, true);
#nullable restore
#line (313,85)-(313,125) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12225, criterio.CodTipoDocumento, 12226, 26, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12252, ",", 12252, 1, true);
#nullable restore
#line (313,127)-(313,161) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12253, criterio.CodCriterio, 12254, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12275, ",", 12275, 1, true);
#nullable restore
#line (313,163)-(313,182) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12276, criterio.Fase, 12277, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12291, ",", 12291, 1, true);
            WriteAttributeValue(" ", 12292, "true);", 12293, 7, true);
            EndWriteAttribute();
            WriteLiteral("\r\n\t\t\t\t\t\t\t\t   \t");
#nullable restore
#line (315,8)-(315,50) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Si is pre-selected when Cumple is "S" and NO when it is "N". Any other Cumple, such as null,
// leaves both radios clear, which is also the case that leaves the status button gray.
Write(criterio.Cumple == "S" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(" /> Si\r\n\t\t\t\t\t\t\t\t\t\t\t\t</label>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<label class=\"form-check-label\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t<input type=\"radio\"");
            BeginWriteAttribute("name", "\r\n\t\t\t\t\t\t\t\t   \tname=\"", 12474, "\"", 12572, 1);
#nullable restore
#line (318,27)-(318,98) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 12494, "optcriterio-"+criterio.CodTipoDocumento+criterio.CodCriterio, 12494, 78, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral("\r\n\t\t\t\t\t\t\t\t   \tvalue=\"false\"");
            BeginWriteAttribute("onchange", "\r\n\t\t\t\t\t\t\t\t   \tonchange=\"", 12600, "\"", 12744, 10);
            WriteAttributeValue("", 12624, "actualizarCriterio(", 12624, 19, true);
#nullable restore
#line (320,18)-(320,59) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 12643, criterio.CodConciliacion, 12643, 25, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12668, ",", 12668, 1, true);
#nullable restore
#line (320,85)-(320,125) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12669, criterio.CodTipoDocumento, 12670, 26, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12696, ",", 12696, 1, true);
#nullable restore
#line (320,127)-(320,161) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12697, criterio.CodCriterio, 12698, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12719, ",", 12719, 1, true);
#nullable restore
#line (320,163)-(320,182) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 12720, criterio.Fase, 12721, 14, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 12735, ",", 12735, 1, true);
            WriteAttributeValue(" ", 12736, "false);", 12737, 8, true);
            EndWriteAttribute();
            WriteLiteral("\r\n\t\t\t\t\t\t\t\t   \t");
#nullable restore
#line (322,8)-(322,51) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(criterio.Cumple == "N" ? "checked" : string.Empty);

#line default
#line hidden
#nullable disable
            WriteLiteral(" /> NO\r\n\t\t\t\t\t\t\t\t\t\t\t\t</label>\r\n\t\t\t\t\t\t\t\t\t\t\t</div>\r\n\t\t\t\t\t\t\t\t\t\t</li>\r\n");
#nullable restore
#line (326,6)-(326,7) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
								}

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t\t</ul>\r\n");
#nullable restore
#line (328,6)-(328,12) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
						}

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t</div>\r\n\t\t\t\t</div>\r\n");
            // Opens the observations modal for this document. It carries the same hidden string,
            // so it stays disabled while the document has no stored file.
            WriteLiteral("\r\n\t\t\t<button class=\"btn\" style=\"background-color: #007bff; height: 45.5px\" dropdown-toggle\"");
            BeginWriteAttribute("name", " name=\"", 13045, "\"", 13072, 1);
#nullable restore
#line (338,94)-(338,117) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 13052, item.NombreOriginal, 13052, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"");
            BeginWriteAttribute("onclick", " onclick=\"", 13139, "\"", 13238, 5);
            WriteAttributeValue("", 13149, "mostrarObservacionesDocumentoConciliacion(", 13149, 42, true);
#nullable restore
#line (338,222)-(338,243) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue("", 13191, item.CodConciliacion, 13191, 21, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13212, ",", 13212, 1, true);
#nullable restore
#line (338,260)-(338,284) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
WriteAttributeValue(" ", 13213, item.CodTipoDocumento, 13214, 22, false);

#line default
#line hidden
#nullable disable
            WriteAttributeValue("", 13236, ");", 13236, 2, true);
            EndWriteAttribute();
            WriteLiteral(" ");
#nullable restore
#line (338,287)-(338,294) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(hidden);

#line default
#line hidden
#nullable disable
            WriteLiteral(">\r\n\t\t\t\t<i class=\"far far fa-edit fa-lg text-white\"> </i>\r\n\t\t\t</button>\r\n\t\t\t<div class=\"input-group-append\">\r\n\t\t\t\t<a");
            BeginWriteAttribute("href", " href=\"", 13362, "\"", 13482, 1);
#nullable restore
#line (341,10)-(341,120) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Links to the CargarDocumento action of the current controller, with both codes as route values.
// When no file exists, the hidden string puts disabled on the anchor tag.
WriteAttributeValue("", 13369, Url.Action("CargarDocumento", new { codConciliacion = item.CodConciliacion, codTipoDocumento = item.CodTipoDocumento }), 13369, 113, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" class=\"btn\" style=\"background-color: black\" ");
#nullable restore
#line (341,175)-(341,182) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(hidden);

#line default
#line hidden
#nullable disable
            WriteLiteral(@">
					<i class=""far fa-eye fa-lg text-white""></i>
				</a>
			</div>

		</div>
");
#nullable restore
#line (347,3)-(347,4) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
	}

#line default
#line hidden
#nullable disable
#nullable restore
#line (348,2)-(348,3) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
}

#line default
#line hidden
#nullable disable
            // The observations textarea is always rendered, outside the model check, and starts
            // empty because it is not bound to any model value.
            WriteLiteral(@"
<div class=""form-group col-md-12"">
	<label for=""obsFM"">Observaciones</label>
	<textarea class=""form-control"" id=""obsFM"" name=""obsFM"" rows=""3""></textarea>
</div>

");
#nullable restore
#line (354,2)-(354,31) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
 // The escalation table is shown only when Model.Escalamiento has at least one entry.
 if (Model.Escalamiento.Any()) {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"	<div class=""table-responsive mb-4 mt-4"">
		<table id=""default-noordering"" class=""table table-hover"" style=""width:100%"">
			<thead>
				<tr>
					<th>Código Escalamiento</th>
					<th>Estado</th>
					<th>Observación</th>
					<th>Acción</th>
				</tr>
			</thead>
			<tbody>
");
#nullable restore
#line (369,4)-(369,44) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
				foreach (var item in Model.Escalamiento) {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t<td>");
#nullable restore
#line (371,13)-(371,44) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(item.CodEscalamiento);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n\t\t\t\t\t\t<td>");
#nullable restore
#line (372,13)-(372,32) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(item.EstadoEsc);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n\t\t\t\t\t\t<td>");
#nullable restore
#line (373,13)-(373,36) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(item.Observaciones);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n\r\n");
#nullable restore
#line (375,5)-(375,33) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
						// Only escalations with CodEstadoEscalamiento 4 get a working link, to the
						// Editar action of the Escalamiento controller with the escalation id and
						// soloConsulta set to true. Every other state shows the same text without
						// a link.
						if (item.CodEstadoEscalamiento == 4) {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t\t");
#nullable restore
#line (377,9)-(377,94) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(Html.ActionLink("Ver Escalamiento", "Editar", "Escalamiento", new { id = item.CodEscalamiento, soloConsulta = true }));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\t\t\t\t\t\t\t</td>\r\n");
#nullable restore
#line (379,5)-(379,11) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
						} else {

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t\t\t\t\t<td>Ver Escalamiento</td>\r\n");
#nullable restore
#line (381,5)-(381,6) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
						}

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n\t\t\t\t\t</tr>\r\n");
#nullable restore
#line (384,4)-(384,5) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
				}

#line default
#line hidden
#nullable disable
            WriteLiteral("\t\t\t</tbody>\r\n\t\t</table>\r\n\t</div>\r\n");
#nullable restore
#line (387,2)-(387,3) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
}

#line default
#line hidden
#nullable disable
            // A single modal serves every document. Its row-observaciones div is refilled by
            // cargarObservacionDocumentoConciliacion each time the modal is opened, so it always
            // shows the observations of the document whose button was clicked last.
            WriteLiteral(@"
<div id=""documentoModal"" class=""modal fade"" role=""dialog"">
	<div class=""modal-dialog"" style=""width: 50vw; height: 80vh; max-width: 55vw;"">
		<div class=""modal-content"">
			<div class=""modal-header"">
				<button type=""button"" class=""close"" data-dismiss=""modal"">&times;</button>
			</div>
			<div class=""modal-body"">
				<input type=""hidden"" id=""repoDocumentos""");
            BeginWriteAttribute("value", " value=\"", 15048, "\"", 15083, 1);
#nullable restore
#line (396,36)-(396,65) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Puts ViewData["repoDocumentos"] into the page as a hidden input. A missing key gives null, and
// Razor then omits the value attribute altogether.
WriteAttributeValue("", 15056, ViewData["repoDocumentos"], 15056, 27, false);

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
</div>

");
            // The anti-forgery token that EliminarDocumento posts with the delete.
            Write(Html.AntiForgeryToken());
            // actualizarCriterio posts one criterion answer to ActualizarCriterio and recolours
            // the document's status button from the reply's esValido flag alone: truthy gives
            // docOk with a check icon, falsy gives docFail with a cross. The loading class on body
            // is removed on both success and failure, and on failure the button keeps its previous
            // colour.
            WriteLiteral(@"
<script>

	function actualizarCriterio(codConciliacion, codTipoDocumento, codCriterioDocumento, fase, valor) {
		var idBtn = ""btnProp"" + codTipoDocumento.toString();
		var idSpan = ""spanProp"" + codTipoDocumento.toString();
		var data = {
			""codConciliacion"": codConciliacion,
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
#line (423,9)-(423,36) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
// Url.Action given only an action name targets the controller that rendered the page, so this tab
// must be rendered under the controller that exposes ActualizarCriterio, GuardarDocumento and
// EliminarDocumento.
Write(Url.Action("ActualizarCriterio"));

#line default
#line hidden
#nullable disable
            // ValidarCumpleDocumentos(3) runs only after a successful reply, once the status
            // button has been restyled. SeleccionarDocumento cancels the button's default action
            // and clicks the hidden file input. SeleccionarArchivo then passes straight to
            // SubirDocumento, so the upload starts as soon as a file is chosen, with no
            // confirmation step.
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
			ValidarCumpleDocumentos(3);
		}).fail(function () {
			$(""body"").removeClass(""loading"");
		});
	}

	function SeleccionarDocumento(e, id) {
		e.preventDefault();
		$(""#file"" + id).click();
	}

	function SeleccionarArchivo(codConciliacion, tipoDocumento) {
		var filename = $(""#file"" + tipoDocumento).val().split('\\').pop();
		//$(""#fileText2"").val(filename);
		SubirDocumento(codConciliacion, tipoDocumento);
	}

	function SubirDocumento(codConciliacion, codTip");
            // SubirDocumento stops with a warning if FormData is unsupported or no file is chosen.
            // Otherwise it sends a multipart body holding only the first selected file, keyed by
            // the file's own name, together with CodConciliacion and CodTipoDocumento. contentType
            // and processData are false so jQuery passes the FormData through unchanged and the
            // browser sets the multipart boundary itself.
            WriteLiteral("oDocumento) {\r\n\t\tif (window.FormData !== undefined) {\r\n\t\t\tvar fileUpload = $(\"#file\" + codTipoDocumento).get(0);\r\n\t\t\tif (fileUpload.files.length == 0) {\r\n\t\t\t\tAlerta(\"Debe seleccionar un archivo primero\", \"warning\");\r\n\t\t\t\treturn;\r\n\t\t\t}\r\n\r\n\t\t\tvar files = fileUpload.files;\r\n\t\t\tvar fileData = new FormData();\r\n\t\t\tfileData.append(files[0].name, files[0]);\r\n\t\t\tfileData.append(\'CodConciliacion\', codConciliacion);\r\n\t\t\tfileData.append(\'CodTipoDocumento\', codTipoDocumento);\r\n\r\n\t\t\t$.ajax({\r\n\t\t\t\turl: \'");
#nullable restore
#line (472,9)-(472,40) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(Url.Action("GuardarDocumento"));

#line default
#line hidden
#nullable disable
            // On esValido == 1 the row switches to the has-file state the server renders when
            // Existe is 1: Seleccionar hidden, Eliminar shown, Validar enabled. The loose == also
            // accepts true or "1". The status colour is left unchanged. Any other reply shows
            // result.Mensaje, and a transport error shows the HTTP status text.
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

						$(""#btn_Seleccionar_"" + codTipoDocumento).hide();
						$(""#btn_Eliminar_"" + codTipoDocumento).show();
						$(""#btn_Validar_"" + codTipoDocumento).attr(""disabled"", false);
					}
					else {
						alert(result.Mensaje);
					}
				},
				error: function (err) {
					alert(err.statusText);
				}
			});
		}
		else {
			Alerta(""FormData is not supported."", ""error"");
		}
	}

	function EliminarDocumento(e, codConciliacion, codTipoDocumento) {
		e.preventDefault();
		if (confirm(""¿Esta seguro de eliminar el documento?"")) {
			$.post('");
#nullable restore
#line (514,8)-(514,42) "/Areas/PE/Views/Conciliacion/_TabSolicitudConciliacion.cshtml"
Write(Url.Action("EliminarDocumento"));

#line default
#line hidden
#nullable disable
            // The delete goes out as a POST with both codes in the query string and the page's
            // anti-forgery token in the body. On success the
            // controls return to the no-document state: Seleccionar is shown, Eliminar is hidden
            // and Validar is disabled. The status button goes back to docDefault, and both icon
            // class sets are removed from its span, matching the gray state rendered for documents
            // without a decided criterion.
            WriteLiteral(@"' + ""?codConciliacion="" + codConciliacion + '&codTipoDocumento=' + codTipoDocumento, { __RequestVerificationToken: $('input[name=""__RequestVerificationToken""]').val() }, function (result) {
				if (result.esValido == 1) {
					$(""#eli-doc"").prop('disabled', true);
					$(""#sel-doc"").prop('disabled', false);
					$(""#fileText2"").val("""")

					swal({
						title: 'Info',
						text: ""Se Elimino el Documento Correctamente"",
						type: 'success',
						confirmButtonText: 'Aceptar',
					});

					$(""#btn_Eliminar_"" + codTipoDocumento).hide();
					$(""#btn_Seleccionar_"" + codTipoDocumento).show();
					$(""#btn_Validar_"" + codTipoDocumento).attr(""disabled"", true);

					$(""#btnProp"" + codTipoDocumento).removeClass(""docOk"");
					$(""#btnProp"" + codTipoDocumento).removeClass(""docFail"");
					$(""#btnProp"" + codTipoDocumento).addClass(""docDefault"");

					$(""#spanProp"" + codTipoDocumento).removeClass(""far fa-check-square fa-2x text-white"");
					$(""#spanProp"" + codTipoDocumento).removeClass(""far fa-times-circle fa-2x text-white"");
				}
				else {
					Alerta(result.Mensaje, ""warning"");
				}
			});
		}
	}

	function mostrarObservacionesDocumentoConciliacion(codConciliacion, codTipoDocumento) {
		cargarObservacionDocumentoConciliacion(codConciliacion, codTipoDocumento);
		$('#documentoModal').modal('show');
	}

	function cargarObservacionDocumentoConciliacion(codConciliacion, codTipoDocumento) {
		$.ajax({
			url: ""CargarObservaciones"" + ""?codConciliacion="" + codConciliacion + ""&codTipoDocumento="" + codTipoDocumento,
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

	function agregarObservacionDocumentoConciliacion(codConciliacion, codTipoDocumento) {
		var observaciones = $(""#doc-observaciones"").val();

		if (observaciones.length > 0) {
			$.ajax({
				url: ""AgregarObservaciones"",
				type: ""POST"",
				data");
            // cargarObservacionDocumentoConciliacion sends a GET to the relative path
            // CargarObservaciones, which the browser resolves against the current page URL rather
            // than through Url.Action. It runs with async false so the modal body is filled before
            // mostrarObservacionesDocumentoConciliacion shows the modal.
            // agregarObservacionDocumentoConciliacion sends nothing when the observation text is
            // empty. On esValido == 1 it reloads the modal body so the new observation appears;
            // otherwise it shows the reply's message or the HTTP status text.
            WriteLiteral(@": { CodConciliacion: codConciliacion, CodTipoDocumento: codTipoDocumento, Observacion: observaciones },
				async: false,
				success: function (result) {
					if (result.esValido == 1) {
						cargarObservacionDocumentoConciliacion(codConciliacion, codTipoDocumento);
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
        #pragma warning restore 1998
        /// <summary>
        /// The properties below are set by the Razor page activator when the page is created,
        /// before ExecuteAsync runs. The default! initialisers only keep nullable warnings quiet
        /// until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        /// <summary>
        /// Every Url.Action call in the page resolves through this helper against the current
        /// request's route values, which is why the bare action names point at the controller that
        /// rendered the tab.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        /// <summary>
        /// Supplies AntiForgeryToken and ActionLink to the page, and is typed to the page's model
        /// class.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FendaNo.Modelo.PE.Conciliacion_M> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
