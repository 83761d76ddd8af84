/*
 * Drives the certification workflow. It looks up the ordered steps configured for a certification
 * motive, validates and creates new certifications through CertificacionPrc, and rebuilds a
 * timeline of recorded and pending steps. It also works out the next step and closes the current
 * one. All flow and step data go through the single _procesoCertificacionBD, while
 * CertificacionPrc instances are opened and disposed per call. The filter search is served by the
 * database or by a remote HTTP API depending on an app setting, and EsperarTurno lets a caller
 * wait its turn in a database-backed queue keyed by employee, entity and control type.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ProcesoAccionCert_MPP = FendaNo.Modelo.PE.ProcesoAccionCert_MPP;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using ProcesoPasoCert_MPP = FendaNo.Modelo.PE.ProcesoPasoCert_MPP;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using ProcesoPasoMD = FendaNo.Modelo.PP.TO.ProcesoPasoMD_TO;
using CrearViewModel = FendaNo.Modelo.PP.TO.CrearViewModel_TO;
using ProcesoCertificacionFiltroViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionFiltroViewModel_TO;
using ProcesoCertificacionViewModel = FendaNo.Modelo.PP.TO.ProcesoCertificacionViewModel_TO;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que implementa los proceso de Certificación Laboral
    /// </summary>
    public class ProcesoCertificacionPrc : BasePrc
    {
        /// <summary>
        /// Owned by this instance: created in the constructor, disposed in Dispose(true) and nulled
        /// afterwards, so no method that uses it may be called once the object is disposed.
        /// </summary>
        private ProcesoCertificacionBD _procesoCertificacionBD;

        /// <summary>
        /// Constructor que inicializa la conexión
        /// </summary>
        /// <param name="MotorBD">Motor de la Base de Datos</param>
        public ProcesoCertificacionPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoCertificacionBD = new ProcesoCertificacionBD(MotorBD);
        }

        /// <summary>
        /// Libera todos los recursos manejados utilizados por esta clase
        /// </summary>
        /// <param name="disposing">Indica si los recursos manejados deberan ser liberados</param>
        protected override void Dispose(bool disposing)
        {
            // Only the managed path disposes the data-access object; on the finalizer path the
            // reference is just dropped, and then the base class releases its own resources.
            if (disposing)
            {
                _procesoCertificacionBD.Dispose();
            }
            _procesoCertificacionBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cargar Procesos Certificación Filtro
        /// </summary>
        /// <param name="procesoCertFiltro">Instancia del objeto ProcesoCertificacionFiltroViewModel</param>
        /// <returns>ProcesoCertificacionFiltroViewModel</returns>
        public ProcesoCertificacionFiltroViewModel CargarProcesoCertificacionFiltro(ProcesoCertificacionFiltroViewModel procesoCertFiltro)
        {
            // The filter is filled in place: its Procesos list is replaced by the database result
            // for the motive and document number, and the same instance is returned.
            procesoCertFiltro.Procesos = _procesoCertificacionBD.CargarProcesoCertificacionFiltro(procesoCertFiltro.CodMotivoCertificacion, procesoCertFiltro.NumeroDocumento);
            return procesoCertFiltro;
        }

        /// <summary>
        /// Cargar Procesos Certificación Filtro usando API
        /// </summary>
        public ProcesoCertificacionFiltroViewModel CargarProcesoNovedadFiltroAPI(ProcesoCertificacionFiltroViewModel procesoCertificacionFiltro)
        {
            // Any value other than "S", including a missing setting, sends the search to the API
            // instead of the local database.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
            else
            {
                //Obtengo conexion
                EvbeLio.HG.Modelo.Conexion_MH conexion = ClienteApiGALBEDEX.ConexionApi(base.Motor);
                // The API connection data is read through the current Motor; without it the call
                // fails before any request is made.
                if (conexion == null)
                    throw new ApplicationException("No se encontró conexión para usar API");

                // Base URL and endpoint path both come from app settings and are handed unchanged
                // to ConsumirApiFM.
                string urlApi = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uriApi = ConfigurationManager.AppSettings["ApiFMUriProcesoCertificacionFiltro"];
                ProcesoCertificacionFiltroViewModel model = null;

                // The whole filter is posted and a filter model is expected back. Running the
                // await inside Task.Run and blocking on GetAwaiter().GetResult() lets this
                // synchronous method wait without continuing on the caller's synchronization
                // context, and exceptions surface unwrapped rather than as AggregateException.
                Task.Run(async () =>
                {
                    model = await ClienteApiGALBEDEX.ConsumirApiFM<ProcesoCertificacionFiltroViewModel, ProcesoCertificacionFiltroViewModel>(base.Motor, conexion, MetodosHttpEnum.Post, procesoCertificacionFiltro, urlApi, uriApi, null);
                }).GetAwaiter().GetResult();

                return model;
            }
        }

        /// <summary>
        /// Crear Proceso para nueva certificación
        /// </summary>
        public object CrearProcesoCertificacion(CrearViewModel crearViewModel)
        {
            // Validation runs first, so a rejected request never reaches the flow lookup or
            // CrearCertificacion.
            ValidarCrearCertificacion(crearViewModel);

            List<ProcesoPasoCert_MPP> procesoPasosExistentes = SeleccionarProcesoPasos(crearViewModel.CodMotivoCertificacion);

            // The starting step is the flow step with the lowest ORDEN; e.g. steps {code 7, ORDEN
            // 2} and {code 5, ORDEN 1} give 5. SeleccionarProcesoPasos throws on an empty flow, so
            // FirstOrDefault here always finds an element.
            decimal codPasoCertInicio = procesoPasosExistentes.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOCERT;

            decimal result;

            // CrearCertificacion receives the starting step, and its decimal result is returned
            // boxed as object.
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                result = certificacionPrc.CrearCertificacion(crearViewModel.CodTipoDocumento,
                                                             crearViewModel.CodMotivoCertificacion,
                                                             crearViewModel.NumeroDocumento,
                                                             crearViewModel.CodEntidad,
                                                             crearViewModel.CodEmpleado,
                                                             codPasoCertInicio,
                                                             crearViewModel.AplicaCetil,
                                                             crearViewModel.RadicadoPorOficio);
            }
            return result;
        }

        /// <summary>
        /// Two rules block a new certification: the employee already has a certification whose
        /// state counts as in progress, or CEVADOCE is "S" and ExisteProcesoCesantias reports true
        /// for the employee. CodEmpleado must have a value, because .Value throws
        /// InvalidOperationException otherwise.
        /// </summary>
        private void ValidarCrearCertificacion(CrearViewModel crearViewModel)
        {
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado.Value);
                if (certificaciones.Any(x => EsEstadoEnCurso(x.CODESTADOCERTIFICACION)))
                {
                    throw new ApplicationException("No puede iniciar un nuevo trámite teniendo otro en curso");
                }
            }

            // CEVADOCE defaults to "N" when not configured, which disables the second rule; both
            // values are computed before the test, and the non-short-circuit & evaluates both
            // anyway.
            bool hayValidacionCtaBancaria = Motor.LeerConfiguracion2("CEVADOCE", "N") == "S";
            bool tieneCuentaCesantias = _procesoCertificacionBD.ExisteProcesoCesantias(crearViewModel.CodEmpleado.Value);

            if (hayValidacionCtaBancaria & tieneCuentaCesantias)
            {
                // The message text is looked up under key CEPROCUR through PrestacionBD instead of
                // being written here.
                throw new ApplicationException(PE.BD.PrestacionBD.ObtenerMensaje(Motor, "CEPROCUR"));
            }
        }

        /// <summary>
        /// Validar Estado en Curso
        /// </summary>
        /// <returns>True en caso de que el tramite está en curso, false en caso contrario</returns>
        public bool EsEstadoEnCurso(decimal codEstadoCertificacion)
        {
            // Only codes 1, 100 and 102 count as in progress; any other code, e.g. 101, returns
            // false.
            return codEstadoCertificacion == 100m
                || codEstadoCertificacion == 1m
                || codEstadoCertificacion == 102m;
        }

        /// <summary>
        /// Cargar Proceso Certificación
        /// </summary>
        public ProcesoCertificacionViewModel CargarProcesoCertificacion(ProcesoCertificacionViewModel procesoCertificacion)
        {
            // The certification supplies its motive, which selects the flow, and its own code,
            // which selects the recorded steps; general information is loaded with the same
            // CertificacionPrc before it is disposed.
            Certificacion_MPP certificacion;
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                certificacion = certificacionPrc.Seleccionar(procesoCertificacion.CodCertificacion);
                procesoCertificacion.InformacionGeneral = certificacionPrc.CargarInformacionGeneral(procesoCertificacion.CodCertificacion);
            }

            List<ProcesoPasoCert_MPP> procesoPasosExistentes = SeleccionarProcesoPasos(certificacion.CODMOTIVOCERTIFICACION);

            List<ProcesoCertificacion_MPP> procesoCertificacionExistentes = SeleccionarProcesoCertificacion(certificacion.CODCERTIFICACION);

            List<ProcesoPasoMD> procesoPasos = new List<ProcesoPasoMD>();
            // Recorded steps come first, ordered by record code rather than by date, and are
            // marked Existe = true with their record code and step state. Each one is expected to
            // belong to the certification's flow, because name, description, responsible and type
            // are copied from the matching flow step.
            foreach (ProcesoCertificacion_MPP item in procesoCertificacionExistentes.OrderBy(x => x.CODPROCESOCERTIFICACION))
            {
                ProcesoPasoCert_MPP entPPCert = procesoPasosExistentes.FirstOrDefault(x => x.CODPROCESOPASOCERT == item.CODPROCESOPASOCERT);
                procesoPasos.Add(new ProcesoPasoMD
                {
                    CodProcesoPaso = item.CODPROCESOPASOCERT,
                    ProcesoPaso = entPPCert.PROCESOPASOCERT,
                    Descripcion = entPPCert.DESCRIPCION,
                    CodResponsable = entPPCert.CODRESPONSABLECERT,
                    CodTipoPaso = entPPCert.CODTIPOPASOCERT,
                    Existe = true,
                    CodProcesoCertificacion = item.CODPROCESOCERTIFICACION,
                    CodEstadoPaso = item.CODESTADOPASOCERT
                });
            }

            // The last recorded step by record code is the cut-off for pending steps; it is null
            // when nothing has been recorded yet.
            ProcesoCertificacion_MPP ultimoPasoExistente = procesoCertificacionExistentes.OrderBy(x => x.CODPROCESOCERTIFICACION).LastOrDefault();

            // Se complementan los pasos
            if (procesoPasosExistentes.Any(x => ultimoPasoExistente == null || x.CODPROCESOPASOCERT > ultimoPasoExistente.CODPROCESOPASOCERT))
            {
                // Steps still to come are those whose code is greater than the last recorded
                // step's code, or every step when none is recorded yet. This relies on step codes growing along ORDEN.
                foreach (ProcesoPasoCert_MPP item in procesoPasosExistentes.Where(x => ultimoPasoExistente == null || x.CODPROCESOPASOCERT > ultimoPasoExistente.CODPROCESOPASOCERT).OrderBy(x => x.ORDEN))
                {
                    // Pending steps carry no record code or state; e.g. with flow codes 10, 11, 12
                    // and last recorded step 11, only 12 is appended, with Existe = false.
                    procesoPasos.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASOCERT,
                        ProcesoPaso = item.PROCESOPASOCERT,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLECERT,
                        CodTipoPaso = item.CODTIPOPASOCERT,
                        Existe = false,
                        CodProcesoCertificacion = null,
                        CodEstadoPaso = null
                    });

                }
            }

            // The argument is filled in place and returned.
            procesoCertificacion.ProcesoPasos = procesoPasos;

            return procesoCertificacion;
        }

        /// <summary>
        /// Seleccionar tabla SOL_CERTIFICACION_MPP
        /// </summary>
        /// <param name="codProcesoCertificacion">Código del proceso</param>
        /// <returns>Si se encontraron datos devuelve un objeto de tipo ProcesoCertificacion_MPP</returns>
        public ProcesoCertificacion_MPP Seleccionar(decimal codProcesoCertificacion)
        {
            return _procesoCertificacionBD.Seleccionar(codProcesoCertificacion);
        }

        /// <summary>
        /// Seleccionar tabla SOL_PROCESOCERTIFICACION_MPP
        /// </summary>
        /// <param name="codCertificacion">Código de la certificacion</param>
        /// <returns>listado de objetos ProcesoCertificacion_MPP</returns>
        public List<ProcesoCertificacion_MPP> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {
            // Ordered by FECHA, oldest first, so LastOrDefault on the result gives the most recent
            // record; FinalizarProcesoCertificacion relies on this.
            return _procesoCertificacionBD.SeleccionarProcesoCertificacion(codCertificacion).OrderBy(x => x.FECHA).ToList();
        }

        /// <summary>
        /// Obtener Codigo del Paso Siguiente
        /// </summary>
        /// <param name="codCert">Código certificación</param>
        /// <returns>Código del paso en el flujo que será seleccionado</returns>
        public decimal ObtenerPasoSiguiente(decimal codCert)
        {
            // Returns the first flow step by ORDEN whose code exceeds the code of the most recent
            // record, or the first flow step when nothing is recorded, or 0 when nothing follows.
            // E.g. flow codes 10, 11, 12: latest record 10 gives 11, and latest 12 gives 0.
            Certificacion_MPP certificacion;
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
            {
                certificacion = certificacionPrc.Seleccionar(codCert);
            }

            List<ProcesoPasoCert_MPP> procesoPasosExistentes = SeleccionarProcesoPasos(certificacion.CODMOTIVOCERTIFICACION);
            if (procesoPasosExistentes == null || procesoPasosExistentes.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            procesoPasosExistentes = procesoPasosExistentes.OrderBy(x => x.ORDEN).ToList();

            List<ProcesoCertificacion_MPP> procesoPasosProceso = SeleccionarProcesoCertificacion(codCert);

            decimal CodPasoCertificacion;
            if (procesoPasosProceso == null || procesoPasosProceso.Count == 0)
                CodPasoCertificacion = procesoPasosExistentes.FirstOrDefault().CODPROCESOPASOCERT;
            else
            {
                // The list is sorted again by FECHA so that LastOrDefault picks the latest record.
                procesoPasosProceso = procesoPasosProceso.OrderBy(x => x.FECHA).ToList();

                // The comparison uses step codes, not ORDEN, so it depends on codes growing along
                // ORDEN.
                ProcesoPasoCert_MPP entPasoSiguiente = procesoPasosExistentes.FirstOrDefault(x => x.CODPROCESOPASOCERT > procesoPasosProceso.LastOrDefault().CODPROCESOPASOCERT);
                if (entPasoSiguiente != null)
                    CodPasoCertificacion = entPasoSiguiente.CODPROCESOPASOCERT;
                else
                    CodPasoCertificacion = 0;
            }

            return CodPasoCertificacion;
        }

        /// <summary>
        /// Seleccionar acción asociada al paso
        /// </summary>
        /// <param name="codProcesoPaso">Código del paso</param>
        /// <param name="codEstadoPaso">Código del estado</param>
        /// <returns>Si se encontraron datos devuelve un objeto de tipo ProcesoAccionCert_MPP</returns>
        public ProcesoAccionCert_MPP SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // Finds the action configured for one pair of step and step state, delegated unchanged
            // to the data layer.
            return _procesoCertificacionBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoPaso);
        }

        /// <summary>
        /// Seleccionar flujo del proceso
        /// </summary>
        /// <param name="codMotivoCertificacion">Código del motivo de certificación</param>
        /// <returns>listado de objetos ProcesoPasoCert_MPP si hay datos. Null si no se encontraron datos.</returns>
        public List<ProcesoPasoCert_MPP> SeleccionarProcesoPasos(decimal codMotivoCertificacion, decimal proceso = 0)
        {
            // Resolves the flow in two lookups: the motive gives a process code, and the process
            // code gives its steps. A process code of 0 means no flow is configured for the
            // motive. The method never returns null or an empty list, because both cases throw
            // ApplicationException.
            decimal codProceso = new decimal();
            codProceso = _procesoCertificacionBD.SeleccionarProceso(codMotivoCertificacion);
            if (codProceso == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este motivo de certificación. Consulte con su proveedor");

            List<ProcesoPasoCert_MPP> entPasos = _procesoCertificacionBD.SeleccionarProcesoPasos(codProceso);

            if (entPasos == null || entPasos.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            return entPasos;
        }

        public List<Entidad_MH> CargarEntidades()
        {
            return _procesoCertificacionBD.SeleccionarEntidades();
        }

        public List<Conexion_MH> CargarConexiones()
        {
            return _procesoCertificacionBD.SeleccionarConexiones();
        }

        public void FinalizarProcesoCertificacion(decimal codCertificacion)
        {
            // Closes the most recent record, the last one by FECHA; at least one recorded step
            // must exist, since its code is read directly.
            ProcesoCertificacion_MPP entProcCertActual = SeleccionarProcesoCertificacion(codCertificacion).LastOrDefault();

            _procesoCertificacionBD.FinalizarProceso(entProcCertActual.CODPROCESOCERTIFICACION);
        }

        public void EsperarTurno(decimal codEmpleado, decimal codEntidad, EnumCertificacionControlTipo tipo)
        {
            // Maps the control type to a configuration suffix: LAB, SAL or CARHISCON; any other
            // type yields an empty suffix, so the flag read is plain CERTUR_HAB.
            string key = tipo == EnumCertificacionControlTipo.Laboral ? "LAB" : (tipo == EnumCertificacionControlTipo.Salarial ? "SAL" : (tipo == EnumCertificacionControlTipo.CargarHistoriaConsolidada ? "CARHISCON" : ""));
            // Returns at once when the flag is "N" or unset, since the default is "N"; any other
            // value enables waiting.
            if (Motor.LeerConfiguracion2("CERTUR_HAB" + key, "N") == "N") return;

            CertificacionControl_MPP ent = null;

            decimal turnoActual;

            int cont = 0;
            // With the defaults of 36 passes and 5000 ms between them, a caller waits about 36 × 5
            // s = 180 s before the timeout exception. cont is checked before each pass, so the
            // 37th pass throws.
            int maximaEspera = Convert.ToInt32(Motor.LeerConfiguracion2("CERTUR_MAXITE", "36"));
            int tiempoEspera = Convert.ToInt32(Motor.LeerConfiguracion2("CERTUR_TIEESP", "5000")); // 5 segundos
            while (true)
            {
                if (cont >= maximaEspera) throw new ApplicationException("El proceso tardo mas tiempo del esperado. Intentelo mas tarde");

                cont++;

                // A turn is requested only until one is obtained; after that each pass just polls
                // the current turn.
                if (ent == null)
                {
                    try
                    {
                        ent = _procesoCertificacionBD.ProcesarTurno(codEmpleado, codEntidad, tipo);
                    }
                    catch (Exception ex)
                    {
                        // A violation of CERTIFICACIONCONTROL_TURNO_UQ is recognised from the
                        // exception text and retried after the wait. Any other exception is also
                        // caught: ent stays null, the loop goes on to read the current turn, and
                        // the request is retried on the next pass.
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        if (mensaje.Contains("CERTIFICACIONCONTROL_TURNO_UQ"))
                        {
                            Thread.Sleep(tiempoEspera);
                            continue;
                        }
                    }
                }

                turnoActual = _procesoCertificacionBD.TurnoActual();
                // The caller proceeds only when the queue's current turn equals the turn it was
                // given.
                if (ent != null && ent.TURNO == turnoActual) return;

                Thread.Sleep(tiempoEspera);
            }
        }

        public void BorrarTurno(decimal codEmpleado, decimal codEntidad, EnumCertificacionControlTipo tipo)
        {
            // Removal uses the same employee, entity and type triple that EsperarTurno uses to
            // request a turn.
            _procesoCertificacionBD.BorrarTurno(codEmpleado, codEntidad, tipo);
        }

        public string SeleccionarAliasSalida(string codAliasNumero, string codEntrada, string valorDefecto)
        {
            // Falls back to valorDefecto when no alias row is found or its CODSALIDA is null.
            return _procesoCertificacionBD.SeleccionarAlias(codAliasNumero, codEntrada)?.CODSALIDA ?? valorDefecto;
        }
    }
}
