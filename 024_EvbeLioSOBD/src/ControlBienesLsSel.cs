/*
 * Lists ADQUISICIONBIENESOP_TSS rows by CODOPCION and VALOR, using the caller's Condicion
 * unchanged as the filter and an empty trailing argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ControlBienesLsSel : LsSel
    {
        public ControlBienesLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "ADQUISICIONBIENESOP_TSS", "CODOPCION", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
