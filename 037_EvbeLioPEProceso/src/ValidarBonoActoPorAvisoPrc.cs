/*
 * Moves bono acts whose prestation is in AprobacionDocente state and whose notification is
 * NotificacionEfectiva to notification by notice. This happens once the business days since the
 * act's creation reach the entity's NOTAA_PAVI_TIBO, and only where NOTAA_PAVI_BON is "S". The
 * candidate query runs once on the root motor. Each distinct entity then gets a motor that reads
 * its settings and counts the days. Per bono, the notice update is followed by
 * NotificarActoDocente. An exception is logged against the prestation and the next bono is tried.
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
    public class ValidarBonoActoPorAvisoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarBonoActoPorAvisoPrc(Motor motor)
        {
            this._motor = motor;
        }

        public void Ejecutar()
        {
            using (var bonoActoPrc = new BonoActoPrc(this._motor))
            {
                var consulta = bonoActoPrc.SeleccionarBonoXNotificacion((decimal)EstadoBonoEnum.AprobacionDocente, (decimal)EstadoNotificacionEnum.NotificacionEfectiva);
                // Returns immediately when nothing is in NotificacionEfectiva.
                if (!consulta.Any()) return;

                var entidades = consulta.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    var aviso = motor.LeerConfiguracion2("NOTAA_PAVI_BON", "N");
                    if (aviso != "S") continue;

                    var tAviso = decimal.Parse(motor.LeerConfiguracion2("NOTAA_PAVI_TIBO", "0"));
                    // A threshold of zero or less, including the "0" default, skips the entity. An
                    // unparsable value throws outside the per-item try.
                    if (tAviso <= 0) continue;

                    var validarEntidad = consulta.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            var utilMotor = new UtilHGBD(motor);
                            // Example: with NOTAA_PAVI_TIBO = 10, a count of 9 waits and a count
                            // of 10 or more triggers the notice.
                            decimal nDias = utilMotor.DiferenciaDiasHabiles(1, item.ActoNotficacion.FECHACREACION, DateTime.Today);

                            if (nDias >= tAviso)
                            {
                                // Both calls go through the root-motor bonoActoPrc. The notice
                                // update comes first, and NotificarActoDocente then gets the
                                // prestation code with null as its second argument.
                                bonoActoPrc.ActualizarNotificacionActoPorAviso(item.PrestacionBono.CODPRESTACION, item.ActoNotficacion.CODBONOACTO);
                                bonoActoPrc.NotificarActoDocente(item.PrestacionBono.CODPRESTACION, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionBono.CODPRESTACION, "ValidarBonoActoPorAviso", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
