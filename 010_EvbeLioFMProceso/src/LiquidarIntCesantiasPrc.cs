/*
 * Runs the liquidation of interest on severance savings as a tracked process: Inicializar stores
 * the process code, mode, period and entity list, and Ejecutar reports each stage through
 * ProcesoEstadoPrc. In "PER" mode it liquidates the assignees marked for the period, and in "ENT"
 * mode it loops over a comma-separated list of entity codes. Each assignee is validated,
 * calculated and saved through InteresesCesantiasPrc, while counter fields collect totals,
 * successes and failures across these calls. After the local pass, if an entity flagged USARAPI
 * "S" has a matching connection, one HTTP request liquidates it remotely and its counts are added.
 * ObtenerMotorGALBEDEX separately builds a Motor for an external schema from configuration.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Liquidación de interes de cesantias
    /// </summary>
    public class LiquidarIntCesantiasPrc : BasePrc, IProcesoFM
    {

        /// <summary>
        /// Helpers built in the constructor on the same Motor. Ejecutar and ProcesarAsignados use
        /// them for status updates, selections, calculations and saves.
        /// </summary>
        ProcesoEstadoPrc _procesoEstadoPrc;
        InteresesCesantiasPrc _interesesCesantiasPrc;
        InteresesCesantiasBD _interesesCesantiasBD;
        BD.CronogramaBD _cronogramaBD;

        /// <summary>
        /// Counters shared by Ejecutar and ProcesarAsignados. _total is the size of the list being
        /// processed, used for percentages. _totalConsolidado adds every list size plus the remote
        /// counts. _registroEntidad is the position in the "ENT" loop. Ejecutar never resets them,
        /// so a second run on the same instance adds to the earlier values.
        /// </summary>
        int _totalEntidad = 0;
        int _total = 0;
        int _totalConsolidado = 0;
        int _porcentaje = 0;
        int _exitosos = 0;
        int _fallidos = 0;
        int _registroEntidad = 0;

        /// <summary>
        /// Codigo del Proceso
        /// </summary>
        long _codProceso;
        /// <summary>
        /// PER: Periodo Seleccionado
        /// ENT: Por Entidades Seccionadas
        /// </summary>
        string _tipo;
        /// <summary>
        /// Periodo a liquidar
        /// </summary>
        decimal _periodo;
        /// <summary>
        /// Codigo de Entidades separado por coma
        /// </summary>
        string _entidadLista;

        /// <summary>
        /// Prefix for progress messages. Ejecutar sets it before ProcesarAsignados writes status
        /// text with it.
        /// </summary>
        string _mensajeGeneral;
        public LiquidarIntCesantiasPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
            _cronogramaBD = new BD.CronogramaBD(Motor);
        }
        /// <summary>
        /// Disposes the three helpers only on an explicit dispose, but clears their references on
        /// both paths before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _interesesCesantiasPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _interesesCesantiasPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Carga los Parametros
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            // Must run before Ejecutar. Parameters are read by position: 0 is the mode ("PER" or
            // "ENT"), 1 the period, 2 the comma-separated entity codes.
            _codProceso = codProceso;
            _tipo = (string)parametros.ValorParametro(0);
            _periodo = (decimal)parametros.ValorParametro(1);
            _entidadLista = (string)parametros.ValorParametro(2);
        }
        /// <summary>
        /// Método que se llama de la tarea
        /// </summary>
        public void Ejecutar(object obj)
        {
            // Entry point for a task or thread; the argument is ignored.
            Ejecutar();
        }
        public void Ejecutar()
        {
            try
            {
                _mensajeGeneral = "Liquidación Int Cesantías";
                // Marks the process as "P" (in progress) before any data is loaded, so a failure
                // in the selections below still ends in state "E".
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". ");
                /// Carga las entidades que estan activas
                List<Entidad_MH> entidadListaDB = _interesesCesantiasBD.SeleccionarEntidadLista();
                /// Carga conexiones a bases de datos
                List<Conexion_MH> conexionListaDB = _interesesCesantiasBD.SeleccionarConexionLista();
                /// Se traer el codigo de la entidad externa usando la API para procesar por Http
                Entidad_MH entidadExterna = entidadListaDB.FirstOrDefault(x => x.USARAPI == "S");
                // Filled only when an entity is flagged USARAPI "S". The remote request is sent
                // only when that entity's CODCONEXION is found in the connection list.
                Conexion_MH conexionDB;
                if (_tipo == "PER")
                {
                    /// Selecciona asignados marcados para liquidar
                    List<AsignadoIntCesantias_MFM> asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosMarcadosParaLiquidar(_periodo, new List<decimal>() { 5, 2 });
                    
                    // _total must be set before ProcesarAsignados, which divides by it. With an
                    // empty list the loop never runs, so no division by zero happens.
                    _total = asignadoLista.Count();
                    ProcesarAsignados(asignadoLista);
                    // Without an API entity, or without its connection, only the local counts
                    // reach the final message. An empty local list then ends as "0 registros"
                    // instead of the early-return text.
                    if (entidadExterna != null)
                    {
                        conexionDB = conexionListaDB.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                        if (conexionDB != null)
                        {
                            /// Se realiza la prueba con el esquema externo
                            string urlLiquidarAsignado = Motor.LeerConfiguracion2EF("FMCES_LIQUIDARASIGNADO", "");

                            // The remote service receives the same period plus the API entity's
                            // code. The URL comes from configuration key FMCES_LIQUIDARASIGNADO.
                            RequesAsignarCronogramaIntereses dataRequest = new RequesAsignarCronogramaIntereses()
                            {
                                Periodo = _periodo,
                                CodEntidad = entidadExterna.CODENTIDAD,
                            };

                            /// Realiza la peticion hctp
                            (int exitosos, int fallidos) = _interesesCesantiasPrc.ClienteHttpCesantias<(int, int), RequesAsignarCronogramaIntereses>(urlLiquidarAsignado, dataRequest, conexionDB);

                            // Ends early only when both the local list and the remote response are
                            // empty. The status is written as "T" at 100% and the summary message
                            // below is skipped.
                            if (asignadoLista.Any() == false && exitosos + fallidos == 0)
                            {
                                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros marcados para liquidar. Proceso Terminado.", 100);
                                return;
                            }
                            // Remote results are added to the local counters. For example, 10
                            // local records (8 ok, 2 failed) plus a remote (5, 1) give 16
                            // processed, 13 successful and 3 failed.
                            _totalConsolidado = _totalConsolidado + exitosos + fallidos;
                            _exitosos = _exitosos + exitosos;
                            _fallidos = _fallidos + fallidos;

                        }
                    }
                }
                /// Por Entidades Seleccionadas
                else if (_tipo == "ENT")
                {
                    /// Separa las entidades por registros para poder recorrer cada una
                    string[] arregloEntidad = _entidadLista.Split(',');
                    // An empty entity list still splits into one empty item. Convert.ToDecimal
                    // then throws a FormatException, which the general catch turns into state "E".
                    _totalEntidad = arregloEntidad.Count();
                    _registroEntidad = 0;
                    /// Recorre las entidades
                    foreach (string codEntidad in arregloEntidad)
                    {
                        // Incremented before the empty check, so "Entidad n de m" keeps each
                        // entity's position in the list even when earlier entities were skipped.
                        _registroEntidad++;
                        /// Consulta los asignados de la entidad (Con estados 2=Marcado, 5=Atendido)
                        List<AsignadoIntCesantias_MFM> asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosXEntidad(Convert.ToDecimal(codEntidad), _periodo, new List<decimal>() { 5, 2 });
                        // Entities with no assignees in states 5 or 2 add nothing to the totals.
                        if (asignadoLista == null || asignadoLista.Any() == false)
                        {
                            continue;
                        }
                        // Reset for each entity. ProcesarAsignados adds it to _totalConsolidado,
                        // so entities with 3 and 5 assignees give a consolidated total of 8.
                        _total = asignadoLista.Count();

                        ProcesarAsignados(asignadoLista);
                    }
                    // The remote call runs once after the loop for the API entity, whether or not
                    // that entity was in the selected list. It uses configuration key
                    // FMCES_LIQUIDARASIGNADOENT and has no early-termination check.
                    if (entidadExterna != null)
                    {
                        conexionDB = conexionListaDB.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                        if (conexionDB != null)
                        {
                            /// Se realiza la prueba con el esquema externo
                            string urlLiquidarAsignado = Motor.LeerConfiguracion2EF("FMCES_LIQUIDARASIGNADOENT", "");

                            RequesAsignarCronogramaIntereses dataRequest = new RequesAsignarCronogramaIntereses()
                            {
                                CodEntidad = entidadExterna.CODENTIDAD,
                                Periodo = _periodo,
                            };

                            /// Realiza la peticion hctp
                            (int exitosos, int fallidos) = _interesesCesantiasPrc.ClienteHttpCesantias<(int, int), RequesAsignarCronogramaIntereses>(urlLiquidarAsignado, dataRequest, conexionDB);

                            _totalConsolidado = _totalConsolidado + exitosos + fallidos;
                            _exitosos = _exitosos + exitosos;
                            _fallidos = _fallidos + fallidos;

                        }
                    }
                }
                else
                {
                    // The unknown mode goes through the ApplicationException catch below, which
                    // ends the process in state "E".
                    throw new ApplicationException("Tipo desconocido: " + _tipo);
                }

                /// Avance
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron {_totalConsolidado} registros. Exitosos: {_exitosos}, Fallidos: {_fallidos}", 100);
            }
            catch (ApplicationException ex)
            {
                /// Obtiene la cadena de errores
                string cadenaError = UtilPrc.ObtenerCadenaMensajeException(ex);
                // Business errors go straight to state "E" with their message chain. Other
                // exceptions are first passed to UtilHG.EventoCatch.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + cadenaError, 100);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                /// Obtiene la cadena de errores
                string cadenaError = UtilPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + cadenaError, 100);
            }
        }
        /// <summary>
        /// Liquida los asignados usando la conexión del esquema externo
        /// </summary>
        public (int, int) ProcesarAsignadosExt(bool entidad, decimal periodo, decimal? codEntidad = null)
        {
            // Selects the assignees in the current schema by entity (codEntidad must then have a
            // value) or by period. It then calculates and saves them through a helper bound to the
            // external schema's Motor. It returns (successes, failures) and leaves the instance
            // counters untouched.
            List<AsignadoIntCesantias_MFM> asignadoLista = new List<AsignadoIntCesantias_MFM>();
            if (entidad)
            {
                asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosXEntidad(codEntidad.Value, periodo, new List<decimal>() { 2, 5 });
            }
            else
            {
                asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosMarcadosParaLiquidar(periodo, new List<decimal>() { 5, 2 });
            }
            // Returns before opening the external connection when there is nothing to liquidate.
            if (asignadoLista.Any() == false)
                return (0, 0);

            // A new external Motor is built on every call. Configuration or connection errors
            // surface as ApplicationException.
            Motor motorExterno = ObtenerMotorGALBEDEX(Motor);
            using (InteresesCesantiasPrc interesesCesantiasPrc = new InteresesCesantiasPrc(motorExterno))
            {
                using (new InteresesCesantiasBD(motorExterno))
                {
                    int exitosos = 0;
                    int fallidos = 0;
                    // Each assignee is handled on its own: a failure stores its message, saves the
                    // record with the error flag set and counts as failed. Unlike
                    // ProcesarAsignados, this path skips ValidarPeriodosSinLiquidar.
                    foreach (AsignadoIntCesantias_MFM asignado in asignadoLista)
                    {
                        try
                        {
                            CalcularSaldo_M cesantiaCalculo = interesesCesantiasPrc.CalcularInteres(asignado);
                            asignado.SALDOFINAL = cesantiaCalculo.SaldoFinal;
                            asignado.VALORINTERES = cesantiaCalculo.ValorInteres;
                            asignado.VALORDESCUENTOEMBARGO = cesantiaCalculo.ValorDescuentoEmbargo;
                            asignado.DTF = cesantiaCalculo.DTF;
                            interesesCesantiasPrc.ActualizarAsignadoLiquidado(asignado, false);
                            exitosos++;
                        }
                        catch (Exception ex)
                        {
                            string errorCadena = UtilPrc.ObtenerCadenaMensajeException(ex);
                            asignado.RESPUESTALIQUIDACION = "Error liquidando interés: " + errorCadena;
                            interesesCesantiasPrc.ActualizarAsignadoLiquidado(asignado, true);
                            fallidos++;
                        }
                    }
                    return (exitosos, fallidos);
                }
            }
        }
        /// <summary>
        /// Procesa a los asignados que estan en la variable
        /// </summary>
        /// <param name="asignadoLista"></param>
        private void ProcesarAsignados(List<AsignadoIntCesantias_MFM> asignadoLista)
        {
            // cont is 1-based. The whole list size is added to _totalConsolidado up front, so the
            // processed count includes failures.
            int cont = 1;
            _totalConsolidado = _totalConsolidado + _total;
            foreach (AsignadoIntCesantias_MFM asignado in asignadoLista)
            {
                /// Calcula el porcentaje de avance
                _porcentaje = (cont * 100 / _total);
                /// Solo cambiar los campos cada que se procese el primer registro, cada cien o el último
                if (cont == 1 || cont % 100 == 0 || cont == _total)
                {
                    // Status is written only at the first record, every hundredth, and the last.
                    // With _total 250, updates happen at 1, 100, 200 and 250; at 100 the integer
                    // percentage is 100*100/250 = 40. "PER" messages omit the entity position.
                    if (_tipo == "PER")
                        /// Avance
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Liquidando {cont} de {_total} registros. Entidad: {asignado.CODENTIDAD}, Asignado: {asignado.CODASIGNADO}, Empleado: {asignado.CODEMPLEADO}.", _porcentaje);
                    else
                        /// Avance
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Entidad {_registroEntidad} de {_totalEntidad}. Liquidando {cont} de {_total} registros. Entidad: {asignado.CODENTIDAD}, Asignado: {asignado.CODASIGNADO}, Empleado: {asignado.CODEMPLEADO}.", _porcentaje);
                }
                // Incremented before liquidating, so the progress shown counts the records that
                // have been started.
                cont++;
                /// Liquida el cesantias
                try
                {
                    /// Valida que no tenga periodos sin saldos finales
                    (bool tieneSaldosF, AsignadoIntCesantias_MFM asignadoResult) = _interesesCesantiasPrc.ValidarPeriodosSinLiquidar(asignado);
                    // When the validation returns true, the assignee it returns is saved as
                    // liquidated instead of this one, and no interest is calculated for this
                    // record.
                    AsignadoIntCesantias_MFM asignadoLiquidar = new AsignadoIntCesantias_MFM();
                    if (tieneSaldosF)
                    {
                        asignadoLiquidar = asignadoResult;
                    }
                    else
                    {
                        // The calculated final balance, interest, garnishment discount and DTF are
                        // copied onto the assignee before saving.
                        CalcularSaldo_M cesantiaCalculo = _interesesCesantiasPrc.CalcularInteres(asignado);
                        asignado.SALDOFINAL = cesantiaCalculo.SaldoFinal;
                        asignado.VALORINTERES = cesantiaCalculo.ValorInteres;
                        asignado.VALORDESCUENTOEMBARGO = cesantiaCalculo.ValorDescuentoEmbargo;
                        asignado.DTF = cesantiaCalculo.DTF;
                        
                        asignadoLiquidar = asignado;
                    }

                    // false marks a successful liquidation. The catch saves the same record with
                    // true and the error text in RESPUESTALIQUIDACION.
                    _interesesCesantiasPrc.ActualizarAsignadoLiquidado(asignadoLiquidar, false);
                    _exitosos++;
                }
                catch (Exception ex)
                {
                    // If the error-path save itself throws, the exception leaves the loop and
                    // reaches Ejecutar, which ends the whole process in state "E".
                    string errorCadena = UtilPrc.ObtenerCadenaMensajeException(ex);
                    asignado.RESPUESTALIQUIDACION = $"Error liquidando interes: {errorCadena}";
                    _interesesCesantiasPrc.ActualizarAsignadoLiquidado(asignado, true);
                    _fallidos++;
                }

            }
        }
        /// <summary>
        /// Establece una conexión con el esquema GALBEDEX Leyendo de la configuración del esquema GALBEDEX CONEXION_FM
        /// </summary>
        public static Motor ObtenerMotorGALBEDEX(Motor motor)
        {
            // Every failure, including the two explicit checks, is rewrapped as an
            // ApplicationException prefixed "Error estableciendo la conexión: ". Callers therefore
            // see only that type.
            try
            {
                /// Obtiene la cadena de conexión del esquema GALBEDEX
                string conexionID = motor.LeerConfiguracion2("CONEXION_FM", "");
                if (string.IsNullOrWhiteSpace(conexionID))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                // The connection row is looked up by the identifier read from configuration
                // CONEXION_FM.
                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    /// Consulta la cadena de conexión
                    EvbeLio.HG.Modelo.Conexion_MH conexion = conexionBD.SeleccionarConexion(conexionID);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX Externo");

                    string llave = "LLAVE_CIFRADO_PLACEHOLDER";
                    
                    string usuario = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    // The stored database password is decrypted with the fixed key before the
                    // certificate is built.
                    clave = SeguridadBD.Desencriptar(clave, llave);
                    string cadena = conexion.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to integers and cast to EnumTipoBD and
                    // EnumProveedorBD for the certificate.
                    int motodB = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    Certificado certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedorBD, (EnumTipoBD)motodB, conexionID, "", "", "", 1);
                    Motor motorExterno = new Motor(certificado);
                    // The new Motor keeps the calling user's identity instead of the database user
                    // from the connection row.
                    motorExterno.Certificado.Usuario = motor.Certificado.Usuario;
                    ///// Si es True, indica que el WS se ejecutara del lado del motor externo
                    motorExterno.EsEsquemaGALBEDEX = true;
                    return motorExterno;
                }
            }
            catch (Exception ex)
            {
                string cadenaError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + cadenaError);
            }
        }
    }
}
