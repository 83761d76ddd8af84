/*
 * Repeats the CODTIPOPRESTACIONLIQ, CODTIPOPRESTACION, TIPOPERSONA, DESTINO, ACCION, ORDEN and
 * CODTIPOTRAMITE members of PasoAPensionadoDestino_MPP_TO and adds DESTINOCAMPO, a primary-key
 * flag, fixed value and type, optional consulta code and field, references and alias.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoDestinoDet_MPP_TO
    {
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPERSONA { get; set; } = null!;
        public string DESTINO { get; set; } = null!;
        public string DESTINOCAMPO { get; set; } = null!;
        public string ESLLAVEPRIMARIA { get; set; } = null!;
        public string TIPOORIGEN { get; set; } = null!;
        public string VALORFIJO { get; set; } = null!;
        public string TIPOVALORFIJO { get; set; } = null!;
        public decimal? CODPASOAPENSIONADOCONSULTA { get; set; }
        public string CONSULTACAMPO { get; set; } = null!;
        public string DESTINOREF { get; set; } = null!;
        public string DESTINOCAMPOREF { get; set; } = null!;
        public decimal ORDEN { get; set; }
        public string CODALIASNUMERO { get; set; } = null!;
        public string ACCION { get; set; } = null!;
        public decimal CODTIPOTRAMITE { get; set; }
        /// <summary>
        /// The [NotMapped] members are skipped by Entity Framework mapping and exist only on the
        /// object.
        /// </summary>
        [NotMapped]
        public string TIPOVALOR { get; set; }
        [NotMapped]
        public string VALOR { get; set; }
        [NotMapped]
        public string VALORSQL { get; set; }
        /// <summary>
        /// Sort rank from ACCION: null or whitespace gives 1, "S" gives 2, "U" and "UN" give 1, any
        /// other text gives 9; the match is case-sensitive, so "s" gives 9.
        /// </summary>
        [NotMapped]
        public int ORDENACCION => string.IsNullOrWhiteSpace(ACCION) ? 
        	1 : 
        	ACCION == "S" ? 2 : (ACCION == "U" ? 1 : (ACCION == "UN" ? 1 : 9));
    }
}
