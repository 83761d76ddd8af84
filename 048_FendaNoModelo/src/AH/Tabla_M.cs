namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// Table entry: code and table name.
    /// </summary>
    public class Tabla_M
    {
        public string CODTABLA { set; get; }
        public string TABLA { set; get; }
    }
}
