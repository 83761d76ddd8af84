/*
 * Implements IProcesoContinuo with one Ejecutar pass over pension records in the AprobacionDocente
 * state whose notification act is of type Presentacion and whose ACTIVAREDICTO is not "S". An
 * entity takes part when NOTAA_AEDI_PEN is "S" and NOTAA_AEDI_TIDI is positive. For such an
 * entity, a record whose act creation date is at least that many days back, as computed by
 * UtilHGBD.DiferenciaDiasHabiles, is passed to PensionActoPrc.ActivarEdicto. Entity Motors come
 * from UtilHGPrc.ObtenerMotor, and each record's failure is logged without stopping the rest.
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
    public class ValidarPensionActoActivarEdictoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarPensionActoActivarEdictoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor))
            {
                // The Where is deferred, so the ACTIVAREDICTO filter runs again on each later
                // enumeration: Any, the entity Select and every per-entity Where.
                var listadoPensiones = prestacionPensionPrc.SeleccionarPensionesXNotificacion(
                    (decimal)EstadoPrestacionPensionEnum.AprobacionDocente, (decimal)TipoActoEnum.Presentacion
                ).Where(x => x.ActoNotficacion.ACTIVAREDICTO != "S");

                if (!listadoPensiones.Any())
                    return;

                var lstEntidadesId = listadoPensiones.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "NOTAA_AEDI_PEN", "N"
                    );

                    // Only the exact text "S" enables the entity.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_AEDI_TIDI", "0"
                    ));

                    // Zero or negative, including the default "0", skips the entity; a non-numeric
                    // value throws from decimal.Parse outside the per-record try and ends
                    // Ejecutar.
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
                                // With numeroDias 5, a result of exactly 5 already activates the
                                // edict, since the test is >=.
                                if (diaActuales >= numeroDias)
                                {
                                    pensionActoPrc.ActivarEdicto(
                                        actoPension.PrestacionPension.CODPRESTACION,
                                        actoPension.ActoNotficacion.CODPENSIONACTO
                                    );
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is written with the entity's Motor under the fixed process
                            // name.
                            using (PrestacionPrc newPrestacionPrc = new PrestacionPrc(motorEntidad))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                newPrestacionPrc.InsertarPrestacionError(
                                    actoPension.PrestacionPension.CODPRESTACION,
                                    "ValidarPensionActoActivarEdicto",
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
