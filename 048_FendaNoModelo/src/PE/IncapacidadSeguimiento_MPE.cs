using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Follow-up of a disability on a benefit claim (PrestacionEconomicaBD.SeleccionarAsync); PEListaBD sums its days.
    /// </summary>
    public class IncapacidadSeguimiento_MPE
    {
        [Key]
        public decimal CODINCAPACIDADSEGUIMIENTO { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal DIAS { get; set; }
    }
}
