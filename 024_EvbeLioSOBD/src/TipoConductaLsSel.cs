/*
 * Lists SEGUIMIENTOCONDUCTATIPO_TSS rows by CODCONDUCTATIPO and TIPO, unfiltered; ConductaLsSel
 * filters on one of these codes.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoConductaLsSel : LsSel
    {
        public TipoConductaLsSel(Motor motor, bool bAgregarSeleccionar) 
            : base(motor, "SEGUIMIENTOCONDUCTATIPO_TSS", "CODCONDUCTATIPO", "TIPO", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
