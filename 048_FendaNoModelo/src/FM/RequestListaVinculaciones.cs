/*
 * Holds one entity's code and name with a list of CodEmpleado values.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class RequestListaVinculaciones
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public List<decimal> ListaCodEmpleado { get; set; }
    }
}
