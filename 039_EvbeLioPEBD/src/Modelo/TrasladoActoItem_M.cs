using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    public class TrasladoActoItem_M
    {
        public decimal CodTrasladoActo { get; set; }
        public TrasladoActo_MPE TrasladoActo { get; set; }
        public string EsPasoFinal { get; set; }
        public string Paso { get; set; }
        public string EstadoAADet { get; set; }
    }
}
