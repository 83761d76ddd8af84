/*
 * Code and name of a novedad state, plus two string flags; only ESNOVEDADPADRECOTIZANTE is
 * annotated nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoNovedad_MFM
    {
        public decimal CODESTADONOVEDAD { get; set; }
        public string ESTADONOVEDAD { get; set; }
        public string? ESNOVEDADPADRECOTIZANTE { get; set; }
        public string ESNOVEDADBENEFICIARIO { get; set; }
    }
}
