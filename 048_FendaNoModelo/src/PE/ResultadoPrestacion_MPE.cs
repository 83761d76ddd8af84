namespace FendaNo.Modelo.PE
{
    public class ResultadoPrestacion_MPE
    {
        public decimal CODRESULTADOPRESTACION { get; set; }
        public string RESULTADOPRESTACION { get; set; }
        /// <summary>
        /// APLICAASECRETARIA, APLICAAFOMAG and ESACEPTACION are text flags, not bool, so compare
        /// their exact values.
        /// </summary>
        public string APLICAASECRETARIA { get; set; }
        public string APLICAAFOMAG { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESACEPTACION { get; set; }
    }
}
