using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Detalle de la liquidacion (LIQUIDACIONDET_TCL) que escribe EvaluadorProPrc: borra el de una vinculacion en una nomina y
    /// proceso antes de liquidarla de nuevo, e inserta el de las novedades particionadas.
    /// </summary>
    public class EvaluadorBD : BaseBD
    {
        public EvaluadorBD(Motor MotorBD) : base(MotorBD)
        {
        }

        public void EliminarLiquidacionDet(decimal NumVinculacion, string CodNomina, int CodProceso)
        {
            using (BDContextoLiquidacion contexto = new BDContextoLiquidacion(Motor))
            {
                var detalle = contexto.LiquidacionDet_MCL.Where(x => x.NUMVINCULACION == NumVinculacion && x.CODNOMINA == CodNomina && x.CODPROCESO == CodProceso);
                contexto.LiquidacionDet_MCL.RemoveRange(detalle);
                contexto.SaveChanges();
            }
        }

        public void InsertarLiquidacionDet(LiquidacionDet_MCL Modelo)
        {
            using (BDContextoLiquidacion contexto = new BDContextoLiquidacion(Motor))
            {
                contexto.LiquidacionDet_MCL.Add(Modelo);
                contexto.SaveChanges();
            }
        }
    }
}
