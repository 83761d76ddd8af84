using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Complementarity type catalogue (PrestacionEconomicaBD.SeleccionarAsync keeps the details whose type it lists).
    /// </summary>
    public class ComplementariedadPrestacion_M
    {
        [Key]
        public decimal CodComplenetariedad { get; set; }
    }
}
