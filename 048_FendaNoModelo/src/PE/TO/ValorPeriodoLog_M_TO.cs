/*
 * FechaIniLiq and FechaFinLiq are strings. Both lists start null and must be assigned before use,
 * and Resultado holds the decimal outcome.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class ValorPeriodoLog_M_TO
    {
        public string FechaIniLiq { get; set; }
        public string FechaFinLiq { get; set; }
        public List<string> ValorConceptoLista { get; set; }
        public List<string> ValorPeriodoLista { get; set; }
        public decimal Resultado { get; set; }
    }
}
