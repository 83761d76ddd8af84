/*
 * Holds one benefit request as a flat record of upper-case properties. Codes are decimals, and
 * most dates and amounts are nullable, so an unset value stays null rather than becoming zero. The
 * class only carries data and has no methods or validation.
 */
namespace FendaNo.Modelo.PE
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
        public decimal? DISMININUCIONCAPLAB { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        /// <summary>
        /// CODESTADOPRESTACION, CODPROCESOPASO and FECHAESTADO are non-nullable, so an object built
        /// without them reads code 0 and DateTime.MinValue instead of null.
        /// </summary>
        public decimal CODESTADOPRESTACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string NUMRADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        /// <summary>
        /// HISTORIASALARIAL and CRONOGRAMA are plain strings, so this type imposes no format on
        /// their content.
        /// </summary>
        public string HISTORIASALARIAL { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public DateTime? FECHAINICIOSOLICITUD { get; set; }
        public decimal? VALORGASTOS { get; set; }
        public decimal? CODCAUSAFALLECIMIENTO { get; set; }
        public decimal? VALORPAGADO { get; set; }
        public decimal? MESCODPRESPEN { get; set; }//Para el caso de sustituidoa pensión, el CodPrestacion de la pensión
        public string CRONOGRAMA { get; set; }
        public string MENSAJEPAGO { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
    }
}
