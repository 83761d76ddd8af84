/*
 * Configures LsSel with table EMPRESA_TPP, columns CODEMPRESA and EMPRESA, and the caller's
 * condition and AgregarSeleccionar flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class SeccionalesLsSel : LsSel
    {
        public SeccionalesLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "EMPRESA_TPP", "CODEMPRESA", "EMPRESA", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
