using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioAsignacion_MPE
    {
    }
}
