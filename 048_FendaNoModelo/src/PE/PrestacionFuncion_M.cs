/*
 * Pairs a function code with its Funcion text.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionFuncion_M
    {
        public string CodFuncion { get; set; }
        public string Funcion { get; set; }
    }
}
