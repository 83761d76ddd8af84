/*
 * Maps a cost center keyed by string, placed in a city and branch, and arranged as a tree through
 * CODPADRE, NIVEL and ESGRUPO.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CentroCosto_TPP
    {
        [Key]
        public String CODCENTROCOSTO { get; set; }
        public String CENTROCOSTO { get; set; }
        public decimal CODCIUDAD { get; set; }
        public decimal CODSUCURSAL { get; set; }
        public String CODPADRE { get; set; }
        public String ESGRUPO { get; set; }
        public decimal NIVEL { get; set; }
        public decimal CODARBOLFORMATO { get; set; }
        public String CODALTERNO { get; set; }
        /// <summary>
        /// ZONA and FECHACREACION are the only nullable value fields; other decimals read 0 when
        /// unset.
        /// </summary>
        public decimal? ZONA { get; set; }
        public decimal CODCENTROCOSTOTIPO { get; set; }
        public String ACTIVO { get; set; }
        public DateTime? FECHACREACION { get; set; }
    }
}
