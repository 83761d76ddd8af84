/*
 * Ruling data attached to a prestacion: filing and process details, execution and
 * compliance-request dates, the decision text, a person's identity and relationship fields, and
 * the identity and professional card of an apoderado.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionFallo_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        /// <summary>
        /// The referenced prestacion is nullable, so a ruling record can exist without one.
        /// </summary>
        public decimal? CODPRESTACIONECONOMICAREF { get; set; }
        public string NUMERORADICADO { get; set; }
        /// <summary>
        /// FECHARADICADO, FECHAEJECUTORIA and FECHASOLICITUDCUMPLIMIENTO are non-nullable and read
        /// DateTime.MinValue when unset; only FECHANACIMIENTO can be null.
        /// </summary>
        public DateTime FECHARADICADO { get; set; }
        public string NUMEROPROCESO { get; set; }
        public DateTime FECHAEJECUTORIA { get; set; }
        public DateTime FECHASOLICITUDCUMPLIMIENTO { get; set; }
        public string DECISIONFALLO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public decimal TIPOIDENTIF { get; set; }
        /// <summary>
        /// NUMEROIDENT is a decimal, so leading zeros are lost, whereas NUMDOCUMENTOAPODERADO is
        /// text and keeps them.
        /// </summary>
        public decimal NUMEROIDENT { get; set; }
        public decimal PARENTESCO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public string DEPENDIENTEECONOMICO { get; set; }
        public string CARGARCOPIA { get; set; }
        public decimal CODTIPOFALLO { get; set; }
        public string NOMBRE1APODERADO { get; set; }
        public string NOMBRE2APODERADO { get; set; }
        public string APELLIDO1APODERADO { get; set; }
        public string APELLIDO2APODERADO { get; set; }
        public decimal CODTIPODOCUMENTOAPODERADO { get; set; }
        public string NUMDOCUMENTOAPODERADO { get; set; }
        public string NUMTARJETAPROFESIONALAPODERADO { get; set; }
    }
}
