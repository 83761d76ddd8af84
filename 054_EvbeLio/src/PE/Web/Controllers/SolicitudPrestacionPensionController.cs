/*
 * Serves the pension-request screens and their supporting requests in ASP.NET MVC. The two GET
 * entry points follow process, then pension, then pension type. They redirect to the screen for
 * the type's category, passing an encrypted OP token that marks edit or read-only mode. Each
 * screen action fills ViewBag select lists and loads its view model through
 * SolicitudPrestacionPensionPrc. On POST, the action chooses a branch by which submit-button value
 * arrived, then either defines the pension type or saves and notifies. Smaller actions return
 * partial views or JSON for beneficiaries, private-fund history, city lookup and validations; most
 * of them turn exceptions into JSON fields, ViewBag text or view messages.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Web;
using EvbeLio.PP.Modelo;
using HistoriaFondoPrivado_M = FendaNo.Modelo.PE.HistoriaFondoPrivado_M;
using MotivoInvalidez = FendaNo.Modelo.PE.TO.MotivoInvalidez_TO;

namespace EvbeLio.PE.Web.Controllers
{

    /// <summary>
    /// Motor, Mensajes, MostrarMensajes, CodEmpleado, CodRegimenPension and the list helpers are
    /// inherited members, not declared here. The class holds no fields of its own, so every action
    /// creates and disposes its own process objects inside using blocks.
    /// </summary>
    public class SolicitudPrestacionPensionController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Follows process, then pension, then type, and redirects to the screen for
        /// CODCATEGORIAPENSION with OP set to the encrypted EDITAR token. A category outside the
        /// four cases reaches NotImplementedException, which nothing in this action catches.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudPensionIndex(decimal codProcesoPension)
        {
            using (var procesoPension = new ProcesoPrestacionPensionPrc(Motor))
            using (var pensionPrc = new PrestacionPensionPrc(Motor))
            {
                var proceso = procesoPension.Seleccionar(codProcesoPension);

                //Cargar pension
                var prestacionPension = pensionPrc.SeleccionarPrestacionPension(proceso.CODPRESTACION);
                var tipo = pensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);

                // The token is computed again on every request, and each target action compares OP
                // with a fresh Encriptar("EDITAR"). Edit mode therefore depends on Encriptar
                // returning the same text for the same input.
                var accion = Motor.Seguridad.Encriptar("EDITAR");
                switch (tipo.CODCATEGORIAPENSION)
                {
                    case (decimal)EnumCategoriaPension.Vejez:
                        // The anonymous property name codProcesoPension becomes the route value of
                        // the same name, which binds to the target action's parameter. Renaming
                        // either side breaks the binding.
                        return RedirectToAction("SolicitudPension", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Muerte:
                        return RedirectToAction("SolicitudPensionFallecido", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Invalidez:
                        return RedirectToAction("SolicitudPensionInvalidez", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Ajuste:
                        return RedirectToAction("SolicitudPensionAjuste", new { codProcesoPension, OP = accion });
                }
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Uses the same dispatch as SolicitudPensionIndex but starts from a pension code. The
        /// process opened is the one with the highest CODPROCESOPRESTACIONPENSION; for processes
        /// 12, 30 and 17 it is 30. OP carries the CONSULTAR token.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            using (var procesoPension = new ProcesoPrestacionPensionPrc(Motor))
            using (var pensionPrc = new PrestacionPensionPrc(Motor))
            {
                var procesos = procesoPension.SeleccionarProcesoPrestacion(codPrestacion);
                var codProcesoPension = procesos.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;

                //Cargar pension
                var prestacionPension = pensionPrc.SeleccionarPrestacionPension(codPrestacion);
                var tipo = pensionPrc.SeleccionarTipoPension(prestacionPension.CODTIPOPENSION);

                // Any OP other than the encrypted EDITAR leaves EsEditar false in the target
                // action, so the CONSULTAR token opens the screen read-only.
                var accion = Motor.Seguridad.Encriptar("CONSULTAR");
                switch (tipo.CODCATEGORIAPENSION)
                {
                    case (decimal)EnumCategoriaPension.Vejez:
                        return RedirectToAction("SolicitudPension", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Muerte:
                        return RedirectToAction("SolicitudPensionFallecido", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Invalidez:
                        return RedirectToAction("SolicitudPensionInvalidez", new { codProcesoPension, OP = accion });
                    case (decimal)EnumCategoriaPension.Ajuste:
                        return RedirectToAction("SolicitudPensionAjuste", new { codProcesoPension, OP = accion });
                }
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Old-age screen. The lists are loaded before the model, so if loading the model fails the
        /// empty model built first is returned together with the error messages.
        /// </summary>
        public ActionResult SolicitudPension(decimal codProcesoPension, string OP)
        {
            SolicitudPrestacionPensionViewModel modelo = new SolicitudPrestacionPensionViewModel();

            try
            {
                // CargarListas also removes VALIDACION_MENSAJES from TempData before this render.
                CargarListas();
                CargarListaTipoPension((decimal)EnumCategoriaPension.Vejez);
                using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                {
                    modelo = prestacion.CargarSolicitudPension(codProcesoPension);
                    // EsEditar is true only when OP equals the encrypted EDITAR; a null, missing
                    // or CONSULTAR value gives false.
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP ? true : false;
                }

            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries a business message that is queued in Mensajes and
                // shown. Any other exception is handed whole to MostrarMensajes. Either way the
                // view is still returned.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// The button parameters are checked in the order definir, definirEmp, aceptar, and only
        /// the first non-blank one acts. If none is set, "Acción desconocida" is raised. Every
        /// branch first runs CargarSolicitudPension on the posted model before acting on it.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                // ViewBag does not survive the round trip, and this action re-renders the view
                // after the define branches and after errors, so the lists must be filled again.
                CargarListas();
                CargarListaTipoPension((decimal)EnumCategoriaPension.Vejez);
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        // After the type is defined, control falls through to
                        // View(solicitudPrestacionPension), which re-renders the screen with the
                        // changed model.
                        prestacion.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                    }
                }

                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);

                        // PREPEN_TO_PENPER holds comma-separated pension-type codes, with "0" as
                        // the default. Entries that fail decimal.TryParse are dropped, so "5,x, 7"
                        // yields [5, 7].
                        var listaTipoPensionConfigurados = Motor.LeerConfiguracion2EF("PREPEN_TO_PENPER", "0")
                            .Split(new[] { ',' })
                            .Select(x => { decimal decimalTry; return decimal.TryParse(x, out decimalTry) ? (decimal?)decimalTry : null; })
                            .Where(x => x.HasValue)
                            .Select(x => x.Value).ToList();

                        // The employee-chosen type is checked only when it has a value, while
                        // CodTipoPension is always checked. Both must be in the configured list
                        // before the save runs, and either failure shows the same configured
                        // message.
                        if (solicitudPrestacionPension.CodTipoPensionElegidaEmp.HasValue && !listaTipoPensionConfigurados.Contains(solicitudPrestacionPension.CodTipoPensionElegidaEmp.Value))
                            throw new ApplicationException(Motor.LeerMensajePrestacion("PREPEN_TO_PENPER", "No está configurado el mensaje PREPEN_TO_PENPER"));

                        if (!listaTipoPensionConfigurados.Contains(solicitudPrestacionPension.CodTipoPension))
                            throw new ApplicationException(Motor.LeerMensajePrestacion("PREPEN_TO_PENPER", "No está configurado el mensaje PREPEN_TO_PENPER"));

                        // The save runs first, then the mail. If EnviarCorreoNotificacion throws,
                        // the save has already happened and the view is re-rendered with the
                        // error. On success, a permanent (301) redirect goes to the process screen
                        // for the pension.
                        prestacion.GuardarSolicitudPrestacionPension(solicitudPrestacionPension,false);
                        prestacion.EnviarCorreoNotificacion(solicitudPrestacionPension.CodPrestacion);
                        return RedirectToActionPermanent("ProcesoPrestacionPension", "ProcesoPrestacionPension", new { codprestacion = solicitudPrestacionPension.CodPrestacion });
                    }
                }
                else
                    throw new ApplicationException("Acción desconocida");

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
            // Reached after the two define branches or after a caught exception. The posted model,
            // as changed by the process calls, is rendered again.
            return View(solicitudPrestacionPension);
        }

        /// <summary>
        /// Death-category screen. It differs from the old-age GET only in also loading the
        /// private-fund list, in the category used to filter pension types, and in loading through
        /// CargarSolicitudPensionFallecido.
        /// </summary>
        public ActionResult SolicitudPensionFallecido(decimal codProcesoPension, string OP)
        {
            SolicitudPrestacionPensionViewModel modelo = new SolicitudPrestacionPensionViewModel();
            try
            {
                CargarListas();
                CargarListaFondoPrivado(true);
                CargarListaTipoPension((decimal)EnumCategoriaPension.Muerte);
                using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                {
                    modelo = prestacion.CargarSolicitudPensionFallecido(codProcesoPension);
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP ? true : false;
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
            return View(modelo);
        }

        /// <summary>
        /// Uses the same button dispatch as the old-age POST. However, aceptar saves here without
        /// the PREPEN_TO_PENPER check, and every branch reloads through CargarSolicitudPension
        /// rather than the death-specific loader.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPensionFallecido(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                CargarListas();
                CargarListaFondoPrivado(true);
                CargarListaTipoPension((decimal)EnumCategoriaPension.Muerte);
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.GuardarSolicitudPrestacionPension(solicitudPrestacionPension,false);
                        prestacion.EnviarCorreoNotificacion(solicitudPrestacionPension.CodPrestacion);
                        return RedirectToActionPermanent("ProcesoPrestacionPension", "ProcesoPrestacionPension", new { codprestacion = solicitudPrestacionPension.CodPrestacion });
                    }
                }
                else
                    throw new ApplicationException("Acción desconocida");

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
            return View(solicitudPrestacionPension);
        }

        /// <summary>
        /// Disability screen. CargarListas also fills ViewBag.MotivoInvalidez, and the pension
        /// types are filtered by the Invalidez category.
        /// </summary>
        public ActionResult SolicitudPensionInvalidez(decimal codProcesoPension, string OP)
        {
            SolicitudPrestacionPensionViewModel modelo = new SolicitudPrestacionPensionViewModel();
            try
            {
                CargarListas();
                CargarListaTipoPension((decimal)EnumCategoriaPension.Invalidez);
                using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                {
                    modelo = prestacion.CargarSolicitudPensionInvalidez(codProcesoPension);
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP ? true : false;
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
            return View(modelo);
        }

        /// <summary>
        /// Uses the same dispatch as the death-category POST, with no configured-type check before
        /// saving.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPensionInvalidez(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string definir, string aceptar, string definirEmp)
        {
            try
            {
                CargarListas();
                CargarListaTipoPension((decimal)EnumCategoriaPension.Invalidez);
                if (!string.IsNullOrWhiteSpace(definir))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.DefinirTipoPension(solicitudPrestacionPension, CodEmpleado);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(definirEmp))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.DefinirTipoPensionElegida(solicitudPrestacionPension, CodEmpleado);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(aceptar))
                {
                    using (var prestacion = new SolicitudPrestacionPensionPrc(Motor))
                    {
                        prestacion.CargarSolicitudPension(solicitudPrestacionPension);
                        prestacion.GuardarSolicitudPrestacionPension(solicitudPrestacionPension,false);
                        prestacion.EnviarCorreoNotificacion(solicitudPrestacionPension.CodPrestacion);
                        return RedirectToActionPermanent("ProcesoPrestacionPension", "ProcesoPrestacionPension", new { codprestacion = solicitudPrestacionPension.CodPrestacion });
                    }
                }
                else
                    throw new ApplicationException("Acción desconocida");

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
            return View(solicitudPrestacionPension);
        }

        /// <summary>
        /// Returns the beneficiary grid partial and fills the dropdown lists its row editors use.
        /// On any failure the error text goes to ViewBag.MensajeError, and the partial still
        /// renders with the list as loaded so far, which is empty if the failure came before
        /// CargarPensionBeneficiarios.
        /// </summary>
        public ActionResult CargarPensionBeneficiarios(decimal codPrestacion)
        {
            List<PensionBeneficiario_M> modelo = new List<PensionBeneficiario_M>();
            try
            {
                using (var prestacionPrc = new SolicitudPrestacionPensionPrc(Motor))
                using (var prestPrc = new PrestacionPensionPrc(Motor))
                {
                    var prestacion = prestPrc.SeleccionarPrestacionPension(codPrestacion);
                    // This action loads the unfiltered document-type list, unlike the request
                    // screens.
                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    CargarListaCiudad();
                    modelo = prestacionPrc.CargarPensionBeneficiarios(codPrestacion, false);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }
            return PartialView("_ListaPensionBeneficiario", modelo);
        }

        /// <summary>
        /// On normal return, CantidadError is 1 and Texto holds the age, with any error reported
        /// through the out parameter. On an exception, CantidadError is 0 and only Error is set.
        /// Without JsonRequestBehavior.AllowGet, MVC refuses this JSON response to GET requests.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (var proceso = new PrestacionEconomicaPrc(Motor))
                {
                    string error;
                    string a = proceso.CalcularEdad(fechaNacimiento, out error);
                    return Json(new { CantidadError = 1, Texto = a, Error = error });
                }
            }
            catch (Exception ex)
            {
                return Json(new { CantidadError = 0, Error = ex.Message });
            }
        }

        /// <summary>
        /// Returns an empty beneficiary editor, filled with the same lists that
        /// CargarPensionBeneficiarios loads, so new and existing rows offer the same choices.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            PensionBeneficiario modelo = new PensionBeneficiario();
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad();
            return PartialView("_PensionBeneficiario", modelo);
        }

        /// <summary>
        /// Reports Exito 1 after the save, or Exito 0 with the exception message in MensajeError.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(PensionBeneficiario pensionBeneficiario)
        {
            try
            {
                using (var prestacionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    prestacionPrc.GuardarPensionBeneficiario(pensionBeneficiario);
                }
                return Json(new { Exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message });
            }
        }
        /// <summary>
        /// Looks the beneficiary up before deleting it, so an unknown code returns Exito 0 with a
        /// message naming it, for example "No se encontró el beneficiario con código 15".
        /// </summary>
        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codPensionBeneficiario)
        {
            try
            {
                using (var prestacionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    var pensionBeneficiario = prestacionPrc.SeleccionarPensionBeneficiario(codPensionBeneficiario);
                    if (pensionBeneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codPensionBeneficiario));

                    prestacionPrc.EliminarPensionBeneficiario(codPensionBeneficiario);
                }
                return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Builds the shared Buscar partial for a city field. The defaults target the form fields
        /// CodCiudad and Ciudad. JsBuscar is generated from those field names, and NombreAccion
        /// points the partial at BuscarCiudadExtDescripcion to resolve a typed code into its
        /// description.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad",
            string CampoDescripcion = "Ciudad",
            string CodCiudad = "",
            string Ciudad = "",
            string CampoEtiqueta = "Ciudad",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");

            return PartialView("Buscar");
        }

        /// <summary>
        /// A blank or whitespace code returns empty content without a lookup, and any exception
        /// during the lookup also yields empty content. The caller therefore gets an empty string
        /// in both cases.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string ciudad = String.Empty;
            try
            {
                EvbeLio.PP.Proceso.ClasesGeneralesPrc prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                if (!String.IsNullOrWhiteSpace(Codigo))
                    ciudad = prc.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                ciudad = string.Empty;
            }

            return Content(ciudad);
        }

        /// <summary>
        /// Redirects to the validation screen of the last certification process returned for the
        /// pension's certification. CODCERTIFICACION.Value throws when the pension has no
        /// certification. Nothing here catches exceptions, so failures propagate out of the action.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarCertificado(decimal codPrestacion)
        {
            using (var prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                //buscar pension
                var prestacion = prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                // buscar certificaciones para traer el proceso de certifiacion con el estado actual
                using (var procesoCertificacionPrc = new EvbeLio.PP.Proceso.ProcesoCertificacionPrc(Motor))
                {
                    var certificaciones = procesoCertificacionPrc.SeleccionarProcesoCertificacion(prestacion.CODCERTIFICACION.Value);

                    return Redirect(string.Format("~/PE/ValidacionInformacionPension/Consultar?codProcesoCertificacion={0}", certificaciones.LastOrDefault().CODPROCESOCERTIFICACION));
                }
            }
        }

        /// <summary>
        /// Runs the pension validation with a null factor. Any exception it raises becomes Exito 0
        /// with its message, and a normal return gives Exito 1.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPension)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    decimal? factorPrestacion = null;
                    prestacionPrc.ValidarSolicitud(codPrestacion, codTipoPension, factorPrestacion);
                }
                return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Metodos Cargar Listas a la vista

        /// <summary>
        /// Fills the lists that every request screen shares: bank, account type, the
        /// PREPENTIPDOC-filtered document types, kinship, the five address groups and disability
        /// reasons. Removing VALIDACION_MENSAJES keeps an earlier request's validation messages
        /// from being read on this one.
        /// </summary>
        public void CargarListas()
        {
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaTipoDocumentoMayor(true);
            CargarListaParentesco();
            CargarListaDireccion();
            CargarListaMotivoInvalidez();

            TempData.Remove("VALIDACION_MENSAJES");
        }

        private void CargarListaTipoDocumentoMayor(bool agregarItemSeleccionar = false)
        {
            // The PREPENTIPDOC setting (default "1") is passed to the list query as the
            // document-type filter. This method and CargarListaTipoDocumentoTodos both write
            // ViewBag.ListaTipoDocumento, so whichever runs last sets it.
            string tipDoc = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaTipoDocumento(tipDoc, false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaParentesco()
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaTipoParentescoPension(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaTipoCuenta(agregarItemSeleccionar, false, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            // Banks with CODBANCO 0 are excluded from the dropdown.
            var lista = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = CargarSelectList(lista, "CODBANCO", "BANCO", agregarItemSeleccionar, false, false);
        }

        private void CargarListaCiudad()
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaCiudadColombia(false, true, false);
                ViewBag.ListaCiudad = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaMotivoInvalidez()
        {
            var lista = CargarListaPE<MotivoInvalidez>();
            // Written under ViewBag.MotivoInvalidez, and always with a select item added, whatever
            // the caller's setting.
            ViewBag.MotivoInvalidez = CargarSelectList(lista, "CODMOTIVOINVALIDEZ", "MOTIVOINVALIDEZ", true, false, false);
        }

        /// <summary>
        /// Each request screen passes its own category, so the type dropdown shows only the types
        /// of that category.
        /// </summary>
        private void CargarListaTipoPension(decimal codCategoriaPension)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaTipoPension(codCategoriaPension, false, true, false, false);
                ViewBag.ListaTipoPension = DataSourceASelectList(respuesta.DataSource);
            }
        }

        /// <summary>
        /// Fills the address dropdowns from five nomenclature groups. Each helper opens its own
        /// ClasesGeneralesPrc and makes one query.
        /// </summary>
        private void CargarListaDireccion()
        {
            CargarListaParaDireccion();
            CargarListaLiteral();
            CargarListaPrefijo();
            CargarListaSufijo();
            CargarListaOrientacion();
        }

        private void CargarListaParaDireccion()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc proceso = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                // This condition text selects active rows (Activo='S') of the TIPOVIA group. The
                // helpers below differ only in the group name and in the ViewBag key they write.
                string filtro = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                LsSel respuesta = proceso.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaLiteral()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc proceso = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='LETRA' and Activo='S'";
                LsSel respuesta = proceso.CargarListaDireccionNomenclatura(filtro, false, true, false);
                // A single SelectList instance is stored under three ViewBag keys, so the
                // main-road, secondary-road and prefix letter dropdowns all offer the same LETRA
                // items.
                var lista = DataSourceASelectList(respuesta.DataSource);
                ViewBag.ListaLetraViaPrincipal = lista;
                ViewBag.ListaLetraViaSecundaria = lista;
                ViewBag.ListaLetraPrefijo = lista;
            }
        }

        private void CargarListaPrefijo()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc proceso = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                LsSel respuesta = proceso.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaPrefijo = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaSufijo()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc proceso = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                LsSel respuesta = proceso.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaLetraSufijo = DataSourceASelectList(respuesta.DataSource);
            }
        }

        private void CargarListaOrientacion()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc proceso = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                LsSel respuesta = proceso.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaOrientacion = DataSourceASelectList(respuesta.DataSource);
            }
        }

        #endregion

        #region HISTORIA FONDOSPRIVADOS

        /// <summary>
        /// Returns an empty fund-history editor with the private-fund dropdown filled.
        /// </summary>
        public ActionResult AdicionarHistoriaFondoPrivado()
        {
            HistoriaFondoPrivado_M modelo = new HistoriaFondoPrivado_M();
            CargarListaFondoPrivado(true);
            return PartialView("_HistoriaFondoPrivado", modelo);
        }

        /// <summary>
        /// Rejects the row with "Fondo no válido." when its fund is in the CODFONPRIVADO list and
        /// the current CodRegimenPension is in the LEY33DE1985 list (default "202"). For example, a
        /// fund listed in CODFONPRIVADO with regime 202 under the default is refused. Otherwise the
        /// row is saved with the pension's FECHACORTE and CODTIPOPENSION.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaFondoPrivado_M modelo)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    CargarListaFondoPrivado(true);


                    decimal[] FondosPrivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO");
                    decimal[] FondosPublicosDefecto = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");

                    if (FondosPrivados.Contains(modelo.CodFondoPrivado) && CodRegimenPension != null && FondosPublicosDefecto.Contains(CodRegimenPension ?? 0))
                        throw new ApplicationException("Fondo no válido.");

                    var prestacion = prestacionPrc.SeleccionarPrestacionPension(modelo.CodPrestacion);

                    prestacionPrc.GuardarHistoriaFondoPrivado(modelo, prestacion.FECHACORTE , prestacion.CODTIPOPENSION, false);
                }
                return Json(new { Exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Returns the fund-history grid. Along the way it recomputes the total private days,
        /// stores them on the pension through ActualizarPensionDiasFondosPrivados, and places a
        /// rounded week total in ViewBag.TotalSemanas.
        /// </summary>
        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion)
        {
            List<HistoriaFondoPrivado_M> modelo = new List<HistoriaFondoPrivado_M>();
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    modelo = prestacionPrc.CargarHistoriaFondosPrivados(codPrestacion);

                    // totalDiasPrivados stays null when there are no rows, so null is what gets
                    // stored. The week total starts at zero, so the grid shows "0".
                    decimal? totalDiasPrivados = null, totalSemanasPrivados = decimal.Zero;
                    if (modelo.Any())
                    {
                        decimal[] FondosPublicosDefecto = prestacionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                        decimal[] FondosPrivados = prestacionPrc.ObtenerArrayDecimal("CODFONPRIVADO");
                        var FondosColombia = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                        // For a regime in the LEY33DE1985 list, private-fund rows are removed
                        // before normalizing and summing. Those rows then count toward neither
                        // total and are not shown in the grid.
                        if (CodRegimenPension != null && FondosPublicosDefecto.Contains(CodRegimenPension ?? 0))
                            modelo = modelo.FindAll(x => !FondosPrivados.Contains(x.CodFondoPrivado));

                        var prestacion = prestacionPrc.SeleccionarPrestacionPension(codPrestacion);
                        // The day total is taken from the rows normalized against FECHACORTE,
                        // while the week loop below reads the un-normalized rows, so the two
                        // totals can disagree.
                        List<HistoriaFondoPrivado_M> lista = prestacionPrc.CargarHistoriaFondosNormalizadas(modelo, prestacion.FECHACORTE);

                        totalDiasPrivados = lista.Sum(a => a.Dias);
                        foreach (var fondoPensiones in modelo)
                        {
                            // For funds in FondosColombia the stored Semanas is used; for all
                            // other funds Dias / 7 is added unrounded. For example, rows with
                            // Semanas 10 (listed fund) and Dias 365 (other fund) give 10 +
                            // 52.142857… = 62.142857….
                            if (FondosColombia.Contains(fondoPensiones.CodFondoPrivado))
                                totalSemanasPrivados += fondoPensiones.Semanas;
                            else
                            {
                                totalSemanasPrivados += fondoPensiones.Dias / 7;
                                // the kept HistoriaFondoPrivado_M derives Semanas from Dias (Round(Dias / 7, 2)): fondoPensiones.Semanas = decimal.Round(fondoPensiones.Dias / 7, 2);
                            }
                        }
                        // Stores the normalized day total that ObtenerTotalSemanas later reads.
                        prestacionPrc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDiasPrivados);
                    }
                    else
                        prestacionPrc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDiasPrivados);
                    // The total is rounded to two decimals and then formatted with "#0", which
                    // rounds to a whole number. For example, 62.142857 becomes 62.14 and displays
                    // as "62", while 62.5 would display as "63".
                    ViewBag.TotalSemanas = decimal.Round(totalSemanasPrivados ?? 0, 2).ToString("#0");
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando la historia de fondos privados: " + ex.Message;
            }
            return PartialView("_ListaHistoriaFondosPrivados", modelo);
        }

        /// <summary>
        /// Reads the TOTALDIASPRIVADOS value stored by CargarHistoriaFondosPrivados, treating null
        /// as 0, and converts days to weeks. For example, 400 days gives 57.14, shown as "57". This
        /// is the normalized day total, not the week sum shown in the grid. On error the JSON
        /// carries Exito and MensajeError instead of TotalSemanas.
        /// </summary>
        public JsonResult ObtenerTotalSemanas(decimal codPrestacion)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    decimal dias = prestacionPrc.SeleccionarPrestacionPension(codPrestacion).TOTALDIASPRIVADOS ?? 0;
                    decimal semanas =  decimal.Round(dias / 7, 2);
                    return Json(new { TotalSemanas = semanas.ToString("#0") }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Accepts only POST requests carrying a valid anti-forgery token, and deletes without
        /// first looking the row up.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    prestacionPrc.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
                }
                return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaFondoPrivado, which the death-category screen and the fund-history
        /// editor read.
        /// </summary>
        private void CargarListaFondoPrivado(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel respuesta = proceso.CargarListaFondoPrivado(agregarItemSeleccionar, false, false);
                ViewBag.ListaFondoPrivado = DataSourceASelectList(respuesta.DataSource);
            }
        }

        /// <summary>
        /// Passes the string value through as received and reports Exito 1 or 0.
        /// </summary>
        public JsonResult TieneHijoConDiscapacidad(decimal codPrestacion, string tieneHijoConDiscapacidad)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    prestacionPrc.ActualizarTieneHijoConDiscapacidad(codPrestacion, tieneHijoConDiscapacidad);
                }
                return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Here Exito 1 means a warning message exists and Exito 0 means there is none. The catch
        /// also returns Exito 0 but with MensajeError set, so callers must check MensajeError
        /// rather than Exito alone.
        /// </summary>
        public JsonResult ValidarDiasIncapacidad(decimal porcentaje)
        {
            string mensaje = string.Empty;
            try
            {
                using (var prestacionPrc = new PrestacionPensionPrc(Motor))
                {
                    mensaje = prestacionPrc.ValidarDiasIncapacidad(porcentaje);
                }
                if (!string.IsNullOrEmpty(mensaje))
                    return Json(new { Exito = 1, MensajeError = mensaje }, JsonRequestBehavior.AllowGet);
                return Json(new { Exito = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The check runs only when PREPEN_VALTIPOPENINV is exactly "S". A code missing from the
        /// PREPEN_TIPOPENINV list, which falls back to its default list, returns the VALTIPOPENINV
        /// message with Exito 1. With the check off or the code present, the result is Exito 0 and
        /// no message.
        /// </summary>
        public JsonResult ValidarTipoPrestacion(decimal codTipoPrestacion)
        {
            string mensaje = string.Empty;
            try
            {
                if(Motor.LeerConfiguracion2EF("PREPEN_VALTIPOPENINV", "N") == "S")
                {
                    var listaTipopension = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREPEN_TIPOPENINV", "92,10,11");
                    if (!listaTipopension.Contains(codTipoPrestacion))
                    {
                        mensaje = ObtenerMensaje("VALTIPOPENINV");
                    }
                }
                

                if (!string.IsNullOrEmpty(mensaje))
                    return Json(new { Exito = 1, MensajeError = mensaje }, JsonRequestBehavior.AllowGet);
                return Json(new { Exito = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
