namespace FendaNo.Modelo.PE
{
    public enum EnumPensionAsignacion
    {
        /// <summary>
        /// Steps 1 to 3; here 3 is ValidacionLiquidacion, unlike Bono's Galbedex.
        /// </summary>
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        ValidacionLiquidacion = 3
    }
}
