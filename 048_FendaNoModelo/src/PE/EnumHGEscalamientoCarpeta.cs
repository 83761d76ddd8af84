namespace FendaNo.Modelo.PE
{
    public enum EnumHGEscalamientoCarpeta
    {
        /// <summary>
        /// Zero, so an unset value reads as Galbedex.
        /// </summary>
        Galbedex = 0,
        Secretaria = 1,
    }
}
