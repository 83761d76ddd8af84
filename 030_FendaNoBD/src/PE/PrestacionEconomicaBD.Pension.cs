/*
 * Reads and updates pension claims through the shared _contexto and, for employee and link data,
 * through per-entity contexts opened from a connection string and disposed at the end of each
 * call. Searches and single lookups go over the PrestacionPensionGalbedex_VPE view and the *_MPE
 * tables. The document checklist joins configured document types with the claim's uploaded files
 * and the criteria recorded per phase. Assignment methods feed the reparto list. Every write calls
 * SaveChanges on the shared context right away, so any other change pending in that context is
 * saved with it.
 */
using FendaNo.BD.Contexto;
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
    /// Members of PrestacionEconomicaBD that the kept PrestacionPensionPrc calls, over the kept model: their namesakes in
    /// PrestacionEconomicaBD.2-.5.cs are of another version (MPE_*/MTI_* tables, SQL Server procedures
    /// SP_FILTRO_MPE_RADICADO_REPARTO_PENSION and SP_OBTENER_ASIGNACIONES_HUMANO_HIS_PENSIONES_MPE, HumanoParticularContexto) and
    /// stay out of the build. The document and assignment members follow their auxilio counterparts in
    /// PrestacionEconomicaBD.Escalamiento.cs (SeleccionarAliasNumeroDet and UsuarioSED are there).
    /// </summary>
    public partial class PrestacionEconomicaBD
    {
        #region Filtro y expediente de pensión
        /// <summary>
        /// Pension claims of PRESTACIONPENSIONGALBEDEX_VPE matching the filter. A coordinator (validarUsuario) keeps the
        /// claims in the valid states, other users those outside them (the rule of PrestacionSXMBD.CargarFiltroSXM).
        /// </summary>
        public async Task<IList<FiltroPensionReverso>> CargarFiltroPension(FiltroPensionViewModel filtro, bool validarUsuario, List<decimal> estadosValidos)
        {
            // The rows are read-only. Each optional filter narrows the query only when its value
            // is present, and all of them combine with AND into a single SQL query that runs at
            // ToListAsync.
            var consulta = _contexto.PrestacionPensionGalbedex_VPE.AsNoTracking().AsQueryable();
            if (filtro.CodEntidad.HasValue) consulta = consulta.Where(x => x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.CodSolicitante.HasValue) consulta = consulta.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue) consulta = consulta.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodEstadoSolicitud.HasValue) consulta = consulta.Where(x => x.CODESTADOPRESTACIONPENSION == filtro.CodEstadoSolicitud);
            // Both date bounds are inclusive. If FECHASOLICITUD carries a time of day, an end
            // bound given at midnight leaves out the requests made later that same day.
            if (filtro.FechaIniSolicitud.HasValue) consulta = consulta.Where(x => x.FECHASOLICITUD >= filtro.FechaIniSolicitud);
            if (filtro.FechaFinSolicitud.HasValue) consulta = consulta.Where(x => x.FECHASOLICITUD <= filtro.FechaFinSolicitud);
            if (filtro.CodTipoSolicitante.HasValue) consulta = consulta.Where(x => x.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante);
            if (filtro.CodTipoPension.HasValue) consulta = consulta.Where(x => x.CODTIPOPENSION == filtro.CodTipoPension);

            // Contains is translated to an SQL IN over estadosValidos. With an empty list, a
            // coordinator gets no rows and any other user gets every row that passes the earlier
            // filters.
            if (validarUsuario)
                consulta = consulta.Where(x => estadosValidos.Contains(x.CODESTADOPRESTACIONPENSION));
            else
                consulta = consulta.Where(x => !estadosValidos.Contains(x.CODESTADOPRESTACIONPENSION));

            // The query runs here, and each view row is then wrapped in memory. Each
            // FiltroPensionReverso carries only the PrestacionPension row.
            var lista = await consulta.ToListAsync();
            return lista.Select(x => new FiltroPensionReverso { PrestacionPension = x }).ToList();
        }

        public PrestacionPensionGalbedex_VPE SeleccionarFiltroPension(decimal codPrestacion)
        {
            // The query is tracked and has no ordering. If more than one view row shares
            // CODPRESTACION, which one comes back is not specified. The result is null when there
            // is no match.
            return _contexto.PrestacionPensionGalbedex_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// The employee of the pension claim, read on the client's connection: basic data (EMPLEADO_TPP) and the last link
        /// detail (position, unit, work city, start date); null when the claim or its employee does not exist.
        /// </summary>
        public EmpleadoPrestacion SeleccionarEmpleadoPrestacion(decimal codPrestacion, string cadenaConexion)
        {
            // The claim is read from the main context only to get CODEMPLEADO, which keys both
            // lookups in the entity database.
            var prestacion = _contexto.Prestacion_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null) return null;

            // The employee and link data live in the entity's own database, reached through
            // cadenaConexion. Both contexts are disposed when the method returns, after the result
            // object has been built.
            using var contextoFM = new FMParticularContexto(cadenaConexion, Motor.Settings);
            var empleado = contextoFM.Empleado_MPP.AsNoTracking().FirstOrDefault(x => x.CODEMPLEADO == prestacion.CODEMPLEADO);
            if (empleado == null) return null;

            using var contextoPE = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // The link detail with the latest FECHAINI is taken as the current one. With no
            // detail, CARGO, DEPENDENCIA, CODCIUDADUBICACIONLABORAL and FECHAPOSESION stay null.
            var detalle = contextoPE.VinculacionDet_MPP.AsNoTracking()
                .Where(x => x.CODEMPLEADO == prestacion.CODEMPLEADO)
                .OrderByDescending(x => x.FECHAINI)
                .FirstOrDefault();
            // The pension row may be missing. In that case SEMANASCOTIZADAS becomes 0, FECHASTATUS
            // becomes default(DateTime), and the other pension fields are null.
            var pension = _contexto.PrestacionPension_MPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            var hoy = DateTime.Today;
            // The age is the difference in calendar years, minus one when this year's birthday has
            // not come yet. Example: born in August, today in March, 40 calendar years apart:
            // hoy.AddYears(-40) falls in March of the birth year, which is before the August birth
            // date, so the age is 39. Someone born on 29 February counts the year from 1 March in
            // a non-leap year.
            var edad = hoy.Year - empleado.FECHANACIMIENTO.Year - (empleado.FECHANACIMIENTO.Date > hoy.AddYears(-(hoy.Year - empleado.FECHANACIMIENTO.Year)) ? 1 : 0);

            return new EmpleadoPrestacion
            {
                CODEMPLEADO = empleado.CODEMPLEADO,
                NOMBRE1 = empleado.NOMBRE1,
                NOMBRE2 = empleado.NOMBRE2,
                APELLIDO1 = empleado.APELLIDO1,
                APELLIDO2 = empleado.APELLIDO2,
                APELLIDOS = string.Join(" ", new[] { empleado.APELLIDO1, empleado.APELLIDO2 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                EDAD = edad,
                EMAIL = empleado.EMAIL,
                TELEFONO = empleado.TELEFONO,
                MOVIL = empleado.MOVIL,
                DIRECCION = empleado.DIRECCION,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                CARGO = detalle?.CODCARGOEMPRESA,
                DEPENDENCIA = detalle?.CODDEPENDENCIA,
                CODCIUDADUBICACIONLABORAL = detalle?.CODCIUDADUBICACIONLABORAL,
                FECHAPOSESION = detalle?.FECHAINI,
                SEMANASCOTIZADAS = pension?.SEMANASCOTIZADAS ?? 0,
                DIASCOTIZADOS = pension?.DIASCOTIZADOS,
                FECHASTATUS = pension?.FECHASTATUS ?? default,
                FECHAEFECTIVIDAD = pension?.FECHAEFECTIVIDAD,
                FECHAPRESCRIPCION = pension?.FECHAPRESCRIPCION
            };
        }

        public PensionRepresenLegal_MPE ObtenerPensionRepresentanteLegal(decimal codPrestacion)
        {
            // Only the first representative row of the claim is returned, with no ordering. The
            // result is null when there is none.
            return _contexto.PensionRepresenLegal_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
        }

        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion, string cadenaConexionParticular)
        {
            // The link row comes from the entity's database. That context is disposed on return,
            // so the row cannot be saved back through it.
            using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            return contexto.Vinculacion_MPP.Where(x => x.NUMVINCULACION == numVinculacion).FirstOrDefault();
        }

        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _contexto.TipoPension_MPE.Where(x => x.CODTIPOPENSION == codTipoPension).FirstOrDefault();
        }

        public MotivoInvalidez_MPE SeleccionarMotivoInvalidez(decimal codMotivoInvalidez)
        {
            return _contexto.MotivoInvalidez_MPE.Where(x => x.CODMOTIVOINVALIDEZ == codMotivoInvalidez).FirstOrDefault();
        }

        public async Task<IList<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            // The result holds every process row of the claim, unordered, and is empty when the
            // claim has none.
            return await _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        public ProcesoPrestacionPension_MPE SeleccionarProcesoPrestacionPension(decimal codProcesoPrestacionPension)
        {
            return _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension).FirstOrDefault();
        }

        public List<LogProcesoPension_MPE> SeleccionarLogProcesoPension(decimal codPrestacion)
        {
            // Rows are ordered by process code, so the log reads in process order. Rows within one
            // process keep no defined order.
            return _contexto.LogProcesoPension_MPE.Where(x => x.CODPRESTACION.Equals(codPrestacion)).OrderBy(x => x.CODPROCESOPRESTACIONPENSION).ToList();
        }

        public ActoNotifPension_MPE ObtenerNotificacionActoPension(decimal codPrestacion, decimal codActo)
        {
            // Both the claim and the act code must match. The query is tracked, and the result is
            // null when the act has no notification.
            return _contexto.ActoNotifPension_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == codActo);
        }
        #endregion

        #region Documentos de la pensión
        /// <summary>
        /// Documents configured for the claim's pension type and procedure (or for codTipoPension when given), with the
        /// loaded file (Existe 1) or not (Existe 0) and their criteria with what was recorded.
        /// </summary>
        public List<PrestacionDocumentoPension> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null)
        {
            // A missing pension claim gives an empty list rather than an error. The procedure type
            // always comes from the claim, while codTipoPension can override only the pension
            // type.
            var pension = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (pension == null)
                return new List<PrestacionDocumentoPension>();
            var tipoPension = codTipoPension ?? pension.CODTIPOPENSION;

            // This is a left join. Every document type configured for the pension type and
            // procedure appears, with pd null when nothing was uploaded. If a claim holds several
            // uploaded rows for one type, that type appears once per row.
            var lista = (from tt in _contexto.TDocumentoXTPension_MPE
                         join td in _contexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _contexto.PrestacionDocPension_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODTIPOPENSION == tipoPension && tt.CODTIPOTRAMITEPENSION == pension.CODTIPOTRAMITEPENSION
                         select new { tt, td, pd }).ToList();

            // The mapping runs in memory after ToList. Each configured document therefore issues
            // its own Criterios query, and its Cumple lookup is part of that query as a correlated
            // subquery.
            return lista.Select(x => new PrestacionDocumentoPension
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                CodTDocumentoXTPension = x.tt.CODTDOCUMENTOXTPENSION,
                EsObligatorio = x.tt.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocPension_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCUMENTOXTPENSION == x.tt.CODTDOCUMENTOXTPENSION
                             select new CriterioDocumento_M
                             {
                                 // Cumple is the recorded value for the same claim, document type,
                                 // criterion and phase, or null when nothing was recorded. A
                                 // criterion configured in two phases yields two entries, each
                                 // with its own Cumple.
                                 CodPrestacion = codPrestacion,
                                 CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _contexto.PresDocPenCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == c.FASE).Select(y => y.CUMPLE).FirstOrDefault(),
                                 Fase = c.FASE
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Criteria (of every phase) of the document type for the claim's pension type and procedure.
        /// </summary>
        public List<CriterioDocPension_MPE> SeleccionarCriterioDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The claim is matched to its configuration on the pair of pension type and procedure
            // type. The result holds the criteria of every phase, and is empty when the claim is
            // missing or the document type is not configured for it.
            return (from pp in _contexto.PrestacionPension_MPE
                    join tt in _contexto.TDocumentoXTPension_MPE on new { pp.CODTIPOPENSION, pp.CODTIPOTRAMITEPENSION } equals new { tt.CODTIPOPENSION, tt.CODTIPOTRAMITEPENSION }
                    join c in _contexto.CriterioDocPension_MPE on tt.CODTDOCUMENTOXTPENSION equals c.CODTDOCUMENTOXTPENSION
                    where pp.CODPRESTACION == codPrestacion && tt.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        public List<PresDocPenCriterio_MPE> SeleccionarDocPenCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // Contains becomes an SQL IN, so an empty listadoCriterios returns nothing. The result
            // holds rows of every phase.
            return _contexto.PresDocPenCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        public bool ExisteDocumentoCriterioPensiones(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // The four fields are the key that the update and insert methods below also use. The
            // update does nothing for a key that is not stored, so this check tells whether
            // InsertarDocumentoCriterioPensiones is needed instead.
            return _contexto.PresDocPenCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion &&
                                                             x.CODTIPODOCUMENTOPRE == codTipoDocumento &&
                                                             x.CODCRITERIODOCUMENTO == codCriterio &&
                                                             x.FASE == fase);
        }

        /// <summary>
        /// Sets CUMPLE of the document's criterion in that phase; nothing happens when it was never registered.
        /// </summary>
        public void ActualizarDocumentoCriterioPensiones(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // The query is tracked, so setting CUMPLE is picked up by the change tracker and
            // written by SaveChanges.
            var criterio = _contexto.PresDocPenCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
            if (criterio == null)
                return;
            criterio.CUMPLE = cumple;
            // SaveChanges also writes every other pending change in the shared context.
            _contexto.SaveChanges();
        }

        public void InsertarDocumentoCriterioPensiones(PresDocPenCriterio_MPE modelo)
        {
            // No existence check is made here; ExisteDocumentoCriterioPensiones is the check for
            // the same four-part key.
            _contexto.PresDocPenCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets ESVALIDO of the loaded document; nothing happens when it was never loaded.
        /// </summary>
        public void ActualizarDocumentoEsValidoPensiones(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // Only the first uploaded row of that document type is changed. Any further rows for
            // the same claim and type keep their ESVALIDO.
            var documento = _contexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            if (documento == null)
                return;
            documento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }
        #endregion

        #region Asignación y reparto de la pensión
        /// <summary>
        /// Assignments of the pension claim (PENSIONASIGNACIONDET), newest first.
        /// </summary>
        public async Task<List<PensionAsignacionDet_MPE>> ObtenerasignacionPenLista(decimal codPrestacion)
        {
            // The query keeps every assignment row of the claim, with the latest FECHA first.
            return await _contexto.PensionAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// The assignment must exist: a missing one throws ApplicationException. The session user is stored in USUARIOASIGNA.
        /// </summary>
        public async Task ActualizarUsuarioAsignadoPension(decimal codPrestacion, int codPensionAsignacion, string usuarioAsignado)
        {
            // The assignment is found by claim and assignment code together. It is tracked, so the
            // three assignments below are saved by SaveChangesAsync.
            var asignacion = await _contexto.PensionAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
            if (asignacion == null)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            asignacion.USUARIO = usuarioAsignado;
            // FECHA is reset to the time of reassignment. That shifts this row's place in
            // ObtenerasignacionPenLista and what the date bounds of
            // CargarFiltroRepartoPensionAsync match.
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Saves the changes made to the tracked assignment, in a transaction.
        /// </summary>
        public async Task ActualizarPenAsignacion(PensionAsignacionDet_MPE modelo)
        {
            // A single SaveChangesAsync runs inside an explicit transaction. On any exception the
            // transaction is rolled back and the bare throw passes the original exception and
            // stack trace to the caller.
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Reparto: of the active users allowed on the object (accionObjeto) in the entity's database, the one holding the
        /// fewest pension claims in that assignment; null when nobody is allowed.
        /// </summary>
        public Task<string> ObtenerUsuarioRepartoPen(string accionObjeto, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
            => ObtenerUsuarioMenosCargado(accionObjeto, cadenaConexionParticular, usuarios => _contexto.PensionAsignacionDet_MPE
                .Where(x => x.CODPENSIONASIGNACION == codAsignacion && usuarios.Contains(x.USUARIO)).Select(x => x.USUARIO));

        /// <summary>
        /// Reparto list of the pension claims: each claim with its assignment (codigo 3, documents) and assigned user,
        /// filtered by filing number, claim, procedure, state, assignment dates and user.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoPensionAsync(PEFiltroReparto filtro)
        {
            // This is an inner join. Claims with no assignment row are left out, and a claim with
            // several assignment rows appears once per row.
            var consulta = from pp in _contexto.PrestacionPensionGalbedex_VPE
                           join a in _contexto.PensionAsignacionDet_MPE on pp.CODPRESTACION equals a.CODPRESTACION
                           select new { pp, a };
            // The filing number must match exactly, with no trimming or partial match.
            if (!string.IsNullOrWhiteSpace(filtro.Radicado)) consulta = consulta.Where(x => x.pp.NUMERORADICADO == filtro.Radicado);
            // A code of 0 or less counts as no filter, in the same way as a missing value. The
            // same holds for procedure type and state below.
            if (filtro.CodPrestacion.HasValue && filtro.CodPrestacion > 0) consulta = consulta.Where(x => x.pp.CODPRESTACION == filtro.CodPrestacion);
            if (filtro.CodTipoTramite.HasValue && filtro.CodTipoTramite > 0) consulta = consulta.Where(x => x.pp.CODTIPOTRAMITEPENSION == filtro.CodTipoTramite);
            if (filtro.CodEstadoPrestacion.HasValue && filtro.CodEstadoPrestacion > 0) consulta = consulta.Where(x => x.pp.CODESTADOPRESTACIONPENSION == filtro.CodEstadoPrestacion);
            // Both assignment-date bounds are inclusive and compare against FECHA, which
            // ActualizarUsuarioAsignadoPension resets on each reassignment.
            if (filtro.FechaAsignacionDesde.HasValue) consulta = consulta.Where(x => x.a.FECHA >= filtro.FechaAsignacionDesde);
            if (filtro.FechaAsignacionHasta.HasValue) consulta = consulta.Where(x => x.a.FECHA <= filtro.FechaAsignacionHasta);
            if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado)) consulta = consulta.Where(x => x.a.USUARIO == filtro.UsuarioAsignado);

            // The projection runs in SQL. A null FECHARADICADO becomes default(DateTime). The
            // pension assignment code is carried in the CodAuxilioAsignacion field of the shared
            // item type.
            return await consulta.Select(x => new PEFiltroRepartoItem
            {
                NumeroRadicado = x.pp.NUMERORADICADO,
                CodPrestacion = x.pp.CODPRESTACION,
                EstadoPrestacion = x.pp.ESTADO,
                FechaRadicado = x.pp.FECHARADICADO ?? default,
                NombreHumano = x.pp.EMPLEADO,
                CodAuxilioAsignacion = x.a.CODPENSIONASIGNACION,
                UsuarioAsignado = x.a.USUARIO,
                FechaAsignacion = x.a.FECHA
            }).ToListAsync();
        }
        #endregion
    }
}
