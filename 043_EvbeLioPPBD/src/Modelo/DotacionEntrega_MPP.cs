/*
 * Holds one header row keyed by a text code, with no behaviour.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class DotacionEntrega_MPP
    {
        public string CODDOTACIONENTREGA { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// The responsible employee code is optional, unlike both required dates.
        /// </summary>
        public decimal? CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
    }
}
