/*
 * Approves OT acts whose prestation is in AprobacionDocente state and whose notification is
 * DesfijadoAprobadoPorAviso, once their FECHADESFIJACION is before today. Entities are taken from
 * one query on the root motor. An entity is handled only when PREOT_NOTAA_APAVI is "S" and
 * NOTAA_APAVI_TIDI parses to a positive value. For each act, a PresOTActoPrc on the entity motor
 * first updates the notification and then approves the act. Any exception is logged against the
 * prestation, and the loop continues.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;

namespace EvbeLio.PE.Proceso
{
    public class ValidarOTActoAprobadoPorAvisoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarOTActoAprobadoPorAvisoPrc(Motor motor)
        {
            this._motor = motor;
        }

        public void Ejecutar()
        {
            using (var presOTActoPrc = new PresOTActoPrc(this._motor))
            {
                var consulta = presOTActoPrc.SeleccionarPrestacionOTXNotificacion((decimal)EstadoPrestacionOTEnum.AprobacionDocente, (decimal)EstadoNotificacionEnum.DesfijadoAprobadoPorAviso);
                // Returns without resolving any entity motor when no act is in this notification
                // state.
                if (!consulta.Any()) return;

                var entidades = consulta.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    var aprobadoPorAviso = motor.LeerConfiguracion2("PREOT_NOTAA_APAVI", "N");
                    if (aprobadoPorAviso != "S") continue;

                    var tAprobacion = decimal.Parse(motor.LeerConfiguracion2("NOTAA_APAVI_TIDI", "0"));
                    // The parsed number only gates the entity. The acts below are judged by their
                    // unposting date, not by this value.
                    if (tAprobacion <= 0) continue;

                    var validarEntidad = consulta.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            using (var presOTActoPrcActivarEditoLocal = new PresOTActoPrc(motor))
                            {
                                // The comparison is strictly earlier than today, so an act
                                // unposted today waits for a run on a later day.
                                if (item.ActoNotifica.FECHADESFIJACION < DateTime.Today)
                                {
                                    // The notification update precedes AprobarActo on the same
                                    // instance. If approval throws, the update has already been
                                    // issued and the catch logs the error.
                                    presOTActoPrcActivarEditoLocal.ActualizarNotificacionActoAprobadoPorAviso(item.PrestacionOT.CODPRESTACION, item.ActoNotifica.CODPRESOTACTO);
                                    presOTActoPrcActivarEditoLocal.AprobarActo(item.PrestacionOT.CODPRESTACION, item.ActoNotifica.CODPRESOTACTO);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionOT.CODPRESTACION, "ValidarOTActoAprobadoPorAvisoPrc", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
