using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="RangoUPC_MH"/>.
    /// </summary>
    public class RangoUPC_MH
    {
        /// <summary>
        /// Obtiene o define el código del rango UPC.
        /// </summary>
        public decimal CODRANGOUPC { get; set; }

        /// <summary>
        /// Obtiene o define la edad Desde.
        /// </summary>
        public decimal EDADDESDE { get; set; }

        /// <summary>
        /// Obtiene o define la edad Hasta.
        /// </summary>
        public decimal EDADHASTA { get; set; }

        /// <summary>
        /// Obtiene o define el  Código Zona de la Ciudad.
        /// </summary>
        public decimal CODZONACIUDAD { get; set; }

        /// <summary>
        /// Obtiene o define el valor del UPC.
        /// </summary>
        public decimal VALORUPC { get; set; }

        /// <summary>
        /// Obtiene o define la fecha Inicial.
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// Obtiene o define la fecha Final.
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Obtiene o define si el rango está activo.
        /// </summary>
        public string ACTIVO { get; set; }
    }
}
