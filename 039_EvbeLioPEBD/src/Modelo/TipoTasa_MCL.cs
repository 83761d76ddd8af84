using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TipoTasa_MCL
    {
        public decimal CODTIPOTASA { get; set; }
    }
}
