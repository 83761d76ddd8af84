/*
 * Carries one economic prestación request keyed by CODPRESTACIONECONOMICA: request and NURF
 * numbers with dates, requester, notification contact data, state, withdrawal, schedule and
 * payment fields. Every code except CODPOSTAL and CODCRONOGRAMA is a non-nullable decimal, so an
 * unset code or amount reads as 0 rather than null, while every date is nullable.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PrestacionOnBase_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string NUMEROSOLICITUD { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string NUMERONURF { get; set; }
        public DateTime? FECHANURF { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODCLASIFICACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal CODTIPOFUNCIONARIO { get; set; }
        public decimal CODMOTIVOSOLICITUD { get; set; }
        /// <summary>
        /// MONTOSOLICITADO and VALOR are separate non-nullable amounts; no link between them is
        /// kept here.
        /// </summary>
        public decimal MONTOSOLICITADO { get; set; }
        public decimal EDAD { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal CODTIPOTERCERO { get; set; }
        public decimal CODLUGARNOTIFICACION { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string MOVIL { get; set; }
        public string EMAIL { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string CODPOSTAL { get; set; }
        public string OBSDATOSNOTIFICACION { get; set; }
        public string LUGARNOTIFICACIONOTRO { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string CARGARHISTORIA { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        /// <summary>
        /// Non-nullable here but decimal? in the IPrestacionOT classes, so copying from them needs
        /// a null fallback.
        /// </summary>
        public decimal CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        /// <summary>
        /// APLICOCRONOGRAMA and CARGARHISTORIA are string flags, and CODCRONOGRAMA is a string
        /// code.
        /// </summary>
        public string APLICOCRONOGRAMA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public decimal VALOR { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
    }
}
