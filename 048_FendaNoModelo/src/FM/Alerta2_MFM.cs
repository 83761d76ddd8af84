/*
 * Alert definition with name, message, ACTIVA text flag and four text parts named after SELECT,
 * FROM, WHERE and ORDER BY clauses.
 */
namespace FendaNo.Modelo.FM
{
    public partial class Alerta2_MFM
    {
        public decimal CODALERTA { get; set; }
        public string ALERTA { get; set; }
        public string MENSAJE { get; set; }
        public string CAMPOSELECT { get; set; }
        public string CAMPOFROM { get; set; }
        public string CAMPOWHERE { get; set; }
        public string CAMPOORDERBY { get; set; }
        public string ACTIVA { get; set; }
    }
}
