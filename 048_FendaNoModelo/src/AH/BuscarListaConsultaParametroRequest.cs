/*
 * Asks a query parameter lookup for entries matching free search text.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarListaConsultaParametroRequest
    {
        public decimal CodConsulta { get; set; }
        public decimal CodParametro { get; set; }
        public string TextoABuscar { get; set; }
    }
}
