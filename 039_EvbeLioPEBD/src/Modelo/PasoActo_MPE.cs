using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PasoActo_MPE
    {
        public decimal CODPASOACTO { get; set; }
        public string ACTIVO { get; set; }
        public decimal ORDEN { get; set; }
    }
}
