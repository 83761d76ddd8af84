/*
 * Breaks down one period: variable value, increment, period dates, days split into Dias and
 * DiasAdicionales with DiasTotal, and the period and proportioned values. Callers fill every
 * field, since nothing here computes them.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class MesadaAtrasada_M_TO
    {
        public int Periodo { get; set; }
        public decimal ValorVariable { get; set; }
        public decimal Incremento { get; set; }
        public DateTime FechaIniPeriodo { get; set; }
        public DateTime FechaFinPeriodo { get; set; }
        public int Dias { get; set; }
        public int DiasAdicionales { get; set; }
        public int DiasTotal { get; set; }
        public decimal ValorPeriodo { get; set; }
        public decimal ValorProporcionado { get; set; }
    }
}
