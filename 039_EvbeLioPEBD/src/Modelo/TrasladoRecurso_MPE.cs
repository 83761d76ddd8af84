using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TrasladoRecurso_MPE
    {
        public decimal CODTRASLADOACTO { get; set; }
        public decimal CODTRASLADORECURSO { get; set; }
    }
}
