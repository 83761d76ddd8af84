/*
 * Entity holding one detail row that carries NUMVINCULACION and CODEMPLEADO, with its validity
 * dates, organizational codes, salary amounts, liquidation dates, origin references and audit
 * fields. Non-nullable value properties need a non-null column value whenever EF materializes a
 * row, while the nullable ones carry absent values as null. The NotMapped block at the end adds
 * members that a context honoring the attribute neither reads nor writes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    /// <summary>
    /// No property carries [Key] and none follows EF's Id naming convention, so identifying rows of
    /// this type is left to the configuration of whichever context maps it.
    /// </summary>
    public class VinculacionDetalle_TPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// Both bounds are nullable, unlike the period dates of VacacionesTomadas_TCL, so readers
        /// must allow for a missing start or end.
        /// </summary>
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal CODESQUEMA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }
        public decimal? CODFRECUENCIA { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        /// <summary>
        /// BASICO is a non-nullable decimal, so an unset instance carries 0, whereas BASICOENCARGO
        /// below can tell null apart from 0.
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
        /// Non-nullable, so a new instance holds DateTime.MinValue here until assigned, and that
        /// value is what gets written if it is left so.
        /// </summary>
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
        public string CODPOSICION { get; set; }

        /// <summary>
        /// Columns of the Sicof model of another version, read only by SicofSe through its own
        /// context (SicofContexto maps them); PPContext leaves them out, so its SQL is unchanged.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal FKVINCULACION { get; set; }
        /// <summary>
        /// Under a context that honors NotMapped these members are never filled from a row, so on
        /// loaded entities the decimals stay 0, Estado stays false and DESMOTIVOFINALVINCULACION
        /// stays null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal IDTIPOEMPLEO { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal CODCCOS { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool Estado { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DESMOTIVOFINALVINCULACION { get; set; }

    }

}

/*FIN METADADOS*/
