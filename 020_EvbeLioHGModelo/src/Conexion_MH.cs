/*
 * Holds database connection settings: two connection strings, user and password fields, decimal
 * type and provider codes, and an ACTIVA string.
 */
namespace EvbeLio.HG.Modelo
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
