/*
 * Plain carrier for a connection code, user, password and two key strings, with no validation
 * attributes.
 */
namespace EvbeLio.PP.API
{
    public class ConexionModel
    {
        public string CodigoConexion { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }

        public string Key { get; set; }
        public string ApiKey { get; set; }

    }
}
