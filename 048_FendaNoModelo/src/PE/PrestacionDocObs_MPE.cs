/*
 * Records one observation on a benefit document type, with its own CODPRESTACIONDOCOBS key, the
 * date and the user who wrote it.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionDocObs_MPE
    {
        public decimal CODPRESTACIONDOCOBS { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
