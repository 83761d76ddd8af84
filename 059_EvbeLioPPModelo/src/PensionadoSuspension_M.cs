/*
 * Every date and code here is non-nullable, so an unset field reads as DateTime.MinValue or 0
 * instead of null; only Observaciones can be null.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>Datos de la suspensión en PensionadoActivacionSuspension_M.</summary>
    public class PensionadoSuspension_M
    {
        public DateTime FechaSuspension { get; set; }
        public DateTime FechaNomina { get; set; }
        public decimal CodCausalSuspension { get; set; }
        public decimal CodNovedadSuspension { get; set; }
        public string Observaciones { get; set; }
    }
}
