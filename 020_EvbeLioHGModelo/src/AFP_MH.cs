/*
 * A plain property holder with no logic: decimal codes for document type and bank, and strings for
 * the document number, name, contact details and account fields.
 */
namespace EvbeLio.HG.Modelo
{
    public class AFP_MH
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBREAFP { get; set; }
        public string DIRECCION { get; set; }
        public string EMAIL { get; set; }
        public string CELULAR { get; set; }
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
    }
}
