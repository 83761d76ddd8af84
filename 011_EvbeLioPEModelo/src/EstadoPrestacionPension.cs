namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación de pensión que eligen la plantilla de correo (PrestacionPensionPrc.ObtenerCorreoPlantilla).
    /// Ningún archivo muestra sus códigos: toman los siguientes números libres de CODESTADOPRESTACIONPENSION.
    /// </summary>
    public enum EstadoPrestacionPension
    {
        Devuelta = 43,
        ModificadaDevuelta = 44,
        Negada = 45,
        SolicitudPrestacionInformativa = 46
    }
}
