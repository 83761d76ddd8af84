/*
 * Asks for the description of one value under a query and parameter code pair.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarDescripcionConsultaParametroRequest
    {
        public decimal CodConsulta { get; set; }
        public decimal CodParametro { get; set; }
        public string Valor { get; set; }
    }
}
