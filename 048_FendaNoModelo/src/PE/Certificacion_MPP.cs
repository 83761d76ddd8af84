/*
 * Holds one certification record field by field under upper-case names, with decimal codes for the
 * record and its reason, state, internal state, entity and employee, plus creation and
 * modification audit data, filing data and error text.
 */
namespace FendaNo.Modelo.PE
{
    public class Certificacion_MPP
    {
        public decimal CODCERTIFICACION { get; set; }
        public decimal CODMOTIVOCERTIFICACION { get; set; }
        public decimal CODESTADOCERTIFICACION { get; set; }
        public decimal CODESTADOINTERNO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// FECHAESTADO, FECHACREACION and FECHAMODIFICACION are not nullable, so an unset value
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHAESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public string USUARIOASIGNADO { get; set; }
        /// <summary>
        /// FECHAFIN, FECHANURF and FECHAULTIMOERROR are nullable, unlike the three dates above, so
        /// a record can lack any of them.
        /// </summary>
        public DateTime? FECHAFIN { get; set; }
        public string CARGARHISTORIA { get; set; }
        public string NUMERONURF { get; set; }
        public DateTime? FECHANURF { get; set; }
        public string ULTIMOERROR { get; set; }
        public DateTime? FECHAULTIMOERROR { get; set; }
        public string OBSERVACIONES { get; set; }
        public string OBSSOLICITANTE { get; set; }
        /// <summary>
        /// CODPETICION and CANTIDADPERIODOSVALIDAR are nullable decimals, so an absent value stays
        /// distinct from 0.
        /// </summary>
        public decimal? CODPETICION { get; set; }
        public string RADICADOPOROFICIONIT { get; set; }
        public string RADICADOPOROFICIO { get; set; }
        public string APLICACETIL { get; set; }
        public decimal? CANTIDADPERIODOSVALIDAR { get; set; }
        public string MUESTRAPOSECIONAFILIACION { get; set; }
        public string ULTIMOERRORCETIL { get; set; }
    }
}
