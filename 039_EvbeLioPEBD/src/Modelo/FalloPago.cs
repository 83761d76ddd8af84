using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class FalloPago
    {
        public Fallo_MPE Fallo { get; set; }
        public string EstadoPago { get; set; }
        public decimal ValorPago { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
