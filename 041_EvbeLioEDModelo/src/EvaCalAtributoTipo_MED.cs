/*
 * Upper-case record for one attribute type within an evaluation, employee and sequence;
 * EvaCalAtributoTipoViewModel.Cargar copies every field except CODATRIBUTOGRUPO. Both rating codes
 * and plan flags are nullable.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributoTipo_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODATRIBUTOTIPO { get; set; }
        public decimal CODATRIBUTOGRUPO { get; set; }
        public string ENTREGABLE { get; set; }
        public decimal? CODCALIFICACIONCONSOLIDADA1 { get; set; }
        public decimal? APLICAPLANMEJORA1 { get; set; }
        public decimal? CODCALIFICACIONCONSOLIDADA2 { get; set; }
        public decimal? APLICAPLANMEJORA2 { get; set; }
    }
}
