/*
 * Links a prestación to an optional petition code and a stored file's name and path.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionSilencioAdmin_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTAARCHIVO { get; set; }
    }
}
