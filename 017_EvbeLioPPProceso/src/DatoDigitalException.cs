using System;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Error al guardar los documentos digitales de un trámite que ya se inició
    /// (ProgramacionHorasDetPrc.GuardarDocumentos); lleva la excepción original dentro.
    /// </summary>
    public class DatoDigitalException : Exception
    {
        public DatoDigitalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
