/*
 * Reads tutela procedures, the documents a tutela requires and an employee's auxilios, all through
 * the shared `_contexto`. `ConsultarTramites` is the common projection. `CargarFiltro`,
 * `CargarTramiteTutela` and `CargarTramiteTutelaXCodSolicitud` each pass it a filtered
 * `PrestacionTutela_MPE` query. Because the projection stays an `IQueryable`, their filters and
 * ordering run in the database as one statement. `CargarTramiteConsulta` only delegates to
 * `CargarTramiteTutela`. `CargarFiltro` also hands its mapped list to
 * `CargarEstadoPrestacionOriginal` and returns whatever that gives back.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// The lists and case loads that 002 PrestacionTutelaPrc calls and no 030 piece holds, over the kept tutela model
    /// (the logic of 039's EvbeLio.PE.BD.PrestacionTutelaBD, which reads the same tables).
    /// </summary>
    public partial class TutelaBD
    {
        /// <summary>
        /// Trámites de tutela con su estado, instancia, término y juzgado. Tiempo es el de su tipo de término
        /// (1 horas, 2 días); FechaMaxima la calcula el proceso.
        /// </summary>
        private IQueryable<Tutela_M> ConsultarTramites(IQueryable<PrestacionTutela_MPE> tramites)
        {
            // The state is an inner join, so a procedure whose state code has no row in
            // `EstadoPrestacionTutela_MPE` is dropped. Instance, term type and court are left
            // joins through `DefaultIfEmpty`, so a missing lookup row leaves that name null but
            // keeps the procedure.
            return from t in tramites
                   join e in _contexto.EstadoPrestacionTutela_MPE on t.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                   from i in _contexto.TipoInstanciaTutela_MPE.Where(x => x.CODTIPOINSTANCIA == t.CODTIPOINSTANCIA).DefaultIfEmpty()
                   from tt in _contexto.TipoTerminoTutela_MPE.Where(x => x.CODTIPOTERMINO == t.CODTIPOTERMINO).DefaultIfEmpty()
                   from j in _contexto.JuzgadoTutela_MPE.Where(x => x.CODJUZGADO == t.CODJUZGADO).DefaultIfEmpty()
                   select new Tutela_M
                   {
                       // `Termino` and `TipoTermino` both receive the same term-type text. For
                       // `Tiempo`, term code 1 with HORAS 48 gives 48, and term code 2 with DIAS
                       // 10 gives 10. Any code other than 1, including null, also takes DIAS.
                       // `FechaMaxima` and `FinalizaPrestacion` are not set here and keep their
                       // default values.
                       CodTramiteTutela = t.CODPRESTACION,
                       CodEstadoTramite = t.CODESTADOPRESTACION,
                       CodTipoTermino = t.CODTIPOTERMINO,
                       NumeroRadicado = t.NUMERORADICADO,
                       FechaRadicado = t.FECHARADICADO,
                       Estado = e.ESTADOPRESTACION,
                       Instancia = i.TIPOINSTANCIA,
                       Termino = tt.TIPOTERMINO,
                       TipoTermino = tt.TIPOTERMINO,
                       Tiempo = t.CODTIPOTERMINO == 1 ? t.HORAS : t.DIAS,
                       Juzgado = j.JUZGADO,
                       UsuarioAsignado = t.USUARIOASIGNADO,
                       CodPrestacion = t.CODPRESTACIONSOLICITUD,
                       CodEmpleado = t.CODEMPLEADO,
                       Observaciones = t.OBSERVACIONES,
                       TipoPrestacion = t.TIPOPRESTACION,
                       ObservacionRespuesta = t.OBSERVACIONRESPUESTA,
                       Accionado = t.ACCIONADO,
                       Accionante = t.ACCIONANTE,
                       RadicadoTutela = t.RADICADOTUTELA,
                       Apoderado = t.APODERADO
                   };
        }

        /// <summary>
        /// Trámites del filtro en los estados dados; sin visualizarTodo, solo los asignados al usuario actual.
        /// </summary>
        public List<TutelaItemFiltro> CargarFiltro(TutelaFiltroViewModel filtro, bool visualizarTodo, List<decimal> codigosEstado)
        {
            // The current user is read once and captured in the expression, so it goes to the
            // database as a parameter.
            string usuario = Motor.Usuario;
            // Each nullable filter field, or an empty `UsuarioAsignado`, switches its condition
            // off. `codigosEstado` becomes an IN list, so an empty list returns no procedures.
            // When `visualizarTodo` is false, only rows assigned to the current user pass.
            var tramites = _contexto.PrestacionTutela_MPE.Where(x =>
                (!filtro.CodTipoInstancia.HasValue || x.CODTIPOINSTANCIA == filtro.CodTipoInstancia.Value) &&
                (!filtro.CodEmpleado.HasValue || x.CODEMPLEADO == filtro.CodEmpleado.Value) &&
                (!filtro.CodJuzgado.HasValue || x.CODJUZGADO == filtro.CodJuzgado.Value) &&
                (!filtro.CodEstadoTutela.HasValue || x.CODESTADOPRESTACION == filtro.CodEstadoTutela.Value) &&
                (string.IsNullOrEmpty(filtro.UsuarioAsignado) || x.USUARIOASIGNADO == filtro.UsuarioAsignado) &&
                codigosEstado.Contains(x.CODESTADOPRESTACION) && (visualizarTodo || x.USUARIOASIGNADO == usuario));
            // The first `ToList` runs the SQL, and the copy into `TutelaItemFiltro` is done in
            // memory. `FechaMaxima` and `FinalizaPrestacion` are copied with their default values.
            // Observaciones, the parties and the answer fields are not carried over.
            var lista = ConsultarTramites(tramites).ToList().Select(x => new TutelaItemFiltro
            {
                CodTramiteTutela = x.CodTramiteTutela, CodEstadoTramite = x.CodEstadoTramite, CodTipoTermino = x.CodTipoTermino,
                NumeroRadicado = x.NumeroRadicado, FechaRadicado = x.FechaRadicado, Estado = x.Estado, Instancia = x.Instancia,
                Termino = x.Termino, Tiempo = x.Tiempo, TipoTermino = x.TipoTermino, FechaMaxima = x.FechaMaxima, Juzgado = x.Juzgado,
                UsuarioAsignado = x.UsuarioAsignado, CodPrestacion = x.CodPrestacion, CodEmpleado = x.CodEmpleado,
                TipoPrestacion = x.TipoPrestacion, FinalizaPrestacion = x.FinalizaPrestacion
            }).ToList();
            return CargarEstadoPrestacionOriginal(lista);
        }

        /// <summary>
        /// Loads one procedure by its code. Returns null when no row has that code. Otherwise the
        /// returned item carries the `finalizaPrestacion` flag passed in.
        /// </summary>
        public Tutela_M CargarTramiteTutela(decimal codTutela, bool finalizaPrestacion = false)
        {
            var tramite = ConsultarTramites(_contexto.PrestacionTutela_MPE.Where(x => x.CODPRESTACION == codTutela)).FirstOrDefault();
            // The flag is only set on a found procedure, so an unknown code returns null instead
            // of throwing.
            if (tramite != null)
                tramite.FinalizaPrestacion = finalizaPrestacion;
            return tramite;
        }

        /// <summary>
        /// El trámite de tutela más reciente de la prestación solicitada.
        /// </summary>
        public Tutela_M CargarTramiteTutelaXCodSolicitud(decimal codPrestacionSolicitud)
        {
            // "Most recent" means the highest procedure code, not the latest filing date. The
            // ordering runs in SQL, and the method returns null when the requested benefit has no
            // tutela.
            return ConsultarTramites(_contexto.PrestacionTutela_MPE.Where(x => x.CODPRESTACIONSOLICITUD == codPrestacionSolicitud))
                .OrderByDescending(x => x.CodTramiteTutela).FirstOrDefault();
        }

        /// <summary>
        /// Same as `CargarTramiteTutela` with `finalizaPrestacion` left false.
        /// </summary>
        public Tutela_M CargarTramiteConsulta(decimal codTutela)
        {
            return CargarTramiteTutela(codTutela);
        }

        /// <summary>
        /// Documentos que la tutela pide (TDOCUMENTOXTUTELA) con el guardado del trámite, si lo hay; codTipoDocumento 0 trae
        /// todos. La fase no cambia los documentos pedidos: sus criterios se leen por fase aparte.
        /// </summary>
        public List<TutelaDocumento> CargarDocumentos(decimal codTramite, decimal fase, decimal codTipoDocumento)
        {
            // Every required-document row joins to its type by an inner join, and the saved
            // document of this procedure is a left join. If the procedure has two saved documents
            // of one type, that required row appears twice. The `fase` argument is not used in the
            // query.
            return (from td in _contexto.TDocumentoXTutela_MPE
                    join tp in _contexto.TipoDocumentoPre_MPE on td.CODTIPODOCUMENTOPRE equals tp.CODTIPODOCUMENTOPRE
                    from d in _contexto.PreTutelaDocumento_MPE.Where(x => x.CODPRESTACION == codTramite && x.CODTIPODOCPRESTACION == td.CODTIPODOCUMENTOPRE).DefaultIfEmpty()
                    where codTipoDocumento == 0 || td.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select new TutelaDocumento
                    {
                        // When nothing is saved for the type, `NombreOriginal`, `Ruta` and
                        // `EsValido` come back null and `Existe` is 0. A saved document gives
                        // `Existe` 1.
                        CodTramite = codTramite,
                        CodTipoDocumento = td.CODTIPODOCUMENTOPRE,
                        TipoDocumento = tp.TIPODOCUMENTOPRE,
                        CodTDocumentoTTutela = td.CODTDOCXTUTELA,
                        EsObligatorio = td.ESOBLIGATORIO,
                        NombreOriginal = d.NOMBREORIGINAL,
                        Ruta = d.RUTA,
                        EsValido = d.ESVALIDO,
                        Existe = d == null ? 0 : 1
                    }).ToList();
        }

        /// <summary>
        /// Auxilios del empleado en los estados dados (PREBUSTUT), para escoger la prestación de la tutela.
        /// </summary>
        public List<PrestacionItem> CargarListaPrestaciones(decimal codEmpleado, string[] codigosEstado)
        {
            // Each state string is parsed with `decimal.Parse` under the current culture, so
            // {"1","4"} becomes [1, 4]. A non-numeric entry throws before any query runs.
            var estados = codigosEstado.Select(decimal.Parse).ToList();
            // The inner join to `PrestacionInfo_MPE` ties each auxilio to its employee. An auxilio
            // without an info row is left out, and every item is labelled with the fixed type
            // "Auxilio".
            return (from a in _contexto.Auxilio_MPE
                    join pi in _contexto.PrestacionInfo_MPE on a.CODPRESTACION equals pi.CODPRESTACION
                    where pi.CODEMPLEADO == codEmpleado && estados.Contains(a.CODESTADOPRESTACION)
                    select new PrestacionItem
                    {
                        CodPrestacion = a.CODPRESTACION,
                        FechaRadicado = a.FECHARADICADO,
                        NumeroRadicado = a.NUMRADICADO,
                        Tipo = "Auxilio"
                    }).ToList();
        }
    }
}
