/*
 * Has the same fields as PrestacionOTAux_MPE_TO, name for name and type for type, plus two payment
 * deadline dates, CODTIPOCES, CODMOTIVOCES, CODMOTIVOCAMREG, CODREGIMENPARCIAL, an RP date range
 * and CODPROCESOLIQFOMAG. It does not derive from that class, so the shared fields are copied
 * rather than inherited.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTCes_MPE_TO
    {
        /// <summary>
        /// Changes to the shared fields must be matched in PrestacionOTAux_MPE_TO by hand, since
        /// neither class sees edits to the other.
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        /// <summary>
        /// As in the sibling class, FECHASOLICITUD and FECHAESTADO are the only non-nullable dates
        /// and read DateTime.MinValue when unset.
        /// </summary>
        public DateTime FECHASOLICITUD { get; set; }
        public DateTime FECHAESTADO { get; set; }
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
        public string LIQUIDAR { get; set; }
        public string MENSAJEPAGO { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal? VALORFOMAG { get; set; }
        /// <summary>
        /// The added fields start here and are all nullable, so a record filled only from the
        /// shared fields leaves them null.
        /// </summary>
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODTIPOCES { get; set; }
        public decimal? CODMOTIVOCES { get; set; }
        public decimal? CODMOTIVOCAMREG { get; set; }
        public decimal? CODREGIMENPARCIAL { get; set; }
        /// <summary>
        /// RPFECHADESDE and RPFECHAHASTA are independent nullable dates; this class places no
        /// constraint on their order.
        /// </summary>
        public DateTime? RPFECHADESDE { get; set; }
        public DateTime? RPFECHAHASTA { get; set; }
        public decimal? CODPROCESOLIQFOMAG { get; set; }
    }
}
