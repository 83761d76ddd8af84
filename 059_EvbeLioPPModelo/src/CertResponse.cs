namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Respuesta del API de prestaciones a las peticiones de la certificación (023 CertificacionService la devuelve con
    /// Mensaje "Ok"; 017 HistoriaLabConsolidadaPrc y HistoriaSalConsolidadaPrc la reciben por ClienteHttpPrestaciones).
    /// </summary>
    public class CertResponse
    {
        public string Mensaje { get; set; }
    }
}
