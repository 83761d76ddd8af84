using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Cargo del modelo Sicof (tabla cargoc) que devuelve SicofSe.Cargos, con lo que lo afecta.
    /// </summary>
    public class cargoc
    {
        public decimal CODCARGO { get; set; }
        public bool ESTACARGO { get; set; }
        public List<afecta> afecta { get; set; }
    }
}
