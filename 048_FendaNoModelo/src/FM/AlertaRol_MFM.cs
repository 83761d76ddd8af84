/*
 * Links an alert code, kept as a string here, to a role name.
 */
namespace FendaNo.Modelo.FM
{
    public partial class AlertaRol_MFM
    {

        public string CODALERTA { get; set; }
        public string ROL { get; set; }

    }
}
