namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la certificación de cesantías (CODCERTIFICACIONCESESTADO); Aprobada has the code of
    /// CertificacionCesEstadoEnum.CertificacionAprobada.
    /// </summary>
    public enum EnumEstadoCertificacionCesantias
    {
        Aprobada = 4,
    }
}
