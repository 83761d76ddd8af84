/*
 * Keeps a per-session record of the assignment process and hands it to another page.
 * GestionarProceso must run first: it stores the occurrence code and movement type in the session
 * record, looks up the covering or holder employee and the occurrence's latest state, and returns
 * the process partial view. RedireccionVinculacionDet then reads the stored occurrence code, adds
 * dependency, position, employment-detail and date data, and serializes the record as JSON. It
 * encrypts that JSON into a URL token, returns the target URL and clears the session record.
 * BuscarEmpleadoEmpresaEncargo configures the employee search partial independently.
 */
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Globalization;
using System.Web.Mvc;
using System.Web.Security;
using System.Text;
using Newtonsoft.Json;
using System.Web;

namespace EvbeLio.PP.Web.Controllers
{
    public class EncargoController : HGBaseController
    {
        public ActionResult Index()
        {
            return View();
        }
        #region Ciclo RV
        /// <summary>
        /// Creates the record on first use and stores it under the session key CicloDatos, so
        /// successive requests share it until RedireccionVinculacionDet removes it.
        /// </summary>
        private CicloDatosDTO GetCiclo()
        {
            if (Session["CicloDatos"] == null)
                Session["CicloDatos"] = new CicloDatosDTO();

            return (CicloDatosDTO)Session["CicloDatos"];
        }
        #endregion

        #region Ciclo RV
        [HttpPost]
        public JsonResult RedireccionVinculacionDet(decimal CodEmpleado, decimal NumVinculacion
             , string FechaInicio, string FechaFin)
        {
            CicloDatosDTO ciclo = GetCiclo();

            using (NombramientosPrc NombramientosPrc = new NombramientosPrc(Motor))
            {
                // Relies on CodOcurrencia having been set earlier by GestionarProceso in the same
                // session; a fresh record has it null.
                var Datos = NombramientosPrc.ObtenerDatosCargoDepOcurrencia(ciclo.CodOcurrencia);

                ciclo.CodDependencia = Datos.CODDEPENDENCIA;
                ciclo.CodNivelDicta = Datos.CODNIVELDICTA;
                ciclo.CodCargoEmpresa = Datos.CODCARGOEMPRESA;
            }

            ciclo.CodEmpleado = CodEmpleado;
            ciclo.NumVinculacion = NumVinculacion;

            using (VinculacionDetBD VinculacionDetBD = new VinculacionDetBD(Motor))
            {
                ciclo.VinculacionDet = VinculacionDetBD.BuscarVinculacionDetActual(NumVinculacion);
            }

            // Session["Formato"] must hold a date format string, or the ToString call throws. The
            // start date is parsed in the current culture, then formatted and reparsed with that
            // format, which drops any detail the format lacks. For example, a day-month-year
            // format discards the time of day.
            ciclo.FechaInicio = DateTime.ParseExact(DateTime.Parse(FechaInicio).ToString(Session["Formato"].ToString(), CultureInfo.InvariantCulture), Session["Formato"].ToString(), CultureInfo.InvariantCulture);

            // When FechaFin is blank, FechaFin keeps its default DateTime.MinValue.
            if (!string.IsNullOrEmpty(FechaFin))
                ciclo.FechaFin = DateTime.ParseExact(FechaFin, Session["Formato"].ToString(), CultureInfo.InvariantCulture);

            string jsonData = JsonConvert.SerializeObject(ciclo);
            // The page that reads the data can only unprotect it with this same purpose string.
            byte[] encryptedBytes = MachineKey.Protect(Encoding.UTF8.GetBytes(jsonData), "CicloDatosPurpose");
            // URL-token encoding makes the encrypted bytes safe to place in the query string
            // below.
            string token = HttpServerUtility.UrlTokenEncode(encryptedBytes);

            string url = "/Humano/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&autoClick=Nuevo&TipoInsercion=1&Origen=1&data=" + token;

            // limpia la sesion
            Session.Remove("CicloDatos");

            // The URL is returned as JSON, so the client performs the navigation.
            return Json(new EVROLIN.HG.Web.Controllers.ResultadoWeb<string>(url));
        }
        #endregion

        #region GestionarProceso
        [HttpPost]
        public ActionResult GestionarProceso(string CodOcurrencia, decimal MovimientoTipo)
        {
            CicloDatosDTO ciclo = GetCiclo();

            ciclo.CodOcurrencia = CodOcurrencia;
            ciclo.MovimientoTipo = MovimientoTipo;

            using (CargoDepOcurrenciaPrc CargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(Motor))
            {
                // decimal.Parse throws FormatException if CodOcurrencia is not numeric.
                decimal codEmpleadoTitular = CargoDepOcurrenciaPrc.ObtenerCodEmpleadoTitular(decimal.Parse(CodOcurrencia));
                decimal codEmpleadoCubrimiento = CargoDepOcurrenciaPrc.ObtenerCodEmpleadoCubrimiento(decimal.Parse(CodOcurrencia));

                // A covering employee (code above zero) fills CodEmpleado. Otherwise the holder
                // fills the separate CodEmpleadoOcurrencia field, and CodEmpleado keeps its
                // previous value.
                if (codEmpleadoCubrimiento > 0)
                    ciclo.CodEmpleado = codEmpleadoCubrimiento;
                else
                    ciclo.CodEmpleadoOcurrencia = codEmpleadoTitular;
            }

            using (OcurrenciaHistoriaPrc OcurrenciaHistoriaPrc = new OcurrenciaHistoriaPrc(Motor))
            {
                ciclo.CodEstadoOcurrencia = (decimal)OcurrenciaHistoriaPrc.ObtenerUltimoEstadoOcurrencia(decimal.Parse(CodOcurrencia));
            }

            // The record stays in session so that RedireccionVinculacionDet can complete it.
            return PartialView("_GestionarProcesoEncargo");
        }
        #endregion

        #region BuscarEmpleadoEmpresa
        /// <summary>
        /// Búsqueda de los datos de empleado
        /// </summary>
        /// <param name="EsVinculacion">true cuando se usa en la forma de datos de vinculación, false cuando se usa en la forma de nombramiento</param>
        public PartialViewResult BuscarEmpleadoEmpresaEncargo(string CampoCodigo = "CodEmpleado", string CampoDescripcion = "Empleado"
          , string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "Empleado"
          , bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = ""
          , bool disabled = false, bool EsVinculacion = false)
        {
            // EsVinculacion selects both the search script and the description lookup action, and
            // it is also exposed to the view as EsSelect.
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
            ViewBag.EsSelect = EsVinculacion;

            bool onlyNumbered = String.IsNullOrWhiteSpace(CodEmpleado);

            // With no employee code, this clears any stored description, keyed by the description
            // field name, for example DescripcionEmpleado with the defaults.
            if (onlyNumbered)
            {
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            }

            return PartialView("Buscar");
        }
        #endregion

        /// <summary>
        /// Every public property here ends up in the JSON token.
        /// </summary>
        public class CicloDatosDTO
        {
            public string CodOcurrencia { get; set; }
            public string CodDependencia { get; set; }
            public decimal CodEmpleado { get; set; }
            public decimal NumVinculacion { get; set; }
            public DateTime FechaInicio { get; set; }
            public DateTime FechaFin { get; set; }
            public decimal MovimientoTipo { get; set; }
            public decimal CodNivelEducacion { get; set; }
            /// <summary>
            /// Nullable because the dependency lookup's dictation level value is copied as is.
            /// </summary>
            public decimal? CodNivelDicta { get; set; }
            public string CodCargoEmpresa { get; set; }
            public string VinculacionDet { get; set; }
            public decimal CodEmpleadoOcurrencia { get; set; }
            public decimal CodEstadoOcurrencia { get; set; }
        }
    }
}
