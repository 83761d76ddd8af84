/*
 * Reads and inserts prestacion adjustment records through a BDContextoPrestacionesEconomicas
 * opened on the given Motor. Reads and default inserts use one context that lives as long as the
 * instance. CrearGestionarAjuste instead opens its own context and transaction, passes that
 * context to Insertar, and commits only after SaveChanges returns.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.PE.BD
{
    public class PrestacionAjusteBD : BaseBD
    {
        BDContextoPrestacionesEconomicas _contexto;

        public PrestacionAjusteBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(Motor);
        }
        /// <summary>
        /// The owned context is disposed only on explicit disposal, but the field is cleared either
        /// way, so any later call fails with a null reference instead of using a disposed context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
               
            }
            _contexto = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns the first adjustment for the prestacion code, or null when there is none. A
        /// caller can pass a context to read inside its own transaction.
        /// </summary>
        public PrestacionAjuste_MPE Seleccionar(decimal codPrestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;
            return contexto.PrestacionAjuste_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
        public List<MotivoAjuste_MPE> SeleccionarMotivoAjuste()
        {
            return _contexto.MotivoAjuste_MPE.ToList();
        }
       
        /// <summary>
        /// If Insertar throws, Commit is never reached and the transaction is disposed uncommitted.
        /// </summary>
        public void CrearGestionarAjuste(PrestacionAjuste_MPE prestacionAjuste) 
        {
            using (BDContextoPrestacionesEconomicas contexto = new BDContextoPrestacionesEconomicas(Motor))
            using (DbContextTransaction transaccion = contexto.Database.BeginTransaction())
            {
                Insertar(prestacionAjuste, contexto);
                transaccion.Commit();
            }
        }
        /// <summary>
        /// SaveChanges runs right after Add. Without a context argument it saves on the shared
        /// context, which also writes any other pending changes tracked there.
        /// </summary>
        public void Insertar(PrestacionAjuste_MPE prestacionAjuste, BDContextoPrestacionesEconomicas contexto = null) 
        {
            if (contexto == null) contexto = _contexto;
            contexto.PrestacionAjuste_MPE.Add(prestacionAjuste);
            contexto.SaveChanges();
        }
    }
}
