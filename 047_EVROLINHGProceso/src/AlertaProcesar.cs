namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Alerta que un proceso dispara para una entidad (conexión): su código, la alerta y la
    /// suscripción de la entidad a ella (AlertaPrc.CrearNotificacionAlerta).
    /// </summary>
    public class AlertaProcesar
    {
        public string CodAlerta { get; set; }
        public string CodConexion { get; set; }
        public Alerta_MAH Alerta_MAH { get; set; }
        public AlertaSuscripcion_MAH AlertaSuscripcion_MAH { get; set; }
    }
}
