/*
 * Describes the employer of a payroll document: an optional name part plus a required tax identity
 * and location. Under DataAnnotations validation, NIT, DV, country, department, municipality and
 * address must be non-blank strings.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class EmpleadorInputDto
    {
        /// <summary>
        /// RazonSocial and the four personal-name fields carry no [Required], so either form of
        /// name may be given; nothing here enforces that one is.
        /// </summary>
        public string RazonSocial { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string PrimerNombre { get; set; }
        public string OtrosNombres { get; set; }
        [Required]
        public string NIT { get; set; }
        [Required]
        public string DV { get; set; }
        [Required]
        public string Pais { get; set; }
        [Required]
        public string DepartamentoEstado { get; set; }
        [Required]
        public string MunicipioCiudad { get; set; }
        [Required]
        public string Direccion { get; set; }
    }
}
