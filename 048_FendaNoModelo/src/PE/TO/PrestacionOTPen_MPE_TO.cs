/*
 * Holds one row of a benefit request, plus a second set of values with the REF suffix for a
 * referenced benefit, as plain settable properties with no logic or checks. The identifiers,
 * FECHASOLICITUD and FECHAESTADO are non-nullable, so a fresh instance holds 0 and
 * DateTime.MinValue in them. Every filing, act, notification, payment and account field is
 * nullable and stays null until assigned.
 */
using FendaNo.Modelo;
using System;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Each property is a bare auto-property with no conversion, so callers must check HasValue on
    /// the nullable dates and amounts before doing arithmetic or formatting with them.
    /// </summary>
    public class PrestacionOTPen_MPE_TO 
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string NUMERORADICADO { get; set; }
        /// <summary>
        /// The filing number and its date are separate properties, so either one can be set while
        /// the other is still null.
        /// </summary>
        public DateTime? FECHARADICADO { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string DESCRIPCION { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }

        /// <summary>
        /// FECHAPENSIONADO is nullable, unlike the two request dates above, so a request without
        /// this date is represented as null rather than a default date.
        /// </summary>
        public DateTime? FECHAPENSIONADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public decimal? DIASCOTIZADOS { get; set; }
        public decimal? DIASAUS { get; set; }
        public decimal? TOTALDIASPRIVADOS { get; set; }
        public decimal? DIASCOTIZADOSTOTAL { get; set; }
        public decimal? DIASAUSTOTAL { get; set; }
        public decimal? PORCENTAJECAPACIDADLABORAL { get; set; }
        /// <summary>
        /// LIQUIDAR, ESCUOTAPARTE and similar markers are strings, not bools, so null, empty and
        /// any marker value are distinct states that this type does not restrict.
        /// </summary>
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? DIASARETIROTOTAL { get; set; }
        public string ESCUOTAPARTE { get; set; }
        public string OBSCUOTAPARTE { get; set; }
        public decimal? CODPETICIONCP { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        /// <summary>
        /// The original name, stored name and path of the CP file are three independent strings,
        /// and nothing here keeps them consistent with each other.
        /// </summary>
        public string CPNOMARCHIVOORIGINAL { get; set; }
        public string CPNOMBREARCHIVO { get; set; }
        public string CPRUTA { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal? VALORMESADASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public decimal? VALORMESADA { get; set; }
        public DateTime? FECHAPRESCRIPCIONOT { get; set; }
        /// <summary>
        /// This starts the REF block, which mirrors the status, effectivity, prescription, filing,
        /// act, notification and payment fields above for the benefit in CODPRESTACIONREF. Nothing
        /// links the two sets, so each must be filled separately.
        /// </summary>
        public decimal? CODPRESTACIONREF { get; set; }
        public DateTime? FECHASTATUSREF { get; set; }
        public decimal? VALORMESADASTATUSREF { get; set; }
        public DateTime? FECHAEFECTIVIDADREF { get; set; }
        public decimal? VALORMESADAREF { get; set; }
        public DateTime? FECHAPRESCRIPCIONREF { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
        public DateTime? FECHANOTIFICACIONREF { get; set; }
        public DateTime? FECHAPAGOREF { get; set; }
        public decimal? VALORPAGOREF { get; set; }
        public DateTime? FECHARESOLUCIONREF { get; set; }
        public string NUMRESOLUCIONREF { get; set; }
        public decimal? IDENTIFICADOREF { get; set; }
    }
}
