/*
 * Saves an OT prestación at several workflow stages, either by moving it to its next step or by
 * rewriting the records already stored for it. GuardarSolicitud has two paths. A new save builds
 * one CES, PEN or AUX model plus the representative and the ruling, then passes them to
 * TransaccionSiguientePaso. An edit updates the pension, severance, substitution, decease and
 * ruling records through _prestacionOTBD and does not change the step. GuardarSolicitudHL advances
 * from a DTO through TransaccionSiguientePasoHL. GuardarSustanciacionHW validates an action string
 * and then runs a handler that sends a PrestacionHWOT_Guardar to TransaccionSiguientePasoHW.
 */
namespace EvbeLio.PE.Proceso
{
    using System;
    using EvbeLio.PP.Proceso;
    using EvbeLio.CL.Proceso;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EvbeLio.PE.BD;
    using EvbeLio.PE.Modelo;
    using ClosedXML.Excel;
    using EvbeLio.PP.BD;
    using FendaNo.Modelo.PE;
    using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;

    public partial class PrestacionOTPrc : BasePrc
    {
        // _prestacionOTBD está en PrestacionOTPrc.cs.

        public void GuardarSolicitud(SolicitudOTViewModel solicitud, bool esEditar = false)
        {
            // Both the new and the edit path need "U" permission on ObjetosPE.PrestacionOT, and
            // this check runs before any read or write.
            PrestacionPrc.ValidarPermiso(Motor, ObjetosPE.PrestacionOT, "U");

            // The non-edit path closes the current step and advances the workflow. The edit path
            // below only updates stored data and leaves the step unchanged.
            if (!esEditar)
            {
                // The prestación's current state must allow the ACCHLSOL action.
                // GuardarSolicitudHL makes the same check.
                ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, AccionesPE.ACCHLSOL, true);

                // Only the model that matches the type code is built. The other models stay null
                // and their flags stay false when they are passed to TransaccionSiguientePaso.
                PrestacionOTCes_MPE cesantia = null;
                PrestacionOTPen_MPE pension = null;
                PrestacionOTAux_MPE auxilio = null;
                PrestacionOTFallo_MPE fallo = null;

                bool esOTCesantias = false;
                bool esOTPensiones = false;
                bool esOTAuxilios = false;

                // These stay empty unless the stored state matches one of the checks below, and
                // the empty value is what gets passed on.
                string usuarioDocumentos = string.Empty;
                string usuarioAsignar = string.Empty;

                // The state and the tramite type come from the stored prestación, not from the
                // incoming view model.
                var solicitudProceso = SeleccionarPrestacionOT(solicitud.CodPrestacion);
                var enumEstadoPrestacion = solicitudProceso.CODESTADOPRESTACION;
                var esTutela = (int)TipoTramitePrestacionPE.Tutela == solicitudProceso.CODTIPOTRAMITE;
                // The type code is compared with "CES", "PEN" and "AUX". Any other value builds no
                // model and leaves all three flags false, but the step is still advanced.
                var tipoPrestacionOT = TipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);
                DateTime? fechaDeceso = null;

                // The documents user is looked up only in the SolicitudIngresada or
                // Resolucionporaprobar states.
                if ((int)EstadoPrestacion.SolicitudIngresada == enumEstadoPrestacion
                    || (int)EstadoPrestacion.Resolucionporaprobar == enumEstadoPrestacion)
                {
                    usuarioDocumentos = ObtenerUsuarioDocumentos(
                        solicitud.CodPrestacion, solicitud.CodTipoPrestacion);
                }

                // The assignment user is looked up only in ValidacionCalculos. A single state is
                // compared each time, so at most one of the two users is filled.
                if ((int)EstadoPrestacion.ValidacionCalculos == enumEstadoPrestacion)
                {
                    usuarioAsignar = ObtenerUsuarioAsignar(solicitud.CodPrestacion);
                }

                if (tipoPrestacionOT == "CES")
                {
                    cesantia = ConvertAPrestacionCes(solicitud);
                    esOTCesantias = true;
                }
                else if (tipoPrestacionOT == "PEN")
                {
                    pension = ConvertAPrestacionPen(solicitud);
                    esOTPensiones = true;
                    // The cuota parte flag is read from stored data for this prestación, not taken
                    // from the view model.
                    pension.ESCUOTAPARTE = EsCuotaParte(solicitud.CodPrestacion);

                    // Only pensions forward the decease date. For the other types fechaDeceso
                    // stays null.
                    fechaDeceso = solicitud.FechaDeceso;
                    // This runs after ESCUOTAPARTE is set, so the pension it receives already
                    // carries that flag.
                    CalcularFechasPensionOT(pension);
                }
                else if (tipoPrestacionOT == "AUX")
                {
                    auxilio = ConvertAPrestacionAux(solicitud);
                    esOTAuxilios = true;
                }

                var representante = ConvertARepresenta(solicitud);

                // The ruling model is built only for a Tutela tramite. Otherwise null is passed.
                if (esTutela) fallo = ConvertAFallo(solicitud);

                // The current step is closed as Terminado. Among the positional booleans, only the
                // three type flags and esTutela vary here; the other flags and the null arguments
                // are fixed for this path. fechaDeceso is passed by name.
                TransaccionSiguientePaso(
                    cesantia,
                    pension,
                    auxilio,
                    solicitud.CodProcesoPrestacion,
                    EnumEstadoPaso.Terminado,
                    esOTCesantias,
                    esOTPensiones,
                    esOTAuxilios,
                    true,
                    false,
                    esTutela,
                    false,
                    false,
                    usuarioDocumentos,
                    usuarioAsignar,
                    null,
                    null,
                    null,
                    null,
                    representante,
                    fallo,
                    null,
                    null,
                    fechaDeceso: fechaDeceso);


                // This return keeps the edit logic below from also running on a request that was
                // just advanced.
                return;
            }

            // Returned requests take only the reprocess update and skip every detail edit below.
            if (
                solicitud.CodEstadoPrestacion == EstadoPrestacion.DevolucionAceptada ||
                solicitud.CodEstadoPrestacion == EstadoPrestacion.DevolucionEjecutada
            )
            {
                _prestacionOTBD.actualizarPrestacionReproceso(solicitud);
            }
            else
            {
                // The pension record is read once into pp and shared by three later blocks. Each
                // block calls ActualizarPensionOT, so pp can be written up to three times, each
                // time with the changes collected so far.
                _prestacionOTBD.actualizarSolicitudOT(solicitud);

                PrestacionOTPen_MPE pp = _prestacionOTBD.SeleccionarPrestacionPen(solicitud.CodPrestacion);

                // Status, effectiveness and prescription data are copied only for pensions whose
                // control has REQRADPREVPEN set to SI. A missing pension record skips the block
                // silently.
                if (solicitud.EsPension && solicitud.CtrlOT.REQRADPREVPEN == ValidacionesGenericas.SI)
                {
                    if (pp != null)
                    {
                        pp.FECHASTATUS = solicitud.Pension.FECHASTATUS;
                        pp.FECHAEFECTIVIDAD = solicitud.Pension.FECHAEFECTIVIDAD;
                        pp.FECHAPRESCRIPCIONOT = solicitud.Pension.FECHAPRESCRIPCION;
                        pp.VALORMESADASTATUSREF = solicitud.Pension.VALORMESADASTATUSREF;
                        pp.VALORMESADAREF = solicitud.Pension.VALORMESADAEFECTIVIDADREF;
                        // The *REF dates are overwritten only when the record has no positive
                        // reference prestación code (null, zero or negative); otherwise the stored
                        // dates are kept. The two mesada REF values above are set in both cases.
                        if (pp.CODPRESTACIONREF == null || pp.CODPRESTACIONREF <= 0)
                        {
                            pp.FECHASTATUSREF = solicitud.Pension.FECHASTATUSREF;
                            pp.FECHAEFECTIVIDADREF = solicitud.Pension.FECHAEFECTIVIDADREF;
                            pp.FECHAPRESCRIPCIONREF = solicitud.Pension.FECHAPRESCRIPCIONREF;
                        }

                        _prestacionOTBD.ActualizarPensionOT(solicitud.CodPrestacion, pp);
                    }
                }

                // The severance record is read even for non-severance requests but is used only
                // when EsCesantias is true.
                PrestacionOTCes_MPE pc = _prestacionOTBD.SeleccionarPrestacionCes(solicitud.CodPrestacion);

                if (solicitud.EsCesantias)
                {
                    if (pc != null)
                    {
                        pc.FECHAINICIAL = solicitud.Cesantias.FECHAINICIAL;
                        pc.FECHAFINAL = solicitud.Cesantias.FECHAFINAL;
                        // This follows the same reference rule as pensions: the REF dates change
                        // only when CODPRESTACIONREF is null or not positive.
                        if (pc.CODPRESTACIONREF == null || pc.CODPRESTACIONREF <= 0)
                        {
                            pc.FECHAINICIALREF = solicitud.Cesantias.FECHAINICIALREF;
                            pc.FECHAFINALREF = solicitud.Cesantias.FECHAFINALREF;
                        }

                        _prestacionOTBD.ActualizarCesantiaOT(solicitud.CodPrestacion, pc);
                    }
                }

                // Capacity loss data is written only for invalidity pensions whose control has
                // REQPCL set to SI.
                if (solicitud.EsPension && solicitud.CtrlOT.REQPCL == ValidacionesGenericas.SI
                                        && solicitud.Pension.EsInvalidez)
                {
                    if (pp != null)
                    {
                        // Blank or whitespace text clears the percentage to null instead of being
                        // parsed. Any other text is converted by UtilHG.ObtenerTexto2Decimal.
                        pp.PORCENTAJECAPACIDADLABORAL = string.IsNullOrWhiteSpace(solicitud.Pension.TxtPorcentajeCapacidadLaboral)
                            ? (decimal?)null
                            : UtilHG.ObtenerTexto2Decimal(solicitud.Pension.TxtPorcentajeCapacidadLaboral);
                        pp.FECHADICTAMEN = solicitud.Pension.FECHADICTAMEN;
                        pp.FECHAESTRUCTURACION = solicitud.Pension.FECHAESTRUCTURACION;
                        if (pp.CODPRESTACIONREF == null || pp.CODPRESTACIONREF <= 0)
                        {
                            pp.PORCENTAJECAPACIDADLABREF = string.IsNullOrWhiteSpace(solicitud.Pension.TxtPorcentajeCapacidadLaboralRef)
                            ? (decimal?)null
                            : UtilHG.ObtenerTexto2Decimal(solicitud.Pension.TxtPorcentajeCapacidadLaboralRef);
                            pp.FECHADICTAMENREF = solicitud.Pension.FECHADICTAMENREF;
                            pp.FECHAESTRUCTURACIONREF = solicitud.Pension.FECHAESTRUCTURACIONREF;
                        }

                        _prestacionOTBD.ActualizarPensionOT(solicitud.CodPrestacion, pp);
                    }
                }

                // Substitution is saved on every edit that is not a return, whatever the type.
                // ModeloSustitucion receives the pension flag, the type and the state so it can
                // build its model.
                GuardarSustitucion(ModeloSustitucion(solicitud.PensionSustitucion, solicitud.CodPrestacion,
                                                    solicitud.EsPension, solicitud.CodTipoPrestacion, solicitud.CodEstadoPrestacion));

                // For death pensions, the decease date is stored on the general info record. If
                // that record is missing, nothing is written.
                if (solicitud.EsPension && solicitud.Pension.EsFallecimiento)
                {
                    var pi = _prestacionOTBD.SeleccionarPrestacionInfo(solicitud.CodPrestacion);
                    if (pi != null)
                    {
                        pi.FECHADECESO = solicitud.FechaDeceso;
                        _prestacionOTBD.ActualizarPrestacionInfo(solicitud.CodPrestacion, pi);
                    }
                }

                if (solicitud.EsFallo)
                {
                    if (solicitud.CtrlOT.REQINFOFALLO == ValidacionesGenericas.SI)
                    {
                        // The ruling's dates and costs flag are copied, and the boolean becomes SI
                        // or NO for storage. This only happens when the control has REQINFOFALLO
                        // set to SI.
                        var pfallo = _prestacionOTBD.SeleccionarFalloOT(solicitud.CodPrestacion);
                        if (pfallo != null)
                        {
                            pfallo.FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria;
                            pfallo.FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento;
                            pfallo.APLICAVALORCOSTAS = solicitud.Fallo.AplicaValorCostas ? ValidacionesGenericas.SI : ValidacionesGenericas.NO;
                            _prestacionOTBD.ActualizarFalloOT(solicitud.CodPrestacion, pfallo);
                        }
                    }

                    // pp is saved again here. An invalidity case re-saves pp with only the earlier
                    // blocks' changes, while a death case also gets FECHAFALLECIMIENTO.
                    if (solicitud.EsPension && (solicitud.Pension.EsInvalidez || solicitud.Pension.EsFallecimiento))
                    {
                        if (pp != null)
                        {
                            if (solicitud.Pension.EsFallecimiento)
                                pp.FECHAFALLECIMIENTO = solicitud.Pension.FECHAFALLECIMIENTO;
                            _prestacionOTBD.ActualizarPensionOT(solicitud.CodPrestacion, pp);
                        }
                    }

                    if (solicitud.EsCesantias && solicitud.CtrlOT.REQMOTCES == ValidacionesGenericas.SI)
                    {
                        // A fresh severance record is read here instead of reusing pc.
                        var pfallo = _prestacionOTBD.SeleccionarPrestacionCes(solicitud.CodPrestacion);
                        if (pfallo != null)
                        {
                            // The range is checked only when both dates are present, and equal
                            // dates pass. Desde later than Hasta throws, even though the earlier
                            // updates in this call have already been sent to _prestacionOTBD.
                            if (solicitud.RegimenParcialFechaDesde != null && solicitud.RegimenParcialFechaHasta != null
                                                                           && solicitud.RegimenParcialFechaDesde > solicitud.RegimenParcialFechaHasta)
                                throw new ApplicationException(
                                    "Régimen Parcial: Fecha Desde no puede ser mayor a Fecha hasta");

                            pfallo.CODMOTIVOCAMREG = solicitud.CodMotivoCambioRegimen;
                            pfallo.CODREGIMENPARCIAL = solicitud.CodRegimenParcial;
                            pfallo.RPFECHADESDE = solicitud.RegimenParcialFechaDesde;
                            pfallo.RPFECHAHASTA = solicitud.RegimenParcialFechaHasta;

                            _prestacionOTBD.ActualizarCesantiaOT(solicitud.CodPrestacion, pfallo);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Advances a request from a DTO, after rejecting null, without the permission check that
        /// GuardarSolicitud makes.
        /// </summary>
        public void GuardarSolicitudHL(OTSolicitud_DTO solicitud)
        {
            if (solicitud == null) throw new ApplicationException("La solicitud no puede ser nula");

            ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, AccionesPE.ACCHLSOL, true);
            // CrearPrestacionPorTipo builds the typed object from the DTO. The step fields and
            // users are then set on it before the transaction.
            var prestacionSolicitudOTGuardar = CrearPrestacionPorTipo(solicitud);

            prestacionSolicitudOTGuardar.CodProcesoPrestacionActual = 0;
            prestacionSolicitudOTGuardar.EstadoPaso = EnumEstadoPaso.Terminado;

            // Here the state comes from the DTO, whereas GuardarSolicitud reads it from the stored
            // prestación.
            var estadoPrestacion = solicitud.CodEstadoPrestacion;
            if (
            EstadoPrestacion.SolicitudIngresada == estadoPrestacion ||
            EstadoPrestacion.Resolucionporaprobar == estadoPrestacion
            )
            {
                // A null subtype is sent as 0.
                prestacionSolicitudOTGuardar.UsuarioDocumentos = ObtenerUsuarioDocumentos(solicitud.CodPrestacion,
                                                                            solicitud.CodSubTipoPrestacion ?? 0);
            }

            if (EstadoPrestacion.ValidacionCalculos == estadoPrestacion)
            {
                // In this path the assignment user goes to UsuarioSustanciacion.
                prestacionSolicitudOTGuardar.UsuarioSustanciacion = ObtenerUsuarioAsignar(solicitud.CodPrestacion);

            }
            // This runs even when neither state matched, in which case both users are left as
            // CrearPrestacionPorTipo set them.
            TransaccionSiguientePasoHL(solicitud.CodPrestacion, prestacionSolicitudOTGuardar);
        }

        public void GuardarSustanciacionHW(OTSustanciacion_DTO solicitud)
        {
            // ValidarAccion maps the same six strings and throws "Acción no válida" for any other
            // value before this switch runs. It also checks the state, the permission, and
            // optionally escalation and approval.
            ValidarAccion(solicitud.CodPrestacion, solicitud.Accion);

            switch (solicitud.Accion)
            {
                case "aprobarValDoc":
                    AprobarValidacionDocumentos(solicitud);
                    break;
                case "devolverValDoc":
                    DevolverValidacionDocumentos(solicitud);
                    break;
                case "editarSus":
                    EditarSustanciacionHW(solicitud);
                    break;
                case "aprobarSus":
                    AprobarSustanciacionOT(solicitud);
                    break;
                case "devolverSus":
                    DevolverSustanciacionOT(solicitud);
                    break;
                case "rechazarSus":
                    RechazarSustanciacionOT(solicitud);
                    break;
                default:
                    throw new ApplicationException("No se encontro acción para ejecutar");
            }
        }

        /// <summary>
        /// A return from document validation requires a non-blank observation, and whitespace only
        /// counts as blank. Observaciones itself must not be null, because only Observacion is
        /// guarded with ?.
        /// </summary>
        private void DevolverValidacionDocumentos(OTSustanciacion_DTO solicitud)
        {
            if (string.IsNullOrWhiteSpace(solicitud.Observaciones.Observacion?.Trim()))
                throw new ApplicationException("Si esta devolviendo la solicitud, es obligatoria la observación");

            var prestacionHWOT = new PrestacionHWOT_Guardar
            {
                PasoGestion = EnumPasoGestionOT.ValidacionDocumentos,
                CodPrestacion = solicitud.CodPrestacion,
                TipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0),
                EstadoPaso = EnumEstadoPaso.Devuelta
            };

            // The transaction runs before the mail, so a failed mail never undoes the return.
            TransaccionSiguientePasoHW(prestacionHWOT);

            EnviarCorreoPrestacionDevueltaOT(solicitud.CodPrestacion);
        }

        /// <summary>
        /// Approving document validation closes that step as Terminado and sets the user for the
        /// sustanciación step.
        /// </summary>
        private void AprobarValidacionDocumentos(OTSustanciacion_DTO solicitud)
        {
            var prestacionHWOT = new PrestacionHWOT_Guardar
            {
                PasoGestion = EnumPasoGestionOT.ValidacionDocumentos,
                CodPrestacion = solicitud.CodPrestacion,
                TipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0),
                UsuarioSustanciacion = ObtenerUsuarioAsignar(solicitud.CodPrestacion),
                EstadoPaso = EnumEstadoPaso.Terminado
            };

            // A radicado is generated only when the request has none. One fecha is used for both
            // the number and the stored date so they match, and an existing radicado is not
            // resent.
            if (string.IsNullOrWhiteSpace(solicitud.NumeroRadicado))
            {
                var fechaRadicado = ObtenerFechaRadicado();
                prestacionHWOT.NumeroRadicado = ObtenerNumeroRadicado(solicitud.CodPrestacion, fechaRadicado);
                prestacionHWOT.FechaRadicado = fechaRadicado;
            }

            TransaccionSiguientePasoHW(prestacionHWOT);

            // The approval path also sends mail through the same helper, after the transaction.
            EnviarCorreoPrestacionDevueltaOT(solicitud.CodPrestacion);
        }

        /// <summary>
        /// Any exception from EnviarCorreo is caught and stored through
        /// PrestacionPrc.InsertarPrestacionError under ObjetosPE.PrestacionOT, so a mail failure
        /// never fails the save. The PrestacionPrc instance is disposed by the using block.
        /// </summary>
        private void EnviarCorreoPrestacionDevueltaOT(decimal codPrestacion)
        {
            try
            {
                EnviarCorreo(codPrestacion);
            }
            catch (Exception e)
            {
                using (var prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(e);

                    prestacionPrc.InsertarPrestacionError(codPrestacion, ObjetosPE.PrestacionOT, mensaje);
                }
            }
        }

        /// <summary>
        /// Approving sustanciación can first apply the edits, depending on configuration, and then
        /// closes the step as Terminado. No mail is sent.
        /// </summary>
        private void AprobarSustanciacionOT(OTSustanciacion_DTO solicitud)
        {
            EditarDesdeAprobar(solicitud);

            var prestacionHWOT = new PrestacionHWOT_Guardar
            {
                PasoGestion = EnumPasoGestionOT.Sustanciacion,
                CodPrestacion = solicitud.CodPrestacion,
                TipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0),
                EstadoPaso = EnumEstadoPaso.Terminado
            };

            TransaccionSiguientePasoHW(prestacionHWOT);
        }

        private void EditarDesdeAprobar(OTSustanciacion_DTO solicitud)
        {
            // The setting PREOT_EDIT_APROB defaults to NO. Its value is trimmed and upper-cased
            // before it is compared with SI, so spacing and lowercase in the stored setting are
            // normalized.
            var editarAlAprobar =
                Motor.LeerConfiguracion2("PREOT_EDIT_APROB", ValidacionesGenericas.NO);

            if (editarAlAprobar?.Trim().ToUpper() == ValidacionesGenericas.SI) EditarSustanciacionHW(solicitud);
        }

        /// <summary>
        /// A return from sustanciación needs the same non-blank observation, marks the step
        /// Devuelta and sends mail afterwards.
        /// </summary>
        private void DevolverSustanciacionOT(OTSustanciacion_DTO solicitud)
        {
            if (string.IsNullOrWhiteSpace(solicitud.Observaciones.Observacion?.Trim()))
                throw new ApplicationException("Si esta devolviendo la solicitud, es obligatoria la observación");

            var prestacionHWOT = new PrestacionHWOT_Guardar
            {
                PasoGestion = EnumPasoGestionOT.Sustanciacion,
                CodPrestacion = solicitud.CodPrestacion,
                TipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0),
                EstadoPaso = EnumEstadoPaso.Devuelta
            };

            TransaccionSiguientePasoHW(prestacionHWOT);

            EnviarCorreoPrestacionDevueltaOT(solicitud.CodPrestacion);
        }

        /// <summary>
        /// A rejection also requires an observation, with the same message as a return. It marks
        /// the step Rechazada and sends no mail.
        /// </summary>
        private void RechazarSustanciacionOT(OTSustanciacion_DTO solicitud)
        {
            if (string.IsNullOrWhiteSpace(solicitud.Observaciones.Observacion?.Trim()))
                throw new ApplicationException("Si esta devolviendo la solicitud, es obligatoria la observación");

            var prestacionHWOT = new PrestacionHWOT_Guardar
            {
                PasoGestion = EnumPasoGestionOT.Sustanciacion,
                CodPrestacion = solicitud.CodPrestacion,
                TipoPrestacion = TipoPresXCodTipoPrestacion(solicitud.CodSubTipoPrestacion ?? 0),
                EstadoPaso = EnumEstadoPaso.Rechazada
            };

            TransaccionSiguientePasoHW(prestacionHWOT);
        }

        /// <summary>
        /// The checks run in this order: state, permission, then escalation and approval only when
        /// the flags from the mapped value ask for them. Any failure throws before a handler runs.
        /// </summary>
        private void ValidarAccion(decimal codPrestacion, string accion)
        {
            var validaciones = ObtenerValidarAccionOT(accion);

            ValidarEstadoEfecto(Motor, codPrestacion, validaciones.Estado, true);
            PrestacionPrc.ValidarPermiso(Motor, validaciones.Objeto, validaciones.Permiso);

            if (validaciones.ValidarEscalamiento)
                ValidarSiTieneEscalamiento(codPrestacion);

            if (validaciones.ValidarAprobacion)
                ValidarAprobacion(codPrestacion);
        }

        /// <summary>
        /// Turns the action string into the value that carries the state, object, permission and
        /// the two flags that ValidarAccion reads. Matching is exact and case-sensitive.
        /// </summary>
        private ValidarAccionOTEnum ObtenerValidarAccionOT(string accion)
        {
            switch (accion)
            {
                case "aprobarValDoc":
                    return ValidarAccionOTEnum.AprobarValDoc;
                case "devolverValDoc":
                    return ValidarAccionOTEnum.DevolverValDoc;
                case "editarSus":
                    return ValidarAccionOTEnum.EditarSus;
                case "aprobarSus":
                    return ValidarAccionOTEnum.AprobarSus;
                case "devolverSus":
                    return ValidarAccionOTEnum.DevolverSus;
                case "rechazarSus":
                    return ValidarAccionOTEnum.RechazarSus;
                default:
                    throw new ApplicationException("Acción no válida");
            }
        }

        /// <summary>
        /// This is called by the "editarSus" action and, when the setting is on, by approval. Both
        /// flags need EsEditar and a final approval state. prestacionEditarAprobRev is true
        /// whenever the other flag is, so the method returns early exactly when one of those two
        /// conditions fails. For example, with EsEditar true, a final state and CodPrestacionRef 5,
        /// only the non-reference fields are edited.
        /// </summary>
        public void EditarSustanciacionHW(OTSustanciacion_DTO solicitud)
        {
            bool prestacionEditarRef = solicitud.PrestacionReferencia.CodPrestacionRef == null || solicitud.PrestacionReferencia.CodPrestacionRef <= 0;
            bool prestacionAprobar = ValidacionesOT.EsAprobacionFinal(solicitud.CodEstadoPrestacion);

            bool prestacionEditarRefAprobar = solicitud.EsEditar && prestacionAprobar && prestacionEditarRef; // si es editar y es de aprobacion, es referencia y sea no existente
            bool prestacionEditarAprobRev = solicitud.EsEditar && prestacionAprobar;

            if (!prestacionEditarRefAprobar && !prestacionEditarAprobRev)
                return;

            // The motive is updated first. Each section helper then checks its own form or type
            // condition before writing.
            ActualizarMotivoSolicitudOT(solicitud.CodPrestacion, solicitud.CodMotivoSolicitud);
            EditarPensionInfoOT(solicitud, prestacionEditarRefAprobar, prestacionEditarAprobRev);
            EditarSustitucionInfoOT(solicitud, prestacionEditarAprobRev);
            EditarCesantiaInfoOT(solicitud, prestacionEditarRefAprobar, prestacionEditarAprobRev);
            EditarAuxilioInfoOT(solicitud, prestacionEditarRefAprobar, prestacionEditarAprobRev);
            EditarFalloInfoOT(solicitud, prestacionEditarAprobRev);
        }

        private void EditarPensionInfoOT(OTSustanciacion_DTO solicitud, bool prestacionEditarRef,
            bool prestacionEditar)
        {
            // The pension is edited only when the form's PENSION switch is VAL_S. Otherwise
            // nothing is read or written.
            bool esPensionOTPv = solicitud.FormCtrl.FormOnOff.PENSION == OtFormOnOfValAccion.VAL_S;

            if (!esPensionOTPv) return;

            bool esPensionInv = ValidacionesOT.EsInvalidez(solicitud.CodSubTipoPrestacion);
            bool esPensionFall = ValidacionesOT.EsFallecimiento(solicitud.CodSubTipoPrestacion);

            PrestacionOTPen_MPE prestacionOT = _prestacionOTBD.SeleccionarPrestacionPen(solicitud.CodPrestacion);

            // A pension form with no stored pension record throws instead of being skipped, unlike
            // the silent skips in GuardarSolicitud.
            if (prestacionOT == null)
                throw new ApplicationException("Prestación no encontrada");

            // Reference fields are written only when the request has no positive reference code.
            // Null values in the DTO clear the stored ones.
            if (prestacionEditarRef)
            {
                prestacionOT.NUMVINCULACIONREF = solicitud.PensionReferencia.NumVinculacionRef == null
                    ? (decimal?)null : solicitud.PensionReferencia.NumVinculacionRef;

                prestacionOT.FECHASTATUSREF = solicitud.PensionReferencia.FechaStatus == null
                    ? (DateTime?)null : solicitud.PensionReferencia.FechaStatus;
                prestacionOT.VALORMESADASTATUSREF = solicitud.PensionReferencia.ValorMesadaStatus == null
                    ? (decimal?)null : solicitud.PensionReferencia.ValorMesadaStatus;

                prestacionOT.FECHAEFECTIVIDADREF = solicitud.PensionReferencia.FechaEfectividad == null
                    ? (DateTime?)null : solicitud.PensionReferencia.FechaEfectividad;
                prestacionOT.VALORMESADAREF = solicitud.PensionReferencia.ValorMesadaEfectividad == null
                    ? (decimal?)null : solicitud.PensionReferencia.ValorMesadaEfectividad;

                prestacionOT.FECHAPRESCRIPCIONREF = solicitud.PensionReferencia.FechaPrescripcion == null
                    ? (DateTime?)null : solicitud.PensionReferencia.FechaPrescripcion;

                // Capacity loss and dictamen reference data apply only to invalidity subtypes. A
                // blank percentage text becomes null.
                if (esPensionInv)
                {
                    prestacionOT.PORCENTAJECAPACIDADLABREF = string.IsNullOrWhiteSpace(solicitud.PensionReferencia.PorcentajePerdidaCapacidadLaboral)
                        ? (decimal?)null
                        : UtilHG.ObtenerTexto2Decimal(solicitud.PensionReferencia.PorcentajePerdidaCapacidadLaboral);

                    prestacionOT.FECHADICTAMENREF = solicitud.PensionReferencia.FechaDictamen == null
                        ? (DateTime?)null : solicitud.PensionReferencia.FechaDictamen;

                    // The estructuración date is written only for the Invalidez_Union_de_Invalidez
                    // subtype.
                    if (solicitud.CodSubTipoPrestacion == (int)TipoPension.Invalidez_Union_de_Invalidez)
                    {
                        prestacionOT.FECHAESTRUCTURACIONREF = solicitud.PensionReferencia.FechaEstructuracion == null
                        ? (DateTime?)null : solicitud.PensionReferencia.FechaEstructuracion;
                    }
                }
            }

            // When reached from EditarSustanciacionHW this flag is always true, so the status,
            // effectiveness and prescription dates are always rewritten, and a null in the DTO
            // clears them.
            if (prestacionEditar)
            {
                prestacionOT.FECHASTATUS = solicitud.Pension.FechaStatus == null
                    ? (DateTime?)null : solicitud.Pension.FechaStatus;
                prestacionOT.FECHAEFECTIVIDAD = solicitud.Pension.FechaEfectividad == null
                    ? (DateTime?)null : solicitud.Pension.FechaEfectividad;
                prestacionOT.FECHAPRESCRIPCIONOT = solicitud.Pension.FechaPrescripcion == null
                    ? (DateTime?)null : solicitud.Pension.FechaPrescripcion;

                if (esPensionInv)
                {
                    prestacionOT.PORCENTAJECAPACIDADLABORAL = string.IsNullOrWhiteSpace(solicitud.Pension.PorcentajePerdidaCapacidadLaboral)
                        ? (decimal?)null
                        : UtilHG.ObtenerTexto2Decimal(solicitud.Pension.PorcentajePerdidaCapacidadLaboral);

                    prestacionOT.FECHADICTAMEN = solicitud.Pension.FechaDictamen == null
                        ? (DateTime?)null : solicitud.Pension.FechaDictamen;

                    if (solicitud.CodSubTipoPrestacion == (int)TipoPension.Invalidez_Union_de_Invalidez)
                    {
                        prestacionOT.FECHAESTRUCTURACION = solicitud.Pension.FechaEstructuracion == null
                        ? (DateTime?)null : solicitud.Pension.FechaEstructuracion;
                    }
                }

                // The death date is written only for death subtypes and only in this non-reference
                // block.
                if (esPensionFall)
                {
                    prestacionOT.FECHAFALLECIMIENTO = solicitud.Pension.FechaFallecimiento == null
                        ? (DateTime?)null : solicitud.Pension.FechaFallecimiento;
                }
            }

            // Both blocks' changes are saved in a single call. It runs even if neither flag is
            // set, which would save the record unchanged.
            _prestacionOTBD.EditarPensionInfoOT(prestacionOT);
        }
    }
}
