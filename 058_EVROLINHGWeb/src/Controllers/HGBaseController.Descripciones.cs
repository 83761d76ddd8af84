/*
 * Resolves codes typed into lookup fields to descriptive text and supplies the shared lookup
 * partial. Each POST action opens a ClasesGeneralesHGBD over Motor for a single query and returns
 * plain text or JSON. It skips the query when the code is blank, or for numeric codes when
 * Validar.EsNumero rejects it. The partial actions fill ViewBag with field names, initial values,
 * a script from BuscarJs and the URL of the matching description action, then render the "Buscar"
 * view, which can post codes back to those description actions.
 */
using System;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    { 
        #region ACCION JSON
        [HttpPost]
        public ContentResult BuscarEmpleadoDescripcion(String Codigo)
        {
            // Stays empty when the code is blank or rejected, so the client receives an empty body
            // instead of an error.
            String descripcion = String.Empty;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                // The whitespace check keeps null away from Validar.EsNumero, and the numeric
                // check runs before Convert.ToDecimal so text such as "A12" is never converted.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    if (Validar.EsNumero(Codigo))
                        descripcion = BD.ValidaEmpleado(Convert.ToDecimal(Codigo));
            }
            return Content(descripcion);
        }

        [HttpPost]
        public ContentResult BuscarProyeccionDescripcion(String Codigo)
        {
            String descripcion = String.Empty;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    if (Validar.EsNumero(Codigo))
                        descripcion = BD.ValidaProyeccion(Convert.ToDecimal(Codigo));
            }
            return Content(descripcion);
        }

        [HttpPost]
        public ContentResult BuscarGradoDescripcion(String Codigo)
        {
            String descripcion = String.Empty;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                // Grade codes go to the query as strings with no numeric check, unlike employee
                // and projection codes.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = BD.ValidaGrado(Codigo);
            }
            return Content(descripcion);
        }

        [HttpPost]
        public JsonResult BuscarEmpleadoVinculacion(String Codigo)
        {
            // DBNull.Value is what gets serialized when no lookup runs because the code is blank
            // or non-numeric.
            Object vinculado = DBNull.Value;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    if (Validar.EsNumero(Codigo))
                        vinculado = BD.VinculacionActiva(Convert.ToDecimal(Codigo));
            }
            return Json(vinculado);
        }
        #endregion

        #region ACCION PARCIAL

        /// <summary>
        /// Parameter defaults give the field names and label used when the caller supplies none,
        /// with an empty initial code and description.
        /// </summary>
        public PartialViewResult BuscarCentroCosto(String CampoCodigo = "CodCentroCosto", String CampoDescripcion = "CentroCosto",
            String CodCentroCosto = "", String CentroCosto = "", String CampoEtiqueta = "CentroCosto", bool EsRequerido = false, bool disabled = false)
        {
            // The condition " ACTIVO='S'" is handed to the script builder together with the two
            // field names the script works with.
            ViewBag.JsBuscar = BuscarJs.BuscarCentroCostoIl(" ACTIVO='S'", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCentroCosto;
            ViewBag.Descripcion = CentroCosto;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Points the view at BuscarCentroCostoDescripcion below, so a code entered in this
            // partial is resolved by that action.
            ViewBag.NombreAccion = Url.Action("BuscarCentroCostoDescripcion");
            ViewBag.disabled = disabled;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarCentroCostoDescripcion(String Codigo)
        {
            String descripcion = String.Empty;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                // Cost center codes are passed as strings, with no numeric check.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = BD.ValidaCentroCosto(Codigo);
            }
            return Content(descripcion);
        }

        public PartialViewResult BuscarArea(String CampoCodigo = "CodArea", String CampoDescripcion = "Area",
           String CodArea = "", String Area = "", String CampoEtiqueta = "Area", bool EsRequerido = false, bool disabled = false)
        {
            // " 1 = 1 " is an always-true condition, so the area search script gets no
            // restriction.
            ViewBag.JsBuscar = BuscarJs.BuscarAreaIl(" 1 = 1 ", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodArea;
            ViewBag.Descripcion = Area;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Pairs this partial with BuscarAreaDescripcion, the same way the cost center partial
            // is paired with its description action.
            ViewBag.NombreAccion = Url.Action("BuscarAreaDescripcion");
            ViewBag.disabled = disabled;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarAreaDescripcion(String Codigo)
        {
            String descripcion = String.Empty;
            using (var BD = new ClasesGeneralesHGBD(Motor))
            {
                // Area codes, like cost center codes, are queried as strings without a numeric
                // check.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = BD.ValidaArea(Codigo);
            }
            return Content(descripcion);
        }
        #endregion
    }
}
