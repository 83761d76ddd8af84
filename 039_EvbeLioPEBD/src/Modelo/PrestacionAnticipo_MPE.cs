using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionAnticipo_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
