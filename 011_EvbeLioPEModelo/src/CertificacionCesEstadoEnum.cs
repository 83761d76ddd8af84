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
        ProcesoCancelado = 91
    }
}
