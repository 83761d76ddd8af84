/*
 * Status record with a name, a description and ESESTADOFINAL kept as a string flag. The nullable
 * ORDENGESTION and CODESTADORESPONSABLE stay null when no value is set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacionAuxilio_MPE_TO
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal? ORDENGESTION { get; set; }
        public decimal? CODESTADORESPONSABLE { get; set; }

        public EstadoPrestacionAuxilio_MPE_TO()
        {
        }
    }
}
