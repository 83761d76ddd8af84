namespace EvbeLio.PE.Modelo
{
    /// <summary>
    ///  Paso de un proceso de certificación.
    ///   El el campo CTLGPASO de la tabla PRESTACIONCERTIFICACION
    /// </summary>
    public enum CertificacionCesPasoEnum
    {
        /// <summary>
        /// Stored values. ProcesoFinalizado is 90, not 3, so values 3 to 89 are unused.
        /// </summary>
        ProcesoIniciado = 1,
        EnValidacion = 2,
        ProcesoFinalizado=90,
        /// <summary>
        /// Names used by the certification process classes, with the codes of the steps of the same meaning above.
        /// </summary>
        SOLIICTUD = 1,
        Validar = 2,
        FINALIZADO = 90
    }
}
