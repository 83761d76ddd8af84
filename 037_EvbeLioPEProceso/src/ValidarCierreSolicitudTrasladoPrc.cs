/*
 * Implements IProcesoContinuo with one Ejecutar pass that runs when the root Motor's PRETRAVALCIE
 * setting is "S" and closes each traslado de aportes prestación returned for the
 * NotificacionDocumento state. Each record's PrestacionTraslado gets the SolicitudFinalizada state
 * and is saved through TrasladoAportesBD.GuardarVencimientoTerminos with the
 * ClausuradaPorIncumplimiento cause and NoTerminosVencidos, all on the root Motor. A failure is
 * logged against the record's CODPRESTACION and the loop continues.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;

namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudTrasladoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarCierreSolicitudTrasladoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            string cerrarPrestacionesVencidas = this._motor.LeerConfiguracion2(
                "PRETRAVALCIE", "N"
            );

            // Any value other than exactly "S" leaves Ejecutar without work.
            if (cerrarPrestacionesVencidas == "S")
            {
                // The BD object writes the closure, while the Prc object only supplies the
                // selection; both share the root Motor.
                TrasladoAportesBD trasladoAporteBD = new TrasladoAportesBD(this._motor);
                using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(this._motor))
                {

                    // Selecciona las prestaciones que cumplen con los criterios del proceso (Dentro)
                    var prestaciones = trasladoAportePrc.SeleccionarTrasladoXEstado(
                        (decimal)EstadoPrestacionTrasladoEnum.NotificacionDocumento
                    );

                    // An empty selection skips the loop.
                    foreach (var prestacion in prestaciones)
                    {
                        try
                        {
                            decimal estadoClausura = (decimal)TipoCausalClausuraPrestacionEnum.ClausuradaPorIncumplimiento; // Dentro

                            // The new state lives on the loaded object until the save below
                            // persists it.
                            prestacion.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO = (decimal) EstadoPrestacionTrasladoEnum.SolicitudFinalizada;

                            trasladoAporteBD.GuardarVencimientoTerminos(prestacion.PrestacionTraslado, estadoClausura, (decimal)EstadoVencimientoTerminosEnum.NoTerminosVencidos);
                        }
                        catch (Exception ex)
                        {
                            // Aqui errores
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this._motor))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(prestacion.PrestacionTraslado.CODPRESTACION, "ValidarCierreSolicitudTraslado", strException);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
