/*
 * Storage shape for a news report header: name, period, creation date, responsible employee,
 * dependency and state code.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ReporteNovedad_MPP
    {
        public decimal CODREPORTENOVEDAD { get; set; }

        public string REPORTENOVEDAD { get; set; }

        public string PERIODO { get; set; }

        public DateTime FECHACREACION { get; set; }

        public decimal? CODEMPLEADORESPONSABLE { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string CODESTADOREPNOV { get; set; }

    }
}
