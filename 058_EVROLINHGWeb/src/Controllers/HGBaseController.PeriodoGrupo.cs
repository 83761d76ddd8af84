/*
 * Builds two lookup widgets, for period and for group, each from a pair of actions. The GET action
 * fills ViewBag with the field names, label, required flag, initial values and client script, then
 * renders the shared "Buscar" partial. The POST action turns a typed code into its description. It
 * opens a ClasesGeneralesHGBD context on Motor, asks it to validate the code, and returns the text
 * as plain content. A blank or whitespace code skips the database call and returns an empty
 * string.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.BD;
using System;
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
        public PartialViewResult BuscarPeriodo(string CampoCodigo = "CODDOTACIONENTREGA", string CampoDescripcion = "CODDOTACIONENTREGA", string CodDotacionEntrega = "", string DotacionEntrega = "", string CampoEtiqueta = "Periodo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarPeriodo("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodDotacionEntrega;
            ViewBag.Descripcion = CodDotacionEntrega;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The shared partial gets its callback address from NombreAccion, so this must name
            // the matching description action.
            ViewBag.NombreAccion = Url.Action("BuscarPeriodoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }
        [HttpPost]
        public ContentResult BuscarPeriodoDescripcion(string Codigo)
        {
            var retorno = string.Empty;            
            // The using block disposes the context even if ValidaPeriodo throws.
            using (ClasesGeneralesHGBD ctx = new ClasesGeneralesHGBD(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    retorno = ctx.ValidaPeriodo(Codigo);                
            }  
            return Content(retorno);
        }

        public PartialViewResult BuscarGrupo(string CampoCodigo = "CODGRUPO", string CampoDescripcion = "GRUPO", string CodGrupo = "", string DescripcionGrupo = "", string CampoEtiqueta = "Grupo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            // Group lookups get their script from BuscarGrupoConPostBackIl1, unlike the period
            // script builder.
            ViewBag.JsBuscar = BuscarJs.BuscarGrupoConPostBackIl1("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodGrupo;
            ViewBag.Descripcion = DescripcionGrupo;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // This points the partial at BuscarGrupoDescripcion below.
            ViewBag.NombreAccion = Url.Action("BuscarGrupoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }
        [HttpPost]
        public ContentResult BuscarGrupoDescripcion(string Codigo)
        {
            var retorno = string.Empty;            
            using (ClasesGeneralesHGBD ctx = new ClasesGeneralesHGBD(Motor))
            {                
                if (!string.IsNullOrWhiteSpace(Codigo))
                    retorno = ctx.ValidaGrupo(Codigo);         
            }
            return Content(retorno);
        }        
    }
}
