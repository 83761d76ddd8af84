/*
 * Request naming the prestacion whose payment is removed, paired with a response that carries only
 * a message.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class RemoverPagoPrestacionRequest_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
    }

    public class RemoverPagoPrestacionResponse_TO
    {
        public string Mensaje { get; set; }
    }
}
