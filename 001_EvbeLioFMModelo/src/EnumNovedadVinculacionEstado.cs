namespace EvbeLio.FM.Modelo
{
    public enum EnumNovedadVinculacionEstado
    {
        /// <summary>
        /// Asignado is 2 here but 1 in EnumEstadoAsignado, so numbers don't carry across.
        /// </summary>
        NoConfirmado = 1, Asignado = 2, Rechazado = 3, Confirmado = 4
    }
}
