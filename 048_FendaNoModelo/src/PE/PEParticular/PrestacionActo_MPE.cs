/*
 * Holds one act, keyed by CODPRESTACIONACTO, under a CODPRESTACIONECONOMICA. It carries act text
 * and number, a state code, file name, original name, path and a CODPETICION; unset decimals read
 * as 0.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class PrestacionActo_MPE
    {
        public decimal CODPRESTACIONACTO { get; set; }

        public decimal CODPRESTACIONECONOMICA { get; set; }

        public string PRESTACIONACTO { get; set; }

        public string NUMEROACTO { get; set; }

        public decimal CODESTADOACTO { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        public decimal CODPETICION { get; set; }
    }
}
