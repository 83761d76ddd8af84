/*
 * Implements IProcesoContinuo with one Ejecutar pass that runs when the root Motor's PRETRAVALDETA
 * setting is "S". It closes each traslado de aportes prestación returned for the GestionDocumental
 * state and mails its solicitante. Each record is set to SolicitudFinalizada and saved through
 * TrasladoAportesBD.GuardarVencimientoTerminos with the ClausuradaPorIncumplimiento cause and
 * NoTerminosVencidos. The mail is then sent with the PRETRACIESOL key through a
 * BonoTrasladoGeneralPrc built on the record's entity Motor. Errors from any step are logged
 * against CODPRESTACION and the loop moves on.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;

namespace EvbeLio.PE.Proceso
{
    public class ValidarDesistimientoTacitoTrasladoPrc : IProcesoContinuo
    {
        #region Campos
        private readonly Motor _motor;
        #endregion

        #region Constructores
        public ValidarDesistimientoTacitoTrasladoPrc(Motor motor)
        {
            _motor = motor;
        }
        #endregion

        #region Métodos públicos
        public void Ejecutar()
        {
            string cerrarPrestacionesVencidas = this._motor.LeerConfiguracion2(
                "PRETRAVALDETA", "N"
            );

            // Only the exact text "S" runs the process.
            if (cerrarPrestacionesVencidas == "S")
            {
                TrasladoAportesBD trasladoAporteBD = new TrasladoAportesBD(this._motor);
                using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(this._motor))
                {

                    // Selecciona las prestaciones que cumplen con los criterios del proceso (Dentro)
                    var prestaciones = trasladoAportePrc.SeleccionarTrasladoXEstado(
                        (decimal)EstadoPrestacionTrasladoEnum.GestionDocumental
                    );

                    foreach (var prestacion in prestaciones)
                    {
                        try
                        {
                            decimal estadoClausura = (decimal)TipoCausalClausuraPrestacionEnum.ClausuradaPorIncumplimiento; // Dentro
                            prestacion.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO = (decimal) EstadoPrestacionTrasladoEnum.SolicitudFinalizada; // Dentro

                            // Saved before the entity Motor and mail are set up, so a failure in
                            // those later steps is logged after the save call has run.
                            trasladoAporteBD.GuardarVencimientoTerminos(prestacion.PrestacionTraslado, estadoClausura, (decimal)EstadoVencimientoTerminosEnum.NoTerminosVencidos);

                            
                            //Obtiene el motor
                            Motor motorEntidad = UtilHGPrc.ObtenerMotor(
                               _motor, prestacion.CodEntidad
                            );

                            // Code and name are joined by " - "; for example, CODEMPLEADO 2040 and
                            // EMPLEADO "Y" give "2040 - Y".
                            var empleado = prestacion.PrestacionTraslado.CODEMPLEADO + " - " + prestacion.PrestacionTraslado.EMPLEADO;
                            // Built on the Motor of the record's CodEntidad, which is resolved per
                            // record rather than once per entity.
                            using (BonoTrasladoGeneralPrc bonoTrasladoGeneralPrc = new BonoTrasladoGeneralPrc(motorEntidad))
                            {
                                bonoTrasladoGeneralPrc.EnviarCorrero(prestacion.PrestacionTraslado.CODSOLICITANTE,
                                    "PRETRACIESOL", empleado, prestacion.PrestacionTraslado.SOLICITANTE);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Aqui errores
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(this._motor))
                            {
                                string strException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(prestacion.PrestacionTraslado.CODPRESTACION, "ValidarDesistimientoTacitoTraslado", strException);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
