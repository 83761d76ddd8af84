/*
 * Holds one beneficiary rule. String flags mark whether it applies by relationship or by document
 * type, and each has a nullable code. Nullable age limits, an age difference and text lists of
 * benefit types may be left unset.
 */
namespace FendaNo.Modelo.PE
{
    public class BeneficiarioRegla_MPE
    {
        public decimal CODBENEFICIARIOREGLA { get; set; }
        public string ESREGLAPARENTESCO { get; set; }
        public string ESREGLATIPODOCUMENTO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        public decimal? EDADMINIMA { get; set; }
        public decimal? EDADMAXIMA { get; set; }
        public decimal? DIFERENCIAEDAD { get; set; }
        public string TIPOPRESTACIONLISTA { get; set; }
        public string TIPOPRESTACIONSOLODOCENTE { get; set; }
    }
}
