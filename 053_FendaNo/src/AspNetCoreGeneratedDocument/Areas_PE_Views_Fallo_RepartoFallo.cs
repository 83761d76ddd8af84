/*
 * Renders the "Filtro Reparto Fallo" page. A search form posts back to the RepartoFallo action and
 * holds two _Buscar lookup partials, one for the territorial entity and one for the employee. When
 * the model's FiltroLista has rows, a table lists them with one checkbox each, framed by count
 * lines read from ViewBag. A third _Buscar partial picks a user, and inline script sends the
 * checked CodPrestacion values and that user by AJAX to the AsignarUsuarios action. ExecuteAsync
 * wraps the form in a tag helper context: it opens it with Begin, adds helpers and attributes,
 * runs them, writes the output and closes it with End, in that order.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Areas_PE_Views_Fallo_RepartoFallo), @"mvc.1.0.view", @"/Areas/PE/Views/Fallo/RepartoFallo.cshtml")]
namespace AspNetCoreGeneratedDocument
{
    using System.Linq;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
    using global::Microsoft.AspNetCore.Razor;
    using global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using FendaNo.Modelo.AH;
    using FendaNo.Modelo.PE;

    /// <summary>
    /// These two SHA-256 attributes tie the class to RepartoFallo.cshtml and the area's
    /// _ViewImports.cshtml, so the Razor runtime can tell when either source changes.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksum("Sha256", "c8358c33acb05e6791740ab0411cf2590ab3ef0e3f4b51fe2501b8ca98adb9a1", "/Areas/PE/Views/Fallo/RepartoFallo.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksum("Sha256", "ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", "/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadata("Identifier", "/Areas/PE/Views/Fallo/RepartoFallo.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdate]
    internal sealed class Areas_PE_Views_Fallo_RepartoFallo : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<FalloRepartoFiltroViewModel>
    {
        /// <summary>
        /// These attribute objects are static and read-only, so every render of the page shares
        /// them. Only their values are read when the form tag helper is set up.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-action", "RepartoFallo", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("hf-form"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "post", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Holds the context of the tag helper element being built. Begin replaces it and End
        /// restores the enclosing one.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Backing field for the scope manager property below. It starts null and is created on
        /// first access.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;

        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                // The manager is built lazily because it needs this page's
                // StartTagHelperWritingScope and EndTagHelperWritingScope methods, which belong to
                // the instance. It is then reused for the rest of the render.
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }

        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The title is stored in ViewData so anything that reads ViewData["Title"] later in
            // the same request can use it.
            ViewData["Title"] = "Filtro Reparto Fallo";

            WriteLiteral("\r\n<div class=\"col-md-12 layout-spacing\">\r\n    <div class=\"widget-four\">\r\n        <div class=\"widget-content\">\r\n            ");
            // Begin pushes a new context for the form element. The lambda is its child content,
            // which runs only when the content is asked for, either by a tag helper or by
            // SetOutputContentAsync below.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "c8358c33acb05e6791740ab0411cf2590ab3ef0e3f4b51fe2501b8ca98adb9a15128", async() => {
                WriteLiteral("\r\n\r\n                ");
                // A null CodEntidad becomes an empty string, so the lookup starts blank. A value
                // such as 15 is passed as "15".
                Write(await Html.PartialAsync("_Buscar", new BuscarViewModel("ENTIDAD", "CodEntidad", "Entidad", Model.CodEntidad.HasValue ? Model.CodEntidad.ToString() : "", "Entidad Territorial")));
                WriteLiteral("\r\n\r\n                ");
                // Unlike the entity lookup, CodEmpleado is converted with ToString() and no
                // HasValue test.
                Write(await Html.PartialAsync("_Buscar", new BuscarViewModel("AFILIADO3", "CodEmpleado", "Empleado", Model.CodEmpleado.ToString(), "Empleado")));
                WriteLiteral("\r\n\r\n                <button type=\"submit\" class=\"btn btn-primary mt-2\">Buscar</button>\r\n            ");
            }
            );
            // The form and end-of-form helpers must be added to the context before RunAsync, or
            // they would not take part in processing this element.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            // Action and Method are set on the helper from the static attributes, so the form
            // posts to RepartoFallo. The attributes are also recorded on the context so the helper
            // output can see them.
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Action = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
            // RunAsync processes every added helper. If none of them replaced the content, the
            // child lambda is rendered into the output before it is written.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End pops this form's context and restores the previous one, so Begin and End must
            // stay paired.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n        </div>\r\n\r\n");
            // The results table, the user lookup and the Asignar button appear only when the list
            // exists and has at least one row. Otherwise only the form and the script are
            // rendered.
            if(Model !=null && Model.FiltroLista != null && Model.FiltroLista.Any())
            {
                // ViewBag values are dynamic, so the ToString("#0") calls below bind at run time.
                // The controller must set Cantidad and Total to numbers whenever the list is
                // non-empty.
                var cantidad = ViewBag.Cantidad;
                var total = ViewBag.Total;

                WriteLiteral("            <div class=\"table-responsive mb-4 mt-4\">\r\n                <table id=\"default-noordering\" class=\"table table-hover\" style=\"width:100%\">\r\n                    <thead>\r\n                        <tr class=\"table-fila font-weight-bold\">\r\n                            <td colspan=\"10\"></td>\r\n                            <td align=\"left\"> ");
                // "#0" prints at least one digit and no decimals. For example 0 gives "0", 12
                // gives "12" and 12.6 gives "13".
                Write(cantidad.ToString("#0"));
                WriteLiteral(" Registros de ");
                Write(total.ToString("#0"));
                WriteLiteral("</td>\r\n                        </tr>\r\n                        <tr>\r\n                            <th style=\"width: 2px\"><input type=\"checkbox\" onchange=\"seleccionarTodos(this)\" /></th>\r\n                            <th>Usuario Valida</th>\r\n                            <th>Empleado</th>\r\n                            <th>Abogado Asignado</th>\r\n                            <th>Tipo Categoria</th>\r\n                            <th>Tipo SubCategoria</th>\r\n                            <th>Estado</th>\r\n                            <th>Término</th>\r\n                        </tr>\r\n                    </thead>\r\n                    <tbody>\r\n");
                foreach (var item in Model.FiltroLista)
                {
                    // The prestacion-check class is how both script functions find the row
                    // checkboxes.
                    WriteLiteral("                            <tr>\r\n                                <td class=\"text-center\" style=\"width: 2px\">\r\n                                    <input type=\"checkbox\" class=\"prestacion-check\" name=\"prestacion\"");
                    BeginWriteAttribute("value", " value=\"", 2385, "\"", 2429, 1);
                    // The checkbox value is CodPrestacion formatted with "#0", so 4521 becomes
                    // "4521". asignarMasivo pushes exactly these strings for the checked rows.
                    WriteAttributeValue("", 2393, item.CodPrestacion.ToString("#0"), 2393, 36, false);
                    EndWriteAttribute();
                    WriteLiteral(" />\r\n                                </td>\r\n                                <td>");
                    // Write HTML-encodes each field, so text in Usuario or Empleado cannot inject
                    // markup into the cell.
                    Write(item.Usuario);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.Empleado);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.AbogadoAsignado);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.TipoCategoria);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.TipoSubCategoria);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.EstadoFallo);
                    WriteLiteral("</td>\r\n                                <td>");
                    Write(item.Terminos);
                    WriteLiteral("</td>\r\n                            </tr>\r\n");
                }
                WriteLiteral("                    </tbody>\r\n                    <tr class=\"table-fila font-weight-bold\">\r\n                        <td colspan=\"11\"></td>\r\n                        <td align=\"left\"> ");
                Write(cantidad.ToString("#0"));
                WriteLiteral(" Registros de ");
                Write(total.ToString("#0"));
                WriteLiteral("</td>\r\n                    </tr>\r\n                </table>\r\n            </div>\r\n");
                // asignarMasivo reads the element with id Usuario and passes the "Usuario" field
                // name to this lookup, so both must keep the same name.
                Write(await Html.PartialAsync("_Buscar", new BuscarViewModel("USUARIOVALLIQ", "Usuario", "Descripción", "", "Asignar Usuario")));
                WriteLiteral("            <div class=\"form-row mb-4\">\r\n                <div class=\"form-group col-md-12\">\r\n                    <button type=\"submit\" class=\"btn btn-primary mt-2 btn-asig\" onclick=\"asignarMasivo(event)\">Asignar</button>\r\n                </div>\r\n            </div>\r\n");
            }
            // seleccionarTodos sets every row checkbox to the header checkbox's state.
            // asignarMasivo cancels the normal submit, then stops with a warning if no user is
            // chosen or no row is checked. Otherwise it POSTs prestaciones and usuarioAsig
            // synchronously, showing success when result.esValido equals 1, result.mensaje
            // otherwise, and statusText when the request fails.
            WriteLiteral(@"    </div>

</div>
<script>
    function seleccionarTodos(objeto) {
        if (objeto.checked) {
            $('.prestacion-check').each(function () {
                $('.prestacion-check').prop('checked', true);
            })
        } else {
            $('.prestacion-check').each(function () {
                $('.prestacion-check').prop('checked', false);
            })
        }
    }

    function asignarMasivo(e) {
        e.preventDefault();
        var usuarioAsig = $('#Usuario').val();
        if (usuarioAsig != """") {

            var data = {
                prestaciones: [],
                usuarioAsig: usuarioAsig,
            };
            $('.prestacion-check').each(function () {
                if (this.checked) {
                    data.prestaciones.push(this.value);
                }
            });
            if (data.prestaciones.length > 0) {
                $.ajax({
                    method: ""POST"",
                    url: """);
            // The URL is built on the server at render time for the AsignarUsuarios action, taking
            // its route values from the current request. It is written straight into the
            // JavaScript string literal.
            Write(Url.Action("AsignarUsuarios"));
            WriteLiteral(@""",
                    data: data,
                    dataType: ""json"",
                    async: false,
                    cache: false
                }).done(function (result) {
                    if (result.esValido == 1) {
                        swal({
                            title: 'Info',
                            text: ""Se actualizó la información satisfactoriamente"",
                            type: 'success',
                            confirmButtonText: 'Aceptar',
                        });
                        $('.btn-asig').attr(""disabled"", false);
                    }
                    else {
                        swal({
                            title: 'Atencion!',
                            text: result.mensaje,
                            type: 'warning',
                            confirmButtonText: 'Aceptar',
                        });
                        $('.btn-asig').attr(""disabled"", false);
                    }
                }).fail(function (err) {
                    swal({
                        title: 'Error!',
                        text: err.statusText,
                        type: 'error',
                        confirmButtonText: 'Aceptar',
                    });
                    $('.btn-asig').attr(""disabled"", false);
                });
            } else {
                swal({
                    title: 'Atencion!',
                    text: ""Debe seleccionar como minimo un registro"",
                    type: 'warning',
                    confirmButtonText: 'Aceptar',
                })
            }

        } else {
            swal({
                title: 'Atencion!',
                text: ""Debe seleccionar un usuario"",
                type: 'warning',
                confirmButtonText: 'Aceptar',
            })
        }

    }
</script>");
        }
        #pragma warning restore 1998

        /// <summary>
        /// Properties marked RazorInject are filled by the view activator before ExecuteAsync runs.
        /// The null initialisers only hold until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = null;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = null;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = null;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = null;
        /// <summary>
        /// Html is typed to the page model and provides the PartialAsync calls that render the
        /// three _Buscar lookups.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FalloRepartoFiltroViewModel> Html { get; private set; } = null;
    }
}
#pragma warning restore 1591
