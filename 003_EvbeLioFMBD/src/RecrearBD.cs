/*
 * Holds an FMContexto built from the Motor given to the constructor and disposes it with the
 * instance. It has no members beyond construction and disposal.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.SS.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD.Contexto;
using System.Data.Entity;

namespace EvbeLio.FM.BD
{
    public class RecrearBD : BaseBD
    {
        FMContexto _FMContexto = null;

        public RecrearBD(Motor MotorBD): base(MotorBD)
        {
            _FMContexto = new FMContexto(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FMContexto.Dispose();
            }
            _FMContexto = null;
            base.Dispose(disposing);
        }
    }
}
