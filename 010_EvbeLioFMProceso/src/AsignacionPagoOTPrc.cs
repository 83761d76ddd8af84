/*
 * Assigns the pending other-procedures benefits of one schedule to payment, and reports progress
 * and a final tally through the process-status record. Inicializar must run first to store the
 * process code, the schedule code and the user. Ejecutar then checks the schedule, marks it
 * Bloqueado, loads the pending items and handles them grouped by entity code. Items of an entity
 * flagged USARAPI "S" that has a connection go to a remote HTTP service; the rest go to a
 * PrestacionOTPrc built on that entity's Motor. A failing item gets its error message stored and
 * the run goes on, and the finally block sets the schedule back to Activo if this run blocked it.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso de Asignacion de pago de OT
    /// </summary>
    public class AsignacionPagoOTPrc : BasePrc, IProcesoFM
    {
        #region Propiedades
        ProcesoEstadoPrc _procesoEstadoPrc;
        CronogramaBD _cronogramaBD;
        PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// These three values are set only by Inicializar and read by Ejecutar. Calling Ejecutar
        /// first runs with process code 0 and null schedule and user text.
        /// </summary>
        long _codProceso;
        string _codCronogramaTexto;
        string _usuarioGalbedex;
        #endregion

        #region Constructor y destructor
        //Inicializar BD
        public AsignacionPagoOTPrc(Motor MotorBD) : base(MotorBD)
        {
            // All helpers share the Motor held by the base class, so status, schedule and entity
            // lookups go to the same database.
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// Helpers are disposed only when disposing is true; the fields are cleared in both cases
        /// before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed state (managed objects).
                _procesoEstadoPrc.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            // set large fields to null.
            _procesoEstadoPrc = null;
            _prestacionEconomicaPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Metodos

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Position 0 is the schedule code text and position 1 the user name used in the
            // assignment calls and the local audit update. A value that is not a string makes
            // these casts throw.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _usuarioGalbedex = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Ignores its argument and does the same work as Ejecutar(), matching a callback that
        /// receives a state object.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Records whether this run set Bloqueado, so finally restores Activo only for a
            // schedule this run locked, not for one rejected as already blocked.
            bool cronogramaBloqueado = false;
            try
            {
                int contador = 0;
                int registrosOk = 0;
                int registrosError = 0;
                int porcentaje = 0;
                string titulo = "Asignación pago otros trámites: CodCronograma = " + _codCronogramaTexto;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", titulo + ".");
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // Only schedules of type OtrosTramites are accepted; any other type ends the run
                // in state "E" before anything is locked.
                if (cronograma.CODTIPOCRONOGRAMA != (decimal)EnumTipoCronogramaFM.OtrosTramites)
                    throw new ApplicationException("Solo es válido para cronogramas de otros trámites");
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
                // The lock is taken before the items are loaded, and the flag is set right after
                // it, so any later exception still unlocks the schedule in finally.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                cronogramaBloqueado = true;
                List<PagoPresOT_MFM> prestacionLista = _cronogramaBD.CargarAsignarPagoOTLista(_codCronogramaTexto);
                // An empty or null list ends the run as "T" at 100%. The return still passes
                // through finally, which unlocks the schedule.
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para asignar al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }
                // Items are processed grouped by distinct entity code, not in their list order.
                List<decimal> entidadCodigoLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct().ToList();
                // contador is the total over all entities, so the percentage covers the whole run
                // rather than one entity.
                contador = prestacionLista.Count;
                int registro = 1;
                {
                    // The API route is read once from configuration and used for every API entity.
                    string entidadRutaAPI = Motor.LeerConfiguracion2EF("APICRO_ASIGPAGOT", "");
                    Entidad_MH entidad;
                    foreach (decimal codEntidad in entidadCodigoLista)
                    {
                        // An entity code with no match in the entity list goes to the else branch
                        // and is handled through a Motor for that entity.
                        entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                        if (entidad != null && entidad.USARAPI == "S")
                        {
                            Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                            if (conexion != null)
                            {
                                foreach (PagoPresOT_MFM prestacionSeleccionada in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                                {
                                    // Integer division. With contador 250, registro 1 gives 0%,
                                    // 100 gives 40%, 200 gives 80% and 250 gives 100%. Status is
                                    // written only at those points.
                                    porcentaje = (registro * 100) / contador;
                                    if (registro == 1 || registro % 100 == 0 || registro == contador)
                                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", titulo, prestacionSeleccionada.CODPRESTACION), porcentaje);
                                    // registro advances before the try, so a failing item still
                                    // moves the progress count forward.
                                    registro++;
                                    try
                                    {
                                        AsignarPagoOTRequest solicitud = new AsignarPagoOTRequest()
                                        {
                                            CodPrestacion = prestacionSeleccionada.CODPRESTACION,
                                            CodBeneficiario = prestacionSeleccionada.CODBENEFICIARIOOT,
                                            CodCronogramaTexto = _codCronogramaTexto,
                                            UsuarioPaoGalbedex = _usuarioGalbedex,
                                            ActualizarValorPago = true,
                                        };
                                        // The response is not read; only an exception marks the
                                        // item as failed.
                                        _prestacionEconomicaPrc.ClienteHttpPrestaciones<AsignarPagoPrestacionOTResponse, AsignarPagoOTRequest>(entidadRutaAPI, solicitud, conexion);
                                        // The local record is marked "P" only after the remote
                                        // call returns without throwing.
                                        _cronogramaBD.ActualizarAsignarPagoOT(prestacionSeleccionada.CODPRESTACION, prestacionSeleccionada.CODBENEFICIARIOOT,"P",_usuarioGalbedex);
                                        registrosOk++;
                                    }
                                    catch (Exception ex)
                                    {
                                        // The error message is stored through a PrestacionOTPrc on
                                        // the central Motor, created anew for each failure.
                                        using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                                        {
                                            string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                            prestacionOTPrc.ActualizarMensajePago(prestacionSeleccionada.CODPRESTACION, mensajeError);
                                            registrosError++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a connection, every item of the entity is counted as an
                                // error with the same message. registro advances, but no progress
                                // status is written.
                                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                                {
                                    foreach (PagoPresOT_MFM prestacionSeleccionada in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                                    {
                                        registro++;
                                        prestacionOTPrc.ActualizarMensajePago(prestacionSeleccionada.CODPRESTACION, "No se encontró la conexión de la entidad " + codEntidad);
                                        registrosError++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Entities without API use, or missing from the entity list, are
                            // served through a Motor obtained for that entity code.
                            Motor motor = UtilHGPrc.ObtenerMotor(Motor, codEntidad);
                            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(motor))
                            {
                                foreach (PagoPresOT_MFM prestacionSeleccionada in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                                {
                                    porcentaje = (registro * 100) / contador;
                                    if (registro == 1 || registro % 100 == 0 || registro == contador)
                                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", titulo, prestacionSeleccionada.CODPRESTACION), porcentaje);
                                    registro++;
                                    try
                                    {
                                        // The final true matches ActualizarValorPago in the API
                                        // request.
                                        prestacionOTPrc.AsignarPagoOT(prestacionSeleccionada.CODPRESTACION,
                                            prestacionSeleccionada.CODBENEFICIARIOOT, _codCronogramaTexto,
                                            _usuarioGalbedex, true);
                                        _cronogramaBD.ActualizarAsignarPagoOT(prestacionSeleccionada.CODPRESTACION, prestacionSeleccionada.CODBENEFICIARIOOT,"P", _usuarioGalbedex);
                                        registrosOk++;
                                    }
                                    catch (Exception ex)
                                    {
                                        string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                        // The error is written through the same entity-Motor
                                        // helper that attempted the assignment.
                                        prestacionOTPrc.ActualizarMensajePago(prestacionSeleccionada.CODPRESTACION, mensajeError);
                                        registrosError++;
                                    }
                                }
                            }
                        }
                    }
                }
                //Fin del Proceso
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", contador, registrosOk, registrosError), 100);
            }
            catch (ApplicationException ex)
            {
                // Validation messages go to the status record as they are, without being logged.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged through EventoCatch and also shown in state
                // "E".
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100);
            }
            finally
            {
                if (cronogramaBloqueado)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Activo);
                }
            }
        }

        private void Validar(decimal valor, decimal valorPago)
        {
            if (valor <= 0)
                throw new ApplicationException(string.Format("No se puede asignar a cronograma una prestación con valor {0}", valor));
            if (valorPago <= 0)
                throw new ApplicationException(string.Format("No se puede asignar a cronograma una prestación con valor de pago {0}", valorPago));
        }
            #endregion
        }
}
