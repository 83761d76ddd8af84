using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionTiempoOT_MVPE
    {
    }
}
