namespace FendaNo.Modelo.PE
{
    public enum EnumProcesoPasoBono
    {
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        Sustanciacion = 3,
        Liquidacion = 4,
        /// <summary>
        /// 5 here; EnumProcesoPasoTraslado gives this step 6 and has no ValidacionGALBEDEX.
        /// </summary>
        GenerandoActoAdministrativo = 5,
        ValidandoActoAdministrativo = 6,
        ValidacionGALBEDEX = 7,
        ConfirmacionPago = 8,
        Marcado = 9,
        GestionPago = 10,

        //Proceso cerrado por algun motivo
        Finalizada = 99
    }
}
