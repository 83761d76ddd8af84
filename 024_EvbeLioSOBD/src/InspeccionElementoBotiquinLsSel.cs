/*
 * Lists elements by joining INSPECCIONBOTIQUINELE_TSS to INSPECCIONBOTIQUINELEDET_TSS; Condicion
 * is appended as given after the join predicate and AND, so it must be a complete expression.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InspeccionElementoBotiquinLsSel : LsSel
    {
        public InspeccionElementoBotiquinLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "INSPECCIONBOTIQUINELE_TSS t1, INSPECCIONBOTIQUINELEDET_TSS t2", "t2.CODREGISTRO", "t1.ELEMENTO", "t1.CODREGISTRO = t2.CODELEMENTO AND" +" "+Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
