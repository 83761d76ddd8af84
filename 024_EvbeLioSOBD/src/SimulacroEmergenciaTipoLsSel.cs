/*
 * Configures LsSel with table SIMULACROEMERGENCIATIPO_TSS, columns CODCLASIFICACION and VALOR, and
 * the caller's condition; the caller's flag then sets AgregarSeleccionar.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class SimulacroEmergenciaTipoLsSel : LsSel
    {
        public SimulacroEmergenciaTipoLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "SIMULACROEMERGENCIATIPO_TSS", "CODCLASIFICACION", "VALOR", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
