namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Numbers database engine kinds 1 to 5, apart from the provider numbering.
    /// </summary>
    public enum EnumTipoBD
    {
        SqlServer = 1,
        Sybase = 2,
        Oracle = 3,
        Infobright = 4,
        Firebird = 5
    }
}
