/*
 * Cost center row keyed by the CODCENTROCOSTO string through the Key attribute. The city, branch,
 * level, tree format and type codes are decimals, while the parent, group flag, alternate code and
 * creation date are strings.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Entidades
{
  public  class CentroCostoRespuesta
    {
        [Key]
        public string CODCENTROCOSTO { get; set; }
        public string CENTROCOSTO { get; set; }
        /// <summary>
        /// A non-nullable decimal, so an absent value reads as 0 rather than null.
        /// </summary>
        public decimal CODCIUDAD { get; set; }
        public decimal CODSUCURSAL { get; set; }
        public string CODPADRE { get; set; }
        public string ESGRUPO { get; set; }
        public decimal NIVEL { get; set; }
        public decimal CODARBOLFORMATO { get; set; }
        public string CODALTERNO { get; set; }
        public decimal CODCENTROCOSTOTIPO { get; set; }
        public string FECHACREACION { get; set; }

    }
}
