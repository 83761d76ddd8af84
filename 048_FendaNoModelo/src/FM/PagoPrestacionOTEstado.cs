namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Estados del pago de prestación OT (PAGOPRESOT_TFM.ESTADO). Pendiente is "P", as the payment
    /// rows that CronogramaBD moves back to pending (guessed from those; no file gives it).
    /// </summary>
    public static class PagoPrestacionOTEstado
    {
        public const string Pendiente = "P";
    }
}
