/*
 * Serves the web pages and AJAX endpoints for an employee's auxilio requests: choosing the
 * employee, filtering and creating requests, editing a request and its beneficiaries, withdrawing
 * it, and filling dependent drop-down lists. Actions open short-lived AuxiliosPrc or
 * ClasesGeneralesPrc objects inside using blocks and copy their results into a view model, ViewBag
 * lists or a JSON object. Session state links the requests: "codEmpleadoAuxilio" is written before
 * the employee members are read, and "EsUsuarioExternoWeb" with its two companion entries decides
 * whether external-user data reaches the process layer and which sub-type list is offered. The
 * create, edit and withdraw posts redirect to ProcesoPrestacion on success and show the form again
 * with collected messages on failure.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TipoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.TipoPrestacionAuxilioEnum;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// CodEmpleado, NombreCompletoEmpleado, NumeroDocumento, NombreEntidad, CodTipoDocumento, Motor
    /// and Mensajes are not declared in this class; it reads them, adds to Mensajes, and never
    /// assigns any of them.
    /// </summary>
    public class SolicitudAuxilioController : AuxiliosBaseController
    {
        // GET: SolicitudAuxilio
        [HttpGet]
        public ActionResult FiltroEmpleado()
        {
            try
            {
                // Entering the employee search sets the external-user marker to false and clears
                // both external-user session objects. A later Filtro or CrearSolicitud post in
                // this session then builds no UsuarioExterno_M unless Filtro GET is called with
                // EsUsuarioExterno true.
                Session["EsUsuarioExternoWeb"] = false;
                Session["UsuarioExterno"] = null;
                Session["UsuarioExternoEmpleado"] = null;

                // The lists are loaded before the permission check, so the view still has its
                // drop-downs when Permiso throws. ListaTipoDocumento here is the full
                // document-type list; CargarListaTipoDocumento fills the same ViewBag key with a
                // configured subset.
                CargarListaTipoDocumentoIdentificacion();
                CargarListaMotivoAcceso();
                Motor.Seguridad.Permiso("ConsultarTO", "S");
            }
            
            catch (ApplicationException ex)
            {
                // An ApplicationException is treated as a business validation: its message is
                // added to Mensajes as ExcepcionTipo.Validacion before display, while any other
                // exception goes whole to MostrarMensajes. Either way the method falls through and
                // still returns the view; the page actions below repeat this pattern.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        /// <summary>
        /// Receives the chosen employee code and whether the caller is external. The code is stored
        /// in session first, and only then are the header fields of the model filled from the
        /// employee members, so the session write always comes before those reads.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(decimal CodEmpleado, bool EsUsuarioExterno)
        {
            AuxilioFiltroViewModel modelo = new AuxilioFiltroViewModel();
            try
            {
                Session["codEmpleadoAuxilio"] = CodEmpleado;
                CargarListasFiltro();
                modelo.CodEmpleado = CodEmpleado;
                modelo.NombreEmpleado = NombreCompletoEmpleado;
                modelo.IdentificacionEmpleado = NumeroDocumento;
                modelo.SecretariaEmpleado = NombreEntidad;
                // ObtenerTipoDocumentoIdentificacion turns the numeric document type into its
                // display text; when no list item matches it throws, and the catch blocks below
                // handle that like any other exception.
                modelo.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                Motor.Seguridad.Permiso("ConsultarTO", "S");
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    // For an external caller the flag becomes true and the two session objects are
                    // wrapped in a UsuarioExterno_M. Those entries may still be null after
                    // FiltroEmpleado, and casting null simply leaves the properties null. When
                    // EsUsuarioExterno is false the flag is not touched and keeps its current
                    // session value.
                    if (EsUsuarioExterno)
                    {
                        Session["EsUsuarioExternoWeb"] = true;
                        // llenar datos de sesion;
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // Any return value of CargarFiltro is ignored; the view receives modelo as it
                    // stands after the call.
                    procesos.CargarFiltro(modelo, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// The employee code and header fields are overwritten from the employee members, so a
        /// CodEmpleado posted in the form is ignored. The external marker is read from session with
        /// a null check, because the key may never have been set; a missing key counts as not
        /// external.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(AuxilioFiltroViewModel filtro)
        {
            try
            {
                Motor.Seguridad.Permiso("ConsultarTO", "S");
                Session["codEmpleadoAuxilio"] = CodEmpleado;
                CargarListasFiltro();
                filtro.CodEmpleado = CodEmpleado;
                filtro.NombreEmpleado = NombreCompletoEmpleado;
                filtro.IdentificacionEmpleado = NumeroDocumento;
                filtro.SecretariaEmpleado = NombreEntidad;
                filtro.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    {
                        // llenar datos de sesion;
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    procesos.CargarFiltro(filtro, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);
}

        /// <summary>
        /// Requires "GestionarTO" with "U" before anything else, so a caller without it gets the
        /// validation message and an empty CrearAuxilio with no lists loaded.
        /// </summary>
        [HttpGet]
        public ActionResult CrearSolicitud()
        {
            CrearAuxilio modelo = new CrearAuxilio();
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                Session["codEmpleadoAuxilio"] = CodEmpleado;
                CargarListasFiltro();
                modelo.CodEmpleado = CodEmpleado;
                modelo.NombreEmpleado = NombreCompletoEmpleado;
                modelo.IdentificacionEmpleado = NumeroDocumento;
                modelo.SecretariaEmpleado = NombreEntidad;
                modelo.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Unlike the GET action, this does not overwrite modelo.CodEmpleado, so CrearAuxilio
        /// receives the posted value. The header fields are refilled so that a failed post shows
        /// them again.
        /// </summary>
        [HttpPost]
        public ActionResult CrearSolicitud(CrearAuxilio modelo)
        {
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                Session["codEmpleadoAuxilio"] = CodEmpleado;
                CargarListasFiltro();
                modelo.NombreEmpleado = NombreCompletoEmpleado;
                modelo.IdentificacionEmpleado = NumeroDocumento;
                modelo.SecretariaEmpleado = NombreEntidad;
                modelo.TipoIdentificacionEmpleado = ObtenerTipoDocumentoIdentificacion(CodTipoDocumento);
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                    {
                        // llenar datos de sesion;
                        usuarioExterno = new UsuarioExterno_M
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The radicado reference is built from the caller's certificate: for user "u1"
                    // in entity "e9" it becomes "SE-u1-e9". It is assigned after model binding, so
                    // any posted value is replaced.
                    modelo.RadicadoPorOficio = "SE-"+Motor.Certificado.Usuario+"-"+Motor.Certificado.Entidad; 
                    // CrearAuxilio returns the new prestación code, and the permanent redirect
                    // (HTTP 301) then opens ProcesoPrestacion for it. If creation throws, control
                    // reaches the catch and the form is shown again with the posted model.
                    decimal codPreNomina = procesos.CrearAuxilio(modelo, usuarioExterno);
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = codPreNomina });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Removes the TempData entry "VALIDACION_MENSAJES" first, so an entry left under that key
        /// by an earlier request does not reach this view.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            ProcesoPrestacionAuxilio modelo = new ProcesoPrestacionAuxilio();
            Session["codEmpleadoAuxilio"] = CodEmpleado;
            modelo.NombreEmpleado = NombreCompletoEmpleado;
            modelo.IdentificacionEmpleado = NumeroDocumento;
            modelo.SecretariaEmpleado = NombreEntidad;
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    // On success modelo is replaced by the object that CargarProcesoAuxilio
                    // returns. The name, identification and secretaría set above therefore remain
                    // only when loading fails.
                    modelo = procesos.CargarProcesoAuxilio(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Read-only view of a request, rendered with the "Solicitud" view. The process code is set
        /// to 0, and withdraw, edit and attach are all switched off whatever the request's state;
        /// ViewBag.EsFallecido is not set on this path.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            SolicitudAuxilio_M modelo = new SolicitudAuxilio_M();
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    CargarListas();
                    modelo = procesos.CargarSolicitudAuxilio(codPrestacion);
                    modelo.Prestacion.CodProcesoPrestacion = 0;
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = false;
                    modelo.PuedeAdjuntar = false;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Solicitud", modelo);
        }

        /// <summary>
        /// Editable view. The process code comes from the query string, and the edit and attach
        /// rights are asked from AuxiliosPrc for the request's current state code; withdraw stays
        /// false.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion, decimal codProcesoPrestacion)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            SolicitudAuxilio_M modelo = new SolicitudAuxilio_M();
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    CargarListas();
                    modelo = procesos.CargarSolicitudAuxilio(codPrestacion);
                    modelo.Prestacion.CodProcesoPrestacion = codProcesoPrestacion;
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = procesos.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.PuedeAdjuntar = procesos.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);
                    // EsFallecido is true when the request's sub-type code is in
                    // TipoPrestacionAuxilioEnum.ListaDocenteFallecido(), so the view can tell that
                    // the request belongs to that group.
                    ViewBag.EsFallecido=TipoPrestacionAuxilioEnum.ListaDocenteFallecido().Contains(modelo.Auxilio.CodSubTipoPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// The lists and flags are computed from the posted state before the update and are used
        /// only if an exception sends the form back. ActualizarSolicitud runs before the e-mail, so
        /// no notification is attempted when the update throws; if the e-mail step throws,
        /// ActualizarSolicitud has already returned and the form is shown with the error.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudAuxilio_M modelo)
        {
            TempData.Remove("VALIDACION_MENSAJES");
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    CargarListas();
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = procesos.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.PuedeAdjuntar = procesos.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);
                    ViewBag.EsFallecido = TipoPrestacionAuxilioEnum.ListaDocenteFallecido().Contains(modelo.Auxilio.CodSubTipoPrestacion);

                    procesos.ActualizarSolicitud(modelo);

                    // The recipient is the external solicitant's e-mail when both
                    // SolicitanteExterno and its Email are non-null, and PrestacionInfo.Email
                    // otherwise. An empty string in SolicitanteExterno.Email is still chosen,
                    // because only null is checked.
                    procesos.EnviarCorreoNotificacion(modelo.Prestacion.CodPrestacion, (modelo.SolicitanteExterno!=null && modelo.SolicitanteExterno.Email!=null)? modelo.SolicitanteExterno.Email: modelo.PrestacionInfo.Email);
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = modelo.Prestacion.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Returns the beneficiary list as a partial view. On any error the list stays empty and
        /// the message goes into ViewBag.MensajeError, so the partial is always returned.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            List<AuxilioBeneficiario_L> registros = new List<AuxilioBeneficiario_L>();
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    registros = procesos.CargarBeneficiarios(codPrestacion);
                }
            }
            catch (Exception ex) { ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message; }
            return PartialView("_ListaBeneficiario", registros);
        }
        /// <summary>
        /// With no code this returns an empty AuxilioBeneficiario_M for a new beneficiary; with a
        /// code it loads the stored one for editing. There is no try/catch, so a failing load
        /// propagates out of the action. The lists are loaded after the model, so both paths get
        /// them.
        /// </summary>
        public ActionResult AdicionarBeneficiario(decimal? codAuxilioBeneficiario = null)
        {
            AuxilioBeneficiario_M modelo = new AuxilioBeneficiario_M();
            if (codAuxilioBeneficiario != null)
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    modelo = procesos.CargaBeneficiario((decimal)codAuxilioBeneficiario);
                }
            }
            CargarListas();
            return PartialView("_Beneficiario", modelo);
        }

        /// <summary>
        /// Answers { retorno = 1 } on success or { retorno = 0, mensaje } with the exception
        /// message, so the client has to check retorno rather than the HTTP status.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    procesos.GuardarBeneficiario(modelo);
                }
                return Json(new { retorno = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { retorno = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Uses the same JSON contract. The permission check sits inside the try, so a denied
        /// caller gets retorno 0 with the denial message instead of an error page.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                Motor.Seguridad.Permiso("GestionarTO", "U");
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    procesos.EliminarBeneficiario(codBeneficiario);
                }
                return Json(new { retorno = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { retorno = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// AuxiliosPrc computes the age from the two date strings exactly as they were sent.
        /// fechaComparar defaults to an empty string when omitted, and the result comes back as
        /// text in edad.
        /// </summary>
        [HttpGet]
        public ActionResult CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            try
            {
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    string edad = procesos.CalcularEdad(fechaNacimiento, fechaComparar);
                    return Json(new { retorno = 1, edad = edad }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { retorno = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Reuses the ViewBag loader and returns its list as JSON, so this endpoint applies the
        /// same filtering as the page, including the external-user choice. It passes
        /// agregarItemTodo false and agregarItemSeleccionar true and has no try/catch.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaSubTipoPrestacion(decimal codTipoPrestacion)
        {
            CargarListaSubTipoPrestacion(codTipoPrestacion, false, true);
            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same as the endpoint above, but goes through CargarListaSubTipoPrestacion2, which also
        /// applies the TIPOPRESTAUX configuration value.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaSubTipoPrestacion2(decimal codTipoPrestacion)
        {
            CargarListaSubTipoPrestacion2(codTipoPrestacion, false, true);
            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// codTipoPago defaults to 0 when the query omits it, which takes the exclusion branch of
        /// CargarListaBanco. The JSON is read from ViewBag.ListaListaBanco, the key that loader
        /// writes.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaBanco(decimal codTipoPago = 0)
        {
            CargarListaBanco(codTipoPago);
            return Json(ViewBag.ListaListaBanco, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// For any codTipoPago other than 1 or 2 the returned account-type list is unfiltered.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            CargarListaTipoCuenta(codTipoPago);
            return Json(ViewBag.ListaTipoCuenta, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// The withdrawal reasons are loaded before CargarDesistir, so the form keeps its list even
        /// when loading the request throws.
        /// </summary>
        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            Desistimiento_M modelo = new Desistimiento_M();
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    modelo = procesos.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// On success a permanent redirect goes to ProcesoPrestacion for modelo.CodPrestacion. On
        /// error the form is shown again with the posted data and the reason list already loaded.
        /// </summary>
        [HttpPost]
        public ActionResult Desistir(Desistimiento_M modelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    procesos.Desistir(modelo);
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = modelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }
        /// <summary>
        /// Returns the type, radicado number and radicado date of the linked recognised prestación.
        /// The date is formatted with ToShortDateString, which follows the server's current
        /// culture, or is null when none is stored. If the call throws, or a null record makes a
        /// property read throw, the answer is retorno 0 with the message.
        /// </summary>
        public JsonResult CargarPrestacionReconocida(decimal codPrestacion)
        {
            try
            {
                PrestacionReconocidaXAuxilio registro = new PrestacionReconocidaXAuxilio();
                
                using (AuxiliosPrc procesos = new AuxiliosPrc(Motor))
                {
                    registro = procesos.CargarPrestacionReconocida(codPrestacion);
                }
                return Json(new { retorno = 1, tipoPrestacion = registro.TipoPrestacion,
                numRadicado=registro.NumRadicado, 
                    fecRadicado=registro.FechaRadicado!=null? ((DateTime)registro.FechaRadicado).ToShortDateString():null
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { retorno = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the nine lists used by Consultar, both Solicitud actions and
        /// AdicionarBeneficiario. Banks and account types are loaded with codTipoPago 0, so banks
        /// use the exclusion list and account types are unfiltered until the client asks the
        /// Filtrar endpoints for a specific payment type.
        /// </summary>
        private void CargarListas()
        {
            CargarListaTipoDocumento();
            CargarListaTipoPersona();
            CargarListaParentesco();
            CargarListaParentescoTodos();
            CargarListaBanco();
            CargarListaTipoCuenta();
            CargarListaCausaFallecimiento();
            CargarListaPensionesReconocidas();
            CargarListaTipoPago();
        }
        /// <summary>
        /// The filter and create pages get the tipo de prestación and tipo de trámite lists, both
        /// with agregarItemTodo true and agregarItemSeleccionar false.
        /// </summary>
        private void CargarListasFiltro()
        {
            CargarListaTipoPrestacion(true, false);
            CargarListaTipoTramite(true, false);
        }
        /// <summary>
        /// Fills two lists: ListaTipoDocumento restricted to the codes configured under
        /// PREAUXCONF/PREAUXTIPDOC, and ListaTipoDocumentoTodos with every type. A blank
        /// configuration value leaves the filter string empty, and it is passed on that way.
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                string listaTipoDocumento = "";
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    var listaTipoDocumentos = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXTIPDOC");
                    if (!String.IsNullOrWhiteSpace(listaTipoDocumentos)) listaTipoDocumento = listaTipoDocumentos;
                }
                LsSel lsSelLista = procesos.CargarListaTipoDocumento(listaTipoDocumento, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSelLista.DataSource);
                lsSelLista = procesos.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumentoTodos = DataSourceASelectList(lsSelLista.DataSource);
            }
        }

        private void CargarListaTipoPersona()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoPersona(false, true, false);
                ViewBag.ListaTipoPersona = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Uses the same configuration-driven pattern with PREAUXLISPAR to fill
        /// ListaTipoParentesco; CargarListaParentescoTodos provides the unrestricted list.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                string listaParentesco = "";
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    var listaParentescoConf = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLISPAR");
                    if (!String.IsNullOrWhiteSpace(listaParentescoConf)) listaParentesco = listaParentescoConf;
                }
                LsSel lsSelLista = procesos.CargarListaTipoParentescoFiltro(listaParentesco, false, true, false);
                ViewBag.ListaTipoParentesco = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaParentescoTodos()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoParentesco(false, true, false);
                ViewBag.ListaTipoParentescoTodos = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Builds a WHERE fragment from the payment type. A value of 1 reads PREAUXLIBACO and 2
        /// reads PREAUXLIBAVE into "CODBANCO IN (...)"; any other value reads PREAUXLIBAOM into
        /// "CODBANCO NOT IN (...)". With codTipoPago 1 and a configured "7,13" the fragment is
        /// "CODBANCO IN (7,13)". The configured text is inserted verbatim, so it must be a valid
        /// comma-separated list, and a blank value leaves the fragment empty.
        /// </summary>
        private void CargarListaBanco(decimal codTipoPago = 0)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                string whereIds = string.Empty;
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    if (codTipoPago == 1)
                    {
                        var listaBancos = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBACO");
                        if (!String.IsNullOrWhiteSpace(listaBancos)) whereIds = "CODBANCO IN (" + listaBancos + ")";
                        
                    }
                    else if (codTipoPago == 2)
                    {
                        var listaBancos = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAVE");
                        if (!String.IsNullOrWhiteSpace(listaBancos)) whereIds = "CODBANCO IN (" + listaBancos + ")";
                    }
                    else
                    {
                        var listaBancos = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAOM");
                        if (!String.IsNullOrWhiteSpace(listaBancos)) whereIds = "CODBANCO NOT IN (" + listaBancos + ")";
                    }
                }
                LsSel lsSelLista = procesos.CargarListaBancoFiltro(whereIds, false, true, false);
                ViewBag.ListaListaBanco = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Uses the same scheme for account types: PREAUXLITCCO for payment type 1 and PREAUXLITCVE
        /// for 2 go into "CODCUENTATIPO IN (...)". Any other payment type has no exclusion branch
        /// and sends an empty fragment.
        /// </summary>
        private void CargarListaTipoCuenta (decimal codTipoPago = 0)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                string whereIds = string.Empty;
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    if (codTipoPago == 1)
                    {
                        var listaTipCta = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLITCCO");
                        if (!String.IsNullOrWhiteSpace(listaTipCta)) whereIds = "CODCUENTATIPO IN (" + listaTipCta + ")";
                    }
                    else if (codTipoPago == 2)
                    {
                        var listaTipCta = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLITCVE");
                        if (!String.IsNullOrWhiteSpace(listaTipCta)) whereIds = "CODCUENTATIPO IN (" + listaTipCta + ")";
                    }
                    else
                    {
                        whereIds = string.Empty;
                    }
                }
                LsSel lsSelLista = procesos.CargarListaTipoCuentaFiltro(whereIds, false, true, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Unlike the other loaders, this one passes true as the first flag and false as the
        /// second.
        /// </summary>
        private void CargarListaCausaFallecimiento()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaCausaFallecimiento(true, false, false);
                ViewBag.ListaCausaFallecimiento = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// The top-level type list passes -1 and an empty list flag to the shared loader, whereas
        /// the sub-type loaders pass the chosen type code and "S" or "N".
        /// </summary>
        private void CargarListaTipoPrestacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoPrestacionAuxilios(-1, "", agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacion = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// The list flag is "S" when the session marks the caller as external, and "N" otherwise,
        /// including when the key is missing.
        /// </summary>
        private void CargarListaSubTipoPrestacion(decimal codTipoPrestacion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                string listaTipoPres = "N";
                if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                {
                    listaTipoPres = "S";
                }
                LsSel lsSelLista = procesos.CargarListaTipoPrestacionAuxilios(codTipoPrestacion, listaTipoPres,agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaSubTipoPrestacion2(decimal codTipoPrestacion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                // TIPOPRESTAUX is read with a default of "0" and parsed with decimal.Parse. A
                // non-numeric configured value throws FormatException out of this helper and out
                // of the endpoint that called it.
                string filtroTipoPrest = Motor.LeerConfiguracion2("TIPOPRESTAUX", "0");
                
                string listaTipoPres = "N";
                if (Session["EsUsuarioExternoWeb"] != null && (bool)Session["EsUsuarioExternoWeb"])
                {
                    listaTipoPres = "S";
                }
                LsSel lsSelLista = procesos.CargarListaTipoPrestacionAuxilios(codTipoPrestacion, listaTipoPres, agregarItemTodo, agregarItemSeleccionar, false, decimal.Parse(filtroTipoPrest));
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoTramiteAux(agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoTramite = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaPensionesReconocidas()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                // Recognised pensions are listed for the current employee, whose code is passed as
                // text.
                LsSel lsSelLista = procesos.CargarListaPensionesReconocidas(CodEmpleado.ToString(), false, true, false);
                ViewBag.ListaPensionesReconocidas = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        private void CargarListaTipoPago()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoPago(false, true, false);
                ViewBag.ListaTipoPago = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Used by FiltroEmpleado; it writes the full list to the same ViewBag.ListaTipoDocumento
        /// key that CargarListaTipoDocumento fills with the configured subset.
        /// </summary>
        private void CargarListaTipoDocumentoIdentificacion()
        {
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSelLista.DataSource);
            }
        }
        /// <summary>
        /// Finds the display text of a document type by comparing each item's Value with the code's
        /// string form, so code 3 matches Value "3". FirstOrDefault returns null when nothing
        /// matches, and reading Text then throws NullReferenceException.
        /// </summary>
        private string ObtenerTipoDocumentoIdentificacion(decimal codTipoIdentificacion)
        {
            string nombre=string.Empty;
            using (ClasesGeneralesPrc procesos = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelLista = procesos.CargarListaTipoDocumento(false, true, false);
                var items = DataSourceASelectList(lsSelLista.DataSource);
                nombre = items.FirstOrDefault(w => w.Value.CompareTo(codTipoIdentificacion.ToString()) == 0).Text;
            }
            return nombre;
        }

        /// <summary>
        /// Prepares the shared partial "BuscarValidacionesWeb" for a city lookup field. The field
        /// ids, initial code and description, and the validation switches and texts go into
        /// ViewBag. The search script comes from BuscarPPJs.BuscarCiudadColombiaExt for the two
        /// field ids, and NombreAccion carries the URL of BuscarCiudadDescripcionValidaciones.
        /// </summary>
        public PartialViewResult BuscarCiudadValidaciones(string CampoCodigo = "IdCodigo", string Codigo = "", string CampoDescripcion = "IdDescripcion",
                                                            string Descripcion = "", string CampoEtiqueta = "Etiqueta", bool EsRequerido = false,
                                                            bool SoloLetras = false, string TextoSoloLetras = "Texto no valido", bool SoloNumeros = false,
                                                            string TextoSoloNumeros = "Número no valido", string disabled = "", string alterClass = "")
        {
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.SoloLetras = SoloLetras;
            ViewBag.SoloNumeros = SoloNumeros;
            ViewBag.TextoSoloLetras = TextoSoloLetras;
            ViewBag.TextoSoloNumeros = TextoSoloNumeros;
            ViewBag.Disabled = disabled;
            ViewBag.AlterClass = alterClass;
            ViewBag.NombreAccion = Url.Action("BuscarCiudadDescripcionValidaciones");
            return PartialView("BuscarValidacionesWeb");
        }

        /// <summary>
        /// Returns the city name for a code as plain text. A blank code and any exception both give
        /// an empty string, so the caller cannot tell an unknown code from a failure.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadDescripcionValidaciones(string Codigo)
        {
            string nombreCiudad = string.Empty;
            try
            {
                // The process class is named with its full EvbeLio.PP.Proceso namespace, and that
                // class provides ValidarCiudadColombiaExt.
                EvbeLio.PP.Proceso.ClasesGeneralesPrc procesos = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    nombreCiudad = procesos.ValidarCiudadColombiaExt(Codigo);
            }
            catch { nombreCiudad = string.Empty; }
            return Content(nombreCiudad);
        }

        /// <summary>
        /// Writes CodEmpleadoFiltro to session before anything else, then rejects the lookup when
        /// the requested document type differs from CodTipoDocumento. The session entry stays set
        /// after a rejection. Any failure answers with an empty CodEmpleado and
        /// NombreCompletoEmpleado rather than an error.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarEmpleado(decimal CodEmpleadoFiltro, decimal CodTipoDocumentoFiltro)
        {
            try
            {
                Session["codEmpleadoAuxilio"] = CodEmpleadoFiltro;
                if(CodTipoDocumentoFiltro != CodTipoDocumento) throw new Exception("El tipo de identificación no corresponde");
                var modelo = new { CodEmpleado, NombreCompletoEmpleado };
                return Json(modelo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(new { CodEmpleado = "", NombreCompletoEmpleado = "" }, JsonRequestBehavior.AllowGet);
            }
        }

    }
}
