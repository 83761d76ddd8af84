/*
 * One tutela step state: a decimal CODESTADOPASO and its ESTADOPASO text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPasoTutela_MPE
    {
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
    }
}
