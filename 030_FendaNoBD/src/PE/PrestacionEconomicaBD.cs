/*
 * Loads PrestacionEconomica_MPE records with their related references and lists, counts records
 * per state as percentages, returns lookup tables, and builds filtered queries over
 * PrestacionEconomica_MFM. Every query method reads through _contexto. Only the constructor that
 * takes just a Motor sets it, so these methods need an instance built that way. The other
 * constructor sets only _FMContexto and _PEParticularContexto. SeleccionarAsync relies on
 * PEListaBD for catalog lists, follow-up rows and risk-user resolution, and uses EntityHelper to
 * load navigation properties one at a time.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Main context behind every query here; it is assigned only by the Motor-only constructor
        /// and is null when the connection-string constructor is used.
        /// </summary>
        private readonly PEContexto _contexto;
        private readonly AHContexto _AHContexto;
        private readonly FMContexto _FMContexto;
        public readonly PEContexto _PEContexto;
        /// <summary>
        /// Assigned only by the connection-string constructor, from the motor's CadenaConexionFM
        /// and Settings.
        /// </summary>
        public readonly PEParticularContexto _PEParticularContexto;

        /// <summary>
        /// Reuses the PE, AH and FM contexts already held by the motor instead of creating new
        /// ones.
        /// </summary>
        public PrestacionEconomicaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _AHContexto = motor.AHContexto;
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Creates a fresh FMContexto on the given connection string; _contexto, _AHContexto and
        /// _PEParticularContexto's sibling fields set by the other constructor stay unassigned
        /// here.
        /// </summary>
        public PrestacionEconomicaBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _FMContexto = new FMContexto(motor, cadenaConexion);

            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        /// <summary>
        /// Returns null when no record has the code; otherwise the record comes back with optional
        /// references loaded only when their key fields say they exist. The complementarity catalog
        /// is read first because it is needed later to prune the detail list.
        /// </summary>
        public async Task<PrestacionEconomica_MPE> SeleccionarAsync(decimal codPrestacionEconomica)
        {
            PEListaBD listaBD = new PEListaBD(Motor);
            IEnumerable<ComplementariedadPrestacion_M> complementariedadLista = await listaBD.ObtenerListaAsync<ComplementariedadPrestacion_M>();

            PrestacionEconomica_MPE prestacionEconomica_MPE = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacionEconomica_MPE == null)
                return null;

            // Type and state references are both loaded only when CODTIPOPRESTACION is nonzero, so
            // a record with type 0 leaves both unloaded.
            if (prestacionEconomica_MPE.CODTIPOPRESTACION != 0)
            {
                await EntityHelper.LoadReferenceAsync(_contexto, prestacionEconomica_MPE, x => x.TipoPrestacion_MPE);
                await EntityHelper.LoadReferenceAsync(_contexto, prestacionEconomica_MPE, x => x.EstadoPrestacion_MPE);
            }
            if (prestacionEconomica_MPE.CODCONEXION > 0)
                await EntityHelper.LoadReferenceAsync(_contexto, prestacionEconomica_MPE, x => x.Conexion_MH);
            // With CODUSUARIO 0 the risk user is resolved from USUARIOGESTION; otherwise
            // Usuarios_MH is loaded (filtered to entries with non-null Roles_MH) and the risk user
            // comes from USUARIORIESGO.
            if (prestacionEconomica_MPE.CODUSUARIO == 0)
                prestacionEconomica_MPE.UsuarioRiesgo_M = listaBD.UsuarioRiesgoRegistro(prestacionEconomica_MPE.USUARIOGESTION);
            else
            {
                await EntityHelper.LoadCollection(
                    _contexto,
                    prestacionEconomica_MPE,
                    x => x.Usuarios_MH,
                    y => (y.Roles_MH != null));
                prestacionEconomica_MPE.UsuarioRiesgo_M = listaBD.UsuarioRiesgoRegistro(prestacionEconomica_MPE.USUARIORIESGO);
            }
            // Follow-up rows are fetched by column name with the record code passed as a string.
            // The sum is computed only for a non-empty list, so on zero rows
            // SumatoriaIncapacidadSeguimiento_MPE is left untouched.
            prestacionEconomica_MPE.ListaIncapacidadSeguimiento_MPE = (await listaBD.ObtenerListaPorCampoAsync<IncapacidadSeguimiento_MPE>("CODPRESTACIONECONOMICA", new string[1] { prestacionEconomica_MPE.CODPRESTACIONECONOMICA.ToString() })).ToList();
            if (prestacionEconomica_MPE.ListaIncapacidadSeguimiento_MPE.Any())
                prestacionEconomica_MPE.SumatoriaIncapacidadSeguimiento_MPE = listaBD.SumatoriaIncapacidadSeguimiento_MPE(prestacionEconomica_MPE.ListaIncapacidadSeguimiento_MPE);
            if (prestacionEconomica_MPE.CODENTIDAD > 0)
            {
                await EntityHelper.LoadReferenceAsync(_contexto, prestacionEconomica_MPE, x => x.Entidad_MH);
                // Entidad_MH must be loaded first because the second call loads TipoEntidad_M on
                // that entity.
                await EntityHelper.LoadReferenceAsync(_contexto, prestacionEconomica_MPE.Entidad_MH, x => x.TipoEntidad_M);
            }
            prestacionEconomica_MPE.ListaComplementoDetalle_MPE = (await _contexto.ComplementoDetalle_MPE.Where((ComplementoDetalle_MPE x) => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync());
            // Pruning runs only when no detail has type 0; a single type-0 detail keeps the whole
            // list as read. Example: detail types {1,2,5} against catalog codes {1,2} give codlist
            // {5}, and every detail of type 5 is dropped.
            if (prestacionEconomica_MPE.ListaComplementoDetalle_MPE != null && !prestacionEconomica_MPE.ListaComplementoDetalle_MPE.Any((ComplementoDetalle_MPE x) => x.CODTIPOCOMPLEMENTARIEDAD == 0))
            {
                List<decimal> first = (from x in prestacionEconomica_MPE.ListaComplementoDetalle_MPE
                                       select x.CODTIPOCOMPLEMENTARIEDAD).ToList();
                List<decimal> second = (from x in complementariedadLista
                                        select x.CodComplenetariedad).ToList();
                List<decimal> codlist = first.Except(second).ToList();
                if (codlist.Count > 0)
                {
                    prestacionEconomica_MPE.ListaComplementoDetalle_MPE = (from r in prestacionEconomica_MPE.ListaComplementoDetalle_MPE
                                                                           where !(from m in codlist
                                                                                   where m == r.CODTIPOCOMPLEMENTARIEDAD
                                                                                   select m).Any()
                                                                           select r).ToList();
                }
            }
            // The finished entity and its set are passed to EntityHelper.Attached before the
            // record is returned.
            EntityHelper.Attached(_contexto.PrestacionEconomica_MPE, prestacionEconomica_MPE);
            return prestacionEconomica_MPE;
        }

        /// <summary>
        /// Counts only records whose ESMIGRACION is blank or "N". The total uses the same predicate
        /// as the grouping, so each state's share is measured against exactly the rows that were
        /// grouped.
        /// </summary>
        public async Task<List<PrestacionXEstado_M>> ObtenerPrestacionXEstadoAsync()
        {
            PEListaBD listaBD = new PEListaBD(Motor);
            IEnumerable<EstadoPrestacion_MPE> estadoPrestacionLista = await listaBD.ObtenerListaAsync<EstadoPrestacion_MPE>();
            int total = await _contexto.PrestacionEconomica_MPE.Where((PrestacionEconomica_MPE x) => string.IsNullOrWhiteSpace(x.ESMIGRACION) || x.ESMIGRACION == "N").CountAsync();
            if (total > 0)
            {
                List<PrestacionXEstado_M> lista = await (from x in _contexto.PrestacionEconomica_MPE
                                                         where (string.IsNullOrWhiteSpace(x.ESMIGRACION) || x.ESMIGRACION == "N")
                                                         group x by x.CODESTADOPRESTACION into x
                                                         select new PrestacionXEstado_M
                                                         {
                                                             CodEstadoPrestacion = x.Key,
                                                             CantidadRegistros = x.Count()
                                                         }).ToListAsync();
                foreach (PrestacionXEstado_M item in lista)
                {
                    // Each grouped state code is looked up in the state catalog; a code missing
                    // from the catalog makes FirstOrDefault return null and reading
                    // ESTADOPRESTACION throws.
                    item.EstadoPrestacion = estadoPrestacionLista.FirstOrDefault((EstadoPrestacion_MPE y) => y.CODESTADOPRESTACION == item.CodEstadoPrestacion).ESTADOPRESTACION;
                    // Share of the total scaled to 100, e.g. 3 rows out of a total of 12 gives 25.
                    item.Cantidad = item.CantidadRegistros * 100 / total;
                }
                return lista;
            }
            // Reached when no rows match, which also keeps the percentage step from dividing by
            // zero.
            return new List<PrestacionXEstado_M>();
        }

        public async Task<List<TipoPrestacion_MPE>> SeleccionarTipoPrestacionListAsync()
        {
            return await _contexto.TipoPrestacion_MPE.ToListAsync();
        }

        public async Task<List<EstadoPrestacion_MPE>> SeleccionarEstadoPrestacionListAsync()
        {
            return await _contexto.EstadoPrestacion_MPE.ToListAsync();
        }

        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            return await _contexto.Conexion_MH.FirstOrDefaultAsync((Conexion_MH x) => x.CODCONEXION == codConexion);
        }

        public async Task<List<Conexion_MH>> SeleccionarConexionListaAsync()
        {
            return await _contexto.Conexion_MH.ToListAsync();
        }

        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            // Uses FirstAsync, so an unknown code throws InvalidOperationException instead of
            // returning null as the other single lookups do.
            return await _contexto.Entidad_MH.FirstAsync((Entidad_MH x) => x.CODENTIDAD == codEntidad);
        }

        public async Task<List<Entidad_MH>> SeleccionarEntidadListaAsync()
        {
            return await _contexto.Entidad_MH.ToListAsync();
        }

        public async Task<Entidad_MH> SeleccionarEntidadQueUsaAPI()
        {
            // Returns null when no entity has USARAPI "S"; with several matches the query has no
            // ordering, so which one comes back is not fixed.
            return await _contexto.Entidad_MH.FirstOrDefaultAsync((Entidad_MH x) => x.USARAPI == "S");
        }

        public async Task<List<TipoDocumento_MPE>> SeleccionarTipoArchivoListaAsync()
        {
            return await _contexto.TipoDocumento_MPE.ToListAsync();
        }

        public async Task<RespuestaPrestacion_MPE> SeleccionarRespuestaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync((RespuestaPrestacion_MPE x) => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Non-coordinators see only rows whose USUARIOFOMAG equals the given user. The method
        /// writes defaults back into filtro: start only sets the end to 31 Dec of next year, and
        /// end only sets the start to 1 Jan of last year. Both bounds are inclusive.
        /// </summary>
        private IQueryable<PrestacionEconomica_MFM> CargarFiltroQuery(ExpedienteFiltroViewModel filtro, bool esCoordinador, string usuario)
        {
            IQueryable<PrestacionEconomica_MFM> query = _contexto.PrestacionEconomica_MFM.AsQueryable();
            if (!esCoordinador)
                query = query.Where((PrestacionEconomica_MFM x) => x.USUARIOFOMAG == usuario);
            if (filtro.CodEntidad.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => (decimal?)x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHASOLICITUD >= filtro.FechaIniSolicitud.Value && x.FECHASOLICITUD <= filtro.FechaFinSolicitud.Value);
            }
            else if (filtro.FechaFinSolicitud.HasValue)
            {
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHASOLICITUD >= filtro.FechaIniSolicitud.Value && x.FECHASOLICITUD <= filtro.FechaFinSolicitud.Value);
            }
            if (filtro.FechaNURF.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHANURF == filtro.FechaNURF.Value);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroNURF))
                query = query.Where((PrestacionEconomica_MFM x) => x.NUMERONURF == filtro.NumeroNURF);
            if (filtro.CodTipoPrestacionPadre.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOPRESTACIONPADRE == filtro.CodTipoPrestacionPadre.Value);
            if (filtro.CodTipoPrestacion.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
            {
                // For a coordinator, rows with state code 46 are returned alongside the requested
                // state.
                if (esCoordinador)
                    query = query.Where((PrestacionEconomica_MFM x) => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value || x.CODESTADOPRESTACION == 46m);
                else
                    query = query.Where((PrestacionEconomica_MFM x) => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            }
            if (filtro.CodEmpleado.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODEMPLEADO == filtro.CodEmpleado.Value);
            if (filtro.CodTipoTramite.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            // Ordering is applied after every filter: by ORDENFOMAG, then FECHAORDEN.
            query = from x in query
                    orderby x.ORDENFOMAG, x.FECHAORDEN
                    select x;
            return query;
        }

        /// <summary>
        /// Each condition is skipped when its filter value is null, so an empty filter returns
        /// every entity present in PrestacionEconomica_MFM. Rows are grouped by CODENTIDAD, one
        /// item per entity, with the name taken as the largest ENTIDAD value in the group.
        /// </summary>
        public async Task<List<AuxiliosFiltroItem>> CargarFiltroAuxiliosAsync(AuxiliosFiltroViewModel filtro)
        {
            return await (from x in _contexto.PrestacionEconomica_MFM
                          where (!filtro.CodEntidad.HasValue || (decimal?)x.CODENTIDAD == filtro.CodEntidad) && (!filtro.FechaIniProcesoSolicitud.HasValue || x.FECHASOLICITUD >= filtro.FechaIniProcesoSolicitud) && (!filtro.FechaFinProcesoSolicitud.HasValue || x.FECHASOLICITUD <= filtro.FechaFinProcesoSolicitud) && (!filtro.CodTipoPrestacion.HasValue || x.CODTIPOPRESTACION == filtro.CodTipoPrestacion) && (!filtro.CodTipoTramite.HasValue || x.CODTIPOTRAMITE == filtro.CodTipoTramite)
                          group x by x.CODENTIDAD into x
                          select new AuxiliosFiltroItem
                          {
                              CodEntidad = x.Key,
                              Entidad = x.Max((PrestacionEconomica_MFM y) => y.ENTIDAD)
                          }).ToListAsync();
        }
    }
}
