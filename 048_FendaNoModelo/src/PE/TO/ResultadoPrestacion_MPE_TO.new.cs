/*
 * Describes one possible result of a prestación: code and text, a non-nullable
 * CODESTADOPRESTACION, an optional CODREPORTE, and flags such as ESACEPTACION, ESNEGACION,
 * ESREVOCATORIA, ESACLARATORIA, ESRECURSO, AUMENTANUMERO and the two APLICA fields, all held as
 * strings rather than bools.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ResultadoPrestacion_MPE_TO
    {
        public decimal CODRESULTADOPRESTACION { get; set; }
        public string RESULTADOPRESTACION { get; set; }
        public decimal OPCIONES { get; set; }
        public string APLICAASECRETARIA { get; set; }
        public string APLICAAFOMAG { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESACEPTACION { get; set; }
        public string ESNEGACION { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string AUMENTANUMERO { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESRECURSO { get; set; }
    }
}
