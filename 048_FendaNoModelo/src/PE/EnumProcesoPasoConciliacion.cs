namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Finalizada is 5 here, not 99 as in the bono steps.
    /// </summary>
    public enum EnumProcesoPasoConciliacion
    {
        ValidacionDocumentos = 1,
        EnLiquidacion = 2,
        EnAprobacionpago = 3,
        Pago = 4,

        //Proceso cerrado por algun motivo
        Finalizada = 5
    }
}
