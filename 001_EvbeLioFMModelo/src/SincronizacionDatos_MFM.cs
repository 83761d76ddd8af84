using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="SincronizacionDatos_MFM"/>.
    /// </summary>
    public class SincronizacionDatos_MFM
    {
        /// <summary>
        /// Obtiene o define el destino.
        /// </summary>
        public string DESTINO { get; set; }

        /// <summary>
        /// Obtiene o define la fechasincronizacion.
        /// </summary>
        public DateTime FECHASINCRONIZACION { get; set; }
    }
}
