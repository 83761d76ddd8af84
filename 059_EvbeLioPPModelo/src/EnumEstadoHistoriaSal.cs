namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador para los estados de historia salarial
    /// </summary>
    public enum EnumEstadoHistoriaSal
    {
        /// <summary>
        /// Mirrors EnumEstadoHistoriaLab member for member; change both together so casts between
        /// them stay meaningful.
        /// </summary>
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Inconsistencias = 7,
        RespuestaInconsistencias = 8
    }
}
