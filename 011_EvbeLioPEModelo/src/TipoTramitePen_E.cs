namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipos de prestación de pensión de una prestación OT (se comparan con CODTIPOPRESTACION de PrestacionOTPen_MPE).
    /// Los códigos no los muestra ningún archivo: son supuestos.
    /// </summary>
    public enum TipoTramitePen_E
    {
        Invalidez = 1,
        Combinado = 2,
        PensionConvencional = 3,
        PensionLey = 4,
        Sustitucion = 5,
        SustitucionEntidad = 6,
        SustitucionOtrasEsferas = 7,
        SentenciaJudicial = 8
    }
}
