namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador para los posibles diferentes tipos de estados de la certificacion
    /// </summary>
    public enum EnumEstadoPasoCert
    {
        /// <summary>
        /// Starts at 1; an unset value of 0 matches no step state.
        /// </summary>
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        CerrarSolicitud = 5,
        // 017 ValidarCertificacionEstadoPrc (a disabled certificate's last step made enabled again): code shown by no file, next free number
        Habilitable = 6,
        // 017 ValidacionInformacionCertificacionPrc (respuesta guardada / certificación aprobada): codes shown by no file, next free numbers
        Aprobado = 7,
        Completo = 8
    }
}
