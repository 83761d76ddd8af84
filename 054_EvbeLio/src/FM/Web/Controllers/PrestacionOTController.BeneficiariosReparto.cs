/*
 * Holds the actions for the private pension fund history, the beneficiaries of a request and the
 * OT distribution screen. Each action opens its process object over the shared Motor inside a
 * using block. The JSON actions answer with success 1, or with success 0 and the exception text,
 * so errors never reach the client as an HTTP error. The partial views read their combos from
 * ViewBag, so the CargarLista* helpers run before the view is returned. For distribution, the GET
 * shows an empty filter, the POST fills it through CargarFiltroReparto, and AsignarUsuarios
 * assigns the chosen requests to a user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Web.Controllers;
using EvbeLio.HG.Modelo;
using EvbeLio.HG.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using HistoriaFondoPrivado_M = FendaNo.Modelo.PE.HistoriaFondoPrivado_M;

namespace EvbeLio.FM.Web.Controllers
{
     //Codigo extraido del web: EvbeLio.PE.Web, se adapta para utilizar en el proyecto de fondo mutuo
    public partial class PrestacionOTController : PEBaseController
    {
        #region GRUPO FAMILIAR

        /// <summary>
        /// Always renders the history partial. On an exception, ViewBag.MensajeError is set and the
        /// list is whatever historia held when the error occurred, which may be empty.
        /// </summary>
        public ActionResult CargarHistoriaFondosPrivadosPension(decimal codPrestacionRef)
        {
            List<HistoriaFondoPrivado_M> historia = new List<HistoriaFondoPrivado_M>();
            decimal? diasTotales = null;
            // Starts at 0 rather than null because adding to a null decimal? keeps it null.
            decimal? semanasTotales = 0;

            try
            {

                using (var spPrestacionOT = new PrestacionOTPrc(this.Motor))
                using (var spPrest = new PrestacionPensionPrc(Motor))
                {
                    // 1. Carga base
                    historia = spPrest.CargarHistoriaFondosPrivados(codPrestacionRef);

                    // An empty history skips every later step, so a missing PrestacionInfo raises
                    // no error in that case.
                    if (historia.Any())
                    {
                        var prestacionInfo = spPrest.SeleccionarPrestacionInfo(codPrestacionRef);
                        if (prestacionInfo == null)
                            throw new ApplicationException("No se encontró información para validar el régimen de pensión.");

                        var regimenPension = prestacionInfo.CODREGIMENPENSION;
                        var regimenPenSujetoLey33DE1985 = spPrest.ObtenerArrayDecimal("LEY33DE1985", "202");

                        var fondosprivados = spPrest.ObtenerArrayDecimal("CODFONPRIVADO");
                        var fondoColPensionesSemanasEnterasDecimal = PrestacionPensionPrc.CodigosFondoColpensiones(this.Motor);

                        // Records from funds listed under CODFONPRIVADO are dropped only when the
                        // regime has a value inside the LEY33DE1985 set. A regime with no value
                        // keeps every record. FindAll builds a new list, so the partial receives
                        // the filtered one.
                        if (regimenPension.HasValue && regimenPenSujetoLey33DE1985.Contains(regimenPension.Value))
                            historia = historia.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                        // 2. Normalizar y calcular días
                        var strRef = spPrest.SeleccionarPrestacionPension(codPrestacionRef);
                        // The normalized list, cut at FECHASTATUS, is used only to add up Dias.
                        // The partial still gets historia itself.
                        var lista = spPrest.CargarHistoriaFondosNormalizadas(historia, strRef.FECHASTATUS);
                        diasTotales = lista.Sum(a => a.Dias);

                        // Weeks are counted over the filtered historia. Funds among the codes from
                        // CodigosFondoColpensiones add their stored Semanas as they are. Any other
                        // fund adds Dias / 7 with no rounding, so 30 days adds about 4.2857.
                        foreach (var hist in historia)
                        {
                            if (fondoColPensionesSemanasEnterasDecimal.Contains(hist.CodFondoPrivado))
                            {
                                semanasTotales += hist.Semanas;
                                continue;
                            }

                            semanasTotales += (hist.Dias / 7);
                            // the kept HistoriaFondoPrivado_M derives Semanas from Dias (Round(Dias / 7, 2)): hist.Semanas = decimal.Round((hist.Dias / 7), 2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"Error cargando la historia de fondos privados: {ex.Message}";
            }
            return PartialView("_ListaHistoriaFondosPrivadosPension", historia);
        }


        /// <summary>
        /// Deletes one history record by its code and answers success 1, or success 0 with the
        /// error text.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                using (var spPrestacionOT = new PrestacionOTPrc(Motor))
                {
                    spPrestacionOT.EliminarHistoriaFondoPrivado(codPensionFondoPrivado);
                }
                return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Serves GET as well as POST. It returns the age text and the next birthday that
        /// CalcularEdad passes back through its out parameter. A date it cannot handle comes back
        /// as success 0.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {

            try
            {
                using (PrestacionEconomicaPrc spPrestacionEconomica = new PrestacionEconomicaPrc(Motor))
                {
                    string fechaCumple;
                    string edad = spPrestacionEconomica.CalcularEdad(fechaNacimiento, out fechaCumple);

                    return Json(new { success = 1, resultado = edad, fechaCumple = fechaCumple }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }

        }

        #endregion

        #region BENEFICIARIO

        /// <summary>
        /// The combos are loaded before the blank beneficiary is rendered because the _Beneficiario
        /// partial reads them from ViewBag.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            PrestacionOTBeneficiario beneficiario = new PrestacionOTBeneficiario();
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);

            return PartialView("_Beneficiario", beneficiario);
        }

        /// <summary>
        /// The list starts empty, so the partial still renders when loading fails, and MensajeError
        /// then carries the reason.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion, string esAprobacionFinal)
        {
            List<PrestacionOTBeneficiario_M> beneficiarios = new List<PrestacionOTBeneficiario_M>();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;
            try
            {
                using (PrestacionOTPrc prcPrestOT = new PrestacionOTPrc(Motor))
                {
                    PrestacionOT_VPE prestOT = prcPrestOT.SeleccionarPrestacionOT(codPrestacion);

                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    beneficiarios = prcPrestOT.CargarBeneficiarios(codPrestacion);

                    // Only an exact, case-sensitive "S" runs the inconsistency check over the
                    // loaded beneficiaries. Any other value just lists them.
                    if (esAprobacionFinal == "S")
                        prcPrestOT.BeneficiarioListaValidarInconsistencias(codPrestacion, beneficiarios);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }

            return PartialView("_ListaBeneficiario", beneficiarios);
        }

        /// <summary>
        /// Without JsonRequestBehavior.AllowGet these results are served only to POST requests,
        /// which matches HttpPost.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario beneficiario)
        {
            try
            {
                using (var sp = new PrestacionOTPrc(Motor))
                {
                    sp.GuardarBeneficiario(beneficiario);
                }
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (var spPrestacionOT = new PrestacionOTPrc(Motor))
                {
                    // The existence check comes first so that an unknown code answers success 0
                    // with a readable message before any delete is tried.
                    PrestacionOTBeneficiario beneficiario = spPrestacionOT.SeleccionarBeneficiario(codBeneficiario);

                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codBeneficiario));

                    spPrestacionOT.EliminarBeneficiario(codBeneficiario);
                }
                return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendido(decimal codPrestacionOTBeneficiario, string suspendido)
        {

            try
            {
                using (var spPrestacionOT = new PrestacionOTPrc(Motor))
                {
                    // The beneficiary must exist before the suspended flag is written. The flag
                    // string is passed on unchanged.
                    PrestacionOTBeneficiario beneficiario = spPrestacionOT.SeleccionarBeneficiario(codPrestacionOTBeneficiario);
                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codPrestacionOTBeneficiario));

                    spPrestacionOT.ActualizarSuspendido(codPrestacionOTBeneficiario, suspendido);

                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
        #region REPARTO OT 
        /// <summary>
        /// The combo load failures are shown as an alert for ApplicationException and as a general
        /// error otherwise. The view always gets a fresh, empty filter.
        /// </summary>
        [HttpGet]
        public ActionResult RepartoOT()
        {
            //Cargar combos y filtros iniciales
            try
            {
                CargarListaEstado();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(new PEFiltroReparto());
        }

        /// <summary>
        /// The same filtro object handed to CargarFiltroReparto is the one the view receives, so
        /// the user's entries come back with whatever the search adds.
        /// </summary>
        [HttpPost]
        public ActionResult RepartoOT(PEFiltroReparto filtro)
        {
            //Cargar combos y filtros iniciales
            try
            {
                CargarListaEstado();
                using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
                {

                    prc.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// Both catch blocks answer the same shape. The request codes and the user are passed
        /// together to AsignarMasivo in a single call.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (PrestacionOTPrc prc = new PrestacionOTPrc(Motor))
                {
                    prc.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Loads the five combos shared by both RepartoOT actions. Its exceptions pass to the
        /// caller's catch blocks.
        /// </summary>
        private void CargarListaEstado()
        {
            CargarListaTipoPrestacionOT();
            CargarListaTipoTramiteOT();
            CargarListaEstados(false);
            CargarListaTipoSolicitante();
            CargarListaEstadoReparto(false);
        }


        /// <summary>
        /// Sets up the generic Buscar partial through ViewBag. By default it maps the USUARIO and
        /// DESCRIPCIONUSUARIO fields, and NombreAccion holds the URL of BuscarUsuarioDescripcion
        /// for looking up a user's description.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO", string Usuario = "", string Descripcion = "", string CampoEtiqueta = "UsuarioAsignado",
                                                bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo; // Variable para preguntarle al JS el nombre del control Razor que vamos a mapear.
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase; // Clase o clases de bootsrap para darle la forma que se desee al campo de texto, boton y al grupo
            return PartialView("Buscar");
        }

        /// <summary>
        /// A null, empty or whitespace code returns empty content without querying. Otherwise the
        /// string from ValidaUsuarioRol is returned as plain text.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string usuario = string.Empty;
            using (ClasesGeneralesHGBD clase = new ClasesGeneralesHGBD(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    usuario = clase.ValidaUsuarioRol(Codigo);
            }
            return Content(usuario);
        }

        #endregion
    }
}
