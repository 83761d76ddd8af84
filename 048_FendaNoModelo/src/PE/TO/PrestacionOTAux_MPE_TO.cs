/*
 * Working record for one prestacion. It holds state, procedure and type codes and the request and
 * state dates, then current and REF values for filing, act, notification and payment, followed by
 * bank, applicant, withdrawal, liquidation, payment-message and schedule data.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTAux_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        /// <summary>
        /// FECHASOLICITUD and FECHAESTADO are non-nullable and read DateTime.MinValue when unset;
        /// every other date in this class is nullable.
        /// </summary>
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
        /// <summary>
        /// From here on, each filing, act, notification and payment field is followed by a REF twin
        /// of the same type.
        /// </summary>
        public decimal? CODPRESTACIONREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADOREF { get; set; }
        public DateTime? FECHARADICADOREF { get; set; }
        public string NUMEROACTO { get; set; }
        public DateTime? FECHAACTO { get; set; }
        public string NUMEROACTOREF { get; set; }
        public DateTime? FECHAACTOREF { get; set; }
        public DateTime? FECHANOTIFICACION { get; set; }
        public DateTime? FECHANOTIFICACIONREF { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public DateTime? FECHAPAGOREF { get; set; }
        public decimal? VALORPAGO { get; set; }
        public decimal? VALORPAGOREF { get; set; }
        public decimal? CODMOTIVO { get; set; }
        public string DESCRIPCION { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string EMAILALTERNO { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        /// <summary>
        /// LIQUIDAR, MENSAJEPAGO and CRONOGRAMA are strings, and nothing here restricts their
        /// values.
        /// </summary>
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? VALORFOMAG { get; set; }
    }
}
