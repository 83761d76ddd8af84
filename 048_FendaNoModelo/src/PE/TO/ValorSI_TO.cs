namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Yes/no flags as the TO processes compare them by name with the stored "S"/"N" text (ValorSI_TO.S.ToString()).
    /// </summary>
    public enum ValorSI_TO
    {
        S,
        N
    }
}
