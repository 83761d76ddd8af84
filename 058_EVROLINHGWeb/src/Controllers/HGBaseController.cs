using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Todos los controladoras del proyectos debe de heredar de esta clase base
    /// Agrupa toda la lógica y gestión basica de los control: Validaciones, Session , TempData , ViewBag
    /// </summary>
    [AuthorizeAttribute]
    public partial class HGBaseController :  Controller
    {
        #region "Propiedades"
        private Motor motor;
        /// <summary>
        /// Permite tener en el page disponible un motor de base de datos , en lugar de estar creandolo constantemente
        /// </summary>
        protected Motor Motor
        {
            get
            {
                //Validacion Seguridad si se ingreso el certificado , retorna el Motor para poder realizar la gestion desde el Controller
                if (this.motor == null)
                {
                    if (Session["Certificado"] != null)
                    {
                        // Built once per controller instance from the certificate in session. It
                        // stays null until a certificate exists, so later reads try again.
                        motor = new Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
                    }
                }
                return motor;
            }

        }

        /// <summary>
        /// Tipo de mensajes que se pueden mostrar en el page al momento de realizar la gestión de la información
        /// </summary>
        private ExcepcionGeneral _Mensajes;
        protected ExcepcionGeneral Mensajes
        {
            get
            {
                if (_Mensajes == null)
                    _Mensajes = new ExcepcionGeneral();
                // Set on every read, so the list handed out is always marked as UI messages.
                _Mensajes.EsUI = true;
                return _Mensajes;
            }
        }
        #endregion


        #region "Seguridad | TempData | Validacion"
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Validar seguridad, si no pasa 

            if (this.Motor == null)
                filterContext.Result = new RedirectResult("~/Default.aspx");

            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // External users reach an action only when an authorized entry names this
                // controller and either leaves Accion blank, which allows every action of that
                // controller, or names this exact action.
                if (!((List<AccionAutorizada_M>)Session["AccionesAutorizadas"]).Any(x => x.Controlador == filterContext.ActionDescriptor.ControllerDescriptor.ControllerName && (string.IsNullOrWhiteSpace(x.Accion) || x.Accion == filterContext.ActionDescriptor.ActionName)))
                {
                    filterContext.Result = new RedirectResult("~/Default.aspx");
                }
            }


            //Guarda información en Temporal para ser global en toda a la aplicacion
            TempData["HGMotor"] = Motor;

            #region "Mensajes Resultado"
            // Permite definir un tipo de mensaje para los Mensajes de resultado que aparece en la gestion
            if (TempData["MENSAJE_RESULTADO_TIPO"] != null)
                ViewBag.MENSAJE_RESULTADO_TIPO = TempData["MENSAJE_RESULTADO_TIPO"];

            // Permite definir un texto en TempData cuyo valor se asigna a la variable del page MENSAJE_RESULTADO_TEXTO    
            if (TempData["MENSAJE_RESULTADO_TEXTO"] != null)
                ViewBag.MENSAJE_RESULTADO_TEXTO = TempData["MENSAJE_RESULTADO_TEXTO"];

            #endregion

            #region  "Validacion controlador"
            //TempData identificar las busquedas que se llaman desde Alertas , AlertasEmpleados
            if (null != Request["Empleado"])
                TempData["DescripcionEmpleado"] = Request["Empleado"];

            if (null != Request["CentroCosto"])
                TempData["DescripcionCentroCosto"] = Request["CentroCosto"];

            if (null != Request["Dependencia"])
                TempData["DescripcionDependencia"] = Request["Dependencia"];
            #endregion

            #region"Mensajes de Validacion"
            //Validar Mensajes
            if (TempData["VALIDACION_MENSAJES"] is ExcepcionGeneral)
                MostrarMensajes(TempData["VALIDACION_MENSAJES"] as ExcepcionGeneral);

            if (null != Request["IDMM"])
                TempData["IDMM"] = Request["IDMM"];
            #endregion

            //Formatos
            if (Session["Formato"] == null)
                Session["Formato"] = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

            // Depends on Formato being set first. A short date of "dd/MM/yyyy" and a short time of
            // "HH:mm" give "dd/MM/yyyy HH:mm".
            if (Session["FormatoFechaHora"] == null)
                Session["FormatoFechaHora"] = Session["Formato"]?.ToString() + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            if (Request["Rxp"] != null)
                TempData["Rxp"] = Request["Rxp"];

            //Session o TemoData "Certificado" -> Catch Exception
            if (this.Motor != null && this.Motor.Certificado != null)
                TempData["HG_CodConexion"] = this.Motor.Certificado.Entidad;

            //Accesos directos
            if (null != Request.Params["HGA"])
                ViewBag.HGA = Request.Params["HGA"];

            //URL Base para Reportes o Terceros
            if (Session["URLHumanoEL"] == null)
            {
                try
                {
                    // Validacion de la variable UrlBaseHumano para direccionar a Humano EL o Humano App Móvil
                    System.Configuration.AppSettingsReader config = new System.Configuration.AppSettingsReader();
                    string key = config.GetValue("UrlBaseHumanoEL", typeof(String)).ToString();
                    // Asignación del Path de la actividad y la base de datos
                    Session["UrlBaseHumanoEL"] = key + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;
                }
                catch (Exception)
                {
                    // Any failure reading the setting or the certificate falls back to
                    // "Default.aspx".
                    Session["UrlBaseHumanoEL"] = "Default.aspx";
                }
            }

            //Obtener usuario de la session actual
            if (Session["Usuario"] == null && Motor != null)
            {
                // Description and e-mail are read only on the request that first stores the user.
                // Quotes in the name are doubled to keep it within the SQL string literal.
                Session["Usuario"] = Motor.Certificado.Usuario;
                if (Session["UsuarioDescripcion"] == null)
                    Session["UsuarioDescripcion"] = Motor.LeerEscalar("SELECT DESCRIPCIONUSUARIO FROM USUARIO_TH WHERE 1 = 1 AND USUARIO = '" + Session["Usuario"]?.ToString().Replace("'", "''") + "' AND ESTADO = 'A'", "");
                if (Session["Email"] == null)
                    Session["Email"] = Motor.LeerEscalar("SELECT EMAIL FROM USUARIO_TH WHERE 1 = 1 AND USUARIO = '" + Session["Usuario"]?.ToString().Replace("'", "''") + "' AND ESTADO = 'A'", "");
            }
        }

        protected override void OnException(ExceptionContext filterContext)
        {
            base.OnException(filterContext);
            // Logs only exceptions that no earlier filter marked as handled.
            if (!filterContext.ExceptionHandled)
            {
                // Only the first 100 characters of the URL are logged. A 250-character URL is
                // recorded as its first 100.
                string url = filterContext.RequestContext.HttpContext.Request.Url.ToString().Length > 100 ? filterContext.RequestContext.HttpContext.Request.Url.ToString().Substring(0, 100) : filterContext.RequestContext.HttpContext.Request.Url.ToString();
                // Uses the field rather than the property, so logging never builds a Motor. The
                // value is null if nothing read Motor during the request.
                UtilHGPrc.EventoCatch(this.motor, filterContext.Exception, "HG", url);
            }
        }

        public PartialViewResult MensajeValidacion()
        {
            return PartialView();
        }

        /// <summary>
        /// Mostrar mensaje resultado del error capturado
        /// </summary>
        /// <param name="ex">Envia el error capturado</param>
        protected void MostrarMensajes(Exception ex)
        {
            ExcepcionGeneral excepcionGeneral = null;
            if (ex != null)
            {
                // Exact type match: a subclass of ExcepcionGeneral takes the generic branch and is
                // logged as a new error.
                if (ex.GetType() == typeof(ExcepcionGeneral))
                {
                    excepcionGeneral = (ExcepcionGeneral)ex;
                    foreach (ExcepcionEntidad item in excepcionGeneral.ObtenerMensajes())
                    {
                        // Only errors that carry a code become ModelState errors keyed by that
                        // code. The rest stay in the list for the message view.
                        if (item.Tipo == ExcepcionTipo.Error && !string.IsNullOrWhiteSpace(item.Codigo))
                        {
                            item.ErrorManejado = true;
                            ModelState.AddModelError(item.Codigo, item.Mensaje);
                        }
                    }
                }
                else
                {
                    excepcionGeneral = new ExcepcionGeneral();
                    string entidad = "HG";
                    string app = "General";

                    // The first path segment becomes the entity only when it is exactly two
                    // characters. "/AB/Empleado/Index" splits to "", "AB", ... and gives "AB";
                    // otherwise "HG" is used.
                    if (null != Request.Url.AbsolutePath && Request.Url.AbsolutePath.Split('/').Length > 1 && Request.Url.AbsolutePath.Split('/')[1].Length == 2)
                        entidad = Request.Url.AbsolutePath.Split('/')[1];

                    if (RouteData.Values["controller"] != null && RouteData.Values["action"] != null)
                        app = RouteData.Values["controller"].ToString() + "/" + RouteData.Values["action"]?.ToString();
                    
                    excepcionGeneral.Agregar(UtilHGPrc.EventoCatch(Motor, ex, entidad, app), null, ExcepcionTipo.Error, null);
                }
            }
            // With no exception, the shared Mensajes list is what gets stored.
            if (excepcionGeneral == null)
                excepcionGeneral = Mensajes;
            else
            {
                // An exception not built for the UI gets the pending UI messages appended, so both
                // reach the view together.
                if (!excepcionGeneral.EsUI)
                {
                    List<ExcepcionEntidad> mensajes = Mensajes.ObtenerMensajes();
                    foreach (var ee in mensajes)
                        excepcionGeneral.Agregar(ee);
                }
            }
            // Kept in TempData so the next OnActionExecuting passes it back to MostrarMensajes.
            TempData["VALIDACION_MENSAJES"] = excepcionGeneral;
        }
        #endregion

        public PartialViewResult BuscarEmpleado(string CampoCodigo="CodEmpleado", string CampoDescripcion="Empleado", string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "Empleado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarEmpleadoConPostBackIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The lookup calls BuscarEmpleadoDescripcion on the current controller.
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // With no employee code, the description carried in TempData is cleared. For the
            // defaults the key is "DescripcionEmpleado", the same key OnActionExecuting fills from
            // Request["Empleado"].
            if (string.IsNullOrWhiteSpace(CodEmpleado))
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;

            return PartialView("Buscar");
        }
    }
}
