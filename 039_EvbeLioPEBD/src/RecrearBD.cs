/*
 * Creates a prestaciones económicas database context from the engine when built and disposes it,
 * together with the base resources, in Dispose.
 */
using System.Data.Entity;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;

namespace EvbeLio.PE.BD
{
  public class RecrearBD : BaseBD
  {
    BDContextoPrestacionesEconomicas _PEContexto;
    public RecrearBD(Motor MotorBD) : base(MotorBD)
    {

      _PEContexto = new BDContextoPrestacionesEconomicas(this.Motor);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        _PEContexto.Dispose();
      }

      _PEContexto = null;
      base.Dispose(disposing);
    }
  }
}
