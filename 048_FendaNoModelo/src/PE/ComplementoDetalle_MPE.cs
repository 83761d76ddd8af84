using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Complement detail of a benefit claim, by complementarity type (PrestacionEconomicaBD.SeleccionarAsync).
    /// </summary>
    public class ComplementoDetalle_MPE
    {
        [Key]
        public decimal CODCOMPLEMENTODETALLE { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPOCOMPLEMENTARIEDAD { get; set; }
    }
}
