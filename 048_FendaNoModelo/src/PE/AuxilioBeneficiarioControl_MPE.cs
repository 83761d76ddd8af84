namespace FendaNo.Modelo.PE
{
    using System;

    /// <summary>
    /// Esta clase modela las propiedades del request y response en el proceso del beneficiario del auxilio.
    /// </summary>
    public class AuxilioBeneficiarioControl_MPE
    {
        /// <summary>
        /// Código
        /// </summary>
        public string COMBINACION { get; set; }
        /// <summary>
        /// Código del Parentesco
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
        /// <summary>
        /// Nombre del Parentesco
        /// </summary>
        public string PARENTESCO { get; set; }
        /// <summary>
        /// Nombre del ParentescoLista
        /// </summary>
        public string PARENTESCOLISTA { get; set; }
        /// <summary>
        /// Es repetible o No
        /// </summary>
        public string REPETIBLE { get; set; }
        /// <summary>
        /// Edad nombre del Parentesco
        /// </summary>
        public Nullable<decimal> EDADLIMITE { get; set; }
        /// <summary>
        /// Orden
        /// </summary>
        public decimal ORDEN { get; set; }       
    }
}
