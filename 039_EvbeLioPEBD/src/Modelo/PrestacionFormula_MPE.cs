using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionFormula_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
    }
}
