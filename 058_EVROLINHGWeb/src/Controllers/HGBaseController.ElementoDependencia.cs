/*
 * Renders a reusable code/description search widget and answers its description lookups. The two
 * partial-view actions fill ViewBag with field names, initial values, label, required flag and a
 * script from BuscarJs, then render the shared "Buscar" partial, each naming its matching POST
 * action through NombreAccion. The POST actions open ClasesGeneralesHGBD on Motor inside a using
 * block and return the looked-up description as plain text, or an empty string when the code is
 * rejected.
 */
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EvbeLio.HG.BD;

namespace EVROLIN.HG.Web.Controllers {
  public partial class HGBaseController : Controller {

    #region Buscar

    public PartialViewResult BuscarElemento
      ( string CampoCodigo = "CodElementoDotacion",
        string CampoDescripcion = "ElementoDotacion",
        string CodElementoDotacion="",
        string ElementoDotacion="",
        string CampoEtiqueta="ElementoDotacion",
        bool EsRequerido = false,
        bool CampoDescripcionHabilitado = false
      ) {

      ViewBag.JsBuscar = BuscarJs.BuscarElemento("", CampoCodigo, CampoDescripcion);
      ViewBag.CampoCodigo = CampoCodigo;
      ViewBag.CampoDescripcion = CampoDescripcion;
      ViewBag.Codigo = CodElementoDotacion;
      ViewBag.Descripcion = ElementoDotacion;
      ViewBag.CampoEtiqueta = CampoEtiqueta;
      ViewBag.EsRequerido = EsRequerido;
      // Ties this widget to the element lookup below, which lets the one shared partial serve
      // different entities.
      ViewBag.NombreAccion = Url.Action("BuscarElementoDescripcion");
      ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
      return PartialView("Buscar");
    }

    [HttpPost]
    public ContentResult BuscarElementoDescripcion(string Codigo) {
      var resultado = string.Empty;
      using(var tipoPermiso = new ClasesGeneralesHGBD(Motor)) {
        // Blank or non-numeric codes skip the query and yield an empty body; only codes passing
        // EsNumero reach decimal.Parse.
        if(!string.IsNullOrWhiteSpace(Codigo) && Comun.Validar.EsNumero(Codigo)) {
          resultado = tipoPermiso.ValidaElemento(decimal.Parse(Codigo));
        }
      }
      return Content(resultado);
    }

    [HttpPost]
    public ContentResult BuscarOcurrenciaDescripcion(string Codigo) {
      var resultado = string.Empty;
      using(var tipoPermiso = new ClasesGeneralesHGBD(Motor)) {
        if(!string.IsNullOrWhiteSpace(Codigo) && Comun.Validar.EsNumero(Codigo)) {
          // Same numeric gate as the element lookup, but queried through ValidaOcurrencia.
          resultado = tipoPermiso.ValidaOcurrencia(decimal.Parse(Codigo));
        }
      }
      return Content(resultado);
    }

    public PartialViewResult BuscarDependencia
      ( string CampoCodigo = "CODDEPENDENCIA",
        string CampoDescripcion = "DEPENDENCIA",
        string CodDependencia="",
        string Dependencia="",
        string CampoEtiqueta="Dependencia",
        bool EsRequerido = false,
        bool CampoDescripcionHabilitado = false,
        bool disabled = false
      ) {

      ViewBag.JsBuscar = BuscarJs.BuscarDependencia_TEOIl("", CampoCodigo, CampoDescripcion);
      ViewBag.CampoCodigo = CampoCodigo;
      ViewBag.CampoDescripcion = CampoDescripcion;
      ViewBag.Codigo = CodDependencia;
      ViewBag.Descripcion = Dependencia;
      ViewBag.CampoEtiqueta = CampoEtiqueta;
      ViewBag.EsRequerido = EsRequerido;
      ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcion");
      ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
      // Only the dependency widget passes a disabled flag to the partial.
      ViewBag.disabled = disabled;
      return PartialView("Buscar");
    }

    [HttpPost]
    public ContentResult BuscarDependenciaDescripcion(string Codigo) {
      var resultado = string.Empty;
      using(var numeroOcurrencia = new ClasesGeneralesHGBD(Motor)) {
        // Unlike the numeric lookups, any non-blank code goes to ValidaDependencia as the raw
        // string.
        if(!string.IsNullOrWhiteSpace(Codigo)) {
          resultado = numeroOcurrencia.ValidaDependencia(Codigo);
        }
      }
      return Content(resultado);
    }

    #endregion Buscar

  }
}
