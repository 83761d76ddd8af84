using System;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Clase petición para consultar los pagos de cesantias con base en un listado de codigos de empleado y una entidad
    /// </summary>
    public class RequestPagoCesantias
    {
        /// <summary>
        /// The employee list starts null, and CodEntidad reads 0 when unset.
        /// </summary>
        public List<Decimal> ListaCodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
