/*
 * Receives cost center data with every field typed as a string, including values that
 * CentroCosto_TPP stores as decimals.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace EvbeLio.PP.API
{
    public class CentroCostoModel
    {
        /// <summary>
        /// Required fails validation for null and, by default, for empty strings. It does not check
        /// that CODCIUDAD or CODSUCURSAL hold numbers.
        /// </summary>
        [Required()]
        public string CODCENTROCOSTO { get; set; }
        [Required()]        
        public string CENTROCOSTO { get; set; }
        [Required()]
        public string CODCIUDAD { get; set; }        
        [Required]
        public string CODSUCURSAL { get; set; }
        public string CODPADRE { get; set; }        
        public string ESGRUPO { get; set; }
        public string NIVEL { get; set; }
        public string CODARBOLFORMATO { get; set; }
        public string CODALTERNO { get; set; }
        public string ZONA { get; set; }
        public string CODCENTROCOSTOTIPO { get; set; }
        public string ACTIVO { get; set; }
    }
}
