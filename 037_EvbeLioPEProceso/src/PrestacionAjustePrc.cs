/*
 * Reads and records adjustments of an economic benefit through PrestacionAjusteBD. The field
 * instance serves the adjustment-reason list, while Seleccionar and CrearGestionarAjuste each open
 * and dispose their own BD object per call. CrearGestionarAjuste copies the view model into a
 * PrestacionAjuste_MPE before saving.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Proceso
{
    public class PrestacionAjustePrc : BasePrc
    {
        private PrestacionAjusteBD _prestacionAjusteBD;

        public PrestacionAjustePrc(Motor MotorBD)
            : base(MotorBD)
        {
            _prestacionAjusteBD = new PrestacionAjusteBD(this.Motor);
        }

        /// <summary>
        /// The BD object is disposed only on explicit disposal; the reference is cleared either
        /// way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionAjusteBD.Dispose();
            }
            _prestacionAjusteBD = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Seleccionar detalles de un ajuste
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        public PrestacionAjuste_MPE Seleccionar(decimal codPrestacionEconomica)
        { 
            // This BD instance lives only for this call and is released once the result is
            // returned.
            using (PrestacionAjusteBD prestacionAjusteBD = new PrestacionAjusteBD(this.Motor))
            {
                return prestacionAjusteBD.Seleccionar(codPrestacionEconomica, null);
            }            
        }


        
        /// <summary>
        /// Seleccionar el/los motivos de ajuste
        /// </summary>
        /// <returns></returns>
        public List<MotivoAjuste_MPE> SeleccionarMotivoAjuste()
        {
            return _prestacionAjusteBD.SeleccionarMotivoAjuste();
        }


        /// <summary>
        /// A relizar la operación gestionar ajuste
        /// </summary>
        /// <param name="gestionaAjuste"></param>
        public void CrearGestionarAjuste(GestionarAjusteViewModel gestionaAjuste)
        {
            using (PrestacionAjusteBD prestacionAjusteBD = new PrestacionAjusteBD(this.Motor))
            {
                PrestacionAjuste_MPE pAjuste = new PrestacionAjuste_MPE();
                pAjuste.CODPRESTACIONECONOMICA = gestionaAjuste.CodPrestacionEconomica;
                // A reference code of 0 means no referenced benefit, and the property then keeps
                // its default.
                if (gestionaAjuste.CodPrestacionEconomicaRef != 0)
                {
                    pAjuste.CODPRESTACIONECONOMICAREF = gestionaAjuste.CodPrestacionEconomicaRef;
                }
                pAjuste.NUMERORADICADO = gestionaAjuste.NumRadicacion;
                // Convert.ToDateTime converts FechaRadicacion; a value it cannot convert throws
                // before anything is saved.
                pAjuste.FECHARADICADO = Convert.ToDateTime(gestionaAjuste.FechaRadicacion);
                pAjuste.CODMOTIVOAJUSTE = gestionaAjuste.CodMotivoAjuste;
                pAjuste.MOTIVOAJUSTE = gestionaAjuste.DescripcionMotivo;

                // The filled model is saved with one call on the per-call BD object.
                prestacionAjusteBD.CrearGestionarAjuste(pAjuste);
            }
        }
    }
}
