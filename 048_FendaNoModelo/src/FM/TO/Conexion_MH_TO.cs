/*
 * Holds two connection strings and database user data as strings, plus decimal TIPOBD and
 * PROVEEDORBD. ACTIVA is a string flag.
 */
namespace FendaNo.Modelo.FM.TO
{
    public class Conexion_MH_TO
    {
        public string CODCONEXION { get; set; }
        public string CADENACONEXION { get; set; }
        public string USUARIOBD { get; set; }
        public string CLAVEBD { get; set; }
        public decimal TIPOBD { get; set; }
        public decimal PROVEEDORBD { get; set; }
        public string ACTIVA { get; set; }
        public string CADENACONEXIONRPT { get; set; }
    }
}
