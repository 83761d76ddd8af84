using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Holds the capital amount for one claim and linkage number. CODCONCEPTO is a string, while
    /// the other codes are decimal.
    /// </summary>
    public class PrestacionFalloCapital_MPE
    {
        /// <summary>
        /// Decimal:  Código de la prestacion
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Decimal: Número de vínculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// Fecha: Inicio desde cuando rige la Nomina
        /// </summary>
        public DateTime FECHA { get; set; }
        /// <summary>
        ///  Decimal: Valor pagado o reconocido
        /// </summary>
        public decimal VALOR { get; set; }
        /// <summary>
        /// Texto: Código del concepto
        /// </summary>
        public string CODCONCEPTO { get; set; }
        public string TIPO { get; set; }
    }
}
