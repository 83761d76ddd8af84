/*
 * Runs the SXM settlement of one benefit as a tracked process. Inicializar must come first: it
 * stores the process code and reads the benefit and entity codes from the parameter list. Ejecutar
 * records state P, obtains the Motor for the entity through UtilHGPrc and runs
 * LiquidacionPrestacionProcesoPrc.Calcular on it. Completion is recorded as T and any failure as
 * E, both through the ProcesoEstadoPrc created in the constructor and released in Dispose.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;

namespace EvbeLio.FM.Proceso
{
    // Interfaz de liquidación por proceso
    public class LiquidarSXMPrc : BasePrc, IProcesoFM
    {
        #region Atributos

        ProcesoEstadoPrc _procesoEstadoPrc;

        long _codProceso;
        decimal _codPrestacion;
        decimal _codEntidad;

        #endregion

        public LiquidarSXMPrc(Motor MotorBD)
            : base(MotorBD)
        {                                 
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        #region Destructores
        protected override void Dispose(bool disposing)
        {            
            // The ProcesoEstadoPrc belongs to this instance and is disposed only on explicit
            // disposal; the field is cleared either way.
            if (disposing && _procesoEstadoPrc != null) { _procesoEstadoPrc.Dispose(); }
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Metodos

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros) {                        
            _codProceso = codProceso;            
            _codPrestacion = (decimal)parametros.ValorParametro((int)pFMProcesoParametro.Prestacion);
            _codEntidad = (decimal)parametros.ValorParametro((int)pFMProcesoParametro.Entidad);
        }

        /// <summary>
        /// The argument is ignored; this overload only runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object obj)
        {            
            Ejecutar();
        }

        public void Ejecutar()
        {
            string msj;

            try
            {
                msj = $"Liquidación SXM VA: Código prestación: {_codPrestacion}";
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{msj}."); 
                
                // The calculation runs on the entity's Motor, while status updates keep using this
                // instance's Motor through _procesoEstadoPrc.
                Motor MotorGALBEDEX = UtilHGPrc.ObtenerMotor(Motor, _codEntidad);
                using (EvbeLio.PE.Proceso.LiquidacionPrestacionProcesoPrc LiquidacionPrestacion = new PE.Proceso.LiquidacionPrestacionProcesoPrc(MotorGALBEDEX))
                using (EvbeLio.PE.BD.LiquidacionPrestacionProcesoBD LiquidacionPrestacionDat = new PE.BD.LiquidacionPrestacionProcesoBD(MotorGALBEDEX))
                {
                    LiquidacionPrestacion.Calcular(_codPrestacion, null, null);

                    // Calcular signals failure through CalculoExitoso and ErrorCalculo rather than
                    // an exception. Throwing ApplicationException sends that text unchanged to the
                    // E branch below.
                    if (LiquidacionPrestacion.CalculoExitoso == false)
                    {
                        throw new ApplicationException(LiquidacionPrestacion.ErrorCalculo);
                    }
                }
        
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Liquidación finalizada. Revise los resultados en el expediente", 100);                
            }
            catch (ApplicationException aex)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {aex.Message}.", 100);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged with UtilHG.EventoCatch, and the text from
                // ObtenerCadenaMensajeException is stored. No exception leaves Ejecutar, so
                // callers learn the outcome only from the recorded state.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);

                _procesoEstadoPrc.EstadoSet(_codProceso, "E", $" {mensaje}.", 100);                
            }
        }

        #endregion
    }
}
