/*
 * Records that a uniform item belongs to a delivery, stamped with a non-nullable creation date.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ElementoDotacionEntrega_MPP
    {
        public string CODDOTACIONENTREGA { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public DateTime FECHACREACION { get; set; }
    }
}
