/*
 * One role row of an employee evaluation. It has its own code, links to evaluation, employee and
 * sequence, a decimal ACTIVO value, and two nullable grades that stay null until graded.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEmpleadoRol_MED
    {
        public decimal CODEVALUACIONEMPLEADOROL { get; set; }
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEMPLEADOROL { get; set; }
        public decimal CODEVALUACIONROL { get; set; }
        public decimal ACTIVO { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? CALIFICACION1 { get; set; }
        public decimal? CALIFICACION2 { get; set; }
    }
}
