/*
 * Builds and updates pension claims: it assembles the full claim view model from many database
 * reads, lists pending claims for the work queues, records evaluations of document criteria, moves
 * a claim through its process steps and administrative-act flow, reassigns users, and handles
 * payroll reversal records. Most public operations come in pairs. The "Api" variant asks UsarApi
 * or UsarApiFiltro whether the entity is flagged USARAPI "S", then either posts to the remote API
 * client or calls the local variant, which works through PrestacionEconomicaBD and
 * PrestacionPensionBD. Both data helpers and EscalamientoPrc are built once from the constructor's
 * Motor and shared by all methods, though some methods create a fresh PrestacionPensionBD. Queries
 * tied to one claim resolve their connection string through
 * Conexion.ObtenerCadenaConexionXNuevaPrestacion. Step changes call ValidarAsignacion before
 * MoverProcesoPension, so an inactive assignee can be replaced before the claim moves.
 */
using Dapper;

using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.BD.PE;
using FendaNo.BD.PP;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PP;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Particular;
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    #region Pension
    /// <summary>
    /// Each instance is bound to the Motor given to it, which supplies the current user, the
    /// settings and the data access for every call.
    /// </summary>
    public class PrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Shared with most read and write paths: filters, document criteria, log rows,
        /// observations, assignments and aliases go through this helper.
        /// </summary>
        PrestacionEconomicaBD _prestacionEconomicaBD;
        /// <summary>
        /// Pension-specific queries such as the claim, its pension row, beneficiaries, acts and
        /// payroll reversal records go through this helper. Some methods build their own
        /// PrestacionPensionBD instead of using this field.
        /// </summary>
        PrestacionPensionBD _prestacionPensionBD;
        /// <summary>
        /// Only used by the two step-changing "Api" methods, to run the BLOESC_PEN check before
        /// anything else.
        /// </summary>
        private readonly EscalamientoPrc _escalamientoPrc;

        /// <summary>
        /// All three collaborators take the same Motor, so they all run as the same user and on the
        /// same default connection.
        /// </summary>
        public PrestacionPensionPrc(Motor motor) : base(motor)
        {
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _prestacionPensionBD = new PrestacionPensionBD(motor);
            _escalamientoPrc = new EscalamientoPrc(motor);
        }

        /// <summary>
        /// True when the current Motor user holds the ConsultorPEPension role; a new UsuarioBD is
        /// built on every call.
        /// </summary>
        public async Task<bool> EsConsultor()
        {
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneRol(Motor.Usuario, "ConsultorPEPension");
        }

        /// <summary>
        /// Same check as EsConsultor but for the CoordinadorPEPension role, which AsignarMasivo and
        /// CargarFiltroPension also test.
        /// </summary>
        public async Task<bool> EsCoordinador()
        {
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneRol(Motor.Usuario, "CoordinadorPEPension");
        }


        /// <summary>
        /// Picks the data source by the entity's USARAPI flag. On both routes EsOrdenValido runs
        /// locally after the model is loaded, so even a remotely built model gets the local order
        /// check, which may itself call the remote filter.
        /// </summary>
        public async Task<SolicitudPrestacionPensionViewModel> CargarExpedientePensionApi(decimal codPrestacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                // The remote expediente is fetched with a GET that carries only the claim code as
                // a query string; the body argument is an empty string.
                var modelo = await ClienteApiDorlenex.ConsumirApi<SolicitudPrestacionPensionViewModel, string>(
                  MetodosHttpEnum.Get,
                  "",
                  Motor,
                  Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                  Motor.Settings.ClienteHttpConfig.ApiDorlenexUriExpedientePension,
                  null,
                  $"codPrestacion={codPrestacion}");
                modelo.EsOrdenValido = await EsOrdenValido(codPrestacion);
                return modelo;
            }
            else
            {
                var modelo = await CargarExpedientePension(codPrestacion);
                modelo.EsOrdenValido = await EsOrdenValido(codPrestacion);
                return modelo;
            }
        }

        /// <summary>
        /// Assembles the whole claim screen. Claim, pension row, info row and process list are read
        /// first, then every section is filled on the model that CargarSolicitudPension returns.
        /// </summary>
        public async Task<SolicitudPrestacionPensionViewModel> CargarExpedientePension(decimal codPrestacion)
        {

            // This instance is replaced by the model that CargarSolicitudPension returns further
            // down, and every later section is set on that returned object.
            SolicitudPrestacionPensionViewModel modelo = new SolicitudPrestacionPensionViewModel();
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            PrestacionPension_MPE prestacionPension = await SeleccionarPrestacionPension(codPrestacion);
            // This read is synchronous, unlike its neighbours, and its NUMVINCULACION is used
            // below to find the retirement date.
            var prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            var procesoPrestacionLista = await SeleccionarProcesoPrestacionLista(codPrestacion);
            // The newest process row is the one with the highest CODPROCESOPRESTACIONPENSION; with
            // codes 40, 52 and 47 the model is built from 52. An empty list makes LastOrDefault
            // return null and the property access throws NullReferenceException.
            decimal codProcesoPension = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;
            modelo = await CargarSolicitudPension(codProcesoPension);
            modelo.HistoriaFondoPrivado = await CargarHistoriaFondosPrivados(codPrestacion);
            modelo.Documentos = CargarDocumentosPension(codPrestacion);
            modelo.TiempoServicio = await ObtenerModeloTiemposDeServicio(codPrestacion);
            modelo.Liquidacion = ObtenerLiquidacion(codPrestacion);
            modelo.LogProceso = SeleccionarLogProceso(codPrestacion);
            modelo.PensionBeneficiario = await CargarBeneficiarios(codPrestacion);
            modelo.HistoriaPensionSalarialListas = await ObtenerHistoriaSalarialListas(codPrestacion);
            modelo.PensionActoLista = SeleccionarPensionActoLista(codPrestacion);
            // Obtener el basico pensional
            modelo.CodEntidad = prestacion.CODENTIDAD;
            // The basic salary is only recomputed for ordinary claims. For a substitution or an
            // heirs' monthly payment request ULTIMOSALARIO keeps whatever
            // SeleccionarEmpleadoPrestacion loaded. Item1 of the tuple is the basic of the latest
            // row inside the averaging window.
            if (prestacionPension.ESSOLICITUDSUSTITUCION != "S" && prestacionPension.ESSOLICITUDMESADAHEREDEROS != "S")
            {
                var resultado = ObtenerBasicoPromedio(prestacion.CODEMPLEADO, prestacionPension.FECHACORTE);
                modelo.Empleado.ULTIMOSALARIO = resultado.Item1;
            }
            // NUMVINCULACION.Value throws InvalidOperationException when the info row has no link
            // number. CargarSolicitudPension falls back to 0 in that case instead.
            modelo.Empleado.FECHARETIRO = SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.Value, codPrestacion).RETIROFECHA;
            // Cuotas partes
            modelo.CuotasPartes = await ObtenerCoutasPartes(codPrestacion);

            // A single PrestacionPrc serves both the other documents here and the manual factor
            // list further down.
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
            modelo.PreOtroDocumento = prestacionPrc.CargarPreOtroDocumento(codPrestacion);

            // Cargar respuesta
            modelo.PensionRespuesta = await SeleccionarRespuestaPension(codPrestacion, prestacionPension.CODTIPOPENSION);


            // Cargar información de pension reconocida
            if (prestacionPension.CODIDENTIFICADORRECONOCIDA != null)
                modelo.PensionReconocida = await ObtenerDatosPensionReconocida(prestacionPension.CODIDENTIFICADORRECONOCIDA.Value);



            // Cargar factor manual
            modelo.FactorManualLista = prestacionPrc.CargarFactorManualLista(codPrestacion);

            // The generic claim record comes from PrestacionEconomicaPrc rather than from the
            // pension helpers, and it is set last.
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            modelo.Prestacion = await prestacionEconomicaPrc.ObtenerPrestacionAsync(codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Passes the identifier straight to the data helper; the expediente only calls it when
        /// CODIDENTIFICADORRECONOCIDA has a value.
        /// </summary>
        public async Task<PensionReconocidaPensionado> ObtenerDatosPensionReconocida(decimal refNumVinculacion)
        {
            return await _prestacionPensionBD.ObtenerDatosPensionReconocida(refNumVinculacion);
        }

        /// <summary>
        /// Merges local and remote queue rows. When any entity uses the API, the filter is posted
        /// first. The local load then replaces modelo.FiltroLista, and only after that are the
        /// remote rows appended. Swapping the two steps would lose the remote rows.
        /// </summary>
        public async Task CargarFiltroPensionApi(FiltroPensionViewModel modelo)
        {
            FiltroPensionViewModel resultadoApi = null;
            bool usarApi = await UsarApiFiltro();
            if (usarApi)
            {
                // The current user travels inside the posted model, because the remote side does
                // not share this Motor.
                modelo.UsuarioApi = Motor.Usuario;
                resultadoApi = await ClienteApiDorlenex.ConsumirApi<FiltroPensionViewModel, FiltroPensionViewModel>(
                   MetodosHttpEnum.Post,
                   modelo,
                   Motor,
                   Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                   Motor.Settings.ClienteHttpConfig.ApiDorlenexUriFiltroPension,
                   null,
                   "");
            }
            // Runs on both routes; with no API in use this is the whole result.
            await CargarFiltroPension(modelo);
            // resultadoApi stays null when no entity uses the API, so the null-conditional check
            // skips the merge.
            if (resultadoApi?.FiltroLista != null && resultadoApi.FiltroLista.Any())
                modelo.FiltroLista.AddRange(resultadoApi.FiltroLista);
        }

        /// <summary>
        /// Fills FiltroLista from the database for one queue type. "G" maps to state codes 9 and
        /// 16, "C" to 1 and 3, and "T" to 1 and 2. Any other TipoConsulta sends an empty state list
        /// to the query.
        /// </summary>
        public async Task CargarFiltroPension(FiltroPensionViewModel modelo, string usuario = null)
        {
            List<decimal> estadosValidos = new List<decimal>();
            if (modelo.TipoConsulta == "G")
            {
                estadosValidos.Add(9);
                estadosValidos.Add(16);
            }
            else if (modelo.TipoConsulta == "C")
            {
                estadosValidos.Add(1);
                estadosValidos.Add(3);
            }
            else if (modelo.TipoConsulta == "T")
            {
                estadosValidos.Add(1);
                estadosValidos.Add(2);
            }

            // An explicit usuario overrides the session user. EsOrdenValido and
            // CargarFiltroPensionApi leave it null, so they query as Motor.Usuario.
            modelo.Usuario = usuario ?? Motor.Usuario;

            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            // The flag passed to the query is true when the chosen user holds the coordinator
            // role.
            bool validarUsuarioAsignado = await usuarioBD.TieneAlgunRol(modelo.Usuario, "CoordinadorPEPension");
            var data = await _prestacionEconomicaBD.CargarFiltroPension(modelo, validarUsuarioAsignado, estadosValidos);
            // Replaces any list already on the model, which is why CargarFiltroPensionApi appends
            // remote rows only after this call.
            modelo.FiltroLista = ConvertToFiltroPensionItem(data);

        }

        /// <summary>
        /// Records whether one document criterion is met, either remotely or through the local
        /// upsert.
        /// </summary>
        public async Task GuardarDocumentoCriterioApi(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                await PensionApi(
                    EnumPensionApiMetodo.GuardarDocumentoCriterio,
                    new PrestacionPensionApiRequest()
                    {
                        GuardarDocumentoCriterioRequest = new GuardarDocumentoCriterioRequest()
                        {
                            CODPRESTACION = codPrestacion,
                            CODTIPODOCUMENTOPRE = codTipoDocumento,
                            CODCRITERIODOCUMENTO = codCriterio,
                            FASE = fase,
                            CUMPLE = cumple,
                        }
                    }
                );
            }
            else
            {
                GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
        }

        /// <summary>
        /// Upserts one evaluation keyed by claim, document type, criterion and phase, then
        /// recomputes the document's validity. A second call with the same key updates CUMPLE
        /// instead of adding a row.
        /// </summary>
        public void GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            if (_prestacionEconomicaBD.ExisteDocumentoCriterioPensiones(codPrestacion, codTipoDocumento, codCriterio, fase))
            {
                _prestacionEconomicaBD.ActualizarDocumentoCriterioPensiones(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                var modelo = new PresDocPenCriterio_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _prestacionEconomicaBD.InsertarDocumentoCriterioPensiones(modelo);
            }
            // Runs after the write so the count of evaluations already includes the one just
            // saved.
            ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
        }

        /// <summary>
        /// Remote or local document list; a null codTipoPension is passed on as is, on both routes.
        /// </summary>
        public async Task<List<PrestacionDocumentoPension>> CargarDocumentosPensionApi(decimal codPrestacion, decimal codEntidad, decimal? codTipoPension = null)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.CargarDocumentosPension,
                    new PrestacionPensionApiRequest()
                    {
                        CargarDocumentosPensionRequest = new CargarDocumentosPensionRequest()
                        {
                            CodPrestacion = codPrestacion,
                            CodTipoPension = codTipoPension
                        }
                    }
                );

                // Assumes the response carries the CargarDocumentosPensionResponse section, since
                // no null check guards it.
                return response.CargarDocumentosPensionResponse.Lista;
            }
            else
            {
                return CargarDocumentosPension(codPrestacion, codTipoPension);
            }
        }

        /// <summary>
        /// Thin pass-through to PrestacionEconomicaBD. The expediente calls it without a pension
        /// type.
        /// </summary>
        public List<PrestacionDocumentoPension> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null)
        {
            var lista = _prestacionEconomicaBD.CargarDocumentosPension(codPrestacion, codTipoPension);
            return lista;
        }

        /// <summary>
        /// Flattens each reversal-aware filter row into a queue item, copying the pension fields
        /// one to one. The Prestacion part may be null, which the last two fields handle.
        /// </summary>
        private static List<FiltroPensionItem> ConvertToFiltroPensionItem(IList<FiltroPensionReverso> data)
        {
            var modelo = new List<FiltroPensionItem>();
            foreach (var item in data)
            {
                // Each source row gives exactly one item, in the order the query returned them.
                modelo.Add(new FiltroPensionItem()
                {
                    CodPrestacion = item.PrestacionPension.CODPRESTACION,
                    CodEmpleado = item.PrestacionPension.CODEMPLEADO,
                    CodTipoTramitePension = item.PrestacionPension.CODTIPOTRAMITEPENSION,
                    Empleado = item.PrestacionPension.EMPLEADO,
                    CodSolicitante = item.PrestacionPension.CODSOLICITANTE,
                    Solicitante = item.PrestacionPension.SOLICITANTE,
                    TipoSolicitante = item.PrestacionPension.TIPOSOLICITANTE,
                    TipoTramite = item.PrestacionPension.TIPOTRAMITEPENSION,
                    FechaSolicitud = item.PrestacionPension.FECHASOLICITUD,
                    FechaVencida = item.PrestacionPension.FECHASOLICITUD,
                    FechaRespuesta = item.PrestacionPension.FECHASOLICITUD,
                    Estado = item.PrestacionPension.ESTADO,
                    CodEstadoPrestacionPension = item.PrestacionPension.CODESTADOPRESTACIONPENSION,
                    TipoPrestacion = item.PrestacionPension.TIPOPENSION,
                    Terminos = item.PrestacionPension.TERMINOS,
                    NumeroRadicado = item.PrestacionPension.NUMERORADICADO,
                    FechaRadicado = item.PrestacionPension.FECHARADICADO,
                    Usuario = item.PrestacionPension.USUARIO,
                    CodEntidad = item.PrestacionPension.CODENTIDAD,
                    Entidad = item.PrestacionPension.ENTIDAD,
                    ActoFlujo = item.PrestacionPension.ACTOFLUJO,
                    EstadoNotificacion = item.PrestacionPension.ESTADONOTIFICACION,
                    ConsultaRNEC = item.PrestacionPension.CONSULTA_RNEC,
                    CodEstadoDocumentoRNEC = item.PrestacionPension.CODESTADODOC_RNEC,
                    CodTipoDocumento = item.PrestacionPension.CODTIPODOCUMENTO,
                    CodPrestacionReversar = item.CodPrestacionReversar,
                    RadicadoPor = item.Prestacion == null ? "" : string.IsNullOrEmpty(item.Prestacion.RADICADOPOROFICIO) ? "" : item.Prestacion.RADICADOPOROFICIO,
                    RadicadoPorNit = item.Prestacion == null ? "" : string.IsNullOrEmpty(item.Prestacion.RADICADOPOROFICIO) ? "" : string.IsNullOrEmpty(item.Prestacion.RADICADOPOROFICIONIT) ? "" : item.Prestacion.RADICADOPOROFICIONIT,
                });

            }
            return modelo;
        }

        /// <summary>
        /// Loads the employee on the claim's own connection, then turns the residence and
        /// work-location city codes into names. Either code being null makes .Value throw
        /// InvalidOperationException.
        /// </summary>
        private EmpleadoPrestacion SeleccionarEmpleadoPrestacion(decimal codPrestacion)
        {
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            EmpleadoPrestacion empleadoPrestacion = _prestacionEconomicaBD.SeleccionarEmpleadoPrestacion(codPrestacion, cadenaConexion);
            empleadoPrestacion.CIUDADRESIDENCIA = SeleccionarCiudadExtPorCodigo(empleadoPrestacion.CODCIUDADRESIDENCIA.Value);
            empleadoPrestacion.CIUDADUBICACIONLABORAL = SeleccionarCiudadExtPorCodigo(empleadoPrestacion.CODCIUDADUBICACIONLABORAL.Value);
            return empleadoPrestacion;
        }

        /// <summary>
        /// Returns the helper's result unchanged; CargarSolicitudPension checks it for null.
        /// </summary>
        private PensionRepresenLegal_MPE ObtenerPensionRepresentanteLegal(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.ObtenerPensionRepresentanteLegal(codPrestacion);
        }

        #region Informacion Personal
        /// <summary>
        /// Synchronous read used by the expediente, by CargarSolicitudPension and by
        /// ReversoPension.
        /// </summary>
        private PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionInfo(codPrestacion);
        }

        /// <summary>
        /// The link record lives behind the claim-specific connection, so the connection string is
        /// resolved from codPrestacion before the query.
        /// </summary>
        private Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion, decimal codPrestacion)
        {
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            return _prestacionEconomicaBD.SeleccionarVinculacion(numVinculacion, cadenaConexion);
        }

        /// <summary>
        /// Callers use ?. on the result, so a missing type gives a null name rather than an
        /// exception, except in ReversoPension.
        /// </summary>
        private TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _prestacionEconomicaBD.SeleccionarTipoPension(codTipoPension);
        }

        /// <summary>
        /// Despite the parameter name, CargarSolicitudPension passes CODMOTIVOINVALIDEZ, or 0 when
        /// that is null.
        /// </summary>
        private MotivoInvalidez_MPE SeleccionarMotivoInvalidez(decimal codTipoPension)
        {
            return _prestacionEconomicaBD.SeleccionarMotivoInvalidez(codTipoPension);
        }

        /// <summary>
        /// With alias PREPENCONF/PREPENHAORGE set to "S", a claim is valid only when it heads the
        /// current user's "G" queue, local and remote rows merged. With queue 105, 98 the result is
        /// true for 105 and false for 98, and an empty queue gives false. With any other alias
        /// value it returns true without querying.
        /// </summary>
        private async Task<bool> EsOrdenValido(decimal codPrestacion)
        {
            bool validarOrden = CargarDatosAlias("PREPENCONF", "PREPENHAORGE") == "S";
            if (validarOrden)
            {
                FiltroPensionViewModel filtro = new FiltroPensionViewModel { TipoConsulta = "G" };
                await CargarFiltroPensionApi(filtro);

                var primerElemento = filtro.FiltroLista?.FirstOrDefault();
                if (primerElemento == null || primerElemento.CodPrestacion != codPrestacion) return false;
            }
            return true;
        }

        #endregion

        #region Documentos

        /// <summary>
        /// Sets the document's validity only once every criterion of the phase has an evaluation.
        /// It writes "S" when all evaluations have CUMPLE "S", otherwise "N". With 3 criteria and 2
        /// evaluations nothing is written; with 3 evaluations of which 2 are "S" it writes "N".
        /// With no criteria and no evaluations, 0 equals 0 and "S" is written.
        /// </summary>
        private void ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            List<CriterioDocPension_MPE> criterioDocPenLista = _prestacionEconomicaBD.SeleccionarCriterioDocPension(codPrestacion, codTipoDocumento);
            // Criteria are loaded for every phase and narrowed here, so only this phase's criteria
            // are counted.
            List<CriterioDocPension_MPE> filtroCriterioLista = criterioDocPenLista.Where(x => x.FASE == fase).ToList();
            var codCriterioLista = filtroCriterioLista.Select(x => x.CODCRITERIODOCUMENTO).ToList();
            var presDocPenCriterioLista = _prestacionEconomicaBD.SeleccionarDocPenCriterio(codPrestacion, codTipoDocumento, codCriterioLista);
            // The evaluations are also narrowed by phase, so counts from other phases cannot
            // complete this one.
            var presDocPenCriterioFiltro = presDocPenCriterioLista.Where(x => x.FASE == fase).ToList();
            var totalCriterios = codCriterioLista.Count();
            var totalEvaluaciones = presDocPenCriterioFiltro.Count();
            if (totalCriterios == totalEvaluaciones)
            {
                var totalEvaluacionesCumplen = presDocPenCriterioFiltro.Count(x => x.CUMPLE == "S");
                var total = totalEvaluaciones == totalEvaluacionesCumplen ? "S" : "N";
                _prestacionEconomicaBD.ActualizarDocumentoEsValidoPensiones(codPrestacion, codTipoDocumento, total);
            }
        }
        #endregion

        #region Historia NOvedades
        /// <summary>
        /// Novelties that are not link novelties, plus retirement rows, sorted by start date. Open
        /// rows are measured up to DateTime.Now, so their Dias grows from day to day.
        /// </summary>
        private async Task<List<HistoriaLabConsolidadaViewModel>> CargarHistoriaLaboralConsolidadaViewModel(decimal codEmpleado)
        {
            List<HistoriaLabConsolidada_MPP> lista = SeleccionarListaXEmpleado(codEmpleado);
            var listaView = new List<HistoriaLabConsolidadaViewModel>();

            // The entity and state catalogs are only loaded when there are rows to label.
            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();
                // Dias is the TimeSpan.Days of end minus start, so 2020-01-01 to 2020-01-31 gives
                // 30, not 31.
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro).OrderBy(x => x.FECHAINI)
                    .Select(x => new HistoriaLabConsolidadaViewModel()
                    {

                        CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                        CodEntidad = x.CODENTIDAD.ToString(),
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                        CodNovedad = x.CODNOVEDAD.ToString(),
                        Novedad = x.NOVEDAD,
                        TipoAA = x.ACTOADMINISTRATIVO,
                        NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                        FechaAA = x.FECHAACTOADMINISTRATIVO.HasValue ? x.FECHAACTOADMINISTRATIVO.Value.ToShortDateString() : "",
                        FechaPosesion = x.POSESIONFECHA.HasValue ? x.POSESIONFECHA.Value.ToShortDateString() : "",
                        Desde = x.FECHAINI.ToShortDateString() ?? "",
                        Hasta = x.FECHAFIN.HasValue ? x.FECHAFIN.Value.ToShortDateString() : "" ?? "",
                        CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                        Dias = (decimal)((x.FECHAFIN == null ? DateTime.Now : x.FECHAFIN.Value) - x.FECHAINI).Days,
                        DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault(),
                    }).ToList();
            }
            return listaView;
        }

        /// <summary>
        /// Administrative situations are the link novelties (ESNOVEDADVINCULACION "S"). Open rows
        /// end at fechaCorte for both Hasta and the day count. Weeks are those days divided by 7m
        /// and rounded to two places, so 100 days give 14.29. FechaAfiliacion costs one extra
        /// database call per row.
        /// </summary>
        public async Task<List<HistoriaLabConsolidadaViewModel>> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            List<HistoriaLabConsolidada_MPP> lista = SeleccionarListaXEmpleado(codSolicitante);
            var listaView = new List<HistoriaLabConsolidadaViewModel>();

            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();

                // Uses the same entity and state lookups as the consolidated history, but filters
                // on the opposite flag and keeps the posesión number.
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI)
                    .Select(x => new HistoriaLabConsolidadaViewModel()
                    {

                        CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                        CodEntidad = x.CODENTIDAD.ToString(),
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                        CodNovedad = x.CODNOVEDAD.ToString(),
                        Novedad = x.NOVEDAD,
                        TipoAA = x.ACTOADMINISTRATIVO,
                        NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                        FechaAA = x.FECHAACTOADMINISTRATIVO.HasValue ? x.FECHAACTOADMINISTRATIVO.Value.ToShortDateString() : "",
                        FechaPosesion = x.POSESIONFECHA.HasValue ? x.POSESIONFECHA.Value.ToShortDateString() : "",
                        Desde = x.FECHAINI.ToShortDateString() ?? "",
                        Hasta = x.FECHAFIN.HasValue ? x.FECHAFIN.Value.ToShortDateString() : fechaCorte.ToShortDateString(),
                        CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                        PosesionNumero = (x.POSESIONNUMERO),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                        Dias = FendaNo.Comun.Util.DiferenciaDias(x.FECHAINI, (x.FECHAFIN).GetValueOrDefault(fechaCorte)),
                        Semanas = decimal.Round((decimal)(FendaNo.Comun.Util.DiferenciaDias(x.FECHAINI, (x.FECHAFIN).GetValueOrDefault(fechaCorte)) / 7m), 2),
                        DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault(),
                        FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION).Result,
                    }).ToList();
            }
            return listaView;
        }
        /// <summary>
        /// Affiliation date for one entity, employee and link number; may be null.
        /// </summary>
        private async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await _prestacionPensionBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        #endregion

        #region Historia Salario
        /// <summary>
        /// Remote or local consolidated salary history for the claim's employee.
        /// </summary>
        public async Task<HistoriaSalConsolidadaViewModel> ObtenerModeloHistoriaSalConsolidadaViewModelApi(decimal codPrestacion, decimal codEntidad)
        {

            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.ObtenerModeloHistoriaSalConsolidada,
                    new PrestacionPensionApiRequest()
                    {
                        ObtenerModeloHistoriaSalConsolidadaRequest = new ObtenerModeloHistoriaSalConsolidadaRequest()
                        {
                            CodPrestacion = codPrestacion
                        }
                    }
                );

                return response.ObtenerModeloHistoriaSalConsolidadaResponse.Modelo;
            }
            else
            {
                return await ObtenerModeloHistoriaSalConsolidadaViewModel(codPrestacion);
            }

        }
        /// <summary>
        /// Builds the salary history from "L" rows only. Rows are grouped by entity, year and month
        /// of FECHAFIN, and concept, and their VALOR is summed. Two rows for entity 5, concept 10,
        /// ending 2021-03-15 and 2021-03-31, with values 100 and 50 become one row for 2021, month
        /// 3, valued 150. With no "L" row the lists are left as the view model created them.
        /// </summary>
        public async Task<HistoriaSalConsolidadaViewModel> ObtenerModeloHistoriaSalConsolidadaViewModel(decimal codPrestacion)
        {
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);

            HistoriaSalConsolidadaViewModel historiaSalConsolidadaViewModel = new HistoriaSalConsolidadaViewModel();
            var lista = await SeleccionarListaXEmpleadoSal(prestacion.CODEMPLEADO);
            if (lista.Any(x => x.TIPO == "L"))
            {
                var entidades = await SeleccionarEntidadListaAsync();
                var estados = await SeleccionarEstadoHistoriaSal();

                // Sorting by code before grouping makes each group's FirstOrDefault code and state
                // come from its lowest CODHISTORIASALCONSOLIDADA, since GroupBy keeps source
                // order.
                var listaHistoriaSalConsolidada = lista
                    .OrderBy(x => x.CODHISTORIASALCONSOLIDADA)
                        .Where(x => x.TIPO == "L")
                            .GroupBy(x => new
                            {
                                x.CODENTIDAD,
                                x.FECHAFIN.Year,
                                x.FECHAFIN.Month,
                                x.CODCONCEPTO,
                            })
                    .Select(x => new HistoriaSalConsolidada()
                    {
                        CodHistoriaSalarial = x.Select(y => y.CODHISTORIASALCONSOLIDADA).FirstOrDefault(),
                        CodEntidad = x.Key.CODENTIDAD,
                        Periodo = x.Key.Year,
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.Key.CODENTIDAD).NOMBRECORTE,
                        Mes = x.Key.Month,
                        FechaFin = x.Max(y => y.FECHAFIN),
                        FechaIni = x.Min(y => y.FECHAINI),
                        CodConcepto = x.Key.CODCONCEPTO,
                        Concepto = x.Max(y => y.CONCEPTO).ToUpperInvariant(),
                        Valor = x.Sum(y => y.VALOR),
                        TipoConcepto = x.Max(y => y.TIPOCONCEPTO),
                        Tipo = x.Max(y => y.TIPO),
                        CodEstadoHistoriaSal = x.Select(y => y.CODESTADOHISTORIASAL).FirstOrDefault(),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIASAL == x.Select(z => z.CODESTADOHISTORIASAL).FirstOrDefault())?.ESTADOHISTORIASAL,
                    }).OrderBy(x => x.CodEntidad).ThenBy(x => x.Periodo).ThenBy(x => x.Mes).ThenBy(x => x.FechaIni).ThenBy(x => x.CodConcepto).ToList();

                // The grouped list is assigned and then narrowed by the next statement.
                historiaSalConsolidadaViewModel.HistoriaSalarialLista = listaHistoriaSalConsolidada;

                // Groups whose values sum to zero are dropped, and the period list below is built
                // from what remains.
                historiaSalConsolidadaViewModel.HistoriaSalarialLista = historiaSalConsolidadaViewModel.HistoriaSalarialLista.Where(x => x.Valor != 0).ToList();
                // Periods and months are derived from the filtered rows, so a month whose concepts
                // all netted to zero does not appear.
                historiaSalConsolidadaViewModel.PeriodoLista = ObtenerPeriodoLista(historiaSalConsolidadaViewModel.HistoriaSalarialLista);
            }
            
            return historiaSalConsolidadaViewModel;
        }

        /// <summary>
        /// Consolidated labour history for an employee; both novelty lists and
        /// ObtenerBasicoPromedio start from it.
        /// </summary>
        private List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
        }

        /// <summary>
        /// Entity catalog used to put short names on history rows.
        /// </summary>
        private async Task<List<Entidad_MH>> CargarEntidades()
        {
            return await _prestacionEconomicaBD.SeleccionarEntidadListaAsync();
        }

        /// <summary>
        /// State catalog for labour history rows.
        /// </summary>
        private List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _prestacionEconomicaBD.SeleccionarEstadoLista();
        }

        /// <summary>
        /// Private fund history for the claim, with total days and weeks. The day sum is truncated
        /// by the int cast before dividing by 7, so 100.6 days count as 100 and give 14.29 weeks.
        /// </summary>
        public async Task<EntidadesPrivadasViewModel> CargarEntidadesPrivadasViewModel(decimal codPrestacion)
        {
            EntidadesPrivadasViewModel modelo = new EntidadesPrivadasViewModel();
            modelo.Entidades = await CargarHistoriaFondosPrivados(codPrestacion);
            modelo.DiasCotizadas = modelo.Entidades.Sum(x => x.Dias);
            modelo.SemanasCotizadas = decimal.Round((decimal)(int)modelo.Entidades.Sum(x => x.Dias) / 7, 2);
            return modelo;
        }

        /// <summary>
        /// Sums Dias over the rows given; for open novelties that figure depends on today's date.
        /// </summary>
        private decimal CalcularTiempoServicio(List<HistoriaLabConsolidadaViewModel> novedades)
        {
            return novedades.Sum(x => x.Dias);
        }
        /// <summary>
        /// Sums DiasAusencia, where a null absence count was already turned into 0.
        /// </summary>
        private decimal CalcularTiempoAusencia(List<HistoriaLabConsolidadaViewModel> novedades)
        {
            return novedades.Sum(x => x.DiasAusencia);
        }

        /// <summary>
        /// All process rows of the claim; the caller picks the newest by code.
        /// </summary>
        private async Task<IList<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPrestacionLista(decimal codPrestacion)
        {
            return await _prestacionEconomicaBD.SeleccionarProcesoPrestacion(codPrestacion);
        }

        /// <summary>
        /// Builds the base of the expediente from one process row: state, employee, legal
        /// representative, link data, pension type details and, for certain states, the assigned
        /// user. Every other section is added by CargarExpedientePension.
        /// </summary>
        private async Task<SolicitudPrestacionPensionViewModel> CargarSolicitudPension(decimal codProcesoPension)
        {
            SolicitudPrestacionPensionViewModel modelo = new SolicitudPrestacionPensionViewModel() { CodProcesoPrestacionPension = codProcesoPension };
            // The process row gives the claim code; everything below is read by that code, not by
            // codProcesoPension.
            ProcesoPrestacionPension_MPE procesoPrestacion = SeleccionarProcesoPrestacion(codProcesoPension);
            var prestacion = await SeleccionarPrestacionPension(procesoPrestacion.CODPRESTACION);
            modelo.CodPrestacion = procesoPrestacion.CODPRESTACION;
            modelo.CodEstadoPrestacion = prestacion.CODESTADOPRESTACIONPENSION;
            modelo.Empleado = SeleccionarEmpleadoPrestacion(procesoPrestacion.CODPRESTACION);
            var representantelegal = ObtenerPensionRepresentanteLegal(procesoPrestacion.CODPRESTACION);
            if (representantelegal != null)
            {
                modelo.RepresentanteLegal = representantelegal;
                // The representative's address is copied into the address block only when a
                // representative exists.
                modelo.DireccionM.DIRECCIONCOMPLETA = representantelegal.DIRECCION;
            }
            var prestacionInfo = SeleccionarPrestacionInfo(procesoPrestacion.CODPRESTACION);

            #region PrestacionPension

            modelo.EmailAlterno = prestacion.EMAILALTERNO;
            modelo.CodCertificado = prestacion.CODCERTIFICACION;
            modelo.TotalSemanasCotizadas = prestacion.SEMANASCOTIZADAS;
            modelo.TieneHijoConDiscapacidad = prestacion.TIENEHIJOCONDISCAPACIDAD == "S";
            // A missing link number falls back to 0 here, while CargarExpedientePension uses
            // .Value and throws instead.
            var vinculacion = SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.GetValueOrDefault(), procesoPrestacion.CODPRESTACION);
            modelo.FechaUltimoIngreso = vinculacion.FECHAINGRESOEMPRESA;
            modelo.CodTipoPension = prestacion.CODTIPOPENSION;
            modelo.TipoPension = SeleccionarTipoPension(prestacion.CODTIPOPENSION)?.TIPOPENSION;
            // TipoPensionPendiente is true for type codes 91, 92 and 93 only.
            modelo.TipoPensionPendiente = prestacion.CODTIPOPENSION == 91
                    || prestacion.CODTIPOPENSION == 92
                    || prestacion.CODTIPOPENSION == 93;
            // Type 7 loads the substitution data, and an empty object stands in when none is
            // stored so the view always has one.
            if (prestacion.CODTIPOPENSION == 7)
            {
                modelo.PensionSustitucion = await SeleccionarPensionSustitucion(prestacion.CODPRESTACION) ?? new PensionSustitucion_MPE();
            }
            // Type 17 does the same for the heirs' monthly payment data.
            if (prestacion.CODTIPOPENSION == 17)
            {
                modelo.PensionMesadaHerederos = await SeleccionarPensionMesadaHerederos(prestacion.CODPRESTACION) ?? new PensionMesada_MPE();
            }
            modelo.ESTIPOPENSIONDESCONOCIDO = prestacion.ESTIPOPENSIONDESCONOCIDO;
            modelo.CODTIPOPENSIONORIGINAL = prestacion.CODTIPOPENSIONORIGINAL;
            modelo.CODTIPOPENSIONELEGIDAEMP = prestacion.CODTIPOPENSIONELEGIDAEMP;
            modelo.TIPOPENSIONELEGIDAOBS = prestacion.TIPOPENSIONELEGIDAOBS;
            // The two messages are read by key from the claim's connection.
            modelo.TipoPensionSugeridaMensaje = SeleccionarMensaje(prestacion.CODPRESTACION, "PREPEN_SUGMEN");
            modelo.TipoPensionElegidaMensaje = SeleccionarMensaje(prestacion.CODPRESTACION, "PREPEN_ELEMEN");


            // The original and employee-chosen type names are only looked up when their codes are
            // present.
            if (prestacion.CODTIPOPENSIONORIGINAL.HasValue)
                modelo.TipoPensionOriginal = SeleccionarTipoPension(prestacion.CODTIPOPENSIONORIGINAL.Value)?.TIPOPENSION;
            if (prestacion.CODTIPOPENSIONELEGIDAEMP.HasValue)
                modelo.TipoPensionElegidaEmp = SeleccionarTipoPension(prestacion.CODTIPOPENSIONELEGIDAEMP.Value)?.TIPOPENSION;

            // The category comes from the type's CODCATEGORIAPENSION and falls back to 1 when the
            // type or its category is missing. The value is then cast to the enum without a range
            // check.
            modelo.CategoriaPension = (PensionEnum_M.EnumCategoriaPension)(SeleccionarTipoPension(prestacion.CODTIPOPENSION)?.CODCATEGORIAPENSION ?? 1);
            modelo.PrestacionPension = prestacion;
            #endregion

            #region Pension Tramite
            // A null CODMOTIVOINVALIDEZ is queried as 0, and a null result leaves MotivoInvalidez
            // null.
            var motivoInvalidez = SeleccionarMotivoInvalidez(prestacion.CODMOTIVOINVALIDEZ.GetValueOrDefault());
            modelo.MotivoInvalidez = motivoInvalidez?.MOTIVOINVALIDEZ;
            #endregion
            // PREPEN_FM_USASIG holds comma-separated state codes, defaulting to "9,16".
            // decimal.Parse throws on any entry that is not a number, including the empty one left
            // by a trailing comma.
            List<decimal> filtroEstado = FendaNo.BD.MotorExtension.LeerConfiguracion2(Motor, "PREPEN_FM_USASIG", "9,16").Split(',').Select(decimal.Parse).ToList();
            if (filtroEstado.Contains(modelo.CodEstadoPrestacion))
            {
                // The assigned user is only read for claims in one of the configured states;
                // otherwise UsuarioAsignado is left unset.
                modelo.UsuarioAsignado = await SelecionarUsuarioAsignado(prestacion.CODPRESTACION);
            }
            return modelo;
        }

        /// <summary>
        /// Current assignee of the claim as stored by the pension helper.
        /// </summary>
        private async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            return await _prestacionPensionBD.SelecionarUsuarioAsignado(codPrestacion);
        }

        /// <summary>
        /// The optional fechaDesde is passed through; all callers here leave it null.
        /// </summary>
        private async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return await _prestacionPensionBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }
        /// <summary>
        /// Loads the novelty lists and private fund totals, then the service figures. The SE
        /// figures come from the stored DIASCOTIZADOS and DIASAUS columns, not from the lists just
        /// loaded. Null columns count as 0.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicio(decimal codPrestacion)
        {
            TiemposDeServicioViewModel modelo = new TiemposDeServicioViewModel();
            var prestacion = await SeleccionarPrestacion(codPrestacion);
            PrestacionPension_MPE prestacionPension = await SeleccionarPrestacionPension(codPrestacion);
            modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);
            modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, prestacionPension.FECHACORTE);
            modelo.EntidadesPrivadas = await CargarEntidadesPrivadasViewModel(codPrestacion);
            #region Setear informacion
            // Service days include the absences, so taking the absences off again gives back
            // DIASCOTIZADOS: 7000 contributed plus 300 absent gives 7300, and a total of 7000.
            modelo.TiempoServicioDiasSE = prestacionPension.DIASCOTIZADOS.GetValueOrDefault() + prestacionPension.DIASAUS.GetValueOrDefault();
            modelo.TiempoAusenciaDiasSE = prestacionPension.DIASAUS.GetValueOrDefault();
            // Dividing by 7m keeps two decimals: 7300 days give 1042.86 and 100 days give 14.29.
            // Service weeks come from the service days, absences included.
            modelo.TiempoServicioSemanasSE = decimal.Round((decimal)((int)modelo.TiempoServicioDiasSE / 7m), 2);
            // Absence weeks are rounded on their own: 300 days give 42.86.
            modelo.TiempoAusenciaSemanasSE = decimal.Round((decimal)((int)modelo.TiempoAusenciaDiasSE / 7m), 2);
            modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
            // Weeks are a difference of two rounded values, which can differ by 0.01 from rounding
            // the days: 10 service and 5 absence days give 1.43 - 0.71 = 0.72, while 5 / 7 rounds
            // to 0.71.
            modelo.TiempoTotalSemanasSE = modelo.TiempoServicioSemanasSE - modelo.TiempoAusenciaSemanasSE;
            // The int cast drops any fractional day before dividing, so 7000.9 days count as 7000.
            modelo.TiempoServicioTotalSemanas = decimal.Round((decimal)((int)prestacionPension.DIASCOTIZADOSTOTAL.GetValueOrDefault() / 7m), 2);
            modelo.TiempoServicioTotalDias = prestacionPension.DIASCOTIZADOSTOTAL.GetValueOrDefault();
            #endregion
            return modelo;
        }

        /// <summary>
        /// Loads the claim's process log and flags the rows in the act state. That state code is
        /// read from PEN_ESTPROACT on the claim's connection, defaulting to "15". Only flagged rows
        /// get their act detail list, with each detail's dates chained from the row's FECHA.
        /// </summary>
        private List<LogProcesoPension_MPE> SeleccionarLogProceso(decimal codPrestacion)
        {
            var res = _prestacionEconomicaBD.SeleccionarLogProcesoPension(codPrestacion);
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            // Convert.ToDecimal throws when the configured value is not numeric.
            var codEstadoProcesoActo = Convert.ToDecimal(_prestacionEconomicaBD.SeleccionarConfiguracion2(cadenaConexion, "PEN_ESTPROACT", "15"));
            foreach (var item in res)
            {
                // Reset first so every row, not just the matching ones, has a definite flag.
                item.EsEstadoProcesoActo = false;
                if (item.CODESTADOPRESTACIONPENSION == codEstadoProcesoActo)
                {
                    item.EsEstadoProcesoActo = true;
                    item.PensionActoDetLista = SeleccionarPensionActoDetListaXProceso(cadenaConexion, codPrestacion, item.CODPROCESOPRESTACIONPENSION, item.CODESTADOPRESTACIONPENSION, item.FECHA);
                }

            }
            return res;
        }

        /// <summary>
        /// Finds the act details for one process row in three stages and returns null when none are
        /// found. First it takes the act linked to the process. Failing that, it matches by
        /// position. Finally it chains each detail's FechaIni to the previous detail's FECHA.
        /// </summary>
        public List<PensionActoDet_M> SeleccionarPensionActoDetListaXProceso(string cadenaConexion, decimal codPrestacion,
                                                                                decimal codProcesoPrestacionPension, decimal codEstadoPrestacionPension,
                                                                                DateTime fechaProceso)
        {

            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            var pensionActoLista = prestacionBD.SeleccionarPensionActoLista(codPrestacion, cadenaConexion);
            List<PensionActoDet_M> pensionActoDetLista = null;

            // Direct match: the first act whose CODPROCESOPRESTACIONPENSION equals the requested
            // process.
            if (pensionActoLista != null && pensionActoLista.Any(x => x.PensionActo.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension))
            {
                var codPensionActo = pensionActoLista.FirstOrDefault(x => x.PensionActo.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension).PensionActo.CODPENSIONACTO;
                pensionActoDetLista = prestacionBD.SeleccionarPensionActoDetLista(codPensionActo, cadenaConexion);
            }

            // The fallback also runs when the direct match found an act with no details.
            if (pensionActoDetLista == null || pensionActoDetLista.Any() == false)
            {
                var logPensionLista = _prestacionEconomicaBD.SeleccionarLogProcesoPension(codPrestacion)
                                                            ?.Where(x => x.CODESTADOPRESTACIONPENSION == codEstadoPrestacionPension)
                                                            ?.ToList();

                if (logPensionLista != null && logPensionLista.Any() && pensionActoLista != null && pensionActoLista.Any())
                {
                    // Positional match: with logged processes 30, 45 and 60 in this state, process
                    // 45 sits at index 1. Acts ordered by code 201, 215 and 230 then give act 215
                    // at the same index.
                    var index = logPensionLista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).ToList()
                                                    .FindIndex(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);
                    var pensionActoList = pensionActoLista.OrderBy(x => x.PensionActo.CODPENSIONACTO).ToList();

                    // A process not found in the log, or an index past the last act, leaves the
                    // list null.
                    if (index != -1 && index < pensionActoList.Count)
                    {
                        var codPensionActo = pensionActoList[index].PensionActo.CODPENSIONACTO;
                        pensionActoDetLista = prestacionBD.SeleccionarPensionActoDetLista(codPensionActo, cadenaConexion);
                    }
                }
            }

            if (pensionActoDetLista != null && pensionActoDetLista.Any())
            {
                // The first detail starts at fechaProceso, and each later one starts at the
                // previous detail's FECHA. With fechaProceso Mar 1 and details dated Mar 5 and Mar
                // 9, the spans are Mar 1 to Mar 5 and Mar 5 to Mar 9.
                var orden = 0;
                DateTime? fechaPrimerDetalle = null;
                foreach (var item in pensionActoDetLista)
                {
                    if (orden == 0)
                        item.FechaIni = fechaProceso;
                    else
                        item.FechaIni = fechaPrimerDetalle;

                    item.FechaFin = item.PensionActoDet.FECHA;
                    fechaPrimerDetalle = item.PensionActoDet.FECHA;
                    orden += 1;
                }
            }

            return pensionActoDetLista;
        }

        /// <summary>
        /// One process row by its own code; CargarSolicitudPension relies on a non-null result.
        /// </summary>
        private ProcesoPrestacionPension_MPE SeleccionarProcesoPrestacion(decimal codProcesoPrestacionPension)
        {
            return _prestacionEconomicaBD.SeleccionarProcesoPrestacionPension(codProcesoPrestacionPension);
        }

        /// <summary>
        /// Pass-through to the filter view row of one claim.
        /// </summary>
        private PrestacionPensionGalbedex_VPE SeleccionarFiltroPension(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarFiltroPension(codPrestacion);
        }
        #endregion


        /// <summary>
        /// Approves or returns the request and settlement step. The BLOESC_PEN check on the
        /// escalation process runs first, on both the remote and the local route.
        /// </summary>
        public async Task GestionarSolicitudYLiquidacionApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
        {
            _escalamientoPrc.ValidarProcesoActivo("BLOESC_PEN", codPrestacion);

            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {

                await PensionApi(
              EnumPensionApiMetodo.GestionarSolicitudYLiquidacion,
              new PrestacionPensionApiRequest()
              {
                  GestionarSolicitudYLiquidacionRequest = new GestionarSolicitudYLiquidacionRequest()
                  {
                      CodPrestacion = codPrestacion,
                      Obs = obs,
                      EstadoPaso = (decimal)estadoPaso
                  }
              }
          );
            }
            else
            {
                await GestionarSolicitudYLiquidacion(codPrestacion, obs, estadoPaso);
            }
        }

        /// <summary>
        /// Moves the claim from its newest process row. Aprobado goes to step 4 with state 11;
        /// Devuelto goes to step 3 with state 12. Any other value throws, as does an empty process
        /// list. ValidarAsignacion runs before the move, so with PREPEN_VALREP left at "12" only a
        /// return can replace an inactive assignee.
        /// </summary>
        public async Task GestionarSolicitudYLiquidacion(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            var procesoPasoLista = await prestacionBD.SeleccionarProcesoPaso(codPrestacion);
            if (procesoPasoLista == null || (procesoPasoLista.Any() == false)) throw new ApplicationException($"No se logro cargar el proceso de la pensión {codPrestacion}");
            // The current process is the one with the highest code, as in CargarExpedientePension.
            decimal codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;
            decimal codEstadoPasoActual = (decimal)estadoPaso;
            decimal codProcesoPasoNuevo;
            decimal codPrestacionEstadoNuevo;
            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codProcesoPasoNuevo = 4;
                codPrestacionEstadoNuevo = 11;
            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                codProcesoPasoNuevo = 3;
                codPrestacionEstadoNuevo = 12;
            }
            else throw new ApplicationException("Estado del paso desconocido");
            var pension = await SeleccionarPrestacionPension(codPrestacion);
            // Assignment code 2 with validarExistenciaUsuario true: a replacement assignee that
            // cannot be found aborts the move with an exception.
            await ValidarAsignacion(codPrestacion, 2, codPrestacionEstadoNuevo, pension.CODTIPOPENSION, pension.CODTIPOTRAMITEPENSION, true);
            await prestacionBD.MoverProcesoPension(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, obs);
        }


        #region Documentos
        /// <summary>
        /// Remote or local lookup of one stored document of the claim by document type.
        /// </summary>
        public async Task<PrestacionDocPension_MPE> BuscarDocumentoApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.BuscarDocumento,
                    new PrestacionPensionApiRequest()
                    {
                        BuscarDocumentoRequest = new BuscarDocumentoRequest()
                        {
                            CodPrestacion = codPrestacion,
                            CodTipoDocumento = codTipoDocumento
                        }
                    }
                );
                // Assumes the BuscarDocumentoResponse section is present in the reply.
                return response.BuscarDocumentoResponse.Modelo;
            }
            else
            {
                return BuscarDocumento(codPrestacion, codTipoDocumento);
            }
        }

        /// <summary>
        /// Returns whatever the helper finds, possibly null.
        /// </summary>
        public PrestacionDocPension_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _prestacionPensionBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }
        /// <summary>
        /// Remote or local observations for one document of the claim.
        /// </summary>
        public async Task<PensionDocumentoObservacion> CargarObservacionesApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                EnumPensionApiMetodo.CargarObservaciones,
                new PrestacionPensionApiRequest()
                {
                    CargarObservacionesRequest = new CargarObservacionesRequest()
                    {
                        CodPrestacion = codPrestacion,
                        CodTipoDocumento = codTipoDocumento
                    }
                }
            );
                return response.CargarObservacionesResponse.Modelo;
            }
            else
            {
                return await CargarObservaciones(codPrestacion, codTipoDocumento);
            }
        }

        /// <summary>
        /// Pass-through to the pension helper.
        /// </summary>
        public async Task<PensionDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return await _prestacionPensionBD.CargarObservaciones(codPrestacion, codTipoDocumento);
        }
        #endregion

        #region Observaciones
        /// <summary>
        /// Remote or local list of the claim's general observations.
        /// </summary>
        public async Task<List<ObservacionPE>> CargarObservacionPEApi(decimal codPrestacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.CargarObservacionPE,
                    new PrestacionPensionApiRequest()
                    {
                        CargarObservacionPERequest = new CargarObservacionPERequest()
                        {
                            CodPrestacion = codPrestacion
                        }
                    }
                );

                return response.CargarObservacionPEResponse.Lista;
            }
            else
            {
                return await CargarObservacionPE(codPrestacion);
            }
        }

        /// <summary>
        /// Local read through PrestacionEconomicaBD.
        /// </summary>
        public async Task<List<ObservacionPE>> CargarObservacionPE(decimal codPrestacion)
        {
            return await _prestacionEconomicaBD.CargarObservacionesPE(codPrestacion);
        }
        #endregion

        #region INSERTAR

        /// <summary>
        /// Routes by the entity carried in the model itself, so the caller must set both
        /// CodPrestacion and CodEntidad.
        /// </summary>
        public async Task InsertarObservacionesApi(ObservacionDocumento modelo)
        {
            bool usarApi = await UsarApi(modelo.CodPrestacion, modelo.CodEntidad);
            if (usarApi)
            {
                await PensionApi(
                  EnumPensionApiMetodo.InsertarObservaciones,
                  new PrestacionPensionApiRequest()
                  {
                      InsertarObservacionesRequest = new InsertarObservacionesRequest()
                      {
                          ObservacionDocumento = modelo
                      }
                  }
                );
            }
            else
            {
                await InsertarObservaciones(modelo);
            }
        }

        /// <summary>
        /// Local insert of a document observation.
        /// </summary>
        public async Task InsertarObservaciones(ObservacionDocumento modelo)
        {
            await _prestacionEconomicaBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Same routing as InsertarObservacionesApi, for a general observation.
        /// </summary>
        public async Task InsertarObservacionPEApi(ObservacionPE modelo)
        {
            bool usarApi = await UsarApi(modelo.CodPrestacion, modelo.CodEntidad);
            if (usarApi)
            {
                await PensionApi(
                    EnumPensionApiMetodo.InsertarObservacionPE,
                    new PrestacionPensionApiRequest()
                    {
                        InsertarObservacionPERequest = new InsertarObservacionPERequest()
                        {
                            ObservacionPE = modelo
                        }
                    }
                );
            }
            else
            {
                await InsertarObservacionPE(modelo);
            }
        }
        /// <summary>
        /// Local insert of a general observation.
        /// </summary>
        public async Task InsertarObservacionPE(ObservacionPE modelo)
        {
            await _prestacionEconomicaBD.InsertarObservacionPE(modelo);
        }
        #endregion


        /// <summary>
        /// Beneficiaries of the claim, used by the expediente.
        /// </summary>
        public async Task<List<PensionBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            return await _prestacionPensionBD.CargarBeneficiarios(codPrestacion);
        }
        /// <summary>
        /// The generic claim row; the claim code selects it and CODEMPLEADO and CODENTIDAD are read
        /// from it.
        /// </summary>
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {

            return await _prestacionPensionBD.SeleccionarPrestacion(codPrestacion);
        }

        /// <summary>
        /// The pension row holding type, procedure, state, cut-off date and request flags; many
        /// methods here read it again rather than pass it along.
        /// </summary>
        public async Task<PrestacionPension_MPE> SeleccionarPrestacionPension(decimal codPrestacion)
        {

            return await _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
        }


        /// <summary>
        /// The answer section is loaded only for pension types listed in TIPO_PEN_VER_RESUL; for
        /// any other type it returns null. With the default "0" only a type code of 0 matches. A
        /// non-numeric entry makes decimal.Parse throw.
        /// </summary>
        public async Task<PensionRespuestaVM> SeleccionarRespuestaPension(decimal codPrestacion, decimal codTipoPension)
        {
            List<decimal> filtroEstado = FendaNo.BD.MotorExtension.LeerConfiguracion2(Motor, "TIPO_PEN_VER_RESUL", "0").Split(',').Select(decimal.Parse).ToList();
            if (filtroEstado.Contains(codTipoPension))
            {
                return await _prestacionPensionBD.SeleccionarRespuestaPension(codPrestacion);
            }
            return null;

        }

        /// <summary>
        /// Salary history rows of the employee, before any grouping.
        /// </summary>
        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleadoSal(decimal codEmpleado)
        {
            return await _prestacionPensionBD.SeleccionarListaXEmpleado(codEmpleado);
        }

        /// <summary>
        /// State catalog used to label salary groups.
        /// </summary>
        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {
            return await _prestacionPensionBD.SeleccionarEstadoHistoriaSal();
        }

        /// <summary>
        /// Groups salary rows by year, then by month and entity, and keeps each group's earliest
        /// start and latest end. Rows for 2021, month 3, entity 5 dated Mar 1 to Mar 15 and Mar 16
        /// to Mar 31 become one month running Mar 1 to Mar 31. A null FechaIni or FechaFin makes
        /// .Value throw.
        /// </summary>
        private List<PeriodoMes_M> ObtenerPeriodoLista(List<HistoriaSalConsolidada> historiaSalarialLista)
        {
            var lista = new List<PeriodoMes_M>();
            lista = historiaSalarialLista.GroupBy(x => x.Periodo).Select(x => new PeriodoMes_M()
            {
                Periodo = x.Key,
                Meses = x.GroupBy(y => new { y.Mes, y.CodEntidad, y.Entidad })
                                .Select(y => new Mes_M()
                                {
                                    Mes = y.Key.Mes,
                                    CodEntidad = y.Key.CodEntidad,
                                    Entidad = y.Key.Entidad,
                                    FechaIni = y.Min(z => z.FechaIni.Value),
                                    FechaFin = y.Max(z => z.FechaFin.Value)
                                }).ToList()
            }).ToList();
            return lista;
        }

        /// <summary>
        /// Always returns the raw salary history. The averaging window rows are added only for
        /// ordinary claims whose cut-off date is set. Substitution and heirs' requests return
        /// early, and a FECHACORTE equal to DateTime.MinValue is treated as unset.
        /// </summary>
        private async Task<HistoriaPensionSalarialListas> ObtenerHistoriaSalarialListas(decimal codPrestacion)
        {
            HistoriaPensionSalarialListas historiaSalarialListas = new HistoriaPensionSalarialListas();
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            historiaSalarialListas.HistoriaSalarialLista = await SeleccionarListaXEmpleadoSal(prestacion.CODEMPLEADO);
            PrestacionPension_MPE prestacionPension = await SeleccionarPrestacionPension(codPrestacion);
            if (prestacionPension.ESSOLICITUDSUSTITUCION == "S" || prestacionPension.ESSOLICITUDMESADAHEREDEROS == "S") return historiaSalarialListas;
            if (DateTime.MinValue != prestacionPension.FECHACORTE)
            {
                DateTime fechaFin = prestacionPension.FECHACORTE;
                var resultado = ObtenerBasicoPromedio(prestacion.CODEMPLEADO, fechaFin);
                historiaSalarialListas.LiqVinculacionDetLista = resultado.Item2?.ToList();
            }
            return historiaSalarialListas;
        }
        /// <summary>
        /// Returns the basic salary and the salary rows inside the averaging window. The window is
        /// MESESBASIPRO months long (12 when the alias is blank) and ends at the latest FECHAFIN
        /// among the novelties. If any FECHAFIN is null, it ends at fechaCorte instead. At least
        /// one non-retirement row must overlap the window, because LastOrDefault and Average both
        /// need a row.
        /// </summary>
        public Tuple<decimal, IEnumerable<Modelo.PE.LiqVinculacionPreDet>> ObtenerBasicoPromedio(decimal codEmpleado, DateTime fechaCorte)
        {
            // The basic is the only value returned besides the rows; it stays at default until the
            // last step assigns it.
            decimal basicoPromedio = default;
            IEnumerable<Modelo.PE.LiqVinculacionPreDet> LiqVinculacionDetLista;
            var novedadLista = SeleccionarListaXEmpleado(codEmpleado);
            // An alias made only of spaces counts as blank and falls back to 12, while any other
            // non-numeric text makes Convert.ToDecimal throw.
            decimal periodoSalario = !string.IsNullOrWhiteSpace(Motor.LeerAliasNumeroDet("PREPENCONF", "MESESBASIPRO", "")) ? Convert.ToDecimal(Motor.LeerAliasNumeroDet("PREPENCONF", "MESESBASIPRO", "")) : 12;
            // One open novelty is enough to end the window at fechaCorte. Otherwise the latest
            // FECHAFIN is used: with ends 2022-12-31 and 2023-06-30 and no open row, the window
            // ends 2023-06-30.
            var fechaFin = novedadLista.Any(x => x.FECHAFIN == null) ? fechaCorte : novedadLista.Max(x => x.FECHAFIN).GetValueOrDefault(fechaCorte);
            // The window goes back periodoSalario months and adds one day: 12 months before
            // 2023-06-30 is 2022-06-30, so it starts 2022-07-01. Convert.ToInt32 rounds a
            // fractional month count to the nearest even number, so 6.5 gives 6.
            DateTime fechaIni = fechaFin.AddMonths(Convert.ToInt32(periodoSalario * -1)).AddDays(1);

            // A row is kept when it starts by the window's end and ends, or stays open, on or
            // after its start. Retirement rows are dropped. A row from 2021-01-01 to 2022-07-01 is
            // kept, one ending 2022-06-30 is not.
            novedadLista = novedadLista.Where(x => x.FECHAINI <= fechaFin && (x.FECHAFIN == null || x.FECHAFIN >= fechaIni) && !x.EsNovedadRetiro).OrderBy(x => x.FECHAINI).ToList();

            // Open rows are given fechaCorte as their end date in the returned detail.
            var LiqVinculacionPreDetLista = novedadLista.Select(x => new Modelo.PE.LiqVinculacionPreDet()
            {
                FECHAINI = x.FECHAINI,
                FECHAFIN = x.FECHAFIN.GetValueOrDefault(fechaCorte),
                BASICO = x.BASICO,
                BASICOENCARGO = x.BASICOENCARGO
            }).ToList();

            // The basic is taken from the row with the latest start date, not from an average over
            // the window.
            decimal basicoPensional = LiqVinculacionPreDetLista.OrderBy(x => x.FECHAINI).LastOrDefault().BASICO;
            decimal basicoPromedioPensional = LiqVinculacionPreDetLista.Average(x => x.BASICO);
            basicoPromedio = basicoPensional;
            LiqVinculacionDetLista = LiqVinculacionPreDetLista;
            return new Tuple<decimal, IEnumerable<Modelo.PE.LiqVinculacionPreDet>>(basicoPromedio, LiqVinculacionDetLista);
        }

        /// <summary>
        /// The remote request carries only the act code; codPrestacion serves just to find the
        /// entity's routing flag.
        /// </summary>
        public async Task<PensionActo_MPE> SeleccionarPensionActoApi(decimal codPrestacion, decimal codPensionActo, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.SeleccionarPensionActo,
                    new PrestacionPensionApiRequest()
                    {
                        SeleccionarPensionActoRequest = new SeleccionarPensionActoRequest()
                        {
                            CodPensionActo = codPensionActo
                        }
                    }
                );

                return response.SeleccionarPensionActoResponse.Modelo;
            }
            else
            {
                return SeleccionarPensionActo(codPensionActo);
            }
        }

        /// <summary>
        /// Builds a fresh PrestacionPensionBD for this single read.
        /// </summary>
        public PensionActo_MPE SeleccionarPensionActo(decimal codPensionActo)
        {
            PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(Motor);
            return prestacionPensionBD.SeleccionarPensionActo(codPensionActo);
        }

        /// <summary>
        /// Substitution data; null when none is stored, which CargarSolicitudPension replaces with
        /// an empty object.
        /// </summary>
        public async Task<PensionSustitucion_MPE> SeleccionarPensionSustitucion(decimal codPrestacion)
        {
            return await _prestacionPensionBD.SeleccionarPensionSustitucion(codPrestacion);
        }

        /// <summary>
        /// Heirs' monthly payment data, with the same null handling by its caller.
        /// </summary>
        public async Task<PensionMesada_MPE> SeleccionarPensionMesadaHerederos(decimal codPrestacion)
        {
            return await _prestacionPensionBD.SeleccionarPensionMesadaHerederos(codPrestacion);
        }


        /// <summary>
        /// Approves or returns the current administrative act step, after the same BLOESC_PEN check
        /// used for the request step.
        /// </summary>
        public async Task GestionarActoAdministrativoApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
        {
            _escalamientoPrc.ValidarProcesoActivo("BLOESC_PEN", codPrestacion);


            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {

                await PensionApi(
          EnumPensionApiMetodo.GestionarActoAdministrativo,
          new PrestacionPensionApiRequest()
          {
              GestionarActoAdministrativoRequest = new GestionarActoAdministrativoRequest()
              {
                  CodPrestacion = codPrestacion,
                  Obs = obs,
                  EstadoPaso = (decimal)estadoPaso
              }
          }
      );
            }
            else
            {
                await GestionarActoAdministrativo(codPrestacion, obs, estadoPaso);
            }
        }

        /// <summary>
        /// Works on the last detail of the current act, meaning the first act the query returns.
        /// Approval marks it "A" and records the next flow step and its assignee. A return marks it
        /// "D" with the given observations and moves the claim to step 3, state 22. Any other value
        /// throws, as does a missing act or detail.
        /// </summary>
        public async Task GestionarActoAdministrativo(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            PensionActo_M pensionActo = SeleccionarPensionActoActual(codPrestacion);
            PensionActoDet_M pensionActoDet = pensionActo?.PensionActoDetLista?.LastOrDefault();
            if (pensionActo == null || pensionActoDet == null) throw new ApplicationException("No fue posible cargar la información del acto");
            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
                // The flow steps are read on the claim's own connection.
                var pensionActoFlujoLista = prestacionBD.SeleccionarPensionActoFlujoLista(cadenaConexion);
                // The current step is the flow row matching the act's CODPENSIONACTOFLUJO. If none
                // matches, reading its ORDENPASO in the next query throws NullReferenceException.
                var pasoActual = pensionActoFlujoLista.FirstOrDefault(x => x.CODPENSIONACTOFLUJO == pensionActo.PensionActo.CODPENSIONACTOFLUJO);
                // The next step is the lowest ORDENPASO above the current one; on the last step
                // there is none.
                var pasoSiguiente = pensionActoFlujoLista.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
                // The next step's user comes from the act detail whose flow code equals the step's
                // ASIGNARUSUARIOPASO. With ASIGNARUSUARIOPASO 3, the user assigned on the act's
                // flow-3 detail is reused.
                string usuarioAsignar = null;
                if (pasoSiguiente?.ASIGNARUSUARIOPASO != null)
                {
                    PensionActoDet_M pasoUsuarioAsignar = pensionActo.PensionActoDetLista.FirstOrDefault(x => x.PensionActoDet.CODPENSIONACTOFLUJO == pasoSiguiente.ASIGNARUSUARIOPASO.Value);
                    usuarioAsignar = pasoUsuarioAsignar?.PensionActoDet?.USUARIOASIGNADO;
                }

                // With no user found that way, the user of assignment 2 on the claim is used, and
                // if that is missing too the approval stops with an exception.
                if (string.IsNullOrWhiteSpace(usuarioAsignar))
                {
                    var pensionAsignacionDet = prestacionBD.SeleccionarPensionAsignacionDet(codPrestacion, 2);
                    if (pensionAsignacionDet == null) throw new ApplicationException("No se encontró el usuario sustanciador asociado a la prestación");
                    usuarioAsignar = pensionAsignacionDet.USUARIO;
                }

                pensionActoDet.PensionActoDet.ESTADO = "A";
                // Blank observations keep the detail's existing text on approval, but a return
                // always overwrites it.
                if (string.IsNullOrWhiteSpace(obs) == false) pensionActoDet.PensionActoDet.OBSERVACIONES = obs;
                // On the last step pasoSiguiente is null and is passed to the insert as is.
                prestacionBD.InsertarGestionPensionActo(pensionActoDet.PensionActoDet, pasoSiguiente, usuarioAsignar);
            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                pensionActoDet.PensionActoDet.ESTADO = "D";
                pensionActoDet.PensionActoDet.OBSERVACIONES = obs;
                prestacionBD.InsertarGestionPensionActo(pensionActoDet.PensionActoDet, null, null);
                // A returned act also moves the whole claim, passing the Devuelto value as the
                // step state.
                await TransaccionSiguientePaso(codPrestacion, (decimal)estadoPaso, 3, 22, obs);
            }
            else throw new ApplicationException("Estado del paso desconocido");
        }

        /// <summary>
        /// Closes the newest process row and opens one with the given step, state and step state. A
        /// missing pension row or an empty process list throws. The pension object gets the new
        /// state in memory before ValidarAsignacion and the move, so MoverProcesoPension receives
        /// it already updated.
        /// </summary>
        public async Task TransaccionSiguientePaso(decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo, string obs = "")
        {
            var pension = await SeleccionarPrestacionPension(codPrestacion);
            if (pension == null) throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            var procesoPrestacionLista = await prestacionBD.SeleccionarProcesoPrestacion(codPrestacion);
            if (procesoPrestacionLista == null || (procesoPrestacionLista.Any() == false)) throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");
            // The newest row by code is the one being closed.
            var procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();
            var procesoPrestacionNuevo = new ProcesoPrestacionPension_MPE { CODPROCESOPASOPENSION = codPasoNuevo, CODESTADOPRESTACIONPENSION = codEstadoNuevo, CODESTADOPASO = codEstadoPaso };
            pension.CODESTADOPRESTACIONPENSION = procesoPrestacionNuevo.CODESTADOPRESTACIONPENSION;

            await ValidarAsignacion(codPrestacion, 2, codEstadoNuevo, pension.CODTIPOPENSION, pension.CODTIPOTRAMITEPENSION, true);

            await prestacionBD.MoverProcesoPension(pension, procesoPrestacionActual.CODPROCESOPRESTACIONPENSION, procesoPrestacionNuevo, obs);
        }

        /// <summary>
        /// The current act is simply the first one the query returns, so the query's ordering
        /// decides it; null when there is none.
        /// </summary>
        private PensionActo_M SeleccionarPensionActoActual(decimal codPrestacion)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var pensionActoLista = prestacionBD.SeleccionarPensionActoLista(codPrestacion, cadenaConexion);
            var pensionActo = pensionActoLista != null ? pensionActoLista.FirstOrDefault() : null;
            return pensionActo;
        }

        /// <summary>
        /// Keeps the first act returned and any other act that has no detail in state "I". An act
        /// with a null detail list is kept only if it is the first. With acts 50, 40 and 30 where
        /// 40 has an "I" detail, 50 and 30 remain.
        /// </summary>
        private List<PensionActo_M> SeleccionarPensionActoLista(decimal codPrestacion)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var pensionActoLista = prestacionBD.SeleccionarPensionActoLista(codPrestacion, cadenaConexion);
            // With no acts ultimoCodigo is 0, and a null list returns null rather than an empty
            // one.
            var ultimoCodigo = pensionActoLista?.FirstOrDefault()?.PensionActo?.CODPENSIONACTO ?? 0;
            var pensionActo = pensionActoLista != null ? pensionActoLista.Where(x => x.PensionActo.CODPENSIONACTO == ultimoCodigo || (x.PensionActoDetLista != null && !x.PensionActoDetLista.Any(y => y.PensionActoDet.ESTADO == "I")))?.ToList() : null;
            return pensionActo;
        }

        /// <summary>
        /// Reads one alias entry; EsOrdenValido and ListaFiltroEstados parse its text.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            return _prestacionEconomicaBD.SeleccionarAliasNumeroDet(codAliasNumero, codEntrada);
        }

        /// <summary>
        /// Builds the distribution queue. The state filter from PREPENLIFIESRE is set on the shared
        /// filter before both queries, so local and remote rows use the same states. Local rows
        /// come first, remote ones are appended, and the merged list is sorted by FechaEstado.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoPensionApi(PEFiltroReparto filtro)
        {
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            List<PEFiltroRepartoItem> filtroLista = new List<PEFiltroRepartoItem>();
            filtro.ListaEstadoReparto = ListaFiltroEstados("PREPENLIFIESRE");

            var lista = await CargarFiltroRepartoPensionAsync(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            // Unlike the per-claim routing, this asks whether any entity uses the API, since the
            // queue spans all entities.
            bool usarApi = await UsarApiFiltro();
            if (usarApi)
            {
                var response = await PensionApi(
                    EnumPensionApiMetodo.CargarFiltroRepartoPension,
                    new PrestacionPensionApiRequest()
                    {
                        CargarFiltroRepartoPensionRequest = new CargarFiltroRepartoPensionRequest()
                        {
                            PensionRepartoFiltro = filtro
                        }
                    }
                );

                if (response.CargarFiltroRepartoPensionResponse.Lista != null && response.CargarFiltroRepartoPensionResponse.Lista.Any())
                    filtroLista.AddRange(response.CargarFiltroRepartoPensionResponse.Lista);

            }
            return filtroLista.OrderBy(x => x.FechaEstado).ToList();
        }

        /// <summary>
        /// Loads the distribution rows and marks assignees' inactive flag with one batched user
        /// query for all distinct non-blank names. Rows whose user is blank or not returned keep
        /// their existing flag. ToDictionary throws if the user query returns the same USUARIO
        /// twice.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoPensionAsync(PEFiltroReparto filtro)
        {
            var lista = await _prestacionEconomicaBD.CargarFiltroRepartoPensionAsync(filtro);
            var usuariosAsignados = lista
                .Where(x => !string.IsNullOrWhiteSpace(x.UsuarioAsignado))
                .Select(x => x.UsuarioAsignado)
                .Distinct()
                .ToList();
            var usuarios = await _prestacionEconomicaBD.ObtenerUsuariosGalbedex(usuariosAsignados);
            var usuarioDict = usuarios.ToDictionary(u => u.USUARIO, u => u.INACTIVO);
            foreach (var item in lista)
            {
                if (!string.IsNullOrWhiteSpace(item.UsuarioAsignado) &&
                    usuarioDict.TryGetValue(item.UsuarioAsignado, out var inactivo))
                {
                    item.UsuarioAsignadoInactivo = inactivo;
                }
            }
            return lista;
        }

        /// <summary>
        /// Narrows a list to the states of codFiltro, fills each row's inactive flag, then keeps at
        /// most numRegistros rows, 500 unless stated otherwise.
        /// </summary>
        private async Task<List<PensionesFiltroItem>> AplicarFiltros(List<PensionesFiltroItem> lista, string codFiltro, int numRegistros = 500)
        {
            List<PensionesFiltroItem> listaGestion = await ListaFiltroGestion(lista, codFiltro);
            List<PensionesFiltroItem> listaReparto = await ListaFiltroReparto(listaGestion);

            return listaReparto.Take(numRegistros).ToList();
        }

        /// <summary>
        /// Keeps rows whose state is in the alias list; a null CodEstadoPrestacion makes .Value
        /// throw.
        /// </summary>
        private async Task<List<PensionesFiltroItem>> ListaFiltroGestion(List<PensionesFiltroItem> lista, string codFiltro)
        {
            List<decimal> filtroEstados = ListaFiltroEstados(codFiltro);

            return await Task.FromResult(lista.Where(x => filtroEstados.Contains(x.CodEstadoPrestacion.Value)).ToList());
        }

        /// <summary>
        /// Reads the alias under PREPENCONF and parses each comma-separated part. A blank alias or
        /// any non-numeric part makes Convert.ToDecimal throw.
        /// </summary>
        public List<decimal> ListaFiltroEstados(string codFiltro)
        {
            string[] listaCadena = CargarDatosAlias("PREPENCONF", codFiltro).Split(',');
            List<decimal> filtroEstados = listaCadena.Select(x => Convert.ToDecimal(x)).ToList();
            return filtroEstados;
        }

        /// <summary>
        /// Only coordinators may reassign. Items come as "codPrestacion-codEntidad" and are grouped
        /// by entity, so each entity's claims go in one local or remote call: "120-3", "121-3" and
        /// "130-5" become {3: [120, 121], 5: [130]}. The message lists the applicant codes of
        /// claims the user could not take, or is empty when all succeeded.
        /// </summary>
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
        {
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            bool esCoordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinadorPEPension");
            if (!esCoordinador) throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinadorPEPension");
            Dictionary<decimal, List<decimal>> dic = new Dictionary<decimal, List<decimal>>();
            foreach (var item in prestaciones)
            {
                // Parts after the second dash are ignored; an item without a dash makes [1] throw
                // IndexOutOfRangeException, and duplicates are sent twice.
                decimal codPrestacion = Convert.ToDecimal(item.Split("-")[0]);
                decimal codEntidad = Convert.ToDecimal(item.Split("-")[1]);
                if (dic.ContainsKey(codEntidad))
                    dic[codEntidad].Add(codPrestacion);
                else
                    dic.Add(codEntidad, new List<decimal> { codPrestacion });
            }

            List<decimal> codigosErrores = new List<decimal>();
            foreach (var item in dic)
            {
                var codigoErrorLista = await ActualizarUsuarioAsignadoPensionApi(item.Value, usuarioAsignado, item.Key);
                if (codigoErrorLista != null && codigoErrorLista.Any())
                    codigosErrores.AddRange(codigoErrorLista);
            }

            return codigosErrores.Count() > 0 ? string.Format("El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {0}", string.Join(", ", codigosErrores.ToArray())) : "";
        }

        /// <summary>
        /// Passes 0 as the claim code, which UsarApi ignores; the entity alone decides the route.
        /// The remote reply's ValorLista is returned as the error list.
        /// </summary>
        public async Task<List<decimal>> ActualizarUsuarioAsignadoPensionApi(List<decimal> codPrestacionLista, string usuarioAsignado, decimal codEntidad)
        {
            bool usarApi = await UsarApi(0, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
               EnumPensionApiMetodo.ActualizarUsuarioAsignadoPension,
               new PrestacionPensionApiRequest()
               {
                   ActualizarUsuarioAsignadoPensionRequest = new ActualizarUsuarioAsignadoPensionRequest()
                   {
                       CodPrestacionLista = codPrestacionLista,
                       UsuarioAsignado = usuarioAsignado
                   }
               }
           );
                return response.ActualizarUsuarioAsignadoPensionResponse.ValorLista;
            }
            else
            {
                return await ActualizarUsuarioAsignadoPension(codPrestacionLista, usuarioAsignado);
            }
        }

        /// <summary>
        /// Assigns each claim to the user only if the user holds the role built from the claim's
        /// pension type and procedure. Assignment code 3 is updated. Each claim that fails adds its
        /// CODSOLICITANTE, not its claim code, to the returned list.
        /// </summary>
        public async Task<List<decimal>> ActualizarUsuarioAsignadoPension(List<decimal> codPrestacionLista, string usuarioAsignado)
        {
            List<decimal> codigosErrores = new List<decimal>();
            foreach (decimal codPrestacion in codPrestacionLista)
            {
                var pension = await SeleccionarPrestacionPension(codPrestacion);
                var existeUsuario = await ValidarUsuarioRolxPrestacionEstado(pension, "GestionarPension", usuarioAsignado);
                if (existeUsuario)
                {
                    await _prestacionEconomicaBD.ActualizarUsuarioAsignadoPension(pension.CODPRESTACION, 3, usuarioAsignado);
                }
                else
                {
                    codigosErrores.Add(pension.CODSOLICITANTE);
                }
            }
            return codigosErrores;

        }

        /// <summary>
        /// The role name is built as sigla-type-procedure, so type 4 and procedure 2 give
        /// "GestionarPension-4-2".
        /// </summary>
        private async Task<bool> ValidarUsuarioRolxPrestacionEstado(PrestacionPension_MPE pension, string siglaRol, string usuarioAsignado)
        {
            string rolUsuario = $"{siglaRol}-{pension.CODTIPOPENSION}-{pension.CODTIPOTRAMITEPENSION}";
            return await _prestacionEconomicaBD.ValidarUsuarioRolxPrestacionEstado(rolUsuario, usuarioAsignado);
        }

        /// <summary>
        /// Remote or local notification record for one act of the claim.
        /// </summary>
        public async Task<ActoNotifPension_MPE> ObtenerNotificacionActoApi(decimal codPrestacion, decimal codActo, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad);
            if (usarApi)
            {
                var response = await PensionApi(
                EnumPensionApiMetodo.ObtenerNotificacionActo,
                new PrestacionPensionApiRequest()
                {
                    ObtenerNotificacionActoRequest = new ObtenerNotificacionActoRequest()
                    {
                        CodPrestacion = codPrestacion,
                        CodActo = codActo
                    }
                }
            );

                return response.ObtenerNotificacionActoResponse.Modelo;
            }
            else
            {
                return ObtenerNotificacionActo(codPrestacion, codActo);
            }

        }

        /// <summary>
        /// Local notification lookup through PrestacionEconomicaBD.
        /// </summary>
        public ActoNotifPension_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _prestacionEconomicaBD.ObtenerNotificacionActoPension(codPrestacion, codActo);
        }

        /// <summary>
        /// Returns the state's text, or an empty string when the code has no record.
        /// </summary>
        public string EstadoNotificacion(decimal codNotificacionEstado)
        {
            var info = _prestacionEconomicaBD.EstadoNotificacion(codNotificacionEstado);
            return info == null ? string.Empty : info.ACTONOTIFESTADO;
        }

        /// <summary>
        /// True as soon as any entity in the catalog has USARAPI "S"; used by the cross-entity
        /// queue methods.
        /// </summary>
        public async Task<bool> UsarApiFiltro()
        {
            var listaEntidad = await SeleccionarEntidadListaAsync();
            Entidad_MH entidad = listaEntidad.FirstOrDefault(x => x.USARAPI == "S");
            return entidad != null;
        }
        /// <summary>
        /// Only codEntidad is consulted. An unknown entity gives a null record, and the comparison
        /// then returns false, so the local route is taken.
        /// </summary>
        public async Task<bool> UsarApi(decimal codPrestacion, decimal codEntidad)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            Entidad_MH entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }

        /// <summary>
        /// Sets the method code on the request, so callers leave it unset. Every method goes to the
        /// one ApiDorlenexUriPrestacionPension endpoint.
        /// </summary>
        public async Task<PrestacionPensionApiResponse> PensionApi(EnumPensionApiMetodo pensionApiMetodo, PrestacionPensionApiRequest request)
        {
            request.PensionApiMetodo = (decimal)pensionApiMetodo;
            // Always a POST with the request object as body and no query string, unlike the GET
            // used for the expediente.
            var response = await ClienteApiDorlenex.ConsumirApi<PrestacionPensionApiResponse, PrestacionPensionApiRequest>(
                   MetodosHttpEnum.Post,
                   request,
                   Motor,
                   Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                    Motor.Settings.ClienteHttpConfig.ApiDorlenexUriPrestacionPension,
                   null,
                   "");
            return response;
        }

        /// <summary>
        /// The message text is read on the claim's own connection.
        /// </summary>
        public string SeleccionarMensaje(decimal codPrestacion, string codMensaje)
        {
            var cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            return _prestacionPensionBD.SeleccionarMensaje(cadenaConexion, codMensaje);
        }

        /// <summary>
        /// Null when the pension row is missing; otherwise the file fields come from that row and
        /// two more queries add the silence record and the fund list.
        /// </summary>
        public async Task<CuotasPartesDet> ObtenerCoutasPartes(decimal codPrestacion)
        {
            var prestacion = await SeleccionarPrestacionPension(codPrestacion);
            if (prestacion == null) return null;
            var result = new CuotasPartesDet
            {
                CodPrestacion = prestacion.CODPRESTACION,
                EsCoutaParte = prestacion.ESCUOTAPARTE,
                CPNomArchivoOriginal = prestacion.CPNOMARCHIVOORIGINAL,
                CPNombreArchivo = prestacion.CPNOMBREARCHIVO,
                CPRuta = prestacion.CPRUTA,
                Silencio = await ObtenerSilencioAdmonCuotaparte(prestacion.CODPRESTACION),
                Lista = await ObtenerListaFondosCuotaparte(prestacion.CODPRESTACION),
            };
            return result;
        }
        /// <summary>
        /// Fund list for the partial quotas, read through a fresh PrestacionPensionBD.
        /// </summary>
        private async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            return await prestacionBD.ObtenerListaFondosCuotaparte(codPrestacion);
        }

        /// <summary>
        /// One appeal record by its code, through a fresh helper.
        /// </summary>
        public async Task<PensionRecurso_MPE> SeleccionarPensionRecurso(decimal codRecurso)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            return await prestacionBD.SeleccionarPensionRecurso(codRecurso);
        }

        /// <summary>
        /// Administrative silence record tied to the claim's partial quotas.
        /// </summary>
        public async Task<PensionSilencioAdmin_MPE> ObtenerSilencioAdmonCuotaparte(decimal codPrestacion)
        {
            PrestacionPensionBD prestacionBD = new PrestacionPensionBD(Motor);
            return await prestacionBD.ObtenerSilencioAdmonCuotaparte(codPrestacion);
        }
        /// <summary>
        /// Sets each row's inactive flag with one user query per row, and a user that is not found
        /// leaves the flag null.
        /// </summary>
        private async Task<List<PensionesFiltroItem>> ListaFiltroReparto(List<PensionesFiltroItem> lista)
        {
            foreach (PensionesFiltroItem item in lista)
            {
                Usuario_MH usuario = await ObtenerUsuarioGalbedex(item.UsuarioAsignado);
                item.UsuarioAsignadoInactivo = usuario?.INACTIVO;
            }
            return lista;
        }
        /// <summary>
        /// Single user lookup used by the per-row variant above.
        /// </summary>
        public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
        {
            return await _prestacionEconomicaBD.ObtenerUsuarioGalbedex(usuario);
        }

        /// <summary>
        /// Replaces an inactive assignee before a state change, but only when the new state is
        /// listed in PREPEN_VALREP ("12" by default). With no current assignment it does nothing.
        /// Only assignment 2 is checked against the user's INACTIVO flag; for other codes
        /// usuarioInactivo stays "N" and nothing changes.
        /// </summary>
        public async Task ValidarAsignacion(decimal codPrestacion, decimal codAsignacion, decimal codEstadoPrestacionNuevo, decimal codTipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false)
        {
            var estadosValidaReparto = FendaNo.BD.MotorExtension.LeerConfiguracion2(Motor, "PREPEN_VALREP", "12").Split(',').Select(decimal.Parse).ToList();
            if (!estadosValidaReparto.Contains(codEstadoPrestacionNuevo)) return;
            var asignacionActual = await ObtenerActualAsignacion(codPrestacion, codAsignacion);
            if (asignacionActual == null) return;

            // VALIDAR USUARIO ESTA ACTIVO
            string cadenaConexionParticular = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var asignacionSED = new List<decimal>() { 2 };
            string usuarioInactivo = "N";
            if (asignacionSED.Contains(codAsignacion))
            {
                // The user record is read on the claim's connection; a missing record makes
                // usuarioInactivo null, which also leaves the assignment alone.
                var usuario = await UsuarioSED(asignacionActual.USUARIO, cadenaConexionParticular);
                usuarioInactivo = usuario?.INACTIVO;
            }
            if (usuarioInactivo == "S")
                await ActualizarAsignacion(await CargarAsignacion(codPrestacion, codAsignacion, codTipoPrestacion, codTipoTramite, cadenaConexionParticular, validarExistenciaUsuario)); // Cargar nuevo asignado
        }

        /// <summary>
        /// Reads all assignments of the claim and returns the first with the requested assignment
        /// code, or null.
        /// </summary>
        public async Task<PensionAsignacionDet_MPE> ObtenerActualAsignacion(decimal codPrestacion, decimal codAsignacion)
        {
            var asignacionLista = await _prestacionEconomicaBD.ObtenerasignacionPenLista(codPrestacion);
            return asignacionLista.FirstOrDefault(x => x.CODPENSIONASIGNACION == codAsignacion);
        }

        /// <summary>
        /// User-by-object record read on the claim-specific connection.
        /// </summary>
        public async Task<UsuarioXObjeto_VPE> UsuarioSED(string usuario, string cadenaConexionParticular)
        {
            return await _prestacionEconomicaBD.UsuarioSED(usuario, cadenaConexionParticular);
        }

        /// <summary>
        /// Builds a new assignment row stamped with the current time and the session user as
        /// assigner. The assignee comes from the distribution lookup and may be blank unless
        /// validarExistenciaUsuario is set.
        /// </summary>
        public async Task<PensionAsignacionDet_MPE> CargarAsignacion(decimal codPrestacion, decimal codAsignacion, decimal codTipoPrestacion, decimal codTipoTramite, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {
            var modelo = new PensionAsignacionDet_MPE();
            modelo.CODPRESTACION = codPrestacion;
            modelo.CODPENSIONASIGNACION = codAsignacion;
            modelo.USUARIO = await ObtenerUsuario(codTipoPrestacion, codTipoTramite, codAsignacion, cadenaConexionParticular, validarExistenciaUsuario);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIOASIGNA = Motor.Usuario;

            return modelo;
        }

        /// <summary>
        /// Returns an empty string for assignment codes of zero or less. Otherwise it asks the
        /// distribution query for a user of the action object "GestionarPension-type-procedure". A
        /// blank result throws only when validarExistenciaUsuario is true; the non-short-circuit
        /// &amp; evaluates both sides but gives the same result as &amp;&amp;.
        /// </summary>
        public async Task<string> ObtenerUsuario(decimal codTipoPrestacion, decimal codTipoTramite, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {

            if (codAsignacion <= 0) return string.Empty;
            string accionObjeto = $"GestionarPension-{codTipoPrestacion}-{codTipoTramite}";
            var usuario = await _prestacionEconomicaBD.ObtenerUsuarioRepartoPen(accionObjeto, codAsignacion, cadenaConexionParticular,false);
            if (string.IsNullOrWhiteSpace(usuario) & validarExistenciaUsuario) throw new ApplicationException("No fue posible cargar al usuario en el proceso de reparto. Objeto: " + accionObjeto);
            return usuario;

        }

        /// <summary>
        /// Saves the assignment built by CargarAsignacion.
        /// </summary>
        public async Task ActualizarAsignacion(PensionAsignacionDet_MPE modelo)
        {
            await _prestacionEconomicaBD.ActualizarPenAsignacion(modelo);
        }

        /// <summary>
        /// Observations of the claim, as stored by the pension helper.
        /// </summary>
        public async Task<List<PrestacionReverso_MPE>> ObtenerObservaciones(decimal codPrestacion)
        {
            return await _prestacionPensionBD.SeleccionarPrestacionObservacion(codPrestacion);
        }
        #region DEVOLVER
        /// <summary>
        /// Builds the return screen for one payroll reversal. If the reversal is not found, an
        /// empty model is returned. The employee name joins four parts with spaces, so a missing
        /// second name leaves two spaces: "ANA", null, "RUIZ", "DIAZ" gives "ANA  RUIZ DIAZ". The
        /// type and procedure lookups are used without null checks.
        /// </summary>
        public async Task<ReversoProcesoPensionViewModel> ReversoPension(decimal codReversoNomina)
        {
            ReversoProcesoPensionViewModel modelo = new ReversoProcesoPensionViewModel();
            var reversoNomina = await _prestacionPensionBD.ObtenerInfoRevesoNomina(codReversoNomina);
            if (reversoNomina != null)
            {
                var prestacion = await SeleccionarPrestacionPension(reversoNomina.CODPRESTACION);
                var prestacionInfo = SeleccionarPrestacionInfo(reversoNomina.CODPRESTACION);
                modelo.CodPrestacion = prestacion.CODPRESTACION;
                modelo.DatosEmpleadoInfo = new DatosInfoEmpleadoRev();
                modelo.DatosEmpleadoInfo.CodEmpleado = prestacionInfo.CODEMPLEADO;
                modelo.DatosEmpleadoInfo.Empleado = prestacionInfo.NOMBRE1 + " " + prestacionInfo.NOMBRE2 + " " + prestacionInfo.APELLIDO1 + " " + prestacionInfo.APELLIDO2;
                modelo.DatosEmpleadoInfo.TipoPrestacion = SeleccionarTipoPension(prestacion.CODTIPOPENSION).TIPOPENSION;
                modelo.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacion.CODTIPOTRAMITEPENSION).TIPOTRAMITEPENSION;
                modelo.Observacion = reversoNomina.OBSERVACION;
                modelo.CodReversoNomina = codReversoNomina;
            }

            return modelo;
        }
        /// <summary>
        /// Procedure type by code; ReversoPension reads its name directly.
        /// </summary>
        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _prestacionPensionBD.SeleccionarTipoTramite(codTipoTramitePension);
        }

        /// <summary>
        /// Observation history of the claim's payroll reversals.
        /// </summary>
        public async Task<List<ObservacionReversarNomina>> ConsultarListaObservacionesNomina(decimal codPrestacion)
        {
            return await _prestacionPensionBD.CargarListaObservacionPrestacion(codPrestacion);
        }

        /// <summary>
        /// Stored document of one reversal.
        /// </summary>
        public async Task<ReversarNominaDoc_MPP> ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            return await _prestacionPensionBD.ObtenerDocReversoNomina(codReversoNomina);
        }

        /// <summary>
        /// Returns the reversal first, then updates the payroll record. For module "NF" it also
        /// sets the link state to 4 through ReprocesoPrc, using the second value of the first call.
        /// The first value of that call is what this method returns.
        /// </summary>
        public decimal DevolverNominaReverso(decimal codReversoNomina, string observacion, string modulo)
        {
            var pension = _prestacionPensionBD.DevolverNominaReverso(codReversoNomina, observacion, modulo);
            var codNominaReversar = _prestacionPensionBD.ActualizarNominaPrestacion(codReversoNomina, modulo);
            if (modulo == "NF")
            {
                FendaNo.Proceso.FM.ReprocesoPrc reprocesoPrc = new FendaNo.Proceso.FM.ReprocesoPrc(Motor);
                reprocesoPrc.ActualizarEstadoVinculacionPen(codNominaReversar, 4, pension.Item2, Motor);
            }
            return pension.Item1;
        }

        /// <summary>
        /// Renames the upload after the reversal, keeping only the text after the last dot. With
        /// "acta.final.pdf" and 77 it gives "NOM-REV77.pdf". A name without a dot is taken whole as
        /// the extension, so "informe" gives "NOM-REV77.informe".
        /// </summary>
        public string ObtenerNombreArchivoReverso(string nombreActual, decimal codReversoNomina)
        {
            var nombreSeparar = nombreActual.Split('.');
            string extencion = nombreSeparar[nombreSeparar.Length - 1];
            string nombre = $"NOM-REV{codReversoNomina}.{extencion}";
            return nombre;
        }

        /// <summary>
        /// Stores the generated name, the user's original name and the path for the reversal.
        /// </summary>
        public void GuardarDocReversoNom(decimal codReversoNomina,
            string nombre, string nombreOriginal, string ruta)
        {
            _prestacionPensionBD.GuardarDocReversoNom(codReversoNomina, nombre, nombreOriginal, ruta);
        }
        #endregion

        /// <summary>
        /// Builds a second Motor on the connection named by CONEXION_PEN. The connection record is
        /// loaded by name, its password decrypted, its numeric TIPOBD and PROVEEDORBD cast to the
        /// enums, and the current user copied onto the new certificate. Any failure, including the
        /// two explicit checks, comes out as one ApplicationException that carries only the inner
        /// message.
        /// </summary>
        private Motor ObtenerMotorPensionados(Motor motor)
        {
            try
            {
                string clave = "<CLAVE_DESENCRIPTADO>";
                string claveBD, usuarioBD, cadenaConexion;
                Conexion_MH _conexion = new Conexion_MH();
                FendaNo.Comun.EnumProveedorBD _proveedor;
                FendaNo.BD.EnumTipoBD _tipoBD;


                // CARGAR INFORMACION DE LA CONEXION
                string nombreConexion = MotorExtension.LeerConfiguracion2(motor, "CONEXION_PEN", "");
                // A blank configuration value stops here; the catch below adds the "Error
                // estableciendo la conexión: " prefix to this message.
                if (string.IsNullOrWhiteSpace(nombreConexion)) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                _conexion = _prestacionPensionBD.Seleccionar(nombreConexion);
                if (_conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                usuarioBD = _conexion.USUARIOBD;
                claveBD = _conexion.CLAVEBD;
                // The stored password is decrypted with the key held in clave before it reaches
                // the certificate.
                claveBD = new FendaNo.BD.HG.TO.SeguridadBD_TO(motor).Desencriptar(claveBD, clave);
                cadenaConexion = _conexion.CADENACONEXION;
                _tipoBD = (FendaNo.BD.EnumTipoBD)Convert.ToInt32(_conexion.TIPOBD);
                _proveedor = (FendaNo.Comun.EnumProveedorBD)Convert.ToInt32(_conexion.PROVEEDORBD);
                // The remaining text arguments are empty and the last one is 1.
                Certificado certificado = new Certificado(usuarioBD, claveBD, cadenaConexion, _proveedor, _tipoBD, nombreConexion, string.Empty, string.Empty, string.Empty, 1);

                Motor motoresGalbedex = new Motor(certificado);
                // The new Motor acts for the same user as the one passed in.
                motoresGalbedex.Certificado.Usuario = motor.Usuario;
                return motoresGalbedex;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }           
        }        
    }
    #endregion
}
