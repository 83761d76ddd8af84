/*
 * Holds the data shapes for reversing a pension case and for the case records themselves.
 * FiltroPensionReverso gathers search values alongside the chosen case.
 * ReversoProcesoPensionViewModel and DatosInfoEmpleadoRev carry a case code, an employee summary
 * and two observation texts. ObservacionReversarNomina, PrestacionReverso_MPE and
 * ReversarNomina_MPP hold reversal notes and records. PrestacionPension_MPE is the full case
 * record and PrestacionPension_MVPE a narrower row; some fields are nullable in one and not the
 * other, so copying between them needs per-field fallbacks. None of the types has behaviour.
 */
namespace FendaNo.Modelo.PE
{
    using System;
    #region MODELOS VISTA PENSION

    /// <summary>
    /// Can hold the chosen case both as the row PrestacionPension and as Prestacion. The lower-case
    /// name fields are separate from both objects, so nothing keeps them in step.
    /// </summary>
    public class FiltroPensionReverso
    {
        public PrestacionPensionGalbedex_VPE PrestacionPension { get; set; }
        /// <summary>
        /// Nullable, so "no case chosen" is null rather than 0. The same holds for codEmpleado.
        /// </summary>
        public decimal? CodPrestacionReversar { get; set; }
        public Prestacion_MPE Prestacion { get; set; }
        public decimal? codEmpleado { get; set; }
        public string primerNombre { get; set; }
        public string segundoNombre { get; set; }
        public string primerApellido { get; set; }
        public string segundoApellido { get; set; }
        public string estadoPension { get; set; }
        public string desTipoTramite { get; set; }
        public string nroIdentificacion { get; set; }
    }

    public class ReversoProcesoPensionViewModel
    {
        public decimal CodPrestacion { get; set; }
        public DatosInfoEmpleadoRev DatosEmpleadoInfo { get; set; }
        /// <summary>
        /// Observacion and ObservacionReverso are two independent text fields. This type does not
        /// say which one a given step writes.
        /// </summary>
        public string Observacion { get; set; }
        /// <summary>
        /// Non-nullable, so a view model built without this code carries 0 rather than null.
        /// </summary>
        public decimal CodReversoNomina { get; set; }
        public string ObservacionReverso { get; set; }
    }

    public class DatosInfoEmpleadoRev
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
    }

    public class ObservacionReversarNomina
    {

        /// <summary>
        /// Uses the same key names, CODREVERSONOMINA and CODPRESTACION, as ReversarNomina_MPP.
        /// DOCUMENTO is a plain bool that defaults to false.
        /// </summary>
        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public bool DOCUMENTO { get; set; }



    }
    #endregion

    #region $BASE
    public class PrestacionPension_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        /// <summary>
        /// CODTIPOPENSION is the only non-nullable pension-type code here. CODTIPOPENSIONORIGINAL,
        /// CODTIPOPENSIONELEGIDAEMP, CODTIPOPENSIONRECONOCIDA and CODTIPOPENSIONINICIAL are
        /// separate nullable fields, and this type sets none of them from another.
        /// </summary>
        public decimal CODTIPOPENSION { get; set; }
        public decimal? CODSUBTIPOPENSION { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        /// <summary>
        /// Non-nullable here but nullable in PrestacionPensionGalbedex_VPE and
        /// PrestacionPension_MVPE, so a null from those must be mapped to a value before it can be
        /// stored here.
        /// </summary>
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        /// <summary>
        /// FECHACORTE, FECHASTATUS and FECHAESTADO are non-nullable DateTime, so an unset value is
        /// DateTime.MinValue. The other dates here stay null when absent.
        /// </summary>
        public DateTime FECHACORTE { get; set; }
        public DateTime FECHASTATUS { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHADECESO { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal SEMANASCOTIZADAS { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string EMAILALTERNO { get; set; }
        /// <summary>
        /// TIENEHIJOCONDISCAPACIDAD, ACTIVOFECHADECESO, SUSPENDIDO, ESCUOTAPARTE and similar fields
        /// are plain strings, so their allowed values are not constrained by this type.
        /// </summary>
        public string TIENEHIJOCONDISCAPACIDAD { get; set; }
        public string ACTIVOFECHADECESO { get; set; }
        public string PENSIONOTRAENTIDAD { get; set; }
        public decimal? CODFONDOOTRAPENSION { get; set; }
        public DateTime? FECHAOTRAPENSION { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public decimal? PORCENTAJECAPACIDADLABORAL { get; set; }
        public decimal? PORCENTAJEDEFICIENCIA { get; set; }
        public decimal? TOTALDIASPRIVADOS { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public string OBSCUOTAPARTE { get; set; }
        public string ESCUOTAPARTE { get; set; }
        /// <summary>
        /// DIASCOTIZADOS and DIASCOTIZADOSTOTAL, like DIASAUS and DIASAUSTOTAL, are independent
        /// fields. No total is computed here.
        /// </summary>
        public decimal? DIASCOTIZADOS { get; set; }
        public decimal? DIASAUS { get; set; }
        public decimal? DIASCOTIZADOSTOTAL { get; set; }
        public decimal? DIASAUSTOTAL { get; set; }
        public decimal? CODMOTIVOINVALIDEZ { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public decimal? CODPETICIONCP { get; set; }
        public decimal? DIASSEDDIVIDIDOS { get; set; }
        public decimal? DIASOTROSDIVIDIDOS { get; set; }
        public string SUSPENDIDO { get; set; }
        public string SUSPENDIDOHASTARETIRO { get; set; }
        public string ESSOLICITUDSUSTITUCION { get; set; }
        public string ESTIPOPENSIONDESCONOCIDO { get; set; }
        public decimal? CODTIPOPENSIONORIGINAL { get; set; }
        public decimal? CODTIPOPENSIONELEGIDAEMP { get; set; }
        public string TIPOPENSIONELEGIDAOBS { get; set; }
        public decimal? DIASCETIL { get; set; }
        public string CPNOMARCHIVOORIGINAL { get; set; }
        public string CPNOMBREARCHIVO { get; set; }
        public string CPRUTA { get; set; }
        public decimal? CODTIPOPENSIONRECONOCIDA { get; set; }
        public decimal? CODIDENTIFICADORRECONOCIDA { get; set; }
        public string ESSOLICITUDMESADAHEREDEROS { get; set; }
        public decimal? CODTIPOPENSIONINICIAL { get; set; }
        public decimal? DIASINCAPACIDAD { get; set; }


    }

    /// <summary>
    /// Repeats FECHAREVERSION, USUARIOREVERSO and MODULO with ReversarNomina_MPP. FECHAREVERSION is
    /// non-nullable in both, so it is DateTime.MinValue until set.
    /// </summary>
    public class PrestacionReverso_MPE
    {
        public decimal CODREVERSO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public DateTime FECHAREVERSION { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }
        public decimal ESTADOOBS { get; set; }


    }

    public class ReversarNomina_MPP
    {
        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODIGOPENSIONADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public string IDMM { get; set; }
        public DateTime FECHAREVERSION { get; set; }
        public decimal ESTADOREVISION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }


    }

    /// <summary>
    /// View row of a pension case. ORDENTUTELA is non-nullable here but nullable in
    /// PrestacionPensionGalbedex_VPE, so copying from that type needs a fallback for null.
    /// </summary>
    public class PrestacionPension_MVPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal? CODSUBTIPOPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        /// <summary>
        /// ESTADOPRESTACIONPENSION, TIPOTRAMITEPENSION, TIPOPENSION and SUBTIPOPENSION are texts
        /// kept beside their codes. Nothing here keeps a text in step with its code.
        /// </summary>
        public string ESTADOPRESTACIONPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public string TIPOPENSION { get; set; }
        public string SUBTIPOPENSION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public decimal SEMANASCOTIZADAS { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public string USUARIOSUSTANCIACION { get; set; }
        public string TERMINOS { get; set; }
        /// <summary>
        /// Non-nullable, so a row with no order value reads as 0.
        /// </summary>
        public decimal ORDENGESTION { get; set; }
        public string ESSOLICITUDSUSTITUCION { get; set; }
        public decimal ORDENTUTELA { get; set; }
        public string ESTADONOTIFICACION { get; set; }
        public string ACTOFLUJO { get; set; }
        /// <summary>
        /// Nullable, matching PrestacionPensionGalbedex_VPE but not PrestacionPension_MPE, where it
        /// is a plain decimal.
        /// </summary>
        public decimal? CODTIPOSOLICITANTE { get; set; }
    }
    #endregion
}
