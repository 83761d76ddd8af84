namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fechas de una evaluacion de la rama judicial que calcula EvaluacionPrc.CalculoPeriodoRamaJudicial,
    /// como texto de fecha corta; Seguimiento es el intervalo en meses (3 o 6).
    /// </summary>
    public class IntervalosMeses
    {
        public int Seguimiento { get; set; }
        public string FechaSeguimiento1 { get; set; }
        public string FechaSeguimiento2 { get; set; }
        public string FechaSeguimiento3 { get; set; }
        public string FechaSeguimiento4 { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }
    }
}
