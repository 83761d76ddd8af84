/*
 * Holds a hiring level with a decimal key, its name and three string fields for fixed term, link
 * class and active state.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class NivelContratacion_TPP
    {
        [Key]
        public decimal CODNIVELCONTRATACION { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string TERMINODEFINIDO { get; set; }
        public string VINCULACIONCLASE { get; set; }
        public string ACTIVO { get; set; }
    }
}
