using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionEmpleado_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public string TIPOPROCESO { get; set; }
    }
}
