/*
 * LiquidarSoloEsteFactor defaults to false. CodFactorLista starts null, so callers must assign it
 * before adding codes.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class Log_M_TO
    {
        public bool EscribirLog { get; set; }
        public bool LiquidarSoloEsteFactor { get; set; } = false;
        public List<string> CodFactorLista { get; set; }
        public string Salida { get; set; }
    }
}
