/*
 * Serves the MVC pages for contributor novelty processes: filtering them, creating one, viewing a
 * process, editing or consulting a contributor novelty, and two lookup widgets for courts and
 * foreign cities. Each page action fills ViewBag with select lists first and then hands the view
 * model to a CotizantePrc, or to ProcesoNovedadPrc and NovedadPrc, built over the shared Motor and
 * disposed right after. ApplicationException messages are shown as informative messages and other
 * exceptions go to MostrarMensajes. The action then returns the same view, so a failed load or
 * save still renders the page with whatever model it had. ReportarNovedad and ConsultarNovedad
 * have no such handler and only send the user on to Actualizar or Consultar.
 */
#pragma warning disable 1591

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    using EVROLIN.HG.Comun;
    using EvbeLio.FM.Modelo;
    using EvbeLio.FM.Proceso;
    using EvbeLio.PP.Modelo;
    using EvbeLio.PP.Proceso;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;
    using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
    using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;

    public class CotizanteNovedadController : NovedadBaseController
    {
        #region Acciones

        /// <summary>
        /// Builds the empty filter form. The document type, document number and entity are not
        /// declared in this class and come from the base controller, and the employee code is the
        /// current user of Motor.Certificado turned into a decimal.
        /// </summary>
        public ActionResult Filtro()
        {
            ProcesoNovedadFiltroViewModel procesoNovedadFiltroViewModel = new ProcesoNovedadFiltroViewModel();

            try
            {
                // Same list call as every novelty-type page here: the "all" item is added and only
                // the last flag, EsNovedadCotizanteFMG, is turned on. It runs first so the
                // dropdown exists even if a later line throws.
                CargarListaTipoNovedad(true, false, false, false, false, true);
                procesoNovedadFiltroViewModel.CodTipoDocumento = CodTipoDocumento;
                procesoNovedadFiltroViewModel.NumeroDocumento = NumeroDocumento;
                procesoNovedadFiltroViewModel.CodEntidad = CodEntidad;
                // A user value that is not numeric makes Convert.ToDecimal throw FormatException,
                // which the generic catch turns into a message while the partly filled model is
                // still shown.
                procesoNovedadFiltroViewModel.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(procesoNovedadFiltroViewModel);
        }


        /// <summary>
        /// Re-runs the search: CargarProcesoNovedadFiltro takes the posted criteria and returns the
        /// model the view shows, results included.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            try
            {
                CargarListaTipoNovedad(true, false, false, false, false, true);

                using (CotizantePrc cotizantePrc = new CotizantePrc(Motor))
                {
                    // The returned model replaces the posted one, so the posted object is only
                    // kept when this call throws.
                    procesoNovedadFiltro = cotizantePrc.CargarProcesoNovedadFiltro(procesoNovedadFiltro);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(procesoNovedadFiltro);
        }


        /// <summary>
        /// Prepares the creation form with the same defaults as the GET Filtro action: document,
        /// entity and current user as employee code.
        /// </summary>
        [HttpGet]
        public ActionResult Crear()
        {
            CrearViewModel crearViewModel = new CrearViewModel();

            try
            {
                CargarListaTipoNovedad(true, false, false, false, false, true);
                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEntidad = CodEntidad;
                crearViewModel.CodEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(crearViewModel);
        }


        /// <summary>
        /// Creates the novelty process through CrearProcesoNovedadAPI and, on success, sends a
        /// permanent (301) redirect to ProcesoNovedad with the returned value as codNovedad.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(CrearViewModel crearViewModel)
        {
            try
            {
                CargarListaTipoNovedad(true, false, false, false, false, true);

                using (CotizantePrc cotizantePrc = new CotizantePrc(Motor))
                {
                    var resultado = cotizantePrc.CrearProcesoNovedadAPI(crearViewModel);
                    // Returning inside the using block still disposes cotizantePrc before the
                    // redirect result runs; on any exception control falls through and the form is
                    // shown again with the posted values.
                    return RedirectToActionPermanent("ProcesoNovedad", new { codNovedad = resultado });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(crearViewModel);
        }


        /// <summary>
        /// Shows one novelty process. The code is put on the model before the load, because
        /// CargarProcesoNovedad receives the model and not the bare code.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoNovedad(decimal codNovedad)
        {
            ProcesoNovedadViewModel procesoNovedadViewModel = new ProcesoNovedadViewModel();

            try
            {
                procesoNovedadViewModel.CodNovedad = codNovedad;

                using (CotizantePrc cotizantePrc = new CotizantePrc(Motor))
                {
                    // If this call throws, the view gets a model holding only CodNovedad plus the
                    // error message.
                    procesoNovedadViewModel = cotizantePrc.CargarProcesoNovedad(procesoNovedadViewModel);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(procesoNovedadViewModel);
        }


        /// <summary>
        /// Sends the user to the editor that matches the novelty type of a process, found in two
        /// steps: process by its code, then the novelty by the process's CODNOVEDAD. There is no
        /// try/catch, so lookup errors reach the MVC pipeline.
        /// </summary>
        public ActionResult ReportarNovedad(decimal codProcesoNovedad)
        {

            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    ProcesoNovedad_MFM procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                    Novedad_MFM novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
                    string numeroDocumento = novedad.NUMERODOCUMENTO;

                    decimal codTipoDocumento = novedad.CODTIPODOCUMENTO;
                    // The stored CODTIPONOVEDAD is cast straight to EnumFMTipoNovedad, and only
                    // the RETIRO_COTIZANTE member has a route.
                    EnumFMTipoNovedad enumFMTipoNovedad = (EnumFMTipoNovedad)novedad.CODTIPONOVEDAD;

                    // The encrypted "EDITAR" goes out as OP, and Actualizar compares it with a new
                    // encryption of the same word to turn on edit mode.
                    var enc = Motor.Seguridad.Encriptar("EDITAR");
                    switch (enumFMTipoNovedad)
                    {
                        case EnumFMTipoNovedad.RETIRO_COTIZANTE:
                            // Route values are the process code, the document number as
                            // numDocumento, the document type and OP, matching the GET Actualizar
                            // signature.
                            return RedirectToAction("Actualizar", new { codProcesoNovedad, numDocumento = numeroDocumento, codTipoDocumento, OP = enc });
                        default:
                            // Any other novelty type ends here with NotImplementedException.
                            throw new NotImplementedException();
                    }
                }
            }
        }

        /// <summary>
        /// Read-only counterpart of ReportarNovedad that starts from a novelty code and redirects
        /// to the Consultar action of the current controller.
        /// </summary>
        public ActionResult ConsultarNovedad(decimal codNovedad)
        {
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    Novedad_MFM novedad = novedadPrc.Seleccionar(codNovedad);
                    EnumFMTipoNovedad enumFMTipoNovedad = (EnumFMTipoNovedad)novedad.CODTIPONOVEDAD;

                    // OP carries the encrypted "CONSULTAR", and OPVolver = "Actualizar" goes along
                    // as a route value. Only MORA_COTIZANTE is routed, and other types throw
                    // NotImplementedException.
                    var enc = Motor.Seguridad.Encriptar("CONSULTAR");
                    switch (enumFMTipoNovedad)
                    {
                        case EnumFMTipoNovedad.MORA_COTIZANTE:
                            return RedirectToAction("Consultar", new { codNovedad, OP = enc, OPVolver = "Actualizar" });
                        default:
                            throw new NotImplementedException();
                    }
                }
            }
        }

        /// <summary>
        /// Loads a contributor for the editor. OP decides whether the page is in edit mode, and a
        /// missing or empty OP counts as edit.
        /// </summary>
        [HttpGet]
        public ActionResult Actualizar(decimal codProcesoNovedad, string numDocumento, decimal codTipoDocumento, string OP)
        {
            NovedadViewModel novedadViewModel = new NovedadViewModel();

            if (string.IsNullOrEmpty(OP))
            {
                // With the default filled in, the ESEDITAR check below becomes true whenever
                // Encriptar returns the same text for the same input. The default is set outside
                // the try block, so an error in Encriptar is not caught here.
                var enc = Motor.Seguridad.Encriptar("EDITAR");
                OP = enc;
            }

            try
            {
                // CargarListas covers document type, blood group, kinship, the address
                // nomenclature lists and ruling type, and the four calls after it add sex, marital
                // status and disability data. All of them run before the load so the dropdowns are
                // filled even when CargarCotizante fails.
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (CotizantePrc cotizantePrc = new CotizantePrc(Motor))
                {
                    novedadViewModel = cotizantePrc.CargarCotizante(codProcesoNovedad, numDocumento, codTipoDocumento);
                    // ESEDITAR is true only when OP matches the encrypted "EDITAR"; any other
                    // value, including the encrypted "CONSULTAR", leaves the form read-only.
                    novedadViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View("Actualizar", novedadViewModel);
        }

        /// <summary>
        /// Saves the edited contributor through NovedadCotizante. The lists are reloaded first
        /// because a failed save shows the same "Actualizar" view again, and it needs them in
        /// ViewBag.
        /// </summary>
        [HttpPost]
        public ActionResult Actualizar(NovedadViewModel novedadViewModel)
        {
            try
            {
                CargarListas();
                CargarListaSexo();
                CargarListaEstadoCivil();
                CargarListaTipoDiscapacidad();
                CargarListaGradoDiscapacidad();

                using (CotizantePrc cotizantePrc = new CotizantePrc(Motor))
                {
                    cotizantePrc.NovedadCotizante(novedadViewModel);
                }

                // The success message is queued before the redirect, so it has to live past the
                // request, for instance through whatever store MostrarMensajes uses.
                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);

                // Unlike Crear, the target controller is named outright; the novelty code comes
                // from the posted model's CODNOVEDAD.
                return RedirectToActionPermanent("ProcesoNovedad", "CotizanteNovedad", new { codNovedad = novedadViewModel.CODNOVEDAD });
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Informativo);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View("Actualizar", novedadViewModel);
        }

        /// <summary>
        /// Renders the shared "Buscar" partial set up for courts. Every parameter has a default, so
        /// the widget can be placed with none, and Condicion is the only one that changes the
        /// search.
        /// </summary>
        public PartialViewResult BuscarJuzgado(string CampoCodigo = "CodTercero", string CampoDescripcion = "Tercero",
                             string CodTercero = "", string Juzgado = "", string CampoEtiqueta = "Juzgado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Condicion = "")
        {
            var condicion_Adicional = "";
            if (!string.IsNullOrWhiteSpace(Condicion))
            {
                // Doubling each single quote keeps the value inside the quoted literal of the
                // filter; for example, a Condicion of S gives ESJUZGADO = 'S', and a blank
                // Condicion leaves the extra filter empty.
                condicion_Adicional = string.Format("ESJUZGADO = '{0}'", Condicion.Replace("'", "''"));
            }

            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarJuzgado(CampoCodigo, CampoDescripcion, condicion_Adicional);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodTercero;
            ViewBag.Descripcion = Juzgado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            // The partial gets the URL of BuscarJuzgadoDescripcion as the action that turns a
            // typed code into a description.
            ViewBag.NombreAccion = Url.Action("BuscarJuzgadoDescripcion");

            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns the court description for a code as plain text. A blank code skips the lookup,
        /// and any exception is swallowed, so the caller gets an empty string either way.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarJuzgadoDescripcion(string Codigo)
        {
            string resultado = string.Empty;

            try
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo)) resultado = clasesGeneralesPrc.ValidarJuzgado(Codigo);
            }
            catch { resultado = string.Empty; }

            return Content(resultado);
        }

        /// <summary>
        /// Same partial and ViewBag keys as BuscarJuzgado, but for foreign cities, with no extra
        /// filter and BuscarCiudadExtDescripcion as the description action.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad",
                            string CodCiudad = "", string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadExt(CampoCodigo, CampoDescripcion);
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
        /// Mirrors BuscarJuzgadoDescripcion with ValidarCiudadExt: an empty body for a blank code
        /// or on any error, the description text otherwise.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string resultado = string.Empty;

            try
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo)) resultado = clasesGeneralesPrc.ValidarCiudadExt(Codigo);
            }
            catch { resultado = string.Empty; }

            return Content(resultado);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Puts the novelty-type select list in ViewBag.ListaTipoNovedad. It uses the FM
        /// ClasesGeneralesPrc; the short ClasesGeneralesPrc name in this file refers to the PP one
        /// through the alias at the top.
        /// </summary>
        private void CargarListaTipoNovedad(bool agregarItemTodo = false
                        , bool agregarItemSeleccionar = false
                        , bool EsNovedadBeneficiario = false
                        , bool EsNovedadCotizante = false
                        , bool EsNovedadPadreCotizante = false
                        , bool EsNovedadCotizanteFMG = false)
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                // The literal 1 and the false in fourth place are fixed, and the caller's flags go
                // into the remaining positions in order.
                var lsSel = clasesGeneralesPrc.CargarListaTipoNovedad(1, agregarItemTodo, agregarItemSeleccionar, false, EsNovedadBeneficiario, EsNovedadCotizante, EsNovedadPadreCotizante, EsNovedadCotizanteFMG);
                ViewBag.ListaTipoNovedad = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        /// <summary>
        /// The list helpers below share one pattern: a PP ClasesGeneralesPrc loads a list, and its
        /// DataSource is turned into a SelectList under one ViewBag key.
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaTipoDocumento("", false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaGrupoSanguineo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaGrupoSanguineo("", false, true, false);
                ViewBag.ListaGrupoSanguineo = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaParentesco()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {

                var lsSel = clasesGeneralesPrc.CargarListaParentesco(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        /// <summary>
        /// Writes the same ViewBag.ListaParentesco key as CargarListaParentesco, so whichever runs
        /// last wins; CargarListas calls this FM version.
        /// </summary>
        private void CargarListaParentescoFM()
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaParentesco(false, true, false, false);
                ViewBag.ListaParentesco = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        /// <summary>
        /// Builds the affiliate dropdown by hand: each item becomes value NumeroDocumento, text
        /// NombreCompleto. A null or empty result still yields an empty list rather than null in
        /// ViewBag. CodAfiliado is not declared in this class.
        /// </summary>
        private void CargarListaAfiliado(bool activo = true)
        {
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                List<AfiliadoItem> lista = clasesGeneralesPrc.CargarListaAfiliadosAPI(CodAfiliado, false, true, false, activo, true, false);
                List<SelectListItem> listaDevolver = new List<SelectListItem>();

                if (lista != null && lista.Any())
                {
                    foreach (var item in lista)
                    {
                        var ddlItem = new SelectListItem();
                        ddlItem.Value = item.NumeroDocumento;
                        ddlItem.Text = item.NombreCompleto;

                        listaDevolver.Add(ddlItem);
                    }
                }

                ViewBag.ListaAfiliado = listaDevolver;
            }
        }

        private void CargarListaSexo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaSexo(false, true, false);
                ViewBag.ListaSexo = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaEstadoCivil()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaEstadoCivil(false, true, false);
                ViewBag.ListaEstadoCivil = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        /// <summary>
        /// Unlike the sex and marital status lists, the disability type and grade lists pass false
        /// as their second argument.
        /// </summary>
        private void CargarListaTipoDiscapacidad()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaTipoDiscapacidad(false, false, false);
                ViewBag.ListaTipoDiscapacidad = DataSourceASelectList(lsSel.DataSource, false);
            }
        }


        private void CargarListaGradoDiscapacidad()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaGradoDiscapacidad(false, false, false);
                ViewBag.ListaGradoDiscapacidad = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaTipoFallo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = clasesGeneralesPrc.CargarListaTipoFallo(false, true, false);
                ViewBag.ListaTipoFallo = DataSourceASelectList(lsSel.DataSource, false);
            }
        }


        /// <summary>
        /// The address helpers share CargarListaDireccionNomenclatura and differ only in the
        /// GrupoNomenclatura value of the filter; each keeps only rows with Activo='S'.
        /// </summary>
        private void CargarListaDirecionNomenclatura()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var condicionAdicional = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                var lsSel = clasesGeneralesPrc.CargarListaDireccionNomenclatura(condicionAdicional, false, true, false);
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaLiteral()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var condicionAdicional = " GrupoNomenclatura='LETRA' and Activo='S'";
                var lsSel = clasesGeneralesPrc.CargarListaDireccionNomenclatura(condicionAdicional, false, true, false);
                // One SelectList object is shared by three ViewBag keys, for the letter of the
                // main road, the secondary road and the prefix, so the data loads once.
                var selectList = DataSourceASelectList(lsSel.DataSource, false);
                ViewBag.ListaLetraViaPrincipal = selectList;
                ViewBag.ListaLetraViaSecundaria = selectList;
                ViewBag.ListaLetraPrefijo = selectList;
            }
        }

        private void CargarListaPrefijo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var condicionAdicional = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                var lsSel = clasesGeneralesPrc.CargarListaDireccionNomenclatura(condicionAdicional, false, true, false);
                ViewBag.ListaPrefijo = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        /// <summary>
        /// This list is stored under ListaLetraSufijo, not a ListaSufijo key.
        /// </summary>
        private void CargarListaSufijo()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var condicionAdicional = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                var lsSel = clasesGeneralesPrc.CargarListaDireccionNomenclatura(condicionAdicional, false, true, false);
                ViewBag.ListaLetraSufijo = DataSourceASelectList(lsSel.DataSource, false);
            }
        }

        private void CargarListaOrientacion()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                var condicionAdicional = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                var lsSel = clasesGeneralesPrc.CargarListaDireccionNomenclatura(condicionAdicional, false, true, false);
                ViewBag.ListaOrientacion = DataSourceASelectList(lsSel.DataSource, false);
            }
        }


        /// <summary>
        /// Loads the five address lists; each writes its own ViewBag keys, so the order of the
        /// calls does not change the result.
        /// </summary>
        private void CargarListaParaDireccion()
        {
            CargarListaPrefijo();
            CargarListaSufijo();
            CargarListaOrientacion();
            CargarListaDirecionNomenclatura();
            CargarListaLiteral();
        }

        /// <summary>
        /// Common list set for the contributor editor, used by both Actualizar actions before the
        /// view is rendered.
        /// </summary>
        private void CargarListas()
        {
            CargarListaTipoDocumento();
            CargarListaGrupoSanguineo();
            CargarListaParentescoFM();
            CargarListaParaDireccion();
            CargarListaTipoFallo();
        }

        #endregion
    }
}
#pragma warning restore 1591
