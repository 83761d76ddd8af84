using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.VT.Web
{
    /// <summary>Look-up pop-ups (Buscar.aspx) of the travel-allowance screens.</summary>
    public class BuscarVTJs
    {
        /// <summary>Dependencies of one dependency type; picking one posts back so the screen can check it.</summary>
        public static string BuscarDependenciaXTipo_TEOIl(int codDependenciaTipo, string ObjCodigo, string ObjDescripcion, Motor motor)
        {
            return BuscarJs.BuscarConPostBackIl("Dependencia_TEO", "CodDependencia", "Dependencia", "CodDependenciaTipo=" + codDependenciaTipo, ObjCodigo, ObjDescripcion);
        }
    }
}
