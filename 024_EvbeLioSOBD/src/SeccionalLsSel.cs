/*
 * Lists SECCIONAL_TSS rows by CODSECCIONAL and SECCIONAL through the base constructor form without
 * a filter.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class SeccionalLsSel : LsSel
    {
        public SeccionalLsSel(Motor motor, bool bAgregarSeleccionar)
            : base(motor, "SECCIONAL_TSS", "CODSECCIONAL", "SECCIONAL", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
