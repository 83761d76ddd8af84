/*
 * Closes pension requests in state 5 as tacit withdrawal, per entity, when that entity's
 * PREPENVALDETA is "S". For each pension it checks for an assignment detail with code 2, and only
 * when there is none asks for a user to assign; then it sets state 97, saves through
 * GuardarVencimientoTerminos with prestacion state 2, code 5 and that user, and sends a mail. Work
 * and error logging use the entity's own Motor, and a failing pension does not stop the others.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
namespace EvbeLio.PE.Proceso
{
    public class ValidarDesistimientoTacitoPensionPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarDesistimientoTacitoPensionPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor))
            {
                // Pensions of every entity are listed through the base Motor; none means nothing
                // to do.
                var datos = prestacionPensionPrc.SeleccionarPensionesXEstado(5m);
                if (!datos.Any())
                    return;
                foreach (var codEntidad in datos.Select(x => x.CodEntidad).Distinct())
                {
                    // Every later read, write, mail and error log for this entity uses this Motor.
                    var _motorEntidad = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    var config = _motorEntidad.LeerConfiguracion2("PREPENVALDETA", "N");
                    // Entities whose switch is not "S" are skipped, leaving their pensions
                    // untouched.
                    if (config != "S")
                        continue;
                    foreach (var item in datos.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            using (PrestacionPensionPrc prestacionPensionPrc2 = new PrestacionPensionPrc(_motorEntidad))
                            {
                                // Stays null when a pending detail exists, so the save then gets
                                // no user to assign.
                                string codUsuarioAsignacion = null;
                                // Only a null result means no detail with code 2; then a user is
                                // fetched for the assignment.
                                var pendientesDecision = prestacionPensionPrc2.SeleccionarPensionAsignacionDet(item.PrestacionPension.CODPRESTACION, 2m);
                                if (pendientesDecision == null)
                                {
                                    codUsuarioAsignacion = prestacionPensionPrc2.ObtenerUsuarioAsignar(item.PrestacionPension.CODPRESTACION);
                                }
                                var CODESTADOPRESTACION = 2m;
                                // Changed on the item before the save so the save receives 97.
                                item.PrestacionPension.CODESTADOPRESTACIONPENSION = 97m;
                                using (PrestacionBD prestacionBD = new PrestacionBD(_motorEntidad))
                                {
                                    // Code 5 here differs from 99 used when closing requests in
                                    // state 6.
                                    prestacionBD.GuardarVencimientoTerminos(item.PrestacionPension, CODESTADOPRESTACION, 5m, codUsuarioAsignacion);
                                }
                                // Runs after the save; a throw from the save skips the mail and
                                // goes to the error log.
                                prestacionPensionPrc2.EnviarCorreo(item.PrestacionPension.CODPRESTACION, string.Empty);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is stored with the pension's prestacion code through the
                            // entity Motor.
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motorEntidad))
                            {
                                var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionPension.CODPRESTACION, "ValidarDesistimientoTacitoPension", descripcionError);
                            }
                        }
                    }
                }
            }
        }

    }
}
