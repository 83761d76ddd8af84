using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class IndicadoresParametrosLsSel : LsSel
    {
        /// <summary>
        /// Configures LsSel with table INDICADORESPARAMETRO_TSS, columns CODREGISTRO and VALOR, and
        /// the caller's condition and AgregarSeleccionar flag.
        /// </summary>
        public IndicadoresParametrosLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "INDICADORESPARAMETRO_TSS", "CODREGISTRO", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
