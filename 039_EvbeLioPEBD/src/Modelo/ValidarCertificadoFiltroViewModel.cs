using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ValidarCertificadoFiltroViewModel
    {
        public string Empleado { get; set; }
        public decimal? CodEmpleado { get; set; }
    }
}
