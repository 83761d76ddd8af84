/*
 * Approves bono acts whose prestation is in AprobacionDocente state and whose notification is
 * DesfijadoAprobadoPorAviso, once their FECHADESFIJACION is before today. Candidates come from one
 * query on the root motor and are grouped by entity. An entity is handled only when
 * NOTAA_APAVI_BON is "S" and NOTAA_APAVI_TIBO parses to a positive number. For each bono, a
 * BonoActoPrc on the entity motor first updates the notification and then approves the act.
 * Failures are logged against the prestation.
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
    public class ValidarBonoActoAprobadoPorAvisoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarBonoActoAprobadoPorAvisoPrc(Motor motor)
        {
            this._motor = motor;
        }

        public void Ejecutar()
        {
            using (var bonoActoPrc = new BonoActoPrc(this._motor))
            {
                var consulta = bonoActoPrc.SeleccionarBonoXNotificacion((decimal)EstadoBonoEnum.AprobacionDocente, (decimal)EstadoNotificacionEnum.DesfijadoAprobadoPorAviso);
                // With no candidates, the run ends before any entity motor is resolved.
                if (!consulta.Any()) return;

                var entidades = consulta.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    var aprobadoPorAviso = motor.LeerConfiguracion2("NOTAA_APAVI_BON", "N");
                    if (aprobadoPorAviso != "S") continue;

                    // The parsed value only gates the entity. The items below are judged by date,
                    // not by this number.
                    var tAprobacion = decimal.Parse(motor.LeerConfiguracion2("NOTAA_APAVI_TIBO", "0"));
                    if (tAprobacion <= 0) continue;

                    var validarEntidad = consulta.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            // The comparison is strictly earlier than today, so an act whose
                            // FECHADESFIJACION is today is left for a run on a later day.
                            if (item.ActoNotficacion.FECHADESFIJACION < DateTime.Today)
                            {
                                var bonoActoALocal = new BonoActoPrc(motor);
                                // The notification update runs before AprobarActo. If AprobarActo
                                // throws, the update has already been issued and the catch logs
                                // the error.
                                bonoActoALocal.ActualizarNotificacionActoAprobadoPorAviso(item.PrestacionBono.CODPRESTACION, item.ActoNotficacion.CODBONOACTO);
                                bonoActoALocal.AprobarActo(item.PrestacionBono.CODPRESTACION, item.ActoNotficacion.CODBONOACTO);
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionBono.CODPRESTACION, "ValidarBonoActoAprobadoPorAviso", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
