namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Pantalla de un evaluado de la rama judicial (RamaJudicialController, EvaluacionEmpleado3Prc.CargarDatosEvaluadosRamaJudicial):
    /// su fila de evaluacion y los textos que se muestran, como en EvaluacionGerenteViewModel.
    /// </summary>
    public class RamaJudicialViewModel
    {
        public EvaluacionRamaJudicial EvaluacionRamaJudicial { get; set; }

        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string Evaluador { get; set; }
        public string EvaluacionEstado { get; set; }
        public int Valido { get; set; }
        public int DiasEvaluados { get; set; }
    }
}
