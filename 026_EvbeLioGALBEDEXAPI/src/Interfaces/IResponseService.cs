using System.Collections.Generic;

namespace EvbeLio.GALBEDEX.Interfaces
{
    /// <summary>
    /// Reply of a service to its controller: Estado decides 200 (Resultado) or 400 (Errores).
    /// </summary>
    public interface IResponseService
    {
        List<string> Errores { get; set; }
        object Resultado { get; set; }
        bool Estado { get; set; }
        void EstablecerRespuesta(bool estado, object resultado = null, int totalItems = 0);
    }
}
