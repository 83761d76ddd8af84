/*
 * Declares two plain records: one of two decimal codes and three strings, and one of three
 * strings. Its ACTIVO field is text, not a bool.
 */
namespace EvbeLio.HG.Modelo
{
   public class UsuarioExternoAcceso_MH
    {
        public decimal CODUSUARIOEXTERNOACCESO { get; set; }
        public decimal CODMOTIVOACCESO { get; set; }
        public string CONTROLADOR { get; set; }
        public string ACCION { get; set; }
        public string CONTROL { get; set; }
    }

    public class UsuarioExternoApi_MH
    {
        public string USUARIOEXTERNOAPI { get; set; }
        public string CLAVE { get; set; }
        public string ACTIVO { get; set; }
    }
}
