using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Ausentismo del modelo Sicof que lee SicofSe (tabla ausentismo): solo lo que consulta.
    /// </summary>
    public class ausentismo
    {
        public string cedula { get; set; }
        public bool estado { get; set; }
        public DateTime fechaInicial { get; set; }
        public DateTime fechaFinal { get; set; }
    }
}
