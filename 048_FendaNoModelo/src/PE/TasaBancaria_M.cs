/*
 * Three shapes of rate data. TasaBancaria_M carries Tasa and TasaCorriente both as decimals and as
 * strings, plus a Modo. TasaBancariaFiltro_M holds optional date bounds and a list of
 * TasaBancariaItem_M, and the item type has just the code, dates and both decimal rates.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TasaBancaria_M
    {
        public decimal CodTasaBancaria { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Tasa { get; set; }
        public string TasaStr { get; set; }

        public decimal TasaCorriente { get; set; }
        public string TasaCorrienteStr { get; set; }
        public string Modo { get; set; }
    }

    public class TasaBancariaFiltro_M
    {
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public List<TasaBancariaItem_M> FiltroLista { get; set; }
    }

    public class TasaBancariaItem_M
    {
        public decimal CodTasaBancaria { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Tasa { get; set; }
        public decimal TasaCorriente { get; set; }
    }
}
