/*
 * Lists the DIAGNOSTICOITEM_TSS row whose CODITEM equals codItem, passed through Motor.Sql.Cadena,
 * with the Orden column as the further argument.
 */
using EVROLIN.HG.BD;
using System;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresItemTotalLsSel : LsSel
    {
        public EvaluacionEstandaresItemTotalLsSel(Motor motor, bool bAgregarSeleccionar, String codItem)
            : base(motor, "DIAGNOSTICOITEM_TSS", "CODITEM", "NOMBREITEM", " CODITEM = " + motor.Sql.Cadena(codItem), " Orden", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
