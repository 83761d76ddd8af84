/*
 * Holds one full set of values for a single CODPRESTACION with no behaviour: identifiers and
 * amounts are decimal, dates are DateTime, and several indicators are strings. Whether a member
 * can be absent is shown only by its type, since nothing here validates or sets defaults beyond
 * those of the language.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionPension_MPE_TO
    {
		public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public decimal CODTIPOPENSION { get; set; }
        public decimal? CODSUBTIPOPENSION { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string EMAILSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        /// <summary>
        /// FECHACORTE, FECHASTATUS and FECHAESTADO are not nullable, so an instance where they were
        /// never set holds DateTime.MinValue rather than null, and code that must tell "missing"
        /// apart has to test for that value.
        /// </summary>
        public DateTime FECHACORTE { get; set; }
        public DateTime FECHASTATUS { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHADECESO { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string NUMCUENTA { get; set; }
        /// <summary>
        /// CODBANCO is a decimal while CODCUENTATIPO is a string, so the two codes cannot be
        /// compared or combined without a conversion.
        /// </summary>
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// SEMANASCOTIZADAS is non-nullable and reads 0 when unset, whereas the day counts below
        /// are nullable, so here 0 weeks and "not given" look the same.
        /// </summary>
        public decimal SEMANASCOTIZADAS { get; set; }
        public decimal? CODCERTIFICACION { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string EMAILALTERNO { get; set; }
        /// <summary>
        /// These indicators are strings, not bool, so their accepted values are fixed by whoever
        /// reads and writes them, and an unset one is null.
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
        /// Partial and total day counts are separate nullable members, and nothing in this class
        /// derives the totals from DIASCOTIZADOS or DIASAUS, so callers must keep them consistent.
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
        /// <summary>
        /// The three CP members describe one file as an original file name, a file name and a path,
        /// and nothing here checks that they are set together.
        /// </summary>
        public string CPNOMARCHIVOORIGINAL { get; set; }
        public string CPNOMBREARCHIVO { get; set; }
        public string CPRUTA { get; set; }
        public decimal? DIASINCAPACIDAD { get; set; }
    }
}
