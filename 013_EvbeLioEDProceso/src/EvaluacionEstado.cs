namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// No member is 0, so a default value matches no named state. Anulado (9) does not follow the
    /// sequence of the others.
    /// </summary>
    public enum EvaluacionEstado
    {
        Asignado = 1,
        Iniciado = 2,
        Calificado = 3,
        Concertado = 4,
        Anulado = 9
    }
}
