/*
 * Flat record of codes, dates and amounts around one CODPRESTACION, with no logic. Nullable types
 * mark which values may be absent: FECHAESTADO is the only non-nullable date, so it reads as
 * DateTime.MinValue when never set, while every other date stays null until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class Auxilio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public DateTime? FECHAOCURRENCIAEVENTO { get; set; }
        /// <summary>
        /// The name DISMININUCIONCAPLAB is spelled as it stands here, and anything that binds to
        /// this property by name must use that exact spelling.
        /// </summary>
        public decimal? DISMININUCIONCAPLAB { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string NUMRADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public string HISTORIASALARIAL { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAINICIOSOLICITUD { get; set; }
        /// <summary>
        /// VALORGASTOS and VALORPAGADO are nullable decimals, so an unset amount stays null rather
        /// than zero, and any sum over them has to handle null.
        /// </summary>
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
