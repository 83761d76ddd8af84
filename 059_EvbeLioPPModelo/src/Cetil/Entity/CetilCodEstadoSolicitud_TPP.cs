/*
 * Lookup row pairing an integer CODESTADO with its DESCRIPCION text.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilCodEstadoSolicitud_TPP
    {
        public int CODESTADO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
