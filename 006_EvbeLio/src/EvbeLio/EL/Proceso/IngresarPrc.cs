/*
 * Adds nothing to BasePrc beyond passing the Motor through.
 */
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class IngresarPrc : BasePrc
    {
        public IngresarPrc(Motor Motor) : base(Motor) { }
    }
}
