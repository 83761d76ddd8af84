/*
 * Implements IProcesoContinuo with one Ejecutar pass over auxilio records in the AprobacionDocente
 * state whose notification act is of type Aprobacion. Each act is marked notified por aviso and
 * approved once its FECHADESFIJACION day has passed. Records are loaded once through the root
 * Motor, then handled per entity with a Motor from UtilHGPrc.ObtenerMotor, and that Motor's
 * configuration decides whether the entity takes part. Each record has its own try block, so a
 * failure is logged against its CODPRESTACION and the rest still run.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPrestacionAuxilioEnum;
using EnumHelper = FendaNo.Modelo.PE.TO.EnumHelper;

namespace EvbeLio.PE.Proceso
{
    public class ValidarAuxilioActoAprobadoPorAvisoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarAuxilioActoAprobadoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_motor))
            {
                var listadoPensiones = auxiliosPrc.SeleccionarAuxiliosXNotificacion(
                    (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.AprobacionDocente).Id, (decimal)TipoActoEnum.Aprobacion
                );

                if (!listadoPensiones.Any())
                    return;

                // Distinct makes ObtenerMotor and the configuration reads run once per CodEntidad,
                // not once per record.
                var lstEntidadesId = listadoPensiones.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "NOTAA_APAVI_AUX", "N"
                    );

                    // Only the exact text "S" enables the entity; the default "N" or any other
                    // value skips all its records.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    // A value that decimal.Parse rejects throws outside the per-record try, ending
                    // Ejecutar for this and later entities.
                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_APAVI_TIDI", "0"
                    ));

                    if (numeroDias <= 0)
                        continue;

                    foreach (var actoAuxilio in listadoPensiones.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (AuxilioActoPrc auxilioActoPrc = new AuxilioActoPrc(motorEntidad))
                            {
                                // Compares with midnight today: a FECHADESFIJACION of yesterday
                                // 15:00 qualifies, while one of today 08:00 waits for a later run.
                                if (actoAuxilio.ActoNotficacion.FECHADESFIJACION < DateTime.Today)
                                {
                                    auxilioActoPrc.ActualizarNotificacionActoAprobadoPorAviso(
                                        actoAuxilio.Auxilio.CODPRESTACION,
                                        actoAuxilio.ActoNotficacion.CODAUXILIOACTO
                                    );
                                    // If the preceding update throws, approval is skipped and the
                                    // catch logs the error.
                                    auxilioActoPrc.AprobarActo(actoAuxilio.Auxilio.CODPRESTACION, 0, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (PrestacionPrc newPrestacionPrc = new PrestacionPrc(motorEntidad))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                newPrestacionPrc.InsertarPrestacionError(
                                    actoAuxilio.Auxilio.CODPRESTACION,
                                    "ValidarAuxilioActoAprobadoPorAviso",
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
