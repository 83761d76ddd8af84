/*
 * Same three-type layout as TasaBancaria_M, but with a single Tasa. The main type adds TasaString
 * and Modo, the filter has an optional FechaInicio and FechaFin plus a list of items, and each
 * item keeps the code, dates and Tasa.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TasaDTF_M
    {
        public decimal CodTasaDTF { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Tasa { get; set; }
        public string TasaString { get; set; }
        public string Modo { get; set; }

    }

    public class TasaDTFFiltro_M
    {
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public List<TasaDTFItem_M> FiltroLista { get; set; }
    }

    public class TasaDTFItem_M
    {
        public decimal CodTasaDTF { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Tasa { get; set; }
    }
}
