namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Holds 1, 4 and 5 of EnumEstadoPrestacionBono with the same numbers; no other states are
    /// listed.
    /// </summary>
    public enum EnumEstadosPuedeAdjuntar
    {
        /// <summary>
        /// Estado inicial del bono
        /// </summary>
        SolicitudBonoIniciada = 1,

        /// <summary>
        /// Estado en el que se hace por primera vez validación documental
        /// </summary>
        ValidaciónDocumentosDevuelta = 4,

        /// <summary>
        /// Estado cuando se hace sustanciación del bono
        /// </summary>
        SolicitudSustanciacionDevuelta = 5
    }
}
