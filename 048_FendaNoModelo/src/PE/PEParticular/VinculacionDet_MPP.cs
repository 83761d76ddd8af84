/*
 * Holds the full stored row for one detail of a NUMVINCULACION. It carries coded values, BASICO
 * and HORASTRAB, the ENCARGO fields, REF* references to another row, administrative-act data,
 * origin codes, creation and change data, and liquidation dates. It has no behaviour: field types
 * alone decide whether an unset value reads as null, 0 or DateTime.MinValue.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class VinculacionDet_MPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal VINCULACIONDET { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public DateTime? FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        /// <summary>
        /// Code types are mixed: CODESQUEMA, CODNIVELCONTRATACION, CODFRECUENCIA and similar codes
        /// are non-nullable decimals that read 0 when unset, while CODCARGOEMPRESA, CODCENTROCOSTO
        /// and CODDEPENDENCIA are strings. Conversions must follow each field's own type.
        /// </summary>
        public decimal CODESQUEMA { get; set; }

        public string CODCARGOEMPRESA { get; set; }

        public decimal CODNIVELCONTRATACION { get; set; }

        public decimal CODFRECUENCIA { get; set; }

        public decimal CODDEDICACIONLABORAL { get; set; }

        public string CODCENTROCOSTO { get; set; }

        public decimal BASICO { get; set; }

        public decimal CODTURNO { get; set; }

        public decimal CODSITUACIONLABORAL { get; set; }

        /// <summary>
        /// CODENCARGO, BASICOENCARGO, GRADOENCARGO, CODDEPENDENCIAENCARGO and CODCENTROCOSTOENCARGO
        /// sit beside the base values. BASICOENCARGO is the only number among them and is nullable,
        /// unlike BASICO.
        /// </summary>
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
        /// REFNUMVINCULACION and REFVINCULACIONDET are nullable, so a row need not point at
        /// another, whereas REALVINCULACIONDET is non-nullable and reads 0 when unset.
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
        /// FECHACREACION is non-nullable and reads DateTime.MinValue when unset, while
        /// FECHAMODIFICACION and FECHAMONITOREO are nullable.
        /// </summary>
        public DateTime FECHACREACION { get; set; }

        public string USUARIO { get; set; }

        public decimal HORASTRAB { get; set; }

        public decimal? CODAREAEDUCATIVATECNICA { get; set; }

        /// <summary>
        /// ORIGEN, DETORIGEN and DETORIGEN2 are all nullable, matching the origin fields of
        /// Vinculacion_MPP.
        /// </summary>
        public decimal? ORIGEN { get; set; }

        public decimal? DETORIGEN { get; set; }

        public decimal? DETORIGEN2 { get; set; }

        public string GRADO { get; set; }

        public string GRADOENCARGO { get; set; }

        public DateTime? FECHAINILIQ { get; set; }

        public DateTime? FECHAFINLIQ { get; set; }



        public DateTime? FECHALIQRETROACTIVO { get; set; }


        /// <summary>
        /// Free text held beside the nullable CODAREAEDUCATIVATECNICA code; nothing here requires
        /// only one of them to be set.
        /// </summary>
        public string OTRAAREAEDUCATIVATECNICA { get; set; }

        public string CODDEPENDENCIAENCARGO { get; set; }

        public string CODCENTROCOSTOENCARGO { get; set; }

        public DateTime? FECHAMODIFICACION { get; set; }

        public DateTime? FECHAMONITOREO { get; set; }


        /// <summary>
        /// CODOCURRENCIA and CODOCURRENCIAREF are both nullable and not linked by any rule in this
        /// class.
        /// </summary>
        public decimal? CODOCURRENCIA { get; set; }

        public decimal? CODOCURRENCIAREF { get; set; }
    }
}
