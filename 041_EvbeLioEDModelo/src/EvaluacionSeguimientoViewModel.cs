using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Pantalla de un seguimiento de la evaluacion de un gerente (GerentesSeguimientoELController, EvaluacionSeguimientoPrc);
    /// sin CodEvaluacionSeguimiento es uno nuevo. Origen dice a que pantalla se vuelve (1, 2 o 3).
    /// </summary>
    public class EvaluacionSeguimientoViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal? CodEvaluacionSeguimiento { get; set; }
        public decimal CodAtributo { get; set; }
        public string Atributo { get; set; }
        public decimal CodTipoSeguimiento { get; set; }
        public DateTime FechaSeguimiento { get; set; }
        public string Observaciones { get; set; }
        public decimal Origen { get; set; }
    }
}
