/*
 * Holds an education level with a decimal key, its name and a decimal Jerarquia value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class NivelEducacion_TPP
    {
        [Key]
        public decimal CODNIVELEDUCACION { get; set; }
        public string NIVELEDUCACION { get; set; }
        public decimal Jerarquia { get; set; }
    }
}
