using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Clase ModeloPE: Prestacion economica Error
    /// </summary>
    public class PrestacionEconomicaError_MPE
    {
        /// <summary>
        /// Decimal: codigo de la prestacion economica
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }
        /// <summary>
        /// Decimal: Consecutivo
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
        /// <summary>
        /// Texto: Error
        /// </summary>
        public string ERROR { get; set; }
        /// <summary>
        /// Fecha: Fecha del error
        /// </summary>
        public DateTime FECHA { get; set; }
        /// <summary>
        /// Texto: Usuario que genero el error
        /// </summary>
        public string USUARIO { get; set; }
    }
}
