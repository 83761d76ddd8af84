using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionEconomicaEstado_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public DateTime? ASIGNARCRONOGRAMAFECHA { get; set; }
        public string ASIGNARCRONOGRAMAUSUARIO { get; set; }
        public DateTime? REMOVERCRONOGRAMAFECHA { get; set; }
        public string REMOVERCRONOGRAMAUSUARIO { get; set; }
        public DateTime? REPORTARCRONOGRAMAFECHA { get; set; }
        public string REPORTARCRONOGRAMAUSUARIO { get; set; }
        public DateTime? RESPONDERCRONOGRAMAFECHA { get; set; }
        public string RESPONDERCRONOGRAMAUSUARIO { get; set; }
    }
}
