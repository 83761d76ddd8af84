namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Detail of the GALBEDEX answer to an OT claim: its header, the answer and the error met while loading them (if any).
    /// </summary>
    public class RespuestaOTViewModel
    {
        public RespuestaOTEncabezado Encabezado { get; set; }
        public RespuestaOT Respuesta { get; set; }
        public string Error { get; set; }
    }
}
