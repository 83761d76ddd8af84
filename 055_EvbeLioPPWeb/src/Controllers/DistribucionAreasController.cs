/*
 * Serves the MVC screens that keep the percentages by which a NUMVINCULACION is spread over
 * secondary areas, each row holding an area, a percentage, a start date and an optional end date.
 * Each write action loads the stored rows through DistribucionAreaPrc.Filtrar and runs them
 * through ValidacionesDistribucionArea. It writes through a fresh DistribucionAreaPrc, disposed by
 * its using block, only when that validation returns an empty string. Creating a row closes the
 * earlier open row of the same area. Editing only moves end dates, and deleting is refused when
 * liquidation history exists. Outcomes reach the user through Mensajes and MostrarMensajes,
 * followed by a redirect to Filtro, the Crear view again, or JSON for delete.
 */
#region Área para los using del usuario

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using Newtonsoft.Json;

#endregion

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Controlador  [DistribucionArea].
    /// </summary>
    public class DistribucionAreasController : EVROLIN.HG.Web.Controllers.HGBaseController
    {       

        #region Configuración de los botones
        /// <summary>
        /// Configura los botones de la página.
        /// </summary>
        /// <param name="filterContext">Contexto para los filtros.</param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {           
            // The base setup runs first, so the button flags below are in force for every action.
            // Actions such as Crear and Editar may set them again afterwards.
            base.OnActionExecuting(filterContext);
            // Indica el estado de visible o no de los botones [Grabar, Eliminar, Exportar, Filtrar, Retornar]
            ConfigurarBotones(
                bImplementaBtnGuardar: true,
                bImplementaBtnEliminar: true,
                bImplementaBtnExportar: false,
                bImplementaBtnFiltro: true
            );
        }
        #endregion

        #region Métodos asociados a la vista Filtro

        /// <summary>
        /// Página Filtro de acuerdo a la estructura diseñada para el módulo.
        /// </summary>
        /// <returns>Página HTML con la estructura de la página de Nombre [Filtro].</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // Captura las excepciones que hayan surgido
            try
            {
            }
            catch (Exception excepcion)
            {
                // Muestra un mensaje con el error encontrado
                MostrarMensajes(excepcion);
            }
            // Retorna la vista
            return View();
        }
        #endregion

        #region Métodos asociados a la vista Index

        /// <summary>
        /// Página Index de acuerdo a la estructura diseñada para la tabla.
        /// </summary>
        /// <returns>Página HTML con la estructura de la página de Nombre [Index].</returns>
        public ActionResult Index()
        {
            return View();
        }
        #endregion

		/// <summary>
		/// GET for the create form. A Modo of U, compared without regard to case, is only passed to
		/// the view through ViewBag.Modo and re-applies the same buttons. The model itself is
		/// always returned in insert mode I.
		/// </summary>
		public ActionResult Crear(string Modo="")
		{
			// Se instancia el modelo
			AreaSecundaria_MPP modelo = new AreaSecundaria_MPP();
			// Indica la opción de agregar a la página
			if (!String.IsNullOrWhiteSpace(Modo) && String.Compare(Modo, "U", true) == 0)
			{
				ViewBag.Modo = Modo;
				ConfigurarBotones(bImplementaBtnGuardar: true, bImplementaBtnEliminar: true, bImplementaBtnExportar: false, bImplementaBtnFiltro: true);
			}
			modelo.Modo = "I";
			return View(modelo);
		}

		/// <summary>
		/// Ejecuta cuando el usuario presiona el botón [Crear].
		/// </summary>
		/// <param name="modelo">Modelo asociado a los controles de la página.</param>
		[HttpPost]
		public ActionResult Crear(AreaSecundaria_MPP Modelo, string Modo="")
		{
			// An empty string is the pass result of ValidacionesDistribucionArea. Any other text
			// is the message shown to the user.
			string validaciones = string.Empty;
			try
			{
				ConfigurarBotones(bImplementaBtnGuardar: true, bImplementaBtnEliminar: true, bImplementaBtnExportar: false, bImplementaBtnFiltro: true);
				List<AreaSecundaria_E> listCentroCostoSecundario = null;
				using (DistribucionAreaPrc obj = new DistribucionAreaPrc(Motor))
				{
					// Loads the stored rows matching the posted model. The validation sums them
					// and the closing loop below walks them. This provider is disposed before the
					// writes open their own.
					listCentroCostoSecundario = obj.Filtrar(Modelo);
				}
				validaciones = ValidacionesDistribucionArea(Modelo, listCentroCostoSecundario, "I");
				Modelo.Modo = "I";
				if (validaciones == "")
				{
					using (DistribucionAreaPrc objPP = new DistribucionAreaPrc(Motor))
					{
						foreach (AreaSecundaria_E item in listCentroCostoSecundario)
						{
							// An open row of the same area with no FECHAFIN that started before
							// the new one is closed the day before the new start, so the periods
							// do not overlap. For example, a new start on day 10 ends the old row
							// on day 9. The entity keeps CODAREA as text, so the model's decimal
							// is compared through ToString.
							if (item.CODAREA.Equals(Modelo.CODAREA.ToString()) && Modelo.FECHAINI > item.FECHAINI && !item.FECHAFIN.HasValue)
							{
								AreaSecundaria_MPP modeloAnular = new AreaSecundaria_MPP();
								modeloAnular.NUMVINCULACION = item.NUMVINCULACION;
								modeloAnular.CODAREA = Decimal.Parse(item.CODAREA);
								modeloAnular.PORCENTAJE = item.PORCENTAJE;
								modeloAnular.FECHAINI = item.FECHAINI;
								modeloAnular.FECHAFIN = Modelo.FECHAINI.AddDays(-1);
								objPP.Actualizar(modeloAnular);
							}
						}
						// The insert runs after every closing update, on the same provider
						// instance.
						objPP.Insertar(Modelo);
					}
					Mensajes.AgregarExitoso(Modelo.Modo);
					MostrarMensajes(Mensajes);
					// On success the user returns to Filtro, and the IDMM request value is carried
					// forward.
					return RedirectToAction("Filtro", new { IDMM = this.Request.Params["IDMM"] });
				}
				else
				{
					Mensajes.Agregar(validaciones);
					MostrarMensajes(Mensajes);
				}
			}
			catch (ApplicationException excepcion)
			{
				// ApplicationException messages are shown as plain user messages. Any other
				// exception goes to the exception overload of MostrarMensajes.
				Mensajes.Agregar(excepcion.Message);
				MostrarMensajes(Mensajes);
			}
			catch (Exception excepcion)
			{
				MostrarMensajes(excepcion);
			}
			// Validation failures and caught exceptions redisplay the Crear view with the posted
			// model, so the user can correct it.
			return View("Crear", Modelo);
		}


		/// <summary>
		/// Metodo llama para consultar en el controlador Filtro. <c>Filtro</c>
		/// </summary>
		[HttpPost]
		public ActionResult Filtro(AreaSecundaria_MPP Modelo, bool HG_Exportar = false, decimal CodEmpleado = 0)
		{
			List<AreaSecundaria_E> lista = null;
			try
			{
				using (DistribucionAreaPrc obj = new DistribucionAreaPrc(Motor))
				{
					// The result list reaches the view through ViewBag.Filtro. The posted model is
					// returned so the filter fields keep their values.
					lista = obj.Filtrar(Modelo);
				}
				ViewBag.Filtro = lista;

				if (HG_Exportar)
				{
					string sFiltro = string.Empty;
					// The export filter narrows by NUMVINCULACION only when it is positive.
					// Otherwise sFiltro stays empty when passed to Exportar.
					if (Modelo.NUMVINCULACION > 0) sFiltro += " AND NUMVINCULACION = " + Modelo.NUMVINCULACION.ToString();
					base.Exportar("AREASECUNDARIA_TPP", "PP", sFiltro, "");
					if (CodEmpleado > 0)
					{
						ViewBag.CODEMPLEADO = CodEmpleado;
					}
				}
				// CodEmpleado reaches the view only when positive. The default of 0 leaves
				// ViewBag.CODEMPLEADO unset.
				if (CodEmpleado > 0)
				{
					ViewBag.CODEMPLEADO = CodEmpleado;
				}
			}
			catch (Exception excepcion)
			{
				// Muestra un mensaje con el error encontrado
				MostrarMensajes(excepcion);
			}
			// Retorna la vista
			return View(Modelo);
		}


		/// <summary>
		/// GET for editing, with the key values taken from the request. Numvinculacion and CodArea
		/// must be numeric text, since Decimal.Parse throws on anything else and no catch surrounds
		/// it here. The row returned by Seleccionar is shown in the Crear view in update mode U.
		/// </summary>
		public ActionResult Editar(string Numvinculacion,string CodArea, decimal Porcentaje, DateTime FechaIni, string Modo)
		{
			ConfigurarBotones(bImplementaBtnGuardar: true, bImplementaBtnEliminar: true, bImplementaBtnExportar: true, bImplementaBtnFiltro: true);
			AreaSecundaria_MPP modelo = new AreaSecundaria_MPP();
			using (DistribucionAreaPrc obj = new DistribucionAreaPrc(Motor))
			{
				modelo = obj.Seleccionar(new AreaSecundaria_MPP()
				{
					
					NUMVINCULACION = Decimal.Parse(Numvinculacion),
					CODAREA = Decimal.Parse(CodArea),
					PORCENTAJE = Porcentaje,
					FECHAINI = FechaIni
				});
			}
			// This later call is the one in effect when the view renders, so delete is hidden on
			// the edit screen.
			ConfigurarBotones(bImplementaBtnGuardar: true, bImplementaBtnEliminar: false, bImplementaBtnExportar: true, bImplementaBtnFiltro: true);
			modelo.Modo = "U";
			return View("Crear", modelo);
		}

		/// <summary>
		/// Ejecuta cuando el usuario guarda la edición de un registro.
		/// </summary>
		/// <param name="modelo">Modelo asociado a los controles de la página.</param>
		[HttpPost]
		public ActionResult Editar(AreaSecundaria_MPP Modelo, decimal DetOrigen = 0)
		{
			try
			{
				List<AreaSecundaria_E> listCentroCostoSecundario = null;
				using (DistribucionAreaPrc obj = new DistribucionAreaPrc(Motor))
				{
					listCentroCostoSecundario = obj.Filtrar(Modelo);
				}
				// In U mode the validation skips the same-start check for open rows of the same
				// area, because the edited row itself is among them.
				string validacion = ValidacionesDistribucionArea(Modelo, listCentroCostoSecundario, "U");
				if (validacion == "")
				{
					using (DistribucionAreaPrc objPP = new DistribucionAreaPrc(Motor))
					{
                        bool valEdit = false;
                        foreach (AreaSecundaria_E item in listCentroCostoSecundario)
                        {

                            // A stored row with the same NUMVINCULACION and start date but another
                            // area means the posted area was changed. The loop stops, and the
                            // Crear view is shown again with the message.
                            if (Modelo.CODAREA != Decimal.Parse(item.CODAREA)
                                && Modelo.FECHAINI == item.FECHAINI
                                && Modelo.NUMVINCULACION == item.NUMVINCULACION)
                            {
                                Mensajes.Agregar("El area no se puede modificar");
                                MostrarMensajes(Mensajes);
                                valEdit = true;
                                break;
                            }
                            // The row of the same area and start date gets the edited end date
                            // when it differs. Only the end date comes from the form here. Area,
                            // percentage and start date are copied from the stored row.
                            if (item.CODAREA.Equals(Modelo.CODAREA.ToString()) && item.FECHAINI == Modelo.FECHAINI && item.FECHAFIN != Modelo.FECHAFIN)
                            {
                                AreaSecundaria_MPP modeloAnular = new AreaSecundaria_MPP();
                                modeloAnular.NUMVINCULACION = item.NUMVINCULACION;
                                modeloAnular.CODAREA = Decimal.Parse(item.CODAREA);
                                modeloAnular.PORCENTAJE = item.PORCENTAJE;
                                modeloAnular.FECHAINI = item.FECHAINI;
                                modeloAnular.FECHAFIN = Modelo.FECHAFIN;
                                objPP.Actualizar(modeloAnular);
                            }
                        }
                        if (valEdit)
                        {
                            return View("Crear", Modelo);
                        }

                        // Success queues two messages: the standard update notice and a reminder
                        // that the distribution process must be applied again.
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        string mensaje = "Registro editado es necesario volver a aplicar el proceso de distribución - ";
                        Mensajes.Agregar(mensaje);
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { IDMM = this.Request.Params["IDMM"] });
                    }
				}
				else
				{
					Mensajes.Agregar(validacion);
					MostrarMensajes(Mensajes);
					return View("Crear", Modelo);
				}
			}
			catch (ApplicationException excepcion)
			{
				Mensajes.Agregar(excepcion.Message);
				MostrarMensajes(Mensajes);

			}
			catch (Exception excepcion)
			{
				MostrarMensajes(excepcion);
			}
			// After an ApplicationException or any other exception, the user also lands on Filtro
			// rather than the edit form, with the message already queued.
			return RedirectToAction("Filtro", new { IDMM = this.Request.Params["IDMM"] });
		}






        /// <summary>
        /// Ejecuta cuando el usuario elimina un registro.
        /// </summary>
        /// <param name="Modelo">Contiene la información del registro a ser eliminado.</param>
        /// <returns>Retorna a la página Crear o un resultado JSON una vez que ha realizado el proceso.</returns>
        /// <returns>Retorna a la pagina anterior si se presento un error.</returns>
        [HttpPost]
        public ActionResult Eliminar(AreaSecundaria_MPP Modelo)
        {
            // regresar is true only when the query has HGA equal to C, in any case. A missing HGA
            // compares as null, which makes regresar false and selects the JSON replies.
            bool regresar = (String.Compare(Request.QueryString["HGA"], "C", true) == 0);
            try
            {
                List<AreaSecundaria_E> listCentroCostoSecundario = null;
                // Delete mode D only asks the data layer about liquidation history. No stored rows
                // are loaded, so the list is passed as null.
                string validacion = ValidacionesDistribucionArea(Modelo, listCentroCostoSecundario, "D");
                if (validacion == "")
                {
                    using (DistribucionAreaPrc objPP = new DistribucionAreaPrc(Motor))
                    {
                        if (objPP.Eliminar(Modelo))
                        {
                            if (regresar)
                            {
                                Mensajes.AgregarExitoso("D");
                                MostrarMensajes(Mensajes);
                                // For HGA=C callers, the current URL is reused with the action
                                // name swapped for Crear and the HGA=C flag removed. The redirect
                                // therefore keeps the other query values.
                                return Redirect(Request.Url.AbsoluteUri.Replace(this.Url.RequestContext.RouteData.Values["action"].ToString(), "Crear").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                // Other callers get JSON: Exitoso 1 on success, or Exitoso 0 with
                                // an Error text on failure.
                                return this.Json(new { Exitoso = "1" });
                            }
                        }
                        else
                        {
                            if (regresar)
                            {
                                Mensajes.Agregar("No fue posible eliminar la distribución del area.", null, ExcepcionTipo.Error);
                                MostrarMensajes(Mensajes);
                                return Redirect(Request.Url.AbsoluteUri.Replace(this.Url.RequestContext.RouteData.Values["action"].ToString(), "Editar").Replace("&HGA=C", ""));
                            }
                            else
                            {
                                RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                                return Json(new { Exitoso = "0", Error = "No fue posible eliminar la distribución del area." });
                            }
                        }
                    }
                }
                else
                {
                    if (regresar)
                    {
                        Mensajes.Agregar(validacion, null, ExcepcionTipo.Error);
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.Url.AbsoluteUri.Replace(this.Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                    }
                    else
                    {
                        RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "U" });
                        return Json(new { Exitoso = "0", Error = validacion });
                    }
                }
            }
            catch (Exception excepcion)
            {
                if (regresar)
                {
                    // The text shown comes from UtilHGPrc.EventoCatch, given the engine, the
                    // exception, the module code PP and this action's path.
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, excepcion, "PP", "DistribucionAreas/Eliminar"), null, ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(this.Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                else
                {
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, excepcion, "PP", "DistribucionAreas/Eliminar"), null, ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                    return Json(new { Exitoso = "0", Error = UtilHGPrc.EventoCatch(Motor, excepcion, "PP", "DistribucionAreas/Eliminar") });
                }
            }
        }

        public String ValidacionesDistribucionArea(AreaSecundaria_MPP modelo, List<AreaSecundaria_E> listCentroCostoSecundario, string sModo)
        {
            if (sModo.Equals("D"))
            {
                using (DistribucionAreaBD objguardar = new DistribucionAreaBD(Motor))
                {
                    // The link, area and percentage identify the row. A true result means
                    // liquidation history refers to it, and deletion is refused.
                    bool consultaHistorico = objguardar.ValidacionHistoricos(modelo.NUMVINCULACION.ToString(), modelo.CODAREA.ToString(), modelo.PORCENTAJE);
                    if (consultaHistorico)
                    {
                        return "No se puede eliminar el registro porque se encuentra relacionado con historicos en liquidación";
                    }
                }
            }
            else
            {
                // Both 0 and 100 are out of range. A value such as 99.5 passes this check but then
                // fails the total, because 99.5 alone already exceeds 99.
                if (modelo.PORCENTAJE < 100 && modelo.PORCENTAJE >0)
                {
                    using (DistribucionAreaPrc objPP = new DistribucionAreaPrc(Motor))
                    {
                        // The primary area, compared as text, cannot also be given a secondary
                        // percentage.
                        string areaPrimaria = objPP.ObtenerAreaPrimaria(modelo.NUMVINCULACION);
                        if (areaPrimaria.Equals(modelo.CODAREA.ToString()))
                        {
                            return "El area asignada al empleado, ya se encuentra registrada en el Detalle de vinculación actual";
                        }
                        else
                        {
                            decimal sumaPorcentaje = 0;
                            // Rows with an end date count toward the total, whatever their area,
                            // while that end date is on or after the new start; the row being
                            // edited is not counted again. Open rows count only for other areas,
                            // because an open row of the same area is the one being replaced.
                            // For example, open A 30, open B 40, closed C 20 still running at the
                            // new start and a new A 50 gives 40 + 20 + 50 = 110, which is
                            // rejected. A new A of 35 gives 95, which is accepted.
                            if (modelo.FECHAFIN < modelo.FECHAINI)
                                return "La fecha final no puede ser menor que la fecha de inicio.";
                            foreach (AreaSecundaria_E itemCentroCosto in listCentroCostoSecundario)
                            {
                                if (itemCentroCosto.FECHAFIN != null)
                                {
                                    if (itemCentroCosto.FECHAFIN >= modelo.FECHAINI && !(itemCentroCosto.CODAREA.Equals(modelo.CODAREA.ToString()) && itemCentroCosto.FECHAINI == modelo.FECHAINI))
                                        sumaPorcentaje += itemCentroCosto.PORCENTAJE;
                                }
                                else
                                {
                                    if (itemCentroCosto.CODAREA.Equals(modelo.CODAREA.ToString()))
                                    {
                                        // Only inserts reject an open row of the same area with
                                        // the same start date. An open row with an earlier start
                                        // is allowed, because Crear then closes it.
                                        if (itemCentroCosto.FECHAINI == modelo.FECHAINI && sModo.Equals("I"))
                                        {
                                            return "El area ya se encuentra asignada para esta fecha";
                                        }
                                    }
                                    else
                                    {
                                        sumaPorcentaje += itemCentroCosto.PORCENTAJE;
                                    }
                                }
                            }
                            sumaPorcentaje += modelo.PORCENTAJE;
                            // The total is compared with greater than 99, so exactly 99 is
                            // accepted. For example, 40 plus 59 gives 99 and passes, while 40 plus
                            // 60 gives 100 and is rejected.
                            if (sumaPorcentaje > 99)
                            {
                                return "Se está superando el 99% de la suma de las areas";
                            }
                        }
                    }

                }
                else
                {
                    return "El porcentaje ingresado no esta en el rango definido (1% - 99%)";
                }


            }
            // Reaching this line means every check for the mode passed.
            return "";
        }

    }
}
