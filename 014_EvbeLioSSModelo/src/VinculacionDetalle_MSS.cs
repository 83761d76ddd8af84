/*
 * Carries one detail row of an employee's bond. It holds the keys and sequence, validity and
 * liquidation dates, position, level, schedule, salary and acting-role fields, organisational
 * codes, administrative-act data and audit fields. The last three properties hold related branch,
 * area and work-situation objects. They are marked NotMapped, so Entity Framework leaves them out
 * when it maps the table, and the caller must fill them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
namespace EvbeLio.SS.Modelo
{
    public class VinculacionDetalle_MSS
    {
        /// <summary>
        /// CODEMPLEADO, VINCULACIONDET, SECUENCIA and NUMVINCULACION are non-nullable decimals, so
        /// each one reads 0 until it is set.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public decimal CODFRECUENCIA { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        /// <summary>
        /// BASICO is required while BASICOENCARGO is nullable, so a row with no acting role can
        /// leave BASICOENCARGO null.
        /// </summary>
        public decimal BASICO { get; set; }
        public decimal CODTURNO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
        public string CODENCARGO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal CODGRUPORIESGO { get; set; }
        /// <summary>
        /// CODSUCURSAL is nullable here, while the Sucursal_MSS key it relates to is not.
        /// </summary>
        public decimal? CODSUCURSAL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string MANEJAPUNTOS { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODAREA { get; set; }
        public decimal CODCIUDADUBICACIONLABORAL { get; set; }
        public decimal TIPOREG { get; set; }
        public decimal? REFNUMVINCULACION { get; set; }
        public decimal REALVINCULACIONDET { get; set; }
        public decimal? REFVINCULACIONDET { get; set; }
        public decimal? CODAREAEDUCATIVA { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal? CODNIVELDICTA { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string OBS { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal HORASTRAB { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }        
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public string GRADO { get; set; }
        public string GRADOENCARGO { get; set; }
        public DateTime? FECHAINILIQ { get; set; }
        public DateTime? FECHAFINLIQ { get; set; }
        public DateTime? FECHALIQRETROACTIVO { get; set; }        
        public string OTRAAREAEDUCATIVATECNICA { get; set; }        
        public string CODDEPENDENCIAENCARGO { get; set; }
        public string CODCENTROCOSTOENCARGO { get; set; }        
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODOCURRENCIA { get; set; }
		public decimal? CODOCURRENCIAREF { get; set; }
		/// <summary>
		/// NotMapped, from System.ComponentModel.DataAnnotations.Schema, keeps these objects out of
		/// the column mapping. They are not filled from the table and stay null unless code assigns
		/// them.
		/// </summary>
		[NotMapped]
		public SituacionLaboral_MSS SituacionLaboral { get; set; }
		[NotMapped]
		public Area_MSS Area { get; set; }
		[NotMapped]
		public Sucursal_MSS Sucursal { get; set; }

	}
}
