/*
 * Employee read model that holds the name both as separate parts (two given names and two
 * surnames) and as the combined NOMBRES, APELLIDOS and EMPLEADO strings. No code here keeps the
 * combined fields in step with the parts.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class Empleado_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }

        public string NUMDOCUMENTO { get; set; }

        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string EMPLEADO { get; set; }
    }
}
