/*
 * Record for a pensioner with two parallel blocks of person data, one suffixed _CAUSANTE and one
 * suffixed _BENEFICIARIO. The common fields are NUMVINCULACION, NUMDOCUMENTO, pensioner type,
 * register type, retirement cause and causante code. After the two blocks come resolution,
 * possession, basic amount, percentages, labour situation, retirement dates and flags, benefit
 * type and CODEMPLEADO. Every property is nullable and starts as null.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class PensionadoRUAF_MPE
    {
        #region Comunes
        /// <summary>
        /// The null! initializers set no value other than null on these nullable types, so any
        /// property may be null.
        /// </summary>
        public decimal? NUMVINCULACION { get; set; } = null!;
        #endregion
        public string? NUMDOCUMENTO { get; set; } = null!;
        public decimal? CODPENSIONADOTIPO { get; set; } = null!;
        public decimal? TIPOREG { get; set; } = null!;
        public decimal? CODCAUSARETIRO { get; set; } = null!;
        public decimal? CODCAUSANTE { get; set; } = null!;
        /// <summary>
        /// FECHAFALLECIMIENTO is a separate property from FECHAFALLECIMIENT_CAUSANTE and
        /// FECHAFALLECIMIENT_BENEFICIARIO. They are not linked, so each must be filled on its own.
        /// </summary>
        public DateTime? FECHAFALLECIMIENTO { get; set; } = null!;
        /// <summary>
        /// The causante block holds employee code, document type and number, names, birth date,
        /// sex, birth and residence city and department codes, pension type and death date.
        /// </summary>
        public decimal? CODEMPLEADO_CAUSANTE { get; set; } = null!;
        public string? TIPODOCUMENTO_CAUSANTE { get; set; } = null!;
        public string? DOCUMENTO_CAUSANTE { get; set; } = null!;
        public string? APELLIDO1_CAUSANTE { get; set; } = null!;
        public string? APELLIDO2_CAUSANTE { get; set; } = null!;
        public string? NOMBRE1_CAUSANTE { get; set; } = null!;
        public string? NOMBRE2_CAUSANTE { get; set; } = null!;
        public DateTime? FECHANACIMIENTO_CAUSANTE { get; set; } = null!;
        public string? SEXO_CAUSANTE { get; set; } = null!;
        public decimal? CODCIUNACIMIENTO_CAUSANTE { get; set; } = null!;
        public decimal? CODDEPANACIMIENTO_CAUSANTE { get; set; } = null!;
        public decimal? CODCIURESIDENCIA_CAUSANTE { get; set; } = null!;
        public decimal? CODDEPARESIDENCIA_CAUSANTE { get; set; } = null!;
        public decimal? CODPENSIONTIPO_CAUSANTE { get; set; } = null!;
        public DateTime? FECHAFALLECIMIENT_CAUSANTE { get; set; } = null!;
        /// <summary>
        /// The beneficiario block repeats the causante fields one for one under the _BENEFICIARIO
        /// suffix. Any change to one block's set of fields would have to be matched in the other to
        /// keep them parallel.
        /// </summary>
        public decimal? CODEMPLEADO_BENEFICIARIO { get; set; } = null!;
        public string? TIPODOCUMENTO_BENEFICIARIO { get; set; } = null!;
        public string? DOCUMENTO_BENEFICIARIO { get; set; } = null!;
        public string? APELLIDO1_BENEFICIARIO { get; set; } = null!;
        public string? APELLIDO2_BENEFICIARIO { get; set; } = null!;
        public string? NOMBRE1_BENEFICIARIO { get; set; } = null!;
        public string? NOMBRE2_BENEFICIARIO { get; set; } = null!;
        public DateTime? FECHANACIMIENTO_BENEFICIARIO { get; set; } = null!;
        public string? SEXO_BENEFICIARIO { get; set; } = null!;
        public decimal? CODCIUNACIMIENTO_BENEFICIARIO { get; set; } = null!;
        public decimal? CODDEPANACIMIENTO_BENEFICIARIO { get; set; } = null!;
        public decimal? CODCIURESIDENCIA_BENEFICIARIO { get; set; } = null!;
        public decimal? CODDEPARESIDENCIA_BENEFICIARIO { get; set; } = null!;
        public decimal? CODPENSIONTIPO_BENEFICIARIO { get; set; } = null!;
        public DateTime? FECHAFALLECIMIENT_BENEFICIARIO { get; set; } = null!;
        /// <summary>
        /// NUMERORESOLUCION is text, while FECHARESOLUCION is the matching nullable date.
        /// </summary>
        public string? NUMERORESOLUCION { get; set; } = null!;
        public DateTime? FECHARESOLUCION { get; set; } = null!;
        public DateTime? POSESIONFECHA { get; set; } = null!;
        public decimal? BASICO { get; set; } = null!;
        /// <summary>
        /// PORCENTAJE is a string, while PORCENTAJE_VIND, PORCENTAJEPARTICIPACION and
        /// PORCENTAJEINVALIDEZ are decimals. Arithmetic on PORCENTAJE needs parsing first.
        /// </summary>
        public decimal? PORCENTAJE_VIND { get; set; } = null!;
        public string? PORCENTAJE { get; set; } = null!;
        public decimal? PORCENTAJEPARTICIPACION { get; set; } = null!;
        public decimal? PORCENTAJEINVALIDEZ { get; set; } = null!;
        public decimal? CODSITUACIONLABORAL { get; set; } = null!;
        /// <summary>
        /// RETIROFECHA and RETIROFECHALIQ are nullable dates, and RETIROCONFIRMADO is a string, not
        /// a bool.
        /// </summary>
        public DateTime? RETIROFECHA { get; set; } = null!;
        public DateTime? RETIROFECHALIQ { get; set; } = null!;
        public string? RETIROCONFIRMADO { get; set; } = null!;
        public string? TIPOPRESTACION { get; set; } = null!;
        /// <summary>
        /// CODEMPLEADO is separate from CODEMPLEADO_CAUSANTE and CODEMPLEADO_BENEFICIARIO.
        /// </summary>
        public decimal? CODEMPLEADO { get; set; } = null!;
    }
}
