/*
 * Upper-case record for one CODATRIBUTOGRUPO within an evaluation, employee and sequence;
 * CANTIDADENTREGABLES is nullable, so an absent count stays distinct from zero.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributoGrupo_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODATRIBUTOGRUPO { get; set; }
        public decimal? CANTIDADENTREGABLES { get; set; }
        public string OBSERVACIONESPLANMEJORA { get; set; }
    }
}
