namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Esta clase modela las propiedades de un tipo AFP que registra y paga pensiones según la historia laboral de los ciudadanos.
    /// </summary>
    public class AFP_MH
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBREAFP { get; set; }
        public string DIRECCION { get; set; }
        public string EMAIL { get; set; }
        public string CELULAR { get; set; }
        /// <summary>
        /// CODBANCO is numeric, but CODCUENTATIPO and NUMEROCUENTA are text. Keeping the account
        /// number as a string preserves any leading zeros.
        /// </summary>
        public decimal CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        public string NUMEROCUENTA { get; set; }
    }
}
