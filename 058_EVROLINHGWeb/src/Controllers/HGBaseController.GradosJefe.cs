/*
 * Builds partial views for lookup fields (one for grades, one for employees) and for filter
 * options. Both lookup actions fill ViewBag with a script from BuscarJs, the form field names, the
 * starting code and description, the label, the display flags and the URL of the action that looks
 * up a description. Each then renders the shared "Buscar" partial, so that view reads these same
 * ViewBag keys.
 */
namespace EVROLIN.HG.Web.Controllers
{
    #region Using

    using System;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;

    #endregion Using

    public partial class HGBaseController : Controller
    {
        public PartialViewResult BuscarGradosDefecto(
            string CampoCodigo = "CODGRADO",
            string CampoDescripcion = "GRADO",
            string CodEmpleado = "",
            string Empleado = "",
            string CampoEtiqueta = "GRADO",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Clase = "",
            bool disabled = false,
            bool EsVinculacion = false
        )
        {
            ViewBag.JsBuscar = !EsVinculacion ? BuscarJs.BuscarGradoIl("", CampoCodigo, CampoDescripcion) : BuscarJs.BuscarGradoIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = !EsVinculacion ? Url.Action("BuscarGradoDescripcion") : Url.Action("BuscarGradoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // The view receives this flag as EsSelect.
            ViewBag.EsSelect = EsVinculacion;
            // With no starting code, the stored description for this field is cleared. With the
            // defaults, the TempData key is "DescripcionGRADO".
            if (string.IsNullOrWhiteSpace(CodEmpleado)) TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            return PartialView("Buscar");
        }
        public PartialViewResult BuscarEmpleadoJefe(
            string CampoCodigo = "CodEmpleado",
            string CampoDescripcion = "Empleado",
            string CodEmpleado = "",
            string Empleado = "",
            string CampoEtiqueta = "Empleado",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Clase = ""
        )
        {
            // Unlike the grade lookup, this action sets neither disabled nor EsSelect. Those
            // ViewBag entries stay unset for the "Buscar" view.
            ViewBag.JsBuscar = BuscarJs.BuscarEmpleado_VIPPIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }
        /// <summary>
        /// Takes no input and only renders the filter-options partial.
        /// </summary>
        public PartialViewResult OpcionesFiltro()
        {
            return PartialView("OpcionesFIltro");
        }
    }
}
