/*
 * Ruling data for one prestacion: ruling type, court, process number, execution date, a
 * demandante's identity fields, further dates, an instance code and a cost block.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTFallo_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPOFALLO { get; set; }
        public string JUZGADO { get; set; }
        public string NUMPROCESO { get; set; }
        /// <summary>
        /// FECHAEJECUTORIA is the only non-nullable date here, so it reads DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime FECHAEJECUTORIA { get; set; }
        public decimal? CODTIPODOCUMENTODEMTE { get; set; }
        public string NOMBRE1DEMTE { get; set; }
        public string NOMBRE2DEMTE { get; set; }
        public string APELLIDO1DEMTE { get; set; }
        public string APELLIDO2DEMTE { get; set; }
        public string NUMDOCUMENTODEMTE { get; set; }
        public DateTime? FECHACUMPLIMIENTO { get; set; }
        public DateTime? FECHAMANDAMIENTO { get; set; }
        public decimal? CODINSTANCIA { get; set; }
        public DateTime? FECHAINSTANCIA { get; set; }
        /// <summary>
        /// Costs are described by a string APLICAVALORCOSTAS plus three nullable decimals:
        /// TIENECOSTAS, VALORCOSTA and TIPOVALORCOSTA.
        /// </summary>
        public string APLICAVALORCOSTAS { get; set; }
        public decimal? TIENECOSTAS { get; set; }
        public decimal? VALORCOSTA { get; set; }
        public decimal? TIPOVALORCOSTA { get; set; }
        public DateTime? FECHAADMISION { get; set; }
        public DateTime? FECHASOLITITUDCUMPLIMIENTO { get; set; }
        public DateTime? FECHAPAGOLIMINTERES { get; set; }
    }
}
