/*
 * Catalog row for a processing state; ESANTICIPO is a string marker rather than a bool.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionEstadoTramite_MPP_TO
    {
        public decimal CODPRESTACIONESTADOTRAMITE { get; set; }
        public string PRESTACIONESTADOTRAMITE { get; set; }
        public string ALIAS { get; set; }
        public string ESANTICIPO { get; set; }
    }
}
