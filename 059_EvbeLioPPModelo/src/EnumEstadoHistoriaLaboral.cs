namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Estados de las filas de historia laboral/salarial consolidada que mira la aprobación de la certificación
    /// (017 ValidacionInformacionCertificacionPrc.AprobarHistoriaLaboral/AprobarHistoriaSalarial). Codes shown by no file: taken from
    /// the numbers that ValidacionInformacionCertificacionPrc.Editar checks for the same two messages (4, 5: external review; 7, 1, 6: internal review).
    /// </summary>
    public enum EnumEstadoHistoriaLaboral
    {
        Errado = 1,
        Aprobado = 2,
        Revisado = 4,
        Error = 5,
        Inhabilitado = 6,
        Habilitado = 7
    }
}
