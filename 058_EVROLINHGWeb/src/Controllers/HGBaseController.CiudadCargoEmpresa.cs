using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.HG.BD;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        /// <summary>
        /// Asigna los valores parametros de busqueda para la buscar una ciudad
        /// </summary>
        /// <param name="CampoCodigo">Campo Codigo</param>
        /// <param name="CampoDescripcion">Campo Descripcion</param>
        /// <param name="CodCiudad">Código de la ciudad seleccionada</param>
        /// <param name="Ciudad">Descripción de la ciudad seleccionada</param>
        /// <param name="CampoEtiqueta">Nombre de la etiqueta de la pantalla de la ciudad</param>
        /// <param name="EsRequerido">Indica si el codigo de ciudad es obligatorio o es requerido para la busqueda</param>
        /// <returns>PartialView de la busqueda</returns>
        public PartialViewResult BuscarCiudad(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad", string CodCiudad = "", string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarCiudadIl(string.Empty, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name resolves against the controller serving the
            // request, so every controller derived from this base posts back to its own inherited
            // BuscarCiudadDescripcion.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadDescripcion");

            // BuscarCargoEmpresa renders this same "Buscar" view, so both methods must fill the
            // same ViewBag keys. CampoDescripcionHabilitado is never set here, so the view sees
            // null for city lookups.
            return PartialView("Buscar");
        }

        /// <summary>
        /// Obtiene la Ciudad en formato string
        /// </summary>
        /// <param name="Codigo">Codigo de la ciudad</param>
        /// <returns>La descripción de la ciudad en formato string</returns>
        [HttpPost]
        public ContentResult BuscarCiudadDescripcion(string Codigo)
        {
            string Retorno = string.Empty;
            using (ClasesGeneralesHGBD proceso = new ClasesGeneralesHGBD(Motor))
            {
                // A blank or whitespace code skips the lookup and returns an empty body. The using
                // block still creates and disposes the data object in that case.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Retorno = proceso.ValidaCiudad(Codigo);
            }

            // The result is plain text, not JSON, so the page script reads the description
            // straight from the response body.
            return Content(Retorno);
        }

        /// <summary>
        /// Asigna los valores parametros de busqueda para la buscar un Cargo
        /// </summary>
        /// <param name="CampoCodigo">Campo Codigo</param>
        /// <param name="CampoDescripcion">Campo Descripcion</param>
        /// <param name="CodCargoEmpresa">Código del cargo seleccionado</param>
        /// <param name="CargoEmpresa">Descripción del cargo seleccionado</param>
        /// <param name="CampoEtiqueta">Nombre de la etiqueta de la pantalla del cargo</param>
        /// <param name="EsRequerido">Indica si el codigo del cargo es obligatorio o es requerido para la busqueda</param>
        /// <param name="CampoDescripcionHabilitado">Indica si el campo de descripción está habilitado</param>
        /// <returns>PartialView de la busqueda</returns>
        public PartialViewResult BuscarCargoEmpresa(string CampoCodigo = "CodCargoEmpresa", string CampoDescripcion = "CargoEmpresa", string CodCargoEmpresa = "", string CargoEmpresa = "", string CampoEtiqueta = "Cargo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarCargoEmpresaConPostBackIl(string.Empty, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCargoEmpresa;
            ViewBag.Descripcion = CargoEmpresa;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // This resolves against the current controller, as in BuscarCiudad, so the shared view
            // posts the typed code to BuscarCargoEmpresaDescripcion.
            ViewBag.NombreAccion = Url.Action("BuscarCargoEmpresaDescripcion");
            // Only the job-position lookup sets this flag. It defaults to false, so callers must
            // opt in to an enabled description field.
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;

            return PartialView("Buscar");
        }

        /// <summary>
        /// Obtiene el Cargo en formato string
        /// </summary>
        /// <param name="Codigo">Codigo del cargo</param>
        /// <returns>La descripción del cargo en formato string</returns>
        [HttpPost]
        public ContentResult BuscarCargoEmpresaDescripcion(string Codigo)
        {
            string Retorno = string.Empty;
            using (ClasesGeneralesHGBD proceso = new ClasesGeneralesHGBD(Motor))
            {
                // As with cities, a blank code returns an empty body without calling
                // ValidaCargoEmpresa.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Retorno = proceso.ValidaCargoEmpresa(Codigo);
            }

            return Content(Retorno);
        }
    }
}
