/*
 * Personal and contact data of the employee on a certification; FechaNacimiento is non-nullable
 * and defaults to DateTime.MinValue.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class CertificacionEmpleado_M
    {
        
        public string Nombres { get; set; }

        public string Apellidos { get; set; }

        public string TipoDocumento { get; set; }

        public string NumeroDocumento { get; set; }

        public DateTime FechaNacimiento { get; set; }

        public string Telefono { get; set; }

        public string Email { get; set; }

    }
}
