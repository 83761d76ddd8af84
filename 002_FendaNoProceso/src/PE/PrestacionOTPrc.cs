/*
 * Loads, displays and advances benefit requests of the "OT" kind. It builds filter lists,
 * assembles the full case file of one request, records per-document criteria, moves a request
 * between process steps and states, reassigns work, handles responses and reverses payroll
 * entries. Most public operations come in pairs. The "...Api" method first asks whether the entity
 * is flagged USARAPI = "S". If so it sends the request through ClienteApiDorlenex to a configured
 * endpoint; otherwise it runs the local twin, which reads and writes through PrestacionOTBD and
 * PrestacionEconomicaBD. Filter methods merge local rows with remote ones. Every collaborator
 * shares the base class's Motor, so all of them run with the same user and connection context.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.FM;
using FendaNo.BD.FM.TO;
using FendaNo.BD.Particular.PE;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PP;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.Particular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Process layer for OT requests; it adds routing, validation and view-model assembly on top of
    /// the data classes held in the fields below.
    /// </summary>
    public class PrestacionOTPrc : BasePrc
    {
        /// <summary>
        /// Main data access for OT tables; most loaders and step moves are thin calls into it.
        /// </summary>
        private readonly PrestacionOTBD _prestacionOTBD;
        /// <summary>
        /// Shared economic-benefit data access, used for entities, labour history, assignments,
        /// aliases, users and notification states.
        /// </summary>
        private readonly PrestacionEconomicaBD _prestacionEconomicaBD;
        /// <summary>
        /// Used for the per-entity USARAPI lookup in UsarApi and RegresarAAPAPI; other methods
        /// create their own PrestacionEconomicaPrc instances when they need one.
        /// </summary>
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// Used only to run the "BLOESC_POT" active-process check before the two step-management
        /// entry points run.
        /// </summary>
        private readonly EscalamientoPrc _escalamientoPrc;

        /// <summary>
        /// Every collaborator is built on the same Motor, so they all see the same current user and
        /// configuration.
        /// </summary>
        public PrestacionOTPrc(BD.Motor motor) : base(motor)
        {
            _prestacionOTBD = new PrestacionOTBD(motor);
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _escalamientoPrc = new EscalamientoPrc(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
        }

        /// <summary>
        /// True when the current Motor user holds the "ConsultorPEOT" role; EsCoordinador below
        /// does the same check for "CoordinadorPEOT".
        /// </summary>
        public async Task<bool> EsConsultor()
        {
            UsuarioBD usuarioDB = new (Motor);
            return await usuarioDB.TieneRol(Motor.Usuario, "ConsultorPEOT");
        }

        public async Task<bool> EsCoordinador()
        {
            UsuarioBD usuarioDB = new(Motor);
            return await usuarioDB.TieneRol(Motor.Usuario, "CoordinadorPEOT");
        }

        /// <summary>
        /// The remote call is made before the local load, and its rows are appended afterwards.
        /// This order matters because CargarFiltroOT assigns a new FiltroLista and would discard
        /// anything added earlier.
        /// </summary>
        public async Task CargarFiltroOTApi(FiltroOTViewModel modelo)
        {
            FiltroOTViewModel resultadoApi = null;

            // UsarApiFiltro(true) answers true when any entity in the entity list is flagged for
            // the API, not one specific entity.
            bool usarApi = await UsarApiFiltro(usar: true);
            if (usarApi)
            {
                // UsuarioApi is filled only on the remote path, so the remote side knows which
                // user asked.
                modelo.UsuarioApi = Motor.Usuario;
                resultadoApi = await ClienteApiDorlenex.ConsumirApiConfigurada<FiltroOTViewModel, FiltroOTViewModel>(MetodosHttpEnum.Post, modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIOT_FIL");
            }

            await CargarFiltroOT(modelo);
            // Remote rows are added only when the remote call returned a non-empty list; a null
            // result leaves the local rows alone.
            if (resultadoApi?.FiltroLista != null && resultadoApi.FiltroLista.Any())
                modelo.FiltroLista.AddRange(resultadoApi.FiltroLista);
        }

        /// <summary>
        /// Picks the valid state codes from TipoConsulta: "G" uses the management states (ESTGES),
        /// "C" uses the query states (ESTCON), "T" uses both. Any other value leaves the list
        /// empty. It then queries the rows with a coordinator flag and flattens them into
        /// FiltroLista.
        /// </summary>
        public async Task CargarFiltroOT(FiltroOTViewModel modelo)
        {
            List<decimal> estadosValidos = [];
            // Both lists come from PREOTCONF aliases with default "0". When an alias is not
            // configured, the list is [0].
            List<decimal> estadosGestionStr = ObtenerListaDecimal(Motor, "ESTGES", "0");
            List<decimal> estadosConsultaStr = ObtenerListaDecimal(Motor, "ESTCON", "0");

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
                estadosValidos = estadosGestionStr;
                // For "T" the management list is extended in place. It is a fresh list built by
                // ObtenerListaDecimal, so no cached state is changed.
                estadosValidos.AddRange(estadosConsultaStr);
            }
            modelo.Usuario = Motor.Usuario;
            UsuarioBD usuarioDB = new(Motor);
            // The current user is written into the model first, so the query runs for that user.
            bool esCoordinador = await usuarioDB.TieneRol(modelo.Usuario, "CoordinadorPEOT");
            // With an employee filter the flag is widened: a user who holds only ConsultorPEOT
            // gets esCoordinador = true for that search.
            if (modelo.CodEmpleado.HasValue) 
            { 
                esCoordinador = await usuarioDB.TieneAlgunRol(modelo.Usuario, ["CoordinadorPEOT","ConsultorPEOT"]); 
            }
            IList<FiltroPensionOTReverso> data = await _prestacionOTBD.CargarFiltroOT(modelo, esCoordinador, estadosValidos);
            // Replaces FiltroLista rather than appending to it, which is why CargarFiltroOTApi
            // adds remote rows only after this call.
            modelo.FiltroLista = ConvertToFiltroOTItem(data);
        }

        /// <summary>
        /// Loads the case file remotely (GET with the code in the query string) or through
        /// CargarExpedienteOT. Whichever source is used, the same local post-processing follows:
        /// the entity is stamped on the late-payment sanction, the recognised-pension text is
        /// built, and the order check is run.
        /// </summary>
        public async Task<SolicitudPrestacionOTViewModel> CargarExpedienteOTApi(decimal codPrestacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);

            SolicitudPrestacionOTViewModel modelo = usarApi
                ? await ClienteApiDorlenex.ConsumirApiConfigurada<SolicitudPrestacionOTViewModel, string>(MetodosHttpEnum.Get, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIOT_EXP", null, $"codPrestacion={codPrestacion}")
                : await CargarExpedienteOT(codPrestacion);

            // The sanction model gets the entity passed by the caller. This entity is also the one
            // that decided between the remote and local source.
            if (modelo.EsSancionMora && modelo.PrestacionOTSancionMora != null)
                modelo.PrestacionOTSancionMora.CodEntidad = codEntidad;

            if (modelo.Prestacion != null)
            {
                // A null IdentificadorRef is looked up as 0.
                var pensionadoOT = await _prestacionOTBD.ObtenerPensionadoOTDatos(modelo.Prestacion.IdentificadorRef ?? 0);
                // If no pensioner row is found, both parts are blank and the text reads "Radicado:
                // / Acto: ".
                modelo.Prestacion.PensionReconocida = $"Radicado: {pensionadoOT?.NumeroRadicado} / Acto: {pensionadoOT?.NumeroActo}";
            }

            // EsOrdenValido may run a full management filter through CargarFiltroOTApi, so opening
            // a case can cost one extra filter query.
            modelo.EsOrdenValido = await EsOrdenValido(codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Builds the whole case file from local data. The parent benefit type sets the family: 2
        /// is pension, 3 is auxilio, and 1, 4, 5 and 6 are cesantía; other codes set no family
        /// flag. The method then adds family-specific data, liquidations, acts, beneficiaries, the
        /// sanction, cuotas partes and, when configured, service times.
        /// </summary>
        public async Task<SolicitudPrestacionOTViewModel> CargarExpedienteOT(decimal codPrestacion)
        {
            List<decimal> listaTipoPension = [2];
            List<decimal> listaTipoAuxilio = [3];
            List<decimal> listaTipoCesantia = [1,4,5,6];

            SolicitudPrestacionOTViewModel modelo = new();
            PrestacionOT_VPE prestacion = await SeleccionarPrestacionOT(codPrestacion);
            List<ProcesoPrestacionOT_MPE> procesoPrestacionLista = await _prestacionOTBD.SeleccionarProcesoPaso(codPrestacion);
            // The current process row is the one with the highest CODPROCESOPRESTACION. With no
            // process rows, LastOrDefault yields null and reading CODPROCESOPRESTACION on it
            // throws.
            var codProceso = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;

            // CargarSolicitudOT returns a new instance, so the empty model created above is
            // replaced and every later assignment goes onto this one.
            modelo = await CargarSolicitudOT(codProceso, prestacion);
            // The entity comes from the general prestacion record, read separately from the OT
            // view.
            modelo.CodEntidad = (await SeleccionarPrestacion(codPrestacion)).CODENTIDAD;
            modelo.Documentos = CargarDocumentos(codPrestacion, prestacion.CODTIPOPRESTACIONPADRE,prestacion.CODTIPOPRESTACION,prestacion.CODTIPOTRAMITE);
            modelo.EsPension = listaTipoPension.Contains(prestacion.CODTIPOPRESTACIONPADRE);
            modelo.EsAuxilio = listaTipoAuxilio.Contains(prestacion.CODTIPOPRESTACIONPADRE);
            modelo.EsCesantia = listaTipoCesantia.Contains(prestacion.CODTIPOPRESTACIONPADRE);
            modelo.CodMotivo = prestacion.CODMOTIVO;
            // A null motive code is looked up as 0; if no motive has that code the label is an
            // empty string.
            modelo.Motivo = await ObtenerListaMotivo(prestacion.CODMOTIVO.GetValueOrDefault(),prestacion.CODTIPOPRESTACIONPADRE,prestacion.CODTIPOPRESTACION,prestacion.CODTIPOTRAMITE);
            modelo.Descripcion = prestacion.DESCRIPCION;
            // Both objects are created for every family, so non-pension cases still return
            // non-null history and pension sections.
            modelo.HistoriaPensionSalarialListas = new();
            modelo.Pension = new();

            if (modelo.EsPension)
            {
                // Pension-only data: the OT pension row supplies death, disability-rating and
                // structuring dates, and the referenced pension supplies the "Ref" values shown
                // next to them.
                PrestacionOTPen_MPE prestacionPension = await SeleccionarPrestacionOTPen(codPrestacion);
                modelo.HistoriaPensionSalarialListas = await ObtenerHistoriaSalarialListas(codPrestacion);
                modelo.Pension.FechaFallecimiento = prestacionPension.FECHAFALLECIMIENTO;
                modelo.Pension.PorcentajeCapacidadLaboral = prestacionPension.PORCENTAJECAPACIDADLABORAL;
                modelo.Pension.FechaDictamen = prestacionPension.FECHADICTAMEN;
                modelo.Pension.FechaEstructuracion = prestacionPension.FECHAESTRUCTURACION;

                var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                PrestacionPension_MPE pension = await prestacionPensionPrc.SeleccionarPrestacionPension(prestacionPension.CODPRESTACIONREF.GetValueOrDefault());
                // Each Ref value prefers the referenced pension record, then the OT row's own *REF
                // column, then null. Example: referenced pension not found and
                // PORCENTAJECAPACIDADLABREF = 50 gives 50.
                modelo.Pension.PorcentajeCapacidadLaboralRef = pension?.PORCENTAJECAPACIDADLABORAL ?? prestacionPension.PORCENTAJECAPACIDADLABREF ?? null;
                modelo.Pension.FechaDictamenRef = pension?.FECHADICTAMEN ?? prestacionPension.FECHADICTAMENREF ?? null;
                modelo.Pension.FechaEstructuracionRef = pension?.FECHAESTRUCTURACION ?? prestacionPension.FECHAESTRUCTURACIONREF ?? null;
                // EsInvalidez is true for type codes 19, 20, 21 and 24. EsFallecimiento is true
                // for 14, 15, 16 and 17.
                modelo.Pension.EsInvalidez = prestacion.CODTIPOPRESTACION == 19 || prestacion.CODTIPOPRESTACION == 20 || prestacion.CODTIPOPRESTACION == 21 || prestacion.CODTIPOPRESTACION == 24;
                modelo.Pension.EsFallecimiento = prestacion.CODTIPOPRESTACION == 17 || prestacion.CODTIPOPRESTACION == 15 || prestacion.CODTIPOPRESTACION == 16 || prestacion.CODTIPOPRESTACION == 14;
            }
             
            // The cesantía and regime lookups run for every family. A null code is looked up as 0
            // and resolves to an empty label when nothing matches.
            modelo.CodTipoCesantia = prestacion.CODTIPOCES;
            modelo.TipoCesantia = await ObtenerListaTipoCesantia(modelo.CodTipoCesantia.GetValueOrDefault());
            modelo.CodMotivoCesantia = prestacion.CODMOTIVOCES;
            modelo.MotivoCesantia = await ObtenerListaMotivoCesantia(modelo.CodMotivoCesantia.GetValueOrDefault());

            modelo.CodMotivoCambioRegimen = prestacion.CODMOTIVOCAMREG;
            modelo.MotivoCambioRegimen = await ObtenerListaMotivoCesantia(modelo.CodMotivoCambioRegimen.GetValueOrDefault());

            modelo.CodRegimenParcial = prestacion.CODREGIMENPARCIAL;
            // Only codes 1 and 2 have labels; any other code yields an empty string.
            modelo.RegimenParcial = ObtenerListaRegimenParcial(modelo.CodRegimenParcial.GetValueOrDefault());
            modelo.RegimenParcialFechaDesde = prestacion.RPFECHADESDE;
            modelo.RegimenParcialFechaHasta = prestacion.RPFECHAHASTA;
            modelo.Liquidacion = await ObtenerLiquidacion(codPrestacion);
            modelo.LiquidacionRef = await ObtenerLiquidacionRef(codPrestacion);
            modelo.LogProceso = await SeleccionarLogProceso(codPrestacion);
            modelo.OTActoLista = SeleccionarOTActoLista(codPrestacion);

            // A judgement case (EsFallo) is tramite type 1; the fallo data is loaded whatever the
            // type.
            modelo.EsFallo = 1 == prestacion.CODTIPOTRAMITE;
            modelo.PrestacionOTFallo = await _prestacionOTBD.SeleccionarOTFallo(codPrestacion);
            modelo.PrestacionBeneficiario = await CargarBeneficiarios(codPrestacion);
            modelo.EsSancionMora = EsSancionMora(prestacion.CODTIPOTRAMITE);
            // The sanction model is loaded only for tramite type 4 (see EsSancionMora).
            if (modelo.EsSancionMora) modelo.PrestacionOTSancionMora = await ObtenerPrestacionOTSancionMora(prestacion);
            // Returns null when the request has no OT pension row.
            modelo.CuotasPartes = await ObtenerCoutasPartes(codPrestacion);

            var prestacionPrc = new PrestacionPrc(Motor);
            modelo.PreOtroDocumento = prestacionPrc.CargarPreOtroDocumento(codPrestacion);

            // PREOT_FM_USASIG (default "9,15") lists the states in which the assigned user is
            // shown. Example: state 15 loads it, state 10 leaves UsuarioAsignado null.
            // decimal.Parse throws on a non-numeric entry.
            List<decimal> filtroEstado = ((Motor.LeerConfiguracion2("PREOT_FM_USASIG", "9,15")).Split(',')).Select(decimal.Parse).ToList();
            if (filtroEstado.Contains(prestacion.CODESTADOPRESTACION))
            {
              modelo.UsuarioAsignado = await SelecionarUsuarioAsignado(prestacion.CODPRESTACION);
            }

            // Prestacion is filled here; CargarExpedienteOTApi reads its IdentificadorRef
            // afterwards.
            modelo.Prestacion = await ObtenerDatosSolicitudPrestacion(prestacion);
            modelo.FactorManualRefLista = SeleccionarFactorManualRefLista(codPrestacion);

            // The switch key is built per type and tramite, so type 19 with tramite 2 reads
            // OT_HAB_TIM_19_2. Only the value "S" enables the service-time section.
            bool habilitarTiempos = Motor.LeerConfiguracion2($"OT_HAB_TIM_{prestacion.CODTIPOPRESTACION}_{prestacion.CODTIPOTRAMITE}", "N") == "S";
            if (habilitarTiempos)
            {
              // The family code lists do not overlap, so at most one of these three loaders runs.
              if (modelo.EsPension) modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioPEN(codPrestacion);
              if (modelo.EsAuxilio) modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioAUX(codPrestacion);
              if (modelo.EsCesantia) modelo.TiempoServicio = await ObtenerModeloTiemposDeServicioCES(codPrestacion);

              // The family flags are copied into the service-time model so its view can tell which
              // variant it holds.
              if (modelo.TiempoServicio != null)
              {
                modelo.TiempoServicio.EsPension   = modelo.EsPension;
                modelo.TiempoServicio.EsAuxilio   = modelo.EsAuxilio;
                modelo.TiempoServicio.EsCesantias = modelo.EsCesantia;
              }
            }

            modelo.FactorManualLista = prestacionPrc.CargarFactorManualLista(codPrestacion);
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            modelo.PrestacionM = await prestacionEconomicaPrc.ObtenerPrestacionAsync(codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Builds the reference-filing block. The type string is resolved from the type code and
        /// used to fetch the previous filing of the referenced prestacion, looked up as 0 when
        /// there is none. The remaining fields are copied from the OT view.
        /// </summary>
        private async Task<SolicitudPrestacion_M> ObtenerDatosSolicitudPrestacion(PrestacionOT_VPE prestacion)
        {
            string tipoPre = await _prestacionOTBD.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
            PrestacionPrevias_VPE prestacionPrevia = await _prestacionOTBD.ObtenerDatosSolicitudPrestacion(prestacion.CODPRESTACIONREF??0, tipoPre);
            SolicitudPrestacion_M modelo = new() 
            { 
                RadicacionesPrevias =  prestacionPrevia?.RADICADOXAA ,
                NumRadicado = prestacion.NUMERORADICADOREF, 
                FechaRadicado = prestacion.FECHARADICADOREF, 
                NumActo = prestacion.NUMEROACTOREF, 
                FechaActo = prestacion.FECHAACTOREF, 
                FechaNotificacion = prestacion.FECHANOTIFICACIONREF, 
                IdentificadorRef = prestacion.IDENTIFICADOREF
            };
            
            return modelo;
        }

        private async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
           return await _prestacionOTBD.SelecionarUsuarioAsignado(codPrestacion);
        }

        /// <summary>
        /// The salary history is always loaded for the employee. The liquidation-detail list is
        /// added only when the referenced pension exists, is not a substitution request, and a
        /// cutoff date other than DateTime.MinValue is available.
        /// </summary>
        private async Task<HistoriaPensionSalarialListas> ObtenerHistoriaSalarialListas(decimal codPrestacion)
        {
            HistoriaPensionSalarialListas historiaSalarialListas = new();
            var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            historiaSalarialListas.HistoriaSalarialLista = await prestacionPensionPrc.SeleccionarListaXEmpleadoSal(prestacion.CODEMPLEADO);
            PrestacionOTPen_MPE prestacionOTPen = await SeleccionarPrestacionOTPen(codPrestacion);
            // The OT pension row is expected to exist here, because its CODPRESTACIONREF is read
            // without a null check.
            PrestacionPension_MPE pension = await prestacionPensionPrc.SeleccionarPrestacionPension(prestacionOTPen.CODPRESTACIONREF.GetValueOrDefault());

            if (pension == null || pension.ESSOLICITUDSUSTITUCION == "S") return historiaSalarialListas;

            // The cutoff is the OT row's FECHASTATUS when set, otherwise the referenced pension's
            // FECHACORTE.
            DateTime fechaCorte = prestacionOTPen?.FECHASTATUS ?? pension.FECHACORTE;
            if (DateTime.MinValue != fechaCorte)
            {
                DateTime fechaFin = fechaCorte;
                // Only the history list from the returned tuple is kept; the average basic pay is
                // discarded.
                var (basicoPromedioMensual, listaHistoriaSalarial) = prestacionPensionPrc.ObtenerBasicoPromedio(prestacion.CODEMPLEADO, fechaFin);
                historiaSalarialListas.LiqVinculacionDetLista = listaHistoriaSalarial?.ToList();
            }
            return historiaSalarialListas;
        }

        /// <summary>
        /// Loads the beneficiaries, then fills each bank name in place from the bank list of the
        /// prestacion's own connection.
        /// </summary>
        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            var lista = await _prestacionOTBD.CargarBeneficiarios(codPrestacion);
            await CargarBancosABeneficiarios(lista, codPrestacion);
            return lista;
        }

        public async Task<PrestacionOTBeneficiario_MPE> CargarBeneficiario(decimal codBeneficiario)
        {
            return await _prestacionOTBD.CargarBeneficiario(codBeneficiario);
        }

        /// <summary>
        /// Builds the header of the case file from the given process row and OT view: the employee,
        /// the legal representative if one exists, the date of death, and the substitution data for
        /// type 17.
        /// </summary>
        private async Task<SolicitudPrestacionOTViewModel> CargarSolicitudOT(decimal codProceso, PrestacionOT_VPE prestacion)
        {
            SolicitudPrestacionOTViewModel SolicitudPrestacionOTViewModel = new()
            {
                CodProcesoPrestacion = codProceso
            };

            ProcesoPrestacionOT_MPE procesoPrestacion = await SeleccionarProcesoOT(codProceso);
            SolicitudPrestacionOTViewModel.CodPrestacion = procesoPrestacion.CODPRESTACION;
            SolicitudPrestacionOTViewModel.CodEstadoPrestacion = prestacion.CODESTADOPRESTACION;

            // SeleccionarEmpleado reads through the prestacion's own connection and needs both
            // city codes to be present.
            SolicitudPrestacionOTViewModel.Empleado = SeleccionarEmpleado(procesoPrestacion.CODPRESTACION);

            SolicitudPrestacionOTViewModel.CodTipoPrestacionPadre = prestacion.CODTIPOPRESTACIONPADRE;
            SolicitudPrestacionOTViewModel.CodTipoPrestacion = prestacion.CODTIPOPRESTACION;
            SolicitudPrestacionOTViewModel.Tipo = await _prestacionOTBD.TipoPresXCodTipoPrestacion(prestacion.CODTIPOPRESTACION);
            PrestacionOTRepresenta_MPE representantelegal = ObtenerRepresentanteLegal(procesoPrestacion.CODPRESTACION);
            // When no representative exists, RepresentanteLegal keeps the model's default value.
            if (representantelegal != null)
            {
                SolicitudPrestacionOTViewModel.RepresentanteLegal = representantelegal;
            }

            PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(procesoPrestacion.CODPRESTACION);
            // The employee's date of death comes from the prestacion info record, not from the
            // employee query.
            SolicitudPrestacionOTViewModel.Empleado.FECHADECESO = prestacionInfo.FECHADECESO;
            SolicitudPrestacionOTViewModel.Empleado.CODTIPOPRESTACION = prestacion.CODTIPOPRESTACION;

            // For type 17 the substitution comes from the referenced prestacion when
            // CODPRESTACIONREF is above 0 (origin left empty). Otherwise it comes from this
            // prestacion with origin "OT".
            if (prestacion.CODTIPOPRESTACION == 17)
            {
                if (
                    prestacion.CODPRESTACIONREF.HasValue &&
                    prestacion.CODPRESTACIONREF.Value > 0
                ) {
                    SolicitudPrestacionOTViewModel.PensionSustitucion = await ObtenerSustitucion(prestacion.CODPRESTACIONREF.Value, String.Empty);

                } else {
                    SolicitudPrestacionOTViewModel.PensionSustitucion = await ObtenerSustitucion(prestacion.CODPRESTACION, "OT");
                }
            }

            return SolicitudPrestacionOTViewModel;
        }

        /// <summary>
        /// A null, empty or whitespace origin selects the one-argument query; any other origin is
        /// passed to the two-argument overload. The initial empty object is always replaced.
        /// </summary>
        private async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacion, string origen)
        {
            PensionSustitucion_MPE sustitucion = new();
            if (String.IsNullOrWhiteSpace(origen))
            { 
                sustitucion = await _prestacionOTBD.ObtenerSustitucion(codPrestacion);
            } else {
                sustitucion = await _prestacionOTBD.ObtenerSustitucion(codPrestacion, origen);
            }
            return sustitucion;
        }

        /// <summary>
        /// Flattens each row's PrestacionPensionOT into a FiltroOTItem and takes
        /// CodPrestacionReversar from the row itself. Order is preserved, and an empty input gives
        /// an empty list.
        /// </summary>
        private static List<FiltroOTItem> ConvertToFiltroOTItem(IList<FiltroPensionOTReverso> data)
        {
            List<FiltroOTItem> modelo = [];
            foreach (var d in data)
            {
                modelo.Add(new FiltroOTItem()
                {
                    CodPrestacion = d.PrestacionPensionOT.CODPRESTACION,
                    CodEmpleado = d.PrestacionPensionOT.CODEMPLEADO,
                    CodTipoTramite = d.PrestacionPensionOT.CODTIPOTRAMITE,
                    Empleado = d.PrestacionPensionOT.EMPLEADO,
                    CodSolicitante = d.PrestacionPensionOT.CODSOLICITANTE,
                    Solicitante = d.PrestacionPensionOT.SOLICITANTE,
                    TipoSolicitante = d.PrestacionPensionOT.TIPOSOLICITANTE,
                    Prestacion = d.PrestacionPensionOT.PRESTACION,
                    TipoTramite = d.PrestacionPensionOT.TIPOTRAMITE,
                    FechaSolicitud = d.PrestacionPensionOT.FECHASOLICITUD,
                    FechaVencida = d.PrestacionPensionOT.FECHASOLICITUD,
                    FechaRespuesta = d.PrestacionPensionOT.FECHASOLICITUD,
                    Estado = d.PrestacionPensionOT.ESTADO,
                    FechaEstado = d.PrestacionPensionOT.FECHAESTADO,
                    CodEstadoPrestacion = d.PrestacionPensionOT.CODESTADOPRESTACION,
                    TipoPrestacion = d.PrestacionPensionOT.TIPOPRESTACION,
                    Terminos = d.PrestacionPensionOT.TERMINOS,
                    NumeroRadicado = d.PrestacionPensionOT.NUMERORADICADO,
                    FechaRadicado = d.PrestacionPensionOT.FECHARADICADO,
                    Usuario = d.PrestacionPensionOT.USUARIO,
                    CodEntidad = d.PrestacionPensionOT.CODENTIDAD,
                    Entidad = d.PrestacionPensionOT.ENTIDAD,
                    EstadoNotificacion = d.PrestacionPensionOT.ESTADONOTIFICACION,
                    ActoFlujo = d.PrestacionPensionOT.ACTOFLUJO,
                    ConsultaRNEC = d.PrestacionPensionOT.CONSULTA_RNEC,
                    CodEstadoDocRNEC = d.PrestacionPensionOT.CODESTADODOC_RNEC,
                    CodTipoDocumento = d.PrestacionPensionOT.CODTIPODOCUMENTO,
                    CodPrestacionReversar = d.CodPrestacionReversar
                });
            }
            return modelo;
        }

        /// <summary>
        /// Variant of the pension time calculation. The cutoff is FECHASTATUS or else the pension's
        /// FECHACORTE, and the administrative situations are left null when neither exists.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicio(decimal codPrestacion)
        {
            TiemposDeServicioViewModel modelo = new();
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            PrestacionOTPen_MPE prestacionOTPen = await SeleccionarPrestacionOTPen(codPrestacion);
            var prestacionPension = new PrestacionPensionPrc(Motor);
            PrestacionPension_MPE pension = await prestacionPension.SeleccionarPrestacionPension((decimal)prestacionOTPen.CODPRESTACIONREF);

            DateTime? fechaCorte = prestacionOTPen?.FECHASTATUS ?? pension?.FECHACORTE;
            if (fechaCorte != null) modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, (DateTime)fechaCorte);
            else modelo.SituacionesAdministrativas = null;

            modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);
            modelo.EntidadesPrivadas = await prestacionPension.CargarEntidadesPrivadasViewModel(prestacionOTPen.CODPRESTACIONREF.GetValueOrDefault());
            modelo.EntidadesPrivadasOT = await CargarEntidadesPrivadasOTViewModel(codPrestacion);

            modelo.TiempoServicioDiasSE = prestacionOTPen?.DIASCOTIZADOS ?? pension?.DIASCOTIZADOS ?? 0 + prestacionOTPen?.DIASAUS ?? pension?.DIASAUS ?? 0;
            modelo.TiempoAusenciaDiasSE = prestacionOTPen?.DIASAUS ?? pension?.DIASAUS ?? 0;
            // Weeks are days cut to a whole Int32 and then divided by 7, rounded to two places.
            // Example: 1000.6 days becomes 1000, then 142.857…, then 142.86.
            modelo.TiempoServicioSemanasSE = Decimal.Round((Decimal)(Int32)(prestacionOTPen?.DIASCOTIZADOS ?? pension?.DIASCOTIZADOS ?? 0) / 7, 2);
            modelo.TiempoAusenciaSemanasSE = Decimal.Round((Decimal)(Int32)modelo.TiempoAusenciaDiasSE / 7, 2);
            // Net totals are service minus absence, in days and in weeks.
            modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
            modelo.TiempoTotalSemanasSE = modelo.TiempoServicioSemanasSE - modelo.TiempoAusenciaSemanasSE;
            modelo.TiempoServicioTotalSemanas = Decimal.Round((Decimal)(Int32)(prestacionOTPen?.DIASCOTIZADOSTOTAL ?? pension?.DIASCOTIZADOSTOTAL ?? 0) / 7, 2);
            modelo.TiempoServicioTotalDias = prestacionOTPen?.DIASCOTIZADOSTOTAL ?? pension?.DIASCOTIZADOSTOTAL ?? 0m;

            return modelo;
        }
        /// <summary>
        /// Pension service times. The private-fund entities, from the referenced pension and from
        /// the OT history, are always loaded. Situations, novelties and the day and week counts are
        /// filled only when a certification is required for this type and tramite.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicioPEN(decimal codPrestacion)
        {
            var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            TiemposDeServicioViewModel modelo = new();
            PrestacionOTPen_MPE prestacionOTPen = await SeleccionarPrestacionOTPen(codPrestacion);
            PrestacionPension_MPE prestacionPension = await prestacionPensionPrc.SeleccionarPrestacionPension((decimal)prestacionOTPen.CODPRESTACIONREF);
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            modelo.EntidadesPrivadas = await prestacionPensionPrc.CargarEntidadesPrivadasViewModel(prestacionOTPen.CODPRESTACIONREF.GetValueOrDefault());
            modelo.EntidadesPrivadasOT = await CargarEntidadesPrivadasOTViewModel(codPrestacion);
            modelo.CertificacionReq = await ValidarCertificacionReq(prestacionOTPen.CODTIPOPRESTACION, prestacionOTPen.CODTIPOTRAMITE);
            if (modelo.CertificacionReq)
            {
                // The cutoff prefers the OT row's FECHASTATUS and otherwise uses the referenced
                // pension's FECHACORTE.
                DateTime fechaCorte = prestacionOTPen?.FECHASTATUS ?? prestacionPension.FECHACORTE;
                modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, fechaCorte);
                modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);

                // Each count prefers the OT row, then the referenced pension, then 0. Example:
                // DIASCOTIZADOS 7000 and DIASAUS 70 give service 7070, absence 70, weeks 1010.00
                // and 10.00, and a net of 7000 days and 1000.00 weeks.
                modelo.TiempoServicioDiasSE = (prestacionOTPen?.DIASCOTIZADOS ?? prestacionPension?.DIASCOTIZADOS ?? 0) + (prestacionOTPen?.DIASAUS ?? prestacionPension?.DIASAUS ?? 0);
                modelo.TiempoAusenciaDiasSE = prestacionOTPen?.DIASAUS ?? prestacionPension?.DIASAUS ?? 0;
                modelo.TiempoServicioSemanasSE = Decimal.Round((Decimal)(Int32)modelo.TiempoServicioDiasSE / 7, 2);
                modelo.TiempoAusenciaSemanasSE = Decimal.Round((Decimal)(Int32)modelo.TiempoAusenciaDiasSE / 7, 2);
                modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
                modelo.TiempoTotalSemanasSE = modelo.TiempoServicioSemanasSE - modelo.TiempoAusenciaSemanasSE;
                // Total weeks use DIASCOTIZADOSTOTAL with the same cut-to-Int32, divide-by-7,
                // two-place rounding.
                modelo.TiempoServicioTotalSemanas = Decimal.Round((Decimal)(Int32)(prestacionOTPen?.DIASCOTIZADOSTOTAL ?? prestacionPension?.DIASCOTIZADOSTOTAL ?? 0) / 7, 2);
                modelo.TiempoServicioTotalDias = prestacionOTPen?.DIASCOTIZADOSTOTAL ?? prestacionPension?.DIASCOTIZADOSTOTAL ?? 0m;
            }
            return modelo;
        }
        /// <summary>
        /// Auxilio service times. The cutoff is the request date FECHASOLICITUD. The salary history
        /// of the referenced prestacion (0 when none) is loaded whether or not a certification is
        /// required.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicioAUX(decimal codPrestacion)
        {
            var prestacionAuxilioPrc = new PrestacionAuxilioPrc(Motor);
            TiemposDeServicioViewModel modelo = new();
            PrestacionOTAux_MPE prestacionOTAux = await SeleccionarPrestacionOTAux(codPrestacion);
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            decimal codPrestacionEconomicaRef = prestacionOTAux.CODPRESTACIONREF ?? 0;
            modelo.CertificacionReq = await ValidarCertificacionReq(prestacionOTAux.CODTIPOPRESTACION, prestacionOTAux.CODTIPOTRAMITE);
            if (modelo.CertificacionReq)
            {
                var fechaCorte = prestacionOTAux.FECHASOLICITUD;
                modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, fechaCorte);
                modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);
            }
            modelo.HistoriaSalarialAuxilios = await prestacionAuxilioPrc.ObtenerHistoriaSalarialView(codPrestacionEconomicaRef);
            return modelo;
        }
        /// <summary>
        /// Cesantía service times. The referenced prestacion's connection is resolved first, so the
        /// entity-specific process reads its service time from that connection. Advances, reported
        /// payments, FNA balances, garnishments and novelties are loaded in every case.
        /// </summary>
        private async Task<TiemposDeServicioViewModel> ObtenerModeloTiemposDeServicioCES(decimal codPrestacion)
        {
            TiemposDeServicioViewModel modelo = new();
            PrestacionOTCes_MPE prestacionOTCes = await SeleccionarPrestacionOTCes(codPrestacion);
            Prestacion_MPE prestacion = await SeleccionarPrestacion(codPrestacion);
            PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);

            decimal codPrestacionEconomicaRef = prestacionOTCes.CODPRESTACIONREF ?? 0;
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            Conexion_MH conexion = await prestacionEconomicaPrc.ObtenerConexionAsync(codPrestacionEconomicaRef);
            var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);

            // Unlike the pension variant, only day counts are filled here; TIEMPOTOTAL and
            // TIEMPOAUSENCIAS default to 0 when no service-time row exists.
            modelo.CertificacionReq = await ValidarCertificacionReq(prestacionOTCes.CODTIPOPRESTACION, prestacionOTCes.CODTIPOTRAMITE);
            if (modelo.CertificacionReq)
            {
                var fechaCorte = prestacionOTCes.FECHASOLICITUD;
                modelo.SituacionesAdministrativas = await CargarSituacionesAdministrativasViewModel(prestacion.CODEMPLEADO, fechaCorte);
                modelo.Novedades = await CargarHistoriaLaboralConsolidadaViewModel(prestacion.CODEMPLEADO);
                TiempoServicio_MPE tiempoServicio = await prestacionEconomicaEntidadPrc.SeleccionarTiempoServicioAsync(codPrestacionEconomicaRef);
                modelo.TiempoServicioDiasSE = tiempoServicio?.TIEMPOTOTAL ?? 0m;
                modelo.TiempoAusenciaDiasSE = tiempoServicio?.TIEMPOAUSENCIAS ?? 0m;
                modelo.TiempoTotalDiasSE = modelo.TiempoServicioDiasSE - modelo.TiempoAusenciaDiasSE;
            }

            modelo.Anticipos = await prestacionEconomicaPrc.CargarAnticipos(prestacion.CODEMPLEADO, codPrestacionEconomicaRef);
            modelo.CesantiasReportadas = await prestacionEconomicaPrc.CargarPagosCesantias(prestacion.CODEMPLEADO);

            var interesesCesantiasPrc = new IntCesantiasPrc(Motor);
            // A null third argument is passed, so the FNA interest query runs without that filter.
            var InteresesFNA = await interesesCesantiasPrc.ObtenerInteresesFNAAsync(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO, null);

            modelo.SaldoFNA = await interesesCesantiasPrc.CargarSaldoFNA(prestacionInfo.CODTIPODOCUMENTO, prestacion.CODEMPLEADO.ToString());
            modelo.AnticiposFNA = InteresesFNA.AnticiposFNA;
            modelo.ValoresReportadosFNA = InteresesFNA.ValoresReportadosFNA;
            modelo.SaldoTotalFNA = InteresesFNA.SaldoTotalFNA;
            // The interest rows are copied field by field into ValorInteresFNA_M, one output item
            // per input row.
            var valores = InteresesFNA.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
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

        /// <summary>
        /// Decides whether administrative situations and day counts are loaded in the service-time
        /// loaders.
        /// </summary>
        public async Task<bool> ValidarCertificacionReq(decimal CodTipoPrestacion, decimal CodTipoTramite)
        {
            return await _prestacionOTBD.ValidarCertificacionReq(CodTipoPrestacion, CodTipoTramite);
        }

        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacion(codPrestacion);
        }

        /// <summary>
        /// Keeps the history rows that are not vinculación novelties, or that are retirements,
        /// sorted by start date. The entity and state lists are fetched only when there is at least
        /// one row.
        /// </summary>
        private async Task<List<HistoriaLabConsolidadaViewModel>> CargarHistoriaLaboralConsolidadaViewModel(decimal codEmpleado)
        {
            var lista = SeleccionarListaXEmpleado(codEmpleado);
            List<HistoriaLabConsolidadaViewModel> listaView = new();
            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "N" || x.EsNovedadRetiro).OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel()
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
                    DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault()
                }).ToList();
            }
            return listaView;
        }

        /// <summary>
        /// Administrative situations are the rows marked ESNOVEDADVINCULACION = "S". Open rows are
        /// closed at fechaCorte for Hasta, Dias and Semanas.
        /// </summary>
        public async Task<List<HistoriaLabConsolidadaViewModel>> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            var lista = SeleccionarListaXEmpleado(codSolicitante);
            List<HistoriaLabConsolidadaViewModel> listaView = new();
            if (lista.Count > 0)
            {
                var entidades = await CargarEntidades();
                var estados = SeleccionarEstadoLista();
                listaView = lista.Where(x => x.ESNOVEDADVINCULACION == "S").OrderBy(x => x.FECHAINI).Select(x => new HistoriaLabConsolidadaViewModel()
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
                    PosesionNumero = x.POSESIONNUMERO,
                    Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                    Dias = Comun.Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                    Semanas = decimal.Round(Comun.Util.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7m, 2),
                    DiasAusencia = x.DIASAUSENCIAS.GetValueOrDefault(),
                    FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION).Result
                }).ToList();
            }
            return listaView;
        }

        private async Task<List<Entidad_MH>> CargarEntidades()
        {
            return await _prestacionEconomicaBD.SeleccionarEntidadListaAsync();
        }

        private async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await _prestacionOTBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        private async Task<List<HistoriaOTFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return await _prestacionOTBD.CargarHistoriaFondosPrivados(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// Sums the private-fund days. Weeks are that sum cut to Int32, divided by 7 and rounded to
        /// two places, so an empty history gives 0 and 0.
        /// </summary>
        private async Task<EntidadesPrivadasOTViewModel> CargarEntidadesPrivadasOTViewModel(decimal codPrestacion)
        {
            EntidadesPrivadasOTViewModel modelo = new();
            modelo.Entidades= await CargarHistoriaFondosPrivados(codPrestacion);
            modelo.DiasCotizadas = modelo.Entidades.Sum(x => x.Dias);
            modelo.SemanasCotizadas = decimal.Round((decimal)(Int32)modelo.Entidades.Sum(x => x.Dias) / 7, 2);

            return modelo;
        }

        /// <summary>
        /// Returns the labour-history state catalogue, used to turn codes into state names in the
        /// two history views.
        /// </summary>
        private List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _prestacionEconomicaBD.SeleccionarEstadoLista();
        }

        /// <summary>
        /// Reads the OT view of a request; step moves and assignment checks depend on its type,
        /// tramite and state codes.
        /// </summary>
        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacionOT(codPrestacion);
        }

        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacionOTPen(codPrestacion);
        }

        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacionOTAux(codPrestacion);
        }

        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacionOTCes(codPrestacion);
        }

        private List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarListaXEmpleado(codEmpleado);
        }

        private async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoOT(decimal codProcesoPrestacion)
        {
            return await _prestacionOTBD.SeleccionarProcesoPrestacionOT(codProcesoPrestacion);
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionInfo(codPrestacion);
        }

        private PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion)
        {
            return _prestacionOTBD.ObtenerRepresentanteLegal(codPrestacion);
        }

        /// <summary>
        /// Remote calls go through PresOTApi with method CargarDocumentos. The local path uses the
        /// BD method CargarDocumentos, while CargarDocumentosOTApi below uses CargarDocumentosOT
        /// locally under the same remote method.
        /// </summary>
        public async Task<List<PrestacionDocumentoOT>> CargarDocumentosApi(decimal codPrestacion, decimal codEntidad, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.CargarDocumentos, new PresOTApiRequest()
                {
                    CargarDocumentosOTRequest = new CargarDocumentosOTRequest()
                    {
                        CodPrestacion = codPrestacion,
                        CodTipoPrestacionPadre = codTipoPrestacionPadre,
                        CodTipoPrestacion= codTipoPrestacion,
                        CodTipoTramite= codTipoTramite
                    }
                });

                return response.CargarDocumentosOTResponse.Lista;
            }

            return CargarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
        }

        public List<PrestacionDocumentoOT> CargarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            List<PrestacionDocumentoOT> modelo = _prestacionOTBD.CargarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            return modelo;
        }

        /// <summary>
        /// The employee row is read from the connection that belongs to this prestacion. Both city
        /// codes must be present, because .Value on a null code throws.
        /// </summary>
        private EmpleadoOT SeleccionarEmpleado(decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            EmpleadoOT empleadoPrestacion = _prestacionOTBD.SeleccionarEmpleadoOT(codPrestacion, cadenaConexion);
            empleadoPrestacion.CIUDADRESIDENCIA = SeleccionarCiudadExtPorCodigo(empleadoPrestacion.CODCIUDADRESIDENCIA.Value);
            empleadoPrestacion.CIUDADUBICACIONLABORAL = SeleccionarCiudadExtPorCodigo(empleadoPrestacion.CODCIUDADUBICACIONLABORAL.Value);
            return empleadoPrestacion;
        }

        /// <summary>
        /// When PREOTHAORGE (default "S") is "S", a case counts as valid only if it is the first
        /// item in the current user's management filter ("G"). Example: the filter returns 501 then
        /// 498, so 501 is valid and 498 is not; an empty filter makes every case invalid. Any other
        /// setting makes every case valid.
        /// </summary>
        private async Task<bool> EsOrdenValido(decimal codPrestacion)
        {
            var validarOrden = ConfiguracionOtrosTramites(Motor, "PREOTHAORGE", "S") == "S";
            if (validarOrden)
            {
                FiltroOTViewModel filtroViewModel = new FiltroOTViewModel() { TipoConsulta = "G" };
                await CargarFiltroOTApi(filtroViewModel);
                FiltroOTItem primerElemento = filtroViewModel.FiltroLista?.FirstOrDefault();
                if (primerElemento == null || primerElemento.CodPrestacion != codPrestacion)
                    return false;
            }
            return true;
        }

        private async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarLogProceso(codPrestacion);
        }
        public async Task<List<LiquidacionOTViewModel >> ObtenerLiquidacion(decimal codPrestacion)
        {
            return await _prestacionOTBD.ObtenerLiquidacion(codPrestacion);
        }
        /// <summary>
        /// Reads the referenced liquidation through the connection resolved for this prestacion.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(decimal codPrestacion)
        {

            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            return await _prestacionOTBD.ObtenerLiquidacionRef(cadenaConexion, codPrestacion);
        }

        /// <summary>
        /// The "current" act is the first act returned for the prestacion; the result is null when
        /// the list is null or empty.
        /// </summary>
        private PresOTActo_M SeleccionarActoActual(decimal codPrestacion)
        {
            PrestacionOTBD prestacionOTBD = new(Motor);

            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            List<PresOTActo_M> otActoLista = prestacionOTBD.SeleccionarOTActoLista(codPrestacion, cadenaConexion);
            PresOTActo_M presOTActo = otActoLista?.FirstOrDefault();
            return presOTActo;
        }

        /// <summary>
        /// Keeps the first act, plus any act whose detail list is present and has no detail in
        /// state "I". An act with an empty detail list also passes. Example: acts 9, 7 and 5, where
        /// 7 has an "I" detail, give 9 and 5.
        /// </summary>
        private List<PresOTActo_M> SeleccionarOTActoLista(decimal codPrestacion)
        {
            PrestacionOTBD prestacionOTBD = new(Motor);
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            List<PresOTActo_M> otActoLista = prestacionOTBD.SeleccionarOTActoLista(codPrestacion, cadenaConexion);
            // With no first act the kept code is 0.
            var ultimoCodigo = otActoLista?.FirstOrDefault()?.PresOTActo?.CODPRESOTACTO ?? default;
            List<PresOTActo_M> otActoListaFiltrada = otActoLista?.Where(x => x.PresOTActo.CODPRESOTACTO == ultimoCodigo ||
                (x.OTActoDetLista != null && !x.OTActoDetLista.Any(y=> y.PresOTActoDet.ESTADO =="I"))
                ).ToList();

            return otActoListaFiltrada;
        }

        /// <summary>
        /// Only tramite type 4 is treated as a late-payment sanction.
        /// </summary>
        public bool EsSancionMora(decimal codTipoTramite)
        {
            return codTipoTramite == 4;
        }

        /// <summary>
        /// Builds the sanction view: the current and previous liquidation heads, their details
        /// filtered to the factor codes configured under alias PENOTLIQ_SMFM, the re-liquidation
        /// permission and the liquidation process data.
        /// </summary>
        public async Task<PrestacionOTSancionMora_M> ObtenerPrestacionOTSancionMora(PrestacionOT_VPE prestacionOT)
        {
            PrestacionOTSancionMora_M modelo = new()
            {
                CodPrestacion = prestacionOT.CODPRESTACION
            };
            Task<PrestacionOTCes_MPE> prestacionOTCes = _prestacionOTBD.SeleccionarPrestacionOTCes(prestacionOT.CODPRESTACION);

            Dictionary<string, string> codFactorDic = _prestacionEconomicaBD.SeleccionarAliasNumeroDiccionario("PENOTLIQ_SMFM");
            // The factor codes are the dictionary keys; a null dictionary gives an empty list.
            List<string> codFactorLista = codFactorDic?.Select(x => x.Key).ToList() ?? new List<string>();

            modelo.PrestacionLiquidacionActual = await _prestacionOTBD.SeleccionarLiquidacionItemActual(prestacionOT.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaActual = await _prestacionOTBD.SeleccionarLiquidacionDetActual(prestacionOT.CODPRESTACION, codFactorLista);

            modelo.PrestacionLiquidacionAnterior = await _prestacionOTBD.SeleccionarLiquidacionItemAnterior(prestacionOT.CODPRESTACION);
            modelo.PrestacionLiquidacionDetListaAnterior = await _prestacionOTBD.SeleccionarLiquidacionDetAnterior(prestacionOT.CODPRESTACION, codFactorLista);
            // Throws when the payment-factor code is not configured for the prestacion's
            // connection, so the whole sanction view fails in that case.
            bool tieneSancionMoraPagoGALBEDEX = await TieneSancionMoraPagoGALBEDEX(prestacionOT.CODPRESTACION);
            // Re-liquidation is offered only in state 24, and only when an GALBEDEX payment factor
            // is already in the liquidation.
            modelo.PuedeReliquidar = (prestacionOT.CODESTADOPRESTACION == 24 && tieneSancionMoraPagoGALBEDEX);
            modelo.ProcesoLiqGalbedex = _prestacionOTBD.SeleccionarProcesoLiqGalbedex(prestacionOT.CODPRESTACION);
            return modelo;
        }

        /// <summary>
        /// Does not calculate anything here. It queues a background process: three positional
        /// parameters (two numbers, one date) and the class name are serialized to JSON and
        /// inserted as a process row.
        /// </summary>
        public async Task LiquidarSancionMora(decimal codPrestacion, decimal codEntidad, DateTime fechaMaximaPago)
        {
            List<ProcesoFMParametro> parametros = new();
            // "#0" writes the codes without decimals, so 1234 becomes "1234". The date is written
            // as eight digits, yyyyMMdd.
            parametros.Add(new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = codPrestacion.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = codEntidad.ToString("#0") });
            parametros.Add(new ProcesoFMParametro { Posicion = 2, Tipo = "F", Valor = fechaMaximaPago.ToString("yyyyMMdd") });

            ProcesoFM procesoFM = new ProcesoFM
            {
                Parametros = parametros,
                Clase = "LiquidarSancionMoraPrc"
            };
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"LiquidarSancionMora({codPrestacion:#0}, {codEntidad:#0}, {fechaMaximaPago:yyyy-MM-dd})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            var procesoPrc = new Proceso.AH.ProcesoPrc(Motor);
            await procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// The payment-factor code is read from configuration on the prestacion's own connection; a
        /// blank value throws. The result is true when any liquidation detail has exactly that
        /// CODFACTOR.
        /// </summary>
        private async Task<bool> TieneSancionMoraPagoGALBEDEX(decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            string codFactorPagoGALBEDEX = _prestacionEconomicaBD.SeleccionarConfiguracion2(cadenaConexion, "PREOTSM_FACPAGFM","");
            if (string.IsNullOrWhiteSpace(codFactorPagoGALBEDEX)) throw new ApplicationException($"No fue posible cargar el código de factor que corresponde a los pagos del GALBEDEX");
            List<PrestacionLiquidacionDet_MPE> liquidacionLista = await _prestacionOTBD.SeleccionarLiquidacionDet(codPrestacion);
            return liquidacionLista.Any(x => x.CODFACTOR == codFactorPagoGALBEDEX);
        }

        public async Task<List<PrestacionDocumentoOT>> CargarDocumentosOTApi(decimal codPrestacion, decimal codEntidad, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.CargarDocumentos, new PresOTApiRequest()
                {
                    CargarDocumentosOTRequest = new CargarDocumentosOTRequest()
                    {
                        CodPrestacion = codPrestacion,
                        CodTipoPrestacionPadre = codTipoPrestacionPadre,
                        CodTipoPrestacion = codTipoPrestacion,
                        CodTipoTramite = codTipoTramite
                    }
                });

                return response.CargarDocumentosOTResponse.Lista;
            }

            return CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
        }

        public List<PrestacionDocumentoOT> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            List<PrestacionDocumentoOT> modelo = _prestacionOTBD.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            return modelo;
        }

        /// <summary>
        /// Returns one document record of a request by document type, remotely or through
        /// BuscarDocumento.
        /// </summary>
        public async Task<PrestacionDocOT_MPE> BuscarDocumentoApi(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.BuscarDocumento, new PresOTApiRequest()
                {
                    BuscarDocumentoRequest = new BuscarDocumentoRequest 
                    { 
                        CodPrestacion = codPrestacion,
                        CodTipoDocumento = codTipoDocumento
                    }
                });
                return response.BuscarDocumentoResponse.Modelo;
            }

            return BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _prestacionOTBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// On the remote path the response is ignored and the method returns at once. The local
        /// path upserts the criterion and then recomputes the document's validity.
        /// </summary>
        public async Task GuardarDocumentoCriterioApi(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.GuardarDocumentoCriterio, new PresOTApiRequest()
                {
                    GuardarDocumentoOTCriterioRequest = new GuardarDocumentoOTCriterioRequest
                    {
                        CODPRESTACION = codPrestacion,
                        CODTIPODOCUMENTOPRE = codTipoDocumento,
                        CODCRITERIODOCUMENTO = codCriterio,
                        FASE = fase,
                        CUMPLE = cumple  
                    }
                });
                return;
            }

            GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
        }

        /// <summary>
        /// Upsert keyed by prestacion, document type, criterion and phase.
        /// ConfirmarDocumentoEsValido runs after either branch, so the document flag reflects the
        /// answer just saved.
        /// </summary>
        public void GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            if (_prestacionOTBD.ExisteDocumentoCriterioOT(codPrestacion, codTipoDocumento, codCriterio, fase))
            {
                _prestacionOTBD.ActualizarDocumentoCriterioOT(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else 
            {
                PresDocOTCriterio_MPE modelo = new()
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _prestacionOTBD.InsertarDocumentoCriterioOT(modelo);
            }
            ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
        }

        /// <summary>
        /// Compares the criteria configured for the document in this phase with the saved answers
        /// for those criteria in the same phase. The document flag is written only when every
        /// criterion has an answer: "S" if all answers are "S", otherwise "N". Example: 3 criteria
        /// with 2 answers writes nothing; 3 answers with one "N" writes "N".
        /// </summary>
        private void ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            var criterioDocOTLista = _prestacionOTBD.SeleccionarCriterioDoc(codPrestacion, codTipoDocumento);
            var criterioDocOTListaFiltrada = criterioDocOTLista.Where(x => x.FASE == fase).Select(x => x.CODCRITERIODOCUMENTO).ToList();

            var presDocOTCriterioLista = _prestacionOTBD.SeleccionarDocOTCriterio(codPrestacion, codTipoDocumento, criterioDocOTListaFiltrada);
            var presDocOTCriterioListaFiltrada = presDocOTCriterioLista.Where(x => x.FASE == fase).ToList();

            var cantidadActual = criterioDocOTListaFiltrada.Count();
            var cantidadSalvados = presDocOTCriterioListaFiltrada.Count();

            if (cantidadActual == cantidadSalvados)
            { 
                var cantidadSalvadosCumple = presDocOTCriterioListaFiltrada.Count(x => x.CUMPLE == "S");
                string cumple = cantidadSalvados == cantidadSalvadosCumple ? "S" : "N";
                _prestacionOTBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, cumple);
            }
        }

        /// <summary>
        /// The "BLOESC_POT" escalation check runs before routing, so it applies to both the remote
        /// and the local path.
        /// </summary>
        public async Task GestionarSolicitudYLiquidacionApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
        {
            _escalamientoPrc.ValidarProcesoActivo("BLOESC_POT", codPrestacion);

            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                await PresOTApi(EnumPresOTApiMetodo.GestionarSolicitudYLiquidacion, new PresOTApiRequest()
                {
                    GestionarSolicitudYLiquidacionOTRequest = new GestionarSolicitudYLiquidacionOTRequest 
                    {
                        CodPrestacion = codPrestacion,
                        Obs = obs,
                        EstadoPaso = (decimal)estadoPaso
                    }
                });
                return;
            }

            await GestionarSolicitudYLiquidacion(codPrestacion, obs, estadoPaso);
        }

        /// <summary>
        /// Moves the request out of the solicitation-and-liquidation step. It needs at least one
        /// process row and a known outcome, and throws otherwise. The assignment check runs before
        /// the move is written, so an inactive assignee is replaced first.
        /// </summary>
        public async Task GestionarSolicitudYLiquidacion(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            PrestacionOTBD prestacionOTBD = new(Motor);

            List<ProcesoPrestacionOT_MPE> procesoPasoLista = await prestacionOTBD.SeleccionarProcesoPaso(codPrestacion);
            if (procesoPasoLista == null || !procesoPasoLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la pensión {codPrestacion}");

            // The current process row is the one with the highest CODPROCESOPRESTACION; its code
            // and the outcome become the closing data of that step.
            decimal codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
            decimal codEstadoPasoActual = (decimal)estadoPaso;
            decimal codProcesoPasoNuevo;
            decimal codPrestacionEstadoNuevo;

            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codProcesoPasoNuevo = 4; //GestionarActoAdministrativo
                codPrestacionEstadoNuevo = 10;  //En elaboración de acto administrativo
            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                codProcesoPasoNuevo = 3; //SolicitudYLiquidacion
                codPrestacionEstadoNuevo = 11;  //Solicitud y liquidación por revisar
            }
            else throw new ApplicationException("Estado del paso desconocido");

            //Validación de que el usuario sigue activo
            PrestacionOT_VPE prestacion = await SeleccionarPrestacionOT(codPrestacion);
            // ValidarAsignacion acts only for states in PREOT_VALREP (default "11"). With the
            // default setting, only a Devuelto outcome (state 11) checks assignment 2 here.
            await ValidarAsignacion(codPrestacion, 2, codPrestacionEstadoNuevo, prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE, true);
            //Validación de que el usuario sigue activo

            await prestacionOTBD.MoverProcesoOT(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, obs);
        }

        /// <summary>
        /// Generic step move. It loads the OT view (throws if missing) and the latest process row
        /// (throws if there are none), describes the new step, state and step state, checks the
        /// assignment, and writes the move. Example: an accepted response calls it with step state
        /// 2, step 10 and state 24.
        /// </summary>
        public async Task TransaccionSiguientePaso(decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo, string obs = "")
        {
            PrestacionOT_VPE presOT = await SeleccionarPrestacionOT(codPrestacion);
            if (presOT == null) throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");

            PrestacionOTBD prestacionOTBD = new(Motor);

            List<ProcesoPrestacionOT_MPE> procesoPrestacionLista = await prestacionOTBD.SeleccionarProcesoPaso(codPrestacion);
            if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");

            //Proceso del paso actual
            ProcesoPrestacionOT_MPE procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

            //Se ingresan los datos del nuevo paso a la solicitud
            ProcesoPrestacionOT_MPE procesoPrestacionNuevo = new()
            {
                CODPROCESOPASO = codPasoNuevo, 
                CODESTADOPRESTACION = codEstadoNuevo, 
                CODESTADOPASO = codEstadoPaso,
            };

            //Validación de que el usuario sigue activo
            PrestacionOT_VPE prestacion = await SeleccionarPrestacionOT(codPrestacion);
            await ValidarAsignacion(codPrestacion, 2, codEstadoNuevo, prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE, true);
            //Validación de que el usuario sigue activo

            await prestacionOTBD.MoverProcesoOT(codPrestacion, codEstadoNuevo, procesoPrestacionActual.CODPROCESOPRESTACION, procesoPrestacionNuevo, obs);
        }

        /// <summary>
        /// The remote request carries only the act code; codPrestacion and codEntidad only choose
        /// the route.
        /// </summary>
        public async Task<PresOTActo_MPE> SeleccionarActoApi(decimal codPrestacion,decimal codPresOTActo, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.SeleccionarActo, new PresOTApiRequest()
                {
                    SeleccionarOTActoRequest = new SeleccionarOTActoRequest
                    {
                        CodPresOTActo = codPresOTActo,
                    }
                });

                return response.SeleccionarOTActoResponse.Modelo;

            }

            return SeleccionarActo(codPresOTActo);
        }

        public PresOTActo_MPE SeleccionarActo(decimal codPresOTActo)
        {
            PrestacionOTBD prestacionOTBD = new(Motor);
            return prestacionOTBD.SeleccionarActo(codPresOTActo);
        }

        public async Task GestionarActoAdministrativoApi(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso, decimal codEntidad)
        {
            // Same escalation check as the solicitation step, run before routing.
            _escalamientoPrc.ValidarProcesoActivo("BLOESC_POT", codPrestacion);

            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                await PresOTApi(EnumPresOTApiMetodo.GestionarActoAdministrativo, new PresOTApiRequest()
                {
                    GestionarActoAdministrativoOTRequest = new GestionarActoAdministrativoOTRequest
                    {
                        CodPrestacion = codPrestacion,
                        Obs = obs,
                        EstadoPaso = (decimal)estadoPaso
                    }
                });
                return;
            }

            await GestionarActoAdministrativo(codPrestacion, obs, estadoPaso);
        }

        /// <summary>
        /// Handles the outcome of the administrative-act step. It needs the current act and its
        /// last detail, and throws if either is missing. Aprobado records the detail as "A" and
        /// passes it to the next flow step with the substantiating user. Devuelto records "D" and
        /// sends the request back to step 3, state 21.
        /// </summary>
        public async Task GestionarActoAdministrativo(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            PrestacionOTBD prestacionOTBD = new(Motor);
            PresOTActo_M presOTActo = SeleccionarActoActual(codPrestacion);

            PresOTActoDet_M presOTActoDet = presOTActo?.OTActoDetLista?.LastOrDefault();
            if (presOTActo == null || presOTActoDet == null) throw new ApplicationException("No fue posible cargar la información del acto");

            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
                List<PresOTActoFlujo_MPE> presOTActoFlujoLista = prestacionOTBD.SeleccionarActoFlujoLista(cadenaConexion);
                // The act's CODPRESOTACTOFLUJO must exist in the flow list, because
                // pasoActual.ORDENPASO is read next.
                PresOTActoFlujo_MPE pasoActual = presOTActoFlujoLista.FirstOrDefault(x => x.CODPRESOTACTOFLUJO == presOTActo.PresOTActo.CODPRESOTACTOFLUJO);
                // The next step is the one with the smallest ORDENPASO above the current one. With
                // orders 1, 2 and 3, current 2 gives 3, and current 3 gives null.
                var pasoSiguiente = presOTActoFlujoLista.OrderBy(x => x.ORDENPASO).Where(x => (x.ORDENPASO) > pasoActual.ORDENPASO)?.FirstOrDefault();

                // Assignment 2 must exist, because its user is the one passed on with the approved
                // act.
                PresOTAsignacionDet_MPE pensionAsignacionDet = prestacionOTBD.SeleccionarAsignacionDet(codPrestacion, 2);
                if (pensionAsignacionDet == null) throw new ApplicationException("No se encontró el usuario sustanciador asociado a la prestación");

                presOTActoDet.PresOTActoDet.ESTADO = "A";
                // On approval the observation is replaced only when a non-blank one is given; on
                // return it is always replaced.
                if (!string.IsNullOrWhiteSpace(obs)) presOTActoDet.PresOTActoDet.OBSERVACIONES = obs;
                prestacionOTBD.InsertarGestionActo(presOTActoDet.PresOTActoDet, pasoSiguiente, pensionAsignacionDet.USUARIO);

            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                presOTActoDet.PresOTActoDet.ESTADO = "D";
                presOTActoDet.PresOTActoDet.OBSERVACIONES = obs;
                prestacionOTBD.InsertarGestionActo(presOTActoDet.PresOTActoDet, null, null);

                // The return also moves the process through TransaccionSiguientePaso, which runs
                // the assignment check for state 21.
                await TransaccionSiguientePaso(codPrestacion, (decimal)estadoPaso, 3, 21, obs);
            }
            else throw new ApplicationException("Estado del paso desconocido");
        }

        public async Task<ActoNotificaPresOT_MPE> ObtenerNotificacionActoApi(decimal codPrestacion, decimal codActo, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.ObtenerNotificacionActo, new PresOTApiRequest()
                {
                    ObtenerNotificacionActoOTRequest = new ObtenerNotificacionActoOTRequest
                    {
                        CodPrestacion = codPrestacion,
                        CodActo= codActo
                    }
                });
                return response.ObtenerNotificacionActoResponse.Modelo;
            }

            return ObtenerNotificacionActo(codPrestacion, codActo);
        }

        public ActoNotificaPresOT_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _prestacionOTBD.ObtenerNotificacionActoOT(codPrestacion, codActo);
        }

        /// <summary>
        /// Returns the label of a notification state, or an empty string when the code has no row.
        /// </summary>
        public string EstadoNotificacion(decimal codNotificacionEstado)
        {
            var modelo = _prestacionEconomicaBD.EstadoNotificacion(codNotificacionEstado);
            return modelo == null ? string.Empty : modelo.ACTONOTIFESTADO;
        }

        /// <summary>
        /// The states come from alias PREOTLIFIESRE (default "0"). Local rows come first and remote
        /// rows are appended, then the merged list is sorted by FechaEstado ascending.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoApi(PEFiltroReparto filtro)
        {
            UsuarioBD usuarioDB = new UsuarioBD(Motor);

            List<PEFiltroRepartoItem> filtroLista = new List<PEFiltroRepartoItem>();
            filtro.ListaEstadoReparto = ListaFiltroEstados("PREOTLIFIESRE", "0");
            var lista = await CargarFiltroRepartoOTAsync(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            var usarApi = await UsarApiFiltro(usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.CargarFiltroReparto, new PresOTApiRequest()
                {
                    CargarFiltroRepartoOTRequest= new CargarFiltroRepartoOTRequest
                    {
                        PresOTRepartoFiltro = filtro
                    }

                });

                // Remote rows are added only when the response list is non-null and not empty.
                if (response.CargarFiltroRepartoOTResponse.Lista != null && response.CargarFiltroRepartoOTResponse.Lista.Any())
                    filtroLista.AddRange(response.CargarFiltroRepartoOTResponse.Lista);
            }
            return filtroLista.OrderBy(x => x.FechaEstado).ToList();
        }

        /// <summary>
        /// Collects the distinct non-blank assigned users, loads them in one query and marks each
        /// row with its user's INACTIVO flag. ToDictionary needs each USUARIO to appear once in the
        /// returned users; rows whose user is not found keep their existing flag.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoOTAsync(PEFiltroReparto filtro)
        {
            var lista = await _prestacionOTBD.CargarFiltroRepartoOTAsync(filtro);

            var usuariosAsignados = lista.Where(x => !string.IsNullOrWhiteSpace(x.UsuarioAsignado)).Select(x => x.UsuarioAsignado).Distinct().ToList();
            var usuarios = await _prestacionEconomicaBD.ObtenerUsuariosGalbedex(usuariosAsignados);
            var usuarioDict = usuarios.ToDictionary(
                u => u.USUARIO,
                u => u.INACTIVO
            );

            foreach (var item in lista)
            {
                if (!string.IsNullOrWhiteSpace(item.UsuarioAsignado))
                {
                    if (usuarioDict.TryGetValue(item.UsuarioAsignado, out string inactivo))
                    {
                        item.UsuarioAsignadoInactivo = inactivo;
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Applies the state filter, then the per-row user lookup, then keeps at most numRegistros
        /// rows (500 by default).
        /// </summary>
        private async Task<List<FiltroRepartoItemOT>> AplicarFiltros(List<FiltroRepartoItemOT> lista, string codFiltro, int numRegistros = 500)
        {
            var listaGestion = await ListaFiltroGestion(lista, codFiltro);
            var listaReparto = await ListaFiltroReparto(listaGestion);
            return   listaReparto.Take(numRegistros).ToList();
        }

        /// <summary>
        /// Keeps rows whose state is in the list from codFiltro (default "9,16"). The filter itself
        /// is synchronous and only wrapped in a Task, and a null state code throws on .Value.
        /// </summary>
        private async Task<List<FiltroRepartoItemOT>> ListaFiltroGestion(List<FiltroRepartoItemOT> lista, string codFiltro)
        {
            var filtroEstados = ListaFiltroEstados(codFiltro, "9,16");
            return await Task.FromResult(lista.Where(x => filtroEstados.Contains(x.CodEstadoPrestacion.Value)).ToList());
        }

        /// <summary>
        /// Splits the alias value, or the default, on commas and converts each part. For example
        /// "9,16" gives [9, 16], and a non-numeric part throws.
        /// </summary>
        public List<decimal> ListaFiltroEstados(string codFiltro, string valorDefecto)
        {
            string[] resultado = CargarDatosAlias("PREOTCONF", codFiltro, valorDefecto).Split(',');

            if (resultado.Any())
            {
                 List<decimal> codestado = resultado.Select(x => Convert.ToDecimal(x)).ToList();
                 return codestado;
            }
            else return new List<decimal>(); 
        }
        
        /// <summary>
        /// Returns the PREOTCONF-style alias entry, falling back to the default when the entry is
        /// null, empty or whitespace.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada, string valorDefecto)
        {
            string codEntradaAlias = _prestacionEconomicaBD.SeleccionarAliasNumeroDet(codAliasNumero, codEntrada);

            if (!string.IsNullOrWhiteSpace(codEntradaAlias))
            {
                return codEntradaAlias;
            }
            else return valorDefecto;                   
        }

        /// <summary>
        /// Only coordinators may run this. Each entry is "codPrestacion-codEntidad", for example
        /// "1520-3". Entries are processed one after another; refusals are collected as solicitor
        /// codes and reported in one message, and full success returns an empty string.
        /// </summary>
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
        {
            UsuarioBD usuarioDB = new UsuarioBD(Motor);
            bool esCoordinador = await usuarioDB.TieneRol(Motor.Usuario, "CoordinadorPEOT");
            if (!esCoordinador) throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinadorPEOT");

            List<decimal> codigosErrores = new List<decimal>();
            foreach (var item in prestaciones)
            {
                var codPrestacion = Convert.ToDecimal(item.Split("-")[0]);
                var codEntidad = Convert.ToDecimal(item.Split("-")[1]);

                // An exception here stops the loop, and entries processed before it keep their new
                // assignee.
                decimal? codigoError = await ActualizarUsuarioAsignadoOTApi( codPrestacion, usuarioAsignado, codEntidad);
                if (codigoError != null) codigosErrores.Add((decimal)codigoError);
            }

            return codigosErrores.Count() > 0 ? $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {string.Join(", ", codigosErrores.ToArray())}" : "";
        }

        /// <summary>
        /// Returns null when the assignment was made and the solicitor code when the user lacks the
        /// role, on both paths.
        /// </summary>
        public async Task<decimal?> ActualizarUsuarioAsignadoOTApi(decimal codPrestacion, string usuarioAsignado, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            if (usarApi)
            {
                var response = await PresOTApi(EnumPresOTApiMetodo.ActualizarUsuarioAsignado, new PresOTApiRequest()
                {
                    ActualizarUsuarioAsignadoOTRequest = new ActualizarUsuarioAsignadoOTRequest
                    {
                        CodPrestacion = codPrestacion,
                        UsuarioAsignado = usuarioAsignado
                    }

                });

                return response.ActualizarUsuarioAsignadoOTResponse.Valor;
            }

            return await ActualizarUsuarioAsignadoOT(codPrestacion, usuarioAsignado);
        }

        /// <summary>
        /// The target user must hold the role "GestionarOT-{type}-{tramite}". If so, assignment 3
        /// is updated and null is returned; otherwise the request's CODSOLICITANTE is returned so
        /// the caller can report it.
        /// </summary>
        public async Task<decimal?> ActualizarUsuarioAsignadoOT(decimal codPrestacion, string usuarioAsignado)
        {
            PrestacionOT_VPE prestacion = await SeleccionarPrestacionOT(codPrestacion);
            bool existeUsuario = await ValidarUsuarioRolxPrestacionEstado(prestacion, "GestionarOT", usuarioAsignado);
            if (existeUsuario)
            { 
                await _prestacionOTBD.ActualizarUsuarioAsignado(prestacion.CODPRESTACION, 3, usuarioAsignado);
                return null; 
            }
            return prestacion.CODSOLICITANTE;
        }

        /// <summary>
        /// Reads the PREOTCONF alias with an empty fallback, then returns valorDefecto when the
        /// entry is blank.
        /// </summary>
        public static string ConfiguracionOtrosTramites(BD.Motor motor, string configuracion, string valorDefecto)
        {
            string codEntradaAlias = motor.LeerAliasNumeroDet("PREOTCONF", configuracion, "");

            if (codEntradaAlias != null && !string.IsNullOrWhiteSpace(codEntradaAlias))   
            {
                return codEntradaAlias;
            }
            else return valorDefecto;
        }

        /// <summary>
        /// Turns a comma list into decimals, for example "3,7" into [3, 7]. An empty result only
        /// occurs when the default itself is empty.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(BD.Motor motor, string valor, string valorDefecto)
        {
            string response = ConfiguracionOtrosTramites(motor, valor, valorDefecto);
            return string.IsNullOrEmpty(response) ? [] : response.Split(',').Select(decimal.Parse).ToList();
        }

        private async Task<bool> ValidarUsuarioRolxPrestacionEstado(PrestacionOT_VPE prestacion, string siglaRol, string usuarioAsignado)
        {
            // The role name joins the prefix with the type and tramite codes, for example
            // "GestionarOT-19-2".
            string rolUsuario = $"{siglaRol}-{prestacion.CODTIPOPRESTACION}-{prestacion.CODTIPOTRAMITE}";
            return await _prestacionEconomicaBD.ValidarUsuarioRolxPrestacionEstado(rolUsuario, usuarioAsignado);
        }

        /// <summary>
        /// With usar false it returns false without any query. Otherwise it is true as soon as any
        /// entity in the list has USARAPI = "S".
        /// </summary>
        public async Task<bool> UsarApiFiltro(bool usar = false)
        {
            if (!usar) return false;
            var entidad = (await SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            return entidad != null;
        }

        /// <summary>
        /// The decision depends only on the entity: true when it exists and has USARAPI = "S".
        /// </summary>
        public async Task<bool> UsarApi(decimal codPrestacion, decimal codEntidad, bool usar = false)
        {
            if (!usar) return false;
            var entidad = await _prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }

        /// <summary>
        /// Every OT operation goes to the single endpoint code "APIOT_OTVAR". The method number
        /// stamped into the request tells the operations apart, and callers read the response
        /// section that matches their request.
        /// </summary>
        public async Task<PrestacionOTApiResponse> PresOTApi(EnumPresOTApiMetodo presOTApiMetodo, PresOTApiRequest request)
        {
            request.PresOTApiMetodo = (decimal)presOTApiMetodo;
            PrestacionOTApiResponse response = await ClienteApiDorlenex.ConsumirApiConfigurada<PrestacionOTApiResponse, PresOTApiRequest>(MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIOT_OTVAR");
            return response;
        }

        /// <summary>
        /// Returns null when the request has no OT pension row; otherwise it copies the cuota-parte
        /// flag and file data and adds the silence record and fund list.
        /// </summary>
        public async Task<CuotasPartesDet> ObtenerCoutasPartes(decimal codPrestacion)
        {
            PrestacionOTPen_MPE prestacion = await SeleccionarPrestacionOTPen(codPrestacion);
            if (prestacion == null) return null;
            CuotasPartesDet modelo = new();
            modelo.CodPrestacion = prestacion.CODPRESTACION;
            modelo.EsCoutaParte = prestacion.ESCUOTAPARTE;

            modelo.CPNomArchivoOriginal = prestacion.CPNOMARCHIVOORIGINAL;
            modelo.CPNombreArchivo = prestacion.CPNOMBREARCHIVO;
            modelo.CPRuta = prestacion.CPRUTA;

            modelo.Silencio = await ObtenerSilencioAdmonCuotaparte(prestacion.CODPRESTACION);
            modelo.Lista = await ObtenerListaFondosCuotaparte(prestacion.CODPRESTACION);

            return modelo;
        }

        private async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
        {
            return await _prestacionOTBD.ObtenerListaFondosCuotaparte(codPrestacion);
        }

        public async Task<PresOTRecurso_MPE> SeleccionarOTRecurso(decimal codRecurso)
        {
            return await _prestacionOTBD.SeleccionarOTRecurso(codRecurso);
        }

        public async Task<PensionSilencioAdmin_MPE> ObtenerSilencioAdmonCuotaparte(decimal codPrestacion)
        {
            PrestacionPensionPrc prestacionPension = new (Motor);
            return await prestacionPension.ObtenerSilencioAdmonCuotaparte(codPrestacion);
        }

        /// <summary>
        /// Only 1 and 2 have labels. On a miss FirstOrDefault returns a default pair whose Value is
        /// null, which becomes an empty string, so 0 gives "".
        /// </summary>
        private string ObtenerListaRegimenParcial(decimal cod)
        {
            Dictionary<int, string> codigoRegimenParcial = new()
            {
                { 1, "Anualizado"},
                { 2, "Retroactivo" }
            };
            return codigoRegimenParcial.FirstOrDefault(x => (decimal)x.Key == cod).Value ?? string.Empty;
        }

        /// <summary>
        /// Each call loads the whole motive catalogue and picks by code; an unknown code gives an
        /// empty string. The two lookups below follow the same pattern.
        /// </summary>
        private async Task<string> ObtenerListaMotivoCesantia(decimal cod)
        {
            List<PresOTCesMotivo_TPE> listaMotivo = await _prestacionOTBD.ObtenerListaMotivoCesantia();
            PresOTCesMotivo_TPE respuesta = listaMotivo.FirstOrDefault(x => x.CODMOTIVOCES == cod);
            return respuesta?.MOTIVO ?? string.Empty;
        }

        private async Task<string> ObtenerListaTipoCesantia(decimal cod)
        {
            List<PresOTTipoCes_TPE> listaMotivo = await _prestacionOTBD.ObtenerListaTipoCesantia();
            PresOTTipoCes_TPE respuesta = listaMotivo.FirstOrDefault(x => x.CODTIPOCES == cod);
            return respuesta?.TIPOCES ?? string.Empty;
        }

        private async Task<string> ObtenerListaMotivo(decimal cod,decimal codTipoPrestacionPadre,decimal codTipoPrestacion,decimal codTipoTramite)
        {
            List<PrestacionOTMotivo_VPE> listaMotivo = await _prestacionOTBD.ObtenerListaMotivo(codTipoPrestacionPadre, codTipoPrestacion,codTipoTramite);
            PrestacionOTMotivo_VPE respuesta = listaMotivo.FirstOrDefault(x => x.CODMOTIVO == cod);
            return respuesta?.MOTIVO ?? string.Empty;
        }
        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
        {
            List<FactorManualRef_M> modelo =_prestacionOTBD.SeleccionarFactorManualRefLista(codPrestacion);

            return modelo;
        }

        /// <summary>
        /// Looks up each row's user one query at a time; a missing user sets the flag to null.
        /// </summary>
        private async Task<List<FiltroRepartoItemOT>> ListaFiltroReparto(List<FiltroRepartoItemOT> lista)
        {
            foreach (var item in lista)
            {
                var usuario = await ObtenerUsuarioGalbedex(item.UsuarioAsignado);
                item.UsuarioAsignadoInactivo = usuario?.INACTIVO;
            }
            return lista;
        }

        public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
        {
            return await _prestacionEconomicaBD.ObtenerUsuarioGalbedex(usuario);
        }

        /// <summary>
        /// Reassigns work only when the new state is listed in PREOT_VALREP (default "11") and a
        /// current assignment with the given code exists. Only assignment 2 is checked against the
        /// SED user; for other codes the flag stays "N" and nothing changes.
        /// </summary>
        public async Task ValidarAsignacion(decimal codPrestacion, decimal codAsignacion, decimal codEstadoPrestacionNuevo,
                decimal codTipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false)
        {
            var codEstadoValidaReparto = ((Motor.LeerConfiguracion2("PREOT_VALREP", "11")).Split(',')).Select(decimal.Parse).ToList();
            if (!codEstadoValidaReparto.Contains(codEstadoPrestacionNuevo)) return;

            PresOTAsignacionDet_MPE asignacionActual = await ObtenerActualAsignacion(codPrestacion, codAsignacion);
            if (asignacionActual == null) return;

            var cadenaConexionParticular = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            var asignacionSED = new List<decimal> { 2 };
            string usuarioInactivo = "N";
            if (asignacionSED.Contains(codAsignacion))
            {
                UsuarioXObjeto_VPE usuario = await UsuarioSED(asignacionActual.USUARIO, cadenaConexionParticular);
                // If the SED user is not found the flag becomes null, which is not "S", so no
                // reassignment happens.
                usuarioInactivo = usuario?.INACTIVO;
            }

            // Example: state 11, assignment 2, current user with INACTIVO = "S" builds a new
            // assignment through reparto and stores it.
            if (usuarioInactivo == "S")
                await ActualizarAsignacion(await CargarAsignacion(codPrestacion, codAsignacion, codTipoPrestacion, codTipoTramite, cadenaConexionParticular, validarExistenciaUsuario));
        }


        /// <summary>
        /// Returns the first assignment row with the requested code, or null.
        /// </summary>
        public async Task<PresOTAsignacionDet_MPE> ObtenerActualAsignacion(decimal codPrestacion, decimal codAsignacion)
        {
            var asignacionLista = await _prestacionEconomicaBD.ObtenerasignacionOTLista(codPrestacion);
            return asignacionLista?.FirstOrDefault(x => x.CODASIGNACION == codAsignacion);
        }

        public async Task<UsuarioXObjeto_VPE> UsuarioSED(string usuario, string cadenaConexionParticular)
        {
            return await _prestacionEconomicaBD.UsuarioSED(usuario, cadenaConexionParticular);
        }

        /// <summary>
        /// Builds the replacement assignment row with the user chosen by reparto, the current time,
        /// and the current Motor user as the one who assigns.
        /// </summary>
        public async Task<PresOTAsignacionDet_MPE> CargarAsignacion(decimal codPrestacion, decimal codAsignacion, decimal codTipoPrestacion, decimal codTipoTramite, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {

            PresOTAsignacionDet_MPE presOTAsignacionDet = new()
            {
                CODPRESTACION = codPrestacion,
                CODASIGNACION = codAsignacion,
                USUARIO = await ObtenerUsuario(codTipoPrestacion, codTipoTramite, codAsignacion, cadenaConexionParticular, validarExistenciaUsuario),
                FECHA = DateTime.Now,
                USUARIOASIGNA = Motor.Usuario
            };
            
            return presOTAsignacionDet;
        }

        /// <summary>
        /// Assignment codes of 0 or below give an empty user. Otherwise the reparto user for
        /// "GestionarOT-{type}-{tramite}" is returned, and a blank result throws only when
        /// validarExistenciaUsuario is set.
        /// </summary>
        public async Task<string> ObtenerUsuario(decimal codTipoPrestacion, decimal codTipoTramite, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {
            if (codAsignacion <= 0) return string.Empty;

            string accionObjeto = $"GestionarOT-{codTipoPrestacion}-{codTipoTramite}";
            string usuario = await _prestacionEconomicaBD.ObtenerUsuarioRepartoOT(accionObjeto, codAsignacion, cadenaConexionParticular);
            if (string.IsNullOrWhiteSpace(usuario) & validarExistenciaUsuario) throw new ApplicationException("No fue posible cargar al usuario en el proceso de reparto. Objeto: " + accionObjeto);
            return usuario;
        }

        public async Task ActualizarAsignacion(PresOTAsignacionDet_MPE modelo)
        {
            await _prestacionEconomicaBD.ActualizarOTAsignacion(modelo);
        }

        /// <summary>
        /// Bank names come from the prestacion's connection; a beneficiary whose CODBANCO has no
        /// match gets a null name.
        /// </summary>
        private async Task CargarBancosABeneficiarios(List<PrestacionOTBeneficiario_L> lista, decimal codPrestacion)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
            List<Banco_MH> bancos = await _prestacionOTBD.CargarBancos(cadenaConexion);

            foreach (PrestacionOTBeneficiario_L item in lista)
            {
                Banco_MH banco = bancos.FirstOrDefault(x => x.CODBANCO == item.CodBanco);
                item.Banco = banco?.BANCO;
            }
        }

        /// <summary>
        /// Returns an empty model when the reversal code has no row. Otherwise it fills the
        /// request, the employee code and full name, and the observation. The name joins four parts
        /// with single spaces, so a null part leaves a double space.
        /// </summary>
        public async Task<ReversoProcesoPensionViewModel> ReversoPension(decimal codReversoNomina)
        {
            ReversoProcesoPensionViewModel modelo = new();
            ReversarNomina_MPP reversoNomina = await _prestacionOTBD.ObtenerInfoRevesoNomina(codReversoNomina);
            if(reversoNomina != null)
            {
                
                PrestacionOTPen_MPE prestacion = await SeleccionarPrestacionOTPen(reversoNomina.CODPRESTACION);
                PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(reversoNomina.CODPRESTACION);
                modelo.CodPrestacion = prestacion.CODPRESTACION;
                modelo.DatosEmpleadoInfo = new DatosInfoEmpleadoRev();
                modelo.DatosEmpleadoInfo.CodEmpleado = prestacionInfo.CODEMPLEADO;
                modelo.DatosEmpleadoInfo.Empleado = prestacionInfo.NOMBRE1 + " " +  prestacionInfo.NOMBRE2 + " " +  prestacionInfo.APELLIDO1 + " " +  prestacionInfo.APELLIDO2;
                modelo.Observacion = reversoNomina.OBSERVACION;
                modelo.CodReversoNomina = codReversoNomina;
            }
            return modelo;
        }

        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _prestacionOTBD.SeleccionarTipoTramite(codTipoTramitePension);
        }

        public async Task<List<ObservacionReversarNomina>> ConsultarListaObservacionesNomina(decimal codPrestacion)
        {
            return await _prestacionOTBD.CargarListaObservacionPrestacion(codPrestacion);
        }


        public async Task<ReversarNominaDoc_MPP> ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            return await _prestacionOTBD.ObtenerDocReversoNomina(codReversoNomina);
        }

        /// <summary>
        /// Order matters: the reversal is returned first, which yields the request and the
        /// assignment detail. Then the payroll prestacion is updated, which yields the economic
        /// prestacion code. Finally that vinculación is set to state 4 in the general schema
        /// through a separately built Motor. The request code is returned.
        /// </summary>
        public decimal DevolverNominaReverso(decimal codReversoNomina, string observacion)
        {
            (decimal codPrestacion, decimal codAsignacionDet) = _prestacionOTBD.DevolverNominaReverso(codReversoNomina, observacion);
            decimal codPrestacionEconomica = _prestacionOTBD.ActualizarNominaPrestacion(codReversoNomina);
            var reprocesoPrc = new ReprocesoPrc(Motor);
            var motorGeneral = ObtenerMotorGeneral(Motor);
            reprocesoPrc.ActualizarEstadoVinculacionPen(codPrestacionEconomica, 4, codAsignacionDet, motorGeneral);
            return codPrestacion;
        }

        /// <summary>
        /// The extension is the text after the last dot: "acta.final.pdf" with code 77 gives
        /// "NOM-REV77.pdf". A name without a dot is used whole as the extension, so "acta" gives
        /// "NOM-REV77.acta".
        /// </summary>
        public string ObtenerNombreArchivoReverso(string nombreActual, decimal codReversoNomina)
        {
            string[] nombreArreglo = nombreActual.Split('.');
            string extension = nombreArreglo[nombreArreglo.Length - 1];
            string nombreDestino = $"NOM-REV{codReversoNomina}.{extension}";
            return nombreDestino;
        }

        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            _prestacionOTBD.GuardarDocReversoNom(codReversoNomina, nombre, nombreOriginal, ruta);
        }
        /// <summary>
        /// Builds a Motor for the pensioners schema. It reads the connection code CONEXION_PEN,
        /// loads that connection row, decrypts its password, and builds a certificate that carries
        /// the current user. Any failure is rethrown as an ApplicationException that keeps only the
        /// original message.
        /// </summary>
        private Motor ObtenerMotorPensionados(Motor motor)
        {
            try
            {
                string codConexion = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                Conexion_MH conexion = _prestacionOTBD.Seleccion‌ar(codConexion);
                if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                string claveLlave = "CLAVE_LLAVE_PLACEHOLDER";
                string usuariobd = conexion.USUARIOBD;
                string clavebd = conexion.CLAVEBD;
                clavebd = new FendaNo.BD.HG.TO.SeguridadBD_TO(motor).Desencriptar(clavebd, claveLlave);
                string cadenaconexion = conexion.CADENACONEXION;
                int tipobd = Convert.ToInt32(conexion.TIPOBD);
                int proveedorbd = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado certificado = new(usuariobd, clavebd, cadenaconexion, (EnumProveedorBD)proveedorbd, (EnumTipoBD)tipobd, codConexion, "", "", "", 1);

                Motor motorPensionados = new(certificado);
                motorPensionados.Certificado.Usuario = motor.Usuario;
                return motorPensionados;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        /// <summary>
        /// Same construction as the pensioners Motor, but for CONEXION_GEN through ConexionBD_TO.
        /// The user is copied from the caller's certificate.
        /// </summary>
        private Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                string codConexion = (string)motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                ConexionBD_TO conexionBD = new(motor);
                Conexion_MH_TO conexion = conexionBD.Seleccionar(codConexion);
                if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                string claveLlave = "CLAVE_LLAVE_PLACEHOLDER";
                string usuariobd = conexion.USUARIOBD;
                string clavebd = conexion.CLAVEBD;
                clavebd = new FendaNo.BD.HG.TO.SeguridadBD_TO(motor).Desencriptar(clavebd, claveLlave);
                string cadenaconexion = conexion.CADENACONEXION;
                int tipobd = Convert.ToInt32(conexion.TIPOBD);
                int proveedorbd = Convert.ToInt32(conexion.PROVEEDORBD);
                Certificado certificado = new(usuariobd, clavebd, cadenaconexion, (EnumProveedorBD)proveedorbd, (EnumTipoBD)tipobd, codConexion, "", "", "", 1);

                Motor motorGeneral = new(certificado);
                motorGeneral.Certificado.Usuario = motor.Certificado.Usuario;
                return motorGeneral;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        /// <summary>
        /// Requires the "ValidarRespuestaOTPE" role. Local rows are listed first and remote rows
        /// from "PEOTAPI_RTAFIL" are appended; the merged list is sorted by CodEstadoPrestacion
        /// descending.
        /// </summary>
        public async Task<List<RespuestaOTFiltroItem>> CargarFiltroRespuestaAsyncAPI(RespuestaOTFiltroViewModel filtro)
        {
            UsuarioBD usuarioDB = new UsuarioBD(Motor);
            bool validaRol = await usuarioDB.TieneRol(Motor.Usuario, "ValidarRespuestaOTPE");
            if (!validaRol) throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = ValidarRespuestaOTPE");

            List<RespuestaOTFiltroItem> filtroLista = new List<RespuestaOTFiltroItem>();
            var lista = await CargarFiltroRespuestaOTAsync(filtro);
            if (lista != null && lista.Any())
                filtroLista.AddRange(lista);

            var usarApi = await UsarApiFiltro(usar: true);
            if (usarApi)
            {
                lista = await ClienteApiDorlenex.ConsumirApiConfigurada<List<RespuestaOTFiltroItem>, RespuestaOTFiltroViewModel>(MetodosHttpEnum.Post, filtro, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "PEOTAPI_RTAFIL");

                if (lista != null && lista.Any())
                    filtroLista.AddRange(lista);
            }
            return filtroLista.OrderByDescending(x => x.CodEstadoPrestacion).ToList();
        }

        public async Task<List<RespuestaOTFiltroItem>> CargarFiltroRespuestaOTAsync(RespuestaOTFiltroViewModel filtro)
        {
            return await _prestacionOTBD.CargarFiltroRespuestaOTAsync(filtro);
        }

        public async Task<RespuestaOTViewModel> DetalleRespuestaAsyncAPI(decimal codPrestacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codPrestacion, codEntidad, usar: true);
            RespuestaOTViewModel modelo;
            if (usarApi)
            {
                // The remote call posts an empty body and passes the request code in the query
                // string.
                modelo = await ClienteApiDorlenex.ConsumirApiConfigurada<RespuestaOTViewModel, string>(MetodosHttpEnum.Post, "", Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "PEOTAPI_RTADET", null, $"codPrestacion={codPrestacion}");
            }
            else
            { 
                modelo = await DetalleRespuestaOTAsync(codPrestacion);
            }
            return modelo;
        }

        /// <summary>
        /// Never throws for missing data. A missing header or response, or any other exception, is
        /// captured as "Error inesperado: " plus the message, and empty objects stand in for the
        /// parts not loaded. A header loaded before a failed response read is kept.
        /// </summary>
        public async Task<RespuestaOTViewModel> DetalleRespuestaOTAsync(decimal codPrestacion)
        {
            RespuestaOTEncabezado encabezado = null;
            RespuestaOT respuesta = null;
            string error = null;
            try
            {
                encabezado = await CargarEncabezadoOTAsync(codPrestacion);
                if (encabezado == null) throw new ApplicationException("La prestación no tiene la información necesaria en la tabla respuesta, validar el proceso.");

                respuesta = await SeleccionarOTRespuestaAsync(codPrestacion);
                if (respuesta == null) throw new ApplicationException("La prestación no tiene la información necesaria en la tabla respuesta, validar el proceso.");
            }
            catch (Exception ex)
            {
                error ="Error inesperado: " + ex.Message;
            }
            return new()
            {
                Encabezado = encabezado ?? new RespuestaOTEncabezado(),
                Respuesta = respuesta ?? new RespuestaOT(),
                Error = error
            };
        }

        public async Task<RespuestaOTEncabezado> CargarEncabezadoOTAsync(decimal codPrestacion)
        {
            return await _prestacionOTBD.CargarEncabezadoOTAsync(codPrestacion);
        }

        public async Task<RespuestaOT> SeleccionarOTRespuestaAsync(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarOTRespuestaAsync(codPrestacion);
        }

        public async Task EditarRespuestaAsyncAPI(RespuestaOT respuesta)
        {
            bool usarApi = await UsarApi(respuesta.CodPrestacion, respuesta.CodEntidad, usar: true);
            if (usarApi)
            {
                await ClienteApiDorlenex.ConsumirApiConfigurada<RespuestaEditarResponse, RespuestaOT>(MetodosHttpEnum.Post, respuesta, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "PEOTAPI_RTAEDIT");
            }
            else
                await EditarRespuestaOTAsync(respuesta);
        }

        /// <summary>
        /// Saves the edited response first, then checks the configured result. The result must
        /// exist, have APLICAAFOMAG = "S", and have ESACEPTACION or ESNEGACION set; a failing check
        /// throws after the edit has been written.
        /// </summary>
        public async Task EditarRespuestaOTAsync(RespuestaOT respuesta)
        {
            await _prestacionOTBD.EditarRespuestaAsync(respuesta);
            PresOTResultado_MPE otResultado = await _prestacionOTBD.SeleccionarOTResultadoAsync(respuesta.CodSubTipoPrestacion, respuesta.CodTipoTramite, respuesta.CodGalbedexResultado);

            if (otResultado == null) throw new ApplicationException("Resultado no encontrado.");
            if (otResultado.APLICAAFOMAG != "S") throw new ApplicationException("Resultado inválido.");
            if (otResultado.ESACEPTACION == null && otResultado.ESNEGACION == null) throw new ApplicationException("Resultado acción no configurado. Consulte con su proveedor");
            
            // Acceptance ("S") gives step state 2 and a move to step 10, state 24. Anything else,
            // for example ESACEPTACION null with ESNEGACION "S", gives 4 and a move to step 3,
            // state 3.
            decimal codEstadoPaso = otResultado.ESACEPTACION == "S" ? 2 : 4;

            if (2 == codEstadoPaso)
            {
                await TransaccionSiguientePaso(respuesta.CodPrestacion, codEstadoPaso, 10, 24, ""); // Devuelto a asignado
            }
            else
            {
                await TransaccionSiguientePaso(respuesta.CodPrestacion, codEstadoPaso, 3, 3, ""); // en revisión
            }
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarPrestacionLiquidacionDetLista(decimal codPrestacion)
        {
            return await _prestacionOTBD.SeleccionarPrestacionLiquidacionDetLista(codPrestacion);
        }

        /// <summary>
        /// A zero entity is rejected. The route is chosen from the entity's USARAPI flag, as in
        /// UsarApi, and the remote request carries only the request code.
        /// </summary>
        public async Task RegresarAAPAPI(decimal codPrestacion, decimal codEntidad)
        {
            var prestacion = SeleccionarPrestacionOTCes(codPrestacion);
            if (prestacion == null) throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");
            if (codEntidad == 0) throw new ApplicationException("La prestación no tiene entidad");
            var entidad = await _prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            if (entidad.USARAPI == "S")
            {
                await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, RequestGeneric_M>(MetodosHttpEnum.Post, new RequestGeneric_M() { Numero = codPrestacion }, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIRESOT_REGAAP");
            }
            else
                await RegresarAAP(codPrestacion);
        }

        public async Task RegresarAAP(decimal codPrestacion)
        {
            await _prestacionOTBD.RegresarActoAdministrativoAprobado(codPrestacion);
        }

        /// <summary>
        /// The remote body is only the request code, so observa and resultado are used only on the
        /// local path.
        /// </summary>
        public async Task DevolverRespuestaAsyncAPI(decimal codprestacion, decimal codentidad, string observa, decimal? resultado)
        {
            bool usarApi = await UsarApi(codprestacion, codentidad, usar: true);
            if (usarApi)
            {
                await ClienteApiDorlenex.ConsumirApiConfigurada<RespuestaEditarResponse,decimal>(MetodosHttpEnum.Post, codprestacion, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "PEOTAPI_RTADEVL");
            }
            else
                await DevolverRespuestaOTAsync(codprestacion, observa, resultado);
        }

        /// <summary>
        /// Updates the response with the observation and result, then moves the request to step 10,
        /// state 26 with step state 3 through TransaccionSiguientePaso.
        /// </summary>
        public async Task DevolverRespuestaOTAsync(decimal codprestacion,string observa ="", decimal? resultado= null)
        {
            await _prestacionOTBD.EditarRespuestaAsync(codprestacion, observa, resultado);
            await TransaccionSiguientePaso(codprestacion, 3, 10, 26); // Actualizar al paso de asignación de resultados
        }
       
    }
}
