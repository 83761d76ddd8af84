/*
 * Holds one conciliation record field by field under upper-case names, covering the claimant,
 * legal follow-up, observations, users, dates, amounts, filing data and one attached file.
 */
namespace FendaNo.Modelo.PE
{
    public class Conciliacion_MPE
    {
        public decimal CODCONCILIACION { get; set; }
        /// <summary>
        /// CODSOLICITANTE, CODEMPLEADO, CODPRESTACION and CODMODELOPRE are nullable, so a record
        /// may lack any of these links.
        /// </summary>
        public decimal? CODSOLICITANTE { get; set; }
        public decimal? CODEMPLEADO { get; set; }
        public decimal? CODPRESTACION { get; set; }
        public decimal? CODMODELOPRE { get; set; }
        public string NOMBREDEMANDANTE { get; set; }
        public string NUMERODOCDEMANDATE { get; set; }
        public string CONSECUTIVOLEGIS { get; set; }
        public string RADICADOEXPEDIENTE { get; set; }
        public string ABOGADOASIGNADO { get; set; }
        public string TIPOSUBCATEGORIA { get; set; }
        public string ZONA { get; set; }
        public string RESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public string APODERADODEMANDANTE { get; set; }
        public string ESTADOLEGIS { get; set; }
        /// <summary>
        /// The state code is required here; Conciliacion_M carries the matching state text beside
        /// it.
        /// </summary>
        public decimal CODESTADOCONCILIACION { get; set; }
        public string OBSERVACIONESFOMAG { get; set; }
        public string OBSERVACIOESUDJ { get; set; }
        public string OBSERVACIONES { get; set; }
        /// <summary>
        /// USUARIO and USUARIOAPROBADOR have no default, so they read as null unless set.
        /// </summary>
        public string USUARIO { get; set; }
        public string USUARIOAPROBADOR { get; set; }
        public DateTime? FECHAASIGLEGIS { get; set; }
        public DateTime? FECHAASIGFOMAG { get; set; }
        public DateTime? FECHAEJECUTORIA { get; set; }
        public DateTime? FECHAEJECUTORIA2 { get; set; }
        public DateTime? FECHAAUTOACLARATORIO { get; set; }
        public DateTime? FECHASOLICITUDCUMPLIMIENTO { get; set; }
        public DateTime? FECHAPAGOPREACTA { get; set; }
        public DateTime? FECHAPAGOFOMAG { get; set; }
        public DateTime? FECHAAUDIENCIA { get; set; }
        /// <summary>
        /// ASIGNACIONSALARIAL through PORCENTAJECONCILIACION are nullable decimals, so 0 and
        /// unknown stay apart.
        /// </summary>
        public decimal? ASIGNACIONSALARIAL { get; set; }
        public decimal? VALORMORA { get; set; }
        public decimal? VALORCONCILIADO { get; set; }
        public decimal? PORCENTAJECONCILIACION { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAESTADO are the only non-nullable dates; unset, they read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        /// <summary>
        /// NOMBREARCHIVO, NOMBREARCHIVOORIGINAL and RUTA describe a single file per record.
        /// </summary>
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
