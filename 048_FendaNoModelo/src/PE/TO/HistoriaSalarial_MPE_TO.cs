/*
 * Holds one concept value for a CODPRESTACIONECONOMICA over a FECHAINI–FECHAFIN span, with grade,
 * concept code and name, and type labels. Only BASICO is nullable; both dates are required.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class HistoriaSalarial_MPE_TO
    {
        public decimal CODHISTORIASALARIAL { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal? BASICO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public string TIPO { get; set; }
    }
}
