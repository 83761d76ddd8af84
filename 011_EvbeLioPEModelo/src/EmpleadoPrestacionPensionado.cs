using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class EmpleadoPrestacionPensionado
    {
        /// <summary>
        /// [Required] on this decimal always passes. Only NumeroDocumento can fail, when it is null
        /// or empty.
        /// </summary>
        [Required]
        [Display(Name = "TipoDocumento", ResourceType = typeof(CO.Recursos.General.General_Resources))]
        public decimal CodTipoDocumento { get; set; }
        /// <summary>
        /// Texto: Numero del documento (Fisico o electronico) de identidad del empleado docente.
        /// </summary>
        [Required]
        [Display(Name = "NumeroDocumento", ResourceType = typeof(CO.Recursos.General.General_Resources))]
        public string NumeroDocumento { get; set; }
    }
}
