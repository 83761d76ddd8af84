/*
 * Serves the pages for reporting staff "novedades" within the current schedule ("cronograma"). The
 * responsible employee comes from Session["Usuario"] and the responsible dependency from
 * Motor.Certificado.Usuario. Filtro and Crear load their models through ReporteNovedadPrc and
 * ReporteNovedadDetPrc and fill ViewBag lists for the views. The actions that change data answer
 * either with JSON (Crear POST, Eliminar) or with queued messages and a redirect back to Crear.
 * The Buscar actions build SQL-like filter text for the shared "Buscar" partial, narrowing it by
 * supervisor status, responsible employee and dependency prefixes, and point it at a description
 * lookup action.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Gestion.Controllers
{
    public class ReporteNovedadController : HGBaseController
    {
        #region Filtro

        /// <summary>
        /// Reads Session["Usuario"] as text and gives an empty string when no value is stored, so
        /// callers can test it with IsNullOrWhiteSpace before parsing it as a decimal.
        /// </summary>
        private string sCodEmpledoResponsable
        {
            get
            {
                object oCodTercero = Session["Usuario"];
                return (oCodTercero == null) ? string.Empty : oCodTercero.ToString();
            }
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // The model is created before the try block, so the view still receives an object if a
            // later step throws.
            ReporteNovedadFiltro Modelo = new ReporteNovedadFiltro();

            try
            {
                // An empty session value becomes 0. A non-numeric value makes decimal.Parse throw,
                // and the catch shows the error. In that case the dropdown lists below are never
                // loaded.
                decimal CodEmpleadoResponsable = (!string.IsNullOrWhiteSpace(sCodEmpledoResponsable)) ? decimal.Parse(sCodEmpledoResponsable) : 0;
                Modelo.CodEmpleadoResponsable = CodEmpleadoResponsable;

                // The responsible employee's display text is looked up by the same code, so it is
                // looked up for 0 as well when the session is empty.
                Modelo.EmpleadoResponsable = new BuscarDescripcionEmpleado(Motor).Empleado(Convert.ToDecimal(CodEmpleadoResponsable));

                // Each list is loaded with its "all" item, because this is a search screen where
                // any value, or none, may be chosen.
                this.CargarListaTipoNovedad(true);
                this.CargarListaEstadoReporteNovedad(true);
                this.CargarListaNovedades(true);

                using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
                {
                    // EsJefeEquipoTrabajo takes the code as text, so an empty session gives "0"
                    // here.
                    Modelo.EsSupervisor = prc.EsJefeEquipoTrabajo(CodEmpleadoResponsable.ToString());
                    // The dependency comes from Motor.Certificado.Usuario, not from the session
                    // value. A non-numeric value there throws into the catch below.
                    Modelo.CodDependenciaResponsable = prc.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(Modelo);
        }

        [HttpPost]
        public ActionResult Filtro(ReporteNovedadFiltro Modelo)
        {
            try
            {
                // The query runs with the posted filter. If it throws, ViewBag.FiltroVista stays
                // unset and the view gets no result list.
                List<ReporteNovedadDet_VPP> Lista = new List<ReporteNovedadDet_VPP>();
                using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
                {
                    Lista = prc.FiltroVista(Modelo);
                }
                this.ViewBag.FiltroVista = Lista;
            }
            catch (ApplicationException x)
            {
                // ApplicationException is shown as a warning with its own text. Any other
                // exception goes through MostrarMensajes(e) instead.
                Mensajes.Agregar(x.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // The lists are reloaded outside the try, so the dropdowns render after both success
            // and failure. An exception here is not caught by this action.
            this.CargarListaTipoNovedad(true);
            this.CargarListaEstadoReporteNovedad(true);
            this.CargarListaNovedades(true);

            return View(Modelo);
        }
        #endregion Filtro

        #region Crear

        [HttpGet]
        public ActionResult Crear()
        {
            ReporteNovedadDetFiltro Modelo = new ReporteNovedadDetFiltro();
            // Starts empty so that the row-count checks below see 0 if
            // ObtenerCronogramaReporteNovedad is never reached.
            DataTable dtCronograma = new DataTable();

            try
            {
                decimal CodEmpleadoResponsable = (!string.IsNullOrWhiteSpace(sCodEmpledoResponsable)) ? decimal.Parse(sCodEmpledoResponsable) : 0;
                Modelo.CodEmpleadoResponsable = CodEmpleadoResponsable;
                Modelo.CodEmpleadoResponsable = CodEmpleadoResponsable;
                Modelo.EmpleadoResponsable = new BuscarDescripcionEmpleado(Motor).Empleado(Convert.ToDecimal(CodEmpleadoResponsable));

                using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
                {
                    // Both the dependency and the supervisor flag are stored on the model so the
                    // view can pass them on to the Buscar partials it requests.
                    Modelo.CodDependenciaResponsable = prc.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));
                    Modelo.EsSupervisor = prc.EsJefeEquipoTrabajo(CodEmpleadoResponsable.ToString());

                    dtCronograma = prc.ObtenerCronogramaReporteNovedad();

                    // Only the first row of the schedule table is used. Any further rows are
                    // ignored.
                    if (dtCronograma.Rows.Count > 0)
                    {
                        // Builds the period as year followed by a two-digit month, for example
                        // month 3 gives the year plus "03" and month 11 gives the year plus "11".
                        DateTime dtFechaIniCrono = Convert.ToDateTime(dtCronograma.Rows[0]["FECHAINI"]);
                        Modelo.Periodo = dtFechaIniCrono.Year.ToString() + (dtFechaIniCrono.Month < 10 ? "0" + dtFechaIniCrono.Month.ToString() : dtFechaIniCrono.Month.ToString());

                        // Runs with Periodo already set. If it throws, the catch shows the
                        // message, and neither the report code nor the dropdown lists are loaded.
                        prc.ValidarPeriodoActual(Modelo);

                        // The report code is resolved only after the period has passed validation,
                        // and is then used to read the report's current state.
                        Modelo.CodReporteNovedad = prc.ObtenerCodReporteNovedad(Modelo);

                        ReporteNovedadFiltro clsBuscar = new ReporteNovedadFiltro()
                        {
                            CodReporteNovedad = Modelo.CodReporteNovedad
                        };
                        // Seleccionar returns a record whose CodEstadoRepNov is copied onto the
                        // model. The view can use this state to decide what may still be edited.
                        Modelo.CodEstadoRepNov = prc.Seleccionar(clsBuscar).CodEstadoRepNov;

                        // The assignment expression stores the date text in the session and also
                        // returns it, which is then cast back to string for the model.
                        // ToShortDateString follows the current culture, so the text format
                        // depends on the server's culture settings.
                        Modelo.FechaIniCronograma = (string)(Session["sFechaIniCronograma"] = Convert.ToDateTime(dtCronograma.Rows[0]["FECHAINI"]).ToShortDateString().ToString());
                        Modelo.FechaFinCronograma = (string)(Session["sFechaFinCronograma"] = Convert.ToDateTime(dtCronograma.Rows[0]["FECHAFIN"]).ToShortDateString().ToString());

                        ViewBag.MsgCronograma = "Cronograma: " + Convert.ToDateTime(dtCronograma.Rows[0]["FECHAINI"]).ToShortDateString() + " - " + Convert.ToDateTime(dtCronograma.Rows[0]["FECHAFIN"]).ToShortDateString();
                    }
                    else
                    {
                        // With no schedule, Periodo holds the literal text "Sin Periodo" and no
                        // report code or state is loaded.
                        ViewBag.MsgCronograma = "No hay un cronograma vigente para el reporte de novedades.";
                        Modelo.Periodo = "Sin Periodo";
                    }

                    // Gives the view the row count: 0 when no schedule exists, otherwise the
                    // number of schedule rows returned.
                    ViewBag.ExisteCronograma = dtCronograma.Rows.Count;
                }

                this.CargarListaTipoNovedad(true);
                // Here the novelty list gets a "select" item instead of an "all" item, because on
                // this screen one novelty has to be chosen.
                this.CargarListaNovedades(false, true);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(Modelo);
        }

        [HttpPost]
        public ActionResult Crear(ReporteNovedadDetFiltro Modelo)
        {
            try
            {
                using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
                {
                    // Insertar does all the checks. Any exception it raises is turned into a JSON
                    // answer below, so the caller always receives an Exito flag.
                    prc.Insertar(Modelo);
                }

                // Exito is the text "1" or "0", not a boolean. Titulo carries the style name
                // ("success", "warning" or "danger") that the calling script can show.
                var elemento = new
                {
                    Exito = "1",
                    Mensaje = "El registro se creó correctamente.",
                    Titulo = "success"
                };
                return Json(elemento);
            }
            catch (ApplicationException x)
            {
                var elemento = new
                {
                    Exito = "0",
                    Mensaje = UtilHGPrc.EventoCatch(Motor, x, "PP", "ReporteNovedadPlanta/Crear"),
                    Titulo = "warning"
                };
                // The error answers allow GET while the success answer at the top does not. This
                // matters only if the action is reached by GET, which [HttpPost] blocks.
                return Json(elemento, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                var elemento = new
                {
                    Exito = "0",
                    Mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "ReporteNovedadPlanta/Crear"),
                    Titulo = "danger"
                };
                return Json(elemento, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Eliminar(ReporteNovedadDetFiltro Modelo)
        {
            try
            {
                using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
                {
                    prc.Eliminar(Modelo);
                }

                // A successful delete answers with only Exito "1". Mensaje is present only in the
                // failure answer.
                var elemento = new
                {
                    Exito = "1",
                };

                return Json(elemento);
            }
            catch (Exception e)
            {
                // Every exception type is handled the same way here, with no warning/error split
                // as in Crear.
                var elemento = new
                {
                    Exito = "0",
                    Mensaje = UtilHGPrc.EventoCatch(Motor, e, "PP", "ReporteNovedadPlanta/Eliminar"),
                };

                return Json(elemento);
            }
        }

        /// <summary>
        /// Has no verb attribute, so it answers both GET and POST. The result is reported through
        /// the message queue and a redirect to Crear, which reloads the schedule, period and lists.
        /// </summary>
        public ActionResult InsertarLaboroNormalmente(ReporteNovedadDetFiltro Modelo)
        {
            try
            {
                using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
                {
                    prc.InsertarLaboroNormalmente(Modelo);
                }

                Mensajes.Agregar("Los registros se ingresaron correctamente.", null, ExcepcionTipo.Exito);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                // Exceptions other than ApplicationException are shown as errors, with their raw
                // message added after a fixed prefix.
                Mensajes.Agregar("No fue posible ingresar los registros: " + e.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return RedirectToAction("Crear");
        }

        /// <summary>
        /// Uses the same pattern as InsertarLaboroNormalmente: ApplicationException becomes a
        /// warning, anything else becomes an error, and both paths return to Crear.
        /// </summary>
        public ActionResult ConfirmarReporte(ReporteNovedadFiltro Modelo)
        {
            try
            {
                using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
                {
                    prc.ConfirmarReporte(Modelo);
                }

                Mensajes.Agregar("El reporte ha sido confirmado correctamente", null, ExcepcionTipo.Exito);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                Mensajes.Agregar("No fue posible ingresar el registro: " + e.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return RedirectToAction("Crear");
        }

        /// <summary>
        /// Works on ReporteNovedadDetFiltro, unlike ConfirmarReporte, which takes
        /// ReporteNovedadFiltro. The request is bound to whichever model the action declares.
        /// </summary>
        public ActionResult VaciarReporte(ReporteNovedadDetFiltro Modelo)
        {
            try
            {
                using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
                {
                    prc.VaciarReporte(Modelo);
                }

                Mensajes.Agregar("El reporte ha sido vaciado correctamente", null, ExcepcionTipo.Exito);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException x)
            {
                Mensajes.Agregar(x.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                Mensajes.Agregar("No fue posible ingresar el registro: " + e.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return RedirectToAction("Crear");
        }

        /// <summary>
        /// There is no try/catch here, so a failing count reaches the caller instead of being
        /// turned into a message.
        /// </summary>
        public ActionResult MensajesCronograma(ReporteNovedadDetFiltro Modelo)
        {
            using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
            {
                decimal CountEmpleadosTotal = prc.CountEmpleadosTotal(Modelo);
                decimal CountEmpleadosRegistrados = prc.CountEmpleadosRegistrados(Modelo);

                ViewBag.MsgCountEmpleadosTotal = "Personas Asignadas: " + CountEmpleadosTotal;
                // Pending is total minus registered, for example 12 assigned and 9 registered
                // gives "Pendientes Por Reportar: 3". The result can go below zero if registered
                // exceeds total.
                ViewBag.MsgCountEmpleadoPentientes = "Pendientes Por Reportar: " + (CountEmpleadosTotal - CountEmpleadosRegistrados);
                ViewBag.CountEmpleadosTotal = CountEmpleadosTotal;
                ViewBag.CountEmpleadosRegistrados = CountEmpleadosRegistrados;
            }

            return PartialView("_datosContadorEmpleados");
        }
        #endregion Crear

        #region vistaParcial

        /// <summary>
        /// Runs the same FiltroVista query as the Filtro POST but returns only the result partial,
        /// so the list can be refreshed without reloading the page.
        /// </summary>
        public PartialViewResult ListaReporteNovedadDet(ReporteNovedadFiltro Modelo)
        {
            List<ReporteNovedadDet_VPP> vLista = new List<ReporteNovedadDet_VPP>();
            using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
            {
                vLista = prc.FiltroVista(Modelo);
            }

            return PartialView("_datosReporteNovedadDet", vLista);
        }

        [HttpGet]
        public ActionResult ConsultarEmpleado(decimal CodEmpleado)
        {
            DataTable dtCronograma = new DataTable();

            EmpleadoVinculacionDetFiltro EmpVinDet = new EmpleadoVinculacionDetFiltro();

            try
            {
                using (ProgramacionHorasPrc prc = new ProgramacionHorasPrc(Motor))
                {
                    EmpVinDet.CODEMPLEADO = CodEmpleado;
                    // The model passed to the partial is the object returned by
                    // SeleccionarEmpleado, not the filter created above.
                    EmpVinDet = prc.SeleccionarEmpleado(EmpVinDet);

                    ViewBag.DatosEmpleado = EmpVinDet;
                }

                List<AusenciaReNo_VPP> ListaAusencias = new List<AusenciaReNo_VPP>();
                List<SituacionLaboralReNo_VPP> ListaSitLab = new List<SituacionLaboralReNo_VPP>();
                List<VacacionesTomadasReNo_VPP> ListaVacaciones = new List<VacacionesTomadasReNo_VPP>();

                using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
                {
                    dtCronograma = prc.ObtenerCronogramaReporteNovedad();

                    // The three lists are loaded only when a schedule exists. Without one, their
                    // ViewBag entries stay unset and the partial shows just the employee data.
                    if (dtCronograma.Rows.Count > 0)
                    {
                        DateTime FechaInicialCronograma = Convert.ToDateTime(dtCronograma.Rows[0]["FECHAINI"]);
                        DateTime FechaFinalCronograma = Convert.ToDateTime(dtCronograma.Rows[0]["FECHAFIN"]);

                        // Absences, work situations and vacations are all limited to the same
                        // first-row schedule range, FECHAINI to FECHAFIN.
                        ListaAusencias = prc.ObtenerAusenciasEmpleado(CodEmpleado, FechaInicialCronograma, FechaFinalCronograma);
                        ViewBag.AusenciasEmpleado = ListaAusencias;

                        ListaSitLab = prc.ObtenerSituacionesLaboralesEmpleado(CodEmpleado, FechaInicialCronograma, FechaFinalCronograma);
                        ViewBag.SituaLabEmpleado = ListaSitLab;

                        ListaVacaciones = prc.ObtenerVacacionesEmpleado(CodEmpleado, FechaInicialCronograma, FechaFinalCronograma);
                        ViewBag.VacacionesEmpleado = ListaVacaciones;
                    }
                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return PartialView("_datosNovedadesEmpleado", EmpVinDet);
        }
        #endregion vistaParcial

        #region Buscar

        /// <summary>
        /// Doubles each single quote so that the value can sit inside quoted filter text, for
        /// example O'X becomes O''X. A null argument throws, so callers check IsNullOrWhiteSpace
        /// first.
        /// </summary>
        private static string ValorSql(string valor)
        {
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Returns the text unchanged when Validar.EsNumero accepts it. Otherwise it returns the
        /// literal NULL, so a non-numeric code adds a comparison with NULL to the filter instead of
        /// the raw text.
        /// </summary>
        private static string NumeroSql(string valor)
        {
            return Validar.EsNumero(valor) ? valor : "NULL";
        }

        public PartialViewResult BuscarReporteNovedad(string CampoCodigo = "CODREPORTENOVEDAD", string CampoDescripcion = "REPORTENOVEDAD", string CodReporteNovedad = "",
            string ReporteNovedad = "", string CampoEtiqueta = "Reporte", bool EsRequerido = false, bool CampoHabilitado = false, string CodEmpleadoResponsable = "")
        {
            // The filter is added only when a responsible employee is given. Otherwise an empty
            // string is passed on, with no "1 = 1" prefix, unlike the other Buscar actions.
            ViewBag.JsBuscar = BuscarJs.BuscarReporteNovedadResponsable((!string.IsNullOrWhiteSpace(CodEmpleadoResponsable)) ? "CODEMPLEADORESPONSABLE = " + NumeroSql(CodEmpleadoResponsable) : string.Empty, CampoCodigo, CampoDescripcion);

            // These ViewBag entries are what the shared "Buscar" partial reads: the field names,
            // current code and text, label, required flag, description lookup action and whether
            // the description field can be edited.
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            ViewBag.Codigo = CodReporteNovedad;
            ViewBag.Descripcion = ReporteNovedad;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            // Points the partial at BuscarReporteNovedadDescripcion below, which turns a typed
            // code back into its description.
            ViewBag.NombreAccion = Url.Action("BuscarReporteNovedadDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoHabilitado;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarReporteNovedadDescripcion(string Codigo)
        {
            string descripcion = string.Empty;

            using (ClasesGeneralesBD prc = new ClasesGeneralesBD(Motor))
            {
                // A blank code skips the lookup and returns an empty string.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = prc.ValidaReporteNovedad(Codigo);
            }

            return Content(descripcion);
        }

        public PartialViewResult BuscarDependenciaReporteNovedadMunicipio(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA", string CodDependencia = "",
            string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodEmpleadoResponsable = "")
        {
            // Starting with "1 = 1" lets every condition be appended with " AND ..." without
            // checking whether it is the first one. For example, responsible employee 57 gives "1
            // = 1 AND CODEMPLEADOPADRE = '57'".
            string sFiltro = "1 = 1";

            if (!string.IsNullOrWhiteSpace(CodEmpleadoResponsable))
                sFiltro += string.Format(" AND CODEMPLEADOPADRE = '{0}'", ValorSql(CodEmpleadoResponsable));

            ViewBag.JsBuscar = BuscarPPJs.BuscarDependenciaReporteNovedadMuni(sFiltro, CampoCodigo, CampoDescripcion);

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            ViewBag.Codigo = CodDependencia;
            ViewBag.Descripcion = Dependencia;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;

            return PartialView("Buscar");
        }

        public PartialViewResult BuscarDependenciaReporteNovedadInstitucion(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA", string CodDependencia = "",
            string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodEmpleadoResponsable = "",
            string CodDependenciaResponsable = "", bool EsSupervisor = false, string CodDependenciaMunicipio = "")
        {
            string sFiltro = "1 = 1";

            // Supervisors search by their own team (CODEMPLEADOPADRE) and optional municipality.
            // Other users search by dependency prefix under their responsible dependency.
            if (EsSupervisor)
            {
                if (!string.IsNullOrWhiteSpace(CodEmpleadoResponsable))
                    sFiltro += string.Format(" AND CODEMPLEADOPADRE = '{0}'", ValorSql(CodEmpleadoResponsable));

                if (!string.IsNullOrWhiteSpace(CodDependenciaMunicipio))
                    sFiltro += string.Format(" AND CODDEPENDENCIAMUNICIPIO = '{0}'", ValorSql(CodDependenciaMunicipio));

                ViewBag.JsBuscar = BuscarPPJs.BuscarDependenciaReporteNovedadInst(sFiltro, CampoCodigo, CampoDescripcion);
            }
            else
            {
                // The OPCIONES value depends on which field the partial fills: 4 when CampoCodigo
                // is exactly "CodDependenciaSede" (case-sensitive), 1 for any other field.
                sFiltro += (CampoCodigo == "CodDependenciaSede") ? " AND OPCIONES = 4" : " AND OPCIONES = 1";

                if (!string.IsNullOrWhiteSpace(CodDependenciaResponsable))
                    sFiltro += string.Format(" AND CODDEPENDENCIA LIKE '{0}%' AND CODDEPENDENCIA != '{1}'", ValorSql(CodDependenciaResponsable), ValorSql(CodDependenciaResponsable));

                ViewBag.JsBuscar = BuscarJs.BuscarDependencia_VPPl(sFiltro, CampoCodigo, CampoDescripcion);
            }

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            ViewBag.Codigo = CodDependencia;
            ViewBag.Descripcion = Dependencia;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcionReNo");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;

            return PartialView("Buscar");
        }

        public PartialViewResult BuscarDependenciaReporteNovedadCambio(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA", string CodDependencia = "",
            string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodEmpleadoResponsable = "",
            string CodDependenciaResponsable = "", bool EsSupervisor = false, string CodDependenciaMunicipio = "")
        {
            // The filter is always "1 = 1", so this search is not narrowed by any of the
            // responsible, supervisor or municipality parameters.
            string sFiltro = "1 = 1";

            ViewBag.JsBuscar = BuscarJs.BuscarDependenciaConPostBackIl(sFiltro, CampoCodigo, CampoDescripcion);

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            ViewBag.Codigo = CodDependencia;
            ViewBag.Descripcion = Dependencia;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            // Shares BuscarDependenciaDescripcionReNo with the institution search, so typed codes
            // are checked by ValidaDependenciaReNo in both cases.
            ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcionReNo");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;

            return PartialView("Buscar");
        }

        public PartialViewResult BuscarEmpleadoReporteNovedad(string CampoCodigo = "CodEmpleado", string CampoDescripcion = "Empleado", string CodEmpleado = "", string Empleado = "",
            string CampoEtiqueta = "Empleado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodEmpleadoResponsable = "",
            string CodDependenciaResponsable = "", bool EsSupervisor = false, string CodDependenciaMunicipio = "", string CodDependenciaInstitucion = "", string CodDependenciaSede = "")
        {
            string sFiltro = "1 = 1";

            if (EsSupervisor)
            {
                // The responsible employee code is put in twice: once to select their team and
                // once to remove them from the results. It is not quoted, so it goes through
                // NumeroSql instead of ValorSql.
                if (!string.IsNullOrWhiteSpace(CodEmpleadoResponsable))
                    sFiltro += string.Format(" AND CODEMPLEADOPADRE = {0} AND CODEMPLEADO != {1}", NumeroSql(CodEmpleadoResponsable), NumeroSql(CodEmpleadoResponsable));

                if (!string.IsNullOrWhiteSpace(CodDependenciaMunicipio))
                    sFiltro += string.Format(" AND CODDEPENDENCIAMUNICIPIO ='{0}'", ValorSql(CodDependenciaMunicipio));

                if (!string.IsNullOrWhiteSpace(CodDependenciaInstitucion))
                    sFiltro += string.Format(" AND CODDEPENDENCIAINSTITUCION = '{0}'", ValorSql(CodDependenciaInstitucion));

                ViewBag.JsBuscar = BuscarPPJs.BuscarEmpleadoReporteNovedadSupervisor(sFiltro, CampoCodigo, CampoDescripcion);
            }
            else
            {
                // Outside supervisor mode the search is limited to TIPOREG 1 or 2, and the
                // responsible employee is removed from the results when known.
                sFiltro += " AND TIPOREG IN(1,2)";

                if (!string.IsNullOrWhiteSpace(CodEmpleadoResponsable))
                    sFiltro += string.Format(" AND CODEMPLEADO != {0}", NumeroSql(CodEmpleadoResponsable));

                // Each dependency prefix may match either CODDEPENDENCIA or CODDEPENDENCIAENCARGO.
                // When several prefixes are given, they are joined with AND, so a row has to
                // satisfy all of them.
                if (!string.IsNullOrWhiteSpace(CodDependenciaResponsable))
                    sFiltro += string.Format(" AND (CODDEPENDENCIA LIKE '{0}%' OR CODDEPENDENCIAENCARGO LIKE '{1}%')", ValorSql(CodDependenciaResponsable), ValorSql(CodDependenciaResponsable));

                if (!string.IsNullOrWhiteSpace(CodDependenciaInstitucion))
                    sFiltro += string.Format(" AND (CODDEPENDENCIA LIKE '{0}%' OR CODDEPENDENCIAENCARGO LIKE '{1}%')", ValorSql(CodDependenciaInstitucion), ValorSql(CodDependenciaInstitucion));

                if (!string.IsNullOrWhiteSpace(CodDependenciaSede))
                    sFiltro += string.Format(" AND (CODDEPENDENCIA LIKE '{0}%' OR CODDEPENDENCIAENCARGO LIKE '{1}%')", ValorSql(CodDependenciaSede), ValorSql(CodDependenciaSede));

                ViewBag.JsBuscar = BuscarJs.BuscarEmpleadoVinculacionDet_VUPPl(sFiltro, CampoCodigo, CampoDescripcion);
            }

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoDescripcionReporteNovedad");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;

            // With no employee code, the TempData entry keyed "Descripcion" plus the description
            // field name (for example "DescripcionEmpleado") is emptied so that no earlier
            // description is shown.
            if (string.IsNullOrWhiteSpace(CodEmpleado))
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEmpleadoDescripcionReporteNovedad(string CodEmpleado, string CodDependenciaResponsable, decimal CodEmpleadoResponsable, bool EsSupervisor = false)
        {
            string Descripcion = string.Empty;

            using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
            {
                // Only a non-blank numeric code is looked up. Anything else returns an empty
                // string, so the calling script gets no description.
                if (!string.IsNullOrWhiteSpace(CodEmpleado) && Validar.EsNumero(CodEmpleado))
                    Descripcion = prc.ValidarEmpleado(decimal.Parse(CodEmpleado), CodDependenciaResponsable, CodEmpleadoResponsable, EsSupervisor);
            }

            return Content(Descripcion);
        }

        /// <summary>
        /// Public, so it can be called as an action. It only fills ViewBag.CodDependencia and
        /// returns no result.
        /// </summary>
        public void CargarDependenciaRector()
        {
            string sCodDependencia;

            using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
            {
                // As in Filtro and Crear, the dependency is resolved from
                // Motor.Certificado.Usuario, which has to parse as a decimal.
                sCodDependencia = prc.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));

                ViewBag.CodDependencia = sCodDependencia;
            }
        }

        /// <summary>
        /// The three flags are passed straight to ClasesGeneralesPrc. The list is then converted
        /// without a "&lt;Nuevo&gt;" item.
        /// </summary>
        private void CargarListaTipoNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel TpNov = prc.CargarListaTipoNovedad(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaTipoNovedad = DataSourceASelectList(TpNov.DataSource, false);
            }
        }

        private void CargarListaEstadoReporteNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel EstReimp = prc.CargarListaEstadoReporteNovedad(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaEstadoNovedad = DataSourceASelectList(EstReimp.DataSource, false);
            }
        }

        /// <summary>
        /// Unlike the other two loaders, this one stores the NovedadesPermitidas list as returned,
        /// without converting it to SelectListItem.
        /// </summary>
        private void CargarListaNovedades(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ReporteNovedadPrc prc = new ReporteNovedadPrc(Motor))
            {
                List<NovedadesPermitidas> Novedades = prc.CargarListaNovedades(agregarItemTodo, agregarItemSeleccionar);
                ViewBag.ListaNovedadesPermitidas = Novedades;
            }
        }

        /// <summary>
        /// Reads the "Codigo" and "Descripcion" columns of each row in order. A null or empty table
        /// gives an empty list, or a list holding only "&lt;Nuevo&gt;" when agregarNuevo is true.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarNuevo = false)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();

            // The "<Nuevo>" item, when added, always comes first and has an empty value, so
            // choosing it posts an empty code.
            if (agregarNuevo)
                selectListItems.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem selectListItem = new SelectListItem();
                    selectListItem.Value = dataSource.Rows[i]["Codigo"].ToString();
                    selectListItem.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    selectListItems.Add(selectListItem);
                }
            }

            return selectListItems;
        }

        [HttpPost]
        public ContentResult BuscarDependenciaDescripcionReNo(string Codigo)
        {
            string descripcion = string.Empty;

            using (ReporteNovedadDetPrc prc = new ReporteNovedadDetPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    descripcion = prc.ValidaDependenciaReNo(Codigo);
            }

            return Content(descripcion);
        }
        #endregion Buscar
    }
}
