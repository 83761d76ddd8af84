/*
 * Carries a withdrawal for one prestación económica: its code, a decimal motive code, free-text
 * observations and a string DesistirParte1.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class DesistirViewModel_TO
    {
        public decimal CodPrestacionEconomica { get; set; }

        public decimal CodMotivoDesistimiento { get; set; }

        public string ObsDesistimiento { get; set; }

        public string DesistirParte1 { get; set; }
    }
}
