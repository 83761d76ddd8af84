using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Dependencia (despacho) del modelo Sicof (tabla dependencia) que devuelve SicofSe.Despachos, con su dependencia superior.
    /// </summary>
    public class dependencia
    {
        public string CODDEPE { get; set; }
        public string DESMESTADODEPENDENCIA { get; set; }
        public int IDNIVELDEPENDENCIA { get; set; }
        public string INDICACTIVO { get; set; }
        public dependencia dependenciasuperior { get; set; }
    }
}
