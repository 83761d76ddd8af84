using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>Datos de la activación en PensionadoActivacionSuspension_M.</summary>
    public class PensionadoActivacion_M
    {
        /// <summary>
        /// The dates and codes here are non-nullable, so an unset value reads as the default date
        /// or zero instead of null.
        /// </summary>
        public DateTime FechaActivacion { get; set; }
        public DateTime FechaNomina { get; set; }
        public decimal CodCausalActivacion { get; set; }
        public decimal CodNovedadActivacion { get; set; }
        public string Observaciones { get; set; }
    }
}
