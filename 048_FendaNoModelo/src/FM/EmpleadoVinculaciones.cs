/*
 * Holds one CodEmpleado with a list of EmpleadoEntidadActiva and a separate UltimaVinculacion,
 * which is set independently of the list.
 */
using FendaNo.Modelo.PE.PEParticular;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmpleadoVinculaciones
    {
        public decimal CodEmpleado { get; set; }
        public List<EmpleadoEntidadActiva> Vinculaciones { get; set; }
        public EmpleadoEntidadActiva UltimaVinculacion { get; set; }
    }
}
