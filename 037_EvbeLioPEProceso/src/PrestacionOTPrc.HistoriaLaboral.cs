/*
 * Loads and validates the data behind an economic benefit (prestación): the discount lists of
 * embargos and novedades, the labour history split into administrative situations and consolidated
 * records, and whether a certification is required or approved. It also moves the benefit forward
 * or back through its payment step and applies beneficiary payment updates. Reads and writes go
 * through _prestacionOTBD, or through helper Prc objects built on the shared Motor and disposed by
 * using blocks. Validation failures are raised as ApplicationException with a user-facing Spanish
 * message, and the process stops at the first rule that fails.
 */
using ClosedXML.Excel;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PE.HistoriaLabConsolidadaViewModel;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Builds a discount view with CODPRESTACIONECONOMICA fixed at 0 and fills it with the
        /// embargos and novedades found for the applicant's document type and number.
        /// </summary>
        public DescuentoPrestacionViewModel CargarDescuento(TiempoServicioRequest modelo, Motor motorGALBEDEX = null)
        {
            var model = new DescuentoPrestacionViewModel
            {
                CODPRESTACIONECONOMICA = 0,
            };
            // A supplied motorGALBEDEX replaces the instance Motor for both lookups.
            using (var epc = new PrestacionEconomicaPrc(motorGALBEDEX ?? Motor))
            {
                model.ListaEmbargos = epc.CargarEmbargos(modelo.CodTipoDocumento, modelo.NumeroDocumento);
                model.ListaNovedades = epc.CargarNovedades(modelo.CodTipoDocumento, modelo.NumeroDocumento);
                // The model is returned from inside the using block, so the helper is disposed
                // only after both lists have been loaded.
                return model;
            }
        }

        
        /// <summary>
        /// Thin pass-through to the data layer; there is no local caching or null handling.
        /// </summary>
        private TiempoServicio_MPE SeleccionarTiempoServicio(decimal codPrestacionRef)
        {
            var data = _prestacionOTBD.SeleccionarTiempoServicio(codPrestacionRef);
            return data;
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            var data = _prestacionOTBD.SeleccionarPrestacionInfo(codPrestacion);
            return data;
        }


        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            var datos = _prestacionOTBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
            return datos;
        }



        /// <summary>
        /// Returns only the history rows flagged ESNOVEDADVINCULACION == "S", ordered by start
        /// date. Open-ended rows are measured up to fechaCorte.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            using (var chlc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var lista = chlc.SeleccionarListaXEmpleado(codSolicitante);
                var listaViewModel = new List<HistoriaLabConsolidadaViewModel>();
                // With no history rows, the entity and state catalogues are never loaded and an
                // empty list is returned.
                if (lista.Count > 0)
                {
                    using (var chlc2 = new ProcesoCertificacionPrc(Motor))
                    {
                        var entidades = chlc2.CargarEntidades();
                        var estados = chlc.SeleccionarEstadoLista();
                        // An entity or state code with no catalogue match leaves Entidad or Estado
                        // null. Semanas is the day count divided by 7 and rounded to two decimals:
                        // 10 days gives 10/7 = 1.428… → 1.43. FechaAfiliacion runs one data-layer
                        // lookup per row.
                        listaViewModel = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel
                        {
                            CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                            CodEntidad = x.CODENTIDAD.ToString(),
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD.ToString(),
                            Novedad = x.NOVEDAD,
                            TipoAA = x.ACTOADMINISTRATIVO,
                            NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            Desde = x.FECHAINI.ToShortDateString() ?? "",
                            Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                            CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                            PosesionNumero = x.POSESIONNUMERO,
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            Semanas = decimal.Round(Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m, 2),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0,
                            FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION)
                        }).ToList();
                    }
                }
                return listaViewModel;
            }
        }

        /// <summary>
        /// Same mapping as CargarSituacionesAdministrativasViewModel, but it keeps only the rows
        /// with ESNOVEDADVINCULACION == "N" and leaves out Semanas, PosesionNumero and
        /// FechaAfiliacion.
        /// </summary>
        public List<HistoriaLabConsolidadaViewModel> CargarHistoriaLaboralConsolidadaViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            using (var chlc = new HistoriaLabConsolidadaPrc(Motor))
            {
                var lista = chlc.SeleccionarListaXEmpleado(codSolicitante);
                var listaViewModel = new List<HistoriaLabConsolidadaViewModel>();
                if (lista.Count > 0)
                {
                    using (var chlc2 = new ProcesoCertificacionPrc(Motor))
                    {
                        var entidades = chlc2.CargarEntidades();
                        var estados = chlc.SeleccionarEstadoLista();
                        // Hasta and Dias both fall back to fechaCorte when FECHAFIN is null, so
                        // the displayed end date matches the counted days.
                        listaViewModel = lista.Where(x => x.ESNOVEDADVINCULACION == "N").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel
                        {
                            CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                            CodEntidad = x.CODENTIDAD.ToString(),
                            Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                            CodNovedad = x.CODNOVEDAD.ToString(),
                            Novedad = x.NOVEDAD,
                            TipoAA = x.ACTOADMINISTRATIVO,
                            NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                            FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                            FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                            Desde = x.FECHAINI.ToShortDateString(),
                            Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                            CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                            Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                            Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                            DiasAusencia = x.DIASAUSENCIAS ?? 0
                        }).ToList();
                    }
                }
                return listaViewModel;
            }
        }

        /// <summary>
        /// Affiliation date for the given entity, employee and vinculación; a null result leaves
        /// FechaAfiliacion empty in the view.
        /// </summary>
        private DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return _prestacionOTBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        #region Validaciones certificacion

        /// <summary>
        /// A null or zero code is rejected before any lookup, because 0 is treated the same as "no
        /// certification linked".
        /// </summary>
        public void ValidarCertificacion(decimal? codCertificacion)
        {
            if (codCertificacion == null || codCertificacion == 0)
                throw new ApplicationException("La prestacion no tiene una certificacion vinculada, por favor solicitar una certificacion antes de continuar");


            using (var cpc = new CertificacionPrc(Motor))
            {
                var certificacion = cpc.Seleccionar(codCertificacion.Value);

                // Only state code 2 passes; every other state throws with the "still in process"
                // message.
                if (certificacion.CODESTADOCERTIFICACION != 2)
                    throw new ApplicationException("La certificacion se encuentra en tramite");
            }
        }

        /// <summary>
        /// Returns true only when the first configuration row for this benefit type and tramite
        /// type has VALIDACERT == "S". No matching row means false.
        /// </summary>
        public bool ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            using (var prc = new PEListaPrc(Motor))
            {
                var tipotramitexTipoPrestacion = prc.ObtenerLista<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);

                if (tipotramitexTipoPrestacion.Any() && tipotramitexTipoPrestacion.FirstOrDefault().VALIDACERT == "S")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        public void GuardarAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            _prestacionOTBD.GuardarAsignacionDte(codPrestacion, codPensionAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// When no bank list is supplied, the second argument to SeleccionarPagoOT is true and the
        /// list comes from the returned item.
        /// </summary>
        public PagoPrestacionOTItem GestionarPagoOT(decimal codPrestacion, string usuarioPagoGALBEDEX, List<Banco_MPE> _bancoLista = null, bool esReporte = false)
        {
            var item = SeleccionarPagoOT(codPrestacion, _bancoLista == null);
            if (_bancoLista == null) _bancoLista = item.BancoLista;

            // Sanción-mora tramites cannot be paid with no maximum payment date or with one
            // already earlier than the current time. For example, a maximum date of yesterday
            // throws and asks for a new liquidation.
            if (EsSancionMora(item.PrestacionOT_VPE.CODTIPOTRAMITE) &&
                (!item.PrestacionOT_VPE.FECHAMAXIMOPAGOFOMAG.HasValue || item.PrestacionOT_VPE.FECHAMAXIMOPAGOFOMAG.Value < DateTime.Now))
                throw new ApplicationException("No se puede reportar el pago debido a que la fecha máxima ya se ha superado, debe volver a liquidar la sanción con una nueva fecha máxima");

            // In report mode the item is returned without changing the workflow. Otherwise the
            // step is advanced first, and then the fourth state flag is set.
            if (!esReporte)
            {
                MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Siguiente, usuarioPagoGALBEDEX: usuarioPagoGALBEDEX);
                ActualizarPrestacionEstado(codPrestacion, false, false, true, false);
            }

            return item;
        }

        /// <summary>
        /// Reverses GestionarPagoOT: it moves back one step and removes the same state flag
        /// combination that the forward path sets.
        /// </summary>
        public void GestionarRevesarPagoOT(decimal codPrestacion, string usuarioPagoGALBEDEX)
        {
            MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Anterior, usuarioPagoGALBEDEX: usuarioPagoGALBEDEX);
            RemoverPrestacionEstado(codPrestacion, false, false, true, false);
        }

        /// <summary>
        /// The update goes ahead only when ValidacionesOT.EsAprobacionFinal returns true for the
        /// benefit's state code; any other result throws.
        /// </summary>
        public void ActualizarBeneficiarioHW(BeneficiarioOT_Update model)
        {
            if (!ValidacionesOT.EsAprobacionFinal(model.CodEstadoPrestacion))
            {
                throw new ApplicationException("No se pueden actualizar los datos del beneficiario porque la prestación se encuentra en estado de aprobación final.");
            }
            // If no field is filled in (no payment data, no percentage, Suspendido and
            // NoTieneDerecho not "S"), the method returns without writing anything.
            if ((model.CodTipoPago != null ||
                model.CodBanco != null ||
                model.CodTipoCuenta != null ||
                   !string.IsNullOrWhiteSpace(model.NumeroCuenta) ||
                   model.PorcentajePago != null ||
                   model.Suspendido == "S" ||
                   model.NoTieneDerecho ==
                   "S") == false)
                return;

            // "No tiene derecho" must be the only field filled in. Any payment data, percentage or
            // suspension together with it is rejected, and only the flag is persisted.
            if (model.NoTieneDerecho == "S")
            {
                if ((model.CodTipoPago != null ||
                    model.CodBanco != null ||
                    model.CodTipoCuenta != null ||
                    !string.IsNullOrWhiteSpace(model.NumeroCuenta) ||
                    model.PorcentajePago != null ||
                    model.Suspendido == "S") == true)
                {
                    throw new ApplicationException("Si el beneficiario no tiene derecho, no puede tener los demás datos diligenciados.");
                }
                _prestacionOTBD.ActualizarBeneficiarioNoTieneDerecho(
                    model.CodPrestacion,
                    model.CodBeneficiario,
                    model.NoTieneDerecho);
            }
            else
            {
                // The range is inclusive: 0 and 100 pass, while 100.5 or -1 throw. A null
                // percentage skips this check.
                if (model.PorcentajePago != null && (model.PorcentajePago < 0 || model.PorcentajePago > 100)) throw new ApplicationException("El porcentaje de pago debe ser un valor entre 0 y 100.");

                // The four payment fields are all-or-nothing; percentage and suspension are not
                // part of this group.
                var camposPagoDiligenciados =
                    model.CodTipoPago != null ||
                    model.CodBanco != null ||
                    model.CodTipoCuenta != null ||
                    !string.IsNullOrWhiteSpace(model.NumeroCuenta);

                if (camposPagoDiligenciados)
                {
                    // Every missing field is collected before throwing. For example, filling only
                    // Banco and Número cuenta produces "Tipo pago, Tipo cuenta." in the message.
                    var faltantes = new List<string>();
                    if (model.CodTipoPago == null) faltantes.Add("Tipo pago");
                    if (model.CodBanco == null) faltantes.Add("Banco");
                    if (model.CodTipoCuenta == null) faltantes.Add("Tipo cuenta");
                    if (string.IsNullOrWhiteSpace(model.NumeroCuenta)) faltantes.Add("Número cuenta");

                    if (faltantes.Any())
                        throw new ApplicationException(
                            "Si diligencia datos de pago, los siguientes campos son obligatorios: " +
                            string.Join(", ", faltantes) + ".");
                }
                // The whole model goes to the data layer, including a percentage or suspension
                // given without any payment fields.
                _prestacionOTBD.ActualizarBeneficiarioHW(model);
            }
        }
    }
}
