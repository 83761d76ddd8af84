/*
 * Pairs a variable code with its Variable text.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionVariable_M
    {
        public string CodVariable { get; set; }
        public string Variable { get; set; }
    }
}
