using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

using TipoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.TipoPrestacionAuxilioEnum;
namespace EvbeLio.EL.Areas.Auxilios.Controllers
{
    /// <summary>
    /// Handles auxilio requests for the current employee: filter and search, creation, process
    /// page, request view and update, beneficiaries, desistance, and the dropdown and lookup
    /// endpoints used by those views. Business errors arrive as ApplicationException and go to
    /// Mensajes; any other exception goes to the exception overload of MostrarMensajes.
    /// </summary>
    public class SolicitudAuxilioController : AuxiliosBaseController
    {
        #region Filtro

        /// <summary>
        /// Redirecciona a la vista de Filtro.
        /// </summary>
        /// <returns>Vista con el filtro de auxilios/prestaciones asociadas a un empleado.</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // Built before the try so the view always gets a model, even when loading fails.
            AuxilioFiltroViewModel modelo = new AuxilioFiltroViewModel();

            try
            {
                // Lists are loaded first so the dropdowns are already in ViewBag if CargarFiltro
                // throws afterwards.
                CargarListasFiltro();
                modelo.CodEmpleado = CodEmpleado;
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    // The null check must come before the unboxing cast, which throws on a missing
                    // entry. A missing or false flag means usuarioExterno stays null for the call
                    // below.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        // Both session entries are cast as stored; the cast is only reached when
                        // the flag is true, so for external users both must have been put in
                        // session together with it.
                        usuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // Its return value, if any, is not used; the view is rendered from the same
                    // modelo object passed here.
                    motor.CargarFiltro(modelo, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries a message meant for the user, so it is queued in
                // Mensajes; other exceptions go straight to the exception overload.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // Reached both on success and after an error; after an error the model may be only
            // partly filled.
            return View(modelo);
        }

        /// <summary>
        /// Gestiona el envio del formulario de Filtro, realiza la busqueda especificada.
        /// </summary>
        /// <param name="filtro">Modelo de Filtro a buscar.</param>
        /// <returns>Vista de Filtro con los resultados de la búsqueda.</returns>
        [HttpPost]
        public ActionResult Filtro(AuxilioFiltroViewModel filtro)
        {
            try
            {
                // The POST renders the same view again, so the lists must be reloaded on every
                // request.
                CargarListasFiltro();
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    motor.CargarFiltro(filtro, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(filtro);
        }

        #endregion Filtro

        #region Crear

        /// <summary>
        /// Redirecciona a la vista de Crear.
        /// </summary>
        /// <returns>Vista para crear un nuevo auxilio.</returns>
        [HttpGet]
        public ActionResult Crear()
        {
            CrearAuxilio modelo = new CrearAuxilio();
            try
            {
                CargarListasFiltro();
                modelo.CodEmpleado = CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Gestiona el envio del formulario de Crear.
        /// </summary>
        /// <param name="modelo">Modelo con la información nueva.</param>
        /// <returns>Vista de crear con los resultados de la operación.</returns>
        [HttpPost]
        public ActionResult Crear(CrearAuxilio modelo)
        {
            try
            {
                // Loaded before creating so that, if CrearAuxilio throws, the form at the end can
                // be shown again with its lists.
                CargarListasFiltro();
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // The returned identifier is passed as codPrestacion to ProcesoPrestacion.
                    decimal idPresReci = motor.CrearAuxilio(modelo, usuarioExterno);
                    return RedirectToActionPermanent("ProcesoPrestacion", new
                    {
                        codPrestacion = idPresReci
                    });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // Only reached when an exception was caught; the posted model is shown again with the
            // messages.
            return View(modelo);
        }

        #endregion Crear

        #region Proceso

        /// <summary>
        /// Redirecciona a la vista de Proceso de la prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la presatción a consultar su proceso.</param>
        /// <returns>Vista del proceso de la prestación del auxilio en especifico.</returns>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            // Drops anything kept under this TempData key by an earlier request before this view
            // is built.
            TempData.Remove("VALIDACION_MENSAJES");

            ProcesoPrestacionAuxilio modelo = new ProcesoPrestacionAuxilio();
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    // Replaces the empty model; if loading throws, the empty model from above is
                    // rendered.
                    modelo = motor.CargarProcesoAuxilio(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        #endregion Proceso

        #region Consultar 

        /// <summary>
        /// Redirecciona a la vista de la Solicitud de la prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación a consultar.</param>
        /// <returns>Vista de la solicitud de la prestación del auxilio en especifico.</returns>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            TempData.Remove("VALIDACION_MENSAJES");

            SolicitudAuxilio_M modelo = new SolicitudAuxilio_M();
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    // The lists are needed because this action reuses the Solicitud view.
                    CargarListas();
                    modelo = motor.CargarSolicitudAuxilio(codPrestacion);
                    // Zero process code and all flags false make the shared Solicitud view
                    // read-only for this lookup.
                    modelo.Prestacion.CodProcesoPrestacion = 0;
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = false;
                    modelo.PuedeAdjuntar = false;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View("Solicitud", modelo);
        }

        #endregion Consultar

        #region Solicitud

        /// <summary>
        /// Redirecciona a la vista de la Solicitud de la prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación que pertenece a la solicitud.</param>
        /// <param name="codProcesoPrestacion">Código del proceso de la prestación.</param>
        /// <returns>Vista de la solicitud de la prestación del auxilio en especifico.</returns>
        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion, decimal codProcesoPrestacion)
        {
            TempData.Remove("VALIDACION_MENSAJES");

            SolicitudAuxilio_M modelo = new SolicitudAuxilio_M();
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    CargarListas();

                    using(PrestacionInfoPrc motorPrestacionInfo = new PrestacionInfoPrc(Motor))
                    {
                        // Runs before CargarSolicitudAuxilio so the request at the next step is
                        // read after the reload; moving it below would render what was stored
                        // before the reload.
                        motorPrestacionInfo.RecargarPrestacionInfoXCodProcesoAux(codPrestacion);
                    }

                    modelo = motor.CargarSolicitudAuxilio(codPrestacion);
                    // The process code comes from the route, not from the loaded request.
                    modelo.Prestacion.CodProcesoPrestacion = codProcesoPrestacion;
                    modelo.PuedeDesistir = false;
                    // Edit and attach permissions depend only on the request's state code;
                    // desistance is never offered from this view.
                    modelo.PuedeEditar = motor.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.PuedeAdjuntar = motor.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);
                    // True only when the subtype is in ListaDocenteFallecido.
                    ViewBag.EsFallecido = TipoPrestacionAuxilioEnum.ListaDocenteFallecido().Contains(modelo.Auxilio.CodSubTipoPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Gestiona el envio del formulario de la solicitud.
        /// </summary>
        /// <param name="modelo">Modelo con la información de la solicitud.</param>
        /// <returns>Vista de crear con los resultados de la operación.</returns>
        [HttpPost]
        public ActionResult Solicitud(SolicitudAuxilio_M modelo)
        {
            TempData.Remove("VALIDACION_MENSAJES");

            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    CargarListas();
                    // Flags and EsFallecido are set before ActualizarSolicitud so that, if saving
                    // throws, the form shown again from the posted model still has them. The
                    // posted flag values are never used; they are always recomputed from the
                    // posted state code.
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = motor.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.PuedeAdjuntar = motor.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);
                    ViewBag.EsFallecido = TipoPrestacionAuxilioEnum.ListaDocenteFallecido().Contains(modelo.Auxilio.CodSubTipoPrestacion);

                    motor.ActualizarSolicitud(modelo);

                    // Reached only when ActualizarSolicitud returns without throwing.
                    return RedirectToActionPermanent("ProcesoPrestacion", new
                    {
                        codPrestacion = modelo.Prestacion.CodPrestacion
                    });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Carga los beneficiarios asociados a auxilio/prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación asociada.</param>
        /// <returns>Vista parcial con los beneficiarios asociados al auxilio/prestación en especifico.</returns>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            // An empty list is rendered when loading fails, with the error text in
            // ViewBag.MensajeError instead of the shared message handling.
            List<AuxilioBeneficiario_L> modelos = new List<AuxilioBeneficiario_L>();
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    modelos = motor.CargarBeneficiarios(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("Error cargando los beneficiarios: {0}", ex.Message);
            }

            return PartialView("_ListaBeneficiario", modelos);
        }

        /// <summary>
        /// Redirecciona a la vista para adicionar un beneficiario.
        /// </summary>
        /// <param name="codAuxilioBeneficiario">Código del beneficiario si es actualización, sino si es nuevo.</param>
        /// <returns>Vista para editar el beneficiario nuevo si se encuentra en nulo dicho parametro.</returns>
        public ActionResult AdicionarBeneficiario(decimal? codAuxilioBeneficiario = null)
        {
            AuxilioBeneficiario_M modelo = new AuxilioBeneficiario_M();
            // A null code means a new beneficiary and keeps the empty model. This action has no
            // catch, so errors from loading the beneficiary or the lists reach the framework.
            if (codAuxilioBeneficiario.HasValue)
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    modelo = motor.CargaBeneficiario(codAuxilioBeneficiario.Value);
                }
            }

            // Loaded on both paths because the partial needs the lists whether it is creating or
            // editing.
            CargarListas();

            return PartialView("_Beneficiario", modelo);
        }

        /// <summary>
        /// Gestiona el envio del formulario de Guardar el beneficiario.
        /// </summary>
        /// <param name="modelo">Modelo con la información a guardar.</param>
        /// <returns>Json con los resultados de la operación de guardar la informacion del beneficiario actual.</returns>
        [HttpPost]
        public JsonResult GuardarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    motor.GuardarBeneficiario(modelo);
                }

                // Clients read success as 1 or 0; on 0, msg holds the exception message.
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, msg = ex.Message });
            }
        }

        /// <summary>
        /// Elimina el beneficiario seleccionado.
        /// </summary>
        /// <param name="codBeneficiario">Código del beneficiario a eliminar.</param>
        /// <returns>Json con los resultados de la eliminación.</returns>
        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    motor.EliminarBeneficiario(codBeneficiario);
                }

                return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Calcula la edad en años, meses y días de una fecha de nacimiento.
        /// </summary>
        /// <param name="fechaNacimiento">Fecha de nacimiento.</param>
        /// <param name="fechaComparar">Fecha de comparación, opcional.</param>
        /// <returns>Json con la edad de la persona.</returns>
        [HttpGet]
        public ActionResult CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            try
            {
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    // An empty fechaComparar is passed through unchanged; the process class
                    // decides what it means. msg holds the age text on success and the error text
                    // on failure, so callers must check success first.
                    string edad = motor.CalcularEdad(fechaNacimiento, fechaComparar);
                    return Json(new { success = 1, msg = edad }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Filtra la lista de Sub tipo de la prestación a partir del tipo de la presentación seleccionada.
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación seleccionada.</param>
        /// <returns>Json con los datos de la lista de Sub tipo de la prestación.</returns>
        [HttpGet]
        public ActionResult FiltrarListaSubTipoPrestacion(decimal codTipoPrestacion)
        {
            // Fills ViewBag.ListaSubTipoPrestacion with a select item and no "all" item, then
            // serializes that same entry.
            CargarListaSubTipoPrestacion(codTipoPrestacion, false, true);
            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Filtra la lista de Sub tipo de la prestación a partir del tipo de la presentación seleccionada.
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de la prestación seleccionada.</param>
        /// <returns>Json con los datos de la lista de Sub tipo de la prestación.</returns>
        [HttpGet]
        public ActionResult FiltrarListaSubTipoPrestacion2(decimal codTipoPrestacion)
        {
            // Same entry as FiltrarListaSubTipoPrestacion, but filled by the variant that also
            // passes the TIPOPRESTAUX code.
            CargarListaSubTipoPrestacion2(codTipoPrestacion, false, true);
            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Filtra la lista de banco a partir del tipo de pago seleccionado.
        /// </summary>
        /// <param name="codTipoPago">Código del tipo de pago seleccionado.</param>
        /// <returns>Json con los datos de la lista de Banco.</returns>
        [HttpGet]
        public ActionResult FiltrarListaBanco(decimal codTipoPago = 0)
        {
            CargarListaBanco(codTipoPago);
            // The key ListaListaBanco must match the one written in CargarListaBanco.
            return Json(ViewBag.ListaListaBanco, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Filtra la lista de tipo de cuenta a partir del tipo de pago seleccionado.
        /// </summary>
        /// <param name="codTipoPago">Código del tipo de pago seleccionado.</param>
        /// <returns>Json con los datos de la lista de Tipo de cuenta.</returns>
        [HttpGet]
        public ActionResult FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            CargarListaTipoCuenta(codTipoPago);
            // The key ListaTipoCuenta must match the one written in CargarListaTipoCuenta.
            return Json(ViewBag.ListaTipoCuenta, JsonRequestBehavior.AllowGet);
        }

        #endregion Solicitud  
        
        #region Desistir 

        /// <summary>
        /// Redirecciona a la vista de la Desistir la prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación a desistir.</param>
        /// <returns>Vista de desistir de la prestación del auxilio en especifico.</returns>
        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            Desistimiento_M modelo = new Desistimiento_M();
            try
            {
                // Loaded before the process call so the reason list exists even if loading the
                // desistance fails.
                CargarListaMotivoDesistimiento(false, true);
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    modelo = motor.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Gestiona el envio del formulario de desistimiento.
        /// </summary>
        /// <param name="modelo">Modelo con la información.</param>
        /// <returns>Vista de desistir con los resultados de la operación.</returns>
        [HttpPost]
        public ActionResult Desistir(Desistimiento_M modelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    // The certificate user is the default author of the desistance.
                    modelo.UsuarioDesiste = Motor.Certificado.Usuario;

                    // The certificate user set above is replaced by the external user's document
                    // number only when the session flag is true. With the flag true,
                    // Session["UsuarioExterno"] must also be present; a missing entry fails on the
                    // next line and ends in the general catch with the form shown again.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        UsuarioExterno_MH usuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"];
                        modelo.UsuarioDesiste = usuarioExterno.NUMERODOCUMENTO;
                    }
                    motor.Desistir(modelo);
                    return RedirectToActionPermanent("ProcesoPrestacion", new
                    {
                        codPrestacion = modelo.CodPrestacion
                    });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Excepcion_No_Controlada);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        #endregion Desistir 

        /// <summary>
        /// Obtiene la prestación reconocida e información basica asociada.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación a buscar.</param>
        /// <returns>Json con los resultados.</returns>
        public JsonResult CargarPrestacionReconocida(decimal codPrestacion)
        {
            try
            {
                PrestacionReconocidaXAuxilio modelo = new PrestacionReconocidaXAuxilio();
                using (AuxiliosPrc motor = new AuxiliosPrc(Motor))
                {
                    modelo = motor.CargarPrestacionReconocida(codPrestacion);
                }
                // FechaRadicado.Value throws InvalidOperationException when the date is null; the
                // catch below turns that into success = 0 with the exception message.
                // ToShortDateString formats with the current culture.
                return Json(new { success = 1, TipoPrestacion = modelo.TipoPrestacion, NumRadicado = modelo.NumRadicado, FechaRadicado = modelo.FechaRadicado.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Listas Desplegables

        /// <summary>
        /// Carga los datos de las listas desplegables solicitud.
        /// </summary>
        private void CargarListas()
        {
            // Each loader writes its own ViewBag key, so the order here does not matter. Bank and
            // account type use the default pay type 0: banks get the NOT IN condition and account
            // types get no condition.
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
        /// Carga los datos de las listas desplegables del filtro.
        /// </summary>
        private void CargarListasFiltro()
        {
            // Both filter lists include the "all" item.
            CargarListaTipoPrestacion(true);
            CargarListaTipoTramite(true);
        }

        /// <summary>
        /// Carga la lista de tipo de documento.
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // Stays empty when the alias PREAUXTIPDOC under PREAUXCONF is blank or whitespace;
                // otherwise the alias value is passed as read.
                var lstLiquidaLegalNomina = "";
                using (AuxiliosPrc motorAuxiliosPrc = new AuxiliosPrc(Motor))
                {
                    string tipoDocAux = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXTIPDOC");

                    if (!string.IsNullOrWhiteSpace(tipoDocAux))
                        lstLiquidaLegalNomina = tipoDocAux;
                }

                var modelo = motor.CargarListaTipoDocumento(lstLiquidaLegalNomina, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(modelo.DataSource);

                // The overload without the condition fills ListaTipoDocumentoTodos, kept apart
                // from the list filtered by the alias.
                var modeloTodos = motor.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumentoTodos = DataSourceASelectList(modeloTodos.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo de persona.
        /// </summary>
        private void CargarListaTipoPersona()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaTipoPersona(false, true, false);
                ViewBag.ListaTipoPersona = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de parentescos filtros.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // Stays empty when the alias PREAUXLISPAR is blank or whitespace; otherwise the
                // alias value is passed as read.
                var lstLiquidaLegalNomina = "";
                using (AuxiliosPrc motorAuxiliosPrc = new AuxiliosPrc(Motor))
                {
                    string lsparent = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLISPAR");

                    if (!string.IsNullOrWhiteSpace(lsparent))
                        lstLiquidaLegalNomina = lsparent;
                }

                var modelo = motor.CargarListaTipoParentescoFiltro(lstLiquidaLegalNomina, false, true, false);
                ViewBag.ListaTipoParentesco = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de todos los parentescos.
        /// </summary>
        private void CargarListaParentescoTodos()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaTipoParentesco(false, true, false);
                ViewBag.ListaTipoParentescoTodos = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de bancos.
        /// </summary>
        /// <param name="codTipoPago">Código del tipo de pago seleccionado.</param>
        private void CargarListaBanco(decimal codTipoPago = 0)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // codTipoPago picks the alias and the operator: 1 reads PREAUXLIBACO with IN, 2
                // reads PREAUXLIBAVE with IN, and any other value, including the default 0 used by
                // CargarListas, reads PREAUXLIBAOM with NOT IN. For example, alias "7,12" with
                // codTipoPago 1 gives "CODBANCO IN (7,12)". A blank alias leaves the condition
                // empty whatever the pay type.
                var lstLiquidaLegalNomina = string.Empty;
                using (AuxiliosPrc motorAuxiliosPrc = new AuxiliosPrc(Motor))
                {
                    if (codTipoPago == 1)
                    {
                        string valAux = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBACO");
                        if (!string.IsNullOrWhiteSpace(valAux))
                            lstLiquidaLegalNomina = string.Format("CODBANCO IN ({0})",valAux);
                    }
                    else if (codTipoPago == 2)
                    {
                        string valAux = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAVE");
                        if (!string.IsNullOrWhiteSpace(valAux))
                            lstLiquidaLegalNomina = string.Format("CODBANCO IN ({0})", valAux);
                    }
                    else
                    {
                        string valAux = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAOM");
                        if (!string.IsNullOrWhiteSpace(valAux))
                            lstLiquidaLegalNomina = string.Format("CODBANCO NOT IN ({0})", valAux);
                    }
                }

                var modelo = motor.CargarListaBancoFiltro(lstLiquidaLegalNomina, false, true, false);
                ViewBag.ListaListaBanco = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo cuenta.
        /// </summary>
        /// <param name="codTipoPago">Código del tipo de pago seleccionado.</param>
        private void CargarListaTipoCuenta(decimal codTipoPago = 0)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var lstLiquidaLegalNomina = string.Empty;
                using (AuxiliosPrc motorAuxiliosPrc = new AuxiliosPrc(Motor))
                {
                    // Only pay types 1 and 2 build a condition, from PREAUXLITCCO and
                    // PREAUXLITCVE; every other value, including the default 0, passes an empty
                    // condition.
                    if (codTipoPago == 1)
                    {
                        string fltTipoCuenta = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCCO");
                        if (!string.IsNullOrWhiteSpace(fltTipoCuenta))
                            lstLiquidaLegalNomina = string.Format("CODCUENTATIPO IN ({0})", fltTipoCuenta);
                    }
                    else if (codTipoPago == 2)
                    {
                        string fltTipoCuenta = motorAuxiliosPrc.CargarDatosAlias("PREAUXCONF", "PREAUXLITCVE");
                        if (!string.IsNullOrWhiteSpace(fltTipoCuenta))
                            lstLiquidaLegalNomina = string.Format("CODCUENTATIPO IN ({0})", fltTipoCuenta);
                    }
                    else
                    {
                        lstLiquidaLegalNomina = string.Empty;
                    }
                }

                var modelo = motor.CargarListaTipoCuentaFiltro(lstLiquidaLegalNomina, false, true, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de causa de fallecimiento.
        /// </summary>
        private void CargarListaCausaFallecimiento()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaCausaFallecimiento(true, false, false);
                ViewBag.ListaCausaFallecimiento = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo de prestación.
        /// </summary>
        private void CargarListaTipoPrestacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaTipoPrestacionAuxilios(-1, "", agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaTipoPrestacion = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de sub tipo de la prestación.
        /// </summary>
        private void CargarListaSubTipoPrestacion(decimal codTipoPrestacion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // The list call takes "S" for external users and "N" otherwise, read from the same
                // session flag used by the actions.
                string esUsuarioExterno = "N";
                if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                {
                    esUsuarioExterno = "S";
                }

                var modelo = motor.CargarListaTipoPrestacionAuxilios(codTipoPrestacion, esUsuarioExterno, agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(modelo.DataSource);
            }
        }


        /// <summary>
        /// Carga la lista de sub tipo de la prestación.
        /// </summary>
        private void CargarListaSubTipoPrestacion2(decimal codTipoPrestacion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // TIPOPRESTAUX falls back to "0" when not configured. decimal.Parse uses the
                // current culture and throws FormatException on a non-numeric value, and
                // FiltrarListaSubTipoPrestacion2 has no catch, so that error reaches the
                // framework.
                string codigo = Motor.LeerConfiguracion2("TIPOPRESTAUX", "0");
                string esUsuarioExterno = "N";
                if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                {
                    esUsuarioExterno = "S";
                }

                var modelo = motor.CargarListaTipoPrestacionAuxilios(codTipoPrestacion, esUsuarioExterno, agregarItemTodo, agregarItemSeleccionar, false, decimal.Parse(codigo));
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo de tramite.
        /// </summary>
        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaTipoTramiteAux(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaTipoTramite = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo de motivo de desistimiento.
        /// </summary>
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de pensiones reconocidas.
        /// </summary>
        private void CargarListaPensionesReconocidas()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                // The list is loaded for the employee of the current controller, passed as text.
                var modelo = motor.CargarListaPensionesReconocidas(this.CodEmpleado.ToString(), false, true, false);
                ViewBag.ListaPensionesReconocidas = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Carga la lista de tipo de pago.
        /// </summary>
        private void CargarListaTipoPago()
        {
            using (var motor = new ClasesGeneralesPrc(Motor))
            {
                var modelo = motor.CargarListaTipoPago(false, true, false);
                ViewBag.ListaTipoPago = DataSourceASelectList(modelo.DataSource);
            }
        }

        /// <summary>
        /// Redirecciona a la vista parcial para buscar los datos de la ciudad.
        /// </summary>
        /// <param name="CampoCodigo">Campo código</param>
        /// <param name="Codigo">Código</param>
        /// <param name="CampoDescripcion">Campo descripción</param>
        /// <param name="Descripcion">Descripción</param>
        /// <param name="CampoEtiqueta">Campo etiqueta</param>
        /// <param name="EsRequerido">Si es requerido.</param>
        /// <param name="SoloLetras">Si solo pueden ser ingresadas letras.</param>
        /// <param name="TextoSoloLetras">Texto de solo letras.</param>
        /// <param name="SoloNumeros">Si solo pueden ser ingresados números.</param>
        /// <param name="TextoSoloNumeros">Texto de solo números.</param>
        /// <param name="disabled">Si el campo es habilitado.</param>
        /// <param name="alterClass">Clases para el campo código.</param>
        /// <returns>Vista parcial de búsqueda de la ciudad.</returns>
        public PartialViewResult BuscarCiudadValidaciones(string CampoCodigo = "IdCodigo", string Codigo = "", string CampoDescripcion = "IdDescripcion", string Descripcion = "", string CampoEtiqueta = "Etiqueta", bool EsRequerido = false, bool SoloLetras = false, string TextoSoloLetras = "Texto no valido", bool SoloNumeros = false, string TextoSoloNumeros = "Número no valido", string disabled = "", string alterClass = "")
        {
            // The script is built from the same field names passed to the view, so the names must
            // match the inputs the partial renders.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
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
            // Gives the partial the URL of BuscarCiudadDescripcionValidaciones for the description
            // lookup.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadDescripcionValidaciones");
            return PartialView("BuscarValidaciones");
        }

        /// <summary>
        /// Busca la descripción de la ciudad asociada a un código e imprime el resultado.
        /// </summary>
        /// <param name="Codigo">Código de la ciudad a buscar la descripción.</param>
        /// <returns>Descripción de la ciudad.</returns>
        [HttpPost]
        public ContentResult BuscarCiudadDescripcionValidaciones(string Codigo)
        {
            string res = string.Empty;
            try
            {
                // The qualified name selects the class in EvbeLio.PP.Proceso; the unqualified
                // ClasesGeneralesPrc used elsewhere resolves through this file's usings.
                var oPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                // A blank or whitespace code skips the lookup and returns empty content.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    res = oPrc.ValidarCiudadColombiaExt(Codigo);
            }
            catch 
            {
                // Any failure also returns empty content, so callers cannot tell an unknown code
                // from an error.
                res = string.Empty;
            }
            
            return Content(res);
        }
        #endregion
    }
}
