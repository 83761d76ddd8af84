using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class LiquidacionFactorMensaje_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string MENSAJE { get; set; }
    }
}
