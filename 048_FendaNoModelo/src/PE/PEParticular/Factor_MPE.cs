/*
 * Pairs a code with its FACTOR text; unlike most codes here, CODFACTOR is a string.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class Factor_MPE
    {
        public string CODFACTOR { get; set; }

        public string FACTOR { get; set; }
    }
}
