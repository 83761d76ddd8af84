using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Detail row of a change request (Novedad_MFM.DETALLENOVEDAD_MFM, loaded with Include by NovedadBD).
    /// </summary>
    public class DetalleNovedad_MFM
    {
        [Key]
        public decimal CODDETALLENOVEDAD { get; set; }
        public decimal CODNOVEDAD { get; set; }
    }
}
