using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Concepto de ausentismo del modelo Sicof (tabla conceptoausentismo) que devuelve SicofSe.ConceptosDeAusentismos.
    /// </summary>
    public class conceptoausentismo
    {
        public decimal CODCONC { get; set; }
        public bool ESTACONC { get; set; }
        public List<afecta> afecta { get; set; }
    }
}
