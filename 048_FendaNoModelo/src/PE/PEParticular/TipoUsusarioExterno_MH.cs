/*
 * Pairs a numeric CODTIPOUSUARIOEXTERNO with its text.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class TipoUsusarioExterno_MH
    {
        public decimal CODTIPOUSUARIOEXTERNO { get; set; }

        public string TIPOUSUARIOEXTERNO { get; set; }
    }
}
