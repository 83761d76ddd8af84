/*
 * Handles OT benefit requests: it turns private fund history into periods that do not overlap,
 * works out the status, effectivity and prescription dates of a pension benefit from its
 * referenced pension and from configuration, saves a request and sends the start-of-request email.
 * GuardarSolicitud is the main path for a new request. It converts the form into a severance
 * (CES), pension (PEN) or auxiliary (AUX) entity, lets CalcularFechasPensionOT store the pension
 * dates, and then calls TransaccionSiguientePaso to move the workflow forward. In edit mode it
 * copies edited values onto entities loaded from _prestacionOTBD instead. Most other members pass
 * straight through to _prestacionOTBD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.BD.PE;
using FendaNo.Proceso.Email;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.Proceso.PE.TO
{
    public partial class PrestacionOTPrc : BasePrc
    {
        // its fields (_prestacionOTBD, _prestacionPrc, _procesoPrestacionPrc, _prestacionPensionPrc, _solicitudPrestacionPensionPrc) are declared and set in PrestacionOTPrc.cs

        public List<HistoriaOTFondoPrivado_M_TO> CargarHistoriaFondosNormalizadas(List<HistoriaOTFondoPrivado_M_TO> lista, DateTime fechaCorte)
        {
            // Accepted periods are collected here, and each new period is checked only against
            // periods already accepted.
            var listaMeses = new List<HistoriaOTFondoPrivado_M_TO>();
            // Sorting by start date means earlier periods claim their days first, and later
            // periods are trimmed around them.
            var listaHistoria = lista.OrderBy(x => x.FechaIni);
            foreach (var itemCalificacion in listaHistoria)
            {
                var fechaIni = itemCalificacion.FechaIni;
                // The end date is capped at the cut-off date. For example, a period that ends
                // after fechaCorte is counted only up to fechaCorte.
                var fechaFin = itemCalificacion.FechaFin < fechaCorte ? itemCalificacion.FechaFin : fechaCorte;

                // Two periods overlap when each one starts on or before the day the other ends.
                // Both ends count as inclusive.
                var listaCruces = listaMeses
                    .Where(x => x.FechaIni <= fechaFin && x.FechaFin >= fechaIni).ToList();
                if (listaCruces != null && listaCruces.Any())
                {
                    foreach (var itemCruce in listaCruces)
                    {
                        // If the period starts inside the overlapped one, its start moves to the
                        // day after that one ends. If it ends inside it, its end moves to the day
                        // before that one starts. With several overlaps, the window narrows with
                        // each one and a single item is added after the last.
                        fechaIni = (fechaIni < itemCruce.FechaIni) ? fechaIni : itemCruce.FechaFin.AddDays(1);
                        fechaFin = (fechaFin > itemCruce.FechaFin) ? fechaFin : itemCruce.FechaIni.AddDays(-1);
                    }
                    // Example: the accepted period is one whole month and the new period runs from
                    // the 15th of that month to the end of the next month. The start becomes day 1
                    // of the next month and the end stays, so only the next month is added. A new
                    // period that lies wholly inside an accepted one ends with its start after its
                    // end, and nothing is added.
                    if (fechaIni <= fechaFin)
                    {
                        var nuevoItem =
                            new HistoriaOTFondoPrivado_M_TO
                            {
                                CodPensionFondoPrivado = itemCalificacion.CodFondoPrivado,
                                CodPrestacion = itemCalificacion.CodPrestacion,
                                CodFondoPrivado = itemCalificacion.CodFondoPrivado,
                                FechaIni = fechaIni,
                                FechaFin = fechaFin,
                                FondoPrivado = itemCalificacion.FondoPrivado,
                                Semanas = itemCalificacion.Semanas
                            };
                        // For fund codes in this list, days come from the declared contributed
                        // weeks through DiferenciaSemanas. For all other funds, days are the
                        // calendar difference between the trimmed dates.
                        var lstCodConfigFondo = _prestacionPensionPrc.CodigosFondoColpensiones();
                        
                        if (lstCodConfigFondo.Contains(nuevoItem.CodFondoPrivado))
                        {
                            // Throwing here aborts the whole normalization, so no partial list is
                            // returned.
                            if (!nuevoItem.Semanas.HasValue) throw new ApplicationException("Debe ingresar las semanas cotizadas para este fondo");
                            nuevoItem.Dias = DiferenciaSemanas(nuevoItem.Semanas.Value);
                        }
                        else
                        {     
                            nuevoItem.Dias = (decimal)Fecha_TO.DiferenciaDias(fechaIni, fechaFin);
                        }
                        listaMeses.Add(nuevoItem);
                    }
                }
                else
                {
                    // A period with no overlap is copied with its original Dias and Semanas. The
                    // days are not recomputed, even when the end was capped at fechaCorte.
                    listaMeses.Add(
                        new HistoriaOTFondoPrivado_M_TO
                        {
                            CodPensionFondoPrivado = itemCalificacion.CodFondoPrivado,
                            CodPrestacion = itemCalificacion.CodPrestacion,
                            CodFondoPrivado = itemCalificacion.CodFondoPrivado,
                            FechaIni = fechaIni,
                            FechaFin = fechaFin,
                            FondoPrivado = itemCalificacion.FondoPrivado,
                            Dias = itemCalificacion.Dias,
                            Semanas = itemCalificacion.Semanas
                        });
                }
            }
            return listaMeses;
        }

        /// <summary>
        /// Stores the private-fund day total, which may be null, through the data layer unchanged.
        /// </summary>
        public void ActualizarDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            _prestacionOTBD.ActualizarDiasFondosPrivados(codPrestacion, totalDiasPrivados);
        }


        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            _prestacionOTBD.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
        }

        public PrestacionOTBeneficiario_MPE SeleccionarBeneficiario(decimal codBeneficiario)
        {
            return _prestacionOTBD.SeleccionarBeneficiario(codBeneficiario);
        }

        /// <summary>
        /// Builds a "PEN" calculation record from the referenced pension, the pensioner data and
        /// configuration overrides, then stores it with ActualizarRadicadosPensionRefOT.
        /// GuardarSolicitud calls this before the workflow transaction.
        /// </summary>
        public void CalcularFechasPensionOT(PrestacionOTPen_MPE_TO prestacion)
        {
            var dataCalculo = new PrestacionOTData_M_TO { CodPrestacion = prestacion.CODPRESTACION, Tipo = "PEN" };
            var prestacionOT = SeleccionarPrestacionOT(prestacion.CODPRESTACION);

            var datosPensionadoOT = new PensionadoOTDatos_TO();
            PrestacionPension_MPE prestacionPens = null;

            // Without a referenced pension (null or 0) nothing is calculated or stored.
            if (prestacionOT.CODPRESTACIONREF == null || prestacionOT.CODPRESTACIONREF == 0) return;
            prestacionPens = _prestacionPensionPrc.SeleccionarPrestacionPension((decimal)prestacionOT.CODPRESTACIONREF);

            // Pensioner data is looked up by link number when there is one, otherwise by filing
            // number when that is not blank. Otherwise the empty object stays, its dates are null,
            // and the pension record's dates are used.
            if (prestacionPens?.NUMVINCULACIONREF != null) datosPensionadoOT = ConsultarPensionadosOT((decimal)prestacionPens.NUMVINCULACIONREF);
            if (prestacionPens?.NUMVINCULACIONREF == null && !string.IsNullOrWhiteSpace(prestacionPens?.NUMERORADICADO)) datosPensionadoOT = ConsultarPensionadosOT(prestacionPens.NUMERORADICADO);
            // Dates from the pensioner data take precedence over the dates on the pension record.
            dataCalculo.FechaStatus = datosPensionadoOT?.FechaStatus ?? prestacionPens?.FECHASTATUS;
            dataCalculo.FechaEfectividad = datosPensionadoOT?.FechaEfectividad ?? prestacionPens?.FECHAEFECTIVIDAD;

            // The Ref fields keep these first values, while FechaStatus and FechaEfectividad may
            // be overridden below by the retirement date, the assessment date or the prescription
            // date.
            dataCalculo.FechaStatusRef = datosPensionadoOT?.FechaStatus ?? prestacionPens?.FECHASTATUS;
            dataCalculo.FechaEfectividadRef = datosPensionadoOT?.FechaEfectividad ?? prestacionPens?.FECHAEFECTIVIDAD;
            dataCalculo.FechaPrescripcionRef = prestacionPens?.FECHAPRESCRIPCION ?? null;

            // The setting is a comma-separated list of procedure types (default "3").
            // decimal.Parse throws if any entry is not numeric.
            var listTipoTramitesRetiro = Motor.LeerConfiguracion2_TO("PREOT_TRA_FECRET", "3").Split(',').Select(decimal.Parse)
                .ToList();
            if (listTipoTramitesRetiro.Contains(prestacionOT.CODTIPOTRAMITE))
            {
                // When a retirement date is found it replaces both the status date and the
                // effectivity date. When it is null, both keep their earlier values.
                var fechaRetiro = _solicitudPrestacionPensionPrc.ObtenerFechaRetiro(prestacionOT.CODPRESTACION, "");
                dataCalculo.FechaStatus = fechaRetiro ?? dataCalculo.FechaStatus;
                dataCalculo.FechaEfectividad = fechaRetiro ?? dataCalculo.FechaEfectividad;
            }

            // For motives listed in this setting (default "0"), the assessment date becomes the
            // effectivity date when it is present.
            var listConfigMotivoCalculoFecha = Motor.LeerConfiguracion2_TO("PREOT_MOT_FECEFE", "0").Split(',').Select(decimal.Parse)
                .ToList();
            if (prestacion.CODMOTIVO != null && listConfigMotivoCalculoFecha.Contains((decimal)prestacion.CODMOTIVO))
                dataCalculo.FechaEfectividad = prestacion.FECHADICTAMEN ?? dataCalculo.FechaEfectividad;

            // The setting key joins the benefit type code and the procedure type code with no
            // separator. A value of 1 bases prescription on the status date, 2 on the effectivity
            // date, and any other value on today.
            var paraCalculoFechaPrescripcion = decimal.Parse(Motor.LeerConfiguracion2_TO($"PREOT_FPRE_{prestacionOT.CODTIPOPRESTACION}{prestacionOT.CODTIPOTRAMITE}", "0"));
            DateTime? fechaPrescripcion;
            if (paraCalculoFechaPrescripcion == 1)
            {
                fechaPrescripcion = dataCalculo.FechaStatus ?? DateTime.Today;
            }
            else if (paraCalculoFechaPrescripcion == 2)
            {
                fechaPrescripcion = dataCalculo.FechaEfectividad ?? DateTime.Today;
            }
            else
            {
                fechaPrescripcion = DateTime.Today;
            }
            // A prescription date is returned only when the chosen base date falls before the
            // computed limit. In that case it also replaces the effectivity date.
            dataCalculo.FechaPrescripcion = ObtenerFechaPrescripcionOT(prestacionOT, fechaPrescripcion.Value);
            dataCalculo.FechaEfectividad = dataCalculo.FechaPrescripcion ?? dataCalculo.FechaEfectividad;

            // This is null only when ConsultarPensionadosOT returned null. When no lookup ran, the
            // values of the fresh object are copied as they stand.
            if (datosPensionadoOT != null)
            {
                dataCalculo.ValorMesadaStatus = datosPensionadoOT.ValorStatus;
                dataCalculo.ValorMesadaEfectividad = datosPensionadoOT.ValorMesada;

                dataCalculo.ValorMesadaStatusRef = datosPensionadoOT.ValorStatus;
                dataCalculo.ValorMesadaEfectividadRef = datosPensionadoOT.ValorMesada;
                dataCalculo.NumVinculacionRef = datosPensionadoOT.NumVinculacionRef;
                dataCalculo.Identificador = datosPensionadoOT.IdentificadorRef;
            }
            ActualizarRadicadosPensionRefOT(dataCalculo);
        }

        /// <summary>
        /// Returns null when the referenced pension is missing. A null reference code is looked up
        /// as 0.
        /// </summary>
        private DateTime? ObtenerFechaPrescripcionOT(PrestacionOT_VPE prestacionOT, DateTime fechaDefinida)
        {
            var prestacionPension =
                _prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOT.CODPRESTACIONREF.GetValueOrDefault());
            if (prestacionPension == null) return null;
            // Convert.ToInt32 throws if the configured number of years is not numeric.
            var numAniosFechaPrescripcion = Convert.ToInt32(Motor.LeerConfiguracion2_TO("PREOTFECHAPRESANIOS", "3"));
            // The starting limit is today minus N years (N defaults to 3).
            var fechaPrescripcion = DateTime.Today.AddYears(numAniosFechaPrescripcion * -1);
            var estados = Motor.LeerAliasNumero_TO("PREOTCONF", "ESTPRESCRIPCION", "0").Split(',')
                .Select(decimal.Parse).ToList();
            var prestacions = _prestacionOTBD.PrestacionOTLista(prestacionPension.CODPRESTACION);
            // Only requests whose states are listed in the ESTPRESCRIPCION alias count. They are
            // taken newest first, so each older request can push the limit further back.
            prestacions = prestacions.Where(x => estados.Contains(x.CODESTADOPRESTACION)).OrderByDescending(x => x.FECHASOLICITUD).ToList();
            if (fechaDefinida < fechaPrescripcion)
            {
                foreach (var itemPrestacion in prestacions)
                {
                    // A request made on or after the current limit moves the limit to N years
                    // before that request. With N = 3, a request one year ago moves the limit to
                    // four years ago. An earlier request made three and a half years ago then
                    // moves it to six and a half years ago.
                    if (itemPrestacion.FECHASOLICITUD >= fechaPrescripcion) fechaPrescripcion = itemPrestacion.FECHASOLICITUD.AddYears(numAniosFechaPrescripcion * -1);
                }
                // The limit is returned only if the base date is still older than it.
                if (fechaDefinida < fechaPrescripcion) return fechaPrescripcion;
            }
            return null;
        }

        public ProcesoPrestacionOT_MPE_TO ProcesoPrestacion(decimal codProcesoPrestacion)
        {
            return _prestacionOTBD.ProcesoPrestacion(codProcesoPrestacion);
        }

        /// <summary>
        /// The returned code is compared with "CES", "PEN" and "AUX" in GuardarSolicitud to choose
        /// the entity type to build.
        /// </summary>
        public string SelectTipoPresXCodTipoPrestacion(decimal codTipoPrestacion) {
            return _prestacionOTBD.TipoPresXCodTipoPrestacion(codTipoPrestacion);
        }

        /// <summary>
        /// Checks update permission first, in both modes. Email sending at the end also runs in
        /// both modes.
        /// </summary>
        public void GuardarSolicitud(SolicitudOTViewModel_TO solicitud, bool esEditar = false)
        {
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionOT", "U");
            if (!esEditar)
            {
                // Only new requests go through the state-effect check with "ACCHLSOL".
                ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHLSOL", true);

                PrestacionOTCes_MPE_TO prestacionCes = null;
                PrestacionOTPen_MPE_TO prestacionPen = null;
                PrestacionOTAux_MPE_TO prestacionAux = null;
                PrestacionOTFallo_MPE_TO prestacionFallo = null;
                
                bool actualizaCes = false, actualizaPen = false, actualizaAux = false;
                var usuarioCargaDocumentos = string.Empty;
                var prestacion = SeleccionarPrestacionOT(solicitud.CodPrestacion);
                var estadoOriginal = prestacion.CODESTADOPRESTACION;
                // Procedure type 1 is the one that carries judgment data, so a judgment entity is
                // built and esFallo is set for the transaction.
                var requiereConfigFallo = decimal.One == prestacion.CODTIPOTRAMITE;

                var tipoTablaBD = SelectTipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);
                // The documents user is looked up only while the benefit is in state 1, and is
                // passed on to the transaction.
                if (decimal.One == estadoOriginal) usuarioCargaDocumentos = ObtenerUsuarioDocumentos(solicitud.CodPrestacion, solicitud.CodTipoPrestacion);
                if (tipoTablaBD == "CES")
                {
                    prestacionCes = ConvertAPrestacionCes(solicitud);
                    actualizaCes = true;
                }
                else if (tipoTablaBD == "PEN")
                {
                    prestacionPen = ConvertAPrestacionPen(solicitud);
                    actualizaPen = true;

                    // The cuota parte flag is set before the date calculation runs on the same
                    // entity.
                    prestacionPen.ESCUOTAPARTE = EsCuotaParte(solicitud.CodPrestacion);

                    // The dates are stored here by their own call, before the step transaction
                    // runs.
                    CalcularFechasPensionOT(prestacionPen);
                }
                else if (tipoTablaBD == "AUX") 
                {
                    prestacionAux = ConvertAPrestacionAux(solicitud);
                    actualizaAux = true;
                }

                var prestacionRepresentante = ConvertARepresenta(solicitud);
                if (requiereConfigFallo) prestacionFallo = ConvertAFallo(solicitud);

                // The positional flags set the benefit state update to true and the filing update
                // to false. esFallo follows requiereConfigFallo, and the schedule and
                // payment-message updates are false. Only the entity whose update flag is true is
                // meant to be written.
                TransaccionSiguientePaso(prestacionCes, prestacionPen, prestacionAux, solicitud.CodProcesoPrestacion,
                    EnumEstadoPaso_TO.Siguiente,
                    actualizaCes, 
                    actualizaPen,
                    actualizaAux,
                    true, false, 
                    requiereConfigFallo, 
                    false, false, usuarioCargaDocumentos,
                    representante: prestacionRepresentante, fallo: prestacionFallo);
            }
            else
            {
                // In edit mode, edited values are copied onto entities loaded from
                // _prestacionOTBD, each step guarded by an "S" control flag on the request.
                if (solicitud.EsPension && solicitud.CtrlOT.REQRADPREVPEN == "S")
                {
                    var prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(solicitud.CodPrestacion);
                    if (prestacionPen != null)
                    {
                        prestacionPen.FECHASTATUS = solicitud.Pension.FECHASTATUS;
                        prestacionPen.FECHAEFECTIVIDAD = solicitud.Pension.FECHAEFECTIVIDAD;
                        prestacionPen.FECHAPRESCRIPCIONOT = solicitud.Pension.FECHAPRESCRIPCION;
                        // The reference fields come from the form only when there is no referenced
                        // pension (null or ≤ 0). Otherwise CalcularFechasPensionOT derives them.
                        if (prestacionPen.CODPRESTACIONREF == null || prestacionPen.CODPRESTACIONREF <= 0)
                        {
                            prestacionPen.FECHASTATUSREF = solicitud.Pension.FECHASTATUSREF;
                            prestacionPen.VALORMESADASTATUSREF = solicitud.Pension.VALORMESADASTATUSREF;
                            prestacionPen.FECHAEFECTIVIDADREF = solicitud.Pension.FECHAEFECTIVIDADREF;
                            prestacionPen.VALORMESADAREF = solicitud.Pension.VALORMESADAEFECTIVIDADREF;
                            prestacionPen.FECHAPRESCRIPCIONREF = solicitud.Pension.FECHAPRESCRIPCIONREF;
                        }
                    }
                }
                
                // The assessment date is copied only for disability pensions when the PCL control
                // flag is "S".
                if (solicitud.EsPension && solicitud.CtrlOT.REQPCL == "S" && solicitud.Pension.EsInvalidez)
                {
                    var prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(solicitud.CodPrestacion);
                    if (prestacionPen != null)
                    {
                        prestacionPen.FECHADICTAMEN = solicitud.Pension.FECHADICTAMEN;
                    }
                }

                if (solicitud.EsFallo)
                {
                    if (solicitud.CtrlOT.REQINFOFALLO == "S")
                    {
                        var prestacionFallo = _prestacionOTBD.SeleccionarFalloOT(solicitud.CodPrestacion);
                        if (prestacionFallo != null)
                        {
                            prestacionFallo.FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria;
                            prestacionFallo.FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento;
                            prestacionFallo.APLICAVALORCOSTAS = (solicitud.Fallo.AplicaValorCostas ? "S" : "N");
                        }
                    }

                    // The structuring date is copied for disability and the death date for death.
                    // One entity can receive both.
                    if (solicitud.EsPension && (solicitud.Pension.EsInvalidez || solicitud.Pension.EsFallecimiento))
                    {
                        var prestacionPen = _prestacionOTBD.SeleccionarPrestacionPen(solicitud.CodPrestacion);
                        if (prestacionPen != null)
                        {
                            if (solicitud.Pension.EsInvalidez)
                            {
                                prestacionPen.FECHAESTRUCTURACION = solicitud.Pension.FECHAESTRUCTURACION;
                            }
                            if (solicitud.Pension.EsFallecimiento) prestacionPen.FECHAFALLECIMIENTO = solicitud.Pension.FECHAFALLECIMIENTO;
                        }
                    }

                    if (solicitud.EsCesantias && solicitud.CtrlOT.REQMOTCES == "S")
                    {
                        var prestacionCes = _prestacionOTBD.SeleccionarPrestacionCes(solicitud.CodPrestacion);
                        if (prestacionCes != null)
                        {
                            // Throws when the partial-regime start date is after its end date. The
                            // check applies only when both dates are present.
                            if (solicitud.RegimenParcialFechaDesde.HasValue &&
                                solicitud.RegimenParcialFechaHasta.HasValue && (solicitud.RegimenParcialFechaDesde.Value > solicitud.RegimenParcialFechaHasta.Value)) throw new ApplicationException("Régimen Parcial: Fecha Desde no puede ser mayor a Fecha hasta");
                        }
                    }
                }
            }

            // Any failure while sending the email is swallowed, so it does not surface to the
            // caller after the save.
            try
            {
                EnviarCorreoInicioSolicitud(solicitud.CodPrestacion, solicitud.EmailAlterno);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Builds the mail from the "PREOTSOLINIDOC" template and the given address. It sends
        /// nothing when the resulting recipient is blank.
        /// </summary>
        public void EnviarCorreoInicioSolicitud(decimal codPrestacion, string correoDestino)
        {
            var plantilla = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREOTSOLINIDOC");
            var prestacionOt = _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
            var correoEnviar = ModeloEnvioCorreo_TO.Add(
                 string.IsNullOrEmpty(correoDestino) ? correoDestino : correoDestino,
                 plantilla.ASUNTO, plantilla.PLANTILLACUERPO);

            if (!string.IsNullOrWhiteSpace(correoEnviar.Para))
            {
                var mailService = new MailService(Motor);
                MailRequest emailTrabajador = new MailRequest()
                {
                    ToEmail = correoEnviar.Para,
                    Subject = correoEnviar.Asunto,
                    Body = correoEnviar.Mensaje
                };
                mailService.SendEmail(emailTrabajador);
            }
        }

        /// <summary>
        /// Moves a benefit to the step that the configured action names for its current step and
        /// estadoPaso, then writes everything in one data-layer call.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionOTCes_MPE_TO prestacionCes, PrestacionOTPen_MPE_TO prestacionPen, 
            PrestacionOTAux_MPE_TO prestacionAux, decimal codProcesoPrestacion, EnumEstadoPaso_TO estadoPaso,
            bool actualizarCes = false, bool actualizarPen = false, bool actualizarAux = false, 
            bool actualizarEstadoPrestacion = true, bool actualizarRadicado = false, bool esFallo = false, bool actualizarCronograma = false,
            bool actualizarMensajePago = false, string usuarioDocumentos = null, 
            string usuarioSustanciacion = null, string usuarioGALBEDEX = null, string observacion = null, 
            string cronograma = null, string mensajePago = null, PrestacionOTRepresenta_MPE_TO representante = null, 
            PrestacionOTFallo_MPE_TO fallo = null, decimal? valorPago = null, string usuarioPagoGALBEDEX = null)
        {
            ProcesoPrestacionOT_MPE_TO procesoPrestacion = null;

            var codEstadoPaso = (decimal)estadoPaso;
            var procesoPrestacionActual = ProcesoPrestacion(codProcesoPrestacion);
            // When no action matches, procesoPrestacion stays null and the data-layer call still
            // runs with it null.
            var procesoAccion = SeleccionarProcesoAccion(procesoPrestacionActual.CODPRESTACION, procesoPrestacionActual.CODPROCESOPASO, estadoPaso);
            if (procesoAccion != null)
            {
                // Every entity that is present gets the benefit state defined by the action.
                if (prestacionCes != null) prestacionCes.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                if (prestacionPen != null) prestacionPen.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                if (prestacionAux != null) prestacionAux.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                // The new process record starts at the next step with step state 1.
                procesoPrestacion = new ProcesoPrestacionOT_MPE_TO
                {
                    CODPRESTACION = procesoPrestacionActual.CODPRESTACION,
                    CODPROCESOPASO = (decimal)procesoAccion.CODPROCESOPASOSIGUIENTE,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION
                };
                var procesosPrestacion = SeleccionarProcesoPrestacion(procesoPrestacionActual.CODPRESTACION);
                // The latest existing record (highest code) is compared with the new one. If it
                // already has the same step and state, the method returns without writing, so
                // repeated submits do not add the same step twice.
                var procesoFin = procesosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                if (procesoFin.CODPROCESOPASO == procesoPrestacion.CODPROCESOPASO &&
                    procesoFin.CODESTADOPRESTACION == procesoPrestacion.CODESTADOPRESTACION) return;
            }

            // All flags and optional values pass through unchanged. The data layer decides what to
            // update from them.
            _prestacionOTBD.TransaccionSiguientePaso(prestacionCes, prestacionPen, prestacionAux, codProcesoPrestacion, codEstadoPaso,
                procesoPrestacion, actualizarCes, actualizarPen, actualizarAux, actualizarEstadoPrestacion, actualizarRadicado, esFallo, actualizarCronograma,
                actualizarMensajePago, usuarioDocumentos, 
                usuarioSustanciacion, usuarioGALBEDEX, observacion, cronograma, mensajePago, representante, fallo, valorPago, usuarioPagoGALBEDEX);
        }

        /// <summary>
        /// Deletes a private-fund row by its code through the data layer.
        /// </summary>
        public void EliminarPresOTFondosPrivado(decimal codPensionFondoPrivado)
        {
            _prestacionOTBD.EliminarPresOTFondosPrivado(codPensionFondoPrivado);
        }

        /// <summary>
        /// Lists the private-fund rows of a benefit as the data layer returns them.
        /// </summary>
        public List<PresOTFondoPrivado_MPE_TO> CargarPresOTFondosPrivado(decimal codPrestacion)
        {
            return _prestacionOTBD.CargarPresOTFondosPrivado(codPrestacion);
        }
    }
}
