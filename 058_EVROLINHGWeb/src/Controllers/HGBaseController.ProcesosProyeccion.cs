/*
 * Renders the shared "Buscar" partial view as a lookup field for projection processes, handing
 * field names, initial values and flags to it through ViewBag.
 */
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        public PartialViewResult BuscarProcesosProyeccion(string CampoCodigo = "CODPROYECCIONPROCESO", string CampoDescripcion = "PROYECCIONPROCESO", string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "PROYECCIONPROCESO", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false,  bool EsVinculacion = false)
        {
            // When EsVinculacion is true the postback variant of the lookup script is used; both
            // variants get the same code and description field names.
            ViewBag.JsBuscar = (!EsVinculacion) ? BuscarJs.BuscarProcesoProyeccion_VIPPIl("", CampoCodigo, CampoDescripcion) : BuscarJs.BuscarProyeccionProcesoConPostBackIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            // CodEmpleado and Empleado become the field's initial code and description.
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = (!EsVinculacion) ? Url.Action("BuscarProyeccionDescripcion") : Url.Action("BuscarProyeccionDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // The view reads the EsVinculacion mode through this flag.
            ViewBag.EsSelect = EsVinculacion;
            
            // A null, empty or whitespace code clears the TempData description, under key
            // DescripcionPROYECCIONPROCESO with the defaults.
            if (string.IsNullOrWhiteSpace(CodEmpleado))
            {
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }

            return PartialView("Buscar");
        }
    }
}
