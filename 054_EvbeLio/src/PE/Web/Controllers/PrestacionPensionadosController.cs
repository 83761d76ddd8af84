/*
 * Serves the screens for pensioner benefit requests: filtering payroll requests, editing and
 * moving a request and its liquidation forward or back, handing out OT requests to users, and
 * feeding dropdowns and partial views. Each page action first fills the ViewBag lists it needs
 * through the private Cargar helpers. It then hands the work to a PrestacionPensionadoPrc or
 * PrestacionOTPrc created inside a using block for that one call. Most actions catch errors the
 * same way: an ApplicationException's message goes into Mensajes and is shown, any other exception
 * goes to MostrarMensajes, and the view is then rendered with the model it already has. Edit mode
 * on the Solicitud and Liquidacion screens depends on OP matching
 * Motor.Seguridad.Encriptar("EDITAR"), so redirects back to those screens rebuild OP the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Web;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Members that are not declared here, such as Motor, Mensajes, ConfigurarBotones and
    /// CargarListaPE, are reached through this.
    /// </summary>
    public class PrestacionPensionadosController : PEBaseController
    {
        /// <summary>
        /// Metodo para sobreescribir y activar o desactivar los botones de datos
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base setup runs first, and the button configuration below is applied after it
            // for every action of this controller.
            base.OnActionExecuting(filterContext);

            // The same five flags are set before every action, GET or POST.
            this.ConfigurarBotones(true, false, false, true, false);
        }


        #region Filtro solicitudes nonima

        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                // The lists are loaded inside the try, so if one fails the empty filter view still
                // renders and shows the message.
                this.CargarListaTipoPrestacionPadre(true);
                this.CargarListaEstados(false);
                this.CargarListaTipoConsulta();
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            // A GET only shows an empty filter and runs no search.
            return this.View(new PrestacionPensionadoFiltroViewModel());
        }

        [HttpPost]
        public ActionResult Filtro(PrestacionPensionadoFiltroViewModel filtro)
        {
            try
            {
                // ViewBag does not carry over between requests, so the lists are loaded again;
                // without them the redisplayed filter would have empty dropdowns.
                this.CargarListaTipoPrestacionPadre(true);
                this.CargarListaEstados(false);
                this.CargarListaTipoConsulta();

                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    // The same filtro instance is passed back to the view below, so whatever this
                    // call loads into it is what the page shows.
                    obj.CargarFiltroNomina(filtro);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            // If loading failed, the user's posted criteria are still shown with the messages.
            return this.View(filtro);
        }



        #endregion

        #region Solicitud Nomina

        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string OP)
        {
            // The model starts empty, so a failure in loading still gives the view a non-null
            // model.
            SolicitudPrestacionPensionadoViewModel model = new SolicitudPrestacionPensionadoViewModel();

            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    this.CargarListasSolicitud();

                    // The empty model is replaced only if this load succeeds.
                    model = obj.CargarSolicitud(codProceso,null);
                    // This is the same flag that CargarDocumentosPP copies into ViewBag from its
                    // esAprobacionFinal argument.
                    ViewBag.EsAprobacionFinal = "S";
                    // EsEditar is true only when OP equals the encrypted text of "EDITAR". A
                    // missing or different OP opens the request read-only.
                    model.EsEditar = (Motor.Seguridad.Encriptar("EDITAR") == OP);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            return this.View(model);
        }

        [HttpPost]
        public ActionResult Solicitud(SolicitudPrestacionPensionadoViewModel solicitud, string aprobar, string devolver, string guardarDatos)
        {
            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    // Button precedence: guardarDatos returns right away and aprobar is its else
                    // branch. devolver is a separate if, so a post carrying both aprobar and
                    // devolver approves first and then returns the request.
                    if (!string.IsNullOrEmpty(guardarDatos))
                    {
                        //Guardar datos en Solicitud
                        obj.GuardarSolicitud(solicitud,false, EnumAccionPrestacionPensionado.ActualizarSolicitud);
                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                        return this.RedirectToAction("Filtro");
                    }
                    else if (!string.IsNullOrEmpty(aprobar))
                    {
                        // The lists are loaded here so that, if the approval below throws, the
                        // view rendered at the end of the action has its dropdowns.
                        this.CargarListasSolicitud();

                        //Enviar a Liquidar
                        obj.GuardarSolicitud(solicitud,false, EnumAccionPrestacionPensionado.ActualizarSolicitudYAprobarSolicitud);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                    }
                    if (!string.IsNullOrEmpty(devolver))
                    {
                        //Solicitud Incompleta
                        obj.GuardarSolicitud(solicitud,false, EnumAccionPrestacionPensionado.ActualizarSolicitudYDevolver);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                    }

                    // A post with none of the three button values saves nothing and still goes
                    // back to Filtro.
                    return this.RedirectToAction("Filtro");
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            // This line is reached only after a caught exception, and it redisplays what the user
            // posted.
            return this.View(solicitud);
        }

        #endregion

        #region Liquidacion Nomina

        [HttpGet]
        public ActionResult Liquidacion(decimal codProceso, string OP)
        {
            LiquidacionPrestacionPensionadoViewModel model = new LiquidacionPrestacionPensionadoViewModel();
            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    // The lists come before the load, so they are present even if
                    // CargarLiquidacion throws.
                    this.CargarListasSolicitud();

                    model = obj.CargarLiquidacion(codProceso);
                    ViewBag.EsAprobacionFinal = "S";
                    // This is the same OP check as in Solicitud; the POST redirects below build OP
                    // with this same call so the screen reopens editable.
                    model.EsEditar = (Motor.Seguridad.Encriptar("EDITAR") == OP);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            return this.View(model);
        }

        [HttpPost]
        public ActionResult Liquidacion(LiquidacionPrestacionPensionadoViewModel solicitud, string aprobar, string devolver, string calcular,string cargarcapital)
        {
            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    // The lists are loaded before any branch, so the view returned after a
                    // non-application exception has them.
                    this.CargarListasSolicitud();

                    // The buttons are checked in this order: aprobar, devolver, cargarcapital,
                    // calcular. Each branch returns, so only the first non-empty one runs.
                    // Approving and returning go back to Filtro, while loading capital and
                    // calculating reopen this liquidation so the new values are shown.
                    if (!string.IsNullOrEmpty(aprobar))
                    {
                        obj.GuardarLiquidacion(solicitud, EnumAccionPrestacionPensionado.ActualizarLiquidacionYAprobarLiquidacion);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                        return this.RedirectToAction("Filtro");
                    }
                    if (!string.IsNullOrEmpty(devolver))
                    {
                        //solicitud incompleta
                        obj.GuardarLiquidacion(solicitud, EnumAccionPrestacionPensionado.ActualizarLiquidacionYDevolver);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                        return this.RedirectToAction("Filtro");
                    }
                    if (!string.IsNullOrEmpty(cargarcapital))
                    {
                        obj.GuardarLiquidacion(solicitud, EnumAccionPrestacionPensionado.ActualizarLiquidacionYObtenerCapital);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                        // The redirect carries the process code and the encrypted "EDITAR", so the
                        // GET reloads the saved liquidation in edit mode.
                        return this.RedirectToAction("Liquidacion", new { codProceso = solicitud.CodProcesoPrestacion, OP = Motor.Seguridad.Encriptar("EDITAR") });
                    }
                    if (!string.IsNullOrEmpty(calcular))
                    {
                        //calcular datos de asignacion
                        obj.GuardarLiquidacion(solicitud, EnumAccionPrestacionPensionado.ActualizarLiquidacionYCalcular);

                        Mensajes.AgregarExitoso("U");
                        this.MostrarMensajes(Mensajes);
                        return this.RedirectToAction("Liquidacion", new { codProceso = solicitud.CodProcesoPrestacion, OP = Motor.Seguridad.Encriptar("EDITAR") });
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException does not re-render the posted model. The message is
                // shown and the liquidation is reopened from storage in edit mode.
                Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(Mensajes);
                return this.RedirectToAction("Liquidacion", new { codProceso = solicitud.CodProcesoPrestacion, OP = Motor.Seguridad.Encriptar("EDITAR") });
            }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            // This line is reached after a non-application exception, or when no button value was
            // posted.
            return this.View(solicitud);
        }
        #endregion

        #region Metodo Combos
        /// <summary>
        /// It returns a dropdown list as JSON for a cascading combo: the benefit types under the
        /// chosen parent. GET requests are allowed.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            this.CargarListaTipoPrestacion(codTipoPrestacionPadre);

            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// It returns, as JSON, the procedure types linked to the chosen benefit type;
        /// CargarListaTipoTramite explains how they are resolved.
        /// </summary>
        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            this.CargarListaTipoTramite(codTipoPrestacion);

            return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Solicitudes OT
        [HttpGet]
        public ActionResult RepartoOT()
        {
            try
            {
                // Four lists are needed by the distribution screen; CargarListaEstado loads them
                // all.
                this.CargarListaEstado();
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            // A GET shows an empty filter and runs no search.
            return this.View(new PEFiltroReparto());
        }

        [HttpPost]
        public ActionResult RepartoOT(PEFiltroReparto filtro)
        {
            try
            {
                this.CargarListaEstado();
                using (PrestacionOTPrc obj = new PrestacionOTPrc(this.Motor))
                {
                    // The filter object is passed back to the view, so whatever this call loads
                    // into it is displayed.
                    obj.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); this.MostrarMensajes(Mensajes); }
            catch (Exception ex) { this.MostrarMensajes(ex); }

            return this.View(filtro);
        }
        #endregion

        #region Metodos

        /// <summary>
        /// The client reads the JSON result: respuesta 1 on success, or 0 plus the exception
        /// message on any error. Mensajes is not used here.
        /// </summary>
        [HttpPost]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (PrestacionOTPrc obj = new PrestacionOTPrc(this.Motor))
                {
                    obj.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new { respuesta = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex) { return Json(new { respuesta = 0, error = ex.Message }, JsonRequestBehavior.AllowGet); }
            catch (Exception ex) { return Json(new { respuesta = 0, error = ex.Message }, JsonRequestBehavior.AllowGet); }
        }

        /// <summary>
        /// Only ApplicationException becomes a respuesta 0 JSON result; any other exception leaves
        /// the action uncaught.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarRepresentanteLegal(DatosRepresentanteLegal datosRepresentanteLegal)
        {
            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    obj.ActualizarRepresentanteLegal(datosRepresentanteLegal);
                }
                return Json(new { respuesta = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { respuesta = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region cargar listas

        /// <summary>
        /// Benefit types are loaded only for parent code 2. CargarListaTipoTramiteOT fills
        /// ViewBag.ListaTipoTramite with every procedure type, which is the same key
        /// CargarListaTipoTramite uses for its filtered list.
        /// </summary>
        private void CargarListaEstado()
        {
            this.CargarListaTipoPrestacion(2);
            this.CargarListaTipoTramiteOT();
            this.CargarListaEstados(false);
            this.CargarListaTipoSolicitante();
        }

        /// <summary>
        /// Realiza la busqueda de usuarioth en la vista
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO", string Usuario = "", string Descripcion = "", string CampoEtiqueta = "UsuarioAsignado", bool EsRequerido = false,
             bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // The ViewBag values configure the shared "Buscar" partial view; the parameter
            // defaults point it at the USUARIO and DESCRIPCIONUSUARIO fields.
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial looks up a typed code's description through BuscarUsuarioDescripcion
            // below.
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            // A null, empty or blank code returns empty content without calling ValidaUsuarioRol.
            string valorDescripcion = string.Empty;
            using (ClasesGeneralesHGBD obj = new ClasesGeneralesHGBD(this.Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    valorDescripcion = obj.ValidaUsuarioRol(Codigo);
            }
            return Content(valorDescripcion);
        }

        /// <summary>
        /// Both the Solicitud and Liquidacion actions call this to fill all seven dropdowns those
        /// screens use.
        /// </summary>
        public void CargarListasSolicitud()
        {
            CargarListaTipoFallo();
            CargarListaInstanciasFallo();
            CargarListaTipoParentesco();
            CargarListaTipoDocumento();
            CargarListaTipoRepresentante();

            CargarListaPorcentajeDevolucion();
            CargarListaTipoDevolucionAportes();
        }
        private void CargarListaPorcentajeDevolucion()
        {
            // The percentages are a comma-separated setting, with "12,7,5" given as the default.
            // For example, "12, 7,5" is trimmed into 12, 7 and 5, which show as "12%", "7%" and
            // "5%" after a "(seleccionar)" item with an empty value. Duplicates are kept. If the
            // setting comes back as an empty string, Split yields one empty entry, which shows as
            // "%".
            string stringvalores = this.Motor.LeerConfiguracion2("PENOT_PORCDEV", "12,7,5");
            List<string> valores = stringvalores.Split(',').Select(p => p.Trim()).ToList();
            List<SelectListItem> listaPorcentajes = new List<SelectListItem>();

            listaPorcentajes.Add(new SelectListItem
            {
                Value = "",
                Text = "(seleccionar)"
            });

            // Each item's value stays the bare number, and only the text gets the percent sign.
            listaPorcentajes.AddRange(valores.Select(porcentaje => new SelectListItem
            {
                Value = porcentaje,
                Text = porcentaje + "%"
            }));

            ViewBag.ListaPorcentajeDevolucion = listaPorcentajes;
        }



        private void CargarListaTipoDevolucionAportes()
        {


            List<SelectListItem> listaDevAportes = new List<SelectListItem>();
            listaDevAportes.Add(new SelectListItem()
            {
                Value = "",
                Text = "(seleccionar)"
            });

            // Enum.GetValues lists the members in order of their underlying values. Each item's
            // value is the member's int as text, so a posted value maps back to the enum by
            // number.
            listaDevAportes.AddRange(Enum.GetValues(typeof(EnumTipoCondicionDevolucionAportes))
                                  .Cast<EnumTipoCondicionDevolucionAportes>()
                                  .Select(e => new SelectListItem
                                  {
                                      Value = ((int)e).ToString(),
                                      Text = ObtenerTextoTipoDevolucionEnum(e)
                                  }));

            ViewBag.ListaTipoDevolucionAportes = listaDevAportes;
        }

        /// <summary>
        /// Members with no case here fall back to their enum name.
        /// </summary>
        private string ObtenerTextoTipoDevolucionEnum(EnumTipoCondicionDevolucionAportes tipo)
        {
            switch (tipo)
            {
                case EnumTipoCondicionDevolucionAportes.SoloMesadasOrdinarias:
                    return "Mesadas Ordinarias";
                case EnumTipoCondicionDevolucionAportes.SoloMesadasAdicionales:
                    return "Mesadas Adicionales";
                case EnumTipoCondicionDevolucionAportes.TodasLasMesadas:
                    return "Todas las Mesadas";
                default:
                    return tipo.ToString();
            }
        }
        private void CargarListaTipoRepresentante()
        {
            // These are fixed items; the value "1" or "2" is what gets posted.
            var lstItems = new[]
            {
                new { Value = "1", Text = "Apoderado" },
                new { Value = "2", Text = "Representante Legal" }
            }.ToList();

            ViewBag.ListaTipoRepresentante = this.CargarSelectList(lstItems, "Value", "Text", true, false, false, false);

        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc obj = new ClasesGeneralesPrc(this.Motor))
            {
                // The list comes back as an LsSel, and only its DataSource is turned into select
                // items.
                EVROLIN.HG.BD.LsSel lsSel = obj.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }
        private void CargarListaTipoParentesco()
        {
            using (ClasesGeneralesPrc obj = new ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel lsSel = obj.CargarListaTipoParentesco(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(lsSel.DataSource);
            }
        }
        private void CargarListaTipoPrestacionPadre(bool agregarItemSeleccionar = false)
        {
            // Only parent types with OPCIONES equal to 2 are included, and they are sorted by
            // name.
            var items = this.CargarListaPE<TipoPrestacionOT_MPE>(
               x => x.OPCIONES == 2
           ).OrderBy(
            o => o.TIPOPRESTACION);

            ViewBag.ListaTipoPrestacionPadre =
                CargarSelectList(
                    items,
                    "CODTIPOPRESTACION", "TIPOPRESTACION",
                    true, false, false, false
                );
        }

        private void CargarListaTipoSolicitante()
        {
            using (EvbeLio.PE.Proceso.ClasesGeneralesPrc aux = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel L_lSel;

                L_lSel = aux.CargarListaTipoSolicitante(true, false, false);

                ViewBag.ListaTipoSolicitante = DataSourceASelectList(L_lSel.DataSource);
            }
        }
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            // The child benefit types of the given parent are loaded; the
            // FiltrarListaTipoPrestacion combo and CargarListaEstado with parent 2 both use this.
            var items = this.CargarListaPE<TipoPrestacionOT_MPE>(
            x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
        );

            ViewBag.ListaTipoPrestacion =
                CargarSelectList(
                    items,
                    "CODTIPOPRESTACION", "TIPOPRESTACION",
                    true, false, false, false
                );
        }
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            // This is a two-step lookup: first the link rows for the benefit type, then the
            // procedure types whose codes appear in them. If there are no links, the code list is
            // empty and no procedure types match.
            List<TipoOTXTipoTramite_MPE> listaTipoTramite = this.CargarListaPE<TipoOTXTipoTramite_MPE>(
            x => x.CODTIPOPRESTACION == codTipoPrestacion).ToList();

            // The codes are cast to decimal? so the list's element type lines up with the Contains
            // comparison in the next query.
            List<decimal?> codigosTipoTramite = listaTipoTramite.Select(c => (decimal?)c.CODTIPOTRAMITE).ToList();

            var items = this.CargarListaPE<TipoTramiteOT_MPE>(x => codigosTipoTramite.Contains(x.CODTIPOTRAMITE));

            ViewBag.ListaTipoTramite =
                CargarSelectList(
                    items,
                    "CODTIPOTRAMITE", "TIPOTRAMITE",
                    true, false, false, false
                );
        }

        private void CargarListaTipoTramiteOT()
        {

            // The procedure types are loaded with no filter, for the distribution screen.
            var z = this.CargarListaPE<TipoTramiteOT_MPE>();

            ViewBag.ListaTipoTramite =
                CargarSelectList(
                    z,
                    "CODTIPOTRAMITE", "TIPOTRAMITE",
                    true, false, false, false
                );
        }

        private void CargarListaEstados(bool agregarItemSeleccionar = false)
        {
            // Only states not marked final, where ESESTADOFINAL is "N", are offered.
            var items = this.CargarListaPE<EstadoPrestacionOT_MPE>(
            x => x.ESESTADOFINAL == "N");

            ViewBag.ListaEstados =
                CargarSelectList(
                    items,
                    "CODESTADOPRESTACION", "ESTADOPRESTACION",
                    true, false, false, false
                );
        }

        private void CargarListaTipoFallo()
        {
            using (EvbeLio.PE.Proceso.ClasesGeneralesPrc aux = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel L_lSel;

                L_lSel = aux.CargarListaTipoFalloPrestacion(false, true, false);

                ViewBag.ListaTipoFallo = DataSourceASelectList(L_lSel.DataSource);
            }
        }
        private void CargarListaInstanciasFallo()
        {
            using (EvbeLio.PE.Proceso.ClasesGeneralesPrc obj = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel lsSel = obj.CargarListaInstanciasFallo(false, true, false);
                ViewBag.ListaInstancia = DataSourceASelectList(lsSel.DataSource);
            }
        }
        /// <summary>
        /// Carga el listado de documentos de la prestacion
        /// </summary>
        public ActionResult CargarDocumentosPP(decimal codPrestacion,
                                            decimal codTipoTramite,
                                            decimal codTipoPrestacion,
                                            decimal codTipoPrestacionPadre,
                                            string esAprobacionFinal)
        {
            // The list starts empty, so the partial always gets a non-null model.
            List<PrestacionDocumentoOT> lista = new List<PrestacionDocumentoOT>();
            try
            {
                using (PrestacionPensionadoPrc obj = new PrestacionPensionadoPrc(this.Motor))
                {
                    // The flag comes from the caller and is set before the load, so the partial
                    // sees it even if loading fails.
                    ViewBag.EsAprobacionFinal = esAprobacionFinal;

                    lista = obj.CargarDocumentosPrestacion(codPrestacion, codTipoTramite, codTipoPrestacion, codTipoPrestacionPadre);
                }
            }
            catch (Exception ex)
            {
                // Every exception is caught here. The message goes to ViewBag.MensajeError, and
                // the partial still renders with an empty list instead of using Mensajes.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosOT", lista);
        }

        #endregion
        #endregion
    }
}
