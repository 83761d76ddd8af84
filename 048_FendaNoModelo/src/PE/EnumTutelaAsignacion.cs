namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same numbers as EnumTrasladoAsignacion, with Galbedex at 3.
    /// </summary>
    public enum EnumTutelaAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        Galbedex = 3
    }

}
