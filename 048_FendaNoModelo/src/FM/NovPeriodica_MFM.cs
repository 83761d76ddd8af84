/*
 * Flat record keyed by CODNOVPERIODICA that ties an affiliate (CODAFILIADO) and a CODFACTOR to an
 * optional value over an optional date range, with creation and modification audit fields.
 */
namespace FendaNo.Modelo.FM
{
    public class NovPeriodica_MFM
    {
        public decimal CODNOVPERIODICA { get; set; }
        public decimal CODAFILIADO { get; set; }
        public string CODFACTOR { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? VALOR { get; set; }
        public System.DateTime? FECHAINICIAL { get; set; }
        public System.DateTime? FECHAFINAL { get; set; }
        public decimal? CODORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public string USUARIOCREACION { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are non-nullable, so an unset instance holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public System.DateTime FECHAMODIFICACION { get; set; }
        public string CODCONEXION { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// TIPOVALOR is a free string, and no code in this class derives VALOR, VALORTOTAL or
        /// VALORACUMULADO from one another.
        /// </summary>
        public string TIPOVALOR { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? VALORACUMULADO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string TipoDocumento { get; set; }
        public decimal IDUSUARIOINGRESO { get; set; }
        public decimal CODNOVEDADMOTIVO { get; set; }
    }
}
