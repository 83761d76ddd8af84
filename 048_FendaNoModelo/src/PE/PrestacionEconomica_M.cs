using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar los tramites de prestacion
    /// </summary>
    public class PrestacionEconomica_M
    {
        /// <summary>
        /// Información de la prestación económica
        /// </summary>
        public PrestacionEconomica_MPE PrestacionEconomica { get; set; }
        /// <summary>
        /// Información básica del tipo de la prestación económica
        /// </summary>
        public TipoPrestacion_MPE TipoPrestacion { get; set; }

        /// <summary>
        /// Información básica del estado de la prestación económica
        /// </summary>
        public EstadoPrestacion_MPE EstadoPrestacion { get; set; }
        /// <summary>
        /// Información de la respuesta de la prestación económica
        /// </summary>
        public RespuestaPrestacion_MPE RespuestaPrestacion { get; set; }
        /// <summary>
        /// Información de la entidad de la prestación económica
        /// </summary>
        public Entidad_MH Entidad { get; set; }
    }
}
