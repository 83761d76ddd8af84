/*
 * A three-string record: Codigo, Descripcion and Estado.
 */
namespace EvbeLio.EO.Modelo
{
    public class RegEstructura
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
    }
}
