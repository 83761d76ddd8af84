/*
 * Removes economic-benefit payments that are queued for removal from a payment schedule, one
 * entity at a time. For an entity whose USARAPI is "S" and that has a connection, each payment is
 * removed through an HTTP call. Any other entity gets a Motor built from its own connection data,
 * and the payment is removed directly in that database. After each successful removal the local
 * assignment row is deleted. Each failure is reported back to the entity and counted. Inicializar
 * must run before Ejecutar, because every progress and final status ("P", "T" or "E") is written
 * under the stored process code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using RemoverPagoPrestacionResponse = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionResponse_TO;

namespace EvbeLio.FM.Proceso
{
    public class RemoverPagoPrestacionPrc : BasePrc, IProcesoFM
    {
        private readonly ProcesoEstadoPrc _procesoEstadoPrc;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly CronogramaBD _cronogramaBD;
        /// <summary>
        /// Set only by Inicializar; until then it is 0, and all status rows are written under that
        /// value.
        /// </summary>
        private long _codProceso;

        public RemoverPagoPrestacionPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// The parameter list is not read; only the process code is kept.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
        }

        public void Ejecutar(Object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                var totalRegistros = 0;
                var registrosExitosos = 0;
                var registrosFallidos = 0;
                var porcentaje = 0;

                var mensajeGeneral = "Remover Pago Prestaciones";

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ".", 0, false);

                // A null or empty list ends the run at once with state "T" at 100%.
                var prestacionesHabilitadas = _cronogramaBD.CargarRemoverPagoPrestacionLista();

                if (prestacionesHabilitadas == null || !prestacionesHabilitadas.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para remover de un cronograma. Proceso Terminado.", 100, false);
                    return;
                }

                // Records are grouped by entity, but the counter `registro` runs on across groups,
                // so progress covers the whole list and not one entity.
                var codEntidadesHabilitadas = prestacionesHabilitadas.Select(x => x.CODENTIDAD).Distinct().ToList();
                totalRegistros = prestacionesHabilitadas.Count;
                var registro = 1;
                // Both URIs are read once for the whole run; a missing key yields null, which is
                // passed on to every HTTP call.
                var uriRemoverPagoPrestacion = System.Configuration.ConfigurationManager.AppSettings["UriRemoverPagoPrestacion"];
                var uriActualizarRespuestaPago = System.Configuration.ConfigurationManager.AppSettings["UriActualizarRespuestaPago"];
                foreach (var codEntidad in codEntidadesHabilitadas)
                {
                    // The entity list is fetched again for each entity code. If no entity matches,
                    // it is null and falls to the direct-database branch below.
                    var entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                    if (entidad != null && entidad.USARAPI == "S")
                    {
                        var conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                        // Without a connection, this entity's records are not sent and count as
                        // failed.
                        if (conexion != null)
                        {
                            foreach (var registroHabilitadoApi in prestacionesHabilitadas.Where(x => x.CODENTIDAD == codEntidad))
                            {
                                // Integer division: record 50 of 200 gives 25, and record 1 of 3
                                // gives 33.
                                porcentaje = registro * 100 / totalRegistros;

                                // Status is written only on the first record, every 100th and the
                                // last. For 250 records that is records 1, 100, 200 and 250.
                                if (registro == 1 || registro % 100 == 0 || registro == totalRegistros)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", mensajeGeneral, registroHabilitadoApi.CODPRESTACIONECONOMICA), porcentaje, false);

                                // The counter advances before the attempt, so failed records move
                                // progress just as successful ones do.
                                registro++;

                                try
                                {
                                    var removerPagoPrestacionRequest = new RemoverPagoPrestacionRequest
                                    {
                                        CodPrestacionEconomica = registroHabilitadoApi.CODPRESTACIONECONOMICA
                                    };
                                    // The remote removal must succeed before the local assignment
                                    // row is deleted. If the call throws, the local row stays.
                                    var respuesta = _prestacionEconomicaPrc.ClienteHttpPrestaciones<RemoverPagoPrestacionResponse, RemoverPagoPrestacionRequest>(uriRemoverPagoPrestacion, removerPagoPrestacionRequest, conexion);
                                    // If this delete throws after the remote removal succeeded,
                                    // the record still goes to the catch, is counted failed and is
                                    // reported as an error.
                                    _cronogramaBD.EliminarAsignarPagoPrestacion(registroHabilitadoApi.CODPRESTACIONECONOMICA);
                                    registrosExitosos++;
                                }
                                catch (Exception ex)
                                {
                                    var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                    var actualizarRespuestaPagoRequest = new ActualizarRespuestaPagoRequest
                                    {
                                        CodPrestacionEconomica = registroHabilitadoApi.CODPRESTACIONECONOMICA,
                                        Mensaje = mensaje,
                                        Tipo = "P"
                                    };
                                    // If this report itself throws, the error is logged and the
                                    // run goes on with the next record.
                                    try
                                    {
                                        _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoResponse, ActualizarRespuestaPagoRequest>(uriActualizarRespuestaPago, actualizarRespuestaPagoRequest, conexion);
                                    }
                                    catch (Exception excMensaje)
                                    {
                                        EVROLIN.HG.Comun.UtilHG.EventoCatch(excMensaje);
                                    }
                                    registrosFallidos++;
                                }
                            }
                        }
                        else
                        {
                            // Advancing the counter by the whole group keeps later percentages in
                            // line with the total. These records are counted failed and are never
                            // reported to the entity.
                            int sinConexion = prestacionesHabilitadas.Count(x => x.CODENTIDAD == codEntidad);
                            registro += sinConexion;
                            registrosFallidos += sinConexion;
                        }
                    }
                    else
                    {
                        // This throws when the entity or its connection cannot be resolved. The
                        // exception reaches the outer catch, which ends the whole run with "E", so
                        // later entities are not processed.
                        var motorEntidad = ObtenerMotorEntidad(codEntidad);
                        // Both objects are bound to the entity's own Motor and are disposed once
                        // that entity's records are done.
                        using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(motorEntidad))
                        using (var prestacionEconomicaBD = new PrestacionEconomicaBD(motorEntidad))
                        {
                            foreach (var registroHabilitado in prestacionesHabilitadas.Where(x => x.CODENTIDAD == codEntidad))
                            {

                                porcentaje = registro * 100 / totalRegistros;

                                if (registro == 1 || registro % 100 == 0 || registro == totalRegistros)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", mensajeGeneral, registroHabilitado.CODPRESTACIONECONOMICA), porcentaje, false);

                                registro++;

                                try
                                {
                                    // Removal happens in the entity's database, while the
                                    // assignment row is deleted through the process's own Motor.
                                    prestacionEconomicaPrc.RemoverPagoPrestacion(registroHabilitado.CODPRESTACIONECONOMICA);
                                    _cronogramaBD.EliminarAsignarPagoPrestacion(registroHabilitado.CODPRESTACIONECONOMICA);
                                    registrosExitosos++;
                                }
                                catch (Exception ex)
                                {
                                    var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                    prestacionEconomicaPrc.ActualizarRespuestaPago(registroHabilitado.CODPRESTACIONECONOMICA, mensaje, null);
                                    registrosFallidos++;
                                }
                            }
                        }
                    }
                }

                // The two counts add up to the total only when every entity group ran to the end.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", totalRegistros, registrosExitosos, registrosFallidos), 100, false);
            }
            catch (Exception ex)
            {
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100, false);
            }
        }

        /// <summary>
        /// Builds a Motor for the entity. It reads CODCONEXION from ENTIDAD_TH, loads that
        /// connection row, decrypts its stored password and wraps user, password, connection
        /// string, provider and database type in a Certificado. Every failure, including an unknown
        /// entity, is rethrown as an ApplicationException whose message starts with the same
        /// prefix.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (var conexionBD = new ConexionBD(Motor))
                {
                    // LeerEscalar is given "" as its default, so an entity with no row yields an
                    // empty code, and the next check turns that into an error.
                    var codigoConexion = Motor.LeerEscalar(string.Format(@"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();
                    if (string.IsNullOrWhiteSpace(codigoConexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    var conexion = conexionBD.Seleccionar(codigoConexion);
                    var seskey = "<CLAVE_DESENCRIPTACION>";
                    var usuario = conexion.USUARIOBD;
                    var clave = conexion.CLAVEBD;
                    // The stored password is decrypted before it goes into the Certificado.
                    clave = SeguridadBD.Desencriptar(clave, seskey);
                    var cadenaConexion = conexion.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to integers and then cast to their
                    // enums.
                    var tipoBd = Convert.ToInt32(conexion.TIPOBD);
                    var proveedorBd = Convert.ToInt32(conexion.PROVEEDORBD);

                    var certificado = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBd, (EnumTipoBD)tipoBd, codigoConexion);

                    var motorEntidad = new Motor(certificado);
                    // The new Motor's Certificado.Usuario is overwritten with the current Motor's
                    // user.
                    motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception ex)
            {
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensaje);
            }
        }
    }
}
