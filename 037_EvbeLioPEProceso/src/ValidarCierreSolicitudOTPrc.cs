/*
 * Implements IProcesoContinuo with one Ejecutar pass that runs when the root Motor's PREOTVALCIE
 * setting is "S" and closes each OT prestación returned for the NotificacionDocumento state. For
 * every record, the type code from TipoPresXCodTipoPrestacion picks the Ces, Pen or Aux detail
 * object. That object is loaded, set to its type's finalized state and passed to
 * GuardarVencimientoTerminos, with the other two arguments left null. Selection, lookups and saves
 * share one PrestacionOTBD on the root Motor, and a failing record is logged under the class name
 * before the next one runs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudOTPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarCierreSolicitudOTPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            string cerrarPrestacionesVencidas = this._motor.LeerConfiguracion2(
                "PREOTVALCIE", "N"
            );

            // Only the exact text "S" runs the process; the default "N" skips it.
            if (cerrarPrestacionesVencidas == "S")
            {
                using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(this._motor))
                {

                    // Selecciona las prestaciones que cumplen con los criterios del proceso (Dentro)
                    var prestaciones = prestacionOTBD.SeleccionarPrestacionOTXEstado(
                        (decimal)EstadoPrestacionOTEnum.NotificacionDocumento
                    );

                    foreach (var prestacion in prestaciones)
                    {
                        // Declared per iteration, so the slots not chosen below stay null for this
                        // record and never carry a previous record's object.
                        PrestacionOTCes_MPE prestacionCes = null;
                        PrestacionOTPen_MPE prestacionPen = null;
                        PrestacionOTAux_MPE prestacionAux = null;
                        try
                        {
                            decimal estadoClausura = (decimal)TipoCausalClausuraPrestacionEnum.ClausuradaPorIncumplimiento; // Dentro

                            string tipoPrestacion = prestacionOTBD.TipoPresXCodTipoPrestacion(prestacion.PrestacionOT.CODTIPOPRESTACION);

                            // Matches against the enum member name, for example CES gives "CES",
                            // so the returned type code must equal one of those names exactly.
                            if (tipoPrestacion == TipoPrestacionOTEnum.CES.ToString())
                            {
                                prestacionCes = prestacionOTBD.SeleccionarPrestacionCes(prestacion.PrestacionOT.CODPRESTACION);

                                prestacionCes.CODESTADOPRESTACION = (decimal)EstadoPrestacionCesantiaEnum.SolicitudFinalizada;
                            }
                            else if (tipoPrestacion == TipoPrestacionOTEnum.PEN.ToString())
                            {
                                prestacionPen = prestacionOTBD.SeleccionarPrestacionPen(prestacion.PrestacionOT.CODPRESTACION);

                                prestacionPen.CODESTADOPRESTACION = (decimal)EstadoPrestacionPensionEnum.SolicitudFinalizada;
                            }
                            else if (tipoPrestacion == TipoPrestacionOTEnum.AUX.ToString())
                            {
                                prestacionAux = prestacionOTBD.SeleccionarPrestacionAux(prestacion.PrestacionOT.CODPRESTACION);

                                // Unlike the other two branches, the auxilio state comes from the
                                // Finalizada entry's Id.
                                prestacionAux.CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum.Finalizada.Id;
                            }

                            // If the type code matches none of the three names, all three detail
                            // arguments are null.
                            prestacionOTBD.GuardarVencimientoTerminos(prestacionPen, prestacionAux, prestacionCes, estadoClausura, (decimal)EstadoVencimientoTerminosEnum.NoTerminosVencidos);
                        }
                        catch (Exception ex)
                        {
                            // Aqui errores
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this._motor))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                // nameof gives "ValidarCierreSolicitudOTPrc" as the process name
                                // stored with the error.
                                prestacionPrc.InsertarPrestacionError(prestacion.PrestacionOT.CODPRESTACION, nameof(ValidarCierreSolicitudOTPrc), strException);
                            }

                        }
                    }
                }
            }
        }
        #endregion
    }
}
