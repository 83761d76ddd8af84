/*
 * Saves PrestacionConsolidada_MFM records through an FMContexto that each instance builds from its
 * Motor and disposes with itself. Insertar adds a new record and ActualizarEstado updates an
 * existing one, and each call commits at once with SaveChanges.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.SS.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.BD.Contexto;
using System.Data.Entity;
using EvbeLio.FM.Modelo;
using System.Linq.Expressions;
using EVROLIN.HG.BD;

namespace EvbeLio.FM.BD
{
    class PrestacionConsolidadaBD : BaseBD
    {
        FMContexto _contexto = null;

        public PrestacionConsolidadaBD(Motor MotorBD) : base (MotorBD) {
            _contexto = new FMContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        public void Insertar(PrestacionConsolidada_MFM modelo)
        {
            _contexto.PrestacionConsolidada_MFM.Add(modelo);
            _contexto.SaveChanges();
        }

        public void ActualizarEstado(PrestacionConsolidada_MFM modelo)
        {
            // Setting the entry to Modified attaches the record and marks every mapped property as
            // changed, so SaveChanges writes all its columns and the model passed in must carry
            // its full current values.
            _contexto.Entry(modelo).State = EntityState.Modified;
            _contexto.SaveChanges();
        }
    }
}
