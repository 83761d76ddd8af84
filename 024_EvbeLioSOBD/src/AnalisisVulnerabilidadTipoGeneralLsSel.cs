/*
 * Configures LsSel with table ANVULNERABILIDADPARAMETRO_TSS, columns CODREGISTRO and VALOR, and
 * the caller's condition; the caller's flag then sets AgregarSeleccionar.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class AnalisisVulnerabilidadTipoGeneralLsSel : LsSel
    {
        public AnalisisVulnerabilidadTipoGeneralLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "ANVULNERABILIDADPARAMETRO_TSS", "CODREGISTRO", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
