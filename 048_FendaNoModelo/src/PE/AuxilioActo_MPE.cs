/*
 * Links an auxilio act to its prestación and current flow step, together with the stored file's
 * original name, saved name and path.
 */
namespace FendaNo.Modelo.PE
{
    public class AuxilioActo_MPE
    {
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        /// <summary>
        /// CODPETICION and CODPROCESOPRESTACION are nullable, so an act can be stored without a
        /// request or process code.
        /// </summary>
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
        public decimal? CODPROCESOPRESTACION { get; set; }
    }
}
