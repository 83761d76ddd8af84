/*
 * Holds a bank code, account type code, account number and a payroll-account marker.
 */
namespace EvbeLio.PE.Modelo
{
    public class InformacionFinanciera
    {
        public decimal CODBANCO { get; set; }
        public decimal CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        public string CUENTANOMINA { get; set; }
    }    
}
