/*
 * Holds a civil status whose decimal key matches Empleado_TPP.CODESTADOCIVIL, and its name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class EstadoCivil_TPP
    {
        [Key]
        public decimal CODESTADOCIVIL { get; set; }
        public string ESTADOCIVIL { get; set; }
    }
}
