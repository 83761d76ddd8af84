/*
 * Implements IProcesoContinuo with one Ejecutar pass that runs when the root Motor's PREBONVALDETA
 * setting is "S". It closes each bono pensional prestación returned for the GestionDocumental
 * state and mails its solicitante. Each record is set to SolicitudFinalizada, saved through
 * BonoPensionalBD.GuardarVencimientoTerminos with the ClausuradaPorIncumplimiento cause and
 * NoTerminosVencidos, and then reported with the PREBONCIESOL key through
 * BonoTrasladoGeneralPrc.EnviarCorrero. A failure in any of these steps is logged against the
 * record's CODPRESTACION and the loop continues.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;

namespace EvbeLio.PE.Proceso
{
    public class ValidarDesistimientoTacitoBonoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarDesistimientoTacitoBonoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            string cerrarPrestacionesVencidas = this._motor.LeerConfiguracion2(
                "PREBONVALDETA", "N"
            );

            // Any value other than exactly "S", including the default "N", skips the process.
            if (cerrarPrestacionesVencidas == "S")
            {
                // This BD object writes the closure; the Prc object below only supplies the
                // selection.
                BonoPensionalBD bonopensionalBD = new BonoPensionalBD(this._motor);

                using (BonoPensionalPrc bonopensionalPrc = new BonoPensionalPrc(this._motor)) {

                    // Selecciona las prestaciones que cumplen con los criterios del proceso (Dentro)
                    var prestaciones = bonopensionalPrc.SeleccionarBonoXEstado(
                        (decimal)EstadoPrestacionBonoEnum.GestionDocumental
                    );

                    // An empty selection ends Ejecutar without sending any mail.
                    foreach (var prestacion in prestaciones)
                    {
                        try
                        {
                            decimal estadoClausura = (decimal)TipoCausalClausuraPrestacionEnum.ClausuradaPorIncumplimiento; // Dentro
                            prestacion.PrestacionBono.CODESTADOPRESTACIONBONO = (decimal)EstadoPrestacionBonoEnum.SolicitudFinalizada; // Dentro

                            // The save runs before the mail, so a mail failure is logged for a
                            // record whose save call has already been made.
                            bonopensionalBD.GuardarVencimientoTerminos(prestacion.PrestacionBono, estadoClausura, (decimal)EstadoVencimientoTerminosEnum.NoTerminosVencidos);

                            //Obtiene el motor
                            Motor motorEntidad = UtilHGPrc.ObtenerMotor(
                               _motor, prestacion.CodEntidad
                            );

                            // Joins code and name with " - "; for example, CODEMPLEADO 1050 and
                            // EMPLEADO "X" give "1050 - X".
                            var empleado = prestacion.PrestacionBono.CODEMPLEADO + " - " + prestacion.PrestacionBono.EMPLEADO;
                            using (BonoTrasladoGeneralPrc bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(_motor))
                            {
                                bonoTrasladoGeneralPrc.EnviarCorrero(prestacion.PrestacionBono.CODSOLICITANTE,
                                    "PREBONCIESOL", empleado, prestacion.PrestacionBono.SOLICITANTE);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Aqui errores
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this._motor))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(prestacion.PrestacionBono.CODPRESTACION, "ValidarDesistimientoTacitoBono", strException);
                            }

                        }
                    }
                    
                }
            }
        }
        #endregion
    }
}
