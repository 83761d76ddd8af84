/*
 * Holds strings only: a connection string, database user and password, provider and type, then
 * Usuario and Entidad. ProveedorBD and TipoBD are strings here but decimals in Conexion_MH.
 */
namespace EvbeLio.HG.Modelo
{
    public class GenerarTokenEntradaHG
    {
        public string CadenaConexion { get; set; }
        public string UsuarioBD { get; set; }
        public string ClaveBD { get; set; }
        public string ProveedorBD { get; set; }
        public string TipoBD { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }
}
