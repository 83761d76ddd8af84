/*
 * Configures LsSel with table ACCIDENTETRABAJOPARAMETRO_TSS, columns CODREGISTRO and VALOR, and
 * the caller's condition; the caller's flag then sets AgregarSeleccionar.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InspeccionSeguridadTipoGeneralLsSel : LsSel
    {
        public InspeccionSeguridadTipoGeneralLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "ACCIDENTETRABAJOPARAMETRO_TSS", "CODREGISTRO", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
