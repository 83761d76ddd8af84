/*
 * Storage shape for one news-report detail line. It holds the link keys, one optional code for
 * each kind of news and an optional dates range.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ReporteNovedadDet_MPP
    {
        public decimal CODREPORTENOVEDAD { get; set; }
        public decimal REPORTENOVEDADDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal? CODSITUACIONLABORAL { get; set; }
        public decimal? CODAUSENCIASUBTIPO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public decimal? CODNOVADICIONAL { get; set; }
        public string CODTIPONOVEDADRENO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        /// <summary>
        /// Not nullable, so it is 0 when unset even though the dates can be null.
        /// </summary>
        public decimal DIAS { get; set; }
        public string CODDEPENDENCIACAMBIO { get; set; }
    }
}
