/*
 * Serves the web pages and JSON endpoints for one prestación's liquidation work: service times,
 * the liquidation calculation and its workflow steps, salary history, manual reference factors,
 * cuotas partes, document templates, sanción por mora uploads and the prescription date. Each
 * action opens a process object built on Motor inside a using block, hands the request to it and
 * shapes the reply. Page actions turn an ApplicationException into a warning through Mensajes and
 * send any other exception to MostrarMensajes(ex). JSON actions answer with Resultado 1 on
 * success, or Resultado 0 plus the exception message on failure.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;
using TiemposDeServicioViewModel = FendaNo.Modelo.PE.TiemposDeServicioViewModel;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        #region Tiempos de servicio

        /// <summary>
        /// Loads the service-times model, with a missing codPrestacionRef sent on as 0 by
        /// GetValueOrDefault. It puts the model's EsFallo flag and the certificate's Entidad in
        /// ViewBag for the view. The empty model built first is never rendered, because only the
        /// success path returns View; any failure ends in a redirect to Filtro.
        /// </summary>
        public ActionResult TiempoServicio(decimal codPrestacion, decimal? codPrestacionRef)
        {
            TiemposDeServicioViewModel modelo = new TiemposDeServicioViewModel();

            try
            {
                using (PrestacionOTPrc oPrestacionPrc = new PrestacionOTPrc(Motor))
                {
                    modelo = oPrestacionPrc.ObtenerModeloTiemposDeServicioOT(codPrestacion, codPrestacionRef.GetValueOrDefault());
                    ViewBag.EsFalloOT = modelo.EsFallo;
                    ViewBag.CodConexion = Motor.Certificado.Entidad;
                    return View(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is shown to the user as a warning with its own message,
                // while any other exception at 48 goes to MostrarMensajes(ex). Both paths then
                // fall through to the redirect.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// Calls the same RecargarTiempos as LogTiempos, but with the two boolean arguments swapped
        /// (true, false), and ignores the returned string. JsonRequestBehavior.AllowGet is needed
        /// because MVC refuses JSON for GET requests by default.
        /// </summary>
        [HttpGet]
        public JsonResult RecargarTiempos(decimal codPrestacion, decimal CodPrestacionRef)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionFactoresPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionFactoresPrc.RecargarTiempos(codPrestacion, CodPrestacionRef, true, false);
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult LogTiempos(decimal codPrestacion, decimal codprestacionRef)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionFactoresPrc = new PrestacionOTPrc(Motor))
                { 
                    // Called with (false, true), RecargarTiempos returns a log string, which is
                    // sent to the client as Mensaje.
                    string log = oPrestacionFactoresPrc.RecargarTiempos(codPrestacion, codprestacionRef, false, true);
                    return Json(new { Resultado = 1, Mensaje = log }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Liquidación y Cuotas partes

        /// <summary>
        /// Fills the model in place through SeleccionarHistoriaSalarialOT, then adds the main and
        /// reference liquidation detail lists. Liquidado is true only when ListaLiquidacion is
        /// non-null and has at least one row, so a null list and an empty list both count as not
        /// liquidated.
        /// </summary>
        public ActionResult Liquidacion(decimal codPrestacion)
        {
            HistoriaSalarialOTListas modelo = new HistoriaSalarialOTListas();

            try
            {
                // Both process objects share Motor and are disposed together when the block ends,
                // whether the view is returned or an exception leaves the block.
                using (PrestacionOTPrc oPrestacionPrc = new PrestacionOTPrc(Motor))
                using (LiquidacionPrestacionProcesoPrc oLiquidacionPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    oPrestacionPrc.SeleccionarHistoriaSalarialOT(codPrestacion, modelo);
                    modelo.ListaLiquidacion = oLiquidacionPrc.SeleccionarLiquidacionDet(codPrestacion);
                    modelo.ListaLiquidacionRef = oLiquidacionPrc.SeleccionarLiquidacionDetRef(codPrestacion);
                    modelo.Liquidado = modelo.ListaLiquidacion != null && modelo.ListaLiquidacion.Any();

                    // The cuotas partes flag is looked up only for EsPen models. It is true only
                    // when ESCUOTAPARTE is exactly "S"; "s", "N" or null all give false.
                    if (modelo.EsPen)
                        modelo.EsCuotasPartes = oPrestacionPrc.SeleccionarPrestacionPen(codPrestacion).ESCUOTAPARTE == "S";

                    return View(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// The posted buttons decide the action: the first non-empty string, checked in the order
        /// calcular, asignar, aceptar, devolver, rechazar, wins. If none is set, "Acción
        /// desconocida" is thrown, shown as a warning, and the view is rendered again.
        /// </summary>
        [HttpPost]
        public ActionResult Liquidacion(HistoriaSalarialOTListas historiasalarialOTlistas
            , string calcular, string asignar, string aceptar, string rechazar, string devolver)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionPrc = new PrestacionOTPrc(Motor))
                using (LiquidacionPrestacionProcesoPrc oLiquidacionPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    decimal codPrestacion = historiasalarialOTlistas.CodPrestacion;
                    string codFactorLog = historiasalarialOTlistas.CodFactorLog;
                    bool cuotasPartes = historiasalarialOTlistas.EsCuotasPartes;
                    // A log request is built only when a factor code was posted: logging on, a
                    // one-element factor list and Salida "Archivo". A blank or whitespace code
                    // gives null, and Calcular receives null.
                    Log_M oLog_M = string.IsNullOrWhiteSpace(codFactorLog) ? null :
                        new Log_M { EscribirLog = true, CodFactorLista = new List<string> { codFactorLog }, Salida = "Archivo" };

                    historiasalarialOTlistas = oPrestacionPrc.ObtenerLiquidacion(historiasalarialOTlistas.CodPrestacion);
                    historiasalarialOTlistas.CodFactorLog = codFactorLog;
                    historiasalarialOTlistas.EsCuotasPartes = cuotasPartes;

                    if (!string.IsNullOrEmpty(calcular))
                    {
                        // Each branch calls ValidarAccionXPrestacion with its own action code
                        // before any change. Anything that call throws leaves the branch before
                        // the prestación is touched.
                        PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCALLIQ");
                        historiasalarialOTlistas.ArchivoLog = oLiquidacionPrc.Calcular(codPrestacion, oLog_M);

                        // CalculoExitoso and ErrorCalculo are read from oLiquidacionPrc after
                        // Calcular returns, so the check must stay after the call.
                        if (oLiquidacionPrc.CalculoExitoso)
                        {
                            // After a successful calculation, both detail lists are reloaded and
                            // Liquidado is set so the page shows the new results.
                            historiasalarialOTlistas.ListaLiquidacion = oLiquidacionPrc.SeleccionarLiquidacionDet(codPrestacion);
                            historiasalarialOTlistas.ListaLiquidacionRef = oLiquidacionPrc.SeleccionarLiquidacionDetRef(codPrestacion);
                            historiasalarialOTlistas.Liquidado = true;
                            Mensajes.Agregar("Liquidación exitosa, revise los resultados", null, ExcepcionTipo.Info);
                        }
                        else
                            throw new ApplicationException(oLiquidacionPrc.ErrorCalculo);

                        MostrarMensajes(Mensajes);
                        return View(historiasalarialOTlistas);
                    }
                    else if (!string.IsNullOrEmpty(asignar))
                    {
                        PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCFOMLIQ");
                        
                        if (historiasalarialOTlistas.EsCuotasPartes)
                        {
                            oPrestacionPrc.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Completado);
                            oPrestacionPrc.ResetearCuotasPartes(codPrestacion);
                            Mensajes.Agregar("El proceso paso a liquidación de cuotas partes", null, ExcepcionTipo.Info);
                        }
                        else
                        {
                            oPrestacionPrc.AsignarLiquidacionAFOMAG(codPrestacion);
                            Mensajes.Agregar("El proceso fue asignado exitosamente al usuario de GALBEDEX", null, ExcepcionTipo.Info);
                        }   
                    }
                    else if (!string.IsNullOrEmpty(aceptar))
                    {
                        PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCONLIQ");
                        // Aceptar, devolver and rechazar differ only in their validation code and
                        // in the EnumEstadoPaso value sent to MoverASiguientePaso: Completado,
                        // Devuelto or Rechazado.
                        oPrestacionPrc.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Completado);
                        Mensajes.AgregarExitoso(nameof(EnumAccionGuardar.U));
                    }
                    else if (!string.IsNullOrEmpty(devolver))
                    {
                        PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCDEVLIQ");
                        oPrestacionPrc.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Devuelto); 
                        Mensajes.AgregarExitoso(nameof(EnumAccionGuardar.U));
                    }
                    else if (!string.IsNullOrEmpty(rechazar))
                    {
                        PrestacionOTPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "ESTCUOPAR_REC");
                        oPrestacionPrc.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Rechazado);
                        Mensajes.AgregarExitoso(nameof(EnumAccionGuardar.U));
                    }
                    else
                    {
                        throw new ApplicationException("Acción desconocida");
                    }

                    MostrarMensajes(Mensajes);
                    // The redirect carries TempData["IDMM"] and op "I" as route values for Filtro.
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], op = "I" });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(historiasalarialOTlistas);
        }

        #endregion

        #region Historia salarial

        /// <summary>
        /// A codPrestacion of 0 returns at once with finalizo 0 and no lookup. If Seleccionar
        /// returns null, the employee code becomes 0 through the ?? operator. finalizo 0 means
        /// there are no history rows, and finalizo 1 comes with the converted list; Resultado is 0
        /// only when an exception is caught.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacion)
        {
            try
            {
                if (codPrestacion == 0) return Json(new { Resultado = 1, finalizo = 0 }, JsonRequestBehavior.AllowGet);
                using (PrestacionPrc oPrestacionPrc = new PrestacionPrc(Motor))
                using (ValidacionInformacionCertificacionPrc validacionInformacionEmpleadorPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    var oPrestacionPE = oPrestacionPrc.Seleccionar(codPrestacion);

                    var historiaSalarialViewModel = validacionInformacionEmpleadorPrc.ObtenerModeloHistoriaSalConsolidadaViewModel(codEmpleado: oPrestacionPE?.CODEMPLEADO ?? 0);
                    if (historiaSalarialViewModel == null || historiaSalarialViewModel.HistoriaSalarialLista == null || !historiaSalarialViewModel.HistoriaSalarialLista.Any())
                        return Json(new { Resultado = 1, finalizo = 0 }, JsonRequestBehavior.AllowGet);

                    return Json(new { Resultado = 1, finalizo = 1, historiasal = this.ConvertirHistoriaSalarial(historiaSalarialViewModel.HistoriaSalarialLista) }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// ConvertAll maps each item to exactly one view row, so the result has the same count and
        /// order as the input. Each field is copied as is, and only FechaTexto is derived.
        /// </summary>
        private List<HistoriaSalConsolidadaView_M> ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {
            // "{0:dd}" gives the two-digit day, so day 5 becomes "05", and an item without
            // FechaFin gets "".
            List<HistoriaSalConsolidadaView_M> resultadoHistoria = historia.ConvertAll(item => new HistoriaSalConsolidadaView_M
            {
                CodHistoriaSalarial = item.CodHistoriaSalarial,                
                CodEntidad = item.CodEntidad,
                Periodo = item.Periodo,
                Mes = item.Mes,
                Entidad = item.Entidad,
                CodConcepto = item.CodConcepto,
                Concepto = item.Concepto,
                Valor = item.Valor,
                FechaFin = item.FechaFin,
                FechaIni = item.FechaIni,
                TipoConcepto = item.TipoConcepto,
                Tipo = item.Tipo,
                Estado = item.Estado,
                CodEstadoHistoriaSal = item.CodEstadoHistoriaSal,
                ValorTexto = item.ValorTexto,
                MesLetras = item.MesLetras,
                FechaTexto = String.Format("{0:dd}", item.FechaFin)
            });
            return resultadoHistoria;
        }

        #endregion

        #region Factores manuales

        /// <summary>
        /// The partial view is returned on every path. On failure, the list stays empty and
        /// ViewBag.MensajeError holds the text from ObtenerCadenaMensajeException with a fixed
        /// prefix, so the view shows the error in place of rows.
        /// </summary>
        public ActionResult CargarFactorManualRef(decimal codPrestacion)
        {
            List<FactorManualRef_M> lista = new List<FactorManualRef_M>();
            try
            {
                using (PrestacionOTPrc oPrestacionFactoresPrc = new PrestacionOTPrc(Motor))
                {
                    lista = oPrestacionFactoresPrc.CargarFactorManualRef(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeError = "Error cargando los factores manuales: " + mensaje;
            }
            return PartialView("_ListaFactorManualRef", lista);
        }

        /// <summary>
        /// Returns the factor entry form with no model, so the form starts empty.
        /// </summary>
        public ActionResult AdicionarFactorManualRef()
        {
            return PartialView("_FactorManualRef");
        }

        /// <summary>
        /// The error text goes out under a lowercase "mensaje" key, while the tiempos and cuotas
        /// partes endpoints use "Mensaje". Client code has to read each endpoint's key as written.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarFactorManualRef(decimal codPrestacion, string codFactor, string valor)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionFactoresPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionFactoresPrc.GuardarFactorManualRef(codPrestacion, codFactor, valor);
                }
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Resultado = 0, mensaje = mensaje });
            }
        }

        /// <summary>
        /// [ValidateAntiForgeryToken] rejects the POST unless the request carries a valid
        /// anti-forgery token. The error reply also uses the lowercase "mensaje" key.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarFactorManualRef(decimal codPrestacion, string codFactor)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionFactoresPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionFactoresPrc.EliminarFactorManualRef(codPrestacion, codFactor);
                }
                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Resultado = 0, mensaje = mensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        [HttpGet]
        public ActionResult CuotasPartes(decimal codPrestacion)
        {
            CuotasPartesViewModel modelo = new CuotasPartesViewModel();
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    modelo = oPrestacionOTPrc.CuotasPartes(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        public ActionResult GestionarCoutaParte(decimal CodFondo, decimal CodPrestacion)
        {
            CuotasPartesEntidadReporte modelo = new CuotasPartesEntidadReporte();
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    modelo = oPrestacionOTPrc.CuotaParte(CodFondo, CodPrestacion);
                }
                CargarListaCuotasPartes(modelo.Estado.Value);
            }
            catch (Exception ex)
            {
                modelo.Error = ex.Message;
                modelo.Estado = 0;
            }
            return PartialView("_Entidad", modelo);
        }

        /// <summary>
        /// The posted form is bound to EvbeLio.PE.Modelo.CuotasPartesEntidadReporte and passed
        /// whole to ActualizarCoutaParte. Success or failure comes back as Resultado, with Mensaje
        /// on failure.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarCoutaParte(EvbeLio.PE.Modelo.CuotasPartesEntidadReporte modelo)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.ActualizarCoutaParte(modelo);
                }
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Sends the new request state and the user's observation for the prestación. Either
        /// outcome is reported through Resultado, with Mensaje on failure.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarSolicitudCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {

            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.ActualizarSolicitudCuotaParte(codPrestacion, estado, observacionCuotaParte);
                }
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Asks the process layer to generate the cuotas partes template. The reply carries only
        /// Resultado, or Mensaje on failure, and no file content.
        /// </summary>
        [HttpGet]
        public JsonResult GenerarPlantilla(decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.GenerarPlantillaCuotasPartes(codPrestacion);
                }
                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Silencio Administrativo
        /// <summary>
        /// Same shape as GenerarPlantilla, but generates the template through
        /// GenerarPlantillaSilencioAdmin.
        /// </summary>
        [HttpGet]
        public JsonResult GenerarPlantillaSilencioAdmin(decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.GenerarPlantillaSilencioAdmin(codPrestacion);
                }
                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Calls AdjuntarPlantillaAProceso for the prestación and reports only success or the
        /// exception message.
        /// </summary>
        [HttpGet]
        public JsonResult AdjuntarPlantillaAProceso(decimal codPrestacion)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.AdjuntarPlantillaAProceso(codPrestacion);
                }
                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
        
        /// <summary>
        /// Keyed by codFondoPrivado rather than by prestación. It needs a valid anti-forgery token
        /// and passes the salary through unchanged.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarHistoriaFondoPrivado(decimal codFondoPrivado, decimal salario)
        {
            try
            {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.ActualizarHistoriaFondoPrivado(codFondoPrivado, salario);
                }
                return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Sanción por Mora

        [HttpGet]
        public ActionResult SancionMora(decimal codPrestacion)
        {
            PrestacionOTSancionMora_M modelo = new PrestacionOTSancionMora_M();
            try
            {
                CargarListaSancionMoraRespuesta();
                using (PreOTSancionMoraPrc oPreOTSancionMoraPrc = new PreOTSancionMoraPrc(Motor))
                {
                    modelo = oPreOTSancionMoraPrc.CargarSancionMora(codPrestacion, false);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult SancionMora(PrestacionOTSancionMora_M modelo)
        {
            try
            {
                CargarListaSancionMoraRespuesta();
                using (PreOTSancionMoraPrc oPrePenProcesoPrc = new PreOTSancionMoraPrc(Motor))
                {
                    PrestacionOTPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCSANMOR");
                    string nombreArchivo = null;

                    // A file is needed only when cargarSoportePago is not blank; otherwise
                    // GestionSancionMora gets null for both the name and the stream.
                    if (!string.IsNullOrWhiteSpace(modelo.cargarSoportePago))
                    {
                        if (Request.Files.Count == 0)
                            throw new ApplicationException("No selecciono ningún archivo");

                        HttpPostedFileBase file = Request.Files[0];

                        // The limit is 5,120,000 bytes. A file of exactly 5,120,000 bytes is
                        // accepted, and one of 5,120,001 bytes is rejected with a warning.
                        if (file.ContentLength > 5120000)
                            throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");

                        // For browsers reported as IE or InternetExplorer, the name is cut after
                        // the last backslash. For example, "C:\docs\pago.pdf" becomes "pago.pdf";
                        // other browsers' names are used as sent.
                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] files = file.FileName.Split(new char[] { '\\' });
                            nombreArchivo = files[files.Length - 1];
                        }
                        else
                        {
                            nombreArchivo = file.FileName;
                        }

                        // Only the first uploaded file is used. Its name and InputStream go to
                        // GestionSancionMora together with the posted model.
                        oPrePenProcesoPrc.GestionSancionMora(modelo, nombreArchivo, file.InputStream);
                    }
                    else
                        oPrePenProcesoPrc.GestionSancionMora(modelo, null, null);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                }                
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Messages queued on either path are carried to the GET page, together with
            // codPrestacion and TempData["IDMM"].
            return RedirectToAction("SancionMora", new { codPrestacion = modelo.CodPrestacion, IDMM = TempData["IDMM"] });
        }

        /// <summary>
        /// Builds the answer dropdown from CargarListaPE, with CODSANCIONMORARESPUESTA as the value
        /// field and SANCIONMORARESPUESTA as the text field.
        /// </summary>
        private void CargarListaSancionMoraRespuesta()
        {
            IEnumerable<SancionMoraRespuesta_MPE> oListaRespuesta = CargarListaPE<SancionMoraRespuesta_MPE>();
            ViewBag.ListaSancionMoraRespuesta = CargarSelectList<SancionMoraRespuesta_MPE>(oListaRespuesta, "CODSANCIONMORARESPUESTA", "SANCIONMORARESPUESTA", true);
        }

        /// <summary>
        /// Deletes one stored document by its codArchivo within the prestación. It reports
        /// Resultado 1, or Resultado 0 with the exception message.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumentoSancionMora(decimal codPrestacion, decimal codArchivo)
        {
            try
            {
                using (PreOTSancionMoraPrc oPreOTSancionMoraPrc = new PreOTSancionMoraPrc(Motor))
                {
                    oPreOTSancionMoraPrc.EliminarDocumentoSancionMora(codPrestacion, codArchivo);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        #endregion

        /// <summary>
        /// A nullable date is passed through as is, so an empty field reaches
        /// ActualizarFechaPrescripcion as null. The POST needs a valid anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
             try {
                using (PrestacionOTPrc oPrestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    oPrestacionOTPrc.ActualizarFechaPrescripcion(codPrestacion, fechaPrescripcion);
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
