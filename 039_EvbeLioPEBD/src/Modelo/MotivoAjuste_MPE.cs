using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class MotivoAjuste_MPE
    {
        public decimal CODMOTIVOAJUSTE { get; set; }
    }
}
