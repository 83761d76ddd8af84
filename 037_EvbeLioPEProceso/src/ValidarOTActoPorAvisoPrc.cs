/*
 * Implements IProcesoContinuo with one Ejecutar pass over OT prestaciones in the AprobacionDocente
 * state whose notification act is of type Aviso. Records are selected once on the root Motor and
 * then grouped by CodEntidad. An entity takes part only when its PREOT_NOTAA_PAVI setting is "S"
 * and NOTAA_PAVI_TIDI is positive. A record whose act creation date lies more than that many days
 * back, by UtilHGBD.DiferenciaDiasHabiles, has the act marked notified por aviso and then goes to
 * NotificarActoDocente; any failure is logged under the class name.
 */
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PE.Proceso
{
    public class ValidarOTActoPorAvisoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarOTActoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            // This instance serves only the selection; each record below gets its own
            // PresOTActoPrc on the entity Motor.
            using (PresOTActoPrc presOTActoPrcGeneral = new PresOTActoPrc(_motor))
            {
                List<ValidarSolicitudOT_M> listadoPrestacionesOT = presOTActoPrcGeneral.SeleccionarPrestacionOTXNotificacion(
                    (decimal)EstadoPrestacionOTEnum.AprobacionDocente, (decimal)TipoActoEnum.Aviso
                );

                if (!listadoPrestacionesOT.Any())
                    return;

                // ObtenerMotor and the configuration reads run once per distinct CodEntidad.
                var lstEntidadesId = listadoPrestacionesOT.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "PREOT_NOTAA_PAVI", "N"
                    );

                    // Anything but exactly "S", including the default "N", skips all of this
                    // entity's records.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    // Parsed outside the per-record try, so a non-numeric value ends Ejecutar for
                    // this and later entities.
                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_PAVI_TIDI", "0"
                    ));

                    if (numeroDias <= 0)
                        continue;

                    foreach (var solicitudOT in listadoPrestacionesOT.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (PresOTActoPrc presOTActoPrc = new PresOTActoPrc(motorEntidad))
                            {
                                var utilHgBD = new UtilHGBD(motorEntidad);
                                var diaActuales = utilHgBD.DiferenciaDiasHabiles(
                                    1, solicitudOT.ActoNotifica.FECHACREACION, DateTime.Today
                                );
                                // Strictly greater: with numeroDias 3, a result of 3 waits and a
                                // result of 4 triggers.
                                if (diaActuales > numeroDias)
                                {
                                    presOTActoPrc.ActualizarNotificacionActoPorAviso(
                                        solicitudOT.PrestacionOT.CODPRESTACION,
                                        solicitudOT.ActoNotifica.CODPRESOTACTO
                                    );
                                    // Reached only when the act update returned normally; an
                                    // exception from either call is logged and the loop continues.
                                    presOTActoPrc.NotificarActoDocente(
                                        solicitudOT.PrestacionOT.CODPRESTACION, null
                                    );
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (PrestacionPrc newPrestacionPrc = new PrestacionPrc(motorEntidad))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                newPrestacionPrc.InsertarPrestacionError(
                                    solicitudOT.PrestacionOT.CODPRESTACION,
                                    nameof(ValidarOTActoPorAvisoPrc),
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
