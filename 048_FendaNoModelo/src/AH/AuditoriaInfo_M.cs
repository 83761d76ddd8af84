/*
 * Carries a user name, a connection string and a Settings_M object together.
 */
using FendaNo.Comun;

namespace FendaNo.Modelo.AH
{
    public class AuditoriaInfo_M
    {
        public string Usuario { get; set; }
        public string CadenaConexion { get; set; }
        public Settings_M Settings { get; set; }
    }
}
