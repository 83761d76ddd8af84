/*
 * Runs the liquidation of a ruling for one benefit code as a tracked process, writing its progress
 * and outcome through a process-state component. Inicializar must run before Ejecutar, because it
 * copies the positional parameters into the fields that Ejecutar reads. Ejecutar gets a database
 * engine for the entity and links the ruling to the process. When interest is requested, it first
 * saves the current liquidation to history and then calculates. On success it marks the ruling
 * liquidated and stores the calculation text; on failure it removes that history row and records
 * an error state. ObtenerMotorGeneral builds a separate engine from stored connection settings.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// SOLID
    /// Solo realiza las tareas de inicialización y el llamado al proceso de la liquidación de la prestación y su proceso.
    /// </summary>
    public class LiquidarFalloPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Built in the constructor from the base Motor, not the entity engine, so state updates go
        /// through the base connection; it is released in Dispose.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private long _codProceso;
        private decimal _codPrestacion;
        private decimal _codEntidad;
        private DateTime _fechaMaximaPago;
        private bool _liquidarIntereses;
        private string _codFactorLog;

        /// <summary>
        /// Constructor del proceso de liquidación de fallo
        /// </summary>
        /// <param name="MotorBD"></param>
        public LiquidarFalloPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// The state component is disposed only when disposing is true, but its reference is
        /// cleared in both cases before the base class runs last.
        /// </summary>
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
        /// Parameters are read by position: 0 benefit code, 1 entity code, 2 date, 3 interest flag,
        /// 4 log factor code; the direct casts throw if a stored value has another type, and
        /// bool.Parse throws unless the text is "true" or "false" in any letter case.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codPrestacion = (decimal)parametros.ValorParametro(0);
            _codEntidad = (decimal)parametros.ValorParametro(1);
            _fechaMaximaPago = (DateTime)parametros.ValorParametro(2);
            _liquidarIntereses = bool.Parse(parametros.ValorParametro(3).ToString());
            _codFactorLog = parametros.ValorParametro(4).ToString();
        }

        /// <summary>
        /// Ignores its argument and delegates, so the process can be started through an
        /// object-typed callback.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                string nombreProceso = "Liquidación Fallo: " +
                                            "Código prestación: " + _codPrestacion;
                // Opens the process with progress 0 before any database work, so a failure below
                // still has a state row to close.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ".", 0, false);
               
                // All database objects below use this entity engine, while state updates keep
                // using the base Motor.
                var MotorEntidad = UtilHGPrc.ObtenerMotor(Motor, _codEntidad, true);

               
                using (LiquidacionPrestacionProcesoPrc prustamoProceso = new LiquidacionPrestacionProcesoPrc(MotorEntidad))
                {
                    using (LiquidacionPrestacionProcesoBD prustamoProcesoBD = new LiquidacionPrestacionProcesoBD(MotorEntidad))
                    {
                        using (FalloBD falloBD = new FalloBD(MotorEntidad))
                        {
                            decimal codLiquidacionHistoria = 0;
                            // Runs before any calculation, so the process code is written to the
                            // ruling whether or not the calculation later succeeds.
                            falloBD.ActualizarProcesoLiqFallo(_codPrestacion, _codProceso);

                            // A log is built only when a factor code was given; with a blank code
                            // the calculation receives null.
                            Log_M log = string.IsNullOrWhiteSpace(_codFactorLog) ? null : new Log_M { EscribirLog = true, CodFactorLista = new List<string> { _codFactorLog }, Salida = "Archivo" };

                           var textoLiquidacion = String.Empty;

                            if (_liquidarIntereses)
                            {
                                // The current liquidation and its factor list are read first so
                                // they can be saved to history before interest is recalculated.
                                var liquidacion = prustamoProcesoBD.SeleccionarLiquidacionActual(_codPrestacion);
                                var factoresLiquidados = prustamoProcesoBD.SeleccionarLiquidacionActualLista(_codPrestacion);
                                // The returned history code is kept so this row can be deleted if
                                // the calculation fails; without interest it stays 0.
                                codLiquidacionHistoria = prustamoProcesoBD.GuardarLiquidacionHistoria(_codPrestacion, liquidacion, factoresLiquidados, 3);

                                // The configured codes are comma-separated, e.g. "A,B" gives
                                // ["A","B"]; an empty setting gives a one-item list holding an
                                // empty string.
                                var interesDesignado = Motor.LeerConfiguracion2("CODINTEFALLOSXM", "").Split(',').ToList();
                                var calcularIntereses = new CalcularIntereses_M { ListaCodFactorInteres = interesDesignado, ListaFactoresLiquidados = factoresLiquidados };

                                textoLiquidacion = prustamoProceso.Calcular(_codPrestacion, log, calcularIntereses);
                            }
                            else
                            {
                                
                                textoLiquidacion = prustamoProceso.Calcular(_codPrestacion, log);
                               
                            }

                            if (prustamoProceso.CalculoExitoso)
                            {
                                falloBD.CambiarProcesoFalloLiquidado(_codPrestacion);
                                falloBD.AgregarArchivoLog(_codPrestacion, textoLiquidacion, _codFactorLog);

                            }
                            else
                            {
                                // Only the interest path created a history row, so only that path
                                // needs to remove it.
                                if (_liquidarIntereses)
                                {
                                    prustamoProcesoBD.EliminarLiquidacionHistoria(_codPrestacion, codLiquidacionHistoria);
                                }

                                // Raised as ApplicationException so the catch below writes its
                                // message straight into the error state.
                                throw new ApplicationException(prustamoProceso.ErrorCalculo);
                            }
                        }
                    }
                }

                // Reached only when no exception was thrown; closes the process with progress 100.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " Liquidación finalizada. Revise los resultados en el expediente", 100, false);

            }
            catch (ApplicationException ex)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                // Other exceptions go through the message extraction helper and EventoCatch before
                // the error state is written.
                string Mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + Mensaje + ".", 100, false);
            }
        }

        /// <summary>
        /// Reads the connection name from CONEXION_GEN, loads that connection row, decrypts its
        /// password and builds a new Motor from it. Any failure, including the checks inside, is
        /// rethrown as an ApplicationException with a common prefix.
        /// </summary>
        private Motor ObtenerMotorGeneral()
        {
            try
            {
                string NombreCertificado = Motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(NombreCertificado)) throw new ApplicationException("No fue posible cargar la conexión del esquema general");
                using (ConexionBD ConexionBD = new ConexionBD(Motor))
                {
                    Conexion_MH Conexion_M = ConexionBD.Seleccionar(NombreCertificado);
                    if (Conexion_M == null) throw new ApplicationException("No fue posible cargar la conexión del esquema general");
                    string ClaveEncriptacion = "<CLAVE_ENCRIPTACION>";
                    string UsuarioBD = Conexion_M.USUARIOBD;
                    string ClaveBD = Conexion_M.CLAVEBD;
                    ClaveBD = SeguridadBD.Desencriptar(ClaveBD, ClaveEncriptacion);
                    string CadenaConexionBD = Conexion_M.CADENACONEXION;
                    int TipoBase = Convert.ToInt32(Conexion_M.TIPOBD);
                    int Proveedor = Convert.ToInt32(Conexion_M.PROVEEDORBD);
                    var SchemaBD = string.Empty;
                    var PoolBD = string.Empty;
                    // Schema and pool are passed empty.
                    Certificado Certificado = new Certificado(UsuarioBD, ClaveBD, CadenaConexionBD, (EnumProveedorBD)Proveedor, (EnumTipoBD)TipoBase, NombreCertificado, SchemaBD, PoolBD, string.Empty, 1);
                    Motor MotorGeneral = new Motor(Certificado);
                    // se debe asignar el usuario externo a la conexión de la BD
                    MotorGeneral.Certificado.Usuario = Motor.Certificado.Usuario;
                    return MotorGeneral;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }
    }
}
