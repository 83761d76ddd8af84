namespace EVROLIN.NTF.MD
{
    /// <summary>
    /// Filtro de NotificacionPrc.Buscar: va en la cadena de consulta del servicio.
    /// </summary>
    public class NotificacionBuscarMD
    {
        public string Usuario { get; set; }
    }
}
