/*
 * Reads, adds and deletes work-history rows for one economic-benefit code through Entity
 * Framework. The constructor builds a single context that every method shares and that Dispose
 * releases. Eliminar calls Seleccionar to load the rows it removes, so they are already tracked by
 * the same context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using LinqKit;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using FendaNo.Modelo.Particular.PE;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.BD
{
    public class HistoriaLaboralBD : BaseBD
    {
        #region Propiedades Privadas
        private BDContextoPrestacionesEconomicas _contexto;
        #endregion

        #region Constructor
        public HistoriaLaboralBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(Motor);
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;

            base.Dispose(disposing);
        }

        #region Metodos Publicos

        public List<HistoriaLaboral_MPE> Seleccionar(decimal codPrestacionEconomica)
        {
            // Returns the rows in ascending FECHAINI order, or an empty list when no row has the
            // code.
            var historiaLaboral = _contexto.HistoriaLaboral_MPE.
                Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).
                OrderBy(x => x.FECHAINI).
                ToList();

            return historiaLaboral;

        }

        public void Insertar(HistoriaLaboral_MPE historiaLaboral)
        {
            _contexto.HistoriaLaboral_MPE.Add(historiaLaboral);
            // SaveChanges runs on every call, so each insert is committed on its own.
            _contexto.SaveChanges();
        }

        public void Eliminar(decimal codPrestacionEconomica)
        {
            // With no matching rows, RemoveRange gets an empty list and SaveChanges writes
            // nothing.
            var historiaLaboral = Seleccionar(codPrestacionEconomica);
            _contexto.HistoriaLaboral_MPE.RemoveRange(historiaLaboral);
            _contexto.SaveChanges();
        }


        #endregion
    }
}
