/*
 * Pairs a numeric CODMOTIVODESISTIMIENTO code with its MOTIVODESISTIMIENTO text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class MotivoDesistimiento_MPE_TO
    {
        public decimal CODMOTIVODESISTIMIENTO { get; set; }
        public string MOTIVODESISTIMIENTO { get; set; }
    }
}
