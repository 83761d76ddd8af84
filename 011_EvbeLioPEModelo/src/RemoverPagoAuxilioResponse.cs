namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Respuesta del API de prestaciones a una peticion de pago de auxilios (RemoverPagoAuxiliosPrc), como las demas
    /// respuestas de pago: solo el mensaje.
    /// </summary>
    public class RemoverPagoAuxilioResponse
    {
        public string Mensaje { get; set; }
    }
}
