/*
 * Assembles the data behind the OT benefit request and review (sustanciación) forms. It builds
 * reference, labour-situation and basic teacher DTOs, and form-control bundles that join on/off
 * flags, requirements, messages, configuration and context. Many lookups read from
 * _prestacionOTBD, Motor settings or list and escalation helpers. When a row is missing, those
 * lookups return an empty or default object instead of null. It also trims private-fund history
 * periods so they do not overlap and stop at a cut-off date. Deleting a fund record triggers a
 * recount of the prestación's cuota parte status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System.Runtime.CompilerServices;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        #region Privados
        /// <summary>
        /// Copies the reference fields of the OT view into the DTO. A null view yields an empty DTO
        /// rather than null.
        /// </summary>
        private OTPrestacionReferencia_DTO DatosPrestacionReferenciaOT(PrestacionOT_VPE prestacionOT)
        {
            if (prestacionOT == null)
                return new OTPrestacionReferencia_DTO();

            var infoFR = new OTPrestacionReferencia_DTO
            {
                CodPrestacionRef = prestacionOT.CODPRESTACIONREF,
                NumeroRadicado = prestacionOT.NUMERORADICADOREF,
                FechaRadicado = prestacionOT.FECHARADICADOREF,
                NumeroActo = prestacionOT.NUMEROACTOREF,
                FechaActo = prestacionOT.FECHAACTOREF,
                FechaNotificacion = prestacionOT.FECHANOTIFICACIONREF
            };
            return infoFR;
        }

        /// <summary>
        /// A non-positive code returns an empty DTO without a database call. Otherwise the stored
        /// labour situation is returned, with its certificate, contributed days and weeks
        /// overwritten from prestacionOT.
        /// </summary>
        private OTSituacionLaboralDocente_DTO DatosSituacionLaboralOT(decimal codPrestacion, PrestacionOT_VPE prestacionOT)
        {
            if (codPrestacion <= 0)
                return new OTSituacionLaboralDocente_DTO();

            var infoSLD = _prestacionOTBD.DatosSituacionLaboralOT(codPrestacion);
            if (infoSLD == null)
                return new OTSituacionLaboralDocente_DTO();

            infoSLD.CodCertificado = prestacionOT.NUMCERTIFICADO != null ? prestacionOT.NUMCERTIFICADO?.ToString() : string.Empty;
            infoSLD.DiasCotizados = prestacionOT.DIASCOTIZADOS != null ? prestacionOT.DIASCOTIZADOS?.ToString() : string.Empty;
            // Weeks are days divided by 7, rounded to two decimals. For example, 100 days gives
            // 14.2857, which becomes 14.29. Missing days count as 0.
            decimal tsc = prestacionOT.DIASCOTIZADOS == null ? 0 : Math.Round((((decimal)prestacionOT.DIASCOTIZADOS) / 7), 2);
            // Zero or negative weeks are shown as an empty string. A row with 0 days therefore has
            // DiasCotizados "0" but blank weeks.
            infoSLD.TotalSemanasCotizadas = tsc > 0 ? tsc.ToString() : string.Empty;
            return infoSLD;
        }

        /// <summary>
        /// Obtiene los datos básicos del docente según el código de prestación.
        /// </summary>
        public OTDatosBasicosDocente_DTO DatosBasicosDocenteOT(decimal codPrestacion)
        {
            // A non-positive code short-circuits to an empty DTO. A database miss is also replaced
            // by an empty DTO.
            if (codPrestacion <= 0)
                return new OTDatosBasicosDocente_DTO();

            var infoDBD = _prestacionOTBD.DatosBasicosDocenteOT(codPrestacion);
            return infoDBD ?? new OTDatosBasicosDocente_DTO();
        }

        /// <summary>
        /// Throws when the prestación's employee differs from the authorised one. The check runs
        /// only when the certificate user is numeric; a non-numeric user skips it entirely.
        /// </summary>
        private void ValidarUsuarioExternoxEmpleado(decimal codEmpleadoPrestacion, UsuarioExterno_M usuarioExterno)
        {
            if (Validar.EsNumero(Motor.Certificado.Usuario))
            {
                // The authorised code is the external user's linked employee, falling back to the
                // certificate user as a number. Example: user "1234" with no external user gives
                // 1234, so only codEmpleadoPrestacion 1234 passes.
                decimal codAutorizado = usuarioExterno?.UsuarioExternoEmpleado?.CODEMPLEADO ?? Convert.ToDecimal(Motor.Certificado.Usuario);
                if (codEmpleadoPrestacion != codAutorizado)
                    throw new ApplicationException("Usuario no autorizado.");
            }
        }
        #endregion
        #region solicitud Privado
        /// <summary>
        /// The PrestacionBD is disposed by the using block before the fallback is built. A code
        /// with no stored prestación yields a new empty model.
        /// </summary>
        private EvbeLio.PE.Modelo.Prestacion_M ObtenerPrestacion(decimal codPrestacion)
        {
            using (var prestacionBD = new PrestacionBD(Motor))
            {
                var obj = prestacionBD.ObtenerPrestacion(codPrestacion);
                if (obj != null) return obj;
            }
            return new EvbeLio.PE.Modelo.Prestacion_M();
        }

        private PresOTRespuesta_MPE ObtenerRespuesta(decimal codPrestacion)
        {
            var resp = _prestacionOTBD.ObtenerRespuesta(codPrestacion);
            if (resp != null)
                return resp;

            return new PresOTRespuesta_MPE();
        }

        public string TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            return _prestacionOTBD.TipoPresXCodTipoPrestacion(codTipoPrestacion);
        }

        /// <summary>
        /// A blank or whitespace origen calls the lookup without an origin filter; otherwise the
        /// origin is passed through. The object created first is replaced in both branches.
        /// </summary>
        private PensionSustitucion_MPE ObtenerSustitucion(decimal codPrestacion, string origen)
        {
            PensionSustitucion_MPE sustituciones = new PensionSustitucion_MPE();
            if (string.IsNullOrWhiteSpace(origen))
            {
                sustituciones = _prestacionOTBD.ObtenerSustitucion(codPrestacion);
            }
            else
            {
                sustituciones = _prestacionOTBD.ObtenerSustitucion(codPrestacion, origen);
            }

            return sustituciones;
        }

        /// <summary>
        /// Checks the "S" permission on PrestacionOT before looking anything up. It answers "S"
        /// when an escalation process exists for the prestación and "N" otherwise. The
        /// sustanciación context turns this flag into a boolean.
        /// </summary>
        public string EsSuspendido(decimal codPrestacion)
        {
            PrestacionPrc.ValidarPermiso(Motor, "PrestacionOT", "S");
            using (var escalamientoPrc = new EscalamientoPrc(Motor))
            {
                var escalamientoExiste = escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);
                if (escalamientoExiste != null) return "S";
                return "N";
            }
        }
        #endregion

        /// <summary>
        /// With no stored control row, a control object is built from the two codes themselves.
        /// </summary>
        public PrestacionOTCtrl_MPE ObtenerCtrlOT(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var tipPresCtrl = _prestacionOTBD.ObtenerCtrlOT(codTipoPrestacion, codTipoTramite);
            
            return tipPresCtrl ?? new PrestacionOTCtrl_MPE(codTipoPrestacion, codTipoTramite);
        }

        /// <summary>
        /// Gathers the five parts of the request form's control data. The on/off flags and
        /// requirements use the per-type-and-tramite lookups; messages and configuration do not
        /// depend on the arguments.
        /// </summary>
        public FormSolicitudCtrl_DTO DatosFormSolicitudCtrlOT(decimal codTipoPrestacion, decimal codTipoTramite, decimal codEmpleado, decimal codSolicitante)
        {
            var formCtrl = new FormSolicitudCtrl_DTO();
            formCtrl.FormOnOff = DatosFormOnOffOT(codTipoPrestacion, codTipoTramite);
            formCtrl.FormReq = DatosFormReqOT(codTipoPrestacion, codTipoTramite);
            formCtrl.FormMsj = DatosFormSolicitudMsjOT();
            formCtrl.FormConfig = DatosFormSolicitudConfOT();
            formCtrl.FormContexto = DatosFormSolicitudContextoOT(codTipoPrestacion, codTipoTramite, codEmpleado, codSolicitante);
            return formCtrl;
        }

        /// <summary>
        /// Same shape as the request bundle, but uses review messages, configuration and context.
        /// The context step calls EsSuspendido, so it also goes through that permission check.
        /// </summary>
        public FormSustanciacionCtrl_DTO DatosFormSustanciacionCtrlOT(decimal codPrestacion, decimal codTipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion, decimal codEmpleado, decimal codSolicitante)
        {
            var formCtrl = new FormSustanciacionCtrl_DTO();
            formCtrl.FormOnOff = DatosFormOnOffOT(codTipoPrestacion, codTipoTramite);
            formCtrl.FormReq = DatosFormReqOT(codTipoPrestacion, codTipoTramite);
            formCtrl.FormMsj = DatosFormSustanciacionMsjOT();
            formCtrl.FormConfig = DatosFormSustanciacionConfOT();
            formCtrl.FormContexto = DatosFormSustanciacionContextoOT(codPrestacion, codTipoPrestacion, codTipoTramite, codEstadoPrestacion, codEmpleado, codSolicitante);
            return formCtrl;
        }

        private FormSolicitudContextoOT_DTO DatosFormSolicitudContextoOT(decimal codTipoPrestacion, decimal codTipoTramite, decimal codEmpleado, decimal codSolicitante)
        {
             // Looks up the OT type row for the prestación type and tramite, used only for its
             // VALIDACERT flag.
             var TipoOTCtrl = _prestacionOTBD.SeleccionarTipoOTXTipoTramite(codTipoPrestacion, codTipoTramite);

            // The applicant counts as external whenever the employee and applicant codes differ. A
            // certificate is required only when VALIDACERT, trimmed and upper-cased, equals "S". A
            // missing row means no certificate is required.
            var ctx = new FormSolicitudContextoOT_DTO
            {
                EsUsuarioExterno = codEmpleado != codSolicitante,
                RequiereCertificado = TipoOTCtrl?.VALIDACERT?.Trim().ToUpper() == "S"
            };

            return ctx;
        }

        private FormSustanciacionContextoOT_DTO DatosFormSustanciacionContextoOT(decimal codPrestacion, decimal codTipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion, decimal codEmpleado, decimal codSolicitante)
        {
            // Reads five settings with their defaults. The default of "3" shows other documents
            // only in state 3. The default of "0" enables the return/reject buttons only in state
            // 0.
            var cfgREQLIQ = Motor.LeerConfiguracion2("PREOT_REQLIQ", "N");
            var cfgHABLIQ = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_HABLIQ_TT", "0");
            var cfgHabOD = Motor.LeerConfiguracion2("PREOT_HAB_OD", "N");
            var cfgEstOD = UtilHG.TextoXListaDecimal(Motor.LeerConfiguracion2("PREOT_EST_OD", "3"), ',');
            var cstHbOpc = UtilHG.TextoXListaDecimal(Motor.LeerConfiguracion2("PREOT_ESTHABOPC", "0"), ',');

            // Actualizar/liquidar is enabled only when PREOT_REQLIQ is "S" (case and spaces
            // ignored) and the tramite is in PREOT_HABLIQ_TT. Example: " s " with list 2,4 and
            // tramite 4 enables it; tramite 3 does not.
            var ctx = new FormSustanciacionContextoOT_DTO
            {
                EsUsuarioExterno = codEmpleado != codSolicitante,
                HabilitarActualizarLiquidar = cfgREQLIQ?.Trim().ToUpper() == "S" && cfgHABLIQ.Contains(codTipoTramite),
                HabilitarOtrosDocumentos = cfgHabOD?.Trim().ToUpper() == "S",
                MostrarOtrosDocumentos = cfgEstOD.Contains(codEstadoPrestacion),
                EsSuspendido = EsSuspendido(codPrestacion)?.Trim().ToUpper() == "S",
                EsOrdenValido = EsOrdenValido(codPrestacion),
                HabilitarBotonesDevolverRechazar = cstHbOpc.Contains(codEstadoPrestacion)
            };

            return ctx;
        }

        /// <summary>
        /// Falls back to the model's Default factory for the two codes when no requirement row is
        /// stored.
        /// </summary>
        private PresOTFormReq_MPE DatosFormReqOT(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var datosTA = _prestacionOTBD.DatosFormReqOT(codTipoPrestacion, codTipoTramite);
            return datosTA ?? PresOTFormReq_MPE.Default(codTipoPrestacion, codTipoTramite);
        }

        /// <summary>
        /// Same fallback pattern as the requirements: a stored on/off row or the Default for the
        /// two codes.
        /// </summary>
        private PresOTFormOnOff_MPE DatosFormOnOffOT(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var datosTA = _prestacionOTBD.DatosFormOnOffOT(codTipoPrestacion, codTipoTramite);
            return datosTA ?? PresOTFormOnOff_MPE.Default(codTipoPrestacion, codTipoTramite);
        }

        public FormSolicitudMsjOT_DTO DatosFormSolicitudMsjOT()
        {
            // Each code maps to one message property. A code absent from the result leaves its
            // property as an empty string. An empty or null result returns a default DTO.
            var codigos = new List<string> {"PROTFPMPEN", "PROTRPTPEN","SOOTPRCER","SOOTPRAUT", "SOOTPRAPR" };
            var dPar = ObtenerMensajes(codigos);
            if (dPar == null || !dPar.Any()) return new FormSolicitudMsjOT_DTO();
            return new FormSolicitudMsjOT_DTO
            {
                MsjFondosPrivados = dPar.TryGetValue("PROTFPMPEN", out var msjFP) ? msjFP : string.Empty,
                MsjInfoFinanciera = dPar.TryGetValue("PROTRPTPEN", out var msjIF) ? msjIF : string.Empty,
                MsjCertificaInformacion = dPar.TryGetValue("SOOTPRCER", out var msjCI) ? msjCI : string.Empty,
                MsjAutorizaNotificacion = dPar.TryGetValue("SOOTPRAUT", out var msjAN) ? msjAN : string.Empty,
                MsjSubmit = dPar.TryGetValue("SOOTPRAPR", out var msjSub) ? msjSub : string.Empty
            };
        }

        /// <summary>
        /// Uses the same lookup and fallback pattern as the request messages, with the two review
        /// message codes.
        /// </summary>
        public FormSustanciacionMsjOT_DTO DatosFormSustanciacionMsjOT()
        {
            var codigos = new List<string> { "PREOTLIQ", "PREOTRHWDE" };

            var dPar = ObtenerMensajes(codigos);
            if (dPar == null || !dPar.Any()) return new FormSustanciacionMsjOT_DTO();
            return new FormSustanciacionMsjOT_DTO
            {
                MsjActualizarLiquidar = dPar.TryGetValue("PREOTLIQ", out var msjAL) ? msjAL : string.Empty,
                MsjObservacionDocumentos = dPar.TryGetValue("PREOTRHWDE", out var msjOD) ? msjOD : string.Empty
            };
        }

        /// <summary>
        /// Builds a code-to-text map of the requested messages, turning null text into an empty
        /// string. ToDictionary runs inside the using, so the list helper is disposed only after
        /// the map is built. A duplicate CODMENSAJE makes ToDictionary throw ArgumentException.
        /// </summary>
        private Dictionary<string,string> ObtenerMensajes(List<string> codigos)
        {
            using (var _peListaPrc = new PEListaPrc(Motor))
            {
                return _peListaPrc.ObtenerLista<Mensaje_MPE>(x => codigos.Contains(x.CODMENSAJE)).ToDictionary(x => x.CODMENSAJE, x => x.MENSAJE ?? string.Empty);
            }
        }

        public FormSolicitudConfigOT_DTO DatosFormSolicitudConfOT()
        {
            // Both values are setting text with defaults "50" and "5,6". They are passed as read,
            // not parsed here.
            var formConf = new FormSolicitudConfigOT_DTO
            {
                ConfPorcentajeInvalidezBeneficiario = Motor.LeerConfiguracion2EF("PREOT_%_BENEF_DISC", "50")
                ,
                ConfTipoDocumentoMenor = Motor.LeerConfiguracion2EF("PREOT_TIPODOCMENOR", "5,6")
            };
            return formConf;
        }

        public FormSustanciacionConfigOT_DTO DatosFormSustanciacionConfOT()
        {
            // Carries the setting text for the motives that enable the partial regime, defaulting
            // to "0".
            var formConf = new FormSustanciacionConfigOT_DTO
            {
                ConfMotivosHabilitarRegimenParcial = Motor.LeerConfiguracion2EF("PREOT_MXR_HW", "0")
            };
            return formConf;
        }

        /// <summary>
        /// Fills DatosEmpleado from the employee lookup for the request's CodPrestacion; other
        /// request fields are left as they are.
        /// </summary>
        public void CargarSolicitud(SolicitudOTViewModel solicitud)
        {
            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                solicitud.DatosEmpleado = SeleccionarEmpleadoOT(solicitud.CodPrestacion);
            }
        }

        /// <summary>
        /// Método para cargar los fondos privados de un aporte
        /// </summary>
        public List<HistoriaOTFondoPrivado_M> CargarHistoriaFondosNormalizadas(List<HistoriaOTFondoPrivado_M> lista, DateTime fechaCorte)
        {
            var fondosPrivadosNormalizados = new List<HistoriaOTFondoPrivado_M>();
            // Records are processed in order of start date, so earlier periods claim their days
            // first. Later ones are trimmed against what has already been added.
            var datosOrdenados = lista.OrderBy(x => x.FechaIni);

            foreach (var registroOriginal in datosOrdenados)
            {
                DateTime fechaIni = registroOriginal.FechaIni;
                // Each end date is capped at fechaCorte. Example: a period ending 30 Jun with
                // cut-off 31 Mar is treated as ending 31 Mar.
                DateTime fechaFin = registroOriginal.FechaFin < fechaCorte ? registroOriginal.FechaFin : fechaCorte;

                // Finds stored pieces that touch the current period, bounds included.
                var registrosExistentes = fondosPrivadosNormalizados.Where(x => x.FechaIni <= fechaFin && x.FechaFin >= fechaIni).ToList();
                if (registrosExistentes != null && registrosExistentes.Any())
                {
                    foreach (var existente in registrosExistentes)
                    {
                        // Each overlap moves the start past that stored piece or the end before
                        // it. Example: stored 1 Jan–31 Mar and new 1 Feb–30 Apr leaves 1 Apr–30
                        // Apr.
                        fechaIni = fechaIni < existente.FechaIni ? fechaIni : existente.FechaFin.AddDays(1);
                        fechaFin = fechaFin > existente.FechaFin ? fechaFin : existente.FechaIni.AddDays(-1);
                    }

                    // A period fully covered by a stored one leaves start after end and adds
                    // nothing. With several overlaps, the piece is added once, after the last.
                    if (fechaIni <= fechaFin)
                    {
                        var nuevoFondo = new HistoriaOTFondoPrivado_M
                        {
                            CodPensionFondoPrivado = registroOriginal.CodFondoPrivado,
                            CodPrestacion = registroOriginal.CodPrestacion,
                            CodFondoPrivado = registroOriginal.CodFondoPrivado,
                            FechaIni = fechaIni,
                            FechaFin = fechaFin,
                            FondoPrivado = registroOriginal.FondoPrivado,
                            Semanas = registroOriginal.Semanas
                        };

                        // The setting is a comma-separated list of fund codes and is read
                        // again for every piece added. A non-numeric entry makes
                        // Convert.ToDecimal throw a FormatException.
                        var valoresColPensiones = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                        if (valoresColPensiones.Contains(nuevoFondo.CodFondoPrivado))
                        {
                            if(!nuevoFondo.Semanas.HasValue)
                                throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");

                            // Funds listed in the Colpensiones setting take Dias from their weeks
                            // through DiferenciaSemanas. Missing weeks stop the whole
                            // normalisation with an exception.
                            nuevoFondo.Dias = DiferenciaSemanas(nuevoFondo.Semanas.Value);
                        }
                        else
                        {
                            // Other funds count days between the trimmed start and end.
                            nuevoFondo.Dias = Fecha.DiferenciaDias(fechaIni, fechaFin);
                        }
                        
                        fondosPrivadosNormalizados.Add(nuevoFondo);
                    }
                }
                else
                {
                    // With no overlap, Dias and Semanas are copied from the record, not recomputed
                    // from the possibly capped end date.
                    fondosPrivadosNormalizados.Add(new HistoriaOTFondoPrivado_M
                    {
                        CodPensionFondoPrivado = registroOriginal.CodFondoPrivado,
                        CodPrestacion = registroOriginal.CodPrestacion,
                        CodFondoPrivado = registroOriginal.CodFondoPrivado,
                        FechaIni = fechaIni,
                        FechaFin = fechaFin,
                        FondoPrivado = registroOriginal.FondoPrivado,
                        Dias = registroOriginal.Dias,
                        Semanas = registroOriginal.Semanas
                    });
                }
            }
            return fondosPrivadosNormalizados;
        }

        /// <summary>
        /// The deletion returns the removed entity, and its CODPRESTACION drives the cuota parte
        /// recount. The recount runs after the deletion.
        /// </summary>
        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            var entidad = _prestacionOTBD.EliminarPrestacionFondoPrivado(codPensionFondoPrivado);

            var esCuotaParte = EsCuotaParte(entidad.CODPRESTACION);
            ActualizarPrestacionPensionCuotaParte(entidad.CODPRESTACION, esCuotaParte);
        }
    }
}
