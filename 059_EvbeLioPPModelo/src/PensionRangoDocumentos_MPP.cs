namespace EvbeLio.PP.Modelo
{
    public class PensionRangoDocumentos_MPP
    {
        public decimal CODPENSIONTIPO { get; set; }
        public decimal PORCENTAJEINICIAL { get; set; }
        public decimal PORCENTAJEFINAL { get; set; }
        // Column of PENSIONRANGODOCUMENTOS_TPP that PensionDocumentoPrc reads by name ("S": the
        // range suspends the pensioner).
        public string ESSUSPENSION { get; set; }
    }
}
