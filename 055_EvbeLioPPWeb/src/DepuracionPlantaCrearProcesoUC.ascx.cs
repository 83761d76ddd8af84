/*
 * Runs the ASP.NET form for creating, editing or viewing a debugging process, chosen by the "Modo"
 * query value: "I" inserts, "U" updates and "E" shows read-only. On first load, Page_Load reads
 * the process through DepuracionPlantaBD into dsProceso, copies its "S" flags onto the 21
 * criterion checkboxes, and locks fields by mode and state. On postback, btnAceptar_Click
 * validates the form and builds one name/flag pair per checkbox, then inserts or updates the
 * process and redirects. lkbIniciarProceso_Click starts an existing process once its schedule
 * exists. Every database call goes through obMotor, which OnInit builds from the session
 * certificate before any handler runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Class DepuracionPlantaCrearProcesoUC.
    /// </summary>
    public class DepuracionPlantaCrearProcesoUC : System.Web.UI.UserControl
    {

        #region Controles
        /// <summary>
        /// The ds proceso
        /// </summary>
        protected System.Data.DataSet dsProceso;
        /// <summary>
        /// RBTNs the seleccionar todo personal.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButton RBtnSeleccionarTodoPersonal;
        /// <summary>
        /// RBTNs the seleccionar todo laboral.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButton RBtnSeleccionarTodoLaboral;
        #endregion Controles
        /// <summary>
        /// The motor
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// The txt descripcion
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        /// <summary>
        /// The txt codigo proceso
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCodProceso;
        /// <summary>
        /// The TXT tipo proceso
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlTipoProceso;
        /// <summary>
        /// The TXT fecha corte
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtFechaDeCorte;
        /// <summary>
        /// The txt email
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtEmail;
        /// <summary>
        /// The la estado
        /// </summary>
        protected System.Web.UI.WebControls.Label laEstado;
        /// <summary>
        /// The TXT estado
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        /// <summary>
        /// The ddl es restrictivo
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlEsRestrictivo;
        /// <summary>
        /// The LBN todo personal
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lbnTodoPersonal;
        /// <summary>
        /// The LBN todo laboral
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lbnTodoLaboral;
        /// <summary>
        /// The CHK nombre1
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkNombre1;
        /// <summary>
        /// The CHK fecha ingreso empresa
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkFechaIngresoEmpresa;
        /// <summary>
        /// The CHK nombre2
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkNombre2;
        /// <summary>
        /// The CHK cod nivel contratacion
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodNivelContratacion;
        /// <summary>
        /// The CHK apellido1
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkApellido1;
        /// <summary>
        /// The CHK cod cargo empresa
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodCargoEmpresa;
        /// <summary>
        /// The CHK apellido2
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkApellido2;
        /// <summary>
        /// The CHK grado
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkGrado;
        /// <summary>
        /// The CHK num documento
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkNumDocumento;
        /// <summary>
        /// The CHK cod situacion laboral
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodSituacionLaboral;
        /// <summary>
        /// The CHK fecha nacimiento
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkFechaNacimiento;
        /// <summary>
        /// The CHK cod nivel dicta
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodNivelDicta;
        /// <summary>
        /// The CHK direccion residencia
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkDireccionResidencia;
        /// <summary>
        /// The CHK cod area educativa
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodAreaEducativa;
        /// <summary>
        /// The CHK email
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkEmail;
        /// <summary>
        /// The CHK telefono
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkTelefono;
        /// <summary>
        /// The CHK movil
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkMovil;
        /// <summary>
        /// The CHK cod area educativa tecnica
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodAreaEducativaTecnica;
        /// <summary>
        /// The CHK cod estado civil
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodEstadoCivil;
        /// <summary>
        /// The CHK cod nivel educacion
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodNivelEducacion;
        /// <summary>
        /// The CHK cod profesion
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkCodProfesion;
        /// <summary>
        /// The LKB iniciar proceso
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lkbIniciarProceso;
        /// <summary>
        /// The BTN aceptar
        /// </summary>
        protected System.Web.UI.WebControls.Button btnAceptar;
        /// <summary>
        /// The lbl mensajes
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// The txt mensaje
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtMensajeInicial;
        /// <summary>
        /// Text for the restrictive message, passed to InsertarProceso and ActualizarProceso next
        /// to txtMensajeInicial; mode "E" disables it.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtMensajeRestirctivo;
        /// <summary>
        /// Label of the e-mail accounts field, whose CSS class ddlTipoProceso_SelectedIndexChanged
        /// switches by process type.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbCorreos;
        /// <summary>
        /// The ITEMSDEPURACION
        /// </summary>
        const int ITEMSDEPURACION = 21;
        /// <summary>
        /// The ob motor
        /// </summary>
        EVROLIN.HG.BD.Motor obMotor;

        /// <summary>
        /// Configura el código de usuario para la inicialización de la página.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Event handlers are wired here, before base.OnInit, so they are attached before the
            // Load event fires.
            InitializeComponent();
            base.OnInit(e);
            // Every DepuracionPlantaBD and ClasesGeneralesBD in this control is built on this
            // Motor, so it must exist before Page_Load and the click handlers run; it depends on a
            // "Certificado" object already in the session.
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.dsProceso = new System.Data.DataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsProceso)).BeginInit();
            this.txtCodProceso.TextChanged += new System.EventHandler(this.txtCodProceso_TextChanged);
            this.ddlTipoProceso.SelectedIndexChanged += new System.EventHandler(this.ddlTipoProceso_SelectedIndexChanged);
            this.lbnTodoPersonal.Click += new System.EventHandler(this.lbnTodoPersonal_Click);
            this.lbnTodoLaboral.Click += new System.EventHandler(this.lbnTodoLaboral_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.lkbIniciarProceso.Click += new System.EventHandler(this.lkbIniciarProceso_Click);
            // 
            // dsProceso
            // 
            this.dsProceso.DataSetName = "NewDataSet";
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsProceso)).EndInit();

        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Postbacks must carry a valid anti-forgery token before any other Load work or click
            // handler runs.
            try
            {
                if (this.IsPostBack)
                {
                    // Only postbacks are checked, because the first GET has no form token to
                    // validate yet.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set, but the rethrow ends the request, so the page's normal
                // rendering does not follow.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrowing stops the rest of Page_Load and every postback handler from running
                // on a failed token.
                throw;
            }

            // Both client scripts are registered on every request, postbacks included, so they
            // stay on the page after each round trip.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());

            // Everything below only sets up the first render; on postbacks the controls keep their
            // state through ViewState.
            if (!Page.IsPostBack)
            {
                // Adds a client-side confirmation, so the start-process postback only fires after
                // the user accepts the dialog.
                this.lkbIniciarProceso.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("Desea iniciar el proceso?"));

                // In insert mode there is no saved process yet, so the state selector and the
                // start link are hidden.
                if (this.Page.Request["Modo"] == "I")
                {
                    this.laEstado.Visible = false;
                    this.ddlEstado.Visible = false;
                    lkbIniciarProceso.Visible = false;
                }

                // Update mode loads the stored process and mirrors its flags onto the checkboxes
                // before binding.
                if (Page.Request["Modo"] == "U")
                {
                    // The code comes straight from the query string; on a load failure the error
                    // goes to lblMensajes and dsProceso keeps its previous contents.
                    ConsultarProceso(this.Page.Request["CodProceso"]);
                    // Must follow ConsultarProceso, because it reads the first row of the DataSet
                    // that call fills.
                    EstablecerEstadoCriterios();
                    // Runs the page's binding expressions after dsProceso is filled, so bound
                    // fields show the loaded process.
                    Page.DataBind();
                    // Type "2" may not use the grade criterion, the same rule
                    // ddlTipoProceso_SelectedIndexChanged applies when the user changes type.
                    if (ddlTipoProceso.SelectedValue == "2") chkGrado.Enabled = false;
                    // Runs after DataBind, so the text ValidadProceso returns for the code
                    // replaces whatever binding put in the description box.
                    using (var dp = new DepuracionPlantaBD(obMotor))
                    {
                        txtDescripcion.Text = dp.ValidadProceso(txtCodProceso.Text);
                    }
                }

                // Read-only mode disables every input and hides both select-all links, then loads
                // and binds the process just like update mode.
                if (Page.Request["Modo"] == "E")
                {
                    //bloqueamos todos los campos del mantenimiento de creación de prceso.
                    txtCodProceso.Enabled = false;
                    txtDescripcion.Enabled = false;
                    txtFechaDeCorte.Enabled = false;
                    ddlTipoProceso.Enabled = false;
                    ddlEstado.Enabled = false;
                    ddlTipoProceso.Enabled = false;
                    chkNombre1.Enabled = false;
                    chkNombre2.Enabled = false;
                    chkApellido1.Enabled = false;
                    chkApellido2.Enabled = false;
                    chkNumDocumento.Enabled = false;
                    chkFechaNacimiento.Enabled = false;
                    chkDireccionResidencia.Enabled = false;
                    chkEmail.Enabled = false;
                    chkTelefono.Enabled = false;
                    chkMovil.Enabled = false;
                    chkCodNivelEducacion.Enabled = false;
                    chkCodProfesion.Enabled = false;
                    chkFechaIngresoEmpresa.Enabled = false;
                    chkCodNivelContratacion.Enabled = false;
                    chkCodCargoEmpresa.Enabled = false;
                    chkGrado.Enabled = false;
                    chkCodSituacionLaboral.Enabled = false;
                    chkCodNivelDicta.Enabled = false;
                    chkCodAreaEducativa.Enabled = false;
                    chkCodAreaEducativaTecnica.Enabled = false;
                    chkCodEstadoCivil.Enabled = false;
                    txtEmail.Enabled = false;
                    ddlEsRestrictivo.Enabled = false;
                    lbnTodoLaboral.Visible = false;
                    lbnTodoPersonal.Visible = false;
                    txtMensajeRestirctivo.Enabled = false;
                    txtMensajeInicial.Enabled = false;
                    // Loading comes after disabling, so the checkboxes show the stored flags but
                    // cannot be changed.
                    ConsultarProceso(this.Page.Request["CodProceso"]);
                    EstablecerEstadoCriterios();
                    Page.DataBind();
                }

                // Runs in every mode after the blocks above: any state other than "0" freezes
                // code, description and cut-off date and hides the start link. Insert passes "0"
                // as the state, and the update branch of btnAceptar_Click saves only while the
                // state is "0".
                if (ddlEstado.SelectedValue != "0")
                {
                    txtCodProceso.Enabled = false;
                    txtDescripcion.Enabled = false;
                    txtFechaDeCorte.Enabled = false;
                    lkbIniciarProceso.Visible = false;
                }
            }
        }

        /// <summary>
        /// Consultars the proceso.
        /// </summary>
        /// <param name="strCodigoProceso">The string codigo proceso.</param>
        private void ConsultarProceso(string strCodigoProceso)
        {

            // Errors are turned into a message on lblMensajes instead of being rethrown, so page
            // setup continues with whatever dsProceso held before.
            try
            {
                // The data-access object is disposed as soon as the DataSet is returned.
                using (var dp = new DepuracionPlantaBD(obMotor))
                {
                    // Replaces the empty "NewDataSet" made in InitializeComponent;
                    // EstablecerEstadoCriterios and DataBind read this instance.
                    dsProceso = dp.ConsultarProceso(strCodigoProceso);
                }
            }
            catch (ApplicationException f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
            }
        }


        /// <summary>
        /// Establecers the estado criterios.
        /// </summary>
        private void EstablecerEstadoCriterios()
        {
            // Expects dsProceso to hold at least one table; with zero rows no control is changed,
            // so the form keeps its defaults.
            if (dsProceso.Tables[0].Rows.Count > 0)
            {
                // Only the first row is used; one process code is expected to give one row.
                DataRow dr = dsProceso.Tables[0].Rows[0];
                // Each criterion column is a flag where only "S" means checked; any other value,
                // including DBNull (which ToString turns into ""), unchecks the box.
                chkNombre1.Checked = (dr["nombre1"].ToString() == "S" ? true : false);
                chkNombre2.Checked = (dr["nombre2"].ToString() == "S" ? true : false);
                chkApellido1.Checked = (dr["apellido1"].ToString() == "S" ? true : false);
                chkApellido2.Checked = (dr["apellido2"].ToString() == "S" ? true : false);
                chkNumDocumento.Checked = (dr["numdocumento"].ToString() == "S" ? true : false);
                chkFechaNacimiento.Checked = (dr["fechanacimiento"].ToString() == "S" ? true : false);
                chkDireccionResidencia.Checked = (dr["direccionresidencia"].ToString() == "S" ? true : false);
                chkEmail.Checked = (dr["email"].ToString() == "S" ? true : false);
                chkTelefono.Checked = (dr["telefono"].ToString() == "S" ? true : false);
                chkMovil.Checked = (dr["movil"].ToString() == "S" ? true : false);
                chkCodNivelEducacion.Checked = (dr["codniveleducacion"].ToString() == "S" ? true : false);
                chkCodProfesion.Checked = (dr["codprofesion"].ToString() == "S" ? true : false);
                chkFechaIngresoEmpresa.Checked = (dr["fechaingresoempresa"].ToString() == "S" ? true : false);
                chkCodNivelContratacion.Checked = (dr["codnivelcontratacion"].ToString() == "S" ? true : false);
                chkCodCargoEmpresa.Checked = (dr["codcargoempresa"].ToString() == "S" ? true : false);
                chkGrado.Checked = (dr["grado"].ToString() == "S" ? true : false);
                chkCodSituacionLaboral.Checked = (dr["codsituacionlaboral"].ToString() == "S" ? true : false);
                chkCodNivelDicta.Checked = (dr["codniveldicta"].ToString() == "S" ? true : false);
                chkCodAreaEducativa.Checked = (dr["codareaeducativa"].ToString() == "S" ? true : false);
                chkCodAreaEducativaTecnica.Checked = (dr["codareaeducativatecnica"].ToString() == "S" ? true : false);
                // FindByValue returns null for an unknown type code, IndexOf(null) returns -1, and
                // SelectedIndex -1 clears the selection instead of failing.
                ddlTipoProceso.SelectedIndex = ddlTipoProceso.Items.IndexOf(ddlTipoProceso.Items.FindByValue(dr["codtipoproceso"].ToString()));
                chkCodEstadoCivil.Checked = (dr["codestadocivil"].ToString() == "S" ? true : false);
                txtEmail.Text = dr["Correos"].ToString();
                // A null EsRestrictivo leaves the dropdown on its markup default.
                if (dr["EsRestrictivo"] != System.DBNull.Value) ddlEsRestrictivo.SelectedValue = dr["EsRestrictivo"].ToString();
            }
        }

        /// <summary>
        /// Seleccionadoses this instance.
        /// </summary>
        /// <returns>System.Int32.</returns>
        private int Seleccionados()
        {
            // Counts checked CheckBoxes among this control's direct children only; a checkbox
            // nested in another container is not counted.
            int seleccionados = 0;
            foreach (Control barra in this.Controls)
            {
                if (barra is CheckBox)
                {

                    CheckBox cb = (CheckBox)barra;
                    if (cb.Checked)
                        seleccionados++;
                }
            }

            // btnAceptar_Click treats a result of 0 as "no criterion chosen".
            return seleccionados;
        }

        /// <summary>
        /// Maneja el evento LkbIniciarProcesoClick.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void lkbIniciarProceso_Click(object sender, EventArgs e)
        {
            // Clears any earlier message so only this attempt's outcome is shown.
            lblMensajes.Text = "";
            try
            {
                using (var dp = new DepuracionPlantaBD(obMotor))
                {
                    // A process can only start once its schedule dates exist; otherwise the user
                    // gets a message and nothing is started.
                    if (dp.FechasEstablecidas(txtCodProceso.Text))
                    {
                        // The cut-off date is parsed with DateTime.Parse in the current culture; a
                        // bad value throws and ends in the generic catch below, which writes the
                        // message to lblMensajes.
                        dp.IniciarProceso(txtCodProceso.Text, DateTime.Parse(txtFechaDeCorte.Text));
                        // After a successful start the user goes to the process list in "S" mode.
                        Response.Redirect("Default.aspx?IdMenu=PPDP&IdControl=PP/DepuracionPlantaFlUC&Modo=S");
                    }
                    else
                        lblMensajes.Text = "No se ha configurado el cronograma para este proceso";
                }
            }
            catch (ApplicationException f)
            {
                // ApplicationException and other exceptions are handled the same way: logged
                // through EventoCatch, with its result shown on lblMensajes.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
            }

        }

        /// <summary>
        /// Handles the Click event of the LbnTodoPersonal control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void lbnTodoPersonal_Click(object sender, EventArgs e)
        {
            // Scans the direct child controls and checks the 13 personal-data criteria by ID;
            // boxes already checked stay checked and no box is ever cleared.
            foreach (Control barra in this.Controls)
            {
                if (barra is CheckBox)
                {

                    CheckBox cb = (CheckBox)barra;
                    // Matches on the control ID, so renaming a checkbox in markup drops it from
                    // this group without any error.
                    switch (cb.ID.ToString())
                    {
                        case "chkNombre1":
                        case "chkNombre2":
                        case "chkApellido1":
                        case "chkApellido2":
                        case "chkNumDocumento":
                        case "chkFechaNacimiento":
                        case "chkDireccionResidencia":
                        case "chkEmail":
                        case "chkTelefono":
                        case "chkMovil":
                        case "chkCodNivelEducacion":
                        case "chkCodProfesion":
                        case "chkCodEstadoCivil":
                            cb.Checked = true;
                            break;

                    }

                }
            }
        }

        /// <summary>
        /// Handles the Click event of the lbnTodoLaboral control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void lbnTodoLaboral_Click(object sender, EventArgs e)
        {
            // Checks the seven work-data criteria plus chkGrado, together covering the 8 criteria
            // not in the personal group; like the personal link it never clears a box.
            foreach (Control barra in this.Controls)
            {
                if (barra is CheckBox)
                {

                    CheckBox cb = (CheckBox)barra;
                    switch (cb.ID.ToString())
                    {
                        case "chkFechaIngresoEmpresa":
                        case "chkCodNivelContratacion":
                        case "chkCodCargoEmpresa":
                        case "chkCodSituacionLaboral":
                        case "chkCodNivelDicta":
                        case "chkCodAreaEducativa":
                        case "chkCodAreaEducativaTecnica":
                            cb.Checked = true;
                            break;
                        case "chkGrado":
                            // Grade follows its Enabled state, so for process type "2", where
                            // ddlTipoProceso_SelectedIndexChanged disables it, "select all" leaves
                            // it unchecked.
                            cb.Checked = cb.Enabled;
                            break;

                    }


                }
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlTipoProceso control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ddlTipoProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Type "2" forbids the grade criterion, so it is disabled and cleared, and the e-mail
            // label gets the "FormaEtiqueta" class.
            if (ddlTipoProceso.SelectedValue == "2")
            {
                chkGrado.Enabled = false;
                chkGrado.Checked = false;
                lbCorreos.CssClass = "FormaEtiqueta";
            }
            // Type "1" enables grade again without checking it and gives the e-mail label the
            // optional style; any other value leaves both unchanged.
            if (ddlTipoProceso.SelectedValue == "1")
            {
                chkGrado.Enabled = true;
                lbCorreos.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtCodProceso control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void txtCodProceso_TextChanged(object sender, EventArgs e)
        {
            // Codes are stored in upper case, e.g. "dp01" becomes "DP01", so this runs before the
            // click handler reads the box on the same postback.
            txtCodProceso.Text = txtCodProceso.Text.ToUpper();
        }

        /// <summary>
        /// Holds the message of the last failed check in btnAceptar_Click; it stays empty only when
        /// every check passes.
        /// </summary>
        private string sMensaje = "";
        /// <summary>
        /// Handles the Click event of the btnAceptar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            // Each later check overwrites the message, so only the last failing check is shown;
            // the cut-off date check runs last and wins, e.g. an empty code together with an empty
            // date shows only the date message.
            if (Seleccionados() == 0) sMensaje = "Debe seleccionar por lo menos un criterio para el proceso.";
            if (txtDescripcion.Text == "") sMensaje = "Debe ingresar la descripción.";
            if (txtCodProceso.Text == "") sMensaje = "Debe ingresar el codigo del proceso de depuración.";
            if (ddlTipoProceso.SelectedValue == "0") sMensaje = "Debe seleccionar un Tipo de Proceso.";
            // A non-empty date must pass Validar.EsFecha; an empty one fails with its own message.
            if (txtFechaDeCorte.Text != "")
            { if (!Validar.EsFecha(txtFechaDeCorte.Text)) sMensaje = "El campo Fecha de Corte no tiene el formato correcto"; }
            else { sMensaje = "Debe Ingresar una Fecha de Corte"; }

            // Nothing is written unless every check passed; otherwise the else branch at the end
            // shows sMensaje.
            if (sMensaje == "")
            {
                using (var clG = new ClasesGeneralesBD(obMotor))
                {
                    try
                    {
                        using (var dp = new DepuracionPlantaBD(obMotor))
                        {
                            // One slot per criterion checkbox; the loop below assumes no more than
                            // ITEMSDEPURACION (21) direct CheckBox children, or the index runs
                            // past the array.
                            DepuracionPlantaBD.CampoCl[] campos = new DepuracionPlantaBD.CampoCl[ITEMSDEPURACION];
                            int i = 0;
                            foreach (Control barra in this.Controls)
                            {
                                if (barra is CheckBox)
                                {
                                    CheckBox cb = (CheckBox)barra;
                                    // Removes the three-character "chk" prefix to get the
                                    // criterion name, e.g. "chkNombre1" gives "Nombre1", in the
                                    // order the checkboxes appear in Controls.
                                    campos[i]._nombre = cb.ID.ToString().Substring(3);
                                    campos[i]._estado = cb.Checked;
                                    i++;
                                }
                            }
                            // In read-only mode saving does not write anything: it stores a
                            // Navegar pointing back to the history list in the session and
                            // redirects to the InconsistenciaHistLab control.
                            if (Page.Request["Modo"] == "E")
                            {
                                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Lista, "Default.aspx?IdMenu=PPDB&IdControl=PP/InconsistenciaHistLabFltUC");
                                Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "InconsistenciaHistLab", "E"));
                            }
                            // Insert path. Type "2" needs extra checks before InsertarProceso, and
                            // type "1" saves an empty e-mail list with esRestrictivo left at "S".
                            if (Page.Request["Modo"] == "I")
                            {
                                try
                                {
                                    string correos = "";
                                    string esRestrictivo = "S";
                                    int exitosRPS = 0;
                                    if (ddlTipoProceso.SelectedValue == "2")
                                    {
                                        // Only one active type "2" validation process is allowed,
                                        // so a second one is refused with a message.
                                        if (!dp.ValidarProcesosValidacion())
                                        {
                                            throw new ApplicationException("Ya existe un proceso de Validación de Información activo");
                                        }
                                        int correosAEnviar = 0;
                                        if (txtEmail.Text != "")
                                        {
                                            string[] arrayCorreos = txtEmail.Text.Split(';');
                                            correosAEnviar = arrayCorreos.Length;
                                            foreach (var item in arrayCorreos)
                                            {
                                                if (Validar.EsEmail(item))
                                                {
                                                    exitosRPS++;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For type "2" the e-mail list is mandatory.
                                            throw new ApplicationException("El Campo Cuentas de Correo es requerido.");
                                        }

                                        if (exitosRPS == correosAEnviar)
                                        {
                                            correos = txtEmail.Text;
                                            // The restrictive flag comes from the dropdown only
                                            // for type "2"; other types keep the default "S".
                                            esRestrictivo = ddlEsRestrictivo.SelectedItem.Value;
                                        }
                                        else
                                        {
                                            throw new ApplicationException("Correo(s) ingresado(s) No Valido(s) ");
                                        }
                                    }
                                    // New processes are saved with state "0", the value that
                                    // Page_Load and the update branch treat as still editable;
                                    // Fecha.ParseFecha converts the date already checked by
                                    // Validar.EsFecha.
                                    dp.InsertarProceso(txtCodProceso.Text, txtDescripcion.Text, Fecha.ParseFecha(txtFechaDeCorte.Text), "0", ddlTipoProceso.SelectedValue, campos, correos, esRestrictivo, txtMensajeInicial.Text, txtMensajeRestirctivo.Text);
                                    // Redirects only after a successful insert; any exception
                                    // stays on the page with its message.
                                    Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Gestionar Proceso", Page.Request["Modo"]));
                                }
                                catch (ApplicationException f)
                                {
                                    // This inner handler catches insert failures, so they do not
                                    // reach the outer catch.
                                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
                                }
                                catch (Exception f)
                                {
                                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
                                }
                            }
                            // Update path: saving happens only while the stored state is "0"; for
                            // any other state the click does nothing and shows no message.
                            if (Page.Request["Modo"] == "U")
                            {
                                if (ddlEstado.SelectedValue == "0")
                                {
                                    string correos = "";
                                    string esRestrictivo = "S";
                                    int correosAEnviar = 0;
                                    int exitosRPS = 0;
                                    // Unlike insert, update does not check for another active
                                    // validation process, and it validates e-mails only for type
                                    // "2".
                                    if (ddlTipoProceso.SelectedValue == "2")
                                    {
                                        if (txtEmail.Text != "")
                                        {
                                            string[] arrayCorreos = txtEmail.Text.Split(';');
                                            correosAEnviar = arrayCorreos.Length;
                                            foreach (var item in arrayCorreos)
                                            {
                                                if (Validar.EsEmail(item))
                                                {
                                                    exitosRPS++;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            throw new ApplicationException("El Campo Cuentas de Correo es requerido.");
                                        }
                                    }
                                    // For types other than "2" both counters stay 0, so the test
                                    // passes and the process is updated with the typed e-mail text
                                    // and the dropdown's restrictive value.
                                    if (exitosRPS == correosAEnviar)
                                    {
                                        correos = txtEmail.Text;
                                        esRestrictivo = ddlEsRestrictivo.SelectedItem.Value;
                                        dp.ActualizarProceso(txtCodProceso.Text, txtDescripcion.Text, Fecha.ParseFecha(txtFechaDeCorte.Text), "0", ddlTipoProceso.SelectedValue, campos, correos, esRestrictivo, txtMensajeInicial.Text, txtMensajeRestirctivo.Text);

                                        // Redirects to process management with the current mode
                                        // only after ActualizarProceso returns.
                                        Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Gestionar Proceso", Page.Request["Modo"]));
                                    }
                                    else
                                    {
                                        throw new ApplicationException("Correo(s) ingresado(s) No Valido(s) ");
                                    }
                                }
                            }
                        }
                    }
                    catch (ApplicationException f)
                    {
                        // Any exception from the branches above, including the ones thrown for
                        // invalid e-mails, is logged through EventoCatch and shown on lblMensajes.
                        lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
                    }
                    catch (Exception f)
                    {
                        lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(obMotor, f, "PP", "DepuracionPlantaCrearProcesoUC");
                    }
                }
            }
            else lblMensajes.Text = sMensaje;
        }

    }
}
