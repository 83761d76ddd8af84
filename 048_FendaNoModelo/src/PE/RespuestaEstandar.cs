using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// When T is a value type, Resultado is plain T, so a missing result reads as default rather
    /// than null.
    /// </summary>
    public class RespuestaEstandar<T>
    {
        /// <summary>
        /// Datos de la respuesta de transaccion
        /// </summary>
        public String TransaccionId { get; set; }
        public DateTime Fecha { get; set; }
        public int CodigoEstado { get; set; }
        public String MensajeEstado { get; set; }
        /// <summary>
        /// Datos de retorno de la operacion
        /// </summary>
        public T? Resultado { get; set; }
    }
}
