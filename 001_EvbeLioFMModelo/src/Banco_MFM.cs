/*
 * Holds a decimal code and BANCO name alongside several string code columns and two required
 * decimals. CANTIDADDIGITOSVALIDA is a string rather than a number, so any count in it must be
 * parsed by its reader.
 */
namespace EvbeLio.FM.Modelo
{
    public class Banco_MFM
    {
        public decimal CODBANCO { get; set; }
        public string BANCO { get; set; }
        public string DIRECCION { get; set; }
        public string CODBANCOCAJASOCIAL { get; set; }
        public string CODBANCOPOPULAR { get; set; }
        public string CODSUPERBANCARIA { get; set; }
        public string CODACH { get; set; }
        public decimal BANCONIT { get; set; }
        public decimal DIGITOVERIFICACION { get; set; }
        public string CODBANCOLOMBIA { get; set; }
        public string CANTIDADDIGITOSVALIDA { get; set; }
    }
}
