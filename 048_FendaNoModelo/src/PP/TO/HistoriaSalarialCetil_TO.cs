/*
 * One salary-history value for a given year and month, named by a factor code and label.
 */
using System;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaSalarialCetil_TO
    {
        public int Anio { get; set; }
        public int Mes { get; set; }
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public Decimal Valor { get; set; }
    }
}
