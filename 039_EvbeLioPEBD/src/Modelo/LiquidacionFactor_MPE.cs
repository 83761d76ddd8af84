using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class LiquidacionFactor_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
    }
}
