using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class EmpleadoPrestacion_MPE
    {
        public decimal CODEMPLEADO { get; set; }
    }
}
