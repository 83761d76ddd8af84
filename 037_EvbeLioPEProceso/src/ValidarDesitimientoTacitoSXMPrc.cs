/*
 * Sets active SXM prestations to the DesistimientoTacito state for entities whose PRESXMVALDETA is
 * "S", and sends a mail through SancionMoraPrc for each one changed as a CES record. Candidates
 * come from PrestacionSXMBD on the root motor. Each distinct entity then gets its own motor, and
 * entities with no motor are skipped. Only the CES type loads and updates a record.
 * GuardarVencimientoTerminos is still called for each item with the
 * VencimientoTerminoBuscarCandidatoPendiente block. An exception is logged against the prestation
 * and the loop continues.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using System;
using System.Linq;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class ValidarDesitimientoTacitoSXMPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarDesitimientoTacitoSXMPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var prestacionSXMBD = new PrestacionSXMBD(_motor))
            {
                using (var prestacionOTPrc = new PrestacionOTPrc(_motor))
                {
                    // Selection uses EstadoPrestacionEnum.Activa, while the new state written
                    // below comes from EstadoPrestacionOTEnum.
                    var consulta = prestacionSXMBD.SeleccionarPrestacionSXMXEstado((decimal)EstadoPrestacionEnum.Activa);
                    if (!consulta.Any()) return;

                    var entidades = consulta.Select(x => x.CodEntidad).Distinct();

                    foreach (var codEntidad in entidades)
                    {
                        var motor = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                        // A null motor for an entity skips all of its prestations without logging
                        // anything.
                        if (motor == null) continue;

                        var desistimiento = motor.LeerConfiguracion2("PRESXMVALDETA", "N");
                        // Any value other than "S", including the "N" default, leaves the entity's
                        // prestations untouched.
                        if (desistimiento != "S") continue;
                        var validarEntidad = consulta.Where(x => x.CodEntidad == codEntidad);
                        foreach (var item in validarEntidad)
                        {
                            // Declared per item, so pPen and pAux stay null here, and pCes is set
                            // only on the CES branch.
                            PrestacionOTCes_MPE pCes = null;
                            PrestacionOTPen_MPE pPen = null;
                            PrestacionOTAux_MPE pAux = null;
                            try
                            {

                                using (SancionMoraPrc sancionMoraPrc = new SancionMoraPrc(motor))
                                {
                                    using (var prePrc = new PrestacionOTPrc(motor))
                                    {
                                        decimal codBloqueo = (decimal)BloqueoOTEnum.VencimientoTerminoBuscarCandidatoPendiente;
                                        var codEstadoPrestacion = (decimal)EstadoPrestacionOTEnum.DesistimientoTacito;
                                        // Only the CES type code loads a record. For PEN, AUX or
                                        // any other code, all three arguments below are null.
                                        var tipoPrestacion = prePrc.SelectTipoPresXCodTipoPrestacion(item.PrestacionOT.CODTIPOPRESTACION);
                                        if (tipoPrestacion == "CES")
                                        {
                                            pCes = prePrc.SeleccionarPrestacionCes(item.PrestacionOT.CODPRESTACION);
                                            pCes.CODESTADOPRESTACION = codEstadoPrestacion;
                                        }
                                        // The save comes before the mail, so an exception while
                                        // saving means no mail is sent for this item.
                                        prePrc.GuardarVencimientoTerminos(pPen, pAux, pCes, codBloqueo, (decimal)NovedadPrestacionOTEnum.CambioEstadoPrestacion);
                                        // A non-null pCes means a CES record was loaded and given
                                        // the new state on this item, and the mail is keyed by
                                        // that record's CODPRESTACION.
                                        if (pCes != null)
                                            sancionMoraPrc.EnviarCorreo(pCes.CODPRESTACION);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                using (var prestacionPrc = new PrestacionPrc(motor))
                                {
                                    var cadenaException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                    // The process name written with the error matches this class,
                                    // so the log can be filtered by it.
                                    prestacionPrc.InsertarPrestacionError(item.PrestacionOT.CODPRESTACION, "ValidarDesistimientoTacitoSXMPrc", cadenaException);
                                }
                            }
                        }
                    }
                }
            }
        }



    }
}
