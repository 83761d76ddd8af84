using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionSecuencia_MPE
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal VIGENCIA { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
