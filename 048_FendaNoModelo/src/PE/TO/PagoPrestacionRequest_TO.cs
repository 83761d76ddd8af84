/*
 * Request options for loading a payment: the prestacion identifier plus two switches that stay
 * false unless set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PagoPrestacionRequest_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public bool ActualizarRespuesta { get; set; }
        public bool CargarBancoLista { get; set; }
    }
}
