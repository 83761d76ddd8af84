/*
 * Asks the lookup named by CodBuscar for entries matching search text.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarListaRequest
    {
        public string CodBuscar { get; set; }
        public string TextoABuscar { get; set; }
    }
}
