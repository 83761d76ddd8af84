/*
 * Moves transfer acts notified in mode 1 to notification by notice once enough business days have
 * passed since creation. Rows are listed through the base Motor, grouped by entity, and each
 * entity needs NOTAA_PAVI_TRA equal to "S" and a positive NOTAA_PAVI_TITR. For each due row the
 * notification is updated and NotificarActoDocente is called; a failure is logged against the
 * prestacion and the loop moves on.
 */
using System;
using System.Linq;
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
namespace EvbeLio.PE.Proceso
{
    public class ValidarTrasladoActoPorAvisoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarTrasladoActoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            
            using (TrasladoActoPrc trasladoActoPrc = new TrasladoActoPrc(_motor))
            {
                //la notifica esta en 16 (Notificado) y por aviso
                var datos = trasladoActoPrc.SeleccionarTrasladoXNotificacion(16m, 1m);
                // An empty list ends the run before any entity Motor is made.
                if (!datos.Any())
                    return;
                foreach (var codEntidad in datos.Select(x => x.CodEntidad).Distinct())
                {
                    // Settings and error logging for this entity use this Motor.
                    var _motorEntidad = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    var activar = _motorEntidad.LeerConfiguracion2("NOTAA_PAVI_TRA", "N");
                    if (activar != "S")
                        continue;
                    // A value decimal.Parse rejects throws outside the per-row try and stops the
                    // whole run.
                    var diasHabilesEspera =  decimal.Parse( _motorEntidad.LeerConfiguracion2("NOTAA_PAVI_TITR", "0"));
                    // Zero or less, including the default "0", skips every row of this entity.
                    if (diasHabilesEspera <= 0 )
                    {
                        continue;
                    }
                    foreach (var item in datos.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            // Created per row on the entity Motor to count that entity's business
                            // days.
                            UtilHGBD utilHGBD = new UtilHGBD(_motorEntidad);
                            var diferenciaDias = utilHGBD.DiferenciaDiasHabiles(1, item.ActoNotficacion.FECHACREACION, DateTime.Today);
                            // With a setting of 3, a difference of 2 waits and 3 or more triggers
                            // both steps.
                            if (diferenciaDias >= diasHabilesEspera)
                            {
                                // Both calls go through the outer instance on the base Motor and
                                // share one try, so the notice update stays done if the docent
                                // notification throws.
                                trasladoActoPrc.ActualizarNotificacionActoPorAviso(item.PrestacionTraslado.CODPRESTACION, item.ActoNotficacion.CODTRASLADOACTO);
                                trasladoActoPrc.NotificarActoDocente(item.PrestacionTraslado.CODPRESTACION, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is stored with the row's prestacion code and the next
                            // row is processed.
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motorEntidad))
                            {
                                var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionTraslado.CODPRESTACION, "ValidarTrasladoActoPorAviso", descripcionError);
                            }
                        }
                    }
                }
            }
        }
    }
}
