namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Four working steps, then Finalizada = 5, as in conciliations.
    /// </summary>
    public enum EnumProcesoPasoFallo
    {
        ValidacionDocumentos = 1,
        Liquidacion = 2,
        ApropacionPago = 3,
        GestionPago = 4,

        //Proceso cerrado por algun motivo
        Finalizada = 5
    }
}
