namespace EvbeLio.SS.Web
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.Web;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EvbeLio.SS.BD;
    using EvbeLio.SS.Proceso;


    public class ParticipanteProgramaSaludUC : IUserControl
    {

        #region Variables

        /// <summary>
        /// The request mode, "I" for insert or "U" for update, is reread from the query string on
        /// every load; btnAceptar_Click and Configuracion branch on it.
        /// </summary>
        string sModo;
        protected System.Web.UI.WebControls.TextBox txtCodParticipanteProgramaSalud;
        protected System.Web.UI.WebControls.TextBox txtNumDocParticipante;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoDocumento;
        protected System.Web.UI.WebControls.DropDownList ddlRelacion;
        protected System.Web.UI.WebControls.CheckBox chkAsiste;
        protected System.Web.UI.WebControls.TextBox txtNombre;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        private Motor Motor;
        protected System.Web.UI.WebControls.DropDownList ddlCodProgramaSalud;
        protected System.Web.UI.WebControls.Panel PanelIndividual;
        protected System.Web.UI.WebControls.HiddenField hdCodEjecucionProgramaSalud;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        /// <summary>
        /// Looks up an employee's description by code; an empty result is treated as an unknown
        /// employee.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected System.Web.UI.WebControls.Label lblTipoInscripcion;
        protected System.Web.UI.WebControls.DropDownList ddlTipoInscripcion;
        protected System.Web.UI.WebControls.Label lblConsultas;
        protected System.Web.UI.WebControls.ListBox lstConsultas;
        #endregion

        #region Metodos

        #region Load

        private void Page_Load(Object sender, System.EventArgs e)
        {
            //Validación de tokenAntiForgery 
            try
            {
                if (IsPostBack)
                {
                    // On postbacks the anti-forgery token from the form is checked against its
                    // cookie. A mismatch throws, the label text is set and the exception is
                    // rethrown, so the postback is not processed.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Take the parameter values
            sModo = Page.Request.Params["Modo"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The lookup button gets a client script that targets txtCodEmpleado and txtEmpleado
            // by their rendered client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // If this is the first visit to the page
            if (!Page.IsPostBack)
            {
                ProgramaSaludLsSel Programa = new ProgramaSaludLsSel(Motor, false);
                // The parameter is parsed as a decimal and turned back into text before it goes
                // into the condition, so only a number reaches it: "007" becomes "
                // CodProgramaSalud = 7", and non-numeric or missing input throws.
                Programa.Condicion = " CodProgramaSalud = " + decimal.Parse(Page.Request.Params["CodProgramaSalud"].ToString()).ToString();
                Programa.CargarDatos();
                ddlCodProgramaSalud.DataSource = Programa.DataSource;
                ddlCodProgramaSalud.DataTextField = Programa.DataTextField;
                ddlCodProgramaSalud.DataValueField = Programa.DataValueField;
                ddlCodProgramaSalud.DataBind();
                
                TipoDocumentoLsSel TipoDocumento = new TipoDocumentoLsSel(Motor, false);
                TipoDocumento.CargarDatos();
                ddlCodTipoDocumento.DataSource = TipoDocumento.DataSource;
                ddlCodTipoDocumento.DataTextField = TipoDocumento.DataTextField;
                ddlCodTipoDocumento.DataValueField = TipoDocumento.DataValueField;
                ddlCodTipoDocumento.DataBind();

                // The run code is kept in a hidden field so it survives postbacks;
                // btnAceptar_Click reads it for both individual and list inscription.
                hdCodEjecucionProgramaSalud.Value = decimal.Parse(Page.Request.Params["CodEjecucionProgramaSalud"].ToString()).ToString();

                // The dates are copied as raw text, with no parsing or check.
                txtFechaIni.Text = Page.Request.Params["FecIni"].ToString();
                txtFechaFin.Text = Page.Request.Params["FecFin"].ToString();

                if (sModo == "U")
                {
                    // Update mode needs program, run and document number to find exactly one
                    // participant; if it finds none or several, CargarDatos redirects away.
                    CargarDatos(decimal.Parse(Page.Request.Params["CodProgramaSalud"]), decimal.Parse(Page.Request.Params["CodEjecucionProgramaSalud"]), Page.Request.Params["NumDocParticipante"].ToString());
                }
                else if (sModo == "I")
                {
                    // Only insert mode makes the choice between individual and list inscription
                    // visible.
                    lblTipoInscripcion.Visible = true;
                    ddlTipoInscripcion.Visible = true;
                }
            }
        }


        #endregion

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises the Init event, so the handlers must be wired first; otherwise
            // ParticipanteProgramaSaludUC_Init would not run and Motor would stay null.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlRelacion.SelectedIndexChanged += new System.EventHandler(this.ddlRelacion_SelectedIndexChanged);
            btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ParticipanteProgramaSaludUC_Init);
            this.ddlTipoInscripcion.SelectedIndexChanged += new System.EventHandler(this.ddlTipoInscripcion_SelectedIndexChanged);

        }

        #endregion

        #region Busqueda

        /// <summary>
        /// Reads one participant by program, run and document number and copies its fields into the
        /// form. Exactly one row is required; zero or several rows redirect back to the run screen
        /// with the row count in the message.
        /// </summary>
        private void CargarDatos(decimal dPrograma, decimal dEjecucion, string sConsecutivo)
        {
            try
            {
                using (ParticipanteProgramaSaludBD ParticipanteProgramaSalud = new ParticipanteProgramaSaludBD(this.Motor))
                {

                    ParticipanteProgramaSalud.Seleccionar(dPrograma, dEjecucion, sConsecutivo);
                    ParticipanteProgramaSaludDs.ParticipanteProgramaSalud_TSSDataTable dtDetalle = (ParticipanteProgramaSaludDs.ParticipanteProgramaSalud_TSSDataTable)ParticipanteProgramaSalud.DataSource;
                    if (dtDetalle.Rows.Count == 1)
                    {
                        ParticipanteProgramaSaludDs.ParticipanteProgramaSalud_TSSRow objFila = (ParticipanteProgramaSaludDs.ParticipanteProgramaSalud_TSSRow)dtDetalle.Rows[0];

                        // FindByValue returns null when no item matches, IndexOf then gives -1,
                        // and the selection is cleared rather than an exception being thrown.
                        ddlCodTipoDocumento.SelectedIndex = 
                            ddlCodTipoDocumento.Items.IndexOf(ddlCodTipoDocumento.Items.FindByValue(objFila.CodTipoDocumento.ToString()));

                        ddlCodProgramaSalud.SelectedIndex = 
                            ddlCodProgramaSalud.Items.IndexOf(ddlCodProgramaSalud.Items.FindByValue(dPrograma.ToString()));

                        hdCodEjecucionProgramaSalud.Value = dEjecucion.ToString() ?? "";
                        txtNumDocParticipante.Text = sConsecutivo.ToString() ?? "";
                        txtNombre.Text = objFila.Nombre.ToString();
                        txtCodEmpleado.Text = objFila.CodEmpleado.ToString();
                        // The employee description is looked up again through the helper rather
                        // than read from the row, and disabling the code box keeps the employee
                        // from being changed on the form.
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;
                        ddlRelacion.SelectedIndex = ddlRelacion.Items.IndexOf(ddlRelacion.Items.FindByValue(objFila.Relacion.ToString()));
                        // Only "S" checks the box; any other stored value shows unchecked, which
                        // matches the "S" or "N" that saving writes.
                        if (objFila.Asiste == "S") chkAsiste.Checked = true;
                        else chkAsiste.Checked = false;
                    }
                    else
                    {
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=SSEJ&IdControl=SS/EjecucionProgramaSaludFltUC&IDMM=SSEJ&Modo=I",
                                      "No se puede editar. Registros leidos=" + dtDetalle.Rows.Count.ToString(), "S");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a failed cast of the data source, is logged and its
                // message shown instead of ending the request.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #region Eventos

        private void ParticipanteProgramaSaludUC_Init(object sender, EventArgs e)
        {
            // Motor is built from the certificate held in session, and every database call on this
            // control goes through it. Init runs before Load in the page life cycle, so Page_Load
            // can use it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            string sError = "";

            try
            {
                using (ParticipanteProgramaSaludBD ParticipanteProgramaSalud = new ParticipanteProgramaSaludBD(Motor))
                {
                    // "I" saves the typed participant, "L" inscribes every row of the chosen list,
                    // and any other value does nothing.
                    if (ddlTipoInscripcion.SelectedValue == "I")
                    {
                        // The checks run in order and only the first failure is reported; the
                        // dropdown checks test for an empty list, not for a selection.
                        if (ddlCodTipoDocumento.Items.Count == 0)
                            sError = "Debe escoger un Tipo de Documento";
                        else if (txtNumDocParticipante.Text == "")
                            sError = "Debe especificar un numero de Documento";
                        else if (txtNombre.Text == "")
                            sError = "Debe indicar el Nombre del Participante";
                        else if (txtCodEmpleado.Text == "" || ! Validar.EsNumero(txtCodEmpleado.Text))
                            sError = "El Código del Empleado no es válido";
                        else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") 
                            sError = "El Empleado no esta registrado";
                        else if (ddlRelacion.Items.Count == 0)
                            sError = "Debe indicar una Relacion entre el Participante y el Empleado"; 
                
                        if (sError == "")
                        {
                            // Insert and update pass the same arguments: run, program, document
                            // number, document type, employee, relation value, "S" or "N" for
                            // attendance, and the trimmed name.
                            if (sModo == "I")
                            {
                                ParticipanteProgramaSalud.Insertar(
                                    decimal.Parse(hdCodEjecucionProgramaSalud.Value),
                                    decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value),
                                    txtNumDocParticipante.Text,
                                    decimal.Parse(ddlCodTipoDocumento.SelectedItem.Value),
                                    decimal.Parse(txtCodEmpleado.Text),
                                    ddlRelacion.SelectedItem.Value.ToString(),
                                    chkAsiste.Checked ? "S" : "N",
                                    txtNombre.Text.Trim());
                                // After saving, control returns to the run screen in update mode
                                // for the same run and program; both codes are parsed again, so
                                // the URL carries plain numbers.
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SSEJ&IdControl=SS/EjecucionProgramaSaludFltUC&IDMM=SSEJ&Modo=U&CODEJECUCIONPROGRAMASALUD=" + decimal.Parse(hdCodEjecucionProgramaSalud.Value).ToString() + "&CODPROGRAMASALUD=" + decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value).ToString() + "&HGA=C");
                            
                            }
                            else if (sModo == "U")
                            {
                                ParticipanteProgramaSalud.Actualizar(
                                    decimal.Parse(hdCodEjecucionProgramaSalud.Value), 
                                    decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value), 
                                    txtNumDocParticipante.Text, 
                                    decimal.Parse(ddlCodTipoDocumento.SelectedItem.Value),
                                    decimal.Parse(txtCodEmpleado.Text),
                                    ddlRelacion.SelectedItem.Value.ToString(),
                                    chkAsiste.Checked ? "S" : "N",
                                    txtNombre.Text.Trim());
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SSEJ&IdControl=SS/EjecucionProgramaSaludFltUC&IDMM=SSEJ&Modo=U&CODEJECUCIONPROGRAMASALUD=" + decimal.Parse(hdCodEjecucionProgramaSalud.Value).ToString() + "&CODPROGRAMASALUD=" + decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value).ToString() + "&HGA=C");
                            }
                            else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        else

                        {
                        
                            // Validation errors are shown through HGScript as an error message
                            // rather than in lblMensajes.
                            HGScript.ManejoMensajes(sError, ExcepcionTipo.Error, this.Page);
                        }
                    }
                    else if (ddlTipoInscripcion.SelectedValue == "L")
                    {
                        // SelectedValue is empty when nothing is picked, so this check also covers
                        // an empty list.
                        if (lstConsultas.SelectedValue == "" || lstConsultas.Items.Count == 0)
                            sError = "Seleccione algun archivo de la Lista";

                        if (sError != "")
                            lblMensajes.Text = sError;
                        else
                        {
                            DataTable dtLista = new DataTable();
                            int iColumna = 0;
                            decimal dCodEmpleado, dCodTipoDocumento, dInscritos;
                            string sNombre;
                            bool bInscrito;

                            using (ListaDetBD ListaDet = new ListaDetBD(Motor))
                            {
                                // Loads the detail rows of the selected list; column 1 of each row
                                // holds the value used below as the employee code.
                                ListaDet.Seleccionar(decimal.Parse(lstConsultas.SelectedValue.ToString()));
                                dtLista = ListaDet.DataSourceListaDet;
                                iColumna = 1;
                            }

                            dCodEmpleado = 0;
                            dCodTipoDocumento = 0;
                            dInscritos = 0;
                            bInscrito = false;

                            foreach (DataRow drFila in dtLista.Rows)
                            {
                              try
                              {
                                // A non-numeric value in that column, or a failed insert, skips
                                // that row and the loop goes on with the next one.
                                dCodEmpleado = decimal.Parse(drFila.ItemArray[iColumna].ToString());
                                // A new ParticipanteProgramaSaludPrc is created for each row and
                                // disposed before the insert; it supplies the name and document
                                // type for that row's value.
                                using (ParticipanteProgramaSaludPrc oParticipante = new ParticipanteProgramaSaludPrc(Motor))
                                {
                                    sNombre = oParticipante.ObtenerNombreParticipante(drFila.ItemArray[iColumna].ToString());
                                    dCodTipoDocumento = oParticipante.ObtenerCodTipoDocumentoParticipante(drFila.ItemArray[iColumna].ToString());
                                }
                                // The row's value serves as both document number and employee
                                // code, with relation "E" and attendance "S".
                                ParticipanteProgramaSalud.Insertar(
                                    decimal.Parse(hdCodEjecucionProgramaSalud.Value),
                                    decimal.Parse(ddlCodProgramaSalud.SelectedItem.Value),
                                    dCodEmpleado.ToString(),
                                    dCodTipoDocumento,
                                    dCodEmpleado,
                                    "E",
                                    "S",
                                    sNombre);
                                bInscrito = true;
                                dInscritos++;
                              }
                              catch (Exception exFila)
                              {
                                UtilHG.EventoCatch(exFila);
                              }
                            }

                            // The message compares successful inserts with the row count. For
                            // example, 10 rows with 2 failures give "Se Inscribieron 8 de 10", and
                            // an empty list gives "Se Inscribieron 0 de 0" because bInscrito stays
                            // false.
                            RedireccionDesdeCRUD(null,
                                bInscrito && dInscritos == dtLista.Rows.Count ? "El registro se creó correctamente. " : "Se Inscribieron " + dInscritos.ToString() + " de " + dtLista.Rows.Count.ToString() + " Registros de la Coleccion",
                                "S", null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the row loop, such as a failed list read or an unparsable hidden
                // run code, are logged and shown in the label.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;

            }
        }

        #endregion

        #region Cambio de Valor en TextBox

        /// <summary>
        /// Validates the typed employee code and fills txtEmpleado from the lookup. The label
        /// always ends up holding this check's result, empty on success, and ActualizarDatos then
        /// resets name and document number from the relation.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string value = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
            {
                value = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                if (ddlRelacion.SelectedItem.Text == "Empleado")
                {
                    txtNombre.Text = txtEmpleado.Text; 
                    txtNumDocParticipante.Text = txtCodEmpleado.Text;
                }
            }
            else
            {
                lblMensajes.Text = "";
                txtEmpleado.Text = "";
            }

            string sError = "";
            // For example, "12A" fails here with "El Código del Empleado no es válido", while "15"
            // with no match in the lookup gets "El Empleado no existe".
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Código del Empleado no es válido";

            if (sError == "" && txtCodEmpleado.Text != "")
            {
                if (value == "")
                    sError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = value;
                    if (ddlRelacion.SelectedItem.Text == "Empleado")
                    {
                        txtNombre.Text = txtEmpleado.Text;
                        txtNumDocParticipante.Text = txtCodEmpleado.Text;
                    }
                }
            } 
            lblMensajes.Text = sError;
            // With a relation other than "Empleado", this clears the name and document number even
            // after a valid employee code.
            ActualizarDatos();
        }

        private void ddlRelacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ActualizarDatos();
        }

        /// <summary>
        /// Matches on the item text "Empleado", not its value. That relation copies the employee
        /// description and code into name and document number, and any other relation empties both
        /// fields.
        /// </summary>
        private void ActualizarDatos()
        {
            if (ddlRelacion.SelectedItem.Text == "Empleado")
            {
                txtNombre.Text = txtEmpleado.Text;
                txtNumDocParticipante.Text = txtCodEmpleado.Text;
            }
            else
            {
                txtNombre.Text = "";
                txtNumDocParticipante.Text = "";
            }
 
        }

        /// <summary>
        /// Switches between the individual fields and the list picker. Choosing "L" reloads the
        /// available lists each time, and any other value only clears the message.
        /// </summary>
        private void ddlTipoInscripcion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            if (ddlTipoInscripcion.SelectedValue == "I")
            {
                lblConsultas.Visible = false;
                lstConsultas.Visible = false;
                PanelIndividual.Visible = true;
                txtCodEmpleado.Visible = true;
                btnCodEmpleado.Visible = true;
                txtEmpleado.Visible = true;
                ddlRelacion.Visible = true;
                chkAsiste.Visible = true;
                ddlCodTipoDocumento.Visible = true;
                txtNumDocParticipante.Visible = true;
                txtNombre.Visible = true;
            }
            else if (ddlTipoInscripcion.SelectedValue == "L")
            {
                lblConsultas.Text = "Listas";
                lblConsultas.Visible = true;
                lstConsultas.Visible = true;
                PanelIndividual.Visible = false;
                txtCodEmpleado.Visible = false;
                btnCodEmpleado.Visible = false;
                txtEmpleado.Visible = false;
                ddlRelacion.Visible = false;
                chkAsiste.Visible = false;
                ddlCodTipoDocumento.Visible = false;
                txtNumDocParticipante.Visible = false;
                txtNombre.Visible = false;

                try
                {
                    // If loading the lists fails, the error is logged and shown, and the list box
                    // is left as it was.
                    using (ListaLsSel Lista = new ListaLsSel(Motor, false))
                    {
                        Lista.CargarDatos();
                        lstConsultas.DataSource = Lista.DataSource;
                        lstConsultas.DataTextField = Lista.DataTextField;
                        lstConsultas.DataValueField = Lista.DataValueField;
                        lstConsultas.DataBind();
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        #endregion

        #region IUserControl Members

        public override void Configuracion()
        {
            // The third flag is true only in insert mode; sModo is set in Page_Load, so before
            // that it is null and the flag is false.
            base.ConfigurarBotones(false, true, sModo == "I", true);
            base.ConfigurarNavegacion(false, true, null, true, null);
        }

        #endregion
        #endregion

    }

}
