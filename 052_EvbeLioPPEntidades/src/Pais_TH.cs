/*
 * Holds a country keyed by decimal CODPAIS, with its name and NACIONALIDAD text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Pais_TH
    {
        [Key]
        public decimal CODPAIS { get; set; }

        public string PAIS { get; set; }
        public string NACIONALIDAD { get; set; }
    }
}
