/*
 * Serves the web screens for reviewing hour programmings. Filtro lists the programmings that match
 * a filter and can export the same query. The GET VerProgramacion shows one programming with its
 * per-employee monthly summary, and the POST VerProgramacion approves or rejects it and then
 * redirects back to Filtro. Every action fills ViewBag.ListaEstadoProgramacionHoras through
 * CargarListaEstadoProgramacionHoras, which turns the state table into select items and drops the
 * given codes. Data work goes through process objects built on this.Motor inside using blocks, so
 * each one is disposed when its step ends.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web.Controllers
    {
    public class AutorizacionProgramacionController : EVROLIN.HG.Web.Controllers.HGBaseController
        {
        /// <summary>
        /// Runs before every action; the base call goes first, then the default button set is
        /// applied, which each action may set again.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
            {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, false, false, true, true);
            }

        /// <summary>
        /// Shows the empty filter screen; only the state list is loaded here, and the programming
        /// list itself is filled by the POST.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
            {
            base.ConfigurarBotones(true, false, false, true, true);
            ProgramacionHorasFiltro m = new ProgramacionHorasFiltro();
            try
                {
                // Carga la lista de estados de la programación
                this.CargarListaEstadoProgramacionHoras(agregarItemTodo: true, excluir: new string[] { "1", "5", "6" });

				}
            catch (Exception ex)
                {
                // Any failure still returns the view with the empty model, so the page renders
                // without a state list instead of an error page.
                base.MostrarMensajes(ex);
                }
            return View(m);
            }

        /// <summary>
        /// Runs the search and, when HG_Exportar is true, also exports it, returning the same view
        /// with the submitted model.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ProgramacionHorasFiltro Modelo, bool HG_Exportar = false)
            {
            base.ConfigurarBotones(true, false, false, true, true);
            List<ProgramacionHoras_VPP> lista = null;
            try
                {
                // The state list is rebuilt on every post because ViewBag does not survive between
                // requests.
                this.CargarListaEstadoProgramacionHoras(agregarItemTodo: true, excluir: new string[] { "1", "5", "6" });

				// Carga de programaciones que cumplan con los criterios de búsqueda
				using (ProgramacionHorasPrc proc = new ProgramacionHorasPrc(this.Motor))
                    {
                    // Codes 5 and 1 are set here on the model, which overrides whatever the client
                    // sent, before the filter is applied.
                    Modelo.CODESTADOPROGRAMACIONHORASEXCLUIR = new decimal[] { 5, 1 };
                    lista = proc.FiltrarVistaHWeb(Modelo);
                    ViewBag.Filtro = lista;
                    }

                // Exporta la consulta si se solicita
                if (HG_Exportar)
                    {
                    // Builds the export filter by hand and keeps the same exclusion of states 1
                    // and 5 as the search. Only the programming number (when above zero) and the
                    // responsible dependency (when not blank) are appended. For example, 12 and
                    // O'B give " AND CODESTADOPROGRAMACIONHORAS NOT IN(1,5) AND CODPROGRAMACION =
                    // 12 AND CODDEPENDENCIARESPONSABLE = 'O''B'", because each quote is doubled
                    // inside the SQL literal.
                    string CondicionAdicional = " AND CODESTADOPROGRAMACIONHORAS NOT IN(1,5)";
                    if (Modelo.CODPROGRAMACION > 0)
                        CondicionAdicional += " AND CODPROGRAMACION = " + Modelo.CODPROGRAMACION;
                    if (!string.IsNullOrWhiteSpace(Modelo.CODDEPENDENCIARESPONSABLE))
                        CondicionAdicional += " AND CODDEPENDENCIARESPONSABLE = '" + Modelo.CODDEPENDENCIARESPONSABLE.Replace("'", "''") + "'";
                    this.Exportar("PROGRAMACIONHORAS_VPP", "PP", CondicionAdicional);
                    }
                }
            catch (ApplicationException ex)
                {
                // Messages from an ApplicationException are shown as critical entries; other
                // exceptions go straight to MostrarMensajes below.
                base.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Critico);
                base.MostrarMensajes(base.Mensajes);
                }
            catch (Exception ex)
                {
                base.MostrarMensajes(ex);
                }
            return View(Modelo);
            }

        /// <summary>
        /// Shows one programming, selected by the model's CODPROGRAMACION, with its employees'
        /// monthly totals and a state list that also leaves out code 2.
        /// </summary>
        [HttpGet]
        public ActionResult VerProgramacion(ProgramacionHorasFiltro Modelo)
            {
            base.ConfigurarBotones(true, false, false, false, true);
            ProgramacionHorasFiltro m = null;
            List<EmpleadoDetalle> Resumen = new List<EmpleadoDetalle>();
            try
                {
                // Carga la lista de estados de la programación
                this.CargarListaEstadoProgramacionHoras(agregarItemTodo: true, excluir: new string[] { "1", "5", "2", "6" });

				using (ProgramacionHorasPrc procProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                    {
                    // Recupera la programación seleccionada 
                    m = procProgramacionHoras.SeleccionarVistaHWeb(Modelo);
                    // The state read from the database is copied into the model returned to the
                    // view, so the screen shows the stored state rather than the incoming one.
                    Modelo.CODESTADOPROGRAMACIONHORAS = m.CODESTADOPROGRAMACIONHORAS;
                    ViewBag.Programacion = m;
                    }

                // CODPROGRAMACION is nullable; if it has no value, .Value throws
                // InvalidOperationException and the general catch reports it.
                using (ProgramacionHorasDetPrc procDet = new ProgramacionHorasDetPrc(this.Motor))
                    {
                    // Recupera empleados y totales del mes de la programación seleccionada
                    Resumen = procDet.ListaResumen(new ProgramacionHorasDetFiltro() { CODPROGRAMACION = Modelo.CODPROGRAMACION.Value });
                    }

                // Cargar lista de los 12 meses
                List<Meses> ListaMeses = this.CargarMeses(1);
                // Formato 1 gives one-letter month names for the columns of the summary.
                ViewBag.Meses = ListaMeses;

                // Lista de empleados y totales de horas por mes
                ViewBag.ListaResumen = Resumen;

                }
            catch (ApplicationException ex)
                {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Critico);
                MostrarMensajes(Mensajes);
                }
            catch (Exception ex)
                {
                MostrarMensajes(ex);
                }
            // The incoming model is returned, not m; m is only passed through
            // ViewBag.Programacion.
            return View(Modelo);
            }

        /// <summary>
        /// Applies the decision sent from the detail screen: state 3 calls Aprobar, state 4 calls
        /// Rechazar with the reason, and any other value changes nothing and adds no message.
        /// Decimal equality compares by value, so 3.0 also matches 3m.
        /// </summary>
        [HttpPost]
        public ActionResult VerProgramacion(Decimal CODPROGRAMACION, Decimal CODESTADOPROGRAMACIONHORAS, string MOTIVORECHAZO)
            {
            base.ConfigurarBotones(true, false, false, false, true);
            try
                {
                using (ProgramacionHorasPrc proc = new ProgramacionHorasPrc(this.Motor))
                    {
                    // Carga estados
                    this.CargarListaEstadoProgramacionHoras(agregarItemTodo: true, excluir: new string[] { "1", "5", "2", "6" });

					// Acciones de aprobar y rechazar
					if (CODESTADOPROGRAMACIONHORAS.Equals(3m))
                        {
                        // A false result from Aprobar or Rechazar is reported as a critical
                        // message rather than thrown.
                        if (proc.Aprobar(new ProgramacionHorasFiltro() { CODPROGRAMACION = CODPROGRAMACION }))
                            base.Mensajes.Agregar("La programación " + CODPROGRAMACION.ToString() + " se aprobó correctamente.", null, ExcepcionTipo.Ninguno);
                        else
                            base.Mensajes.Agregar("La programación " + CODPROGRAMACION.ToString() + " no pudo ser actualizada.", null, ExcepcionTipo.Critico);
                        }
                    else if (CODESTADOPROGRAMACIONHORAS.Equals(4m))
                        {
                        if (proc.Rechazar(new ProgramacionHorasFiltro() { CODPROGRAMACION = CODPROGRAMACION, MOTIVORECHAZO = MOTIVORECHAZO }))
                            base.Mensajes.Agregar("La programación " + CODPROGRAMACION.ToString() + " se rechazó correctamente.", null, ExcepcionTipo.Ninguno);
                        else
                            base.Mensajes.Agregar("La programación " + CODPROGRAMACION.ToString() + " no pudo ser actualizada.", null, ExcepcionTipo.Critico);
                        }
                    }

                // Every path, whether success, handled failure or exception, shows the messages
                // and redirects to Filtro, carrying IDMM from TempData.
                base.MostrarMensajes(base.Mensajes);
                return RedirectToAction("Filtro", new { IDMM = base.TempData["IDMM"] });
                }
            catch (ApplicationException ex)
                {
                base.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Critico);
                base.MostrarMensajes(base.Mensajes);
                return RedirectToAction("Filtro", new { IDMM = base.TempData["IDMM"] });
                }
            catch (Exception ex)
                {
                base.MostrarMensajes(ex);
                return RedirectToAction("Filtro", new { IDMM = base.TempData["IDMM"] });
                }
            }

        /// <summary>
        /// Builds the dependency search partial view "Buscar". The fixed condition OPCIONES = 1
        /// goes to the script builder, and the field names, initial code and text, label and flags
        /// are handed to the view through ViewBag.
        /// </summary>
        public PartialViewResult BuscarDependenciaAutorizacionProgramacion(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA",
                                                                                        string CodDependencia = "", string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false)

            {
            string Condicion = "OPCIONES = 1";
            this.ViewBag.JsBuscar = BuscarJs.BuscarDependencia_VPPl(Condicion, CampoCodigo, CampoDescripcion);
            this.ViewBag.CampoCodigo = CampoCodigo;
            this.ViewBag.CampoDescripcion = CampoDescripcion;
            this.ViewBag.Codigo = CodDependencia;
            this.ViewBag.Descripcion = Dependencia;
            this.ViewBag.CampoEtiqueta = CampoEtiqueta;
            this.ViewBag.EsRequerido = EsRequerido;
            // Url.Action with only an action name targets BuscarDependenciaDescripcion on this
            // same controller.
            this.ViewBag.NombreAccion = Url.Action("BuscarDependenciaDescripcion");
            this.ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
            }

        /// <summary>
        /// Asks ClasesGeneralesPrc for the state list with the requested extra items, then converts
        /// it without a "&lt;Nuevo&gt;" entry and with the excluded codes removed.
        /// </summary>
        private void CargarListaEstadoProgramacionHoras(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, string[] excluir = null)
            {
            using (ClasesGeneralesPrc clases = new ClasesGeneralesPrc(this.Motor))
                {
                LsSel ls = clases.CargarListaEstadoProgramacionHoras(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                this.ViewBag.ListaEstadoProgramacionHoras = this.DataSourceASelectList2(ls.DataSource, false, excluir);
                }
            }

        /// <summary>
        /// Fixed choices with a blank first entry, so no option is selected until the user picks
        /// one.
        /// </summary>
        private void CargarListaOpcion()
            {
            List<SelectListItem> lista = new List<SelectListItem>();
            lista.Add(new SelectListItem() { Value = "", Text = "(Seleccione)" });
            lista.Add(new SelectListItem() { Value = "A", Text = "Aceptar" });
            lista.Add(new SelectListItem() { Value = "R", Text = "Rechazar" });
            this.ViewBag.ListaOpcion = lista;
            }

        /// <summary>
        /// Turns a table with Codigo and Descripcion columns into select items, in row order. A
        /// null or empty table gives an empty list, or just "&lt;Nuevo&gt;" when agregarNuevo is
        /// true. A table lacking either column makes the row indexer throw.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarNuevo = false)
            {
            List<SelectListItem> lista = new List<SelectListItem>();
            if (agregarNuevo)
                lista.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });
            if (dataSource != null && dataSource.Rows.Count > 0)
                {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                    {
                    SelectListItem sl = new SelectListItem();
                    sl.Value = dataSource.Rows[i]["Codigo"].ToString();
                    sl.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    lista.Add(sl);
                    }
                }
            return lista;
            }

        /// <summary>
        /// Same conversion as DataSourceASelectList, but skips rows whose Codigo text is in
        /// excluir; a null excluir keeps every row. For example, rows with codes 1, 2 and 3 and
        /// excluir {"2"} give items 1 and 3.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList2(DataTable dataSource, bool agregarNuevo = false, string[] excluir = null)
            {
            List<SelectListItem> lista = new List<SelectListItem>();
            if (agregarNuevo)
                lista.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });
            if (dataSource != null && dataSource.Rows.Count > 0)
                {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                    {
                    if (excluir != null)
                        {
                        if (!excluir.Contains(dataSource.Rows[i]["Codigo"].ToString()))
                            {
                            SelectListItem sl = new SelectListItem();
                            sl.Value = dataSource.Rows[i]["Codigo"].ToString();
                            sl.Text = dataSource.Rows[i]["Descripcion"].ToString();
                            lista.Add(sl);
                            }
                        }
                    else
                        {
                        SelectListItem sl = new SelectListItem();
                        sl.Value = dataSource.Rows[i]["Codigo"].ToString();
                        sl.Text = dataSource.Rows[i]["Descripcion"].ToString();
                        lista.Add(sl);
                        }
                    }
                }
            return lista;
            }

        /// <summary>
        /// Returns the twelve months in order with Cantidad set to zero. Formato 0 gives full
        /// Spanish names, and any other value gives initials. Initials repeat (M, J and A each
        /// appear twice), so Numero is what tells the months apart.
        /// </summary>
        private List<Meses> CargarMeses(int Formato = 0)
            {
            List<Meses> meses = new List<Meses>();
            meses.Add(new Meses() { Numero = 1, Nombre = (Formato == 0 ? "Enero" : "E"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 2, Nombre = (Formato == 0 ? "Febrero" : "F"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 3, Nombre = (Formato == 0 ? "Marzo" : "M"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 4, Nombre = (Formato == 0 ? "Abril" : "A"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 5, Nombre = (Formato == 0 ? "Mayo" : "M"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 6, Nombre = (Formato == 0 ? "Junio" : "J"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 7, Nombre = (Formato == 0 ? "Julio" : "J"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 8, Nombre = (Formato == 0 ? "Agosto" : "A"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 9, Nombre = (Formato == 0 ? "Septiembre" : "S"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 10, Nombre = (Formato == 0 ? "Octubre" : "O"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 11, Nombre = (Formato == 0 ? "Noviembre" : "N"), Cantidad = 0 });
            meses.Add(new Meses() { Numero = 12, Nombre = (Formato == 0 ? "Diciembre" : "D"), Cantidad = 0 });
            return meses;
            }

        }
    }
