/*
 * Configures LsSel with table PESVTIPO_TSS, columns CODREGISTRO and VALOR, and the caller's
 * condition and AgregarSeleccionar flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class PESVTipoLsSel : LsSel
    {
        public PESVTipoLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "PESVTIPO_TSS", "CODREGISTRO", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
