/*
 * Holds a department with its code, its name and the decimal code of its country.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Departamento_TH
    {
        public decimal CodDepartamento { get; set; }
        public string Departamento { get; set; }
        public decimal CodPais { get; set; }
    }
}
