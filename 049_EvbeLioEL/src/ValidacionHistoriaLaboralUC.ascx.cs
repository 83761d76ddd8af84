/*
 * An ASP.NET user control that serves as the form for one labour-history inconsistency of the user
 * held in session, in one of three modes read from the request: "I" (insert), "U" (update) or "S"
 * (review). OnInit builds the shared database engine `obMotor` that every lookup, query and save
 * here depends on. On first load the control fills the lookup lists; in "U" and "S" modes it also
 * loads the stored record and calls AsignarEstados. AsignarEstados decides which fields are
 * editable, and in update and insert modes it does so from a bit mask of options tied to the
 * selected inconsistency type. Saving runs validarDatos against that same enabled state, then
 * inserts or updates through the process object and redirects to the filter control.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    /// Code-behind for the user control; the protected fields below are the server controls it
    /// reads and writes, and `lblMensajes` is the one label used here to show validation and save
    /// errors.
    /// </summary>
    public class ValidacionHistoriaLaboralUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.Button btnCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.TextBox txtCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoInconsistencia;
        protected System.Web.UI.WebControls.DropDownList ddlCodAccionSecretaria;
        protected System.Web.UI.WebControls.DropDownList ddlCodNovedad;
        protected System.Web.UI.WebControls.Label lbNovedad;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdmvo;
        protected System.Web.UI.WebControls.TextBox txtNumeroActoAdmvo;
        protected System.Web.UI.WebControls.TextBox txtObservacionesEmpleado;
        protected System.Web.UI.WebControls.TextBox txtObservacionesSecretaria;
        protected System.Web.UI.WebControls.Button btnGuardar;
        protected System.Web.UI.WebControls.Label lbFechaInicial;
        protected System.Web.UI.WebControls.Label lbFechaFinal;
        protected System.Web.UI.WebControls.Label lbFechaActoAdmvo;
        protected System.Web.UI.WebControls.Label lbActoAdmvo;
        protected System.Web.UI.WebControls.Label lbNumActoAdmvo;
        protected System.Web.UI.WebControls.Label lbInstitucion;
        protected System.Web.UI.WebControls.Label lbCodUbicacionLaboral;
        protected System.Web.UI.WebControls.Label lbMensajes;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Label lbFormatoFechaIni;
        protected System.Web.UI.WebControls.Label lbFormatoFechaFin;
        protected System.Web.UI.WebControls.Label lbFormatoFechaAA;
        protected System.Web.UI.WebControls.Label lbObservacionesEmpleado;
        /// <summary>
        /// Database engine shared by every BD, list and process object in this control; it is
        /// created in OnInit, so it exists before Page_Load runs.
        /// </summary>
        private Motor obMotor;
        /// <summary>
        /// Bit mask of fields required by the selected inconsistency type; Page_Load sets it from
        /// the stored record, and AsignarEstados overwrites it with the value from
        /// ConsultarOpciones.
        /// </summary>
        private int Opciones;
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the client search script under the key "Buscar", and the two click
            // handlers below call into it; a second registration with the same key is ignored, so
            // running this on every request adds it once.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The client IDs of the code box and the description box are passed in, so the search
            // popup opened by this button writes its result back into those two fields.
            btnCodDependencia.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));
            btnCodCiudadUbicacionLaboral.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadUbicacionLaboral.ClientID, txtCiudadUbicacionLaboral.ClientID));
            // Reads the stored type of the inconsistency named in the request. Any exception is
            // swallowed, so in insert mode, or when the query returns no row, Opciones keeps its
            // current value and loading continues.
            try
            {
                using (ValidacionHistoriaLaboralBD Obj = new ValidacionHistoriaLaboralBD(obMotor))
                {
                     DataSet dsDatos = Obj.ConsultarInconsistenciasPorEmpleado(Request["CodInconsistencia"], Session["Usuario"].ToString());     
                     // Takes the first row only; the query result is treated as one record per
                     // inconsistency code and user.
                     DataRow drDatos = dsDatos.Tables[0].Rows[0];
                     Opciones=int.Parse(drDatos["CodTipoInconsistencia"].ToString());
                }
            }
                catch{}
            // The three lookup lists are bound only on the first request; on postbacks their items
            // and selections come back from view state.
            if (!Page.IsPostBack)
            {
                ActoAdministrativoLsSel Obj = new ActoAdministrativoLsSel(this.obMotor, true);
                Obj.CargarDatos();
                ddlCodActoAdministrativo.DataSource = Obj.DataSource;
                ddlCodActoAdministrativo.DataTextField = Obj.DataTextField;
                ddlCodActoAdministrativo.DataValueField = Obj.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                AccionesSecretariaLsSel Obc = new AccionesSecretariaLsSel(this.obMotor, false);
                Obc.CargarDatos();
                ddlCodAccionSecretaria.DataSource = Obc.DataSource;
                ddlCodAccionSecretaria.DataTextField = Obc.DataTextField;
                ddlCodAccionSecretaria.DataValueField = Obc.DataValueField;
                ddlCodAccionSecretaria.DataBind();

                TipoInconsistenciasLsSel Obt = new TipoInconsistenciasLsSel(this.obMotor, true);
                Obt.CargarDatos();
                ddlCodTipoInconsistencia.DataSource = Obt.DataSource;
                ddlCodTipoInconsistencia.DataTextField = Obt.DataTextField;
                ddlCodTipoInconsistencia.DataValueField = Obt.DataValueField;
                ddlCodTipoInconsistencia.DataBind();

                
                if (!Page.IsPostBack)
                {
                    // Appends the current culture's short date pattern in capitals, e.g.
                    // "dd/MM/yyyy" becomes "(DD/MM/YYYY)". Label text is kept in view state, so
                    // appending on a postback would add the pattern a second time.
                    lbFormatoFechaIni.Text += "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
                    lbFormatoFechaFin.Text += "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
                    lbFormatoFechaAA.Text += "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
                }

                // Only update and review modes start with a stored record. In insert mode nothing
                // is loaded and AsignarEstados is not called here, so field states change only
                // once the user picks a type.
                if (Request["Modo"] == "U" || Request["Modo"] == "S") 
                {
                    if(!IsPostBack)
                    {
                        // The form is loaded before AsignarEstados runs, because AsignarEstados
                        // reads the selected inconsistency type that cargarformulario sets.
                        cargarformulario();
                    }
                    AsignarEstados();
                }
            }
        }

        /// <summary>
        /// InitializeComponent runs first so the event handlers, Load included, are attached before
        /// the page raises them; obMotor is then built from the certificate kept in session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
            this.obMotor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        private void InitializeComponent()
        {                    
            ddlCodTipoInconsistencia.SelectedIndexChanged += new System.EventHandler(ddlCodTipoInconsistencia_SelectedIndexChanged);
            txtCodDependencia.TextChanged += new System.EventHandler(txtCodDependencia_TextChanged);
            txtCodCiudadUbicacionLaboral.TextChanged += new System.EventHandler(txtCodCiudadUbicacionLaboral_TextChanged);
            btnGuardar.Click += new System.EventHandler(Button3_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        
        /// <summary>
        /// Fills every field from the stored inconsistency. The type is selected first, so that
        /// cargarNovedades binds the novelty list that fits that type before a novelty is picked
        /// from it.
        /// </summary>
        public void cargarformulario()
        {
         
            using(ValidacionHistoriaLaboralBD Obj = new ValidacionHistoriaLaboralBD(obMotor))
            {    

                DataSet dsDatos = Obj.ConsultarInconsistenciasPorEmpleado(Request["CodInconsistencia"], Session["Usuario"].ToString());
                DataRow drDatos = dsDatos.Tables[0].Rows[0];
                ddlCodTipoInconsistencia.SelectedValue = drDatos["CodTipoInconsistencia"].ToString();
                cargarNovedades();
                // The novelty is matched on its display text against the fifth column of the row
                // (index 4), not on its value, so only an item whose text is exactly the same gets
                // selected.
                foreach (System.Web.UI.WebControls.ListItem LstBuscar in ddlCodNovedad.Items)
                {
                    if (LstBuscar.Text == drDatos[4].ToString()) 
                    LstBuscar.Selected = true;    
                }
                // Empty date columns leave the box as it is; stored dates are shown again in the
                // current culture's short date format, which is the format validarDatos checks on
                // save.
                if (drDatos["FechaInicio"].ToString() != "") txtFechaInicial.Text = DateTime.Parse(drDatos["FechaInicio"].ToString()).ToShortDateString();   
                if (drDatos["FechaFin"].ToString() != "") txtFechaFin.Text = DateTime.Parse(drDatos["FechaFin"].ToString()).ToShortDateString();     
                if (drDatos["CodActoAdmvo"].ToString() != "") ddlCodActoAdministrativo.SelectedValue = drDatos["CodActoAdmvo"].ToString();  
                if (drDatos["FechaActoAdmvo"].ToString() != "") txtFechaActoAdmvo.Text = DateTime.Parse(drDatos["FechaActoAdmvo"].ToString()).ToShortDateString();  
                txtNumeroActoAdmvo.Text = drDatos["NumActoAdmvo"].ToString();
                txtCodDependencia.Text = drDatos["CodDependencia"].ToString();   
                // The dependency description is not stored with the record; it is looked up again
                // from the code, the same way the TextChanged handler does it.
                if (txtCodDependencia.Text != "")
                {
                    using(ClasesGeneralesBD ObP = new ClasesGeneralesBD(this.obMotor))
                    {
                        txtDependencia.Text = ObP.ValidaDependencia(txtCodDependencia.Text);  
                    }
                }
                txtCodCiudadUbicacionLaboral.Text = drDatos["CodUbicacionLaboral"].ToString();  
                if (txtCodCiudadUbicacionLaboral.Text != "")
                {
                    using(ClasesGeneralesBD ObP = new ClasesGeneralesBD(this.obMotor))
                    {
                      // The city code is parsed as a decimal before the lookup, so a stored value
                      // that is not numeric throws here.
                      txtCiudadUbicacionLaboral.Text = ObP.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));  
                    }
                }     
                txtObservacionesEmpleado.Text = drDatos["ObservacionesEmpleado"].ToString();
                if (drDatos["CodAccionSecretaria"].ToString() != "") ddlCodAccionSecretaria.SelectedValue = drDatos["CodAccionSecretaria"].ToString();
                txtObservacionesSecretaria.Text =  drDatos["ObservacionesSecretaria"].ToString();
            }
        }
        
        /// <summary>
        /// Sets which fields can be edited. Mode "S" makes the form read-only; any other mode first
        /// locks all the date, act and location fields and marks their labels optional, then opens
        /// again only the ones the selected type requires.
        /// </summary>
        public void AsignarEstados()
        {
            if (Request["Modo"]=="S")
            {
                ddlCodTipoInconsistencia.Enabled = false;
                ddlCodNovedad.Enabled = false;
                txtFechaInicial.Enabled = false;
                txtFechaFin.Enabled = false;
                ddlCodActoAdministrativo.Enabled = false;
                txtFechaActoAdmvo.Enabled = false;
                txtNumeroActoAdmvo.Enabled = false;
                txtCodDependencia.Enabled = false;
                txtDependencia.Enabled = false;
                txtCodCiudadUbicacionLaboral.Enabled = false;
                txtCiudadUbicacionLaboral.Enabled = false;
                txtObservacionesEmpleado.Enabled = false;
                btnCodCiudadUbicacionLaboral.Enabled = false;
                btnCodDependencia.Enabled = false;
                // In review mode the save button only confirms, and Button3_Click answers "S" with
                // a plain redirect.
                btnGuardar.Text = "Aceptar";
                ddlCodNovedad.Visible = true;
                lbNovedad.Visible = true;
            }
            else
            {
                txtFechaInicial.Enabled = false;
                txtFechaFin.Enabled = false;
                ddlCodActoAdministrativo.Enabled = false;
                txtNumeroActoAdmvo.Enabled = false;
                txtFechaActoAdmvo.Enabled = false;
                txtCodCiudadUbicacionLaboral.Enabled = false;
                txtCiudadUbicacionLaboral.Enabled = false;
                txtCodDependencia.Enabled = false;
                txtDependencia.Enabled = false;
                lbFechaInicial.CssClass = "FormaEtiquetaOpcional";
                lbFormatoFechaIni.CssClass = "FormaEtiquetaOpcional";
                lbActoAdmvo.CssClass =  "FormaEtiquetaOpcional";
                lbFechaActoAdmvo.CssClass = "FormaEtiquetaOpcional";
                lbNumActoAdmvo.CssClass = "FormaEtiquetaOpcional";
                lbCodUbicacionLaboral.CssClass = "FormaEtiquetaOpcional";
                lbInstitucion.CssClass = "FormaEtiquetaOpcional";
                lbFechaFinal.CssClass = "FormaEtiquetaOpcional";
                lbFormatoFechaFin.CssClass = "FormaEtiquetaOpcional";
                lbFormatoFechaAA.CssClass = "FormaEtiquetaOpcional";
                lbObservacionesEmpleado.CssClass = "FormaEtiquetaOpcional";
                lbNovedad.Visible = true;
                ddlCodNovedad.Visible = true;
                btnCodCiudadUbicacionLaboral.Enabled = false;
                btnCodDependencia.Enabled = false;

                // Any mode other than "S" reaches this branch, including insert mode when the type
                // changes, so the options always follow the type currently selected in the list.
                using (ValidacionHistoriaLaboralBD Obj = new ValidacionHistoriaLaboralBD(obMotor))
                {
                    Opciones=Obj.ConsultarOpciones(ddlCodTipoInconsistencia.SelectedValue);  
                    // A field is enabled only when every bit of its flag is set in Opciones. As an
                    // illustration, with Opciones 5 and a flag of 4, 5 & 4 is 4, so that field
                    // opens; with a flag of 2, 5 & 2 is 0, so it stays locked.
                    txtFechaInicial.Enabled=(Opciones & Obj.FechaInicio)==Obj.FechaInicio;
                    txtFechaFin.Enabled=(Opciones & Obj.FechaFin)==Obj.FechaFin;
                    ddlCodActoAdministrativo.Enabled=(Opciones & Obj.ActoAdmvo)==Obj.ActoAdmvo;
                    txtNumeroActoAdmvo.Enabled=(Opciones & Obj.NumActoAdmvo)==Obj.NumActoAdmvo;
                    txtFechaActoAdmvo.Enabled=(Opciones & Obj.FechaActoAdmvo)==Obj.FechaActoAdmvo;
                    // The city and dependency code boxes and their description boxes share one
                    // flag each, so code and description are always enabled together.
                    txtCodCiudadUbicacionLaboral.Enabled=(Opciones & Obj.Ciudad)==Obj.Ciudad;
                    txtCiudadUbicacionLaboral.Enabled=(Opciones & Obj.Ciudad)==Obj.Ciudad;
                    txtCodDependencia.Enabled=(Opciones & Obj.Dependencia)==Obj.Dependencia;
                    txtDependencia.Enabled=(Opciones & Obj.Dependencia)==Obj.Dependencia;

                    // A type with no option bits needs no field, so the employee observations
                    // label is marked required instead; validarDatos makes the same check on save.
                    if(Opciones==0)
                    {
                        lbObservacionesEmpleado.CssClass = "FormaEtiqueta";
                    }
                    // An enabled field gets the required-label style. For a disabled field,
                    // LimpiarDatos runs only on a postback, so values loaded on the first request
                    // are kept.
                    if(txtFechaInicial.Enabled)
                    { 
                        lbFechaInicial.CssClass = "FormaEtiqueta";
                        lbFormatoFechaIni.CssClass = "FormaEtiqueta";
                    }
                    else
                    {
                        // LimpiarDatos empties all nine date, act and location fields, not only
                        // this one, so one locked field on a postback clears every one of them.
                        if(Page.IsPostBack)LimpiarDatos();
                    }

                    if(txtFechaFin.Enabled)
                    { 
                        lbFechaFinal.CssClass = "FormaEtiqueta";
                        lbFormatoFechaFin.CssClass = "FormaEtiqueta";
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }

                    if(ddlCodActoAdministrativo.Enabled)
                    { 
                        lbActoAdmvo.CssClass = "FormaEtiqueta";
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }

                    if(txtNumeroActoAdmvo.Enabled)
                    { 
                        lbNumActoAdmvo.CssClass = "FormaEtiqueta";
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }
                    
                    if(txtFechaActoAdmvo.Enabled)
                    { 
                        lbFechaActoAdmvo.CssClass = "FormaEtiqueta";
                        lbFormatoFechaAA.CssClass = "FormaEtiqueta";
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }

                    if(txtCodCiudadUbicacionLaboral.Enabled)
                    { 
                        lbCodUbicacionLaboral.CssClass = "FormaEtiqueta";
                        // The search button is opened again only with its code box; it was
                        // disabled above for every type.
                        btnCodCiudadUbicacionLaboral.Enabled = true;
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }

                    if(txtCodDependencia.Enabled)
                    { 
                        lbInstitucion.CssClass = "FormaEtiqueta";
                        btnCodDependencia.Enabled = true;
                    }
                    else
                    {
                        if(Page.IsPostBack)LimpiarDatos();
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the dependency description for the entered code and writes either the
        /// description or a message. The description box is emptied first, so after a failed lookup
        /// it stays empty and validarDatos then rejects the dependency.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            string sTexto = "";
            using (ClasesGeneralesBD obInstitucion = new ClasesGeneralesBD(this.obMotor))
            {
                // The lookup is skipped for an empty code, which leaves sTexto empty.
                if (txtCodDependencia.Text != "") sTexto = obInstitucion.ValidaDependencia(txtCodDependencia.Text);
            }
            lblMensajes.Text = "";
            txtDependencia.Text = "";
            string sMsgValidacion = "";
            if (txtCodDependencia.Text == "") sMsgValidacion = "El Código de la Dependencia no es válido";
            if (sMsgValidacion == "" && txtCodDependencia.Text != "")
            {
                // An empty result from ValidaDependencia is taken to mean that the code does not
                // exist.
                if (sTexto == "")
                    sMsgValidacion = "La Dependencia no existe";
                else
                    txtDependencia.Text = sTexto;
            }
            lblMensajes.Text = sMsgValidacion;
        }
        
        private void txtCodCiudadUbicacionLaboral_TextChanged(object sender, System.EventArgs e)
        {
            string sTexto = "";
            using (ClasesGeneralesBD obInstitucion = new ClasesGeneralesBD(this.obMotor))
            {
                // The code must be numeric before decimal.Parse is called, so input such as "abc"
                // gets the invalid-code message instead of a parse exception.
                if (txtCodCiudadUbicacionLaboral.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text))
                    sTexto = obInstitucion.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
            }
            lblMensajes.Text = "";
            txtCiudadUbicacionLaboral.Text = "";
            string sMsgValidacion = "";
            if (txtCodCiudadUbicacionLaboral.Text == "" || ! EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text)) sMsgValidacion = "El Código de la Ciudad de Ubicación Laboral no es válido";
            if (sMsgValidacion == "" && txtCodCiudadUbicacionLaboral.Text != "")
            {
                if (sTexto == "")
                    sMsgValidacion = "La Ciudad de Ubicación Laboral no existe";
                else
                    txtCiudadUbicacionLaboral.Text = sTexto;
            }
            lblMensajes.Text = sMsgValidacion;
        }
        
        /// <summary>
        /// Rebinds the novelty list for the selected type. Type "1" lists every novelty; any other
        /// type lists only the novelties linked to the session user's vinculación record whose
        /// TIPOREG is not 4.
        /// </summary>
        public void cargarNovedades()
        {
            if (ddlCodTipoInconsistencia.SelectedValue=="1")
            {
                NovedadTipoLsSel Obj = new NovedadTipoLsSel(this.obMotor, false);
                Obj.CargarDatos();
                ddlCodNovedad.DataSource = Obj.DataSource;
                ddlCodNovedad.DataTextField = Obj.DataTextField;
                ddlCodNovedad.DataValueField = Obj.DataValueField;
                ddlCodNovedad.DataBind();
                lbNovedad.Text = "Novedad";
            }
            else
            {
                // The session value is parsed and printed back in invariant culture, so only a
                // number goes into the filter text, e.g. "0042" becomes "42"; a value that is not
                // numeric throws here.
                string sNumVinculacion = decimal.Parse(Session["Usuario"].ToString(), System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
                NovedadTipoLsSel Obj = new NovedadTipoLsSel(this.obMotor, 
                                                            false, 
                                                            "VN.CODVINCULACIONNOVEDAD = VD.CODVINCULACIONNOVEDAD and VD.TIPOREG <> 4 AND VD.NUMVINCULACION = " + sNumVinculacion);
                Obj.CargarDatos();
                ddlCodNovedad.DataSource = Obj.DataSource;
                ddlCodNovedad.DataTextField = Obj.DataTextField;
                ddlCodNovedad.DataValueField = Obj.DataValueField;
                ddlCodNovedad.DataBind();
                // Names the column layout for these items, novelty then date, and shows the date
                // pattern in capitals the same way as the date labels.
                lbNovedad.Text = "Novedad - Fecha de Novedad (" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
            } 
        }

        /// <summary>
        /// A type change clears old messages, rebinds the novelties for the new type and then opens
        /// or locks the fields again for it.
        /// </summary>
        private void ddlCodTipoInconsistencia_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lblMensajes.Text="";
            cargarNovedades();
            AsignarEstados();
        }
        
        /// <summary>
        /// Saves the form according to the mode in the request. Validation failures are thrown as
        /// ApplicationException and their message is shown in lblMensajes; after a successful save
        /// the user is sent back to the filter control.
        /// </summary>
        private void Button3_Click(object sender, System.EventArgs e)
        {
            using(ValidacionHistoriaLaboralPrc Obj = new ValidacionHistoriaLaboralPrc(this.obMotor))
            {
                switch (Request["Modo"].ToString())
                {
                    case "I":
                        try
                        {
                            // validarDatos runs before the save, so any failed rule throws and
                            // skips both the insert and the redirect.
                            validarDatos();
                            // Besides the form values, the insert is passed the session user, the
                            // literal "0", today's date as a short date string and the session
                            // process.
                            Obj.Insertar(ddlCodTipoInconsistencia.SelectedValue,
                                        ddlCodNovedad.SelectedValue,
                                        ddlCodNovedad.SelectedItem.Text,
                                        Session["Usuario"].ToString(),
                                        txtFechaInicial.Text,
                                        txtFechaFin.Text,
                                        ddlCodActoAdministrativo.SelectedValue,
                                        txtFechaActoAdmvo.Text,
                                        txtNumeroActoAdmvo.Text,
                                        txtCodCiudadUbicacionLaboral.Text,
                                        txtCodDependencia.Text,
                                        txtObservacionesEmpleado.Text,
                                        ddlCodAccionSecretaria.SelectedValue,
                                        txtObservacionesSecretaria.Text,
                                        "0",
                                        DateTime.Now.ToShortDateString(),
                                        Session["Proceso"].ToString());
                            Response.Redirect("Default.aspx?IdControl=ValidacionHistoriaLaboralFltUC");
                        } 
                        catch (Exception ex) 
                        {
                            lblMensajes.Text = ex.Message;
                        }
                        break;
                    case "U":
                        try
                        {
                            validarDatos();
                            // Update takes the inconsistency code from the request and, unlike
                            // Insert, receives no secretary action, secretary observations, status
                            // or date.
                            Obj.Actualizar(Request["CodInconsistencia"].ToString(),
                                        ddlCodTipoInconsistencia.SelectedValue,
                                        ddlCodNovedad.SelectedValue,
                                        ddlCodNovedad.SelectedItem.Text,
                                        Session["Usuario"].ToString(),
                                        txtFechaInicial.Text,
                                        txtFechaFin.Text,
                                        ddlCodActoAdministrativo.SelectedValue,
                                        txtFechaActoAdmvo.Text,
                                        txtNumeroActoAdmvo.Text,
                                        txtCodCiudadUbicacionLaboral.Text,
                                        txtCodDependencia.Text,
                                        txtObservacionesEmpleado.Text,
                                        Session["Proceso"].ToString());
                            Response.Redirect("Default.aspx?IdControl=ValidacionHistoriaLaboralFltUC");
                        } 
                        catch (Exception ex) 
                        {
                            lblMensajes.Text = ex.Message;
                        }
                        break;
                    // Review mode saves nothing; the button only goes back to the filter control.
                    case "S":
                        Response.Redirect("Default.aspx?IdControl=ValidacionHistoriaLaboralFltUC");
                        break;
                }
            }
        }
        
        /// <summary>
        /// Resets the date, act and location fields; the act list goes back to its first item
        /// rather than to an empty text.
        /// </summary>
        public void LimpiarDatos()
        {
            txtFechaInicial.Text = "";
            txtFechaFin.Text = "";
            // Index 0 requires the act list to hold at least one item, which the list bound in
            // Page_Load provides.
            ddlCodActoAdministrativo.SelectedIndex = 0;
            txtNumeroActoAdmvo.Text = "";
            txtFechaActoAdmvo.Text = "";
            txtCodCiudadUbicacionLaboral.Text = "";
            txtCiudadUbicacionLaboral.Text = "";
            txtCodDependencia.Text = "";
            txtDependencia.Text = "";
        }
        
        /// <summary>
        /// Checks only the fields that AsignarEstados left enabled and throws an
        /// ApplicationException at the first rule that fails, so the user sees one message at a
        /// time.
        /// </summary>
        public void validarDatos()
        {
            if (!EVROLIN.HG.Comun.Validar.EsNumero(ddlCodTipoInconsistencia.SelectedValue))
            { 
                throw new ApplicationException("Seleccione un Tipo de Inconsistencia"); 
            }
            //se obtiene el limite inferior a dar validacion
            int limiteInferior = int.Parse(obMotor.LeerConfiguracion(1037,"65")) - int.Parse(obMotor.LeerConfiguracion(129, "18"));

            if (txtFechaInicial.Enabled)
            {
                if (txtFechaInicial.Text == "") throw new ApplicationException("Se Requiere Fecha Inicial");
                if (! EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text)) throw new ApplicationException("La Fecha Inicial tiene el formato incorrecto");
                // Only years are compared: with a limit of 47, a start date whose year is earlier
                // than the current year minus 47 is rejected, whatever its month or day.
                DateTime FechaLimiteInferior = DateTime.Now.AddYears(-limiteInferior);
                if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text).Year < FechaLimiteInferior.Year)
                {
                    throw new ApplicationException(string.Concat("La Fecha Inicial esta fuera del limite. Año minimo: " , FechaLimiteInferior.Year));
                }
            }

            if (txtFechaFin.Enabled)
            {
                if (txtFechaFin.Text == "") throw new ApplicationException("Se Requiere Fecha Final");
                if (! EVROLIN.HG.Comun.Validar.EsFecha(txtFechaFin.Text)) throw new ApplicationException("El campo Fecha Final tiene el formato incorrecto");
                // The end date is compared with the start date, so it must not be earlier than it.
                if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaFin.Text) < EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text)) throw new ApplicationException("La Fecha Final es Menor a la Fecha Inicial");
            }

            if (ddlCodActoAdministrativo.Enabled)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(ddlCodActoAdministrativo.SelectedValue))
                { 
                    throw new ApplicationException("Seleccione un Tipo de Acto Administrativo"); 
                }
            }

            if (txtNumeroActoAdmvo.Enabled)
            {
                if (txtNumeroActoAdmvo.Text == "") throw new ApplicationException("Se requiere un Número de Acto Administrativo");
            }

            if (txtFechaActoAdmvo.Enabled)
            {
                if (txtFechaActoAdmvo.Text == "") throw new ApplicationException("Se requiere Fecha de Acto Administrativo");
                if (!  EVROLIN.HG.Comun.Validar.EsFecha(txtFechaActoAdmvo.Text)) throw new ApplicationException("La Fecha del Acto Administrativo tiene el formato incorrecto");
                // An act date later than the start date is rejected, e.g. an act dated in March
                // for a start in January; the check is made only when the start date is enabled
                // and both dates parse.
                if (txtFechaInicial.Enabled && txtFechaActoAdmvo.Enabled)
                {
                    if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text) && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaActoAdmvo.Text))
                    {
                        if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text) < EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaActoAdmvo.Text)) throw new ApplicationException("La Fecha de Acto Administrativo es superior a la fecha Inicial");
                    }
                }
                // The act date has to meet the same year limit as the start date.
                DateTime FechaLimiteInferior = DateTime.Now.AddYears(-limiteInferior);
                if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaActoAdmvo.Text).Year < FechaLimiteInferior.Year)
                {
                    throw new ApplicationException("La Fecha de Acto Administrativo esta fuera del limite.");
                }
            }
            
            if (txtCodCiudadUbicacionLaboral.Enabled)
            {
                // The description box is filled only by a successful lookup, so both being present
                // means the entered code was found.
                if (txtCodCiudadUbicacionLaboral.Text == "" || txtCiudadUbicacionLaboral.Text == "") throw new ApplicationException("Se requiere Ciudad de Ubicación Laboral");
            }
            
            if (txtCodDependencia.Enabled)
            {
                if (txtCodDependencia.Text == "" || txtDependencia.Text == "") throw new ApplicationException("Se requiere Institición");
            }
            
            // Reads the options again from the database rather than relying on the field; a type
            // with no option bits requires the employee observations, as the label style set in
            // AsignarEstados shows.
            using(ValidacionHistoriaLaboralBD Obj = new ValidacionHistoriaLaboralBD(this.obMotor))
            {
                if(Obj.ConsultarOpciones(ddlCodTipoInconsistencia.SelectedValue)==0)
                {
                    if(txtObservacionesEmpleado.Text=="" )
                    {
throw new ApplicationException("El campo Observaciones Empleado es obligatorio");
                    }
                }
            }
        }
    }
}
