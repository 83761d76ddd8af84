using System;
using EvbeLio.HG.Modelo;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Columns shared by OT claims, typed as NUMBER, DATE and VARCHAR2. On decimal and DateTime
    /// properties [Required] is always met, because they cannot be null. A missing value arrives as
    /// zero or MinValue.
    /// </summary>
    public class PrestacionOTBase
    {
        /// <summary>
        /// Every [Column] name equals its property name. Renaming a property therefore means
        /// changing the column string too.
        /// </summary>
        [Column("CODPRESTACION", TypeName = "NUMBER")]
        [Required]
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// A zero state code means the state was never set, since [Required] cannot catch it on a
        /// decimal.
        /// </summary>
        [Column("CODESTADOPRESTACION", TypeName = "NUMBER")]
        [Required]
        public decimal CODESTADOPRESTACION { get; set; }
        /// <summary>
        /// CODTIPOTRAMITE and CODTIPOPRESTACION form the same key pair used by
        /// PrestacionOTCtrl_MPE, PresOTFormOnOff_MPE and PresOTFormReq_MPE.
        /// </summary>
        [Column("CODTIPOTRAMITE", TypeName = "NUMBER")]
        [Required]
        public decimal CODTIPOTRAMITE { get; set; }
        [Column("CODTIPOPRESTACION", TypeName = "NUMBER")]
        [Required]
        public decimal CODTIPOPRESTACION { get; set; }
        /// <summary>
        /// FECHASOLICITUD and FECHAESTADO are non-nullable, so unset values arrive as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [Column("FECHASOLICITUD", TypeName = "DATE")]
        [Required]
        public DateTime FECHASOLICITUD { get; set; }
        [Column("FECHAESTADO", TypeName = "DATE")]
        [Required]
        public DateTime FECHAESTADO { get; set; }
        /// <summary>
        /// Under [Required] the filing number fails validation when it is null, empty or only
        /// whitespace.
        /// </summary>
        [Column("NUMERORADICADO", TypeName = "VARCHAR2")]
        [Required]
        public string NUMERORADICADO { get; set; }
        /// <summary>
        /// This date is nullable yet [Required], so validation rejects a claim whose compliance
        /// request date is null.
        /// </summary>
        [Column("FECHASOLICITUDCUMPLIMIENTO", TypeName = "DATE")]
        [Required]
        public DateTime? FECHASOLICITUDCUMPLIMIENTO { get; set; }

        /// <summary>
        /// The requester code and type are decimal; an unset requester reads as 0.
        /// </summary>
        [Column("CODSOLICITANTE", TypeName = "NUMBER")]
        [Required]
        public decimal CODSOLICITANTE { get; set; }
        [Column("CODTIPOSOLICITANTE", TypeName = "NUMBER")]
        [Required]
        public decimal CODTIPOSOLICITANTE { get; set; }
        /// <summary>
        /// [Required] rejects null, empty and whitespace-only strings by default, so both requester
        /// texts must be filled.
        /// </summary>
        [Column("EMAILSOLICITANTE", TypeName = "VARCHAR2")]
        [Required]
        public string EMAILSOLICITANTE { get; set; }
        [Column("SOLICITANTE", TypeName = "VARCHAR2")]
        [Required]
        public string SOLICITANTE { get; set; }
    }

    /// <summary>
    /// Adds pensioner fields to the base claim. Only the first three properties carry [Column], and
    /// none here is [Required].
    /// </summary>
    public class PrestacionOTPensionado_MPE : PrestacionOTBase
    {
        /// <summary>
        /// CODTIPOPRESTACIONENLACE is non-nullable, so an absent link reads as zero.
        /// </summary>
        [Column("CODTIPOPRESTACIONENLACE", TypeName = "NUMBER")]
        public decimal CODTIPOPRESTACIONENLACE { get; set; }
        /// <summary>
        /// The object resolution number and date are both optional, and either may be set without
        /// the other.
        /// </summary>
        [Column("NUMERORESOLUCIONOBJETO", TypeName = "VARCHAR2")]
        public string NUMERORESOLUCIONOBJETO { get; set; }
        [Column("FECHARESOLUCIONOBJETO", TypeName = "DATE")]
        public DateTime? FECHARESOLUCIONOBJETO { get; set; }

        /// <summary>
        /// Texto: Indica la fecha en la que queda ejecutoriado la resolver administrativa de la prestacion.
        /// </summary>
        public DateTime? FECHAEJECUTORIA { get; set; }
        /// <summary>
        /// Decimal: Código del tipo de fallo especial.
        /// </summary>
        public decimal? CODTIPOFALLO { get; set; }
        /// <summary>
        /// Texto: Nombre del Juzgado.
        /// </summary>
        public string JUZGADO { get; set; }
        /// <summary>
        /// Texto: Número de proceso asignado por la autoridad competente.
        /// </summary>
        public string NUMEROPROCESO { get; set; }
        /// <summary>
        /// Decimal: Código de instancia del fallo.
        /// </summary>
        public decimal? CODINSTANCIA { get; set; }
        /// <summary>
        /// Decimal: Código del motivo de desistimiento.
        /// </summary>
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        /// <summary>
        /// Texto: Observaciones del desistimiento.
        /// </summary>
        public string OBSDESISTIMIENTO { get; set; }
        /// <summary>
        /// Texto: Observaciones generales de la prestación.
        /// </summary>
        public string OBSERVACIONES { get; set; }
        /// <summary>
        /// Texto: Observación que genera el expediente en el punto de respuesta de radicación.
        /// </summary>
        public string OBSERVACIONRPTA { get; set; }
        /// <summary>
        /// Decimal: Número de mesadas reconocidas en general.
        /// </summary>
        public decimal? NUMEROMESADASRECONOCIDAS { get; set; }
        /// <summary>
        /// Decimal: Porcentaje de perdida de capacidad laboral.
        /// </summary>
        public decimal? PERDIDACAPACIDADLABORAL { get; set; }
        /// <summary>
        /// Fecha: Fecha expedición documento fiscal PCL.
        /// </summary>
        public DateTime? FECHADICTAMEN { get; set; }
        /// <summary>
        /// Fecha: Fecha estructuración PCL.
        /// </summary>
        public DateTime? FECHAESTRUCTURACION { get; set; }
        /// <summary>
        /// Fecha: Fecha fallecimiento servidor docente.
        /// </summary>
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// Fecha: Fecha de fin de pension postmortem.
        /// </summary>
        public DateTime? FECHAFINPENSIONPOSTMORTEM { get; set; }
        /// <summary>
        /// Decimal: Porcentaje pensión actual que debe pagar GALBEDEX (Parcial o total).
        /// </summary>
        public decimal? PORCENTAJEACTUAL { get; set; }
        /// <summary>
        /// Decimal: Porcentaje ordenado por el fallo (Parcial o total).
        /// </summary>
        public decimal? PORCENTAJEORDENADO { get; set; }
        /// <summary>
        /// Decimal: Porcentaje de sustitución (Parcial o total).
        /// </summary>
        public decimal? PORCENTAJESUCESIVO { get; set; }
        /// <summary>
        /// Fecha: Fecha en que el expediente define o estructura por fallo la prescripción del derecho.
        /// </summary>
        public DateTime? FECHAPRESCRIPCIONORDENADA { get; set; }
        /// <summary>
        /// Decimal: Valor a devolver.
        /// </summary>
        public decimal? VALORDEVOLUCIONDESCUENTO { get; set; }
        /// <summary>
        /// Decimal: Valor mesada GALBEDEX.
        /// </summary>
        public decimal? VALORMESADA { get; set; }
        /// <summary>
        /// Fecha : Fecha admisión o notificación proceso, registrada en el lazo de procesos judiciales.
        /// </summary>
        public DateTime? FECHAADMISION { get; set; }
        /// <summary>
        /// Fecha: Fecha radicación para el pago del valor adicional denominado (Limit. de interes).
        /// </summary>
        public DateTime? FECHAPAGOLIMINTERES { get; set; }
        /// <summary>
        /// Texto: Indica cómo fue expresado el valor de las costas en el fallo (Porcentaje del interés o Pesos).
        /// </summary>
        public string TIPOVALORCOSTA { get; set; }
        /// <summary>
        /// Decimal: Valor expresado en el fallo frente al valor de la costa.
        /// </summary>
        public decimal? VALORCOSTA { get; set; }
        /// <summary>
        /// Decimal: En el caso de ser Pesos este valor corresponde al 100% de las costas, de lo contrario la sumatoria del 100% de costas corresponde a la resta del interés ordenado a pagar menos el % de costas a cobrar por el apoderado.
        /// </summary>
        public decimal? TIENECOSTAS { get; set; }
        /// <summary>
        /// Texto: Indica si el fallo aplica o no indexación.
        /// </summary>
        public string ESINDEXACION { get; set; }
        /// <summary>
        /// Texto: Indica si el fallo ordena el reconocimiento de mesadas sucesivas. Esto impacta el no cálculo de mesadas, generándo solo presupuesto para aprobación.
        /// </summary>
        public string RECONOCEMESADASUCESIVA { get; set; }
        /// <summary>
        /// Decimal: Indica el porcentaje de devolución de los descuentos de ley de las mesadas pensionales de los docentes..
        /// </summary>
        public decimal? CONDICIONPORCENTAJEDEVOLUCION { get; set; }
        /// <summary>
        /// Decimal: Código del tipo de condición de devolución de los descuentos de mesadas pensionales.
        /// </summary>
        public decimal? CODTIPOCONDICIONDEVOLUCION { get; set; }
        /// <summary>
        /// Decimal: Número de vínculación
        /// </summary>
        public decimal? NUMVINCULACION { get; set; }
    }
}
