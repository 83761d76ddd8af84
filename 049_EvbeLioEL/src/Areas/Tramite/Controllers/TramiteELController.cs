/*
 * Serves the signed-in employee's "trámites" (requests): listing them, starting and creating them,
 * editing or viewing them, withdrawing them and deleting them, plus the JSON and partial-view
 * helpers that the edit screen calls. The employee code is read from Motor.Certificado.Usuario,
 * and each action opens a short-lived process object (TramitePrc, VacacionesPrc,
 * GestionDePersonalPrc and others) over the shared Motor. The usual path runs from Filtro through
 * ValidarIniciarTramite and IniciarTramite to Crear. Crear and the GET Editar both render the
 * "Editar" view after ValidacionesEditarTramite has filled the ViewBag lists that view needs, and
 * the POST Editar binds the form through FormTramiteFactory and saves it. After a save, a
 * notification and emails to the immediate boss and to the employee are built from database
 * templates. Errors are collected in Mensajes and shown through MostrarMensajes, or are returned
 * as JSON with an HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using EvbeLio.TL.Web;
using InformacionBancariaPrc = EvbeLio.TL.Proceso.InformacionBancariaPrc;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    /// <summary>
    /// Motor, Mensajes and MostrarMensajes come from HGBaseController, and every action here relies
    /// on Motor's certificate for the current user and entity.
    /// </summary>
    public class TramiteELController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Empties the message list before each action runs, so the only messages shown after
            // an action are the ones it added itself.
            Mensajes.Limpiar();
        }

        #region Filtro

        public ActionResult Filtro()
        {
            try
            {
                var tipoTramiteLista = CargarListaTipoTramite(nivel: 1);

                ViewBag.ListaTipoTramite = tipoTramiteLista;

                // Fills the filter with the current user's employee code and entity. If the user
                // value is not numeric, Convert.ToDecimal throws FormatException, the generic
                // catch handles it, and the view is rendered with no model.
                var tramiteFiltro = new TramiteFiltro
                {
                    CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario),
                    CodConexion = Motor.Certificado.Entidad
                };

                return View(tramiteFiltro);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View();
        }

        [HttpPost]
        public ActionResult Filtro(TramiteFiltro tramiteFiltro)
        {
            try
            {
                // The type list is reloaded on every post, because ViewBag does not survive
                // between requests and the view needs it again.
                var tipoTramiteLista = CargarListaTipoTramite(nivel: 1);

                ViewBag.ListaTipoTramite = tipoTramiteLista;

                using (var proceso = new TramitePrc(Motor))
                {
                    // Rows whose EstadoTramite is exactly "Eliminado" are dropped after loading,
                    // and the comparison is case-sensitive. Deleted trámites therefore never reach
                    // the results grid.
                    tramiteFiltro.TramiteFiltroResultado = proceso.CargarFiltro(tramiteFiltro).Where(x => x.EstadoTramite != "Eliminado").ToList();
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The same filter object goes back to the view so the user's criteria stay filled in.
            // If loading failed, TramiteFiltroResultado keeps whatever value model binding gave
            // it.
            return View(tramiteFiltro);
        }
        #endregion Filtro
        /// <summary>
        /// Script calls this before the start page opens. On failure it returns {exito: false,
        /// mensaje}; when the employee is active it returns {exito: true, redirectUrl} pointing at
        /// IniciarTramite.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ValidarIniciarTramite()
        {
            // TryParse is used here instead of Convert, so a non-numeric user value produces a
            // JSON failure instead of an exception.
            if (!decimal.TryParse(Motor.Certificado.Usuario, out decimal codEmpleado))
            {
                return Json(new
                {
                    exito = false,
                    mensaje = "Error al obtener el código del empleado."
                });
            }

            using (var proceso = new TramitePrc(Motor))
            {
                // The employee must be active and have an active employment detail. When
                // EmpleadoEstaActivo returns false, the script receives the explanatory message
                // and no URL.
                bool estaActivo = await proceso.EmpleadoEstaActivo(codEmpleado);
                if (!estaActivo)
                {
                    return Json(new
                    {
                        exito = false,
                        mensaje = "El empleado no está activo o no tiene un detalle de vinculacion activo y no puede iniciar el trámite."
                    });
                }
            }

            return Json(new
            {
                exito = true,
                redirectUrl = Url.Action("IniciarTramite", "TramiteEL")
            });
        }

        #region IniciarTramite
        /// <summary>
        /// A cache duration of 0 stops the selection page from being served from the output cache,
        /// so the type list is fetched on every visit.
        /// </summary>
        [OutputCache(Duration = 0)]
        public ActionResult IniciarTramite()
        {
            try
            {
                var tipoTramiteLista = CargarListaTipoTramite(nivel: 1);
                ViewBag.ListaTipoTramite = tipoTramiteLista;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The empty model is built outside the try block, so the view still renders even when
            // the type list failed to load.
            var iniciarTramite = new IniciarTramite();

            return View(iniciarTramite);
        }

        [HttpPost]
        public ActionResult IniciarTramite(IniciarTramite iniciarTramite)
        {
            // Only passes the two chosen codes on to Crear. Crear checks the pair through the enum
            // casts and the switches in ValidacionesEditarTramite.
            return RedirectToAction("Crear", new { codTipoTramite = iniciarTramite.CodTipoTramite, codTipoTramitePadre = iniciarTramite.CodTipoTramitePadre });
        }
        #endregion IniciarTramite

        #region Crear
        public ActionResult Crear(decimal codTipoTramite, decimal codTipoTramitePadre)
        {
            try
            {
                // The decimal-to-byte cast drops any fraction and throws OverflowException when
                // the value is outside 0 to 255. For example, 3.0 becomes byte 3, while 300
                // throws; the generic catch handles that case and the action redirects to
                // IniciarTramite.
                ViewBag.TipoTramite = (EnumTipoTramite)(byte)codTipoTramite;
                ViewBag.TipoTramitePadre = (EnumTipoTramitePadre)(byte)codTipoTramitePadre;

                ITramite tramite;
                using (var proceso = new TramitePrc(Motor))
                {
                    // Loads a new, pre-filled trámite for the current employee. Modo "I" tells the
                    // Editar view that this is an insert.
                    tramite = proceso.CargarTramiteInicial(codTipoTramitePadre, codTipoTramite, Convert.ToDecimal(Motor.Certificado.Usuario));
                    tramite.Modo = "I";
                }

                // This must run before the view is returned, because it fills the ViewBag lists
                // that the Editar view reads for this type. It throws ArgumentOutOfRangeException
                // for a parent type it does not handle, and that exception sends the user back to
                // IniciarTramite.
                ValidacionesEditarTramite(tramite.TipoTramiteEnumPadre, tramite.TipoTramiteEnum, tramite.CodEmpleado);

                return View("Editar", tramite);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // This line is reached only after a caught exception. The user goes back to type
            // selection and sees the collected messages.
            return RedirectToAction("IniciarTramite");
        }
        #endregion Crear

        #region Editar
        public ActionResult Editar(decimal codTramite, decimal esConsulta = 0)
        {
            try
            {
                // An esConsulta value of 1 opens the trámite read-only and skips the release
                // check. Any other value, including the default 0, opens it for editing.
                ViewBag.EsConsulta = esConsulta == 1;

                using (var proceso = new TramitePrc(Motor))
                {
                    if (esConsulta != 1)
                    {
                        // Editing is allowed only after the system has released the trámite. When
                        // PuedeEditarTramite returns false, nothing is loaded and the user goes
                        // back to Filtro with a message naming the code.
                        if (!proceso.PuedeEditarTramite(codTramite))
                        {
                            Mensajes.Agregar($"El trámite con código No: \"{codTramite}\" no se puede editar hasta que sea liberado por el sistema.");
                            MostrarMensajes(Mensajes);
                            return RedirectToAction("Filtro");
                        }
                    }

                    ITramite tramite = proceso.CargarTramiteEditar(codTramite);
                    // Read-only viewing gets Modo "U", and editing gets "I", the same value Crear
                    // sets.
                    tramite.Modo = esConsulta == 1 ? "U" : "I";

                    // Runs the same ViewBag preparation as Crear, because both paths render the
                    // single "Editar" view.
                    ValidacionesEditarTramite(tramite.TipoTramiteEnumPadre, tramite.TipoTramiteEnum, tramite.CodEmpleado);


                    return View("Editar", tramite);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return RedirectToAction("Filtro");
        }

        [HttpPost]
        public async Task<ActionResult> Editar(FormCollection form)
        {
            try
            {
                // Hidden form fields supply the parent and child type codes. FormTramiteFactory
                // uses them to pick the concrete ITramite class, and TryUpdateModel binds the rest
                // of the posted form onto it.
                ITramite tramite = FormTramiteFactory((EnumTipoTramitePadre)(byte)decimal.Parse(form["CodTipoTramitePadre"]), (EnumTipoTramite)(byte)decimal.Parse(form["CodTipoTramite"]));
                using (var proceso = new TramitePrc(Motor))
                {
                    // This is read before saving. Only the value "S" enables the notification and
                    // email to the boss further down.
                    string tipoAprobacion = proceso.ObtenerPreaprobacionPorTipoTramite(tramite.CodTipoTramite);
                    // Uploaded files are read only when the trámite type declares documents.
                    // Otherwise an empty list is passed, so the save routines always receive a
                    // list.
                    List<DatoDigitalItem> ddfL = tramite.TieneDocumentos ? ObtenerDatoDigitalLista() : new List<DatoDigitalItem>();
                    // A null or zero CodTramite means the form came from Crear, so a new trámite
                    // is created. Any other value updates the existing trámite.
                    if (tramite.CodTramite == null || tramite.CodTramite == default(decimal))
                    {
                        await proceso.CrearTramiteAsync(tramite, ddfL);

                        //Crear notificación de aprobación de tramite
                        string estado = "Generó un nuevo trámite y está en espera de aprobación.";
                        string tipoEstado = "Creó";
                        // The type name is looked up from the child type code and fills the
                        // placeholders of both emails. An unknown code gives an empty name.
                        string tipoTramite = CargarTipoTramite(tramite.CodTipoTramite);
                        // Despite its name, this set works as an inclusion list. A boss
                        // notification and email are sent only when TipoTramitePadre exactly
                        // matches one of these names and the preapproval value is "S".
                        var tipoTramiteExcluir = new HashSet<string>()
                        {
                            "Incapacidad",
                            "Vacaciones",
                            "Licencias No Remuneradas",
                            "Licencias Remuneradas",
                            "Permisos"                        
                        };
                        if (tipoTramiteExcluir.Contains(tramite.TipoTramitePadre) && tipoAprobacion == "S")
                        {
                            // The trámite is saved first and the notification comes after it. If
                            // the notification or the email throws, for example because the
                            // employee has no assigned boss, the catches below handle it while the
                            // record is already stored.
                            await generarNotificacionEstado(estado);
                            ProcesarEnvioCorreojefeInmediato(tipoEstado, tipoTramite);
                        }

                        // The employee's own email depends only on AutorizaNotificacion. It does
                        // not depend on the type set or on the preapproval value.
                        if (tramite.AutorizaNotificacion) ProcesarEnvioCorreoUsuario(tipoEstado, tipoTramite);
                        // Passes the enum name "I" as the success message. The update branch below
                        // passes "U".
                        Mensajes.AgregarExitoso(MensajeTipo.I.ToString());
                    }
                    else
                    {
                        // The update branch repeats the create flow, with a correction state text
                        // and "Corrigió" used in the emails.
                        await proceso.EditarTramiteAsync(tramite, ddfL);

                        //Crear notificación de corrección de tramite
                        string estado = "Realizó corrección de un trámite y está en espera de aprobación.";
                        string tipoEstado = "Corrigió";
                        string tipoTramite = CargarTipoTramite(tramite.CodTipoTramite);
                        var tipoTramiteExcluir = new HashSet<string>()
                        {
                            "Incapacidad",
                            "Vacaciones",
                            "Licencias No Remuneradas",
                            "Licencias Remuneradas",
                            "Permisos"                        
                        };
                        if (tipoTramiteExcluir.Contains(tramite.TipoTramitePadre) && tipoAprobacion == "S")
                        {
                            await generarNotificacionEstado(estado);
                            ProcesarEnvioCorreojefeInmediato(tipoEstado, tipoTramite);
                        }

                        if (tramite.AutorizaNotificacion) ProcesarEnvioCorreoUsuario(tipoEstado, tipoTramite);
                        Mensajes.AgregarExitoso(MensajeTipo.U.ToString());
                    }

                    // Shows the success message and returns to the list, but only after the whole
                    // save-and-notify sequence has finished without an exception.
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (DatoDigitalException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // After any caught error the user goes to Crear with the same type codes. Crear loads
            // a fresh initial trámite, not the values that were submitted, even when an existing
            // trámite was being edited. The codes are parsed again here, outside the try block.
            return RedirectToAction("Crear",
                new
                {
                    codTipoTramite = decimal.Parse(form["CodTipoTramite"]),
                    codTipoTramitePadre = decimal.Parse(form["CodTipoTramitePadre"])
                });
        }
        #endregion Editar

        #region Desistir
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Desistir(decimal codTramite)
        {
            try
            {
                using (var proceso = new TramitePrc(Motor))
                {
                    // Withdraws the trámite through the process layer. The success message is
                    // added only when this call returns normally.
                    await proceso.DesistirTramite(codTramite);
                }

                Mensajes.Agregar($"El trámite con código No: \"{codTramite}\" desistido exitosamente.", null, ExcepcionTipo.Exitoso);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro");
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // On failure the user returns to the same trámite's edit page, which runs its own
            // release check again.
            return RedirectToAction("Editar", new { codTramite = codTramite });
        }

        /// <summary>
        /// Called by script to record an authorization action on a trámite and to notify the boss.
        /// The response is JSON with the key "exception": "Exitoso" on success, or the error
        /// message together with status 400 or 500.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> EliminarTramiteAutorizacion(TramiteAutorizacionForm form)
        {
            try
            {
                // The validator is always the signed-in user, which replaces any value posted in
                // the form.
                form.CodEmpleadoValidador = Motor.Certificado.Usuario;

                using (var servicio = new GestionDePersonalPrc(Motor))
                {
                    // The authorization is stored before any notification work starts, so a later
                    // failure, such as a missing boss, returns an error while the change is
                    // already saved.
                    await servicio.GuardarTramiteAutorizacion(form, false);
                }

                //notificaciones

                using (var prcNotificacion = new NotificacionPrc(Motor))
                {
                    string estado = string.Empty;
                    int codNotificacion = 0;
                    string detOrigen = "";
                    // Only the action "Eliminar" sets the state text, notification code and origin
                    // tag. Any other action keeps the empty string, 0 and "" and still goes
                    // through the notification steps.
                    switch (form.Accion)
                    {
                        case "Eliminar":
                            estado = "Eliminó";
                            codNotificacion = 50;
                            detOrigen = "ELIMINACIONTRAMITEEL";
                            break;
                        default:
                            break;
                    }

                    var url = "/Tramite/TramiteEL/Filtro";
                    // CargarTramite returns an empty object when the code is not found. The
                    // lookups below therefore run on default values instead of failing on null.
                    var tramite = CargarTramite(form.CodTramite);
                    var tipoTramite = CargarTipoTramite(tramite.CODTIPOTRAMITE);

                    // With the action "Eliminar" and a type named "Vacaciones", the text becomes
                    // "Eliminó el trámite de Vacaciones."
                    var Descripcion = $"{estado} el trámite de {tipoTramite}.";
                    var jefeInmediatoCadena = CargarJefeInmediato(obtenerCodEmpleado: true);

                    // An empty boss code means the employee has no assigned boss. The plain
                    // Exception thrown here is handled by the generic catch and returned with
                    // status 500.
                    if (jefeInmediatoCadena == null || jefeInmediatoCadena == string.Empty)
                    {
                        throw new Exception("El empleado no tiene un jefe asignado");
                    }

                    decimal jefeInmediato = Convert.ToDecimal(jefeInmediatoCadena);

                    // The boss is the recipient, and the trámite's own employee code is passed as
                    // the second argument. The link points the recipient to this controller's
                    // Filtro.
                    await prcNotificacion.NotificacionInsertar(jefeInmediato, tramite.CODEMPLEADO, codNotificacion, 1, Descripcion, detOrigen, url);
                    ProcesarEnvioCorreojefeInmediato(estado, tipoTramite);
                }

                var jsonData = new { exception = "Exitoso" };
                return Json(jsonData, JsonRequestBehavior.AllowGet);

            }
            catch (ApplicationException ex)
            {
                // Business errors map to status 400 and all other errors to 500. Both responses
                // carry the message under "exception" for the calling script.
                HttpContext.Response.StatusCode = 400;
                var jsonData = new { exception = ex.Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion Eliminar

        /// <summary>
        /// Returns the stored trámite, or a new empty Tramite_MTL when the code is not found, so
        /// callers can read its properties without checking for null.
        /// </summary>
        private EvbeLio.TL.Modelo.Tramite_MTL CargarTramite(decimal codTramite)
        {
            using (var proceso = new TramitePrc(Motor))
            {
                var tramite = proceso.Seleccionar(codTramite);

                if (tramite != null)
                {
                    return tramite;
                }
                else
                {
                    return new EvbeLio.TL.Modelo.Tramite_MTL();
                }
            }
        }

        /// <summary>
        /// Despite its parameter name, this receives a trámite type code: callers pass
        /// CodTipoTramite or CODTIPOTRAMITE. A type that is not found gives an empty string.
        /// </summary>
        private string CargarTipoTramite(decimal codTramite)
        {
            using (var proceso = new TramitePrc(Motor))
            {
                var tipoTramiteTipo = proceso.SeleccionarTipoTramite(codTramite);

                return tipoTramiteTipo != null ? tipoTramiteTipo.TIPOTRAMITE : "";
            }
        }

        #region Flujo
        public async Task<ActionResult> Flujo(decimal codTramite)
        {
            // The model is created before the try block, so an empty flow view is still rendered
            // when loading fails.
            TramiteFlujoViewModel tramiteViewModel = new TramiteFlujoViewModel();
            try
            {
                using (var proceso = new TramitePrc(Motor))
                {
                    tramiteViewModel = await proceso.CargarTramiteFlujo(codTramite);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(tramiteViewModel);
        }
        #endregion Flujo

        public JsonResult ObtenerListaTipoTramite(decimal codTipoTramitePadre)
        {
            try
            {
                var tipoTramiteLista = CargarListaTipoTramite(codTipoTramitePadre: codTipoTramitePadre);

                var jsonData = new
                {
                    SUCCESS = 1,
                    tiposTramiteHijo = tipoTramiteLista
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var jsonData = new
                {
                    SUCCESS = 0,
                    Message = ex.Message
                };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Computes the incapacity end date and the day count for the given calendar. The two tuple
        /// items are returned as fechaFinIncapacidad and dias.
        /// </summary>
        public JsonResult ObtenerFechaFinIncapacidad(DateTime fechaIni, decimal diasIncapacidad, decimal codCalendario)
        {
            try
            {
                using (var proceso = new TramitePrc(Motor))
                {
                    var resultado = proceso.CargarFechaFinYDiasIncapacidad(fechaIni, diasIncapacidad, codCalendario);
                    var jsonData = new { SUCCESS = 1, fechaFinIncapacidad = resultado.Item1, dias = resultado.Item2 };
                    return Json(jsonData, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var jsonData = new { SUCCESS = 0, Message = ex.Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The hour-based variant passes format straight to the process. Its second result is still
        /// sent under the key "dias".
        /// </summary>
        public JsonResult ObtenerFechaHoraFinIncapacidad(DateTime fechaIni, decimal horasIncapacidad, decimal codCalendario, string format)
        {
            try
            {
                using (var proceso = new TramitePrc(Motor))
                {
                    var resultado = proceso.CargarFechaFinYHorasIncapacidad(fechaIni, horasIncapacidad, codCalendario, format);
                    var jsonData = new { SUCCESS = 1, fechaFinIncapacidad = resultado.Item1, dias = resultado.Item2 };
                    return Json(jsonData, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var jsonData = new { SUCCESS = 0, Message = ex.Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// From here on, lookups return the process result directly as JSON. On failure they set
        /// status 500 and send the innermost exception's message (GetBaseException). Script must
        /// therefore check the HTTP status, because these responses have no SUCCESS flag.
        /// </summary>
        public async Task<JsonResult> ObtenerLicenciasNoRemConcedidas(decimal codEmpleado, EnumTipoTramite tipoTramite)
        {
            try
            {
                using (var proceso = new TramitePrc(Motor))
                {
                    var resultado = await proceso.ObtenerLicenciasNoRemConcedidas(codEmpleado, tipoTramite);
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Lists the employee's vacation periods for the vacation form.
        /// </summary>
        public async Task<JsonResult> ObtenerPeriodoVacaciones(decimal codEmpleado)
        {
            try
            {
                using (var service = new VacacionesPrc(Motor))
                {
                    var listaPeriodosVacaciones = await service.ObtenerPeriodoVacacionesPorEmpleado(codEmpleado);
                    return Json(listaPeriodosVacaciones, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Checks whether the enjoyment date falls inside a period of the given employment, and
        /// returns whatever the process reports.
        /// </summary>
        public async Task<JsonResult> ValidarFechaEntrePeriodo(decimal NumVinculacion, DateTime FechaDisfrute)
        {
            try
            {
                using (var service = new VacacionesPrc(Motor))
                {
                    var validacionFecha = await service.ValidaFechaEntrePeriodo(NumVinculacion, FechaDisfrute);
                    return Json(validacionFecha, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This is a POST, and the FechaVacaciones model is bound from the request. The calculation
        /// result is serialized as it is.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> CalcularFechaVacaciones(FechaVacaciones fechaVacaciones)
        {
            try
            {
                using (var service = new VacacionesPrc(Motor))
                {
                    return Json(await service.CalcularFechaVacaciones(fechaVacaciones), JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the projected vacation periods for one employment number, not for an employee
        /// code.
        /// </summary>
        public async Task<JsonResult> ObtenerPeriodoVacacionesProyectadas(decimal numVinculacion)
        {
            try
            {
                using (var service = new VacacionesPrc(Motor))
                {
                    var periodoVacacionesProyectadas = await service.ObtenerPeriodoVacacionesProyectadasPorVinculacion(numVinculacion);
                    return Json(periodoVacacionesProyectadas, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fetches the employee's health fund data for the incapacity forms.
        /// </summary>
        public async Task<JsonResult> ObtenerCargarFondoSalud(decimal codEmpleado)
        {
            try
            {
                using (var service = new TramitePrc(Motor))
                {
                    var cargarFondoSalud = await service.ObtenerCargarFondoSalud(codEmpleado);
                    return Json(cargarFondoSalud, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Fetches the employee's occupational risk administrator (ARL) data, with the same error
        /// handling as the other lookups.
        /// </summary>
        public async Task<JsonResult> ObtenerCargarARL(decimal codEmpleado)
        {
            try
            {
                using (var service = new TramitePrc(Motor))
                {
                    var CargarARL = await service.ObtenerCargarARL(codEmpleado);
                    return Json(CargarARL, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the message of the latest authorization review of the trámite.
        /// </summary>
        public async Task<JsonResult> UltimaRevisionTramiteAutorizacion(decimal codTramite)
        {
            try
            {
                using (var servicio = new TramitePrc(Motor))
                {
                    var mensaje = await servicio.UltimaRevisionTramiteAutorizacion(codTramite);
                    return Json(mensaje, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                HttpContext.Response.StatusCode = 500;
                var jsonData = new { exception = ex.GetBaseException().Message };
                return Json(jsonData, JsonRequestBehavior.AllowGet);
            }
        }


        #region Metodos

        /// <summary>
        /// The first argument is always false, and nivel and codTipoTramitePadre are passed on
        /// unchanged; either one may be null. Keys are formatted with "#0", so 5m and 5.00m both
        /// become "5", and 12.6m rounds to "13". Two codes that format the same would make
        /// ToDictionary throw ArgumentException.
        /// </summary>
        private List<SelectListItem> CargarListaTipoTramite(decimal? nivel = null, decimal? codTipoTramitePadre = null)
        {
            using (var proceso = new TramitePrc(Motor))
            {
                List<TipoTramite_MTL> tramitesPadreLista = proceso.ObtenerTipoTramiteLista(false, nivel, codTipoTramitePadre);

                var tramitesPadre = tramitesPadreLista.ToDictionary(x => x.CODTIPOTRAMITE.ToString("#0"), x => x.TIPOTRAMITE);
                return DiccionarioASelectList(tramitesPadre);
            }
        }

        private List<SelectListItem> DiccionarioASelectList(Dictionary<string, string> diccionario)
        {
            var selectList = new List<SelectListItem>()
            {
                new SelectListItem()
                {
                    Value = "",
                    Text = "(todos)"
                }
            };

            selectList.AddRange(diccionario.Select(item => new SelectListItem { Value = item.Key, Text = item.Value }));

            return selectList;
        }

        /// <summary>
        /// Binds each company's CODEMPRESA as the value and EMPRESA as the text.
        /// </summary>
        private SelectList CargarSeccionales()
        {
            using (var proceso = new EmpresaPrc(Motor))
            {
                var seccionales = proceso.ObtenerTodosEmpresa();

                return new SelectList(seccionales, "CODEMPRESA", "EMPRESA");
            }
        }

        /// <summary>
        /// The document types are exposed through Key and Value members, and those become the
        /// option value and text.
        /// </summary>
        private SelectList CargarTipoDocumentos()
        {
            using (var proceso = new TipoDocumentoPrc(Motor))
            {
                var listaTiposDocumentos = proceso.ObtenerTodosLosTiposDocumentos();

                return new SelectList(listaTiposDocumentos, "Key", "Value");
            }
        }

        /// <summary>
        /// Returns the boss's name, or an empty string when there is no boss. A call written as
        /// CargarJefeInmediato() binds to this parameterless overload, because C# prefers it over
        /// the overload that would need a default argument filled in.
        /// </summary>
        private string CargarJefeInmediato()
        {
            var codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            using (var proceso = new GestionDePersonalPrc(Motor))
            {
                var jefe = proceso.CargarJefeInmediato(codEmpleado);
                return jefe != null ? jefe.NOMBRESEMPLEADO : string.Empty;
            }
        }

        /// <summary>
        /// Account types are bound through Key and Value, in the same way as document types and
        /// kinships.
        /// </summary>
        private SelectList CargarTiposCuenta()
        {
            using (var proceso = new InformacionBancariaPrc(Motor))
            {
                var tiposCuenta = proceso.ObtenerTodosLosTiposCuentas();

                return new SelectList(tiposCuenta, "Key", "Value");
            }
        }

        private SelectList CargarParentescos()
        {
            using (var proceso = new ParentescoPrc(Motor))
            {
                var parentescos = proceso.ObtenerTodosLosParentescos();

                return new SelectList(parentescos, "Key", "Value");
            }
        }

        /// <summary>
        /// Returns a fixed list: an empty-valued "(Seleccionar)" placeholder, then "S" for Sí and
        /// "N" for No.
        /// </summary>
        private List<SelectListItem> CargarListaSiNo()
        {
            var selectList = new List<SelectListItem>()
            {
                new SelectListItem()
                {
                    Value = "",
                    Text = "(Seleccionar)"
                },
                new SelectListItem()
                {
                    Value = "S",
                    Text = "Sí"
                },
                new SelectListItem()
                {
                    Value = "N",
                    Text = "No"
                }
            };

            return selectList;
        }

        private List<SelectListItem> CargarListaMotivoSolicitud()
        {
            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // Passes three false flags. The returned DataTable must have Codigo and
                // Descripcion columns for the conversion below to work.
                EVROLIN.HG.BD.LsSel clases = proceso.CargarListaMotivo(false, false, false);
                return DataSourceASelectList(clases.DataSource);
            }
        }

        private SelectList ObtenerIncapacidadesProrrogables(EnumTipoTramite tipoTramite, decimal codEmpleado)
        {
            using (var proceso = new TramitePrc(Motor))
            {
                // Which incapacities are offered for extension depends on both the child type and
                // the employee.
                var incapacidadesProrrogables = proceso.ObtenerIncapacidadesProrrogables(tipoTramite, codEmpleado);

                return new SelectList(incapacidadesProrrogables, "Key", "Value");
            }
        }

        #region Métodos Búsquedas Avanzadas

        /// <summary>
        /// Renders the shared "Buscar" partial for one code/description field pair. The field
        /// names, initial values, label, required, enabled and disabled flags go into ViewBag,
        /// along with the script built by BuscarTLJs and the URL of the action that turns a typed
        /// code into its description. The view reads the lower-case name "disabled".
        /// </summary>
        public PartialViewResult BuscarDiagnostico(
            string CampoCodigo = "CodDiagnostico",
            string CampoDescripcion = "Diagnostico",
            string CodDiagnostico = "",
            string Diagnostico = "",
            string CampoEtiqueta = "Diagnóstico",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            bool Disabled = false)
        {
            ViewBag.JsBuscar = BuscarTLJs.BuscarDiagnosticoIl(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodDiagnostico;
            ViewBag.Descripcion = Diagnostico;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarDiagnosticoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.disabled = Disabled;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarDiagnosticoDescripcion(string Codigo)
        {
            string dato = string.Empty;

            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // A blank code returns an empty body. Unlike the other lookups, this code is
                // passed as text, without a numeric check.
                if (!string.IsNullOrWhiteSpace(Codigo)) dato = proceso.ValidarDiagnostico(Codigo);
            }

            return Content(dato);
        }

        public PartialViewResult BuscarEntidad(
            string CampoCodigo = "CodEntidadSalud",
            string CampoDescripcion = "EntidadSalud",
            string CodEntidadSalud = "",
            string EntidadSalud = "",
            string CampoEtiqueta = "EntidadSalud",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            bool Disabled = false)
        {
            string functionJs;

            string codFondoSaludEntidadSalud = "";
            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // This is called even with the default empty code. An empty result switches the
                // partial to the health-fund search and lookup action; any other result selects
                // the health-entity ones.
                codFondoSaludEntidadSalud = proceso.ValidarEntidadSalud(CodEntidadSalud);
            }

            if (string.IsNullOrEmpty(codFondoSaludEntidadSalud))
            {
                functionJs = BuscarTLJs.BuscarFondoSalud(CampoCodigo, CampoDescripcion);
                ViewBag.NombreAccion = Url.Action("BuscarFondoSalud");
            }
            else
            {
                functionJs = BuscarTLJs.BuscarEntidadSalud(CampoCodigo, CampoDescripcion);
                ViewBag.NombreAccion = Url.Action("BuscarEntidadSalud");
            }

            // The lookup action name was already set in whichever branch ran, so it is not set
            // again here.
            ViewBag.JsBuscar = functionJs;
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEntidadSalud;
            ViewBag.Descripcion = EntidadSalud;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.disabled = Disabled;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEntidadSalud(string Codigo)
        {
            string clase = string.Empty;

            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // Blank or non-numeric codes return an empty body without querying, so
                // decimal.Parse only ever receives text that passed Validar.EsNumero.
                if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo)) clase = proceso.ObtenerEntidadSaludPorCodigo(decimal.Parse(Codigo));
            }

            return Content(clase);
        }

        [HttpPost]
        public ContentResult BuscarFondoSalud(string Codigo)
        {
            string clase = string.Empty;

            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // Same guard as the health-entity lookup, but resolved against health funds.
                if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo)) clase = proceso.ObtenerFondoSaludPorCodigo(decimal.Parse(Codigo));
            }

            return Content(clase);
        }

        public PartialViewResult BuscarBanco(
            string CampoCodigo = "CodBanco",
            string CampoDescripcion = "Banco",
            string CodBanco = "",
            string Banco = "",
            string CampoEtiqueta = "",
            bool EsRequerido = false)
        {
            // Unlike the diagnosis and entity pickers, this one sets no enabled or disabled flags
            // in ViewBag.
            ViewBag.JsBuscar = BuscarTLJs.BuscarBanco(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodBanco;
            ViewBag.Descripcion = Banco;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarBancoDescripcion");
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarBancoDescripcion(string Codigo)
        {
            string banco = string.Empty;

            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // Resolves a numeric bank code to its name. Anything else returns an empty body.
                if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo)) banco = proceso.ObtenerBancoPorCodigo(decimal.Parse(Codigo));
            }

            return Content(banco);
        }

        public PartialViewResult BuscarFondoPorTipo(
            string CampoCodigo = "CodFondo",
            string CampoDescripcion = "Fondo",
            string CodFondo = "",
            string Fondo = "",
            string CampoEtiqueta = "",
            string Condicion = "",
            bool EsRequerido = false)
        {
            // Condicion is passed only into the generated script, where it limits which funds the
            // search offers.
            ViewBag.JsBuscar = BuscarTLJs.BuscarFondoPorTipo(CampoCodigo, CampoDescripcion, Condicion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodFondo;
            ViewBag.Descripcion = Fondo;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarFondoPorTipoDescripcion");
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarFondoPorTipoDescripcion(string Codigo)
        {
            string fondo = string.Empty;

            using (var proceso = new ClasesGeneralesPrc(Motor))
            {
                // Resolves a numeric fund code to its name, whatever the fund type.
                if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo)) fondo = proceso.ObtenerFondoPorCodigo(decimal.Parse(Codigo));
            }

            return Content(fondo);
        }
        #endregion Métodos Búsquedas Avanzadas

        /// <summary>
        /// Prepares the ViewBag lists and values that the Editar view needs for each parent/child
        /// type pair. Inner switches have no default, so an unlisted child type leaves ViewBag
        /// untouched. For example, VacacionesProyectadas under Vacaciones sets nothing, and the
        /// view must cope without these values.
        /// </summary>
        private void ValidacionesEditarTramite(EnumTipoTramitePadre enumTipoTramitePadre, EnumTipoTramite enumTipoTramite, decimal codEmpleado)
        {
            switch (enumTipoTramitePadre)
            {
                case EnumTipoTramitePadre.Incapacidad:
                    switch (enumTipoTramite)
                    {
                        // All five incapacity child types get the same three entries: the yes/no
                        // list, the incapacities that can be extended, and the boss's name.
                        case EnumTipoTramite.Incapacidad:
                        case EnumTipoTramite.Accidente:
                        case EnumTipoTramite.Maternidad:
                        case EnumTipoTramite.Paternidad:
                        case EnumTipoTramite.Prórroga:
                            ViewBag.ListaSiNo = CargarListaSiNo();
                            ViewBag.IncapacidadesProrrogables = ObtenerIncapacidadesProrrogables(enumTipoTramite, codEmpleado);
                            ViewBag.NombreJefeInmediato = CargarJefeInmediato();
                            break;
                    }
                    break;
                // These three parent types share the boss name whatever their child type is.
                case EnumTipoTramitePadre.LicenciaNoRemunerada:
                case EnumTipoTramitePadre.LicenciaRemunerada:
                case EnumTipoTramitePadre.Permiso:
                    ViewBag.NombreJefeInmediato = CargarJefeInmediato();
                    break;
                case EnumTipoTramitePadre.CambioDatosPersonales:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.CambioCuenta:
                            ViewBag.TipoCuentas = CargarTiposCuenta();
                            break;
                    }
                    break;
                // Each family-group child type selects the fund type that the fund picker searches
                // on.
                case EnumTipoTramitePadre.GrupoFamiliar:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.CambioBeneficiario:
                            ViewBag.CodFondoTipo = EnumFondoTipo.FondoPension;
                            break;
                        case EnumTipoTramite.ActualizacionGrupoFamiliar:
                            ViewBag.CodFondoTipo = EnumFondoTipo.FondoCesantias;
                            break;
                        case EnumTipoTramite.ActualizacionBeneficiario:
                            ViewBag.CodFondoTipo = EnumFondoTipo.Administradora;
                            break;
                    }
                    break;
                case EnumTipoTramitePadre.Vacaciones:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.Vacaciones:
                            ViewBag.NombreJefeInmediato = CargarJefeInmediato();
                            break;
                    }
                    break;
                case EnumTipoTramitePadre.Cesantias:
                    switch (enumTipoTramite)
                    {
                        // Partial and final severance requests both need the request-reason list
                        // and account types, and they search only severance funds.
                        case EnumTipoTramite.CesantiasParciales:
                        case EnumTipoTramite.CesantiasFinales:
                            ViewBag.ListaMotivoSolicitud = CargarListaMotivoSolicitud();
                            ViewBag.TipoCuentas = CargarTiposCuenta();
                            ViewBag.CodFondoTipo = EnumFondoTipo.FondoCesantias;
                            break;
                    }
                    break;
                default:
                    // Any parent type not listed here is rejected. The parameter name and value
                    // reported in the exception are the child type's, even though the parent type
                    // is what failed to match.
                    throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
            }
        }

        /// <summary>
        /// Creates the concrete trámite class for the type pair and binds the posted form onto it
        /// with TryUpdateModel. Pairs with no matching class throw ArgumentOutOfRangeException,
        /// which POST Editar handles in its generic catch.
        /// </summary>
        private ITramite FormTramiteFactory(EnumTipoTramitePadre enumTipoTramitePadre, EnumTipoTramite enumTipoTramite)
        {
            switch (enumTipoTramitePadre)
            {
                case EnumTipoTramitePadre.Incapacidad:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.Incapacidad:
                        case EnumTipoTramite.Accidente:
                        case EnumTipoTramite.Prórroga:
                            var tramiteIncapacidad = new TramiteIncapacidad();
                            // The result of TryUpdateModel is ignored here and in most branches,
                            // so the object is returned whatever the binding outcome was.
                            TryUpdateModel(tramiteIncapacidad);
                            return tramiteIncapacidad;
                        case EnumTipoTramite.Maternidad:
                        case EnumTipoTramite.Paternidad:
                            // Maternity and paternity share a single licence class, while the
                            // other incapacity types share TramiteIncapacidad.
                            var tramiteLicenciaMaternidadPaternidad = new TramiteLicenciaMaternidadPaternidad();
                            TryUpdateModel(tramiteLicenciaMaternidadPaternidad);
                            return tramiteLicenciaMaternidadPaternidad;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
                    }
                // The next three parent types ignore the child type, so any child code maps to the
                // single class for that parent.
                case EnumTipoTramitePadre.LicenciaNoRemunerada:
                    var tramiteLicenciaNoRemunerada = new TramiteLicenciaNoRemunerada();
                    TryUpdateModel(tramiteLicenciaNoRemunerada);
                    return tramiteLicenciaNoRemunerada;
                case EnumTipoTramitePadre.LicenciaRemunerada:
                    var tramiteLicenciaRemunerada = new TramiteLicenciaRemunerada();
                    TryUpdateModel(tramiteLicenciaRemunerada);
                    return tramiteLicenciaRemunerada;
                case EnumTipoTramitePadre.Permiso:
                    var tramitePermiso = new TramitePermiso();
                    TryUpdateModel(tramitePermiso);
                    return tramitePermiso;
                case EnumTipoTramitePadre.CambioDatosPersonales:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.CambioCuenta:
                            var tramiteCambioBanco = new TramiteCambioBanco();
                            TryUpdateModel(tramiteCambioBanco);
                            return tramiteCambioBanco;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
                    }
                case EnumTipoTramitePadre.GrupoFamiliar:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.CambioBeneficiario:
                        case EnumTipoTramite.ActualizacionBeneficiario:
                        case EnumTipoTramite.ActualizacionGrupoFamiliar:
                            // All three family-group child types bind to one fund-change class.
                            // They differ only in the fund type that ValidacionesEditarTramite
                            // sets for the view.
                            var tramiteCambioFondo = new TramiteCambioFondo();
                            TryUpdateModel(tramiteCambioFondo);
                            return tramiteCambioFondo;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
                    }
                case EnumTipoTramitePadre.Vacaciones:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.Vacaciones:
                            var tramiteVacaciones = new TramiteVacaciones();
                            // Only this branch checks the binding result. A failure becomes an
                            // ApplicationException, which POST Editar shows as a message.
                            var valido = TryUpdateModel(tramiteVacaciones);
                            if (!valido) throw new ApplicationException("No fue posible actualizar el modelo de datos");
                            return tramiteVacaciones;
                        case EnumTipoTramite.VacacionesProyectadas:
                            var tramiteVacacionesProyectadas = new TramiteVacacionesProyectadas();
                            TryUpdateModel(tramiteVacacionesProyectadas);
                            return tramiteVacacionesProyectadas;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
                    }
                case EnumTipoTramitePadre.Cesantias:
                    switch (enumTipoTramite)
                    {
                        case EnumTipoTramite.CesantiasParciales:
                        case EnumTipoTramite.CesantiasFinales:
                            var tramiteCesantias = new TramiteCesantias();
                            TryUpdateModel(tramiteCesantias);
                            return tramiteCesantias;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(enumTipoTramite), enumTipoTramite, "Tipo trámite no parametrizado correctamente");
            }
        }

        /// <summary>
        /// Turns each non-empty uploaded file into a DatoDigitalItem. The codes come from the
        /// input's field name, and the file's stream is passed along without being read.
        /// </summary>
        public List<DatoDigitalItem> ObtenerDatoDigitalLista()
        {
            var files = Request.Files;
            var ddfL = new List<DatoDigitalItem>();
            for (var i = 0; i < files.Count; i++)
            {
                var file = files[i];
                // Empty inputs are skipped, but i still indexes both Files and Files.Keys, so each
                // file stays paired with its own field name.
                if (file.ContentLength <= 0) continue;
                string sFileName;
                // Internet Explorer reports the client's full path, so only the part after the
                // last backslash is kept. For example, "C:\docs\a.pdf" becomes "a.pdf".
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    var testfiles = file.FileName.Split('\\');
                    sFileName = testfiles[testfiles.Length - 1];
                }
                else
                    sFileName = file.FileName;
                // Field names are expected in the form "ddf-{code}-{type}". For example,
                // "ddf-12-3" becomes "12-3" and then the parts "12" and "3". A name with fewer
                // parts, or with non-numeric parts, throws while the item is being built.
                var splitVals = Request.Files.Keys[i].Replace("ddf-", "").Split('-');
                ddfL.Add(new DatoDigitalItem
                {
                    CodDatoDigital = Convert.ToDecimal(splitVals[0]),
                    CodTipoDatoDigital = Convert.ToDecimal(splitVals[1]),
                    Nombre = sFileName,
                    Archivo = file.InputStream
                });
            }
            return ddfL;
        }

        /// <summary>
        /// Copies the Codigo and Descripcion columns of each row into a select list. A null or
        /// empty table gives an empty list with no placeholder, unlike DiccionarioASelectList.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource)
        {
            var data = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (var i = 0; i < dataSource.Rows.Count; i++)
                {
                    var sAux = new SelectListItem();
                    // A DBNull cell turns into an empty string through ToString, so null codes
                    // become empty option values.
                    sAux.Value = dataSource.Rows[i]["Codigo"].ToString();
                    sAux.Text = dataSource.Rows[i]["Descripcion"].ToString();

                    data.Add(sAux);
                }
            }

            return data;
        }
        /// <summary>
        /// With obtenerCodEmpleado true, returns the boss's employee code as text; otherwise
        /// returns the boss's name. Both return an empty string when no boss is found.
        /// </summary>
        private string CargarJefeInmediato(bool obtenerCodEmpleado = false)
        {
            var codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            using (var proceso = new GestionDePersonalPrc(Motor))
            {
                var jefe = proceso.CargarJefeInmediato(codEmpleado);
                if (obtenerCodEmpleado)
                {
                    return jefe != null ? Convert.ToString(jefe.CODEMPLEADO) : string.Empty;
                }

                return jefe != null ? jefe.NOMBRESEMPLEADO : string.Empty;
            }
        }
        /// <summary>
        /// Same lookup pattern as for the boss, but for the current user's own record. The name it
        /// returns fills the employee placeholders in the emails.
        /// </summary>
        private string CargarEmpleadoTramite(bool obtenerCodEmpleado = false)
        {
            var codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            using (var proceso = new GestionDePersonalPrc(Motor))
            {
                var empleado = proceso.CargarEmpleadoTramite(codEmpleado);
                if (obtenerCodEmpleado)
                {
                    return empleado != null ? Convert.ToString(empleado.CODEMPLEADO) : string.Empty;
                }

                return empleado != null ? empleado.NOMBRESEMPLEADO : string.Empty;
            }
        }

        /// <summary>
        /// Returns the stored email address for any employee code. Both email methods use it, for
        /// the boss and for the current user.
        /// </summary>
        public string ObtenerEmailcodEmpleado(decimal codEmpleado)
        {
            using (var proceso = new GestionDePersonalPrc(Motor))
            {
                return proceso.ObtenerEmailcodEmpleado(codEmpleado);
            }
        }

        /// <summary>
        /// Inserts an in-app notification for the boss about the current user's trámite. It throws
        /// a plain Exception when no boss is assigned, so the caller's generic handler reports it.
        /// </summary>
        private async Task generarNotificacionEstado(string descripcion)
        {
            using (var prcNotificacion = new NotificacionPrc(Motor))
            {
                // This link points to GestionDePersonal's Filtro, not to this controller's list.
                var url = "/Tramite/GestionDePersonal/Filtro";
                var jefeInmediatoCadena = CargarJefeInmediato(obtenerCodEmpleado: true);

                if (jefeInmediatoCadena == null || jefeInmediatoCadena == string.Empty)
                {
                    throw new Exception("El empleado no tiene un jefe asignado");
                }

                decimal jefeInmediato = Convert.ToDecimal(jefeInmediatoCadena);
                // The boss is the recipient and the current user is passed as the second argument.
                // The code 9, the value 1 and the origin tag are fixed for every notification
                // raised through this method.
                await prcNotificacion.NotificacionInsertar(jefeInmediato, decimal.Parse(Motor.Certificado.Usuario), 9, 1, descripcion, "EQELISA", url);
            }
        }

        private string ObtenerUrlBase()
        {
            var appReader = new AppSettingsReader();
            var urlBase = appReader.GetValue("UrlBaseHumanoEL", typeof(string)).ToString();
            return urlBase.TrimEnd('/');
        }
        /// <summary>
        /// Builds the "TLNOTJEFE" email for the boss and stores it through CorreoBD. The state text
        /// and type name are inserted into the template placeholders.
        /// </summary>
        public void ProcesarEnvioCorreojefeInmediato(string estado, string tipoTramite)
        {

            var asunto = "";
            var plantilla = "";
            var plantillaFormato = "";

            using (var procesoCorreo = new CorreoPrc(Motor))
            {
                decimal codEmpleado = decimal.Parse(Motor.Certificado.Usuario);
                string esLocal = Motor.LeerConfiguracion(6500, "N");

                string urlEntidad = "";
                // Any value other than "S" in configuration 6500 uses the app-settings base URL
                // plus the entity login page. "S" derives only the scheme and host from
                // configuration 1300.
                if (!esLocal.Equals("S"))
                {
                    urlEntidad = ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;

                }
                else
                {
                    var resultadoConfiguracion = Motor.LeerConfiguracion(1300, "");

                    var rutasConfiguracion = resultadoConfiguracion.Split(';');
                    var rutaEntidades = rutasConfiguracion[0];
                    var partesRuta = rutaEntidades.Split('/');

                    urlEntidad = $"{partesRuta[0]}//{partesRuta[2]}";
                }

                // Three separate scalar reads of the same template row fetch the subject, the body
                // and the format. A missing row yields the "" default for each one.
                asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTJEFE'", "").ToString();
                plantilla = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTJEFE'", "").ToString();
                plantillaFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTJEFE'", "").ToString();

                // Boss code, boss name and employee name are each loaded through their own process
                // call. With no boss the code is empty, and decimal.Parse below then throws
                // FormatException.
                var codEmpleadoJefe = CargarJefeInmediato(obtenerCodEmpleado: true);
                var nombreEmpleadoJefe = CargarJefeInmediato();
                var nombreEmpleadoTramite = CargarEmpleadoTramite();
                var email = ObtenerEmailcodEmpleado(decimal.Parse(codEmpleadoJefe));

                // Replace leaves the text unchanged when a placeholder is absent. The subject
                // supports only three of the five body placeholders.
                plantilla = plantilla.Replace("<sJefeInmediato>", nombreEmpleadoJefe.ToString());
                plantilla = plantilla.Replace("<sEmpleadoTramite>", nombreEmpleadoTramite.ToString());
                plantilla = plantilla.Replace("<sEstado>", estado.ToString());
                plantilla = plantilla.Replace("<sTipoTramite>", tipoTramite.ToString());
                plantilla = plantilla.Replace("<sEnlace>", urlEntidad.ToString());



                asunto = asunto.Replace("<sEmpleadoTramite>", nombreEmpleadoTramite.ToString());
                asunto = asunto.Replace("<sEstado>", estado.ToString());
                asunto = asunto.Replace("<sTipoTramite>", tipoTramite.ToString());

                using (CorreoBD correo = new CorreoBD(Motor))
                {
                    // The message is stored for sending, using a new value from the global
                    // "Correo" sequence as its key.
                    correo.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"), email, asunto, plantilla, plantillaFormato);
                }
            }
        }

        /// <summary>
        /// Builds the "TLNOTEMPLEADO" email for the current user. The link logic is the same as in
        /// the boss email, but there is no boss placeholder.
        /// </summary>
        public void ProcesarEnvioCorreoUsuario(string estado, string tipoTramite)
        {

            string asunto = "";
            string plantilla = "";
            string plantillaFormato = "";

            using (var procesoCorreo = new CorreoPrc(Motor))
            {
                decimal codEmpleado = decimal.Parse(Motor.Certificado.Usuario);
                string esLocal = Motor.LeerConfiguracion(6500, "N");

                string urlEntidad = "";
                if (!esLocal.Equals("S"))
                {
                    urlEntidad = ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;

                }
                else
                {
                    var resultadoConfiguracion = Motor.LeerConfiguracion(1300, "");

                    var rutasConfiguracion = resultadoConfiguracion.Split(';');
                    var rutaEntidades = rutasConfiguracion[0];
                    var partesRuta = rutaEntidades.Split('/');

                    urlEntidad = $"{partesRuta[0]}//{partesRuta[2]}";
                }

                asunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTEMPLEADO'", "").ToString();
                plantilla = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTEMPLEADO'", "").ToString();
                plantillaFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", $"CODCORREOPLANTILLA = 'TLNOTEMPLEADO'", "").ToString();

                var nombreEmpleadoTramite = CargarEmpleadoTramite();
                // The recipient is always the signed-in user, because the employee code is read
                // from the certificate.
                var email = ObtenerEmailcodEmpleado(codEmpleado);

                plantilla = plantilla.Replace("<sEmpleadoTramite>", nombreEmpleadoTramite.ToString());
                plantilla = plantilla.Replace("<sEstado>", estado.ToString());
                plantilla = plantilla.Replace("<sTipoTramite>", tipoTramite.ToString());
                plantilla = plantilla.Replace("<sEnlace>", urlEntidad.ToString());


                // As in the boss email, the subject takes only the employee, state and type
                // placeholders.
                asunto = asunto.Replace("<sEmpleadoTramite>", nombreEmpleadoTramite.ToString());
                asunto = asunto.Replace("<sEstado>", estado.ToString());
                asunto = asunto.Replace("<sTipoTramite>", tipoTramite.ToString());

                using (CorreoBD correo = new CorreoBD(Motor))
                {
                    correo.InsertarCorreo(Motor.ValorSecuenciaGlobal("Correo"), email, asunto, plantilla, plantillaFormato);
                }
            }
        }
        #endregion Metodos
    }
}
