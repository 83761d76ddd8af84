/*
 * Flat request holding a novedad code, observation text, Usuario and Sustanciador, a document
 * type, an EsValido string and an entity code, each code nullable.
 */
namespace FendaNo.Modelo.FM
{
    public class NovBenApiRequest
    {
        public decimal? CodNovedad { get; set; }
        public string Observacion { get; set; }
        public string Usuario { get; set; }
        public string Sustanciador { get; set; }
        public decimal? CodTipodocumento { get; set; }
        public string EsValido { get; set; }
        public decimal? CodEntidad { get; set; }
    }
}
