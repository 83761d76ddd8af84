/*
 * Carries a single yes/no answer; an instance that is never set reads as false.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ExisteResponse_TO
    {
        public bool Existe { get; set; }
    }
}
