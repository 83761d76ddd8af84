/*
 * Holds one monthly payment row as plain properties with no behavior, pairing a novedad's current
 * and new value (VALORACTUAL, VALORNUEVO) with the person's birth date, city, entity and the
 * EDADDESDE and EDADHASTA bounds.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Mensualidad de pago por edad (vista MENSUALIDADDEPAGOEDAD_VFM).
    /// </summary>
    public class MensualidadDePagoEdad_M
    {
        public decimal CODNOVEDAD { get; set; }

        public string TIPONOVEDAD { get; set; }

        public decimal VALORACTUAL { get; set; }

        public decimal VALORNUEVO { get; set; }

        public string CEDULA { get; set; }

        public DateTime FECHANACIMIENTO { get; set; }

        /// <summary>
        /// Only CODCIUDAD is nullable, so a row can lack a city code while CODZONACIUDAD defaults
        /// to 0.
        /// </summary>
        public decimal? CODCIUDAD { get; set; }

        public string CIUDAD { get; set; }

        public decimal CODZONACIUDAD { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal EDADDESDE { get; set; }

        public decimal EDADHASTA { get; set; }

        public decimal CODEMPLEADO { get; set; }
    }
}
