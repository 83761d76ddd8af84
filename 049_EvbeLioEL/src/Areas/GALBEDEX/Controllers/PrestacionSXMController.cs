/*
 * Runs the SXM prestación workflow in an MVC area: a filter screen, creation of a prestación
 * followed by a redirect to its process view, the solicitud form in edit or read-only mode,
 * desisting, beneficiary management through partial views and JSON endpoints, and lookups of
 * referenced radicados. Most actions follow one pattern: load dropdown lists into ViewBag, open a
 * SancionMoraPrc or another process object on Motor inside a using block, call it, then re-render
 * the view with the same model if anything throws. An ApplicationException becomes a validation
 * message in Mensajes, and any other exception is passed whole to MostrarMensajes. External users
 * are detected through the Session keys "EsUsuarioExterno", "UsuarioExterno",
 * "UsuarioExternoEmpleado" and "MovitoAcceso". Many lists are filtered by comma-separated decimal
 * codes read with Motor.LeerConfiguracion2.
 */
using EVROLIN.HG.Comun;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.EO.Proceso.Gestion;
using EvbeLio.EO.Proceso.NS;
using EvbeLio.HG.Modelo;
using EvbeLio.HG.Modelo.Enum;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.VT.Proceso;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web.Mvc;

using EvbeLio.PE.Web.Controllers;
using DesistirOTViewModel = FendaNo.Modelo.PE.TO.DesistirOTViewModel_TO;
using CrearOTViewModel = FendaNo.Modelo.PE.TO.CrearOTViewModel_TO;
using ProcesoOTFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoOTFiltroViewModel_TO;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using LsSel = EVROLIN.HG.BD.LsSel;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Every process object is built from Motor, which also supplies configuration values and the
    /// Encriptar call behind the edit and read-only modes of Solicitud.
    /// </summary>
    public class PrestacionSXMController : PrestacionPensionBaseController
    {
        #region Filtro
        /// <summary>
        /// Builds an empty filter model that carries only the current employee code, plus the
        /// parent prestación type list. The view renders even when loading fails, and any error is
        /// shown as a message.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            ProcesoOTFiltroViewModel filtroViewModel = new ProcesoOTFiltroViewModel();

            try
            {
                //Listas
                CargarListaTipoPrestacionPadre();

                // Assigned after the list load, so if CargarListaTipoPrestacionPadre throws, the
                // model reaches the view without CodEmpleado.
                filtroViewModel.CodEmpleado = CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                // Business errors (ApplicationException) are shown as validation messages, and
                // every other exception is passed as is to MostrarMensajes.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtroViewModel);
        }

        /// <summary>
        /// The list is reloaded because a POST rebuilds ViewBag from nothing. The process object
        /// returns the model that is shown, with the results filled in. If it throws, the posted
        /// filter is re-rendered unchanged.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProcesoOTFiltroViewModel procesoPrestacionFiltro)
        {
            try
            {
                //Listas
                CargarListaTipoPrestacionPadre();

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    // Stays null for internal users, and null is what the process object then
                    // receives.
                    UsuarioExterno_M usuarioExternoM = null;
                    //Si es usuario externo
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        // The session objects are cast directly, so a wrong type under these keys,
                        // or a non-bool under "EsUsuarioExterno", throws InvalidCastException and
                        // is handled by the general catch.
                        usuarioExternoM = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    //Carga
                    procesoPrestacionFiltro = prc.CargarProcesoPrestacionSXMFiltro(procesoPrestacionFiltro, usuarioExternoM);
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

            return View(procesoPrestacionFiltro);
        }
        #endregion

        #region Crear
        /// <summary>
        /// Prepares a blank creation form with the employee and entity codes of the current
        /// session, plus the parent type list.
        /// </summary>
        [HttpGet]
        public ActionResult Crear()
        {
            CrearOTViewModel crearViewModel = new CrearOTViewModel();
            try
            {
                //Listas
                CargarListaTipoPrestacionPadre();

                crearViewModel.CodEmpleado = CodEmpleado;
                crearViewModel.CodEntidad = CodEntidad;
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

            return View(crearViewModel);
        }

        /// <summary>
        /// On success, issues a permanent (301) redirect to ProcesoPrestacion. The anonymous
        /// object's property name codPrestacion must match that action's parameter name. On
        /// failure, the Crear view is shown again with the posted values.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(CrearOTViewModel crearViewModel)
        {
            try
            {
                //Listas
                CargarListaTipoPrestacionPadre();

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    UsuarioExterno_M usuarioExternoM = null;
                    //Si es usuario externo
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExternoM = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    //Prestacion
                    object codPrestacion = prc.CrearProcesoPrestacion(crearViewModel, usuarioExternoM);

                    //Redirecciona
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion });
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

            return View(crearViewModel);
        }

        /// <summary>
        /// AJAX endpoint for the cascading dropdown. It reuses the private loader and serializes
        /// the list that loader put in ViewBag, with GET allowed.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);

            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// AJAX endpoint that returns the trámite types for a chosen prestación type, built by
        /// CargarListaTipoTramite.
        /// </summary>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);

            return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// TIPOPRESTOT works as an exclusion list: any code in it is removed from the child types
        /// of the given parent. The default "0" removes only a type with code 0. Each entry must
        /// parse as a decimal, otherwise decimal.Parse throws, and this method has no catch.
        /// </summary>
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            IEnumerable<TipoPrestacionOT_MPE> QIdTipoPrestacion = Enumerable.Empty<TipoPrestacionOT_MPE>();
            bool esUsuarioExterno = Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"];

            //Aplicar configuración (Panel de control)
            var tipoPrestacionFiltro = Motor.LeerConfiguracion2("TIPOPRESTOT", "0").Split(',').Select(decimal.Parse).ToList();

            // Internal users who pick parent 3 are further limited to types 30 and 31. For
            // example, with TIPOPRESTOT set to "30", only type 31 is left. External users always
            // take the else branch.
            if (codTipoPrestacionPadre == 3 && !esUsuarioExterno)
            {
                var listaTipoPrestacion = new decimal[] { 30, 31 };
                QIdTipoPrestacion = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                                                                    && !tipoPrestacionFiltro.Contains(x.CODTIPOPRESTACION)
                                                                    && listaTipoPrestacion.Contains(x.CODTIPOPRESTACION));

            }
            else
            {
                QIdTipoPrestacion = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                                                                     && !tipoPrestacionFiltro.Contains(x.CODTIPOPRESTACION));
            }

            ViewBag.ListaTipoPrestacion = this.CargarSelectList<TipoPrestacionOT_MPE>(QIdTipoPrestacion, "CODTIPOPRESTACION", "TIPOPRESTACION", true, false);

        }
        /// <summary>
        /// Runs in two steps. It first reads the link rows for the prestación type, keeping those
        /// whose HABILITARHL is not "N" and whose trámite code appears in the TIPOTRAMSXM allow
        /// list (default "0"). It then loads the trámite rows for the codes collected.
        /// </summary>
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            var tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();


            // The result of CargarListaPE is cast straight to List, so this line relies on that
            // call returning a List for this type.
            var qIdTipoTramite = (List<TipoOTXTipoTramite_MPE>)this.CargarListaPE<TipoOTXTipoTramite_MPE>(x => (x.CODTIPOPRESTACION == codTipoPrestacion) && (x.HABILITARHL != "N")
                                                                                                        && tipoTram.Contains(x.CODTIPOTRAMITE));
            // Duplicate codes do no harm because they are only used in Contains. If no link row
            // matches, the second query returns nothing and the dropdown is empty.
            List<decimal> listId = qIdTipoTramite.Select(c => c.CODTIPOTRAMITE).ToList();

            var qTipoTramite = this.CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));
            ViewBag.ListaTipoTramite = this.CargarSelectList<TipoTramiteOT_MPE>(qTipoTramite, "CODTIPOTRAMITE", "TIPOTRAMITE", true, false);

        }

        /// <summary>
        /// Converts the LsSel data source from the process object into the select list the Desistir
        /// view reads.
        /// </summary>
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsPlanta = prc.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(lsPlanta.DataSource);
            }
        }

        /// <summary>
        /// TIPTRAPADSXM is an allow list. External users are matched on CODTIPOPRESTACIONPADRE
        /// (null counts as 0) and on their access reason, while internal users are matched on the
        /// type's own CODTIPOPRESTACION. Both branches also require OPCIONES == 2 and sort by name.
        /// </summary>
        private void CargarListaTipoPrestacionPadre(bool agregarItemSeleccionar = false)
        {

            string tipoTram = Motor.LeerConfiguracion2("TIPTRAPADSXM", "0");
            var filtroTipoTramite = tipoTram.Split(',').Select(decimal.Parse).ToArray();

            IEnumerable<TipoPrestacionOT_MPE> qIdTipoPrestacionPadre = Enumerable.Empty<TipoPrestacionOT_MPE>();
            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                // The session value is unboxed as EnumMotivoAcceso, so it must have been stored as
                // that enum type, then converted to decimal for comparison with CODMOTIVOACCESOUE.
                var motivoAccesoUE = (decimal)(EnumMotivoAcceso)Session["MovitoAcceso"];
                //ID 8 = Médico laboral: mismo comportamiento que un tramitador interno
                motivoAccesoUE = motivoAccesoUE == (decimal)EnumMotivoAcceso.MedicoL ? 1 : motivoAccesoUE;
                // After the remap, a MedicoL user is matched against rows with CODMOTIVOACCESOUE
                // 1.
                qIdTipoPrestacionPadre = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2
                                                                                && x.CODMOTIVOACCESOUE == motivoAccesoUE
                                                                                && filtroTipoTramite.Contains(x.CODTIPOPRESTACIONPADRE ?? 0))
                                                                                .OrderBy(o => o.TIPOPRESTACION);
            }
            else
            {
                // In this branch the allow list is applied to the type's own code, not to its
                // parent code as in the external branch.
                qIdTipoPrestacionPadre = this.CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && filtroTipoTramite.Contains(x.CODTIPOPRESTACION))
                                                                                .OrderBy(o => o.TIPOPRESTACION);
            }

            // Both branches feed this single ViewBag key, so views see the same list shape
            // whatever the kind of user.
            ViewBag.ListaTipoPrestacionPadre = this.CargarSelectList(qIdTipoPrestacionPadre, "CODTIPOPRESTACION", "TIPOPRESTACION", true, false);
        }

        #endregion

        #region Editar Prestación
        /// <summary>
        /// Consultar - Editar - Crear - Prestación OT
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            // Removes any validation messages left in TempData so that they do not appear on this
            // page.
            TempData.Remove("VALIDACION_MENSAJES");

            ProcesoPrestacionOTViewModel prestacionViewModel = new ProcesoPrestacionOTViewModel();
            try
            {
                // Set before the load because CargarProcesoSXM takes the model as input. If that
                // load throws, the view gets a model that holds only the code.
                prestacionViewModel.CodPrestacion = codPrestacion;

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    //Carga
                    prestacionViewModel = prc.CargarProcesoSXM(prestacionViewModel);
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

            return View(prestacionViewModel);
        }
        #endregion

        #region Desistir
        /// <summary>
        /// Loads the desist reasons (with the select-item flag on) and the desist model for the
        /// prestación. Errors are shown over an empty model.
        /// </summary>
        public ActionResult Desistir(decimal codPrestacion)
        {
            DesistirOTViewModel desistirModelo = new DesistirOTViewModel();
            try
            {
                CargarListaMotivoDesistimiento(false, true);

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    desistirModelo = prc.CargarDesistir(codPrestacion);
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

            return View(desistirModelo);
        }

        /// <summary>
        /// The reason list is loaded before the desist attempt so the view can be shown again with
        /// its dropdown after a failure. On success, it redirects permanently to the prestación's
        /// process view.
        /// </summary>
        [HttpPost]
        public ActionResult Desistir(DesistirOTViewModel desistirModelo)
        {
            try
            {
                //Carga
                CargarListaMotivoDesistimiento(false, true);

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    prc.Desistir(desistirModelo);
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = desistirModelo.CodPrestacion });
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

            return View(desistirModelo);
        }

        #endregion

        #region Solicitud


        /// <summary>
        /// Entry point for editing: the encrypted "EDITAR" token travels in OP, and Solicitud
        /// compares it to decide the mode.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudSXM(decimal codProceso)
        {
            string opEditar = Motor.Seguridad.Encriptar("EDITAR");
            return RedirectToAction("Solicitud", new { codProceso, OP = opEditar });
        }

        /// <summary>
        /// The order matters. General lists and the external user come first, then the phone and
        /// email info is reloaded, then the solicitud is loaded. Lists that depend on the loaded
        /// codes (motive, previous radicaciones, previous SXM, cesantía) can only be built after
        /// CargarSolicitud.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string OP)
        {
            SolicitudOTViewModel solicitudViewModel = new SolicitudOTViewModel();
            UsuarioExterno_M usuarioExternoM = null;
            try
            {
                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    //Listas
                    CargarListas();

                    //Si es usuario externo
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExternoM = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // The prestación info for this process is reloaded before the solicitud is
                    // loaded.
                    using (var prcInfo = new PrestacionInfoPrc(Motor))
                    {
                        //Telefono y Email
                        prcInfo.RecargarPrestacionInfoXCodProcesoOT(codProceso);
                    }

                    //Carga
                    solicitudViewModel = prc.CargarSolicitud(codProceso, usuarioExternoM);

                    //Solo para la pantalla, documento obligatorio
                    solicitudViewModel.NecesitaApoderado = solicitudViewModel.CodTipoPrestacion == (decimal)EnumPrestacionPension.Pension_por_Sobrev_Invalidez ? true : false;

                    //Sobrecarga lista motivo
                    CargarListaMotivo(solicitudViewModel.CodTipoPrestacionPadre, solicitudViewModel.CodTipoPrestacion, solicitudViewModel.CodTipoTramite);

                    //Carga listas
                    CargarListaRadicacionPrevia(CodEmpleado, solicitudViewModel.CodTipoPrestacion);
                    // Excludes the current prestación and offers only the same employee's SXM
                    // prestaciones of the same trámite whose state code is Aprobado or higher.
                    CargarListaSXMPrevia(CodEmpleado, solicitudViewModel.CodTipoTramite, solicitudViewModel.CodPrestacion);

                    // The cesantía type list is global, while the motive list below depends on the
                    // type already saved on the solicitud.
                    CargarListaTipoCesantia();

                    // A null cesantía type becomes 0, which reads the configuration key
                    // "PREOT_TXM_HL_0".
                    CargarListaMotivoCesantia(solicitudViewModel.CodTipoCesantia ?? 0);

                    // The view receives the configured document id as a string, not parsed here.
                    ViewBag.DocumentoId = Motor.LeerConfiguracion2("SXMDOCANTERIOR", "111");

                    // Edit mode is on only when OP equals the encrypted "EDITAR". Consultar sends
                    // the encrypted "CONSULTAR", and a missing OP also gives false. The comparison
                    // relies on Encriptar returning the same output for the same input.
                    solicitudViewModel.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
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
            return View(solicitudViewModel);
        }

        /// <summary>
        /// Every list is rebuilt from the posted codes before saving, so a failed save can show the
        /// form again with complete dropdowns. The model is then passed through CargarSolicitud,
        /// saved with the flag false, and the user is redirected (not permanently) to the process
        /// view.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudOTViewModel solicitud)
        {

            try
            {
                CargarListas();
                //Sobrecarga lista motivo
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);

                //Carga listas
                CargarListaRadicacionPrevia(CodEmpleado, solicitud.CodTipoPrestacion);
                CargarListaSXMPrevia(CodEmpleado, solicitud.CodTipoTramite, solicitud.CodPrestacion);

                CargarListaTipoCesantia();
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);

                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    prc.CargarSolicitud(solicitud);
                    prc.GuardarSolicitud(solicitud, false);
                    return RedirectToAction("ProcesoPrestacion", new { codPrestacion = solicitud.CodPrestacion });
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
            return View(solicitud);
        }

        /// <summary>
        /// Opens the newest process of the prestación in read-only mode. For example, process codes
        /// 12, 15 and 14 lead to 15. The prestación is expected to have at least one process row.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
            {
                var listaProceso = prc.SeleccionarProcesoPrestacion(codPrestacion);
                decimal codProceso = listaProceso.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;

                string opConsultar = Motor.Seguridad.Encriptar("CONSULTAR");
                return RedirectToAction("Solicitud", new { codProceso, OP = opConsultar });
            }
        }

        /// <summary>
        /// A "S" in validarDocManual forces tramAntiguo to true whatever the client sent, and only
        /// "S" in validarDocConyugue turns on the spouse check. Any exception, not only
        /// ApplicationException, is returned as Invalido with its message.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite, bool tramAntiguo, string validarDocManual, string validarDocConyugue)
        {
            try
            {
                if ((validarDocManual == "S")) tramAntiguo = true;
                bool validConyuge = false;
                if ((validarDocConyugue == "S")) validConyuge = true;




                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    prc.ValidarSolicitud(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite, tramAntiguo, validConyuge);
                }

                return Json(new { valido = (int)TipoRespuesta.Valido }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { valido = (int)TipoRespuesta.Invalido, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }



        /// <summary>
        /// The dropdowns shared by the GET and POST of Solicitud. It also clears the TempData
        /// validation messages.
        /// </summary>
        private void CargarListas()
        {
            TempData.Remove("VALIDACION_MENSAJES");
            CargarListaParentesco();
            CargarListaTipoCuenta(true);
            CargarListaBanco(true);
            CargarListaTipoFallo(true);
            CargarListaTipoDocumento(true);
            CargarListaInstancia(true);
        }

        /// <summary>
        /// A motive is listed only when it matches all three codes: parent type, type and trámite.
        /// </summary>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var qIdMotivo = this.CargarListaPE<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                                                                            && x.CODTIPOPRESTACION == codTipoPrestacion
                                                                            && x.CODTIPOTRAMITE == codTipoTramite);
            ViewBag.ListaMotivo = this.CargarSelectList<PrestacionOTMotivo_VPE>(qIdMotivo, "CODMOTIVO", "MOTIVO");
        }

        /// <summary>
        /// Lists the employee's earlier prestaciones of the same type. The value is
        /// CODPRESTACIONECONOMICA and the text is RADICADOXAA.
        /// </summary>
        private void CargarListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            var qIdRadicacionPrevia = this.CargarListaPE<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == codEmpleado
                                                                                     && x.CODTIPOPRESTACION == codTipoPrestacion);
            ViewBag.ListaRadicacionPrevia = this.CargarSelectList<PrestacionPrevias_VPE>(qIdRadicacionPrevia, "CODPRESTACIONECONOMICA", "RADICADOXAA");
        }


        /// <summary>
        /// Excluding codPrestacion keeps a prestación from referring to itself. The ViewBag key is
        /// written "ListaSXMPevia", and the views must read it with that exact spelling.
        /// </summary>
        private void CargarListaSXMPrevia(decimal codEmpleado, decimal codTipoTram, decimal codPrestacion)
        {
            var qIdSXMPrevia = this.CargarListaPE<PrestacionOT_VPE>(x => x.CODEMPLEADO == codEmpleado
                                                                                     && x.CODTIPOTRAMITE == codTipoTram
                                                                                     && x.CODESTADOPRESTACION >= (decimal)EstadoProcesoPension.Aprobado
                                                                                     && x.CODPRESTACION != codPrestacion);
            ViewBag.ListaSXMPevia = this.CargarSelectList<PrestacionOT_VPE>(qIdSXMPrevia, "CODPRESTACION", "NUMERORADICADO");
        }


        /// <summary>
        /// A null or empty result still yields an empty list, so the view always finds a list under
        /// ListaPensionReconocida. Each item's key is NumVinculacionRef and its text joins the
        /// radicado and acto numbers.
        /// </summary>
        private void CargarListaPensionReconocida(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
            {
                var lista = prc.ObtenerListaPensionReconocida(numDocumento, codTipoDocumento, codTipoPrestacion);
                if (lista != null && lista.Any())
                {
                    var listaItem = lista.Select(x => new
                    {
                        key = x.NumVinculacionRef,
                        value = string.Format("Radicado: {0} / Acto: {1}", x.NumeroRadicado, x.NumeroActo)
                    }).ToList();

                    ViewBag.ListaPensionReconocida = this.CargarSelectList(listaItem, "key", "value");
                }
                else ViewBag.ListaPensionReconocida = new List<SelectListItem>();
            }
        }

        /// <summary>
        /// Two lists come from the same rows: ListaParentesco keeps them all, and
        /// ListaParentescoBen drops the codes in PREOT_NOPARENTESCO (default "13,14"). For example,
        /// codes 1, 5 and 13 give 1 and 5 for beneficiaries.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                var listaNo = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_NOPARENTESCO", "13,14");
                var List = this.CargarListaPE<ParentescoRepresentante_MPE>().ToList();

                // The full list must be built before FindAll replaces the variable below.
                ViewBag.ListaParentesco = this.CargarSelectList<ParentescoRepresentante_MPE>(List, "CODPARENTESCO", "PARENTESCO", true, false);

                //Filtro especial
                List = List.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));

                ViewBag.ListaParentescoBen = this.CargarSelectList<ParentescoRepresentante_MPE>(List, "CODPARENTESCO", "PARENTESCO", true, false);
            }
        }

        /// <summary>
        /// The first flag passed to the process object is fixed at false, and only the select-item
        /// flag comes from the caller.
        /// </summary>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsTipoCuenta = prc.CargarListaTipoCuenta(false, agregarItemSeleccionar);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsTipoCuenta.DataSource);
            }
        }

        /// <summary>
        /// Code 0 is excluded from the bank list.
        /// </summary>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            var qLsIdBanco = this.CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = this.CargarSelectList<Banco_MPE>(qLsIdBanco, "CODBANCO", "BANCO");
        }

        /// <summary>
        /// Excludes code 0 and orders the failure types by code, not by name.
        /// </summary>
        private void CargarListaTipoFallo(bool agregarItemSeleccionar = false)
        {
            var qLsIdTipoFallo = this.CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            ViewBag.ListaTipoFallo = this.CargarSelectList<TipoOTFallo_MPE>(qLsIdTipoFallo, "CODTIPOFALLO", "TIPOFALLO");
        }

        /// <summary>
        /// Excludes code 0 and orders the instances by code.
        /// </summary>
        private void CargarListaInstancia(bool agregarItemSeleccionar = false)
        {
            var qIdInstancia = this.CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            ViewBag.ListaInstancia = this.CargarSelectList<TipoInstanciaOT_MPE>(qIdInstancia, "CODTIPOINSTANCIA", "TIPOINSTANCIA");
        }


        /// <summary>
        /// The allowed document type ids come from PREPENTIPDOC (default "1") and are passed to the
        /// process object as the raw string.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            string ids = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsTipoDocumento = prc.CargarListaTipoDocumento(ids, false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(lsTipoDocumento.DataSource);
            }
        }

        /// <summary>
        /// Loads the Colombian cities with the second flag on.
        /// </summary>
        private void CargarListaCiudad()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsCiudad = prc.CargarListaCiudadColombia(false, true);
                ViewBag.ListaCiudad = DataSourceASelectList(lsCiudad.DataSource);
            }
        }

        /// <summary>
        /// Writes the same ViewBag key as CargarListaTipoDocumento but without the id filter.
        /// Within one request, whichever of the two runs last decides the list.
        /// </summary>
        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsTipoDocumento = prc.CargarListaTipoDocumento(false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsTipoDocumento.DataSource);
            }
        }


        /// <summary>
        /// Converts the private fund list from the process object into a select list.
        /// </summary>
        private void CargarListaFondoPrivado(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsFondoPrivado = prc.CargarListaFondoPrivado(agregarItemSeleccionar);
                ViewBag.ListaFondoPrivado = DataSourceASelectList(lsFondoPrivado.DataSource);
            }
        }
        #endregion

        #region Acciones Partial

        /// <summary>
        /// Returns the age both in figures and in words. The date string is passed unparsed to the
        /// process object, and any error comes back as Invalido with its message.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (PrestacionEconomicaPrc prc = new PrestacionEconomicaPrc(Motor))
                {
                    string edadLetras;
                    string edad = prc.CalcularEdad(fechaNacimiento, out edadLetras);
                    return Json(new { valido = (int)TipoRespuesta.Valido, edad = edad, edadLetras = edadLetras }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                return Json(new { valido = (int)TipoRespuesta.Invalido, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }

        }

        #region Beneficiario

        /// <summary>
        /// Returns the empty beneficiary form as a partial view, with all the dropdowns it needs.
        /// This action has no try/catch.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            PrestacionOTBeneficiario prestacionBeneficiario = new PrestacionOTBeneficiario();
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad();

            return PartialView("_Beneficiario", prestacionBeneficiario);
        }

        /// <summary>
        /// Renders the beneficiary list. If any beneficiary's parentesco code is in
        /// PARENCONYUGUESXM (default "5,6"), ViewBag.DocParentConyugue gets the DOCPARENCONYUGUESXM
        /// value (default "22"); otherwise it gets "0". For example, beneficiaries with codes 3 and
        /// 6 give "22".
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion)
        {
            List<PrestacionOTBeneficiario_M> beneficiarios = new List<PrestacionOTBeneficiario_M>();

            PrestacionOT_VPE prestacin;
            string docParentescoConyugue;
            bool porcentajeGarantizado;

            try
            {
                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    prestacin = prc.SeleccionarPrestacionOT(codPrestacion);

                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    CargarListaCiudad();

                    beneficiarios = prc.CargarBeneficiarios(codPrestacion);

                    var parentescoConyugue = Motor.LeerConfiguracion2("PARENCONYUGUESXM", "5,6").Split(',').Select(decimal.Parse).ToList();
                    docParentescoConyugue = Motor.LeerConfiguracion2("DOCPARENCONYUGUESXM", "22").ToString();
                    // An empty beneficiary list makes Any return false, which sets "0".
                    porcentajeGarantizado = beneficiarios.Any(b => parentescoConyugue.Contains(b.PrestacionOTBeneficiario.CODPARENTESCO));
                    ViewBag.DocParentConyugue = porcentajeGarantizado ? docParentescoConyugue : "0";
                }
            }
            catch (Exception ex)
            {
                // The partial view is still returned, holding whatever the list held when the
                // error occurred, and the message travels in ViewBag.
                ViewBag.MensajeError = string.Format("Error cargando los beneficiarios: {0}", ex.Message);
            }

            return PartialView("_ListaBeneficiario", beneficiarios);
        }

        /// <summary>
        /// The invalidity percentage arrives as a string and is parsed with the invariant culture,
        /// so "12.5" parses on any server culture. If it is empty or null, the bound property is
        /// left as it is.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario pensionBeneficiario, string strPorcentajeInavlidez)
        {
            try
            {
                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    if (!string.IsNullOrEmpty(strPorcentajeInavlidez)) pensionBeneficiario.PORCENTAJEINVALIDEZ = decimal.Parse(strPorcentajeInavlidez, CultureInfo.InvariantCulture);
                    prc.GuardarBeneficiario(pensionBeneficiario);
                }
                return Json(new { valido = (int)TipoRespuesta.Valido });
            }
            catch (Exception ex)
            {
                return Json(new { valido = (int)TipoRespuesta.Invalido, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Requires an antiforgery token. It checks first that the beneficiary exists so that an
        /// unknown code gives a readable ApplicationException message instead of a failure from the
        /// delete.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
                {
                    var pensionBeneficiario = prc.SeleccionarBeneficiario(codBeneficiario);
                    if (pensionBeneficiario == null) throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codBeneficiario));
                    prc.EliminarBeneficiario(codBeneficiario);
                }

                return Json(new { valido = (int)TipoRespuesta.Valido }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { valido = (int)TipoRespuesta.Invalido, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Configures the shared "Buscar" partial through ViewBag: the form field names, the
        /// initial code and description, the label, the required and enabled flags, the search
        /// script, and the URL of the description lookup action.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad",
        string CodCiudad = "", string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false,
        bool CampoDescripcionHabilitado = false)
        {

            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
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
        /// Returns the city description as plain text. A blank code, or any exception, gives an
        /// empty string.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            var Descripcion = string.Empty;
            try
            {
                EvbeLio.PP.Proceso.ClasesGeneralesPrc classGenerales = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = classGenerales.ValidarCiudadColombiaExt(Codigo);

            }
            catch
            {
                Descripcion = string.Empty;
            }
            return Content(Descripcion);
        }

        #endregion


        /// <summary>
        /// Loads all cesantía types, with no filter.
        /// </summary>
        private void CargarListaTipoCesantia()
        {
            var qIdTipoCesantia = this.CargarListaPE<PresOTTipoCes_TPE>();
            ViewBag.ListaTipoCesantia = this.CargarSelectList<PresOTTipoCes_TPE>(qIdTipoCesantia, "CODTIPOCES", "TIPOCES");
        }

        /// <summary>
        /// AJAX endpoint that returns the motive list for a chosen cesantía type as JSON.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaMotivoCesantia(decimal codTipoCesantia)
        {
            CargarListaMotivoCesantia(codTipoCesantia);

            return Json(ViewBag.ListaMotivoCesantia, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The configuration key is built from the type code. For example, type 2 reads
        /// "PREOT_TXM_HL_2", and if it holds "4,7", only motives 4 and 7 with FASE 1 are listed.
        /// The default "0" leaves almost nothing.
        /// </summary>
        private void CargarListaMotivoCesantia(decimal codTipoCesantia)
        {

            var listaTipoCesantiaxMotivoCesantia = (Motor.LeerConfiguracion2("PREOT_TXM_HL_" + codTipoCesantia, "0")).Split(',').Select(decimal.Parse).ToList();
            var qIdMotivoCesantia = this.CargarListaPE<PresOTCesMotivo_TPE>(x => x.FASE == 1 && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES));
            ViewBag.ListaMotivoCesantia = this.CargarSelectList<PresOTCesMotivo_TPE>(qIdMotivoCesantia, "CODMOTIVOCES", "MOTIVO");
        }
        #endregion

        #region Php - Validacion Solicitud SXM
        //Obtiene el número y la fecha de radicado, y la fecha y el valor de pago de la prestación SXM indicada.
        [HttpPost]
        public ActionResult ObtenerRadicadosSXM(decimal codPrestacionSXM)
        {
            try
            {
                using (SancionMoraPrc prc = new SancionMoraPrc(Motor))
                {
                    // Takes the first view row whose code matches. Missing dates become empty
                    // strings and a missing amount becomes 0, and the dates use the server's short
                    // date format.
                    var data = this.CargarListaPE<PrestacionOT_VPE>(x => x.CODPRESTACION == codPrestacionSXM).FirstOrDefault();

                    var valido = 1;
                    var numerorad = data.NUMERORADICADO;
                    var fechaRad = data.FECHARADICADO.HasValue ? data.FECHARADICADO.Value.ToShortDateString() : string.Empty;
                    var fechaPag = data.FECHAPAGO.HasValue ? data.FECHAPAGO.Value.ToShortDateString() : string.Empty;
                    var valorPag = data.VALORPAGO.HasValue ? data.VALORPAGO.Value : 0;

                    return Json(new { valido, numerorad, fechaRad, fechaPag, valorPag }, JsonRequestBehavior.AllowGet);
                }


            }
            catch (Exception ex)
            {
                // The error response carries only mensaje, with no valido key.
                return Json(new { mensaje = ex.Message });
            }

        }

        /// <summary>
        /// Finds the earlier prestación row by code and TIPO, then fetches its radicado data. If
        /// that radicado is already linked to another SXM of the same employee, it returns Invalido
        /// with an explanatory message. Otherwise it returns every field, with the dates in short
        /// format.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicados(decimal codPrestacionRef, decimal codPrestacion, string tipo)
        {
            try
            {
                using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
                {
                    using (SancionMoraPrc PrcSxm = new SancionMoraPrc(Motor))
                    {
                        var data = this.CargarListaPE<PrestacionPrevias_VPE>(x => x.CODPRESTACIONECONOMICA == codPrestacionRef
                                                                               && x.TIPO == tipo).FirstOrDefault();

                        //Obtener los datos de Radicado Ref
                        EvbeLio.PE.Modelo.PrestacionOTData_M pres = prc.ObtenerRadicados(data, codPrestacionRef, codPrestacion);
                        //No volver a registrar el mismo Radicado ref en dos SXM
                        if (PrcSxm.ValidarExiteRadicadoRefSXM(data.CODEMPLEADO, pres.NumRadicado, codPrestacion))
                            return Json(new { valido = (int)TipoRespuesta.Invalido, mensaje = string.Format("El radicado {0} ya se encuentra asociado a una prestación SXM previa.", pres.NumRadicado) }, JsonRequestBehavior.AllowGet);

                        // Every nullable date is sent as an empty string when it has no value, and
                        // the amounts are sent unchanged.
                        return Json(new
                        {
                            valido = 1,
                            NumRadicado = pres.NumRadicado,
                            FechaRadicado = pres.FechaRadicado.HasValue ? pres.FechaRadicado.Value.ToShortDateString() : string.Empty,
                            NumActo = pres.NumActo,
                            FechaActo = pres.FechaActo.HasValue ? pres.FechaActo.Value.ToShortDateString() : string.Empty,
                            FechaNotificacion = pres.FechaNotificacion.HasValue ? pres.FechaNotificacion.Value.ToShortDateString() : string.Empty,
                            FechaStatusRef = pres.FechaStatusRef.HasValue ? pres.FechaStatusRef.Value.ToShortDateString() : string.Empty,
                            ValorMesadaStatusRef = pres.ValorMesadaStatusRef,
                            FechaEfectividadRef = pres.FechaEfectividadRef.HasValue ? pres.FechaEfectividadRef.Value.ToShortDateString() : string.Empty,
                            ValorMesadaEfectividadRef = pres.ValorMesadaEfectividadRef,
                            NumVinculacionRef = pres.NumVinculacionRef,
                            FechaInicial = pres.FechaInicial.HasValue ? pres.FechaInicial.Value.ToShortDateString() : string.Empty,
                            FechaFinal = pres.FechaFinal.HasValue ? pres.FechaFinal.Value.ToShortDateString() : string.Empty,
                            FechaPago = pres.FechaPago.HasValue ? pres.FechaPago.Value.ToShortDateString() : string.Empty,
                            ValorPago = pres.ValorPago
                        }, JsonRequestBehavior.AllowGet);
                    }

                }

            }
            catch (Exception ex)
            {
                // As in ObtenerRadicadosSXM, the error carries only mensaje and no valido key.
                return Json(new { mensaje = ex.Message });
            }

        }


        #endregion
    }
}
