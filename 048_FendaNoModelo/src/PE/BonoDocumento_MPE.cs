/*
 * Holds one uploaded document of a benefit: its stored name, its original name, its path, and
 * ESVALIDO as a string flag.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoDocumento_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }

        public string NOMBRE { get; set; }

        public string NOMBREORIGINAL { get; set; }

        public string RUTA { get; set; }

        public string ESVALIDO { get; set; }
    }
}
