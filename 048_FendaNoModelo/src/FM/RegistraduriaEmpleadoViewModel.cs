/*
 * Identity details for one document: Nombre1, Nombre2, Apellido1 and Apellido2, birth and issue
 * dates, city, country, Genero and document validity.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class RegistraduriaEmpleadoViewModel
    {
        public decimal CodTipoDocumento { get; set; }
        /// <summary>
        /// NumeroDocumento is a decimal here but a string in RegistraduriaMasivoRespuestaItem.
        /// </summary>
        public decimal NumeroDocumento { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public decimal CodCiudad { get; set; }
        public string Ciudad { get; set; }
        public DateTime FechaExpedicion { get; set; }
        public decimal CodPais { get; set; }
        public string Pais { get; set; }
        public string Genero { get; set; }
        /// <summary>
        /// EsDocumentoVigente is a string flag; FechaPerdidaVigenciaDocumento is the only nullable
        /// date.
        /// </summary>
        public string EsDocumentoVigente { get; set; }
        public DateTime? FechaPerdidaVigenciaDocumento { get; set; }
        public DateTime FechaReporte { get; set; }

        public bool InteroperacionRealizada { get; set; }
    }
}
