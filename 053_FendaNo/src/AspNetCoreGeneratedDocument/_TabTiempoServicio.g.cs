#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using global::System;
    using global::System.Linq;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"0282cd677260773e300b5ced13feee98832930f22cfb10ffa11ef14f36a4f4bb", @"/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA256", @"ba958576ec22697ff63899ac7e4a9957e3af0f174b1b9c2d0949200fde600f51", @"/Areas/PE/Views/_ViewImports.cshtml")]
    #nullable restore
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Areas_PE_Views_Traslado__TabTiempoServicio : Microsoft.AspNetCore.Mvc.Razor.RazorPage<FendaNo.Modelo.PE.TiemposDeServicioBonosTrasladosViewModel>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
  

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n");
#nullable restore
#line 3 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
 if (Model != null)
{

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
   if (Model.SituacionesAdministrativas != null)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row mb-4"">
            <div class=""form-group col-md-12"">
                <label><strong>Tiempos Secretarias</strong></label>
            </div>
        </div>
        <div class=""table-responsive mb-4 mt-4"">
            <table id=""secretarias"" class=""table table-hover default-noordering"" style=""width:100%"">
                <thead>
                    <tr>
                        <th>Entidad</th>
                        <th>Novedad</th>
                        <th>Fecha Afiliación</th>
                        <th>Fecha Inicial</th>
                        <th>Fecha Corte</th>
                        <th>Numero Nombramiento</th>
                        <th>Fecha Nombramiento</th>
                        <th>Fecha Posesion</th>
                        <th>Numero Posesion</th>
                        <th>Tiempos/Dias</th>
                        <th>Tiempos/Semanas</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line 30 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                     foreach (var item in Model.SituacionesAdministrativas)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line 32 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Entidad);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 33 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Novedad);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 34 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FechaAfiliacion);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 35 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Desde);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 36 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Hasta);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 37 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.NumeroAA);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 38 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FechaAA);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 39 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FechaPosesion);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 40 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.PosesionNumero);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 41 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Dias);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 42 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Semanas);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line 44 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");
#nullable restore
#line 48 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 49 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
   if (Model.Novedades != null)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row mb-4"">
            <div class=""form-group col-md-12"">
                <label><strong>Novedades</strong></label>
            </div>
        </div>
        <div class=""table-responsive mb-4 mt-4"">
            <table id=""novedades"" class=""table table-hover default-noordering"" style=""width:100%"">
                <thead>
                    <tr>
                        <th>Entidad</th>
                        <th>Novedad</th>
                        <th>Tipo AA</th>
                        <th>Número AA</th>
                        <th>Fecha AA</th>
                        <th>Posesion</th>
                        <th>Desde</th>
                        <th>Hasta</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line 75 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                     foreach (var item in Model.Novedades)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line 77 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Entidad);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 78 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Novedad);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 79 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.TipoAA);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 80 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.NumeroAA);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 81 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FechaAA);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 82 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FechaPosesion);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 83 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Desde);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 84 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.Hasta);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line 86 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");
#nullable restore
#line 90 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 92 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
     if (Model.LiqVinculacionDetLista != null && Model.LiqVinculacionDetLista.Any())
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"        <div class=""form-row mb-4"">
            <div class=""form-group col-md-12"">
                <label><strong>Factores Salariales</strong></label>
            </div>
        </div>
");
            WriteLiteral(@"        <div class=""form-row mb-4"">
            <div class=""form-group col-md-12"">
                <label><strong>Básico Detalle Vinculación</strong></label>
            </div>
        </div>
        <div class=""table-responsive mb-4 mt-4"">
            <table id=""novedades"" class=""table table-hover default-noordering"" style=""width:100%"">
                <thead>
                    <tr>
                        <th>Secretaria</th>
                        <th>Desde</th>
                        <th>Hasta</th>
                        <th>Dias</th>
                    </tr>
                </thead>
                <tbody>
");
#nullable restore
#line 114 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                     foreach (var item in Model.LiqVinculacionDetLista)
                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                    <tr>\r\n                        <td>");
#nullable restore
#line 116 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.NOMBRENTIDAD);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 117 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FECHAINI.ToString("dd/MM/yyyy"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 118 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.FECHAFIN.ToString("dd/MM/yyyy"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                        <td>");
#nullable restore
#line 119 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                       Write(item.DIAS);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                    </tr>\r\n");
#nullable restore
#line 121 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                    }

#line default
#line hidden
#nullable disable
            WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");
#nullable restore
#line 125 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
    }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"    <div class=""form-row mb-4"">
        <div class=""form-group col-md-12"">
            <label><strong>Tiempos Cotizados Hasta Fecha Status</strong></label>
        </div>
    </div>
");
            WriteLiteral(@"    <div class=""form-row mb-3"">
        <div class=""form-group col-md-4"">
            <label for=""TiempoTotal"">Tiempo Total (Dias)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5177, "\"", 5209, 1);
#nullable restore
#line 134 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 5185, Model.TiempoTotalDiasSE, 5185, 24, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label for=""TiempoAusencia"">Tiempo Ausencia (Dias)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5404, "\"", 5439, 1);
#nullable restore
#line 138 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 5412, Model.TiempoAusenciaDiasSE, 5412, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label for=""TiempoServicio"">Tiempo Servicio (Dias)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5634, "\"", 5669, 1);
#nullable restore
#line 142 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 5642, Model.TiempoServicioDiasSE, 5642, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
    </div>
    <div class=""form-row mb-3"">
        <div class=""form-group col-md-4"">
            <label for=""TiempoTotal"">Tiempo Total (Semanas)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 5906, "\"", 5941, 1);
#nullable restore
#line 149 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 5914, Model.TiempoTotalSemanasSE, 5914, 27, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label for=""TiempoAusencia"">Tiempo Ausencia (Semanas)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6139, "\"", 6177, 1);
#nullable restore
#line 153 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 6147, Model.TiempoAusenciaSemanasSE, 6147, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
        </div>
        <div class=""form-group col-md-4"">
            <label for=""TiempoServicio"">Tiempo Servicio (Semanas)</label>
            <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 6375, "\"", 6413, 1);
#nullable restore
#line 157 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 6383, Model.TiempoServicioSemanasSE, 6383, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n        </div>\r\n    </div>\r\n");
#nullable restore
#line 160 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
    if (Model.EntidadesPrivadas != null)
    {

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                        <div class=""form-row mb-4"">
                            <div class=""form-group col-md-12"">
                                <label><strong>Tiempos Fondos Privados y Públicos</strong></label>
                            </div>
                        </div>
                        <div class=""table-responsive mb-4 mt-4"">
                            <table id=""privadas"" class=""table table-hover default-noordering"" style=""width:100%"">
                                <thead>
                                    <tr>
                                        <th>Fondo Privado</th>
                                        <th>Desde</th>
                                        <th>Hasta</th>
                                        <th>Total Dias Cotizadas</th>
                                        <th>Total Semanas Cotizadas</th>
                                    </tr>
                                </thead>
                                <tbody>
");
#nullable restore
#line 182 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                     foreach (var item in Model.EntidadesPrivadas.Entidades)
                                    {

#line default
#line hidden
#nullable disable
            WriteLiteral("                                                <tr>\r\n                                                    <td>");
#nullable restore
#line 184 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                                   Write(item.FondoPrivado);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                                    <td>");
#nullable restore
#line 185 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                                   Write(item.FechaIni.ToShortDateString());

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                                    <td>");
#nullable restore
#line 186 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                                   Write(item.FechaFin.ToShortDateString());

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                                    <td>");
#nullable restore
#line 187 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                                   Write(item.Dias);

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                                    <td>");
#nullable restore
#line 188 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                                   Write(Math.Round(((decimal)(int)item.Dias/7), 2).ToString("#0"));

#line default
#line hidden
#nullable disable
            WriteLiteral("</td>\r\n                                                </tr>\r\n");
#nullable restore
#line 190 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
                                    }

#line default
#line hidden
#nullable disable
            WriteLiteral(@"                                </tbody>
                            </table>
                        </div>
");
            WriteLiteral(@"                        <div class=""form-row mb-2"">
                            <div class=""form-group col-md-3"">
                                <label for=""AjustesDias"">Total Semanas Cotizadas</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8593, "\"", 8642, 1);
#nullable restore
#line 200 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 8601, Model.EntidadesPrivadas.SemanasCotizadas, 8601, 41, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label for=""Observaciones"">Total Dias Cotizadas</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 8914, "\"", 8960, 1);
#nullable restore
#line 204 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 8922, Model.EntidadesPrivadas.DiasCotizadas, 8922, 38, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n                            </div>\r\n                        </div>\r\n");
            WriteLiteral(@"                        <div class=""form-row mb-4"">
                            <div class=""form-group col-md-12"">
                                <label><strong>Tiempos Totales</strong></label>
                            </div>
                        </div>
                        <div class=""form-row mb-2"">
                            <div class=""form-group col-md-3"">
                                <label for=""AjustesDias"">Total Tiempos Cotizados (Semanas)</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9596, "\"", 9637, 1);
#nullable restore
#line 217 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 9604, Model.TiempoServicioTotalSemanas, 9604, 33, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(@" readonly>
                            </div>
                            <div class=""form-group col-md-3"">
                                <label for=""Observaciones"">Total Tiempos Cotizados (Dias)</label>
                                <input type=""text"" class=""form-control""");
            BeginWriteAttribute("value", " value=\"", 9919, "\"", 9957, 1);
#nullable restore
#line 221 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
WriteAttributeValue("", 9927, Model.TiempoServicioTotalDias, 9927, 30, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(" readonly>\r\n                            </div>\r\n                        </div>\r\n");
#nullable restore
#line 224 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
    }

#line default
#line hidden
#nullable disable
#nullable restore
#line 225 "/Areas/PE/Views/Traslado/_TabTiempoServicio.cshtml"
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<FendaNo.Modelo.PE.TiemposDeServicioBonosTrasladosViewModel> Html { get; private set; } = default!;
    }
}
#pragma warning restore 1591
