/*
 * Catalog entry for a prestacion result, with options, a state code, an optional report code and a
 * set of flags.
 */
namespace EvbeLio.PE.Modelo
{
    public class ResultadoPrestacion_MPE
    {
        public decimal CODRESULTADOPRESTACION { get; set; }
        public string RESULTADOPRESTACION { get; set; }
        public decimal OPCIONES { get; set; }
        /// <summary>
        /// The APLICA and ES flags and AUMENTANUMERO are strings, not bools, so their values arrive
        /// as text and are compared as text.
        /// </summary>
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
