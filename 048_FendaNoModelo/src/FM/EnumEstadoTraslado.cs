namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Estados de la prestación de traslado (CODESTADOPRESTACIONTRASLADO) que usa CronogramaTrasladoBD.
    /// EnCronograma is taken as AsignadaCronograma (24) of EnumEstadoPrestacionTraslado;
    /// DesprocesadaCargoPago gets the next free code (28). Both are guesses.
    /// </summary>
    public enum EnumEstadoTraslado
    {
        EnCronograma = 24,
        DesprocesadaCargoPago = 28
    }
}
