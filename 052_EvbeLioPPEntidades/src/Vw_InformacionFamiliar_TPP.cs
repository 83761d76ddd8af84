/*
 * Holds one relative of an employee as public get/set properties; nothing here computes or checks
 * a value.
 */
using System;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Familiares de un empleado (vista).
    /// </summary>
    public class Vw_InformacionFamiliar_TPP
    {
        /// <summary>
        /// CODEMPLEADO is a decimal that starts at 0 if never set.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }

        public string TIPODOCUMENTO { get; set; }

        public string NUMDOCUMENTO { get; set; }

        /// <summary>
        /// The birth date is nullable, so an unknown date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }

        public string PARENTESCO { get; set; }

        public string RESIDENCIA { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public string CORREO { get; set; }
    }
}
