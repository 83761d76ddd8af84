namespace EVROLIN.NTF.MD
{
    /// <summary>
    /// Qué marca NotificacionPrc.Editar: Periodo (las del periodo, vistas) o Revisar (una notificación, revisada).
    /// </summary>
    public enum EnumNotificacionEdicionTipo
    {
        Periodo,
        Revisar
    }
}
