/*
 * Holds one subscription row as plain strings; each column is copied with ToString, so a database
 * null arrives as an empty string.
 */
namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Fila de ALERTASUSCRIPCION_TH leída por AlertaPrc.SeleccionarSuscripcionTL.
    /// </summary>
    public class AlertaSuscripcion_MAH
    {
        public string CODCONEXION { get; set; }
        public string CODALERTA { get; set; }
        public string USUARIORESPONSABLE { get; set; }
        /// <summary>
        /// AlertaPrc.CrearNotificacionAlerta queues mail only when this equals exactly "S".
        /// </summary>
        public string ENVIARCORREO { get; set; }
        public string ESNOTIFICACION { get; set; }
    }
}
