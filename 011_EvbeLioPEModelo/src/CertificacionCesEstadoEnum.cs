namespace EvbeLio.PE.Modelo
{
    /// <summary>
    ///  Estados posibles para un proceso de certificación.
    ///   El el campo CODESTADO de la tabla PRESTACIONCERTIFICACION
    /// </summary>
    public enum CertificacionCesEstadoEnum
    {
        /// <summary>
        /// These numbers are stored, so renumbering breaks existing rows. The closing states sit
        /// apart at 90 and 91.
        /// </summary>
        ProcesoIniciado = 1,
        CertificacionSinObsEnValidacion= 2,
        CertificacionConObsEnValidacion= 3,
        CertificacionAprobada = 4,
        CertificacionDevuelta = 5,
        CerradaPorInactividad=90,
        ProcesoCancelado = 91,
        /// <summary>
        /// Names used by the certification process classes. SOLICITADO, APROBADO/Aprobado, DEVUELTA/Devuelto, INACTIVIDAD
        /// and CANCELADO take the codes of the states of the same meaning above; ACEPTADO and PENDIENTE, in no file, the
        /// next free numbers.
        /// </summary>
        SOLICITADO = 1,
        APROBADO = 4,
        Aprobado = 4,
        DEVUELTA = 5,
        Devuelto = 5,
        ACEPTADO = 6,
        PENDIENTE = 7,
        INACTIVIDAD = 90,
        CANCELADO = 91
    }
}
