/*
 * Links a CODPRESTACION to a flow step and an optional CODPETICION, keeping a file's original
 * name, stored name and RUTA.
 */
namespace FendaNo.Modelo.PE
{
    public class TrasladoActo_MPE
    {
        public decimal CODTRASLADOACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODTRASLADOACTOFLUJO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
    }
}
