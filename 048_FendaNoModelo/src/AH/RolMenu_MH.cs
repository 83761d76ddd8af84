/*
 * Links a role name to a numeric menu code.
 */
namespace FendaNo.Modelo.AH
{
    public class RolMenu_MH
    {
        public string ROL { get; set; }
        public decimal CODMENU { get; set; }
    }
}
