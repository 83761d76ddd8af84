/*
 * Implements IProcesoContinuo with one Ejecutar pass over pension records in the AprobacionDocente
 * state whose notification act is of type Aviso. Records are loaded once on the root Motor, then
 * processed per CodEntidad with a Motor from UtilHGPrc.ObtenerMotor. An entity takes part only
 * when NOTAA_PAVI_PEN is "S" and NOTAA_PAVI_TIDI is positive. A record whose act creation date
 * lies more than that many days back, by UtilHGBD.DiferenciaDiasHabiles, has the act marked
 * notified por aviso and is then passed to NotificarActoDocente; failures are logged per record.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PE.Proceso
{
    public class ValidarPensionActoPorAvisoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarPensionActoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor))
            {
                List<ValidarSolicitudPension_M> listadoPensiones = prestacionPensionPrc.SeleccionarPensionesXNotificacion(
                    (decimal)EstadoPrestacionPensionEnum.AprobacionDocente, (decimal)TipoActoEnum.Aviso
                );

                if (!listadoPensiones.Any())
                    return;

                // Each distinct CodEntidad gets one Motor; the inner Where then takes that
                // entity's records from the same list, so a record is handled at most once.
                var lstEntidadesId = listadoPensiones.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "NOTAA_PAVI_PEN", "N"
                    );

                    // The default "N", or any text other than exactly "S", skips the entity.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    // Parsed outside the per-record try, so a non-numeric setting ends Ejecutar
                    // for this and all later entities.
                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_PAVI_TIDI", "0"
                    ));

                    if (numeroDias <= 0)
                        continue;

                    foreach (var actoPension in listadoPensiones.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (PensionActoPrc pensionActoPrc = new PensionActoPrc(motorEntidad))
                            {
                                var utilHgBD = new UtilHGBD(motorEntidad);
                                var diaActuales = utilHgBD.DiferenciaDiasHabiles(
                                    1, actoPension.ActoNotficacion.FECHACREACION, DateTime.Today
                                );
                                // Strictly greater: with numeroDias 10, a result of 10 waits and a
                                // result of 11 triggers.
                                if (diaActuales > numeroDias)
                                {
                                    pensionActoPrc.ActualizarNotificacionActoPorAviso(
                                        actoPension.PrestacionPension.CODPRESTACION,
                                        actoPension.ActoNotficacion.CODPENSIONACTO
                                    );
                                    // Called only after the act update returns; an exception from
                                    // either call is caught and logged under this process name.
                                    pensionActoPrc.NotificarActoDocente(
                                        actoPension.PrestacionPension.CODPRESTACION, null
                                    );
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error record uses the entity's Motor.
                            using (PrestacionPrc newPrestacionPrc = new PrestacionPrc(motorEntidad))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                newPrestacionPrc.InsertarPrestacionError(
                                    actoPension.PrestacionPension.CODPRESTACION,
                                    "ValidarPensionActoPorAviso",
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
