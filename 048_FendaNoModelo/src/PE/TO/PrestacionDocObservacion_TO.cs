/*
 * Holds one observation on a prestacion document, with a non-nullable Fecha that reads
 * DateTime.MinValue if never set and a Usuario string.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocObservacion_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
}
