/*
 * Flat record of one benefit request keyed by CODPRESTACION, with upper-case column-style names.
 * It carries type, subtype, procedure and applicant codes, the current process step and state,
 * filing number and dates, payment data and withdrawal details. Most dates and amounts are
 * nullable, so an unset value stays null, while the decimal codes default to 0.
 */
using FendaNo.Modelo.PE.TO;
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using FendaNo.Comun;
using FendaNo.Comun.Enums;

namespace FendaNo.Modelo.PE.TO
{
    public class Auxilio_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public DateTime? FECHAOCURRENCIAEVENTO { get; set; }
        public decimal? DISMININUCIONCAPLAB { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        /// <summary>
        /// Non-nullable, so an unset FECHAESTADO holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHAESTADO { get; set; }
        public string NUMRADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public string HISTORIASALARIAL { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAINICIOSOLICITUD { get; set; }
        public decimal? VALORGASTOS { get; set; }
        public decimal? CODCAUSAFALLECIMIENTO { get; set; }
        public string REFERENCIA { get; set; }
        public string CRONOGRAMA { get; set; }
        public string MENSAJEPAGO { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public decimal? VALORPAGADO { get; set; }
        public decimal? MESCODPRESPEN { get; set; }
    }
}
