namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación OT que PrestacionOTPrc (guardar solicitud) compara con CODESTADOPRESTACION.
    /// SolicitudIngresada es EnumEstadoPrestacionOT.SolicitudIniciada; los otros son códigos que ningún archivo muestra:
    /// siguientes números libres de EnumEstadoPrestacionOT.
    /// </summary>
    public static class EstadoPrestacion
    {
        public const int SolicitudIngresada = (int)EnumEstadoPrestacionOT.SolicitudIniciada;
        public const int Resolucionporaprobar = 140;
        public const int ValidacionCalculos = 141;
        public const int DevolucionAceptada = 142;
        public const int DevolucionEjecutada = 143;
    }
}
