/*
 * Holds one act document of a benefit, linking CODPRESTACION to a CODBONOACTOFLUJO step and
 * storing the original file name, the stored file name and the path.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoActo_MPE
    {
        public decimal CODBONOACTO { get; set; }

        public decimal CODPRESTACION { get; set; }
        public decimal CODBONOACTOFLUJO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
    }
}
