/*
 * Holds one employee's basic and contact data as public get/set properties, with no logic,
 * defaults or checks of its own. Whatever code fills an instance decides each value, and a
 * property it never sets stays at its default.
 */
using System;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Datos básicos y de contacto de un empleado (vista).
    /// </summary>
    public class Vw_DatosBasicosEmpleado_TPP
    {
        /// <summary>
        /// CODEMPLEADO is the only decimal member and starts at 0; every other member is a string
        /// and stays null until set.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        public string TIPODOCUMENTO { get; set; }

        public string NUMDOCUMENTO { get; set; }

        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }

        public string ESTADOEMPLEADO { get; set; }

        public string SEXO { get; set; }

        public string ESTADOCIVIL { get; set; }

        public string PROFESION { get; set; }

        public string NIVELEDUCATIVO { get; set; }

        public string CORREO { get; set; }

        public string RESIDENCIA { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public string MOVIL { get; set; }

        public string CORREOPERSONAL { get; set; }
    }
}
