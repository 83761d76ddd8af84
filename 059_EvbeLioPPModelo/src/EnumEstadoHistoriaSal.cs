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
        RespuestaInconsistencias = 8,
        // 017 HistoriaSalConsolidadaPrc (states of the external review, TEVA): codes shown by no file, next free numbers
        NO_APROBADO = 9,
        ENVIADO_NO_APROBADO = 10,
        CON_ALERTA = 11,
        PROV_ERR_TEVA = 12,
        EN_TEVA = 13,
        PENDIENTE = 14,
        // 017 ValidacionInformacionCertificacionPrc (concepto agregado a mano; fila nueva de la consolidación): codes shown by no file, next free numbers
        Manual = 15,
        Nuevo = 16
    }
}
