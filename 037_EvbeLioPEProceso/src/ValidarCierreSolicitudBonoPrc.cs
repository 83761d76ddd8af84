/*
 * Implements IProcesoContinuo with one Ejecutar pass that runs when the root Motor's PREBONVALCIE
 * setting is "S" and closes each bono pensional prestación returned for the NotificacionDocumento
 * state. Each one gets the SolicitudFinalizada state on its PrestacionBono and is saved through
 * BonoPensionalBD.GuardarVencimientoTerminos with the ClausuradaPorIncumplimiento cause and
 * NoTerminosVencidos. All work uses the root Motor, and a failure on one prestación is logged
 * through PrestacionPrc.InsertarPrestacionError before the next one is processed.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;

namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudBonoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarCierreSolicitudBonoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            string cerrarPrestacionesVencidas = this._motor.LeerConfiguracion2(
                "PREBONVALCIE", "N"
            );

            // Any value other than exactly "S", including the default "N", makes Ejecutar do
            // nothing.
            if (cerrarPrestacionesVencidas == "S")
            {
                BonoPensionalBD bonopensionalBD = new BonoPensionalBD(this._motor);

                using (BonoPensionalPrc bonopensionalPrc = new BonoPensionalPrc(this._motor)) {

                    // Selecciona las prestaciones que cumplen con los criterios del proceso (Dentro)
                    var prestaciones = bonopensionalPrc.SeleccionarBonoXEstado(
                        (decimal)EstadoPrestacionBonoEnum.NotificacionDocumento
                    );

                    // An empty selection leaves the loop without work.
                    foreach (var prestacion in prestaciones)
                    {
                        try
                        {
                            decimal estadoClausura = (decimal)TipoCausalClausuraPrestacionEnum.ClausuradaPorIncumplimiento; // Dentro

                            // The state change is made on the loaded object and is persisted only
                            // by the save call below; if that call throws, the error is logged
                            // instead.
                            prestacion.PrestacionBono.CODESTADOPRESTACIONBONO = (decimal)EstadoPrestacionBonoEnum.SolicitudFinalizada; // Dentro

                            bonopensionalBD.GuardarVencimientoTerminos(prestacion.PrestacionBono, estadoClausura, (decimal)EstadoVencimientoTerminosEnum.NoTerminosVencidos);
                        }
                        catch (Exception ex)
                        {
                            // Aqui errores
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this._motor))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(prestacion.PrestacionBono.CODPRESTACION, "ValidarCierreSolicitudBono", strException);
                            }

                        }
                    }
                    
                }
            }
        }
        #endregion
    }
}
