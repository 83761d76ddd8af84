/*
 * Carries one appointment workflow's data across several requests by keeping a CicloDatosDTO in
 * the session under "CicloDatos" and sending the browser to pages under /Humano/Default.aspx.
 * GestionarProceso starts the cycle with the occurrence code and movement type.
 * RedireccionDatosBasicos then fills in dependency, level and post from that occurrence.
 * RedireccionVinculacion adds employee and education level, and RedireccionVinculacionDet adds the
 * linkage number and dates. That last step passes every collected value in the query string and
 * removes the session entry, so the calls must follow this order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System.Web.UI;

namespace EvbeLio.PP.Web.Controllers
{
    public class NombramientosController : HGBaseController
    {
        #region CicloDatos

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Creates the cycle on first use, so later steps always get an object. After the cycle is
        /// closed, the next call starts again from an empty DTO with default values.
        /// </summary>
        private CicloDatosDTO GetCiclo()
        {
            if (Session["CicloDatos"] == null)
                Session["CicloDatos"] = new CicloDatosDTO();

            return (CicloDatosDTO)Session["CicloDatos"];
        }

        /// <summary>
        /// Holds the values the workflow steps gather. It lives only in the session, so it is
        /// shared by every request of one user session.
        /// </summary>
        public class CicloDatosDTO
        {
            public string CodOcurrencia { get; set; }
            public string CodDependencia { get; set; }
            public decimal CodEmpleado { get; set; }
            public decimal NumVinculacion { get; set; }
            public string Grado { get; set; }
            public DateTime FechaIngresoEmpresa { get; set; }
            public DateTime FechaIngresoNomina { get; set; }
            public string VinculacionDetalle { get; set; }
            public decimal CodVinculacionNovedad { get; set; }
            public decimal MovimientoTipo { get; set; }
            public decimal CodNivelEducacion { get; set; }
            public decimal? CodNivelDicta { get; set; }
            public string CodCargoEmpresa { get; set; }
        }

        [HttpPost]
        public ActionResult RedireccionDatosBasicos(decimal CodEmpleado, string Modo)
        {
            CicloDatosDTO Ciclo = GetCiclo();

            string Redireccion = string.Empty;

            using (NombramientosPrc obj = new NombramientosPrc(Motor))
            {
                // Reads the occurrence stored by GestionarProceso. The query depends on that step
                // having run first in the same session.
                DatosOcurrenciaE ocurrencia = obj.ObtenerDatosCargoDepOcurrencia(Ciclo.CodOcurrencia);

                Ciclo.CodDependencia = ocurrencia.CODDEPENDENCIA;
                Ciclo.CodNivelDicta = ocurrencia.CODNIVELDICTA;
                Ciclo.CodCargoEmpresa = ocurrencia.CODCARGOEMPRESA;
            }

            // Modo "I" gives autoClick=N and any other mode gives U. For example, Modo "I" with
            // CodEmpleado 15 yields ...Modo=I&Origen=99&autoClick=N...&CodEmpleado=15.
            Redireccion = string.Format("/Humano/Default.aspx?IdMenu=PPDB&IdControl=PP/EmpleadoUC&Modo={0}&Origen=99&autoClick={1}&OrigenN=S&CodEmpleado={2}&HGA=C",
                Modo, Modo.Equals("I") ? "N" : "U", CodEmpleado);

            // Returns the URL as JSON rather than redirecting, because this action is reached by
            // POST.
            return Json(new EVROLIN.HG.Web.Controllers.ResultadoWeb<string>(Redireccion));
        }

        [HttpGet]
        public ActionResult RedireccionVinculacion(decimal CodEmpleado, decimal CodNivelEducacion)
        {
            CicloDatosDTO Ciclo = GetCiclo();

            Ciclo.CodEmpleado = CodEmpleado;
            Ciclo.CodNivelEducacion = CodNivelEducacion;

            return Redirect(string.Format("/Humano/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&IDMM=PPVIN&Modo=I&autoClick=N&CodEmpleado={0}&OrigenN=S",
                CodEmpleado));
        }

        [HttpGet]
        public ActionResult RedireccionVinculacionDet(decimal NumVinculacion, DateTime FechaIngresoEmpresa, DateTime FechaIngresoNomina )
        {
            CicloDatosDTO Ciclo = GetCiclo();

            Ciclo.NumVinculacion = NumVinculacion;
            // Requires Session["FormatoFechaHora"]; ToString on a missing key throws. The date is
            // formatted with that pattern and parsed back with the current culture, so any part
            // the pattern omits, such as the time, is lost.
            Ciclo.FechaIngresoEmpresa = DateTime.Parse(FechaIngresoEmpresa.ToString(Session["FormatoFechaHora"].ToString()));
            Ciclo.FechaIngresoNomina = DateTime.Parse(FechaIngresoNomina.ToString(Session["FormatoFechaHora"].ToString()));


            string Redireccion = "/Humano/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&autoClick=Nuevo" +
                string.Format("&TipoInsercion=0&CodEmpleado={0}&NumVinculacion={1}&Origen=1", Ciclo.CodEmpleado, Ciclo.NumVinculacion) +
                "&FechaIngresoEmpresa=" + Ciclo.FechaIngresoEmpresa.ToShortDateString() + "&FechaIngresoNomina=" + Ciclo.FechaIngresoNomina.ToShortDateString() +
            string.Format("&CodNivelEducacion={0}&CodNivelDicta={1}", Ciclo.CodNivelEducacion, Ciclo.CodNivelDicta) +
            "&CodDependencia=" + Ciclo.CodDependencia +
            "&CodOcurrencia=" + Ciclo.CodOcurrencia +
            "&CodCargoEmpresa=" + Ciclo.CodCargoEmpresa +
            "&OrigenN=S";

            // Cerrar Ciclo
            Session.Remove("CicloDatos");

            return Redirect(Redireccion);
        }

        [HttpPost]
        public ActionResult GestionarProceso(string CodOcurrencia, decimal MovimientoTipo)
        {
            CicloDatosDTO Ciclo = GetCiclo();

            // Starts or overwrites the cycle. Later redirects read CodOcurrencia from here.
            Ciclo.CodOcurrencia = CodOcurrencia;
            Ciclo.MovimientoTipo = MovimientoTipo;

            return PartialView("_GestionarProceso");
        }

        public PartialViewResult BuscarEmpleadoEmpresaNombramientos(String CampoCodigo = "CodEmpleado", String CampoDescripcion = "Empleado", String CodEmpleado = "",
            String Empleado = "", String CampoEtiqueta = "Empleado", Boolean EsRequerido = false, Boolean CampoDescripcionHabilitado = false, String Clase = "",
            Boolean disabled = false, Boolean EsVinculacion = false)
        {
            // EsVinculacion picks both the search script and the description lookup action, so
            // these always change together.
            ViewBag.JsBuscar = !EsVinculacion ? EVROLIN.HG.Web.BuscarJs.BuscarEmpleado_VIPPIl("", CampoCodigo, CampoDescripcion)
                : EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", CampoCodigo, CampoDescripcion);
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
            ViewBag.EsSelect = EsVinculacion;

            // When no employee is preset, this clears the cached description stored under
            // "Descripcion" plus the field name. With the defaults the key is
            // "DescripcionEmpleado".
            if (string.IsNullOrWhiteSpace(CodEmpleado))
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            return PartialView("Buscar");
        }

        #endregion CicloDatos
    }
}
