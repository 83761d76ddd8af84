/*
 * Code and label pair: a decimal code with its text value.
 */
namespace FendaNo.Modelo.PE
{
    public class GradoDiscapacidad_MPP
    {
        public decimal CODGRADODISCAPACIDAD { get; set; }
        public string GRADODISCAPACIDAD { get; set; }
    }
}
