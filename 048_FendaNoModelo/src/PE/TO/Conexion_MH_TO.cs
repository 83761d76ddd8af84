/*
 * Holds a connection settings row keyed by a string code. It has two connection strings, USUARIOBD
 * and CLAVEBD, a numeric type and provider, and an ACTIVA flag held as text.
 */
namespace FendaNo.Modelo.PE.TO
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
