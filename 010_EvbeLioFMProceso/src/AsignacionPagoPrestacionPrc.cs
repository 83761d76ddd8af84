/*
 * Assigns the selected economic benefits of one schedule to payment, and reports progress and a
 * count of successes and failures. Inicializar stores the process code and schedule code. Ejecutar
 * checks that the schedule exists and is not Bloqueado, blocks it, loads the pending items and
 * handles them entity by entity. Entities using the API with a connection are served through two
 * configured HTTP endpoints, one to assign and one to report a failure. Other entities are served
 * by PrestacionEconomicaPrc on a Motor that ObtenerMotorEntidad builds from the entity's stored
 * connection. Each item must have a positive VALOR and VALORPAGO, and finally sets the schedule
 * back to Activo once this run blocked it.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using AsignarPagoPrestacionRequest = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionRequest_TO;
using AsignarPagoPrestacionResponse = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionResponse_TO;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso de Asignacion de pago de Prestaciones
    /// </summary>
    public class AsignacionPagoPrestacionPrc : BasePrc, IProcesoFM
    {
        #region Propiedades
        ProcesoEstadoPrc _procesoEstadoPrc;
        PrestacionEconomicaPrc _prestacionEconomicaPrc;
        CronogramaBD _cronogramaBD;
        long _codProceso;
        string _codCronogramaTexto;
        #endregion

        #region Constructor y destructor
        //Inicializar BD
        public AsignacionPagoPrestacionPrc(Motor MotorBD) : base(MotorBD)
        {
            // All helpers share the base Motor; entity-specific helpers are created later, one
            // entity at a time.
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed state (managed objects).
                _procesoEstadoPrc.Dispose();
                _prestacionEconomicaPrc?.Dispose();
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
            // Only the schedule code is taken from the parameters; this process needs no user.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }
        /// <summary>
        /// Ejecutar
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            // Lets finally unlock only a schedule this run blocked.
            bool cronogramaBloqueado = false;
            try
            {
                int contador = 0;
                int registrosOk = 0;
                int registrosError = 0;
                int porcentaje = 0;
                string titulo = "Asignación Pago Prestaciones: CodCronograma = " + _codCronogramaTexto;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", titulo + ".");
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // There is no schedule-type check here, so any schedule that is found and not
                // Bloqueado is accepted.
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
                // The flag is set right after the lock, so every later exception still unlocks the
                // schedule.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                cronogramaBloqueado = true;
                List<PagoPrestacion_MFM> prestacionLista = _cronogramaBD.CargarAsignarPagoPrestacionLista(_codCronogramaTexto);
                // An empty or null list ends the run as "T" at 100%, and finally still unlocks the
                // schedule.
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para asignar al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }
                List<decimal> entidadCodigoLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct().ToList();
                // The total covers all entities, so the percentage spans the whole run.
                contador = prestacionLista.Count;
                int registro = 1;
                AsignarPagoPrestacionRequest asignarPagoPrestacionRequest;
                ActualizarRespuestaPagoRequest actualizarRespuestaPagoRequest;
                // Both endpoints are read once from AppSettings; a missing key yields null.
                string rutaAPIAsignarPagoPrestacion = ConfigurationManager.AppSettings["UriAsignarPagoPrestacion"];
                string rutaAPIActualizarRespuestaPago = ConfigurationManager.AppSettings["UriActualizarRespuestaPago"];

                {
                    foreach (decimal codEntidad in entidadCodigoLista)
                    {
                        // An entity code with no match in the entity list goes to the local
                        // branch.
                        Entidad_MH entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                        if (entidad != null && entidad.USARAPI == "S")
                        {
                            Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                            if (conexion != null)
                            {
                                foreach (PagoPrestacion_MFM prestacionSeleccionada in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                                {
                                    // Integer division. With contador 300, registro 1 gives 0%,
                                    // 100 gives 33%, 200 gives 66% and 300 gives 100%.
                                    porcentaje = (registro * 100) / contador;
                                    if (registro == 1 || registro % 100 == 0 || registro == contador)
                                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", titulo, prestacionSeleccionada.CODPRESTACIONECONOMICA), porcentaje);
                                    registro++;
                                    try
                                    {
                                        // Runs inside the item's try. A zero or negative value,
                                        // such as VALOR 100 with VALORPAGO 0, fails only this item
                                        // and gets reported, without stopping the run.
                                        Validar(prestacionSeleccionada.VALOR, prestacionSeleccionada.VALORPAGO);
                                        // ValorGalbedex 0 matches the 0 passed to
                                        // AsignarPagoPrestacion in the local branch.
                                        asignarPagoPrestacionRequest = new AsignarPagoPrestacionRequest()
                                        {
                                            CodPrestacionEconomica = prestacionSeleccionada.CODPRESTACIONECONOMICA,
                                            CodCronogramaTexto = _codCronogramaTexto,
                                            ValorGalbedex = 0
                                        };
                                        _prestacionEconomicaPrc.ClienteHttpPrestaciones<AsignarPagoPrestacionResponse, AsignarPagoPrestacionRequest>(rutaAPIAsignarPagoPrestacion, asignarPagoPrestacionRequest, conexion);
                                        // The local record is marked "P" only after the remote
                                        // assignment returns without throwing.
                                        _cronogramaBD.ActualizarAsignarPagoPrestacion(prestacionSeleccionada.CODPRESTACIONECONOMICA, "P");
                                        registrosOk++;
                                    }
                                    catch (Exception ex)
                                    {
                                        string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                        // The failure report carries Tipo "P" and the same message
                                        // text stored for local failures.
                                        actualizarRespuestaPagoRequest = new ActualizarRespuestaPagoRequest()
                                        {
                                            CodPrestacionEconomica = prestacionSeleccionada.CODPRESTACIONECONOMICA,
                                            Mensaje = mensajeError,
                                            Tipo = "P"
                                        };
                                        // The failure report is itself an HTTP call. If it throws,
                                        // the error is logged and the run goes on with the next item.
                                        try
                                        {
                                            // The report uses the same connection as the
                                            // assignment it reports on.
                                            _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoResponse, ActualizarRespuestaPagoRequest>(rutaAPIActualizarRespuestaPago, actualizarRespuestaPagoRequest, conexion);
                                        }
                                        catch (Exception excMensaje)
                                        {
                                            UtilHG.EventoCatch(excMensaje);
                                        }
                                        // The item counts as an error whether or not its failure
                                        // report was delivered.
                                        registrosError++;
                                    }
                                }
                            }
                            else
                            {
                                // Without a connection, the entity's items are counted as errors
                                // in one step without a message. For example, 3 items add 3 to
                                // both registro and registrosError, and no progress status is
                                // written.
                                int sinConexion = prestacionLista.Count(x => x.CODENTIDAD == codEntidad);
                                registro += sinConexion;
                                registrosError += sinConexion;
                            }
                        }
                        else
                        {
                            // This call is outside the item's try. Its ApplicationException ends
                            // the run through the outer handler in state "E", after earlier
                            // entities were already processed.
                            Motor motor = ObtenerMotorEntidad(codEntidad);
                            // Per-entity helpers live only for that entity's items and are
                            // disposed before the next entity.
                            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                            {
                                using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(motor))
                                {
                                    foreach (PagoPrestacion_MFM prestacionSeleccionada in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                                    {
                                        porcentaje = (registro * 100) / contador;
                                        if (registro == 1 || registro % 100 == 0 || registro == contador)
                                            _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", titulo, prestacionSeleccionada.CODPRESTACIONECONOMICA), porcentaje);
                                        registro++;
                                        try
                                        {
                                            Validar(prestacionSeleccionada.VALOR, prestacionSeleccionada.VALORPAGO);
                                            // The assignment runs against the entity's own
                                            // database through the Motor built above.
                                            prestacionEconomicaPrc.AsignarPagoPrestacion(prestacionSeleccionada.CODPRESTACIONECONOMICA, _codCronogramaTexto,0);
                                            // The central schedule database records "P" only after
                                            // the entity assignment succeeds.
                                            _cronogramaBD.ActualizarAsignarPagoPrestacion(prestacionSeleccionada.CODPRESTACIONECONOMICA, "P");
                                            registrosOk++;
                                        }
                                        catch (Exception ex)
                                        {
                                            string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                            // This call is not inside its own try. If it throws,
                                            // the exception leaves the loop and the general
                                            // handler ends the run in state "E".
                                            prestacionEconomicaPrc.ActualizarRespuestaPago(prestacionSeleccionada.CODPRESTACIONECONOMICA, mensajeError);
                                            registrosError++;
                                        }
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
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
            }
            catch (Exception ex)
            {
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
        /// <summary>
        /// Both values must be strictly greater than zero. VALOR is checked first, so when both are
        /// 0 the message names VALOR.
        /// </summary>
        private void Validar(decimal valor, decimal valorPago)
        {
            if (valor <= 0)
                throw new ApplicationException(string.Format("No se puede asignar a cronograma una prestación con valor {0}", valor));
            if (valorPago <= 0)
                throw new ApplicationException(string.Format("No se puede asignar a cronograma una prestación con valor de pago {0}", valorPago));
        }

        /// <summary>
        /// Builds a Motor for an entity's own database. It reads the entity's CODCONEXION, loads
        /// that connection record, decrypts the stored password and wraps everything in a
        /// Certificado.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    string Codconexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();
                    // A blank connection code means the entity does not exist; the resulting
                    // ApplicationException is caught below and wrapped again.
                    if (string.IsNullOrWhiteSpace(Codconexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));
                    Conexion_MH conexion = conexionBD.Seleccionar(Codconexion);
                    string codSistemaBD = "<CODIGO_SISTEMA_BD>";
                    string usuarioBD = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    // The password is decrypted with the system code before it goes into the
                    // Certificado.
                    clave = SeguridadBD.Desencriptar(clave, codSistemaBD);
                    string cadenaBD = conexion.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and then cast to their enums. A
                    // non-numeric value throws and is wrapped below.
                    int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    Certificado certificado = new Certificado(usuarioBD, clave, cadenaBD, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, Codconexion, string.Empty, string.Empty, string.Empty);
                    Motor motor = new Motor(certificado);
                    // The new Motor takes the certificate user of the calling Motor.
                    motor.Certificado.Usuario = Motor.Certificado.Usuario;
                    return motor;
                }
            }
            catch (Exception ex)
            {
                // Every failure here is rethrown as an ApplicationException with a fixed prefix.
                // The caller's outer handler then reports it in state "E" without logging it.
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensajeError);
            }
        }
        #endregion
    }
}
