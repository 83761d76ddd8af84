/*
 * Drives the hour-programming screens: a filter page with a results partial, create and edit
 * forms, an execution filter with its search, and JSON actions that delete, report, cancel or
 * notify a programming. Most actions open a ProgramacionHorasPrc on the base controller's Motor
 * inside a using block, run one operation, and then render a view, redirect to Filtro with a
 * message, or return a TRespuestaAccion whose first value is "1" on success and "0" otherwise. The
 * responsible employee comes from Session["Usuario"], read as a string and parsed to decimal by
 * each caller. The Cargar helpers turn DataTables from ClasesGeneralesPrc into dropdown lists
 * stored in ViewBag, and the calendar types are plain containers for a month grid of weeks and
 * days.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Modelo;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;


using System.Globalization;
using EvbeLio.CL.Modelo;

namespace EvbeLio.EL.Areas.Gestion.Controllers
{
    /// <summary>
    /// Holds one month of a calendar, with Year and Month identifying it and Weeks holding its rows
    /// of days.
    /// </summary>
    public class CalendarViewModel
    {
        public int Year { get; set; }

        public int Month { get; set; } 
        /// <summary>
        /// Builds the first day of Year/Month and formats its full month name in Spanish, so Month
        /// 3 gives "marzo". Year 0 (the default) or a Month outside 1..12 makes the DateTime
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public string MonthName => new DateTime(Year, Month, 1).ToString("MMMM", CultureInfo.CreateSpecificCulture("es-ES"));

        public List<CalendarWeek> Weeks { get; set; }
    }

    public class CalendarWeek
    {
        public List<CalendarDay> Days { get; set; }
    }

    public class CalendarDay
    {
        public DateTime Date { get; set; }             
        public bool IsCurrentMonth { get; set; }       
    }

    public class ProgramacionHorasController : HGBaseController
    {
        /// <summary>
        /// Passed as-is to FiltrarVistaEjecucionEL in EjecucionBuscar.
        /// </summary>
        private decimal CodFuncionalidad = 63;
        /// <summary>
        /// Returns the session's "FormatoFechaHora" value as text, or an empty string when the
        /// session has no such key.
        /// </summary>
        private string FormatoFecha
        {
            get
            {
                var formatoFecha = Session["FormatoFechaHora"];
                return formatoFecha == null ? string.Empty : formatoFecha.ToString();
            }
        }
        /// <summary>
        /// Returns the session's "Usuario" value as text, or an empty string when absent. Callers
        /// parse it with decimal.Parse, so a non-numeric value throws FormatException in them.
        /// </summary>
        private string sCodEmpledoResponsable
        {
            get
            {
                var codEmpleado = Session["Usuario"];
                return codEmpleado == null ? string.Empty : codEmpleado.ToString();
            }
        }

        #region Pantalla de filtro 
        [HttpGet]
        public ActionResult Filtro()
        {
            var modeloFiltro = new ProgramacionHorasFiltro();

            try
            {
                // An empty or whitespace session value becomes 0 instead of failing to parse; a
                // non-numeric value throws and lands in the catch, and the view still renders with
                // the filter model as filled so far.
                var codEmpledoResponsable = !string.IsNullOrWhiteSpace(sCodEmpledoResponsable) ? decimal.Parse(sCodEmpledoResponsable) : 0;
                modeloFiltro.CODEMPLEADORESPONSABLE = codEmpledoResponsable;

                // Looks up the responsible employee's description so the filter screen can show it
                // next to the code.
                var bdBuscarDescripcion = new BuscarDescripcionEmpleado(Motor);
                var empleado = bdBuscarDescripcion.Empleado(Convert.ToDecimal(codEmpledoResponsable));
                modeloFiltro.EMPLEADORESPONSABLE = empleado;

            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Outside the try so the state dropdown is loaded even when the employee lookup
            // failed; true is passed for agregarItemTodo.
            CargarListaEstadoProgramacionHoras(true);

            return View(modeloFiltro);
        }
        [HttpGet]
        public ActionResult FiltroResultado(ProgramacionHorasFiltro Modelo)
        {
            List<ProgramacionHoras_VPP> lstDatos = null;

            try
            {
                // The dates arrive as strings and only non-empty ones are validated; empty values
                // skip validation and reach FiltrarVista unchanged.
                if (!String.IsNullOrEmpty(Modelo.FECHAINI))
                {
                    if (!Validar.EsFecha(Modelo.FECHAINI)) throw new ApplicationException("La fecha de inicio no es válida");
                }
                if (!String.IsNullOrEmpty(Modelo.FECHAFIN))
                {
                    if (!Validar.EsFecha(Modelo.FECHAFIN)) throw new ApplicationException("La fecha de fin no es válida");
                }

                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    lstDatos = prcProgramacionHoras.FiltrarVista(Modelo);
                }

                // Reads configuration entry 6892 with "N" as the default and hands it to the
                // results partial through ViewBag.
                ViewBag.NotificarHoras = Motor.LeerConfiguracion(6892, "N");

            }
            catch (ApplicationException ex)
            {
                // Validation failures become validation messages; because the throw happens before
                // FiltrarVista runs, lstDatos stays null and the partial receives null.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_datosProgramacionHoras", lstDatos);
        }

        #endregion

        #region Pantalla para crear una programación
        [HttpGet]
        public ActionResult Crear()
        {
            // Returns a blank model so the create form starts empty.
            var modelo = new ProgramacionHoras_MPP();

            try
            {
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Crear(ProgramacionHoras_MPP Modelo)
        {
            try
            {
                // The responsible employee is taken from the session rather than from the posted
                // form, so it overrides any value the client sent; an empty session gives 0.
                var codEmpledoResponsable = !string.IsNullOrWhiteSpace(sCodEmpledoResponsable) ? decimal.Parse(sCodEmpledoResponsable) : 0;
                Modelo.CODEMPLEADORESPONSABLE = codEmpledoResponsable;

                // Creation and last-update dates are both set to today's date with no time part.
                Modelo.FECHACREACION = DateTime.Today;
                Modelo.FECHAULTIMAACTUALIZACION = DateTime.Today;
                using (var natProgramacionHorasBD = new ProgramacionHorasPrc(Motor))
                {
                    natProgramacionHorasBD.Insertar(Modelo);
                    Mensajes.Agregar("Programación creada correctamente.", null, ExcepcionTipo.Ninguna, null);
                    MostrarMensajes(Mensajes);
                    // The redirect result is returned from inside the using block, so the process
                    // object is disposed before the result executes.
                    return RedirectToAction("Filtro");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Any other exception is also shown as a validation message with its raw text, and
                // the form is re-rendered with the posted model so the user keeps their input.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion, null);
                MostrarMensajes(Mensajes);
            }

            return View(Modelo);
        }
        #endregion

        #region Pantalla para la ejecución de horas

        [HttpGet]
        public ActionResult FiltroEjecucion()
        {
            var modeloFiltro = new ProgramacionHorasDetFiltro();

            try
            {
                // Hands the raw session employee code to the view as a string, unparsed.
                ViewBag.CODEMPLEADORESPONSABLE = sCodEmpledoResponsable;

            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            CargarListaEstadoProgramacionHoras(true);

            return View(modeloFiltro);
        }
        #endregion

        #region Crud
        [HttpGet]
        public ActionResult Editar(int id)
        {
            // The filter object serves first as the lookup key (only CODPROGRAMACION set) and is
            // then replaced by the row Seleccionar returns.
            var lstFiltro = new ProgramacionHorasFiltro();
            var modelo = new ProgramacionHoras_MPP();

            try
            {
                lstFiltro.CODPROGRAMACION = id;
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    lstFiltro = prcProgramacionHoras.Seleccionar(lstFiltro);

                    // A null result means the id matched no programming, so the user is sent back
                    // to the filter with a message.
                    if (lstFiltro == null)
                    {
                        Mensajes.Agregar("Programación no válida o no existe", null, ExcepcionTipo.Validacion, null);
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro");
                    }
                }

                // .Value throws InvalidOperationException when the code or state is null, and
                // DateTime.Parse throws on unparsable strings using the current culture; either is
                // caught below and the edit view renders with a partly filled model.
                modelo.CODPROGRAMACION = lstFiltro.CODPROGRAMACION.Value;
                modelo.PROGRAMACION = lstFiltro.PROGRAMACION;
                modelo.FECHAFIN = DateTime.Parse(lstFiltro.FECHAFIN);
                modelo.FECHAINI = DateTime.Parse(lstFiltro.FECHAINI);
                modelo.CODESTADOPROGRAMACIONHORAS = lstFiltro.CODESTADOPROGRAMACIONHORAS.Value;
                modelo.MOTIVORECHAZO = lstFiltro.MOTIVORECHAZO;

                // The rejection date is passed to the view through ViewBag as returned by
                // Seleccionar.
                ViewBag.FECHARECHAZO = lstFiltro.FECHARECHAZO;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult EjecucionBuscar(ProgramacionHorasDetFiltro modelo)
        {
            string formatoFecha = FormatoFecha;

            List<ProgramacionHorasFiltroEjecucion> lstDatos = new List<ProgramacionHorasFiltroEjecucion>();

            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    // Unlike Filtro, the session code is parsed without a fallback, so an empty
                    // session throws FormatException here; the catch shows it and the view gets
                    // the empty list created above.
                    lstDatos = prcProgramacionHoras.FiltrarVistaEjecucionEL(modelo, CodFuncionalidad, decimal.Parse(sCodEmpledoResponsable));
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Loads the state dropdown with an "all" item whether or not the search succeeded.
            CargarListaEstadoProgramacionHoras(true);

            return View("_BuscarEjecucion", lstDatos);
        }

        [HttpPost]
        public ActionResult Editar(ProgramacionHoras_MPP modelo)
        {
            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    prcProgramacionHoras.Actualizar(modelo);
                }
                Mensajes.Agregar("Programación actualizada correctamente.", null, ExcepcionTipo.Ninguna, null);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro");
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion, null);
                MostrarMensajes(Mensajes);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Eliminar(ProgramacionHorasFiltro Modelo)
        {
            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    // A true result from Eliminar returns "1"; false falls through to a "0" with a
                    // fixed message.
                    if (prcProgramacionHoras.Eliminar(Modelo))
                        return Json(new TRespuestaAccion<string>("1"));
                }
                return Json(new TRespuestaAccion<string, string>("0", "No fue posible eliminar la programación."));

            }
            catch (Exception ex)
            {
                // Unexpected errors go through UtilHGPrc.EventoCatch with the "PP" module and an
                // action label, and its returned string becomes the message sent to the client.
                return Json(new TRespuestaAccion<string, string>("0", UtilHGPrc.EventoCatch(Motor, ex, "PP", "ProgramacionHoras/Eliminar")));
            }
        }

        [HttpPost]
        public async Task<ActionResult> Reportar(ProgramacionHorasFiltro Modelo)
        {
            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    // Reportar is awaited; the success message echoes the posted CODPROGRAMACION,
                    // e.g. code 15 gives "La programación 15 se reportó correctamente.".
                    if (await prcProgramacionHoras.Reportar(Modelo))
                    {
                        return Json(new TRespuestaAccion<string, string>("1", "La programación " + Modelo.CODPROGRAMACION + " se reportó correctamente."));
                    }
                }
                return Json(new TRespuestaAccion<string, string>("0", "No fue posible reportar la programación."));
            }
            catch (ApplicationException ex)
            {
                // ApplicationException text is returned to the client unchanged, while other
                // exceptions are routed through EventoCatch below.
                return Json(new TRespuestaAccion<string, string>("0", ex.Message));
            }
            catch (Exception ex)
            {
                return Json(new TRespuestaAccion<string, string>("0", UtilHGPrc.EventoCatch(Motor, ex, "PP", "ProgramacionHoras/Reportar")));
            }
        }

        [HttpPost]
        public ActionResult Anular(ProgramacionHorasFiltro Modelo)
        {
            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    // Same contract as Reportar: true gives "1" with a message naming the
                    // programming, false gives "0".
                    if (prcProgramacionHoras.Anular(Modelo))
                    {
                        return Json(new TRespuestaAccion<string, string>("1", "La programación " + Modelo.CODPROGRAMACION + " se anuló correctamente."));
                    }
                }
                return Json(new TRespuestaAccion<string, string>("0", "No fue posible anular la programación."));
            }
            catch (ApplicationException ex)
            {
                return Json(new TRespuestaAccion<string, string>("0", ex.Message));
            }
            catch (Exception ex)
            {
                return Json(new TRespuestaAccion<string, string>("0", UtilHGPrc.EventoCatch(Motor, ex, "PP", "ProgramacionHoras/Anular")));
            }
        }

        [HttpPost]
        public async Task<ActionResult> Notificar(ProgramacionHorasFiltro Modelo)
        {
            try
            {
                using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    // Notificar is awaited and answers with the same "1"/"0" contract as the other
                    // JSON actions.
                    if (await prcProgramacionHoras.Notificar(Modelo))
                    {
                        return Json(new TRespuestaAccion<string, string>("1", "La programación " + Modelo.CODPROGRAMACION + " se notificó correctamente."));
                    }
                }
                return Json(new TRespuestaAccion<string, string>("0", "No fue posible notificar la programación."));
            }
            catch (ApplicationException ex)
            {
                return Json(new TRespuestaAccion<string, string>("0", ex.Message));
            }
            catch (Exception ex)
            {
                return Json(new TRespuestaAccion<string, string>("0", UtilHGPrc.EventoCatch(Motor, ex, "PP", "ProgramacionHoras/AprobarHoras")));
            }
        }

        #endregion

        #region Cargues

        /// <summary>
        /// Uses the certificate user on Motor rather than the session value; it is parsed to
        /// decimal, so a non-numeric user throws FormatException to the caller.
        /// </summary>
        public void CargarDependenciaRector()
        {
            string sCodDependencia;
            using (var natVinculacionDetBD = new VinculacionDetBD(Motor))
            using (var prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                sCodDependencia = prcProgramacionHoras.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));

            // The dependency code returned by ObtenerDependenciaRector is exposed to the view as
            // ViewBag.CodDependencia.
            ViewBag.CodDependencia = sCodDependencia;
        }

        /// <summary>Carga la lista de los tipos de cargo para PP Programacion horas.</summary>
        private void CargarListaCargoTipo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // Each Cargar helper opens its own ClasesGeneralesPrc, forwards the three flags that
            // add "all", "select" or "none" entries, and stores the converted list under its own
            // ViewBag key.
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelCargoTipo = prcClasesGenerales.CargarListaCargoTipo(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaCargoTipo = DataSourceASelectList(lsSelCargoTipo.DataSource);
            }
        }

        /// <summary>Carga la lista de las areas de educacion para PP Programacion horas.</summary>
        private void CargarListaAreaEducativa(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelAreaEducativa = prcClasesGenerales.CargarListaAreaEducativa(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaAreaEducativa = DataSourceASelectList(lsSelAreaEducativa.DataSource);
            }
        }

        /// <summary>Carga la lista de las areas de educacion tecnicas para PP Programacion horas.</summary>
        private void CargarListaAreaEducativaTecnica(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelAreaEducativaTecnica = prcClasesGenerales.CargarListaAreaEducativaTecnica(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaAreaEducativaTecnica = DataSourceASelectList(lsSelAreaEducativaTecnica.DataSource);
            }
        }

        /// <summary>Carga la lista de los estados de programacion de horas</summary>
        private void CargarListaEstadoProgramacionHoras(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSelEstadoProgramacionHoras = prcClasesGenerales.CargarListaEstadoProgramacionHoras(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaEstadoProgramacionHoras = DataSourceASelectList(lsSelEstadoProgramacionHoras.DataSource);
            }
        }

        /// <summary> Convierte un objeto de tipo DataSource a un objeto de tipo SelectListItem que se usa en las listas desplegables</summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarNuevo = false)
        {
            // Converts a DataTable into dropdown items, reading each row's "Codigo" column as the
            // value and "Descripcion" as the text; a table without those columns throws
            // ArgumentException.
            List<SelectListItem> lstSelListItem = new List<SelectListItem>();

            // The optional "<Nuevo>" entry has an empty value and always comes first; with two
            // rows and agregarNuevo true the result has three items.
            if (agregarNuevo)
                lstSelListItem.Add(new SelectListItem { Value = "", Text = "<Nuevo>" });

            // A null or empty table yields an empty list, or just the "<Nuevo>" item when it was
            // requested.
            if (dataSource != null)
                if (dataSource.Rows.Count > 0)
                    for (int i = 0; i < dataSource.Rows.Count; i++)
                    {
                        SelectListItem sli = new SelectListItem();
                        // DBNull cells turn into empty strings through ToString rather than
                        // throwing.
                        sli.Value = dataSource.Rows[i]["Codigo"].ToString();                        
                        sli.Text = dataSource.Rows[i]["Descripcion"].ToString();
                        lstSelListItem.Add(sli);
                    }
            return lstSelListItem;
        }
        #endregion
    }
}
