/*
 * Bank record with NIT and check digit, plus separate string codes for several bank code schemes.
 */
namespace FendaNo.Modelo.FM
{
    public partial class Banco_MFM
    {
        public string BANCO { get; set; } = null;
        public decimal CODBANCO { get; set; }
        public string DIRECCION { get; set; }
        public string CODBANCOCAJASOCIAL { get; set; }
        public string CODBANCOPOPULAR { get; set; }
        public string CODSUPERBANCARIA { get; set; }
        public string CODACH { get; set; }
        public decimal BANCONIT { get; set; }
        public decimal DIGITOVERIFICACION { get; set; }
        public string CODBANCOLOMBIA { get; set; }
        /// <summary>
        /// Stored as a string, so numeric use needs parsing.
        /// </summary>
        public string CANTIDADDIGITOSVALIDA { get; set; }
    }
}
