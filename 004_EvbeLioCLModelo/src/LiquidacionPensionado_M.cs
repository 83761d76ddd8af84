using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo de datos de liquidación de nómina para los pensionados.
    /// </summary>
    public class LiquidacionPensionado_M
    {
        /// <summary>
        /// Propiedad que indica la clase de concepto que ejecuta la consulta para el esquema de pensionados.
        /// </summary>
        public string ClaseConcepto { get; set; }

        /// <summary>
        /// Propiedad que indica el tipo de concepto que ejecuta la consulta para el esquema de pensionados.
        /// </summary>
        public string TipoConcepto { get; set; }

        /// <summary>
        /// Propiedad que recibe la secuencia de novpeododica que se usa en el código espefico para embargos ley internos GALBEDEX.
        /// </summary>
        public Decimal? SecuenciaNovPeriodica { get; set; }

        /// <summary>
        /// Propiedad que recibe el valor de la novpeododica que se usa en el código espefico para embargos ley internos GALBEDEX.
        /// </summary>
        public Decimal? ValorNovPeriodica { get; set; }
    }
}
