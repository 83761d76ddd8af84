/*
 * One fallo step state: a decimal CODESTADOPASO and its ESTADOPASO text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPasoFallo_MPE
    {
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
    }
}
