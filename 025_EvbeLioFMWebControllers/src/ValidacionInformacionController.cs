/*
 * Drives the information-validation screens for an economic benefit request (prestación
 * económica), from the search filter and the edit form to the side panels opened from that form.
 * Actions build the view model, or do the update, through process objects created around the
 * shared Motor. Most of them create the process object in a using block, so it is disposed after
 * each request. Before an edit or a history reload, a state check runs through one of two process
 * families, chosen by EsCertificacionIndependiente. Page actions turn exceptions into Mensajes or
 * ViewBag.MensajeError. JSON actions return a numeric status field: 1 for success, or 0 with a
 * message.
 */
using System;
using System.IO;
using System.Linq;
using EvbeLio.FM.Modelo;
using System.Web.Mvc;
using System.Collections.Generic;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
using PrestacionOtroDocumento_MPE = FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;
using GestionarHistoriaLabViewModel = EvbeLio.PP.Modelo.GestionarHistoriaLabViewModel;
using EstadoHistoriaLab_MPP = EvbeLio.PP.Modelo.EstadoHistoriaLab_MPP;
using MotivoHistoriaLab_MPP = EvbeLio.PP.Modelo.MotivoHistoriaLab_MPP;

namespace EvbeLio.FM.Web.Controllers
{
    public class ValidacionInformacionController : FMBaseController
    {
        #region Metodos

        /// <summary>
        /// Runs before each action of this controller. The base setup happens first, then
        /// ConfigurarBotones gets the same fixed flags, so every view rendered here starts with the
        /// same button configuration.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Called before ConfigurarBotones, so base setup cannot overwrite the configuration
            // applied next.
            base.OnActionExecuting(filterContext);

            ConfigurarBotones(true, false, false, true, false);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // Each CargarLista call fills one ViewBag list that the view needs. If one throws, the
            // later ones are skipped and their lists stay unset, but the empty filter view is
            // still returned with the message.
            try
            {
                CargarListaEstadoSolicitud();
                CargarListaTipoSolicitante();
                CargarListaAlertaTerminos();
                CargarListaTipoConsulta();
            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries a message meant for the user, so it is queued in
                // Mensajes. Any other exception is handed to the overload that takes the exception
                // itself.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(new FiltroViewModel());
        }

        [HttpPost]
        public ActionResult Filtro(FiltroViewModel filtro)
        {
            try
            {
                // The lists are loaded again on post because the same view is rendered again with
                // the submitted filter, and ViewBag does not survive between requests.
                CargarListaEstadoSolicitud();
                CargarListaTipoSolicitante();
                CargarListaAlertaTerminos();
                CargarListaTipoConsulta();

                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    // CargarFiltro's return value is not used, so its results must reach the view
                    // through the filtro instance that is passed back to View.
                    prc.CargarFiltro(filtro);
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

            return View(filtro);
        }

        [HttpGet]
        public ActionResult Editar(decimal codSolicitud)
        {
            EditarViewModel editarViewModel = new EditarViewModel();

            // The route value codSolicitud is the benefit request code itself; it is only copied
            // under the name the process layer uses.
            decimal codPrestacionEconomica = codSolicitud;
            try
            {
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    // Si es una solicitud de quasiretroactiva se utiliza el servicio de cesantias
                    if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, codPrestacionEconomica))
                        editarViewModel = prc.CargarCes(codPrestacionEconomica);
                    else
                        editarViewModel = prc.Cargar(codPrestacionEconomica);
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

            // If loading fails, a fresh empty EditarViewModel is rendered along with the message
            // rather than an error page.
            return View(editarViewModel);
        }

        [HttpPost]
        public ActionResult Editar(EditarViewModel editarViewModel, string aprobar, string reportarObservaciones)
        {
            try
            {
                // Uses the same process type as the GET. Cargar runs before the branch, so both
                // the certification path and the general path work on a model that already holds
                // the stored values.
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    //Obtener valores anteriores
                    prc.Cargar(editarViewModel);

                    // Si es una solicitud de quasiretroactiva se utiliza el servicio de cesantias
                    if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, editarViewModel.CodPrestacionEconomica))
                    {
                        // The state check runs before EditarCes with the same code as the save. If
                        // the check throws, the save never happens and the posted model is
                        // re-rendered with the message.
                        CertificacionCesantiasPrc.ValidarEstadoEfecto(Motor, editarViewModel.CodPrestacionEconomica, "ACCHWCER", true);

                        //Guardar cambios
                        prc.EditarCes(editarViewModel, aprobar, reportarObservaciones);
                    }
                    else
                    {
                        // Same ordering for the general path: PrestacionEconomicaPrc validates
                        // with the same code before Editar writes anything.
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, editarViewModel.CodPrestacionEconomica, "ACCHWCER", true);

                        //Guardar cambios
                        prc.Editar(editarViewModel, aprobar, reportarObservaciones);
                    }

                    // Success is only recorded after the save returned without throwing. The
                    // redirect that follows (post-redirect-get) keeps a browser refresh from
                    // posting the form again.
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // Passes the TempData value under IDMM along with o = "I" as route values to
                    // the GET filter action.
                    return RedirectToAction("Filtro", new { n = TempData["IDMM"], o = "I" });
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
            
            // Reached only after an exception; returns the posted model unchanged so the user's
            // input is kept on screen.
            return View(editarViewModel);
        }

        /// <summary>
        /// Renders the inconsistencies panel. The entity list is put into ViewBag before the
        /// inconsistencies load because the partial needs both.
        /// </summary>
        public ActionResult CargarInconsistencias(decimal codPrestacionEconomica)
        {
            List<Inconsistencia> inconsistenciaLista = new List<Inconsistencia>();
            // All exception types are caught alike. On failure the partial still renders, with an
            // empty list and the error text in ViewBag.MensajeError.
            try
            {
                CargarListaEntidad(codPrestacionEconomica);

                // This unqualified ValidacionInformacionPrc is a different type from
                // FM.Proceso.ValidacionInformacionPrc, which the filter and edit actions use.
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    inconsistenciaLista = prc.CargarInconsistencias(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_Inconsistencias", inconsistenciaLista);
        }

        [HttpGet]
        public JsonResult MostrarInconsistenciaObservaciones(decimal codInconsistencia)
        {
            // If CargarInconsistencia returns null, reading OBSERVACIONES throws. That exception
            // is caught below and reported as IdRespuesta = 0 with its message.
            try
            {
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    Inconsistencia_MPE inconsistencia = prc.CargarInconsistencia(codInconsistencia);
                    // AllowGet is needed because ASP.NET MVC refuses to serialize JSON for GET
                    // requests by default.
                    return Json(new
                    {
                        IdRespuesta = 1,
                        Observaciones = inconsistencia.OBSERVACIONES
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult CargarInconsistenciaRespuesta(decimal codInconsistencia)
        {
            try
            {
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    // Loads the same record as MostrarInconsistenciaObservaciones but returns the
                    // adjustment fields instead of the original observations.
                    Inconsistencia_MPE inconsistencia = prc.CargarInconsistencia(codInconsistencia);
                    return Json(new
                    {
                        IdRespuesta = 1,
                        AjusteAplicado = inconsistencia.AJUSTEAPLICADO,
                        ObservacionesAjuste = inconsistencia.OBSERVACIONESAJUSTE
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The parameter names match the posted field names, so model binding fills them directly.
        /// The save and the reply happen inside one using block, so the process object is disposed
        /// either way.
        /// </summary>
        [HttpPost]
        public JsonResult EditarInconsistenciaRespuesta(decimal CodInconsistencia, string AjusteAplicado, string ObservacionesAjuste)
        {
            try
            {
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    prc.EditarInconsistencia(CodInconsistencia, AjusteAplicado, ObservacionesAjuste);

                    // No AllowGet is needed here because the action only answers POST, which the
                    // default JSON behavior permits.
                    return Json(new
                    {
                        IdRespuesta = 1
                    });
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                });
            }
        }

        /// <summary>
        /// Loads the request-state list through ClasesGeneralesPrc using an empty first argument
        /// and fixed flags, then converts the data source into SelectListItems for the filter view.
        /// </summary>
        private void CargarListaEstadoSolicitud()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = prc.CargarListaEstadoPrestacion(string.Empty, true, false, false);
                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Same pattern for the requester-type list: the process returns an LsSel, and only its
        /// DataSource is turned into select items.
        /// </summary>
        private void CargarListaTipoSolicitante()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = prc.CargarListaTipoSolicitante(true, false, false);
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Same pattern for the deadline-alert list (CargarListaTerminos), stored as
        /// ViewBag.ListaAlertaTerminos.
        /// </summary>
        private void CargarListaAlertaTerminos()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = prc.CargarListaTerminos(true, false, false);
                ViewBag.ListaAlertaTerminos = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Unlike the other lists, this one is scoped to one benefit request: its entries come as a
        /// dictionary and get "&lt;Seleccionar&gt;" as the placeholder entry.
        /// </summary>
        private void CargarListaEntidad(decimal codPrestacionEconomica)
        {
            using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
            {
                Dictionary<string, string> listaEntidad = prc.CargarListaEntidad(codPrestacionEconomica);
                List<SelectListItem> list = DataSourceASelectList(listaEntidad, "<Seleccionar>");
                ViewBag.ListaEntidad = list;
            }
        }

        /// <summary>
        /// Has no HTTP verb attribute, so it answers any verb; AllowGet is set so GET callers still
        /// get JSON. The status field here is IdEstado, not IdRespuesta, so callers must read a
        /// different key than for the other JSON actions.
        /// </summary>
        public JsonResult RecargarHistoria(decimal codSolicitud)
        {
            // The same route value is treated as the benefit request code, as in the GET Editar
            // action.
            decimal codPrestacionEconomica = codSolicitud;
            try
            {
                // Validaciones
                if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, codPrestacionEconomica))
                    CertificacionCesantiasPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHWREC", true);
                else
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHWREC", true);

                // The reload runs only after the state check above returned without throwing, so a
                // request in a disallowed state is never reloaded.
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    prc.RecargarHistoria(codPrestacionEconomica);
                    return Json(new
                    {
                        IdEstado = 1,
                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other JSON actions, the exception is first passed to
                // UtilHGPrc.EventoCatch with module "PE" and the action name. The text returned to
                // the client is then built by ObtenerCadenaMensajeException rather than taken from
                // ex.Message.
                UtilHGPrc.EventoCatch(Motor, ex, "PE", "RecargarHistoria");

                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Json(new
                {
                    IdEstado = 0,
                    Mensaje = mensaje,
                },
                JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // The list is returned as-is inside the JSON body, so its property names
                    // become the field names the client reads.
                    List<HistoriaSalarial2> historiaSalarialL =
                        prc.ObtenerHistoriaSalarialView(codPrestacionEconomica);

                    return Json(new
                    {
                        IdRespuesta = 1,
                        HistoriaSalarialL = historiaSalarialL
                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// A fixed list that needs no database access. "G" (Gestionar) is preselected, so a fresh
        /// filter form defaults to manage mode; the stored values are the single letters T, G and
        /// C.
        /// </summary>
        private void CargarListaTipoConsulta()
        {
            List<SelectListItem> list = new List<SelectListItem>();
            list.Add(new SelectListItem() { Value = "T", Text = "Todos" });
            list.Add(new SelectListItem() { Value = "G", Text = "Gestionar", Selected = true });
            list.Add(new SelectListItem() { Value = "C", Text = "Consultar" });

            ViewBag.ListaTipoConsulta = list;
        }


        [HttpGet]
        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica, string tipo)
        {
            // Starts as an empty model so the partial can still render when the lookup fails.
            PrestacionOtroDocumentoViewModel archivoOtroDocumento = new PrestacionOtroDocumentoViewModel();
            ViewBag.Tipo = tipo;
            try
            {
                using (PrestacionDocumentoPrc prc = new PrestacionDocumentoPrc(Motor))
                {
                    // The lookup passes the fixed value "Docente" whatever tipo holds; tipo only
                    // reaches the view through ViewBag.Tipo.
                    archivoOtroDocumento = prc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Docente");
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_OtrosDocumentos", archivoOtroDocumento);
        }

        [HttpGet]
        public ActionResult DescargarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
           
            try
            {
                using (PrestacionDocumentoPrc prc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing record becomes an ApplicationException with the code in its text,
                    // which the catch below turns into a text response.
                    PrestacionOtroDocumento_MPE doc = prc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);
                    if (doc == null)
                        throw new ApplicationException(string.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // The file is fetched from the Afiliado folder, keyed by the request code and
                    // the stored name NOMBRE. The download instead offers NOMBREORIGINAL as its
                    // file name.
                    Stream stream = nasPrc.DescargarDocumento(doc.CODPRESTACIONECONOMICA, EnumPECarpeta.Afiliado, doc.NOMBRE);
                    // The content type is worked out from the stored name, so the MIME type
                    // follows that file's extension.
                    string contentType = MimeTypes.GetContentType(doc.NOMBRE);
                    // MVC's FileStreamResult disposes the stream once it has written it to the
                    // response, so the stream is not closed here.
                    FileStreamResult file = File(stream, contentType, doc.NOMBREORIGINAL);

                    return file;
                }
            }
            catch (Exception ex)
            {
                // Errors come back as plain text content instead of a file, so the browser shows
                // or saves the message text.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpGet]
        public JsonResult CargarHistoriaLabConsolidada(decimal codPrestacionEconomica)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Returns the consolidated labor history rows for one request, wrapped in the
                    // usual IdRespuesta envelope.
                    List<HistoriaLabConsolidadaViewModel> historialabL = prc.ObtenerHistoriaLabConsolidadaView(codPrestacionEconomica);

                    return Json(new
                    {
                        IdRespuesta = 1,
                        HistorialabL = historialabL
                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }
        }
        [HttpGet]
        public ActionResult GestionarHistoriaLab(decimal codHistoriaLabConsolidada, decimal editarHistoriaLab)
        {
            GestionarHistoriaLabViewModel gestionarHistoriaLabViewModel = new GestionarHistoriaLabViewModel();

            try
            {
                // Builds the management panel for one consolidated history row. The allowed states
                // depend on the row's registering entity and its current entity, both read from
                // the model loaded just before.
                using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    gestionarHistoriaLabViewModel = prc.GestionarHistoriaLabSolicitud(codHistoriaLabConsolidada);

                    List<EstadoHistoriaLab_MPP> estadosL = prc.SeleccionarEstadoGestion(gestionarHistoriaLabViewModel.CodEntidadRegistro, gestionarHistoriaLabViewModel.CodEntidadActual, true, false);
                    if (estadosL != null && estadosL.Any())
                    {
                        // State codes are decimals formatted with "#0" to serve as select values,
                        // so 5.0 becomes "5". ToDictionary throws on a repeated code, and that
                        // exception ends in the catch below.
                        Dictionary<string, string> ecDict = estadosL.ToDictionary(x => x.CODESTADOHISTORIALAB.ToString("#0"), x => x.ESTADOHISTORIALAB);
                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(ecDict, "(seleccionar)");
                    }
                    // Whether the panel is read-only depends on both the editarHistoriaLab
                    // argument and the row's current state, so editing can be refused even when
                    // requested.
                    ViewBag.SoloLectura = prc.EsSoloLecturaGestion(editarHistoriaLab, gestionarHistoriaLabViewModel.CodEstadoActual);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaLab", gestionarHistoriaLabViewModel);
        }

        [HttpPost]
        public JsonResult GuardarRespuestaHistoriaLab()
        {
            try
            {
                // Values come from the raw Request instead of action parameters. Any failure to
                // read them is rewrapped with a fixed prefix, so the client gets one readable
                // message.
                using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    decimal codHistoriaLabConsolidada;
                    decimal codEstadoHistoriaLab;
                    decimal codMotivoHistoriaLab;
                    string observaciones;

                    try
                    {
                        // Convert.ToDecimal returns 0 for a missing (null) field rather than
                        // throwing. Non-numeric text throws a FormatException, and parsing follows
                        // the server's current culture, so "1,5" and "1.5" can parse differently.
                        codHistoriaLabConsolidada = Convert.ToDecimal(Request["CodHistoriaLabConsolidada"]);
                        codEstadoHistoriaLab = Convert.ToDecimal(Request["CodEstadoHistoriaLab"]);
                        codMotivoHistoriaLab = Convert.ToDecimal(Request["CodMotivoHistoriaLab"]);
                        observaciones = Request["Observaciones"];
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error leyendo los valores de entrada. " + ex.Message);
                    }

                    // ActualizarGestion runs only after all four values were read, so a bad input
                    // never causes a partial update.
                    prc.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observaciones);

                    return Json(new
                    {
                        IdRespuesta = 1
                    }
                    );
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                }
                );
            }
        }

        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaLab(decimal codEstadoHistoriaLab)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Returns the motives allowed for one state code, so the motive choices depend
                    // on the state selected in the management panel.
                    List<MotivoHistoriaLab_MPP> motivoHistoriaLabL = prc.SeleccionarMotivoLista(codEstadoHistoriaLab);

                    return Json(new
                    {
                        IdRespuesta = 1,
                        MotivoHistoriaLabL = motivoHistoriaLabL
                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }
        }
        
        [HttpGet]
        public JsonResult AgregarHistoriaLabPrestacion(decimal codPrestacionEconomica, string historiaLabLista)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Adds the listed history rows to the request. historiaLabLista is passed
                    // through as a raw string, and its format is read by
                    // HistoriaLabConsolidadaPrc. The change is made through a GET with AllowGet.
                    prc.AgregarHistoriaLabPrestacion(codPrestacionEconomica, historiaLabLista);

                    return Json(new
                    {
                        IdRespuesta = 1

                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult RemoverHistoriaLabPrestacion(decimal codPrestacionEconomica, string historiaLabLista)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc prc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // The counterpart of AgregarHistoriaLabPrestacion, with the same string format
                    // and the same response envelope; the rows are removed from the request
                    // instead of added.
                    prc.RemoverHistoriaLabPrestacion(codPrestacionEconomica, historiaLabLista);

                    return Json(new
                    {
                        IdRespuesta = 1

                    },
                    JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    IdRespuesta = 0,
                    Mensaje = ex.Message
                },
                JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
