namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Representa el modelo de la formula
    /// </summary>
    public class PrestacionFormulaItem_M
    {
        /// <summary>
        /// Propiedad CodTipoPrestacionLiq
        /// </summary>
        public decimal CodTipoPrestacionLiq { get; set; }

        /// <summary>
        /// Propiedad TipoPrestacionLiq
        /// </summary>
        public string TipoPrestacionLiq { get; set; }

        /// <summary>
        /// Propiedad CodTipoPrestacion
        /// </summary>
        public decimal CodTipoPrestacion { get; set; }

        /// <summary>
        /// Propiedad CodTipoTramite
        /// </summary>
        public decimal CodTipoTramite { get; set; }

        /// <summary>
        /// Propiedad TipoPrestacion
        /// </summary>
        public string TipoPrestacion { get; set; }

        /// <summary>
        /// Propiedad TipoTramite
        /// </summary>
        public string TipoTramite { get; set; }

        /// <summary>
        /// Propiedad CodFactor
        /// </summary>
        public string CodFactor { get; set; }

        /// <summary>
        /// Propiedad Factor
        /// </summary>
        public string Factor { get; set; }
    }
}
