/*
 * Puts benefits that have reached an available act into pending notification, one connection at a
 * time. It loads benefits in the Notificado state with time state AntesTermino and groups them by
 * connection code. For each connection it obtains a connection-specific Motor and, for each of
 * that connection's benefits, passes the act with the highest code to GestionarActoDisponible. A
 * failure on one benefit is stored as an observation on that benefit through the base-motor
 * process, and the loop goes on to the next benefit.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Proceso;
using FendaNo.Modelo.PE.PEParticular;

namespace EvbeLio.PE.Proceso
{
    public class ActoDisponiblePrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ActoDisponiblePrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (PrestacionEconomicaPrc prct = new PrestacionEconomicaPrc(_motor))
            {
                using (BD.PrestacionEconomicaBD DTO = new BD.PrestacionEconomicaBD(_motor))
                {
                    var prestacionesAcompletar = DTO.PrestacionesParaNotificacionAutomatica(EnumEstadoPrestacion.Notificado, EnumEstadoTiempo.AntesTermino);
                    if (prestacionesAcompletar != null && prestacionesAcompletar.Any())
                    {
                        // Distinct lets the motor and act process be built once per connection;
                        // benefits on connections A, A, B give two iterations.
                        var listaConexiones = prestacionesAcompletar.Select(x => x.CODCONEXION).Distinct();
                        foreach (var conexionItem in listaConexiones)
                        {
                            var motorNov = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerMotor(_motor, conexionItem);
                            // A connection without a motor is skipped, and no observation is
                            // written for its benefits.
                            if (motorNov == null) continue;

                            using (PrestacionActoPrc prctAct = new PrestacionActoPrc(motorNov))
                            {
                                foreach (var prestacionItem in prestacionesAcompletar.Where(x => x.CODCONEXION == conexionItem))
                                {
                                    try
                                    {
                                        List<PrestacionActo_MPE> actos = prctAct.SeleccionarLista(prestacionItem.CODPRESTACIONECONOMICA);
                                        // Thrown so the catch below records the missing acts as an
                                        // observation instead of passing a null act on.
                                        if (actos == null || !actos.Any())
                                            throw new ApplicationException("No se encontro informacion del acto de la prestación");

                                        // Ordering by code and taking the last gives the highest
                                        // code, e.g. codes 3, 7, 5 pick 7; the list is known to be
                                        // non-empty here.
                                        var actoActivo = actos.OrderBy(x => x.CODPRESTACIONACTO).LastOrDefault();

                                        prctAct.GestionarActoDisponible(actoActivo, EnumTipoNotificacion.PendienteNotificacion);

                                    }
                                    catch (Exception ex)
                                    {
                                        var mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                        // Written through prct, which uses the base motor rather
                                        // than the connection motor.
                                        prct.InsertarPrestacionObservacion(prestacionItem.CODPRESTACIONECONOMICA, "Proceso Automático Acto Disponible: " + mensaje);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
