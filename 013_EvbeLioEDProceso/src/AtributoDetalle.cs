/*
 * Plain data holder with three settable strings, each null until assigned.
 */
namespace EvbeLio.ED.Proceso
{
    public class AtributoDetalle
    {
        public string Atributo { get; set; }
        public string Definicion { get; set; }
        public string Conducta { get; set; }
    }
}
