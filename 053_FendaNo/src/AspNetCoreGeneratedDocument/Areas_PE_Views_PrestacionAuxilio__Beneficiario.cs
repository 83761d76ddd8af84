/*
 * Renders the HTML and inline jQuery script for an "Adicionar Beneficiario" form bound to
 * AuxilioBeneficiario_M_TO. Field values come from the model and dropdown options from ViewBag
 * lists. In the browser, the beneficiary's document type ("5" or "6" versus any other value)
 * switches between two modes: the beneficiary's own bank data, or a legal representative section.
 * The CSS classes campo-obligatorio and d-none are the shared state that both the mode handlers
 * and the required-field check in GuardarBeneficiario read. Saving builds a flat JSON object and
 * POSTs it to the GuardarBeneficiario action; on success the script closes the
 * #adicionarBeneficiario modal and calls CargarBeneficiarios.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Threading.Tasks;
    using FendaNo;
    using FendaNo.Comun;
    using FendaNo.Comun.TO;
    using FendaNo.Modelo;
    using FendaNo.Modelo.PE;
    using FendaNo.Modelo.PE.TO;
    using FendaNo.Proceso;
    using FendaNo.Proceso.PE;
    using FendaNo.Web;
    using FendaNo.Web.Models;
    using Microsoft.AspNetCore.Authentication;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Diagnostics;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line (1,2)-(5,2) 4 "/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml"

#line default
#line hidden
    using Microsoft.Extensions.Configuration;
    using Newtonsoft.Json;
#line (7,2)-(7,31) 9 "/Areas/PE/Views/_ViewImports.cshtml"

#line default
#line hidden

#nullable restore
    /// <summary>
    /// The checksum and identifier attributes record the .cshtml paths this page renders from;
    /// ASP.NET Core Razor hosting uses the identifier to find the page by its path.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"20e47578561b1a0fd690ed8dcc9d37a84c16725844de260d1461ef0a86d05351", @"/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_PrestacionAuxilio__Beneficiario : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<FendaNo.Modelo.PE.TO.AuxilioBeneficiario_M_TO>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page strictly top to bottom into the response, interleaving fixed markup with
        /// helper output. Write HTML-encodes plain strings, while IHtmlContent from the Html
        /// helpers goes out as-is. The only awaited step is the representative city partial.
        /// Several literal chunks are cut at arbitrary points, even inside a JavaScript identifier
        /// such as CodTi|poDocumento. They only form valid script when written back to back in
        /// exactly this order.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The mensaje-beneficiario block starts hidden with d-none. GuardarBeneficiario
            // empties and hides it before each save, and fills and shows it only when the server
            // rejects the beneficiary.
            WriteLiteral(@"
<div class=""form-container"" style=""margin: 0rem;"">
    <div class=""form-header"">
        Adicionar Beneficiario
    </div>
    <div class=""form-body"">
        <div class=""mensaje-beneficiario d-none"">
            <div class=""alert alert-warning mensaje""></div>
            <div class=""divider-10""></div>
        </div>
        <div class=""row"">
            <div class=""col-sm-12 text-center"">
                <div class=""form-group"">
                    <strong>Datos del Beneficiario</strong>
                </div>
            </div>
        </div>
        <div class=""row campo-obligatorio"">
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Tipo documento</label>
                    ");
#nullable restore
            // The beneficiario_CodTipoDocumento class is the hook the script uses to read the
            // document type; the values "5" and "6" switch the form into representative mode. The
            // ViewBag entry is cast to List<SelectListItem>, so the controller must store exactly
            // that type under ListaTipoDocumentoTodos. Any other type throws InvalidCastException
            // while rendering.
            Write(global::Microsoft.AspNetCore.Mvc.Rendering.HtmlHelperSelectExtensions.DropDownListFor<FendaNo.Modelo.PE.TO.AuxilioBeneficiario_M_TO, decimal>(Html, (System.Linq.Expressions.Expression<System.Func<FendaNo.Modelo.PE.TO.AuxilioBeneficiario_M_TO, decimal>>)(m => m.CodTipoDocumento), (System.Collections.Generic.IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)(System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoDocumentoTodos, new { @class = "form-control beneficiario_CodTipoDocumento", @required = "true", @requerido = "Campo requerido." }));
#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Número documento</label>
                    ");
#nullable restore
            // Properties of the anonymous object become HTML attributes verbatim, so requerido,
            // numerico and numeroValido reach the browser as written. The onlynumbers class
            // attaches the keypress filter defined in the script below. The value must be at least
            // 6 characters when saving; for example, "12345" has length 5 and is rejected with a
            // warning.
            Write(Html.TextBoxFor(m => m.NumDocumento, new { @class = "form-control onlynumbers beneficiario_NumDocumento", @required = "true", @requerido = "Campo requerido.", @numerico = "true", @numeroValido = "Número no valido" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
        </div>
        <div class=""row"">
            <div class=""col-sm-6 campo-obligatorio"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Primer nombre</label>
                    ");
#nullable restore
            // This column carries campo-obligatorio, so an empty first name stops
            // GuardarBeneficiario before anything is posted.
            Write(Html.TextBoxFor(m => m.Nombre1, new { @class = "form-control beneficiario_Nombre1", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiquetaOpcional"">Segundo nombre</label>
                    ");
#nullable restore
            // The Adicionar button is type "button" and posts through script, so the browser's own
            // required check never runs from it. Only the campo-obligatorio scan decides whether
            // an empty value blocks saving. This column has no campo-obligatorio, so an empty
            // second name is posted as an empty string.
            Write(Html.TextBoxFor(m => m.Nombre2, new { @class = "form-control beneficiario_Nombre2", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
        </div>
        <div class=""row"">
            <div class=""col-sm-6 campo-obligatorio"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Primer apellido</label>
                    ");
#nullable restore
            // Required through the campo-obligatorio on its column, like the first name.
            Write(Html.TextBoxFor(m => m.Apellido1, new { @class = "form-control beneficiario_Apellido1", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiquetaOpcional"">Segundo apellido</label>
                    ");
#nullable restore
            // Optional for the same reason as the second name: its column has no
            // campo-obligatorio.
            Write(Html.TextBoxFor(m => m.Apellido2, new { @class = "form-control beneficiario_Apellido2", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
        </div>
        <div class=""row campo-obligatorio"">
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Fecha nacimiento</label>
                    ");
#nullable restore
            // The explicit Value replaces what TextBoxFor would show. When there is no model, or
            // FechaNacimiento equals DateTime.MinValue (an unset DateTime), the box is empty
            // rather than showing the minimum date. Otherwise the value is ToShortDateString,
            // formatted by the server's current culture. A change to this box triggers the
            // CalcularEdad request that fills the age field.
            Write(Html.TextBoxFor(m => m.FechaNacimiento, new { @class = "form-control selector-fecha fecha_beneficiario beneficiario_FechaNacimiento", @required = "true", @requerido = "Campo requerido.", @Value = (Model != null && !Model.FechaNacimiento.Equals(DateTime.MinValue)) ? Model.FechaNacimiento.ToShortDateString() : string.Empty, autoComplete = "off", @importante = true }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Edad</label>
                    ");
#nullable restore
            // Read-only; its value is written by CalcularEdadAjax after the birth date changes. It
            // is posted as Edad exactly as displayed, so the server receives whatever that call
            // last produced.
            Write(Html.TextBoxFor(m => m.Edad, new { @class = "form-control beneficiario_Edad", @readonly = "readonly" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                </div>
            </div>
        </div>
        <div class=""row campo-obligatorio"">
            <div class=""col-sm-6"">
                <div class=""form-group"">
                    <label class=""FormaEtiqueta"">Parentesco</label>
                    ");
#nullable restore
            // The same ListaTipoParentescoTodos list is reused later for the representative's
            // relationship, so one ViewBag entry feeds both dropdowns.
            Write(Html.DropDownListFor(m => m.CodParentesco, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoParentescoTodos, new { @class = "form-control beneficiario_CodParentesco", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            // The whole datos-financieros-beneficiario block is hidden in representative mode. Its
            // dfb-div rows also lose campo-obligatorio then, so the hidden bank fields are no
            // longer required.
            WriteLiteral(@"
                </div>
            </div>
        </div>
        <div class=""datos-financieros-beneficiario"">
            <div class=""row campo-obligatorio dfb-div"">
                <div class=""col-sm-4"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Tipo pago</label>
                        ");
#nullable restore
            // Changing this value calls CargarDatosBancarios, which clears and reloads the bank
            // and account-type lists for the beneficiary. It also decides whether the
            // account-number row is required.
            Write(Html.DropDownListFor(m => m.CodTipoPago, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoPago, new { @class = "form-control beneficiario_CodTipoPago", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-4"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Tipo cuenta</label>
                        ");
#nullable restore
            // Rendered with no options at all. Choices only appear after a payment type is picked
            // and the FiltrarListaTipoCuenta request returns, so a CodCuentaTipo already in the
            // model is not shown on first render.
            Write(Html.DropDownListFor(m => m.CodCuentaTipo, new List<SelectListItem>(), new { @class = "form-control beneficiario_CodCuentaTipo", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-4"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Banco</label>
                        ");
#nullable restore
            // Same as the account type: empty until the FiltrarListaBanco request for the chosen
            // payment type fills it.
            Write(Html.DropDownListFor(m => m.CodBanco, new List<SelectListItem>(), new { @class = "form-control beneficiario_CodBanco", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row campo-obligatorio cuenta-numero-brio dfb-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Número de cuenta</label>
                        ");
#nullable restore
            // The cuenta-numero-brio row is the one CargarDatosBancarios makes optional for
            // payment type "2". The onCopy and onPaste handlers return false to block the
            // clipboard, so the confirmation field has to be typed by hand.
            Write(Html.TextBoxFor(m => m.NumeroCuenta, new { @class = "form-control onlynumbers beneficiario_NumeroCuenta SwitchTextPass", @required = "true", @requerido = "Campo requerido.", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Confirmar número de cuenta</label>
                        ");
#nullable restore
            // Each change to this confirmation field runs ConfirmarCampos with the account field,
            // this field, and the error row below. Only edits here trigger that comparison.
            Write(Html.TextBoxFor(m => m.NumeroCuentaConfirmar, new { @class = "form-control onlynumbers beneficiario_NumeroCuentaConfirmar SwitchTextPass", @required = "true", @requerido = "Campo requerido.", type = "password", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            // This error row starts with display:none and is passed to ConfirmarCampos as the
            // element to show or hide. After it, the mensaje-menor-edad block starts hidden and is
            // shown only in representative mode.
            WriteLiteral(@"
                    </div>
                </div>
                <div id=""datos-financieros-beneficiario-error"" class=""col-sm-12"" style=""display:none"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Los campos ""Número de cuenta"" y ""Confirmar número de cuenta"" no son iguales</label>
                    </div>
                </div>
            </div>
        </div>
        <div class=""row mensaje-menor-edad d-none"">
            <div class=""col-sm-12"">
                <div class=""text-info"">
");
            // The datos-representante section starts with d-none, and its drpte-div rows have no
            // campo-obligatorio yet. The form therefore opens in the beneficiary's-own-account
            // mode until a document type of "5" or "6" is chosen.
            WriteLiteral(@"                </div>
            </div>
        </div>
        <div class=""divider-10""></div>
        <div class=""separator""></div>
        <div class=""datos-representante d-none"">
            <div class=""row"">
                <div class=""col-sm-12 text-center"">
                    <div class=""form-group"">
                        <strong>Datos del Representante Legal o Apoderado</strong>
                    </div>
                </div>
            </div>
            <div class=""row drpte-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Tipo documento</label>
                        ");
#nullable restore
            // Uses ListaTipoDocumento, a different ViewBag key from the beneficiary's
            // ListaTipoDocumentoTodos, so the controller must supply both lists.
            Write(Html.DropDownListFor(m => m.RpteCodTipoDocumento, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoDocumento, new { @class = "form-control Rpte_CodTipoDocumento", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Número documento</label>
                        ");
#nullable restore
            // In representative mode GuardarBeneficiario requires at least 6 characters here as
            // well. Outside that mode this field is sent as "NA" whatever it holds.
            Write(Html.TextBoxFor(m => m.RpteNumDocumento, new { @class = "form-control onlynumbers Rpte_NumDocumento", @required = "true", @requerido = "Campo requerido.", @numerico = "true", @numeroValido = "Número no valido" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row"">
                <div class=""col-sm-6 drpte-div"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Primer nombre</label>
                        ");
#nullable restore
            // Its column is a drpte-div, so it becomes required only while representative mode has
            // added campo-obligatorio to those elements.
            Write(Html.TextBoxFor(m => m.RpteNombre1, new { @class = "form-control Rpte_Nombre1", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiquetaOpcional"">Segundo nombre</label>
                        ");
#nullable restore
            // Optional: neither its column nor its row is a drpte-div, so it never gains
            // campo-obligatorio.
            Write(Html.TextBoxFor(m => m.RpteNombre2, new { @class = "form-control Rpte_Nombre2", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row"">
                <div class=""col-sm-6 drpte-div"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Primer apellido</label>
                        ");
#nullable restore
            // Required in representative mode through its drpte-div column.
            Write(Html.TextBoxFor(m => m.RpteApellido1, new { @class = "form-control Rpte_Apellido1", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiquetaOpcional"">Segundo apellido</label>
                        ");
#nullable restore
            // Optional in every mode, like the representative's second name.
            Write(Html.TextBoxFor(m => m.RpteApellido2, new { @class = "form-control Rpte_Apellido2", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            // Opens the drpte-div row that holds the city selector rendered by the partial below.
            WriteLiteral("\r\n                    </div>\r\n                </div>\r\n            </div>\r\n            <div class=\"row drpte-div\">\r\n");
#line (742, 16)-(747, 91) 7 "/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml"
                // The partial receives an anonymous object naming the field it should render. The
                // script reads the city with the id selector #Rpte_CodCiudad, so the partial must
                // render an element with that id. CodCiudadSelect preselects the model's city: a
                // RpteCodCiudad of 42 becomes "42", and null becomes an empty string.
                await Html.RenderPartialAsync("NombreDeTuVistaParcial", new
                {
                    CodCiudad = "Rpte_CodCiudad",
                    CodCiudadSelect = (Model != null && Model.RpteCodCiudad.HasValue) ? Model.RpteCodCiudad.ToString() : string.Empty,
                    Nombre = "Rpte_Ciudad",
                    Etiqueta = "Ciudad",
                    display = true,
                    requerido = true,
                    MensajeRequerido = "Número no valido",
                    optionalLabel = "",
                    CssClass = ""
                });

#line default
#line hidden
            // Address is required in representative mode through the drpte-div row.
            WriteLiteral(@"            </div>

            <div class=""row drpte-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Dirección</label>
                        ");
#nullable restore
            // Sent as RpteDireccion only in representative mode, otherwise as "NA".
            Write(Html.TextBoxFor(m => m.RpteDireccion, new { @class = "form-control Rpte_Direccion", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Teléfono</label>
                        ");
#nullable restore
            // The onlynumbers class limits typed characters to digits; it is otherwise handled
            // like the other representative fields.
            Write(Html.TextBoxFor(m => m.RpteTelefono, new { @class = "form-control onlynumbers Rpte_Telefono", @required = "true", @requerido = "Campo requerido.", @numerico = "true", @numeroValido = "Número no valido" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row drpte-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Correo electrónico</label>
                        ");
#nullable restore
            // Copy and paste are blocked on both email fields, so the confirmation must be typed.
            // On save, representative mode also passes this value through validateEmail and stops
            // with an alert if it fails.
            Write(Html.TextBoxFor(m => m.RpteEmail, new { @class = "form-control Rpte_Email SwitchTextPass", @required = "true", @requerido = "Campo requerido.", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Confirmar correo electrónico</label>
                        ");
#nullable restore
            // Each change runs ConfirmarCampos against Rpte_Email and toggles the
            // datos-rpte-email-error row below.
            Write(Html.TextBoxFor(m => m.RpteEmailConfirmar, new { @class = "form-control Rpte_EmailConfirmar SwitchTextPass", @required = "true", @requerido = "Campo requerido.", type = "password", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div id=""datos-rpte-email-error"" class=""col-sm-12"" style=""display:none"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Los campos ""Correo electrónico"" y ""Confirmar correo electrónico"" no son iguales</label>
                    </div>
                </div>
            </div>
            <div class=""row"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiquetaOpcional"">Número tarjeta profesional</label>
                        ");
#nullable restore
            // Not in a drpte-div row and has no required attribute, so it can be left empty.
            // Outside representative mode it is posted as "0".
            Write(Html.TextBoxFor(m => m.RpteNumTarjetaProfesional, new { @class = "form-control onlynumbers Rpte_NumTarjetaProfesional" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                </div>
            </div>
            <div class=""row"">
                <div class=""col-sm-12"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Describa su relación con el beneficiario</label>
                        ");
#nullable restore
            // This row is neither drpte-div nor campo-obligatorio, so the save check does not
            // require a relationship even in representative mode.
            Write(Html.DropDownListFor(m => m.RpteRelacion, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoParentescoTodos, new { @class = "form-control Rpte_Relacion", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row drpte-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Tipo pago</label>
                        ");
#nullable restore
            // A change here calls CargarDatosBancarios for the representative side. That first
            // empties the bank and account-type dropdowns, even though they arrive pre-filled from
            // ViewBag.
            Write(Html.DropDownListFor(m => m.RpteCodTipoPago, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoPago, new { @class = "form-control Rpte_CodTipoPago", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Tipo cuenta</label>
                        ");
#nullable restore
            // Pre-filled from ViewBag.ListaTipoCuenta, unlike the beneficiary's account type,
            // until a payment-type change replaces the options with the filtered list.
            Write(Html.DropDownListFor(m => m.RpteCodCuentaTipo, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaTipoCuenta, new { @class = "form-control Rpte_CodCuentaTipo", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Banco</label>
                        ");
#nullable restore
            // Reads the ViewBag key ListaListaBanco as written; the controller must use that exact
            // key.
            Write(Html.DropDownListFor(m => m.RpteCodBanco, (System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>)ViewBag.ListaListaBanco, new { @class = "form-control Rpte_CodBanco", @required = "true", @requerido = "Campo requerido." }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
            </div>
            <div class=""row cuenta-numero-rpte drpte-div"">
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Número de cuenta</label>
                        ");
#nullable restore
            // The cuenta-numero-rpte row has drpte-div but no campo-obligatorio in the markup. It
            // becomes required when representative mode starts, and can be relaxed again for
            // payment type "2".
            Write(Html.TextBoxFor(m => m.RpteNumeroCuenta, new { @class = "form-control onlynumbers Rpte_NumeroCuenta SwitchTextPass", @required = "true", @requerido = "Campo requerido.", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"
                    </div>
                </div>
                <div class=""col-sm-6"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Confirmar número de cuenta</label>
                        ");
#nullable restore
            // Compared with Rpte_NumeroCuenta by ConfirmarCampos on each change, showing or hiding
            // datos-financieros-rpte-error.
            Write(Html.TextBoxFor(m => m.RpteNumeroCuentaConfirmar, new { @class = "form-control onlynumbers Rpte_NumeroCuentaConfirmar SwitchTextPass", @required = "true", @requerido = "Campo requerido.", type = "password", @onCopy = "return false;", @onPaste = "return false;" }));

#line default
#line hidden
#nullable disable
            // The keypress filter builds the typed character from charCode, falling back to which
            // when charCode is 0. It then cancels any key that is not a single digit 0-9. The
            // document-type handler that starts here swaps the two modes by moving d-none and
            // campo-obligatorio between the beneficiary bank rows and the representative rows.
            WriteLiteral(@"
                    </div>
                </div>
                <div id=""datos-financieros-rpte-error"" class=""col-sm-12"" style=""display:none"">
                    <div class=""form-group"">
                        <label class=""FormaEtiqueta"">Los campos ""Número de cuenta"" y ""Confirmar número de cuenta"" no son iguales</label>
                    </div>
                </div>
            </div>
        </div>
        <div class=""row"">
            <div class=""col-sm-12 text-center"">
                <div class=""form-group"">
                    <div class=""divider-20""></div>
                    <input type=""button"" value=""Adicionar"" class=""btn btn-sm btn-info"" onclick=""GuardarBeneficiario();"" />
                </div>
            </div>
        </div>
    </div>
</div>

<script>
    $(function () {
        $('.onlynumbers').on('keypress', function (event) {
            var regex = /^[0-9]+$/;
            var key = String.fromCharCode(!event.charCode ? event.which : event.charCode);
            if (!regex.test(key)) {
                event.preventDefault();
                return false;
            }
        });
    });

    // Beneficiario Número de cuenta - Confirmar número de cuenta
    $("".beneficiario_NumeroCuentaConfirmar"").on('change', function () {
        ConfirmarCampos($("".beneficiario_NumeroCuenta""), $("".beneficiario_NumeroCuentaConfirmar""), $(""#datos-financieros-beneficiario-error""))
    });

    // Rpte Número de cuenta - Confirmar número de cuenta
    $("".Rpte_NumeroCuentaConfirmar"").on('change', function () {
        ConfirmarCampos($("".Rpte_NumeroCuenta""), $("".Rpte_NumeroCuentaConfirmar""), $(""#datos-financieros-rpte-error""))
    });

    // Rpte Email - Confirmar email
    $("".Rpte_EmailConfirmar"").on('change', function () {
        ConfirmarCampos($("".Rpte_Email""), $("".Rpte_EmailConfirmar""), $(""#datos-rpte-email-error""))
    });

    $('.beneficiario_CodTipoDocumento').on('change', function () {
        if ($('.beneficiario_CodTipoDocumento').val() == ");
            // Changing the document type re-adds campo-obligatorio to every dfb-div row, including
            // an account-number row that payment type "2" had made optional. The order of
            // selections therefore changes which fields are required. In GuardarBeneficiario, the
            // d-none test looks at each field's grandparent column. Fields inside hidden sections
            // are excluded mainly because the mode switch removed campo-obligatorio from them. The
            // scan stops at the first empty value found.
            WriteLiteral(@"""5"" || $('.beneficiario_CodTipoDocumento').val() == ""6"") {
            //Datos financieros beneficiarios
            $("".datos-financieros-beneficiario"").addClass(""d-none"");
            $("".mensaje-menor-edad"").removeClass(""d-none"");
            $("".dfb-div"").removeClass(""campo-obligatorio"");

            //Representante
            $("".datos-representante"").removeClass(""d-none"");
            $("".drpte-div"").addClass(""campo-obligatorio"");
        }
        else {
            //Datos financieros beneficiarios
            $("".datos-financieros-beneficiario"").removeClass(""d-none"");
            $("".mensaje-menor-edad"").addClass(""d-none"");
            $("".dfb-div"").addClass(""campo-obligatorio"");

            //Representante
            $("".datos-representante"").addClass(""d-none"");
            $("".drpte-div"").removeClass(""campo-obligatorio"");
        }
    });

    function GuardarBeneficiario() {
        $("".mensaje-beneficiario .mensaje"")[0].innerHTML = """";
        $("".mensaje-beneficiario"").addClass(""d-none"");
        var camposOk = true;
        $("".campo-obligatorio input, .campo-obligatorio select"").each(function () {
            if (!$(this).parent().parent().hasClass(""d-none"") && $(this).val() == """") {
                camposOk = false;
                return false;
            }
        });

        if (!camposOk) {
            Alerta(""No puede continuar sin diligenciar todos los datos requeridos"", ""warning"");
            return;
        }

        if ($('.beneficiario_NumDocumento').val().length < 6) {
            Alerta(""El número de documento del beneficiario debe tener mínimo 6 digitos"", ""warning"");
            return;
        }

        var menor = 0
        if ($('.beneficiario_CodTipoDocumento').val() == ""5"" || $('.beneficiario_CodTipoDocumento').val() == ""6"") {

            if ($('.Rpte_NumDocumento').val().length < 6) {
                Alerta(""El número de documento del representante legal debe tener mínimo 6 digitos"", ""warning"");
                return;
            }

            if (validateEmail($('.Rpte_Email').val()) == false) {
                alert(""Email no válido, por favor intente nuevamente"");
                return;
            }

            var menor = 1
        }

        var beneficiario = {
            ""CodPrestacion"": $('#Prestacion_CodPrestacion').val(),
            ""CodTipoDocumento"": $('.beneficiario_CodTipoDocumento').val(),
            ""NumDocumento"": $('.beneficiario_NumDocumento').val(),
            ""Nombre1"": $('.beneficiario_Nombre1').val(),
            ""Nombre2"": $('.beneficiario_Nombre2').val(),
            ""Apellido1"": $('.beneficiario_Apellido1').val(),
            ""Apellido2"": $('.beneficiario_Apellido2').val(),
            ""FechaNacimiento"": $('.beneficiario_FechaNacimiento').val(),
            ""Edad"": $('.beneficiario_Edad').val(),
            ""CodParentesco"": $('.beneficiario_CodParentesco').val(),
            ""CodTipoPago"": menor == 0 ? $('.beneficiario_CodTipoPago').val() : ""0"",
            ""CodBanco");
            // Each payload key takes the active side's value and a placeholder for the other side:
            // numeric codes get "0", text gets "NA". For example, with document type "3",
            // RpteCodCiudad is "0" and RpteEmail is "NA". With "5", CodTipoPago is "0" and
            // NumeroCuenta is "NA".
            WriteLiteral(@""": menor == 0 ? $('.beneficiario_CodBanco').val() : ""0"",
            ""CodCuentaTipo"": menor == 0 ? $('.beneficiario_CodCuentaTipo').val() : ""NA"",
            ""NumeroCuenta"": menor == 0 ? $('.beneficiario_NumeroCuenta').val() : ""NA"",
            ////Datos representante
            ""RpteCodTipoDocumento"": menor == 1 ? $('.Rpte_CodTipoDocumento').val() : ""0"",
            ""RpteNumDocumento"": menor == 1 ? $('.Rpte_NumDocumento').val() : ""NA"",
            ""RpteApellido1"": menor == 1 ? $('.Rpte_Apellido1').val() : ""NA"",
            ""RpteApellido2"": menor == 1 ? $('.Rpte_Apellido2').val() : ""NA"",
            ""RpteNombre1"": menor == 1 ? $('.Rpte_Nombre1').val() : ""NA"",
            ""RpteNombre2"": menor == 1 ? $('.Rpte_Nombre2').val() : ""NA"",
            ""RpteCodCiudad"": menor == 1 ? $('#Rpte_CodCiudad').val() : ""0"",
            ""RpteDireccion"": menor == 1 ? $('.Rpte_Direccion').val() : ""NA"",
            ""RpteTelefono"": menor == 1 ? $('.Rpte_Telefono').val() : ""NA"",
            ""RpteEmail"": menor == 1 ? $('");
            // The representative's second names, phone, relationship and professional card number
            // follow the same menor switch, so every key is present in both modes.
            WriteLiteral(@".Rpte_Email').val() : ""NA"",
            ""RpteNumTarjetaProfesional"": menor == 1 ? $('.Rpte_NumTarjetaProfesional').val() : ""0"",
            ""RpteRelacion"": menor == 1 ? $('.Rpte_Relacion').val() : ""NA"",
            ""RpteCodTipoPago"": menor == 1 ? $('.Rpte_CodTipoPago').val() : ""0"",
            ""RpteCodBanco"": menor == 1 ? $('.Rpte_CodBanco').val() : ""0"",
            ""RpteCodCuentaTipo"": menor == 1 ? $('.Rpte_CodCuentaTipo').val() : ""NA"",
            ""RpteNumeroCuenta"": menor == 1 ? $('.Rpte_NumeroCuenta').val() : ""NA""
        };

        SolicitudAjax(""POST"", '");
#nullable restore
#line (1167, 45)-(1167, 80) 7 "/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml"
// Url.Action with only an action name resolves against the current route's controller and area.
// Write then encodes the URL into the single-quoted JavaScript string.
Write(Url.Action("GuardarBeneficiario"));

#line default
#line hidden
#nullable disable
            // The check uses loose equality, so EsValido of 1 or "1" both count as success;
            // success closes the modal and reloads the list. Any other result leaves the form open
            // and inserts result.Mensaje as HTML into the warning box.
            WriteLiteral(@"', beneficiario, ""json"",
            function (result) {
                if (result.EsValido == 1) {
                    $('#adicionarBeneficiario').modal('hide');
                    CargarBeneficiarios();
                }
                else {
                    $("".mensaje-beneficiario"").removeClass(""d-none"");
                    $("".mensaje-beneficiario .mensaje"")[0].innerHTML = result.Mensaje;
                }
            }
        );
    }

    $("".beneficiario_FechaNacimiento"").on('change', function () {
        CalcularEdadAjax($("".beneficiario_FechaNacimiento"").val(), """", $("".beneficiario_Edad""), '");
#nullable restore
#line (1194, 94)-(1194, 124) 7 "/Areas/PE/Views/PrestacionAuxilio/_Beneficiario.cshtml"
// Resolves the CalcularEdad action in the same way. CalcularEdadAjax receives the birth date text,
// an empty second argument, the age box to fill, and this URL.
Write(Url.Action("CalcularEdad"));

#line default
#line hidden
#nullable disable
            // CargarDatosBancarios empties both target dropdowns first, so a blank payment type
            // leaves them with no options. The two GET calls use the bare names FiltrarListaBanco
            // and FiltrarListaTipoCuenta, which resolve relative to the current page URL rather
            // than through Url.Action. They complete independently, and each appends Value/Text
            // pairs to its own dropdown. Payment type "2" then makes the account-number row
            // optional for whichever side is active.
            WriteLiteral(@"');
    });

    $("".beneficiario_CodTipoPago"").change(function (e) {
        CargarDatosBancarios($("".beneficiario_CodTipoPago""), $("".beneficiario_CodBanco""), $("".beneficiario_CodCuentaTipo""));
    });

    $("".Rpte_CodTipoPago"").change(function (e) {
        CargarDatosBancarios($("".Rpte_CodTipoPago""), $("".Rpte_CodBanco""), $("".Rpte_CodCuentaTipo""));
    });

    function CargarDatosBancarios(tipoPago, banco, tipoCuenta) {
        tipoCuenta.html("""");
        banco.html("""");
        if (tipoPago.val() !== """") {
            SolicitudAjax(""GET"", ""FiltrarListaBanco"", { codTipoPago: tipoPago.val() }, ""json"", function (lista) {
                $.each(lista, function (i, item) {
                    banco.append(
                        $('<option></option>').val(item.Value).html(item.Text));
                });
            });
            SolicitudAjax(""GET"", ""FiltrarListaTipoCuenta"", { codTipoPago: tipoPago.val() }, ""json"", function (lista) {
                $.each(lista, function (i, item) {
                    tipoCuenta.append(
                        $('<option></option>').val(item.Value).html(item.Text));
                });
            });
        }

        if (tipoPago.val() == ""2"") {
            if ($('.beneficiario_CodTipoDocumento').val() == ""5"" || $('.beneficiario_CodTipoDocumento').val() == ""6"") {
                $("".cuenta-numero-rpte"").removeClass(""campo-obligatorio"");
                $("".cuenta-numero-rpte label"").each(function () {
                    $(this).removeClass(""FormaEtiqueta"");
                    $(this).addClass(""FormaEtiquetaOpcional"");
                });
            }
            else {
                $("".cuenta-numero-brio"").removeClass(""campo-obligatorio"");
                $("".cuenta-numero-brio label"").each(function () {
                    $(this).removeClass(""FormaEtiqueta"");
                    $(this).addClass(""FormaEtiquetaOpcional"");
                });
            }
        }
        else {
            if ($('.beneficiario_CodTi");
            // For any payment type other than "2", the active side's account-number row is made
            // required again, and its labels go back from FormaEtiquetaOpcional to FormaEtiqueta.
            WriteLiteral(@"poDocumento').val() == ""5"" || $('.beneficiario_CodTipoDocumento').val() == ""6"") {
                $("".cuenta-numero-rpte"").addClass(""campo-obligatorio"");
                $("".cuenta-numero-rpte label"").each(function () {
                    $(this).removeClass(""FormaEtiquetaOpcional"");
                    $(this).addClass(""FormaEtiqueta"");
                });
            }
            else {
                $("".cuenta-numero-brio"").addClass(""campo-obligatorio"");
                $("".cuenta-numero-brio label"").each(function () {
                    $(this).removeClass(""FormaEtiquetaOpcional"");
                    $(this).addClass(""FormaEtiqueta"");
                });
            }
        }
    }
</script>
");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are assigned by the framework when the page is activated,
        /// before ExecuteAsync runs. The null! initializers only hold the place until then.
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
        /// The strongly typed helper behind every TextBoxFor and DropDownListFor call. Its
        /// expressions produce the element names and ids the form posts and binds with.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FendaNo.Modelo.PE.TO.AuxilioBeneficiario_M_TO> Html { get; private set; } = null!;
    }
}
#pragma warning restore 1591
