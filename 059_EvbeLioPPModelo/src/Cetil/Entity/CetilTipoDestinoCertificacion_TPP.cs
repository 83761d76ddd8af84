/*
 * Destination type lookup with the same shape: integer code, description and a HABILITADA string.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilTipoDestinoCertificacion_TPP
    {
        public int    CODTIPODESTINOCERT { get; set; }
        public string  DESCRIPCION { get; set; }
        public string  HABILITADA { get; set; }
    }
}
