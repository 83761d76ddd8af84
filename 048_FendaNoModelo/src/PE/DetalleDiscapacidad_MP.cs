using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Disability detail of an LQS affiliate; NovedadBD closes the active ones (state 1 to 2) on a withdrawal.
    /// </summary>
    public class DetalleDiscapacidad_MP
    {
        [Key]
        public decimal CODDETALLEDISCAPACIDAD { get; set; }
        public decimal CODAFILIADO { get; set; }
        public decimal CODESTADO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
