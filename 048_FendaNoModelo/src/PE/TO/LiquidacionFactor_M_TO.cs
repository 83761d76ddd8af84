/*
 * Holds a factor's code, name, date span and value; PrestacionFalloEditarViewModel_TO keeps a list
 * of these.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class LiquidacionFactor_M_TO
    {
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public DateTime FechaINI { get; set; }
        public DateTime FechaFIN { get; set; }
        public decimal Valor { get; set; }
    }
}
