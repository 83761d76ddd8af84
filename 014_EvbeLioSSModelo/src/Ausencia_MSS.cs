/*
 * Data class for one Ausencia row, keyed by the decimals SECUENCIAAUSENCIA and NUMVINCULACION,
 * with nullable codes, dates and day counts, and text flags such as ESPRORROGA and ESTADO. Entity
 * Framework maps the members without [NotMapped]; every member after CODENTIDADPAGADORA is marked
 * [NotMapped], so it is never read from or written to the table. Those related objects and texts
 * stay null until other code fills them in.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.SS.Modelo
{
    public class Ausencia_MSS
    {
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Type and subtype are nullable here, though AusenciaSubTipo_MSS holds both as required
        /// decimals, so lookups by these codes must handle rows that have neither.
        /// </summary>
        public decimal? CODAUSENCIATIPO { get; set; }
        public decimal? CODAUSENCIASUBTIPO { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        /// <summary>
        /// Day counts and costs are nullable; LINQ's Sum over decimal? skips nulls, so a null is
        /// counted the same as zero in totals.
        /// </summary>
        public decimal? DIASCALENDARIO { get; set; }
        public decimal? DIASHABILES { get; set; }
        public decimal? CODAUSENCIAESTADO { get; set; }
        public string ESPRORROGA { get; set; }
        public decimal? PRORROGASECUENCIA { get; set; }
        public string REGISTROMEDICO { get; set; }
        public DateTime? FECHASOLICITUDPERMISO { get; set; }
        public string MOTIVOPERMISO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? VINCULACIONDET { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DIASCOSTO { get; set; }
        public decimal? COSTODIARIO { get; set; }
        public string OBS { get; set; }
        public decimal? NUMEROINCAPACIDAD { get; set; }
        public string CODDIAGNOSTICOTIPO { get; set; }
        public DateTime? FECHAOCURRENCIA { get; set; }
        public string ESTADO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODAUSENCIAREF { get; set; }
        public DateTime? FECHATRANSCRIPCION { get; set; }
        public decimal? CODCIUDADENTIDAD { get; set; }
        /// <summary>
        /// CODENTIDAD and CODTIPOENTIDADEXPIDE are only codes; the matching EntidadSalud object
        /// below is unmapped and must be loaded separately.
        /// </summary>
        public decimal? CODENTIDAD { get; set; }
        public string OTRAENTIDAD { get; set; }
        public decimal? CODTIPOENTIDADEXPIDE { get; set; }
        public decimal? CODENTIDADPAGADORA { get; set; }
        [NotMapped]
        public EntidadSalud_MSS EntidadSalud { get; set; }
        [NotMapped]
        public string CajaExpide { get; set; }
        /// <summary>
        /// CIUDAD and ENTIDAD are public fields rather than properties, unlike every other member
        /// of this class.
        /// </summary>
        [NotMapped]
        public string CIUDAD;
        [NotMapped]
        public string ENTIDAD;
        /// <summary>
        /// Vinculacion_MSS is referenced here but is not mapped, so it stays null after a plain
        /// load.
        /// </summary>
        [NotMapped]
        public Vinculacion_MSS Vinculacion { get; set; }
        [NotMapped]
        public AusenciaTipo_MSS AusenciaTipo { get; set; }
        [NotMapped]
        public AusenciaSubTipo_MSS AusenciaSubTipo { get; set; }
        [NotMapped]
        public AusenciaRecobro_MSS AusenciaRecobro { get; set; }
        [NotMapped]
        public Empleado_MSS Empleado { get; set; }
        [NotMapped]
        public FondoPorEmpleado_MSS FondoPorEmpleado { get; set; }
        [NotMapped]
        public Empresa_MPP Empresa { get; set; }
    }
}
