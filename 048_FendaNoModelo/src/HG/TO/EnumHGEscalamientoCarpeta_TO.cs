namespace FendaNo.Modelo.HG.TO
{
    public enum EnumHGEscalamientoCarpeta_TO
    {
        /// <summary>
        /// Zero, so a default value reads as Galbedex.
        /// </summary>
        Galbedex = 0,
        Secretaria = 1,
    }
}
