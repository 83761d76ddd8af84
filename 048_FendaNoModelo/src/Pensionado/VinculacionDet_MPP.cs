/*
 * Maps one row of VINCULACIONDET: a dated detail under an employee's NUMVINCULACION with
 * assignment codes, base salary and a parallel set of ENCARGO fields. Non-nullable numeric columns
 * read as 0 and FECHACREACION as DateTime.MinValue if never set. Nullable ones stay null, so a
 * caller can tell an empty value from zero.
 */
using System;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla VINCULACIONDET
    /// </summary>
    public class VinculacionDet_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// FECHAINI and FECHAFIN are both nullable here, unlike the required FECHAINI of
        /// CuentaBancaria_MPP.
        /// </summary>
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public decimal CODFRECUENCIA { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        /// <summary>
        /// BASICO is required while BASICOENCARGO is nullable; with CODENCARGO, GRADOENCARGO,
        /// CODDEPENDENCIAENCARGO and CODCENTROCOSTOENCARGO it forms the ENCARGO set that mirrors
        /// the regular fields.
        /// </summary>
        public decimal BASICO { get; set; }
        public decimal CODTURNO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
        public string CODENCARGO { get; set; }
        public decimal? BASICOENCARGO { get; set; }
        public decimal CODGRUPORIESGO { get; set; }
        public decimal? CODSUCURSAL { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string MANEJAPUNTOS { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal CODAREA { get; set; }
        public decimal CODCIUDADUBICACIONLABORAL { get; set; }
        public decimal TIPOREG { get; set; }
        /// <summary>
        /// REFNUMVINCULACION and REFVINCULACIONDET are nullable references, while
        /// REALVINCULACIONDET is not nullable and reads as 0 if unset.
        /// </summary>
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
        /// <summary>
        /// FECHACREACION is required and FECHAMODIFICACION nullable, so an unmodified row keeps
        /// only the creation date.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal HORASTRAB { get; set; }
        public decimal? CODAREAEDUCATIVATECNICA { get; set; }
        /// <summary>
        /// ORIGEN, DETORIGEN and DETORIGEN2 are independent nullable numbers.
        /// </summary>
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public string GRADO { get; set; }
        public string GRADOENCARGO { get; set; }
        /// <summary>
        /// These settlement dates are separate from FECHAINI and FECHAFIN, and all three are
        /// nullable.
        /// </summary>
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
    }
}
