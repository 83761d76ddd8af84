using System.Collections.Generic;

namespace EvbeLio.FM.Interfaces
{
    /// <summary>
    /// Respuesta que cada servicio devuelve a su controlador: Estado decide el éxito, Resultado lleva
    /// los datos, TotalItems la cantidad y Errores los mensajes.
    /// </summary>
    public interface IResponseService
    {
        List<string> Errores { get; set; }
        dynamic Resultado { get; set; }
        bool Estado { get; set; }
        int TotalItems { get; set; }
        void EstablecerRespuesta(bool estado, object respuesta = null, int totalElementosFiltrados = 0);
    }
}
