/*
 * Lists DIAGNOSTICOCRITERIO_TSS rows of one standard: the CODESTANDAR filter is built through
 * Motor.Sql.Cadena, and the Orden column is passed as the further argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresCriterioLsSel : LsSel
    {
        public EvaluacionEstandaresCriterioLsSel(Motor motor, bool bAgregarSeleccionar, string codeEstandar)
            : base(motor, "DIAGNOSTICOCRITERIO_TSS", "CODCRITERIO", "NOMBRECRITERIO", " CODESTANDAR = " + motor.Sql.Cadena(codeEstandar), " Orden", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
