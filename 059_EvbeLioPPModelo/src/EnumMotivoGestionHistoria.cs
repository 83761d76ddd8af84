namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador que representa los posibles motivos que desencadenan una consolidación de historia 
    /// </summary>
    public enum EnumMotivoGestionHistoria
    {
        /// <summary>
        /// RespuestaInconsistencias is 5 here but 8 in the history state enums, so map them by
        /// name, not by number.
        /// </summary>
        Ok = 1,
        NoDecidido = 2,
        RequiereAprobacion = 3,
        /// <summary>
        /// Indica que se encontró un error al momento de consolidar la historia laboral
        /// </summary>
        ErrorEncontrado = 4,
        RespuestaInconsistencias = 5
    }
}
