/*
 * Lets a user pick a rebuild operation for an economic benefit and then run it: comparing data, or
 * rebuilding its history, state or process. The Recrear POST reads the chosen action code and
 * redirects to the matching GET action, carrying the benefit code, type and state as route values.
 * Each GET action builds its page model from those values and fills the drop-down its view needs.
 * The matching POST reloads that list, passes the model to a new RecrearPrc built on Motor, and
 * disposes of it. Errors are handed to MostrarMensajes and the same model is shown again;
 * BuscarPrestacion serves a JSON lookup.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EstadoPrestacion_MPE = FendaNo.Modelo.PE.EstadoPrestacion_MPE;
using ProcesoAccion_MPE = FendaNo.Modelo.Particular.PE.ProcesoAccion_MPE;
using ProcesoPaso_MPE = FendaNo.Modelo.PE.ProcesoPaso_MPE;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;


namespace EvbeLio.FM.Web.Controllers
{
	public class RecrearController : FMBaseController
	{
		/// <summary>
		/// Runs before every action of this controller, after the base setup, so each page gets the
		/// same button configuration.
		/// </summary>
		protected override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			base.OnActionExecuting(filterContext);
			base.ConfigurarBotones(false, false, false, false, false);
		}

		#region Recrear
		[HttpGet]
		public ActionResult Recrear()
		{
			try
			{
				// A failure while loading the list still returns the empty form, with the error
				// shown through MostrarMensajes.
				CargarListaAccion();
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(new Recrear_M());
		}

        [HttpPost]
        public ActionResult Recrear(Recrear_M modelo)
        {
            try
            {
                CargarListaAccion();
                // Only these three values go into the redirect, where they become route values for
                // the target GET action to bind. Any other field on the form is not carried over.
                RecrearBase_M modeloBase_C = new RecrearBase_M
                {
                    CodPrestacionEconomica = modelo.CodPrestacionEconomica,
                    TipoPrestacion = modelo.TipoPrestacion,
                    EstadoPrestacion = modelo.EstadoPrestacion
                };
                // For example, CodAccion "RECEST" sends the browser to RecrearEstado with the
                // benefit's code, type and state. An unknown code, including an empty selection,
                // throws. The catch then shows the message and redisplays the form.
                switch (modelo.CodAccion)
                {
                    case "COMDAT":
                        return RedirectToAction("CompararDatos", modeloBase_C);
                    case "RECHIS":
                        return RedirectToAction("RecrearHistoria", modeloBase_C);
                    case "RECEST":
                        return RedirectToAction("RecrearEstado", modeloBase_C);
                    case "RECPRO":
                        return RedirectToAction("RecrearProceso", modeloBase_C);
                    case "RECSOL":
                        return RedirectToAction("RecrearSolicitud", modeloBase_C);
                    case "RECACT":
                        return RedirectToAction("RecrearActoAdministrativo", modeloBase_C);
                    default:
                        throw new ApplicationException("Acción desconocida. Acción: " + modelo.CodAccion);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Only reached when no redirect happened, so the user's entries are kept on screen.
            return View(modelo);
        }
        #endregion

        #region CompararDatos
        [HttpGet]
		public ActionResult CompararDatos(RecrearBase_M modeloBase)
		{
			try
			{
				CargarListaObjeto();
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(new CompararDatos_M(modeloBase));
		}

		[HttpPost]
		public ActionResult CompararDatos(CompararDatos_M modelo)
		{
			try
			{
				// The list is loaded before processing so the redisplayed view still has its
				// drop-down if CompararDatos throws.
				CargarListaObjeto();
				using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
				{
					recrearPrc.CompararDatos(modelo);
				}
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(modelo);
		}
		#endregion

		#region RecrearHistoria
		[HttpGet]
		public ActionResult RecrearHistoria(RecrearBase_M modeloBase)
		{
			return View(new RecrearHistoria_M(modeloBase));
		}

		[HttpPost]
		public ActionResult RecrearHistoria(RecrearHistoria_M modelo)
		{
			try
			{
				using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
				{
					recrearPrc.RecrearHistoria(modelo);
				}
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(modelo);
		}
		#endregion

		#region RecrearEstado
		[HttpGet]
		public ActionResult RecrearEstado(RecrearBase_M modeloBase)
		{
			try
			{
				CargarListaEstadoDestino();
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(new RecrearEstado_M(modeloBase));
		}

		[HttpPost]
		public ActionResult RecrearEstado(RecrearEstado_M modelo)
		{
			try
			{
				// Reloaded on every post because ViewBag does not survive between requests.
				CargarListaEstadoDestino();
				using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
				{
					recrearPrc.RecrearEstado(modelo);
				}
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(modelo);
		}
		#endregion

		#region RecrearProceso
		[HttpGet]
		public ActionResult RecrearProceso(RecrearBase_M modeloBase)
		{
			try
			{
				// The destination options depend on the benefit's current step, so they are
				// queried per request from CodPasoActual.
				CargarListaEstadoPasoDestino(modeloBase.CodPasoActual);
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(new RecrearProceso_M(modeloBase));
		}

		[HttpPost]
		public ActionResult RecrearProceso(RecrearProceso_M modelo)
		{
			try
			{
				CargarListaEstadoPasoDestino(modelo.CodPasoActual);
				using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
				{
					recrearPrc.RecrearProceso(modelo);
				}
			}
			catch (Exception ex)
			{
				MostrarMensajes(ex);
			}
			return View(modelo);
		}
		#endregion

		#region Cargar
		private void CargarListaAccion()
		{
			// Maps each action code to the label shown to the user. The keys must match the cases
			// handled by the POST Recrear switch.
			Dictionary<string, string> listaAccion = new Dictionary<string, string>
			{
				{ "COMDAT", "Comparar Datos" },
				{ "RECHIS", "Recrear Certificado" },
				{ "RECEST", "Recrear Estado" },
				{ "RECPRO", "Recrear Proceso" }
			};
			ViewBag.ListaAccion = DataSourceASelectList(listaAccion, "(seleccionar)");
		}

		private void CargarListaObjeto()
		{
			// Each table name serves as both the value and the text of its option.
			Dictionary<string, string> listaAccion = new Dictionary<string, string>
			{
				{ "PRESTACIONECONOMICA_TPE", "PRESTACIONECONOMICA_TPE" },
				{ "PROCESOPRESTACION_TPE", "PROCESOPRESTACION_TPE" },
				{ "INFOBANCARIASOLICITUD_TPE", "INFOBANCARIASOLICITUD_TPE" },
				{ "INFORMACIONVIVIENDA_TPE", "INFORMACIONVIVIENDA_TPE" },
				{ "INFOBANCARIATERCERO_TPE", "INFOBANCARIATERCERO_TPE" },
				{ "BENEFICIARIOSOLICITUD_TPE", "BENEFICIARIOSOLICITUD_TPE" },
				{ "PRESTACIONDOCUMENTO_TPE", "PRESTACIONDOCUMENTO_TPE" },
				{ "RESPUESTAPRESTACION_TPE", "RESPUESTAPRESTACION_TPE" },
				{ "PRESTACIONACTO_TPE", "PRESTACIONACTO_TPE" }
			};
			ViewBag.ListaAccion = DataSourceASelectList(listaAccion, "(seleccionar)");
		}

		private void CargarListaEstadoDestino()
		{
			using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
			{
				List<EstadoPrestacion_MPE> listaFuente = recrearPrc.SeleccionarEstadoPrestacionLista();
				// ToDictionary throws on a repeated state code. That exception reaches the calling
				// action's catch, so ViewBag.ListaEstadoDestino is left unset.
				Dictionary<string, string> listaEstado = listaFuente.ToDictionary(
					x => x.CODESTADOPRESTACION.ToString(),
					x => x.ESTADOPRESTACION
				);
				ViewBag.ListaEstadoDestino = DataSourceASelectList(listaEstado, "(seleccionar)");
			}
		}

		private void CargarListaEstadoPasoDestino(decimal codPasoActual)
		{
			using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
			{
				List<Tuple<ProcesoAccion_MPE, ProcesoPaso_MPE, EstadoPrestacion_MPE, EstadoPaso_MPE>> listaFuente = recrearPrc.SeleccionarProcesoPasoLista(codPasoActual);
				// The key comes from the action's CODESTADOPASO. The text combines step state,
				// step and benefit state, for example "A - B(C)". Two rows sharing a CODESTADOPASO
				// make ToDictionary throw.
				Dictionary<string, string> listaEstadoPaso = listaFuente.ToDictionary(
					x => x.Item1.CODESTADOPASO.ToString(),
					x => x.Item4.ESTADOPASO + " - " + x.Item2.PROCESOPASO + "(" + x.Item3.ESTADOPRESTACION + ")"
				);
				ViewBag.ListaEstadoPasoDestino = DataSourceASelectList(listaEstadoPaso, "(seleccionar)");
			}
		}
		#endregion

		#region Buscar
		[HttpGet]
		public JsonResult BuscarPrestacion(decimal codPrestacionEconomica)
		{
			try
			{
				using (RecrearPrc recrearPrc = new RecrearPrc(Motor))
				{
					Recrear_M modelo = recrearPrc.BuscarPrestacion(codPrestacionEconomica);
					// AllowGet is required because MVC refuses to return JSON to a GET request
					// without it.
					return Json(new { Codigo = 1, Modelo = modelo }, JsonRequestBehavior.AllowGet);
				}
			}
			catch (Exception ex)
			{
				return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
			}
		}
		#endregion
	}
}
