/*
 * Renders a shared "Buscar" partial view as an employee lookup field, passing field names, current
 * values, a search script and a lookup action URL through ViewBag, with EsVinculacion switching
 * the script and URL together.
 */
using EVROLIN.HG.Web.Controllers;
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        public PartialViewResult BuscarEmpleadoEmpresa(string CampoCodigo = "CodEmpleado",
            string CampoDescripcion = "Empleado", string CodEmpleado = "", string Empleado = "",
            string CampoEtiqueta = "Empleado", bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false, bool EsVinculacion = false)
        {

            ViewBag.JsBuscar = !EsVinculacion ? BuscarJs.BuscarEmpleado_VIPPIl("", CampoCodigo, CampoDescripcion) : BuscarJs.BuscarEmpleadoConPostBackIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = !EsVinculacion ? Url.Action("BuscarEmpleadoDescripcion") : Url.Action("BuscarEmpleadoVinculacion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // EsSelect simply mirrors EsVinculacion.
            ViewBag.EsSelect = EsVinculacion;
            if (string.IsNullOrWhiteSpace(CodEmpleado))
            {
                // The key joins "Descripcion" with the description field name, for example
                // "DescripcionEmpleado" with the defaults, and is emptied only when the code is
                // blank or whitespace.
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }
            return PartialView("Buscar");
        }

    }
}
