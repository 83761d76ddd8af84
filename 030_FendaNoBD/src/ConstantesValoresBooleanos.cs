namespace FendaNo.BD
{
    /// <summary>
    /// Yes/no flags as the code stores and compares them ("S"/"N").
    /// </summary>
    public static class ConstantesValoresBooleanos
    {
        public const string Si = "S";
        public const string No = "N";
    }
}
