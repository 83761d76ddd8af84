namespace EVROLIN.NTF.MD
{
    /// <summary>
    /// Una notificación devuelta por NotificacionPrc.Buscar. EmpleadoEmisor no viene del servicio: lo llena
    /// la pantalla con el nombre de CodEmpleadoEmisor.
    /// </summary>
    public class NotificacionBuscarRespuestaMD
    {
        public decimal CodEmpleadoEmisor { get; set; }
        public string EmpleadoEmisor { get; set; }
    }
}
