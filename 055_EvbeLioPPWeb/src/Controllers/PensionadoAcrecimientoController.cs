/*
 * Serves the pages and AJAX endpoints for pensioner acrecimiento records: filtering, detail and
 * history views, creating a novedad with an uploaded file, confirming a record and downloading its
 * document. Each action opens a PensionadoAcrecimientoPrc over the inherited Motor in a using
 * block, delegates the work to it, and disposes it before the response is written. Dropdown data
 * is loaded into ViewBag before a view renders. In every try/catch, ApplicationException messages
 * reach the user, while other exceptions get separate handling. Page actions show errors through
 * MostrarMensajes, and AJAX actions return JSON with a success flag and message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using System.Security.Cryptography;
using System.Data;
using System.Web.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Web.UI;

namespace EvbeLio.PP.Web.Controllers
{
    public class PensionadoAcrecimientoController : PensionadoNominaBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Base setup runs first, then the same fixed button flags are applied before every
            // action in this controller.
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, false, false, true, false);
        }

        /// <summary>
        /// Método GET que carga la vista principal del filtro de acrecimiento
        /// Inicializa los dropdown lists y devuelve la vista
        /// </summary>
        /// <returns>Vista del filtro con modelo vacío</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            CargarListaTipoDocumento();
            return View(new FiltroAcrecimientoViewModel());
        }

        /// <summary>
        /// Método POST que procesa el filtro de búsqueda de acrecimientos
        /// Consulta la información según el filtro
        /// </summary>
        /// <param name="filtro">Modelo con los datos del filtro de búsqueda</param>
        /// <returns>Vista del filtro con resultados o mensajes de error</returns>
        [HttpPost]
        public ActionResult Filtro(FiltroAcrecimientoViewModel filtro)
        {
            try
            {
                // The list is loaded before the query, so if the query throws, the redisplayed
                // view still has its dropdown.
                CargarListaTipoDocumento();

                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    // No return value is used here. The same filtro instance goes to the view
                    // below, so whatever CargarFiltro sets on it is what the view shows.
                    procesoAcrecimiento.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException carries a user-facing message, so it is queued in
                // Mensajes and displayed. Any other exception goes to the overload that takes the
                // exception itself.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached on success and on both error paths, so the user's filter input is always
            // redisplayed.
            return View(filtro);
        }


        [HttpGet]
        public ActionResult FiltroGestion()
        {
            CargarListaMotivosAcrecimiento();
            CargarListaNovedadesAcrecimiento();
            return View(new FiltroGestionAcrecimientoViewModel());
        }

        [HttpPost]
        public ActionResult FiltroGestion(FiltroGestionAcrecimientoViewModel filtro)
        {
            try
            {
                // Both lists are loaded before the query, so they are present when the view is
                // redisplayed after a query error.
                CargarListaMotivosAcrecimiento();
                CargarListaNovedadesAcrecimiento();

                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    procesoAcrecimiento.CargarFiltroGestion(filtro);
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

        /// <summary>
        /// Método GET que carga los detalles de un acrecimiento específico
        /// Obtiene el detalle de acrecimiento del beneficiario y su causante
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del beneficiario</param>
        /// <param name="codCausante">Código del causante específico</param>
        /// <returns>Vista de detalle o mensaje de error</returns>
        [HttpGet]
        public ActionResult Detalle(decimal numVinculacion, decimal codCausante)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(codCausante.ToString()))
                {
                    throw new ApplicationException("El beneficiario seleccionado no tiene causante asociado");
                }

                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    var modelo = procesoAcrecimiento.CargarDetalle(numVinculacion, codCausante);
                    // The view result is built inside the using block, and the process object is
                    // disposed as the method returns.
                    return View(modelo);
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

            // This point is reached only after an exception, and the view is then rendered without
            // a model.
            return View();
        }

        /// <summary>
        /// Método GET para obtener históricos de acrecimiento via AJAX
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del beneficiario</param>
        /// <param name="codCausante">Código del causante</param>
        /// <returns>Vista parcial con la lista de históricos</returns>
        [HttpGet]
        public ActionResult ObtenerHistoricos(decimal numVinculacion, decimal codCausante)
        {
            try
            {
                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    var historicos = procesoAcrecimiento.CargarHistoricos(numVinculacion, codCausante);

                    // ToList runs inside the using block, so a lazily evaluated sequence is read
                    // while the process object is still open.
                    return PartialView("_HistoricosAcrecimiento", historicos.ToList());
                }
            }

            catch (ApplicationException)
            {
                // Both catch branches return the same empty partial, so the AJAX caller always
                // gets markup it can insert. No error message reaches the client.
                return PartialView("_HistoricosAcrecimiento", new List<AcrecimientoHistoricos>());
            }

            catch (Exception)
            {
                return PartialView("_HistoricosAcrecimiento", new List<AcrecimientoHistoricos>());
            }
        }

        #region GESTIÓN ACRECIMIENTOS
        [HttpGet]
        public ActionResult CrearNovedad(decimal numVinculacion, decimal codCausante, decimal? porcentajeActual = null)
        {
            try
            {
                // Builds a blank form for the selected beneficiary and causante. When
                // porcentajeActual is omitted from the request, PorcentajeActual becomes 0.
                var model = new NuevoAcrecimientoViewModel
                {
                    NumVinculacion = numVinculacion,
                    CodCausante = codCausante,
                    CodEmpleado = 0,
                    PorcentajeActual = porcentajeActual ?? 0,
                    PorcentajeAcrecentar = null,
                    FechaInicial = null,
                    FechaFinal = null,
                    Observaciones = "",
                    CodMotivoAcrecimiento = 0,
                };

                // These lists sit outside the model but inside the try, so a failure while loading
                // them returns JSON instead of the partial.
                CargarListaMotivosAcrecimiento();
                CargarListaNovedadesAcrecimiento();

                return PartialView("_CrearNovedad", model);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);

                // AllowGet is required because this is a GET action; without it, MVC refuses to
                // return JSON to a GET request.
                return Json(new { message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Unexpected errors return a fixed generic message instead of the exception text.
                return Json(new { message = "Error interno del servidor" }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult GuardarNovedad(NuevoAcrecimientoViewModel modelo, HttpPostedFileBase archivo)
        {
            try
            {
                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    // The posted form model and the uploaded file are passed together, and the
                    // process is responsible for validating and storing both.
                    procesoAcrecimiento.GuardarNuevaNovedad(modelo, archivo);

                    return Json(new { success = true, message = "Novedad guardada exitosamente" });
                }
            }
            catch (ApplicationException ex)
            {
                // Business-rule failures send their own message back with success false, so the
                // client can show it inline.
                return Json(new { success = false, message = ex.Message });
            }
            catch (Exception)
            {
                return Json(new { success = false, message = "Error interno del servidor" });
            }
        }

        #region MÉTODOS AUXILIARES PARA CARGA DE DATOS
        private void CargarListaTipoDocumento()
        {
            using (var procesoGenerales = new ClasesGeneralesPrc(Motor))
            {
                var LsSel = procesoGenerales.CargarListaTipoDocumento("", true);
                // The process result's DataSource is converted into the select list that the
                // filter view reads from ViewBag.
                ViewBag.ListaTipoDocumento = DataSourceASelectList(LsSel.DataSource);
            }
        }

        private void CargarListaMotivosAcrecimiento()
        {
            using (var proceso = new PensionadoAcrecimientoPrc(Motor))
            {
                var motivos = proceso.CargarMotivosAcrecimiento();
                // Keys are the motive codes as strings and texts are the motive names. A repeated
                // code would make ToDictionary throw an ArgumentException. When FiltroGestion is
                // requested by GET, this call is outside any try block.
                ViewBag.ListaMotivosAcrecimiento = DataSourceASelectList(
                    motivos.ToDictionary(
                        x => x.CODMOTIVOACRECIMIENTO.ToString(),
                        x => x.MOTIVOACRECIMIENTO
                    ),
                    "(Seleccionar)"
                );
            }
        }

        private void CargarListaNovedadesAcrecimiento()
        {
            using (var proceso = new PensionadoAcrecimientoPrc(Motor))
            {
                var novedades = proceso.CargarNovedadesAcrecimiento();
                // Built the same way as the motive list: the code becomes the option value and the
                // novedad text becomes the label, so duplicate codes also throw here.
                ViewBag.ListaNovedadesAcrecimiento = DataSourceASelectList(
                    novedades.ToDictionary(
                        x => x.CODNOVEDAD.ToString(),
                        x => x.NOVEDAD
                    ),
                    "(Seleccionar)"
                );
            }
        }
        #endregion

        #region METODOS HISTORIAL
        [HttpPost]
        public ActionResult CargarUsuariosPorMotivo(decimal codMotivoAcrecimiento)
        {
            try
            {
                using (var procesoFormularios = new PensionadoAcrecimientoPrc(Motor))
                {
                    var usuarios = procesoFormularios.CargarListaUsuariosAcrecimiento(codMotivoAcrecimiento);

                    // Each user string becomes both the option value and its visible text. For
                    // example, "ABC" maps to { value = "ABC", text = "ABC" }.
                    var resultado = usuarios
                        .Select(u => new { value = u, text = u })
                        .ToList();

                    return Json(new { success = true, resultado });
                }
            }
            catch (Exception ex)
            {
                // This action has a single catch, so the message of any exception type is returned
                // to the client, not only ApplicationException messages.
                return Json(new { success = false, message = ex.Message });
            }
        }
        #endregion
        #endregion

        #region ACCIONES SOBRE ACRECIMIENTOS
        [HttpPost]
        public ActionResult ConfirmarAcrecimiento(decimal codAcrecimiento)
        {
            try
            {
                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    // The process performs the confirmation. Its ApplicationException messages are
                    // passed through to the client, while other failures get a fixed message.
                    procesoAcrecimiento.ConfirmarAcrecimiento(codAcrecimiento);

                    return Json(new { success = true, message = "Acrecimiento confirmado exitosamente" });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
            catch (Exception)
            {
                return Json(new { success = false, message = "Error al confirmar el acrecimiento" });
            }
        }

        [HttpGet]
        public ActionResult DescargarDocumento(decimal codAcrecimiento)
        {
            try
            {
                using (var procesoAcrecimiento = new PensionadoAcrecimientoPrc(Motor))
                {
                    var stream = procesoAcrecimiento.DescargarDocumento(codAcrecimiento);
                    // The file name is fetched with a second call on the same process object, so
                    // both lookups use the same codAcrecimiento while it is still open.
                    var nombreArchivo = procesoAcrecimiento.ObtenerNombreDocumento(codAcrecimiento);

                    // The application/octet-stream content type makes the browser treat the
                    // response as a generic file download under nombreArchivo.
                    return File(stream, "application/octet-stream", nombreArchivo);
                }
            }
            catch (ApplicationException ex)
            {
                // TempData keeps the message through the redirect, so it is still available on the
                // next request to Filtro.
                TempData["Error"] = ex.Message;
                return RedirectToAction("Filtro");
            }
            catch (Exception)
            {
                // Unexpected failures store a fixed message instead of the exception text and then
                // take the same redirect.
                TempData["Error"] = "Error al descargar el documento";
                return RedirectToAction("Filtro");
            }
        }
        #endregion
    }
}
