using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class BonoRecurso_MPE
    {
        public decimal CODBONOACTO { get; set; }
        public decimal CODBONORECURSO { get; set; }
    }
}
