/*
 * Holds one detail row with no behaviour. Its code is text, while the element, vinculación and
 * detail numbers are decimals.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class DotacionEntregaDet_MPP
    {
        public string CODDOTACIONENTREGA { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string USUARIO { get; set; }
        public string TALLA { get; set; }
        /// <summary>
        /// CANTIDAD and FECHAENTREGA are nullable, so a detail can exist without quantity or date.
        /// </summary>
        public decimal? CANTIDAD { get; set; }
        public DateTime? FECHAENTREGA { get; set; }
        public string ESTADO { get; set; }
    }
}
