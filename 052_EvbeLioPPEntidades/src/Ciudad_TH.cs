/*
 * Holds a city with a decimal key, the code of its department, its name and a decimal alternate
 * code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Ciudad_TH
    {
        [Key]
        public decimal CodCiudad { get; set; }
        public decimal CodDepartamento { get; set; }
        public string Ciudad { get; set; }
        public decimal CodAlterno { get; set; }
    }
}
