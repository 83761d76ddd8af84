using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACIONSEGUIMIENTO_TED: un seguimiento de un atributo evaluado.
    /// </summary>
    public class EvaluacionSeguimiento_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVALUACIONSEGUIMIENTO { get; set; }
    }
}
