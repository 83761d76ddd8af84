namespace EvbeLio.TR.BD
{
    /// <summary>Types of request (TRAMITETIPO_TTR) that the employee portal handles itself.</summary>
    public enum EnumTramiteTipo
    {
        Incapacidad = 1,
        Traslado = 2
    }
}
