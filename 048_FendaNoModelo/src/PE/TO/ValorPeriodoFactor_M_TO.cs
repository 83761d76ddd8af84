/*
 * Holds per-period working values for a factor: dates, Dias and DiasValidos, Valor30, the fraction
 * value, base value, ValorConIPC and final value, an Extendido counter, and the original dates and
 * value.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ValorPeriodoFactor_M_TO
    {
        public DateTime FechaIni { get; set; }
        public DateTime Fecha { get; set; }
        public int Periodo { get; set; }
        public int Dias { get; set; }
        public int DiasValidos { get; set; }
        public decimal Valor30 { get; set; }
        public decimal ValorFraccion { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorConIPC { get; set; }
        public decimal ValorFinal { get; set; }
        public int Extendido { get; set; }
        public DateTime FechaIniOriginal { get; set; }
        public DateTime FechaFinOriginal { get; set; }
        public decimal ValorOriginal { get; set; }
    }
}
