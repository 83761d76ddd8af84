/*
 * Pairs CODCAUSARETIRO and its text with a second code, CODCAUSARETIROESTANDAR.
 */
namespace FendaNo.Modelo.FM
{
    public partial class CausaRetiro_MFM
    {
        public decimal CODCAUSARETIRO { get; set; }
        public string CAUSARETIRO { get; set; }
        public decimal CODCAUSARETIROESTANDAR { get; set; }
    }
}
