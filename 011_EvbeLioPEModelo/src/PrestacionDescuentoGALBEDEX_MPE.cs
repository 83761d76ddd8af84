using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Descuento de GALBEDEX a prestacion
    /// </summary>
    public class PrestacionDescuentoGALBEDEX_MPE
    {
        /// <summary>
        /// Decimal: Codigo prestacion economica
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }
        /// <summary>
        /// Decimal: Codigo Nomina periodica
        /// </summary>
        public decimal CODNOVPERIODICA { get; set; }
        /// <summary>
        /// Decimal: Valor inicial
        /// </summary>
        public decimal VALORINICIAL { get; set; }
        /// <summary>
        /// Decimal: Valor actualizado
        /// </summary>
        public decimal VALOR { get; set; }
    }
}
