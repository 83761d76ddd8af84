/*
 * Holds a decimal code, a decimal ResultadoGalbedex and an optional observation string.
 */
namespace FendaNo.Modelo.FM
{
    public class RespuestaEditar
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal ResultadoGalbedex { get; set; }
        public string? ObservacionGALBEDEX { get; set; }
    }
}
