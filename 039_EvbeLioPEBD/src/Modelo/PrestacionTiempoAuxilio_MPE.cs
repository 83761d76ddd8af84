using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionTiempoAuxilio_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
    }
}
