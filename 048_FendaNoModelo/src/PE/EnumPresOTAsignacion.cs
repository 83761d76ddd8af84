namespace FendaNo.Modelo.PE
{
    public enum EnumPresOTAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        /// <summary>
        /// Same value, 3, as Galbedex in the bono and traslado sets.
        /// </summary>
        GALBEDEX = 3
    }
}
