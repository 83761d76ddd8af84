using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Affiliate record of the other system (LQS) in the PE context, whose state NovedadBD and AfiliadoBD change.
    /// </summary>
    public class Afiliado_MP
    {
        [Key]
        public decimal CODAFILIADO { get; set; }
        public decimal? CODAFILIADOCOTIZANTE { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMEROIDENTIFICACION { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        public decimal CODESTADO { get; set; }
        public char? SEXO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string TELEFONO1 { get; set; }
        public string TELEFONO2 { get; set; }
        public string EMAIL { get; set; }
        public decimal CODENTIDADPLANTA { get; set; }
        public string TIPOIDENTENTIDADPLANTA { get; set; }
        public System.DateTime? FECHARETIRO { get; set; }
        public decimal? CODMOTIVORETIRO { get; set; }
        public string OBSERVACIONES { get; set; }
        public System.DateTime? FECHAACTIVACIONPENDIENTE { get; set; }
        public System.DateTime? FECHAREGISTROOPERACION { get; set; }
        public string USUARIOREGISTROOPERACION { get; set; }
        public decimal? CODINSTITUCIONDESEMPLEADOR { get; set; }
    }
}
