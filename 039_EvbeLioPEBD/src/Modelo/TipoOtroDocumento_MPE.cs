using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TipoOtroDocumento_MPE
    {
        public decimal CODTIPOOTRODOCUMENTO { get; set; }
    }
}
