/*
 * Configures LsSel with table CLASIFICACIONPELIGROSTIPO_TSS, columns CODCLASIFICACION and VALOR,
 * and the caller's condition; the caller's flag then sets AgregarSeleccionar.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class AccionesPreventivasCategoriaLsSel : LsSel
    {
        public AccionesPreventivasCategoriaLsSel( Motor motor, bool bAgregarSeleccionar, string Condicion )
            : base( motor, "CLASIFICACIONPELIGROSTIPO_TSS", "CODCLASIFICACION", "VALOR", Condicion, "", false ) 
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
