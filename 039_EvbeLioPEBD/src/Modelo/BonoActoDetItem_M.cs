using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    public class BonoActoDetItem_M
    {
        public BonoActoDet_MPE BonoActoDet { get; set; }
        public BonoActoFlujo_MPE BonoActoFlujo { get; set; }
        public string Estado { get; set; }
    }
}
