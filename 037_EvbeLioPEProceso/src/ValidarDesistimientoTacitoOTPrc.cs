/*
 * Sets active OT prestations of entities whose PREOTVALDETA is "S" to the DesistimientoTacito
 * state. Each prestation's type code is resolved to CES, PEN or AUX, which decides which detailed
 * record is loaded and given the new state. GuardarVencimientoTerminos then saves it with the
 * VencimientoTerminoBuscarCandidatoPendiente block and the CambioEstadoPrestacion novelty. No
 * elapsed-time check is made here, so each active prestation of an enabled entity is processed.
 * Failures are logged per prestation.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class ValidarDesistimientoTacitoOTPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarDesistimientoTacitoOTPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var prestacionOTPrc = new PrestacionOTPrc(_motor))
            {
                // The candidate query runs once on the root motor, covering all entities.
                var consulta = prestacionOTPrc.SeleccionarPrestacionOTXEstado((decimal)EstadoPrestacionOTEnum.Activa);
                if (!consulta.Any()) return;

                var entidades = consulta.Select(x => x.CodEntidad).Distinct();

                foreach (var codEntidad in entidades)
                {
                    // Settings and saves for these prestations go through the entity's own motor.
                    var motor = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    var desistimiento = motor.LeerConfiguracion2("PREOTVALDETA", "N");
                    // Any value other than "S", including the "N" default, leaves the entity's
                    // prestations active.
                    if (desistimiento != "S") continue;
                    var validarEntidad = consulta.Where(x => x.CodEntidad == codEntidad);
                    foreach (var item in validarEntidad)
                    {
                        // These are declared inside the loop, so each item starts with all three
                        // null, and only the record matching its type is filled.
                        PrestacionOTCes_MPE pCes = null;
                        PrestacionOTPen_MPE pPen = null;
                        PrestacionOTAux_MPE pAux = null;
                        try
                        {
                            using (var prePrc = new PrestacionOTPrc(motor))
                            {
                                decimal codBloqueo = (decimal)BloqueoOTEnum.VencimientoTerminoBuscarCandidatoPendiente;
                                var codEstadoPrestacion = (decimal)EstadoPrestacionOTEnum.DesistimientoTacito;
                                // Type codes other than CES, PEN or AUX match no branch, so all
                                // three records reach GuardarVencimientoTerminos as null.
                                var tipoPrestacion = prePrc.SelectTipoPresXCodTipoPrestacion(item.PrestacionOT.CODTIPOPRESTACION);
                                if (tipoPrestacion == "CES")
                                {
                                    pCes = prePrc.SeleccionarPrestacionCes(item.PrestacionOT.CODPRESTACION);
                                    // The state changes only on the loaded record in memory.
                                    // Nothing is written until GuardarVencimientoTerminos.
                                    pCes.CODESTADOPRESTACION = codEstadoPrestacion;
                                }
                                else if (tipoPrestacion == "PEN")
                                {
                                    pPen = prePrc.SeleccionarPrestacionPen(item.PrestacionOT.CODPRESTACION);
                                    pPen.CODESTADOPRESTACION = codEstadoPrestacion;
                                }
                                else if (tipoPrestacion == "AUX")
                                {
                                    pAux = prePrc.SeleccionarPrestacionAux(item.PrestacionOT.CODPRESTACION);
                                    pAux.CODESTADOPRESTACION = codEstadoPrestacion;
                                }

                                // The argument order is PEN, AUX, CES, which differs from the
                                // order of the branches above.
                                prePrc.GuardarVencimientoTerminos(pPen, pAux, pCes, codBloqueo, (decimal)NovedadPrestacionOTEnum.CambioEstadoPrestacion);
                            }
                        }
                        catch (Exception ex)
                        {
                            using (var prestacionPrc = new PrestacionPrc(motor))
                            {
                                var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                // The exception text is stored under this prestation and process
                                // name, and the loop continues.
                                prestacionPrc.InsertarPrestacionError(item.PrestacionOT.CODPRESTACION, "ValidarDesistimientoTacitoOTPrc", cadenaException);
                            }
                        }
                    }
                }
            }
        }
    }
}
