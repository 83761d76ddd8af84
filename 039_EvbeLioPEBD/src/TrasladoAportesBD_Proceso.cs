/*
 * Reads and writes the database side of the contribution-transfer process: existence and detail
 * lookups for one transfer, filtered and distribution lists, time-limit checks, required documents
 * and their validity, assignment of users by code, the step change and the payment lists. Most
 * reads are LINQ queries over _contexto; the document list and the least-loaded user pick are raw
 * SQL whose values go through Motor.CrearParamEF into a parametros list passed to SqlQuery.
 * Assignments are keyed by prestación plus an assignment code, and GuardarTrasladoAsignacionDte
 * picks insert or update for them. TransaccionSiguientePaso wraps those assignment writes and the
 * state and step changes in one database transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using PagoTrasladoItem = EvbeLio.FM.Modelo.PagoTrasladoItem;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Consultas del proceso de traslado de aportes que llama TrasladoAportePrc (solicitud, filtros, documentos, asignación,
    /// cambio de paso, estados y pago), como las de BonoPensionalBD para el bono.
    /// </summary>
    public partial class TrasladoAportesBD
    {
        /// <summary>
        /// Si el empleado tiene un traslado en un estado que no es final.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado)
        {
            // The inner join drops transfers whose state code has no row in the state catalog, so
            // those never count as in progress; any remaining transfer whose state is not flagged
            // "S" makes the result true.
            return (from pt in _contexto.PrestacionTraslado_MPE
                    join e in _contexto.EstadoPrestacionTraslado_MPE on pt.CODESTADOPRESTACIONTRASLADO equals e.CODESTADOPRESTACIONTRASLADO
                    where pt.CODEMPLEADO == codEmpleado && e.ESESTADOFINAL != "S"
                    select pt.CODPRESTACION).Any();
        }

        /// <summary>
        /// Tipo, subtipo, trámite, estado y radicado del traslado; null si la prestación no es un traslado.
        /// </summary>
        public InformacionGeneralTraslado CargarInformacionGeneral(decimal codPrestacion)
        {
            // Every catalog is a left join, so a transfer whose type, subtype, procedure or state
            // is missing from its catalog still comes back, with that name left null; only a
            // prestación absent from PrestacionTraslado_MPE gives null.
            return (from pt in _contexto.PrestacionTraslado_MPE
                    join tt in _contexto.TipoPrestacionTraslado_TPE on pt.CODTIPOTRASLADO equals tt.CODTIPOPRESTACION into tts
                    from tt in tts.DefaultIfEmpty()
                    join stt in _contexto.TipoPrestacionTraslado_TPE on pt.CODSUBTIPOTRASLADO equals stt.CODTIPOPRESTACION into stts
                    from stt in stts.DefaultIfEmpty()
                    join tr in _contexto.TipoTramiteTraslado_TPE on pt.CODTIPOTRAMITETRASLADO equals tr.CODTIPOTRAMITE into trs
                    from tr in trs.DefaultIfEmpty()
                    join e in _contexto.EstadoPrestacionTraslado_MPE on pt.CODESTADOPRESTACIONTRASLADO equals e.CODESTADOPRESTACIONTRASLADO into es
                    from e in es.DefaultIfEmpty()
                    where pt.CODPRESTACION == codPrestacion
                    select new InformacionGeneralTraslado
                    {
                        // The codes are read from the transfer row itself, so they stay filled
                        // even when the matching catalog name is null.
                        CodTipoPrestacion = pt.CODTIPOTRASLADO,
                        TipoPrestacion = tt.TIPOPRESTACION,
                        CodSubTipoPrestacion = pt.CODSUBTIPOTRASLADO,
                        SubTipoPrestacion = stt.TIPOPRESTACION,
                        CodTipoTramite = pt.CODTIPOTRAMITETRASLADO,
                        TipoTramite = tr.TIPOTRAMITE,
                        CodEstadoPrestacion = pt.CODESTADOPRESTACIONTRASLADO,
                        EstadoPrestacion = e.ESTADOPRESTACIONTRASLADO,
                        NumRadicado = pt.NUMERORADICADO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Traslados del empleado, cada uno con su último paso; el trámite filtra solo cuando viene.
        /// </summary>
        public List<TrasladoAporte_M> CargarProcesoPrestacionFiltro(TrasladoAporteFiltroViewModel filtro, decimal? codTipoTramite, string codEmpleado)
        {
            // decimal.Parse throws on a null or non-numeric codEmpleado, so callers must pass the
            // employee code as a numeric string.
            decimal codEmpleadoFiltro = decimal.Parse(codEmpleado);
            // The correlated Max keeps only the process row with the highest code for each
            // transfer, which is taken as its latest step; for process rows 10, 14 and 17 only 17
            // is joined. Transfers with no process row or no matching step are dropped by the
            // inner joins.
            var consulta = from pt in _contexto.PrestacionTraslado_VPE
                           join pp in _contexto.ProcesoPrestacionTraslado_MPE on pt.CODPRESTACION equals pp.CODPRESTACION
                           join ps in _contexto.ProcesoPasoTraslado_MPE on pp.CODPROCESOPASOTRASLADO equals ps.CODPROCESOPASOTRASLADO
                           where pt.CODEMPLEADO == codEmpleadoFiltro
                                 && pp.CODPROCESOPRESTACIONTRASLADO == _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == pt.CODPRESTACION).Max(x => x.CODPROCESOPRESTACIONTRASLADO)
                           select new { pt, ps };

            // A null procedure code leaves the query unfiltered by procedure; the filter argument
            // is not applied here.
            if (codTipoTramite != null)
                consulta = consulta.Where(x => x.pt.CODTIPOTRAMITETRASLADO == codTipoTramite.Value);

            // Sorting by request date, newest first, runs in the database before ToList; the
            // projection into TrasladoAporte_M then runs in memory over the fetched rows.
            return consulta.OrderByDescending(x => x.pt.FECHASOLICITUD).ToList()
                .Select(x => new TrasladoAporte_M
                {
                    CodPrestacion = x.pt.CODPRESTACION,
                    CodTipoprestacion = x.pt.CODTIPOTRASLADO,
                    TipoPrestacion = x.pt.TIPOTRASLADO,
                    CodTipoTramite = x.pt.CODTIPOTRAMITETRASLADO,
                    TipoTramite = x.pt.TIPOTRAMITETRASLADO,
                    ProcesoPaso = x.ps.PROCESOPASOTRASLADO,
                    EstadoPrestacion = x.pt.ESTADOPRESTACIONTRASLADO
                }).ToList();
        }

        /// <summary>
        /// Bandeja de reparto: los traslados del filtro (como CargarFiltro, sin limitar al usuario) en el estado pedido o, si
        /// no se pide, en los estados dados; el usuario asignado es el de sustanciación.
        /// </summary>
        public List<ProcesoTrasladoFiltroItem> CargarFiltroReparto(TrasladoAporteFiltroViewModel filtro, List<decimal> codEstadoLista)
        {
            // When the filter names a state, only that state is kept and codEstadoLista is not
            // read; otherwise codEstadoLista must be non-null, and a transfer with no state
            // becomes 0 through GetValueOrDefault, so it stays only if the list holds 0.
            var lista = CargarFiltro(filtro, true)
                .Where(x => filtro.CodEstadoSolicitud != null ? x.CodEstadoPrestacion == filtro.CodEstadoSolicitud : codEstadoLista.Contains(x.CodEstadoPrestacion.GetValueOrDefault()))
                .ToList();
            // The assigned user is overwritten in the returned items only; nothing is saved.
            lista.ForEach(x => x.UsuarioAsignado = x.UsuarioSustanciacion);
            return lista;
        }

        /// <summary>
        /// Traslados en el estado dado cuyo término en ese estado ya venció (FECHATIEMPOXESTADO hasta hoy), con su entidad.
        /// </summary>
        public List<ValidarSolicitudTraslado_M> SeleccionarTrasladoXEstado(decimal codEstadoPrestacionTraslado)
        {
            // DateTime.Today has no time part, so any limit dated today, at any hour, already
            // counts as reached.
            var hoy = DateTime.Today;
            // The time view is joined on both the prestación and its current state, so only the
            // limit for the state the transfer is in now is compared. Several matching time rows
            // would repeat the transfer, so grouping by prestación keeps one item each, taking the
            // first row's transfer and entity.
            return (from pt in _contexto.PrestacionTraslado_MPE
                    join p in _contexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                    join ti in _contexto.PrestacionTiempoTraslado_VPE on new { pt.CODPRESTACION, pt.CODESTADOPRESTACIONTRASLADO } equals new { ti.CODPRESTACION, ti.CODESTADOPRESTACIONTRASLADO }
                    where pt.CODESTADOPRESTACIONTRASLADO == codEstadoPrestacionTraslado && ti.FECHATIEMPOXESTADO <= hoy
                    select new { pt, p.CODENTIDAD }).ToList()
                    .GroupBy(x => x.pt.CODPRESTACION)
                    .Select(x => new ValidarSolicitudTraslado_M
                    {
                        PrestacionTraslado = x.First().pt,
                        CodEntidad = x.First().CODENTIDAD
                    }).ToList();
        }

        /// <summary>
        /// Documentos configurados para los traslados (TDOCUMENTOXTRASLADO_TPE) con el archivo que la prestación tenga de cada uno.
        /// </summary>
        public List<TrasladoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            // Only codPrestacion is bound as a parameter; fase and humanoAppId take no part in the
            // query.
            var parametros = new List<object>();
            // One row comes back per document configured in TDOCUMENTOXTRASLADO_TPE; the join on
            // PRESTACIONTRASLADO_TPE uses the parameter itself, so a prestación that is not a
            // transfer gives an empty list. The left join brings the stored file of each type if
            // there is one, and Existe is 1 when it matched and 0 when it did not, with name, path
            // and validity then null.
            string consulta = $@"
SELECT
PT.CODPRESTACION CodPrestacion
, TD.CODTIPODOCUMENTOPRE CodTipoDocumento
, TD.TIPODOCUMENTOPRE TipoDocumento
, TT.CODTDOCXTRASLADO CodTDocumentoTraslado
, TT.ESOBLIGATORIO EsObligatorio
, DT.NOMBREORIGINAL NombreOriginal
, DT.RUTA Ruta
, DT.ESVALIDO EsValido
, CASE WHEN DT.CODPRESTACION IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END Existe
, TD.OBSERVACIONES Observaciones
FROM TDOCUMENTOXTRASLADO_TPE TT
INNER JOIN TIPODOCUMENTOPRE_TPE TD ON TD.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE
INNER JOIN PRESTACIONTRASLADO_TPE PT ON PT.CODPRESTACION = {Motor.CrearParamEF(parametros, codPrestacion)}
LEFT JOIN TRASLADODOCUMENTO_TPE DT ON DT.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE AND DT.CODPRESTACION = PT.CODPRESTACION";
            // Column aliases in the SQL match the TrasladoDocumento property names so SqlQuery can
            // fill them.
            return _contexto.Database.SqlQuery<TrasladoDocumento>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Marca el documento de la prestación como válido o no; la prestación debe tener un documento de ese tipo.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // The row must already exist, since the result is used without a null check; only the
            // first row of that prestación and document type is changed.
            var modelo = _contexto.TrasladoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Evaluaciones de los criterios dados del documento de la prestación.
        /// </summary>
        public List<TrasladoDocCriterio_MPE> SeleccionarDocTrasladoCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // An empty criteria list matches nothing, so the result is an empty list.
            return _contexto.TrasladoDocCriterio_MPE
                .Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                .ToList();
        }

        /// <summary>
        /// El usuario activo con el permiso sobre el objeto que tiene menos traslados asignados (con ese código de asignación)
        /// en los estados dados, como BonoPensionalBD.ObtenerUsuarioAsignar; null si ninguno.
        /// </summary>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codTrasladoAsignacion)
        {
            // Every value in the SQL below, including each state in the IN list, is added to this
            // list through Motor.CrearParamEF.
            var parametros = new List<object>();
            // The inner query lists each active user with the permission on the object, comparing
            // the object name in upper case on both sides. Each user is left-joined to their
            // assignments under the given code and to the transfers of those assignments that are
            // in the valid states, and CANTIDAD counts only those matched transfers, so a user
            // with none gets 0. estadosValidos must hold at least one value, because its items
            // form the IN list. Example: users with 3, 1 and 0 such transfers sort as 0, 1, 3.
            var sql = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACIONTRASLADO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.CrearParamEF(parametros, (objeto ?? string.Empty).ToUpperInvariant())}
                        AND AO.PERMISO = {Motor.CrearParamEF(parametros, permiso ?? string.Empty)}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN TRASLADOASIGNACIONDET_TPE PD
                    ON PD.USUARIO = RU.USUARIO AND CODTRASLADOASIGNACION = {Motor.CrearParamEF(parametros, codTrasladoAsignacion)}
                    LEFT JOIN PRESTACIONTRASLADO_TPE PP
                    ON  PD.CODPRESTACION = PP.CODPRESTACION 
                    AND PP.CODESTADOPRESTACIONTRASLADO IN ({string.Join(",", estadosValidos.Select(x => Motor.CrearParamEF(parametros, x)))})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // FirstOrDefault takes the lowest count after the ascending sort, so the least-loaded
            // user wins; ties have no set order, and no eligible user gives null.
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// La asignación de la prestación con ese código; null si no existe.
        /// </summary>
        public TrasladoAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codTrasladoAsignacion)
        {
            // Each prestación has at most one assignment per code as used by this class; the codes
            // passed in TransaccionSiguientePaso are 1, 2 and 3.
            return _contexto.TrasladoAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTRASLADOASIGNACION == codTrasladoAsignacion);
        }

        /// <summary>
        /// Guarda (inserta o cambia) el usuario a cargo de la prestación con ese código de asignación.
        /// </summary>
        public void GuardarTrasladoAsignacionDte(decimal codPrestacion, decimal codTrasladoAsignacion, string usuario, string usuarioAsigna)
        {
            // The existence check and the write are separate queries, so the update path reads the
            // row twice.
            if (SeleccionarAsignacionDetalle(codPrestacion, codTrasladoAsignacion) == null) InsertarTrasladoAsignacionDte(codPrestacion, codTrasladoAsignacion, usuario, usuarioAsigna);
            else ActualizarTrasladoAsignacionDte(codPrestacion, codTrasladoAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// Requires an existing assignment row for the pair; the date is reset to the local
        /// DateTime.Now on every reassignment.
        /// </summary>
        public void ActualizarTrasladoAsignacionDte(decimal codPrestacion, decimal codTrasladoAsignacion, string usuario, string usuarioAsigna)
        {
            // The row is read again here rather than reused from GuardarTrasladoAsignacionDte, so
            // this method can also be called on its own.
            var modelo = SeleccionarAsignacionDetalle(codPrestacion, codTrasladoAsignacion);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = usuario;
            modelo.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// No existence check is made here; GuardarTrasladoAsignacionDte calls this only when
        /// SeleccionarAsignacionDetalle found nothing.
        /// </summary>
        public void InsertarTrasladoAsignacionDte(decimal codPrestacion, decimal codTrasladoAsignacion, string usuario, string usuarioAsigna)
        {
            // The assignment date and the assigning user are stored together with the assigned
            // user, keyed by prestación and assignment code.
            _contexto.TrasladoAsignacionDet_MPE.Add(new TrasladoAsignacionDet_MPE
            {
                CODPRESTACION = codPrestacion,
                CODTRASLADOASIGNACION = codTrasladoAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            });
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Cambio de paso en una transacción, como BonoPensionalBD.TransaccionSiguientePaso: asignaciones (1 documentos,
        /// 2 sustanciación, 3 GALBEDEX), radicado, estado de la prestación, estado del paso actual, paso nuevo y notificación del acto.
        /// </summary>
        public void TransaccionSiguientePaso(
            PrestacionTraslado_MPE prestacionTraslado,
            decimal codProcesoPrestacionTraslado,
            decimal codEstadoPaso,
            ProcesoPrestacionTraslado_MPE procesoPrestacionNuevo,
            bool actualizarEstadoPrestacion = true,
            bool actualizarRadicadoYAsignacion = false,
            string usuarioDocumentos = null,
            string usuarioGALBEDEX = null,
            string usuarioSustanciacion = null,
            bool insertarNotificacion = false,
            decimal? codActo = null)
        {
            // Each helper below calls SaveChanges, but all of them run inside this transaction; if
            // anything throws before Commit, disposing the transaction rolls the writes back.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // Code 1 is the documents assignment; usuarioAsigna is taken from
                // Motor.Certificado.Usuario here and in the other assignment calls.
                if (!String.IsNullOrWhiteSpace(usuarioDocumentos))
                    GuardarTrasladoAsignacionDte(prestacionTraslado.CODPRESTACION, 1, usuarioDocumentos, Motor.Certificado.Usuario);

                // The filing block runs only when the caller asks for it and the passed transfer
                // carries a filing number, a filing date and an assigned user; if any is missing
                // it is skipped without error.
                if (actualizarRadicadoYAsignacion && !String.IsNullOrWhiteSpace(prestacionTraslado.NUMERORADICADO)
                    && prestacionTraslado.FECHARADICADO.HasValue && !String.IsNullOrWhiteSpace(prestacionTraslado.USUARIOASIGNADO))
                {
                    // The tracked row is loaded and changed field by field, so only these three
                    // columns change and the rest of the passed object is ignored.
                    var modelo = SeleccionarTraslado(prestacionTraslado.CODPRESTACION);
                    modelo.NUMERORADICADO = prestacionTraslado.NUMERORADICADO;
                    modelo.FECHARADICADO = prestacionTraslado.FECHARADICADO;
                    modelo.USUARIOASIGNADO = prestacionTraslado.USUARIOASIGNADO;
                    _contexto.SaveChanges();
                    // The filing's assigned user is also stored as the code 2 assignment.
                    GuardarTrasladoAsignacionDte(prestacionTraslado.CODPRESTACION, 2, prestacionTraslado.USUARIOASIGNADO, Motor.Certificado.Usuario);
                }

                // A state code of 0 or less leaves the prestación's state unchanged even when the
                // update is requested.
                if (actualizarEstadoPrestacion && prestacionTraslado.CODESTADOPRESTACIONTRASLADO > 0)
                    ActualizarEstadoPrestacionTraslado(prestacionTraslado);

                // The current step always gets its new state, whatever the flags are.
                ActualizarEstadoProcesoPrestacionTraslado(codProcesoPrestacionTraslado, codEstadoPaso);

                // A null new step lets the process end or stay on its current step.
                if (procesoPrestacionNuevo != null)
                    InsertarProcesoPrestacion(procesoPrestacionNuevo);

                // Code 3 holds the GALBEDEX assignment.
                if (!String.IsNullOrWhiteSpace(usuarioGALBEDEX))
                    GuardarTrasladoAsignacionDte(prestacionTraslado.CODPRESTACION, 3, usuarioGALBEDEX, Motor.Certificado.Usuario);

                // This runs after the filing block, so when both give a user for code 2,
                // usuarioSustanciacion is the one that stays.
                if (!String.IsNullOrWhiteSpace(usuarioSustanciacion))
                    GuardarTrasladoAsignacionDte(prestacionTraslado.CODPRESTACION, 2, usuarioSustanciacion, Motor.Certificado.Usuario);

                // The notification is written only when a transfer act code is given; requesting
                // it without codActo does nothing.
                if (insertarNotificacion && codActo.HasValue)
                {
                    // The new notification starts in notification state 1, with creation and
                    // notification dates both set to the same local now.
                    _contexto.ActoNotifiTraslado_MPE.Add(new ActoNotifiTraslado_MPE
                    {
                        CODPRESTACION = prestacionTraslado.CODPRESTACION,
                        CODTRASLADOACTO = codActo.Value,
                        CODACTONOTIFESTADO = 1,
                        FECHACREACION = DateTime.Now,
                        FECHANOTIFICACION = DateTime.Now
                    });
                    _contexto.SaveChanges();
                }
                // Nothing is committed until here, so the assignments, the filing data, the state,
                // the steps and the notification are saved together or not at all.
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Solicitud de traslado: la prestación con su paso actual, el traslado con sus nombres, la información del empleado
        /// y sus semanas; null si la prestación no es un traslado.
        /// </summary>
        public SolicitudTraslado_M CargarSolicitudTraslado(decimal codPrestacion)
        {
            // Shares its loading with CargarLiquidacionTraslado; only the returned model type
            // differs.
            var datos = CargarDatosSolicitudTraslado(codPrestacion);
            if (datos == null) return null;
            return new SolicitudTraslado_M { Prestacion = datos.Item1, Traslado = datos.Item2, PrestacionInfo = datos.Item3, RegistroSemanas = datos.Item4 };
        }

        /// <summary>
        /// Las mismas partes de la solicitud para la liquidación del traslado; null si la prestación no es un traslado.
        /// </summary>
        public LiquidacionTraslado_M CargarLiquidacionTraslado(decimal codPrestacion)
        {
            // The liquidation gets exactly the four parts that the request view gets, from the
            // same query.
            var datos = CargarDatosSolicitudTraslado(codPrestacion);
            if (datos == null) return null;
            return new LiquidacionTraslado_M { Prestacion = datos.Item1, Traslado = datos.Item2, PrestacionInfo = datos.Item3, RegistroSemanas = datos.Item4 };
        }

        /// <summary>
        /// Tuple order is prestación, transfer, employee info and weeks; both callers read Item1 to
        /// Item4 in that order.
        /// </summary>
        private Tuple<PrestacionTraslado_M, Traslado_M, PrestacionInfoTraslado_M, List<RegistroSemanasTraslado_M>> CargarDatosSolicitudTraslado(decimal codPrestacion)
        {
            // Prestacion_MPE is an inner join, so a transfer also needs a general prestación row
            // to be found; the employee info and all catalog names are left joins and may be null.
            var datos = (from pt in _contexto.PrestacionTraslado_MPE
                         join p in _contexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                         join pi in _contexto.PrestacionInfo_MPE on pt.CODPRESTACION equals pi.CODPRESTACION into pis
                         from pi in pis.DefaultIfEmpty()
                         join tt in _contexto.TipoPrestacionTraslado_TPE on pt.CODTIPOTRASLADO equals tt.CODTIPOPRESTACION into tts
                         from tt in tts.DefaultIfEmpty()
                         join stt in _contexto.TipoPrestacionTraslado_TPE on pt.CODSUBTIPOTRASLADO equals stt.CODTIPOPRESTACION into stts
                         from stt in stts.DefaultIfEmpty()
                         join tr in _contexto.TipoTramiteTraslado_TPE on pt.CODTIPOTRAMITETRASLADO equals tr.CODTIPOTRAMITE into trs
                         from tr in trs.DefaultIfEmpty()
                         join e in _contexto.EstadoPrestacionTraslado_MPE on pt.CODESTADOPRESTACIONTRASLADO equals e.CODESTADOPRESTACIONTRASLADO into es
                         from e in es.DefaultIfEmpty()
                         where pt.CODPRESTACION == codPrestacion
                         select new
                         {
                             pt,
                             p.CODENTIDAD,
                             pi,
                             TipoTraslado = tt.TIPOPRESTACION,
                             SubTipoTraslado = stt.TIPOPRESTACION,
                             TipoTramite = tr.TIPOTRAMITE,
                             Estado = e.ESTADOPRESTACIONTRASLADO
                         }).FirstOrDefault();
            // A missing transfer stops here, before the step lookup and the weeks query run.
            if (datos == null) return null;

            // The transfer row is read once here and feeds both the prestación part and the
            // transfer part.
            var t = datos.pt;
            var prestacion = new PrestacionTraslado_M
            {
                CodPrestacion = t.CODPRESTACION,
                CodProcesoPrestacion = ObtenerActualCodProcesoPrestacion(t.CODPRESTACION),
                CodEmpleado = t.CODEMPLEADO
            };
            var traslado = new Traslado_M
            {
                CodEmpleado = t.CODEMPLEADO,
                CodTipoPrestacion = t.CODTIPOTRASLADO,
                TipoPrestacion = datos.TipoTraslado,
                CodSubTipoPrestacion = t.CODSUBTIPOTRASLADO,
                SubTipoPrestacion = datos.SubTipoTraslado,
                CodTipoTramite = t.CODTIPOTRAMITETRASLADO,
                TipoTramite = datos.TipoTramite,
                CodPrestacion = t.CODPRESTACION,
                CodEstadoPrestacionTraslado = t.CODESTADOPRESTACIONTRASLADO,
                EstadoPrestacionTraslado = datos.Estado,
                CodSolicitante = t.CODSOLICITANTE,
                Solicitante = t.SOLICITANTE,
                FechaStatus = t.FECHASTATUS,
                FechaSolicitud = t.FECHASOLICITUD,
                FechaEstado = t.FECHAESTADO,
                Fecharadicado = t.FECHARADICADO,
                NumeroRadicado = t.NUMERORADICADO,
                UsuarioAsignado = t.USUARIOASIGNADO,
                FondoPension = t.FONDOPENSION,
                CodFondoPension = t.CODFONDOPENSION,
                Empleado = t.EMPLEADO,
                NumeroCuenta = t.NUMEROCUENTA,
                codBanco = t.CODBANCO,
                CodCuentaTipo = t.CODCUENTATIPO,
                CodCertificado = t.CODCERTIFICADO,
                FechaEntradaVigenciaEntidad = t.FECHAENTRADAVIGENCIAENTIDAD,
                SemanasTraslado = t.SEMANASTRASLADO,
                FechaInicioEmpleado = t.FECHAINICIOEMPLEADO,
                CodEntidad = datos.CODENTIDAD
            };
            // Without a PrestacionInfo row the employee part is null, while the other three parts
            // are still returned.
            var info = datos.pi;
            // The fields are copied one by one into the view model; PrestacionInfo fields not
            // named here are not carried over.
            var prestacionInfo = info == null ? null : new PrestacionInfoTraslado_M
            {
                Nombre1 = info.NOMBRE1,
                Nombre2 = info.NOMBRE2,
                Apellido1 = info.APELLIDO1,
                Apellido2 = info.APELLIDO2,
                CodTipoDocumento = info.CODTIPODOCUMENTO,
                NumDocumento = info.NUMDOCUMENTO,
                FechaNacimiento = info.FECHANACIMIENTO,
                Edad = info.EDAD,
                Direccion = info.DIRECCION,
                CodCiudadResidencia = info.CODCIUDADRESIDENCIA,
                Email = info.EMAIL,
                Telefono = info.TELEFONO,
                CodCargoEmpresa = info.CODCARGOEMPRESA,
                CargoEmpresa = info.CARGOEMPRESA,
                CodCargoNivel = info.CODCARGONIVEL,
                CargoNivel = info.CARGONIVEL,
                CodDependencia = info.CODDEPENDENCIA,
                Dependencia = info.DEPENDENCIA,
                CodCiudadUbicacionLaboral = info.CODCIUDADUBICACIONLABORAL,
                CodBanco = info.CODBANCO,
                CodCuentaTipo = info.CODCUENTATIPO,
                NumeroCuenta = info.NUMEROCUENTA,
                NumVinculacion = info.NUMVINCULACION
            };
            // The week records are sorted by start date; with none the list is empty, never null.
            var semanas = _contexto.RegistroSemanasTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.FECHAINI).ToList()
                .Select(x => new RegistroSemanasTraslado_M
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodEmpleado = x.CODEMPLEADO,
                    FechaIni = x.FECHAINI,
                    FechaFin = x.FECHAFIN,
                    SemanasTraslados = x.SEMANASTRASLADO
                }).ToList();
            // Built only after every part is ready, so a failed lookup throws rather than
            // returning a partial tuple.
            return Tuple.Create(prestacion, traslado, prestacionInfo, semanas);
        }

        /// <summary>
        /// Datos del empleado de la vinculación para la vista de tiempos de servicio (los mismos que lee PrestacionPensionBD).
        /// </summary>
        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            // Uses a PrestacionPensionBD built on the same Motor and disposed after the call, so
            // both classes return the same data: an empty DatosEmpleadoInfo when the vinculación
            // is missing, the name joined from its non-blank parts, and position, type and grade
            // from the latest detail.
            using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(Motor))
            {
                return prestacionPensionBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
            }
        }

        /// <summary>
        /// Traslados del cronograma pendientes de pago, con su entidad; el valor a pagar es la suma de la liquidación
        /// guardada de la prestación (PRESTACIONLIQUIDACIONDET).
        /// </summary>
        public List<TrasladoPago> CargarParaPagoListaTraslado(string codCronograma)
        {
            // ESTADOPAGO holds the enum member's name as text, so the comparison is against the
            // string "Pendiente".
            string pendiente = EnumEstadoEnCronogramaTraslado.Pendiente.ToString();
            // Only transfers in the given schedule whose payment state is pending are listed; the
            // inner join also drops any that lack a general prestación row.
            return (from pt in _contexto.PrestacionTraslado_MPE
                    join p in _contexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                    where pt.CODCRONOGRAMAPAGO == codCronograma && pt.ESTADOPAGO == pendiente
                    select new TrasladoPago
                    {
                        // ValorPago casts each amount to decimal? so the Sum becomes null, instead
                        // of throwing, when the prestación has no liquidation rows; amounts 100
                        // and 250 give 350.
                        CodPrestacion = pt.CODPRESTACION,
                        CodEntidad = p.CODENTIDAD,
                        CodEstadoPrestacionTraslado = pt.CODESTADOPRESTACIONTRASLADO,
                        CodCronogramaPago = pt.CODCRONOGRAMAPAGO,
                        ValorPago = _contexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == pt.CODPRESTACION).Sum(x => (decimal?)x.VALOR)
                    }).ToList();
        }

        /// <summary>
        /// Un traslado para su pago (como FalloBD.SeleccionarPagoFallo), con los bancos si se piden; null si no existe.
        /// </summary>
        public PagoTrasladoItem SeleccionarPagoTraslado(decimal codPrestacion, bool cargarBancoLista)
        {
            // The employee info is an inner join here, so a transfer with no PrestacionInfo row
            // gives null just like a missing one.
            var item = (from pt in _contexto.PrestacionTraslado_MPE
                        join p in _contexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                        join pi in _contexto.PrestacionInfo_MPE on pt.CODPRESTACION equals pi.CODPRESTACION
                        where pt.CODPRESTACION == codPrestacion
                        select new { pt, p, pi }).FirstOrDefault();
            // The bank list is not loaded when the transfer is missing.
            if (item == null) return null;
            // When banks are requested, the whole Banco_MPE table is loaded without a filter;
            // otherwise BancoLista is null.
            return new PagoTrasladoItem
            {
                Traslado = item.pt,
                Prestacion = item.p,
                PrestacionInfo = item.pi,
                BancoLista = cargarBancoLista ? _contexto.Banco_MPE.ToList() : null
            };
        }
    }
}
