/*
 * Loads, shapes and acts on SXM claim records (prestaciones) through a BD.Motor. It builds the
 * work-queue filter, assembles the full case-file view model, computes the late-payment scenario
 * split, moves a claim to its next process step, queues a factor liquidation job, and reads or
 * writes embargo notes. The entry points ending in Api first check whether the entity is flagged
 * USARAPI = "S" (for the filter, whether any entity is). If so they call a remote endpoint through
 * ClienteApiDorlenex; otherwise they use a local counterpart. Data access goes through two helpers
 * created once per instance from the same motor, while other process classes are created per call.
 * Many lookups first resolve a connection string for the claim through
 * Conexion.ObtenerCadenaConexionXNuevaPrestacion.
 */
using Dapper;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Email;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.Particular;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Every method works against the Motor passed to the constructor, so the current user and the
    /// settings come from that object.
    /// </summary>
    public class PrestacionSXMPrc : BasePrc
    {
        /// <summary>
        /// SXM-specific queries; most methods below are thin wrappers over this helper or over
        /// _prestacionEconomicaBD.
        /// </summary>
        private PrestacionSXMBD _prestacionSXMBD;
        private PrestacionEconomicaBD _prestacionEconomicaBD;
        private readonly EscalamientoPrc _escalamientoPrc;
        /// <summary>
        /// The helpers are built eagerly, so construction already needs a usable motor.
        /// </summary>
        public PrestacionSXMPrc(BD.Motor motor) : base(motor)
        {
            _prestacionSXMBD = new PrestacionSXMBD(motor);
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _escalamientoPrc = new EscalamientoPrc(motor);
        }

        /// <summary>
        /// Checks the current Motor.Usuario for the ConsultorPESXM role; EsCoordinador below runs
        /// the same check for CoordinadorPESXM.
        /// </summary>
        public async Task<bool> EsConsultor()
        {
            var usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneRol(Motor.Usuario, "ConsultorPESXM");
        }

        public async Task<bool> EsCoordinador()
        {
            var usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneRol(Motor.Usuario, "CoordinadorPESXM");
        }

        /// <summary>
        /// Fills modelo.FiltroLista from the local database. When any entity is API-enabled it also
        /// appends the rows returned by the APISXM_FIL endpoint. The remote call runs first but its
        /// rows are added last, so local rows lead the list. Rows are appended as received, so a
        /// claim returned by both sources appears twice.
        /// </summary>
        public async Task CargarFiltroSXMApi(FiltroOTViewModel modelo)
        {
            FiltroOTViewModel modeloRequstApi = null;
            var usarApi = await UsarApiFiltro(true);
            if (usarApi)
            {
                // Copies the current user into the request so the remote side receives it along
                // with the rest of the filter.
                modelo.UsuarioApi = Motor.Usuario;
                modeloRequstApi = await  ClienteApiDorlenex.ConsumirApiConfigurada<FiltroOTViewModel, FiltroOTViewModel>(Comun.Enums.MetodosHttpEnum.Post, modelo, Motor,
                                                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APISXM_FIL");
            }
            // CargarFiltroSXM replaces modelo.FiltroLista, so the remote rows must be appended
            // after this call or they would be overwritten.
            await CargarFiltroSXM(modelo);
            if (modeloRequstApi?.FiltroLista != null && modeloRequstApi.FiltroLista.Any())
                modelo.FiltroLista.AddRange(modeloRequstApi.FiltroLista);
        }

        /// <summary>
        /// Chooses the allowed state codes from TipoConsulta: "G" uses ESTGES, "C" uses ESTCON and
        /// "T" uses both. Any other value leaves the list empty. Then it checks the user's role and
        /// replaces FiltroLista with the converted query rows.
        /// </summary>
        public async Task CargarFiltroSXM(FiltroOTViewModel modelo)
        {
            var estadosValidos = new List<decimal>();
            // Both settings are read from PRESXMCONF even when only one is needed; when unset, the
            // default "0" gives the list [0].
            var estadosGestionStr = ObtenerListaDecimal(Motor, "ESTGES", "0");
            var estadosConsultaStr = ObtenerListaDecimal(Motor, "ESTCON", "0");

            if (modelo.TipoConsulta == "G")
            {
                estadosValidos = estadosGestionStr;
            }
            else if (modelo.TipoConsulta == "C")
            {
                estadosValidos = estadosConsultaStr;
            }
            else if (modelo.TipoConsulta == "T")
            {
                // For "T" the gestion list object itself is extended. For example, ESTGES "1,2"
                // and ESTCON "3" give [1, 2, 3].
                estadosValidos = estadosGestionStr;
                estadosValidos.AddRange(estadosConsultaStr);
            }
            modelo.Usuario = Motor.Usuario;
            var usuarioBD = new UsuarioBD(Motor);
            // Without a CodEmpleado only CoordinadorPESXM counts. With one, either
            // CoordinadorPESXM or ConsultorPESXM sets the flag passed to the query.
            bool esCoordinador = await usuarioBD.TieneRol(modelo.Usuario, "CoordinadorPESXM");
            if (modelo.CodEmpleado.HasValue)
            {
                esCoordinador = await usuarioBD.TieneAlgunRol(modelo.Usuario, new string[] { "CoordinadorPESXM", "ConsultorPESXM" });
            }

            var data = await _prestacionSXMBD.CargarFiltroSXM(modelo, esCoordinador, estadosValidos);


            // Assigns a new list, so any earlier content of FiltroLista is dropped.
            modelo.FiltroLista = ConvertToFiltroSXMItem(data);
        }
        /// <summary>
        /// Flattens each row's PrestacionPensionOT into a FiltroOTItem, copying field by field.
        /// CodPrestacionReversar is taken from the outer row. Empty input gives an empty list.
        /// </summary>
        private static List<FiltroOTItem> ConvertToFiltroSXMItem(IList<FiltroPensionOTReverso> data)
        {
            var filtroOTItems = new List<FiltroOTItem>();

            foreach (var item in data)
            {
                filtroOTItems.Add(new FiltroOTItem
                {
                    CodPrestacion = item.PrestacionPensionOT.CODPRESTACION,
                    CodEmpleado = item.PrestacionPensionOT.CODEMPLEADO,
                    CodTipoTramite = item.PrestacionPensionOT.CODTIPOTRAMITE,
                    Empleado = item.PrestacionPensionOT.EMPLEADO,
                    CodSolicitante = item.PrestacionPensionOT.CODSOLICITANTE,
                    Solicitante = item.PrestacionPensionOT.SOLICITANTE,
                    TipoSolicitante = item.PrestacionPensionOT.TIPOSOLICITANTE,
                    Prestacion = item.PrestacionPensionOT.PRESTACION,
                    TipoTramite = item.PrestacionPensionOT.TIPOTRAMITE,
                    FechaSolicitud = item.PrestacionPensionOT.FECHASOLICITUD,
                    FechaVencida = item.PrestacionPensionOT.FECHASOLICITUD,
                    FechaRespuesta = item.PrestacionPensionOT.FECHASOLICITUD,
                    Estado = item.PrestacionPensionOT.ESTADO,
                    FechaEstado = item.PrestacionPensionOT.FECHAESTADO,
                    CodEstadoPrestacion = item.PrestacionPensionOT.CODESTADOPRESTACION,
                    TipoPrestacion = item.PrestacionPensionOT.TIPOPRESTACION,
                    Terminos = item.PrestacionPensionOT.TERMINOS,
                    NumeroRadicado = item.PrestacionPensionOT.NUMERORADICADO,
                    FechaRadicado = item.PrestacionPensionOT.FECHARADICADO,
                    Usuario = item.PrestacionPensionOT.USUARIO,
                    CodEntidad = item.PrestacionPensionOT.CODENTIDAD,
                    Entidad = item.PrestacionPensionOT.ENTIDAD,
                    EstadoNotificacion = item.PrestacionPensionOT.ESTADONOTIFICACION,
                    ActoFlujo = item.PrestacionPensionOT.ACTOFLUJO,
                    ConsultaRNEC = item.PrestacionPensionOT.CONSULTA_RNEC,
                    CodEstadoDocRNEC = item.PrestacionPensionOT.CODESTADODOC_RNEC,
                    CodTipoDocumento = item.PrestacionPensionOT.CODTIPODOCUMENTO,
                    CodPrestacionReversar = item.CodPrestacionReversar
                });
            }
            return filtroOTItems;
        }

        /// <summary>
        /// Builds the case file either remotely (GET on APISXM_EXP with codPrestacion in the query
        /// string) or locally through CargarExpedienteSXM. Both paths then get the same local
        /// enrichment: the entity code on the penalty sub-model, the referenced pension's
        /// radicado/acto label, the embargo list and the queue-order check.
        /// </summary>
        public async Task<SolicitudPrestacionOTViewModel> CargarExpedienteOTApi(decimal codPrestacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, true);
            var modelo = new SolicitudPrestacionOTViewModel();
            if (usarApi)
            {
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<SolicitudPrestacionOTViewModel, string>(Comun.Enums.MetodosHttpEnum.Get, "", Motor,
                                               Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APISXM_EXP", null, $"codPrestacion={codPrestacion}");
            }
            else
            {
                modelo = await CargarExpedienteSXM(codPrestacion);
            }
            // Set only when the penalty sub-model exists; the value comes from the caller, not
            // from the loaded data.
            if (modelo.EsSancionMora && modelo.PrestacionOTSancionMora != null)
                modelo.PrestacionOTSancionMora.CodEntidad = codEntidad;

            if (modelo.Prestacion != null)
            {
                // A null IdentificadorRef is looked up as 0. The label is built even when no row
                // is found: concatenating nulls gives "Radicado:  / Acto: ".
                var pensionadoOT = await _prestacionSXMBD.ObtenerPensionadoSXMDatos(modelo.Prestacion.IdentificadorRef ?? 0);
                modelo.Prestacion.PensionReconocida = "Radicado: " + pensionadoOT?.NumeroRadicado + " / Acto: " + pensionadoOT?.NumeroActo;
            }

            // Embargoes are looked up by the employee's document number, so either source must
            // fill Empleado. The local path already did this lookup; repeating it here gives the
            // remote path the same data.
            modelo.ListaEmbargos = _prestacionSXMBD.ObtenerEmbargosXNumDocumento(modelo.Empleado.NUMDOCUMENTO);
            modelo.TieneEmbargos = modelo.ListaEmbargos.Any();
            // EsOrdenValido may rebuild the user's whole work queue, so this step can cost as much
            // as a full filter load.
            modelo.EsOrdenValido = await EsOrdenValido(codPrestacion);

            return modelo;
        }

        public List<Modelo.PE.InformacionEmbargosSXM> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            return _prestacionSXMBD.ObtenerEmbargosXNumDocumento(numDocumento);
        }
        /// <summary>
        /// Assembles the full local case file for one claim. It covers the header and employee from
        /// the latest process row, documents, type flags, reason texts, pension details,
        /// liquidations, logs, acts, ruling, beneficiaries, penalty data, shares, service times,
        /// the late-payment scenario and embargoes. Order matters: modelo is replaced by
        /// CargarSolicitudSXM, so nothing may be set on it before that call.
        /// </summary>
        public async Task<SolicitudPrestacionOTViewModel> CargarExpedienteSXM(decimal codPrestacion)
        {
            // The three groups are matched against CODTIPOPRESTACIONPADRE; a parent code in none
            // of them leaves all three flags false.
            var listaTipoPension = new List<decimal>() { 2 };
            var listaTipoAuxilio = new List<decimal>() { 3 };
            var listaTipoCesantia = new List<decimal>() { 1, 4, 5, 6 };

            var modelo = new SolicitudPrestacionOTViewModel();
            // The OT row read here drives the rest of the method; its REF columns point at the
            // reference claim used further down.
            var prestacion = await SeleccionarPrestacionOT(codPrestacion);

            var procesoPrestacionLista = await _prestacionSXMBD.SeleccionarProcesoPaso(codPrestacion);
            // The row with the highest CODPROCESOPRESTACION is taken as the current process. An
            // empty list makes LastOrDefault return null, and the property access then throws.
            var codProceso = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;


            // Replaces the model created above; only the fields set after this line reach the
            // caller.
            modelo = await CargarSolicitudSXM(codProceso, prestacion);
            // A second read of the same claim, used only for CODENTIDAD.
            modelo.CodEntidad = (await SeleccionarPrestacion(codPrestacion)).CODENTIDAD;


            modelo.Documentos = CargarDocumentos(codPrestacion, prestacion.CODTIPOPRESTACIONPADRE, prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);


            modelo.EsPension = listaTipoPension.Contains(prestacion.CODTIPOPRESTACIONPADRE);
            modelo.EsAuxilio = listaTipoAuxilio.Contains(prestacion.CODTIPOPRESTACIONPADRE);
            modelo.EsCesantia = listaTipoCesantia.Contains(prestacion.CODTIPOPRESTACIONPADRE);

            modelo.CodMotivo = prestacion.CODMOTIVO;
            // A null CODMOTIVO is looked up as 0; the text is empty unless a motive with that code
            // exists for the type and procedure.
            modelo.Motivo = await ObtenerListaMotivo(
                prestacion.CODMOTIVO ?? 0,
                prestacion.CODTIPOPRESTACIONPADRE,
                prestacion.CODTIPOPRESTACION,
                prestacion.CODTIPOTRAMITE);
            modelo.Descripcion = prestacion.DESCRIPCION;
            // An empty holder is set first so that non-pension claims still carry a non-null
            // object.
            modelo.HistoriaPensionSalarialListas = new Modelo.PE.HistoriaPensionSalarialListas();

            modelo.Pension = new SolicitudPension_M();
            if (modelo.EsPension)
            {
                // The pension branch reads the pension OT row, then the referenced pension through
                // PrestacionPensionPrc; a null CODPRESTACIONREF is looked up as 0.
                var prestacionPension = await SeleccionarPrestacionOTPen(codPrestacion);
                modelo.HistoriaPensionSalarialListas = await ObtenerHistoriaSalarialListas(codPrestacion);
                modelo.Pension.FechaFallecimiento = prestacionPension.FECHAFALLECIMIENTO;
                modelo.Pension.PorcentajeCapacidadLaboral = prestacionPension.PORCENTAJECAPACIDADLABORAL;
                modelo.Pension.FechaDictamen = prestacionPension.FECHADICTAMEN;
                modelo.Pension.FechaEstructuracion = prestacionPension.FECHAESTRUCTURACION;
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                var pension = await prestacionPensionPrc.SeleccionarPrestacionPension(prestacionPension.CODPRESTACIONREF ?? 0);
                // Each Ref value prefers the referenced pension and falls back to the matching REF
                // column stored on the OT row.
                modelo.Pension.PorcentajeCapacidadLaboralRef = pension?.PORCENTAJECAPACIDADLABORAL ?? prestacionPension.PORCENTAJECAPACIDADLABREF ?? null;
                modelo.Pension.FechaDictamenRef = pension?.FECHADICTAMEN ?? prestacionPension.FECHADICTAMENREF ?? null;
                modelo.Pension.FechaEstructuracionRef = pension?.FECHAESTRUCTURACION ?? prestacionPension.FECHAESTRUCTURACIONREF ?? null;
                // Both flags come from fixed CODTIPOPRESTACION codes. A code outside both sets
                // leaves both false, and no code is in both sets.
                modelo.Pension.EsInvalidez = prestacion.CODTIPOPRESTACION == 19 ||
                    prestacion.CODTIPOPRESTACION == 20 ||
                    prestacion.CODTIPOPRESTACION == 21 ||
                    prestacion.CODTIPOPRESTACION == 24;
                modelo.Pension.EsFallecimiento = prestacion.CODTIPOPRESTACION == 17 ||
                    prestacion.CODTIPOPRESTACION == 15 ||
                    prestacion.CODTIPOPRESTACION == 16 ||
                    prestacion.CODTIPOPRESTACION == 14;
            }

            // Each stored code is turned into its display text. A null code is looked up as 0, and
            // a code with no match yields an empty string.
            modelo.CodTipoCesantia = prestacion.CODTIPOCES;
            modelo.TipoCesantia = await ObtenerListaTipoCesantia(modelo.CodTipoCesantia ?? 0);
            modelo.CodMotivoCesantia = prestacion.CODMOTIVOCES;
            modelo.MotivoCesantia = await ObtenerListaMotivoCesantia((modelo.CodMotivoCesantia ?? 0));
            modelo.CodMotivoCambioRegimen = prestacion.CODMOTIVOCAMREG;
            // The change-of-regime motive is resolved against the same cesantia motive list as the
            // line above.
            modelo.MotivoCambioRegimen = await ObtenerListaMotivoCesantia((modelo.CodMotivoCambioRegimen ?? 0));
            modelo.CodRegimenParcial = prestacion.CODREGIMENPARCIAL;
            modelo.RegimenParcial = ObtenerListaRegimenParcial(modelo.CodRegimenParcial ?? 0);

            modelo.RegimenParcialFechaDesde = prestacion.RPFECHADESDE;
            modelo.RegimenParcialFechaHasta = prestacion.RPFECHAHASTA;

            modelo.Liquidacion = await ObtenerLiquidacion(codPrestacion);
            modelo.LiquidacionRef = await ObtenerLiquidacionRef(codPrestacion);
            modelo.LogProceso = await SeleccionarLogProceso(codPrestacion);
            modelo.OTActoLista = SeleccionarOTActoLista(codPrestacion);

            modelo.EsFallo = 1 == prestacion.CODTIPOTRAMITE;
            modelo.PrestacionOTFallo = await _prestacionSXMBD.SeleccionarOTFallo(codPrestacion);
            modelo.PrestacionBeneficiario = await CargarBeneficiarios(codPrestacion);

            modelo.EsSancionMora = EsSancionMora(prestacion.CODTIPOTRAMITE);
            if (modelo.EsSancionMora)
                modelo.PrestacionOTSancionMora = await ObtenerPrestacionOTSancionMora(prestacion);

            modelo.CuotasPartes = await ObtenerCoutasPartes(codPrestacion);
            PrestacionPrc prestacionPrc = new PrestacionPrc(Motor);
            modelo.PreOtroDocumento = prestacionPrc.CargarPreOtroDocumento(codPrestacion);


            // PRESXM_FM_USASIG is a comma list with default "9,15". The assigned user is loaded
            // only when the current state is in that list. An empty item in the setting makes
            // decimal.Parse throw.
            var filtroEstado = Motor.LeerConfiguracion2("PRESXM_FM_USASIG", "9,15").Split(',').Select(decimal.Parse).ToList();
            if (filtroEstado.Contains(prestacion.CODESTADOPRESTACION))
            {
                modelo.UsuarioAsignado = await SelecionarUsuarioAsignado(prestacion.CODPRESTACION);
            }

            // Built from the OT row's REF columns; CargarExpedienteOTApi later reads
            // IdentificadorRef from it.
            modelo.Prestacion = await ObtenerDatosSolicitudPrestacion(prestacion);

            modelo.FactorManualRefLista = SeleccionarFactorManualRefLista(codPrestacion);

            // The key combines type and procedure: type 7 with procedure 4 reads OT_HAB_TIM_7_4.
            // Only the value "S" enables the block.
            var habilitarTiempos = Motor.LeerConfiguracion2($"OT_HAB_TIM_{prestacion.CODTIPOPRESTACION}_{prestacion.CODTIPOTRAMITE}", "N") == "S";
            if (habilitarTiempos)
            {
                // Service time is loaded only for cesantia claims; for other types this method
                // does not set TiempoServicio.
                if (modelo.EsCesantia)
                    modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioCES(codPrestacion);
                // Copies the three type flags into the service-time panel so it can be rendered
                // without the parent model.
                if (modelo.TiempoServicio != null)
                {
                    modelo.TiempoServicio.EsPension = modelo.EsPension;
                    modelo.TiempoServicio.EsAuxilio = modelo.EsAuxilio;
                    modelo.TiempoServicio.EsCesantias = modelo.EsCesantia;
                }
            }
            modelo.FactorManualLista = prestacionPrc.CargarFactorManualLista(codPrestacion);

            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            modelo.PrestacionM = await prestacionEconomicaPrc.ObtenerPrestacionAsync(codPrestacion);

            // The claim's own connection string is used to read the employee's latest teaching
            // appointment.
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var ultimaVinculacion = await _prestacionSXMBD.ObtenerUltimaVinculacionDocente(prestacion.CODEMPLEADO, cadenaConexion);

            // CODPRESTACIONREF.Value and the appointment's BASICO .Value throw when either is
            // absent. A claim without a reference claim or a base salary therefore cannot load its
            // case file.
            modelo.DatosEscenario = await ValidarEscenarioLiquidar(prestacion.CODPRESTACIONREF.Value, (ultimaVinculacion?.BASICO).Value, codPrestacion);

            modelo.ProcesoLiquidacion = _prestacionSXMBD.SeleccionarProcesoLiqSXM(codPrestacion);
            modelo.LiquidacionSXM = _prestacionSXMBD.SeleccionarLiquidacionSXM(codPrestacion);

            // CargarExpedienteOTApi repeats this lookup after the method returns, so both lookups
            // must stay consistent.
            modelo.ListaEmbargos = _prestacionSXMBD.ObtenerEmbargosXNumDocumento(modelo.Empleado.NUMDOCUMENTO);
            modelo.TieneEmbargos = modelo.ListaEmbargos.Any();
            modelo.ObservacionEmbargo = prestacion.OBSERVACIONEMBARGO;
            return modelo;
        }

        /// <summary>
        /// Builds the service-time panel for a cesantia claim. The referenced economic claim
        /// (CODPRESTACIONREF, or 0 when null) selects the connection for
        /// PrestacionEconomicaEntidadPrc. Certification data loads only when the type and procedure
        /// require it. Advances, reported payments, FNA figures, embargoes and novelties are always
        /// loaded.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicioCES(decimal codPrestacion)
        {
            var modelo = new TiemposDeServicioViewModel();
            var prestacionOTCes = await SeleccionarPrestacionOTCes(codPrestacion);
            var prestacion = await SeleccionarPrestacion(codPrestacion);
            var prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
            var codPrestacionEconomicaRef = prestacionOTCes.CODPRESTACIONREF ?? 0;
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var conexion = await prestacionEconomicaPrc.ObtenerConexionAsync(codPrestacionEconomicaRef);
            PrestacionEconomicaEntidadPrc prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
            modelo.CertificacionReq = await ValidarCertificacionReq(prestacionOTCes.CODTIPOPRESTACION, prestacionOTCes.CODTIPOTRAMITE);
            if (modelo.CertificacionReq)
            {
                // The request date is the cut-off, so open administrative periods are counted up
                // to it.
                var fechaCorte = prestacionOTCes.FECHASOLICITUD;
                modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, fechaCorte);
                modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);
                var tiempoServicio = await prestacionEconomicaEntidadPrc.SeleccionarTiempoServicioAsync(codPrestacionEconomicaRef);
                modelo.TiempoServicioDiasSE = tiempoServicio?.TIEMPOTOTAL ?? 0;
                modelo.TiempoAusenciaDiasSE = tiempoServicio?.TIEMPOAUSENCIAS ?? 0;
                // Net days are service days minus absences: 3600 total and 120 absent give 3480.
                // When no service row exists, all three are 0.
                modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
            }
            modelo.Anticipos = await prestacionEconomicaPrc.CargarAnticipos(prestacion.CODEMPLEADO, codPrestacionEconomicaRef);
            modelo.CesantiasReportadas = await prestacionEconomicaPrc.CargarPagosCesantias(prestacion.CODEMPLEADO);
            FendaNo.Proceso.FM.IntCesantiasPrc interesesCesantiasPrc = new FendaNo.Proceso.FM.IntCesantiasPrc(Motor);

            // FNA data is keyed by the document type from PrestacionInfo and the employee code;
            // the saldo, embargo and novelty calls take the code as a string.
            var InteresesFNA = await interesesCesantiasPrc.ObtenerInteresesFNAAsync(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO);
            modelo.SaldoFNA = await interesesCesantiasPrc.CargarSaldoFNA(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO.ToString());
            modelo.AnticiposFNA = InteresesFNA.AnticiposFNA;
            modelo.ValoresReportadosFNA = InteresesFNA.ValoresReportadosFNA;
            modelo.SaldoTotalFNA = InteresesFNA.SaldoTotalFNA;
            // Copies each interest row into a ValorInteresFNA_M, keeping the order of
            // ListaValoresIntereses.
            List<ValorInteresFNA_M> valores = InteresesFNA.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
            {
                Periodo = v.Periodo,
                ValorFNA = v.ValorFNA,
                ValorInteres = v.ValorInteres,
                AnticipoPeriodo = v.AnticipoPeriodo,
                PrestacionAnticipo = v.PrestacionAnticipo,
            }).ToList();
            modelo.ValoresFNA = valores;
            modelo.ListaEmbargos = await prestacionEconomicaPrc.CargarEmbargos(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO.ToString());
            modelo.ListaNovedades = await prestacionEconomicaPrc.CargarNovedades(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO.ToString());
            return modelo;
        }

        public async Task<bool> ValidarCertificacionReq(decimal CodTipoPrestacion, decimal CodTipoTramite)
        {
            return await _prestacionSXMBD.ValidarCertificacionReq(CodTipoPrestacion, CodTipoTramite);
        }
        /// <summary>
        /// Lists the non-appointment history rows (ESNOVEDADVINCULACION "N") plus any retirement
        /// row, ordered by start date. Entity and state names are joined in memory. Entities and
        /// states are loaded only when the employee has at least one row; with none, an empty list
        /// is returned.
        /// </summary>
        private async Task<List<HistoriaLabConsolidadaViewModel>> CargarHistoriaLaboralConsolidadaViewModel(decimal codEmpleado)
        {
            var lista = SeleccionarListaXEmpleado(codEmpleado);
            var listaView = new List<HistoriaLabConsolidadaViewModel>();
            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();

                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro == true).OrderBy(x => x.FECHAINI).Select(x =>
                {
                    // An open row counts its days up to DateTime.Now: a row started ten days ago
                    // with no FECHAFIN gives 10. Names with no match stay null.
                    var hist = new HistoriaLabConsolidadaViewModel
                    {
                        CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                        CodEntidad = x.CODENTIDAD.ToString(),
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                        CodNovedad = x.CODNOVEDAD.ToString(),
                        Novedad = x.NOVEDAD,
                        TipoAA = x.ACTOADMINISTRATIVO,
                        NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                        FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                        FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                        Desde = x.FECHAINI.ToShortDateString() ?? "",
                        Hasta = x.FECHAFIN?.ToShortDateString() ?? "",
                        CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                        Dias = (decimal)((x.FECHAFIN ?? DateTime.Now) - x.FECHAINI).Days,
                        DiasAusencia = x.DIASAUSENCIAS ?? 0
                    };
                    return hist;
                }).ToList();
            }
            return listaView;
        }
        /// <summary>
        /// Counterpart for appointment rows (ESNOVEDADVINCULACION "S"). Open periods end at
        /// fechaCorte instead of today. Days come from Util.DiferenciaDias, and weeks are days
        /// divided by 7 rounded to two places, so 100 days give 14.29.
        /// </summary>
        public async Task<List<HistoriaLabConsolidadaViewModel>> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            var lista = SeleccionarListaXEmpleado(codSolicitante);
            var listaView = new List<HistoriaLabConsolidadaViewModel>();
            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();


                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).Select(x =>
                {
                    // FechaAfiliacion is read with one query per row and waited on with .Result
                    // inside the projection.
                    var hist = new HistoriaLabConsolidadaViewModel
                    {
                        CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                        CodEntidad = x.CODENTIDAD.ToString(),
                        Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                        CodNovedad = x.CODNOVEDAD.ToString(),
                        Novedad = x.NOVEDAD,
                        TipoAA = x.ACTOADMINISTRATIVO,
                        NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                        FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                        FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                        Desde = x.FECHAINI.ToShortDateString() ?? "",
                        Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                        CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                        PosesionNumero= x.POSESIONNUMERO,
                        Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                        Dias = Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                        Semanas = (decimal)Math.Round((decimal)(Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m), 2),
                        DiasAusencia = x.DIASAUSENCIAS ?? 0,
                        FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION).Result
                    };
                    return hist;
                }).ToList();
            }
            return listaView;
        }
        private async Task<List<Entidad_MH>> CargarEntidades()
        {
            return await _prestacionEconomicaBD.SeleccionarEntidadListaAsync();
        }
        private List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _prestacionEconomicaBD.SeleccionarEstadoLista();
        }
        /// <summary>
        /// Used once per appointment row by CargarSituacionesAdministrativasViewModel; the result
        /// is null when the fund has no date.
        /// </summary>
        private async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await _prestacionSXMBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }
        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
        {
            var item = _prestacionSXMBD.SeleccionarFactorManualRefLista(codPrestacion);

            return item;
        }
        /// <summary>
        /// Looks up the tipo text for the type code, uses it with CODPRESTACIONREF (0 when null) to
        /// fetch earlier filings, then copies the OT row's REF columns. RadicacionesPrevias stays
        /// null when no earlier row is found.
        /// </summary>
        private async Task<SolicitudPrestacion_M> ObtenerDatosSolicitudPrestacion(PrestacionOT_VPE prestacion)
        {
            string tipoPre = await _prestacionSXMBD.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
            var prestacionPrevia = await _prestacionSXMBD.ObtenerDatosSolicitudPrestacion(prestacion.CODPRESTACIONREF ?? 0, tipoPre);

            return new SolicitudPrestacion_M()
            {
                RadicacionesPrevias = prestacionPrevia?.RADICADOXAA,
                NumRadicado = prestacion.NUMERORADICADOREF,
                FechaRadicado = prestacion.FECHARADICADOREF,
                NumActo = prestacion.NUMEROACTOREF,
                FechaActo = prestacion.FECHAACTOREF,
                FechaNotificacion = prestacion.FECHANOTIFICACIONREF,
                IdentificadorRef = prestacion.IDENTIFICADOREF,
                FechaPago = prestacion.FECHAPAGOREF,
                ValorPago = prestacion.VALORPAGOREF
            };
        }
        private async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SelecionarUsuarioAsignado(codPrestacion);
        }
        /// <summary>
        /// Procedure code 4 alone marks a late-payment penalty claim; CargarExpedienteSXM uses this
        /// to decide whether to load the penalty panel.
        /// </summary>
        public bool EsSancionMora(decimal codTipoTramite)
        {
            return codTipoTramite == 4;
        }
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            var item = await _prestacionSXMBD.SeleccionarPrestacion(codPrestacion);
            return item;
        }

        /// <summary>
        /// When PRESXMHAORGE is "S" (also the default), the claim is valid only if it heads the
        /// current user's gestion queue, rebuilt here through CargarFiltroSXMApi. Any other setting
        /// makes the result true without loading the queue.
        /// </summary>
        private async Task<bool> EsOrdenValido(decimal codPrestacion)
        {
            var validarOrden = ConfiguracionSancionMora(Motor, "PRESXMHAORGE", "S") == "S";
            if (validarOrden)
            {
                var filtro = new FiltroOTViewModel
                {
                    TipoConsulta = "G",
                };
                await CargarFiltroSXMApi(filtro);
                var primerElemento = filtro.FiltroLista?.FirstOrDefault();
                // Only the first item counts, so the order the queue comes back in decides
                // validity. An empty queue returns false.
                if (primerElemento == null || primerElemento.CodPrestacion != codPrestacion)
                    return false;
            }
            return true;
        }

        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarPrestacionOT(codPrestacion);
        }
        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarPrestacionOTPen(codPrestacion);
        }
        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarPrestacionOTAux(codPrestacion);
        }
        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarPrestacionOTCes(codPrestacion);
        }
        private List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
        }
        private async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoOT(decimal codProcesoPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarProcesoPrestacionOT(codProcesoPrestacion);
        }
        private PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionInfo(codPrestacion);
        }

        private PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion)
        {
            return _prestacionSXMBD.ObtenerRepresentanteLegal(codPrestacion);
        }
        /// <summary>
        /// Starts a new view model from the process row and the OT row. It fills the claim and
        /// state codes, the employee, type codes and tipo text, the legal representative and, from
        /// PrestacionInfo, the death date. For type 17 it also loads the substitution data.
        /// </summary>
        private async Task<SolicitudPrestacionOTViewModel> CargarSolicitudSXM(decimal codProceso, PrestacionOT_VPE prestacion)
        {
            var solicitudPrestacionOTViewModel = new SolicitudPrestacionOTViewModel
            {
                CodProcesoPrestacion = codProceso
            };

            var procesoPrestacion = await SeleccionarProcesoOT(codProceso);


            // CodPrestacion comes from the process row, not from the OT row passed in.
            solicitudPrestacionOTViewModel.CodPrestacion = procesoPrestacion.CODPRESTACION;
            solicitudPrestacionOTViewModel.CodEstadoPrestacion = prestacion.CODESTADOPRESTACION;

            solicitudPrestacionOTViewModel.Empleado = SeleccionarEmpleado(procesoPrestacion.CODPRESTACION);

            solicitudPrestacionOTViewModel.CodTipoPrestacionPadre = prestacion.CODTIPOPRESTACIONPADRE;
            solicitudPrestacionOTViewModel.CodTipoPrestacion = prestacion.CODTIPOPRESTACION;
            solicitudPrestacionOTViewModel.Tipo = await _prestacionSXMBD.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);

            var representantelegal = ObtenerRepresentanteLegal(procesoPrestacion.CODPRESTACION);
            // RepresentanteLegal is left at its default when no representative is found.
            if (representantelegal != null)
            {
                solicitudPrestacionOTViewModel.RepresentanteLegal = representantelegal;
            }

            var prestacionInfo = SeleccionarPrestacionInfo(procesoPrestacion.CODPRESTACION);
            // SeleccionarEmpleado must return an object here, since the death date and type code
            // are written straight onto it.
            solicitudPrestacionOTViewModel.Empleado.FECHADECESO = prestacionInfo.FECHADECESO;
            solicitudPrestacionOTViewModel.Empleado.CODTIPOPRESTACION = prestacion.CODTIPOPRESTACION;

            if (prestacion.CODTIPOPRESTACION == 17) //Sustitucion
            {
                // With a positive reference code, substitution data is read by that reference.
                // Otherwise it is read by this claim's own code with origin "OT".
                if (prestacion.CODPRESTACIONREF.HasValue && prestacion.CODPRESTACIONREF.Value > 0)
                    solicitudPrestacionOTViewModel.PensionSustitucion = await ObtenerSustitucion(prestacion.CODPRESTACIONREF.Value);
                else solicitudPrestacionOTViewModel.PensionSustitucion = await ObtenerSustitucion(prestacion.CODPRESTACION, "OT");
            }
            return solicitudPrestacionOTViewModel;
        }

        /// <summary>
        /// Reads the employee on the claim's connection and replaces the two city codes with their
        /// display names. The department is the trimmed text after the first '/': "Cali / Valle"
        /// gives "Valle". A name without '/' makes parts[1] throw.
        /// </summary>
        private EmpleadoOT SeleccionarEmpleado(decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);


            var empleado = _prestacionSXMBD.SeleccionarEmpleadoOT(codPrestacion, cadenaConexion);
            empleado.CIUDADRESIDENCIA = SeleccionarCiudadExtPorCodigo((decimal)empleado.CODCIUDADRESIDENCIA);
            empleado.CIUDADUBICACIONLABORAL = SeleccionarCiudadExtPorCodigo((decimal)empleado.CODCIUDADUBICACIONLABORAL);
            // Aquí se extrae el valor después de la barra ('/')
            string[] parts = empleado.CIUDADUBICACIONLABORAL.Split('/');
            empleado.DEPARTAMENTOLABORAL = parts[1].Trim(); // El valor después de la barra

            return empleado;
        }

        private async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacion, string origen = null)
        {
            PensionSustitucion_MPE sustitucion = new PensionSustitucion_MPE();
            // An empty or blank origen picks the one-argument query; any other value is passed
            // through. The object created above is always replaced by the query result.
            if (string.IsNullOrWhiteSpace(origen))
            {
                sustitucion = await _prestacionSXMBD.ObtenerSustitucion(codPrestacion);
            }
            else
            {
                sustitucion = await _prestacionSXMBD.ObtenerSustitucion(codPrestacion, origen);
            }

            return sustitucion;
        }
        public List<PrestacionDocumentoOT> CargarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            var documentoLista = _prestacionSXMBD.CargarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);

            return documentoLista;
        }
        /// <summary>
        /// Loads every motive for the type and procedure combination and returns the text of the
        /// one whose code equals cod; no match returns an empty string.
        /// </summary>
        private async Task<string> ObtenerListaMotivo(decimal cod, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var lista = await _prestacionSXMBD.ObtenerListaMotivo(codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            var respuesta = lista.FirstOrDefault(x => x.CODMOTIVO == cod);

            return respuesta?.MOTIVO ?? string.Empty;
        }
        /// <summary>
        /// Always fills the salary history for the employee. The liquidation detail is added only
        /// when a referenced pension exists, is not a substitution request (ESSOLICITUDSUSTITUCION
        /// "S"), and the cut-off date is not DateTime.MinValue.
        /// </summary>
        private async Task<Modelo.PE.HistoriaPensionSalarialListas> ObtenerHistoriaSalarialListas(decimal codPrestacion)
        {
            var historiaSalarialListas = new Modelo.PE.HistoriaPensionSalarialListas();
            PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            var prestacion = await SeleccionarPrestacion(codPrestacion);
            historiaSalarialListas.HistoriaSalarialLista = await prestacionPensionPrc.SeleccionarListaXEmpleadoSal(prestacion.CODEMPLEADO);
            var prestacionOTPen = await SeleccionarPrestacionOTPen(codPrestacion);
            var pension = await prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOTPen.CODPRESTACIONREF.GetValueOrDefault());
            if (pension == null || pension.ESSOLICITUDSUSTITUCION == "S")
                return historiaSalarialListas;

            // Prefers the OT row's FECHASTATUS and falls back to the pension's FECHACORTE.
            var fechaCorte = prestacionOTPen?.FECHASTATUS ?? pension.FECHACORTE;
            if (DateTime.MinValue != fechaCorte)
            {
                var fechaFin = fechaCorte;
                // Item2 of ObtenerBasicoPromedio holds the detail rows; a null Item2 leaves
                // LiqVinculacionDetLista null.
                var tuple = prestacionPensionPrc.ObtenerBasicoPromedio(prestacion.CODEMPLEADO, fechaFin);
                historiaSalarialListas.LiqVinculacionDetLista = tuple.Item2?.ToList();
            }

            return historiaSalarialListas;
        }

        /// <summary>
        /// Same lookup pattern as ObtenerListaMotivo, over the full cesantia type list; no match
        /// returns an empty string.
        /// </summary>
        private async Task<string> ObtenerListaTipoCesantia(decimal cod)
        {
            var lista = await _prestacionSXMBD.ObtenerListaTipoCesantia();
            var respuesta = lista.FirstOrDefault(x => x.CODTIPOCES == cod);

            return respuesta?.TIPOCES ?? string.Empty;
        }

        private async Task<string> ObtenerListaMotivoCesantia(decimal cod)
        {
            var lista = await _prestacionSXMBD.ObtenerListaMotivoCesantia();
            var respuesta = lista.FirstOrDefault(x => x.CODMOTIVOCES == cod);

            return respuesta?.MOTIVO ?? string.Empty;
        }
        /// <summary>
        /// Fixed map: 1 is Anualizado and 2 is Retroactivo. For any other code FirstOrDefault
        /// returns the default pair, whose Value is null, so 3 gives an empty string.
        /// </summary>
        private string ObtenerListaRegimenParcial(decimal cod)
        {
            var lista = new Dictionary<int, string>()
            {
                { 1, "Anualizado" },
                { 2, "Retroactivo" }
            };
            var respuesta = lista.FirstOrDefault(x => x.Key == cod);

            return respuesta.Value ?? string.Empty;
        }

        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(decimal codPrestacion)
        {
            return await _prestacionSXMBD.ObtenerLiquidacion(codPrestacion);
        }

        /// <summary>
        /// Reads the reference liquidation on the connection string chosen for this claim.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            return await _prestacionSXMBD.ObtenerLiquidacionRef(cadenaConexion, codPrestacion);
        }

        private async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion)
        {
            return await _prestacionSXMBD.SeleccionarLogProceso(codPrestacion);
        }

        /// <summary>
        /// Keeps the first act in the list, whose code becomes ultimoCodigo, plus every act that
        /// has a detail list with no detail in state "I". An empty detail list counts as having
        /// none. A null list returns null and an empty list returns an empty one.
        /// </summary>
        private List<PresOTActo_M> SeleccionarOTActoLista(decimal codPrestacion)
        {
            var prestacionOTBD = new PrestacionOTBD(Motor);
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var lista = prestacionOTBD.SeleccionarOTActoLista(codPrestacion, cadenaConexion);

            var ultimoCodigo = lista?.FirstOrDefault()?.PresOTActo?.CODPRESOTACTO ?? 0;
            var result = lista?.Where(x => x.PresOTActo.CODPRESOTACTO == ultimoCodigo ||
                (x.OTActoDetLista != null && !x.OTActoDetLista.Any(y => y.PresOTActoDet.ESTADO == "I"))).ToList();

            return result;
        }

        /// <summary>
        /// Loads the beneficiaries, then fills each Banco name from the bank list on the claim's
        /// connection; an unmatched bank code leaves Banco null.
        /// </summary>
        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            var lista = await _prestacionSXMBD.CargarBeneficiarios(codPrestacion);
            await CargarBancosABeneficiarios(lista, codPrestacion);
            return lista;
        }

        /// <summary>
        /// Builds the late-payment penalty panel: current and previous liquidation headers, their
        /// details filtered to the factor codes under PENOTLIQ_SMFM, the GALBEDEX process and the
        /// PuedeReliquidar flag.
        /// </summary>
        public async Task<PrestacionOTSancionMora_M> ObtenerPrestacionOTSancionMora(PrestacionOT_VPE prestacionOT)
        {
            var modelo = new PrestacionOTSancionMora_M { CodPrestacion = prestacionOT.CODPRESTACION };
            var prestacionOTCes = _prestacionSXMBD.SeleccionarPrestacionOTCes(prestacionOT.CODPRESTACION);
            var codFactorDic = _prestacionEconomicaBD.SeleccionarAliasNumeroDiccionario("PENOTLIQ_SMFM");
            // The factor codes are the dictionary keys; a null dictionary gives an empty filter
            // list.
            var codFactorLista = codFactorDic?.Select(x => x.Key)?.ToList() ?? new List<string>();

            modelo.PrestacionLiquidacionActual = await _prestacionSXMBD.SeleccionarLiquidacionItemActual(prestacionOT.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaActual = await _prestacionSXMBD.SeleccionarLiquidacionDetActual(prestacionOT.CODPRESTACION, codFactorLista);
            modelo.PrestacionLiquidacionAnterior = await _prestacionSXMBD.SeleccionarLiquidacionItemAnterior(prestacionOT.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaAnterior = await _prestacionSXMBD.SeleccionarLiquidacionDetAnterior(prestacionOT.CODPRESTACION, codFactorLista);

            bool tieneSancionMoraPagoGALBEDEX = await TieneSancionMoraPagoGALBEDEX(prestacionOT.CODPRESTACION);
            // Reliquidation is allowed only in state 24, and only when a GALBEDEX payment factor
            // already appears in the liquidation detail. The check throws when its setting is
            // blank, which stops the whole panel.
            modelo.PuedeReliquidar = prestacionOT.CODESTADOPRESTACION == 24 && tieneSancionMoraPagoGALBEDEX;

            modelo.ProcesoLiqGalbedex = _prestacionSXMBD.SeleccionarProcesoLiqGalbedex(prestacionOT.CODPRESTACION);


            return modelo;
        }
        /// <summary>
        /// Returns null when the claim has no pension OT row. Otherwise it copies the share fields,
        /// then loads the administrative silence and the list of share funds, one after the other.
        /// </summary>
        public async Task<CuotasPartesDet> ObtenerCoutasPartes(decimal codPrestacion)
        {
            var prestacion = await SeleccionarPrestacionOTPen(codPrestacion);
            if (prestacion == null) return null;

            CuotasPartesDet result = new CuotasPartesDet()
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

        private async Task CargarBancosABeneficiarios(List<PrestacionOTBeneficiario_L> lista, decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var bancos = await _prestacionSXMBD.CargarBancos(cadenaConexion);
            foreach (var item in lista)
            {
                var banco = bancos.FirstOrDefault(x => x.CODBANCO == item.CodBanco);
                item.Banco = banco?.BANCO;
            }
        }
        /// <summary>
        /// Reads the payment factor code from PREOTSM_FACPAGFM on the claim's connection (default
        /// empty) and checks whether any liquidation detail uses that factor. A blank setting
        /// throws instead of returning false.
        /// </summary>
        private async Task<bool> TieneSancionMoraPagoGALBEDEX(decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var codFactorPagoGALBEDEX = _prestacionEconomicaBD.SeleccionarConfiguracion2(cadenaConexion, "PREOTSM_FACPAGFM", "");
            if (string.IsNullOrWhiteSpace(codFactorPagoGALBEDEX))
                throw new ApplicationException("No fue posible cargar el código de factor que corresponde a los pagos del GALBEDEX");

            var liquidacionLista = await _prestacionSXMBD.SeleccionarLiquidacionDet(codPrestacion);

            return liquidacionLista.Any(x => x.CODFACTOR == codFactorPagoGALBEDEX);
        }

        /// <summary>
        /// Delegates to a new PrestacionPensionPrc on each call.
        /// </summary>
        public async Task<PensionSilencioAdmin_MPE> ObtenerSilencioAdmonCuotaparte(decimal codPrestacion)
        {
            PrestacionPensionPrc prestacionPension = new PrestacionPensionPrc(Motor);
            return await prestacionPension.ObtenerSilencioAdmonCuotaparte(codPrestacion);
        }
        private async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            return await _prestacionSXMBD.ObtenerListaFondosCuotaparte(codPrestacion);
        }

        /// <summary>
        /// The remote path wraps the codes in a PresOTApiRequest and posts it through PresOTApi
        /// with the BuscarDocumento method. The local path reads the document directly. A remote
        /// response without BuscarDocumentoResponse throws at the property access.
        /// </summary>
        public async Task<PrestacionDocOT_MPE> BuscarDocumentoApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, true);
            if (usarApi)
            {
                var request = new PresOTApiRequest()
                {
                    BuscarDocumentoRequest = new BuscarDocumentoRequest()
                    {
                        CodPrestacion = codPrestacion,
                        CodTipoDocumento = codTipoDocumento,
                    }
                };
                var response = await PresOTApi(EnumPresOTApiMetodo.BuscarDocumento, request);
                return response.BuscarDocumentoResponse.Modelo;
            }
            return BuscarDocumento(codPrestacion, codTipoDocumento);
        }
        public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _prestacionSXMBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Picks the legal scenario for a late-payment penalty and splits it between the education
        /// office (SED) and the fund (GALBEDEX). Every deadline is counted in business days of
        /// calendar 1. The reference claim must exist, have a payment date, a reply and process
        /// rows, or this throws. The caller must also pass a value for UltimoValorPago.
        /// </summary>
        public async Task<EscenarioSXM> ValidarEscenarioLiquidar(decimal codPrestacionRef, decimal UltimoValorPago, decimal codPrestacionAct)
        {
            // Scales the two shares into percentages: an SED value of 300 out of a total of 1200
            // gives 25.
            var porcentaje = 100;
            var prestacion = await ObtenerPrestacionEconomicaREF(codPrestacionRef) ?? throw new ApplicationException("No fue posible cargar la prestación de referencia para validar el escenario de liquidación");
            if (!prestacion.FechaPago.HasValue) throw new ApplicationException("La prestación de referencia no tiene fecha de pago registrada, no es posible validar el escenario de liquidación");

            var respuesta = await SeleccionarRespuestaRefAsync(codPrestacionRef) ?? throw new ApplicationException("No fue posible cargar la respuesta de la prestación de referencia para validar el escenario de liquidación");
            // The connection is chosen by the current claim, but the process rows read belong to
            // the reference claim.
            var proceso = await ObtenerProcesoPrestacionXCod(codPrestacionRef, codPrestacionAct);
            if (!proceso.Any()) throw new ApplicationException("No fue posible cargar el proceso de la prestación de referencia para validar el escenario de liquidación");

            // Send date to the fund is the modification date of the step with paso 9, estado 35
            // and estado paso 2. If that step is missing, this is null and the later
            // fechaEnvioGalbedex.Value calls throw.
            var fechaEnvioGalbedex = proceso.Where(x => x.CODPROCESOPASO == 9 && x.CODESTADOPRESTACION == 35 && x.CODESTADOPASO == 2).Select(x => x.FECHAMODIFICACION).FirstOrDefault();
            // Fund time ends the day before the recorded payment, so the payment day itself is not
            // counted against the fund.
            var fechaPago = prestacion.FechaPago.Value.AddDays(-1);

            //Fechas dinámicas
            var fechaValidarRadicado = CalcularFechaFinal(prestacion.FechaRadicado, 15);
            var fechaValidarAA = CalcularFechaFinal(respuesta.FECHAACTOADMINISTRATIVO, 10);
            var fechaValidarAR = CalcularFechaFinal(respuesta.FECHAACTORECURSO, 15);

            // SED emission time counts calendar days from filing to the send date, floored at 0:
            // filed on day 1 and sent on day 31 of a month gives 30.
            decimal tiempoSEDEmision = Math.Max(0, (decimal)(fechaEnvioGalbedex - prestacion.FechaRadicado)?.TotalDays);
            // Fund time runs from the day after sending to the day before payment: sent on 31
            // March and paid on 11 May covers 1 April to 10 May, which is 39 days.
            decimal tiempoGALBEDEXPago = Math.Max(0, (decimal)(fechaPago - fechaEnvioGalbedex.Value.AddDays(1)).TotalDays);
            // SED act time runs from filing to the day before the act date. A null act date throws
            // here. The next two values add a fixed 10 and 22 calendar days to this count.
            decimal tiempoSEDAA = Math.Max(0, (decimal)(respuesta.FECHAACTOADMINISTRATIVO.Value.AddDays(-1) - prestacion.FechaRadicado)?.TotalDays);

            //Ejecutoria
            decimal tiempoSEDEjec = tiempoSEDAA + 10;

            //Expediente + AA
            decimal tiempoSEDExpAA = tiempoSEDAA + 22;

            // ValorDiaSalario is the last salary divided by 30, so 3,000,000 gives 100,000 per
            // day. PagoRecursosTes is true when the filing deadline falls before the fixed cut-off
            // date set here.
            EscenarioSXM escenarioModel = new EscenarioSXM
            {
                FechaRadicadoRef = prestacion.FechaRadicado,
                FechaPagoCesantia = prestacion.FechaPago,
                FechaEnvioOrden = respuesta.FECHAENVIOORDENPAGO,
                ValorDiaSalario = UltimoValorPago / 30,
                PagoRecursosTes = fechaValidarRadicado < new DateTime(2019, 12, 31),
                FechaInicial71 = CalcularFechaFinal(prestacion.FechaRadicado, 71),
                FechaFinalPago = prestacion.FechaPago,
                FechaEnvioAASE = respuesta.FECHAACTOADMINISTRATIVO,
                ValorSalarioDocente = UltimoValorPago
            };

            // Scenarios are tested in order, and the first match wins. This one applies when the
            // act came after the filing deadline. Mora starts 71 business days after filing.
            if (respuesta.FECHAACTOADMINISTRATIVO > fechaValidarRadicado)
            {
                var fechaCausacion = CalcularFechaFinal(prestacion.FechaRadicado, 71);

                escenarioModel.EscenarioNo = "Escenario 1 y 2";
                escenarioModel.DiasMora = Math.Max(0, (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays);
                // The total is the mora days times the daily value: 20 days at 100,000 gives
                // 2,000,000.
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                // SED's days are its emission time minus the calendar span that 25 business days
                // take from filing. With an emission time of 60 and a span of 35, that gives 25. A
                // zero total skips this and sets 0.
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - (decimal)(CalcularFechaYTotalDiasHabiles(prestacion.FechaRadicado.Value, 25).TotalHabiles));

                // The fund is charged for its time beyond the calendar span of 45 business days
                // starting the day after sending; every scenario uses this same rule.
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= fechaValidarRadicado && respuesta.FECHANOTIFICACION <= fechaValidarAA)
            {
                // Act on time and notification within 10 business days of the act. Mora starts 56
                // business days after notification, and SED is charged beyond its act time plus
                // 10.
                var fechaCausacion = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 56);

                escenarioModel.EscenarioNo = "Escenario 3,4 y 5";
                escenarioModel.DiasMora = Math.Max(0, (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays);
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - tiempoSEDEjec);
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= fechaValidarRadicado && respuesta.FECHANOTIFICACION <= fechaValidarAA)
            {
                var fechaCausacion = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 46);

                escenarioModel.EscenarioNo = "Escenario 6";
                escenarioModel.DiasMora = Math.Max(0, (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays);
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - tiempoSEDAA);
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= fechaValidarRadicado && respuesta.FECHANOTIFICACION > fechaValidarAA)
            {
                // Act on time but notified more than 10 business days after it. Mora starts 68
                // business days after the act, and SED is charged beyond its act time plus 22.
                var fechaCausacion = CalcularFechaFinal(respuesta.FECHAACTOADMINISTRATIVO, 68);

                escenarioModel.EscenarioNo = "Escenario 7";
                escenarioModel.DiasMora = Math.Max(0, (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays);
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - tiempoSEDExpAA);
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= fechaValidarRadicado && (respuesta.FECHAACTORECURSO > fechaValidarRadicado && respuesta.FECHANOTIFICACION <= fechaValidarAR))
            {
                var fechaCausacion = CalcularFechaFinal(respuesta.FECHANOTIFICACION, 47);

                escenarioModel.EscenarioNo = "Escenario 8";
                escenarioModel.DiasMora = Math.Max(0, (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays);
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - 1);
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            else if (respuesta.FECHAACTOADMINISTRATIVO <= fechaValidarRadicado && respuesta.FECHAACTORECURSO >= fechaValidarRadicado)
            {
                // Mora counts 61 business days from the recourse act date, and SED is charged
                // beyond a fixed 15 days. Unlike the other branches, mora here is not floored at
                // 0.
                var fechaCausacion = CalcularFechaFinal(respuesta.FECHAACTORECURSO, 61);

                escenarioModel.EscenarioNo = "Escenario 9";
                escenarioModel.DiasMora = (decimal)(prestacion.FechaPago - fechaCausacion).Value.TotalDays;
                escenarioModel.ValorTotalAPagar = escenarioModel.DiasMora * escenarioModel.ValorDiaSalario;
                escenarioModel.DiasPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoSEDEmision - 15);
                escenarioModel.DiasPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : Math.Max(0, tiempoGALBEDEXPago - (decimal)(CalcularFechaYTotalDiasHabiles(fechaEnvioGalbedex.Value.AddDays(1), 45).TotalHabiles));
            }
            // Each share is its days times the daily value, and each percentage is that share over
            // the total times 100. With a zero total, all four are 0, so the division never runs
            // on zero.
            escenarioModel.ValorPagoSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : escenarioModel.DiasPagoSED * escenarioModel.ValorDiaSalario;
            escenarioModel.ValorPagoGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : escenarioModel.DiasPagoGALBEDEX * escenarioModel.ValorDiaSalario;
            escenarioModel.PorcentajeGALBEDEX = escenarioModel.ValorTotalAPagar == 0 ? 0 : escenarioModel.ValorPagoGALBEDEX / escenarioModel.ValorTotalAPagar * porcentaje;
            escenarioModel.PorcentajeSED = escenarioModel.ValorTotalAPagar == 0 ? 0 : escenarioModel.ValorPagoSED / escenarioModel.ValorTotalAPagar * porcentaje;
            escenarioModel.ValorPagoTES = 0;

            // The payment option is chosen in order: TES with a fund share gives 5, TES alone 4,
            // both shares 1, fund only 2, SED only 3, nothing 0. For example, no TES, no SED share
            // and a fund share of 500,000 gives 2.
            if (escenarioModel.PagoRecursosTes && escenarioModel.ValorPagoGALBEDEX > 0)
            {
                escenarioModel.OpcionPago = 5;
            }
            else if (escenarioModel.PagoRecursosTes)
            {
                escenarioModel.OpcionPago = 4;
            }
            else if (escenarioModel.ValorPagoSED > 0 && escenarioModel.ValorPagoGALBEDEX > 0)
            {
                escenarioModel.OpcionPago = 1;
            }
            else if (escenarioModel.ValorPagoGALBEDEX > 0)
            {
                escenarioModel.OpcionPago = 2;
            }
            else if (escenarioModel.ValorPagoSED > 0)
            {
                escenarioModel.OpcionPago = 3;
            }
            else
            {
                escenarioModel.OpcionPago = 0;
            }
            return escenarioModel;
        }
        private async Task<PrestacionPrescripcionSXM> ObtenerPrestacionEconomicaREF(decimal codPrestacion)
        {
            return await _prestacionEconomicaBD.ObtenerPrestacionEconomicaREF(codPrestacion);
        }
        private async Task<RespuestaPrestacion_MPE> SeleccionarRespuestaRefAsync(decimal codPrestacion)
        {
            return await _prestacionEconomicaBD.SeleccionarRespuestaAsync(codPrestacion);
        }
        /// <summary>
        /// The connection string is chosen from the current claim code, while the rows are read for
        /// the reference claim code.
        /// </summary>
        private async Task<List<Modelo.Particular.PE.ProcesoPrestacion_MPE>> ObtenerProcesoPrestacionXCod(decimal codPrestacion, decimal codPrestacionAct)
        {

            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacionAct);
            var prestacion = await _prestacionSXMBD.ObtenerProcesoPrestacionXCod(codPrestacion, cadenaConexion);
            return prestacion;
        }

        /// <summary>
        /// Returns the number of non-business days between the dates in the given calendar. With
        /// FechaIni equal to FechaFin, 0 means that day is a business day.
        /// </summary>
        public async Task<decimal> DiasNoHabiles(decimal CodCalendario, DateTime? FechaIni, DateTime FechaFin)
        {
            return await _prestacionEconomicaBD.DiasNoHabilesAsync(CodCalendario, FechaIni, FechaFin);
        }
        /// <summary>
        /// Counts dias business days forward starting the day after the start date, then always
        /// steps at least one more day and stops on a business day. If Tuesday and Wednesday are
        /// business days, a Monday start with dias 1 counts Tuesday and returns Wednesday. Each day
        /// checked is a blocking database call.
        /// </summary>
        public DateTime? CalcularFechaFinal(DateTime? fechaInicial, int dias)
        {
            // Si la fechaInicial es nula, devuelve null
            if (fechaInicial == null)
                return null;
            // Inicializa con la fecha inicial
            DateTime resultado = fechaInicial.Value.Date;

            // Sumar los días hábiles requeridos
            int diasAgregados = 0;
            while (diasAgregados < dias)
            {
                resultado = resultado.AddDays(1);
                // Verifica si el nuevo día es no hábil
                if (DiasNoHabiles(1, resultado, resultado).Result == 0)
                {
                    diasAgregados++;
                }
            }

            // Avanza al siguiente día hábil
            do
            {
                resultado = resultado.AddDays(1);
            }
            while (DiasNoHabiles(1, resultado, resultado).Result > 0);

            return resultado;
        }

        /// <summary>
        /// Same walk as CalcularFechaFinal, but it also counts every calendar day stepped. The last
        /// loop advances only while the current day is not a business day, so the result can be the
        /// last counted day itself. If weekends are non-business, 3 business days from a Friday
        /// reach Wednesday and give 5 in TotalHabiles.
        /// </summary>
        public (DateTime FechaFinal, int TotalHabiles) CalcularFechaYTotalDiasHabiles(DateTime fechaInicial, int diasHabilesObjetivo)
        {
            // Inicializa con la fecha inicial
            DateTime resultado = fechaInicial.Date;

            int diasHabilesContados = 0;
            int diasTotalesContados = 0;

            // Sumar los días totales necesarios hasta alcanzar el objetivo de días hábiles
            while (diasHabilesContados < diasHabilesObjetivo)
            {
                resultado = resultado.AddDays(1);
                diasTotalesContados++; // Incrementar el contador de días totales

                if (DiasNoHabiles(1, resultado, resultado).Result == 0)
                {
                    diasHabilesContados++; // Incrementar el contador de días hábiles
                }
            }

            // Seguir sumando días hasta que la fecha caiga en un día hábil
            while (DiasNoHabiles(1, resultado, resultado).Result > 0)
            {
                resultado = resultado.AddDays(1);
                diasTotalesContados++; // Asegurar contar todos los días totales hasta que caiga en un día hábil
            }

            return (resultado, diasTotalesContados);
        }
        /// <summary>
        /// Reads an entry of the PRESXMCONF alias group; a null, empty or whitespace value falls
        /// back to valorDefecto. Being static, it is also usable without an instance.
        /// </summary>
        public static string ConfiguracionSancionMora(BD.Motor motor, string configuracion, string valorDefecto)
        {
            string aliasNumeroDetValor = motor.LeerAliasNumeroDet("PRESXMCONF", configuracion, "");

            if (aliasNumeroDetValor != null && !string.IsNullOrWhiteSpace(aliasNumeroDetValor))
            {
                return aliasNumeroDetValor;
            }
            return valorDefecto;
        }
        /// <summary>
        /// Splits the setting on commas and parses each item as a decimal: "9,15" gives [9, 15].
        /// The empty-string check matters only when valorDefecto is empty, and an empty item such
        /// as in "9,,15" makes decimal.Parse throw.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(BD.Motor motor, string valor, string valorDefecto)
        {
            string estadosStr = ConfiguracionSancionMora(motor, valor, valorDefecto);

            if (string.IsNullOrEmpty(estadosStr))
                return new List<decimal>();

            return estadosStr.Split(',').Select(decimal.Parse).ToList();
        }

        private async Task<bool> ValidarUsuarioRolxPrestacionEstado(PrestacionOT_VPE prestacion, string siglaRol, string usuarioAsignado)
        {
            var rolUsuario = $"{siglaRol}-{prestacion.CODTIPOPRESTACION}-{prestacion.CODTIPOTRAMITE}";
            return await _prestacionEconomicaBD.ValidarUsuarioRolxPrestacionEstado(rolUsuario, usuarioAsignado);
        }

        #region Logica API Validacion


        /// <summary>
        /// Returns false unless usar is true. Otherwise it returns true when at least one entity in
        /// the list has USARAPI "S".
        /// </summary>
        public async Task<bool> UsarApiFiltro(bool usar = false)
        {
            if (!usar) return false;
            var entidades = await SeleccionarEntidadListaAsync();
            var entidad = entidades.AsList().Where(x => x.USARAPI == "S").FirstOrDefault();
            return entidad != null;
        }
        /// <summary>
        /// Same opt-in as UsarApiFiltro, but decided by the single entity codEntidad; an entity
        /// that is not found yields false.
        /// </summary>
        public async Task<bool> UsarApi(decimal codPrestacion, decimal codEntidad, bool usar = false)
        {
            if (!usar) return false;

            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }

        public async Task<PrestacionOTApiResponse> PresOTApi(EnumPresOTApiMetodo presOTApiMetodo, PresOTApiRequest request)
        {
            // Writes the method enum onto the caller's request as a decimal before posting it to
            // APIOT_OTVAR, so the request object is changed by this call.
            request.PresOTApiMetodo = (decimal)presOTApiMetodo;
            var response = await ClienteApiDorlenex.ConsumirApiConfigurada<PrestacionOTApiResponse, PresOTApiRequest>(Comun.Enums.MetodosHttpEnum.Post, 
                request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIOT_OTVAR");

            return response;
        }

        #endregion

        #region Gestion

        //Gestiona la salida de liquidacion
        public async Task GestionarLiquidacion(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            // Moves the claim from its latest process row to the step and state fixed for each
            // outcome: Aprobado goes to step 4 and state 10, Rechazado to 15 and 110, Descartado
            // to 9 and 102. Any other outcome throws before anything is written.
            PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor);


            var procesoPasoLista = await prestacionOTBD.SeleccionarProcesoPaso(codPrestacion);
            // A null or empty process list throws, with the claim code in the message.
            if (procesoPasoLista == null || !procesoPasoLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la pensión {codPrestacion}");
            var codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
            // The enum value itself is recorded as the closing state of the current step.
            var codEstadoPasoActual = (decimal)estadoPaso;


            decimal codProcesoPasoNuevo;
            decimal codPrestacionEstadoNuevo;
            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codProcesoPasoNuevo = 4;
                codPrestacionEstadoNuevo = 10;
            }
            else if (estadoPaso == EnumEstadoPaso.Rechazado)
            {
                codProcesoPasoNuevo = 15;
                codPrestacionEstadoNuevo = 110;
            }
            else if (estadoPaso == EnumEstadoPaso.Descartado)
            {
                codProcesoPasoNuevo = 9;
                codPrestacionEstadoNuevo = 102;
            }
            else
            {
                throw new ApplicationException("Estado del paso desconocido");
            }


            // The OT row is read before the move, so the notification gets the claim data as it
            // was before the step changed.
            var prestacion = await SeleccionarPrestacionOT(codPrestacion);
            await prestacionOTBD.MoverProcesoOT(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, obs);


            // Only a discarded outcome emails the applicant.
            if (estadoPaso == EnumEstadoPaso.Descartado)
            {
                EnviarNotificacion(prestacion);
            }

        }
        #endregion

        /// <summary>
        /// Sends the SXMRECHFALL template's subject and body, as stored, to the applicant's email
        /// address; nothing in the body is substituted here.
        /// </summary>
        public void EnviarNotificacion(PrestacionOT_VPE prestacion)
        {
            ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            var plantilla = procesoPrestacionPrc.SeleccionarCorreoPlantilla("SXMRECHFALL");
            string body = plantilla.PLANTILLACUERPO;
            var mailService = new MailService(Motor);
            var mailRequest = new MailRequest()
            {
                ToEmail = prestacion.EMAILSOLICITANTE,
                Subject = plantilla.ASUNTO,
                Body = body
            };

            mailService.SendEmail(mailRequest);
        }

        #region Validar Registraduria
        /// <summary>
        /// When SXMVALREG is not "S", it returns a fixed living result without calling the
        /// registry. Otherwise the person counts as deceased when the response carries death-date
        /// text or its EstadoCedula is listed in RNEC_COD_FALLECIDO (default "21"). The death date
        /// is parsed as dd/MM/yyyy with the invariant culture.
        /// </summary>
        public async Task<DatosEmpleadoRegSXM> InteroperacionRegistraduria(string numDocumento)
        {
            try
            {
                RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(Motor);
                bool esFallecido = false;
                // Parsed before the SXMVALREG check, so a malformed list ends in the error result
                // even when validation is off.
                decimal[] estadosFallecidos = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21").Split(',').Select(decimal.Parse).ToArray();

                bool validarApi = Motor.LeerConfiguracion2("SXMVALREG", "N") == "S";

                if (!validarApi)
                {
                    return new DatosEmpleadoRegSXM
                    {
                        RespuestaRegistraduria = new RespuestaRegistraduria_M(),
                        Estado = "Vivo",
                        DocenteFallecido = esFallecido,
                        FechaDefuncion = null
                    };
                }

                var respuestaRegistraduria = await registraduriaServicioPrc.ConsultaRegistraduriaIndividual(numDocumento, false, true);

                if (respuestaRegistraduria != null)
                    esFallecido = respuestaRegistraduria.FechaDefuncion != "" || estadosFallecidos.Contains(Convert.ToDecimal(respuestaRegistraduria.EstadoCedula));

                return new DatosEmpleadoRegSXM
                {
                    RespuestaRegistraduria = respuestaRegistraduria,
                    Estado = esFallecido ? "Fallecido" : "Vivo",
                    DocenteFallecido = esFallecido,
                    FechaDefuncion = !string.IsNullOrWhiteSpace(respuestaRegistraduria.FechaDefuncion) ? DateTime.ParseExact(respuestaRegistraduria.FechaDefuncion, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : null
                };
            }
            catch (Exception ex)
            {
                // Any exception, including a null registry response reaching the FechaDefuncion
                // read or an unparseable date, becomes an error result with DocenteFallecido
                // false.
                string mensajeError = "Error al interoperar con Registraduría: " + ex?.ToString();
                return new DatosEmpleadoRegSXM
                {
                    MensajeError = mensajeError,
                    Estado = "Error Interoperación API Registraduría",
                    DocenteFallecido = false,
                };
            }

        }
        #endregion

        public async Task LiquidarFactores(decimal codPrestacion, decimal codEntidad)
        {
            var parametros = new List<ProcesoFMParametro>();
            // Both parameters are formatted without decimals: "#0" turns 1234.00 into "1234" and
            // rounds 1234.6 to "1235".
            parametros.Add(new ProcesoFMParametro() { Posicion = 0, Tipo = "N", Valor = codPrestacion.ToString("#0") });
            parametros.Add(new ProcesoFMParametro() { Posicion = 1, Tipo = "N", Valor = codEntidad.ToString("#0") });
            // Queues a background job instead of liquidating now. The parameters and the class
            // name LiquidarSXMPrc are serialized to JSON into PARAMXML.
            var procesoFM = new ProcesoFM { Parametros = parametros, Clase = "LiquidarSXMPrc" };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"LiquidarSXM({codPrestacion:#0}, {codEntidad:#0})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            AH.ProcesoPrc procesoPrc = new AH.ProcesoPrc(Motor);
            decimal codProceso = await procesoPrc.InsertarPFM(proceso);
            // The job code returned by InsertarPFM is stored on the claim, linking it to the
            // queued job.
            await _prestacionSXMBD.ActualizarProceso(codPrestacion, codProceso);
        }

        #region Observacion Embargo

        /// <summary>
        /// Remote GET on SXM_EXP_OBTEMBARGO with codPrestacion in the query string; otherwise the
        /// notes are read locally.
        /// </summary>
        public async Task<List<ObservacionEmbargoSXM_MPE>> CargarObservacionEmbargoApi(decimal codPrestacion, decimal codEntidad)
        {
            var usarApi = await UsarApi(codPrestacion, codEntidad, true);
            if (usarApi)
            {
                var responseApi = await  ClienteApiDorlenex.ConsumirApiConfigurada<List<ObservacionEmbargoSXM_MPE>, string>(Comun.Enums.MetodosHttpEnum.Get, "", Motor,
                               Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "SXM_EXP_OBTEMBARGO", null, $"codPrestacion={codPrestacion}");
                return responseApi;
            }
            return await CargarObservacionEmbargo(codPrestacion);
        }
        public async Task<List<ObservacionEmbargoSXM_MPE>> CargarObservacionEmbargo(decimal codPrestacion, BD.Motor motor = null)
        {
            return await _prestacionSXMBD.CargarObservacionesEmbargo(codPrestacion);
        }
        public async Task InsertarObservacionEmbargoApi(ObservacionEmbargoVM modelo)
        {
            // The API decision uses the model's CODENTIDAD. On the remote path the ResponseOk_M
            // result is discarded, and nothing is written locally.
            var usarApi = await UsarApi(modelo.CODPRESTACIONECONOMICA, modelo.CODENTIDAD, true);
            if (usarApi)
            {
                await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, ObservacionEmbargoVM>(Comun.Enums.MetodosHttpEnum.Post, modelo, Motor,
                               Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "SXM_EXP_INSEMBARGO");
            }
            else
            {
                await InsertarObservacionPE(modelo);
            }
        }

        public async Task InsertarObservacionPE(ObservacionEmbargoVM modelo, BD.Motor motor = null)
        {
            await _prestacionSXMBD.InsertarObservacionEmbargo(modelo);
        }

        #endregion

        #region Asignar Usuario
        /// <summary>
        /// Passes the role together with fixed filters to the query: the list [9] and the type code
        /// 3.
        /// </summary>
        public UsuarioAsignaVM ObtenerUsuarioAsignarGALBEDEXLocal(string rol)
        {
            var prestacionesFM = new List<decimal> { 9 };
            var codTipoPrestacion = 3;
            return _prestacionSXMBD.ObtenerUsuarioAsignarGALBEDEX(rol, prestacionesFM, codTipoPrestacion);
        }
        #endregion

    }
}
