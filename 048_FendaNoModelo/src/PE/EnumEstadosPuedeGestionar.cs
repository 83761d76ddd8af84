namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Only 2 and 3, with the same numbers as in EnumEstadoPrestacionBono.
    /// </summary>
    public enum EnumEstadosPuedeGestionar
    {
        /// <summary>
        /// Estado en el que se hace por primera vez validación documental
        /// </summary>
        EnValidaciónDocumental = 2,

        /// <summary>
        /// Estado cuando se hace sustanciación del bono
        /// </summary>
        EnSustanciacion = 3
    }
}
