namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Novedad de la prestación OT que registran los procesos automáticos de la OT: código que ningún archivo muestra.
    /// </summary>
    public enum NovedadPrestacionOTEnum
    {
        CambioEstadoPrestacion = 1
    }
}
