using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ProcesoPasoXTipo_MPE
    {
        public decimal CODPROCESOPASO { get; set; }
        public decimal ORDEN { get; set; }
    }
}
