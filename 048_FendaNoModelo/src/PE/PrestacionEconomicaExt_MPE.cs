/*
 * Carries a benefit process record with almost the same fields as PrestacionEconomica_MPE: request
 * and NURF data, applicant, notification contact, state, schedule, payment and liquidation values.
 * It adds CONSECUTIVO. It has no fields for VALORCONFIRMADO, CODPETICIONCER, RADICADOPOROFICIO,
 * VALORINTERESES and the other fields that only that model declares, so a copy into this type has
 * nowhere to keep them.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionEconomicaExt_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string NUMEROSOLICITUD { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string NUMERONURF { get; set; }
        public DateTime? FECHANURF { get; set; }
        public decimal CODTIPOPRESTACION { get; set; } 
        public decimal? CODCLASIFICACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOSOLICITANTE { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; } 
        public string USUARIOASIGNADO { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? CODTIPOFUNCIONARIO { get; set; }
        public decimal? CODMOTIVOSOLICITUD { get; set; }
        public decimal? MONTOSOLICITADO { get; set; }
        public decimal? EDAD { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal? CODTIPOTERCERO { get; set; }
        public decimal? CODLUGARNOTIFICACION { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string MOVIL { get; set; }
        public string EMAIL { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string CODPOSTAL { get; set; }
        public string OBSDATOSNOTIFICACION { get; set; }
        public string LUGARNOTIFICACIONOTRO { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string CARGARHISTORIA { get; set; }
        /// <summary>
        /// Required state code. The trámite sub-state in CODPRESTACIONESTADOTRAMITE further down is
        /// optional and uses the same code as PrestacionEstadoTramite_MPP.
        /// </summary>
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string OBSDESISTIMIENTO { get; set; }
        public decimal CODENTIDAD { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAESTADO are plain DateTime, so a value that was never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string APLICOCRONOGRAMA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        /// <summary>
        /// This and the other amounts below (VALORPAGO, VALORFOMAG, VALOREMBARGOS,
        /// VALOREMBARGOSFOMAG, VALORREPORTADO) are decimal?, so each can hold null as well as zero.
        /// </summary>
        public decimal? VALOR { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? CODRESULTADOPRESTACION { get; set; }
        public string ESMIGRACION { get; set; }
        /// <summary>
        /// VALORES is text, unlike the numeric amounts around it.
        /// </summary>
        public string VALORES { get; set; }
        public decimal? VALORPAGO { get; set; }
        public string USUARIOCERTIFICADO { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public decimal? VALOREMBARGOS { get; set; }
        public decimal? VALOREMBARGOSFOMAG { get; set; }
        public string USUARIOFOMAG { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? VALORREPORTADO { get; set; }
        public decimal? CODPRESTACIONESTADOTRAMITE { get; set; }
        /// <summary>
        /// Not nullable, so an instance left unset has CONSECUTIVO 0.
        /// </summary>
        public decimal CONSECUTIVO { get; set; }
    }

}
