/*
 * Four string fields, NOMBRE, TIPO, ESNULO and VALOR, all null by default.
 */
namespace FendaNo.Modelo.FM
{
    public class VistaDinamica
    {
        public string NOMBRE { get; set; }
        public string TIPO { get; set; }
        public string ESNULO { get; set; }
        public string VALOR { get; set; }
    }
}
