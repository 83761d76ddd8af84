using System.Collections.Generic;
using EvbeLio.FM.Interfaces;

namespace EvbeLio.FM.Recursos
{
    public class ResponseService : IResponseService
    {
        public List<string> Errores { get; set; }
        public dynamic Resultado { get; set; }
        public bool Estado { get; set; }
        public int TotalItems { get; set; }

        public ResponseService()
        {
            Estado = false;
            Errores = new List<string>();
        }

        /// <summary>
        /// Errores no se toca; los argumentos omitidos dejan Resultado en null y TotalItems en 0.
        /// </summary>
        public void EstablecerRespuesta(bool estado, object respuesta = null, int totalElementosFiltrados = 0)
        {
            Estado = estado;
            Resultado = respuesta;
            TotalItems = totalElementosFiltrados;
        }
    }
}
