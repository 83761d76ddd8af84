/*
 * Provides two flat records that carry no validation attributes. PrestacionOT_VPE places many
 * prestación fields next to a ...REF counterpart. PrestacionPrevias_VPE is a shorter row of
 * radicado, acto administrativo, notification and payment data.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Only CODPRESTACION, CODEMPLEADO, CODESTADOPRESTACION, CODTIPOTRAMITE,
    /// CODTIPOPRESTACIONPADRE, CODTIPOPRESTACION, CODSOLICITANTE and CODTIPOSOLICITANTE are
    /// non-nullable and read 0 when unset; every other member can be null.
    /// </summary>
    public class PrestacionOT_VPE
    {
        public decimal CODPRESTACION
        { get; set; }

        public decimal CODEMPLEADO
        { get; set; }

        public decimal CODESTADOPRESTACION
        { get; set; }

        public decimal CODTIPOTRAMITE
        { get; set; }

        public decimal CODTIPOPRESTACIONPADRE
        { get; set; }

        public decimal CODTIPOPRESTACION
        { get; set; }

        public Nullable<DateTime> FECHASOLICITUD
        { get; set; }

        public string TIPOPRESTACION
        { get; set; }

        public string TIPOTRAMITE
        { get; set; }

        public string PRESTACION
        { get; set; }

        /// <summary>
        /// Fields suffixed REF, such as NUMERORADICADOREF or FECHASTATUSREF, pair with the
        /// unsuffixed field of the same stem; declaration order does not follow the pairs, so
        /// FECHAACTOREF comes before FECHAACTO.
        /// </summary>
        public Nullable<decimal> CODPRESTACIONREF
        { get; set; }

        public string NUMERORADICADO
        { get; set; }

        public Nullable<DateTime> FECHARADICADO
        { get; set; }

        public string NUMERORADICADOREF
        { get; set; }

        public Nullable<DateTime> FECHARADICADOREF
        { get; set; }

        public string NUMEROACTO
        { get; set; }

        public Nullable<DateTime> FECHAACTOREF
        { get; set; }

        public string NUMEROACTOREF
        { get; set; }

        public Nullable<DateTime> FECHAACTO
        { get; set; }

        public Nullable<DateTime> FECHANOTIFICACION
        { get; set; }

        public Nullable<DateTime> FECHANOTIFICACIONREF
        { get; set; }

        /// <summary>
        /// FECHAPAGO with VALORPAGO, and their REF twins, are separate nullable pairs: a date can
        /// be set without its value, or a value without its date, since no rule links them.
        /// </summary>
        public Nullable<DateTime> FECHAPAGO
        { get; set; }

        public Nullable<decimal> VALORPAGO
        { get; set; }

        public Nullable<DateTime> FECHAPAGOREF
        { get; set; }

        public Nullable<decimal> VALORPAGOREF
        { get; set; }

        public Nullable<decimal> CODMOTIVO
        { get; set; }

        public string DESCRIPCION
        { get; set; }

        public string NUMCUENTA
        { get; set; }

        public Nullable<decimal> CODBANCO
        { get; set; }

        public string CODCUENTATIPO
        { get; set; }

        public string EMAILALTERNO
        { get; set; }

        public decimal CODSOLICITANTE
        { get; set; }

        public string SOLICITANTE
        { get; set; }

        public string EMAILSOLICITANTE
        { get; set; }

        /// <summary>
        /// LIQUIDAR is text rather than a bool, so its values are not constrained here.
        /// </summary>
        public string LIQUIDAR
        { get; set; }

        public Nullable<decimal> CODTIPOPAGO
        { get; set; }

        public Nullable<decimal> VALORFOMAG
        { get; set; }

        /// <summary>
        /// Status, efectividad and prescripción each have a date, and the first two also a mesada
        /// value, both for the prestación and for its REF counterpart.
        /// </summary>
        public Nullable<DateTime> FECHASTATUS
        { get; set; }

        public Nullable<decimal> VALORMESADASTATUS
        { get; set; }

        public Nullable<DateTime> FECHAEFECTIVIDAD
        { get; set; }

        public Nullable<decimal> VALORMESADAEFECTIVIDAD
        { get; set; }

        public Nullable<DateTime> FECHAPRESCRIPCION
        { get; set; }

        public Nullable<DateTime> FECHASTATUSREF
        { get; set; }

        public Nullable<decimal> VALORMESADASTATUSREF
        { get; set; }

        public Nullable<DateTime> FECHAEFECTIVIDADREF
        { get; set; }

        public Nullable<decimal> VALORMESADAEFECTIVIDADREF
        { get; set; }

        public Nullable<DateTime> FECHAPRESCRIPCIONREF
        { get; set; }

        /// <summary>
        /// FECHAMAXIMOPAGOSED and FECHAMAXIMOPAGOFOMAG are nullable dates with no REF counterpart.
        /// </summary>
        public Nullable<DateTime> FECHAMAXIMOPAGOSED
        { get; set; }

        public Nullable<DateTime> FECHAMAXIMOPAGOFOMAG
        { get; set; }

        public Nullable<decimal> CODTIPOCES
        { get; set; }

        public Nullable<decimal> CODMOTIVOCES
        { get; set; }

        public Nullable<decimal> CODMOTIVOCAMREG
        { get; set; }

        public Nullable<decimal> CODREGIMENPARCIAL
        { get; set; }

        /// <summary>
        /// RPFECHADESDE and RPFECHAHASTA form an optional range; nothing here checks that
        /// RPFECHADESDE comes first.
        /// </summary>
        public Nullable<DateTime> RPFECHADESDE
        { get; set; }

        public Nullable<DateTime> RPFECHAHASTA
        { get; set; }

        public Nullable<decimal> IDENTIFICADOREF
        { get; set; }

        public decimal CODTIPOSOLICITANTE
        { get; set; }

        public Nullable<DateTime> FECHAESTADO
        { get; set; }

        public Nullable<decimal> NUMCERTIFICADO
        { get; set; }

        public Nullable<decimal> DIASCOTIZADOS
        { get; set; }

        /// <summary>
        /// FECHAINICIAL and FECHAFINAL, with their REF versions, give two more optional ranges
        /// whose order is not checked here either.
        /// </summary>
        public Nullable<DateTime> FECHAINICIAL
        { get; set; }

        public Nullable<DateTime> FECHAFINAL
        { get; set; }

        public Nullable<DateTime> FECHAINICIALREF
        { get; set; }

        public Nullable<DateTime> FECHAFINALREF
        { get; set; }

        public string OBSERVACIONEMBARGO
        { get; set; }
    }

    /// <summary>
    /// CODPRESTACIONECONOMICA, CODEMPLEADO and CODTIPOPRESTACION are non-nullable and read 0 when
    /// unset; the other members may be null.
    /// </summary>
    public class PrestacionPrevias_VPE
    {
        public string TIPO
        { get; set; }

        public decimal CODPRESTACIONECONOMICA
        { get; set; }

        public string RADICADOXAA
        { get; set; }

        public decimal CODEMPLEADO
        { get; set; }

        public decimal CODTIPOPRESTACION
        { get; set; }

        public string NUMERORADICADO
        { get; set; }

        public Nullable<DateTime> FECHARADICADO
        { get; set; }

        public string NUMEROACTOADMINISTRATIVO
        { get; set; }

        public Nullable<DateTime> FECHAACTOADMINISTRATIVO
        { get; set; }

        public Nullable<DateTime> FECHANOTIFICACION
        { get; set; }

        public Nullable<DateTime> FECHAPAGO
        { get; set; }

        public Nullable<decimal> VALORPAGO
        { get; set; }

        /// <summary>
        /// NUMVINCULACIONREF is the only REF member of this type.
        /// </summary>
        public Nullable<decimal> NUMVINCULACIONREF
        { get; set; }
    }
}
