/*
 * One process row for display: code, name, date, state with description, and a nullable PORC.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public class ProcesoItem
    {
        public decimal CODPROCESO { get; set; }
        public string PROCESO { get; set; }
        public DateTime FECHA { get; set; }
        public string ESTADO { get; set; }
        public string ESTADODESCRIPCION { get; set; }
        public decimal? PORC { get; set; }
    }
}
