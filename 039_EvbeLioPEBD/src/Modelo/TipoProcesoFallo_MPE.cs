using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TipoProcesoFallo_MPE
    {
        public decimal CODTIPOPROCESOFALLO { get; set; }
        public decimal CODTIPOPROCESOFALLOPADRE { get; set; }
    }
}
