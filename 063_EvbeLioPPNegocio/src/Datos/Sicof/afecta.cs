using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Lo que afecta a un cargo o a un concepto de ausentismo en el modelo Sicof (tabla afecta); SicofSe lo carga con Include.
    /// </summary>
    public class afecta
    {
        public decimal IDAFECTA { get; set; }
    }
}
