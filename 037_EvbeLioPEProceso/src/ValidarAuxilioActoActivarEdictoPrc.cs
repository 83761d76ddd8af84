/*
 * Activates the edict for auxilio prestations in AprobacionDocente state whose notification act is
 * NotificacionPendiente and whose ACTIVAREDICTO flag is not "S". It does so once the business days
 * since the act was created reach a threshold set for the entity. Candidates are read once through
 * the root motor and grouped by CodEntidad. Each entity gets its own motor, which supplies the
 * NOTAA_AEDI_AUX switch, the NOTAA_AEDI_TIDI threshold and the day count. A failure on one
 * prestation is logged against it, and the loop goes on.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;

using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;

using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPrestacionAuxilioEnum;
using EnumHelper = FendaNo.Modelo.PE.TO.EnumHelper;

namespace EvbeLio.PE.Proceso
{
    public class ValidarAuxilioActoActivarEdictoPrc : IProcesoContinuo
    {
        /// <summary>
        /// Root motor, used only for the initial query and for resolving each entity's motor.
        /// </summary>
        private readonly Motor _motor;

        public ValidarAuxilioActoActivarEdictoPrc(Motor motor)
        {
            this._motor = motor;
        }

        /// <summary>
        /// Runs one pass. With no candidates it returns before any entity motor is resolved.
        /// </summary>
        public void Ejecutar()
        {
            using (var auxiliosPrc = new AuxiliosPrc(this._motor))
            {
                var consulta = auxiliosPrc.SeleccionarAuxiliosXNotificacion((decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.AprobacionDocente).Id, (decimal)EstadoNotificacionEnum.NotificacionPendiente);
                // ToList fixes the filtered result, so the Select and per-entity Where below
                // enumerate this list rather than rerunning consulta.
                var validarEditos = consulta.Where(x => x.ActoNotficacion.ACTIVAREDICTO != "S").ToList();
                if (!validarEditos.Any()) return;

                var entidades = validarEditos.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    var motor = UtilHGPrc.ObtenerMotor(this._motor, codEntidad);
                    // Entities whose switch is anything other than "S", including the "N" default,
                    // are skipped whole.
                    var edicto = motor.LeerConfiguracion2("NOTAA_AEDI_AUX", "N");
                    if (edicto != "S") continue;

                    // A threshold of zero or less, such as the "0" default, skips the entity. A
                    // value decimal.Parse cannot read throws here, outside the per-item try.
                    var tEdicto = decimal.Parse(motor.LeerConfiguracion2("NOTAA_AEDI_TIDI", "0"));
                    if (tEdicto <= 0) continue;

                    var validarEntidad = validarEditos.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        try
                        {
                            using (var auxiliosActoPrc = new AuxilioActoPrc(motor))
                            {
                                var utilMotor = new UtilHGBD(motor);
                                // Example: with NOTAA_AEDI_TIDI = 5, an act whose count is 4 waits
                                // for a later run, and a count of 5 or more activates the edict.
                                decimal nDias = utilMotor.DiferenciaDiasHabiles(1, item.ActoNotficacion.FECHACREACION, DateTime.Today);

                                if (nDias >= tEdicto)
                                {
                                    auxiliosActoPrc.ActivarEdicto(item.Auxilio.CODPRESTACION, item.ActoNotficacion.CODAUXILIOACTO);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                // The process name is stored with the error text, so the log shows
                                // which validation failed for this prestation.
                                prestacionPrc.InsertarPrestacionError(item.Auxilio.CODPRESTACION, "ValidarAuxilioActoActivarEdicto", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
