/*
 * Holds an employee's identification data: names, document type and number, birth date and contact
 * fields; FECHANACIMIENTO reads as DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class ValidacionEmpleado_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public DateTime FECHANACIMIENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
    }
}
