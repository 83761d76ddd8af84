/*
 * Gives PrestacionOTBD its management members over the same PEContexto. Many reads pass straight
 * through to a lazily built PrestacionSXMBD or PrestacionPensionBD. The rest query or update
 * process steps, document criteria, acts, assignments, the GALBEDEX answer and payroll reversal
 * requests directly. Step changes reuse ActualizarProcesoPrestacion, CrearNuevoProcesoPrestacion
 * and AgregarObservacion from the other part of the class, so their key and stamping rules hold
 * here too. Most writes call SaveChanges right after their change. InsertarGestionActo and
 * ActualizarNominaPrestacion wrap theirs in a database transaction.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// The other members of PrestacionOTBD that the kept PrestacionOTPrc calls, over the kept model (their namesakes in
    /// PrestacionOTBD.cs-.16, of another version, stay out of the build). The OT and SXM claims share their tables, so the
    /// members PrestacionSXMBD already holds for the same query hand on to it.
    /// </summary>
    public partial class PrestacionOTBD
    {
        /// <summary>
        /// Built on first use by the property below and reused afterwards, so an instance that
        /// never calls a delegated member never creates one.
        /// </summary>
        private PrestacionSXMBD _prestacionSXMBD;
        private PrestacionSXMBD PrestacionSXM => _prestacionSXMBD ??= new PrestacionSXMBD(Motor);
        /// <summary>
        /// Same lazy pattern for the pension helper. Only the payroll reversal members use it.
        /// </summary>
        private PrestacionPensionBD _prestacionPensionBD;
        private PrestacionPensionBD PrestacionPension => _prestacionPensionBD ??= new PrestacionPensionBD(Motor);

        #region Prestación, proceso y liquidación (comunes con PrestacionSXMBD)
        /// <summary>
        /// Each member of this region is a one-line pass-through. Its result, empty and null cases
        /// and exceptions are those of the PrestacionSXMBD method it calls, on a helper built from
        /// this instance's Motor.
        /// </summary>
        public async Task<IList<FiltroPensionOTReverso>> CargarFiltroOT(FiltroOTViewModel filtro, bool esCoordinador, List<decimal> estadosValidos) => await PrestacionSXM.CargarFiltroSXM(filtro, esCoordinador, estadosValidos);
        public async Task<PensionadoOTDatos> ObtenerPensionadoOTDatos(decimal identificador) => await PrestacionSXM.ObtenerPensionadoSXMDatos(identificador);
        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion) => await PrestacionSXM.SeleccionarPrestacionOT(codPrestacion);
        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion) => await PrestacionSXM.SeleccionarPrestacionOTPen(codPrestacion);
        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion) => await PrestacionSXM.SeleccionarPrestacionOTAux(codPrestacion);
        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion) => await PrestacionSXM.SeleccionarPrestacionOTCes(codPrestacion);
        public async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionOT(decimal codProcesoPrestacion) => await PrestacionSXM.SeleccionarProcesoPrestacionOT(codProcesoPrestacion);
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion) => await PrestacionSXM.SeleccionarPrestacion(codPrestacion);
        public PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion) => PrestacionSXM.ObtenerRepresentanteLegal(codPrestacion);
        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion) => PrestacionSXM.SeleccionarFactorManualRefLista(codPrestacion);
        public async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion) => await PrestacionSXM.SeleccionarLogProceso(codPrestacion);
        public async Task<List<PresOTTipoCes_TPE>> ObtenerListaTipoCesantia() => await PrestacionSXM.ObtenerListaTipoCesantia();
        public async Task<List<PresOTCesMotivo_TPE>> ObtenerListaMotivoCesantia() => await PrestacionSXM.ObtenerListaMotivoCesantia();
        public async Task<List<PrestacionOTMotivo_VPE>> ObtenerListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite) => await PrestacionSXM.ObtenerListaMotivo(codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
        public async Task<PrestacionLiquidacion_MPE> SeleccionarLiquidacionItemActual(decimal codPrestacion) => await PrestacionSXM.SeleccionarLiquidacionItemActual(codPrestacion);
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista) => await PrestacionSXM.SeleccionarLiquidacionDetActual(codPrestacion, codFactorLista);
        public async Task<PreLiquidacion_H_MPE> SeleccionarLiquidacionItemAnterior(decimal codPrestacion) => await PrestacionSXM.SeleccionarLiquidacionItemAnterior(codPrestacion);
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista) => await PrestacionSXM.SeleccionarLiquidacionDetAnterior(codPrestacion, codFactorLista);
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDet(decimal codPrestacion) => await PrestacionSXM.SeleccionarLiquidacionDet(codPrestacion);
        public ProcesoLiqGalbedex_M SeleccionarProcesoLiqGalbedex(decimal codPrestacion) => PrestacionSXM.SeleccionarProcesoLiqGalbedex(codPrestacion);
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(decimal codPrestacion) => await PrestacionSXM.ObtenerLiquidacion(codPrestacion);
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(string cadenaConexionParticular, decimal codPrestacion) => await PrestacionSXM.ObtenerLiquidacionRef(cadenaConexionParticular, codPrestacion);
        public async Task<List<Banco_MH>> CargarBancos(string cadenaConexion) => await PrestacionSXM.CargarBancos(cadenaConexion);
        public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento) => PrestacionSXM.BuscarDocumento(codPrestacion, codTipoDocumento);
        public List<PrestacionDocumentoOT> CargarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite) => PrestacionSXM.CargarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
        /// <summary>
        /// Calls the same CargarDocumentos as the member above, so both names give the same list
        /// for the same arguments.
        /// </summary>
        public List<PrestacionDocumentoOT> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite) => PrestacionSXM.CargarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
        public async Task<PrestacionOTFallo_M> SeleccionarOTFallo(decimal codPrestacion) => await PrestacionSXM.SeleccionarOTFallo(codPrestacion);
        public async Task<bool> ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite) => await PrestacionSXM.ValidarCertificacionReq(codTipoPrestacion, codTipoTramite);
        public async Task<string> TipoPresXCodTipoPrestacion(decimal codTipoPrestacion) => await PrestacionSXM.TipoPresXCodTipoPrestacion(codTipoPrestacion);
        public async Task<PrestacionPrevias_VPE> ObtenerDatosSolicitudPrestacion(decimal codPrestacionRef, string tipo) => await PrestacionSXM.ObtenerDatosSolicitudPrestacion(codPrestacionRef, tipo);
        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion) => await PrestacionSXM.SelecionarUsuarioAsignado(codPrestacion);
        /// <summary>
        /// Two overloads: this one looks up by claim and origin, the next by the referenced claim
        /// alone.
        /// </summary>
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacion, string origen) => await PrestacionSXM.ObtenerSustitucion(codPrestacion, origen);
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacionRef) => await PrestacionSXM.ObtenerSustitucion(codPrestacionRef);
        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion) => await PrestacionSXM.CargarBeneficiarios(codPrestacion);
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion) => await PrestacionSXM.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion) => await PrestacionSXM.ObtenerListaFondosCuotaparte(codPrestacion);
        public EmpleadoOT SeleccionarEmpleadoOT(decimal codPrestacion, string cadenaConexion) => PrestacionSXM.SeleccionarEmpleadoOT(codPrestacion, cadenaConexion);
        #endregion

        #region Proceso
        /// <summary>
        /// Closes the step codProcesoPrestacion and opens, in the claim state codEstadoPrestacionNuevo, the step given by
        /// procesoPrestacion (its CODPROCESOPASO), recording the observation.
        /// </summary>
        public async Task MoverProcesoOT(decimal codPrestacion, decimal codEstadoPrestacionNuevo, decimal codProcesoPrestacion, ProcesoPrestacionOT_MPE procesoPrestacion, string obs)
        {
            // Both the closing state of the old step and the step to open come from
            // procesoPrestacion; no other field of that object is used.
            await ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            // The new step is inserted with the maximum-plus-one key and step state 1, like every
            // step opened through this helper.
            await CrearNuevoProcesoPrestacion(codPrestacion, procesoPrestacion.CODPROCESOPASO, codEstadoPrestacionNuevo);
            await AgregarObservacion(codPrestacion, obs);
        }

        /// <summary>
        /// Every liquidation detail row of the claim, read directly, with no filter by factor and
        /// no split between current and previous liquidation.
        /// </summary>
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarPrestacionLiquidacionDetLista(decimal codPrestacion)
        {
            return await _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        public async Task<List<HistoriaOTFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // Inner join, so a period whose fund is missing from FondoPrivado_MPE is left out.
            // With fechaDesde set, only periods ending strictly after it are kept; a period ending
            // on that exact day is dropped.
            return await (from pf in _contexto.PresOTFondoPrivado_MPE
                          join f in _contexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                          where pf.CODPRESTACION == codPrestacion && (fechaDesde.HasValue == false || fechaDesde < pf.FECHAFIN)
                          select new HistoriaOTFondoPrivado_M()
                          {
                              CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                              CodPrestacion = pf.CODPRESTACION,
                              CodFondoPrivado = pf.CODFONDOPRIVADO,
                              FechaIni = pf.FECHAINI,
                              FechaFin = pf.FECHAFIN,
                              Dias = pf.DIAS,
                              FondoPrivado = f.FONDOPRIVADO,
                              Semanas = pf.SEMANAS,
                              Salario = pf.SALARIO
                          }).ToListAsync();
        }

        public async Task<PrestacionOTBeneficiario_MPE> CargarBeneficiario(decimal codBeneficiario)
        {
            // Looked up by the beneficiary row's own key, not by claim; null when no row matches.
            return await _contexto.PrestacionOTBeneficiario_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
        }

        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            // Synchronous lookup; null when the code has no row.
            return _contexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension);
        }

        public Conexion_MH Seleccionar(string codConexion)
        {
            // Synchronous lookup of a connection row by its code; null when the code is unknown.
            return _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }
        #endregion

        #region Documentos y criterios
        /// <summary>
        /// Criteria (of every phase) configured for the document type of the claim's parent type, type and procedure.
        /// </summary>
        public List<CriterioDocOT_MPE> SeleccionarCriterioDoc(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The claim view supplies parent type, type and procedure, and a document
            // configuration must match all three. The criteria of that configuration are returned.
            // An unknown claim, or one with no configuration for this document type, gives an
            // empty list.
            return (from p in _contexto.PrestacionOT_VPE
                    join cf in _contexto.PrestacionOTConfigDoc_MPE on new { p.CODTIPOPRESTACIONPADRE, p.CODTIPOPRESTACION, p.CODTIPOTRAMITE } equals new { cf.CODTIPOPRESTACIONPADRE, cf.CODTIPOPRESTACION, cf.CODTIPOTRAMITE }
                    join c in _contexto.CriterioDocOT_MPE on cf.CODPRESTACIONOTCONFIG equals c.CODPRESTACIONOTCONFIG
                    where p.CODPRESTACION == codPrestacion && cf.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        public List<PresDocOTCriterio_MPE> SeleccionarDocOTCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listaIdCriterios)
        {
            // Only rows whose criterion is in listaIdCriterios, across all phases, so one
            // criterion can come back once per phase. An empty list yields no rows.
            return _contexto.PresDocOTCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion &&
                          x.CODTIPODOCUMENTOPRE == codTipoDocumento &&
                          listaIdCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        public bool ExisteDocumentoCriterioOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // Uses the same four-part key (claim, document type, criterion, phase) as the update
            // and insert below, so it tells which of the two applies.
            return _contexto.PresDocOTCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);
        }

        public void ActualizarDocumentoCriterioOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // The row is expected to exist: the result is used without a null check.
            var entidad = _contexto.PresDocOTCriterio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);
            entidad.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        public void InsertarDocumentoCriterioOT(PresDocOTCriterio_MPE modelo)
        {
            // The model is stored exactly as given, keys included, so the caller supplies every
            // key field.
            _contexto.PresDocOTCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // Takes the first document row of that type for the claim and expects it to exist.
            var entidad = _contexto.PrestacionDocOT_MPE
                    .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            entidad.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
        #endregion

        #region Actos y asignación
        public PresOTActo_MPE SeleccionarActo(decimal codPresOTActo)
        {
            // Read from the shared context, unlike SeleccionarActoFlujoLista and
            // SeleccionarOTActoLista, which open the client's connection.
            return _contexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == codPresOTActo);
        }

        public List<PresOTActoFlujo_MPE> SeleccionarActoFlujoLista(string cadenaConexion)
        {
            // Disposed on leaving the block; ToList loads all flow steps before that happens.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.PresOTActoFlujo_MPE.ToList();
            }
        }

        public ActoNotificaPresOT_MPE ObtenerNotificacionActoOT(decimal codPrestacion, decimal codActo)
        {
            // First notice matching both claim and act; null when there is none.
            return _contexto.ActoNotificaPresOT_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPRESOTACTO == codActo);
        }

        public async Task<PresOTRecurso_MPE> SeleccionarOTRecurso(decimal codRecurso)
        {
            // Looked up by the appeal's own key; null when absent.
            return await _contexto.PresOTRecurso_MPE.Where(x => x.CODPRESOTRECURSO == codRecurso).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Closes the current detail row of the act with the given state and observations and, when there is a next step,
        /// opens it (state "I", assigned to usuarioAsignado) and moves the act to it; all in one transaction.
        /// </summary>
        public void InsertarGestionActo(PresOTActoDet_MPE modelo, PresOTActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // The three SaveChanges calls below all run inside this transaction. If anything
            // throws before Commit, the transaction is disposed uncommitted and none of the
            // changes stay.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                var actoDet = _contexto.PresOTActoDet_MPE.FirstOrDefault(x => x.CODPRESOTACTODET == modelo.CODPRESOTACTODET);
                // A detail row that is not found is skipped without error, and the next step can
                // still be opened.
                if (actoDet != null)
                {
                    actoDet.ESTADO = modelo.ESTADO;
                    actoDet.FECHA = DateTime.Now;
                    actoDet.USUARIO = Motor.Usuario;
                    actoDet.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();
                }

                // A null pasoSiguiente ends the flow: only the current row is closed and the act
                // keeps its step.
                if (pasoSiguiente != null)
                {
                    var max = 0M;
                    // The new detail key is the table maximum plus one: a maximum of 120 gives
                    // 121, and an empty table gives 1. The new row gets no FECHA or USUARIO until
                    // a later call closes it through the block above.
                    if (_contexto.PresOTActoDet_MPE.Any()) max = _contexto.PresOTActoDet_MPE.Max(x => x.CODPRESOTACTODET);

                    _contexto.PresOTActoDet_MPE.Add(new PresOTActoDet_MPE
                    {
                        CODPRESOTACTODET = ++max,
                        CODPRESOTACTO = modelo.CODPRESOTACTO,
                        CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    });
                    _contexto.SaveChanges();

                    // The act's CODPRESOTACTOFLUJO marks its current step, so it is moved to the
                    // step just opened.
                    var acto = _contexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == modelo.CODPRESOTACTO);
                    if (acto != null)
                    {
                        acto.CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                transaction.Commit();
            }
        }

        public PresOTAsignacionDet_MPE SeleccionarAsignacionDet(decimal codPrestacion, decimal codAsignacion)
        {
            // First assignment row for the claim and assignment code; null when none.
            return _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        /// <summary>
        /// The assignment must exist: a missing one throws ApplicationException. The session user is stored in USUARIOASIGNA.
        /// </summary>
        public async Task ActualizarUsuarioAsignado(decimal codPrestacion, int codAsignacion, string usuarioAsignado)
        {
            // The int assignment code is widened to the decimal that SeleccionarAsignacionDet
            // takes.
            var asignacion = SeleccionarAsignacionDet(codPrestacion, codAsignacion);
            if (asignacion == null) throw new ApplicationException(string.Format("No se encuentra asignación registrada", codPrestacion));

            // USUARIO becomes the new assignee, and FECHA records when the assignment changed.
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Reparto list of the OT claims: each claim with its assignment and assigned user, filtered by filing number,
        /// claim, procedure, state, assignment dates and user.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoOTAsync(PEFiltroReparto filtro)
        {
            // Inner join, so claims with no assignment row are not listed, and a claim with
            // several assignment rows appears once per row.
            var consulta = from p in _contexto.PrestacionOT_VPE
                           join a in _contexto.PresOTAsignacionDet_MPE on p.CODPRESTACION equals a.CODPRESTACION
                           select new { p, a };
            // Each filter is added only when set. Numeric filters also need a value above zero, so
            // 0 means no filter: CodPrestacion 0 lists every claim.
            if (!string.IsNullOrWhiteSpace(filtro.Radicado)) consulta = consulta.Where(x => x.p.NUMERORADICADO == filtro.Radicado);
            if (filtro.CodPrestacion.HasValue && filtro.CodPrestacion > 0) consulta = consulta.Where(x => x.p.CODPRESTACION == filtro.CodPrestacion);
            if (filtro.CodTipoTramite.HasValue && filtro.CodTipoTramite > 0) consulta = consulta.Where(x => x.p.CODTIPOTRAMITE == filtro.CodTipoTramite);
            if (filtro.CodEstadoPrestacion.HasValue && filtro.CodEstadoPrestacion > 0) consulta = consulta.Where(x => x.p.CODESTADOPRESTACION == filtro.CodEstadoPrestacion);
            // Both assignment date bounds are inclusive.
            if (filtro.FechaAsignacionDesde.HasValue) consulta = consulta.Where(x => x.a.FECHA >= filtro.FechaAsignacionDesde);
            if (filtro.FechaAsignacionHasta.HasValue) consulta = consulta.Where(x => x.a.FECHA <= filtro.FechaAsignacionHasta);
            if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado)) consulta = consulta.Where(x => x.a.USUARIO == filtro.UsuarioAsignado);

            // No ordering is applied. A missing filing date becomes the default value of the
            // target type instead of null.
            return await consulta.Select(x => new PEFiltroRepartoItem
            {
                NumeroRadicado = x.p.NUMERORADICADO,
                CodPrestacion = x.p.CODPRESTACION,
                EstadoPrestacion = x.p.PRESTACION,
                FechaRadicado = x.p.FECHARADICADO ?? default,
                CodAuxilioAsignacion = x.a.CODASIGNACION,
                UsuarioAsignado = x.a.USUARIO,
                FechaAsignacion = x.a.FECHA
            }).ToListAsync();
        }
        #endregion

        #region Respuesta del GALBEDEX
        /// <summary>
        /// OT claims waiting for the GALBEDEX answer: the filter's state, entity, type, dates and filing number, each only when
        /// set.
        /// </summary>
        public async Task<List<RespuestaOTFiltroItem>> CargarFiltroRespuestaOTAsync(RespuestaOTFiltroViewModel filtro)
        {
            // The inner joins list only claims that have an answer row, once per answer row. Each
            // condition reads "unset or equal", so a numeric filter holding 0 still filters,
            // unlike the reparto list. A blank-but-not-empty filing number is also applied as a
            // filter. Results come oldest filing date first.
            return await (from p in _contexto.PrestacionOT_VPE
                          join pr in _contexto.Prestacion_MPE on p.CODPRESTACION equals pr.CODPRESTACION
                          join r in _contexto.PresOTRespuesta_MPE on p.CODPRESTACION equals r.CODPRESTACION
                          where (!filtro.CodEstadoPrestacion.HasValue || p.CODESTADOPRESTACION == filtro.CodEstadoPrestacion)
                              && (!filtro.CodEntidad.HasValue || pr.CODENTIDAD == filtro.CodEntidad)
                              && (!filtro.Tipo.HasValue || p.CODTIPOPRESTACION == filtro.Tipo)
                              && (!filtro.FechaDesde.HasValue || p.FECHASOLICITUD >= filtro.FechaDesde)
                              && (!filtro.FechaHasta.HasValue || p.FECHASOLICITUD <= filtro.FechaHasta)
                              && (string.IsNullOrEmpty(filtro.NumeroRadicado) || p.NUMERORADICADO == filtro.NumeroRadicado)
                          orderby p.FECHARADICADO
                          select new RespuestaOTFiltroItem
                          {
                              // The type and state fields are copied from the claim view;
                              // CodEntidad comes from Prestacion_MPE.
                              CodEntidad = pr.CODENTIDAD,
                              CodPrestacion = p.CODPRESTACION,
                              NumRadicado = p.NUMERORADICADO,
                              FechaRadicado = p.FECHARADICADO,
                              CodEmpleado = p.CODEMPLEADO,
                              CodSubTipoPrestacion = p.CODTIPOPRESTACION,
                              SubTipoPrestacion = p.PRESTACION,
                              CodTipoTramite = p.CODTIPOTRAMITE,
                              TipoTramite = p.TIPOTRAMITE,
                              CodEstadoPrestacion = p.CODESTADOPRESTACION
                          }).ToListAsync();
        }

        /// <summary>
        /// Header of the answer: requester, claim, its administrative act and the result; null when the claim has no answer
        /// row.
        /// </summary>
        public async Task<RespuestaOTEncabezado> CargarEncabezadoOTAsync(decimal codPrestacion)
        {
            // The answer row is an inner join, so a claim without one gives null. Requester info
            // and result are left joins through DefaultIfEmpty, so a claim lacking them still
            // yields a header. When several rows match, FirstOrDefaultAsync keeps only one.
            return await (from p in _contexto.PrestacionOT_VPE
                          join pr in _contexto.Prestacion_MPE on p.CODPRESTACION equals pr.CODPRESTACION
                          join r in _contexto.PresOTRespuesta_MPE on p.CODPRESTACION equals r.CODPRESTACION
                          from pi in _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == p.CODPRESTACION).DefaultIfEmpty()
                          from res in _contexto.PrestacionResultado_MPE.Where(x => x.CODPRESTACIONRESULTADO == r.CODPRESTACIONRESULTADO).DefaultIfEmpty()
                          where p.CODPRESTACION == codPrestacion
                          select new RespuestaOTEncabezado
                          {
                              // Given names and surnames are each built from two columns joined by
                              // a single space.
                              CodEntidad = pr.CODENTIDAD,
                              CodPrestacion = p.CODPRESTACION,
                              Nombres = pi.NOMBRE1 + " " + pi.NOMBRE2,
                              Apellidos = pi.APELLIDO1 + " " + pi.APELLIDO2,
                              CodTipoDocumento = pi.CODTIPODOCUMENTO,
                              NumDocumento = pi.NUMDOCUMENTO,
                              Telefono = pi.TELEFONO,
                              Email = pi.EMAIL,
                              CodSubTipoPrestacion = p.CODTIPOPRESTACION,
                              SubTipoPrestacion = p.PRESTACION,
                              CodTipoTramite = p.CODTIPOTRAMITE,
                              TipoTramite = p.TIPOTRAMITE,
                              NumRadicado = p.NUMERORADICADO,
                              FechaRadicado = p.FECHARADICADO,
                              CodActoAdministrativo = r.CODACTOADMINISTRATIVO,
                              FechaActoAdministrativo = r.FECHAACTOADMINISTRATIVO,
                              NumActoAdministrativo = r.NUMEROACTOADMINISTRATIVO,
                              CodPrestacionResultado = r.CODPRESTACIONRESULTADO,
                              PrestacionResultado = res.PRESTACIONRESULTADO,
                              CodEstadoPrestacion = p.CODESTADOPRESTACION
                          }).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The GALBEDEX answer of the claim (result and observation); null when there is none yet.
        /// </summary>
        public async Task<RespuestaOT> SeleccionarOTRespuestaAsync(decimal codPrestacion)
        {
            // Inner joins to the claim view and Prestacion_MPE, so an answer whose claim is
            // missing from either is not found.
            return await (from r in _contexto.PresOTRespuesta_MPE
                          join p in _contexto.PrestacionOT_VPE on r.CODPRESTACION equals p.CODPRESTACION
                          join pr in _contexto.Prestacion_MPE on r.CODPRESTACION equals pr.CODPRESTACION
                          where r.CODPRESTACION == codPrestacion
                          select new RespuestaOT
                          {
                              // A null stored result becomes 0 here. Passing this object back to
                              // EditarRespuestaAsync therefore writes 0 where the column had been
                              // null.
                              CodPrestacion = r.CODPRESTACION,
                              CodEntidad = pr.CODENTIDAD,
                              CodSubTipoPrestacion = p.CODTIPOPRESTACION,
                              CodTipoTramite = p.CODTIPOTRAMITE,
                              CodGalbedexResultado = r.CODRESULTADOFOMAG ?? decimal.Zero,
                              ObservacionesGalbedex = r.OBSERVACIONFOMAG
                          }).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Stores the GALBEDEX result and observation on the claim's answer row (nothing happens when it has none).
        /// </summary>
        public async Task EditarRespuestaAsync(RespuestaOT respuesta)
        {
            // Hands the object's claim, observation and result to the overload below, which
            // performs the write.
            await EditarRespuestaAsync(respuesta.CodPrestacion, respuesta.ObservacionesGalbedex, respuesta.CodGalbedexResultado);
        }

        /// <summary>
        /// Both values overwrite the stored ones. Called with only the claim code, it sets the
        /// observation to an empty string and the result to null.
        /// </summary>
        public async Task EditarRespuestaAsync(decimal codprestacion, string observa = "", decimal? resultado = null)
        {
            var modelo = await _contexto.PresOTRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codprestacion);
            if (modelo is null) return;
            modelo.OBSERVACIONFOMAG = observa;
            modelo.CODRESULTADOFOMAG = resultado;
            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// The result configured for the type, procedure and result code; null otherwise.
        /// </summary>
        public async Task<PresOTResultado_MPE> SeleccionarOTResultadoAsync(decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            // All three keys must match; when several rows do, only the first is returned.
            return await _contexto.PresOTResultado_MPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == codSubtipoPrestacion
                && x.CODTIPOTRAMITE == codTipoTramite && x.CODPRESTACIONRESULTADO == codPrestacionResultado);
        }

        /// <summary>
        /// Sends the claim back to the approved administrative act: the current step closes (state 2) and step 10 opens in
        /// claim state 24 (the codes PrestacionOTPrc.EditarRespuestaOTAsync uses for "Devuelto a asignado").
        /// </summary>
        public async Task RegresarActoAdministrativoAprobado(decimal codPrestacion)
        {
            // The current step is the claim's step with the highest key, whatever its state.
            var actual = await _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefaultAsync();
            // A claim with no step skips the close but still gets the new step.
            if (actual != null)
                await ActualizarProcesoPrestacion(actual.CODPROCESOPRESTACION, 2);
            // Unlike MoverProcesoOT, no observation is recorded.
            await CrearNuevoProcesoPrestacion(codPrestacion, 10, 24);
        }
        #endregion

        #region Reverso de nómina
        // The reversal requests are read as PrestacionPensionBD reads them (same tables).
        public Task<ReversarNomina_MPP> ObtenerInfoRevesoNomina(decimal codReversoNomina)
            => PrestacionPension.ObtenerInfoRevesoNomina(codReversoNomina);

        /// <summary>
        /// The helper's task is returned without awaiting, so its exceptions surface where the
        /// caller awaits it.
        /// </summary>
        public Task<ReversarNominaDoc_MPP> ObtenerDocReversoNomina(decimal codReversoNomina)
            => PrestacionPension.ObtenerDocReversoNomina(codReversoNomina);

        /// <summary>
        /// Same pass-through as above; the list and its order come from PrestacionPensionBD.
        /// </summary>
        public Task<List<ObservacionReversarNomina>> CargarListaObservacionPrestacion(decimal codPrestacion)
            => PrestacionPension.CargarListaObservacionPrestacion(codPrestacion);

        /// <summary>
        /// Leaves the given request unchanged and adds a new request row. The row copies the claim,
        /// pensioner, link, module, IDMM and employee of the given request. It adds the new
        /// observation, the session user, the current time and ESTADOREVISION 1. Returns the new
        /// key and the copied claim.
        /// </summary>
        public (decimal codReverso, decimal codPrestacion) DevolverNominaReverso(decimal codReversoNomina, string observacion)
        {
            // The source request must exist: its fields are read without a null check.
            var nominaReverso = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();

            decimal consecutivo = 1;
            // The key is the table maximum plus one: a maximum of 57 gives 58, and an empty table
            // gives 1.
            if (_contexto.ReversarNomina_MPP.Any()) consecutivo = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

            _contexto.ReversarNomina_MPP.Add(new ReversarNomina_MPP()
            {
                CODREVERSONOMINA = consecutivo,
                CODPRESTACION = nominaReverso.CODPRESTACION,
                OBSERVACION = observacion,
                CODIGOPENSIONADO = nominaReverso.CODIGOPENSIONADO,
                NUMVINCULACION = nominaReverso.NUMVINCULACION,
                FECHAREVERSION = DateTime.Now,
                USUARIOREVERSO = Motor.Usuario,
                MODULO = nominaReverso.MODULO,
                ESTADOREVISION = 1,
                IDMM = nominaReverso.IDMM,
                CODEMPLEADO = nominaReverso.CODEMPLEADO,
            });
            // Saved at once, outside any transaction.
            _contexto.SaveChanges();

            return (consecutivo, nominaReverso.CODPRESTACION);
        }

        /// <summary>
        /// Closes the reversal request and puts the OT pension claim back in state 19 on step 99, closing its step 0.
        /// Returns the link (NUMVINCULACION) of the request.
        /// </summary>
        public decimal ActualizarNominaPrestacion(decimal codReversoNomina)
        {
            // A single SaveChanges at the end stores the request close, claim state, step close
            // and new step together inside this transaction.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var reversoNom = _contexto.ReversarNomina_MPP.FirstOrDefault(x => x.CODREVERSONOMINA == codReversoNomina);
                // An unknown request changes nothing; the empty save still commits and the method
                // returns 0.
                if (reversoNom != null)
                {
                    reversoNom.ESTADOREVISION = 0;
                    // The OT pension row and the step below are expected to exist; both are used
                    // without a null check.
                    var prestacionOT = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == reversoNom.CODPRESTACION);
                    prestacionOT.CODESTADOPRESTACION = 19;
                    // Only the newest step with CODPROCESOPASO 0 and CODESTADOPRESTACION 0 is
                    // closed, with step state 2.
                    var procesoPrestacionOT = _contexto.ProcesoPrestacionOT_MPE
                        .Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION && x.CODPROCESOPASO == 0 && x.CODESTADOPRESTACION == 0)
                        .OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                    procesoPrestacionOT.CODESTADOPASO = 2;
                    procesoPrestacionOT.FECHAMODIFICACION = DateTime.Now;
                    procesoPrestacionOT.USUARIOMODIFICACION = Motor.Usuario;
                    // The maximum is read from saved rows while the changes above are still
                    // pending. The row added below is the only new step, so maximum plus one does
                    // not clash within this call.
                    decimal codProceso =
                        _contexto.ProcesoPrestacionOT_MPE.Any() ? _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION) + 1 : 1;
                    _contexto.ProcesoPrestacionOT_MPE.Add(new ProcesoPrestacionOT_MPE
                    {
                        CODPROCESOPRESTACION = codProceso,
                        CODPRESTACION = reversoNom.CODPRESTACION,
                        CODPROCESOPASO = 99,
                        CODESTADOPASO = 1,
                        FECHA = DateTime.Now,
                        CODESTADOPRESTACION = 19,
                        USUARIO = Motor.Usuario
                    });
                }
                _contexto.SaveChanges();
                transaccion.Commit();
                // NUMVINCULACION comes from the tracked request entity after the commit.
                return reversoNom != null ? reversoNom.NUMVINCULACION : 0;
            }
        }

        /// <summary>
        /// Records the document of the reversal request.
        /// </summary>
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            // The write is left entirely to PrestacionPensionBD; nothing is added to this class's
            // context here.
            PrestacionPension.GuardarDocReversoNom(codReversoNomina, nombre, nombreOriginal, ruta);
        }
        #endregion
    }
}
