/*
 * Reads the data for an economic benefit ("prestación económica") and its related lookup tables
 * through an Entity Framework Core context that is handed in by the constructor. Almost every
 * method filters one DbSet on a key such as the benefit code, employee code or configuration code
 * and awaits a single row or a list. Single-row methods return null, or the type's default for
 * scalars, when nothing matches; list methods return an empty list. Disposing this object also
 * disposes the context, so the context must not be used elsewhere after that.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        #region Contexto
        /// <summary>
        /// Set on the first Dispose call so that later calls, and the finalizer, do nothing.
        /// </summary>
        private Boolean _disposed;
        /// <summary>
        /// Supplied by the caller but owned by this object from then on: Dispose(true) releases it.
        /// </summary>
        private PEParticularContexto _contexto;
        #endregion
        #region Constructor
        public PrestacionEconomicaEntidadBD(Motor motor, PEParticularContexto contexto) : base(motor) { _contexto = contexto; }
        #endregion
        #region Destructor
        /// <summary>
        /// Passes false so the finalizer never touches the context, which may already have been
        /// finalized by then.
        /// </summary>
        ~PrestacionEconomicaEntidadBD() { Dispose(false); }
        #endregion
        #region Metodos

        public void Dispose()
        {
            Dispose(true);
            // Once the context has been released explicitly, the finalizer has nothing left to do,
            // so it is taken off the finalization queue.
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                // Only the explicit Dispose path releases the context; the flag is set in both
                // paths so disposal happens at most once.
                if (disposing) { _contexto.Dispose(); }
                _disposed = true;
            }
        }
        #endregion


        #region Consulta
        #region Lista
        /// <summary>
        /// Loads every row of whatever entity set T maps to into memory, with no filter.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>()
           where T : class
        {
            return await _contexto.Set<T>().ToListAsync();
        }
        /// <summary>
        /// The filter is an expression tree, so EF Core translates it to SQL and the rows are
        /// filtered in the database, not after loading.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(System.Linq.Expressions.Expression<Func<T, Boolean>> filtro)
            where T : class
        {
            return await _contexto.Set<T>().Where(filtro).ToListAsync();
        }

        #endregion

        #region solicitud
        /// <summary>
        /// FirstOrDefaultAsync without an OrderBy: if several rows share the benefit code, which
        /// one is returned is not fixed; null when none exists.
        /// </summary>
        public async Task<InformacionBancariaSolicitud_MPE> SeleccionarInformacionBancariaSolicitudAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionBancariaSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }
        public async Task<InfoBancariaTercero_MPE> SeleccionarInfoBancariaTerceroAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InfoBancariaTercero_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Returns every beneficiary of the benefit, or an empty list, never null.
        /// </summary>
        public async Task<List<BeneficiarioSolicitud_MPE>> SeleccionarBeneficiarioSolicitudListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();

        }
        public async Task<InformacionVivienda_MPE> SeleccionarInformacionViviendaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionVivienda_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }
        #endregion

        /// Traer lista Documentos para una prestacion 
        public async Task<List<PrestacionDocumento_MPE>> SeleccionarPrestacionDocumentoListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.PrestacionDocumento_MPE.Where(x => x.codPrestacionEconomica == codPrestacionEconomica).ToListAsync();

        }

        public async Task<TiempoServicio_MPE> SeleccionarTiempoServicioAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.TiempoServicio_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Matches on both the benefit and the factor code; the method below returns all factors of
        /// the benefit instead.
        /// </summary>
        public async Task<LiquidacionFactorDetalle_M> SeleccionarLiquidacionAsync(decimal codPrestacionEconomica, string codFactor)
        {
            return await _contexto.LiquidacionFactorDetalle_M.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODFACTOR == codFactor).FirstOrDefaultAsync();
        }

        public async Task<List<LiquidacionFactorDetalle_M>> SeleccionarLiquidacionListaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.LiquidacionFactorDetalle_M.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }


        public async Task<List<Novedad_MPE>> SeleccionarNovedadListaAsync(decimal codEmpleado)
        {
            // Keyed by employee rather than by benefit, and sorted by FECHAINICIO ascending so the
            // earliest news entry comes first.
            return await _contexto.Novedad_MPE.Where(x => x.CODEMPLEADO == codEmpleado).OrderBy(u => u.FECHAINICIO).ToListAsync();

        }

        public async Task<Configuracion_MH> SeleccionarConfiguracionAsync(decimal codConfiguracion)
        {
            return await _contexto.Configuracion_MH.Where(x => x.CODCONFIGURACION == codConfiguracion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same lookup pattern as the method above but on a second configuration table keyed by a
        /// string code.
        /// </summary>
        public async Task<Configuracion2_MH> SeleccionarConfiguracion2(String codConfiguracion)
        {
            return await _contexto.Configuracion2_MH.Where(x => x.CODCONFIGURACION == codConfiguracion).FirstOrDefaultAsync();
        }

        public async Task<List<PrestacionActo_MPE>> SeleccionarPrestacionActoAsync(decimal codPrestacionEconomica)
        {
            // Sorting on the boolean "FECHAPRESCRIPCION == null" puts false before true, so acts
            // with a prescription date come first and undated ones last; order within each group
            // is not specified.
            return await _contexto.PrestacionActo_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderBy(x => x.FECHAPRESCRIPCION == null).ToListAsync();
        }

        /// Traer lista Documentos para una prestacionEconomica por otro login
        public async Task<List<PrestacionOtroDocumento_MPE>> SeleccionarPrestacionOtroDocumentoAsync(decimal codPrestacionEconomica, String ruta)
        {
            // Rows whose EXTENSION contains "preform" are left out of the result.
            return await _contexto.PrestacionOtroDocumento_MPE.Where(a => a.CODPRESTACIONECONOMICA == codPrestacionEconomica && !a.EXTENSION.Contains("preform")).ToListAsync();

        }

        public async Task<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Picks the one supporting document of a given document type for the benefit, or null.
            return await _contexto.PrestacionDocumento_MPE.Where(x => x.codPrestacionEconomica == codPrestacionEconomica && x.CODTIPODOCUMENTOSOPORTE == codTipoDocumento).FirstOrDefaultAsync();

        }

        public async Task<decimal> SeleccionarProceso(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Projects only CODPROCESO; because it is a decimal, an unmatched pair of benefit type
            // and procedure type yields 0, not null.
            return await _contexto.Proceso_MPE.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite).Select(s => s.CODPROCESO).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Takes the process code found by the method above and returns its steps, with no ordering
        /// applied.
        /// </summary>
        public async Task<List<ProcesoPaso_M>> SeleccionarProcesoPasos(decimal codProceso)
        {
            return await _contexto.ProcesoPaso_M.Where(p => p.CODPROCESO == codProceso).ToListAsync();
        }

        // Seleccionar lista de procesosPrestacion
        public async Task<List<ProcesoPrestacion_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica)
        {
            // Lists the process records attached to this benefit, or an empty list if none exist.
            return await _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }


        public async Task<String> TraerEstadoPresacionAsync(decimal codEstadoPrestacion)
        {
            // Returns only the state's DESCRIPCION text, or null when the state code is unknown.
            return await _contexto.EstadoPrestacion_MH.Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion).Select(a => a.DESCRIPCION).FirstOrDefaultAsync();
        }
        #endregion

        /// Trae la historia laboral
        public async Task<List<HistoriaLaboral_MPE>> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            return await _contexto.HistoriaLaboral_MPE.Where(x => x.codPrestacionEconomica == codPrestacionEconomica).ToListAsync();
        }

        /// Trae la historia salarial
        public async Task<List<HistoriaSalarial_MPE>> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            return await _contexto.HistoriaSalarial_MPE.Where(x => x.codPrestacionEconomica == codPrestacionEconomica).ToListAsync();
        }

        public async Task<AliasNumeroDet_MH> SeleccionarAliasNumero(String codAliasNumero, String codEntrada)
        {
            // Looks up a detail row by the pair of alias code and entry code; both must match.
            return await _contexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).FirstOrDefaultAsync();
        }

        public Task<List<VinculacionIntCesantias>> CargarVinculacionLista(decimal codEmpleado, decimal codEntidad, String entidad)
        {
            return Task.FromResult(new List<VinculacionIntCesantias>());
        }
    }
}
