/*
 * A process-layer wrapper that passes work-history selects, inserts and deletes, keyed by an
 * economic-benefit code, straight to a HistoriaLaboralBD built from the base class's Motor, adding
 * no checks of its own.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;

using System.Collections.Generic;
using FendaNo.Modelo.Particular.PE;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    public class HistoriaLaboralPrc : BasePrc
    {
        #region Constructores y destructor

        private HistoriaLaboralBD _historiaLaboralBD;

        public HistoriaLaboralPrc(Motor MotorBD) : base(MotorBD)
        {
            // The data object is created once here and shared by every public method until
            // Dispose.
            _historiaLaboralBD = new HistoriaLaboralBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // The data object is disposed only on an explicit dispose; the reference is cleared in
            // both cases, so any call made afterwards throws NullReferenceException.
            if (disposing) _historiaLaboralBD.Dispose();
            _historiaLaboralBD = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Metodos Publicos

        public List<HistoriaLaboral_MPE> Seleccionar(decimal codPrestacionEconomica)
        {
            return _historiaLaboralBD.Seleccionar(codPrestacionEconomica);
        }

        public void Insertar(HistoriaLaboral_MPE historiaLaboral)
        {
            _historiaLaboralBD.Insertar(historiaLaboral);
        }

        public void Eliminar(decimal codPrestacionEconomica)
        {
            _historiaLaboralBD.Eliminar(codPrestacionEconomica);
        }

        #endregion
    }
}
