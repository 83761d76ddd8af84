/*
 * Handles employee vinculación records: filtering and export, creation behind a chain of date,
 * continuity and schedule checks, editing, reversing a retirement, and small JSON and partial-view
 * endpoints that the form pages call. The Create and Edit posts both run Validaciones first, then
 * the per-employee permission check, then date rules switched on or off by numbered configuration
 * keys read through Motor, and only then the insert or the situación laboral gate.
 * CargarListaVistaVinculacion refills the ViewBag select lists on every render, including the
 * error paths, because the Crear view reads them and Editar also renders it. Messages collect in
 * one lazily created ExcepcionGeneral and are shown with MostrarMensajes. A successful create ends
 * in a redirect to the VinculacionDetUC detail page after the new record's keys are left in
 * session.
 */
using System;
using System.Data;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using System.Data.SqlTypes;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.FM.Modelo;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Motor, MostrarMensajes, ConfigurarBotones and Exportar are not declared in this class, so
    /// they come from HGBaseController or its own base types. Each action builds its process or BD
    /// helpers inside using blocks with Motor, and the helpers are disposed before the action
    /// returns.
    /// </summary>
    public class VinculacionController : HGBaseController
    {
        #region Declaraciones

        // Códigos de Obligatoriedad
        private const string sCodObligatorioActoAdmNombramiento = "PPVinNombramien";
        /// <summary>
        /// These codes are passed to UtilHGBD.EsObligatorio in Validaciones and
        /// ValidacionCausaRetiro, together with the nombramiento code above. The three flags they
        /// return decide whether the posesión and retiro acto administrativo fields must be filled
        /// before a save.
        /// </summary>
        private const string sCodObligatorioActoAdmPosesion = "PPVinPosesion";
        private const string sCodObligatorioActoAdmRetiro = "PPVinRetiro";
        /// <summary>
        /// Bit mask tested against the options returned by ObtenerOpcionesContinuidadMotivo. With
        /// options 3, the test 3 &amp; 1 gives 1, so the continuity company fields are required;
        /// with options 2, it gives 0 and they are not.
        /// </summary>
        private const int T_REF_EMPRESACONTINUIDAD = 1;
        /// <summary>
        /// Compared with the posted CODVINCULACIONESTADO to reject historic records entered as
        /// active. It is also turned into the decimal 1 that the create and edit paths use for any
        /// nonzero state.
        /// </summary>
        private const int CodVinculacionEstadoActiva = 1;

        /// <summary>
        /// Backing field for the Mensajes property. It stays null until the first access, and the
        /// same instance then gathers every message added during the request.
        /// </summary>
        private ExcepcionGeneral _Mensajes;

        /// <summary>
        /// Returns an empty string instead of null when the "Origen" session key has never been
        /// set, so callers can compare the text without a null check.
        /// </summary>
        private string SOrigen
        {
            get
            {
                var oOrigen = Session["Origen"];
                return oOrigen == null ? string.Empty : oOrigen.ToString();
            }
        }

        #endregion

        #region Contructores

        /// <summary>
        /// Runs before every action in this controller. The base call goes first, then the default
        /// button set is applied; Editar's GET applies its own set afterwards, and that later call
        /// replaces this one for that page.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, false, false, true);
        }

        #endregion

        #region Filtro

        //
        // GET: /Vinculacion/Filtro       
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter page loads its lists with esTodo true, so the list sources get the same
            // flag as the POST filter. If loading fails, the error goes through MostrarMensajes
            // and the view still renders without a model.
            try
            {
                CargarListaVistaVinculacion(true);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        //
        // POST: /Vinculacion/Filtro
        [HttpPost]
        public ActionResult Filtro(EvbeLio.PP.Modelo.Vinculacion_MPP Modelo, bool HG_Exportar = false, decimal CodEmpleado = decimal.Zero)
        {
            // Stays null if validation or filtering throws, so ViewBag.Filtro is only assigned on
            // the success path and the view must cope with it being absent.
            List<Vinculacion_E> oVinculaciones = null;
            try
            {
                // Throws an ApplicationException when every filter criterion is empty. The catch
                // below turns that into an error message instead of running an unbounded query.
                ValidarCondicion(Modelo);

                using (var oPrc = new VinculacionPrc(Motor))
                {
                    // The process object is disposed right after filtering. The result list is
                    // kept in a local so it can be handed to ViewBag after the using block ends.
                    oVinculaciones = oPrc.Filtrar(Modelo);
                }
                ViewBag.Filtro = oVinculaciones;

                // Export only adds a vinculación number condition to the where clause. For
                // example, NUMVINCULACION 1502 gives " AND NUMVINCULACION = 1502"; with 0 the
                // clause stays empty and Exportar gets no extra condition for that table.
                if (HG_Exportar)
                {
                    var sWhere = string.Empty;
                    if (Modelo.NUMVINCULACION > 0) sWhere += " AND NUMVINCULACION = " + Modelo.NUMVINCULACION;
                    Exportar("VINCULACION_TPP", "PP", sWhere);
                    if (CodEmpleado > decimal.Zero) ViewBag.CODEMPLEADO = CodEmpleado; 
                }

                if (CodEmpleado > decimal.Zero) ViewBag.CODEMPLEADO = CodEmpleado;

                // Lists are reloaded after filtering and again in the catch. The returned view
                // needs its drop-downs whether or not the query succeeded.
                CargarListaVistaVinculacion(true);
            }
            catch (Exception ex)
            {
                // The exception text is added as an error to the shared Mensajes collection, and
                // the collection is then displayed. This differs from the GET, which passes the
                // raw exception to MostrarMensajes.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                CargarListaVistaVinculacion(true);
            }
            return View(Modelo);            
        }

        /// <summary>
        /// Turns a list source table into select items by reading its "Codigo" and "Descripcion"
        /// columns row by row. A null table or one with no rows gives an empty list. A missing
        /// column makes the DataRow indexer throw. A DBNull cell becomes an empty string through
        /// ToString.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> list = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();

                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Creates the ExcepcionGeneral on first use and sets EsUI to true on every access. Every
        /// message added through this property is therefore marked for the UI, whatever was set on
        /// it before.
        /// </summary>
        protected ExcepcionGeneral Mensajes
        {
            get
            {
                if (_Mensajes == null)
                    _Mensajes = new ExcepcionGeneral();
                _Mensajes.EsUI = true;

                return _Mensajes;
            }
        }

        /// <summary>
        /// Builds select items from key/value pairs in the dictionary's enumeration order. When
        /// valorInicial has visible text, a leading item with an empty value and that text is added
        /// first; null, empty or whitespace adds nothing. A null dictionary fails in the foreach.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> list = new List<SelectListItem>();

            if (!String.IsNullOrWhiteSpace(valorInicial))
                list.Add(new SelectListItem() { Value = "", Text = valorInicial });

            foreach (var item in diccionario)
            {
                list.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }

            return list;
        }

        #endregion

        #region ReversoReversoRetiroVinculacion

        /// <summary>
        /// Loads the data for the reverse-retirement screen from the vinculación number. If any
        /// step throws, the view gets the empty model created here instead of partial data.
        /// </summary>
        public ActionResult ReversoRetiroVinculacion(decimal numVinculacion)
        {
            var modelo = new ReversoVinculacion_MPP();

            try
            {
                using (ReversoRetiroVinculacionPrc oPrc = new ReversoRetiroVinculacionPrc (Motor))
                {
                    // The acto administrativo and motivo lists are loaded before the record. The
                    // view has its drop-downs even when CargarDatos then fails.
                    CargarListas();

                    modelo = oPrc.CargarDatos(numVinculacion);

                    using (var oPrcGene = new ClasesGeneralesBD(Motor))
                    {
                        // The employee name goes to ViewBag for display only. It comes from
                        // ValidaEmpleado on the CODEMPLEADO of the record just loaded.
                        ViewBag.EmpleadoNombre = oPrcGene.ValidaEmpleado(modelo.CODEMPLEADO);
                    }
                }
            }
            catch (ApplicationException aex)
            {
                // Business errors, raised as ApplicationException, are added to Mensajes as
                // errors. Any other exception is passed whole to MostrarMensajes.
                Mensajes.Agregar(aex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Posts the reversal. The lists are loaded first so the same view can be returned with its
        /// drop-downs on both success and failure, always with the posted model.
        /// </summary>
        [HttpPost]
        public ActionResult ReversoRetiroVinculacion(ReversoVinculacion_MPP modelo)
        {
            try
            {
                CargarListas();

                using (ReversoRetiroVinculacionPrc oPrc = new ReversoRetiroVinculacionPrc(Motor))
                {
                    // All reversal logic sits in ReversoRetiroVinculacionPrc.ReversarRetiro. The
                    // success message "U" is added only after it returns without throwing.
                    oPrc.ReversarRetiro(modelo);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException aex)
            {
                Mensajes.Agregar(aex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }

            return View(modelo);
        }

        /// <summary>
        /// Fills both lists the reversal view needs. Each loader opens its own ClasesGeneralesPrc
        /// and puts the converted items in ViewBag.
        /// </summary>
        private void CargarListas()
        {
            CargarListaActoAdministrativo();
            CargarListaMotivoAvtualizacion();
        }

        /// <summary>
        /// Requests the acto administrativo list with the argument false and stores it as
        /// ViewBag.ListaActoAdministrativo through the DataTable overload of DataSourceASelectList.
        /// </summary>
        private void CargarListaActoAdministrativo()
        {
            using (ClasesGeneralesPrc pcVinculacion = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = pcVinculacion.CargarListaActoAdministrativo(false);

                ViewBag.ListaActoAdministrativo = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Same pattern as the acto administrativo loader, using the motivo de actualización
        /// source. The result is stored as ViewBag.ListaMotivoActualizacion.
        /// </summary>
        private void CargarListaMotivoAvtualizacion()
        {
            using (ClasesGeneralesPrc pcVinculacion = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = pcVinculacion.CargarListaMotivoActualizacion(false);

                ViewBag.ListaMotivoActualizacion = DataSourceASelectList(lsSel.DataSource);
            }
        }

        #endregion ReversoReversoRetiroVinculacion

        #region Crear

        //
        // GET: /Vinculacion/Crear
        [HttpGet]
        public ActionResult Crear()
        {
            // Obliga a cargar las listas
            CargarListaVistaVinculacion();
            // A blank view model starts the create form. The Crear view is also used by Editar,
            // which fills the model instead.
            return View(new Vinculacion_MPP_View());
        }

        //
        // POST: /Vinculacion/Crear
        [HttpPost]
        public ActionResult Crear(EvbeLio.PP.Modelo.Vinculacion_MPP_View vinculacion_MPP_View, string modo = "")
        {
            // These locals live outside the try. The schedule check can then hand its earliest
            // valid start date to the alert text built after the call.
            string sAntiguedadAcumulada = "N";
            DateTime fechaInicioCronograma = new DateTime();
            bool validacionCronograma = false;
            try
            {
                // Validaciones throws an ApplicationException at the first rule that fails.
                // Nothing below runs until the whole posted model has passed every check there.
                Validaciones(vinculacion_MPP_View);

                var model = vinculacion_MPP_View.vinculacion_MPP ;

                // For a nullable value, ToString returns an empty string when there is no value.
                // Each of these ternaries therefore sends DBNull.Value for an empty field and the
                // typed value otherwise, so the insert gets database nulls rather than defaults.
                // Dates go through Fecha.ParseFecha on their short-date text.
                object CodActoAdmNombramiento = model.NOMBRAMIENTOCODACTOADMIN.ToString() != "" ? model.NOMBRAMIENTOCODACTOADMIN : (object)DBNull.Value;
                object FechaNombramiento = model.NOMBRAMIENTOFECHA.ToString() != "" ? Fecha.ParseFecha(model.NOMBRAMIENTOFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object PosesionCodActAdmin = model.POSESIONCODACTOADMINISTRATIVO.ToString() != "" ? decimal.Parse(model.POSESIONCODACTOADMINISTRATIVO.ToString()) : (object)DBNull.Value;
                object FechaPosesion = model.POSESIONFECHA.ToString() != "" ? Fecha.ParseFecha(model.POSESIONFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object FechaContinuidad = model.CONTINUIDADFECHA.ToString() != "" ? Fecha.ParseFecha(model.CONTINUIDADFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object Continuidadempresa = !string.IsNullOrEmpty(model.CONTINUIDADEMPRESA) ? (object)model.CONTINUIDADEMPRESA : (object)DBNull.Value;
                object codcontinuidadmotivo = model.CODCONTINUIDADMOTIVO.ToString() != "" ? decimal.Parse(model.CODCONTINUIDADMOTIVO.ToString()) : (object)DBNull.Value;
                object codempresacontinuidad = model.CODEMPRESACONTINUIDAD.ToString() != "" ? model.CODEMPRESACONTINUIDAD.ToString() : (object)DBNull.Value;
                object codempresatraslado = model.CODEMPRESATRASLADO.ToString() != "" ? model.CODEMPRESATRASLADO.ToString() : (object)DBNull.Value;
                object FechaRetiro = model.RETIROFECHA.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object FechaRetiroLiq = model.RETIROFECHALIQ.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHALIQ?.ToShortDateString()) : (object)DBNull.Value;
                object RetCodActAdmon = model.RETIROCODACTOADMINISTRATIVO.ToString() != "" ? decimal.Parse(model.RETIROCODACTOADMINISTRATIVO.ToString()) : (object)DBNull.Value;
                object FechaRetAct = model.RETIROFECHAACTOADMINISTRATIVO.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHAACTOADMINISTRATIVO?.ToShortDateString()) : (object)DBNull.Value;
                object RetCodCausa = model.CODCAUSARETIRO.ToString() != "" ? decimal.Parse(model.CODCAUSARETIRO.ToString()) : (object)DBNull.Value;
                object NombramientoNumero = !string.IsNullOrEmpty(model.NOMBRAMIENTONUMERO) ? model.NOMBRAMIENTONUMERO : (object)DBNull.Value;
                object PosesionNumero = !string.IsNullOrEmpty(model.POSESIONNUMERO) ? model.POSESIONNUMERO : (object)DBNull.Value;
                object RetiroActoAdmnNumero = !string.IsNullOrEmpty(model.RETIRONUMEROACTOADMINISTRATIVO) ? model.RETIRONUMEROACTOADMINISTRATIVO : (object)DBNull.Value;
                // RETIROCONFIRMADO becomes "S" or "N" at first. It is cleared to DBNull below
                // whenever no retirement cause was chosen, so a confirmation flag is never stored
                // without a cause.
                object RetiroConfirmado = vinculacion_MPP_View.RETIROCONFIRMADO == true ? "S" : "N";
                if (!vinculacion_MPP_View.vinculacion_MPP.CODCAUSARETIRO.HasValue) RetCodCausa = DBNull.Value;
                if (RetCodCausa == DBNull.Value) RetiroConfirmado = DBNull.Value;
                // Unlike the other dates, the prescription and ejecutoria dates are passed as
                // short-date strings, not parsed DateTime values.
                object dFechaPre = model.FECHAPREESCRIPCION.ToString() != "" ? model.FECHAPREESCRIPCION?.ToShortDateString() : (object)DBNull.Value;
                object dFechaEje = model.FECHAEJECUTORIA.ToString() != "" ? model.FECHAEJECUTORIA?.ToShortDateString() : (object)DBNull.Value;
                // Whether the increment process is sent depends on the view's ProcesoIncrementoCod
                // being filled, but the value sent is the model's PROCESOINCREMENTO.
                object ProcesoInc = !string.IsNullOrEmpty(vinculacion_MPP_View.ProcesoIncrementoCod) ? model.PROCESOINCREMENTO.ToString() : (object)DBNull.Value;
                object detorigen = model.DETORIGEN.ToString() != "" ? model.DETORIGEN.ToString() : (object)DBNull.Value;
                object detorigen2 = model.DETORIGEN2.ToString() != "" ? model.DETORIGEN2.ToString() : (object)DBNull.Value;
                object FechaFallecimiento = model.FECHAFALLECIMIENTO.ToString() != "" ? Fecha.ParseFecha(model.FECHAFALLECIMIENTO?.ToShortDateString()) : (object)DBNull.Value;
                object Codactoadmintipoevoc = model.CODACTOADMTIPOREVOC.ToString() != "" ? model.CODACTOADMTIPOREVOC.ToString() : (object)DBNull.Value;
                object Fechaactoadminrevo = model.FECHACTOADMINREVO.ToString() != "" ? Fecha.ParseFecha(model.FECHACTOADMINREVO?.ToShortDateString()) : (object)DBNull.Value;
                object actoadminnumerorevo = !string.IsNullOrEmpty(model.ACTOADMINNUMEROREVO?.ToString()) ? model.ACTOADMINNUMEROREVO.ToString() : (object)DBNull.Value;

                // The view's boolean is copied into the model as the 'S'/'N' character the model
                // uses. The insert below gets the same flag again as a string.
                model.RETIRODESLIGAR = vinculacion_MPP_View.RETIRODESLIGAR == true ? 'S' : 'N';

                // Checks that the current user may act on this employee before any BD helper is
                // opened.
                Motor.Seguridad.PermisoEmpleado(decimal.Parse(model.CODEMPLEADO.ToString()));
                using (VinculacionBD oPrcVinc = new VinculacionBD(Motor))
                using (VinculacionPrc oPrc = new VinculacionPrc(Motor))
                {
                    // Any nonzero posted state becomes 1 and only a posted 0 becomes 6. For
                    // example, posted state 3 gives 1, and posted state 0 gives 6.
                    decimal vinculacionEstado = model.CODVINCULACIONESTADO == 0 ? 6 : decimal.Parse(CodVinculacionEstadoActiva.ToString());
                    // The computed nómina date applies only to new, non-historic records, and only
                    // when configuration key 6095 reads "S" in any case. The default is "N", so
                    // the step is off unless it is configured.
                    if (vinculacion_MPP_View.Modo == "I" && !vinculacion_MPP_View.Historico)
                    {
                        var configValidarAntACumulada =
                            Motor.LeerConfiguracion(6095, "N");
                        if (configValidarAntACumulada.Equals("S",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            string fechaIngresoNomina = "";
                            // Passes DBNull as the retirement date when the model's
                            // RETIROCONFIRMADO character is 'S'. The process fills
                            // fechaIngresoNomina by ref, and that value then replaces whatever
                            // nómina date the user posted.
                            oPrc.ValidarFechasOcurrencia(1, model.CODEMPLEADO, model.CODVACACIONESMETODO
                                , model.FECHAINGRESOEMPRESA.ToShortDateString(), vinculacion_MPP_View.Modo, vinculacionEstado
                                , model.RETIROCONFIRMADO == 'S' ? DBNull.Value : (object)model.RETIROFECHA,
                                (object)model.RETIROFECHAACTOADMINISTRATIVO,
                                model.CODVINCULACIONESTADO, ref fechaIngresoNomina);
                            model.FECHAINGRESONOMINA = Fecha.ParseFecha(fechaIngresoNomina);

                        }
                    }
                    // Historic records skip this check here because Validaciones already compared
                    // the two dates for them.
                    if (!vinculacion_MPP_View.Historico)
                    {
                        if (model.FECHAINGRESONOMINA < model.FECHAINGRESOEMPRESA) throw new ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                    }
                    // Key 6182 defaults to "S" and is compared without regard to case. With the
                    // default, a nómina start date that already exists on another vinculación of
                    // the same employee is rejected.
                    if (string.Compare(Motor.LeerConfiguracion(6182, "S"), "S", true) == 0)
                    {
                        bool validarIngresoNomina = oPrcVinc.ValidarFechaIngresoNomina(model.CODEMPLEADO, model.FECHAINGRESONOMINA.ToShortDateString(), vinculacion_MPP_View.Modo);
                        if (validarIngresoNomina)
                            throw new ApplicationException("Fecha ingreso nomina ya existe en una vinculacion anterior para este empleado");
                    }

                    // Only insert mode reaches the schedule check and the insert. In any other
                    // mode, control leaves the using blocks and the form is shown again.
                    if (vinculacion_MPP_View.Modo == "I")
                    {
                        // ValidarCronograma reports through out parameters whether a schedule
                        // covers the nómina date and the earliest start date it would accept. Both
                        // are used right after the call.
                        oPrc.ValidarCronograma(vinculacionEstado, model.RETIROFECHA, model.RETIROCONFIRMADO, model.CODVINCULACIONESTADO, model.FECHAINGRESONOMINA,
                        vinculacion_MPP_View.Modo, model.CODVACACIONESMETODO, out fechaInicioCronograma, out validacionCronograma);

                        if (validacionCronograma == false)
                        {
                            var scriptFechaNomina =
                                "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha ingreso nomina invalida. Debe ingresar una fecha igual o mayor a " + fechaInicioCronograma.ToShortDateString() + "'); </script>";
                            // Returns a bare alert script as the whole response instead of the
                            // view. The browser shows the earliest valid date and the form is not
                            // rendered again by this request.
                            return Content(scriptFechaNomina);
                        }
                        else
                        {
                            // In the pensionado scheme, PensionadoPrc provides the number.
                            // Otherwise CalculaNumVinculacion is added to the employee code: for
                            // employee 1500, a result of 0 gives 1500 and a result of 2 gives
                            // 1502.
                            var numVinculacion = (PensionadoPrc.EsEsquemaPensionado(Motor)) ?
                                                  PensionadoPrc.ObtenerNumVinculacionNueva(Motor, model.CODEMPLEADO) :
                                                  (oPrcVinc.CalculaNumVinculacion(model.CODEMPLEADO) == decimal.Zero) ?
                                                  model.CODEMPLEADO : model.CODEMPLEADO + oPrcVinc.CalculaNumVinculacion(model.CODEMPLEADO);

                            // Historic records are forced to state 6. The rule below then rejects
                            // a historic record posted as active before anything is inserted.
                            vinculacionEstado = vinculacion_MPP_View.Historico ? 6 : decimal.Parse(vinculacionEstado.ToString());
                            if (model.CODVINCULACIONESTADO == CodVinculacionEstadoActiva && vinculacion_MPP_View.Historico)
                                throw new ApplicationException("La vinculacion Historica no se puede ingresar en estado Activa");
                            // A single call writes the whole record, with the DBNull-or-value
                            // objects built above. The current time and the certificate user are
                            // stored as audit values, and the continuity and desligar flags are
                            // passed as "S"/"N".
                            oPrc.Insertar(model.CODEMPLEADO, numVinculacion, model.FECHAINGRESONOMINA, model.FECHAINGRESOEMPRESA,
                                        model.CODVINCULACIONCATEGORIA, model.CODVINCULACIONESTADO, model.CODVACACIONESMETODO, model.CODCALENDARIO,
                                        CodActoAdmNombramiento, FechaNombramiento, NombramientoNumero, PosesionCodActAdmin, FechaPosesion,
                                        PosesionNumero, vinculacion_MPP_View.CONTINUIDAD == true ? "S" : "N", Continuidadempresa, FechaContinuidad, FechaRetiro,
                                        FechaRetiroLiq, RetCodActAdmon, FechaRetAct, RetiroActoAdmnNumero, RetCodCausa, DateTime.Now,
                                        Motor.Certificado.Usuario, vinculacionEstado, detorigen, detorigen2, RetiroConfirmado, codcontinuidadmotivo, codempresacontinuidad, codempresatraslado,
                                        vinculacion_MPP_View.RETIRODESLIGAR == true ? "S" : "N", dFechaPre, dFechaEje, ProcesoInc, FechaFallecimiento,
                                        Codactoadmintipoevoc, Fechaactoadminrevo, actoadminnumerorevo);

                                                // The detail date is updated only when the
                                                // client-sent cause text is exactly "Traslado a
                                                // Secretaria", with the same case, and a confirmed
                                                // retirement date exists.
                                                if (vinculacion_MPP_View.CausaRetiroText == "Traslado a Secretaria" && model.RETIROFECHA != null &&
                                                    model.RETIROCONFIRMADO == 'S')
                                                {
                                                    using (var oPrcVincDet = new VinculacionDetBD(Motor))
                                                    {
                                                        object retiroFecha = model.RETIROFECHA;
                                                        oPrcVincDet.ActualizarFecha(model.CODEMPLEADO, retiroFecha);
                                                    }
                                                }

                                                // The new record's keys and dates are left in
                                                // session before the redirect, so they outlive this
                                                // request.
                                                Session["CodEmpleado"] = model.CODEMPLEADO.ToString();
                                                Session["NumVinculacion"] = numVinculacion;
                                                Session["FechaIngresoEmpresa"] = model.FECHAINGRESOEMPRESA.ToShortDateString();
                                                Session["FechaIngresoNomina"] = model.FECHAINGRESONOMINA.ToShortDateString(); ;

                                                // The nombramiento data is put in session only when
                                                // configuration key 6424 reads exactly "S".
                                                if (Motor.LeerConfiguracion(6424, "N") == "S")
                                                {
                                                    Session["NombramientoFecha"] = model.NOMBRAMIENTOFECHA?.ToShortDateString();
                                                    Session["NombramientoCodActoAdmin"] = model.NOMBRAMIENTOCODACTOADMIN;
                                                    Session["NombramientoNumero"] = model.NOMBRAMIENTONUMERO;

                                                }

                                                var origen = false;
                                                if (!origen)
                                                {
                                                    // The state is matched as text. A value that matches
                                                    // no case leaves the switch, and the action then
                                                    // falls through to reload the lists and render the
                                                    // Crear view again.
                                                    switch (vinculacionEstado.ToString())
                                                    {
                                                        case "1": // Activa
                                                            // When key 6538 is exactly "S", the employee's
                                                            // mesada from PensionadoBD is looked up. Its text is
                                                            // appended as the Basico query parameter of the
                                                            // redirect.
                                                            if (Motor.LeerConfiguracion(6538, "N").Equals("S"))
                                                            {
                                                                string basicos = string.Empty;

                                                                using (var prcPensionado = new PensionadoBD(Motor))
                                                                {
                                                                    basicos = prcPensionado
                                                                        .SeleccionarMesadaXEmpleado(
                                                                            decimal.Parse(vinculacion_MPP_View
                                                                                .vinculacion_MPP
                                                                                .CODEMPLEADO.ToString()))
                                                                        .ToString();
                                                                }

                                                                return Redirect("/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1&Basico=" +
                                                                         basicos);
                                                            }
                                                            else
                                                            {
                                                                return Redirect("/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1");
                                                            }

                                                        case "2": // Planta

                                                            Session["NovedadPlanta"] = Session["NovedadPlanta"].ToString();
                                                            Session["CodCargoEmpresa"] = Session["CodCargoEmpresa"].ToString();
                                                            Session["CodDependencia"] = Session["CodDependencia"].ToString();
                                                            Session["CodLugarTrabajo"] = Session["CodLugarTrabajo"].ToString();
                                                            return Redirect("/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=2&DetOrigen="
                                                            + Url.Encode(Request.Params["DetOrigen"]) +
                                                            "&DetOrigen2=" + Url.Encode(Request.Params["DetOrigen2"]) +
                                                            "&CodCargoEmpresa=" + Url.Encode(Request.Params["CodCargoEmpresa"]) +
                                                            "&CodDependencia=" + Url.Encode(Request.Params["CodDependencia"]) +
                                                            "&CodLugarTrabajo=" + Url.Encode(Request.Params["CodLugarTrabajo"]));
                                                        case "10":
                                                            // Retiro

                                                            return Redirect("/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=10");
                                                    }
                                                }
                                            }
                    }
                }
            }
            catch (ApplicationException aex)
            {
                // Validation and business failures carry their message as an ApplicationException.
                // Other exceptions are reported the same way here, with their message added as an
                // error.
                Mensajes.Agregar(aex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            // Every path that does not return early ends here, including errors. The lists are
            // refilled because the ViewBag from the failed request was not kept.
            CargarListaVistaVinculacion();

            return View(vinculacion_MPP_View);
        }

        #endregion

        #region Editar
        //
        // GET: /Vinculacion/Editar
        [HttpGet]
        public ActionResult Editar(decimal NumVinculacion = 0)
        {
            // Obliga a cargar las listas
            CargarListaVistaVinculacion();
            // Editar turns on all five buttons, replacing the defaults applied by
            // OnActionExecuting.
            ConfigurarBotones(true, true, true, true, true);
            var vinculacion_MPP_View = new Vinculacion_MPP_View();
            Vinculacion_MPP oModel = new Vinculacion_MPP();
            oModel.NUMVINCULACION = NumVinculacion;
            try
            {
                using (VinculacionPrc oPrc = new VinculacionPrc(Motor))
                {
                    // Loads the stored record by number. A default number of 0 is passed to
                    // SeleccionarModelo as is.
                    vinculacion_MPP_View.vinculacion_MPP = oPrc.SeleccionarModelo(oModel.NUMVINCULACION);

                    using (ClasesGeneralesBD oPrcGene = new ClasesGeneralesBD(Motor))
                    {
                        vinculacion_MPP_View.NombreEmpleado = (oPrcGene.ValidaEmpleado(vinculacion_MPP_View.vinculacion_MPP.CODEMPLEADO));
                    }
                    // The stored 'S'/'N' characters become the view's booleans. Any value other
                    // than 'S' reads as false.
                    vinculacion_MPP_View.CONTINUIDAD = vinculacion_MPP_View.vinculacion_MPP.CONTINUIDAD == 'S' ? true : false;
                    vinculacion_MPP_View.RETIROCONFIRMADO = vinculacion_MPP_View.vinculacion_MPP.RETIROCONFIRMADO == 'S' ? true : false;
                    vinculacion_MPP_View.RETIRODESLIGAR = vinculacion_MPP_View.vinculacion_MPP.RETIRODESLIGAR == 'S' ? true : false;
                }
            }
            catch (ApplicationException aex)
            {
                Mensajes.Agregar(aex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
                // On a load error the user is sent back to the filter with the IDMM value carried
                // in TempData. Because Mensajes was shown first, the message is registered before
                // the redirect.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged with the Delivery message type, unlike the POST
                // paths, which use Error.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Delivery);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }

            // The Crear view is reused for editing and is given the loaded model.
            return View("Crear", vinculacion_MPP_View);
        }
        //
        // POST: /Vinculacion/Editar
        [HttpPost]
        public ActionResult Editar(EvbeLio.PP.Modelo.Vinculacion_MPP_View vinculacion_MPP_View)
        {
            try
            {
                string msg = "";
                // Runs the same Validaciones rules as Create. In Modo "U", that includes the
                // MarcarLiq check.
                Validaciones(vinculacion_MPP_View);

                var model = vinculacion_MPP_View.vinculacion_MPP;
                object CodActoAdmNombramiento = model.NOMBRAMIENTOCODACTOADMIN.ToString() != "" ? model.NOMBRAMIENTOCODACTOADMIN : (object)DBNull.Value;
                object FechaNombramiento = model.NOMBRAMIENTOFECHA.ToString() != "" ? Fecha.ParseFecha(model.NOMBRAMIENTOFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object PosesionCodActAdmin = model.POSESIONCODACTOADMINISTRATIVO.ToString() != "" ? decimal.Parse(model.POSESIONCODACTOADMINISTRATIVO.ToString()) : (object)DBNull.Value;
                object FechaPosesion = model.POSESIONFECHA.ToString() != "" ? Fecha.ParseFecha(model.POSESIONFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object FechaContinuidad = model.CONTINUIDADFECHA.ToString() != "" ? Fecha.ParseFecha(model.CONTINUIDADFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object Continuidadempresa = !string.IsNullOrEmpty(model.CONTINUIDADEMPRESA) ? (object)model.CONTINUIDADEMPRESA : (object)DBNull.Value;
                object codcontinuidadmotivo = model.CODCONTINUIDADMOTIVO.ToString() != "" ? decimal.Parse(model.CODCONTINUIDADMOTIVO.ToString()) : (object)DBNull.Value;
                object codempresacontinuidad = model.CODEMPRESACONTINUIDAD.ToString() != "" ? model.CODEMPRESACONTINUIDAD.ToString() : (object)DBNull.Value;
                object codempresatraslado = model.CODEMPRESATRASLADO.ToString() != "" ? model.CODEMPRESATRASLADO.ToString() : (object)DBNull.Value;
                object FechaRetiro = model.RETIROFECHA.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHA?.ToShortDateString()) : (object)DBNull.Value;
                object FechaRetiroLiq = model.RETIROFECHALIQ.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHALIQ?.ToShortDateString()) : (object)DBNull.Value;
                object RetCodActAdmon = model.RETIROCODACTOADMINISTRATIVO.ToString() != "" ? decimal.Parse(model.RETIROCODACTOADMINISTRATIVO.ToString()) : (object)DBNull.Value;
                object FechaRetAct = model.RETIROFECHAACTOADMINISTRATIVO.ToString() != "" ? Fecha.ParseFecha(model.RETIROFECHAACTOADMINISTRATIVO?.ToShortDateString()) : (object)DBNull.Value;
                object RetCodCausa = model.CODCAUSARETIRO.ToString() != "" ? decimal.Parse(model.CODCAUSARETIRO.ToString()) : (object)DBNull.Value;
                object NombramientoNumero = !string.IsNullOrEmpty(model.NOMBRAMIENTONUMERO) ? model.NOMBRAMIENTONUMERO : (object)DBNull.Value;
                object PosesionNumero = !string.IsNullOrEmpty(model.POSESIONNUMERO) ? model.POSESIONNUMERO : (object)DBNull.Value;
                object RetiroActoAdmnNumero = !string.IsNullOrEmpty(model.RETIRONUMEROACTOADMINISTRATIVO) ? model.RETIRONUMEROACTOADMINISTRATIVO : (object)DBNull.Value;
                object RetiroConfirmado = vinculacion_MPP_View.RETIROCONFIRMADO == true ? "S" : "N";
                if (!model.CODCAUSARETIRO.HasValue) RetCodCausa = DBNull.Value;
                if (RetCodCausa == DBNull.Value) RetiroConfirmado = DBNull.Value;
                object dFechaPre = model.FECHAPREESCRIPCION.ToString() != "" ? model.FECHAPREESCRIPCION?.ToShortDateString() : (object)DBNull.Value;
                object dFechaEje = model.FECHAEJECUTORIA.ToString() != "" ? model.FECHAEJECUTORIA?.ToShortDateString() : (object)DBNull.Value;
                object ProcesoInc = !string.IsNullOrEmpty(vinculacion_MPP_View.ProcesoIncrementoCod) ? model.PROCESOINCREMENTO.ToString() : (object)DBNull.Value;
                object detorigen = model.DETORIGEN.ToString() != "" ? model.DETORIGEN.ToString() : (object)DBNull.Value;
                object detorigen2 = model.DETORIGEN2.ToString() != "" ? model.DETORIGEN2.ToString() : (object)DBNull.Value;
                object FechaFallecimiento = model.FECHAFALLECIMIENTO.ToString() != "" ? Fecha.ParseFecha(model.FECHAFALLECIMIENTO?.ToShortDateString()) : (object)DBNull.Value;

                model.RETIRODESLIGAR = vinculacion_MPP_View.RETIRODESLIGAR == true ? 'S' : 'N';

                // Permission for this employee is checked before the date rules and the situación
                // laboral check.
                Motor.Seguridad.PermisoEmpleado(decimal.Parse(model.CODEMPLEADO.ToString()));

                using (VinculacionBD oPrcVinc = new VinculacionBD(Motor))
                using (VinculacionPrc oPrc = new VinculacionPrc(Motor))
                {
                    // Same state mapping as in Create: a posted 0 becomes 6 and any other value
                    // becomes 1.
                    decimal vinculacionEstado = model.CODVINCULACIONESTADO == 0 ? 6 : decimal.Parse(CodVinculacionEstadoActiva.ToString());
                    if (vinculacion_MPP_View.Modo == "I" && !vinculacion_MPP_View.Historico)
                    {
                        var configValidarAntACumulada =
                            Motor.LeerConfiguracion(6095, "N");
                        if (configValidarAntACumulada.Equals("S",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            string fechaIngresoNomina = "";
                            oPrc.ValidarFechasOcurrencia(1, model.CODEMPLEADO, model.CODVACACIONESMETODO
                                , model.FECHAINGRESOEMPRESA.ToShortDateString(), vinculacion_MPP_View.Modo, vinculacionEstado
                                , model.RETIROCONFIRMADO == 'S' ? DBNull.Value : (object)model.RETIROFECHA,
                                (object)model.RETIROFECHAACTOADMINISTRATIVO,
                                model.CODVINCULACIONESTADO, ref fechaIngresoNomina);
                            model.FECHAINGRESONOMINA = Fecha.ParseFecha(fechaIngresoNomina);

                        }
                    }
                    if (!vinculacion_MPP_View.Historico)
                    {
                        if (model.FECHAINGRESONOMINA < model.FECHAINGRESOEMPRESA) throw new ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                    }
                    if (string.Compare(Motor.LeerConfiguracion(6182, "S"), "S", true) == 0)
                    {
                        bool validarIngresoNomina = oPrcVinc.ValidarFechaIngresoNomina(model.CODEMPLEADO, model.FECHAINGRESONOMINA.ToShortDateString(), vinculacion_MPP_View.Modo);
                        if (validarIngresoNomina)
                            throw new ApplicationException("Fecha ingreso nomina ya existe en una vinculacion anterior para este empleado");
                    }

                    // The situación laboral check runs only once per session. After it warns, the
                    // flag stays in session, so the next submit with a retirement date skips the
                    // check and continues.
                    if (model.RETIROFECHA != null && Session["ValidaRetiroSituacion"] == null)
                    {
                        // Key 6422 holds a list of situación codes, and an empty value turns the
                        // check off. ObtenerCodSituacionLaboral receives that text along with the
                        // employee code.
                        string situacionLaboral = Motor.LeerConfiguracion(6422, "");
                        if (situacionLaboral.Length > 0)
                        {
                            var codSituacionLaboral = Convert.ToString(oPrcVinc.ObtenerCodSituacionLaboral(decimal.Parse(model.CODEMPLEADO.ToString()), situacionLaboral));
                            if (situacionLaboral.Trim().Length > 0)
                            {
                                // This is a substring search. A code of "3" matches a configured
                                // "3,7", and an empty code matches any non-empty configuration
                                // because IndexOf of an empty string returns 0.
                                if (situacionLaboral.IndexOf(codSituacionLaboral) >= 0)
                                {
                                    int retiroSituacion = 1;
                                    if (retiroSituacion == 1)
                                    {
                                        Session["ValidaRetiroSituacion"] = "1";
                                        msg = "El funcionario tiene situación laboral " + oPrcVinc.ObtenerNombreCodSituacionLaboral(Convert.ToDecimal(codSituacionLaboral)) + ". Vuelva a enviar el proceso para proceder con el retiro";
                                        // The alert script replaces the whole response. The
                                        // message includes the situación name from
                                        // ObtenerNombreCodSituacionLaboral.
                                        return Content("<script>alert('" + msg + "');</script>");
                                    }
                                }
                            }
                        }
                    }

                    // The success message is registered before the redirect to the filter, with
                    // IDMM carried from TempData.
                    Mensajes.Agregar("El registro se actualizó correctamente.", null, ExcepcionTipo.Exito);
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });

                }
            }
            catch (ApplicationException aex)
            {
                Mensajes.Agregar(aex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(vinculacion_MPP_View);
        }

        /// <summary>
        /// Shared validation for Create and Edit. Each rule throws an ApplicationException with a
        /// user-facing message, and the first failure stops the rest, so rule order decides which
        /// message the user sees.
        /// </summary>
        private void Validaciones(EvbeLio.PP.Modelo.Vinculacion_MPP_View view)
        {
            UtilHGBD UtilPrc = new UtilHGBD(Motor);
            var model = view.vinculacion_MPP;
            // The three obligatoriedad flags are read once at the start. Later rules use the first
            // two directly.
            bool bObligatorio1 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmNombramiento);
            bool bObligatorio2 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmPosesion);
            bool bObligatorio3 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmRetiro);

            using (ClasesGeneralesBD oPrcGene = new ClasesGeneralesBD(Motor))
            {
                // Rejects zero and negative employee codes before any lookup that uses them.
                if (model.CODEMPLEADO <= decimal.Zero) throw new ApplicationException("El Código del Empleado no es válido");
                // Historic records need a valid nómina date that is not before the company date.
                // Other records need a valid company date and a positive category.
                if (view.Historico)
                {
                    if (!Validar.EsFecha(model.FECHAINGRESONOMINA.ToString())) throw new ApplicationException("La Fecha Ingreso Nómina no es válida");
                    if (model.FECHAINGRESONOMINA < model.FECHAINGRESOEMPRESA) throw new ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                }
                else
                {
                    if (!Validar.EsFecha(model.FECHAINGRESOEMPRESA.ToShortDateString().ToString())) throw new ApplicationException("La Fecha Ingreso Empresa no es válida");
                    if (model.CODVINCULACIONCATEGORIA <= decimal.Zero) throw new ApplicationException("La categoría de vinculación no es correcta");
                }
                // This condition reduces to "the nombramiento flag is on and the date is missing".
                // A date that is present passes whether or not it is required.
                if ((model.NOMBRAMIENTOFECHA != null || bObligatorio1) && model.NOMBRAMIENTOFECHA == null) throw new ApplicationException("La Fecha de Nombramiento no es válida");
                if (model.NOMBRAMIENTOCODACTOADMIN == null && bObligatorio1) throw new ApplicationException("El Acto Administrativo de Nombramiento no es válido");
                // The posesión date is also required when configuration key 6536 is exactly "S",
                // even if the posesión flag is off.
                if ((model.POSESIONFECHA != null || bObligatorio2 || Motor.LeerConfiguracion(6536, "N").Equals("S")) && model.POSESIONFECHA == null) throw new ApplicationException("La Fecha de Posesion no es válida");
                if (model.POSESIONCODACTOADMINISTRATIVO == null && bObligatorio2) throw new ApplicationException("El Acto Administrativo de Posesion es invalido");
                if ((model.CONTINUIDADFECHA != null) && model.CONTINUIDADFECHA == null) throw new ApplicationException("La Fecha de Continuidad no es válida");
                if ((model.RETIROFECHA != null) && model.RETIROFECHA == null) throw new ApplicationException("La Fecha Retiro no es válida");
                if ((model.RETIROFECHALIQ != null) && model.RETIROFECHALIQ == null) throw new ApplicationException("La Fecha Retiro Liquidación no es válida");
                // ValidaEmpleado returns an empty string for an unknown employee, and that result
                // is rejected here.
                if (oPrcGene.ValidaEmpleado(model.CODEMPLEADO) == "") throw new ApplicationException("El Empleado no existe");

                // In update mode, the user must tick MarcarLiq before any save.
                if (view.Modo == "U" && view.MarcarLiq == false) throw new ApplicationException("No se ha chequeado la opción de marcar las liquidaciones en proceso");

                // A historic record must carry a retirement cause. Any nonzero cause then requires
                // both retirement dates.
                if (view.Historico && model.CODCAUSARETIRO == null)
                    throw new ApplicationException("El retiro es obligatorio");
                if (model.CODCAUSARETIRO != null && model.CODCAUSARETIRO != 0)
                {
                    if (model.RETIROFECHA == null)
                        throw new ApplicationException("La Fecha del Retiro no es válida");                    
                    if (model.RETIROFECHALIQ == null)
                        throw new ApplicationException("La Fecha liquidación del Retiro no es válida");
                    // The retiro acto administrativo date, code and number are required only when
                    // its obligatoriedad code is on.
                    if (UtilPrc.EsObligatorio(sCodObligatorioActoAdmRetiro))
                    {
                        if (model.RETIROFECHAACTOADMINISTRATIVO == null)
                            throw new ApplicationException("La Fecha Retiro del Acto Administrativo no es válida");
                        if (model.RETIROCODACTOADMINISTRATIVO == null)
                            throw new ApplicationException("El Acto Administrativo Retiro no es válido");
                        if (string.IsNullOrEmpty(model.RETIRONUMEROACTOADMINISTRATIVO))
                            throw new ApplicationException("El Numero Acto Administrativo Retiro no es válido");
                    }
                }

                // When the user has not ticked continuity, key 6424 is "S" and the mode is insert,
                // the continuity check below runs.
                if (view.CheckContinuidad == false)
                {
                    if (Motor.LeerConfiguracion(6424, "N") == "S" && model.CODEMPLEADO != decimal.Zero && model.FECHAINGRESOEMPRESA != null && view.Modo == "I")
                    {
                        using (ValidarContinuidadPrc oPrcContinudad = new ValidarContinuidadPrc(Motor))
                        {
                            decimal codEntidad = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" +
                                                                     Convert.ToString(Motor.Certificado.Entidad).Replace("'", "''") + "'", 0));

                            // The check runs against the company entry date. A non-null result
                            // names an entity where the employee still appears active, and the
                            // save is blocked until continuity data is entered.
                            EmpleadoEntidadActiva empleadoEntidadesActivas =
                                oPrcContinudad.ContinuidadConCesantiasApi(model.CODEMPLEADO, model.FECHAINGRESOEMPRESA,
                                    false);

                            if (empleadoEntidadesActivas != null)
                                throw new ApplicationException("El empleado presenta sin solución de continuidad en la entidad " + empleadoEntidadesActivas.ENTIDAD + ", debe ingresar la información de continuidad en el formulario");
                        }
                    }
                }
                // Outside the pensionado scheme, with key 133 equal to "N" (compared without
                // regard to case), overlapping date ranges with other vinculaciones are rejected.
                // The current NUMVINCULACION is passed as text to the lookup. In every other case,
                // the continuity or transfer fields are checked instead.
                if (PensionadoPrc.EsEsquemaPensionado(Motor) == false && string.Compare(Motor.LeerConfiguracion(133, "N"), "N", true) == 0)
                {
                    bool ExisteVinculacionFechasCruzadas = oPrcGene.ExisteVinculacionFechasCruzadas(model.CODEMPLEADO, model.FECHAINGRESOEMPRESA, model.RETIROFECHA, view.Modo, model.NUMVINCULACION.ToString());
                    if (ExisteVinculacionFechasCruzadas)
                        throw new ApplicationException("Las fechas se cruzan con vinculación anterior.");
                }
                else
                {
                    // A ticked continuity check needs its date and motivo. The motivo's options
                    // then decide, through the bit mask, whether the continuity company code and
                    // name are also required.
                    if (view.CheckContinuidad == true)
                    {
                        if (model.CONTINUIDADFECHA == null) throw new ApplicationException("El campo Continuidad Fecha es obligatorio");
                        if (model.CODCONTINUIDADMOTIVO == null) throw new ApplicationException("El campos Continuidad Motivo es obligatorio");

                        var optionsContinuidad = oPrcGene.ObtenerOpcionesContinuidadMotivo(model.CODCONTINUIDADMOTIVO.Value);

                        if ((optionsContinuidad & T_REF_EMPRESACONTINUIDAD) == T_REF_EMPRESACONTINUIDAD)
                        {
                            if (model.CODEMPRESACONTINUIDAD == null) throw new ApplicationException("El campo CodEmpresa de continuidad es obligatorio");
                            if (string.IsNullOrEmpty(model.CONTINUIDADEMPRESA)) throw new ApplicationException("La Empresa Continuidad no existe");
                        }
                    }
                    else
                    {
                        // Without continuity, any retirement cause requires a transfer company
                        // code.
                        if(model.CODCAUSARETIRO != null)
                        {                        
                        if(model.CODEMPRESATRASLADO == null)
                        {
                            throw new ApplicationException("Se debe digitar el código de la empresa de traslado");
                        }
                       }
                    }
                }

                //EMPLEADO
                using (EvbeLio.GE.BD.UtilGEBD oPrcUtil = new EvbeLio.GE.BD.UtilGEBD(Motor))
                {
                    // An employee whose state is 2 is rejected before the remaining date and
                    // number checks.
                    if (oPrcUtil.ObtenerEstadoEmpleado(model.CODEMPLEADO) == 2)
                    {
                        throw new ApplicationException("No existen datos basicos activos para el empleado");
                    }
                }

                // The retirement date may not be before the company entry date.
                if ((Validar.EsFecha(model.FECHAINGRESOEMPRESA.ToString()) == true && model.RETIROFECHA != null) && model.RETIROFECHA < model.FECHAINGRESOEMPRESA) throw new ApplicationException("La Fecha de Retiro no puede ser menor a la Fecha de Ingreso a Empresa");
                // For any mode other than "2", key 1085 equal to "N" blocks the save.
                if (view.Modo != "2")
                {
                    if (Motor.LeerConfiguracion(1085, "") == "N") throw new ApplicationException("No es permitido ingresar este tipo de novedad por este módulo");
                }
                // The act numbers may be empty or any other text, but a lone underscore or dash is
                // rejected.
                if (!string.IsNullOrEmpty(model.NOMBRAMIENTONUMERO) && (model.NOMBRAMIENTONUMERO == "_" || model.NOMBRAMIENTONUMERO == "-")) throw new ApplicationException("El número de nombramiento no es válido");
                if (!string.IsNullOrEmpty(model.POSESIONNUMERO) && (model.POSESIONNUMERO == "_" || model.POSESIONNUMERO == "-")) throw new ApplicationException("El número de posesión no es válido");
                if (!string.IsNullOrEmpty(model.RETIRONUMEROACTOADMINISTRATIVO) && (model.RETIRONUMEROACTOADMINISTRATIVO == "_" || model.RETIRONUMEROACTOADMINISTRATIVO == "-")) throw new ApplicationException("El número de retiro no es válido");
            }
        }

        /// <summary>
        /// Reports whether a typed employee code resolves to a name. Success is true only when the
        /// code is numeric and a name is found. Data.stext holds the name or an error text, such as
        /// "El Empleado no existe" for an unknown number.
        /// </summary>
        public JsonResult ValidarEmpleado(string codEmpleado)
        {
            string sNombreEmpleado = "";
            bool estadoNovedad = false;
            using (ClasesGeneralesBD oPrcGene = new ClasesGeneralesBD(Motor))
            {
                // The database is queried only for a non-empty numeric code, so invalid input
                // never reaches ValidaEmpleado.
                if (codEmpleado != "" && Validar.EsNumero(codEmpleado))
                    sNombreEmpleado = oPrcGene.ValidaEmpleado(decimal.Parse(codEmpleado));
            }


            string MensajeValidacion = string.Empty;
            if (codEmpleado == "" || Validar.EsNumero(codEmpleado) == false)
                MensajeValidacion = "El Código del Empleado no es válido";
            if (MensajeValidacion == "" && codEmpleado != "")
            {
                if (sNombreEmpleado == "")
                    MensajeValidacion = "El Empleado no existe";
                else
                {
                    MensajeValidacion = sNombreEmpleado;
                    estadoNovedad = true;
                }
            }


            // Message always reads "Operación exitosa"; callers must read Success and stext to
            // tell the outcomes apart.
            var response = new ResponseAjax
            {
                Success = estadoNovedad,
                Message = "Operación exitosa",
                Data = new { stext = MensajeValidacion }
            };
            return Json(response);
        }

        /// <summary>
        /// Suggests the nómina start date for a company entry date. The date work is skipped for
        /// historic records, which still receive Success true, an empty date and buscarFechaLimite
        /// true.
        /// </summary>
        public JsonResult ValidacionFechaIngresoEmpresa(bool chkHistorico, string sOrigen, string fechaIngresoEmpresa, string codEmpleado, string codMetodoVacaciones, string sModo, string vinculacionEstado, string numVinculacion)
        {
            var sFechaIngNomina = "";
            var buscarFechaLimite = true;
            var desactivarComponente = true;
            string estadoVinculacion = "";
            var response = new ResponseAjax();
            if (chkHistorico == false)
            {
                decimal vinculacionEstadoCod;
                vinculacionEstadoCod = 0;
                if (chkHistorico)
                    vinculacionEstadoCod = 6;
                else
                    vinculacionEstadoCod = decimal.Parse(sOrigen);

                try
                {
                    using (VinculacionPrc oPrc = new VinculacionPrc(Motor))
                    {
                        // The company date and a numeric employee code are both needed. Without
                        // them, the message is shown server-side while the JSON still reports
                        // Success true.
                        if (fechaIngresoEmpresa != "" &&
                            codEmpleado != "" && decimal.TryParse(codEmpleado, out decimal codEmp))
                        {
                            var configValidarAntACumulada = Motor.LeerConfiguracion(6095, "N");
                            if (configValidarAntACumulada.Equals("S", StringComparison.OrdinalIgnoreCase))
                            {
                                var fechaIngresoNomina = "";
                                // Both retirement dates are passed as DBNull here, and the
                                // computed nómina date comes back by ref.
                                oPrc.ValidarFechasOcurrencia(1, decimal.Parse(codEmpleado),
                                    decimal.Parse(codMetodoVacaciones)
                                    , Fecha.ParseFecha(fechaIngresoEmpresa).ToShortDateString(), sModo, vinculacionEstadoCod,
                                    DBNull.Value, DBNull.Value,
                                    decimal.Parse(vinculacionEstado), ref fechaIngresoNomina);
                                // The later of the two dates is chosen: if the entry date is after
                                // the computed nómina date, the entry date is used; otherwise the
                                // computed date is used. In update mode, either choice applies
                                // only when ValidarRegistrosLiquidacion returns false.
                                if (Fecha.ParseFecha(fechaIngresoEmpresa) > Fecha.ParseFecha(fechaIngresoNomina))
                                    if (sModo == "U")
                                    {
                                        if(!oPrc.ValidarRegistrosLiquidacion(decimal.Parse(numVinculacion)))
                                            sFechaIngNomina = fechaIngresoEmpresa;
                                    }
                                    else
                                        sFechaIngNomina = fechaIngresoEmpresa;
                                else
                                {
                                    if (sModo == "U")
                                    {
                                        if (!oPrc.ValidarRegistrosLiquidacion(decimal.Parse(numVinculacion)))
                                            sFechaIngNomina = Fecha.ParseFecha(fechaIngresoNomina).ToShortDateString();
                                    }
                                    else
                                        sFechaIngNomina = Fecha.ParseFecha(fechaIngresoNomina).ToShortDateString();
                                }

                                // Once the configured computation has run, the client is told not
                                // to look for a limit date, even when no date was chosen.
                                buscarFechaLimite = false;
                                if (sFechaIngNomina != "")
                                    estadoVinculacion = "La fecha ingreso nomina sera " + DateTime.Parse(sFechaIngNomina).ToShortDateString();
                            }
                        }
                        else
                            MostrarMensajes(new ApplicationException("Falta ingresar datos."));
                    }
                    response = new ResponseAjax
                    {
                        Success = desactivarComponente,
                        Message = "Operación exitosa",
                        Data = new { stext = estadoVinculacion, sFechaIngNomina, buscarFechaLimite }
                    };
                    return Json(response);
                }
                catch (ApplicationException aex)
                {
                    // Errors are logged through UtilHGPrc.EventoCatch under "PP"/"VinculacionMVC"
                    // and shown. Success becomes false, so the client leaves the component
                    // enabled.
                    UtilHGPrc.EventoCatch(Motor, aex, "PP", "VinculacionMVC");
                    MostrarMensajes(aex);
                    desactivarComponente = false;
                    response = new ResponseAjax
                    {
                        Success = desactivarComponente,
                        Message = "Operación exitosa",
                        Data = new { stext = estadoVinculacion, sFechaIngNomina, buscarFechaLimite }
                    };
                    return Json(response);
                }
                catch (Exception ex)
                {
                    UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionMVC");
                    MostrarMensajes(ex);
                    desactivarComponente = false;
                    response = new ResponseAjax
                    {
                        Success = desactivarComponente,
                        Message = "Operación exitosa",
                        Data = new { stext = estadoVinculacion, sFechaIngNomina, buscarFechaLimite }
                    };
                    return Json(response);
                }
            }
            response = new ResponseAjax
            {
                Success = desactivarComponente,
                Message = "Operación exitosa",
                Data = new { stext = estadoVinculacion, sFechaIngNomina, buscarFechaLimite }
            };
            return Json(response);
        }

        /// <summary>
        /// Fills every ViewBag list the vinculación views use. esTodo is passed to the estado,
        /// vacation method, calendar and cause sources; the category, acto administrativo and
        /// continuity motivo sources always get false.
        /// </summary>
        public void CargarListaVistaVinculacion(bool esTodo = false)
        {
            VinculacionCategoriaLsSel loVinculacionCategoriaLsSel = new VinculacionCategoriaLsSel(Motor, false);
            loVinculacionCategoriaLsSel.CargarDatos();
            ViewBag.VinculacionCategoriaList = DataSourceASelectList(loVinculacionCategoriaLsSel.DataSource);
           LsSel lsSel;
            // The HABVINESTREV alias chooses between the two-argument estado source and the
            // three-argument one with false.
            if (Motor.LeerAliasNumero("HABVINESTREV", "1", "N") == "S")
                lsSel = new VinculacionEstadoLsSel(Motor, esTodo);
            else
                lsSel = new VinculacionEstadoLsSel(Motor, esTodo, false);

            lsSel.CargarDatos();
            ViewBag.VinculacionEstadoList = DataSourceASelectList(lsSel.DataSource);

            MetodoVacacionesLsSel loMetodoVaciionesLsSel = new MetodoVacacionesLsSel(Motor, esTodo);
            loMetodoVaciionesLsSel.CargarDatos();
            ViewBag.MetodoVacacionesList = DataSourceASelectList(loMetodoVaciionesLsSel.DataSource);

            CalendarioLsSel loCalendarioLsSel = new CalendarioLsSel(Motor, esTodo);
            loCalendarioLsSel.CargarDatos();
            ViewBag.CalendarioList = DataSourceASelectList(loCalendarioLsSel.DataSource);

            // The acto administrativo source is loaded once and converted three times. Each
            // conversion creates new SelectListItem objects, so the three drop-downs do not share
            // item instances.
            EvbeLio.CL.BD.ActoAdministrativoLsSel loActoAdministrativoLsSel = new EvbeLio.CL.BD.ActoAdministrativoLsSel(Motor, false);
            loActoAdministrativoLsSel.AgregarItemNinguno = true;
            loActoAdministrativoLsSel.CargarDatos();
            ViewBag.NombramientoCodActoAdminList = DataSourceASelectList(loActoAdministrativoLsSel.DataSource); ;
            ViewBag.PosesionCodActoAdministrativoList = DataSourceASelectList(loActoAdministrativoLsSel.DataSource); ;
            ViewBag.RetiroCodActoAdministrativoList = DataSourceASelectList(loActoAdministrativoLsSel.DataSource);
            CausaRetiroLsSel loCausaRetiroLsSel = new CausaRetiroLsSel(Motor, esTodo);
            loCausaRetiroLsSel.AgregarItemNinguno = true;
            loCausaRetiroLsSel.CargarDatos();
            ViewBag.CodCausaRetiroList = DataSourceASelectList(loCausaRetiroLsSel.DataSource);

            ContinuidadMotivoLsSel loContinuidadMotivoLsSel = new ContinuidadMotivoLsSel(Motor, false);
            loContinuidadMotivoLsSel.AgregarItemNinguno = true;
            loContinuidadMotivoLsSel.CargarDatos();
            ViewBag.CodContinuidadMotivoList = DataSourceASelectList(loContinuidadMotivoLsSel.DataSource);

            // Fixed increment types, with a leading empty-value "(Seleccionar)" entry so nothing
            // is preselected.
            ViewBag.TipoIncremento = new List<SelectListItem>()
            {
                new SelectListItem
                {
                    Value = "",
                    Text = "(Seleccionar)"
                },
                new SelectListItem
                {
                    Value = "M",
                    Text = "Mínimo"
                },
                new SelectListItem
                {
                    Value = "I",
                    Text = "IPC"
                },
                new SelectListItem
                {
                    Value = "E",
                    Text = "Ley 4 del 76"
                }
            };
            // Fixed retirement states with the same empty leading entry.
            ViewBag.EstadoRetiro = new List<SelectListItem>()
            {
                new SelectListItem
                {
                    Value = "",
                    Text = "(Seleccionar)"
                },
                new SelectListItem
                {
                    Value = "C",
                    Text = "Confirmado"
                },
                new SelectListItem
                {
                    Value = "N",
                    Text = "No Confirmado"
                }
            };
            // The employee label comes from session and is null when the key is absent.
            ViewBag.EtiquetaEmpleado = Session["EtiquetaEmpleado"]?.ToString();
        }

        /// <summary>
        /// buscarFecha is true in any mode other than "U". In update mode it is true only when
        /// ValidarRegistrosLiquidacion returns false, and numvinculacion is parsed only in that
        /// case.
        /// </summary>
        public JsonResult ValidacionMetodoVacaciones(string numvinculacion, string sModo)
        {
            bool buscarFecha = false;
            using (VinculacionPrc oPrc = new VinculacionPrc(Motor))
            {
                if (sModo == "U")
                {
                    if(!oPrc.ValidarRegistrosLiquidacion(decimal.Parse(numvinculacion)))
                        buscarFecha = true;
                }
                else
                    buscarFecha = true;
            }
        var response = new ResponseAjax
        {
            Success = true,
            Message = "Operación exitosa",
                Data = new { stext = buscarFecha }
        };
            return Json(response);
        }

        /// <summary>
        /// Sends the client the three obligatoriedad flags, the key 6095 value, the VIN_CODFALL
        /// setting read with default "5", and whether the pensionado scheme is active, so the form
        /// can apply the same rules as Validaciones.
        /// </summary>
        public JsonResult ValidacionCausaRetiro()
        {
            UtilHGBD UtilPrc = new UtilHGBD(Motor);
            bool bObligatorio1 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmNombramiento);
            bool bObligatorio2 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmPosesion);
            bool bObligatorio3 = UtilPrc.EsObligatorio(sCodObligatorioActoAdmRetiro);
            var aliasControlValidaciones = Motor.LeerConfiguracion(6095, "N");
            var aliasControlValidacionesFall = Motor.LeerConfiguracion2("VIN_CODFALL", "5");
            var esPensionado = PensionadoPrc.EsEsquemaPensionado(Motor);
            var response = new ResponseAjax
            {
                Success = true,
                Message = "Operación exitosa",
                Data = new { bObligatorio1, bObligatorio2, bObligatorio3, aliasControlValidaciones, aliasControlValidacionesFall, esPensionado }
        };
            return Json(response);
        }

        /// <summary>
        /// Prefills the continuity fields only when key 6424 is "S" and both inputs are given. The
        /// employee code and date are parsed only inside that branch.
        /// </summary>
        public JsonResult ValidacionContinuidad(string CodEmpleado, string FechaIngresoEmpresa)
        {
            string sFechaContinuidad = "";
            string sCodEmpresaContinuidad = "";
            string sEmpresaContinuidad = "";

            if (Motor.LeerConfiguracion(6424, "N") == "S" && !string.IsNullOrWhiteSpace(CodEmpleado) && !string.IsNullOrWhiteSpace(FechaIngresoEmpresa))
            {
                using (ValidarContinuidadPrc oPrcContinudad = new ValidarContinuidadPrc(Motor))
                {
                  EmpleadoEntidadActiva oEmpleadoEntidadActiva = oPrcContinudad.ContinuidadConCesantiasApi(Convert.ToDecimal(CodEmpleado),
                        Fecha.ParseFecha(FechaIngresoEmpresa), false);

                    // Values are returned only for an active-entity match that has a retirement
                    // date. Any other result leaves all three fields empty.
                    if(oEmpleadoEntidadActiva != null && oEmpleadoEntidadActiva.RETIROFECHA != null)
                    {
                        // The continuity date falls back to the company entry date when the match
                        // has none.
                        sFechaContinuidad = oEmpleadoEntidadActiva.CONTINUIDADFECHA == null ?
                                     oEmpleadoEntidadActiva.FECHAINGRESOEMPRESA.ToShortDateString() :
                                     oEmpleadoEntidadActiva.CONTINUIDADFECHA?.ToShortDateString();

                        sCodEmpresaContinuidad = oEmpleadoEntidadActiva.CODEMPRESACONTINUIDAD.ToString();
                        sEmpresaContinuidad = oEmpleadoEntidadActiva.CONTINUIDADEMPRESA;
                    }
                    else
                    {
                        sFechaContinuidad = string.Empty;
                        sCodEmpresaContinuidad = string.Empty;
                        sEmpresaContinuidad = string.Empty;
                    }
                }
            }

            // Success is always true; an empty FechaContinuidad means nothing was found or the
            // check was off.
            var response = new ResponseAjax
            {
                Success = true,
                Message = "Operación exitosa",
                Data = new { FechaContinuidad = sFechaContinuidad, CodEmpresaContinuidad = sCodEmpresaContinuidad, EmpresaContinuidad = sEmpresaContinuidad }
            };
            return Json(response);
        }

        /// <summary>
        /// Renders the shared "Buscar" partial for choosing a continuity company. The field names,
        /// label and required flag come from the caller, so the same partial can serve other field
        /// pairs.
        /// </summary>
        public PartialViewResult BuscarVinculacionEmpresa(string CampoCodigo = "CodEmpresaContinuidad"
                                               , string CampoDescripcion = "EmpresaContinuidad"
                                               , string Codigo = ""
                                               , string Descripcion = ""
                                               , string CampoEtiqueta = "Empresa continuidad"
                                               , bool EsRequerido = false
                                               , bool CampoDescripcionHabilitado = false)
        {
            ViewBag.JsBuscar = BuscarJs.BuscarEmpresaContinuidadIl("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial looks up the description through BuscarEmpresaVinculacionDescripcion in
            // this controller.
            ViewBag.NombreAccion = Url.Action("BuscarEmpresaVinculacionDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            return PartialView("Buscar");
        }

        #endregion

        #region Métodos Auxiliares

        /// <summary>
        /// Throws only when every listed criterion is empty: no employee, no valid nómina date, no
        /// category, cause, calendar, historic flag, state or vacation method. For example,
        /// employee 0 with calendar 3 passes.
        /// </summary>
        public void ValidarCondicion(EvbeLio.PP.Modelo.Vinculacion_MPP Model)
        {
            if (Model.CODEMPLEADO == decimal.Zero)
                if (!Validar.EsFecha(Model.FECHAINGRESONOMINA.ToString()))
                    if (Model.CODVINCULACIONCATEGORIA == decimal.Zero)
                        if (!Model.CODCAUSARETIRO.HasValue)
                            if (Model.CODCALENDARIO == decimal.Zero)
                                if (!Model.esHistorico)
                                    if (Model.CODVINCULACIONESTADO == decimal.Zero)
                                        if (Model.CODVACACIONESMETODO == decimal.Zero)
                                            throw new ApplicationException("se debe llenar como minimo algun campo para el filtro");
        }

        /// <summary>
        /// Returns the company description as plain text. A blank code returns an empty string
        /// without querying.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarEmpresaVinculacionDescripcion(string Codigo)
        {
            string empresaDescripcion = string.Empty;
            using (ClasesGeneralesHGBD oPrc = new ClasesGeneralesHGBD(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    empresaDescripcion = oPrc.EmpresaDescripcion(Codigo);
            }

            return Content(empresaDescripcion);
        }

        #endregion
    }
}
