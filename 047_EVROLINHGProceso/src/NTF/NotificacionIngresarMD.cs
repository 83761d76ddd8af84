namespace EVROLIN.NTF.MD
{
    /// <summary>
    /// Cuerpo de NotificacionPrc.Crear (notificación sin enlace a Humano en Línea). Ningún llamador le pone campos.
    /// </summary>
    public class NotificacionIngresarMD
    {
    }
}
