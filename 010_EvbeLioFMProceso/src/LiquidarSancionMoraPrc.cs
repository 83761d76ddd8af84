/*
 * Runs the late-payment penalty liquidation for one benefit code as a tracked process, reporting
 * progress and outcome through a process-state component. Inicializar must run first, because it
 * stores the process code and three positional parameters that Ejecutar uses. Ejecutar updates the
 * benefit's maximum payment date and reads the current liquidation and its detail before
 * calculating. It saves those earlier values to history only if the calculation succeeds, so a
 * failure leaves nothing to clean up. Any failure is caught and written as an error state.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// SOLID
    /// Solo realiza las tareas de inicialización y el llamado al proceso de la liquidación de la prestación y su proceso.
    /// </summary>
    public class LiquidarSancionMoraPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Built from the base Motor in the constructor and released in Dispose, so state updates
        /// do not use the entity engine.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private long _codProceso;
        private decimal _codPrestacion;
        private decimal _codEntidad;
        private DateTime _fechaMaximaPago;

        /// <summary>
        /// Constructor del proceso de liquidación de sanción mora
        /// </summary>
        /// <param name="MotorBD"></param>
        public LiquidarSancionMoraPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            //SOLO SE DEBEN PONER EN EL DISPOSING
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
            }
            //LIBERAR EN GENERAL


            _procesoEstadoPrc = null;
            //ESTA LLAMADA SIEMPRE SE DEJA AL FINAL
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only positions 0 to 2 are read: benefit code, entity code and maximum payment date; the
        /// casts throw if the stored types differ.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codPrestacion = (decimal)parametros.ValorParametro(0);
            _codEntidad = (decimal)parametros.ValorParametro(1);
            _fechaMaximaPago = (DateTime)parametros.ValorParametro(2);
        }

        /// <summary>
        /// Ignores its argument and delegates to the parameterless version.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                string nombreProceso = "Liquidación sanción mora otros trámites: " +
                                            "Código prestación: " + _codPrestacion;
                // Marks the process started with progress 0 before touching entity data.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ".", 0, false);

                // Every database object below shares this entity engine.
                var MotorEntidad = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);

                using (LiquidacionPrestacionProcesoPrc prustamoProceso = new LiquidacionPrestacionProcesoPrc(MotorEntidad))
                {
                    using (LiquidacionPrestacionProcesoBD prustamoProcesoBD = new LiquidacionPrestacionProcesoBD(MotorEntidad))
                    {
                        using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(MotorEntidad))
                        {
                            // OBTENER PRESTACIÓN
                            var prestacion = prestacionOTBD.SeleccionarPrestacionCes(_codPrestacion);
                            // ACTUALIZAR FECHA MÁXIMO PAGO
                            prestacionOTBD.ActualizarFechaMaximoPagoGALBEDEX(_codPrestacion, _fechaMaximaPago, _codProceso);
                            // Read before Calcular runs, so the history saved later holds the
                            // values as they stood before this calculation.
                            var liquidacion = prustamoProcesoBD.SeleccionarLiquidacionActual(_codPrestacion);
                            var liquidacionDetalle = prustamoProcesoBD.SeleccionarLiquidacionActualLista(_codPrestacion);
                            // CALCULAR LIQUIDACIÓN
                            prustamoProceso.Calcular(_codPrestacion);
                            // SI ES EXITOSO
                            if (prustamoProceso.CalculoExitoso)
                            {
                                // History is written only after a successful calculation.
                                prustamoProcesoBD.GuardarLiquidacionHistoria(_codPrestacion, liquidacion, liquidacionDetalle, 1);
                            }
                            else
                            {
                                // Becomes an ApplicationException so its message goes straight
                                // into the error state.
                                throw new ApplicationException(prustamoProceso.ErrorCalculo);
                            }
                        }
                    }
                }

                // Closing state with progress 100, reached only when nothing threw.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " Liquidación finalizada. Revise los resultados en el expediente", 100, false);

            }
            catch (ApplicationException ex)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                // Other exceptions are passed to EventoCatch, and their extracted message goes
                // into the error state.
                string Mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + Mensaje + ".", 100, false);
            }
        }
    }
}
