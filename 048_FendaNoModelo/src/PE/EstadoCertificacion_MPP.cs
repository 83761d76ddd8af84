/*
 * One certification state: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoCertificacion_MPP
    {
        public decimal CODESTADOCERTIFICACION { get; set; }
        public string ESTADOCERTIFICACION { get; set; }
    }
}
