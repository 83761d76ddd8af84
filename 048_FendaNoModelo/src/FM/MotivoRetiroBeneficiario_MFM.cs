using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// A MOTIVORETIROBENEFICIARIO code and name with two flags, ESFECHAEFECTIVARETIROACTUAL and
    /// ESMOTIVOFALLECIMIENTO, held as strings rather than bool.
    /// </summary>
    public class MotivoRetiroBeneficiario_MFM
    {
        public decimal CODMOTIVORETIROBENEFICIARIO { get; set; }
        public string MOTIVORETIROBENEFICIARIO { get; set; }
        public string ESFECHAEFECTIVARETIROACTUAL { get; set; }
        public string ESMOTIVOFALLECIMIENTO { get; set; }
    }
}
