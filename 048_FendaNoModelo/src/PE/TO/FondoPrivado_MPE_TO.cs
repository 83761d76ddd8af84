/*
 * Pairs CODFONDOPRIVADO with its name and an EMAIL.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class FondoPrivado_MPE_TO
    {
        public decimal CODFONDOPRIVADO { get; set; }
        public string FONDOPRIVADO { get; set; }
        public string EMAIL { get; set; }

        public FondoPrivado_MPE_TO()
        {
        }
    }
}
