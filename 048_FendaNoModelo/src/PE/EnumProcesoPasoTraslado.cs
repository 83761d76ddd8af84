namespace FendaNo.Modelo.PE
{
    public enum EnumProcesoPasoTraslado
    {
        InicioSolicitud = 1,
        ValidacionDocumentos = 2,
        Sustanciacion = 3,
        Liquidacion = 4,
        /// <summary>
        /// There is no 5 here: these two steps are 6 and 7, one above EnumProcesoPasoBono.
        /// </summary>
        GenerandoActoAdministrativo = 6,
        ValidandoActoAdministrativo = 7,
        ConfirmacionPago = 8,
        Marcado = 9,
        GestionPago = 10,
        //Proceso cerrado por algun motivo
        Finalizada = 99,
        /// <summary>
        /// Pasos a los que TrasladoAportePrc mueve el traslado: DTHFPLiquidacio es el paso de liquidación;
        /// DTHFSubsanarSolici (solicitud devuelta para subsanar), en ningún archivo: el siguiente número libre.
        /// </summary>
        DTHFPLiquidacio = Liquidacion,
        DTHFSubsanarSolici = 11
    }
}
