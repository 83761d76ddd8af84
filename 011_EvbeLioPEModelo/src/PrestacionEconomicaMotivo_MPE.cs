using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Clase de modelo: PrestacionEconomicaMotivo_MPE
    /// </summary>
    public class PrestacionEconomicaMotivo_MPE
    {
        /// <summary>
        /// Decimal: Codigo de la prestacion
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Decimal: Codigo del resultado
        /// </summary>
        public decimal CODRESULTADO { get; set; }
        /// <summary>
        /// Decimal: Consecutivo
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
        /// <summary>
        /// Texto: Motivo
        /// </summary>
        public string MOTIVO { get; set; }
        /// <summary>
        /// Texto: Usuario que agrega el motivo
        /// </summary>
        public string USUARIO { get; set; }
        /// <summary>
        /// Fecha: Fecha de modificacion del resultado
        /// </summary>
        public DateTime FECHA { get; set; }
    }
}
