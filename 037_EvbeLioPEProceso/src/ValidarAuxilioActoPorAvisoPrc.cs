/*
 * Implements IProcesoContinuo with one Ejecutar pass over auxilio records in the AprobacionDocente
 * state whose notification act is of type Aviso. An entity takes part when its NOTAA_PAVI_AUX
 * setting is "S" and its NOTAA_PAVI_TIDI count is positive. For such an entity, a record whose act
 * creation date lies more than that many days back, as computed by UtilHGBD.DiferenciaDiasHabiles,
 * has its act marked notified por aviso and is then passed to NotificarActoDocente. Entity Motors
 * come from UtilHGPrc.ObtenerMotor, and a failure on one record is logged without stopping the
 * others.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPrestacionAuxilioEnum;
using EnumHelper = FendaNo.Modelo.PE.TO.EnumHelper;

namespace EvbeLio.PE.Proceso
{
    public class ValidarAuxilioActoPorAvisoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarAuxilioActoPorAvisoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_motor))
            {
                List<ValidarSolicitudAuxilio_M> listadoAuxilios = auxiliosPrc.SeleccionarAuxiliosXNotificacion(
                    (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.AprobacionDocente).Id, (decimal)TipoActoEnum.Aviso
                );

                if (!listadoAuxilios.Any())
                    return;

                // One Motor and one pair of configuration reads per distinct CodEntidad; the inner
                // Where then picks that entity's records from the same list, so a record is
                // handled at most once.
                var lstEntidadesId = listadoAuxilios.Select(x => x.CodEntidad).Distinct();
                Motor motorEntidad;
                foreach (var codEntidad in lstEntidadesId)
                {
                    motorEntidad = UtilHGPrc.ObtenerMotor(
                        _motor, codEntidad
                    );
                    string parametroNotificacionPorAviso = motorEntidad.LeerConfiguracion2(
                        "NOTAA_PAVI_AUX", "N"
                    );

                    // Any value other than exactly "S", including the default "N", skips the
                    // entity.
                    if (parametroNotificacionPorAviso != "S")
                        continue;

                    // Parsed outside the per-record try, so a non-numeric setting ends Ejecutar
                    // for this and all later entities.
                    decimal numeroDias = decimal.Parse(motorEntidad.LeerConfiguracion2(
                        "NOTAA_PAVI_TIDI", "0"
                    ));

                    if (numeroDias <= 0)
                        continue;

                    foreach (var solicitudAuxilio in listadoAuxilios.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (AuxilioActoPrc auxilioActoPrc = new AuxilioActoPrc(motorEntidad))
                            {
                                var utilHgBD = new UtilHGBD(motorEntidad);
                                var diaActuales = utilHgBD.DiferenciaDiasHabiles(
                                    1, solicitudAuxilio.ActoNotficacion.FECHACREACION, DateTime.Today
                                );
                                // Strictly greater: with numeroDias 5, a result of 5 waits and a
                                // result of 6 triggers the notification.
                                if (diaActuales > numeroDias)
                                {
                                    auxilioActoPrc.ActualizarNotificacionActoPorAviso(
                                        solicitudAuxilio.Auxilio.CODPRESTACION,
                                        solicitudAuxilio.ActoNotficacion.CODAUXILIOACTO
                                    );
                                    // Runs only after the act update succeeds; an exception from
                                    // either call lands in the catch and is logged under this
                                    // process name.
                                    auxilioActoPrc.NotificarActoDocente(
                                        solicitudAuxilio.Auxilio.CODPRESTACION, null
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
                                    solicitudAuxilio.Auxilio.CODPRESTACION,
                                    "ValidarAuxilioActoPorAviso",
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
