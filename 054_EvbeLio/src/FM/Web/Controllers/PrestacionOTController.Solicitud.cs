/*
 * Fills ViewBag select lists for the prestación OT screens and routes requests to either the older
 * Solicitud view or OTSolicitud. Most lists are filtered by comma-separated codes read from
 * configuration or aliases through Motor. Consultar and SolicitudOT check PREOT_LOAD_OLD. When it
 * is "S" they look up the latest process of the prestación and redirect to Solicitud with an
 * encrypted OP token. Solicitud loads the model first and then builds the lists that depend on its
 * values.
 */
using EvbeLio.FM.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EvbeLio.PE.Web.Controllers;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Web;
using EvbeLio.FM.Web;
using EvbeLio.FM.Web.Controllers;
using System.Data.Entity;
using System.Web;
using System.ComponentModel.DataAnnotations;
using LinqKit;
using ProcesoPrestacionOT_MPE = FendaNo.Modelo.PE.ProcesoPrestacionOT_MPE;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        #region Listas

        /// <summary>
        /// Builds ViewBag.ListaTipoTramite for one codTipoPrestacion in two queries. It first reads
        /// the enabled TipoOTXTipoTramite_MPE mappings, then the TipoTramiteOT_MPE rows whose codes
        /// appear in them.
        /// </summary>
        private void CargarListaTipoTramite(Decimal codTipoPrestacion)
        {
            // TIPOTRAMSXM holds a comma-separated list of codes, defaulting to "0". For example,
            // "3,5" gives [3, 5]. Any entry that is not numeric makes decimal.Parse throw.
            decimal[] tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();
            string soloTramXModalidad = Motor.LeerConfiguracion2("PRENDERSXM", "N");
            List<TipoOTXTipoTramite_MPE> tipoHabTram = null;
            IEnumerable<TipoTramiteOT_MPE> lista;
            // The TIPOTRAMSXM codes are excluded only when PRENDERSXM is "S". Otherwise every
            // mapping with HABILITARHL other than "N" is kept.
            if (soloTramXModalidad == "S")
            {
                tipoHabTram = CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.HABILITARHL != "N" && !tipoTram.Contains(x.CODTIPOTRAMITE)).ToList();

            }
            else {

                tipoHabTram = CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.HABILITARHL != "N").ToList();
            }
            // Only the codes are kept so the second query can match TipoTramiteOT_MPE rows by
            // code. If there are no mappings, no trámite rows are loaded.
            var codTipoTramite = tipoHabTram.Select(c => c.CODTIPOTRAMITE).ToList();
            
            lista = CargarListaPE <TipoTramiteOT_MPE>(x => codTipoTramite.Contains(x.CODTIPOTRAMITE));
            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE", true);
        }

        /// <summary>
        /// Applies the same PRENDERSXM/TIPOTRAMSXM exclusion as CargarListaTipoTramite, but to
        /// every TipoTramiteOT_MPE row with no prestación filter. It writes to the same ViewBag
        /// key.
        /// </summary>
        private void CargarListaTipoTramiteOT()
        {
            IEnumerable<TipoTramiteOT_MPE> lista = CargarListaPE<TipoTramiteOT_MPE>();

            decimal[] tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();
            string soloTramXModalidad = Motor.LeerConfiguracion2("PRENDERSXM", "N");

            // The filter is applied to the sequence already loaded by CargarListaPE, so the
            // exclusion runs after that call.
            if (soloTramXModalidad == "S") lista = lista.Where(x => !tipoTram.Contains(x.CODTIPOTRAMITE));
            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE", true);
        }
        private void CargarListaEstados(Boolean agregarItemSeleccionar = false)
        {
            string estadoConsulta = Motor.LeerAliasNumeroEF("PREOTCONF", "ESTCON", "0");
            string estadoGestion = Motor.LeerAliasNumeroEF("PREOTCONF", "ESTGES", "0");
            // Joins the two alias values with a comma before parsing. For example, ESTCON "1,2"
            // and ESTGES "5" give "1,2,5" and the states [1, 2, 5].
            string estado = estadoConsulta + "," + estadoGestion;
            List<decimal> estadosLista = UtilHG.TextoXListaDecimal(estado, ',');
            IEnumerable<EstadoPrestacionOT_MPE> lista = CargarListaPE<EstadoPrestacionOT_MPE>(x => estadosLista.Contains(x.CODESTADOPRESTACION));
            ViewBag.ListaEstados = CargarSelectList(lista, "CODESTADOPRESTACION", "ESTADOPRESTACION", true);
        }
        private void CargarListaEstadoReparto(Boolean agregarItemSeleccionar = false)
        {
            // Reads the PREOTLIFIESRE alias with LeerAliasNumero, not the EF variant used for the
            // state list. Each segment goes through Convert.ToDecimal.
            List<decimal> estadosRepartoStr = Motor.LeerAliasNumero("PREOTCONF", "PREOTLIFIESRE", "0").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            IEnumerable<EstadoPrestacionOT_MPE> lista = CargarListaPE<EstadoPrestacionOT_MPE>(x => estadosRepartoStr.Contains(x.CODESTADOPRESTACION));
            ViewBag.ListaEstadoReparto = CargarSelectList(lista, "CODESTADOPRESTACION", "ESTADOPRESTACION", true);
        }
        private void CargarListaTipoConsulta()
        {
            using (ClasesGeneralesPrc procesoClases = new ClasesGeneralesPrc(Motor))
            {
                List<SelectListItem> sl = new List<SelectListItem>();
                // The three options are fixed. "G" is marked Selected, so it is the default choice
                // in the view.
                sl.Add(new SelectListItem { Value = "T", Text = "Todos" });
                sl.Add(new SelectListItem { Value = "G", Text = "Gestionar", Selected = true });
                sl.Add(new SelectListItem { Value = "C", Text = "Consultar" });

                ViewBag.ListaTipoConsulta = sl;
            }
        }

        private void CargarListaTipoSolicitante()
        {
            using (ClasesGeneralesPrc procesoClases = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsl;
                lsl = procesoClases.CargarListaTipoSolicitante(true, false, false);

                // Converts the DataSource of the LsSel returned by the process class into select
                // items for the view.
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(lsl.DataSource);
            }
        }
        #endregion

        #region Solicitud
        /// <summary>
        /// Chooses the read-only target for a prestación. The OP token is the encrypted text
        /// "CONSULTAR", so the EDITAR comparison in Solicitud does not match it.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(Decimal codPrestacion)
        {
            var prestacionOT_LOAD_OLD = Motor.LeerConfiguracion2EF("PREOT_LOAD_OLD", "N");
            var OP = Motor.Seguridad.Encriptar("CONSULTAR");

            // PREOT_LOAD_OLD "S" takes the process-based route. Any other value, including the
            // default "N", goes to OTSolicitud.
            if (prestacionOT_LOAD_OLD == "S")
            {
                using (PrestacionOTPrc procesoPrestacion = new PrestacionOTPrc(Motor))
                {
                    List<ProcesoPrestacionOT_MPE> procesos = procesoPrestacion.SeleccionarProcesoPrestacion(codPrestacion);
                    // Uses the process with the highest CODPROCESOPRESTACION and requires
                    // SeleccionarProcesoPrestacion to return at least one row.
                    Decimal codProceso = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                    PrestacionOT_VPE presOT = procesoPrestacion.SeleccionarPrestacionOT(codPrestacion);

                    // A prestación in state 2 is redirected to SolicitudOT instead, which reloads
                    // it and issues an EDITAR token.
                    if (presOT.CODESTADOPRESTACION == 2)
                    {
                        return RedirectToAction("SolicitudOT", new {codPrestacion});
                    }

                    Boolean esAprobacionFinal = false;

                    return RedirectToAction("Solicitud", new { codProceso, esAprobacionFinal, OP });
                }
            }
            else
            {
                return RedirectToAction("OTSolicitud", new { codPrestacion, OP });
            }
        }

        /// <summary>
        /// Editing counterpart of Consultar with the same branching, except that the OP token is
        /// the encrypted "EDITAR".
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudOT(Decimal codPrestacion)
        {
            var prestacionOT_LOAD_OLD = Motor.LeerConfiguracion2EF("PREOT_LOAD_OLD", "N");
            var OP = Motor.Seguridad.Encriptar("EDITAR");

            if (prestacionOT_LOAD_OLD == "S")
            {
                using (PrestacionOTPrc procesoPrestacion = new PrestacionOTPrc(Motor))
                {
                    List<ProcesoPrestacionOT_MPE> procesos = procesoPrestacion.SeleccionarProcesoPrestacion(codPrestacion);
                    Decimal codProceso = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                    PrestacionOT_VPE presOT = procesoPrestacion.SeleccionarPrestacionOT(codPrestacion);

                    // Passes the final-approval flag to Solicitud as "S" or "N", based on the
                    // current state of the prestación.
                    string esAprobacionFinal = ValidacionesOT.EsAprobacionFinal(presOT.CODESTADOPRESTACION) ? "S" : "N";

                    return RedirectToAction("Solicitud", new { codProceso, esAprobacionFinal, OP });
                }
            }
            else
            {
                return RedirectToAction("OTSolicitud", new { codPrestacion, OP });
            }
        }
        #endregion
        /// <summary>
        /// Renders the request for one process. esAprobacionFinal is only copied to ViewBag, and OP
        /// decides whether the view may edit.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(Decimal codProceso, string esAprobacionFinal, string OP)
        {
            SolicitudOTViewModel modelo = new SolicitudOTViewModel();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;

            using (PrestacionOTPrc procesoPrestacion = new PrestacionOTPrc(Motor))
            {
                CargarListas();
                // The model is loaded before the dependent lists because they read its tipo,
                // empleado and cesantía fields.
                modelo = procesoPrestacion.CargarSolicitud(codProceso, null);
                CargarListaMotivo(modelo.CodTipoPrestacionPadre, modelo.CodTipoPrestacion, modelo.CodTipoTramite);
                CargarListaRadicacionPrevia(modelo.DatosEmpleado.CodEmpleado, modelo.CodTipoPrestacion);
                CargarListaPensionReconocida(modelo.DatosEmpleado.NumeroDocumento, modelo.DatosEmpleado.CodTipoDocumento, modelo.CodTipoPrestacionHomologoPensionado);
                CargarListaTipoCesantia();
                // GetValueOrDefault passes 0 when CodTipoCesantia or CodMotivoCambioRegimen is
                // null.
                CargarListaMotivoCesantia(modelo.CodTipoCesantia.GetValueOrDefault());
                CargarListaMotivoCambioRegimen(modelo.CodTipoCesantia.GetValueOrDefault());
                CargarListaRegimenParcial(modelo.CodMotivoCambioRegimen.GetValueOrDefault());
                // State 103 is always editable whatever OP holds. Any other state is editable only
                // when OP equals a fresh encryption of "EDITAR", which requires Encriptar to give
                // the same text for the same input.
                if (modelo.CodEstadoPrestacion == 103)
                {
                    modelo.EsEditar = true;
                }
                else {
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
                // The previous-pension list is loaded only when CtrlOT.REQPENSUS is "S" and the
                // tipo prestación is 17.
                if (modelo.CtrlOT.REQPENSUS == "S" && modelo.CodTipoPrestacion == 17)
                {
                    CargarListaPensionPrevia(modelo.DatosEmpleado.CodEmpleado, modelo.DatosEmpleado.NumeroDocumento, modelo.DatosEmpleado.CodTipoDocumento);
                }

            }

            // HabilitarActualizarLiquidar is true only when PREOT_REQLIQ is "S" and the model's
            // trámite code is in the PREOT_HABLIQ_TT list, which defaults to "0". This is computed
            // after the process object is disposed and uses only the loaded model.
            string prestReqLiq = Motor.LeerConfiguracion2("PREOT_REQLIQ", "N");
            List<decimal> tipoTramHabLiq = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREOT_HABLIQ_TT", "0");
            ViewBag.HabilitarActualizarLiquidar = prestReqLiq == "S" && tipoTramHabLiq.Contains(modelo.CodTipoTramite);

            return View(modelo);
        }
    }
}
