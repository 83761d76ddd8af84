/*
 * One auxilio prestación state with a description and an ESESTADOFINAL string; ORDENGESTION and
 * CODESTADORESPONSABLE are nullable, so either may be absent.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionAuxilio_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public decimal? ORDENGESTION { get; set; }
        public decimal? CODESTADORESPONSABLE { get; set; }
    }
}
