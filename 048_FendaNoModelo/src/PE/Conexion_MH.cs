/*
 * Holds one connection setting: a code, two connection strings, a database user and key, type and
 * provider codes as decimals, and an ACTIVA string flag.
 */
namespace FendaNo.Modelo.PE
{
    public class Conexion_MH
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
