/*
 * Backs a supervisor's screen for reviewing the trámites filed by employees under them, plus the
 * JSON lookups that screen uses. The filter actions fix the parent employee to the logged-in user,
 * or to the person that user is replacing. They then build the dropdowns through ValoresFiltro and
 * load the list. GuardarTramiteAutorizacion saves an approve, reject or correct decision, then
 * inserts an in-app notification and stores an email row for the employee who filed it.
 * Motor.Certificado.Usuario is read throughout as a numeric employee code.
 */
using EvbeLio.EL.Areas.Tramite.Models;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    public class GestionDePersonalController : HGBaseController
    {
        /// <summary>
        /// Clears the message collection before each action, so MostrarMensajes in that action
        /// reports only what the action itself adds.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            Mensajes.Limpiar();
        }

        /// <summary>
        /// First load: an empty list and dropdowns scoped to the logged-in user's subordinates. No
        /// search runs until the form is posted.
        /// </summary>
        public ActionResult Filtro()
        {
            ViewBag.Listado = new System.Collections.Generic.List<GestionDePersonalView>();
            ValoresFiltro(new GestionDePersonalFiltro(Convert.ToDecimal(Motor.Certificado.Usuario)));

            return View("Filtro");
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(GestionDePersonalFiltro filtros)
        {
            try
            {
                // Whatever parent code was posted is replaced by the logged-in user's code before
                // anything else uses it.
                filtros.CodEmpleadoPadre = Convert.ToDecimal(Motor.Certificado.Usuario);
                var reemplazante = EsReemplazante(filtros.CodEmpleadoPadre);

                // When the user is covering for someone, the search runs as that person. Their
                // code replaces the parent, or the user's own code is kept if CODEMPLEADOPADRE is
                // null. The replacement's start and end dates replace the posted date range.
                if (reemplazante != null)
                {
                    filtros.CodEmpleadoPadre = reemplazante.CODEMPLEADOPADRE ?? filtros.CodEmpleadoPadre;
                    filtros.FechaInicial = reemplazante.FECHAINICIAL.Value;
                    filtros.FechaFin = reemplazante.FECHAFIN.Value;
                }

                // Runs after the replacement swap, so the employee dropdown lists the children of
                // the effective parent. It also runs before the search, so the dropdowns are
                // rebuilt even if the search throws.
                ValoresFiltro(filtros);

                using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
                {
                    ViewBag.Listado = await servicio.ListaTramitesHijosPorEmpleadoPadre(filtros);
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors are shown as informational messages. Either way the view is
                // returned with the posted filters.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Info);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Filtro", filtros);
        }

        /// <summary>
        /// Returns the replacement record for this employee from EquipoTrabajoPrc. The caller
        /// treats a null result as the user not replacing anyone.
        /// </summary>
        private EquipoTrabajo_M EsReemplazante(decimal codempleado)
        {
            using (EquipoTrabajoPrc servicio = new EquipoTrabajoPrc(Motor))
            {
                return servicio.CargarReemplazante(codempleado);
            }

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> GuardarTramiteAutorizacion(TramiteAutorizacionForm form)
        {
            try
            {
                // The validator is taken from the logged-in user, overriding any posted value.
                form.CodEmpleadoValidador = Motor.Certificado.Usuario;
                using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
                {
                    // Saving comes first. If it throws, no notification or email is produced and
                    // the client receives 400 or 500.
                    await servicio.GuardarTramiteAutorizacion(form);
                }

                using (NotificacionPrc prcNotificacion = new NotificacionPrc(this.Motor))
                {
                    string estado = String.Empty;
                    int codNotificacion = 0;
                    string detOrigen = ""; ;
                    // Maps the action to the wording used in the message, a notification code and
                    // an origin tag. Any other Accion leaves estado and detOrigen empty and
                    // codNotificacion at 0, and the notification is still inserted.
                    switch (form.Accion)
                    {
                        case "Aprobar":
                            estado = "Aprobó";
                            codNotificacion = 47;
                            detOrigen = "APROBACIONTRAMITEEL";
                            break;
                        case "Rechazar":
                            estado = "Rechazó";
                            codNotificacion = 48;
                            detOrigen = "RECHAZOTRAMITEEL";
                            break;
                        case "Corregir":
                            estado = "Solicitó corrección de";
                            codNotificacion = 49;
                            detOrigen = "CORRECCIONTRAMITEEL";
                            break;
                    }

                    string url = "/Tramite/TramiteEL/Filtro";

                    // CargarTramite returns an empty Tramite_MTL when nothing is found.
                    // CODEMPLEADO and CODTIPOTRAMITE then hold default values instead of throwing
                    // here.
                    var tramite = CargarTramite(form.CodTramite);
                    var tipoTramite = CargarTipoTramite(tramite.CODTIPOTRAMITE);

                    // For example, Accion "Rechazar" on a type named "Vacaciones" gives "Le
                    // Rechazó trámite de Vacaciones."
                    var Descripcion = string.Format("Le {0} trámite de {1}.", estado, tipoTramite);

                    // The recipient is the employee who filed the trámite and the sender is the
                    // logged-in user. url opens the Filtro page of the TramiteEL controller.
                    await prcNotificacion.NotificacionInsertar(tramite.CODEMPLEADO, decimal.Parse(Motor.Certificado.Usuario), codNotificacion, 1, Descripcion, detOrigen, url);

                    ProcesarEnvioCorreo(estado, tipoTramite, tramite.CODEMPLEADO);
                }

                return Json(new { valor = "Exitoso" }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException appex)
            {
                // ApplicationException is answered with 400 and anything else with 500. Both put
                // the message under mensajeError.
                HttpContext.Response.StatusCode = 400;
                return Json(new { mensajeError = appex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult ObtenerListaTipoTramite(decimal codTipoTramitePadre)
        {
            try
            {
                // Requests the list with the value 2 and the chosen parent type, the same call
                // ValoresFiltro uses to fill the child type dropdown. Only code and name go back
                // to the client.
                var tipoMotivoPermisoLicencia = 2;
                List<TipoTramite_MTL> asDictionary;

                using (TramitePrc servicio = new TramitePrc(this.Motor))
                {
                    asDictionary = servicio.ObtenerTipoTramiteLista(false, tipoMotivoPermisoLicencia, codTipoTramitePadre);
                }

                return Json(asDictionary.Select(x => new { CODTIPOTRAMITE = x.CODTIPOTRAMITE, TIPOTRAMITE = x.TIPOTRAMITE }), JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensajeError = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public async Task<JsonResult> ObtenerMotivosMovimientoTramite()
        {
            try
            {
                List<MotivoMovimientoTramite_M> lista;
                using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
                {
                    lista = await servicio.ObtenerMotivosMovimientoTramites();
                }
                // Each motive is projected to {codigo, nombre} and split by TIPOMOTIVO into three
                // arrays. Motives of any other type are not returned.
                Func<MotivoMovimientoTramite_M, object> asDictionary = x => new { codigo = x.CODMOTIVOMOVIMIENTOTRAMITE, nombre = x.MOTIVOMOVIMIENTOTRAMITE };
                return Json(new
                {
                    vacaciones = lista.Where(x => x.TIPOMOTIVO == EnumTipoMotivo.Vacaciones).Select(asDictionary).ToList(),
                    licenciaNoRemunerada = lista.Where(x => x.TIPOMOTIVO == EnumTipoMotivo.LicenciaNoRemunerada).Select(asDictionary).ToList(),
                    licenciaRemunerada = lista.Where(x => x.TIPOMOTIVO == EnumTipoMotivo.LicenciaRemunerada).Select(asDictionary).ToList()
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Builds the dropdown data for the filter view and stores it in ViewBag.ValoresFiltro.
        /// Each list preselects the value already in filtros.
        /// </summary>
        private void ValoresFiltro(GestionDePersonalFiltro filtros)
        {
            var tipoTramitePermisoLicencia = 1;
            var tipoMotivoPermisoLicencia = 2;

            GestionDePersonalValoresFiltro valoresFiltro = new GestionDePersonalValoresFiltro();

            using (EquipoTrabajoPrc servicio = new EquipoTrabajoPrc(this.Motor))
            {
                // The employees offered are the children of filtros.CodEmpleadoPadre, so the
                // caller must set that code first.
                valoresFiltro.Empleados = new SelectList(servicio.ObtenerEmpleadosHijos(filtros.CodEmpleadoPadre), "CODEMPLEADO", "NOMBRESEMPLEADO", filtros.CodEmpleado);
            }

            using (TramitePrc servicio = new TramitePrc(this.Motor))
            {
                valoresFiltro.TipoTramitePadre = new SelectList(servicio.ObtenerTipoTramiteLista(false, tipoTramitePermisoLicencia), "CODTIPOTRAMITE", "TIPOTRAMITE", filtros.EnumTipoTramitePadre == null ? null : (decimal?)filtros.EnumTipoTramitePadre);
                // The child type list stays empty until a parent type is chosen. It is then loaded
                // for that parent with the value 2.
                valoresFiltro.TipoTramite = new SelectList(filtros.EnumTipoTramitePadre == null ? new List<TipoTramite_MTL>() : servicio.ObtenerTipoTramiteLista(false, tipoMotivoPermisoLicencia, (decimal?)filtros.EnumTipoTramitePadre), "CODTIPOTRAMITE", "TIPOTRAMITE", filtros.EnumTipoTramite == null ? null : (decimal?)filtros.EnumTipoTramite);
            }

            // SelectListPorEnum builds the state options from EnumEstadoTramite and selects the
            // current state by its integer value.
            valoresFiltro.EstadoTramite = Utilidades.Extensiones.EnumExtension.SelectListPorEnum<EnumEstadoTramite>(filtros.EnumEstadoTramite == null ? null : (int?)filtros.EnumEstadoTramite);
            ViewBag.ValoresFiltro = valoresFiltro;
        }

        /// <summary>
        /// Falls back to a new empty Tramite_MTL, so callers can read its fields without a null
        /// check.
        /// </summary>
        private Tramite_MTL CargarTramite(decimal codTramite)
        {
            using (TramitePrc servicio = new TramitePrc(this.Motor))
            {
                Tramite_MTL tramite = servicio.Seleccionar(codTramite);
                return tramite ?? new Tramite_MTL();
            }
        }

        /// <summary>
        /// Returns the type's TIPOTRAMITE text, or an empty string when the lookup returns null.
        /// </summary>
        private string CargarTipoTramite(decimal codTramite)
        {
            using (TramitePrc servicio = new TramitePrc(this.Motor))
            {
                var tipoTramite = servicio.SeleccionarTipoTramite(codTramite);
                return tipoTramite != null ? tipoTramite.TIPOTRAMITE : "";
            }
        }

        /// <summary>
        /// Looks up the logged-in user's immediate superior. It returns the superior's code as text
        /// when obtenerCodEmpleado is true, otherwise their name, and an empty string when there is
        /// none.
        /// </summary>
        private string CargarJefeInmediato(bool obtenerCodEmpleado = false)
        {
            decimal codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);


            using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
            {
                var jefeInmediato = servicio.CargarJefeInmediato(codEmpleado);
                if (obtenerCodEmpleado) { return jefeInmediato != null ? Convert.ToString(jefeInmediato.CODEMPLEADO) : string.Empty; }
                return jefeInmediato != null ? jefeInmediato.NOMBRESEMPLEADO : string.Empty;
            }
        }

        /// <summary>
        /// Returns the employee's name for the email template, or an empty string when the lookup
        /// returns null.
        /// </summary>
        private string CargarEmpleadoTramite(decimal CODEMPLEADO)
        {
            decimal codEmpleado = CODEMPLEADO;


            using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
            {
                var empleadotramite = servicio.CargarEmpleadoTramite(codEmpleado);
                return empleadotramite != null ? empleadotramite.NOMBRESEMPLEADO : string.Empty;
            }
        }

        [NonAction]
        public string ObtenerEmailcodEmpleado(decimal codEmpleado)
        {
            using (GestionDePersonalPrc servicio = new GestionDePersonalPrc(this.Motor))
            {
                return servicio.ObtenerEmailcodEmpleado(codEmpleado);
            }

        }

        /// <summary>
        /// Reads UrlBaseHumanoEL from appSettings and trims trailing slashes so a path can be
        /// appended; for example "base/" becomes "base".
        /// </summary>
        string ObtenerUrlBase()
        {
            AppSettingsReader configuracion = new AppSettingsReader();
            string UrlBaseHumanoEL;
            UrlBaseHumanoEL = configuracion.GetValue("UrlBaseHumanoEL", typeof(string)).ToString();
            return UrlBaseHumanoEL.TrimEnd('/');
        }

        [NonAction]
        public void ProcesarEnvioCorreo(string estado, string tipoTramite, decimal CODEMPLEADO)
        {
            string Asunto = "";
            string Mensaje = "";
            string Comentario = "";
            using (CorreoPrc servicioCorreo = new CorreoPrc(this.Motor))
            {

                decimal codEmpleado = CODEMPLEADO;

                string[] valor;

                string enviarExito;

                // Configuration 6500, with default "N", decides how the link in the email is
                // built. Any value but "S" uses the Ingresar.aspx page under UrlBaseHumanoEL, with
                // the entity taken from the certificate.
                enviarExito = Motor.LeerConfiguracion(6500, "N");
                string origen = "";

                if (!enviarExito.Equals("S"))
                {
                    origen = ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;
                }
                else
                {
                    string origenes;
                    origenes = Motor.LeerConfiguracion(1300, "");
                    valor = origenes.Split(';');
                    string returnUrl = valor[0];

                    string[] list = returnUrl.Split('/');

                    origen = string.Format("{0}//{1}", list[0], list[2]);
                }

                // Subject, body and format all come from the CORREOPLANTILLA_TH row with code
                // TLNOTJEFEEMPLE, and each defaults to an empty string.
                Asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'TLNOTJEFEEMPLE'", "").ToString();
                Mensaje = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'TLNOTJEFEEMPLE'", "").ToString();
                Comentario = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'TLNOTJEFEEMPLE'", "").ToString();

                var nombreempleadotramite = CargarEmpleadoTramite(codEmpleado);
                // The name placed in <sJefeInmediato> is the logged-in user's, looked up the same
                // way as the employee's.
                var nombrejefeinmediato = CargarEmpleadoTramite(Convert.ToDecimal(Motor.Certificado.Usuario));
                string correo = ObtenerEmailcodEmpleado(codEmpleado);

                Mensaje = Mensaje.Replace(@"<sJefeInmediato>", nombrejefeinmediato.ToString());
                Mensaje = Mensaje.Replace(@"<sEmpleadoTramite>", nombreempleadotramite.ToString());
                Mensaje = Mensaje.Replace(@"<sEstado>", estado.ToString());
                Mensaje = Mensaje.Replace(@"<sTipoTramite>", tipoTramite.ToString());
                Mensaje = Mensaje.Replace(@"<sEnlace>", origen.ToString());

                // The subject fills only the superior, state and type placeholders. The employee
                // name and the link appear only in the body.
                Asunto = Asunto.Replace(@"<sJefeInmediato>", nombrejefeinmediato.ToString());
                Asunto = Asunto.Replace(@"<sEstado>", estado.ToString());
                Asunto = Asunto.Replace(@"<sTipoTramite>", tipoTramite.ToString());

                using (CorreoBD bd = new CorreoBD(this.Motor))
                {
                    // The email is stored as a row whose id is the next value of the global
                    // sequence "Correo". Comentario carries the template's FORMATO value.
                    bd.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), correo, Asunto, Mensaje, Comentario);
                }

            }
        }
    }
}
