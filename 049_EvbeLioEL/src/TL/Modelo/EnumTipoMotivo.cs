namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// A qué trámites sirve un motivo de movimiento (TIPOMOTIVO de MOTIVOMOVIMIENTOTRAMITE_TTL). Ningún archivo muestra sus
    /// códigos: supuestos (1 en adelante).
    /// </summary>
    public enum EnumTipoMotivo
    {
        Vacaciones = 1,
        LicenciaNoRemunerada = 2,
        LicenciaRemunerada = 3
    }
}
