/*
 * Links a CODNOVPERIODICA to a pension vinculación number and a state code.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadVinculacionPension_MFM
    {
        public decimal CODNOVPERIODICA { get; set; }
        public decimal NUMVINCULACIONPENSION { get; set; }
        public decimal CODNOVEDADVINCULACIONESTADO { get; set; }
    }
}
