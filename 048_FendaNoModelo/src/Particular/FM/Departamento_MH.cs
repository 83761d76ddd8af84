/*
 * Stores a department row: a decimal key and its name, which is null until assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    //================ DEPARTAMENTO ================//
    public class Departamento_MH
    {
        public decimal CODDEPARTAMENTO { get; set; } //PK
        public string DEPARTAMENTO { get; set; }
    }
}
