using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ResultBonosTraslados_MPE
    {
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
    }
}
