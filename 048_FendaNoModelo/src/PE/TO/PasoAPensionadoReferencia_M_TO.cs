/*
 * Pairs a Destino string with a CampoValor string dictionary, which starts null despite its
 * initializer.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoReferencia_M_TO
    {
        public string Destino { get; set; } = null!;
        public Dictionary<string, string> CampoValor { get; set; } = null!;
    }
}
