using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    public class PagoFalloItem
    {
        public Fallo_MPE Fallo { get; set; }
        public Prestacion_MPE Prestacion { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
    }
}
