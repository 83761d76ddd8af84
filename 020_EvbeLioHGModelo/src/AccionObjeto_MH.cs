/*
 * Holds three string fields, CODACCION, OBJETO and PERMISO, with no behavior.
 */
namespace EvbeLio.HG.Modelo
{
    public class AccionObjeto_MH
    {
        public string CODACCION { get; set; }
        public string OBJETO { get; set; }
        public string PERMISO { get; set; }
    }
}
