/*
 * Edits the PensionRespuesta data of one benefit. The GET Editar loads the record for a benefit
 * code and fills two dropdowns: the administrative-act list, and a result list narrowed to the
 * record's CodTipoPension. The POST reloads the same dropdowns, then inserts or updates according
 * to Modo. It then either redirects to the PrestacionPension filter screen or redisplays the form
 * with messages. A JSON action tells the page, for a chosen pension type and result, which
 * resolution kind applies and whether numbering is automatic.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using PensionRespuestaEditar_M = FendaNo.Modelo.PE.TO.PensionRespuestaEditar_M_TO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PensionResultadoEntidad_MPE = FendaNo.Modelo.PE.TO.PensionResultadoEntidad_MPE_TO;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using PrestacionResultado_MPE = FendaNo.Modelo.PE.PrestacionResultado_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    public class PensionRespuestaController : PEBaseController
    {
        #region Overrides

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            this.ConfigurarBotones(false, false, false, false, true);
        }

        #endregion

        #region Métodos Públicos

        [HttpGet]
        public ActionResult Editar(Decimal codPrestacion)
        {
            // An empty model lets the view render with messages when loading fails.
            PensionRespuestaEditar_M instancia = new PensionRespuestaEditar_M();
            try
            {
                this.CargarListaActoAdministrativo();
                using (PensionRespuestaPrc prestacionFalloPrc = new PensionRespuestaPrc(this.Motor))
                {
                    instancia = prestacionFalloPrc.SeleccionarParaEditar(codPrestacion);
                    // Must follow the load, because the result list is filtered by the pension
                    // type read from the loaded model.
                    this.CargarListaResultado(instancia.CodTipoPension);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(instancia);
        }

        [HttpPost]
        public ActionResult Editar(PensionRespuestaEditar_M modelo)
        {
            // Declared as Object and cast at the end because it holds either a redirect or a view
            // result, depending on which path ran.
            Object resultado;
            try
            {
                // Lists are loaded before saving so that, if saving fails and the posted model is
                // redisplayed, its dropdowns are still filled.
                this.CargarListaActoAdministrativo();
                this.CargarListaResultado(modelo.CodTipoPension);
                using (PensionRespuestaPrc pensionDocumentoPrc = new PensionRespuestaPrc(this.Motor))
                {
                    // Modo comes from the posted form: "I" inserts, "U" updates, and any other
                    // value raises an ApplicationException shown as a warning.
                    if (modelo.Modo == "I")
                    {
                        pensionDocumentoPrc.Insertar(modelo);
                    }
                    else if (modelo.Modo == "U")
                    {
                        pensionDocumentoPrc.Actualizar(modelo);
                    }
                    else
                        throw new ApplicationException("Modo desconocido");
                }

                // Modo is passed so the success message matches an insert or an update.
                this.Mensajes.AgregarExitoso(modelo.Modo);
                this.MostrarMensajes(this.Mensajes);
                // On success the user moves to the Filtro action of PrestacionPension, carrying
                // IDMM from TempData.
                resultado = RedirectToAction("Filtro", "PrestacionPension", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                this.MostrarMensajes(this.Mensajes);
                resultado = this.View(modelo);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
                resultado = this.View(modelo);
            }

            return (ActionResult)resultado;
        }

        [HttpGet]
        public JsonResult ObtenerPensionResultado(Decimal codTipoPension, Decimal codPrestacionResultado)
        {
            try
            {
                using (PensionRespuestaPrc pensionRespuestaPrc = new PensionRespuestaPrc(this.Motor))
                {
                    PensionResultado_MPE pensionResultado = pensionRespuestaPrc.ObtenerPensionResultado(codTipoPension, codPrestacionResultado);
                    PensionResultadoEntidad_MPE pensionResultadoEntidad = pensionRespuestaPrc.ObtenerPensionResultadoEntidad(codTipoPension, codPrestacionResultado);
                    // The flags are checked in the order ESRESOLUCION, ESACLARATORIA,
                    // ESREVOCATORIA, ESRECURSO, and the first equal to SI wins. For example, a
                    // result with both ESACLARATORIA and ESRECURSO set to SI yields ACL; no flag
                    // set gives an empty string.
                    string TipoResolucion = pensionResultado.ESRESOLUCION == CatalogoPE.LogicoSiNo.SI.ToString() ? CatalogoPE.TipoResolucion.RES.ToString() :
                        pensionResultado.ESACLARATORIA == CatalogoPE.LogicoSiNo.SI.ToString() ? CatalogoPE.TipoResolucion.ACL.ToString() :
                        pensionResultado.ESREVOCATORIA == CatalogoPE.LogicoSiNo.SI.ToString() ? CatalogoPE.TipoResolucion.REV.ToString() :
                        pensionResultado.ESRECURSO == CatalogoPE.LogicoSiNo.SI.ToString() ? CatalogoPE.TipoResolucion.REC.ToString() : "";
                 
                    // automatico falls back to "N" when there is no entity row or its
                    // NUMERACIONAUTOMATICA is null; resultado 1 marks success for the caller.
                    return this.Json(new { resultado = 1, automatico = pensionResultadoEntidad?.NUMERACIONAUTOMATICA ?? "N" ,  tiporesolucion = TipoResolucion}, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Any exception from either lookup becomes resultado 0 with the exception text, so
                // the caller receives JSON rather than an error page.
                return this.Json(new { resultado = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }


        #endregion

        #region Métodos Privados

        private void CargarListaResultado(Decimal codTipoPension)
        {
            using (PensionRespuestaPrc prestacionBasePrc = new PensionRespuestaPrc(this.Motor))
            {
                List<PrestacionResultado_MPE> prestacionResultado = null;
                // Loads the whole PensionResultado catalog and keeps the rows for this pension
                // type; those rows supply the allowed CODPRESTACIONRESULTADO values.
                List<PensionResultado_MPE> resultados = prestacionBasePrc.CargarListaPEGeneral<PensionResultado_MPE>().ToList();
                IEnumerable<PensionResultado_MPE> resultadoLista = resultados?.Where(x => x.CODTIPOPENSION== codTipoPension);
                if (resultadoLista != null)
                {
                    // Keeps the catalog results whose code appears among the type's rows. For
                    // example, if type 2 maps to codes 5 and 7, only results 5 and 7 reach the
                    // dropdown. resultadoLista is a deferred query, so it is evaluated again for
                    // each candidate.
                    List<PrestacionResultado_MPE> prestacionResultados = prestacionBasePrc.CargarListaPEGeneral<PrestacionResultado_MPE>().ToList();
                    prestacionResultado = prestacionResultados?.Where(x =>
                     resultadoLista.Select(y => y.CODPRESTACIONRESULTADO).Contains(x.CODPRESTACIONRESULTADO)).ToList();
                }
                this.ViewBag.ListaResultado =
                    this.CargarSelectList<PrestacionResultado_MPE>(prestacionResultado, "CODPRESTACIONRESULTADO", "PRESTACIONRESULTADO", true);
            }
        }

        private void CargarListaActoAdministrativo()
        {
            // The act list comes from the general catalog loader without any filter.
            var resultadoLista = this.CargarListaPE<ActoAdministrativo_MTH>();
            this.ViewBag.ListaActoAdministrativo =
                this.CargarSelectList<ActoAdministrativo_MTH>(resultadoLista, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO", true);
        }

        #endregion

    }
}
