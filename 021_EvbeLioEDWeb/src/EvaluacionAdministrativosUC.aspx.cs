/*
 * Code-behind for a user control that creates (Modo "I") or edits (Modo "U") an evaluation record.
 * It fills the class, type, interpretation and state lists, loads the stored record on the first
 * request in update mode, and saves through EvaluacionBD when the accept button is clicked.
 * Page_Load rebuilds Motor from the session certificate on every request, and every data call and
 * handler uses it. A save runs validarFormulario first, then
 * ValidaEvaluacionAdministrativoSemestral for class "1" semestral and annual types, and only then
 * inserts or updates and redirects. The type and start-date handlers clear or prefill the end and
 * closing dates and finish in ValidaVersion, which sets the previous-version checkbox.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using EvbeLio.ED.Web;

namespace EvbeLio.ED.Web
{
    /// <summary>
    /// User control holding the evaluation form; its state lives in the page controls and the two
    /// private fields that Page_Load sets on each request.
    /// </summary>
    public class EvaluacionAdministrativosUC : UserControl
    {
        /// <summary>
        /// Request parameter "Modo": "I" makes the accept button insert, "U" loads the record on
        /// first request and makes the button update, and any other value only produces a message
        /// on save.
        /// </summary>
        private String sModo;
        /// <summary>
        /// Built in Page_Load from the session "Certificado". Page_Load runs before postback event
        /// handlers, so every handler below can rely on it.
        /// </summary>
        private Motor Motor;

        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

        /// <summary>
        /// Server controls declared in the markup, bound to these protected fields by ID.
        /// </summary>
        protected TextBox txtCodEvaluacion;
        protected TextBox txtEvaluacion;
        protected DropDownList ddlEvaluacionClase;
        protected DropDownList ddlCodEvaluacionTipo;
        protected DropDownList ddlCodEvaluacionInterpretacion;
        protected DropDownList ddlEstado;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaCierre;
        protected CheckBox chkVersionAnterior;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;

        /// <summary>
        /// On every request it prepares Motor, the mode and the search script. On the first request
        /// only, it binds the lists, presets the state list, fills the types for the first class
        /// and, in update mode, loads the record.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // The session value is cast to the certificate type, so Motor depends on a certificate
            // already being in the session.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            sModo = Page.Request.Params["Modo"];

            // Registered on every request, postbacks included, under the key "Buscar".
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!Page.IsPostBack)
            {
                // Llenar combo evaluación interpretación
                EvaluacionInterpretacionLsSel loLsEvaluacionInterpretacion = new EvaluacionInterpretacionLsSel(Motor, false);
                loLsEvaluacionInterpretacion.CargarDatos();

                // Each list object supplies its own data source and field names; DataBind then
                // replaces the items of the drop-down with the loaded rows.
                ddlCodEvaluacionInterpretacion.DataSource = loLsEvaluacionInterpretacion.DataSource;
                ddlCodEvaluacionInterpretacion.DataTextField = loLsEvaluacionInterpretacion.DataTextField;
                ddlCodEvaluacionInterpretacion.DataValueField = loLsEvaluacionInterpretacion.DataValueField;

                ddlCodEvaluacionInterpretacion.DataBind();

                // Llenar combo evaluación clase
                EvaluacionClase loLsEvaluacionClase = new EvaluacionClase(Motor, false);
                loLsEvaluacionClase.CargarDatos();

                ddlEvaluacionClase.DataSource = loLsEvaluacionClase.DataSource;
                ddlEvaluacionClase.DataTextField = loLsEvaluacionClase.DataTextField;
                ddlEvaluacionClase.DataValueField = loLsEvaluacionClase.DataValueField;

                ddlEvaluacionClase.DataBind();

                // New records start in the "Registrado" state. Item index 2 of the state list is
                // disabled so it cannot be chosen; CargarDatos enables it again for states "H" and
                // "A".
                ddlEstado.SelectedValue = "Registrado";
                ddlEstado.Items[2].Enabled = false;

                //Carga los tipo de evaluacion 
                try
                {
                    // After binding, SelectedItem is the first class entry. If the class list is
                    // empty or its value is not an integer, the empty catch leaves the type list
                    // unfilled and the page still loads.
                    int  nEvaluacionClase = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    FillTipoEvaluacion(nEvaluacionClase);
                }
                catch { }

                // Runs after all lists are bound because CargarDatos selects entries by value; the
                // record key comes from the "Consecutivo" request parameter.
                if (sModo == "U") CargarDatos(Decimal.Parse(Page.Request.Params["Consecutivo"]));
            }


        }
        /// <summary>
        /// Carga los tipos de evaluaciones permitidas.
        /// Recibe como parámetro la clase de evaluación
        /// </summary>
        public void FillTipoEvaluacion(int CodigoClase)
        {
            // Any exception is written to the console and swallowed, so the type list keeps
            // whatever items it had.
            try
            {
                // Configuration key 1031 is read with "S" as default. Only the value "N" takes
                // this branch; any other value, the default included, takes the else branch with
                // its extra argument.
                if (Motor.LeerConfiguracion(1031, "S") == "N")
                {
                    EvaluacionDesempeno clase = new EvaluacionDesempeno(Motor);
                    // Get_TiposEvaluacion turns the numeric class into a string that
                    // EvaluacionTipoLsSel receives as its filter; the second argument true is
                    // passed the same way in both branches.
                    String sCodigoClase = clase.Get_TiposEvaluacion(CodigoClase);

                    EvaluacionTipoLsSel loLsEvaluacionTipo = new EvaluacionTipoLsSel(Motor, true, sCodigoClase);

                    loLsEvaluacionTipo.CargarDatos();

                    ddlCodEvaluacionTipo.DataSource = loLsEvaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = loLsEvaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = loLsEvaluacionTipo.DataValueField;

                    // DataBind replaces the items, so any earlier type selection is lost; callers
                    // that need a selection set it afterwards, as CargarDatos does.
                    ddlCodEvaluacionTipo.DataBind();
                }
                else
                {
                    // The extra decimal argument of 6 passed to EvaluacionTipoLsSel is the only
                    // difference from the branch above.
                    decimal CodigoPrimerEvaluacion = new decimal(6);
                    EvaluacionDesempeno clase = new EvaluacionDesempeno(Motor);
                    String sCodigoClase = clase.Get_TiposEvaluacion(CodigoClase);

                    EvaluacionTipoLsSel loLsEvaluacionTipo = new EvaluacionTipoLsSel(Motor, true, sCodigoClase, CodigoPrimerEvaluacion);

                    loLsEvaluacionTipo.CargarDatos();

                    ddlCodEvaluacionTipo.DataSource = loLsEvaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = loLsEvaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = loLsEvaluacionTipo.DataValueField;

                    ddlCodEvaluacionTipo.DataBind();

                }
            }
            catch (Exception Ex) { Console.WriteLine(Ex.ToString()); }
        }

        /// <summary>
        /// Reads one evaluation by key, copies its columns into the controls, then locks fields
        /// according to update mode and the stored state. Any exception is shown in lblMensajes
        /// instead of being thrown.
        /// </summary>
        private void CargarDatos(Decimal dConsecutivo)
        {
            try
            {
                using (EvaluacionBD loObjeto = new EvaluacionBD(Motor))
                {
                    // Seleccionar fills DataSource, which is then read as the typed Evaluacion_TED
                    // table.
                    loObjeto.Seleccionar(dConsecutivo);

                    EvaluacionDs.Evaluacion_TEDDataTable ldtbConsulta = (EvaluacionDs.Evaluacion_TEDDataTable)loObjeto.DataSource;

                    // Exactly one row is required; zero or several rows leave the form unfilled
                    // and report the row count.
                    if (ldtbConsulta.Rows.Count == 1)
                    {
                        EvaluacionDs.Evaluacion_TEDRow ldrFila = (EvaluacionDs.Evaluacion_TEDRow)ldtbConsulta.Rows[0];

                        txtCodEvaluacion.Text = dConsecutivo.ToString() ?? "";
                        txtEvaluacion.Text = ldrFila.Evaluacion ?? "";

                        // The stored flag is "S" for checked; any other value leaves the box
                        // unchecked.
                        if (ldrFila.EsVersionAnterior == "S")
                        {
                            chkVersionAnterior.Checked = true;
                        }
                        else
                        {
                            chkVersionAnterior.Checked = false;
                        }

                        // FindByValue returns null when the stored class is not in the list,
                        // IndexOf(null) gives -1, and a SelectedIndex of -1 clears the selection.
                        ddlEvaluacionClase.SelectedIndex = ddlEvaluacionClase.Items.IndexOf(ddlEvaluacionClase.Items.FindByValue(ldrFila.CodEvaluacionClase.ToString()));

                        //btn validar el tipo de clase seleccionada
                        if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                        {
                            // The type list depends on the class, so it is refilled for the stored
                            // class before the stored type can be found and selected by value.
                            int nEvaluacionClase = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                            FillTipoEvaluacion(nEvaluacionClase);

                            ddlCodEvaluacionTipo.SelectedIndex = ddlCodEvaluacionTipo.Items.IndexOf(ddlCodEvaluacionTipo.Items.FindByValue(ldrFila.CodEvaluacionTipo.ToString()));
                        }

                        ddlCodEvaluacionInterpretacion.SelectedIndex = ddlCodEvaluacionInterpretacion.Items.IndexOf(ddlCodEvaluacionInterpretacion.Items.FindByValue(ldrFila.CodEvaluacionInterpretacion.ToString()));

                        // Dates are written with ToShortDateString, so their text follows the
                        // current culture.
                        txtFechaIni.Text = ldrFila.FechaIni.ToShortDateString();
                        txtFechaFin.Text = ldrFila.FechaFin.ToShortDateString();
                        txtFechaCierre.Text = ldrFila.FechaCierre.ToShortDateString();

                        // The typed row throws when Obs is DBNull, so the null check must come
                        // before reading it; a null observation leaves the box as it was.
                        if (!ldrFila.IsObsNull())
                            txtObs.Text = ldrFila.Obs ?? "";

                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(ldrFila.Estado.ToString()));
                        //HABILITA DESHABILITA CONTROLES PARA LA EDICION
                        txtFechaIni.Enabled = false;
                        // In update mode the dates, the previous-version flag, the type and the
                        // class are locked for every state. Description, interpretation,
                        // observation and state stay editable unless one of the state branches
                        // below locks more.
                        txtFechaFin.Enabled = false;
                        txtFechaCierre.Enabled = false;
                        chkVersionAnterior.Enabled = false;
                        ddlCodEvaluacionTipo.Enabled = false;
                        ddlEvaluacionClase.Enabled = false;

                        // State "H" locks every field including the state list itself; item 2 is
                        // enabled again even though the whole list is disabled.
                        if (ddlEstado.SelectedItem.Value.ToString() == "H")
                        {
                            txtEvaluacion.Enabled = false;
                            ddlCodEvaluacionTipo.Enabled = false;
                            ddlCodEvaluacionInterpretacion.Enabled = false;
                            txtFechaIni.Enabled = false;
                            txtFechaFin.Enabled = false;
                            txtFechaCierre.Enabled = false;
                            ddlEstado.Items[2].Enabled = true;
                            ddlEstado.Enabled = false;
                            txtObs.Enabled = false;
                            ddlEvaluacionClase.Enabled = false;
                            chkVersionAnterior.Enabled = false;


                        }
                        // State "A" leaves the description and the state list editable and enables
                        // item 2, so that entry becomes selectable for this record.
                        if (ddlEstado.SelectedItem.Value.ToString() == "A")
                        {
                            ddlCodEvaluacionTipo.Enabled = false;
                            ddlCodEvaluacionInterpretacion.Enabled = false;
                            txtFechaIni.Enabled = false;
                            txtFechaFin.Enabled = false;
                            txtFechaCierre.Enabled = false;
                            ddlEstado.Items[2].Enabled = true;
                            ddlEstado.Enabled = true;
                            txtObs.Enabled = false;
                            ddlEvaluacionClase.Enabled = false;
                            chkVersionAnterior.Enabled = false;

                        }

                       
                    }
                    else { lblMensajes.Text = "No se puede editar. Registros leídos=" + ldtbConsulta.Rows.Count.ToString(); }
                }
            }
            catch (Exception e) { lblMensajes.Text = e.Message; }
        }
        /// <summary>
        /// Returns the message of the first failed check in this order, or an empty string when all
        /// pass. The item-count checks come before the checks that read SelectedItem.Text on the
        /// same lists. Description is limited to 50 characters and observation to 500.
        /// </summary>
        private String validarFormulario()
        {
            String sMensaje = "";
            if (txtEvaluacion.Text == "") sMensaje = "Debe ingresar la Descripción para la evaluación";
            else if (txtEvaluacion.Text.Length > 50) sMensaje = "El nombre de la evaluación es demasiado largo";
            else if (ddlCodEvaluacionTipo.Items.Count == 0) sMensaje = "Debe escoger un Tipo de evaluación";
            else if (ddlEvaluacionClase.SelectedItem.Text == "(todo)") sMensaje = "Debe escoger un Tipo de clase evaluación";
            else if (ddlCodEvaluacionTipo.SelectedItem.Text == "(todo)") sMensaje = "Debe escoger un Tipo de tipo evaluación";
            else if (ddlCodEvaluacionInterpretacion.Items.Count == 0) sMensaje = "Debe escoger un Tipo de Interpretación";
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text)) sMensaje = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text)) sMensaje = "La Fecha Final no es válida";
            else if (txtFechaCierre.Text == "" || !Validar.EsFecha(txtFechaCierre.Text)) sMensaje = "La Fecha de Cierre no es válida";
            else if (txtObs.Text.Length > 500) sMensaje = "La longitud de la observación excede los 500 caracteres";
            return sMensaje;
        }
        /// <summary>
        /// Saves only when validarFormulario returns empty and the class/type date rules accept the
        /// dates. Each failing step leaves its own message in lblMensajes and nothing is written.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            String sMensaje = String.Empty;
            // Starts as DBNull but is always replaced below before use, so the observation is sent
            // as its text or as a single space when the box is empty.
            Object nulln = System.DBNull.Value;
            sMensaje = validarFormulario();

            if (sMensaje == "")
            {
                // A false result means ValidaEvaluacionAdministrativoSemestral has already set
                // lblMensajes, or left it as it was after a caught exception.
                if (ValidaEvaluacionAdministrativoSemestral() == true)
                {
                    decimal iCodEvaluacion;
                    iCodEvaluacion = new decimal();
                    try
                    {
                        using (EvaluacionBD loEvaluacion = new EvaluacionBD(Motor))
                        {
                            if (txtObs.Text != "")
                            {
                                nulln = txtObs.Text;
                            }
                            else
                            {
                                nulln = " ";
                            }

                            if (sModo == "I")/* Insertar un registro*/
                            {
                                // The new key is the next value of the "Evaluacion_TED" sequence,
                                // converted through its string form to decimal.
                                iCodEvaluacion = decimal.Parse(Motor.ValorSecuencia("Evaluacion_TED").ToString());

                                // The checkbox is stored as "S" or "N", matching what CargarDatos
                                // reads back.
                                loEvaluacion.Insertar(iCodEvaluacion,
                                                     txtEvaluacion.Text,
                                                     decimal.Parse(ddlCodEvaluacionTipo.SelectedItem.Value),
                                                     decimal.Parse(ddlCodEvaluacionInterpretacion.SelectedItem.Value),
                                                     Fecha.ParseFecha(txtFechaIni.Text),
                                                     Fecha.ParseFecha(txtFechaFin.Text),
                                                     Fecha.ParseFecha(txtFechaCierre.Text),
                                                     nulln,
                                                     ddlEstado.SelectedItem.Value.ToString(),
                                                     decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString()),
                                                     Convert.ToString(chkVersionAnterior.Checked ? 'S' : 'N'));
                                // The message and the cleared boxes are set just before
                                // Response.Redirect, which ends processing of this request.
                                lblMensajes.Text = "Se guardo con Exito la evaluación";
                                LimpiarControles();                                
                                Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", sModo));
                              
                            }
                            else if
                                   (sModo == "U")
                            {
                                // The key is taken from txtCodEvaluacion, which CargarDatos filled
                                // from the "Consecutivo" parameter on the first request.
                                loEvaluacion.Actualizar(Decimal.Parse(txtCodEvaluacion.Text),
                                                        txtEvaluacion.Text,
                                                        decimal.Parse(ddlCodEvaluacionTipo.SelectedItem.Value),
                                                        decimal.Parse(ddlCodEvaluacionInterpretacion.SelectedItem.Value),
                                                        Fecha.ParseFecha(txtFechaIni.Text),
                                                        Fecha.ParseFecha(txtFechaFin.Text),
                                                        Fecha.ParseFecha(txtFechaCierre.Text),
                                                        nulln,
                                                        ddlEstado.SelectedItem.Value.ToString(),
                                                         decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString()),
                                                         Convert.ToString(chkVersionAnterior.Checked ? 'S' : 'N'));

                                // Only the update path stores a Navegar entry in the session
                                // before the redirect, pointing back to the EvaluacionFltUC
                                // control. NavegarControl.Ejecutar returns the redirect URL.
                                Session["Navegar"] = new Navegar(enumModoNavegar.Retornar_Control, "Default.aspx?IdControl=EvaluacionFltUC");
                                Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", sModo));                                
                            }
                            else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                    }
                    catch (Exception ex) { lblMensajes.Text = ex.Message; }
                }
            }
            else lblMensajes.Text = sMensaje;

        }
        /// <summary>
        /// Valida que NO exista más de una evaluación de administrativos semestral
        /// Fecha de cierre no puede exceder la fecha limite de cierre: 15 de agosto para inicios de Fecha inicial 1 de febrero
        /// y 15 de febrero del año siguiente para inicios de Fecha inicial 1 de agosto
        /// Fecha de cierre no puede ser menor a la fecha inicial
        /// </summary>
        public bool ValidaEvaluacionAdministrativoSemestral()
        {
            // Applies only to class value "1" with a type whose trimmed text is "Semestral"; the
            // annual case is handled below and every other combination returns true.
            if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Semestral")
            {
                // Any parse or database exception is written to the console and gives false,
                // leaving lblMensajes as it was.
                try
                {
                    DateTime dFechaCierre;
                    DateTime dFechaIniSem1;
                    DateTime dFechaFinSem1;
                    DateTime dFechaIniSem1ValidaAño; //Se valida la fecha agregandole el año en curso
                    DateTime dFechaIniSem2;
                    DateTime dFechaFinSem2;
                    DateTime dFechaFinSem1ValidaAño; //Se valida la fecha agregandole el año en curso
                    DateTime dFechaCierreSem1;
                    DateTime dFechaCierreSem2;

                    int nAñoActual = 0;

                    dFechaCierre = DateTime.Parse(txtFechaCierre.Text);
                    dFechaIniSem1 = DateTime.Parse(txtFechaIni.Text);
                    dFechaFinSem1 = DateTime.Parse(txtFechaFin.Text);
                    // All limits are built from the year of the entered start. Example: start
                    // February 1 of year Y gives first semester end July 31 Y and closing limit
                    // August 15 Y, and second semester start August 1 Y, end January 31 Y+1 and
                    // closing limit February 15 Y+1.
                    dFechaIniSem1ValidaAño = new DateTime(int.Parse(dFechaIniSem1.Year.ToString()), 2, 1);
                    dFechaFinSem1ValidaAño = new DateTime(int.Parse(dFechaIniSem1.Year.ToString()), 7, 31);
                    dFechaCierreSem1 = new DateTime(int.Parse(dFechaIniSem1.Year.ToString()), 8, 15);
                    // Despite its name, this holds the year after the start year and is used for
                    // the second semester end and closing limit.
                    nAñoActual = dFechaIniSem1.Year + 1;
                    dFechaIniSem2 = new DateTime(int.Parse(dFechaIniSem1.Year.ToString()), 8, 1);
                    dFechaFinSem2 = new DateTime(nAñoActual, 1, 31);
                    dFechaCierreSem2 = new DateTime(nAñoActual, 2, 15);

                    // When the start is February 1, every path inside returns, so the
                    // second-semester checks run only for other starts.
                    if (dFechaIniSem1 == dFechaIniSem1ValidaAño)
                    {
                        if (dFechaFinSem1ValidaAño == dFechaFinSem1)
                        {
                            if (dFechaCierre > dFechaIniSem1)
                            {
                                if (dFechaCierre <= dFechaCierreSem1)
                                {

                                    //using para verificar o validar que si no exista mas de una evaluacion de administrativos
                                    using (EvaluacionBD loObjeto = new EvaluacionBD(Motor))
                                    {
                                        //Validamos las evaluaciones semestrales y nos retorne la cantidad de evaluaciones existentes para la fecha ingresada
                                        int ncantidad = loObjeto.ValidaEvaluacionSemestralAdministrativos(dFechaIniSem1, dFechaFinSem1);

                                        // The database returns how many semestral evaluations
                                        // exist for this exact start and end pair; only zero
                                        // allows the save.
                                        if (ncantidad == 0)
                                        {
                                            lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "Ya existe primera evaluación semestral para administrativos, para el año: " + dFechaIniSem1.Year.ToString();
                                            return false;

                                        }

                                    }

                                }
                                else
                                {
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha limite establecida :" + dFechaCierreSem1.ToString().Substring(0, 10) + " para la primera evaluación semestral";
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La fecha Cierre no puede ser menor o igual a la fecha inicial";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha final no corresponde como fecha valida final. Fecha final valida es: " + dFechaFinSem1ValidaAño.ToString().Substring(0, 10);
                            return false;
                        }
                    }

                    //Validamos la segunda evaluación semestral
                    if (dFechaIniSem1 == dFechaIniSem2)
                    {
                        // A start of August 1 requires an end of January 31 of the next year; the
                        // closing must be after the start and on or before February 15 of that
                        // next year.
                        if (dFechaFinSem1 == dFechaFinSem2)
                        {
                            if (dFechaCierre > dFechaIniSem1)
                            {
                                if (dFechaCierre <= dFechaCierreSem2)
                                {
                                    //using para verificar o validar que si no exista mas de una evaluacion de administrativos
                                    using (EvaluacionBD loObjeto = new EvaluacionBD(Motor))
                                    {
                                        // Same duplicate check as the first semester, using the
                                        // August to January range.
                                        int ncantidad = loObjeto.ValidaEvaluacionSemestralAdministrativos(dFechaIniSem1, dFechaFinSem1);
                                        if (ncantidad == 0)
                                        {
                                            lblMensajes.Text = "";
                                            return true;
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "Ya existe segunda evaluación semestral para administrativos, para el año: " + dFechaIniSem1.Year.ToString();
                                            return false;

                                        }
                                    }

                                }
                                else
                                {
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha limite establecida :" + dFechaCierreSem2.ToString().Substring(0, 10) + " para la segunda evaluación semestral";
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La fecha cierre no puede ser menor o igual a la fecha inicial";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha final no corresponde como fecha valida final. Fecha final valida es:" + dFechaFinSem2.ToString().Substring(0, 10);
                            return false;
                        }
                    }
                    else
                    {
                        // Reached when the start is neither February 1 nor August 1 of its year;
                        // the message lists both accepted starts.
                        lblMensajes.Text = "La fecha inicial no corresponde, como fecha valida inicial para la ninguna de las dos evaluaciones semestrales: " + dFechaIniSem1ValidaAño.ToString().Substring(0, 10) + " o " + dFechaIniSem2.ToString().Substring(0, 10);
                        return false;
                    }
                }
                catch (Exception ex) { Console.WriteLine(ex.ToString()); return false; }
            }

            else if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Anual")
            {
                // Annual rules for class "1"; unlike the semestral branch, this part has no try
                // block.
                DateTime dFechaCierre;
                DateTime dFechaIni;
                DateTime dFechaFin;
                int nAñoActual = 0;

                DateTime dFechaIniValida;
                DateTime dFechaFinValidaAñoSgte;
                DateTime dFechaCierreValida;

                dFechaCierre = DateTime.Parse(txtFechaCierre.Text);
                dFechaIni = DateTime.Parse(txtFechaIni.Text);
                dFechaFin = DateTime.Parse(txtFechaFin.Text);
                nAñoActual = dFechaIni.Year + 1;

                // Example: start February 1 Y requires end January 31 Y+1, and closing after
                // January 31 Y+1 and on or before February 15 Y+1. Any other start, end or closing
                // returns false with the matching valid date in the message.
                dFechaIniValida = new DateTime(int.Parse(dFechaIni.Year.ToString()), 2, 1);
                dFechaFinValidaAñoSgte = new DateTime(nAñoActual, 1, 31);
                dFechaCierreValida = new DateTime(nAñoActual, 2, 15);

                if (dFechaIni == dFechaIniValida)
                {
                    if (dFechaFin == dFechaFinValidaAñoSgte)
                    {
                        // The closing must fall strictly after the required end and no later than
                        // the closing limit.
                        if (dFechaCierre <= dFechaCierreValida & dFechaCierre > dFechaFinValidaAñoSgte)
                        {
                            return true;
                        }
                        else
                        { lblMensajes.Text = "La fecha de cierre  no es valida. Fecha valida para cierre de la evaluación anual administrativos es :" + dFechaCierreValida.ToString().Substring(0, 10); return false; };
                    }
                    else
                    { lblMensajes.Text = "La fecha de fin no es valida. Fecha valida para fin de evaluación anual administrativos :" + dFechaFinValidaAñoSgte.ToString().Substring(0, 10); return false; };
                }
                else
                { lblMensajes.Text = "La fecha de inicio  no es valida. Fecha valida para inicio de evaluación anual administrativos :" + dFechaIniValida.ToString().Substring(0, 10); return false; }
            }

            else
            { return true; }

        }
        /// <summary>
        /// Clears only the text boxes; the lists and the checkbox keep their selections.
        /// </summary>
        public void LimpiarControles()
        {
            txtEvaluacion.Text = "";
            txtFechaIni.Text = "";
            txtFechaFin.Text = "";
            txtFechaCierre.Text = "";
            txtObs.Text = "";
        }

        /// <summary>
        /// Refills the type list for the newly chosen class; the new type list has no carried-over
        /// selection.
        /// </summary>
        protected void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
            {
                int nEvaluacionClase = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());

                FillTipoEvaluacion(nEvaluacionClase);
            }
        }

        /// <summary>
        /// Adjusts the end-date box for the chosen type, then sets the previous-version checkbox.
        /// </summary>
        protected void ddlCodEvaluacionTipo_SelectedIndexChanged(object sender, EventArgs e)
        {

            // For class "1" Semestral the end date is read-only and cleared, because
            // AsigaFechaFinSemestral computes it from the start date when that date changes.
            if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
            {
                txtFechaFin.ReadOnly = true;
                txtFechaFin.Text = String.Empty;
            }

            else
            {
                txtFechaFin.ReadOnly = false;
            }

            // ValidaVersion runs second and sets Checked and Enabled on every path, so the
            // checkbox state left after this handler is the one ValidaVersion chooses.
            TieneNuevaVersion();
            ValidaVersion();

        }


        /// <summary>
        /// Checks the selected class and type against a configured list of pairs; a match checks
        /// and locks the previous-version box, no match unchecks and unlocks it.
        /// </summary>
        private void TieneNuevaVersion()
        {
            String sCadena = "";

            String sCadena2 = "";
            String[] sclaseesevaluacionxtipo;
            String[] dato;

            List<EntidadClaseTipoEvaluacion> lclaseevatiest = new List<EntidadClaseTipoEvaluacion>();
            List<String> acadenaclase = new List<string>();

            // Configuration key 1112 is read with "2:5" as default and split on commas into
            // "class:type" entries. With the default there is one pair, Clase "2" and Tipo "5".
            sCadena2 = Motor.LeerConfiguracion(1112,"2:5");
            sclaseesevaluacionxtipo = sCadena2.Split(',');

            EntidadClaseTipoEvaluacion clase = null;

            foreach (string lsvarl in sclaseesevaluacionxtipo)
            {
                // dato[0] always exists after Split; an entry without a colon keeps Tipo null,
                // which never equals a list's SelectedValue string.
                dato = lsvarl.Split(':');
                clase = new EntidadClaseTipoEvaluacion();
                clase.Clase = dato[0].ToString();
                if (dato.Length > 1) clase.Tipo = dato[1].ToString();



                lclaseevatiest.Add(clase);

            }



            // The first matching pair sets the checkbox and returns; pairs are compared as strings
            // against the selected values.
            foreach (EntidadClaseTipoEvaluacion lsvarl in lclaseevatiest)
            {
                if (ddlEvaluacionClase.SelectedValue == lsvarl.Clase && ddlCodEvaluacionTipo.SelectedValue == lsvarl.Tipo)
                {
                    chkVersionAnterior.Checked = true;
                    chkVersionAnterior.Enabled = false;
                    return;
                }
            }

            chkVersionAnterior.Checked = false;
            chkVersionAnterior.Enabled = true;
        }


        /// <summary>
        /// Decides the previous-version checkbox from the class, the type text and the start year,
        /// and for some class "1" types also fills the end and closing dates. Every path leaves the
        /// checkbox disabled.
        /// </summary>
        public void ValidaVersion()
        {
            //Fecha de inicio
            DateTime iAnio;
            // Defaults to year 1 when the start box is empty or not a date, so both year
            // conditions below fail and the last branch applies.
            iAnio = new DateTime();

            //Obtenemos el valor de la fecha y el año
            if (!String.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
            {
                iAnio = DateTime.Parse(txtFechaIni.Text);
            }

            // For class "1" with a start year at or above the threshold, the box is always
            // unchecked, whether or not the dates were filled.
            if (ddlEvaluacionClase.SelectedValue.ToString() == "1" && iAnio.Year >= 2017)
            {
                if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)" && ddlCodEvaluacionTipo.SelectedItem.Text.Trim() != "Semestral" && ddlCodEvaluacionTipo.SelectedItem.Text != "Periodo de Prueba")
                {

                    DateTime dFecha_fin;
                    DateTime dFecha_cierre;



                    // For class "1" types other than "Semestral" and "Periodo de Prueba" (their
                    // 180-day end comes from AsigaFechaFinSemestral), the end is SumaDias30 of 360
                    // from the start and the closing is SumaDias30 of 375. Both overwrite
                    // whatever dates are already in the boxes.
                    dFecha_fin = Fecha.SumaDias30(iAnio, 360);
                    dFecha_cierre = Fecha.SumaDias30(iAnio, 375);
                    txtFechaFin.Text = dFecha_fin.ToShortDateString();
                    txtFechaCierre.Text = dFecha_cierre.ToShortDateString();
                    lblMensajes.Text = "";


                }


                // Reached for every type of class "1" in this branch, including the placeholder,
                // "Semestral" and "Periodo de Prueba".
                chkVersionAnterior.Checked = false;
                chkVersionAnterior.Enabled = false;
                return;
            }

            else if (ddlEvaluacionClase.SelectedValue.ToString() == "2" && ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba" && iAnio.Year >= 2012)
            {

                // Class "2" with type "Periodo de Prueba" and a start year at or above its
                // threshold also unchecks the box.
                chkVersionAnterior.Checked = false;
                chkVersionAnterior.Enabled = false;
                return;

            }


            // Any other class, type or year, including an empty start date, checks the box.
            chkVersionAnterior.Checked = true;
            chkVersionAnterior.Enabled = false;
        }

        /// <summary>
        /// Recomputes the dependent dates and the previous-version checkbox whenever the start date
        /// text changes.
        /// </summary>
        protected void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            AsigaFechaFinSemestral();

        }
        /// <summary>
        /// Valida que para evaluaciones semestrales de administrativo se asigne de forma Segura la fecha de fin sin posibilidad de error.
        /// </summary>
        public void AsigaFechaFinSemestral()
        {
            // Fills the end date, and for "Anual" also the closing date, from the start date
            // according to the class "1" type, then calls ValidaVersion. Any exception, including
            // the one thrown for a bad date, only sets lblMensajes.
            try
            {
                String sMens = String.Empty;

                //Se valida que la info no de error con formato errore
                if (!String.IsNullOrEmpty(txtFechaIni.Text) && !Validar.EsFecha(txtFechaIni.Text)) { sMens = "La Fecha Inicial no es válida"; txtFechaFin.Text = String.Empty; txtFechaCierre.Text = String.Empty; }
                else if (!String.IsNullOrEmpty(txtFechaFin.Text) && !Validar.EsFecha(txtFechaFin.Text)) sMens = "La Fecha Final no es válida";
                else if (!String.IsNullOrEmpty(txtFechaCierre.Text) && !Validar.EsFecha(txtFechaCierre.Text)) sMens = "La Fecha de Cierre no es válida";

                // Throwing sends the message to the catch below, so no date is computed and
                // ValidaVersion is skipped. A bad start date has already cleared the end and
                // closing boxes.
                if (!String.IsNullOrEmpty(sMens))
                {
                    throw new System.Exception(sMens);
                }

                // Parsed before the type check, so an empty start date throws here and its
                // exception message goes to lblMensajes.
                DateTime dFechaIni = DateTime.Parse(txtFechaIni.Text);
                // "Semestral" with class "1": the end is Fecha.SumaDias30 of the start and 180,
                // and the closing box is left as it is.
                if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        dFechaIni = DateTime.Parse(txtFechaIni.Text);
                        DateTime dFechaFin = Fecha.SumaDias30(dFechaIni, 180);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    { lblMensajes.Text = "El Formato de la fecha de inicio no es valida"; }


                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    // "Periodo de Prueba" with class "1" gets the same 180 computation; the
                    // closing box is left as it is.
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        dFechaIni = DateTime.Parse(txtFechaIni.Text);
                        DateTime dFechaFin = Fecha.SumaDias30(dFechaIni, 180);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    { lblMensajes.Text = "El Formato de la fecha de inicio no es valida"; }

                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Anual" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {

                    // "Anual" with class "1" uses 360 for the end and 375 for the closing, the
                    // same figures ValidaVersion uses.
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        DateTime dFechaFin = Fecha.SumaDias30(dFechaIni, 360);
                        DateTime dFechaCierre = Fecha.SumaDias30(dFechaIni, 375);
                        txtFechaFin.Text = dFechaFin.ToShortDateString();
                        txtFechaCierre.Text = dFechaCierre.ToShortDateString();
                        lblMensajes.Text = "";

                    }
                    else
                    { lblMensajes.Text = "El Formato de la fecha de inicio no es valida"; }

                }


                //Ocultamos la opcion de evaluación de versiones anteriores
                //Desde 2017 administrativos no requiere habilitar la opcion
                ValidaVersion();

            }
            catch (Exception Ex) { lblMensajes.Text = Ex.Message; }

        }

        /// <summary>
        /// Creamos la entidad Clase y Tipo evaluación
        /// </summary>
        public class EntidadClaseTipoEvaluacion
        {
            /// <summary>
            /// Both parts are kept as strings so they compare directly with SelectedValue of the
            /// class and type lists; Tipo stays null when a configuration entry has no colon.
            /// </summary>
            public String Clase { get; set; }
            public String Tipo { get; set; }


        }


    }
}
