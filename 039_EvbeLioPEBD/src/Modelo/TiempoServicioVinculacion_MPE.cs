using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TiempoServicioVinculacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
    }
}
