/*
 * Describes the worker on a payroll document: type and subtype, AltoRiesgoPension, identity
 * document, names, workplace, SalarioIntegral, contract type and salary. Every field except
 * CodigoTrabajador and CorreoTrabajador carries [Required]. AltoRiesgoPension and SalarioIntegral
 * are text, not bool, so their accepted values are set outside this class.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class TrabajadorInputDto 
    { 
        [Required]
        public string TipoTrabajador { get; set; }
        [Required]
        public string SubTipoTrabajador { get; set; }
        [Required]
        public string AltoRiesgoPension { get; set; }
        [Required]
        public string TipoDocumento { get; set; }
        [Required]
        public string NumeroDocumento { get; set; }
        [Required]
        public string PrimerApellido { get; set; }
        /// <summary>
        /// SegundoApellido and OtrosNombres are required too, so an empty or whitespace value fails
        /// DataAnnotations validation. In EmpleadorInputDto the name fields are optional.
        /// </summary>
        [Required]
        public string SegundoApellido { get; set; }
        [Required]
        public string PrimerNombre { get; set; }
        [Required]
        public string OtrosNombres { get; set; }
        [Required]
        public string LugarTrabajoPais { get; set; }
        [Required]
        public string LugarTrabajoDepartamentoEstado { get; set; }
        [Required]
        public string LugarTrabajoMunicipioCiudad { get; set; }
        [Required]
        public string LugarTrabajoDireccion { get; set; }
        [Required]
        public string SalarioIntegral { get; set; }
        [Required]
        public string TipoContrato { get; set; }
        [Required]
        public string Sueldo { get; set; }
        /// <summary>
        /// The only two optional fields, so either may be null.
        /// </summary>
        public string CodigoTrabajador { get; set; }
        public string CorreoTrabajador { get; set; }
    }
}
