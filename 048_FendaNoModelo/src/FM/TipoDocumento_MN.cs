using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Document type catalogue read by NovedadBD.TraerCotizanteProtXDocumento.
    /// </summary>
    public class TipoDocumento_MN
    {
        [Key]
        public decimal CODTIPODOCUMENTO { get; set; }
        public string SIGLA { get; set; }
    }
}
