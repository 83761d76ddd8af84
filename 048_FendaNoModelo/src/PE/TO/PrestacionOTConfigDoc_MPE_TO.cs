/*
 * Rule row combining parent type, type, procedure and document type with an ESOBLIGATORIO string.
 * Nothing here enforces it.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTConfigDoc_MPE_TO
    {
        public decimal CODPRESTACIONOTCONFIG { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
