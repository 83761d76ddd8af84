namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// No member is 0, so a default value matches no named state. Anulado (9) does not follow the
    /// sequence of the others.
    /// Parametrizado y Proceso son el estado con que se inserta un evaluado (el de Asignado, 1);
    /// AnuladaSeguimiento es Anulado (9), como en EvbeLio.ED.Modelo.EvaluacionEstadoGerentes;
    /// Culminada no aparece con su código en ningún archivo (5, a revisar contra EvaluacionEstado_TED).
    /// </summary>
    public enum EvaluacionEstado
    {
        Asignado = 1,
        Parametrizado = 1,
        Proceso = 1,
        Iniciado = 2,
        Calificado = 3,
        Concertado = 4,
        Culminada = 5,
        Anulado = 9,
        AnuladaSeguimiento = 9
    }
}
