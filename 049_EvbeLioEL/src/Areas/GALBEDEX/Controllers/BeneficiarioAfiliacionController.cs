/*
 * Drives the beneficiary affiliation form of a novelty process, and every form action renders the
 * "Afiliacion" view. The GET actions build a BeneficiarioViewModel from the process beneficiary,
 * from an employee's existing family member or from a stored affiliation. The POST action stamps
 * the employee code, registers the affiliation and redirects. Each form action first calls
 * CargarListas, which fills the ViewBag select lists the view binds to, and compares the OP
 * parameter with the encrypted "EDITAR" to set ESEDITAR. Two search partials (foreign city, court)
 * share the "Buscar" view and call back into text lookups, and two JSON actions check a
 * configuration flag and query an identity document.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using BeneficiarioAfiliacionPrc = EvbeLio.FM.Proceso.BeneficiarioAfiliacionPrc;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Motor, CodEmpleado, Mensajes, MostrarMensajes and DataSourceASelectList are used here
    /// without being declared in this class, so each action depends on them being ready before it
    /// runs.
    /// </summary>
    public class BeneficiarioAfiliacionController : NovedadBaseController
    {
        #region Beneficiario

        [HttpGet]
        public ActionResult Beneficiario(decimal codProcesoNovedad, string OP)
        {
            BeneficiarioViewModel beneficiarioViewModel = new BeneficiarioViewModel();
            if (string.IsNullOrEmpty(OP))
                OP = Motor.Seguridad.Encriptar("EDITAR");
            try
            {
                // Lists load inside the try, so if one of them throws, the catch below still
                // renders the view, with the empty model and with ViewBag lists missing.
                this.CargarListas();
                using (BeneficiarioAfiliacionPrc seleccPrc = new BeneficiarioAfiliacionPrc(Motor))
                {
                    beneficiarioViewModel = seleccPrc.CargarBeneficiario(codProcesoNovedad);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    // Looks up a stored affiliation for the novelty. A non-empty first surname
                    // counts as "one exists". In that case the stored record replaces the process
                    // data, but it keeps the authorization text, the declaration text and the edit
                    // flag just computed from the process load.
                    BeneficiarioViewModel model = seleccPrc.ConsultarAfiliacion(beneficiarioViewModel.CODNOVEDAD);
                    if (!string.IsNullOrEmpty(model.APELLIDO1))
                    {
                        model.AUTORIZATEXTO = beneficiarioViewModel.AUTORIZATEXTO;
                        model.DECLAROTEXTO = beneficiarioViewModel.DECLAROTEXTO;
                        model.ESEDITAR = beneficiarioViewModel.ESEDITAR;
                        beneficiarioViewModel = model;
                    }
                    else
                    {
                        // With no stored affiliation, the form starts with disability type 4 and
                        // grade 1 preselected.
                        beneficiarioViewModel.CODTIPODISCAPACIDAD = new decimal(4);
                        beneficiarioViewModel.CODGRADODISCAPACIDAD = 1;
                    }

                    // Runs on both branches. When the stored model was adopted, this assigns the
                    // value to itself. Otherwise the affiliate type still comes from the
                    // affiliation lookup, even though its surname was empty.
                    beneficiarioViewModel.CODTIPOAFILIADO = model.CODTIPOAFILIADO;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Bloqueante);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            // Success and failure both end here. After an error the model is whatever was built
            // before the throw, possibly the fresh empty instance.
            return View("Afiliacion", beneficiarioViewModel);
        }

        [HttpGet]
        public ActionResult BeneficiarioExistente(decimal codFamiliar,decimal codProcesoNovedad, string OP)
        {
            BeneficiarioViewModel beneficiarioViewModel = new BeneficiarioViewModel();
            if (string.IsNullOrEmpty(OP))
                OP = Motor.Seguridad.Encriptar("EDITAR");
            try
            {
                this.CargarListas();
                using (BeneficiarioAfiliacionPrc seleccPrc = new BeneficiarioAfiliacionPrc(Motor))
                {
                    // Loads by process, current employee and family member. Unlike Beneficiario,
                    // it makes no stored-affiliation lookup and sets no disability defaults.
                    beneficiarioViewModel = seleccPrc.CargarBeneficiario(codProcesoNovedad,CodEmpleado, codFamiliar);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Bloqueante);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View("Afiliacion", beneficiarioViewModel);
        } 
       
        [HttpGet]
        public ActionResult Consultar(decimal codNovedad, string OP)
        {
            BeneficiarioViewModel beneficiarioViewModel = new BeneficiarioViewModel();
            if (string.IsNullOrEmpty(OP))
                OP = Motor.Seguridad.Encriptar("CONSULTAR");
            try
            {
                this.CargarListas();
                using (BeneficiarioAfiliacionPrc seleccPrc = new BeneficiarioAfiliacionPrc(Motor))
                {
                    beneficiarioViewModel = seleccPrc.ConsultarAfiliacion(codNovedad);
                    beneficiarioViewModel.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Bloqueante);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View("Afiliacion", beneficiarioViewModel);
        } 

        [HttpPost]
        public ActionResult Beneficiario(BeneficiarioViewModel beneficiarioViewModel)
        {
            try
            {
                this.CargarListas();
                using (BeneficiarioAfiliacionPrc seleccPrc = new BeneficiarioAfiliacionPrc(Motor))
                {
                    // The employee code always comes from the controller's CodEmpleado,
                    // overwriting any value that arrived with the posted form.
                    beneficiarioViewModel.CODEMPLEADO = CodEmpleado;
                    seleccPrc.AfiliacionBeneficiarioREG(beneficiarioViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    // The success message is queued before the redirect. RedirectToActionPermanent
                    // answers with HTTP 301 to ProcesoNovedad for the same novelty code.
                    return RedirectToActionPermanent("ProcesoNovedad", "ProcesoNovedad", new { codNovedad = beneficiarioViewModel.CODNOVEDAD});
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Bloqueante);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View("Afiliacion", beneficiarioViewModel);
        }

        #endregion Beneficiario

        #region Buscar

        #region BuscarCiudadExt

        /// <summary>
        /// Every setting travels through ViewBag to the shared "Buscar" partial. CampoCodigo and
        /// CampoDescripcion name the form inputs, so the partial can bind to any field pair.
        /// NombreAccion points the partial at the description lookup below.
        /// </summary>
        public PartialViewResult BuscarCiudadExt(string CampoCodigo = "CodCiudad", string CampoDescripcion = "Ciudad", string CodCiudad = "", string Ciudad = "", string CampoEtiqueta = "Ciudad", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadExt(CampoCodigo, CampoDescripcion);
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

        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            // A blank code or any exception yields empty content instead of an error response, so
            // the caller cannot tell "not found" from "failed".
            string res = string.Empty;
            try
            {
                ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    res = prc.ValidarCiudadExt(Codigo);
            }
            catch (Exception)
            {
                res = string.Empty;
            }
            return Content(res);
        }

        #endregion BuscarCiudadExt
        #region BuscarJuzgado

        public PartialViewResult BuscarJuzgado(string CampoCodigo = "CodTercero", string CampoDescripcion = "Tercero", string CodTercero = "", string Juzgado = "", string CampoEtiqueta = "Juzgado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Condicion = "")
        {
            // Single quotes in Condicion are doubled before it goes into the filter text. For
            // example O'R becomes ESJUZGADO = 'O''R'. An empty or blank Condicion sends no filter
            // at all.
            string strCondicion = !string.IsNullOrWhiteSpace(Condicion) ? string.Format("ESJUZGADO = '{0}'", Condicion.Replace("'", "''")) : string.Empty;
            ViewBag.JsBuscar = BuscarPPJs.BuscarJuzgado(CampoCodigo, CampoDescripcion, strCondicion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodTercero;
            ViewBag.Descripcion = Juzgado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarJuzgadoDescripcion");
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarJuzgadoDescripcion(string Codigo)
        {
            string res = string.Empty;
            try
            {
                ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    res = prc.ValidarJuzgado(Codigo);
            }
            catch (Exception)
            {
                res = string.Empty;
            }
            return Content(res);
        }

        #endregion BuscarJuzgado

        #endregion Buscar

        #region Generales

        /// <summary>
        /// Each list helper opens its own ClasesGeneralesPrc inside using, so the processor is
        /// disposed after one query. The result is stored under a fixed ViewBag key that the view
        /// reads.
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaTipoDocumento("", false, true);
                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaEstadoCivil()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaEstadoCivil(false, true);
                ViewBag.ListaEstadoCivil = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaGrupoSanguineo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaGrupoSanguineo("", false, true);
                ViewBag.ListaGrupoSanguineo = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoDiscapacidad()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaTipoDiscapacidad(false, false, false);
                ViewBag.ListaTipoDiscapacidad = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaGradoDiscapacidad()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaGradoDiscapacidad(false, false, false);
                ViewBag.ListaGradoDiscapacidad = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaSexo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaSexo(false, true);
                ViewBag.ListaSexo = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaParentesco()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaParentesco(false, true);
                ViewBag.ListaParentesco = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaParentescoFM()
        {
            // Uses the FM-namespace ClasesGeneralesPrc but writes the same ViewBag.ListaParentesco
            // key as CargarListaParentesco. Whichever of the two runs last decides the list, and
            // CargarListas calls only this one.
            using (EvbeLio.FM.Proceso.ClasesGeneralesPrc program = new FM.Proceso.ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaParentesco(false, true);
                ViewBag.ListaParentesco = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaFamiliar(decimal codEmpleado)
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaFamiliar(codEmpleado, false, false, false);
                // The family list depends on the employee code passed in. It is the only list
                // converted with the extra true argument.
                ViewBag.ListaFamiliar = DataSourceASelectList(ls.DataSource, true);
            }
        }

        private void CargarListaMotivoRechazo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaMotivoRechazo(false, false, true);
                ViewBag.ListaMotivoRechazo = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Runs about a dozen queries on every form request. CargarListaLiteral also loads the
        /// prefix, suffix and orientation lists, so those have no separate call here.
        /// </summary>
        private void CargarListas()
        {
            this.CargarListaFamiliar(CodEmpleado);
            this.CargarListaTipoDocumento();
            this.CargarListaGrupoSanguineo();
            this.CargarListaSexo();
            this.CargarListaParentescoFM();
            this.CargarListaParaDireccion();
            this.CargarListaLiteral();
            this.CargarListaEstadoCivil();
            this.CargarListaTipoDiscapacidad();
            this.CargarListaGradoDiscapacidad();
            this.CargarListaTipoFallo();
            this.CargarListaMotivoRechazo();
        }

        #endregion

        #region Nomenclatura

        /// <summary>
        /// Carga la lista de tipos de vía para la dirección
        /// </summary>
        private void CargarListaParaDireccion()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                // Each nomenclature list passes a raw filter fragment that picks one
                // GrupoNomenclatura and active rows (Activo='S'). The helpers differ only in the
                // group name and the ViewBag key.
                string Condicion = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                LsSel ls = program.CargarListaDireccionNomenclatura(Condicion, false, true);
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaLiteral()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                string Condicion = " GrupoNomenclatura='LETRA' and Activo='S'";
                LsSel ls = program.CargarListaDireccionNomenclatura(Condicion, false, true);
                // The same list instance is stored under three ViewBag keys, so a change to one of
                // them shows in all three.
                List<SelectListItem> ListaLetra = DataSourceASelectList(ls.DataSource);
                ViewBag.ListaLetraViaPrincipal = ListaLetra;
                ViewBag.ListaLetraViaSecundaria = ListaLetra;
                ViewBag.ListaLetraPrefijo = ListaLetra;
            }
            this.CargarListaPrefijo();
            this.CargarListaSufijo();
            this.CargarListaOrientacion();
        }

        private void CargarListaPrefijo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                string Condicion = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                LsSel ls = program.CargarListaDireccionNomenclatura(Condicion, false, true);
                ViewBag.ListaPrefijo = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaSufijo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                string Condicion = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                LsSel ls = program.CargarListaDireccionNomenclatura(Condicion, false, true);
                // The suffix list is stored under ListaLetraSufijo, not under a name that follows
                // ListaPrefijo.
                ViewBag.ListaLetraSufijo = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaOrientacion()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                string Condicion = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                LsSel ls = program.CargarListaDireccionNomenclatura(Condicion, false, true);
                ViewBag.ListaOrientacion = DataSourceASelectList(ls.DataSource);
            }
        }

        #endregion

        #region Acción
        private void CargarListaTipoFallo()
        {
            using (ClasesGeneralesPrc program = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = program.CargarListaTipoFallo(false, true);
                ViewBag.ListaTipoFallo = DataSourceASelectList(ls.DataSource);
            }
        }

        [HttpGet]
        public JsonResult ValidarConfiguracionRegistraduria()
        {
            // The setting defaults to "N", and only the exact value "S" returns code 1. Every
            // other value returns 0. AllowGet is needed because MVC refuses JSON results on GET
            // requests without it.
            bool armarurl = (Motor.LeerConfiguracion2("RNEC_AFILIACION", "N") == "S");
            if (armarurl)
                return Json(new { CodigoRespuesta = 1 },
                    JsonRequestBehavior.AllowGet);
            else
                return Json(new { CodigoRespuesta = 0 },
                    JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult ConsultarCedulaRegistraduria(string numeroDocumento)
        {
            RespuestaRegistraduria_M datosRegistraduria = new RespuestaRegistraduria_M();
            try
            {
                using (RegistraduriaServicioPrc prc = new RegistraduriaServicioPrc(Motor))
                {
                    // Queries first, then validates the answer. The validation can throw, and the
                    // catch blocks below turn the throw into a response code.
                    datosRegistraduria = prc.ConsultaRegistraduriaIndividual(numeroDocumento, false, true);
                    prc.ValidacionRespuesta(datosRegistraduria, true);
                    return Json(new { CodigoRespuesta = 1, Detalles = datosRegistraduria, Mensaje = "" },
                        JsonRequestBehavior.AllowGet);                    
                }
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                // A failed HTTP call to the service returns code 0 with the exception message.
                return Json(new { CodigoRespuesta = 0, Detalles = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                if (ex.InnerException != null)
                {
                    return Json(new { CodigoRespuesta = 0, Detalles = ex.Message }, JsonRequestBehavior.AllowGet);                    
                }
                return Json(new { CodigoRespuesta = 2, Detalles = ex.Message, Respuesta = datosRegistraduria }, JsonRequestBehavior.AllowGet);                
            }
            catch (Exception ex)
            {
                // Any other failure also maps to code 0. So callers see 1 for success, 2 for a
                // validation message, and 0 for everything else.
                return Json(new { CodigoRespuesta = 0, Detalles = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
