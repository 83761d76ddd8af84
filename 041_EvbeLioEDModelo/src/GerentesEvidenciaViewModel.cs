using System;
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Pantalla de evidencias de un compromiso de gerente (GerentesEvidenciaELController, EvaluacionEvidenciaPrc):
    /// una evidencia por atributo (compromiso) con sus archivos.
    /// </summary>
    public class GerentesEvidenciaViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodAtributo { get; set; }
        public string Evidencia { get; set; }
        public DateTime Fecha { get; set; }
        public string Responsable { get; set; }
        public string Ubicacion { get; set; }
        public List<EvaEvidenciaArchivo_MED> Archivos { get; set; }
    }
}
