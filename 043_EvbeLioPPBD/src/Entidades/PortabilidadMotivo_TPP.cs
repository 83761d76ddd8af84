/*
 * Plain row for a motive with a long code, name text and active flag.
 */
namespace EvbeLio.PP.BD.Entidades
{
    public class PortabilidadMotivo_TPP
    {
        public long CodPortabilidadMotivo { get; set; }
        public string PortabilidadMotivo { get; set; }
        public string Activo { get; set; }
    }
}
