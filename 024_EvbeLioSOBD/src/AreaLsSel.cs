/*
 * Configures LsSel with table AREAMATRIZPRELIGRO_TSS, passing AREA for both column arguments, plus
 * the caller's condition and AgregarSeleccionar flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class AreaLsSel : LsSel
    {
        public AreaLsSel( Motor motor, bool bAgregarSeleccionar, string Condicion )
            : base( motor, "AREAMATRIZPRELIGRO_TSS", "AREA", "AREA", Condicion, "", false ) 
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
