/*
 * Links a decimal alert code to a role name; AlertaRol_MFM holds the code as a string.
 */
namespace FendaNo.Modelo.FM
{
    public partial class AlertaRol2_MFM
    {
        public decimal CODALERTA { get; set; }
        public string ROL { get; set; }
    }
}
