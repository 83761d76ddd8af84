/*
 * Provides two search pickers, one for a Cargo code and one for an Ocurrencia code, and both
 * render the shared "Buscar" partial view. Each action passes the field names, starting code and
 * description, label, required flag and a client search script through ViewBag. The Cargo picker's
 * view gets the URL of BuscarCargoDescripcion, which turns a typed code into its description as
 * plain text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.BD;
using EvbeLio.HG.Modelo;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        public PartialViewResult BuscarCargo(string CampoCodigo = "CodCargo", string CampoDescripcion = "Cargo", string CodCargo = "", string Cargo = "", string CampoEtiqueta = "Cargo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            // The client script receives the code and description field names, which tie it to the
            // inputs this partial renders.
            ViewBag.JsBuscar = BuscarJs.BuscarCargoEmpresaConPostBackIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCargo;
            ViewBag.Descripcion = Cargo;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The view calls this POST action to resolve a typed code.
            ViewBag.NombreAccion = Url.Action("BuscarCargoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarCargoDescripcion(string Codigo)
        {
            var Resultado = string.Empty;
            // The helper is built on the controller's Motor and disposed after the lookup.
            using (var log = new ClasesGeneralesHGBD(Motor))
            {
                // A null, empty or whitespace code skips the database call and returns empty
                // content.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Resultado = log.ValidaCargo(Codigo);
            }
            return Content(Resultado);
        }

        public PartialViewResult BuscarOcurrencia(string CampoCodigo = "CodOcurrencia", string CampoDescripcion = "CodOcurrencia", string CodOcurrencia = "", string Empleado = "", string CampoEtiqueta = "Empleado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarOcurrencia_TEOIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodOcurrencia;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarOcurrenciaDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // With no code, the TempData entry keyed "Descripcion" plus the description field name
            // is blanked; with the defaults that key is "DescripcionCodOcurrencia".
            if (string.IsNullOrWhiteSpace(CodOcurrencia))
            {
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }
            return PartialView("Buscar");
        }
    }
}
