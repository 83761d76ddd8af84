/*
 * Groups a connection string, a database user and password, and integer database-type and provider
 * codes.
 */
namespace EvbeLio.PP.Modelo
{
    public class UsuarioLdap_MPP
    {
        public string CadenaConexionLDAP { get; set; }
        public string UsuarioBDLDAP { get; set; }
        public string ClaveBDLDAP { get; set; }
        public int TipoBDLDAP { get; set; }
        public int ProveedorBDLDAP { get; set; }
    }
}
