/*
 * Lists DIAGNOSTICOCICLO_TSS rows by CODCICLO and NOMBRECICLO through the base constructor form
 * that takes no filter.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresCicloLsSel : LsSel
    {
        public EvaluacionEstandaresCicloLsSel(Motor motor, bool bAgregarSeleccionar)
            : base(motor, "DIAGNOSTICOCICLO_TSS", "CODCICLO", "NOMBRECICLO", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
