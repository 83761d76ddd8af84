namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// States of a change request read by NovedadBD. Cancelada, Devuelta and Iniciada keep the
    /// codes of EnumFMEstadoNovedad; the others are in no file and take free numbers.
    /// </summary>
    public enum EstadoNovedad
    {
        Cancelada = 4,
        Devuelta = 5,
        Aceptada = 6,
        Eliminada = 7,
        Enviada = 8,
        Gestionada = 9,
        Pendiente = 11,
        PendienteEnHosvital = 12,
        PendientePagare = 13,
        Iniciada = 98
    }
}
