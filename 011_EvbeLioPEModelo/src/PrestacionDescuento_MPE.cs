using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Clase de Modelo: Descuentos de GALBEDEX en PreTP y Valores Adicionales en prestacion
    /// </summary>
    public class PrestacionDescuento_MPE
    {
        /// <summary>
        /// Decimal: Codigo de la prestacion
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }
        /// <summary>
        /// Decimal: Descuento pagado por FNA
        /// </summary>
        public Nullable<decimal> PARTEFNA { get; set; }
        /// <summary>
        /// Decimal: Descuento pagado por GALBEDEX
        /// </summary>
        public Nullable<decimal> PARTEFOMAG { get; set; }
    }
}
