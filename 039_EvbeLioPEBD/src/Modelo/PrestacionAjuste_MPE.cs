using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionAjuste_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
    }
}
