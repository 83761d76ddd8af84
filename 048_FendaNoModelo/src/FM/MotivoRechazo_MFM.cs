using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Rejection reason recorded for one change request (NovedadBD.GuardarMotivoRechazo).
    /// </summary>
    public class MotivoRechazo_MFM
    {
        [Key]
        public decimal CODMOTIVORECHAZO { get; set; }
        public decimal? CODTIPODEVRECHMOTIVO { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public string DESMOTIVO { get; set; }
    }
}
