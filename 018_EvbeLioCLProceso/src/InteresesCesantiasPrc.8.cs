using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
    }
}
