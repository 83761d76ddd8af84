/*
 * Stores, reads, checks and deletes an employee's Cetil labour and salary history rows through one
 * context built from the engine given to the constructor. CargarHistoriaLaboralCetil writes both
 * lists inside one transaction, while each delete method saves on its own, so removing both
 * histories takes two calls. Every query filters on CODEMPLEADO.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using System;
using System.Data;
using System.Linq;

namespace EvbeLio.PP.BD
{
    public class HistoriaLaboralCetilBD : BaseBD
    {
        /// <summary>
        /// Shared by every method and set to null in Dispose, so any call made after disposal fails
        /// on this field.
        /// </summary>
        private BDContextoCertificacion _contexto;

        public HistoriaLaboralCetilBD(Motor MotorBD)
         : base(MotorBD)
        {
            _contexto = new BDContextoCertificacion(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the disposing path releases the context; the field is cleared either way before
            // the base class runs.
            if (disposing) _contexto.Dispose();

            _contexto = null;

            base.Dispose(disposing);
        }

        public void CargarHistoriaLaboralCetil(CetilHistorias_M cetilHistorias)
        {
            // Each item is saved as soon as it is added, but within this transaction; if any
            // insert throws, Commit is skipped and the rows saved so far stay uncommitted.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // A null argument or empty lists still reach Commit, which then commits nothing.
                if (cetilHistorias != null)
                {
                    if (cetilHistorias.HistorialLaboral != null && cetilHistorias.HistorialLaboral.Count() > 0)
                    {
                        foreach (var item in cetilHistorias.HistorialLaboral)
                        {
                              InsertarLaboral(item);                            
                        }
                    }

                    // Labour rows are saved before salary rows, so a failure here also leaves the
                    // labour rows above uncommitted.
                    if (cetilHistorias.HistorialSalarial != null && cetilHistorias.HistorialSalarial.Count() > 0)
                    {
                        foreach (var  item in cetilHistorias.HistorialSalarial)
                        {
                            InsertarSalarial(item);                            
                        }
                    }
                }
                
                transaccion.Commit();
            }
        }

        private void InsertarLaboral(CetilHistoriaLaboral_MPP modelo)
        {
            _contexto.CetilHistoriaLaboral_MPP.Add(modelo);
            _contexto.SaveChanges();
        }

        private void InsertarSalarial(CetilHistoriaSalarial_MPP modelo)
        {
            _contexto.CetilHistoriaSalarial_MPP.Add(modelo);
            _contexto.SaveChanges();
        }

        public CetilHistorias_M ConsultarHistoriaLaboralCetil(decimal codEmpleado)
        {
            // ToList runs both queries here, so each list is empty rather than null when the
            // employee has no rows.
            var modelo = new CetilHistorias_M
            {
                HistorialLaboral = _contexto.CetilHistoriaLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList(),
                HistorialSalarial = _contexto.CetilHistoriaSalarial_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList()
            };
            return modelo;
        }

        public void EliminarHistoriaLaboralCetil(decimal codEmpleado)
        {
            // Matching rows are loaded first so RemoveRange can mark them; with no matches
            // SaveChanges has nothing to delete.
            var lista = _contexto.CetilHistoriaLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            _contexto.CetilHistoriaLaboral_MPP.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        public void EliminarHistoriaSalarialCetil(decimal codEmpleado)
        {
            var lista = _contexto.CetilHistoriaSalarial_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            _contexto.CetilHistoriaSalarial_MPP.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        public bool ExisteHistoriaLaboralCetil(decimal codEmpleado)
        {
            // Any asks the database whether a matching row exists without loading the rows.
            return _contexto.CetilHistoriaLaboral_MPP.Any(x => x.CODEMPLEADO == codEmpleado);
        }

        public bool ExisteHistoriaSalarialCetil(decimal codEmpleado)
        {
            return _contexto.CetilHistoriaSalarial_MPP.Any(x => x.CODEMPLEADO == codEmpleado);
        }
    }
}
