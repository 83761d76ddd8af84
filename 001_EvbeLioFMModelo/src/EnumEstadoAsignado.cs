namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoAsignado
    {
        /// <summary>
        /// Numbered 1 to 10 without gaps; 0 is not a state.
        /// </summary>
        Asignado = 1, Liquidado = 2, Pagado = 3, EnCronograma = 4, Confirmado = 5, Rechazado = 6, Reportado = 7, Devuelto = 8, RechazadoCronograma = 9, RechazoBancario = 10,
        /// <summary>
        /// Codes guessed (next free numbers): no file shows them.
        /// </summary>
        DAFirmada = 11, Listo = 12, seleccionado = 13, documento = 14, archivado = 15, procesado = 16
    }
}
