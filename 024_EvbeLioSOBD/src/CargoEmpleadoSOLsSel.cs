/*
 * Configures LsSel over VINCULACIONDET_VIPP with column expressions that concatenate cargo and
 * centro de costo, choosing the concatenation operator from the database type.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class CargoEmpleadoSOLsSel : LsSel
    {
        public CargoEmpleadoSOLsSel(Motor motor, bool bAgregarSeleccionar, string Condicion)
            : base(motor, "VINCULACIONDET_VIPP", "codcargo" + (motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "||" : "+") + "'|'" + (motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " || " : " + ") + "CODCENTROCOSTO", "CARGO " + (motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " || " : " + ") + " ' | ' " + (motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " || " : " + ") + " CENTROCOSTO", Condicion, "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
