/*
 * One EstadoPasoCert entry: a decimal code and its ESTADOPASO text.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoPasoCert_MPP
    {
        public decimal CODESTADOPASOCERT { get; set; }
        public string ESTADOPASO { get; set; }
    }
}
