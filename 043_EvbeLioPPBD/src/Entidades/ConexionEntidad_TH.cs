/*
 * Plain holder for a connection record with code, value and active flag.
 */
namespace EvbeLio.PP.BD.Entidades
{
    public class ConexionEntidad_TH
    {
        public string CodConexion { get; set; }
        public string ConexionEntidad { get; set; }
        public string Activo { get; set; }
    }
}
