/*
 * Status record with a name, a description, the ESESTADOFINAL text flag and three nullable order
 * values: ORDENGESTION, ORDENCERTIFICADO and ORDENDOCUMENTOS. Each order stays null when it is not
 * set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacion_MPE_TO
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal? ORDENGESTION { get; set; }
        public decimal? ORDENCERTIFICADO { get; set; }
        public decimal? ORDENDOCUMENTOS { get; set; }

        public EstadoPrestacion_MPE_TO()
        {
        }
    }
}
