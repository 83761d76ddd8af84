/*
 * Implements IProcesoContinuo with one Ejecutar pass over pension records in the AprobacionDocente
 * state whose notification act is of type Aprobacion. Each act is marked notified por aviso and
 * the prestación is approved once the act's FECHADESFIJACION day has passed. Records are loaded
 * once through the root Motor and processed per CodEntidad with a Motor from
 * UtilHGPrc.ObtenerMotor; an entity takes part only when NOTAA_APAVI_PEN is "S" and
 * NOTAA_APAVI_TIDI is positive. Each record runs in its own try, so a failure is logged and the
 * others continue.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;

namespace EvbeLio.PE.Proceso
{
    public class ValidarPensionActoAprobadoPorAvisoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarPensionActoAprobadoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor))
            {
                var listadoPensiones = prestacionPensionPrc.SeleccionarPensionesXNotificacion(
                    (decimal)EstadoPrestacionPensionEnum.AprobacionDocente, (decimal)TipoActoEnum.Aprobacion
                );

                if (!listadoPensiones.Any())
                    return;

                // One Motor and one set of configuration reads per distinct entity.
                var lstEntidadesId = listadoPensiones.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "NOTAA_APAVI_PEN", "N"
                    );

                    // Anything but exactly "S" skips the entity's records.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    // A non-numeric value throws outside the per-record try and stops Ejecutar for
                    // this and later entities.
                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_APAVI_TIDI", "0"
                    ));

                    if (numeroDias <= 0)
                        continue;

                    foreach (var actoPension in listadoPensiones.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (PensionActoPrc pensionActoPrc = new PensionActoPrc(motorEntidad))
                            {
                                // The date is compared with midnight today: a FECHADESFIJACION of
                                // yesterday 18:00 qualifies, while one of today 09:00 does not.
                                if (actoPension.ActoNotficacion.FECHADESFIJACION < DateTime.Today)
                                {
                                    pensionActoPrc.ActualizarNotificacionActoAprobadoPorAviso(
                                        actoPension.PrestacionPension.CODPRESTACION,
                                        actoPension.ActoNotficacion.CODPENSIONACTO
                                    );
                                    // Skipped when the preceding update throws; the catch then
                                    // logs the error for this CODPRESTACION.
                                    pensionActoPrc.AprobarActo(actoPension.PrestacionPension.CODPRESTACION, 0, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (PrestacionPrc newPrestacionPrc = new PrestacionPrc(motorEntidad))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                newPrestacionPrc.InsertarPrestacionError(
                                    actoPension.PrestacionPension.CODPRESTACION,
                                    "ValidarPensionActoAprobadoPorAviso",
                                    strException
                                );
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
