/*
 * Activates the edict for bono prestations in AprobacionDocente state whose notification is
 * NotificacionPendiente and whose ACTIVAREDICTO is not "S". It does so once the business days
 * since the act's creation reach the entity's NOTAA_AEDI_TIBO, provided NOTAA_AEDI_BON is "S".
 * Candidates come from one query on the root motor, and each distinct entity gets a motor for its
 * settings and the day count. Activation itself goes through the bonoActoPrc opened on the root
 * motor. Errors are logged per prestation without ending the run.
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
    public class ValidarBonoActoActivarEdictoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarBonoActoActivarEdictoPrc(Motor motor)
        {
            this._motor = motor;
        }

        public void Ejecutar()
        {
            using (var bonoActoPrc = new BonoActoPrc(this._motor))
            {
                var consulta = bonoActoPrc.SeleccionarBonoXNotificacion((decimal)EstadoBonoEnum.AprobacionDocente, (decimal)EstadoNotificacionEnum.NotificacionPendiente);
                // Without ToList this stays a deferred sequence over consulta, so the Any, Select
                // and Where below each enumerate it again.
                var validarEditos = consulta.Where(x => x.ActoNotficacion.ACTIVAREDICTO != "S");
                if (!validarEditos.Any()) return;

                var entidades = validarEditos.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    var edicto = motor.LeerConfiguracion2("NOTAA_AEDI_BON", "N");
                    if (edicto != "S") continue;

                    // Zero or a negative value, such as the "0" default, leaves the entity's bonos
                    // untouched. Unparsable text throws outside the per-item try.
                    var tEdicto = decimal.Parse(motor.LeerConfiguracion2("NOTAA_AEDI_TIBO", "0"));
                    if (tEdicto <= 0) continue;

                    var validarEntidad = validarEditos.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            var utilMotor = new UtilHGBD(motor);
                            // Example: with NOTAA_AEDI_TIBO = 3, a count of 2 waits and a count of
                            // 3 or more activates the edict.
                            decimal nDias = utilMotor.DiferenciaDiasHabiles(1, item.ActoNotficacion.FECHACREACION, DateTime.Today);

                            if (nDias >= tEdicto)
                            {
                                // Runs on the root-motor bonoActoPrc, not on a BonoActoPrc built
                                // from the entity motor.
                                bonoActoPrc.ActivarEdicto(item.PrestacionBono.CODPRESTACION, item.ActoNotficacion.CODBONOACTO);
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                // Logs the exception text under the prestation code and process
                                // name, then continues with the next bono.
                                prestacionPrc.InsertarPrestacionError(item.PrestacionBono.CODPRESTACION, "ValidarBonoActoActivarEdicto", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
