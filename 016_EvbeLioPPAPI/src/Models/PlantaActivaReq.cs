using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API.Models
{
    /// <summary>
    /// Only the cut-off date is required, as a dd/MM/yyyy string; the dependency and cost centre
    /// filters may be left null.
    /// </summary>
    public class PlantaActivaReq
    {
        /// <summary>
        /// Fecha de Corte a consultar
        /// </summary>
        /// <example>dd/MM/yyyy</example>
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public string FechaCorte { get; set; }
        /// <summary>
        /// Dependencia (opcional)
        /// </summary>
        public string Dependencia { get; set; }
        /// <summary>
        /// CentroCosto (opcional)
        /// </summary>
        public string CentroCosto { get; set; }
    }
}
