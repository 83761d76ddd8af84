/*
 * Lists a trámite sub-state: code, name, alias and an ESANTICIPO text flag.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionEstadoTramite_MPP
    {
        public decimal CODPRESTACIONESTADOTRAMITE { get; set; }
        public string PRESTACIONESTADOTRAMITE { get; set; }
        public string ALIAS { get; set; }
        public string ESANTICIPO { get; set; }
    }
}
