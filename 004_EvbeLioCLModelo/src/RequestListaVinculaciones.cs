/*
 * Request model carrying one entity code and name plus a list of employee codes that is null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class RequestListaVinculaciones
    {
        public Decimal CodEntidad { get; set; }

        public string Entidad { get; set; }

        public List<Decimal> ListaCodEmpleado { get; set; }
    }
}
