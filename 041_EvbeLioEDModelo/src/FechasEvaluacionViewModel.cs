namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fechas de las etapas de una evaluación (concertación, seguimientos, calificaciones), como texto corto,
    /// que la pantalla del evaluador del EL pide en JSON (EvaluacionAdmProvisionalController.ObtenerFechasEvaluacion).
    /// </summary>
    public class FechasEvaluacionViewModel
    {
        public string FechaConcertacion { get; set; }
        public string FechaSeguimiento1 { get; set; }
        public string FechaSeguimiento2 { get; set; }
        public string FechaCalificacion1 { get; set; }
        public string FechaCalificacion2 { get; set; }
    }
}
