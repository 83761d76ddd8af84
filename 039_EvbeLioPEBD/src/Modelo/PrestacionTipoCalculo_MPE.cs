using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionTipoCalculo_MPE
    {
        public decimal CODPRESTACIONTIPOCALCULO { get; set; }
    }
}
