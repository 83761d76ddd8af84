/*
 * Lookup row keyed by a string CODRESPUESTA, the type CetilHistorialSolicitud_TPP uses for the
 * same field.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilCodRespuesta_TPP
    {
        public string  CODRESPUESTA { get; set; }
        public string  DESCRIPCION { get; set; }
    }
}
