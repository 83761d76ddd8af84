namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Respuesta del API de prestaciones al remover el pago de una prestacion OT (RemoverPagoOTPrc), como las demas
    /// respuestas de pago OT: solo el mensaje.
    /// </summary>
    public class RemoverPagoPrestacionOTResponse
    {
        public string Mensaje { get; set; }
    }
}
