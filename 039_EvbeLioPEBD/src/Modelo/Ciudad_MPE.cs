using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class Ciudad_MPE
    {
        public decimal CODCIUDAD { get; set; }
    }
}
