/*
 * Reads FM report data through Entity Framework contexts taken from a Motor at construction.
 * Generic list methods query any entity set of the particular context, optionally filtered, while
 * ObtenerProcesoAnexoDoc reads process attachment documents from the FM context.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class ReporteRUAFArchivoBD : BaseBD, IDisposable
    {

        private bool _disposed = false;
        PEParticularContexto PEParticularContexto;
        private readonly FMContexto _FMContexto;
        private readonly PEContexto _PEContexto;
        private readonly Comun.Settings_M _settings;

        public ReporteRUAFArchivoBD(Motor motor) : base(motor)
        {
            // Contexts from the motor are never disposed by this class.
            this._FMContexto = motor.FMContexto;
            this._PEContexto = motor.PEContexto;
            this._settings = motor.Settings;
        }

        ~ReporteRUAFArchivoBD()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing, and the finalizer passes false, so
        /// the context is released only on an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    PEParticularContexto?.Dispose();
                }

                _disposed = true;
            }
        }
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            var lista = await PEParticularContexto.Set<T>().ToListAsync();

            return lista;
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            // Because Where receives an expression tree, the filter is translated and run by the
            // database.
            var lista = await PEParticularContexto.Set<T>().Where(filtro).ToListAsync();

            return lista;
        }

        //FM
        public async Task<List<ProcesoAnexoDoc_MFM>> ObtenerProcesoAnexoDoc(decimal? codProceso, string tipoAnexo)
        {
            List<ProcesoAnexoDoc_MFM> listaProcesoDoc = await _FMContexto.ProcesoAnexoDoc_MFM.Where(x => x.TIPOANEXO == tipoAnexo).ToListAsync();

            // Only the annex type filter runs in SQL. The process filter applies in memory after
            // loading, so a null codProceso returns every row of that type.
            if (codProceso != null) listaProcesoDoc = listaProcesoDoc.Where(x => x.CODPROCESO == codProceso.Value).ToList();
            return listaProcesoDoc;
        }
    }
}
