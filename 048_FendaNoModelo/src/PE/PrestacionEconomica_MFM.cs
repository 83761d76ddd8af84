/*
 * Flattens a benefit process by pairing each code with its text: entity, benefit type and parent
 * type, state, employee, process type and trámite state. It also carries schedule, payment, FOMAG
 * order and RNEC lookup fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class PrestacionEconomica_MFM
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string NUMERONURF { get; set; } 
        public DateTime? FECHANURF { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        /// <summary>
        /// Both parent type fields may be null.
        /// </summary>
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public string TIPOPRESTACIONPADRE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string APLICOCRONOGRAMA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        /// <summary>
        /// Plain decimal here, while PrestacionEconomica_MPE.VALOR is decimal?, so filling this
        /// from that model needs a rule for null.
        /// </summary>
        public decimal VALOR { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public string USUARIOFOMAG { get; set; }
        public decimal ORDENFOMAG { get; set; }
        /// <summary>
        /// Non-nullable, so a row with no order date holds DateTime.MinValue.
        /// </summary>
        public DateTime FECHAORDEN { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public decimal? CODESTADODOC_RNEC { get; set; }
        public DateTime? FECHA_RNEC { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal? CODPRESTACIONESTADOTRAMITE { get; set; }
        public string PRESTACIONESTADOTRAMITE { get; set; }
    }

}
