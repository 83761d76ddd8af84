/*
 * Pairs a code and a description with an employee code.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionReconocida_VPE
    {
        public decimal CODIGO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }
}
