/*
 * Reads and updates economic benefit records through an Entity Framework Core context handed in by
 * the caller. The query methods return payment results turned into display strings, benefit
 * documents, administrative acts, the process steps of a benefit and the action for a step and
 * state. The two transaction methods run the same sequence inside one database transaction: they
 * optionally change the benefit's state, set the state of the current process step and optionally
 * insert the next step. Every method shares the single context stored at construction, and that
 * context is disposed together with this object.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Particular.PE
{
    public class PrestacionEconomicaPBD : BaseBD, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// The new modifier hides a base-class member of the same name, so every query here runs
        /// against this typed context and not the base one.
        /// </summary>
        private new PEParticularContexto _contexto;

        public PrestacionEconomicaPBD(Motor motor, PEParticularContexto contexto)
             : base(motor)
        {
            this._contexto = contexto;
        }

        /// <summary>
        /// The finalizer passes false, so the context is left alone, because other managed objects
        /// may already have been finalized by then.
        /// </summary>
        ~PrestacionEconomicaPBD()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing, and only the explicit Dispose path
        /// (disposing true) releases the context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
                return;

            if (disposing)
                _contexto.Dispose();
            this._disposed = true;
        }

        #region CTX Prestacion Económica

        /// <summary>
        /// Returns an empty list when no row matches. Nullable fields become strings, with "" when
        /// null. VALOR and VALORFINAL use the culture-dependent "N" format for display, while
        /// VALORNUMERO and VALORFINALNUMERO keep the raw amounts, or 0 when null; for example,
        /// 1234.5 gives "1,234.50" under en-US and 1234.5 as the number.
        /// </summary>
        public async Task<List<ResultadoPagoViewModel>> SeleccionarResultadoPago(string codCronogramaTexto, decimal codEntidad)
        {
            // CODENTIDAD is nullable in the entity, so rows with no entity never match any
            // codEntidad.
            var resultadoPago = await _contexto.ResultadoPago_MPE.Where(x => x.CODCRONOGRAMA == codCronogramaTexto && x.CODENTIDAD == (decimal?)codEntidad).ToListAsync();
            var resultado = new List<ResultadoPagoViewModel>();
            foreach(var rp in resultadoPago) {
                resultado.Add(new ResultadoPagoViewModel {
                    CODCRONOGRAMA = rp.CODCRONOGRAMA,
                    CODPRESTACIONECONOMICA = rp.CODPRESTACIONECONOMICA?.ToString() ?? "",
                    CODEMPLEADO = rp.CODEMPLEADO?.ToString() ?? "",
                    CODBENEFICIARIOSOLICITUD = rp.CODBENEFICIARIOSOLICITUD?.ToString() ?? "",
                    CODTIPODOCUMENTO = rp.CODTIPODOCUMENTO?.ToString() ?? "",
                    NUMDOCUMENTO = rp.NUMDOCUMENTO,
                    CODTIPOPRESTACION = rp.CODTIPOPRESTACION?.ToString() ?? "",
                    TIPOPRESTACION = rp.TIPOPRESTACION,
                    CODBANCO = rp.CODBANCO?.ToString() ?? "",
                    BANCO = rp.BANCO,
                    CODCUENTATIPO = rp.CODCUENTATIPO,
                    CUENTATIPO = rp.CUENTATIPO,
                    NUMCUENTA = rp.NUMCUENTA,
                    VALOR = rp.VALOR?.ToString("N") ?? "",
                    PORCENTAJE = rp.PORCENTAJE?.ToString() ?? "",
                    VALORFINAL = rp.VALORFINAL?.ToString("N") ?? "",
                    CODESTADOPRESTACION = rp.CODESTADOPRESTACION?.ToString() ?? "",
                    ESTADOPRESTACION = rp.ESTADOPRESTACION,
                    RESPUESTAPAGO = rp.RESPUESTAPAGO,
                    FECHAPAGO = rp.FECHAPAGO?.ToShortDateString() ?? "",
                    VALORNUMERO = rp.VALOR ?? 0,
                    VALORFINALNUMERO = rp.VALORFINAL ?? 0,
                    CODENTIDAD = rp.CODENTIDAD?.ToString() ?? "",
                    ENTIDAD = rp.ENTIDAD
                });
            }
            return resultado;
        }

        public async Task<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Returns null when no document of that type exists for the benefit. Without an
            // ordering, any one of several matches may be returned.
            var prestacionDocumento = await _contexto.PrestacionDocumento_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica
                && x.CODTIPODOCUMENTO == codTipoDocumento);
            return prestacionDocumento;
        }

        public async Task<PrestacionActo_MPE> SeleccionarPrestacionActoAsync(decimal codPrestacionActo)
        {
            // Returns null when the act does not exist.
            var prestacionActo = await _contexto.PrestacionActo_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONACTO == codPrestacionActo);
            return prestacionActo;
        }
        #endregion

        #region CTX Proceso Prestación
        public async Task<List<ProcesoPrestacion_MPE>> SeleccionarProcesoPrestacionListaAsync(decimal codPrestacionEconomica)
        {
            // Returns every process step of the benefit in no guaranteed order, or an empty list
            // when there are none.
            var procesoPrestacionMpe = await _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
            return procesoPrestacionMpe;
        }
        #endregion

        #region CTX Proceso Acción
        public async Task<ProcesoAccion_MPE> SeleccionarProcesoAccionAsync(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            // Returns null when no action is set up for this step and state pair.
            var procesoAccion = await _contexto.ProcesoAccion_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPASO == codProcesoPaso && x.CODESTADOPASO == codEstadoPaso);
            return procesoAccion;
        }
        #endregion

        #region CTX Transaccion
        /// <summary>
        /// The existing process record must exist, and so must the benefit whenever a state is
        /// given, because both lookups are dereferenced without a null check. Each SaveChangesAsync
        /// writes inside the same transaction, so later steps see earlier changes.
        /// </summary>
        public async Task TransaccionSiguientePaso(decimal codPrestacionEconomica,
                   decimal? codEstadoPrestacion, decimal codProcesoPrestacion,
                   decimal codEstadoPaso,
                   ProcesoPrestacion_MPE procesoPrestacionNuevo, string usuario)
        {
            // If anything throws before CommitAsync, the transaction is disposed without a commit
            // and all changes made here are rolled back.
            await using (var transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                // When codEstadoPrestacion is null, the benefit's state and FECHAESTADO stay
                // unchanged and only the process step is updated.
                if (codEstadoPrestacion.HasValue)
                {
                    var prestacionEconomicaP = await _contexto.PrestacionEconomicaP_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
                    prestacionEconomicaP.CODESTADOPRESTACION = codEstadoPrestacion.Value;
                    prestacionEconomicaP.FECHAESTADO = DateTime.Now;
                    await _contexto.SaveChangesAsync();
                }

                var procesoPrestacion = await _contexto.ProcesoPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = usuario;
                await _contexto.SaveChangesAsync();

                if (procesoPrestacionNuevo != null)
                {
                    // The new key is the largest existing CODPROCESOPRESTACION plus one, or 1 when
                    // the table is empty; for example, a maximum of 41 gives 42. Any and Max run
                    // synchronously against the database.
                    decimal codProcesoPrestacionNuevo = 0;
                    if (_contexto.ProcesoPrestacion_MPE.Any())
                        codProcesoPrestacionNuevo = _contexto.ProcesoPrestacion_MPE.Max(x => x.CODPROCESOPRESTACION);

                    procesoPrestacionNuevo.CODPROCESOPRESTACION = ++codProcesoPrestacionNuevo;
                    procesoPrestacionNuevo.FECHA = DateTime.Now;
                    procesoPrestacionNuevo.USUARIO = usuario;

                    await _contexto.ProcesoPrestacion_MPE.AddAsync(procesoPrestacionNuevo);
                    await _contexto.SaveChangesAsync();
                }

                // The commit is reached only after every save has succeeded.
                await transaccion.CommitAsync();
            }
        }

        /// <summary>
        /// Performs exactly the same steps as TransaccionSiguientePaso: the optional state change
        /// of the benefit, the update of the existing step and the optional insert of a new step
        /// numbered max plus one. It has the same preconditions and the same rollback when an
        /// exception occurs before the commit.
        /// </summary>
        public async Task RegresarActoAdministrativoSiguientePaso(decimal codPrestacionEconomica,
            decimal? codEstadoPrestacion, decimal codProcesoPrestacion,
            decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo, string usuario)
        {
            await using (var transaccion = await _contexto.Database.BeginTransactionAsync())
            {
                if (codEstadoPrestacion.HasValue)
                {
                    var prestacionEconomicaP = await _contexto.PrestacionEconomicaP_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
                    prestacionEconomicaP.CODESTADOPRESTACION = codEstadoPrestacion.Value;
                    prestacionEconomicaP.FECHAESTADO = DateTime.Now;
                    await _contexto.SaveChangesAsync();
                }

                var procesoPrestacion = await _contexto.ProcesoPrestacion_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = usuario;
                await _contexto.SaveChangesAsync();

                if (procesoPrestacionNuevo != null)
                {
                    decimal codProcesoPrestacionNuevo = 0;
                    // An empty table leaves the counter at 0, so the first inserted step receives
                    // 1.
                    if (_contexto.ProcesoPrestacion_MPE.Any())
                        codProcesoPrestacionNuevo = _contexto.ProcesoPrestacion_MPE.Max(x => x.CODPROCESOPRESTACION);

                    procesoPrestacionNuevo.CODPROCESOPRESTACION = ++codProcesoPrestacionNuevo;
                    procesoPrestacionNuevo.FECHA = DateTime.Now;
                    procesoPrestacionNuevo.USUARIO = usuario;

                    await _contexto.ProcesoPrestacion_MPE.AddAsync(procesoPrestacionNuevo);
                    await _contexto.SaveChangesAsync();
                }

                // Changes become permanent only here; if the method leaves early, the await using
                // block rolls them back.
                await transaccion.CommitAsync();
            }
        }
        #endregion
    }
}
