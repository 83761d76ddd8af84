/*
 * Plain data holder with certifier and employer identifiers and names, a required entry date and
 * an optional exit date.
 */
using System;

namespace EvbeLio.PP.Modelo.Cetil.Dto
{
    public class DtoAgregarEmpleador
    {
        public string NitCertificador { get; set; }
        public string NitEmpleador { get; set; }
        public string NombreCertificador { get; set; }
        public string NombreEmpleador { get; set; }
        public DateTime FechaIngreso { get; set; }
        /// <summary>
        /// Null means no exit date; FechaIngreso cannot be null and reads as DateTime.MinValue if
        /// never set.
        /// </summary>
        public DateTime? FechaRetiro { get; set; }
    }
}
