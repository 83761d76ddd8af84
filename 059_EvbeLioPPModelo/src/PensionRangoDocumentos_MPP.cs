namespace EvbeLio.PP.Modelo
{
    public class PensionRangoDocumentos_MPP
    {
        public decimal CODPENSIONTIPO { get; set; }
        public decimal PORCENTAJEINICIAL { get; set; }
        public decimal PORCENTAJEFINAL { get; set; }
    }
}
