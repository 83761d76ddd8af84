using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.EL.Areas.Gestion.Controllers;
using EvbeLio.EL.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http.Cors;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Gestion.Controllers
{
    /// <summary>
    /// Controller for the hours-programming detail screens, built on HGBaseController. It uses
    /// Motor for data access, for configuration reads and for the signed-in certificate user. It
    /// reports problems either through Mensajes and MostrarMensajes for rendered views or through
    /// JSON for AJAX-style posts. Between calls it keeps no state of its own beyond the
    /// CodFuncionalidad field, what it reads from Session and the TempData entry written by the
    /// employee search box.
    /// </summary>
    public class ProgramacionHorasDetController : HGBaseController
    {
        #region DETALLE PROGRAMACION
        /// <summary>
        /// Functionality code passed to GuardarDocumentos when execution documents are stored, and
        /// exposed to the MiProgramacionHoras result view as ViewBag.CodFuncionalidad. It is an
        /// instance field, so every controller instance carries the same value.
        /// </summary>
        decimal CodFuncionalidad = 63;
        /// <summary>
        /// Toma el valor del CodEmpleado que ingresa al sistema
        /// </summary>
        private string sCodEmpledoResponsable { get { return Session["Usuario"] == null ? string.Empty : Session["Usuario"].ToString(); } }
        #region INDIVUDUAL

        /// <summary>
        /// Renders the main detail screen for programming id. It fills four ViewBag select lists,
        /// loads the programming view, sets its CODEMPLEADO to the query value, adds the
        /// responsible employee's description and resolves the rector dependency from the
        /// certificate user. Any exception is shown through MostrarMensajes and the view still
        /// renders with the model as it stood at that moment. That is a fresh empty model if the
        /// failure came before SeleccionarVista returned, otherwise the loaded one.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(int id, decimal? CodEmpleado)
        {
            ProgramacionHorasFiltro model = new ProgramacionHorasFiltro();
            try
            {
                // The condition "OPCIONES IN (1,4)" is passed as text to the dependency-type
                // loader. Each loader receives true as its first flag and writes its own ViewBag
                // select list.
                CargarListaDependenciaTipo("OPCIONES IN (1,4)", true, false, false);
                CargarListaCargoTipo(true, false, false);
                CargarListaAreaEducativa(true, false, false);
                CargarListaAreaEducativaTecnica(true, false, false);
                using (var prc = new ProgramacionHorasPrc(Motor))
                {
                    // SeleccionarVista replaces the model built above, so CODEMPLEADO has to be
                    // assigned after this call or it would be lost.
                    model = prc.SeleccionarVista(new ProgramacionHorasFiltro { CODPROGRAMACION = id });
                    model.CODEMPLEADO = CodEmpleado;
                    //Obtener descripcion empleado
                    BuscarDescripcionEmpleado bde = new BuscarDescripcionEmpleado(this.Motor);
                    // The description is looked up for the programming's responsible employee, not
                    // for the CodEmpleado argument.
                    model.EMPLEADORESPONSABLE = bde.Empleado(Convert.ToDecimal(model.CODEMPLEADORESPONSABLE));
                    // decimal.Parse throws FormatException if the certificate user is not numeric.
                    // The catch below then shows the error, and the view renders with the model
                    // loaded but without CODDEPENDENCIARESPONSABLE.
                    model.CODDEPENDENCIARESPONSABLE = prc.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));
                }

                // Formato 1 produces single-letter month labels (E, F, M, ...).
                List<Meses> meses = this.CargarMeses(1);

                ViewBag.Meses = meses;
                //Configuración 
                ViewBag.Reprogramacion = this.Motor.LeerConfiguracion(6895, "N").ToString();
            }
            catch (Exception e)
            {

                MostrarMensajes(e);
            }
            return View(model);
        }
        /// <summary>
        /// Creates hour detail rows for one employee and answers JSON. It resolves the rector
        /// dependency of the certificate user, then compares the employee's cargo tipo first with
        /// the configured administrative code and then with the teaching code, and runs the
        /// matching insert. Teaching inserts also receive the rector dependency and the cargo tipo.
        /// An employee matching neither code raises ApplicationException, answered with condition
        /// "warning"; any other failure gets "danger". The observation is stored only after a
        /// successful hour insert.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(ProgramacionHorasDetFiltro detalleprogramacion)
        {
            try
            {
                // The rector dependency depends on the certificate user, not on the posted
                // employee. A non-numeric user makes decimal.Parse throw FormatException, which
                // reaches the generic catch.
                using (ProgramacionHorasPrc prcprogramacionhoras = new ProgramacionHorasPrc(this.Motor))
                {
                    string sCodDependenciaRector = prcprogramacionhoras.ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));

                    using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                    {
                        // Both codes default to "0" and are compared as strings through
                        // ValidarCargoTipo. The administrative check runs first, so an employee
                        // whose cargo tipo satisfies both checks is handled as administrative.
                        string CodCargoTipoAdministrativo = Motor.LeerConfiguracion(6489, "0").ToString();
                        string CodCargoTipoDocente = Motor.LeerConfiguracion(6490, "0").ToString();

                        // The employee record supplies CODCARGOTIPO. Convert.ToString turns a null
                        // value into an empty string before it is compared.
                        EmpleadoVinculacionDetFiltro emp = prcprogramacionhoras.SeleccionarEmpleado(new EmpleadoVinculacionDetFiltro { CODEMPLEADO = detalleprogramacion.CODEMPLEADO });
                        if (prc.ValidarCargoTipo(CodCargoTipoAdministrativo, Convert.ToString(emp.CODCARGOTIPO)))
                        {
                            prc.InsertarHorasAdministrativo(detalleprogramacion, false);
                        }
                        else if (prc.ValidarCargoTipo(CodCargoTipoDocente, Convert.ToString(emp.CODCARGOTIPO)))
                        {
                            prc.InsertarHorasDocente(detalleprogramacion, sCodDependenciaRector, Convert.ToString(emp.CODCARGOTIPO), false);
                        }
                        else { throw new ApplicationException("Cargo tipo del empleado no parametrizado."); }
                        // The observation is keyed by the posted CODPROGRAMACION and
                        // NUMVINCULACION. If either insert throws, this call is skipped.
                        prc.InsertarObservacion(detalleprogramacion.CODPROGRAMACION, detalleprogramacion.NUMVINCULACION, detalleprogramacion.OBSERVACION);
                        return Json(new { success = "1", responseText = "Programacion de horas creada correctamente.", condition = "success" }, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // The error text comes from UtilHGPrc.EventoCatch with module "PP" and the route
                // label "ProgramacionHorasDet/Eliminar", the same label the delete actions pass.
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar"), condition = "warning" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar"), condition = "danger" }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Deletes one detail row identified by CODPROGRAMACION and CODPROGRAMACIONDET. A true
        /// result from Eliminar yields success "1". A false result leaves the using block and
        /// returns the warning response with success "0". Exceptions are split as in Crear:
        /// ApplicationException is answered as "warning", anything else as "danger".
        /// </summary>
        [HttpPost]
        public ActionResult EliminarProgramacionDet(ProgramacionHorasDetFiltro Modelo)
        {
            try
            {
                using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    if (prc.Eliminar(new ProgramacionHorasDet_MPP { CODPROGRAMACION = Modelo.CODPROGRAMACION, CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET }))
                        return Json(new { success = "1", responseText = "Detalle de programación eliminado correctamente.", condition = "success" }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { success = "0", responseText = "No fue posible eliminar el detalle de programación.", condition = "warning" }, JsonRequestBehavior.AllowGet);

            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar"), condition = "warning" }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar"), condition = "danger" }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Removes the detail rows of one employee in a programming. The rows are keyed by
        /// CODPROGRAMACION, NUMVINCULACION and VINCULACIONDET rather than by a single detail code.
        /// Besides the JSON, it queues a message through Mensajes and MostrarMensajes. The success
        /// JSON carries no responseText, and every exception type is handled in the same catch.
        /// </summary>
        [HttpPost]
        public ActionResult EliminarEmpleadoProgramacionDet(ProgramacionHorasDetFiltro Modelo)
        {
            try
            {
                using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    if (prc.EliminarEmpleadoProgramacionDet(new ProgramacionHorasDet_MPP { CODPROGRAMACION = Modelo.CODPROGRAMACION, NUMVINCULACION = Modelo.NUMVINCULACION, VINCULACIONDET = Modelo.VINCULACIONDET }))
                    {
                        Mensajes.Agregar("Los registros se eliminaron correctamente.", null, ExcepcionTipo.Alerta);
                        this.MostrarMensajes(this.Mensajes);
                        return Json(new { success = "1" }, JsonRequestBehavior.AllowGet);
                    }

                }
                return Json(new { success = "0", responseText = "No fue posible eliminar los detalles de programación." }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // EventoCatch is called once for the queued message and again for the JSON text,
                // both times with the same module and route label.
                this.Mensajes.Agregar(UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar"), null, ExcepcionTipo.Excepcion);
                this.MostrarMensajes(this.Mensajes);
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHorasDet/Eliminar") }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the _datosEmpleado partial for CodEmpleado. SeleccionarEmpleado replaces the
        /// filter object with the employee record. If that call throws, the partial receives the
        /// filter object holding only CODEMPLEADO.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarDatosEmpleado(decimal CodEmpleado)
        {
            EmpleadoVinculacionDetFiltro DatosEmpleado = new EmpleadoVinculacionDetFiltro();
            try
            {
                using (var prcprogramacionhoras = new ProgramacionHorasPrc(this.Motor))
                {
                    DatosEmpleado.CODEMPLEADO = CodEmpleado;
                    DatosEmpleado = prcprogramacionhoras.SeleccionarEmpleado(DatosEmpleado);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }


            return PartialView("_datosEmpleado", DatosEmpleado);
        }
        /// <summary>
        /// Builds the hour-type partial for one employee in a programming. It loads the employee
        /// (vinculación, cargo tipo, esquema), the parent programming and the saved observation,
        /// then branches on cargo tipo. Administrative employees get the administrative subtypes.
        /// Teaching employees get the hour-bag distribution of CodDependencia for the programming's
        /// FECHAINI and the employee's esquema. Both get the grouped hours already assigned.
        /// Everything reaches the view through ViewBag, and the partial is rendered even after an
        /// exception, keeping only the ViewBag entries set before the failure.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarTipoHoras(decimal CodProgramacion, string CodDependencia, decimal CodEmpleado)
        {
            ProgramacionHorasFiltro modelPadre = new ProgramacionHorasFiltro();
            // The lists start empty so that the branch not taken still gives the view an empty
            // list. For example, ViewBag.SubtiposAdmin is an empty list for a teaching employee.
            List<DistribucionBolsaHoras_VPP> distribucionbolsahoras = new List<DistribucionBolsaHoras_VPP>();
            List<SubTipoHoraProgramacion_MVPP> subtiposhoraadmin = new List<SubTipoHoraProgramacion_MVPP>();
            EmpleadoVinculacionDetFiltro DatosEmpleado = new EmpleadoVinculacionDetFiltro();
            List<ProgramacionHorasDetFiltro> DistribucionHorasEmpelado = new List<ProgramacionHorasDetFiltro>();
            string observacion = "";
            try
            {
                //Configuración 
                string CodCargoTipoAdministrativo = Motor.LeerConfiguracion(6489, "0").ToString();
                string CodCargoTipoDocente = Motor.LeerConfiguracion(6490, "0").ToString();

                // Formato 0 gives full month names here, unlike the single letters used by Filtro.
                List<Meses> meses = this.CargarMeses(0);

                modelPadre.CODPROGRAMACION = CodProgramacion;

                using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                {
                    DatosEmpleado.CODEMPLEADO = CodEmpleado;
                    DatosEmpleado = prcProgramacionHoras.SeleccionarEmpleado(DatosEmpleado);
                    // Seleccionar replaces modelPadre. Its FECHAINI is needed later for the
                    // teaching distribution.
                    modelPadre = prcProgramacionHoras.Seleccionar(modelPadre);
                }

                using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    // The observation is keyed by the employee's NUMVINCULACION, so
                    // SeleccionarEmpleado must run before this call.
                    observacion = prc.ObtenerObservacion(CodProgramacion, DatosEmpleado.NUMVINCULACION);
                }

                ViewBag.CodProgramacion = CodProgramacion;
                ViewBag.Programacion = modelPadre;
                ViewBag.Meses = meses;
                ViewBag.DatosEmpleado = DatosEmpleado;
                ViewBag.Observaciones = observacion;
                using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    // Same order as in Crear: the administrative code is tested before the
                    // teaching code.
                    if (prc.ValidarCargoTipo(CodCargoTipoAdministrativo, Convert.ToString(DatosEmpleado.CODCARGOTIPO)))
                    {
                        subtiposhoraadmin = prc.SubtiposHoraAdministrativo();
                        DistribucionHorasEmpelado = prc.FiltroAgrupadoHoras(new ProgramacionHorasDet_MPP { CODPROGRAMACION = CodProgramacion, NUMVINCULACION = DatosEmpleado.NUMVINCULACION, VINCULACIONDET = DatosEmpleado.VINCULACIONDET });
                        ViewBag.EsAdministrativo = 1;
                    }
                    else if (prc.ValidarCargoTipo(CodCargoTipoDocente, Convert.ToString(DatosEmpleado.CODCARGOTIPO)))
                    {
                        using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                        {
                            // FECHAINI is turned into text and parsed back with DateTime.Parse
                            // under the current culture. DateTime.Parse throws FormatException if
                            // that text is empty.
                            distribucionbolsahoras = prcProgramacionHoras.SeleccionarListaDistribucion(CodDependencia, DateTime.Parse(modelPadre.FECHAINI.ToString()), DatosEmpleado.CODESQUEMA);
                            DistribucionHorasEmpelado = prc.FiltroAgrupadoHoras(new ProgramacionHorasDet_MPP { CODPROGRAMACION = CodProgramacion, NUMVINCULACION = DatosEmpleado.NUMVINCULACION, VINCULACIONDET = DatosEmpleado.VINCULACIONDET });
                        }
                        ViewBag.EsDocente = 1;
                    }
                    else
                    {
                        // Throwing here skips the ViewBag assignments below. The partial then
                        // renders with the values set earlier and the error message from the
                        // catch.
                        throw new ApplicationException("Cargo Tipo del empleado no identificado.");
                    }

                    ViewBag.DistribucionHorasEmpleado = DistribucionHorasEmpelado;
                    ViewBag.SubtiposAdmin = subtiposhoraadmin;
                    ViewBag.ListaDistribucionHoras = distribucionbolsahoras;
                    using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                    {
                        // TienePermisos starts true and is set to false only when the certificate
                        // user neither holds a programming cargo nor leads a work team. In that
                        // case the ApplicationException raised next is caught and shown through
                        // MostrarMensajes, while the hour data already placed in ViewBag still
                        // reaches the partial.
                        bool TienePermisos = prcProgramacionHoras.ValidarCargoProgramacion(Motor.Certificado.Usuario);
                        bool EsJefeEquipoTrabajo = prcProgramacionHoras.EsJefeEquipoTrabajo(Motor.Certificado.Usuario);
                        ViewBag.TienePermisos = true;
                        if (!TienePermisos && !EsJefeEquipoTrabajo)
                        {
                            ViewBag.TienePermisos = false;
                            throw new ApplicationException("El usuario no cuenta con permisos para programación de horas.");
                        }

                    }


                }
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return PartialView("_datosSubTipoHoras");
        }

        #endregion
        #region CONSULTAR PROGRAMACION
        /// <summary>
        /// Lists the employee summary of programming id through ListaResumen, with single-letter
        /// month headers. The POST overload below narrows the same list with a posted filter.
        /// </summary>
        [HttpGet]
        public ActionResult VerDetalleProgramacion(int id)
        {
            List<EmpleadoDetalle> model = new List<EmpleadoDetalle>();
            try
            {
                using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    model = prc.ListaResumen(new ProgramacionHorasDetFiltro { CODPROGRAMACION = id });
                }

                List<Meses> meses = this.CargarMeses(1);

                ViewBag.Meses = meses;
                ViewBag.CodProgramacion = id;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(model);
        }
        /// <summary>
        /// Filtered summary. When CODEMPLEADO is positive, the employee's NUMVINCULACION and
        /// VINCULACIONDET are looked up and written into the filter before ListaResumen runs. With
        /// zero or a negative value, the posted vinculación fields are used unchanged.
        /// CodProgramacion and CodEmpleado are echoed to ViewBag.
        /// </summary>
        [HttpPost]
        public ActionResult VerDetalleProgramacion(ProgramacionHorasDetFiltro Modelo)
        {
            List<EmpleadoDetalle> model = new List<EmpleadoDetalle>();
            EmpleadoVinculacionDetFiltro DatosEmpleado = new EmpleadoVinculacionDetFiltro();
            try
            {
                if (Modelo.CODEMPLEADO > 0)
                {
                    DatosEmpleado.CODEMPLEADO = Modelo.CODEMPLEADO;
                    using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                    {
                        DatosEmpleado = prcProgramacionHoras.SeleccionarEmpleado(DatosEmpleado);
                        Modelo.NUMVINCULACION = DatosEmpleado.NUMVINCULACION;
                        Modelo.VINCULACIONDET = DatosEmpleado.VINCULACIONDET;
                    }
                }
                using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    model = prc.ListaResumen(Modelo);
                }

                List<Meses> meses = this.CargarMeses(1);

                ViewBag.Meses = meses;
                ViewBag.CodProgramacion = Modelo.CODPROGRAMACION;
                ViewBag.CodEmpleado = Modelo.CODEMPLEADO;
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(model);
        }
        #endregion
        #region MI PROGRAMACIÓN
        /// <summary>
        /// Opens the signed-in user's own programming screen. The employee code comes from
        /// Session["Usuario"] and fills both CODEMPLEADORESPONSABLE and CODEMPLEADO, and the
        /// description lookup runs for that code. On any exception, MostrarMensajes shows it and
        /// the view renders with the model as far as it was filled.
        /// </summary>
        [HttpGet]
        public ActionResult MiProgramacionHoras()
        {
            ProgramacionHorasFiltro model = new ProgramacionHorasFiltro();
            try
            {
                // A missing or blank session value maps to 0 instead of throwing. A non-blank,
                // non-numeric value still throws FormatException and lands in the catch.
                decimal CodEmpleado = (!string.IsNullOrWhiteSpace(sCodEmpledoResponsable)) ? decimal.Parse(sCodEmpledoResponsable) : decimal.Zero;
                model.CODEMPLEADORESPONSABLE = CodEmpleado;
                //Obtener descripcion empleado
                BuscarDescripcionEmpleado bde = new BuscarDescripcionEmpleado(this.Motor);
                string empleado = bde.Empleado(Convert.ToDecimal(CodEmpleado));
                model.EMPLEADORESPONSABLE = empleado;

                model.CODEMPLEADO = CodEmpleado;
                using (HorarioNormativoPrc prcHorarioNormativo = new HorarioNormativoPrc(Motor))
                {
                    // CargarTiempo(24) and CargarTiempo(60) produce the hour and minute option
                    // lists kept in ViewBag.Hora and ViewBag.Min.
                    ViewBag.Hora = prcHorarioNormativo.CargarTiempo(24);
                    ViewBag.Min = prcHorarioNormativo.CargarTiempo(60);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(model);
        }
        /// <summary>
        /// Returns the user's programmed hours as the _datosMiProgramacionHoras partial. The posted
        /// CODEMPLEADO is replaced by the session user (0 when absent) before filtering, so only
        /// that value reaches FiltrarVista. The state filter 6 and both boolean flags are fixed
        /// here.
        /// </summary>
        [HttpPost]
        public ActionResult MiProgramacionHorasResultado(ProgramacionHorasDetFiltro Modelo)
        {
            List<ProgramacionHorasDet_VPP> model = new List<ProgramacionHorasDet_VPP>();
            try
            {
                Modelo.CODEMPLEADO = (!string.IsNullOrWhiteSpace(sCodEmpledoResponsable)) ? decimal.Parse(sCodEmpledoResponsable) : decimal.Zero;
                using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    model = (prc.FiltrarVista(new ProgramacionHorasDet_VPP { CODEMPLEADO = Modelo.CODEMPLEADO, CODESTADOPROGRAMACIONHORAS = 6 }, true, true));
                }

                ViewBag.CodProgramacion = Modelo.CODPROGRAMACION;
                ViewBag.CodEmpleado = Modelo.CODEMPLEADO;
                ViewBag.CodFuncionalidad = CodFuncionalidad;
                // Stores the HTML entity for a double quote as text in ViewBag.Referencia.
                ViewBag.Referencia = "&quot;";
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are queued as validation messages; other
                // exceptions use the MostrarMensajes overload that takes the exception. Either way
                // the partial renders, with an empty list if FiltrarVista failed.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_datosMiProgramacionHoras", model);
        }
        #endregion

        #region EJECUCIÓN

        /// <summary>
        /// Turns the uploaded files of the current request into DatoDigitalItem entries, skipping
        /// files whose ContentLength is 0. Each form key is expected as
        /// "ddf-&lt;code&gt;-&lt;type&gt;". Every "ddf-" is removed and the rest is split on '-',
        /// so key "ddf-12-3" gives CodDatoDigital 12 and CodTipoDatoDigital 3. A key with fewer
        /// than two parts throws IndexOutOfRangeException, and a non-numeric part throws
        /// FormatException. Archivo is set to the file's InputStream itself; no bytes are read
        /// here.
        /// </summary>
        public List<DatoDigitalItem> ObtenerDatoDigitalLista()
        {
            var files = Request.Files;
            List<DatoDigitalItem> ListaDato = new List<DatoDigitalItem>();
            string localName;
            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFileBase file = files[i];

                if (file.ContentLength > 0)
                {
                    // Browser names are compared in upper case. For Internet Explorer the FileName
                    // is split on '\\' and the last segment is kept, so "C:\docs\acta.pdf" becomes
                    // "acta.pdf". Other browsers' FileName is used as is.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] testfiles = file.FileName.Split(new char[] { '\\' });
                        localName = testfiles[testfiles.Length - 1];
                    }
                    else
                    {
                        localName = file.FileName;
                    }
                    // Keys and files are paired by the same index i, taking the key at position i
                    // as belonging to the file at position i.
                    string[] Clave = Request.Files.Keys[i].Replace("ddf-", "").Split('-');
                    ListaDato.Add(new DatoDigitalItem
                    {
                        CodDatoDigital = Convert.ToDecimal(Clave[0]),
                        CodTipoDatoDigital = Convert.ToDecimal(Clave[1]),
                        Nombre = localName,
                        Archivo = file.InputStream
                    });
                }
            }
            return ListaDato;
        }
        /// <summary>
        /// Marks one detail row as pending execution. The stored detail is loaded first, and
        /// AceptarHoras receives the NUMVINCULACION and VINCULACIONDET of that stored row rather
        /// than those of the posted model. CONFIRMACIONREGISTRO is fixed to "M". A false result
        /// gives success "0" with a generic text. ApplicationException messages are returned
        /// verbatim, and other errors go through EventoCatch.
        /// </summary>
        [HttpPost]
        public ActionResult Ejecutar(ProgramacionHorasDetFiltro Modelo)
        {
            try
            {
                ProgramacionHorasDet_VPP programaciondetalle = new ProgramacionHorasDet_VPP();
                using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    programaciondetalle = prc.SeleccionarVista(Modelo);
                }
                using (ProgramacionHorasPrc prcprogramacionhoras = new ProgramacionHorasPrc(this.Motor))
                {
                    if (prcprogramacionhoras.AceptarHoras(new ProgramacionHorasDetFiltro
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION,
                        CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                        CONFIRMACIONREGISTRO = "M",
                        NUMVINCULACION = programaciondetalle.NUMVINCULACION,
                        VINCULACIONDET = programaciondetalle.VINCULACIONDET
                    }))
                        return Json(new { success = "1", responseText = "Las horas seleccionadas fueron marcadas como pendientes por ejecutar correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { success = "0", responseText = "No fue posible realizar la acción seleccionada." }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the execution-confirmation partial for one detail row. The stored
        /// CODESTADOEJECUCIONHORA is overwritten with the requested state, so the partial receives
        /// the state being confirmed rather than the current one. There is no catch, so a failure
        /// in SeleccionarVista propagates out of the action.
        /// </summary>
        [HttpGet]
        public ActionResult Ejecucion(ProgramacionHorasDetFiltro Modelo)
        {
            ProgramacionHorasDet_VPP programaciondetalle = new ProgramacionHorasDet_VPP();
            using (var prc = new ProgramacionHorasDetPrc(this.Motor))
            {
                programaciondetalle = prc.SeleccionarVista(Modelo);
                programaciondetalle.CODESTADOEJECUCIONHORA = Modelo.CODESTADOEJECUCIONHORA;
            }
            return PartialView("_ValidarAccionEjecucion", programaciondetalle);
        }

        /// <summary>
        /// Renders the document-upload partial for execution. The stored execution observation is
        /// given both as ViewBag.Obs and as the model, along with the three keys of the row.
        /// decimal.Parse of the session user throws FormatException when the session holds no user,
        /// and this action has no catch.
        /// </summary>
        [HttpGet]
        public ActionResult EjecucionCargueDocumental(ProgramacionHorasDetFiltro Modelo)
        {
            string observacion = string.Empty;
            using (ProgramacionHorasDetPrc prcProgramacionHorasDet = new ProgramacionHorasDetPrc(this.Motor))
            {
                observacion = prcProgramacionHorasDet.SeleccionarObservacionEjecucion(Modelo, decimal.Parse(sCodEmpledoResponsable));
                ViewBag.Obs = observacion;
                ViewBag.CodProgramacion = Modelo.CODPROGRAMACION;
                ViewBag.CodProgramacionDet = Modelo.CODPROGRAMACIONDET;
                ViewBag.NumVinculacion = Modelo.NUMVINCULACION;
            }
            return PartialView("_CargarDocumentosEjecucion", (object)observacion);
        }

        /// <summary>
        /// Bulk finalization. SeleccionarObtejosFinalizar receives three parallel arrays
        /// (vinculaciones, programaciones and detalles) and returns the rows to process. Each row
        /// goes through three calls in order: novelty insertion, EjecutarFinalizacionMasiva with
        /// state 5 and confirmation "M", and FinalizacionMasivaEjecucion. The totals are compared
        /// only after every row has been processed, so the finished-hours sums include the whole
        /// batch. An exception stops the loop and returns an error, with the calls for earlier rows
        /// already made.
        /// </summary>
        [HttpPost]
        public ActionResult EjecucionFinalizacion(ProgramacionHorasFiltroEjecucion Modelo)
        {
            decimal TotalidadHoras = 0;
            decimal TotalidadHorasFinalizadas = 0;
            try
            {
                List<ProgramacionHorasDet_VPP> lstprogramacionhorasdet = new List<ProgramacionHorasDet_VPP>();
                using (var prcprogramacionhorasdet = new ProgramacionHorasDetPrc(this.Motor))
                {
                    lstprogramacionhorasdet = prcprogramacionhorasdet.SeleccionarObtejosFinalizar(Modelo.NUMVINCULACIONES, Modelo.CODPROGRAMACIONES, Modelo.CODPROGRAMACIONESDET);
                    foreach (var item in lstprogramacionhorasdet)
                    {
                        using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                        {
                            // Novelty insertion uses a fresh ProgramacionHorasDetPrc per row,
                            // separate from prcprogramacionhorasdet, which handles the other
                            // calls.
                            prc.EjecutarProcesoInsercionNovedad(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = item.CODPROGRAMACION,
                                CODPROGRAMACIONDET = item.CODPROGRAMACIONDET
                            });
                        }
                        prcprogramacionhorasdet.EjecutarFinalizacionMasiva(new ProgramacionHorasDet_MPP
                        {
                            CODPROGRAMACION = item.CODPROGRAMACION,
                            CODPROGRAMACIONDET = item.CODPROGRAMACIONDET,
                            CONFIRMACIONREGISTRO = "M",
                            CODESTADOEJECUCIONHORA = 5, //FINALIZADO
                            NUMVINCULACION = item.NUMVINCULACION,
                            VINCULACIONDET = item.VINCULACIONDET
                        });

                        prcprogramacionhorasdet.FinalizacionMasivaEjecucion(new ProgramacionHorasDet_MPP
                        {
                            CODPROGRAMACION = item.CODPROGRAMACION,
                            CODPROGRAMACIONDET = item.CODPROGRAMACIONDET,
                            NUMVINCULACION = item.NUMVINCULACION
                        });
                    }
                    // The anonymous projection compares by value, so Distinct keeps one entry per
                    // (programación, detalle, vinculación) triple. For example, three rows sharing
                    // the triple (10, 2, 7) cause a single totals check.
                    foreach (var item in lstprogramacionhorasdet.Select(x => new
                    {
                        x.CODPROGRAMACION,
                        x.CODPROGRAMACIONDET,
                        x.NUMVINCULACION
                    }).Distinct())
                    {
                        TotalidadHoras = prcprogramacionhorasdet.ObtenerTotalidadHoras(new ProgramacionHorasDet_MPP
                        {
                            CODPROGRAMACION = item.CODPROGRAMACION,
                            CODPROGRAMACIONDET = item.CODPROGRAMACIONDET,
                            NUMVINCULACION = item.NUMVINCULACION
                        });
                        TotalidadHorasFinalizadas = prcprogramacionhorasdet.ObtenerTotalidadHorasFinalizadas(new ProgramacionHorasDet_MPP
                        {
                            CODPROGRAMACION = item.CODPROGRAMACION,
                            CODPROGRAMACIONDET = item.CODPROGRAMACIONDET,
                            NUMVINCULACION = item.NUMVINCULACION
                        });
                        // decimal equality compares values, so 40.0 equals 40. When the totals
                        // match, the parent programming is loaded through SeleccionarVistaProceso
                        // and closed with FinalizarxTotalidadHoras; 40 against 38 leaves it open.
                        if (TotalidadHoras.Equals(TotalidadHorasFinalizadas))
                        {
                            using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                            {
                                ProgramacionHorasFiltro ModeloProceso = new ProgramacionHorasFiltro();
                                // SeleccionarVistaProceso replaces the empty filter object created
                                // just above.
                                ModeloProceso = prcProgramacionHoras.SeleccionarVistaProceso(item.CODPROGRAMACION);
                                prcProgramacionHoras.FinalizarxTotalidadHoras(ModeloProceso);
                            }
                        }
                    }
                    return Json(new { success = "1", responseText = "Los registros seleccionados se marcaron como finalizados correctamente." }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Finalizes a single detail row. Novelty insertion runs first and unconditionally, and
        /// EjecutarFinalizacionHorasIndividual then decides the outcome. Only when it returns true
        /// do the execution finalization, the totals comparison and, on equal totals, the closing
        /// of the parent programming take place. A false result yields success "0", although the
        /// novelty call has already been made.
        /// </summary>
        [HttpPost]
        public ActionResult EjecucionFinalizacionIndividual(ProgramacionHorasFiltroEjecucion Modelo)
        {
            decimal TotalidadHoras = 0;
            decimal TotalidadHorasFinalizadas = 0;
            try
            {
                using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                {
                    using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                    {
                        prc.EjecutarProcesoInsercionNovedad(new ProgramacionHorasDet_MPP
                        {
                            CODPROGRAMACION = Modelo.CODPROGRAMACION,
                            CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET
                        });
                    }
                    // No NUMVINCULACION is passed to this call; the later calls take it from the
                    // posted model.
                    if (prcProgramacionHoras.EjecutarFinalizacionHorasIndividual(new ProgramacionHorasDetFiltro
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION,
                        CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                        CONFIRMACIONREGISTRO = "M"
                    }))
                    {
                        using (ProgramacionHorasDetPrc prcProgramacionHorasDet = new ProgramacionHorasDetPrc(this.Motor))
                        {
                            prcProgramacionHorasDet.FinalizacionMasivaEjecucion(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                NUMVINCULACION = Modelo.NUMVINCULACION
                            });
                        }
                        using (ProgramacionHorasDetPrc prcProgramacionHorasDet = new ProgramacionHorasDetPrc(this.Motor))
                        {
                            TotalidadHoras = prcProgramacionHorasDet.ObtenerTotalidadHoras(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                NUMVINCULACION = Modelo.NUMVINCULACION
                            });
                            TotalidadHorasFinalizadas = prcProgramacionHorasDet.ObtenerTotalidadHorasFinalizadas(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                NUMVINCULACION = Modelo.NUMVINCULACION
                            });
                            // Equal totals close the whole programming, for example 40 programmed
                            // hours and 40 finalized hours. Unequal totals leave it open without
                            // any message.
                            if (TotalidadHoras.Equals(TotalidadHorasFinalizadas))
                            {
                                ProgramacionHorasFiltro ModeloProceso = new ProgramacionHorasFiltro();
                                ModeloProceso = prcProgramacionHoras.SeleccionarVistaProceso(Modelo.CODPROGRAMACION);
                                prcProgramacionHoras.FinalizarxTotalidadHoras(ModeloProceso);
                            }
                        }

                        return Json(new { success = "1", responseText = "Los registros seleccionados se marcaron como finalizados correctamente." }, JsonRequestBehavior.AllowGet);
                    }
                }
                return Json(new { success = "0", responseText = "No fue posible realizar la acción seleccionada." }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Confirms execution of one detail row with supporting documents. Uploaded files are
        /// collected from the request and stored through GuardarDocumentos, awaited, tagged with
        /// CodFuncionalidad, the employee, the programación and the detalle. The detail row is then
        /// reloaded, and EjecutarConfirmacionHoras records the observation with confirmation "M".
        /// On success, total hours are compared with executed hours, and equal values mark the
        /// parent programming through EjecutarxTotalidadHoras. The documents are stored before the
        /// confirmation call runs.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> EjecucionConfirmar(ProgHorasEjecutadas_MPP Modelo)
        {
            try
            {
                ProgramacionHorasDet_VPP programaciondetalle = new ProgramacionHorasDet_VPP();
                List<DatoDigitalItem> ListaDato = ObtenerDatoDigitalLista();

                using (ProgramacionHorasDetPrc prcProgramacionHorasDet = new ProgramacionHorasDetPrc(this.Motor))
                {
                    await prcProgramacionHorasDet.GuardarDocumentos(CodFuncionalidad, ListaDato, Modelo.CODEMPLEADO, Modelo.CODPROGRAMACION, Modelo.CODPROGRAMACIONDET);
                    // Reloaded after the documents are stored to obtain the NUMVINCULACION and
                    // VINCULACIONDET of the stored row.
                    programaciondetalle = prcProgramacionHorasDet.SeleccionarVista(new ProgramacionHorasDetFiltro { CODPROGRAMACION = Modelo.CODPROGRAMACION, CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET });
                }
                using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
                {
                    if (prcProgramacionHoras.EjecutarConfirmacionHoras(new ProgramacionHorasDetFiltro
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION,
                        CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                        OBSERVACION = Modelo.OBSERVACIONES,
                        CONFIRMACIONREGISTRO = "M",
                        NUMVINCULACION = programaciondetalle.NUMVINCULACION,
                        VINCULACIONDET = programaciondetalle.VINCULACIONDET
                    }))
                    {
                        // The confirmation uses the vinculación of the stored row, while both
                        // totals here use NUMVINCULACION from the posted model.
                        using (ProgramacionHorasDetPrc prcProgramacionHorasDet = new ProgramacionHorasDetPrc(this.Motor))
                        {
                            decimal TotalidadHoras = prcProgramacionHorasDet.ObtenerTotalidadHoras(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                NUMVINCULACION = Modelo.NUMVINCULACION
                            });
                            // ObtenerTotalidadHorasEjecutadas is used here, so the comparison is
                            // total hours against executed hours. Equality triggers
                            // EjecutarxTotalidadHoras rather than the finalization call.
                            decimal TotalidadHorasFinalizadas = prcProgramacionHorasDet.ObtenerTotalidadHorasEjecutadas(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                NUMVINCULACION = Modelo.NUMVINCULACION
                            });
                            if (TotalidadHoras.Equals(TotalidadHorasFinalizadas))
                            {
                                ProgramacionHorasFiltro ModeloProceso = new ProgramacionHorasFiltro();
                                ModeloProceso = prcProgramacionHoras.SeleccionarVistaProceso(Modelo.CODPROGRAMACION);
                                prcProgramacionHoras.EjecutarxTotalidadHoras(ModeloProceso);
                            }
                        }
                        return Json(new { success = "1", responseText = "Las horas seleccionadas fueron marcadas como ejecutadas correctamente." }, JsonRequestBehavior.AllowGet);
                    }
                    return Json(new { success = "0", responseText = "No fue posible realizar la acción seleccionada." }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException exAp)
            {
                return Json(new { success = "0", responseText = exAp.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
        #endregion

        #region RENDERIZAR VISTAS
        /// <summary>
        /// Renders the confirmation partial for partial, rejection or reprogramming actions. The
        /// loaded detail gets the requested state, the hour and minute option lists are added, and
        /// MsgAlerta is chosen. EsReprogramacion "S" gives the reprogramming warning. Otherwise
        /// state 3 gives the partial-hours warning and any other state the rejection warning. The
        /// string comparison is case-sensitive, so "s" counts as not reprogramming.
        /// </summary>
        [HttpGet]
        public ActionResult ValidarAccion(ProgramacionHorasDetFiltro Modelo, string EsReprogramacion = "N")
        {
            ProgramacionHorasDet_VPP programaciondetalle = new ProgramacionHorasDet_VPP();
            using (var prc = new ProgramacionHorasDetPrc(this.Motor))
            {
                programaciondetalle = prc.SeleccionarVista(Modelo);
                programaciondetalle.CODESTADOEJECUCIONHORA = Modelo.CODESTADOEJECUCIONHORA;
            }

            using (HorarioNormativoPrc prcHorarioNormativo = new HorarioNormativoPrc(Motor))
            {
                ViewBag.Hora = prcHorarioNormativo.CargarTiempo(24);
                ViewBag.Min = prcHorarioNormativo.CargarTiempo(60);
            }

            ViewBag.EsReprogramacion = EsReprogramacion;

            // Configuration flag read with default "N" and passed to the view as a string in
            // EsMensajeRechazo.
            ViewBag.EsMensajeRechazo = this.Motor.LeerConfiguracion(6893, "N").ToString();

            if (EsReprogramacion.Equals("S"))
            {
                ViewBag.MsgAlerta = "Se van a reprogramar las horas seleccionadas; este proceso es irreversible, ¿está seguro?";
            }
            else
            {
                if (Modelo.CODESTADOEJECUCIONHORA == 3) //PARCIAL
                {
                    ViewBag.MsgAlerta = "Se van a registrar horas parciales; este proceso es irreversible, ¿está seguro?";                            
                }
                else
                {
                    ViewBag.MsgAlerta = "Se van a marcar como rechazadas las horas seleccionadas; este proceso es irreversible, ¿está seguro?";
                }
            }

            return PartialView("_ValidarAccion", programaciondetalle);
        }
        /// <summary>
        /// Applies the action confirmed in ValidarAccion. EsReprogramacion "N" with state 3 records
        /// partial hours, "N" with state 1 rejects the hours, and "S" reprograms them. Any other
        /// combination, such as "N" with state 2 or a lowercase flag, falls through to the generic
        /// success "0" response. So does a false result from the called method.
        /// </summary>
        [HttpPost]
        public ActionResult ValidarAccionConfirmar(ProgramacionHorasDetFiltro Modelo, string EsReprogramacion = "N")
        {
            try
            {
                ProgramacionHorasDet_VPP programaciondetalle = new ProgramacionHorasDet_VPP();
                using (var prc = new ProgramacionHorasDetPrc(this.Motor))
                {
                    // The stored row supplies HORAS and HORASACEPTADAS, and for partial and
                    // rejection also the vinculación. Dates, times and the observation come from
                    // the posted model.
                    programaciondetalle = prc.SeleccionarVista(Modelo);
                }
                #region PARCIAL - RECHAZAR
                if (EsReprogramacion.Equals("N"))
                {
                    using (ProgramacionHorasPrc prcprogramacionhoras = new ProgramacionHorasPrc(Motor))
                    {
                        if (Modelo.CODESTADOEJECUCIONHORA == 3) //PARCIAL
                        {
                            // FECHAHORAINI and FECHAHORAFIN join the calendar date with the posted
                            // hour and minute, seconds 0. FECHAINICAL's day with HORAINI 14 and
                            // MININI 30 gives that day at 14:30:00. An hour above 23 or a minute
                            // above 59 makes the DateTime constructor throw
                            // ArgumentOutOfRangeException, which is answered through the generic
                            // catch.
                            if (prcprogramacionhoras.EjecutarParcial(new ProgramacionHorasDetFiltro
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                OBSERVACION = Modelo.OBSERVACION,
                                CONFIRMACIONREGISTRO = "M",
                                FECHAHORAINI = new DateTime(Modelo.FECHAINICAL.Year, Modelo.FECHAINICAL.Month, Modelo.FECHAINICAL.Day, (int)Modelo.HORAINI, (int)Modelo.MININI, 0),
                                FECHAHORAFIN = new DateTime(Modelo.FECHAFINCAL.Year, Modelo.FECHAFINCAL.Month, Modelo.FECHAFINCAL.Day, (int)Modelo.HORAFIN, (int)Modelo.MINFIN, 0),
                                NUMVINCULACION = programaciondetalle.NUMVINCULACION,
                                VINCULACIONDET = programaciondetalle.VINCULACIONDET,
                                HORAS = programaciondetalle.HORAS,
                                HORASACEPTADAS = programaciondetalle.HORASACEPTADAS,
                                HORAINI = Modelo.HORAINI,
                                MININI = Modelo.MININI,
                                HORAFIN = Modelo.HORAFIN,
                                MINFIN = Modelo.MINFIN,
                                FECHAINICAL = Modelo.FECHAINICAL,
                                FECHAFINCAL = Modelo.FECHAFINCAL
                            }))
                                return Json(new { success = "1", responseText = "Las horas seleccionadas fueron marcadas como parciales correctamente." }, JsonRequestBehavior.AllowGet);
                        }
                        else if (Modelo.CODESTADOEJECUCIONHORA == 1) //RECHAZADO
                        {
                            // Rejection sends only the keys, the observation, confirmation "M" and
                            // the stored vinculación; no dates or hours are passed.
                            if (prcprogramacionhoras.RechazarHoras(new ProgramacionHorasDetFiltro
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                                OBSERVACION = Modelo.OBSERVACION,
                                CONFIRMACIONREGISTRO = "M",
                                NUMVINCULACION = programaciondetalle.NUMVINCULACION,
                                VINCULACIONDET = programaciondetalle.VINCULACIONDET
                            }))
                                return Json(new { success = "1", responseText = "Las horas seleccionadas fueron marcadas como rechazadas correctamente." }, JsonRequestBehavior.AllowGet);
                        }
                    }
                }
                #endregion
                #region REPROGRAMAR
                else if (EsReprogramacion.Equals("S"))
                {
                    using (ProgramacionHorasPrc prcprogramacionhoras = new ProgramacionHorasPrc(Motor))
                    {
                        // Reprogramming takes NUMVINCULACION and VINCULACIONDET from the posted
                        // model, unlike the partial and rejection calls, and adds
                        // CODEMPLEADOREPROGRAMADO. CONFIRMACIONREGISTRO is not set in this call.
                        if (prcprogramacionhoras.ReprogramarHoras(new ProgramacionHorasDetFiltro
                        {
                            CODPROGRAMACION = Modelo.CODPROGRAMACION,
                            CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET,
                            OBSERVACION = Modelo.OBSERVACION,
                            FECHAHORAINI = new DateTime(Modelo.FECHAINICAL.Year, Modelo.FECHAINICAL.Month, Modelo.FECHAINICAL.Day, (int)Modelo.HORAINI, (int)Modelo.MININI, 0),
                            FECHAHORAFIN = new DateTime(Modelo.FECHAFINCAL.Year, Modelo.FECHAFINCAL.Month, Modelo.FECHAFINCAL.Day, (int)Modelo.HORAFIN, (int)Modelo.MINFIN, 0),
                            NUMVINCULACION = Modelo.NUMVINCULACION,
                            VINCULACIONDET = Modelo.VINCULACIONDET,
                            HORAS = programaciondetalle.HORAS,
                            HORASACEPTADAS = programaciondetalle.HORASACEPTADAS,
                            HORAINI = Modelo.HORAINI,
                            MININI = Modelo.MININI,
                            HORAFIN = Modelo.HORAFIN,
                            MINFIN = Modelo.MINFIN,
                            CODEMPLEADOREPROGRAMADO = Modelo.CODEMPLEADOREPROGRAMADO,
                            FECHAINICAL = Modelo.FECHAINICAL,
                            FECHAFINCAL = Modelo.FECHAFINCAL
                        }))
                            return Json(new { success = "1", responseText = "Las horas seleccionadas fueron reprogramadas correctamente." }, JsonRequestBehavior.AllowGet);
                    }
                }
                #endregion
                // Reached when no branch matched or when the called method returned false.
                return Json(new { success = "0", responseText = "No fue posible realizar la acción seleccionada." }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Sends the execution notice for the posted detail through NotificarResponsable, awaited,
        /// and maps its boolean result to success "1" or "0".
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> NotificarSuperior(ProgramacionHorasDet_VPP Modelo)
        {
            try
            {
                using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(Motor))
                {
                    bool Envio = await prcProgramacionHoras.NotificarResponsable(Modelo);
                    if (Envio)
                    {
                        return Json(new { success = "1", responseText = "La ejecucion se notificó correctamente." }, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(new { success = "0", responseText = "No fue posible notificar la ejecucion." }, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = "0", responseText = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { success = "0", responseText = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ProgramacionHoras/AprobarHoras") }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion


        #region BUSCAR TEXTBOX
        #region BUSCAR EMPLEADO
        /// <summary>
        /// Builds the employee search box partial. The condition starts as "1 = 1" so each optional
        /// filter can be appended as " AND ..." whether or not it is the first. Blank filters are
        /// skipped, and each value has its single quotes doubled before it is placed between
        /// quotes, so A'B becomes 'A''B'.
        /// </summary>
        public PartialViewResult BuscarEmpleadoProgramacionHoras(string CampoCodigo = "CodEmpleado", string CampoDescripcion = "Empleado", string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "Empleado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "", bool disabled = false, string CodDependencia = "", string CodCargoTipo = "", string CodCargo = "", string CodAreaEducativa = "", string CodAreaEducativaTecnica = "")
        {
            string condicion = "1 = 1";
            // The dependency filter is a prefix LIKE: "05" yields "1 = 1 AND CODDEPENDENCIA LIKE
            // '05%'", matching any code that starts with 05. The other filters require exact
            // equality.
            if (!string.IsNullOrWhiteSpace(CodDependencia)) condicion += string.Format(" AND CODDEPENDENCIA LIKE '{0}%'", CodDependencia.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(CodCargoTipo)) condicion += string.Format(" AND CODCARGOTIPO = '{0}'", CodCargoTipo.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(CodCargo)) condicion += string.Format(" AND CODCARGOEMPRESA = '{0}'", CodCargo.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(CodAreaEducativa)) condicion += string.Format(" AND CODAREAEDUCATIVA = '{0}'", CodAreaEducativa.Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(CodAreaEducativaTecnica)) condicion += string.Format(" AND CODAREAEDUCATIVATECNICA = '{0}'", CodAreaEducativaTecnica.Replace("'", "''"));

            // BuscarJs turns the condition and the two field names into the search script. The
            // remaining ViewBag values configure the shared "Buscar" partial, and NombreAccion
            // points at the description lookup action.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoVinculacionDet_VPPl(condicion, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            ViewBag.disabled = disabled;
            // With no employee code, the TempData entry keyed "Descripcion" plus CampoDescripcion,
            // for example "DescripcionEmpleado", is set to an empty string.
            if (string.IsNullOrWhiteSpace(CodEmpleado))
                TempData["Descripcion" + ViewBag.CampoDescripcion] = string.Empty;
            return PartialView("Buscar");
        }
        #endregion
        #region BUSCAR DEPENDENCIA
        /// <summary>
        /// Same pattern as the employee search, with one optional exact filter on
        /// CODDEPENDENCIATIPO. The description lookup action is BuscarDependenciaDescripcion, and
        /// TempData is not touched.
        /// </summary>
        public PartialViewResult BuscarDependenciaProgramacionHoras(string CampoCodigo = "CODDEPENDENCIA", string CampoDescripcion = "DEPENDENCIA", string CodDependencia = "", string Dependencia = "", string CampoEtiqueta = "Dependencia", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodDependenciaTipo = "")
        {
            string condicion = "1 = 1";
            if (!string.IsNullOrWhiteSpace(CodDependenciaTipo)) condicion += string.Format(" AND CODDEPENDENCIATIPO = '{0}'", CodDependenciaTipo.Replace("'", "''"));
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarDependencia_TEOIl(condicion, CampoCodigo, CampoDescripcion);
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
        #endregion
        #region BUSCAR CARGOS EMPRESA
        /// <summary>
        /// Cargo search box with one optional exact filter on CODCARGOTIPO, with quotes doubled as
        /// in the other searches. Its script comes from BuscarCargoEmpresaCargoTipo.
        /// </summary>
        public PartialViewResult BuscarCargoEmpresaProgramacionHoras(string CampoCodigo = "CodCargoEmpresa", string CampoDescripcion = "CargoEmpresa", string CodCargoEmpresa = "", string CargoEmpresa = "", string CampoEtiqueta = "Cargo", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string CodCargoTipo = "")
        {
            string condicion = "1 = 1";
            if (!string.IsNullOrWhiteSpace(CodCargoTipo)) condicion += string.Format(" AND CODCARGOTIPO = '{0}'", CodCargoTipo.Replace("'", "''"));
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscarCargoEmpresaCargoTipo(condicion, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCargoEmpresa;
            ViewBag.Descripcion = CargoEmpresa;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.NombreAccion = Url.Action("BuscarCargoEmpresaDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }
        #endregion
        
        #endregion

        #region COMBOS
        /// <summary>
        /// Returns the twelve months numbered 1 to 12, each with Cantidad 0. Formato 0 gives full
        /// Spanish names; any other value gives initials. The initials repeat (M for March and May,
        /// J for June and July, A for April and August), so Numero, not Nombre, identifies a month.
        /// </summary>
        private List<Meses> CargarMeses(int Formato = 0)
        {
            List<Meses> groups = new List<Meses>();
            groups.Add(new Meses { Numero = 1, Nombre = Formato == 0 ? "Enero" : "E", Cantidad = 0 });
            groups.Add(new Meses { Numero = 2, Nombre = Formato == 0 ? "Febrero" : "F", Cantidad = 0 });
            groups.Add(new Meses { Numero = 3, Nombre = Formato == 0 ? "Marzo" : "M", Cantidad = 0 });
            groups.Add(new Meses { Numero = 4, Nombre = Formato == 0 ? "Abril" : "A", Cantidad = 0 });
            groups.Add(new Meses { Numero = 5, Nombre = Formato == 0 ? "Mayo" : "M", Cantidad = 0 });
            groups.Add(new Meses { Numero = 6, Nombre = Formato == 0 ? "Junio" : "J", Cantidad = 0 });
            groups.Add(new Meses { Numero = 7, Nombre = Formato == 0 ? "Julio" : "J", Cantidad = 0 });
            groups.Add(new Meses { Numero = 8, Nombre = Formato == 0 ? "Agosto" : "A", Cantidad = 0 });
            groups.Add(new Meses { Numero = 9, Nombre = Formato == 0 ? "Septiembre" : "S", Cantidad = 0 });
            groups.Add(new Meses { Numero = 10, Nombre = Formato == 0 ? "Octubre" : "O", Cantidad = 0 });
            groups.Add(new Meses { Numero = 11, Nombre = Formato == 0 ? "Noviembre" : "N", Cantidad = 0 });
            groups.Add(new Meses { Numero = 12, Nombre = Formato == 0 ? "Diciembre" : "D", Cantidad = 0 });
            return groups;
        }
        /// <summary>
        /// Fills ViewBag.ListaCargoTipo. The three flags are passed unchanged to
        /// CargarListaCargoTipo as agregarItemTodo, agregarItemSeleccionar and agregarItemNinguno.
        /// </summary>
        private void CargarListaCargoTipo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(this.Motor))
            {
                LsSel listaCargoTipo = prcClasesGenerales.CargarListaCargoTipo(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaCargoTipo = this.DataSourceASelectList(listaCargoTipo.DataSource);
            }
        }
        /// <summary>
        /// Works like CargarListaCargoTipo for dependency types, plus a condition string passed
        /// through unchanged. The result lands in ViewBag.ListaDependenciaTipo.
        /// </summary>
        private void CargarListaDependenciaTipo(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(this.Motor))
            {
                LsSel listaDependenciaTipo = prcClasesGenerales.CargarListaDependenciaTipo(condicion, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaDependenciaTipo = this.DataSourceASelectList(listaDependenciaTipo.DataSource);
            }
        }
        /// <summary>
        /// Fills ViewBag.ListaAreaEducativa using its own ClasesGeneralesPrc instance, disposed
        /// when the using block ends.
        /// </summary>
        private void CargarListaAreaEducativa(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (var prc = new ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel ds = prc.CargarListaAreaEducativa(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaAreaEducativa = this.DataSourceASelectList(ds.DataSource);
            }
        }
        /// <summary>
        /// Fills ViewBag.ListaAreaEducativaTecnica the same way, with its own ClasesGeneralesPrc
        /// instance.
        /// </summary>
        private void CargarListaAreaEducativaTecnica(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            using (var prc = new ClasesGeneralesPrc(this.Motor))
            {
                EVROLIN.HG.BD.LsSel ds = prc.CargarListaAreaEducativaTecnica(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
                ViewBag.ListaAreaEducativaTecnica = this.DataSourceASelectList(ds.DataSource);
            }
        }
        /// <summary>
        /// Convierte un DataSource en una lista de Items para ser asignados en los combos
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        protected List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource, bool agregarNuevo = false)
        {
            // Rows are read by the column names "Codigo" and "Descripcion" and converted with
            // ToString, so DBNull becomes an empty string; a missing column throws
            // ArgumentException. With agregarNuevo, a "<Nuevo>" item with an empty value comes
            // first. A null or row-less table returns an empty list, or only "<Nuevo>".
            List<SelectListItem> items = new List<SelectListItem>();
            if (agregarNuevo)
                items.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    items.Add(item);
                }

            }
            return items;
        }
        #endregion

        #region PROGRAMACION CALENDARIO LABORAL 
        /// <summary>
        /// Builds a six-week month grid for the calendar partial and attaches the employee's detail
        /// rows, the programming state, the configured minute setting and the hour and minute
        /// lists. MES and ANIO are cast to int, and a MES outside 1 to 12 makes the DateTime
        /// constructor throw. This action has no catch.
        /// </summary>
        [HttpGet]
        public ActionResult CalendarioProgramacion(ProgramacionHorasDetFiltro programacionHorasDet)
        {
            int month = (int)programacionHorasDet.MES; //ene=1
            int year = (int)programacionHorasDet.ANIO;
            DateTime firstDayOfMonth = new DateTime(year, month, 1);
            // Steps back to the Monday on or before the 1st, because (DayOfWeek - Monday + 7) % 7
            // counts the days since Monday. A month starting on Wednesday gives (3 - 1 + 7) % 7 =
            // 2 days back. One starting on Sunday gives (0 - 1 + 7) % 7 = 6, so the grid still
            // begins on a Monday. Adding 7 keeps the value non-negative before the modulo.
            DateTime startDate = firstDayOfMonth.AddDays(-((int)firstDayOfMonth.DayOfWeek - (int)DayOfWeek.Monday + 7) % 7);
            List<CalendarWeek> weeks = new List<CalendarWeek>();

            ViewBag.ConfiguracionMinutos = this.Motor.LeerConfiguracion(6471, "0").ToString();
            string CodCargoTipoDocente = Motor.LeerConfiguracion(6490, "0").ToString();

            // Six rows of seven days cover any month: at most 6 leading days plus 31 days is 37,
            // which fits in 42 cells. IsCurrentMonth is true only for days of the requested month,
            // so the leading and trailing days of neighbouring months are marked false.
            for (int i = 0; i < 6; i++)
            {
                List<CalendarDay> days = new List<CalendarDay>();
                for (int j = 0; j < 7; j++)
                {
                    // The offset i*7+j walks the grid row by row, so row 1, column 2 is startDate
                    // plus 9 days.
                    DateTime date = startDate.AddDays((i * 7) + j);
                    days.Add(new CalendarDay { Date = date, IsCurrentMonth = date.Month == month });
                }
                weeks.Add(new CalendarWeek { Days = days });
            }

            CalendarViewModel viewModel = new CalendarViewModel
            {
                Year = year,
                Month = month,
                Weeks = weeks
            };
            using (var prc = new ProgramacionHorasDetPrc(this.Motor))
            {
                // Detail rows are filtered by programación and the posted vinculación and placed
                // in ViewBag.ProgramacionHorasDet.
                List<ProgramacionHorasDet_MPP> ProgramacionHorasDet = prc.Filtrar(new ProgramacionHorasDet_MPP { CODPROGRAMACION = programacionHorasDet.CODPROGRAMACION, NUMVINCULACION = programacionHorasDet.NUMVINCULACION, VINCULACIONDET = programacionHorasDet.VINCULACIONDET });
                ViewBag.ProgramacionHorasDet = ProgramacionHorasDet;

            }
            using (ProgramacionHorasPrc prcproghoras = new ProgramacionHorasPrc(this.Motor))
            {
                List<ProgramacionHoras_MPP> lstProgramacionHoras = prcproghoras.Filtrar(new ProgramacionHorasFiltro { CODPROGRAMACION = programacionHorasDet.CODPROGRAMACION });
                // Only the first programming returned by the code filter supplies the state sent
                // to the view.
                ViewBag.CODESTADOPROGRAMACIONHORAS = lstProgramacionHoras.FirstOrDefault().CODESTADOPROGRAMACIONHORAS;
            }

            // The requested hour subtype is passed back to the view unchanged.
            ViewBag.CODSUBTIPOHORA = programacionHorasDet.CODSUBTIPOHORA;
            using (HorarioNormativoPrc prcHorarioNormativo = new HorarioNormativoPrc(Motor))
            {
                ViewBag.Hora = prcHorarioNormativo.CargarTiempo(24);
                ViewBag.Min = prcHorarioNormativo.CargarTiempo(60);
            }
            return this.PartialView("_calendarioProgramacion", viewModel);
        }

        /// <summary>
        /// Lists the hours of a programming that can be reprogrammed for the given responsible
        /// employee and renders _datosReprogramacion. The result is created inside the using block
        /// from a list that has already been returned.
        /// </summary>
        [HttpGet]
        public ActionResult HorasReprogramacion(decimal CodProgramacion, decimal CodEmpleadoResponsable)
        {
            using (ProgramacionHorasDetPrc prc = new ProgramacionHorasDetPrc(Motor))
            {
                List<ProgramacionHorasDet_VPP> DistribucionReprogramacion = prc.ObtenerHorasParaReprogramar(CodProgramacion, CodEmpleadoResponsable);
                return PartialView("_datosReprogramacion", DistribucionReprogramacion);
            }
        }

        /// <summary>
        /// Reloads the programming view by code for the counters partial. There is no catch, so a
        /// lookup failure propagates out of the action.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarContadoresProgramacion(decimal CodProgramacion)
        {
            ProgramacionHorasFiltro model = new ProgramacionHorasFiltro();
            using (ProgramacionHorasPrc prcProgramacionHoras = new ProgramacionHorasPrc(this.Motor))
            {
                model = prcProgramacionHoras.SeleccionarVista(new ProgramacionHorasFiltro { CODPROGRAMACION = CodProgramacion });
            }
            return PartialView("_datosContadoresProgramacion", model);
        }
        #endregion
    }
}
