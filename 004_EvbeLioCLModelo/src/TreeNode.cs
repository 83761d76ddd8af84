/*
 * Holds four strings and has no child or parent references.
 */
namespace EvbeLio.CL.Modelo
{
    public class TreeNode
    {
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public string GRADODESCRIPCION { get; set; }
    }
}
