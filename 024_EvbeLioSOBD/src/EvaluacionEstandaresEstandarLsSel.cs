/*
 * Lists DIAGNOSTICOESTANDAR_TSS rows of one cycle, filtering CODCICLO on the value from
 * Motor.Sql.Cadena and passing the Orden column as the further argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresEstandarLsSel : LsSel
    {
        public EvaluacionEstandaresEstandarLsSel(Motor motor, bool bAgregarSeleccionar, string codCiclo)
            : base(motor, "DIAGNOSTICOESTANDAR_TSS", "CODESTANDAR", "NOMBREESTANDAR", " CODCICLO = " + motor.Sql.Cadena(codCiclo), " Orden", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
