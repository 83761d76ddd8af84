/*
 * Reads and writes escalation cases, their lookup tables and their documents through the PE
 * context, and reads users, roles and permissions through the AH context. Creating a case runs in
 * one transaction. The case row gets the next consecutive code, the origin row copies that code
 * and gets its own, and an assignment row links a user to the case. The listing and edit queries
 * inner-join each case to its origin, entity, areas, sub-area, procedure type, reason and state,
 * so a case missing any of these never appears. Assignment helpers pick, among the active users
 * holding a role or a permission on an object, the one with the lightest workload.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace FendaNo.BD.PE
{
    /// <summary>
    /// Uses the Motor member for the current user, the certificate's entity and user, and
    /// configuration values when stamping rows and choosing assignees.
    /// </summary>
    public class EscalamientoBD : BaseBD
    {
        /// <summary>
        /// PE context from the motor. Methods whose context argument is null fall back to it, and
        /// methods without such an argument always use it.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// AH context, used only for the user, role and permission lookups.
        /// </summary>
        private readonly AHContexto _contextoAH;
        public EscalamientoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _contextoAH = motor.AHContexto;
        }

        /// <summary>
        /// Returns the case with that code, or null. ActulizarEscalamiento and
        /// ActualizarAjustesGestionEscalamiento change the returned row and save through _contexto,
        /// so they rely on it being tracked by that same context.
        /// </summary>
        public async Task<Escalamiento_MTH> Seleccionar(decimal codEscalamiento, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return await contexto.Escalamiento_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento);
        }

        public async Task Insertar(Escalamiento_MTH modelo, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            // The key is the highest stored code plus one, read on the same context (for example
            // 41 stored gives 42). It is set before Add so the caller can read
            // modelo.CODESCALAMIENTO afterwards, as CrearEscalamiento does.
            modelo.CODESCALAMIENTO = await ObtenerConsecutivo(contexto);
            // The creator comes from the motor and the creating entity from the certificate. The
            // modification time starts equal to the creation time.
            modelo.USUARIOCREACION = Motor.Usuario;
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.ENTIDADCREACION = Motor.Certificado.Entidad;
            contexto.Escalamiento_MTH.Add(modelo);
            // Saved at once, so a later consecutive read on this context already counts the new
            // row.
            await contexto.SaveChangesAsync();
        }

        /// <summary>
        /// All three inserts use _contexto inside one transaction, and each one saves on its own.
        /// If any step throws, the using block disposes the transaction without committing, and the
        /// rows saved so far are rolled back. Returns the new case code.
        /// </summary>
        public async Task<decimal> CrearEscalamiento(Escalamiento_MTH modelo, OrigenEscalamiento_MTH origenModelo, string usuarioAsignacion)
        {
            using (var transaction = _contexto.Database.BeginTransaction())
            {

                await Insertar(modelo, _contexto);
                // The origin row can only get the case code after Insertar has assigned it, which
                // is why the steps run in this order.
                origenModelo.CODESCALAMIENTO = modelo.CODESCALAMIENTO;
                await InsertarOrigenEscalamiento(origenModelo, _contexto);
                await InsertarAsignacion(modelo.CODESCALAMIENTO, usuarioAsignacion, _contexto);

                // Commits only once the case, its origin and its assignment are all saved.
                await transaction.CommitAsync();
                return modelo.CODESCALAMIENTO;
            }
        }

        /// <summary>
        /// Procedure type of a reason. It joins the procedure types to the reasons on
        /// CODTIPOTRAMITEESC, keeps the requested reason and returns its type. The result is null
        /// when the reason does not exist or its type has no row. ObtenerTipoTramite gives the same
        /// result with the join started from the reasons.
        /// </summary>
        public async Task<TipoTramiteEscalamiento_MTH> CargarTipoTramite(decimal codMotivoEsc)
        {
            return await _contexto.TipoTramiteEscalamiento_MTH
            .Join(
                _contexto.MotivoEscalamiento_MTH,
                tt => tt.CODTIPOTRAMITEESC,     // Key en TipoTramite
                me => me.CODTIPOTRAMITEESC,     // Key en Motivo
                (tt, me) => new { tt, me }      // Resultado combinado
            )
            .Where(h => h.me.CODMOTIVOESC == codMotivoEsc)
            .Select(h => h.tt)
            .FirstOrDefaultAsync();

        }

        /// <summary>
        /// Gives the origin row the next origin code (highest plus one) and saves right away. The
        /// caller must already have set CODESCALAMIENTO. A null context falls back to _contexto.
        /// </summary>
        public async Task InsertarOrigenEscalamiento(OrigenEscalamiento_MTH modelo, PEContexto contexto)
        {
            if (contexto == null)
                contexto = _contexto;
            modelo.CODORIGENESC = await ObtenerConsecutivoOrigen(contexto);
            contexto.OrigenEscalamiento_MTH.Add(modelo);
            await contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Keeps one assignment per case. If a row exists, only its USUARIO is replaced and the
        /// original USUARIOASIGNA and FECHA stay as they were. Otherwise a new row is stamped with
        /// the certificate user and the current time. The query and the saves run synchronously.
        /// </summary>
        private async Task InsertarAsignacion(decimal codEscalamiento, string usuarioAsignacion, PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            var existe = contexto.EscalamientoAsignacion_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento);
            if (existe != null)
            {
                existe.USUARIO = usuarioAsignacion;
                contexto.SaveChanges();
                return;
            }
            EscalamientoAsignacion_MH modelo = new EscalamientoAsignacion_MH()
            {
                CODESCALAMIENTO = codEscalamiento,
                USUARIO = usuarioAsignacion,
                USUARIOASIGNA=Motor.Certificado.Usuario,
                FECHA=DateTime.Now
            };
            contexto.EscalamientoAsignacion_MTH.Add(modelo);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Does nothing when the code in modelo matches no stored case. Only the state and the
        /// observations are copied, plus the response user when actualizarRespuesta is true. Every
        /// other field of modelo is ignored.
        /// </summary>
        public async Task ActulizarEscalamiento(Escalamiento_MTH modelo, bool actualizarRespuesta=false)
        {
            var escalamiento = await Seleccionar(modelo.CODESCALAMIENTO);
            if (escalamiento == null) return;
            if (actualizarRespuesta)
            {
                // The response time is the server time of this call, not a value taken from
                // modelo.
                escalamiento.FECHARESPUESTA = DateTime.Now;
                escalamiento.USUARIORESPUESTA = modelo.USUARIORESPUESTA;

            }
            escalamiento.CODESTADOESC = modelo.CODESTADOESC;
            escalamiento.OBSERVACIONES = modelo.OBSERVACIONES;
            escalamiento.FECHAMODIFICACION = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }

        public async Task<List<FiltroItemEsc>> CargarFiltroEscalamiento(FiltroEscalamientoViewModel filtro, List<decimal> estadosValidos)
        {
            // (kept model: the cases in the given states, any state when the list is empty, narrowed by each filter code
            // that is set, with the codes resolved to their names; the reference lives in the origin row)
            bool todosLosEstados = estadosValidos.Count == 0;
            // Each null filter value turns its condition into true. For example, with only
            // CodMotivo = 3 set, the reason filter is the only one applied.
            decimal? codEntidad = filtro.CodEntidadActual, codEstado = filtro.CodEstado, codEscalamiento = filtro.CodEscalamiento,
                codAreaSolicitud = filtro.CodAreaSolicitud, codSubArea = filtro.CodSubAreaSolicitud, codMotivo = filtro.CodMotivo;

            // AreaEscalamiento is joined twice, once for the requesting area and once for the
            // escalated area. A case with more than one origin row appears once per origin row.
            var query = from es in _contexto.Escalamiento_MTH
                        join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                        join toe in _contexto.TipoOrigenEscalamiento_MTH on oe.CODTIPOORIGEN equals toe.CODTIPOORIGENESC
                        join en in _contexto.Entidad_MH on es.CODENTIDAD equals en.CODENTIDAD
                        join asol in _contexto.AreaEscalamiento_MTH on es.CODAREASOLICITUD equals asol.CODAREAESC
                        join aesc in _contexto.AreaEscalamiento_MTH on es.CODAREAESCALADO equals aesc.CODAREAESC
                        join sa in _contexto.SubAreaEscalamiento_MTH on es.CODSUBAREAESC equals sa.CODSUBAREA
                        join tt in _contexto.TipoTramiteEscalamiento_MTH on es.CODTIPOTRAMITEESC equals tt.CODTIPOTRAMITEESC
                        join me in _contexto.MotivoEscalamiento_MTH on es.CODMOTIVOESC equals me.CODMOTIVOESC
                        join ee in _contexto.EstadoEscalamiento_MTH on es.CODESTADOESC equals ee.CODESTADOESC
                        where (todosLosEstados || estadosValidos.Contains(es.CODESTADOESC))
                            && (codEntidad == null || es.CODENTIDAD == codEntidad)
                            && (codEstado == null || es.CODESTADOESC == codEstado)
                            && (codEscalamiento == null || es.CODESCALAMIENTO == codEscalamiento)
                            && (codAreaSolicitud == null || es.CODAREASOLICITUD == codAreaSolicitud)
                            && (codSubArea == null || es.CODSUBAREAESC == codSubArea)
                            && (codMotivo == null || es.CODMOTIVOESC == codMotivo)
                        orderby es.CODESCALAMIENTO descending
                        select new FiltroItemEsc
                        {
                            // Results are sorted by case code, highest first, so the most recently
                            // numbered cases lead.
                            CodEscalamiento = es.CODESCALAMIENTO,
                            Entidad = en.ENTIDAD,
                            AreaSolicitud = asol.AREA,
                            AreaEscalado = aesc.AREA,
                            SubAreaEscalado = sa.SUBAREA,
                            TipoTramite = tt.TIPOTRAMITE,
                            MotivoEsc = me.MOTIVOESCALAMIENTO,
                            Estado = ee.ESTADOESCALAMIENTO,
                            TipoOrigen = toe.TIPOORIGEN,
                            Observaciones = es.OBSERVACIONES,
                            UsuarioCreacion = es.USUARIOCREACION,
                            UsuarioRespuesta = es.USUARIORESPUESTA,
                            FechaCreacion = es.FECHACREACION,
                            FechaRespuesta = es.FECHARESPUESTA,
                            Referencia = oe.REFERENCIA,
                            EntidadCreacion = es.ENTIDADCREACION
                        };
            return await query.ToListAsync();
        }

        /// <summary>
        /// Replaces LOGAJUSTES with the serialized text and stamps the modification time. The case
        /// code must exist, because the loaded row is used without a null check.
        /// </summary>
        public async Task ActualizarAjustesGestionEscalamiento(decimal codEscalamiento, string modeloSerializado)
        {
            var escalamiento = await Seleccionar(codEscalamiento);
            escalamiento.LOGAJUSTES = modeloSerializado;
            escalamiento.FECHAMODIFICACION = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Returns every entity with no filter.
        /// </summary>
        public async Task<List<Entidad_MH>> SeleccionarEntidadLista()
        {
            return await _contexto.Entidad_MH.ToListAsync();
        }

        /// <summary>
        /// Builds a query for one case and runs it through the shared edit projection, so a case
        /// missing any joined lookup also gives null.
        /// </summary>
        public async Task<EditarEscalamientoViewModel> CargarModeloEditarEscalamiento(decimal codEscalamiento)
        {
            // (kept model: the case with its names and codes for the edit screen; null when no case has that code)
            var lista = await ConsultaEditarEscalamiento(_contexto.Escalamiento_MTH.Where(x => x.CODESCALAMIENTO == codEscalamiento));
            return lista.FirstOrDefault();
        }

        /// <summary>
        /// The cases of the query with their origin, entity, areas, sub-area, procedure, reason, type and state, as the
        /// edit screen shows them. The inner joins drop a case lacking any of them.
        /// </summary>
        private async Task<List<EditarEscalamientoViewModel>> ConsultaEditarEscalamiento(IQueryable<Escalamiento_MTH> escalamientos)
        {
            // Builds on the query it is given, so the caller's filter and these joins run as one
            // database query. Unlike the filter listing, it also joins the escalation type.
            var query = from es in escalamientos
                        join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                        join en in _contexto.Entidad_MH on es.CODENTIDAD equals en.CODENTIDAD
                        join asol in _contexto.AreaEscalamiento_MTH on es.CODAREASOLICITUD equals asol.CODAREAESC
                        join aesc in _contexto.AreaEscalamiento_MTH on es.CODAREAESCALADO equals aesc.CODAREAESC
                        join sa in _contexto.SubAreaEscalamiento_MTH on es.CODSUBAREAESC equals sa.CODSUBAREA
                        join tt in _contexto.TipoTramiteEscalamiento_MTH on es.CODTIPOTRAMITEESC equals tt.CODTIPOTRAMITEESC
                        join me in _contexto.MotivoEscalamiento_MTH on es.CODMOTIVOESC equals me.CODMOTIVOESC
                        join ee in _contexto.EstadoEscalamiento_MTH on es.CODESTADOESC equals ee.CODESTADOESC
                        join te in _contexto.TipoEscalamiento_MTH on es.CODTIPOESC equals te.CODTIPOESC
                        orderby es.CODESCALAMIENTO descending
                        select new EditarEscalamientoViewModel
                        {
                            // Returns names and codes side by side. The origin type code comes
                            // from the origin row and all other codes from the case row.
                            CodEscalamiento = es.CODESCALAMIENTO,
                            Entidad = en.ENTIDAD,
                            AreaSolicitud = asol.AREA,
                            AreaEscalado = aesc.AREA,
                            SubAreaEscalado = sa.SUBAREA,
                            MotivoEsc = me.MOTIVOESCALAMIENTO,
                            TipoTramite = tt.TIPOTRAMITE,
                            TipoEscalamiento = te.TIPOESCALAMIENTO,
                            EstadoEsc = ee.ESTADOESCALAMIENTO,
                            CodAreaEscalado = es.CODAREAESCALADO,
                            CodAreaSolicitud = es.CODAREASOLICITUD,
                            CodSubAreaEscalado = es.CODSUBAREAESC,
                            CodTipoOrigen = oe.CODTIPOORIGEN,
                            CodTipoEscalamiento = es.CODTIPOESC,
                            CodEstadoEscalamiento = es.CODESTADOESC,
                            CodTipoTramite = es.CODTIPOTRAMITEESC,
                            CodMotivo = es.CODMOTIVOESC,
                            UsuarioRespuesta = es.USUARIORESPUESTA,
                            UsuarioCreacion = es.USUARIOCREACION,
                            Observaciones = es.OBSERVACIONES,
                            FechaCreacion = es.FECHACREACION,
                            FechaRespuesta = es.FECHARESPUESTA,
                            Referencias = oe.REFERENCIA,
                            ModeloAjuste = es.LOGAJUSTES,
                            CodEntidad = es.CODENTIDAD,
                            EntidadCreacion = es.ENTIDADCREACION
                        };
            return await query.ToListAsync();
        }

        public async Task<List<TipoEscalamiento_MTH>> CargarListaTipoEscalamiento()
        {
            return await _contexto.TipoEscalamiento_MTH.ToListAsync();
        }

        /// <summary>
        /// An empty table gives 0, so the first code is 1; otherwise the result is the highest code
        /// plus one. The Any check avoids MaxAsync on an empty set, which throws for a non-nullable
        /// column. That check runs synchronously.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivo(PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            decimal consecutivo = 0;
            if (contexto.Escalamiento_MTH.Any())
                consecutivo = await contexto.Escalamiento_MTH.MaxAsync(x => x.CODESCALAMIENTO);
            return consecutivo + 1;
        }

        /// <summary>
        /// Same scheme for origin codes: 1 on an empty table, otherwise the highest CODORIGENESC
        /// plus one.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivoOrigen(PEContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            decimal consecutivo = 0;
            if (contexto.OrigenEscalamiento_MTH.Any())
                consecutivo = await contexto.OrigenEscalamiento_MTH.MaxAsync(x => x.CODORIGENESC);
            return consecutivo + 1;
        }

        /// <summary>
        /// Procedure type of a reason, or null. It matches CargarTipoTramite, with the join started
        /// from the reasons.
        /// </summary>
        public async Task<TipoTramiteEscalamiento_MTH> ObtenerTipoTramite(decimal codMotivo)
        {
            return await _contexto.MotivoEscalamiento_MTH
            .Join(
                _contexto.TipoTramiteEscalamiento_MTH,
                m => m.CODTIPOTRAMITEESC,
                tt => tt.CODTIPOTRAMITEESC,
                (m, tt) => new { m, tt }
            )
            .Where(h => h.m.CODMOTIVOESC == codMotivo)
            .Select(h => h.tt)
            .FirstOrDefaultAsync();

        }

        /// <summary>
        /// Areas the given requesting area may escalate to, read from the area-to-area mapping. A
        /// repeated mapping row repeats the area. ObtenerAreasAEscalar runs the same query.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            return await _contexto.AreaXAreaEscalar_MTH
            .Join(
                _contexto.AreaEscalamiento_MTH,
                axa => axa.CODAREAESCALARESC,
                ae => ae.CODAREAESC,
                (axa, ae) => new { axa, ae }
            )
            .Where(x => x.axa.CODAREAESC == codAreaSolicitud).Select(x => x.ae).ToListAsync();

        }

        /// <summary>
        /// Same query as CargarListaAreasAEscalar. The mapping's CODAREAESCALARESC points at the
        /// target area.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> ObtenerAreasAEscalar(decimal codArea)
        {
            return await _contexto.AreaXAreaEscalar_MTH
            .Join(
                _contexto.AreaEscalamiento_MTH,
                axa => axa.CODAREAESCALARESC,
                ae => ae.CODAREAESC,
                (axa, ae) => new { axa, ae }
            )
            .Where(x => x.axa.CODAREAESC == codArea).Select(x => x.ae).ToListAsync();

        }

        /// <summary>
        /// Sub-areas linked to the area through the area-to-sub-area mapping. Empty when the area
        /// has no links.
        /// </summary>
        public async Task<List<SubAreaEscalamiento_MTH>> ObtenerSubAreasAEscalar(decimal codArea)
        {
            return await _contexto.AreaXSubArea_MTH
            .Join(
                _contexto.SubAreaEscalamiento_MTH,
                axs => axs.CODSUBAREAESC,
                sa => sa.CODSUBAREA,
                (axs, sa) => new { axs, sa }
            )
            .Where(x => x.axs.CODAREAESC == codArea).Select(x => x.sa).ToListAsync();

        }

        /// <summary>
        /// Reasons belonging to the sub-area. Empty when none match.
        /// </summary>
        public async Task<List<MotivoEscalamiento_MTH>> ObtenerMotivos(decimal codSubArea)
        {
            return await _contexto.MotivoEscalamiento_MTH.Where(x => x.CODSUBAREAESC == codSubArea).ToListAsync();

        }

        /// <summary>
        /// Every area with no filter, unlike the mapped lists above.
        /// </summary>
        public async Task<List<AreaEscalamiento_MTH>> CargarListaAreas()
        {
            return await _contexto.AreaEscalamiento_MTH.ToListAsync();
        }

        /// <summary>
        /// Every case state with no filter.
        /// </summary>
        public async Task<List<EstadoEscalamiento_MTH>> CargarListaEstados()
        {
            return await _contexto.EstadoEscalamiento_MTH.ToListAsync();
        }

        /// <summary>
        /// Passes the origin type as a nullable value so the shared search filters on it.
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, decimal codTipoOrigen, string[] estadosBloqueo, string esAutomatico)
        {
            // (kept model: the reference and its origin type live in the origin row; a null or empty esAutomatico matches
            // both manual and automatic cases; null when no case outside the blocking states matches)
            return await TieneProcesoEscalamientoAsync(referencia, (decimal?)codTipoOrigen, estadosBloqueo, esAutomatico);
        }


        /// <summary>
        /// Passes a null origin type, which turns off the origin filter, so every origin type with
        /// this reference counts.
        /// </summary>
        public async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, string[] estadosBloqueo, string esAutomatico)
        {
            return await TieneProcesoEscalamientoAsync(referencia, (decimal?)null, estadosBloqueo, esAutomatico);
        }

        /// <summary>
        /// Returns the code of a case whose origin carries the reference and whose state is not in
        /// the blocking list, or null. A null blocking list blocks nothing. Entries are trimmed, so
        /// [" 3", "5 "] becomes ["3", "5"]. No ordering is applied, so when several cases qualify
        /// the one returned follows the database's row order.
        /// </summary>
        private async Task<decimal?> TieneProcesoEscalamientoAsync(string referencia, decimal? codTipoOrigen, string[] estadosBloqueo, string esAutomatico)
        {
            var estados = (estadosBloqueo ?? new string[0]).Select(x => x.Trim()).ToList();
            // The reference, origin type and automatic flag are filtered in the database. The
            // state test runs in memory on the candidates.
            var candidatos = await (from es in _contexto.Escalamiento_MTH
                                    join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                                    where oe.REFERENCIA == referencia
                                        && (codTipoOrigen == null || oe.CODTIPOORIGEN == codTipoOrigen)
                                        && (string.IsNullOrEmpty(esAutomatico) || es.ESAUTOMATICO == esAutomatico)
                                    select new { es.CODESCALAMIENTO, es.CODESTADOESC }).ToListAsync();
            // States are compared as text, as the blocking list arrives from the settings.
            var escalamiento = candidatos.FirstOrDefault(x => !estados.Contains(x.CODESTADOESC.ToString("#0")));
            // A case in state 5 with "5" in the list is skipped. One in state 4 is returned.
            return escalamiento?.CODESCALAMIENTO;
        }

        public async Task<List<EditarEscalamientoViewModel>> TieneProcesoEscalamientoSancionMora(string referencia, decimal codTipoOrigen)
        {
            // (kept model: the cases of that origin type and reference created in the last 30 days, as the edit screen
            // shows them)
            var desde = DateTime.Now.AddDays(-30);
            // The window uses server time, and the comparison is strict, so a case created 30 days
            // and one minute ago is left out.
            var escalamientos = from es in _contexto.Escalamiento_MTH
                                join oe in _contexto.OrigenEscalamiento_MTH on es.CODESCALAMIENTO equals oe.CODESCALAMIENTO
                                where oe.REFERENCIA == referencia && oe.CODTIPOORIGEN == codTipoOrigen && es.FECHACREACION > desde
                                select es;
            // Reuses the edit projection, so each case also needs all its lookups to appear.
            return await ConsultaEditarEscalamiento(escalamientos);
        }

        /// <summary>
        /// The document of the given type for the case, or null when none was uploaded.
        /// </summary>
        public async Task<EscalamientoDocumento_MTH> SeleccionarDocumento(decimal codEscalamiento, decimal codTipoDocumento)
        {
            return await _contexto.EscalamientoDocumento_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento && x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        /// <summary>
        /// Lists every document type required for the origin type of the case, with the uploaded
        /// file where one exists. EXISTE is 1 when a file row matched and 0 otherwise, and in that
        /// case the file columns are null. The list is empty when the case has no origin row.
        /// </summary>
        public List<EscalamientonDocumento> CargarDocumentos(decimal codEscalamiento)
        {
            var sqlQuery = @"SELECT
                   ES.CODESCALAMIENTO,
                   TT.CODTIPODOCUMENTO,
                   TP.TIPODOCUMENTO,
                   TT.ESOBLIGATORIO,
                   ED.NOMBREORIGINAL,
                   ED.RUTA,
                   ED.ESVALIDO,
                   CASE WHEN ED.CODESCALAMIENTO IS NOT NULL THEN 1 ELSE 0 END EXISTE,
                   TP.OBSERVACIONES
                FROM TDOCUMENTOXESCALAMIENTO_TH TT
                INNER JOIN TIPODOCUMENTOESC_TH TP on TP.CODTIPODOCUMENTO = TT.CODTIPODOCUMENTO
                INNER JOIN ESCALAMIENTO_TH ES on ES.CODESCALAMIENTO = {0}
                INNER JOIN ORIGENESCALAMIENTO_TH OE on ES.CODESCALAMIENTO = OE.CODESCALAMIENTO
                INNER JOIN TIPOORIGENESCALAMIENTO_TH TOE on OE.CODTIPOORIGEN = TOE.CODTIPOORIGENESC
                LEFT JOIN ESCALAMIENTODOCUMENTO_TH ED on TP.CODTIPODOCUMENTO = ED.CODTIPODOCUMENTO AND ED.CODESCALAMIENTO = ES.CODESCALAMIENTO
                WHERE TT.CODTIPOORIGENESC = TOE.CODTIPOORIGENESC";
           // FromSqlRaw turns the {0} placeholder into a database parameter holding
           // codEscalamiento.
           var resp= _contexto.EscalamientonDocumento.FromSqlRaw(sqlQuery, codEscalamiento).ToList();
            return resp;
        }

        /// <summary>
        /// Adds the document exactly as given, with no key or stamp set here, and saves
        /// synchronously.
        /// </summary>
        public void InsertarDocumento(EscalamientoDocumento_MTH modelo)
        {

            _contexto.EscalamientoDocumento_MTH.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Removes the document if it exists; otherwise it does nothing.
        /// </summary>
        public async Task EliminarDocumento(decimal codEscalamiento, decimal codTipoDocumento)
        {
            var modelo = await SeleccionarDocumento(codEscalamiento, codTipoDocumento);
            if (modelo != null)
            {
                _contexto.EscalamientoDocumento_MTH.Remove(modelo);
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Sets the validity flag text. The document must exist, because the loaded row is used
        /// without a null check.
        /// </summary>
        public async Task ActualizarEsValido(decimal codEscalamiento, decimal codTipoDocumento, string esValido)
        {
            var modelo = await SeleccionarDocumento(codEscalamiento, codTipoDocumento);

            modelo.ESVALIDO = esValido;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Employee code of the benefit, or null when no benefit has that code.
        /// </summary>
        public async Task<decimal?> SeleccionarEmpleadoPrestacion(decimal codPrestacion)
        {
            PrestacionInfo_MPE prestacion = await _contexto.PrestacionInfo_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            return prestacion?.CODEMPLEADO;
        }

        /// <summary>
        /// The stored user name is upper-cased before the comparison, so usuario must arrive in upper case to match.
        /// </summary>
        public async Task<bool> PuedeGestionarEscalamiento(decimal codEscalamiento, string usuario)
        {
            // (kept model: the case's assignment names the user who manages it; an unassigned case may be managed by anyone)
            var asignacion = await _contexto.EscalamientoAsignacion_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento);
            // A case with no assignment row may be managed by any user.
            if (asignacion == null)
                return true;
            // Equals compares case-sensitively after the stored name is upper-cased.
            return asignacion.USUARIO.ToUpper().Equals(usuario);
        }

        /// <summary>
        /// True only when the area exists and its ESFOMAG is exactly "S".
        /// </summary>
        public async Task<bool> EsAreaEscalamientoGalbedex(decimal codAreaEscalamiento)
        {
            return await _contexto.AreaEscalamiento_MTH.AnyAsync(x => x.CODAREAESC == codAreaEscalamiento && x.ESFOMAG=="S");
        }

        /// <summary>
        /// Returns the assignment row of the case, or null when none exists.
        /// </summary>
        public async Task<EscalamientoAsignacion_MH> ObtenerUsuarioAsignadoExistenteActivo(decimal? codEscalamiento)
        {
            var asignacion = await _contexto.EscalamientoAsignacion_MTH.FirstOrDefaultAsync(x => x.CODESCALAMIENTO == codEscalamiento);
            return asignacion;
        }

        /// <summary>
        /// User row from the AH context, matched on the exact user name.
        /// </summary>
        public async Task<Usuario_MH> SeleccionarUsuario(string usuario)
        {
            return await _contextoAH.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Role names are compared upper-cased on both sides, so the match ignores case, and rol
        /// must not be null. Distinct counts a user once even when the role is granted twice. The
        /// result is null when no active user holds the role.
        /// </summary>
        public async Task<string> BuscarUsuarioGalbedexAsignar(string rol, List<decimal> estadosValidos)
        {
            // (kept model: the active users holding the role)
            var rolMayuscula = rol.ToUpperInvariant();
            var usuarios = await (from ru in _contextoAH.RolUsuario_MH
                                  join u in _contextoAH.Usuario_MH on ru.USUARIO equals u.USUARIO
                                  where ru.ROL.ToUpper() == rolMayuscula && u.INACTIVO == "N"
                                  select ru.USUARIO).Distinct().ToListAsync();
            return await UsuarioMenorCarga(usuarios, estadosValidos);
        }

        /// <summary>
        /// A null object is treated as empty text and matched ignoring case, while the permission
        /// must match exactly. Users reached through several roles are counted once.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos)
        {
            // (kept model: the active users whose roles grant the permission on the object)
            var objetoMayuscula = (objeto ?? "").ToUpperInvariant();
            var usuarios = await (from ao in _contextoAH.AccionObjeto_MH
                                  join ra in _contextoAH.RolAccion_MH on ao.CODACCION equals ra.CODACCION
                                  join ru in _contextoAH.RolUsuario_MH on ra.ROL equals ru.ROL
                                  join u in _contextoAH.Usuario_MH on ru.USUARIO equals u.USUARIO
                                  where ao.OBJETO.ToUpper() == objetoMayuscula && ao.PERMISO == permiso && u.INACTIVO == "N"
                                  select ru.USUARIO).Distinct().ToListAsync();
            return await UsuarioMenorCarga(usuarios, estadosValidos);
        }

        /// <summary>
        /// Workload order: users whose assigned cases are under ESC_FRETOP (default 10) come first, then the one with the
        /// fewest cases in the valid states. Null when there is no candidate.
        /// </summary>
        private async Task<string> UsuarioMenorCarga(List<string> usuarios, List<decimal> estadosValidos)
        {
            // Returns null before reading any setting when there is no candidate.
            if (usuarios.Count == 0)
                return null;
            // ESC_FRETOP is read as text with "10" as the default. A value that is not a number
            // makes the conversion throw.
            var cantidadEscalamientosPermitidos = Convert.ToDecimal(Motor.LeerConfiguracion2("ESC_FRETOP", "10"));
            // Loads the user and state of every assignment held by a candidate in one query, then
            // counts in memory.
            var asignados = await (from ea in _contexto.EscalamientoAsignacion_MTH
                                   join es in _contexto.Escalamiento_MTH on ea.CODESCALAMIENTO equals es.CODESCALAMIENTO
                                   where usuarios.Contains(ea.USUARIO)
                                   select new { ea.USUARIO, es.CODESTADOESC }).ToListAsync();
            // With a limit of 10: A has 12 cases with 2 open, B has 4 with 3 open, and C has 7
            // with 1 open. B and C rank before A because their totals are under 10, and C wins
            // with the fewest open cases. Ties keep the input order because OrderBy is stable, and
            // First cannot fail because the list is not empty.
            return usuarios
                .Select(u => new
                {
                    Usuario = u,
                    Total = asignados.Count(a => a.USUARIO == u),
                    Ocupadas = asignados.Count(a => a.USUARIO == u && estadosValidos.Contains(a.CODESTADOESC))
                })
                .OrderBy(x => x.Total < cantidadEscalamientosPermitidos ? 1 : 2)
                .ThenBy(x => x.Ocupadas)
                .First().Usuario;
        }

        /// <summary>
        /// The answer document of a case: the one of document type 7, which the edit screen uploads as the answer (as
        /// EVROLIN.HG.BD.EscalamientoDocumentosBD reads it). Null when none was uploaded.
        /// </summary>
        public EscalamientonDocumento CargarDocumentoRespuesta(decimal codEscalamiento)
        {
            // The document type is fixed at 7. The result is the first match for the case, or
            // null.
            var documento = _contexto.EscalamientoDocumento_MTH.FirstOrDefault(x => x.CODESCALAMIENTO == codEscalamiento && x.CODTIPODOCUMENTO == 7);
            if (documento == null) return null;
            // The view row is built in memory from the stored document, so the type name,
            // mandatory flag and observations stay unset, and Existe is 1 because a file was
            // found.
            return new EscalamientonDocumento
            {
                CodEscalamiento = documento.CODESCALAMIENTO,
                CodTipoDocumento = documento.CODTIPODOCUMENTO,
                NombreOriginal = documento.NOMBREORIGINAL,
                Ruta = documento.RUTA,
                EsValido = documento.ESVALIDO,
                Existe = 1
            };
        }

    }
}
