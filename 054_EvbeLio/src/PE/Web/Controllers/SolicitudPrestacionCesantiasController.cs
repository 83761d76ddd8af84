/*
 * Serves the web screens for severance-pay (cesantías) requests. Two entry actions look up a
 * process and its benefit, choose a form by benefit type, and redirect there with an encrypted
 * operation token. Each form has a GET that loads the request view model and a POST that either
 * saves the request or only updates the benefit state. Smaller actions back the education form's
 * beneficiary modal, document observations, age calculation, request validation and
 * property-registration checks, and answer with partial views or JSON. All work goes through Prc
 * process objects that are built on the inherited Motor and disposed per call. Dropdown data
 * reaches the views through ViewBag, filled by the CargarLista helpers before a view is rendered.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using BeneficiarioPrestacion_M = FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Controller for the cesantías request forms. Motor, Mensajes, MostrarMensajes, Mensaje and
    /// DataSourceASelectList come from PrestacionBaseController.
    /// </summary>
    public class SolicitudPrestacionCesantiasController : PrestacionBaseController
    {
        /// <summary>
        /// Redireccionar a la página correspondiente: definitiva o parcial
        /// </summary>
        /// <param name="codProcesoPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult SolicitudCesantias(decimal codProcesoPrestacion)
        {
            // Both process objects share the controller's Motor and are disposed when the redirect
            // is returned or the exception propagates.
            using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                // The process record supplies CODPRESTACIONECONOMICA, which leads to the benefit
                // whose type decides the target form.
                var procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);

                var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);

                // The stored decimal type code is cast straight to the enum, so the switch matches
                // only codes equal to one of the listed members.
                var tipoPrestacion = (EnumTipoPrestacion)prestacionEconomica.CODTIPOPRESTACION;

                // The encrypted "EDITAR" token travels as OP in the redirect. The target GET
                // encrypts "EDITAR" again and compares it with OP, which opens the form in edit
                // mode.
                var editar = Motor.Seguridad.Encriptar("EDITAR");

                switch (tipoPrestacion)
                {
                    // Two definitive types share one form, four partial housing-related types
                    // share another, and education has its own. Any type code outside these seven
                    // ends in NotImplementedException.
                    case EnumTipoPrestacion.CesantiasDefinitivasFallecimientoTrabajador:
                    case EnumTipoPrestacion.CesantiasPagoDirectoTrabajador:
                        return RedirectToAction(nameof(SolicitudCesantiasDefinitivas), new { codProcesoPrestacion, OP = editar });
                    case EnumTipoPrestacion.CesantiasParciales:
                    case EnumTipoPrestacion.CesantiasParcialesLeyMIF:
                    case EnumTipoPrestacion.CesantiasParcialesMejorasVivienda:
                    case EnumTipoPrestacion.CesantiasParcialesVivienda:
                        return RedirectToAction(nameof(SolicitudCesantiasParcialesVivienda), new { codProcesoPrestacion, OP = editar });
                    case EnumTipoPrestacion.CesantiasParcialesEducacion:
                        return RedirectToAction(nameof(SolicitudCesantiasParcialesEducacion), new { codProcesoPrestacion, OP = editar });
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Redireccionar a la última solicitud de esta prestación para mostrar los datos.
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                // Loads every process record of the benefit, not a single one, so the latest can
                // be chosen next.
                var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);

                // The most recent request is taken as the one with the highest
                // CODPROCESOPRESTACION. For records 10, 12 and 11 the redirect uses 12.
                var codProcesoPrestacion = procesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;

                var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                var tipoPrestacion = (EnumTipoPrestacion)prestacionEconomica.CODTIPOPRESTACION;

                // The token is built from "CONSULTAR". When the target GET compares OP with the
                // encrypted "EDITAR", ESEDITAR comes out false unless both strings encrypt to the
                // same text, so the form is shown for reading.
                var editar = Motor.Seguridad.Encriptar("CONSULTAR");

                // Same type-to-form mapping as in SolicitudCesantias, so a change to one switch
                // must be repeated in the other.
                switch (tipoPrestacion)
                {
                    case EnumTipoPrestacion.CesantiasDefinitivasFallecimientoTrabajador:
                    case EnumTipoPrestacion.CesantiasPagoDirectoTrabajador:
                        return RedirectToAction(nameof(SolicitudCesantiasDefinitivas), new { codProcesoPrestacion, OP = editar });
                    case EnumTipoPrestacion.CesantiasParciales:
                    case EnumTipoPrestacion.CesantiasParcialesLeyMIF:
                    case EnumTipoPrestacion.CesantiasParcialesMejorasVivienda:
                    case EnumTipoPrestacion.CesantiasParcialesVivienda:
                        return RedirectToAction(nameof(SolicitudCesantiasParcialesVivienda), new { codProcesoPrestacion, OP = editar });
                    case EnumTipoPrestacion.CesantiasParcialesEducacion:
                        return RedirectToAction(nameof(SolicitudCesantiasParcialesEducacion), new { codProcesoPrestacion, OP = editar });
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        #region Definitivas fallecimiento

        /// <summary>
        /// Form for definitive cesantías (worker's death or direct payment). It receives
        /// codProcesoPrestacion and the OP token from the redirects above.
        /// </summary>
        public ActionResult SolicitudCesantiasDefinitivas(decimal codProcesoPrestacion, string OP)
        {
            // Starts as an empty view model so the view still renders if loading throws.
            var SolicitudPrestacionCesantias = new SolicitudPrestacionCesantiasViewModel();

            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    SolicitudPrestacionCesantias = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasDefinitivas(codProcesoPrestacion, true);
                    // ESEDITAR is true only when OP equals the encrypted "EDITAR". The token sent
                    // by Consultar, or any other value, leaves it false.
                    SolicitudPrestacionCesantias.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }

            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are queued with type Inesperado and shown
                // together. Any other exception is handed whole to MostrarMensajes.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // After a failure this renders the empty model together with the messages.
            return View(SolicitudPrestacionCesantias);
        }

        /// <summary>
        /// The branch taken depends on the benefit's current state as read from storage, not on any
        /// value in the posted model.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasDefinitivas(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                    // Outside Estudio_Secretaria, the full save runs in three steps: reload
                    // instance data into the model, check the "ACCHESOL" effect, then save.
                    // Because ValidarEstadoEfecto throws when the effect is not allowed, the save
                    // is never reached in that case.
                    if (prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Estudio_Secretaria)
                    {
                        //Llamado a funciones para buscar la instancia para hacer el guardado de los datos
                        solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

                        //Valida que el efecto de la prestación se pueda ejecutar y cambie el estado a Aceptado, si no es así lanza una exception
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

                        //Aquí se crea el proceso prestacion, se actualiza el estado de la etapa y de la prestación
                        solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
                    }
                    else
                    {
                        // In Estudio_Secretaria nothing is revalidated here. Only
                        // ActualizarEstadoPrestacion is called with the posted model.
                        solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                    }
                }

                // On success the form is left with a permanent (301) redirect to
                // ProcesoPrestacion, passing the benefit code as a route value.
                return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after an exception. The posted model is redisplayed with the queued
            // messages.
            return View(solicitudPrestacionCesantias);
        }

        #endregion

        #region Parciales educación

        /// <summary>
        /// Same load flow as the definitive GET, but the model comes from the education loader and
        /// ESEDITAR follows the same OP comparison.
        /// </summary>
        public ActionResult SolicitudCesantiasParcialesEducacion(decimal codProcesoPrestacion, string OP)
        {
            var SolicitudPrestacionCesantias = new SolicitudPrestacionCesantiasViewModel();

            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    SolicitudPrestacionCesantias = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasParcialesEducacion(codProcesoPrestacion, true);
                    SolicitudPrestacionCesantias.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(SolicitudPrestacionCesantias);
        }

        /// <summary>
        /// Crea la vista parcial de beneficiario educación de acuerdo al formulario al que pertenezca
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación necesario para obtener la lista de tipo de parentesco</param>
        /// <param name="formulario">Formulario al que corresponde el modal</param>
        /// <param name="codBeneficiarioSolicitud"></param>
        /// <returns></returns>
        public ActionResult AdicionarBeneficiario(decimal codTipoPrestacion = 0, string formulario = "1", decimal? codBeneficiarioSolicitud = null)
        {
            // When no codBeneficiarioSolicitud is given, the modal opens on this empty
            // beneficiary.
            var model = new BeneficiarioEducacion();

            // codTipoPrestacion 0, the default, selects the general document-type and relationship
            // lists, while a positive type narrows the document types. Both document-type helpers
            // write ViewBag.ListaTipoDocumento, so whichever runs last decides its content.
            CargarListaTipoDocumentoBeneficiario(codTipoPrestacion, true);
            CargarListaTipoParentesco(true, codTipoPrestacion);
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad(true);

            if (codBeneficiarioSolicitud.HasValue)
            {
                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // When editing, the stored beneficiary replaces the empty model.
                    model = solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud.Value);
                }
            }

            // The partial name is built from formulario. The default "1" renders
            // "_BeneficiarioEducacion1", so each formulario value needs a matching partial view.
            return PartialView($"_BeneficiarioEducacion{formulario}", model);
        }

        /// <summary>
        /// Returns Resultado 1 on success, or Resultado 0 with the exception message on any
        /// failure, so callers read errors from the JSON rather than from an HTTP error.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(BeneficiarioEducacion beneficiarioEducacion)
        {
            try
            {
                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // For a beneficiary whose payment state is Aprobada the "ACCHESOL" check is
                    // skipped and the save runs directly. For any other state a failed check
                    // throws and nothing is saved.
                    if (beneficiarioEducacion.CODESTADOPAGO != (decimal)EnumEstadosSolicitud.Aprobada)
                    {
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, beneficiarioEducacion.CODPRESTACIONECONOMICA, "ACCHESOL", true);
                    }
                    solicitudPrestacionCesantiasPrc.GuardarBeneficiarioEducacion(beneficiarioEducacion);
                }

                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Answers with Error = 1 on success and Error = 0 on failure, the same convention as the
        /// JSON actions further down. AllowGet is passed because MVC refuses to return JSON to GET
        /// requests otherwise.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarBeneficiarioSoloDocente(decimal codPrestacionEconomica, decimal codTipoDocumentoSeleccionado)
        {
            try
            {
                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // These four values are filled by whichever overload runs, and all of them are
                    // returned to the client.
                    bool solicitarBeneficiarioEducacion;
                    decimal CodTipoDocumento;
                    string NumeroDocumento;
                    string RazonSocial;

                    //Si se pasa el código de tipo documento no se va a validar si es docente y esta a paz y salvo
                    if (codTipoDocumentoSeleccionado > 0)
                        solicitarBeneficiarioEducacion = solicitudPrestacionCesantiasPrc.ValidarBeneficiarioSoloDocente(codPrestacionEconomica, codTipoDocumentoSeleccionado, out CodTipoDocumento, out NumeroDocumento, out RazonSocial);
                    else
                        solicitarBeneficiarioEducacion = solicitudPrestacionCesantiasPrc.ValidarBeneficiarioSoloDocente(codPrestacionEconomica, out CodTipoDocumento, out NumeroDocumento, out RazonSocial);

                    // ModificarOperativa carries the boolean as 1 or 0, alongside the document
                    // type, number and name produced by the check.
                    return Json(new { Error = 1, ModificarOperativa = solicitarBeneficiarioEducacion ? 1 : 0, CodTipoDocumento, NumeroDocumento, RazonSocial }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // The user-facing text is built from the exception by UtilHGPrc instead of using
                // ex.Message directly.
                string MensajeErrorUsuario = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Error = 0, MensajeErrorUsuario }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Education POST with the same state branch, step order and error handling as the
        /// definitive POST.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasParcialesEducacion(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                    if (prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Estudio_Secretaria)
                    {
                        //Llamado a funciones para buscar la instancia para hacer el guardado de los datos
                        solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

                        //Valida que el efecto de la prestación se pueda ejecutar y cambie el estado a Aceptado, si no es así lanza una exception
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

                        //Aquí se crea el proceso prestacion, se actualiza el estado de la etapa y de la prestación
                        solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
                    }
                    else
                    {
                        solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                    }
                }

                return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitudPrestacionCesantias);
        }

        #endregion

        #region Parciales vivienda y mejoras

        /// <summary>
        /// Housing and housing-improvement GET. It shares the load flow and OP comparison of the
        /// other GETs and uses the housing loader.
        /// </summary>
        public ActionResult SolicitudCesantiasParcialesVivienda(decimal codProcesoPrestacion, string OP)
        {
            var SolicitudPrestacionCesantias = new SolicitudPrestacionCesantiasViewModel();

            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    SolicitudPrestacionCesantias = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasParcialesVivienda(codProcesoPrestacion, true);
                    SolicitudPrestacionCesantias.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(SolicitudPrestacionCesantias);
        }

        /// <summary>
        /// Unlike the other POSTs, CargarSolicitudCesantias runs here before the state is read, so
        /// it also runs when the benefit is in Estudio_Secretaria.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasParcialesVivienda(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            try
            {
                //Llamada a funciones que realizan carga de listas desplegables
                CargarListas();

                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    solicitudPrestacionCesantiasPrc.CargarSolicitudCesantias(solicitudPrestacionCesantias);

                    using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                        // Same state branch as the other POSTs. Both Prc objects stay open until
                        // the save or the state update finishes.
                        if (prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Estudio_Secretaria)
                        {
                            //Valida que el efecto de la prestación se pueda ejecutar y cambie el estado a Aceptado, si no es así lanza una exception
                            PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHESOL", true);

                            // Reached only after ValidarEstadoEfecto returns without throwing.
                            solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, false);
                        }
                        else
                        {
                            solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                        }
                    }
                }

                // Same permanent redirect to ProcesoPrestacion as the other POST actions.
                return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Inesperado);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitudPrestacionCesantias);
        }

        #endregion

        #region Métodos útiles

        /// <summary>
        /// Fills the ViewBag lists used by all three request forms. Each helper opens and disposes
        /// its own ClasesGeneralesPrc.
        /// </summary>
        public void CargarListas()
        {
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaTipoDocumento(true);
            CargarListaTipoVivienda(true);
            CargarListaSeleccionSimple();
        }

        /// <summary>
        /// Carga la lista de valores para Si y No
        /// </summary>
        /// <param name="agregarItemSeleccionar"></param>
        private void CargarListaSeleccionSimple(bool agregarItemSeleccionar = false)
        {
            // Fixed list with an empty-valued placeholder first, followed by Si ("S") and No
            // ("N").
            var ListaSeleccionSimple = new List<SelectListItem>
            {
                new SelectListItem{Text="<Seleccionar>",Value=""},
                new SelectListItem{Text="Si",Value="S"},
                new SelectListItem{Text="No",Value="N"}
            };

            ViewBag.ListaSeleccionSimple = ListaSeleccionSimple;
        }

        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                // DataSourceASelectList converts the returned list's DataSource into the select
                // items bound to ViewBag.ListaTipoDocumento.
                var TipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(TipoDocumento.DataSource);
            }
        }

        private void CargarListaTipoDocumentoBeneficiario(decimal codTipoPrestacion, bool agregarItemSeleccionar = false)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel TipoDocumento;

                // A positive prestation type restricts document types to those allowed for
                // beneficiaries of that type. Zero or a negative value falls back to the general
                // list.
                if (codTipoPrestacion > 0)
                    TipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumentoBeneficiario(codTipoPrestacion, false, agregarItemSeleccionar, false);
                else
                    TipoDocumento = clasesGeneralesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(TipoDocumento.DataSource);
            }
        }

        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var TipoCuenta = clasesGeneralesPrc.CargarListaTipoCuenta(agregarItemSeleccionar);

                ViewBag.ListaTipoCuenta = DataSourceASelectList(TipoCuenta.DataSource);
            }
        }

        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var Banco = clasesGeneralesPrc.CargarListaBanco(agregarItemSeleccionar);

                ViewBag.ListaBanco = DataSourceASelectList(Banco.DataSource);
            }
        }

        /// <summary>
        /// Cargar la lista de tipo de vivienda
        /// </summary>
        /// <param name="agregarItemSeleccionar"></param>
        private void CargarListaTipoVivienda(bool agregarItemSeleccionar)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var tipoVivienda = clasesGeneralesPrc.CargarListaTipoVivienda(agregarItemSeleccionar);

                ViewBag.ListaTipoVivienda = DataSourceASelectList(tipoVivienda.DataSource);
            }
        }

        private void CargarListaTipoParentesco(bool agregarItemSeleccionar, decimal codTipoPrestacion)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel TipoParentesco;

                // Only CesantiasDefinitivasFallecimientoTrabajador gets the definitive-cesantías
                // relationship list. Zero and every other type get the general list.
                if (!(codTipoPrestacion == 0) && codTipoPrestacion == (decimal)EnumTipoPrestacion.CesantiasDefinitivasFallecimientoTrabajador)
                    TipoParentesco = clasesGeneralesPrc.CargarListaTipoParentescoCesantiasDefinitivas(agregarItemSeleccionar);
                else
                    TipoParentesco = clasesGeneralesPrc.CargarListaTipoParentesco(agregarItemSeleccionar);

                ViewBag.ListaTipoParentesco = DataSourceASelectList(TipoParentesco.DataSource);
            }
        }

        private void CargarListaCiudad(bool agregarItemSeleccionar)
        {
            using (var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var Ciudad = clasesGeneralesPrc.CargarListaCiudad(agregarItemSeleccionar);

                ViewBag.ListaCiudad = DataSourceASelectList(Ciudad.DataSource);
            }
        }

        /// <summary>
        /// Renders the education beneficiary table. The benefit is loaded first because the
        /// relationship list depends on its type.
        /// </summary>
        public ActionResult CargarBeneficiariosEducacion(decimal codPrestacionEconomica)
        {
            var listaBeneficiario = new List<BeneficiarioPrestacion_M>();
            try
            {
                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                    // The lists are loaded with agregarItemSeleccionar false, unlike the modal's
                    // lists.
                    CargarListaTipoDocumento();
                    CargarListaTipoParentesco(false, prestacionEconomica.CODTIPOPRESTACION);
                    CargarListaCiudad(false);

                    // This assignment is the last step in the try block, so any exception leaves
                    // listaBeneficiario as the empty list.
                    listaBeneficiario = solicitudPrestacionCesantiasPrc.CargarBeneficiariosEducacion(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders with the empty list and this message in
                // ViewBag.
                ViewBag.MensajeError = $"Error cargando los beneficiarios: {ex.Message}";
            }

            return PartialView("_ListaBeneficiarioEducacion", listaBeneficiario);
        }

        [HttpPost]
        public JsonResult EliminarBeneficiario(decimal codBeneficiarioSolicitud)
        {
            try
            {
                using (var solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // The beneficiary is loaded first to get its CODPRESTACIONECONOMICA for the
                    // state check. A null result becomes an ApplicationException, returned as
                    // Mensaje with Resultado 0.
                    var beneficiarioEducacion = solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud);

                    if (beneficiarioEducacion == null)
                        throw new ApplicationException($"No se encontró el beneficiario con código {codBeneficiarioSolicitud}");

                    //Valida que el efecto de la prestación se pueda ejecutar y cambie el estado a Aceptado, si no es así lanza una exception
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, beneficiarioEducacion.CODPRESTACIONECONOMICA, "ACCHESOL", true);

                    // Deletion happens only after ValidarEstadoEfecto returns without throwing.
                    solicitudPrestacionCesantiasPrc.EliminarBeneficiarioEducacion(codBeneficiarioSolicitud);
                }

                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Mostrar las observaciones de acuerdo al documento seleccionado
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public ActionResult MostrarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Default model so the partial still renders if CargarDocumento throws.
            var documento_M = new PrestacionDocumentoObservaciones();

            try
            {
                using (var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documento_M = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            // Errors reach this partial only through ViewBag.MensajeError; the model is then the
            // empty default.
            return PartialView("_PrestacionDocumentoObs", documento_M);
        }

        /// <summary>
        /// Agregar la observación cuando el estado de documento es pendiente
        /// </summary>
        /// <param name="documentoObservacion"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacion documentoObservacion)
        {
            try
            {
                using (var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    // Any insertion error is returned as Resultado 0 with the exception message.
                    prestacionDocumentoPrc.InsertarObservaciones(documentoObservacion);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Loads the same document as MostrarObservaciones but renders only its Observaciones
        /// collection, in the detail partial.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones documento_M = new PrestacionDocumentoObservaciones();

            try
            {
                using (var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documento_M = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            // After a failure this passes the Observaciones of the empty default model.
            return PartialView("_PrestacionDocumentoObsDet", documento_M.Observaciones);
        }

        /// <summary>
        /// The date arrives as a string and is handled by PrestacionEconomicaPrc.CalcularEdad. It
        /// returns the age as text plus a message through its out parameter, and both are sent back
        /// with Error = 1.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    string mensaje;
                    string edad = prestacionEconomicaPrc.CalcularEdad(fechaNacimiento, out mensaje);

                    return Json(new { Error = 1, edad, mensaje }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, MensajeErrorUsuario = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Error = 1 only when ValidarSolicitud returns normally. Any exception it raises reaches
        /// the client as MensajeErrorUsuario with Error = 0.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacionEconomica)
        {
            try
            {
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.ValidarSolicitud(codPrestacionEconomica);
                }

                return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, MensajeErrorUsuario = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Error = 1 means the lookup ran. ExisteMat then reports whether
        /// ExisteMatriculaInmobiliaria found the registration number for this benefit, and the
        /// "CONMATINM" message is attached only when it did.
        /// </summary>
        public JsonResult ConfirmarSolicitudMatricula(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            try
            {
                using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    bool ExisteMat = prestacionEconomicaPrc.ExisteMatriculaInmobiliaria(codPrestacionEconomica, matriculaInmobiliaria);

                    if (ExisteMat)
                        return Json(new { Error = 1, ExisteMat = 1, Mensaje = Mensaje("CONMATINM") }, JsonRequestBehavior.AllowGet);

                    return Json(new { Error = 1, ExisteMat = 0 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, MensajeErrorUsuario = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
