/*
 * Holds one bank row: its name, address, BANCONIT with its check digit, and several alternative
 * bank codes held as strings.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Banco_MPE_TO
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
        /// <summary>
        /// CANTIDADDIGITOSVALIDA is a string, even though it names a digit count.
        /// </summary>
        public string CANTIDADDIGITOSVALIDA { get; set; }
    }
}
