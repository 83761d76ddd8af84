/*
 * Applies the approval-stage edits and state changes for the OT benefit requests, working through
 * the `_prestacionOTBD` data layer. The edit methods load a stored record, copy fields from the
 * request DTO onto it and write it back; each is gated by a "S" switch in `FormCtrl.FormOnOff` and
 * by edit flags. The flags separate the reference ("REF") fields from the current fields. Benefit
 * type text ("PEN", "CES", "AUX"), obtained from `TipoPresXCodTipoPrestacion`, picks which model a
 * step builds. `AprobarSolicitud` validates the request, derives the step state from whichever
 * action string is non-blank, fills the filing data, passes everything to
 * `TransaccionSiguientePaso` and then sends mail, logging any mail failure. The reset helpers
 * remove rows flagged as previous and refresh the reference filing data.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using HistoriaOTFondoPrivado_M = EvbeLio.PE.Modelo.HistoriaOTFondoPrivado_M;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Implementacion del Motor Prestaciones
    /// </summary>
    public partial class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Saves substitution data only when three checks all pass: the SUSTITUCION switch is "S",
        /// editing is allowed, and `AplicaPensionSustitucion` agrees. That last check needs type
        /// "PEN", subtype 17 and a configured state. A null subtype is looked up as 0.
        /// </summary>
        void EditarSustitucionInfoOT(OTSustanciacion_DTO solicitud, Boolean prestacionEditar)
        {
            if (solicitud.FormCtrl.FormOnOff.SUSTITUCION != "S") return;
            if (!prestacionEditar) return;
            var tipoPres = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0);
            bool esPen = tipoPres == "PEN";
            bool aplicaSustitucion = AplicaPensionSustitucion(esPen, solicitud.CodSubTipoPrestacion ?? 0, solicitud.CodEstadoPrestacion);
            if (!aplicaSustitucion) return;

            // `ORIGEN` is fixed to "OT" for every row written from here. `CODPRESTACION` comes
            // from the request, not from the nested `Sustitucion` object.
            var modelo = new PensionSustitucion_MPE()
            {
                CODPRESTACION = solicitud.CodPrestacion,
                NUMVINCULACION = solicitud.Sustitucion.NumVinculacion ?? null,
                CODVINCULACIONTIPO = solicitud.Sustitucion.CodVinculacionTipo,
                VINCULACIONTIPO = solicitud.Sustitucion.VinculacionTipo ?? null,
                CODTIPOPRESTACION = solicitud.Sustitucion.CodTipoPrestacion,
                TIPOPRESTACION = solicitud.Sustitucion.TipoPrestacion ?? null,
                NUMERORESOLUCION = solicitud.Sustitucion.NumeroResolucion ?? null,
                FECHARESOLUCION = solicitud.Sustitucion.FechaResolucion ?? null,
                IDENTIFICADOR = solicitud.Sustitucion.Identificador ?? null,
                ORIGEN = "OT"
            };

            GuardarSustitucion(modelo);
        }

        /// <summary>
        /// The record is loaded and written back whenever the CESANTIA switch is "S", even when
        /// both flags are false. A missing record throws before anything is written. The two flags
        /// are independent: `prestacionEditarRef` touches only the REF date pair, and
        /// `prestacionEditar` touches only the current pair.
        /// </summary>
        void EditarCesantiaInfoOT(OTSustanciacion_DTO solicitud, Boolean prestacionEditarRef, Boolean prestacionEditar)
        {
            if (solicitud.FormCtrl.FormOnOff.CESANTIA != "S") return;
            var prestacion = _prestacionOTBD.SeleccionarPrestacionCes(solicitud.CodPrestacion) ?? throw new ApplicationException("Prestación no encontrada");
            if (prestacionEditarRef)
            {
                prestacion.FECHAINICIALREF = solicitud.CesantiaReferencia.FechaInicial ?? null;
                prestacion.FECHAFINALREF = solicitud.CesantiaReferencia.FechaFinal ?? null;
            }
            if (prestacionEditar)
            {
                prestacion.FECHAINICIAL = solicitud.Cesantia.FechaInicial ?? null;
                prestacion.FECHAFINAL = solicitud.Cesantia.FechaFinal ?? null;
                // The change-of-regime and partial-regime fields are copied only while the FALLO
                // section is also switched on. Otherwise their stored values are kept.
                if (solicitud.FormCtrl.FormOnOff.FALLO == "S")
                {
                    // The order check runs only when both dates are present, and equal dates pass.
                    // A Desde one day after Hasta throws before any field or row is written.
                    if (solicitud.Cesantia.RegimenParcialFechaDesde != null && solicitud.Cesantia.RegimenParcialFechaHasta != null && solicitud.Cesantia.RegimenParcialFechaDesde.Value > solicitud.Cesantia.RegimenParcialFechaHasta.Value)
                    {
                        throw new ApplicationException("Régimen Parcial: Fecha Desde no puede ser mayor a Fecha Hasta");
                    }
                    prestacion.CODMOTIVOCAMREG = solicitud.Cesantia.CodMotivoCambioRegimen ?? null;
                    prestacion.CODREGIMENPARCIAL = solicitud.Cesantia.CodRegimenParcial ?? null;
                    prestacion.RPFECHADESDE = solicitud.Cesantia.RegimenParcialFechaDesde ?? null;
                    prestacion.RPFECHAHASTA = solicitud.Cesantia.RegimenParcialFechaHasta ?? null;
                }
            }
            _prestacionOTBD.EditarCesantiaInfoOT(prestacion);
        }

        /// <summary>
        /// Subtype codes 28 to 31 select which fields are copied, and any other subtype changes
        /// nothing while the record is still saved. 31 copies the dictamen date and percentage, 30
        /// the event date and percentage, 28 the event date and expense value, and 29 the event
        /// date and cause code.
        /// </summary>
        void EditarAuxilioInfoOT(OTSustanciacion_DTO solicitud, Boolean prestacionEditarRef, Boolean prestacionEditar)
        {
            if (solicitud.FormCtrl.FormOnOff.AUXILIO != "S") return;
            var prestacion = _prestacionOTBD.SeleccionarPrestacionAux(solicitud.CodPrestacion) ?? throw new ApplicationException("Prestación no encontrada");
            if (prestacionEditarRef)
            {
                if (solicitud.CodSubTipoPrestacion == 31)
                {
                    prestacion.FECHADICTAMENREF = solicitud.AuxilioReferencia.FechaDictamen ?? null;
                    // Blank or whitespace text becomes null. Any other text is converted through
                    // `UtilHG.ObtenerTexto2Decimal`.
                    prestacion.DISMINCAPLABREF = String.IsNullOrWhiteSpace(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral);
                }
                if (solicitud.CodSubTipoPrestacion == 30)
                {
                    prestacion.FECHAOCEVENTOREF = solicitud.AuxilioReferencia.FechaOcurrenciaEvento ?? null;
                    prestacion.DISMINCAPLABREF = String.IsNullOrWhiteSpace(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral);
                }
                if (solicitud.CodSubTipoPrestacion == 28)
                {
                    prestacion.FECHAOCEVENTOREF = solicitud.AuxilioReferencia.FechaOcurrenciaEvento ?? null;
                    prestacion.VALORGASTOSREF = String.IsNullOrWhiteSpace(solicitud.AuxilioReferencia.ValorGastosFunerarios) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.ValorGastosFunerarios);
                }
                if (solicitud.CodSubTipoPrestacion == 29)
                {
                    prestacion.FECHAOCEVENTOREF = solicitud.AuxilioReferencia.FechaOcurrenciaEvento ?? null;
                    prestacion.CODCAUSAFALLREF = solicitud.AuxilioReferencia.CodCausalFallecimiento ?? null;
                }
            }
            // Same subtype mapping as the REF block above, but reading from `solicitud.Auxilio`
            // into the fields without the REF suffix.
            if (prestacionEditar)
            {
                if (solicitud.CodSubTipoPrestacion == 31)
                {
                    prestacion.FECHADICTAMEN = solicitud.Auxilio.FechaDictamen ?? null;
                    prestacion.DISMINCAPLAB = String.IsNullOrWhiteSpace(solicitud.Auxilio.PorcentajePerdidaCapacidadLaboral) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.Auxilio.PorcentajePerdidaCapacidadLaboral);
                }
                if (solicitud.CodSubTipoPrestacion == 30)
                {
                    prestacion.FECHAOCEVENTO = solicitud.Auxilio.FechaOcurrenciaEvento ?? null;
                    prestacion.DISMINCAPLAB = String.IsNullOrWhiteSpace(solicitud.Auxilio.PorcentajePerdidaCapacidadLaboral) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.Auxilio.PorcentajePerdidaCapacidadLaboral);
                }
                if (solicitud.CodSubTipoPrestacion == 28)
                {
                    prestacion.FECHAOCEVENTO = solicitud.Auxilio.FechaOcurrenciaEvento ?? null;
                    prestacion.VALORGASTOS = String.IsNullOrWhiteSpace(solicitud.Auxilio.ValorGastosFunerarios) ? null : UtilHG.ObtenerTexto2Decimal(solicitud.Auxilio.ValorGastosFunerarios);
                }
                if (solicitud.CodSubTipoPrestacion == 29)
                {
                    prestacion.FECHAOCEVENTO = solicitud.Auxilio.FechaOcurrenciaEvento ?? null;
                    prestacion.CODCAUSAFALL = solicitud.Auxilio.CodCausalFallecimiento ?? null;
                }
            }
            _prestacionOTBD.EditarAuxilioInfoOT(prestacion);
        }

        /// <summary>
        /// Runs only when the FALLO switch is "S" and editing is allowed. The record is loaded
        /// first, so a missing record throws before the required-date check.
        /// </summary>
        void EditarFalloInfoOT(OTSustanciacion_DTO solicitud, Boolean prestacionEditar)
        {
            if (solicitud.FormCtrl.FormOnOff.FALLO != "S") return;
            if (!prestacionEditar) return;
            var prestacion = _prestacionOTBD.SeleccionarFalloOT(solicitud.CodPrestacion) ?? throw new ApplicationException("Prestación no encontrada");
            // A missing enforcement date aborts the edit with an error. No partial update is
            // saved.
            if (solicitud.Fallo.FechaEjecutoria == null) throw new ApplicationException("Fecha de ejecutoria es requerida");
            prestacion.FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria.Value;
            prestacion.FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento ?? null;
            // The boolean is stored as the text flag "S" or "N".
            prestacion.APLICAVALORCOSTAS = solicitud.Fallo.AplicaValorCostas ? "S" : "N";
            _prestacionOTBD.EditarFalloInfoOT(prestacion);
        }

        /// <summary>
        /// The type text is resolved before the null check. The write happens only when a motive
        /// code is supplied, and it is passed the type so the data layer can target the right
        /// benefit kind.
        /// </summary>
        void ActualizarMotivoSolicitudOT(decimal codPrestacion, Decimal? codMotivoSolicitud)
        {
            string tipoPres = TipoPresXCodTipoPrestacion(codPrestacion);
            if (codMotivoSolicitud != null)
                _prestacionOTBD.ActualizarMotivoSolicitudOT(codPrestacion, codMotivoSolicitud.Value, tipoPres);
        }

        /// <summary>
        /// Builds one save bundle. Exactly one of the pension, cesantía or auxilio models is filled
        /// and flagged, chosen by the subtype's type text (a null subtype is looked up as 0). Any
        /// other type throws `NotSupportedException`. The representative is added only when
        /// `TieneDatosRepresentante` accepts the data, and the ruling only when `CodTipoTramite` is
        /// 1.
        /// </summary>
        public PrestacionSolicitudOT_Guardar CrearPrestacionPorTipo(OTSolicitud_DTO solicitud)
        {
            var resultado = new PrestacionSolicitudOT_Guardar();

            string tipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0);
            switch (tipoPrestacion)
            {
                case "PEN":
                    resultado.Pension = ConvertAPrestacionPen(solicitud);
                    resultado.ActualizarPension = true;
                    break;
                case "CES":
                    resultado.Cesantia = ConvertAPrestacionCes(solicitud);
                    resultado.ActualizarCesantia = true;
                    break;
                case "AUX":
                    resultado.Auxilio = ConvertAPrestacionAux(solicitud);
                    resultado.ActualizarAuxilio = true;
                    break;
                default:
                    throw new NotSupportedException("Tipo prestación no soportado");
            }

            if (TieneDatosRepresentante(solicitud.RepresentanteLegal))
            {
                resultado.Representante = ConvertARepresenta(solicitud);
                resultado.ActualizarRepresentante = true;
            }

            if (solicitud.CodTipoTramite == 1)
            {
                resultado.Fallo = ConvertAFallo(solicitud);
                resultado.ActualizarFallo = true;
            }

            return resultado;
        }

        /// <summary>
        /// PENSION SUSTITUCION
        /// </summary>
        /// <param name="sustitucion"></param>
        private void GuardarSustitucion(PensionSustitucion_MPE sustitucion)
        {
            // A null model is skipped, which is what `ModeloSustitucion` returns when substitution
            // does not apply.
            if (sustitucion != null) _prestacionOTBD.GuardarSustitucion(sustitucion);
        }

        /// <summary>
        /// Each action argument counts as chosen when it is non-blank. The `PrestacionPrc` instance
        /// is used only to log mail failures, and the using block disposes it at the end.
        /// </summary>
        public void AprobarSolicitud(SolicitudOTViewModel solicitud, string aceptar, string devolver, string aprobar, string rechazar)
        {
            using (var prc = new PrestacionPrc(Motor))
            {
                PrestacionOTCes_MPE prestacionOTCes = null;
                PrestacionOTPen_MPE prestacionOTPen = null;
                PrestacionOTAux_MPE prestacionOTAux = null;
                string usuario = String.Empty;
                string radicadoPrev = String.Empty;
                bool radicado = false;
                DateTime? radicadoFecha = null;
                DateTime? prestacionFechaDeceso = null;

                // The permission check comes before any other validation or lookup.
                PrestacionPrc.ValidarPermiso(Motor, "OtrosTramitesAprobar", "U");

                string tipoPres = TipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);

                // The approval validation runs only for the aprobar action. The escalation check
                // below runs for every action.
                if (!String.IsNullOrWhiteSpace(aprobar)) ValidarAprobacion(solicitud.CodPrestacion);
                // Returning or rejecting needs an observation that is non-blank after trimming. A
                // null observation also fails, through the `?.` operator.
                if ((!String.IsNullOrWhiteSpace(devolver) || !String.IsNullOrWhiteSpace(rechazar)) && String.IsNullOrWhiteSpace(solicitud.Observacion?.Trim()))
                    throw new ApplicationException("Si esta devolviendo o rechazando la solicitud, es obligatoria la observación");

                ValidarSiTieneEscalamiento(solicitud.CodPrestacion);

                // Later assignments win, so rechazar overrides devolver, and either overrides the
                // Aprobado default. If both are non-blank, the state is Rechazado. If only aceptar
                // or aprobar is given, it stays Aprobado.
                var codEstadoPaso = EnumEstadoPaso.Aprobado;
                codEstadoPaso = !String.IsNullOrWhiteSpace(devolver) ? EnumEstadoPaso.Devuelto : codEstadoPaso;
                codEstadoPaso = !String.IsNullOrWhiteSpace(rechazar) ? EnumEstadoPaso.Rechazado : codEstadoPaso;

                // Only aceptar assigns a user and a filing date and number. For other actions the
                // models carry an empty number and a null date, and `actualizarRadicado` stays
                // false.
                if (!String.IsNullOrWhiteSpace(aceptar))
                {
                    usuario = ObtenerUsuarioAsignar(solicitud.CodPrestacion);
                    radicadoFecha = ObtenerFechaRadicado();
                    // The number is computed from the date just obtained, so the date must be
                    // fetched first.
                    radicadoPrev = ObtenerNumeroRadicado(solicitud.CodPrestacion, radicadoFecha.Value);
                    radicado = true;
                }

                // At most one of the three models is created. For an unrecognised type all three
                // stay null when passed on.
                if (tipoPres == "CES")
                {
                    prestacionOTCes = new PrestacionOTCes_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = radicadoPrev,
                        FECHARADICADO = radicadoFecha
                    };
                }
                else if (tipoPres == "PEN")
                {
                    prestacionOTPen = new PrestacionOTPen_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = radicadoPrev,
                        FECHARADICADO = radicadoFecha
                    };
                    // The death date is forwarded only for pensions. Otherwise it stays null.
                    prestacionFechaDeceso = solicitud.FechaDeceso;    
                }
                else if (tipoPres == "AUX")
                {
                    prestacionOTAux = new PrestacionOTAux_MPE()
                    {
                        CODPRESTACION = solicitud.CodPrestacion,
                        NUMERORADICADO = radicadoPrev,
                        FECHARADICADO = radicadoFecha
                    };
                }

                // Returns null unless substitution applies. When it does, the request's own
                // substitution object is stamped with the benefit code and reused.
                var modeloSustituccion = ModeloSustitucion(solicitud.PensionSustitucion, solicitud.CodPrestacion, solicitud.EsPension, solicitud.CodTipoPrestacion, solicitud.CodEstadoPrestacion);

                // Kept signature (PrestacionOTPrc.SiguientePaso): the filing number travels in the models and actualizarRadicado
                // writes it, the assigned user is the sustanciación one.
                TransaccionSiguientePaso(
                    prestacionOTCes,
                    prestacionOTPen,
                    prestacionOTAux,
                    solicitud.CodProcesoPrestacion,
                    codEstadoPaso,
                    actualizarRadicado: radicado,
                    usuarioSustanciacion: usuario,
                    observacion: solicitud.Observacion,
                    fechaDeceso: prestacionFechaDeceso,
                    sustitucion: modeloSustituccion);

                // Mail is sent only for aceptar or devolver, after the step transition has
                // returned. A mail failure is recorded with `InsertarPrestacionError` and not
                // rethrown, so the transition stands.
                if (!String.IsNullOrWhiteSpace(aceptar) || !String.IsNullOrWhiteSpace(devolver))
                {
                    try
                    {
                        EnviarCorreo(solicitud.CodPrestacion);
                    }
                    catch (Exception ex)
                    {
                        string mensajeError = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prc.InsertarPrestacionError(solicitud.CodPrestacion, "PrestacionOT", mensajeError);
                    }
                }
            }
        }

        /// <summary>
        /// When substitution applies, the incoming model is changed in place and returned.
        /// Otherwise null is returned and the model is left untouched.
        /// </summary>
        private PensionSustitucion_MPE ModeloSustitucion(PensionSustitucion_MPE modelo, decimal codPrestacion, bool esPension, decimal codTipoPrestacion, decimal codEstadoPrestacion)
        {
            if (!AplicaPensionSustitucion(esPension, codTipoPrestacion, codEstadoPrestacion))
                return null;
            else
                modelo.CODPRESTACION = codPrestacion;
            return modelo;
        }

        /// <summary>
        /// True only for a pension with subtype 17 whose state appears in the comma-separated
        /// setting PREOT_APRFIN_ES (default "0"). For example, a setting of "5,7" makes state 7
        /// qualify but not state 6.
        /// </summary>
        private bool AplicaPensionSustitucion(bool esPension, decimal codTipoPrestacion, decimal codEstadoPrestacion)
        {
            if (!esPension) return false;
            bool esSustitucion = (17 == codTipoPrestacion);
            // The setting is read and parsed on every call. An empty entry such as the middle of
            // "5,,7", or any non-numeric entry, makes `decimal.Parse` throw `FormatException`.
            var estadosPrestacion = Motor.LeerConfiguracion2("PREOT_APRFIN_ES", "0").Split(',').Select(decimal.Parse).ToHashSet();
            bool esFinalizadaAprobacion = estadosPrestacion.Contains(codEstadoPrestacion);
            return esSustitucion && esFinalizadaAprobacion;
        }

        public void ResetearCuotasPartes(decimal codPrestacion)
        {
            _prestacionOTBD.ResetearCuotasPartes(codPrestacion);
        }

        /// <summary>
        /// Deletes the beneficiaries marked as previous using mode "D" with reference 0. For
        /// pensions it also deletes previous private-fund rows. It then refreshes the reference
        /// filing data.
        /// </summary>
        public void ResetRadicadoPrevioOT(decimal codPrestacion, string tipo)
        {
            var prestacion = new PrestacionOTData_M
            {
                CodPrestacion = codPrestacion,
                Tipo = tipo
            };
            ModificarBeneficiariosOT(prestacion.CodPrestacion, 0, "D", prestacion.Tipo);
            if (prestacion.Tipo == "PEN")
            {
                ModificarFondosPrivadoOT(prestacion.CodPrestacion, 0, "D");
            }
            ActualizarRadicadosRefOT(prestacion);
        }

        /// <summary>
        /// Unlike `ResetRadicadoPrevioOT`, this refreshes only the pension reference filing data
        /// and deletes no beneficiaries or fund rows.
        /// </summary>
        public void ResetRadicadoPrevioPensionOT(decimal codPrestacion)
        {
            var prestacion = new PrestacionOTData_M
            {
                CodPrestacion = codPrestacion,
                Tipo = "PEN"
            };
            ActualizarRadicadosPensionRefOT(prestacion);
        }

        /// <summary>
        /// Mode "I" copies the private-fund history of the reference benefit into OT rows. Mode "D"
        /// deletes previous rows, and any other mode does nothing.
        /// </summary>
        public void ModificarFondosPrivadoOT(decimal codPrestacion, decimal codPrestacionRef, string modo)
        {
            if (modo == "I")
            {
                List<HistoriaFondoPrivado_M> historiafondoprivado = new List<HistoriaFondoPrivado_M>();
                List<HistoriaOTFondoPrivado_M> historiaOTfondoprivado = new List<HistoriaOTFondoPrivado_M>();
                using (var prc = new PrestacionPensionPrc(Motor))
                { 
                    historiafondoprivado = prc.CargarHistoriaFondosPrivados(codPrestacionRef, null);
                    historiaOTfondoprivado = ConvertAPresOTFondoPrivado(codPrestacion, historiafondoprivado);

                    var prestacionOT = SeleccionarPrestacionPen(codPrestacion);
                    var prestacion = prc.SeleccionarPrestacionPension(codPrestacionRef);
                    foreach (HistoriaOTFondoPrivado_M prestOT in historiaOTfondoprivado)
                    {
                        // Each copied row takes the OT record's status date. If that is null, it
                        // falls back to the reference pension's status date.
                        GuardarHistoriaFondoPrivado(prestOT, prestacionOT.FECHASTATUS ?? prestacion.FECHASTATUS);
                    }
                }
            }
            if (modo == "D")
            {
                var fondosPrivados = CargarPresOTFondosPrivado(codPrestacion);
                // Only rows flagged `ESPREVIO` "S" are deleted, so rows without that flag are
                // kept.
                foreach (PresOTFondoPrivado_MPE item in fondosPrivados.FindAll(x => x.ESPREVIO == "S"))
                {
                    EliminarPresOTFondosPrivado(item.CODPENSIONFONDOPRIVADO); 
                }
            }
        }
    }
}
