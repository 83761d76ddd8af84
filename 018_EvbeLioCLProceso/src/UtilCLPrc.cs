/*
 * Adds nothing to BasePrc. It only hands the Motor to the base constructor.
 */
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public class UtilCLPrc : BasePrc
    {
        public UtilCLPrc(Motor Motor)
            : base(Motor)
        {

        }
    }
}
