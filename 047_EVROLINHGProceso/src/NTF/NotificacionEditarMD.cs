namespace EVROLIN.NTF.MD
{
    /// <summary>
    /// Cuerpo de NotificacionPrc.Editar: marca como vistas las notificaciones del periodo del usuario, o revisada una (CodNotificacion).
    /// </summary>
    public class NotificacionEditarMD
    {
        public string Usuario { get; set; }
        public decimal CodNotificacion { get; set; }
        public EnumNotificacionEdicionTipo NotificacionEdicionTipo { get; set; }
    }
}
