namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Internal progress of a certification; numbering starts at 1, so a default value of 0 names
    /// no state.
    /// </summary>
    public enum EnumEstadoInternoCertificacion
    {
        /// <summary>
        /// Falta informacion relacionada a la solicitud por parte del solicitante
        /// </summary>
        FaltaInformacion = 1,

        /// <summary>
        /// Los datos ingresados no son correctos
        /// </summary>
        DatosInconsistentes = 2,

        /// <summary>
        /// La generacion de la certificacion esta en proceso
        /// </summary>
        EnProceso = 3,

        /// <summary>
        /// La generacion de la certificacion ya esta lista
        /// </summary>
        Finalizado = 4
    }
}
