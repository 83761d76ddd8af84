/*
 * Holds a mutable response envelope: a success flag, a result object, an item count and an error
 * list. A new instance starts unsuccessful with an empty error list.
 */
using EvbeLio.GALBEDEX.Interfaces;
using System.Collections.Generic;

namespace EvbeLio.GALBEDEX.Recursos.Utilidades
{
    public class ResponseService : IResponseService
    {
        public List<string> Errores { get; set; }
        public object Resultado { get; set; }
        public bool Estado { get; set; }
        public int TotalItems { get; set; }

        public ResponseService()
        {
            Estado = false;
            Errores = new List<string>();
        }

        /// <summary>
        /// Leaves Errores untouched, so errors added earlier are kept.
        /// </summary>
        public void EstablecerRespuesta(bool estado, object resultado = null, int totalItems = 0)
        {
            Estado = estado;
            Resultado = resultado;
            TotalItems = totalItems;
        }
    }
}
