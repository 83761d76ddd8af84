/*
 * Serves the MVC screens that maintain an organizational structure: structures, the tree of
 * dependencies inside each one, the positions (cargos) attached to a dependency, and the
 * occurrences under each position. The filter screen acts as the hub. Its POST stores the current
 * selection (a GestionOcurrencia_MEO) in TempData under "GesOc" and redirects to the create, edit
 * or delete action named by the origen value. Those actions update that entry and redirect back,
 * so the filter reopens on the affected node. Views get their data from the Cargar* helpers, which
 * copy the first row of a process-layer DataTable into a model, and from ViewBag select lists
 * built by DataSourceASelectList. The JSON actions feed the client-side dependency tree and the
 * occurrence dialogs, and the shared Motor is passed to every process and data object they create.
 */
#region NAMESPACES
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EOModelo = EvbeLio.EO.Modelo;
using EOBD = EvbeLio.EO.BD;
using System.Diagnostics;
using System.IO;
#endregion

namespace EvbeLio.EO.Web.Controllers
{
    /// <summary>
    /// Descripción: Controlador para la captura de Estructuras Organizacionales Simples 
    /// </summary>

    public class EstructuraController : HGBaseController
    {
        #region "MANEJO_ESTADO"
        /// <summary>
        /// Runs before every action and sets the default toolbar: filter and new on, delete and
        /// save off. An action that calls ConfigurarBotones in its own body does so after this
        /// method, because OnActionExecuting runs before the action body.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);
        }
        #endregion

        #region "VISTA_PRINCIPAL"
        /// <summary>
        /// Shows the filter screen. The selection it reopens comes from TempData, where the Filtro
        /// POST or the create and delete actions leave it just before redirecting here. On a first
        /// visit the model is null and the view starts empty.
        /// </summary>
        public ActionResult Filtro()
        {
            GestionOcurrencia_MEO model = TempData["GesOc"] as GestionOcurrencia_MEO;

            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: true, bImplementaBtnGuardar: false);

            // Fills ViewBag.EstructuraList and ViewBag.ReglasList, which the filter view reads, so
            // this call must come before View.
            ListaEstructura();
            ViewBag.ScriptConfirmacion = Scripts.ConfirmarEliminar();
            return View(model);
        }
        /// <summary>
        /// Dispatches the filter form. origen names the operation the user clicked. Each known
        /// value redirects to the matching GET action, passing the codes that action needs. Any
        /// other value, including null, just redisplays the filter with the posted selection.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Filtro(GestionOcurrencia_MEO model, string origen)
        {
            // Saved before any redirect so the target action, and the filter screen it later
            // returns to, can read the current selection. The delete actions refuse to run unless
            // their codes match this stored copy.
            TempData["GesOc"] = model;

            if (origen == "addDependencia")
                return RedirectToAction("Dependencia", new { Tab = "EOESMVC", Modo = "I", sCodEstructura = model.CodEstructura, sCodDependencia = model.CodDependencia });
            else if (origen == "edtDependencia")
                return RedirectToAction("EditarDependencia", new { Tab = "EOESMVC", Modo = "U", sCodDependencia = model.CodDependencia });
            else if (origen == "delDependencia")
                return RedirectToAction("EliminarDependencias", new { Tab = "EOESMVC", Modo = "D", sCodDependencia = model.CodDependencia });
            else if (origen == "traslados")
                return RedirectToAction("Filtro", "TrasladoOcurrencia", new { Tab = "EOESMVC", Modo = "I" });
            else if (origen == "addCargo")
                return RedirectToAction("Cargo", new { Tab = "EOESMVC", Modo = "I", sCodEstructura = model.CodEstructura, sCodDependencia = model.CodDependencia });
            else if (origen == "edtCargo")
                return RedirectToAction("EditarCargo", new { Tab = "EOESMVC", Modo = "U", sCodEstructura = model.CodEstructura, sCodDependencia = model.CodDependencia, sCodCargo = model.CodCargo, sConsecutivo = model.Consecutivo });
            else if (origen == "delCargo")
                return RedirectToAction("EliminarCargo", new { Tab = "EOESMVC", Modo = "D", sCodEstructura = model.CodEstructura, sCodDependencia = model.CodDependencia, sCodCargo = model.CodCargo, sConsecutivo = model.Consecutivo });
            else
            {
                ListaEstructura();
                // HTML helpers prefer ModelState values over model values, so removing this entry
                // makes the view render SelecionFiltros from the model rather than from what was
                // posted.
                ModelState.Remove("SelecionFiltros");
                return View("Filtro", model);
            }

        }
        #endregion

        #region "ESTRUCTURAS"
        /// <summary>
        /// Opens the structure form empty, with the type, tree, administrative act and state lists
        /// loaded into ViewBag.
        /// </summary>
        public ActionResult Crear()
        {
            Estructura_MEO model = new Estructura_MEO();
            ViewBag.Title = "Crear Estructura";

            CargarListasEstructuras();
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Crear(Estructura_MEO model)
        {
            return View();
        }
        /// <summary>
        /// Reuses the Crear view for editing. The lists are loaded first, then the stored structure
        /// row is copied into the model; an unknown codigo leaves the fields at their defaults.
        /// </summary>
        public ActionResult Editar(string codigo)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: true, bImplementaBtnGuardar: false);

            Estructura_MEO model = new Estructura_MEO();
            ViewBag.Title = "Editar Estructura";

            CargarListasEstructuras();
            CargarDataEstructura(model, codigo);

            return View("Crear", model);
        }

        /// <summary>
        /// Runs the process layer's field validation on the posted structure. A validation failure
        /// surfaces as an exception whose message is shown, and both catch branches add the message
        /// with the same Aplicacion type.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Editar(Estructura_MEO model)
        {
            ViewBag.Title = "Editar Estructura";
            try
            {
                using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
                {
                    MORCH.ValidacionCampos(model);
                }
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
            }
            // CargarDataEstructura overwrites every column it finds for model.CODIGO, so after
            // this the form shows the stored values of those fields rather than the posted ones.
            CargarListasEstructuras();
            CargarDataEstructura(model, model.CODIGO);
            return View("Crear", model);
        }


        #endregion

        #region "DEPENDENCIAS"
        /// <summary>
        /// Prepares a new dependency as a child of sCodDependencia inside structure sCodEstructura.
        /// The new node inherits the parent's code as CODPADRE and the parent's NIVEL. The code
        /// width comes from the tree format of the child level, and a proposed next code and
        /// default name are filled in.
        /// </summary>
        public ActionResult Dependencia(string sCodEstructura, string sCodDependencia)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: false, bImplementaBtnGuardar: true);

            Estructura_MEO modelEs = new Estructura_MEO();
            CargarDataEstructura(modelEs, sCodEstructura);

            EOModelo.Dependencia modelSup = new EOModelo.Dependencia();
            EOModelo.Dependencia model = new EOModelo.Dependencia();

            CargarDependencia(modelSup, sCodDependencia);
            CargarListasEstructuras();

            // ArbolList is filled by CargarListasEstructuras just above; calling this lookup
            // before that call would leave arbolList null. The Text of the item whose Value
            // matches the structure's CODARBOL becomes the displayed tree name, or null if no item
            // matches.
            var arbolList = ViewBag.ArbolList as List<SelectListItem>;
            string arbolText = arbolList.FirstOrDefault(x => x.Value == modelEs.CODARBOL.ToString())?.Text;

            model.CODPADRE = modelSup.CODDEPENDENCIA;
            model.NIVEL = modelSup.NIVEL;

            model.OtrValores.ARBOL = arbolText;
            model.OtrValores.CODDEPENDENCIA = modelSup.CODDEPENDENCIA;
            model.OtrValores.DEPENDENCIA = modelSup.DEPENDENCIA;
            model.CODESTRUCTURA = modelEs.CODIGO;

            using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
            {
                // The width is asked for level NIVEL + 1 because the new node sits one level below
                // its parent; with a parent at level 2 the width returned is the one configured
                // for level 3 of that tree.
                model.OtrValores.AnchoCodDependencia = MORCH.EstructuraArbol(modelEs.CODARBOL, modelSup.NIVEL + 1);
                // Proposes the next free child code under the parent, formatted to the width just
                // computed.
                model.CODDEPENDENCIA = MORCH.BuscarUltimaDependencia(modelSup.CODDEPENDENCIA, model.OtrValores.AnchoCodDependencia);
                // Default name for the proposed code, looked up in an alias table by that code,
                // with "" when there is no entry.
                model.DEPENDENCIA = Motor.LeerAliasNumero("CONVACAREAS", model.CODDEPENDENCIA, "");
                
            }

            CargarListasDependencia();
            CamposObligatorios();

            ViewBag.Title = "Crear Dependencia";
            return View(model);
        }

        /// <summary>
        /// Saves a new dependency. The DANE code check runs first and, on failure, redisplays the
        /// form with its ModelState errors and no save. Business errors (ApplicationException) are
        /// added as messages; any other exception goes to MostrarMensajes directly. Both paths
        /// reload the lists so the form can render again.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Dependencia(EvbeLio.EO.Modelo.Dependencia model)
        {
            try
            {
                if (!ValidarCodDaneMvc(model))
                {
                    CargarListasEstructuras();
                    CargarListasDependencia();
                    CamposObligatorios();
                    ViewBag.Title = "Crear Dependencia";
                    return View(model);
                }

                using (EOProceso.DependenciaPrc MORCH = new EOProceso.DependenciaPrc(this.Motor))
                {
                    // Modo arrives as a request parameter, taken from the query string or the
                    // form, and tells InsertarDependencia which operation to run.
                    // EditarDependencia calls the same method.
                    MORCH.InsertarDependencia(model, Request.Params["Modo"]);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);

                // The full code of the new node is the trimmed parent code followed by the trimmed
                // own code; parent "01" with code "03" gives "0103".
                string CodDependencia = model.CODPADRE.Trim() + model.CODDEPENDENCIA.Trim();

                // When a filter selection is waiting in TempData, it is pointed at the new node
                // and its cargo, rules and consecutive are cleared. It is then stored again, so
                // the filter screen opens on the new dependency with no position selected.
                EvbeLio.EO.Modelo.GestionOcurrencia_MEO modelo1 = TempData["GesOc"] as EvbeLio.EO.Modelo.GestionOcurrencia_MEO;
                if (modelo1 != null)
                {
                    modelo1.CodDependencia = CodDependencia;
                    modelo1.CodCargo = "";
                    modelo1.Reglas = "";
                    modelo1.SelecionFiltros = false;
                    modelo1.Consecutivo = "";
                    TempData["GesOc"] = modelo1;
                }

                return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });

            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
                CargarListasEstructuras();
                CargarListasDependencia();
                CamposObligatorios();
                ViewBag.Title = "Crear Dependencia";
                return View(model);
            }

            catch (Exception x)
            {
                MostrarMensajes(x);
                CargarListasEstructuras();
                CargarListasDependencia();
                CamposObligatorios();
                ViewBag.Title = "Crear Dependencia";
                return View(model);
            }
        }
        /// <summary>
        /// Loads an existing dependency for editing, together with its parent, for the parent name,
        /// and its structure, for the tree name. It renders the shared Dependencia view with save
        /// disabled in the toolbar.
        /// </summary>
        public ActionResult EditarDependencia(string sCodDependencia)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);


            EOModelo.Dependencia model = new EOModelo.Dependencia();
            EOModelo.Dependencia modelSup = new EOModelo.Dependencia();
            Estructura_MEO modelEs = new Estructura_MEO();

            CargarDependencia(model, sCodDependencia);
            // The parent is loaded through the child's CODPADRE; for a root node the lookup finds
            // no row and modelSup keeps its defaults.
            CargarDependencia(modelSup, model.CODPADRE);
            CargarDataEstructura(modelEs, model.CODESTRUCTURA);
            
            CargarListasEstructuras();
            CargarListasDependencia();
            var arbolList = ViewBag.ArbolList as List<SelectListItem>;
            string arbolText = arbolList.FirstOrDefault(x => x.Value == modelEs.CODARBOL.ToString())?.Text;

            model.OtrValores.ARBOL = arbolText;
            model.OtrValores.CODDEPENDENCIA = modelSup.CODDEPENDENCIA;
            model.OtrValores.DEPENDENCIA = modelSup.DEPENDENCIA;

            // The stored flags use "S" for yes; any other value, including empty, unchecks the
            // box.
            model.EsActivaBool = (model.ACTIVA == "S") ? true : false;
            model.EsGrupoBool = (model.ESGRUPO == "S") ? true : false;

            using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
            {
                // Unlike creation, the width is taken at the node's own level, since the node
                // already exists at that level.
                model.OtrValores.AnchoCodDependencia = MORCH.EstructuraArbol(modelEs.CODARBOL, model.NIVEL);
            }

            CamposObligatorios();

            ViewBag.Title = "Editar Dependencia";
            return View("Dependencia", model);
        }

        /// <summary>
        /// Saves an edited dependency with the same DANE validation as creation. On success it
        /// redirects to the filter. On any caught error it falls through to redisplay the posted
        /// model with the error messages.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditarDependencia(EOModelo.Dependencia model)
        {
            try
            {
                if (!ValidarCodDaneMvc(model))
                {
                    CargarListasEstructuras();
                    CargarListasDependencia();
                    CamposObligatorios();
                    ViewBag.Title = "Editar Dependencia";
                    return View("Dependencia", model);
                }

                using (EOProceso.DependenciaPrc MORCH = new EOProceso.DependenciaPrc(this.Motor))
                {
                    MORCH.InsertarDependencia(model, Request.Params["Modo"]);
                }
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
            }

            catch (Exception x)
            {
                MostrarMensajes(x);
            }

            ViewBag.Title = "Editar Dependencia";
            return View("Dependencia", model);
        }

        /// <summary>
        /// Deletes a dependency only when a filter selection is present in TempData and its
        /// CodDependencia matches sCodDependencia exactly. On success the selection moves to the
        /// deleted node's parent and the filter is shown again.
        /// </summary>
        public ActionResult EliminarDependencias(string sCodDependencia)
        {
            var model = TempData["GesOc"] as EvbeLio.EO.Modelo.GestionOcurrencia_MEO;
            // Reading TempData marks the entry for removal at the end of the request, so on a
            // mismatch it is written back to keep the selection alive for the redirected filter
            // screen.
            if (model == null || !MismoCodigo(model.CodDependencia, sCodDependencia))
            {
                if (model != null) TempData["GesOc"] = model;
                return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });
            }
            model.ProcessSucess = false;

            try
            {
                EOModelo.Dependencia modelDep = new EOModelo.Dependencia();
                CargarDependencia(modelDep, sCodDependencia);

                using (EOProceso.DependenciaPrc MORCH = new EOProceso.DependenciaPrc(this.Motor))
                {
                    MORCH.EliminarDependencia(sCodDependencia, modelDep.NIVEL);
                }

                model.ProcessSucess = true;
                // CODPADRE was read before the delete, so the filter can reopen on the parent of
                // the removed node.
                model.CodDependencia = modelDep.CODPADRE;
                model.Reglas = "";
                model.SelecionFiltros = false;

                // The selection is stored again only on success. After an error the redirect
                // reaches the filter without a GesOc entry, because the read above already
                // consumed it.
                TempData["GesOc"] = model;

                Mensajes.AgregarExitoso("D");
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException x)
            {
                // Errors here are passed through UtilHGPrc.EventoCatch with module "EO", and the
                // text it returns is shown as a Sistema message.
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, x, "EO", "Gestion Ocurrencias"), null, ExcepcionTipo.Sistema, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception x)
            {
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, x, "EO", "Gestion Ocurrencias"), null, ExcepcionTipo.Sistema, null);
                MostrarMensajes(Mensajes);
            }
            return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });
        }
        #endregion

        #region "CARGOS"
        /// <summary>
        /// Prepares a new position under sCodDependencia, starting with zero occurrences and
        /// consecutive "0". Only the dependency's code and name are copied to the model for
        /// display.
        /// </summary>
        public ActionResult Cargo(string sCodEstructura, string sCodDependencia)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: false, bImplementaBtnGuardar: true);

            EOModelo.Cargo model = new EOModelo.Cargo();
            EOModelo.Dependencia modelSup = new EOModelo.Dependencia();
            Estructura_MEO estru = new Estructura_MEO();

            CargarDependencia(modelSup, sCodDependencia);
            CargarDataEstructura(estru, modelSup.CODESTRUCTURA);

            model.OCURRENCIACARGO = 0;
            model.CONSECUTIVO = "0";

            model.OtrValores.CODDEPENDENCIA = modelSup.CODDEPENDENCIA;
            model.OtrValores.DEPENDENCIA = modelSup.DEPENDENCIA;

            CargarListasCargo();

            CamposObligatorios();

            ViewBag.Title = "Crear Cargo";
            return View(model);
        }

        /// <summary>
        /// Saves a new position and, on success, redirects straight to its edit screen so
        /// occurrences can be added. On error it redisplays the form with the lists reloaded.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Cargo(EOModelo.Cargo model)
        {
            // The form carries the dependency in OtrValores, so it is copied into the key field
            // before the insert.
            model.CODDEPENDENCIA = model.OtrValores.CODDEPENDENCIA;

            try
            {
                using (EOProceso.CargoPrc MORCH = new EOProceso.CargoPrc(this.Motor))
                {
                    MORCH.InsertarCargo(model, Request.Params["Modo"]);
                }
                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);

                // The redirect uses CODCARGOEMPRESA and CONSECUTIVO as they stand on the model
                // after InsertarCargo returns.
                return RedirectToAction("EditarCargo", new { Tab = "EOESMVC", Modo = "U", sCodDependencia = model.CODDEPENDENCIA, sCodCargo = model.CODCARGOEMPRESA, sConsecutivo = model.CONSECUTIVO });
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
                CargarListasCargo();
                CamposObligatorios();
                ViewBag.Title = "Crear Cargo";
                return View("Cargo", model);
            }
            catch (Exception x)
            {
                MostrarMensajes(x);

                CargarListasCargo();
                CamposObligatorios();
                ViewBag.Title = "Crear Cargo";
                return View("Cargo", model);
            }
        }

        /// <summary>
        /// Loads a position for editing, together with its list of occurrences. sConsecutivo must
        /// be a valid decimal string: decimal.Parse throws FormatException on other text and
        /// ArgumentNullException on null.
        /// </summary>
        public ActionResult EditarCargo(string sCodDependencia, string sCodCargo, string sConsecutivo)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnNuevo: true, bImplementaBtnEliminar: false, bImplementaBtnGuardar: false);

            EOModelo.Cargo model = new EOModelo.Cargo();
            EOModelo.Dependencia modelSup = new EOModelo.Dependencia();
            Estructura_MEO estru = new Estructura_MEO();

            CargarDependencia(modelSup, sCodDependencia);
            CargarDataEstructura(estru, modelSup.CODESTRUCTURA);

            CargarCargo(model, sCodDependencia, sCodCargo, decimal.Parse(sConsecutivo));

            CargarListasCargo();

            model.OtrValores.CODDEPENDENCIA = modelSup.CODDEPENDENCIA;
            model.OtrValores.DEPENDENCIA = modelSup.DEPENDENCIA;
            // Deleted occurrences are left out here (false); TraerOcurrencias lets the client ask
            // for them.
            CargarOcurrencias(model, sCodDependencia, sCodCargo, decimal.Parse(sConsecutivo), false);

            CamposObligatorios();

            ViewBag.Title = "Editar Cargo";
            return View("Cargo", model);
        }

        /// <summary>
        /// Saves an edited position. The lists, occurrence table and required-field flags are
        /// loaded before the save, so the view can render both after success and after a caught
        /// error. A CONSECUTIVO that is not a decimal string throws inside the try and is shown as
        /// an error.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditarCargo(EOModelo.Cargo model)
        {
            try
            {
                CargarListasCargo();
                CargarOcurrencias(model, model.CODDEPENDENCIA, model.CODCARGOEMPRESA, decimal.Parse(model.CONSECUTIVO), false);
                CamposObligatorios();

                using (EOProceso.CargoPrc MORCH = new EOProceso.CargoPrc(this.Motor))
                {
                    MORCH.InsertarCargo(model, Request.Params["Modo"]);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Aplicacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception x)
            {
                MostrarMensajes(x);
            }

            ViewBag.Title = "Editar Cargo";
            return View("Cargo", model);
        }

        /// <summary>
        /// Deletes a position only when the filter selection in TempData matches all three keys
        /// exactly. On a mismatch it only redirects, writing the selection back if one was present.
        /// </summary>
        public ActionResult EliminarCargo(string sCodDependencia, string sCodCargo, string sConsecutivo)
        {
            var model = TempData["GesOc"] as EvbeLio.EO.Modelo.GestionOcurrencia_MEO;
            if (model == null
                || !MismoCodigo(model.CodDependencia, sCodDependencia)
                || !MismoCodigo(model.CodCargo, sCodCargo)
                || !MismoCodigo(model.Consecutivo, sConsecutivo))
            {
                if (model != null) TempData["GesOc"] = model;
                return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });
            }
            model.ProcessSucess = false;

            try
            {
                using (EOProceso.CargoPrc MORCH = new EOProceso.CargoPrc(this.Motor))
                {
                    MORCH.EliminarCargo(sCodDependencia, sCodCargo, sConsecutivo);
                }

                // The position and consecutive are cleared only after a successful delete, so the
                // filter no longer points at the removed position; the dependency stays selected.
                model.CodCargo = null;
                model.Consecutivo = null;

                Mensajes.AgregarExitoso("D");
                MostrarMensajes(Mensajes);
                model.ProcessSucess = true;
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, x, "EO", "Gestion Ocurrencias"), null, ExcepcionTipo.Sistema, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception x)
            {
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, x, "EO", "Gestion Ocurrencias"), null, ExcepcionTipo.Sistema, null);
                MostrarMensajes(Mensajes);
            }

            // Written back on both outcomes, carrying ProcessSucess true or false so the filter
            // screen can tell whether the delete went through.
            TempData["GesOc"] = model;

            return RedirectToAction("Filtro", new { Tab = "EOESMVC", Modo = "I" });
        }

        /// <summary>
        /// Returns the occurrence table partial for one position. mostrar = true includes deleted
        /// occurrences. consecutivo must parse as a decimal.
        /// </summary>
        public ActionResult TraerOcurrencias(bool mostrar, string codDependencia, string codCargo, string consecutivo)
        {
            EOModelo.Cargo model = new EOModelo.Cargo();
            CargarOcurrencias(model, codDependencia, codCargo, decimal.Parse(consecutivo), mostrar);

            return PartialView("_TablaOcurrencias", model);
        }

        /// <summary>
        /// Builds the single-occurrence dialog. modo "I" starts a blank occurrence. "U" and "D"
        /// then load the stored occurrence sOcurrencia, which must parse as a decimal. The lists
        /// and the docente or administrative flags come from the position's cargo type.
        /// </summary>
        public ActionResult OcurrenciaParcial(string codDependencia, string codCargo, string consecutivo, string fini, string ffin, string modo, string sOcurrencia)
        {
            Ocurrencia model = new Ocurrencia();
            CargueInicialDetalleOcurrencias(model, codCargo, fini, ffin, modo);

            model.EsReserva = false;
            model.Modo = modo;
            model.OcurrenciaNumero = sOcurrencia;
            model.CodDependencia = codDependencia;
            model.CodCargoEmpresa = codCargo;
            model.Consecutivo = consecutivo;
            model.FecInicio = fini;
            model.FecFinal = ffin;
            // True is the default for a new occurrence; for "U" and "D" CargarOcurrencia replaces
            // it, or sets BloquearTodo instead when the occurrence is deleted.
            model.MostrarEsReserva = true;

            if (modo.Equals("U") || modo.Equals("D"))
            {
                CargarOcurrencia(Convert.ToDecimal(sOcurrencia), model);
            }

            return PartialView("_Ocurrencia", model);
        }

        /// <summary>
        /// Saves, updates or deletes an occurrence according to model.Modo and answers with JSON
        /// for the dialog. Estado "1" means success, "0" a business error (ApplicationException)
        /// and "-1" any other exception, and the message travels in Mensaje.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarOcurrencia(Ocurrencia model)
        {
            try
            {
                using (var cargoPrc = new CargoDepOcurrenciaPrc(Motor))
                {
                    string mensajeExito = "La información se guardó correctamente.";
                    cargoPrc.ProcesarFormularioCagoOcurrencia(model);
                    if (model.Modo.Equals("D")) mensajeExito = "La Ocurrencia fue eliminada correctamente.";
                    
                    // Recomputes CodCargoTipo and the DirectivosDocentes and Administrativos flags
                    // on the model after the save. modo must not be null here, since Equals is
                    // called on it.
                    CargueInicialDetalleOcurrencias(model, model.CodCargoEmpresa, model.FecInicio, model.FecFinal, model.Modo);

                    return Json(new
                    {
                        Estado = "1",
                        Mensaje = mensajeExito
                    });
                }
            }
            catch (ApplicationException x)
            {
                return Json(new
                {
                    Estado = "0",
                    Mensaje = x.Message
                });
            }
            catch (Exception x)
            {
                return Json(new
                {
                    Estado = "-1",
                    Mensaje = x.Message
                });
            }
        }

        /// <summary>
        /// Returns the dialog for attaching an already existing occurrence to the position
        /// identified by the three keys.
        /// </summary>
        public ActionResult OcurrenciaExistenteParcial(string codDependencia, string codCargo, string consecutivo)
        {
            OcurrenciaExistentes model = new OcurrenciaExistentes();

            model.CodDependencia = codDependencia;
            model.CodCargoEmpresa = codCargo;
            model.Consecutivo = consecutivo;

            return PartialView("_OcurrenciaExistente", model);
        }

        /// <summary>
        /// Attaches an existing occurrence to a position and reports the outcome with the same
        /// Estado codes as GuardarOcurrencia: "1", "0" or "-1".
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarOcurrenciaExistente(OcurrenciaExistentes model)
        {
            try
            {
                using (var cargoPrc = new CargoDepOcurrenciaPrc(Motor))
                {
                    cargoPrc.GuardarOcurrenciaExistente(model);

                    return Json(new
                    {

                        Estado = "1",
                        Mensaje = "La ocurrencia se agregó correctamente."

                    });
                }
            }
            catch (ApplicationException x)
            {
                return Json(new
                {
                    Estado = "0",
                    Mensaje = x.Message
                });
            }
            catch (Exception x)
            {
                return Json(new
                {
                    Estado = "-1",
                    Mensaje = x.Message
                });
            }
        }

        #endregion

        #region "ASINCRONOS"
        /// <summary>
        /// Writes the raw request body to the debug output and answers "OK"; nothing is stored.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult OcurrenciaP()
        {
            Debug.WriteLine("Entro al Metodo");
            Request.InputStream.Position = 0; // Asegúrate de que la posición esté al principio del stream
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                string bodyContent = reader.ReadToEnd(); // Lee todo el contenido del body
                Debug.WriteLine(bodyContent); // Imprime el JSON recibido en la consola
            }

            return Content("OK");

        }

        #endregion

        #region "DATOS_ADJUNTOS"
        /// <summary>
        /// Copies the first row of the structure query into model and adds the two required-field
        /// flags to its EtiquetaObligatorios. Dictionary.Add throws on a duplicate key, so this
        /// runs at most once per model instance. Columns cast without a DBNull check must hold
        /// values, or the cast throws InvalidCastException.
        /// </summary>
        public void CargarDataEstructura(Estructura_MEO model, string codigo)
        {
            EVROLIN.HG.BD.UtilHGBD objBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
            model.EtiquetaObligatorios.Add("ObligatorioActoAdm", objBD.EsObligatorio("EOEstructura"));
            model.EtiquetaObligatorios.Add("ObligatorioCodAlterno", objBD.EsObligatorio("EOCodAlterno"));
            using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
            {
                DataTable DatTable = MORCH.DataEstructura(codigo);
                // With no row the model keeps its defaults, apart from the required-field flags
                // added above.
                if (DatTable.Rows.Count > 0)
                {
                    DataRow row = DatTable.Rows[0];
                    model.CODIGO = codigo;
                    model.DESCRIPCION = (string)row["ESTRUCTURA"];
                    model.CODTIPO = (decimal)row["CODESTRUCTURATIPO"];
                    model.CODARBOL = (decimal)row["CODARBOLFORMATO"];
                    model.ESTADO = (string)row["ESTADO"];
                    model.CODALTERNO = row["CODALTERNO"] != DBNull.Value ? (string)row["CODALTERNO"] : "";
                    model.FECHAINICIAL = (row["FECHAINI"] != DBNull.Value) ? (DateTime)row["FECHAINI"] : (DateTime?)null;
                    model.FECHAFIN = (row["FECHAFIN"] != DBNull.Value) ? (DateTime)row["FECHAFIN"] : (DateTime?)null;
                    model.PRESUPUESTO = (decimal)row["PRESUPUESTO"];
                    model.CODACTOADMINISTRATIVO = (row["CODACTOADMINISTRATIVO"] != DBNull.Value) ? (decimal)row["CODACTOADMINISTRATIVO"] : (decimal?)null;
                    model.FECHAACTOADMINISTRATIVO = (row["ACTOADMINISTRATIVOFECHA"] != DBNull.Value) ? (DateTime)row["ACTOADMINISTRATIVOFECHA"] : (DateTime?)null;
                    model.NUMEROACTOADMINISTRATIVO = row["ACTOADMINISTRATIVONUMERO"] != DBNull.Value ? (string)row["ACTOADMINISTRATIVONUMERO"] : null;
                    model.OBSERVACIONES = row["OBS"] != DBNull.Value ? (string)row["OBS"] : null;
                }
            }
        }
        /// <summary>
        /// Copies the first row of the dependency query into model, or leaves it untouched when
        /// nothing matches. Text columns go through ToString, so a DBNull becomes "" rather than
        /// null. NIVEL, CODESTRUCTURA and ACTIVA are cast directly and must not be DBNull.
        /// </summary>
        public void CargarDependencia(EOModelo.Dependencia model, string codigo)
        {
            using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
            {
                DataTable DatTable = MORCH.DataDepencencia(codigo);
                if (DatTable.Rows.Count > 0)
                {
                    DataRow row = DatTable.Rows[0];
                    model.CODDEPENDENCIA = row["CODDEPENDENCIA"].ToString();
                    model.DEPENDENCIA = row["DEPENDENCIA"].ToString();
                    model.CODPADRE = row["CODPADRE"].ToString();
                    model.NIVEL = (decimal)row["NIVEL"];
                    model.ESGRUPO = row["ESGRUPO"].ToString();
                    model.CODESTRUCTURA = (string)row["CODESTRUCTURA"];
                    model.CODDEPENDENCIATIPO = row["CODDEPENDENCIATIPO"].ToString();
                    model.ACTIVA = (string)row["ACTIVA"];
                    model.FECHAINI = (row["FECHAINI"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["FECHAINI"];
                    model.FECHAFIN = (row["FECHAFIN"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["FECHAFIN"];
                    model.OBS = row["OBS"].ToString();
                    model.CODACTOADMINISTRATIVO = (row["CODACTOADMINISTRATIVO"] == DBNull.Value) ? (decimal?)null : (decimal)row["CODACTOADMINISTRATIVO"];
                    model.ACTOADMINISTRATIVOFECHA = (row["ACTOADMINISTRATIVOFECHA"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["ACTOADMINISTRATIVOFECHA"];
                    model.ACTOADMINISTRATIVONUMERO = row["ACTOADMINISTRATIVONUMERO"].ToString();
                    model.CODALTERNO = row["CODALTERNO"].ToString();
                }
            }
        }
        /// <summary>
        /// Copies the first row for the key (dependency, position, consecutive) into model. DBNull
        /// text columns become "" and DBNull dates, acts and counts become null. When nothing
        /// matches, the model is left unchanged.
        /// </summary>
        public void CargarCargo(EOModelo.Cargo model, string CodDependencia, string CodCargo, decimal Consecutivo)
        {
            using (EOProceso.EstructuraPrc MORCH = new EOProceso.EstructuraPrc(this.Motor))
            {
                DataTable DatTable = MORCH.DataCargo(CodDependencia, CodCargo, Consecutivo);
                if (DatTable.Rows.Count > 0)
                {
                    DataRow row = DatTable.Rows[0];
                    model.CODDEPENDENCIA = row["CODDEPENDENCIA"].ToString();
                    model.CODCARGOEMPRESA = row["CODCARGOEMPRESA"].ToString();
                    model.CODDEDICACIONLABORAL = row["CODDEDICACIONLABORAL"].ToString();
                    model.CONSECUTIVO = row["CONSECUTIVO"].ToString();
                    model.OCURRENCIACARGO = (row["OCURRENCIACARGO"] == DBNull.Value) ? (decimal?)null : (decimal)row["OCURRENCIACARGO"];
                    model.FECHAINI = (row["FECHAINI"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["FECHAINI"];
                    model.FECHAFIN = (row["FECHAFIN"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["FECHAFIN"];
                    model.CODACTOADMINISTRATIVO = (row["CODACTOADMINISTRATIVO"] == DBNull.Value) ? (decimal?)null : (decimal)row["CODACTOADMINISTRATIVO"];
                    model.ACTOADMINISTRATIVOFECHA = (row["ACTOADMINISTRATIVOFECHA"] == DBNull.Value) ? (DateTime?)null : (DateTime)row["ACTOADMINISTRATIVOFECHA"];
                    model.ACTOADMINISTRATIVONUMERO = row["ACTOADMINISTRATIVONUMERO"].ToString();
                    model.OBS = row["OBS"].ToString();
                }
            }
        }
        #endregion

        #region "JSON"
        /// <summary>
        /// Renders the dependency table partial. Its model is a JsonResult whose Data holds the
        /// full node list of the structure and whether the structure is active.
        /// </summary>
        public ActionResult CargarGridDependencias(string codigo)
        {
            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(Motor))
            {
                var model = Json(new
                {
                    NodosMostrar = lstDependencias(codigo),
                    Editable = obj.EsEstructuraActiva(codigo)

                });

                return PartialView("_TablaDependencia", model);
            }
        }

        /// <summary>
        /// Lazy-load endpoint for one branch of the tree. Passing Nivel marks every returned node
        /// with HijosCargados = false, so the client fetches their children on demand. The length
        /// limit is lifted so large branches are not rejected by the serializer.
        /// </summary>
        public JsonResult ObtenerDependenciasHijos(string Estructura, string ParentId, int Nivel)
        {
            var data = lstDependencias(Estructura, ParentId, Nivel);

            return new JsonResult
            {
                Data = data,
                JsonRequestBehavior = JsonRequestBehavior.AllowGet,
                MaxJsonLength = int.MaxValue
            };
        }
        /// <summary>
        /// For a non-empty occurrence number, it finds the dependency that already holds it and
        /// that dependency's path. For null or empty input both values come back as "" without any
        /// lookup.
        /// </summary>
        public JsonResult ObtenerOcurrenciaExistente(string Ocurrencia)
        {
            string repetida = "";
            string Path = "";
            if (!string.IsNullOrEmpty(Ocurrencia))
            {
                using (EvbeLio.EO.Proceso.ClasesGeneralesPrc obj = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(this.Motor))
                {
                    repetida = obj.ValidarOcurrenciaDependencia(Ocurrencia, "ocurrencia");
                    Path = obj.ObtenerDependenciaPath(repetida);
                }
            }

            return new JsonResult
            {
                Data = new
                {
                    Valor = repetida,
                    ValorPadre = Path
                },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet

            };
        }
        public JsonResult ObtenerCargoDependencia(string CodDependencia)
        {
            List<ListCargo> cargos = new List<ListCargo>();

            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(Motor))
            {
                cargos = (from row in obj.ListDataCargo(CodDependencia).AsEnumerable()
                          select new ListCargo
                          {
                              // Consecutivo is converted through its string form, so the stored
                              // value must print as a plain integer; a column value of 3 becomes
                              // 3.
                              Id = (string)row["CodCargoEmpresa"],
                              Nombre = (string)row["CargoEmpresa"],
                              Consecutivo = Convert.ToInt32(row["Consecutivo"].ToString())
                          }).ToList();
            }

            JsonResult retorno = new JsonResult
            {
                Data = cargos,
                JsonRequestBehavior = JsonRequestBehavior.AllowGet,
                MaxJsonLength = int.MaxValue
            };
            return retorno;
        }

        /// <summary>
        /// Without reglasJson it returns the root dependencies of the structure, and the paging
        /// arguments are not used. With rules it runs the filtered, paged search. Either way the
        /// rows are mapped to NodoTabla and sent with the record count and the editable state.
        /// </summary>
        public JsonResult ObtenerDependencias(string codigo, decimal dCurrentPage, decimal dItemsPerPage, string reglasJson, bool reglas)
        {
            ResDataGen retorno;

            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(Motor))
            {
                if (string.IsNullOrEmpty(reglasJson))
                {
                    retorno = obj.DependenciasRaiz(codigo);
                }
                else
                {
                    retorno = obj.BuscarDatos(codigo, reglasJson, reglas, dCurrentPage, dItemsPerPage);
                }
            }

            retorno.Lista = lstDependencias(retorno.data);

            return Json(new
            {
                CantidadRegistros = retorno.registros,
                NodosMostrar = retorno.Lista,
                Editable = retorno.Estado

            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the direct children of codDependenciaPadre in one structure, in the same shape
        /// as ObtenerDependencias. It takes paging and rule arguments but passes only the structure
        /// and parent codes on.
        /// </summary>
        public JsonResult ObtenerDependenciasHijas(string codigoEstructura, decimal dCurrentPage, decimal dItemsPerPage, string codDependenciaPadre, string reglasJson, bool reglas)
        {
            ResDataGen retorno;

            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(Motor))
            {
                retorno = obj.DependenciasHijas(codigoEstructura, codDependenciaPadre);
            }

            retorno.Lista = lstDependencias(retorno.data);

            return Json(new
            {
                CantidadRegistros = retorno.registros,
                NodosMostrar = retorno.Lista,
                Editable = retorno.Estado

            }, JsonRequestBehavior.AllowGet);
        }

        public JsonResult ObtenerGridDependencias_old(string codigo)
        {
            bool esActiva = false;

            List<EvbeLio.EO.Modelo.NodoJerarquia> model = lstDependencias(codigo);

            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(Motor))
            {
                esActiva = obj.EsEstructuraActiva(codigo);
            }

            string viewHtml = RenderPartialViewToString("_TablaDependencia", model);

            return Json(new
            {
                Contenido = viewHtml,
                Activa = esActiva
            }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region "PRIVADOS_VISTA"

        /// <summary>
        /// Builds the structure dropdown for the filter screen and loads the filter rule parameters
        /// into ViewBag.ReglasList.
        /// </summary>
        private void ListaEstructura()
        {
            DataTable lstEstructuras = new DataTable();
            lstEstructuras.Columns.Add("Codigo", typeof(string));
            lstEstructuras.Columns.Add("Descripcion", typeof(string));
            // The first item carries DBNull as its code; DataSourceASelectList turns that into the
            // value "", so "(seleccionar)" posts an empty selection.
            lstEstructuras.Rows.Add(DBNull.Value, "(seleccionar)");
            using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(this.Motor))
            {
                DataTable Estructuras = obj.DataEstructuras();
                // The label pads the code to 15 characters before the name and state, so names
                // line up: "E1" with "Central" in state "A" becomes "E1" plus 13 spaces, a space,
                // then "Central (A)". Codes longer than 15 are not cut.
                foreach (DataRow dr in Estructuras.Rows)
                    lstEstructuras.Rows.Add((string)dr["CodEstructura"], dr["CodEstructura"].ToString().PadRight(15) + " " + (string)dr["Estructura"] + " (" + (string)dr["Estado"] + ")");
                ViewBag.EstructuraList = DataSourceASelectList(lstEstructuras);
            }

            using (EOProceso.GestionOcurrenciasPrc obj = new EOProceso.GestionOcurrenciasPrc(this.Motor))
            {
                ViewBag.ReglasList = obj.ParametrosFiltro();
            }
        }

        #endregion

        #region "PRIVADOS_RETORNO_DATOS"
        /// <summary>
        /// Maps search or child rows to NodoTabla. The HIJOS column is optional: when it is missing
        /// or DBNull, Hijos is -1. NIVEL is read with Field&lt;decimal&gt;, which throws if the
        /// column is DBNull.
        /// </summary>
        private List<EvbeLio.EO.Modelo.NodoTabla> lstDependencias(DataTable data)
        {
            // Validar si los hijos están calculados
            bool tieneColumnaHijos = data.Columns.Contains("HIJOS");

            // Construir la lista de nodos
            var lstNodos = from row in data.AsEnumerable()
                           select new NodoTabla
                           {
                               // The indexer returns DBNull rather than null for empty columns,
                               // and DBNull prints as "", so an empty code yields Id "".
                               Id = row["CODDEPENDENCIA"]?.ToString().Trim(),
                               Nombre = row["DEPENDENCIA"]?.ToString().Trim(),
                               ParentId = row["CODPADRE"] != DBNull.Value
                                              ? row["CODPADRE"]?.ToString().Trim()
                                              : null,
                               Nivel = row.Field<decimal>("NIVEL"),
                               EsGrupo = row["ESGRUPO"]?.ToString(),
                               Activa = row["ACTIVA"]?.ToString(),
                               Hijos = (tieneColumnaHijos && row["HIJOS"] != DBNull.Value)
                                          ? Convert.ToDecimal(row["HIJOS"])
                                          : -1 // Usar -1 para indicar que faltan hijos
                           };

            return lstNodos.ToList();
        }


        /// <summary>
        /// Loads dependency nodes of a structure, optionally filtered by parent and level. An empty
        /// or null CodEstructura returns an empty list without querying.
        /// </summary>
        private List<NodoJerarquia> lstDependencias(string CodEstructura = "", string ParrentId = null, int? Nivel = null)
        {

            List<NodoJerarquia> lstNodos = new List<NodoJerarquia>();

            if (!string.IsNullOrEmpty(CodEstructura))
            {
                using (EOProceso.EstructuraPrc obj = new EOProceso.EstructuraPrc(this.Motor))
                {
                    // HijosCargados is true only when no level was given, meaning the whole tree
                    // came back at once; with a level, children must be fetched later. A DBNull
                    // HIJOS count becomes 0 here, unlike the -1 used by the DataTable overload.
                    lstNodos = (from row in obj.DataDependencias(CodEstructura, ParrentId, Nivel).AsEnumerable()
                                select new NodoJerarquia()
                                {

                                    Id = row["CODDEPENDENCIA"]?.ToString().Trim(),
                                    Nombre = row["DEPENDENCIA"]?.ToString().Trim(),
                                    ParentId = row["CODPADRE"] != DBNull.Value ? row["CODPADRE"]?.ToString().Trim() : null,
                                    Nivel = (decimal)row["NIVEL"],
                                    EsGrupo = (string)row["ESGRUPO"],
                                    Activa = (string)row["ACTIVA"],
                                    Hijos = (row["HIJOS"] != DBNull.Value) ? (decimal)row["HIJOS"] : 0,
                                    HijosCargados = Nivel != null ? false : true
                                }).ToList();


                }
            }
            return lstNodos;
        }


        #endregion

        #region "PRIVADOS_CAMPOS"
        /// <summary>
        /// Fills the type, tree and administrative act lists and the fixed state list. Dependencia
        /// and EditarDependencia read ArbolList right after calling this.
        /// </summary>
        public void CargarListasEstructuras()
        {
            EvbeLio.EO.BD.TipoEstructuraLsSel tipoEstructuraLsSel = new EvbeLio.EO.BD.TipoEstructuraLsSel(Motor, false);
            tipoEstructuraLsSel.CargarDatos();
            ViewBag.TipoList = DataSourceASelectList(tipoEstructuraLsSel.DataSource);

            EvbeLio.CL.BD.EstructuraArbolLsSel estructuraArbolLsSel = new EvbeLio.CL.BD.EstructuraArbolLsSel(Motor, false);
            estructuraArbolLsSel.CargarDatos();
            ViewBag.ArbolList = DataSourceASelectList(estructuraArbolLsSel.DataSource);

            EvbeLio.EO.BD.ActoAdministrativoLsSel actoAdministrativoLsSel = new EvbeLio.EO.BD.ActoAdministrativoLsSel(Motor, true);
            actoAdministrativoLsSel.CargarDatos();
            ViewBag.ActoAdministrativoList = DataSourceASelectList(actoAdministrativoLsSel.DataSource);

            // Fixed state codes: "A" Activo, "I" Inactivo, "P" Proyectada.
            List<SelectListItem> estadoItems = new List<SelectListItem>();
            estadoItems.Add(new SelectListItem() { Text = "Activo", Value = "A" });
            estadoItems.Add(new SelectListItem() { Text = "Inactivo", Value = "I" });
            estadoItems.Add(new SelectListItem() { Text = "Proyectada", Value = "P" });
            ViewBag.EstadoList = estadoItems;
        }

        /// <summary>
        /// Loads the dependency type list and the label for the alternate code field. Types with
        /// Opciones 1 or 4 are excluded only when all three conditions on the next line hold.
        /// </summary>
        private void CargarListasDependencia()
        {
            EvbeLio.EO.BD.DependenciaLsSel DependenciaLsSel = new EvbeLio.EO.BD.DependenciaLsSel(Motor, false);
            // The filter applies when the IntegracionDUE session value exists and is not "S", and
            // configuration 1240 reads "N". A missing session value therefore shows every type.
            if (Session["IntegracionDUE"] != null && Session["IntegracionDUE"].ToString() != "S" && Motor.LeerConfiguracion(1240, "N") == "N")
                DependenciaLsSel.Condicion = "Opciones Not In (1,4)";
            DependenciaLsSel.CargarDatos();
            ViewBag.DependenciaList = DataSourceASelectList(DependenciaLsSel.DataSource);

            EVROLIN.HG.BD.UtilHGBD utilHGBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
            string EtiquetaCodAlterno = utilHGBD.ObtenerEtiqueta("EODependenciaCodAlterno");
            ViewBag.EtiquetaCodAlterno = EtiquetaCodAlterno;
        }

        private void CargarListasCargo()
        {
            EvbeLio.EO.BD.CargoEmpresaLsSel CargoEmpresaLsSel = new EvbeLio.EO.BD.CargoEmpresaLsSel(Motor, false);
            CargoEmpresaLsSel.CargarDatos();
            // Positions are shown as "code - description", since codDetalle is true.
            ViewBag.CargoEmpresaList = DataSourceASelectList(CargoEmpresaLsSel.DataSource, true);

            EvbeLio.EO.BD.DedicacionLaboralLsSel DedicacionLaboralLsSel = new EvbeLio.EO.BD.DedicacionLaboralLsSel(Motor, false);
            DedicacionLaboralLsSel.CargarDatos();
            ViewBag.DedicacionList = DataSourceASelectList(DedicacionLaboralLsSel.DataSource);

            EvbeLio.EO.BD.ActoAdministrativoLsSel actoAdministrativoLsSel = new EvbeLio.EO.BD.ActoAdministrativoLsSel(Motor, true);
            actoAdministrativoLsSel.CargarDatos();
            ViewBag.ActoAdministrativoList = DataSourceASelectList(actoAdministrativoLsSel.DataSource);
        }

        /// <summary>
        /// Puts the occurrence table of a position on model and sets OCURRENCIACARGO to the count
        /// reported by the process. That count is converted through its string form to decimal.
        /// </summary>
        private void CargarOcurrencias(EOModelo.Cargo model, string CodDependencia, string CodCargo, decimal Consecutivo, bool bMostrarEliminadas)
        {
            using (var cargoPrc = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
            {
                cargoPrc.CargarFiltro(CodDependencia, CodCargo, Consecutivo, bMostrarEliminadas);
                model.Ocurrencias = cargoPrc.Filtro.Table;
                model.OCURRENCIACARGO = decimal.Parse(cargoPrc.CantidadOcurrencias(CodDependencia, CodCargo, Consecutivo).ToString());
            }
        }

        /// <summary>
        /// Fills the occurrence dialog from the stored occurrence, then decides whether it is
        /// locked or whether the reserve checkbox shows. The state is taken as of the current time.
        /// </summary>
        private void CargarOcurrencia(decimal codOcurrencia, Ocurrencia model)
        {
            using (var cargoPrc = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
            {
                cargoPrc.Seleccionar(codOcurrencia);

                model.PlantaViabilizadaTipo = cargoPrc.CodPlantaViabilizadaTipo.ToString();
                model.DataDocentes.Jornada = cargoPrc.CodTurno.ToString();
                model.DataDocentes.NivelEnsen = cargoPrc.CodNivelDicta.ToString();
                model.DataDocentes.Proyecto = cargoPrc.CodProyecto.ToString();
                model.DataDocentes.Perfil = cargoPrc.Perfil;
                model.DataDirectivos.Grado = cargoPrc.Grado;
                model.DataDirectivos.CodFuncion = cargoPrc.CodFuncion.ToString();
                model.EsReserva = cargoPrc.EsReserva;
                model.CodEmpleadoRes = cargoPrc.CodEmpleadoReserva.ToString();
                model.FECHARes = cargoPrc.FechaReserva;
                model.EsEliminada = cargoPrc.EsEliminada;

                EvbeLio.EO.Proceso.EnumEstadoOcurrencia estado;
                using (var ocuHistoria = new EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc(Motor))
                {
                    estado = ocuHistoria.ObtenerEstadoOcurrencia(codOcurrencia, DateTime.Now);
                }
                // A deleted occurrence locks the whole dialog and leaves MostrarEsReserva at the
                // value the caller set.
                if (estado.Equals(EvbeLio.EO.Proceso.EnumEstadoOcurrencia.Eliminada))
                    model.BloquearTodo = true;
                else
                {
                    // The setting is a comma list, and both it and the state are wrapped in commas
                    // so only whole items match. With "2,5" the text is ",2,5,", and state 5
                    // matches ",5," while state 25 does not. The default "0" allows only state 0.
                    var estadosValidosEsReserva = ("," + Motor.LeerConfiguracion(6028, "0") + ",");
                    if (estadosValidosEsReserva.Contains(string.Format(",{0},", (decimal)estado)))
                    {
                        model.MostrarEsReserva = true;
                    }
                    else
                    {
                        model.MostrarEsReserva = false;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the occurrence dialog for a position: its cargo type, the function, reason and
        /// viabilized-plan lists, and the docente-only or administrative-only lists. At most one of
        /// DirectivosDocentes and Administrativos ends up true.
        /// </summary>
        private void CargueInicialDetalleOcurrencias(Ocurrencia model, string CodCargo, string sFechaIni, string sFechaFin, string modo)
        {
            using (EOBD.CargoDependenciaBD objBd = new EOBD.CargoDependenciaBD(Motor))
            {
                // Only the first item of the returned comma list is used as the cargo type; "3,7"
                // gives "3".
                model.CodCargoTipo = objBd.ObtenerCodCargoTipo(CodCargo).Split(',')[0];
            }

            //Si la Ocurrencia es D: Docente o E: Directivo Docente
            string valDatConfDocente = Motor.LeerConfiguracion(6024, "0");
            // Commas are added to both sides so the type must equal a whole item: setting "1,4"
            // becomes ",1,4," and type "4" matches while "14" does not.
            bool blnEsDocenteDir = ("," + valDatConfDocente + ",").Contains("," + model.CodCargoTipo + ",");

            //Si la Ocurrencia es A: Administrativo
            string valDatConfAdmon = Motor.LeerConfiguracion(6025, "0");
            bool blnEsAdmRegenciaCoord = ("," + valDatConfAdmon + ",").Contains("," + model.CodCargoTipo + ",");

            EvbeLio.EO.Proceso.ClasesGeneralesPrc objCLs = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);
            EVROLIN.HG.BD.LsSel FuncioneslLsSel = objCLs.CargarListaFuncion(false, true, false);
            FuncioneslLsSel.CargarDatos();
            ViewBag.FuncionList = DataSourceASelectList(FuncioneslLsSel.DataSource, true);

            // The reason list follows the mode: "I" gives Ingreso, "U" gives Modificacion, and any
            // other value gives Eliminacion.
            EvbeLio.EO.Proceso.MotivoCambioOcurrenciaLsSel motivosOcurrencia = new EvbeLio.EO.Proceso.MotivoCambioOcurrenciaLsSel(Motor, modo.Equals("I") ? EvbeLio.EO.Proceso.EnumMotivoCambio.Ingreso : modo.Equals("U") ? EvbeLio.EO.Proceso.EnumMotivoCambio.Modificacion : EvbeLio.EO.Proceso.EnumMotivoCambio.Eliminacion, false, true);
            motivosOcurrencia.CargarDatos();
            ViewBag.MotivoList = DataSourceASelectList(motivosOcurrencia.DataSource, true);

            EvbeLio.EO.Proceso.PlantaViabilizadaTipoLsSel plantaViabilizadaTipoLsSel = new EvbeLio.EO.Proceso.PlantaViabilizadaTipoLsSel(Motor, false, true);
            plantaViabilizadaTipoLsSel.CargarDatos();
            ViewBag.PlantaViabilizadaTipoList = DataSourceASelectList(plantaViabilizadaTipoLsSel.DataSource, true);

            model.DirectivosDocentes = false;
            model.Administrativos = false;

            // The docente branch is checked first, so a type listed in both settings is treated as
            // docente only.
            if (blnEsDocenteDir)
            {
                model.DirectivosDocentes = true;

                EvbeLio.EO.Proceso.TurnoLsSel turnoLsSel = new EvbeLio.EO.Proceso.TurnoLsSel(Motor, false, true);
                turnoLsSel.CargarDatos();
                ViewBag.TurnoList = DataSourceASelectList(turnoLsSel.DataSource, true);

                EvbeLio.EO.Proceso.NivelDictaLsSel nivelDictaLsSel = new EvbeLio.EO.Proceso.NivelDictaLsSel(Motor, false, true);
                nivelDictaLsSel.CargarDatos();
                ViewBag.NivelDictaList = DataSourceASelectList(nivelDictaLsSel.DataSource, true);

                EvbeLio.EO.Proceso.ProyectoLsSel proyectoLsSel = new EvbeLio.EO.Proceso.ProyectoLsSel(Motor, false, true);
                proyectoLsSel.CargarDatos();
                ViewBag.ProyectoList = DataSourceASelectList(proyectoLsSel.DataSource, true);
            }
            else if (blnEsAdmRegenciaCoord)
            {
                model.Administrativos = true;


                // The grade list is limited by position and period; the start date is parsed here,
                // while the end date is passed as received.
                EvbeLio.EO.Proceso.GradoLsSel gradoLsSel = new EvbeLio.EO.Proceso.GradoLsSel(CodCargo, Fecha.ParseFecha(sFechaIni), sFechaFin, Motor, false, true);
                gradoLsSel.CargarDatos();
                ViewBag.GradoList = DataSourceASelectList(gradoLsSel.DataSource);

                model.DataDirectivos.NivelJerarquico = objCLs.ObtenerCargoNivel(CodCargo);
            }
        }

        /// <summary>
        /// Publishes the required-field flags and the occurrence detail switch in
        /// ViewBag.Obligatorios for the views.
        /// </summary>
        private void CamposObligatorios()
        {
            EVROLIN.HG.BD.UtilHGBD objBD = new EVROLIN.HG.BD.UtilHGBD(Motor);

            var model = new Dictionary<string, bool>();

            model.Add("ObligatorioActoAdm", objBD.EsObligatorio("EOEstructura"));
            model.Add("ObligatorioCodAlterno", objBD.EsObligatorio("EOCodAlterno"));
            model.Add("ObligatorioActoAdmDep", objBD.EsObligatorio("EOCodAlterno"));
            model.Add("ObligatorioActoAdmCar", objBD.EsObligatorio("EOCargoDepcia"));

            // True only when configuration 6020 is exactly "S"; the default "N" turns the detail
            // off.
            model.Add("activaDetalleOcurrencias", Motor.LeerConfiguracion(6020, "N").Equals("S"));

            ViewBag.Obligatorios = model;
        }
        #endregion

        #region "PRIVADOS_RETORNOS"
        /// <summary>
        /// Turns a table with "Codigo" and "Descripcion" columns into dropdown items. A null or
        /// empty table gives an empty list. With codDetalle the text reads "01 - Name" instead of
        /// "Name".
        /// </summary>
        public List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool codDetalle = false)
        {
            return dataSource?.Rows.Count > 0 ?
                (from row in dataSource.AsEnumerable()
                 select new SelectListItem()
                 {
                     Value = row["Codigo"].ToString(),
                     Text = codDetalle ? row["Codigo"].ToString() + " - " + row["Descripcion"].ToString()
                                       : row["Descripcion"].ToString()
                 }).ToList() :
                new List<SelectListItem>();
        }

        /// <summary>
        /// Renders a partial view to a string with the controller's context. An empty viewName
        /// falls back to the current action name. The name must resolve to an existing partial,
        /// since Render is called on the View the engine returns.
        /// </summary>
        protected string RenderPartialViewToString(string viewName, object model)
        {
            if (string.IsNullOrEmpty(viewName))
                viewName = this.ControllerContext.RouteData.GetRequiredString("action");

            // Sets the controller's own ViewData model, so it stays changed for the rest of the
            // request.
            this.ViewData.Model = model;

            using (StringWriter sw = new StringWriter())
            {
                ViewEngineResult viewResult = ViewEngines.Engines.FindPartialView(this.ControllerContext, viewName);
                ViewContext viewContext = new ViewContext(this.ControllerContext, viewResult.View, this.ViewData, this.TempData, sw);
                viewResult.View.Render(viewContext, sw);

                return sw.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Checks the alternate (DANE) code of a dependency and records failures in ModelState
        /// under CODALTERNO. Types that are not an establishment or site skip every check. A
        /// missing required code stops at once. The later checks each add their own message, so
        /// several can appear together.
        /// </summary>
        private bool ValidarCodDaneMvc(EOModelo.Dependencia model)
        {
            bool sw = true;

            using (EOBD.DependenciaBD obj = new BD.DependenciaBD(Motor))
            {
                bool esEstablecimientoOSede = obj.EsEstablecimientooSede(Convert.ToDecimal(model.CODDEPENDENCIATIPO));
                // Convert.ToDecimal turns a null type into 0 and throws FormatException on
                // non-numeric text.
                if (!esEstablecimientoOSede) return true;

                string codAlterno = model.CODALTERNO?.Trim() ?? "";

                EVROLIN.HG.BD.UtilHGBD objBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
                if (objBD.EsObligatorio("EOCodAlterno") && string.IsNullOrWhiteSpace(codAlterno))
                {
                    ModelState.AddModelError("CODALTERNO", "El Código DANE es obligatorio.");
                    return false;
                }

                if (!string.IsNullOrWhiteSpace(codAlterno))
                {
                    // char.IsDigit accepts any Unicode decimal digit, not only 0–9.
                    if (!codAlterno.All(char.IsDigit))
                    {
                        ModelState.AddModelError("CODALTERNO", "El Código DANE debe ser numérico.");
                        sw = false;
                    }
                    
                    // The length rule runs whenever this setting is non-empty, and the default "N"
                    // counts as non-empty. It then applies only to types that have an alias entry
                    // whose CodEntrada equals the type.
                    string bloque = Motor.LeerConfiguracionPrincipal(15, "N");
                    if (!string.IsNullOrEmpty(bloque))
                    {
                        string codEntrada = obj.BuscarEnAlias("VALDEPLONG", model.CODDEPENDENCIATIPO.ToString(), "", "CodEntrada");
                        if (codEntrada == model.CODDEPENDENCIATIPO.ToString())
                        {
                            // CodSalida gives the exact length required. For type 5 with CodSalida
                            // "12", "1234" fails and "123456789012" passes. A non-numeric
                            // CodSalida makes int.Parse throw, which the calling action catches.
                            int longitudMaxima = int.Parse(obj.BuscarEnAlias("VALDEPLONG", model.CODDEPENDENCIATIPO.ToString(), "", "CodSalida"));
                            if  (!(codAlterno.Length == longitudMaxima))
                            {
                                ModelState.AddModelError("CODALTERNO", $"La longitud permitida es {longitudMaxima} caracteres.");
                                sw = false;
                            }
                        }
                    }

                    // The uniqueness check within the structure runs only when this setting is
                    // "S".
                    string validarCodAlterno = Motor.LeerConfiguracionPrincipal(17, "N");

                    if (validarCodAlterno == "S")
                    {
                        if (obj.VerificaExisteCodigoAlterno(model.CODESTRUCTURA, model.CODDEPENDENCIA, codAlterno))
                        {
                            ModelState.AddModelError("CODALTERNO", "El código ya se encuentra registrado en esta estructura.");
                            sw = false;
                        }
                    }
                }
            }

            return sw;
        }

        /// <summary>
        /// Compares codes ordinally, treating null as "", so null and "" match while "A" and "a" do
        /// not.
        /// </summary>
        private static bool MismoCodigo(string esperado, string recibido)
        {
            return string.Equals(esperado ?? "", recibido ?? "", StringComparison.Ordinal);
        }

        /// <summary>
        /// Lets the client ask whether the alternate code is required for a dependency type. It is
        /// true only for establishment or site types, and only when the EOCodAlterno field is
        /// marked required.
        /// </summary>
        [HttpGet]
        public JsonResult EsCodAlternoObligatorio(decimal tipo)
        {
            bool obligatorio = false;

            using (EOBD.DependenciaBD objDepBd = new EOBD.DependenciaBD(Motor))
            {
                bool esEstablecimientoOSede = objDepBd.EsEstablecimientooSede(tipo);
                if (esEstablecimientoOSede)
                {
                    EVROLIN.HG.BD.UtilHGBD objBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
                    obligatorio = objBD.EsObligatorio("EOCodAlterno");
                }
            }

            return Json(obligatorio, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
