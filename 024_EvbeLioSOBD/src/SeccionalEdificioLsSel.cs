/*
 * Lists CENTROTRABAJO_TSS rows by CODCENTROTRABAJO and CENTROTRABAJO, using the caller's Condicion
 * unchanged as the filter.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class SeccionalEdificioLsSel : LsSel
    {
        public SeccionalEdificioLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "CENTROTRABAJO_TSS", "CODCENTROTRABAJO", "CENTROTRABAJO", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
