/*
 * Connection test input: connection string, database user and password, provider, and database
 * type, all as plain strings.
 */
namespace EvbeLio.PP.API
{
    public class PruebaConexionModel
    {
        public string CadenaConexion { get; set; }
        public string UsuarioBD { get; set; }
        public string ClaveBD { get; set; }
        public string Proveedor { get; set; }
        public string TipoBase { get; set; }

    }
}
