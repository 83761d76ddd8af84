using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class FirmaDigitalGestionar_MPE
    {
        public decimal CODPETICION { get; set; }
        public string PASO { get; set; }
    }
}
