/*
 * Asks the lookup named by CodBuscar for one value's description.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarDescripcionRequest
    {
        public string CodBuscar { get; set; }
        public string Valor { get; set; }
    }
}
