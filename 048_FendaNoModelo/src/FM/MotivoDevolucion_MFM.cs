using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Return reason recorded for one change request (NovedadBD.GuardarMotivoDevolucion).
    /// </summary>
    public class MotivoDevolucion_MFM
    {
        [Key]
        public decimal CODMOTIVODEVOLUCION { get; set; }
        public decimal? CODTIPODEVRECHMOTIVO { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public string DESMOTIVO { get; set; }
    }
}
