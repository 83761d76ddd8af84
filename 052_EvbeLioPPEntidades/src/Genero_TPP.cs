/*
 * Holds a gender option whose decimal key matches Empleado_TPP.CODGENEROEMPLEADO, and its name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Genero_TPP
    {
        [Key]
        public decimal CODGENEROEMPLEADO { get; set; }
        public string GENEROEMPLEADO { get; set; }
    }
}
