using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ValidarCertificadoFiltroItem
    {
        public decimal CodEntidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
    }
}
