/*
 * Holds one bank record: its name, its address, a NIT and check digit as decimals, and several
 * bank codes kept as strings so they retain their exact text.
 */
namespace FendaNo.Modelo.PE
{
    public class Banco_MPE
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
