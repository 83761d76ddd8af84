/*
 * Reads and writes the assignees of interest on severance, one year at a time, on the Motor's
 * FMContexto. The list, the count and the per-entity totals all start from CargarFiltroQuery,
 * which applies the year and the screen's optional filters to untracked rows. Entity and state
 * names are then added through left joins or through a second query keyed by the entity codes
 * found. Observations, documents and novelties are added under a key one above the table's
 * highest, stamped with FECHA and the Motor's user, and saved at once. An observation can also
 * move the tracked assignee to Devuelto in that same save.
 */
namespace FendaNo.BD.FM
{
    using FendaNo.BD.Contexto;
    using FendaNo.Modelo.FM;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Interest on severance (intereses de cesantías): the assignees of a period (ASIGNADOINTCESANTIAS_TFM)
    /// with their observations, documents, novelties and process log, for IntCesantiasPrc. Written on the
    /// FendaNo Motor after the logic of EvbeLio.CL.BD.InteresesCesantiasBD (part 035).
    /// </summary>
    public partial class IntCesantiasBD : BaseBD
    {
        /// <summary>
        /// Taken from the Motor in the constructor; every query and SaveChangesAsync of this class
        /// goes through this one context and its change tracker.
        /// </summary>
        private readonly FMContexto _contexto;

        public IntCesantiasBD(Motor motor) : base(motor)
        {
            _contexto = motor.FMContexto;
        }

        #region Filtro

        /// <summary>
        /// Assignees of the period's year, with the entity and state names, filtered by the screen's
        /// entity, employee, state, schedule and deceased marks.
        /// </summary>
        public async Task<List<AplicarCronogramaIntCesantiasItem>> CargarFiltroIntCesantiasAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            // The left joins keep an assignee whose entity or state row is missing, with a null
            // name; the sort by entity, then names, happens in memory after the rows are read.
            var lista = await (from a in CargarFiltroQuery(filtro, filtro.CodEntidad, filtro.CodCronogramaFiltro)
                               join e in _contexto.Entidad_MH on a.CODENTIDAD equals e.CODENTIDAD into entidades
                               from e in entidades.DefaultIfEmpty()
                               join ea in _contexto.EstadoAsignado_MFM on a.CODESTADOASIGNADO equals ea.CODESTADOASIGNADO into estados
                               from ea in estados.DefaultIfEmpty()
                               select new { a, e.ENTIDAD, ea.ESTADOASIGNADO }).ToListAsync();
            // The projection runs on the list already read, so each item holds the assignee's own
            // fields plus the two joined names.
            return lista.Select(x => new AplicarCronogramaIntCesantiasItem
            {
                CodAsignado = x.a.CODASIGNADO,
                Entidad = x.ENTIDAD,
                CodEmpleado = x.a.CODEMPLEADO,
                Nombres = x.a.Nombres,
                Fecha = x.a.FECHA,
                Estado = x.ESTADOASIGNADO,
                Saldo = x.a.SALDO,
                Cronograma = x.a.CODCRONOGRAMA,
                CodEstadoAsignado = x.a.CODESTADOASIGNADO,
                CodEntidad = x.a.CODENTIDAD,
                ValorInteres = x.a.VALORINTERES,
                Respuesta = x.a.RESPUESTACONSULTA,
                FechaPago = x.a.FECHAPAGO,
                FechaDefuncion = x.a.FECHADEFUNCION,
                SaldoFinal = x.a.SALDOFINAL,
                CodPrestacionEconomica = x.a.CODPRESTACIONEPAGO,
                Fallecido = x.a.FALLECIDO,
                RespuestaAsignacion = x.a.RESPUESTAASIGNACION
            }).OrderBy(x => x.Entidad).ThenBy(x => x.Nombres).ToList();
        }

        /// <summary>
        /// Uses the same filter and the same entity and schedule fields as
        /// CargarFiltroIntCesantiasAsync, so the count equals the length of that list.
        /// </summary>
        public async Task<decimal> CargarTotalFiltroIntCesantiasAsync(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            return await CargarFiltroQuery(filtro, filtro.CodEntidad, filtro.CodCronogramaFiltro).CountAsync();
        }

        /// <summary>
        /// The same filter by entity: registers, balance, interest and deceased per entity (the entity tab
        /// reads CodEntidadEntidad and CodCronogramaFiltroEntidad).
        /// </summary>
        public async Task<List<AplicarCronogramaIntCesantiasEntidad>> CargarFiltroIntCesantiasEntidad(AplicarCronogramaIntCesantiasFiltro filtro)
        {
            // Same filter, but with the entity tab's own entity and schedule fields; a null
            // interest counts as zero, and only FALLECIDO equal to "S" counts as deceased.
            var grupos = await (from a in CargarFiltroQuery(filtro, filtro.CodEntidadEntidad, filtro.CodCronogramaFiltroEntidad)
                                group a by a.CODENTIDAD into g
                                select new
                                {
                                    CodEntidad = g.Key,
                                    Registros = g.Count(),
                                    Saldo = g.Sum(x => x.SALDO),
                                    Intereses = g.Sum(x => x.VALORINTERES ?? 0),
                                    Fallecidos = g.Count(x => x.FALLECIDO == "S")
                                }).ToListAsync();
            var codEntidades = grupos.Select(x => x.CodEntidad).ToList();
            // Names and document counts come from two more queries limited to the entity codes
            // found; documents are counted over every document of the entity, whatever its period
            // or the screen's filters.
            var entidades = await _contexto.Entidad_MH.Where(x => codEntidades.Contains(x.CODENTIDAD)).ToListAsync();
            var documentos = await _contexto.AsignadoDocumento_MFM.Where(x => codEntidades.Contains(x.CODENTIDAD))
                .GroupBy(x => x.CODENTIDAD).Select(g => new { CodEntidad = g.Key, Documentos = g.Count() }).ToListAsync();
            // An entity without documents gets 0; one without a name row gets a null name, which
            // sorts first.
            return grupos.Select(x => new AplicarCronogramaIntCesantiasEntidad
            {
                CodEntidad = x.CodEntidad,
                Entidad = entidades.FirstOrDefault(e => e.CODENTIDAD == x.CodEntidad)?.ENTIDAD,
                Registros = x.Registros,
                Documentos = documentos.FirstOrDefault(d => d.CodEntidad == x.CodEntidad)?.Documentos ?? 0,
                Saldo = x.Saldo,
                Intereses = x.Intereses,
                Fallecidos = x.Fallecidos
            }).OrderBy(x => x.Entidad).ToList();
        }

        private IQueryable<AsignadoIntCesantias_MFM> CargarFiltroQuery(AplicarCronogramaIntCesantiasFiltro filtro, decimal? codEntidad, string codCronograma)
        {
            // A null Periodo takes the current year; only the year of FECHA is compared, so every
            // assignee dated in that year matches, whatever the day.
            int anio = Convert.ToInt32(filtro.Periodo ?? DateTime.Now.Year);
            // AsNoTracking: changing these rows does not reach SaveChangesAsync, so the writes
            // load their rows through SeleccionarAsignadoIntCesantias instead.
            var query = _contexto.AsignadoIntCesantias_MFM.AsNoTracking().Where(x => x.FECHA.Year == anio);
            // Each optional filter applies only when set: a null number or an empty or blank
            // string leaves that field open, so an empty filter returns the whole year.
            if (codEntidad.HasValue)
                query = query.Where(x => x.CODENTIDAD == codEntidad.Value);
            if (filtro.CodEmpleado.HasValue)
                query = query.Where(x => x.CODEMPLEADO == filtro.CodEmpleado.Value);
            if (filtro.CodEstadoAsignado.HasValue)
                query = query.Where(x => x.CODESTADOASIGNADO == filtro.CodEstadoAsignado.Value);
            if (!string.IsNullOrWhiteSpace(codCronograma))
                query = query.Where(x => x.CODCRONOGRAMA == codCronograma);
            if (!string.IsNullOrWhiteSpace(filtro.CodEstadoFallecido))
                query = query.Where(x => x.FALLECIDO == filtro.CodEstadoFallecido);
            if (!string.IsNullOrWhiteSpace(filtro.ProcesarFallecido))
                query = query.Where(x => x.PROCESARFALLECIDO == filtro.ProcesarFallecido);
            return query;
        }

        /// <summary>
        /// The entities of the period with their assignees counted by state.
        /// </summary>
        public async Task<List<ConsultaEntidadInt>> FiltroConsultaEntidades(FiltroConsultaEntidadInt filtro)
        {
            int anio = Convert.ToInt32(filtro.Periodo ?? DateTime.Now.Year);
            var query = _contexto.AsignadoIntCesantias_MFM.AsNoTracking().Where(x => x.FECHA.Year == anio);
            if (filtro.CodEntidad.HasValue)
                query = query.Where(x => x.CODENTIDAD == filtro.CodEntidad.Value);
            // Each state is counted on its own; an assignee in a state not listed here, such as
            // Rechazado, adds only to Asignados, so the state counts can total less than
            // Asignados.
            var grupos = await query.GroupBy(x => x.CODENTIDAD).Select(g => new
            {
                CodEntidad = g.Key,
                Asignados = g.Count(),
                Confirmados = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Confirmado),
                Liquidados = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Liquidado),
                EnCronograma = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.EnCronograma),
                Reportados = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Reportado),
                Pagados = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Pagado),
                Devuelto = g.Count(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Devuelto),
                IntLiquidados = g.Sum(x => x.VALORINTERES ?? 0)
            }).ToListAsync();
            var codEntidades = grupos.Select(x => x.CodEntidad).ToList();
            var entidades = await _contexto.Entidad_MH.Where(x => codEntidades.Contains(x.CODENTIDAD)).ToListAsync();
            // Periodo echoes the year actually queried, which is the current year when the filter
            // left it empty.
            return grupos.Select(x => new ConsultaEntidadInt
            {
                CodEntidad = x.CodEntidad,
                Entidad = entidades.FirstOrDefault(e => e.CODENTIDAD == x.CodEntidad)?.ENTIDAD,
                Periodo = anio,
                Asignados = x.Asignados,
                Confirmados = x.Confirmados,
                Liquidados = x.Liquidados,
                EnCronograma = x.EnCronograma,
                Reportados = x.Reportados,
                Pagados = x.Pagados,
                Devuelto = x.Devuelto,
                IntLiquidados = x.IntLiquidados
            }).OrderBy(x => x.Entidad).ToList();
        }

        #endregion

        #region Asignado

        /// <summary>
        /// Tracked read: InsertarObservacion changes the row returned here and saves it through the
        /// shared context. Null when the entity and code do not match.
        /// </summary>
        public async Task<AsignadoIntCesantias_MFM> SeleccionarAsignadoIntCesantias(decimal codEntidad, decimal codAsignado)
        {
            return await _contexto.AsignadoIntCesantias_MFM.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado);
        }

        /// <summary>
        /// The steps the assignee went through, with the step name, oldest first.
        /// </summary>
        public async Task<List<ProcesoIntereses_M>> SeleccionarLogProcesoIntereses(decimal codEntidad, decimal codAsignado)
        {
            // The left joins keep log rows whose step or state has no name row; those names come
            // back null. Rows are ordered by FECHA in the database, before the projection.
            var lista = await (from p in _contexto.ProcesoInteresesCes_MFM
                               join pp in _contexto.ProcesoPasoIntCes_MFM on p.CODPROCESOPASOINTCES equals pp.CODPROCESOPASOINT into pasos
                               from pp in pasos.DefaultIfEmpty()
                               join ea in _contexto.EstadoAsignado_MFM on p.CODESTADOASIGNACIONINT equals ea.CODESTADOASIGNADO into estados
                               from ea in estados.DefaultIfEmpty()
                               where p.CODENTIDAD == codEntidad && p.CODASIGNADO == codAsignado
                               orderby p.FECHA
                               select new { p, pp.PROCESOPASOINT, ea.ESTADOASIGNADO }).ToListAsync();
            // EstadoPaso is the EnumEstadoPaso name of the stored code; a code with no enum member
            // turns into its digits. The user shown is the last modifier when there is one, else
            // the creator.
            return lista.Select(x => new ProcesoIntereses_M
            {
                ProcesoPaso = x.PROCESOPASOINT,
                EstadoPaso = ((EnumEstadoPaso)(int)x.p.CODESTADOPASO).ToString(),
                CodEstadoPaso = x.p.CODESTADOPASO,
                Usuario = x.p.USUARIOMODIFICACION ?? x.p.USUARIO,
                Fecha = x.p.FECHAMODIFICACION,
                EstadoAsignado = x.ESTADOASIGNADO
            }).ToList();
        }

        #endregion

        #region Observaciones, documentos y novedades

        /// <summary>
        /// Code = maximum + 1; FECHA and USUARIO are set here. Returning with an observation (devolver,
        /// checked by IntCesantiasPrc: only a confirmed assignee) moves the assignee to Devuelto.
        /// </summary>
        public async Task InsertarObservacion(AsignadoObservacion_MFM modelo, bool devolver)
        {
            modelo.CODASIGNADOOBSERVACION = ObtenerConsecutivo<AsignadoObservacion_MFM>(_contexto, x => x.CODASIGNADOOBSERVACION);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Usuario;
            _contexto.AsignadoObservacion_MFM.Add(modelo);
            // The observation and the state change go out in the single SaveChangesAsync below, so
            // both are written or neither; when no assignee matches, the observation is still
            // saved with no change of state.
            if (devolver)
            {
                var asignado = await SeleccionarAsignadoIntCesantias(modelo.CODENTIDAD, modelo.CODASIGNADO);
                if (asignado != null)
                {
                    asignado.CODESTADOASIGNADO = (decimal)EnumEstadoAsignado.Devuelto;
                    // The return date is taken from the application's clock at the moment of the
                    // return.
                    asignado.FECHADEVOLUCION = DateTime.Now;
                }
            }
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Observations of one assignee, newest first; an assignee with none gives an empty list.
        /// </summary>
        public async Task<List<AsignadoObservacion_MFM>> ConsultarObservacionLista(decimal codEntidad, decimal codAsignado)
        {
            return await _contexto.AsignadoObservacion_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderByDescending(x => x.FECHA).ToListAsync();
        }

        public async Task InsertarDocumento(AsignadoDocumento_MFM modelo)
        {
            // As with observations, the document gets the next key and is stamped with the current
            // time and the Motor's user before the save.
            modelo.CODASIGNADODOCUMENTO = ObtenerConsecutivo<AsignadoDocumento_MFM>(_contexto, x => x.CODASIGNADODOCUMENTO);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Usuario;
            _contexto.AsignadoDocumento_MFM.Add(modelo);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Documents of one assignee, newest first, by the date stamped at insert.
        /// </summary>
        public async Task<List<AsignadoDocumento_MFM>> ConsultarDocumentoLista(decimal codEntidad, decimal codAsignado)
        {
            return await _contexto.AsignadoDocumento_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// Null when no document has the code; the row returned is tracked by the shared context.
        /// </summary>
        public async Task<AsignadoDocumento_MFM> SeleccionarDocumento(decimal codAsignadoDocumento)
        {
            return await _contexto.AsignadoDocumento_MFM.FirstOrDefaultAsync(x => x.CODASIGNADODOCUMENTO == codAsignadoDocumento);
        }

        public async Task InsertarNovedad(AsignadoNovedad_MFM modelo)
        {
            // Same key and stamp rule as documents; novelties are later listed by this key.
            modelo.CODASIGNADONOVEDAD = ObtenerConsecutivo<AsignadoNovedad_MFM>(_contexto, x => x.CODASIGNADONOVEDAD);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = Motor.Usuario;
            _contexto.AsignadoNovedad_MFM.Add(modelo);
            await _contexto.SaveChangesAsync();
        }

        public async Task<List<AsignadoNovedad_MFM>> ConsultarNovedadLista(decimal codEntidad, decimal codAsignado)
        {
            // Novelties come in key order, which is insertion order, since each new key is one
            // above the previous highest.
            return await _contexto.AsignadoNovedad_MFM.Where(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado).OrderBy(x => x.CODASIGNADONOVEDAD).ToListAsync();
        }

        public async Task<AsignadoNovedad_MFM> SeleccionarNovedad(decimal codAsignadoNovedad)
        {
            return await _contexto.AsignadoNovedad_MFM.FirstOrDefaultAsync(x => x.CODASIGNADONOVEDAD == codAsignadoNovedad);
        }

        /// <summary>
        /// A code that no novelty has is ignored: nothing is removed and nothing is saved.
        /// </summary>
        public async Task EliminarNovedad(decimal codAsignadoNovedad)
        {
            AsignadoNovedad_MFM modelo = await _contexto.AsignadoNovedad_MFM.FirstOrDefaultAsync(x => x.CODASIGNADONOVEDAD == codAsignadoNovedad);
            if (modelo != null)
            {
                _contexto.AsignadoNovedad_MFM.Remove(modelo);
                await _contexto.SaveChangesAsync();
            }
        }

        #endregion
    }
}
