/*
 * Approves transfer acts notified by notice once their removal date has passed, as a continuous
 * process. Ejecutar reads pending rows through the base Motor, groups them by entity, and per
 * entity gets that entity's Motor, checks its on switch and its waiting-days setting, then updates
 * the notification and approves the act for each due row. Each row runs in its own try, so one
 * failure is logged against its prestacion and the rest continue.
 */
using System;
using System.Linq;
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EvbeLio.PE.Proceso
{
    public class ValidaTrasladoActoAprobadoPorAvisoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidaTrasladoActoAprobadoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (TrasladoActoPrc trasladoActoPrc = new TrasladoActoPrc(_motor))
            {
                // Rows of every entity come back together; with none, the job ends here.
                var datos = trasladoActoPrc.SeleccionarTrasladoXNotificacion(16m, 3m);
                if (!datos.Any())
                    return;
                foreach (var codEntidad in datos.Select(x => x.CodEntidad).Distinct())
                {
                    // Later configuration reads, writes and error logs use this entity Motor, not
                    // _motor.
                    var _motorEntidad = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    var activar = _motorEntidad.LeerConfiguracion2("NOTAA_APAVI_TRA", "N");
                    if (activar != "S")
                        continue;
                    // A value decimal.Parse cannot read throws here, outside the per-row try,
                    // ending the whole run; zero or less skips the entity.
                    var diasHabilesEspera = decimal.Parse(_motorEntidad.LeerConfiguracion2("NOTAA_APAVI_TITR", "0"));
                    if (diasHabilesEspera <= 0)
                    {
                        continue;
                    }
                    foreach (var item in datos.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            // Only a removal date strictly before today qualifies; a row dated
                            // today waits for a later run.
                            if (item.ActoNotficacion.FECHADESFIJACION < DateTime.Today)
                            {
                                using (TrasladoActoPrc trasladoActoPrc2 = new TrasladoActoPrc(_motorEntidad))
                                {
                                    // Both steps share one try, so if approval throws after the
                                    // update, the update stays done here and the error is logged.
                                    trasladoActoPrc2.ActualizarNotificacionActoAprobadoPorAviso(item.PrestacionTraslado.CODPRESTACION, item.ActoNotficacion.CODTRASLADOACTO);
                                    trasladoActoPrc2.AprobarActo(item.PrestacionTraslado.CODPRESTACION, 0);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is stored with the prestacion code and the loop moves to
                            // the next row.
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motorEntidad))
                            {
                                var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionTraslado.CODPRESTACION, "ValidarTrasladoActoAprobadoPorAviso", descripcionError);
                            }
                        }
                    }
                }
            }
        }
    }
}
