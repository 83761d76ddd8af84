/*
 * Handles the response-edit page for a prestación, plus an Ajax lookup that the page uses. The GET
 * loads the record through PresOTRespuestaPrc and then fills the result dropdown, whose choices
 * depend on the record's CodTipoPrestacion and CodTipoTramite. The POST rebuilds both dropdowns,
 * inserts or updates according to Modo, and returns to the PrestacionOT filter.
 * ObtenerPresOTResultado answers with the numbering flag and a default act type for a chosen
 * result.
 */
using System;
#region

using System.Linq;
using System.Web.Mvc;

using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web.Controllers;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using PrestacionResultado_MPE = FendaNo.Modelo.PE.PrestacionResultado_MPE;

#endregion

namespace EvbeLio.PE.Web.Controllers
{
    public class PresOTRespuestaController : PEBaseController
    {
        #region UI
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(false, false, false, false, true);
        }
        #endregion

        #region Editar
        /// <summary>
        /// The result list has to be built after SeleccionarParaEditar, because it filters on the
        /// loaded record's type codes. The act list has no such dependency and is loaded first.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal codPrestacion)
        {
            var modelo = new PresOTRespuestaEditar_M();
            try
            {
                CargarListaActoAdministrativo();
                using (PresOTRespuestaPrc prc = new PresOTRespuestaPrc(Motor))
                {
                    modelo = prc.SeleccionarParaEditar(codPrestacion);
                    CargarListaResultado(codTipoPrestacion: modelo.CodTipoPrestacion, codTipoTramite: modelo.CodTipoTramite);
                }
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// The dropdowns are rebuilt before saving, so a failed insert or update can re-render this
        /// view with its lists filled.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(PresOTRespuestaEditar_M modelo)
        {
            try
            {
                CargarListaActoAdministrativo();
                CargarListaResultado(modelo.CodTipoPrestacion, modelo.CodTipoTramite);
                using (PresOTRespuestaPrc prc = new PresOTRespuestaPrc(Motor))
                {
                    // Modo picks the operation: "I" inserts and "U" updates. Any other value, null
                    // included, raises ApplicationException, and the form is re-rendered.
                    if (modelo.Modo == "I")
                    {
                        prc.Insertar(modelo);
                    }
                    else if (modelo.Modo == "U")
                    {
                        prc.Actualizar(modelo);
                    }
                    else
                        throw new ApplicationException("Modo desconocido");
                }

                // The mode is passed through so the success message matches the operation that
                // ran.
                this.Mensajes.AgregarExitoso(modelo.Modo);
                this.MostrarMensajes((Exception)this.Mensajes);
                // Returns to the PrestacionOT filter with the route value código taken from
                // TempData["IDMM"]. Reading that TempData entry marks it for removal at the end of
                // the request.
                return RedirectToAction("Filtro", "PrestacionOT", new
                {
                    código = TempData["IDMM"]
                });
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }
        #endregion

        #region Funciones Ajax
        /// <summary>
        /// Both lookups use the same three codes. The caller gets ok plus the two values the edit
        /// page needs for the chosen result.
        /// </summary>
        [HttpGet]
        public JsonResult ObtenerPresOTResultado(decimal codTipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            try
            {
                using (PresOTRespuestaPrc prc = new PresOTRespuestaPrc(Motor))
                {
                    var resultado = prc.ObtenerPresOTResultado(codTipoPrestacion, codTipoTramite, codPrestacionResultado);
                    var resultadoEntidad = prc.ObtenerOTResultadoEntidad(codTipoPrestacion, codTipoTramite, codPrestacionResultado);

                    // The default act type follows the first flag equal to "S", checked in this
                    // order: ESRESOLUCION, ESACLARATORIA, ESREVOCATORIA, ESRECURSO. For example,
                    // ESRESOLUCION "N" with ESACLARATORIA "S" gives "ACL". If no flag is "S", the
                    // result is an empty string.
                    string tipoActoDefault = resultado.ESRESOLUCION == "S" ? "RES" :
                                             resultado.ESACLARATORIA == "S" ? "ACL" :
                                             resultado.ESREVOCATORIA == "S" ? "REV" : 
                                             resultado.ESRECURSO == "S" ? "REC" : "";

                    // numeracionAutomatica falls back to "N" when there is no entity row or when
                    // its flag is null.
                    return Json(new { ok = 1,
                        numeracionAutomatica =  resultadoEntidad?.NUMERACIONAUTOMATICA ?? "N",
                        tipoActo = tipoActoDefault
                    }, 
                        JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Metodos Auxiliares
        /// <summary>
        /// Filters in two steps. First it keeps the PresOTResultado_MPE rows that match both type
        /// codes and have APLICAASED "S". Then it keeps the PrestacionResultado_MPE rows whose
        /// CODPRESTACIONRESULTADO appears among them. For example, if only results 3 and 7 match,
        /// the dropdown lists just those two entries after the selection prompt.
        /// </summary>
        private void CargarListaResultado(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            using (var prc = new PresOTRespuestaPrc(Motor))
            {
                System.Collections.Generic.List<PrestacionResultado_MPE> lista = null;

                //Filtra por el código del resultado
                var resultadoLista = prc.CargarListaPEGeneral<PresOTResultado_MPE>().ToList()?
                    .Where(x => x.CODTIPOPRESTACION == codTipoPrestacion 
                    && x.CODTIPOTRAMITE == codTipoTramite
                    && x.APLICAASED == "S");

                if (resultadoLista != null)
                {
                    lista = prc.CargarListaPEGeneral<PrestacionResultado_MPE>().ToList()?
                            .Where(x => resultadoLista.Select(y => y.CODPRESTACIONRESULTADO).Contains(x.CODPRESTACIONRESULTADO)).ToList();
                }

                ViewBag.ListaResultado = this.CargarSelectList(lista, "CODPRESTACIONRESULTADO", "PRESTACIONRESULTADO", agregarItemSeleccionar: true);
            }
        }

        /// <summary>
        /// Builds the dropdown from the general PE list of ActoAdministrativo_MTH, with
        /// CODACTOADMINISTRATIVO as the value and ACTOADMINISTRATIVO as the text.
        /// </summary>
        private void CargarListaActoAdministrativo()
        {
            var lista = CargarListaPE<ActoAdministrativo_MTH>();
            ViewBag.ListaActoAdministrativo = this.CargarSelectList(lista, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", agregarItemSeleccionar: true);
        }
        #endregion
    }
}
