#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Localization;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 7 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
using FendaNo.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
using FendaNo.Web.Infrastructure.Extensions;

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ce871089d6573381ba990a16e77d93bbbf04b6408562fa0f36968d92972c0c42", @"/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Conciliacion_RepartoConciliacion : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<FendaNo.Modelo.PE.ConciliacionRepartoFiltroViewModel>
    {
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("asp-action", "RepartoConciliacion", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("class", new global::Microsoft.AspNetCore.Html.HtmlString("hf-form"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("method", "post", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager { get => __backed__tagHelperScopeManager ?? (__backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope)); }
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            ViewData["Title"] = "Filtro Reparto Fallo";
            WriteLiteral("\r\n<div class=\"col-md-12 layout-spacing\">\r\n    <div class=\"widget-four\">\r\n        <div class=\"widget-content\">\r\n            ");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("form", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "ce871089d6573381ba990a16e77d93bbbf04b6408562fa0f36968d92972c0c425254", async() => {
                WriteLiteral("\r\n\r\n                ");
#nullable restore
#line 19 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
           Write(await Html.PartialAsync("_Buscar", new FendaNo.Modelo.AH.BuscarViewModel("ENTIDAD", "CodEntidad", "Entidad", Model.CodEntidad != null ? Model.CodEntidad.ToString() : "", "Entidad Territorial")));

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n\r\n                ");
#nullable restore
#line 21 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
           Write(await Html.PartialAsync("_Buscar", new FendaNo.Modelo.AH.BuscarViewModel("AFILIADO3", "CodEmpleado", "Empleado", Model.CodEmpleado.ToString(), "Empleado")));

#line default
#line hidden
#nullable disable
                WriteLiteral(@"

                <button type=""submit"" class=""btn btn-primary mt-2"">Buscar</button>
            ");
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.FormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.RenderAtEndOfFormTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_RenderAtEndOfFormTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Action = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
            __Microsoft_AspNetCore_Mvc_TagHelpers_FormTagHelper.Method = (string)__tagHelperAttribute_2.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n        </div>\r\n\r\n");
#nullable restore
#line 26 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
         if (Model != null && Model.FiltroLista != null && Model.FiltroLista.Any())
        {
            var cantidad = ViewBag.Cantidad;
            var total = ViewBag.Total;

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""table-responsive mb-4 mt-4"">
                <table id=""default-noordering"" class=""table table-hover"" style=""width:100%"">
                    <thead>
                        <tr class=""table-fila font-weight-bold"">
                            <td colspan=""10""></td>
                            <td align=""left""> ");
#nullable restore
#line 34 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                                          Write(cantidad.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral(" Registros de ");
#nullable restore
#line 34 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                                                                     Write(total.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"</td>
                        </tr>
                        <tr>
                            <th style=""width: 2px""><input type=""checkbox"" onchange=""seleccionarTodos(this)"" /></th>
                            <th>Usuario Valida</th>
                            <th>Empleado</th>
                            <th>Abogado Asignado</th>
                            <th>Tipo SubCategoria</th>
                            <th>Estado</th>
                            <th>Término</th>
                        </tr>
                    </thead>
                    <tbody>
");
#nullable restore
#line 45 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                         foreach (var item in Model.FiltroLista)
                        {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                            <tr>
                                <td class=""text-center"" style=""width: 2px"">
                                    <input type=""checkbox"" class=""prestacion-check"" name=""prestacion""");
            BeginWriteAttribute("value", " value=\"", 2346, "\"", 2392, 1);
#nullable restore
#line 48 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
WriteAttributeValue("", 2354, item.CodConciliacion.ToString("#0"), 2354, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" />\r\n                                </td>\r\n                                <td>");
#nullable restore
#line 50 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.Usuario);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                <td>");
#nullable restore
#line 51 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.Empleado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                <td>");
#nullable restore
#line 52 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.AbogadoAsignado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                <td>");
#nullable restore
#line 53 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.TipoSubCategoria);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                <td>");
#nullable restore
#line 54 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.EstadoConciliacion);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                <td>");
#nullable restore
#line 55 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                               Write(item.Terminos);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                            </tr>\r\n");
#nullable restore
#line 57 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                        }

#line default
#line hidden
#nullable disable
            WriteLiteral("                    </tbody>\r\n                    <tr class=\"table-fila font-weight-bold\">\r\n                        <td colspan=\"11\"></td>\r\n                        <td align=\"left\"> ");
#nullable restore
#line 60 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                                      Write(cantidad.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral(" Registros de ");
#nullable restore
#line 60 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                                                                 Write(total.ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n                </table>\r\n            </div>\r\n");
#nullable restore
#line 63 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
       Write(await Html.PartialAsync("_Buscar", new FendaNo.Modelo.AH.BuscarViewModel("USUARIOVALLIQ", "Usuario", "Descripción", string.Empty, "Asignar Usuario")));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"            <div class=""form-row mb-4"">
                <div class=""form-group col-md-12"">
                    <button type=""submit"" class=""btn btn-primary mt-2 btn-asig"" onclick=""asignarMasivo(event)"">Asignar</button>
                </div>
            </div>
");
#nullable restore
#line 69 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </div>\r\n\r\n</div>\r\n<script>\r\n    function seleccionarTodos(objeto) {\r\n        if (objeto.checked) {\r\n            $(\'.prestacion-check\').each(function () {\r\n                $(\'.prestacion-check\').prop(\'checked\', true);\r\n            })\r\n        } else {\r\n            $(\'.prestacion-check\').each(function () {\r\n                $(\'.prestacion-check\').prop(\'checked\', false);\r\n            })\r\n        }\r\n    }\r\n\r\n    function asignarMasivo(e) {\r\n        e.preventDefault();\r\n        var usuarioAsig = $(\'#Usuario\').val();\r\n        if (usuarioAsig != \"\") {\r\n\r\n            var data = {\r\n                prestaciones: [],\r\n                usuarioAsig: usuarioAsig,\r\n            };\r\n            $(\'.prestacion-check\').each(function () {\r\n                if (this.checked) {\r\n                    data.prestaciones.push(this.value);\r\n                }\r\n            });\r\n            if (data.prestaciones.length > 0) {\r\n                $.ajax({\r\n                    method: \"POST\",\r\n                    url: \"");
#nullable restore
#line 101 "/Areas/PE/Views/Conciliacion/RepartoConciliacion.cshtml"
                     Write(Url.Action("AsignarUsuarios"));

#line default
#line hidden
#nullable disable
            WriteLiteral("\",\r\n                    data: data,\r\n                    dataType: \"json\",\r\n                    async: false,\r\n                    cache: false\r\n                }).done(function (result) {\r\n                    if (result.esValido == 1) {\r\n                        swal({\r\n                            title: \'Info\',\r\n                            text: \"Se actualizó la información satisfactoriamente\",\r\n                            type: \'success\',\r\n                            confirmButtonText: \'Aceptar\',\r\n                        });\r\n                        $(\'.btn-asig\').attr(\"disabled\", false);\r\n                    }\r\n                    else {\r\n                        swal({\r\n                            title: \'Atencion!\',\r\n                            text: result.mensaje,\r\n                            type: \'warning\',\r\n                            confirmButtonText: \'Aceptar\',\r\n                        });\r\n                        $(\'.btn-asig\').attr(\"disabled\", false);\r\n                    }\r\n                }).f");
            WriteLiteral("ail(function (err) {\r\n                    swal({\r\n                        title: \'Error!\',\r\n                        text: err.statusText,\r\n                        type: \'error\',\r\n                        confirmButtonText: \'Aceptar\',\r\n                    });\r\n                    $(\'.btn-asig\').attr(\"disabled\", false);\r\n                });\r\n            } else {\r\n                swal({\r\n                    title: \'Atencion!\',\r\n                    text: \"Debe seleccionar como minimo un registro\",\r\n                    type: \'warning\',\r\n                    confirmButtonText: \'Aceptar\',\r\n                })\r\n            }\r\n\r\n        } else {\r\n            swal({\r\n                title: \'Atencion!\',\r\n                text: \"Debe seleccionar un usuario\",\r\n                type: \'warning\',\r\n                confirmButtonText: \'Aceptar\',\r\n            })\r\n        }\r\n\r\n    }\r\n</script>\r\n");
        }
        #pragma warning restore 1998
        #nullable restore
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
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FendaNo.Modelo.PE.ConciliacionRepartoFiltroViewModel> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
