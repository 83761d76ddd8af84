/*
 * Edits the response record of an auxilio prestación. GET loads the model and the dropdown lists,
 * POST inserts or updates the record depending on the Modo field, and a JSON endpoint tells the
 * page whether numbering is automatic and which prefix applies to a chosen result. The result list
 * is filtered by the prestación's CodSubTipoPrestacion. GET therefore loads it after the model,
 * and POST loads it from the posted model. Each step uses a short-lived AuxilioRespuestaPrc on the
 * controller's Motor.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using AuxilioResultado_MPE = FendaNo.Modelo.PE.AuxilioResultado_MPE;
using PrestacionResultado_MPE = FendaNo.Modelo.PE.PrestacionResultado_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    #region Usings


    #endregion Usings

    public class AuxilioRespuestaController : PEBaseController
    {

        #region Controles Generales

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(false, false, false, false, true);
        }

        #endregion Controles Generales

        #region Filtros  

        #endregion Filtros

        #region Editar        

        [HttpGet]
        public ActionResult Editar(decimal codPrestacion)
        {
            AuxilioRespuestaEditar_M AuxilioRespuestaEditar = new AuxilioRespuestaEditar_M();

            try
            {
                CargarListaActoAdministrativo();
                using (var PrestacionPrc = new AuxilioRespuestaPrc(Motor))
                {
                    AuxilioRespuestaEditar = PrestacionPrc.SeleccionarParaEditar(codPrestacion);
                    // The result list needs the subtype from the loaded model, so this call must
                    // come after SeleccionarParaEditar.
                    CargarListaResultado(AuxilioRespuestaEditar.CodSubTipoPrestacion);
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
            return View(AuxilioRespuestaEditar);
        }

        [HttpPost]
        public ActionResult Editar(AuxilioRespuestaEditar_M modelo)
        {
            try
            {
                CargarListaActoAdministrativo();
                CargarListaResultado(modelo.CodSubTipoPrestacion);
                using (var PrestacionPrc = new AuxilioRespuestaPrc(Motor))
                {
                    // "I" inserts and "U" updates; any other value, null included, raises an
                    // ApplicationException, whose message is shown while the form is redisplayed.
                    if (modelo.Modo == "I")
                    {
                        PrestacionPrc.Insertar(modelo);
                    }
                    else if (modelo.Modo == "U")
                    {
                        PrestacionPrc.Actualizar(modelo);
                    }
                    else
                    {
                        throw new ApplicationException("Modo desconocido");
                    }
                }
                // Passing Modo makes the success message match the operation that ran.
                Mensajes.AgregarExitoso(modelo.Modo);
                MostrarMensajes(Mensajes);
                // Returns to PrestacionAuxilio's Filtro action, carrying IDMM from TempData so
                // that screen can be restored.
                return RedirectToAction("Filtro", "PrestacionAuxilio", new { IDMM = TempData["IDMM"] });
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

            // On failure the form is redisplayed with the posted values; the lists were loaded at
            // the top of the try, so the dropdowns are filled unless loading them was what failed.
            return View(modelo);
        }

        //Obtener Datos de auxilio de resultado en base a los parámetros enviados
        [HttpGet]
        public JsonResult ObtenerAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            try
            {
                using (var prc = new AuxilioRespuestaPrc(this.Motor))
                {
                    var auRes = prc.ObtenerAuxilioResultado(codSubTipoPrestacion, codPrestacionResultado);
                    var auEntidad = prc.ObtenerAuxilioResultadoEntidad(codSubTipoPrestacion, codPrestacionResultado);

                    // The flags are tested in order and the first "S" wins: with ESRESOLUCION and
                    // ESRECURSO both "S" the prefix is "RES". With no flag set the prefix stays
                    // empty.
                    string TIPOPREFIJO = "";
                    if (auRes.ESRESOLUCION == "S") TIPOPREFIJO = "RES";
                    else if (auRes.ESACLARATORIA == "S") TIPOPREFIJO = "ACL";
                    else if (auRes.ESREVOCATORIA == "S") TIPOPREFIJO = "REV";
                    else if (auRes.ESRECURSO == "S") TIPOPREFIJO = "REC";

                    // When no entity row is returned, numAuto defaults to "N". AllowGet is
                    // required because MVC refuses JSON results on GET requests by default.
                    return Json(new { result = 1, numAuto = auEntidad?.NUMERACIONAUTOMATICA ?? "N", tipoPref = TIPOPREFIJO }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Editar

        #region Listas para Filtros         

        private void CargarListaResultado(decimal codSubTipoPrestacion)
        {
            using (var prc = new AuxilioRespuestaPrc(this.Motor))
            {                
                // Keeps only results of this subtype that are flagged APLICAASED "S".
                var resultadoLista = prc.CargarListaPEGeneral<AuxilioResultado_MPE>().ToList()?.Where(x => x.CODSUBTIPOPRESTACION == codSubTipoPrestacion && x.APLICAASED == "S");

                // Keeps the prestación results whose code appears among the filtered results. If
                // those carry codes 3 and 5, only results 3 and 5 are offered. resultadoLista is a
                // deferred query, so it is evaluated again for each row tested.
                var lista = prc.CargarListaPEGeneral<PrestacionResultado_MPE>().ToList()?.Where(x => resultadoLista.Select(y => y.CODPRESTACIONRESULTADO).Contains(x.CODPRESTACIONRESULTADO)).ToList();
                this.ViewBag.ListaResultado = this.CargarSelectList<PrestacionResultado_MPE>(lista, "CODPRESTACIONRESULTADO", "PRESTACIONRESULTADO");
            }
        }

        private void CargarListaActoAdministrativo()
        {
            var lista = this.CargarListaPE<ActoAdministrativo_MTH>();
            // CODACTOADMINISTRATIVO becomes the option value and ACTOADMINISTRATIVO the visible
            // text.
            this.ViewBag.ListaActoAdministrativo = this.CargarSelectList<ActoAdministrativo_MTH>(lista, "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");
        }
        #endregion Listas para Filtros

    }
}
