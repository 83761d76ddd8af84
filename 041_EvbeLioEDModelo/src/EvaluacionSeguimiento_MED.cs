using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACIONSEGUIMIENTO_TED: un seguimiento de un atributo evaluado; la fecha puede faltar
    /// (EvaluacionSeguimientoPrc la lee como DateTime.MinValue).
    /// </summary>
    public class EvaluacionSeguimiento_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVALUACIONSEGUIMIENTO { get; set; }
        public decimal CODATRIBUTO { get; set; }
        public decimal CODTIPOSEGUIMIENTO { get; set; }
        public DateTime? FECHASEGUIMIENTO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
