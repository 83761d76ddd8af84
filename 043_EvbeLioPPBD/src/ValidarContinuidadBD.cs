/*
 * Reads company directory and benefit records through a PP context that the instance owns, and can
 * wrap work on that context in an explicit database transaction. The context is created in the
 * constructor and disposed with the object. IniciarTransaccion sets the Transaction property, and
 * either ConfirmarTransaccion or CancelarTransaccion ends and clears it, so a transaction must be
 * begun first for either call to act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD.Contexto;
using EVROLIN.HG.BD;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.PP.BD
{
    public class ValidarContinuidadBD : BaseBD
    {
        private PPContexto _contexto;

        public System.Data.Entity.DbContextTransaction Transaction { get; set; }

        public ValidarContinuidadBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PPContexto(Motor);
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

        public EmpresaDirectorio_MH TraerInfoEmpresa(decimal codEntidad) 
        {
            EmpresaDirectorio_MH info = new EmpresaDirectorio_MH();
            // Returns the first directory row with the given entity code, or null when none
            // matches, replacing the new object made above.
            var query = _contexto.EmpresaDirectorio_MH.Where(x => x.CODENTIDAD == codEntidad);
            if(query !=null)
               info = query.FirstOrDefault();
            return info;
        }

        public bool TieneCesantiasPagas(decimal codEmpleado,DateTime fechaContinuidad,DateTime fechaRetiro)
        {
            List<decimal> listEstadosPAgo = new List<decimal>()
            {
             4,5
            };
            List<decimal> listaCesantiasDefinitivas = new List<decimal>()
            {
             5,7
            };
            // Gives true only when this employee has a record with type code 5 or 7, status code 4
            // or 5, and an end date strictly between fechaRetiro and fechaContinuidad. An end date
            // equal to either bound does not count.
            PrestacionEconomica_MPE info = (PrestacionEconomica_MPE)(_contexto.PrestacionEconomica_MPE
                .Where(x => x.FECHAFIN != null && x.CODEMPLEADO == codEmpleado && listaCesantiasDefinitivas.Contains(x.CODTIPOPRESTACION)
                && listEstadosPAgo.Contains(x.CODESTADOPRESTACION) &&
                           x.FECHAFIN > fechaRetiro && x.FECHAFIN < fechaContinuidad)).FirstOrDefault()  ;
            if (info != null)
                return true;
            else
                return false;

        }

        public void IniciarTransaccion()
        {
            Transaction = _contexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // If no transaction was begun, these calls do nothing.
            Transaction?.Commit();
            Transaction?.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            Transaction?.Rollback();
            Transaction?.Dispose();
            Transaction = null;
        }
    }
}
