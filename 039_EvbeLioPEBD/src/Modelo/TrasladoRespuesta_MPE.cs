using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class TrasladoRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public decimal NUMEROACTOADMINISTRATIVO { get; set; }
        public string MOTIVOACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public string USUARIOCREACION { get; set; }
    }
}
