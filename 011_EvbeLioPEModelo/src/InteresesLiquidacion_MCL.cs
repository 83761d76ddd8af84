using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Clase que representa la Solicitud del caso para liquidar intereses
    /// </summary>
    public class InteresesLiquidacion_MCL
    {
        /// <summary>
        /// Decimal: Codigo de la prestacion
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoPrestacion")]
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Decimal: Codigo del caso de Liquidación
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal CODTIPOEVALUADO { get; set; }
        /// <summary>
        /// Decimal: Codigo del concepto evaluado
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoEvaluado")]
        public decimal CODEVALUADO { get; set; }
        /// <summary>
        /// Decimal: Consecutivo 1
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal CONSECUTIVO1 { get; set; }
        /// <summary>
        /// Decimal: Consecutivo 2
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal CONSECUTIVO2 { get; set; }
        /// <summary>
        /// Decimal: Codigo del caso de Liquidación
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal CODCASO { get; set; }
        /// <summary>
        /// Texto: Concepto valor
        /// </summary>
        [Column(TypeName = "VARCHAR2")]
        [Display(Name = "CodigoInteresesCaso")]
        public string CONCEPTOVALOR { get; set; }
        /// <summary>
        /// Decimal: Valor pagado o reconocido
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal VALOR { get; set; }
        /// <summary>
        /// Fecha: Fecha del concepto valor
        /// </summary>
        [Column(TypeName = "DATE")]
        [Display(Name = "FechaSolicitud", ResourceType = typeof(CO.Recursos.General.General_Resources))]
        public DateTime FECHA { get; set; }
        /// <summary>
        /// Decimal: Codigo del tipo de tasa según el caso
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "CodigoInteresesCaso")]
        public decimal CODTIPOTASA { get; set; }
        /// <summary>
        /// Decimal: Tasa
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "ValorInactivo")]
        public decimal TASA { get; set; }
        /// <summary>
        /// Decimal: Tasa diaria
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "ValorInactivo")]
        public decimal TASADIARIA { get; set; }
        /// <summary>
        /// Decimal: Interes del dia
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "ValorInactivo")]
        public decimal INTERESDIA { get; set; }
        /// <summary>
        /// Decimal: Acumulado
        /// </summary>
        [Column(TypeName = "NUMBER")]
        [Display(Name = "ValorInactivo")]
        public decimal INTERESACUMULADO { get; set; }
    }
}
