namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Bloqueo de la prestación OT que ponen los procesos automáticos de la OT: código que ningún archivo muestra.
    /// </summary>
    public enum BloqueoOTEnum
    {
        VencimientoTerminoBuscarCandidatoPendiente = 1
    }
}
