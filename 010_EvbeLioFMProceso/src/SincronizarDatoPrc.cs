/*
 * Runs a data synchronization job that copies third parties (terceros), factors and garnishment
 * updates (embargos) from a source store into the GALBEDEX database, and separately offers simple
 * employee, affiliate and status lookups. A caller first uses one of the Inicializar overloads,
 * which stores the process code and five positional parameters, then calls Ejecutar, which runs
 * terceros, factores and embargos in that order, each only if its flag is set. Every phase loads
 * its source list through SincronizarDatosAccion, which either queries the external GALBEDEX
 * database directly or posts the same request to an HTTP API, depending on configuration. Progress
 * and the final "T" or "E" outcome are written through ProcesoEstadoPrc, keyed by the shared
 * process code.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Threading.Tasks;
using EvbeLio.HG.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Factor_MFM = FendaNo.Modelo.FM.Factor_MFM;
using ClienteHttp = EVROLIN.HG.Proceso.ClienteHttp;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Thin wrapper that hands each lookup to a SincronizarDatosBD bound to the caller's motor; it
    /// owns that object and releases it in Dispose.
    /// </summary>
    public class SincronizarDatosPrc : BasePrc
    {
        private SincronizarDatosBD _sincronizarDatosBD;

        public SincronizarDatosPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _sincronizarDatosBD = new SincronizarDatosBD(Motor);
        }

        /// <summary>
        /// The BD object is disposed only when disposing is true, but the reference is cleared in
        /// both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sincronizarDatosBD.Dispose();
            }
            _sincronizarDatosBD = null;

            base.Dispose(disposing);
        }

        public Empleado_MPP CargarEmpleado(decimal codEmpleado)
        {
            return _sincronizarDatosBD.CargarEmpleado(codEmpleado);
        }

        public Afiliado_MFM CargarAfiliado(decimal codTipoDocumento, string numeroDocumento)
        {
            return _sincronizarDatosBD.CargarAfiliado(codTipoDocumento, numeroDocumento);
        }

        public string ProcesoEstadoDescripcion(long codProceso)
        {
            return _sincronizarDatosBD.ProcesoEstadoDescripcion(codProceso);
        }
    }

    /// <summary>
    /// Long-running synchronization process; every field below is filled by Inicializar, and
    /// Ejecutar relies on them being set first.
    /// </summary>
    public class SincronizarDatosProcesoPrc : BasePrc, IProceso
    {
        /// <summary>
        /// Bound to the base Motor, so status rows are written there even though the synchronized
        /// data lives on the GALBEDEX motor.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private SincronizarDatosBD _sincronizarDatosBD;

        private long _codProceso;
        /// <summary>
        /// Text of the current phase, used as the prefix of every progress message that phase
        /// posts.
        /// </summary>
        private string _mensajeGeneral;
        /// <summary>
        /// A value above zero limits embargo synchronization to this one affiliate; zero or less
        /// means no affiliate filter.
        /// </summary>
        private decimal _codAfiliado;
        private bool _sincronizarTodo;
        private bool _aplicarEmbargos;
        private bool _aplicarTerceros;
        private bool _aplicarFactores;

        /// <summary>
        /// Set at the start of each Ejecutar from configuration, not by Inicializar, so it decides
        /// the data source for the whole run.
        /// </summary>
        private bool _usarAPI;

        public SincronizarDatosProcesoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // Data access goes to the GALBEDEX motor, while process status stays on the base Motor.
            Motor motorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEX(Motor);

            _sincronizarDatosBD = new SincronizarDatosBD(motorGALBEDEX);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _sincronizarDatosBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _sincronizarDatosBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Despite the parameter name, the text is parsed as JSON into the parameter list.
        /// </summary>
        public void Inicializar(long codProceso, string paramXML)
        {
            List<ProcesoFMParametro> parametros = JsonConvert.DeserializeObject<List<ProcesoFMParametro>>(paramXML);

            _codProceso = codProceso;
            InicializarParametros(parametros);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            InicializarParametros(parametros);
        }

        /// <summary>
        /// Parameters are parsed before the status record is created, so bad parameters throw
        /// without leaving a new process record behind; the new code is stored and also returned.
        /// </summary>
        public long Inicializar(string proceso, List<ProcesoFMParametro> parametros)
        {
            InicializarParametros(parametros);

            using (ProcesoEstadoPrc procesoEstadoPrc = new ProcesoEstadoPrc(Motor))
            {
                _codProceso = procesoEstadoPrc.Nuevo(proceso, "FMSD");
            }

            return _codProceso;
        }

        /// <summary>
        /// Parameters are read by position: index 0 is the affiliate code, indexes 1 to 4 are the
        /// all, embargos, terceros and factores flags, and only the exact string "1" turns a flag
        /// on.
        /// </summary>
        private void InicializarParametros(List<ProcesoFMParametro> parametros)
        {
            _codAfiliado = (decimal)parametros.ValorParametro(0);
            _sincronizarTodo = ((string)parametros.ValorParametro(1) == "1");
            _aplicarEmbargos = ((string)parametros.ValorParametro(2) == "1");
            _aplicarTerceros = ((string)parametros.ValorParametro(3) == "1");
            _aplicarFactores = ((string)parametros.ValorParametro(4) == "1");
        }

        /// <summary>
        /// Overload for callers that pass a state object; the argument is ignored.
        /// </summary>
        public void Ejecutar(object obj)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                // Only the exact value "N" selects the API; any other value, including a missing
                // setting, keeps the direct database path.
                string USAR_BD_GALBEDEX = ConfigurationManager.AppSettings["UsaBDFOMAG"];
                _usarAPI = USAR_BD_GALBEDEX == "N";

                string mensajeEmbargo = "";
                string mensajeTercero = "";
                string mensajeFactor = "";

                // The phase text is updated even when its flag is off, so each phase method reads
                // the matching prefix when it runs.
                _mensajeGeneral = "Sincronizando terceros nuevos y/o modificados";
                if (_aplicarTerceros)
                    mensajeTercero = EjecutarTerceros();

                _mensajeGeneral = "Sincronizando factores nuevos y/o modificados";
                if (_aplicarFactores)
                    mensajeFactor = EjecutarFactores();

                _mensajeGeneral = "Sincronizando embargos nuevos y/o modificados";
                if (_aplicarEmbargos)
                    mensajeEmbargo = EjecutarEmbargos();

                // Empty results are dropped from the summary; with only terceros run on 5 records
                // the status text is " Proceso Terminado. Terceros: Se procesaron datos de 5
                // tercer(os)." Parts are joined as embargos, terceros, factores, not in execution
                // order.
                mensajeEmbargo = string.IsNullOrWhiteSpace(mensajeEmbargo) ? "" : " Embargos: " + mensajeEmbargo + ".";
                mensajeTercero = string.IsNullOrWhiteSpace(mensajeTercero) ? "" : " Terceros: " + mensajeTercero + ".";
                mensajeFactor = string.IsNullOrWhiteSpace(mensajeFactor) ? "" : " Factores: " + mensajeFactor + ".";
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " Proceso Terminado." + mensajeEmbargo + mensajeTercero + mensajeFactor, 100);
            }
            catch (ApplicationException ex)
            {
                // Phase methods rethrow ApplicationException with their own context added, so its
                // message is stored as is; other exceptions are logged first and turned into a
                // message string.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message, 100);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                string msj = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + msj, 100);
            }
        }

        #region EJECUCION EMBARGOS

        /// <summary>
        /// Clears the affected local embargo updates, loads the new ones since the last stored sync
        /// date, inserts them one by one, then stores the new sync date for this destination.
        /// </summary>
        private string EjecutarEmbargos()
        {
            decimal codEmbargo = 0;
            try
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0);

                // Zero or a negative code becomes null, which the load request treats as "all
                // affiliates".
                decimal? codAfiliado = _codAfiliado > 0 ? (decimal?)_codAfiliado : null;

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Inicia limpieza de datos.", 0);
                // A single affiliate only has its own updates cleared; without an affiliate,
                // clearing happens only when full sync is on, otherwise nothing is removed before
                // inserting.
                if (codAfiliado != null) _sincronizarDatosBD.LimpiarEmbargoNovedadAfiliado((decimal)codAfiliado);
                else if (_sincronizarTodo) _sincronizarDatosBD.LimpiarEmbargoNovedad();
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Termina limpieza de datos.", 0);

                // Destino is "BOG" on the API path and "PEN" on the database path; the same value
                // keys the stored last-sync date read before the load and written after it.
                SincronizarDatosResponse_M response =
                    SincronizarDatosAccion(SincronizarDatosAccionEnum.CargarEmbargoNovedadLista, new SincronizarDatosRequest_M
                    {
                        CodAfiliado = codAfiliado,
                        Destino = _usarAPI? "BOG":"PEN",
                        SincronizarTodo = _sincronizarTodo
                    });

                List<EmbargoNovedad_M> list = response.EmbargoNovedadLista;
                // Returning here skips ActualizarSincronizarDatos, so the stored sync date stays
                // where it was.
                if (list == null || !list.Any())
                {
                    return "No se encontrarón registros para sincronizar";
                }
                int porcCompletado = 0;
                int lote = 0;
                int totalLote = list.Count;
                foreach (EmbargoNovedad_M embargoNovedad in list)
                {
                    codEmbargo = embargoNovedad.Embargo.CODEMBARGO;
                    // The percentage uses the count before incrementing; with 250 items, status is
                    // posted at items 0, 1, 100 and 200 with 0, 0, 40 and 80 percent.
                    porcCompletado = lote * 100 / totalLote;
                    if (lote == 1 || lote % 100 == 0 || lote == totalLote) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Embargo {1}.", _mensajeGeneral, codEmbargo), porcCompletado);
                    lote++;

                    // A failure here ends the loop, and codEmbargo still holds the failing item's
                    // code for the error text.
                    _sincronizarDatosBD.AgregarEmbargoNovedad(embargoNovedad);
                }

                // The sync date is recorded only after every item was inserted, using local
                // DateTime.Now, and becomes the cutoff for the next run's load.
                SincronizarDatosAccion(SincronizarDatosAccionEnum.ActualizarSincronizarDatos, new SincronizarDatosRequest_M { 
                    Destino = _usarAPI ? "BOG" : "PEN", 
                    Fecha = DateTime.Now
                });

                return string.Format("Se procesaron datos de {0} embargo(s)", totalLote);
            }
            catch (ApplicationException ex)
            {
                // Errors raised before the loop leave codEmbargo at 0 and get no embargo suffix;
                // the exception type is kept so Ejecutar can still tell the two kinds apart.
                string mensajeCodEmbargo = codEmbargo > 0 ? string.Format(" Error al procesar los datos del embargo {0}", codEmbargo) : "";
                throw new ApplicationException(" " + ex.Message + "." + mensajeCodEmbargo);
            }
            catch (Exception ex)
            {
                string msj = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                string mensajeCodEmbargo = codEmbargo > 0 ? string.Format(" Error al procesar los datos del embargo {0}", codEmbargo) : "";
                throw new Exception(" " + msj + "." + mensajeCodEmbargo);
            }
        }

        /// <summary>
        /// Falls back to DateTime.MinValue when no sync record exists for the destination, then
        /// loads updates using that date along with the affiliate and full-sync options.
        /// </summary>
        public List<EmbargoNovedad_M> CargarEmbargoNovedadLista(decimal? codAfiliado, string destino, bool sincronizarTodo, Motor motorGALBEDEXExterno = null)
        {
            SincronizacionDatos_MFM sincronizacionDatos = _sincronizarDatosBD.CargarSincronizarDatos(destino, motorGALBEDEXExterno);
            DateTime fechaSincronizacion = sincronizacionDatos?.FECHASINCRONIZACION ?? DateTime.MinValue;
            List<EmbargoNovedad_M> list = _sincronizarDatosBD.CargarEmbargoNovedadLista(codAfiliado, sincronizarTodo, fechaSincronizacion, motorGALBEDEXExterno);
            return list;
        }

        /// <summary>
        /// Public so the action dispatcher can reach it on either the local or the remote path.
        /// </summary>
        public void ActualizarSincronizarDatos(string destino, DateTime fecha, Motor motorGALBEDEXExterno = null)
        {
            _sincronizarDatosBD.ActualizarSincronizarDatos(destino, fecha, motorGALBEDEXExterno);
        }

        #endregion EJECUCION EMBARGOS

        #region EJECUCION TERCEROS

        /// <summary>
        /// Loads all terceros with an empty request, updates each through the GALBEDEX-bound BD
        /// object, then gives the "O" subset its extra pass.
        /// </summary>
        private string EjecutarTerceros()
        {
            decimal codTercero = 0;
            // Marks the second pass, so an error there says "(Otro)" next to the tercero code.
            bool sincronizaraTemporales = false;
            try
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0);

                SincronizarDatosResponse_M response =
                    SincronizarDatosAccion(SincronizarDatosAccionEnum.CargarTerceroLista);

                List<Terceros_MFM> list = response.TerceroLista;
                if (list == null || !list.Any())
                {
                    return "No se encontrarón registros para sincronizar";
                }
                int porcCompletado = 0;
                int lote = 0;
                int totalLote = list.Count;
                foreach (Terceros_MFM tercero in list)
                {
                    codTercero = tercero.CODTERCERO;
                    porcCompletado = lote * 100 / totalLote;
                    if (lote == 1 || lote % 100 == 0 || lote == totalLote) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Tercero {1}.", _mensajeGeneral, tercero.CODTERCERO), porcCompletado);
                    lote++;

                    _sincronizarDatosBD.ActualizarTercero(tercero);
                }

                // Items with TIPO "O" were already passed through ActualizarTercero above. They
                // get a second pass through a BD object bound to this.Motor instead of the GALBEDEX
                // motor.
                if (list.Any(x => x.TIPO == "O"))
                {
                    sincronizaraTemporales = true;
                    porcCompletado = 0;
                    lote = 0;
                    // The second pass counts only the "O" items, so its percentage restarts from 0
                    // and is measured against that smaller total.
                    int totalLoteO = list.Where(x => x.TIPO == "O").Count();
                    // This BD object lives only for the second pass and is disposed when the block
                    // ends.
                    using (SincronizarDatosBD sincronizarDatosBDTemporal = new SincronizarDatosBD(this.Motor))
                    {
                        foreach (Terceros_MFM terceroO in list.Where(x => x.TIPO == "O"))
                        {
                            codTercero = terceroO.CODTERCERO;
                            porcCompletado = lote * 100 / totalLoteO;
                            if (lote == 1 || lote % 100 == 0 || lote == totalLoteO) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Tercero (Otro) {1}.", _mensajeGeneral, terceroO.CODTERCERO), porcCompletado);
                            lote++;

                            sincronizarDatosBDTemporal.ActualizarTerceroOtro(terceroO);
                        }
                    }
                }

                // The reported count is the whole list, including items that also went through the
                // second pass.
                return string.Format("Se procesaron datos de {0} tercer(os)", totalLote);
            }
            catch (ApplicationException ex)
            {
                string mensajeCodTercero = codTercero > 0 ? string.Format("Error al procesar el tercero{0} {1}", sincronizaraTemporales ? " (Otro)" : "", codTercero) : "";
                throw new ApplicationException(" " + ex.Message + "." + mensajeCodTercero);
            }
            catch (Exception ex)
            {
                string msj = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                string mensajeCodTercero = codTercero > 0 ? string.Format("Error al procesar el tercero{0} {1}", sincronizaraTemporales ? " (Otro)": "", codTercero) : "";
                throw new Exception(" " + msj + "." + mensajeCodTercero);
            }
        }

        public List<Terceros_MFM> CargarTerceroLista(Motor motorGALBEDEXExterno = null)
        {
            List<Terceros_MFM> list = _sincronizarDatosBD.CargarTerceroLista(motorGALBEDEXExterno);
            return list;
        }

        #endregion EJECUCION TERCEROS

        #region EJECUCION FACTORES

        /// <summary>
        /// Loads all factors with an empty request and updates each one through the GALBEDEX-bound
        /// BD object; unlike embargos, no sync date is read or stored.
        /// </summary>
        private string EjecutarFactores()
        {
            // Factor codes are strings, so an empty or blank value means no factor had been
            // reached when an error occurred.
            string codFactor = "";
            try
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0);

                SincronizarDatosResponse_M response =
                    SincronizarDatosAccion(SincronizarDatosAccionEnum.CargarFactorLista);

                List<Factor_MFM> list = response.FactorLista;
                if (list == null || !list.Any())
                {
                    return "No se encontrarón registros para sincronizar";
                }
                int porcCompletado = 0;
                int lote = 0;
                int totalLote = list.Count;
                foreach (Factor_MFM factor in list)
                {
                    codFactor = factor.CODFACTOR;
                    porcCompletado = lote * 100 / totalLote;
                    if (lote == 1 || lote % 100 == 0 || lote == totalLote) _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Factor " + factor.CODFACTOR + ".", porcCompletado);
                    lote++;

                    _sincronizarDatosBD.ActualizarFactor(factor);
                }

                return string.Format("Se procesaron datos de {0} factor(es).", totalLote);
            }
            catch (ApplicationException ex)
            {
                string mensajeCodFactor = !string.IsNullOrWhiteSpace(codFactor) ? "Error al procesar el factor " + codFactor : "";
                throw new ApplicationException(" " + ex.Message + "." + mensajeCodFactor);
            }
            catch (Exception ex)
            {
                string msj = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                string mensajeCodFactor = !string.IsNullOrWhiteSpace(codFactor) ? "Error al procesar el factor " + codFactor : "";
                throw new Exception(" " + msj + "." + mensajeCodFactor);
            }
        }

        /// <summary>
        /// Passes the optional external motor through to the BD layer unchanged.
        /// </summary>
        public List<Factor_MFM> CargarFactorLista(Motor motorGALBEDEXExterno = null)
        {
            List<Factor_MFM> list = _sincronizarDatosBD.CargarFactorLista(motorGALBEDEXExterno);
            return list;
        }

        #endregion EJECUCION FACTORES

        #region MANEJO ACCION

        /// <summary>
        /// Used by the terceros and factores phases, which send no filters.
        /// </summary>
        private SincronizarDatosResponse_M SincronizarDatosAccion(SincronizarDatosAccionEnum accion)
        {
            return SincronizarDatosAccion(accion, new SincronizarDatosRequest_M());
        }

        /// <summary>
        /// Single entry point for every data-loading step; the same request shape serves both the
        /// direct database path and the HTTP API.
        /// </summary>
        private SincronizarDatosResponse_M SincronizarDatosAccion(SincronizarDatosAccionEnum accion, SincronizarDatosRequest_M request)
        {
            // On the database path, the flag makes SincronizarDatosAccionLocal open the external
            // GALBEDEX motor.
            if (!_usarAPI)
            {
                //Consultar la base datos
                request.UsarMotorGALBEDEXExterno = true;
                return SincronizarDatosAccionLocal(accion, request);
            }
            else
            {
                //Consumir la API
                Conexion_MH conexionApiFM = ClienteHttp.ClienteApiGALBEDEX.ConexionApi(Motor);
                // Raised as ApplicationException, so Ejecutar stores this message directly as the
                // error status.
                if (conexionApiFM == null) throw new ApplicationException("No se encontró conexión para usar API");

                string urlBase = System.Configuration.ConfigurationManager.AppSettings["ApiFMUrl"];
                Dictionary<string, string> parametros = null;

                SincronizarDatosResponse_M response = null;
                // The action travels inside the request body, because every action is posted to
                // the same endpoint; the flag is cleared for the remote side.
                request.Accion = accion;
                request.UsarMotorGALBEDEXExterno = false;
                // The async call runs on the thread pool and the caller blocks until it finishes,
                // so the continuation does not need the calling thread's context; GetResult
                // rethrows the original exception rather than an AggregateException.
                Task.Run(async () =>
                {
                    response = await ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFMConfigurada<SincronizarDatosResponse_M, SincronizarDatosRequest_M>(Motor,
                        conexionApiFM, ClienteHttp.MetodosHttpEnum.Post, request, urlBase, "APIFM_SINDATACC", parametros, "", "api/ProcesoGALBEDEX/V1/SincronizarDatosAccion");

                }).GetAwaiter().GetResult();

                return response;
            }
        }

        /// <summary>
        /// Public so the same action switch can serve the direct path here; the update action
        /// returns an empty response, and any unlisted action throws ApplicationException.
        /// </summary>
        public SincronizarDatosResponse_M SincronizarDatosAccionLocal(SincronizarDatosAccionEnum accion, SincronizarDatosRequest_M request)
        {
            Motor motorGALBEDEXExterno = null;
            // The external GALBEDEX motor is opened only when the request asks for it; otherwise
            // null is passed on to the BD layer.
            if (request.UsarMotorGALBEDEXExterno) motorGALBEDEXExterno = PensionadoPrc.ObtenerMotorGALBEDEXExterno(Motor);

            SincronizarDatosResponse_M response = new SincronizarDatosResponse_M();

            switch (accion)
            {
                case SincronizarDatosAccionEnum.CargarEmbargoNovedadLista:
                    {
                        response.EmbargoNovedadLista = CargarEmbargoNovedadLista(request.CodAfiliado, request.Destino, request.SincronizarTodo, motorGALBEDEXExterno);
                        break;
                    }
                case SincronizarDatosAccionEnum.ActualizarSincronizarDatos:
                    {
                        ActualizarSincronizarDatos(request.Destino, request.Fecha, motorGALBEDEXExterno);
                        break;
                    }
                case SincronizarDatosAccionEnum.CargarTerceroLista:
                    {
                        response.TerceroLista = CargarTerceroLista(motorGALBEDEXExterno);
                        break;
                    }
                case SincronizarDatosAccionEnum.CargarFactorLista:
                    {
                        response.FactorLista = CargarFactorLista(motorGALBEDEXExterno);
                        break;
                    }
                default:
                    {
                        throw new ApplicationException(string.Format("Accion desconocida. Accion: {0}", accion));
                    }
            }

            return response;
        }

        #endregion MANEJO ACCION
    }
}
