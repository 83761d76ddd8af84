namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador para los estados de historia laboral
    /// </summary>
    public enum EnumEstadoHistoriaLab
    {
        /// <summary>
        /// Names and numbers match EnumEstadoHistoriaSal; a cast between them keeps the name only
        /// while both lists stay aligned.
        /// </summary>
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Inconsistencias = 7,
        RespuestaInconsistencias = 8,
        // 017 ValidacionInformacionCertificacionPrc (fila nueva de la consolidación): code shown by no file, next free number
        Nuevo = 9
    }
}
