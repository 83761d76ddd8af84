/*
 * One tutela prestación state; ORDENGESTION is held as a string here, while the bono, pension and
 * traslado states hold it as a decimal.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPrestacionTutela_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESESTADOFINAL { get; set; }
        public string ORDENGESTION { get; set; }
        public decimal CODESTADORESPONSABLE { get; set; }
    }
}
