using FendaNo.BD.Contexto;
using System;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Context and disposal of PrestacionEconomicaEntidadBD (its main file, PrestacionEconomicaEntidadBD.cs, is of
    /// another version and stays out of the build).
    /// </summary>
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        private Boolean _disposed;
        private PEParticularContexto _contexto;

        public PrestacionEconomicaEntidadBD(Motor motor, PEParticularContexto contexto) : base(motor) { _contexto = contexto; }

        ~PrestacionEconomicaEntidadBD() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing) { _contexto.Dispose(); }
                _disposed = true;
            }
        }
    }
}
