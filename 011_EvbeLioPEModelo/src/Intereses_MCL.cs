using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Clase que representa los itnereses calculados por caso
    /// </summary>
    public class Intereses_MCL
    {
        /// <summary>
        /// Decimal: Concecutivo de los intereses
        /// </summary>
        public decimal CODINTERESES { get; set; }
        /// <summary>
        /// Decimal: Codigo del caso
        /// </summary>
        public decimal CODINTERESESCASO { get; set; }
        /// <summary>
        /// Texto: Simbolo de fecha inicial
        /// </summary>
        public string SIMBOLOFECHAINI { get; set; }
        /// <summary>
        /// Decimal: Dias adicionales a la fecha inicial
        /// </summary>
        public decimal DIASADIFECHAINI { get; set; }
        /// <summary>
        /// Texto: Simbolo de fecha fin
        /// </summary>
        public string SIMBOLOFECHAFIN { get; set; }
        /// <summary>
        /// Decimal: Dias adicionales a la fecha fin
        /// </summary>
        public decimal DIASADIFECHAFIN { get; set; }
        /// <summary>
        /// Decimal: Codigo del tipo de tasa según corresponda
        /// </summary>
        public decimal CODTIPOTASA { get; set; }
        /// <summary>
        /// Decimal: Orden de ejecución (EVALUAR)
        /// </summary>
        public decimal ORDEN { get; set; }
        /// <summary>
        /// Decimal: Codigo Tipo de calculo
        /// </summary>
        public decimal CODPRESTACIONTIPOCALCULO { get; set; }
    }
}
