using EVROLIN.HG.Web;

namespace EvbeLio.SS.Web
{
    ///<summary> Contiene todo el codigo JavaScript personalizado para el modulo 
    ///</summary>
    public class BuscarSSJs
    {
        /// <summary>
        /// Client search over Empleado_VIPP that writes CodEmpleado as the code and Empleado as the
        /// description into the two given controls.
        /// </summary>
        public static string BuscarEmpleado_VIPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("Empleado_VIPP", "CodEmpleado", "Empleado", Condicion, ObjCodigo, ObjDescripcion);
        }
    }
}
