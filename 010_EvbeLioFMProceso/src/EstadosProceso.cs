namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Process state codes that ProcesoEstadoPrc.EstadoSet writes ("E" is the error state its other callers pass).
    /// </summary>
    public static class EstadosProceso
    {
        public const string ConError = "E";
        public const string Procesando = "P";
        public const string Terminado = "T";
    }
}
