/*
 * A cronograma code passed as text, an optional CodEntidad and a list of IntCesantiasSeleccionado
 * entries.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class RequestAsignarCronogramaIntCes
    {
        public string CodCronogramaTexto { get; set; }
        public decimal? CodEntidad { get; set; }
        public List<IntCesantiasSeleccionado> Lista { get; set; }
    }
}
