/*
 * Certification states are coded 1 to 4, and request-level states are coded from 100 up.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumPPEstadoCertificacion
    {
        CertificacionEnTramite = 1,
        CertificacionAprobada = 2,
        CertificacionRechazada = 3,
        CertificacionCancelada = 4,
        /// <summary>
        /// The request states take a separate range starting at 100, so they never overlap the
        /// certification codes 1 to 4.
        /// </summary>
        SolicitudIniciada = 100,
        SolicitudFinalizada = 101,
        CertificacionDevuelta = 102
    }
}
