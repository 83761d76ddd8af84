/*
 * Runs one batch job that attaches a schedule's pending aid payments to it. Inicializar stores the
 * process code, the schedule text and the user. Ejecutar then checks the schedule, marks it
 * Bloqueado and walks the pending items one entity at a time. An entity with USARAPI "S" is sent
 * to the configured HTTP endpoint through PrestacionEconomicaPrc; any other entity, including one
 * missing from the entity list, goes through AuxiliosPrc on that entity's own Motor. The record
 * returned on either path is saved through CronogramaBD. Progress, the final tally and fatal
 * errors go through ProcesoEstadoPrc under one process code, and the schedule returns to Abierto
 * only if this run blocked it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Asigna el pago de auxilios a los cronogramas
    /// </summary>
    public class AsignacionPagoAuxiliosPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Writes the status rows (state code, message, percentage) that report this job under
        /// _codProceso.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private CronogramaBD _cronogramaBD;

        /// <summary>
        /// Supplies the entity list, entity connections and the generic HTTP client used on the API
        /// path.
        /// </summary>
        private PE.Proceso.PrestacionEconomicaPrc _prestacionEconomicaPrc;

        /// <summary>
        /// These three fields are set only by Inicializar and have no defaults, so Inicializar must
        /// run before Ejecutar.
        /// </summary>
        private long _codProceso;
        private string _codCronogramaTexto;
        private string _usuario;

        public AsignacionPagoAuxiliosPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);

            _cronogramaBD = new CronogramaBD(Motor);

            _prestacionEconomicaPrc = new PE.Proceso.PrestacionEconomicaPrc(Motor);
        }

        /// <summary>
        /// Disposes the status and schedule helpers only on an explicit Dispose, then nulls them,
        /// so a later Ejecutar call fails on a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _cronogramaBD = null;

            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Parameter 0 is the schedule code as text and parameter 1 the user stored on every
            // assignment request; a non-string value fails the cast here.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _usuario = (string)parametros.ValorParametro(1);
        }

        public void Ejecutar(object obj)
        {
            // The argument is ignored; this overload only forwards to the parameterless Ejecutar.
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Records whether this run set Bloqueado. The finally block then reopens only a
            // schedule locked here, so one rejected because another process blocked it stays
            // blocked.
            bool bloqueoCrono = false;

            try
            {
                int iTotal = 0, iExitoso = 0, iError = 0, iPorctaje = 0;
                string mensajeGeneral = "Asignación Pago Auxilios: CodCronograma = " + _codCronogramaTexto;

                //Inicia proceso
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ".", 0);

                //Seleccionar cronograma
                Cronograma_MFM requestCrono = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                // These checks run before the lock, so a failure here leaves the schedule state
                // untouched and ends with state "E".
                if (requestCrono == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                // Type 3 is the only schedule type this job accepts.
                if (requestCrono.CODTIPOCRONOGRAMA != 3)
                    throw new ApplicationException("Solo es válido para cronogramas de auxilios");

                if (requestCrono.CODESTADOCRONOGRAMA == (int)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                //Bloqueo
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                // From here every exit reaches the finally block that sets the schedule back to
                // Abierto, including the early return below and the configuration errors.
                bloqueoCrono = true;

                //obtener lista de las prestaciones a asignar
                List<PagoAuxilios_MFM> listPrestaciones = _cronogramaBD.CargarParaAsignarPagoAuxiliosLista(_codCronogramaTexto);

                // A null or empty list ends with state "T" at 100 percent, before any URL
                // configuration is read.
                if (!(listPrestaciones?.Any() ?? false))
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para asignar al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }

                //Obtener lista de las entidades que se van a trabajar
                List<decimal> listCodEntidad = listPrestaciones.Select(x => x.CODENTIDAD).Distinct().ToList();

                iTotal = listPrestaciones.Count;
                // One-based: it holds the number of the item about to be handled, so the last item
                // reports exactly 100 percent.
                int iProcesado = 1;

                //Obtener el codigo del cronograma
                decimal? codCronograma = requestCrono.CODCRONOGRAMA;

                //Proceso para consultar la configuarción del API
                string urlAPI = Motor.LeerConfiguracion2EF("ASG_PAGOAUX_APIURI", "");

                // Both URLs are required even when no entity uses the API path; a missing one
                // fails the whole run before any item is sent.
                if (string.IsNullOrWhiteSpace(urlAPI))
                {
                    throw new ApplicationException("No se ha configurado la URL para Asignar Pago: ASG_PAGOAUX_APIURI");
                }

                //Configuracion para mensajeria
                string urlAPIMensaje = Motor.LeerConfiguracion2EF("MSG_PAGOAUX_APIURI", "");
                if (string.IsNullOrWhiteSpace(urlAPIMensaje))
                {
                    throw new ApplicationException("No se ha configurado la URL para actualizar el mensaje de pago: MSG_PAGOAUX_APIURI");
                }

                foreach (decimal codEntidadAux in listCodEntidad)
                {

                    // The entity list is fetched again for each entity.
                    Entidad_MH entidadMH = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidadAux);
                    if (entidadMH != null && entidadMH.USARAPI == "S")
                    {
                        var paramCon = _prestacionEconomicaPrc.SeleccionarConexion(entidadMH.CODCONEXION);
                        // Without a connection, this entity's items are not sent and are counted
                        // as failed.
                        if (paramCon != null)
                        {

                            //Obtener la lista de las prestaciones que pertenecen a la entidad
                            var listPrestacionesParam = listPrestaciones.Where(x => x.CODENTIDAD == codEntidadAux);

                            foreach (var prestacion in listPrestacionesParam)
                            {

                                // Integer division: with 250 items, item 100 gives 40 and item 250
                                // gives 100.
                                iPorctaje = iProcesado * 100 / iTotal;

                                // Status is written only for the first item, every hundredth and
                                // the last, which keeps status writes low on long lists.
                                if (iProcesado == 1 || iProcesado % 100 == 0 || iProcesado == iTotal)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", mensajeGeneral, prestacion.CODPRESTACION), iPorctaje, false);

                                iProcesado++;

                                //Inicia try - cath para la prestacion
                                try
                                {
                                    // CodTipoPagoAuxilio comes from the schedule, not from the
                                    // item; the local path below builds the same request.
                                    var requestParam = new AsignarPagoAuxilioRequest
                                    {
                                        CodPrestacion = prestacion.CODPRESTACION,
                                        CodAuxilioBeneficiario = prestacion.CODAUXILIOBENEFICIARIO,
                                        Cronograma = _codCronogramaTexto,
                                        CodCronograma = codCronograma,
                                        CodTipoPagoAuxilio = requestCrono.CODTIPOPAGOAUXILIO,
                                        Usuario = _usuario
                                    };

                                    // An exception from either the HTTP call or
                                    // ActualizarPagoAuxilios sends the item to the catch, so it
                                    // counts as failed even if the remote side accepted it.
                                    PagoAuxilios_MFM responseApi = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoAuxilios_MFM, AsignarPagoAuxilioRequest>(urlAPI, requestParam, paramCon);
                                    _cronogramaBD.ActualizarPagoAuxilios(responseApi);
                                    iExitoso++;
                                }
                                catch (Exception exc)
                                {
                                    // The error text is posted to MSG_PAGOAUX_APIURI with the same
                                    // connection. If that post also fails it is only logged, so
                                    // one item's failure never stops the loop.
                                    string errorMensaje = UtilHGPrc.ObtenerCadenaMensajeException(exc);

                                    //enviar a mensajeria
                                    ActualizarMensajePagoAuxilioRequest requestMensajeria = new ActualizarMensajePagoAuxilioRequest
                                    {
                                        CodPrestacion = prestacion.CODPRESTACION,
                                        CodAuxilioBeneficiario = prestacion.CODAUXILIOBENEFICIARIO,
                                        Mensaje = errorMensaje
                                    };

                                    try
                                    {
                                        _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarMensajePagoAuxilioResponse, ActualizarMensajePagoAuxilioRequest>(urlAPIMensaje, requestMensajeria, paramCon);
                                    }
                                    catch (Exception excMensaje)
                                    {
                                        UtilHG.EventoCatch(excMensaje);
                                    }
                                    iError++;
                                }
                                //Termina try - cath para la prestacion
                            }
                        }
                        else
                        {
                            // Advancing iProcesado by the skipped count keeps later percentages
                            // aligned with iTotal; no status line is written for these items.
                            int sinConexion = listPrestaciones.Count(x => x.CODENTIDAD == codEntidadAux);
                            iProcesado += sinConexion;
                            iError += sinConexion;
                        }
                    }
                    else
                    {
                        // The AuxiliosPrc built on this entity's Motor lives only for the entity's
                        // block and is disposed at its end.
                        Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, codEntidadAux);
                        using (var _prestacionesFMPrc = new PE.Proceso.AuxiliosPrc(motorEntidad))
                        {
                            //Obtener la lista de las prestaciones que pertenecen a la entidad
                            var listPrestacionesParam = listPrestaciones.Where(x => x.CODENTIDAD == codEntidadAux);

                            foreach (var prestacion in listPrestacionesParam)
                            {

                                iPorctaje = iProcesado * 100 / iTotal;

                                if (iProcesado == 1 || iProcesado % 100 == 0 || iProcesado == iTotal)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", mensajeGeneral, prestacion.CODPRESTACION), iPorctaje, false);

                                iProcesado++;

                                try
                                {

                                    var requestParam = new AsignarPagoAuxilioRequest
                                    {
                                        CodPrestacion = prestacion.CODPRESTACION,
                                        CodAuxilioBeneficiario = prestacion.CODAUXILIOBENEFICIARIO,
                                        Cronograma = _codCronogramaTexto,
                                        CodCronograma = codCronograma,
                                        CodTipoPagoAuxilio = requestCrono.CODTIPOPAGOAUXILIO,
                                        Usuario = _usuario
                                    };

                                    // The returned record is saved through _cronogramaBD on this
                                    // class's Motor, not on motorEntidad.
                                    PagoAuxilios_MFM responseFM = _prestacionesFMPrc.AsignarPagoAuxilios(requestParam);
                                    _cronogramaBD.ActualizarPagoAuxilios(responseFM);
                                    iExitoso++;

                                }
                                catch (Exception exc)
                                {
                                    string errorMensaje = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                                    // This call is not wrapped like the API path's message post.
                                    // If it throws, the remaining items are skipped and the outer
                                    // catch sets state "E".
                                    _prestacionesFMPrc.ActualizarMensajePago(prestacion.CODPRESTACION, prestacion.CODAUXILIOBENEFICIARIO, errorMensaje);
                                    iError++;
                                }
                            }
                        }
                    }
                }

                // Each item adds one to either iExitoso or iError, so the two sum to iTotal
                // whenever the loop completes.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T",
                                               string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", iTotal, iExitoso, iError),
                                                100);
            }
            catch (ApplicationException ex)
            {
                // Carries the validation and configuration messages raised above; both handlers
                // log the exception and write state "E" at 100 percent.
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100);
            }
            catch (Exception exc)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                UtilHG.EventoCatch(exc);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100);
            }
            finally
            {
                // Skipped when the run failed before the lock, so a schedule another process
                // blocked is not reopened.
                if (bloqueoCrono)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Abierto);
                }
            }
        }

    }
}
