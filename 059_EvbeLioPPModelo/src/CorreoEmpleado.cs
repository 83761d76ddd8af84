/*
 * Pairs an employee's codes, name parts and e-mail address, and builds a display name from the
 * name parts each time it is read.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class CorreoEmpleado
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string EMAIL { get; set; }
        public string EMPLEADO { 
            get
            {
                // A null part becomes an empty string, and each part is trimmed before the parts
                // are joined with single spaces. The outer Trim clears only the ends, so "Ana",
                // null, "Ruiz", "Paz" gives "Ana  Ruiz Paz".
                return ((NOMBRE1 ?? "").Trim() + " " + (NOMBRE2 ?? "").Trim() + " " + (APELLIDO1 ?? "").Trim() + " " + (APELLIDO2 ?? "").Trim()).Trim();
            }
        }
    }
}
