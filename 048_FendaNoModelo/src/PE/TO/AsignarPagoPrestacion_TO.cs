/*
 * Request and response shapes for assigning a payment to a prestacion; the response returns only a
 * text message.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.PE.TO
{
    public class AsignarPagoPrestacionRequest_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string CodCronogramaTexto { get; set; }
        public decimal ValorGalbedex { get; set; }
    }

    public class AsignarPagoPrestacionResponse_TO
    {
        public string Mensaje { get; set; }
    }
}
