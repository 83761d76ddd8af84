/*
 * One cesantía payment state: a decimal code and its display text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPagoCesantia_MCL
    {
        public decimal CODESTADOPAGOCESANTIA { get; set; }
        public string ESTADOPAGOCESANTIA { get; set; }
    }
}
