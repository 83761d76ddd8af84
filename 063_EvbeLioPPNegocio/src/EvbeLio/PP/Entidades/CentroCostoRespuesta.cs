using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Response shape for a cost center. CODCENTROCOSTO carries [Key], so Entity Framework treats
    /// it as the identity of each row. FECHACREACION is held as a string rather than a date, and
    /// ZONA is the only nullable number.
    /// </summary>
    public class CentroCostoRespuesta
    {
        /// <summary>
        /// CODCENTROCOSTO
        /// </summary>
        [Key]
        public string CODCENTROCOSTO { get; set; }

        /// <summary>
        /// CENTROCOSTO
        /// </summary>
        public string CENTROCOSTO { get; set; }

        /// <summary>
        /// CODCIUDAD
        /// </summary>
        public decimal CODCIUDAD { get; set; }

        /// <summary>
        /// CODSUCURSAL
        /// </summary>
        public decimal CODSUCURSAL { get; set; }

        /// <summary>
        /// CODPADRE
        /// </summary>
        public string CODPADRE { get; set; }

        /// <summary>
        /// ESGRUPO
        /// </summary>
        public string ESGRUPO { get; set; }

        /// <summary>
        /// NIVEL
        /// </summary>
        public decimal NIVEL { get; set; }

        /// <summary>
        /// CODARBOLFORMATO
        /// </summary>
        public decimal CODARBOLFORMATO { get; set; }

        /// <summary>
        /// CODALTERNO
        /// </summary>
        public string CODALTERNO { get; set; }

        /// <summary>
        /// ZONA
        /// </summary>
        public decimal? ZONA { get; set; }

        /// <summary>
        /// CODCENTROCOSTOTIPO
        /// </summary>
        public decimal CODCENTROCOSTOTIPO { get; set; }

        /// <summary>
        /// ACTIVO
        /// </summary>
        public string ACTIVO { get; set; }

        /// <summary>
        /// FECHACREACION
        /// </summary>
        public string FECHACREACION { get; set; }
    }
}
