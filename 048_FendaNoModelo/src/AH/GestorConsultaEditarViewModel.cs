/*
 * Edit form data for a saved query: code, name, query text, mode.
 */
namespace FendaNo.Modelo.AH
{
    public class GestorConsultaEditarViewModel
    {
        public decimal CodGestorConsulta { get; set; }
        public string Nombre { get; set; }
        public string Consulta { get; set; }
        public string Modo { get; set; }
    }
}
