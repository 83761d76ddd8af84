/*
 * Holds nullable CodEntidad and Periodo search values and the matching ConsultaEntidadInt rows,
 * which start as an empty list.
 */
using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class FiltroConsultaEntidadInt
    {

        public decimal? CodEntidad { get; set; }

        public decimal? Periodo { get; set; }
        public List<ConsultaEntidadInt> FiltroLista { get; set; } = new List<ConsultaEntidadInt>();

    }
}
