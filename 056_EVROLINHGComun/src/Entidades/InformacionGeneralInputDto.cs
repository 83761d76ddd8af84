/*
 * Holds generation date-time, PeriodoNomina and TipoMoneda, all required text. TRM is the only
 * optional field and may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class InformacionGeneralInputDto
    {
        [Required]
        public string FechaHoraGen { get; set; }
        [Required]
        public string PeriodoNomina { get; set; }
        [Required]
        public string TipoMoneda { get; set; }
        public string TRM { get; set; }
    }
}
