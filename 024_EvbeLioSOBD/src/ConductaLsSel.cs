/*
 * Lists SEGUIMIENTOCONDUCTA_TSS rows of one type, filtering CODCONDUCTATIPO on the CodTipo value
 * after it passes through Motor.Sql.Cadena.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ConductaLsSel : LsSel
    {
        public ConductaLsSel(Motor motor, bool bAgregarSeleccionar, string CodTipo)
            : base(motor, "SEGUIMIENTOCONDUCTA_TSS", "CODCONDUCTA", "CONDUCTA", "CODCONDUCTATIPO=" + motor.Sql.Cadena(CodTipo), "CONDUCTA", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
