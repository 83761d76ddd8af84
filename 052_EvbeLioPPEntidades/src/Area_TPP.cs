/*
 * Holds an area row keyed by a decimal CODAREA, with its name and a PREFIJOCUENTA string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Area_TPP
    {
        [Key]
        public decimal CODAREA { get; set; }
        public string AREA { get; set; }
        public string PREFIJOCUENTA { get; set; }
    }
}
