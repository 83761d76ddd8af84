/*
 * Upper-case record of one activity per CODATRIBUTOTIPO within an evaluation, employee and
 * sequence, plus AtributoTipoActividad, the code and text pair used by EditarViewModel and
 * ComponenteLaboral.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributoTipoActividad_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODATRIBUTOTIPO { get; set; }
        public decimal CODACTIVIDAD { get; set; }
        public string ACTIVIDAD { get; set; }
    }

    public class AtributoTipoActividad
    {
        public decimal CodActividad { get; set; }
        public string Actividad { get; set; }
    }

}
