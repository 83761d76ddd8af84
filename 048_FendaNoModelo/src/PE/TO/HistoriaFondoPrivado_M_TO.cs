/*
 * Describes one private-fund period: its keys, FechaIni to FechaFin, a Dias count and the fund
 * name, plus optional Semanas, Salario and DiasDivididos values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlTypes;

namespace FendaNo.Modelo.PE.TO
{
    public class HistoriaFondoPrivado_M_TO
    {
        public decimal CodPensionFondoPrivado { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodFondoPrivado { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal Dias { get; set; }
        public string FondoPrivado { get; set; }
        public decimal? Semanas { get; set; }
        public decimal? Salario { get; set; }
        public decimal? DiasDivididos { get; set; }
        /// <summary>
        /// Text kept beside the numeric Semanas; nothing here derives one from the other.
        /// </summary>
        public string SemanasStr { get; set; }

    }
}
