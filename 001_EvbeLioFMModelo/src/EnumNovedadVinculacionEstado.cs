namespace EvbeLio.FM.Modelo
{
    public enum EnumNovedadVinculacionEstado
    {
        /// <summary>
        /// Asignado is 2 here but 1 in EnumEstadoAsignado, so numbers don't carry across.
        /// </summary>
        NoConfirmado = 1, Asignado = 2, Rechazado = 3, Confirmado = 4,
        // codes guessed (no file shows them): the next free numbers
        Activo = 5, Inactivo = 6
    }
}
