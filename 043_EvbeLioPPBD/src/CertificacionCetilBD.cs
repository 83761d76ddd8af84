/*
 * Replaces and reads one employee's CETIL labor and salary history rows through an entity context
 * built from the engine given to the constructor. The update first deletes every existing row of
 * both histories for the employee. It then inserts the supplied items with a running CONSECUTIVO
 * starting at 1. All of this runs in one transaction that is committed only at the end. The two
 * query methods return the rows that this update leaves behind.
 */
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using EvbeLio.PP.Modelo.Cetil.ViewModel;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PP.BD
{
    public class CertificacionCetilBD : BaseBD
    {
        /// <summary>
        /// Owned by this instance: created in the constructor and disposed in Dispose.
        /// </summary>
        private BDContextoCertificacion _contexto;

        public CertificacionCetilBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoCertificacion(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed only on an explicit Dispose, but the field is cleared
                // either way, so later calls on this instance will fail.
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        public void ActualizarHistoriaCetil(decimal codEmpleado, HistoriaCetil data)
        {
            // An exception before Commit leaves the transaction uncommitted, and disposing it
            // rolls back the deletes and the partial inserts.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
            /* Elimino la información a ser actualizada */
            var entity1 = _contexto.CetilHistoriaLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            _contexto.CetilHistoriaLaboral_MPP.RemoveRange(entity1);
            // The deletes are saved before the inserts so the new rows, whose keys restart at 1,
            // do not collide with tracked old rows.
            _contexto.SaveChanges();

            var entity2 = _contexto.CetilHistoriaSalarial_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            _contexto.CetilHistoriaSalarial_MPP.RemoveRange(entity2);
            _contexto.SaveChanges();

            // With null data the employee's history is simply cleared, and the clearing is still
            // committed.
            if (data != null)
            {
                if (data.HistorialLaboral != null && data.HistorialLaboral.Any())
                {
                    CetilHistoriaLaboral_MPP entity;

                    // Numbering restarts for each list, so three labor items get 1, 2 and 3, and
                    // the salary items start again at 1.
                    int consecutivo = 1;

                    foreach (var item in data.HistorialLaboral)
                    {
                        entity = new CetilHistoriaLaboral_MPP
                        {
                            CODEMPLEADO = codEmpleado,
                            CONSECUTIVO = consecutivo++,
                            TIPONOVEDAD = item.TipoNovedad,
                            FECHAINI = item.FechaIni,
                            FECHAFIN = item.FechaFin,
                            NIT = item.Nit,
                            ENTIDAD = item.Entidad,
                            DIASINTERRUPCION = item.DiasInterrupcion,
                        };

                        _contexto.CetilHistoriaLaboral_MPP.Add(entity);
                        // Each row is saved on its own, all inside the same transaction.
                        _contexto.SaveChanges();
                    }
                }

                if (data.HistorialSalarial != null && data.HistorialSalarial.Any())
                {
                    CetilHistoriaSalarial_MPP entity;

                    int consecutivo = 1;

                    foreach (var item in data.HistorialSalarial)
                    {
                        entity = new CetilHistoriaSalarial_MPP
                        {
                            CODEMPLEADO = codEmpleado,
                            CONSECUTIVO = consecutivo++,
                            FECHAINI = new DateTime(item.Anio, item.Mes, 1),
                            FECHAFIN = new DateTime(item.Anio, item.Mes, DateTime.DaysInMonth(item.Anio, item.Mes)),
                            CODFACTOR = item.CodFactor,
                            FACTOR = item.Factor,
                            VALOR = item.Valor,
                        };

                        _contexto.CetilHistoriaSalarial_MPP.Add(entity);
                        _contexto.SaveChanges();
                    }
                }
            }
            transaccion.Commit();
            }
        }

        /// <summary>
        /// Rows come back in whatever order the store returns them, and the list is empty when the
        /// employee has none.
        /// </summary>
        public List<CetilHistoriaLaboral_MPP> ConsultarHistoriaLaboralCetil(decimal codEmpleado)
        {
            return _contexto.CetilHistoriaLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
        public List<CetilHistoriaSalarial_MPP> ConsultarHistoriaSalarialCetil(decimal codEmpleado)
        {
            return _contexto.CetilHistoriaSalarial_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
    }
}
