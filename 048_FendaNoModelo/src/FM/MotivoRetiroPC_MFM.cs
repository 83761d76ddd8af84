using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Same shape as MotivoRetiroBeneficiario_MFM, plus a third string flag, APLICACLAUSULA.
    /// </summary>
    public class MotivoRetiroPC_MFM
    {
        public decimal CODMOTIVORETIROPC { get; set; }
        public string MOTIVORETIROPC { get; set; }
        public string ESFECHAEFECTIVARETIROACTUAL { get; set; }
        public string ESMOTIVOFALLECIMIENTO { get; set; }
        public string APLICACLAUSULA { get; set; }
    }
}
