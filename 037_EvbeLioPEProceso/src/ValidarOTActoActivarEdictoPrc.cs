/*
 * Activates the edict for OT prestations in AprobacionDocente state whose notification is
 * NotificacionPendiente and whose ACTIVAREDICTO is not "S". It does so once the business days
 * since the act's creation reach NOTAA_AEDI_TIDI, for entities whose PREOT_NOTAA_AEDI is "S". The
 * threshold key is the same one read by the auxilio edict process, while the switch key is
 * specific to OT. Candidates are queried once on the root motor and grouped by entity. Each
 * entity's motor reads the settings and runs ActivarEdicto. Failures are logged per prestation.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.FM.BD;

namespace EvbeLio.PE.Proceso
{
    public class ValidarOTActoActivarEdictoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarOTActoActivarEdictoPrc(Motor motor)
        {
            this._motor = motor;
        }

        public void Ejecutar()
        {
            using (var presOTActoPrc = new PresOTActoPrc(this._motor))
            {
                var consulta = presOTActoPrc.SeleccionarPrestacionOTXNotificacion((decimal)EstadoPrestacionOTEnum.AprobacionDocente, (decimal)EstadoNotificacionEnum.NotificacionPendiente);
                // ToList fixes the filtered candidates, so the per-entity filters below reuse this
                // list.
                var validarEditos = consulta.Where(x => x.ActoNotifica.ACTIVAREDICTO != "S").ToList();
                if (!validarEditos.Any()) return;

                var entidades = validarEditos.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    var edicto = motor.LeerConfiguracion2("PREOT_NOTAA_AEDI", "N");
                    if (edicto != "S") continue;

                    var tEdicto = decimal.Parse(motor.LeerConfiguracion2("NOTAA_AEDI_TIDI", "0"));
                    // Zero or less, such as the "0" default, skips the entity. Unparsable text
                    // throws outside the per-item try.
                    if (tEdicto <= 0) continue;

                    var validarEntidad = validarEditos.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            using (var presPrcLocal = new PresOTActoPrc(motor))
                            {
                                // The business-day count is computed through UtilHGBD on the root
                                // motor, while ActivarEdicto runs on presPrcLocal built from the
                                // entity motor.
                                var utilMotor = new UtilHGBD(this._motor);
                                decimal nDias = utilMotor.DiferenciaDiasHabiles(1, item.ActoNotifica.FECHACREACION, DateTime.Today);
                                // Example: with NOTAA_AEDI_TIDI = 4, a count of 3 waits and a
                                // count of 4 or more activates the edict.
                                if (nDias >= tEdicto)
                                {
                                    presPrcLocal.ActivarEdicto(item.PrestacionOT.CODPRESTACION, item.ActoNotifica.CODPRESOTACTO);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                // Logs the exception text under the prestation code and process
                                // name, then moves on to the next act.
                                prestacionPrc.InsertarPrestacionError(item.PrestacionOT.CODPRESTACION, "ValidarOTActoActivarEdictoPrc", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
