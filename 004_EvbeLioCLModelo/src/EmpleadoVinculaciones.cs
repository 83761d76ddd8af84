/*
 * Groups an employee code with a list of EmpleadoEntidadActiva entries and a separate
 * UltimaVinculacion entry. Neither is filled or checked here.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;


namespace EvbeLio.CL.Modelo
{
    public class EmpleadoVinculaciones
    {
        public Decimal CodEmpleado { get; set; }

        public List<EmpleadoEntidadActiva> Vinculaciones { get; set; }

        public EmpleadoEntidadActiva UltimaVinculacion { get; set; }
    }
}
