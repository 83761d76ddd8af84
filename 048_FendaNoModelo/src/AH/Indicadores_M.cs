/*
 * Counts per state for two indicator series, prestations and novelties; each full entry has a
 * state code, a state name, Cantidad and CantidadRegistros, and the Simple variants carry only a
 * decimal Id and two integer counts in their place.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class PrestacionXEstado_M
    {
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public int Cantidad { get; set; }
        public int CantidadRegistros { get; set; }
    }

    public class NovedadXEstado_M
    {
        public decimal CodEstadoNovedad { get; set; }
        public string EstadoNovedad { get; set; }
        public int Cantidad { get; set; }
        public int CantidadRegistros { get; set; }
    }

    public class Indicadores_M
    {
        public List<PrestacionXEstado_M> PrestacionXEstado { get; set; }
        public List<NovedadXEstado_M> NovedadXEstado { get; set; }
    }

    /// <summary>
    /// Drops the state name, leaving a numeric key and two integer counts.
    /// </summary>
    public class IndicadorSimple_M
    {
        public decimal Id { get; set; }
        public int Can { get; set; }
        public int CanReg { get; set; }
    }

    public class IndicadoresSimple_M
    {
        public List<IndicadorSimple_M> PrestacionXEstado { get; set; }
        public List<IndicadorSimple_M> NovedadXEstado { get; set; }
    }
}
