/*
 * Web user control that enrols participants in activities and edits or deletes an existing
 * enrolment, driven by the request parameters Modo, OPCIONES, CODACTIVIDAD, CODEQUIPO and
 * NUMDOCPARTICIPANTE. Init builds Motor from the session certificate, and every data and lookup
 * object used later is constructed from it, so Init must run before Load and the event handlers.
 * Page_Load fills the activity and document-type lists and loads the existing row in update mode.
 * It also keeps the activity list in step with the activity-type code through the session key
 * txtCodActividad. Change handlers look up names and quotas as fields are edited, and
 * btnAceptar_Click validates the form and then inserts one participant, inserts one per row of a
 * chosen query or list, or updates the loaded row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.Proceso;


namespace EvbeLio.BS.Web
{
    /// <summary>
    /// Page, Session, Response, ConfigurarBotones, MostrarMensajes and RedireccionDesdeCRUD are
    /// used here without being declared in this class; Configuracion and Eliminar override members
    /// of IUserControl.
    /// </summary>
    public class ParticipanteUC : IUserControl
    {
        /// <summary>
        /// Request parameter Modo, read on each load. The code acts on "I" (insert branch) and "U"
        /// (update branch); any other value makes btnAceptar_Click show the missing-parameter
        /// message.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Created in ParticipanteUC_Init from the session certificate and null before that, so no
        /// data call may run before Init.
        /// </summary>
        private Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlCodActividad;
        protected System.Web.UI.WebControls.Label lblEquipo;
        protected System.Web.UI.WebControls.DropDownList ddlRelacion;
        protected System.Web.UI.WebControls.DropDownList ddlTipoDoc;
        protected System.Web.UI.WebControls.TextBox txtNumDocParticipante;
        protected System.Web.UI.WebControls.TextBox txtParticipante;
        protected System.Web.UI.WebControls.ListBox lstConsultas;
        protected System.Web.UI.WebControls.Label lblConsultas;
        protected System.Web.UI.WebControls.Label lblEmpleado;
        protected System.Web.UI.WebControls.Label lblRelacion;
        protected System.Web.UI.WebControls.TextBox txtPuesto;
        protected System.Web.UI.WebControls.Label lblPuesto;
        protected System.Web.UI.WebControls.Label lblNumDocumento;
        protected System.Web.UI.WebControls.Label lblParticipante;
        protected System.Web.UI.WebControls.Label lblTipoDocumento;
        protected System.Web.UI.WebControls.TextBox txtFechaInscripcion;
        protected System.Web.UI.WebControls.Label lblTipoInscripcion;
        protected System.Web.UI.WebControls.DropDownList ddlTipoInscripcion;
        protected System.Web.UI.WebControls.DropDownList ddlCodEquipo;
        protected System.Web.UI.WebControls.TextBox txtCodActividad;
        protected System.Web.UI.WebControls.Button btnCodActividad;
        protected System.Web.UI.WebControls.TextBox txtTipoActividad;
        protected System.Web.UI.WebControls.Button btnBuscarEmpleado;
        protected System.Web.UI.WebControls.Panel pnlConsultas;
        protected System.Web.UI.WebControls.Panel pnlIndividual;
        /// <summary>
        /// These hidden fields hold the key of the row loaded by CargarDatos (activity, team,
        /// document) across postbacks.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodActividad;
        protected System.Web.UI.WebControls.HiddenField hdCodEquipo;
        protected System.Web.UI.WebControls.HiddenField hdNumDocParticipante;

        /// <summary>
        /// Every request attaches the search scripts. The first request also binds the lists and
        /// applies the mode. After that, on every request, the activity list is kept in step with
        /// the activity-type code.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so the mode is still set when the click
            // handler runs.
            sModo = Page.Request.Params["Modo"];
            // OPCIONES is a bit mask that is later parsed with int.Parse. A missing or blank value
            // becomes empty, which Page_Load and Configuracion both treat as having no
            // restriction.
            if (!string.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]))
                sOpciones = Page.Request.Params["OPCIONES"];
            else
                sOpciones = string.Empty;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Each search button is given the ClientIDs of its code box and its description box.
            btnCodEmpleado.Attributes.Add
                    ("onclick", BuscarBSJs.BuscarEmpleado_VIPPIlConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodActividad.Attributes.Add
                    ("onclick", BuscarJs.BuscarActividadTipoConPostBackIl("", txtCodActividad.ClientID,txtTipoActividad.ClientID));
           

            // The participant search button follows the selected relation. Employees and family
            // members each get their own search script. Any other relation hides the button
            // because the name is then typed by hand, since ddlRelacion_SelectedIndexChanged makes
            // txtParticipante editable.
            if (ddlRelacion.SelectedItem.Text == "Empleado")
            {
                btnBuscarEmpleado.Attributes.Add
                ("onclick", BuscarBSJs.BuscarEmpleado_VIPPIlConPostBackIl("", txtNumDocParticipante.ClientID, txtParticipante.ClientID));
                btnBuscarEmpleado.Visible = true;
            }
            else if (ddlRelacion.SelectedItem.Text == "Familiar")
            {
                btnBuscarEmpleado.Attributes.Add
                ("onclick", BuscarBSJs.BuscarFamiliarParentesco_VIPPIlConPostBackIl("", txtNumDocParticipante.ClientID, txtParticipante.ClientID));
                btnBuscarEmpleado.Visible = true;

            }
            else
                btnBuscarEmpleado.Visible = false;

            try
            {
                if (!Page.IsPostBack)
                {
                    // The session key txtCodActividad records what the activity list was last
                    // filled for. "0" means the unfiltered list, "UPD" means CargarDatos has just
                    // loaded a row, and any other value is the type code last bound.
                    Session["txtCodActividad"] = "0";

                    // When a type code is present, the list is filtered by type. The decimal is
                    // formatted invariantly, so the filter reads e.g. "CodActividadTipo = 5" in
                    // any culture.
                    if (txtCodActividad.Text != "")
                    {
                        CodActividadLsSel oActividad = new CodActividadLsSel(Motor, false,"CodActividadTipo = " + decimal.Parse(txtCodActividad.Text).ToString(System.Globalization.CultureInfo.InvariantCulture));
                        oActividad.CargarDatos();
                        ddlCodActividad.DataSource = oActividad.DataSource;
                        ddlCodActividad.DataTextField = oActividad.DataTextField;
                        ddlCodActividad.DataValueField = oActividad.DataValueField;
                        ddlCodActividad.DataBind();
                    }
                    else
                    {
                        // With no type code, every activity is listed, with a "Seleccione..."
                        // entry of value "0" placed first.
                        using (ParticipanteBD oBD = new ParticipanteBD(Motor))
                        {
                            oBD.SeleccionarActividad(0, "");
                            ddlCodActividad.DataSource = oBD.DataSourceInscripcionActividad.DefaultView;
                            ddlCodActividad.DataTextField = "ActividadDescripcion";
                            ddlCodActividad.DataValueField = "CodActividad";
                            ddlCodActividad.DataBind();
                            ddlCodActividad.Items.Insert(0, new System.Web.UI.WebControls.ListItem("Seleccione...", "0"));
                        }
                    }
                    
                    

                    // Document types are bound only on the first request.
                    TipoDocumentoLsSel oListaDoc = new TipoDocumentoLsSel(Motor, false);
                    oListaDoc.CargarDatos();
                    ddlTipoDoc.DataSource = oListaDoc.DataSource;
                    ddlTipoDoc.DataTextField = oListaDoc.DataTextField;
                    ddlTipoDoc.DataValueField = oListaDoc.DataValueField;
                    ddlTipoDoc.DataBind();


                    // Update mode requires CODACTIVIDAD to parse as a decimal and CODEQUIPO and
                    // NUMDOCPARTICIPANTE to be present. Otherwise the exception reaches the catch
                    // below and its message is shown.
                    if (sModo == "U")
                    {
                        CargarDatos(decimal.Parse(Page.Request.Params["CODACTIVIDAD"]), Page.Request.Params["CODEQUIPO"].Trim(), Page.Request.Params["NUMDOCPARTICIPANTE"].ToString());

                        // The row is still loaded, but when OPCIONES lacks the INSCRIBE bit a
                        // notice says it cannot be edited. For example, OPCIONES "2" gives 2 & 1 =
                        // 0. The buttons themselves are set in Configuracion.
                        if (!string.IsNullOrWhiteSpace(sOpciones) && !((int.Parse(sOpciones) & INSCRIBE) == INSCRIBE))
                        {
                            MostrarMensajes("Este Registro no se puede Editar, El Estado del Programa no lo permite", EVROLIN.HG.Comun.ExcepcionTipo.Informativo);
                            
                        }
                    }
                    else if (sModo == "I")
                    {
                        // Only insert mode shows the enrolment-type choice ("I", "M" or "L"),
                        // which ddlTipoInscripcion_SelectedIndexChanged acts on.
                        lblTipoInscripcion.Visible = true;
                        ddlTipoInscripcion.Visible = true;
                    }
                 
                }

                // This runs on every request. Load comes before change events, so when the type
                // code is edited the activity list is already rebuilt for the new type by the time
                // txtCodActividad_TextChanged calls ControlParticipantes.
                if (txtCodActividad.Text != "")
                {
                    // The list is rebound only when the code differs from the one last bound,
                    // which keeps the user's activity selection across ordinary postbacks.
                    // Example: with the list bound for type 5 (session "5"), a postback with the
                    // box still at 5 skips this block, while one with 7 rebinds and stores "7".
                    if(Session["txtCodActividad"].ToString() != txtCodActividad.Text) { 

                       CodActividadLsSel oActividad = new CodActividadLsSel(Motor, false, "CodActividadTipo = " + decimal.Parse(txtCodActividad.Text).ToString(System.Globalization.CultureInfo.InvariantCulture));
                       oActividad.CargarDatos();
                       ddlCodActividad.DataSource = oActividad.DataSource;
                       ddlCodActividad.DataTextField = oActividad.DataTextField;
                       ddlCodActividad.DataValueField = oActividad.DataValueField;
                       ddlCodActividad.DataBind();

                       if (Session["txtCodActividad"].ToString() == "UPD") {
                          ddlCodActividad.SelectedIndex = ddlCodActividad.Items.IndexOf(
                             ddlCodActividad.Items.FindByValue(Page.Request.Params["CodActividad"]));
                       }
                       Session["txtCodActividad"] = txtCodActividad.Text; 
                    }
                 }
                
                // An empty type code restores the unfiltered list, either on the first request or
                // when the list was last filtered (session not "0"). Here the first entry is blank
                // with an empty value, which btnAceptar_Click rejects with "Debe escoger una
                // Actividad".
                if (txtCodActividad.Text == "" && (!Page.IsPostBack || Session["txtCodActividad"].ToString() != "0"))
                {
                    Session["txtCodActividad"] = "0";

                    using (ParticipanteBD oBD = new ParticipanteBD(Motor))
                    {
                        oBD.SeleccionarActividad(0, "");
                        ddlCodActividad.DataSource = oBD.DataSourceInscripcionActividad.DefaultView;
                        ddlCodActividad.DataTextField = "ActividadDescripcion";
                        ddlCodActividad.DataValueField = "CodActividad";
                        ddlCodActividad.DataBind();
                        ddlCodActividad.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                     }
                }




            }
            catch (Exception ex)
            {
                // A failure is logged through UtilHG.EventoCatch and its message is shown in
                // lblMensajes.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because it subscribes
        /// ParticipanteUC_Init to Init, which base.OnInit raises. If the two calls were swapped,
        /// Motor would stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        #region Código generado por el Diseñador de Web Forms
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodActividad.TextChanged += new System.EventHandler(this.txtCodActividad_TextChanged);
            this.ddlCodActividad.SelectedIndexChanged += new System.EventHandler(this.ddlCodActividad_SelectedIndexChanged);
            this.ddlTipoInscripcion.SelectedIndexChanged += new System.EventHandler(this.ddlTipoInscripcion_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlRelacion.SelectedIndexChanged += new System.EventHandler(this.ddlRelacion_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(ParticipanteUC_Init);
            this.txtNumDocParticipante.TextChanged += new System.EventHandler(this.txtNumDocParticipante_SelectedIndexChanged);
        }
        #endregion

        /// <summary>
        /// Lookups of a name by code, built from Motor in ParticipanteUC_Init.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private BuscarDescripcionFamiliar bsBuscarDescripcionFamiliar;
        /// <summary>
        /// Bit values tested against OPCIONES. INSCRIBE is bit 1. FINALIZA is 3, so the test (x
        /// &amp; 3) == 3 requires bits 1 and 2 to both be set.
        /// </summary>
        private const int INSCRIBE = 1;
        private const int FINALIZA = 3;
        private string sOpciones;
        private int iCodActividad;


        /// <summary>
        /// Loads one enrolment into the form for editing. The activity is selected before
        /// CargaEquipos because that method filters teams by the selected activity; only after that
        /// can the team be selected. Only exactly one row is shown; 0 or several rows give e.g. "No
        /// se puede editar. Registros leidos=0". Errors are logged and shown in lblMensajes.
        /// </summary>
        private void CargarDatos(decimal dActividad,string dEquipo, string sDocumento)        {

            try
            {
                using (ParticipanteBD oBD = new ParticipanteBD(Motor))
                {
                    
                    // The row is looked up by activity and document only; dEquipo is used just to
                    // select the team in the list.
                    oBD.Seleccionar(dActividad, sDocumento);

                    ParticipanteDs.Participante_TBSDataTable oData =
                        (ParticipanteDs.Participante_TBSDataTable)oBD.DataSource;
                    if (oData.Rows.Count == 1)
                    {

                        ParticipanteDs.Participante_TBSRow oRow =
                         (ParticipanteDs.Participante_TBSRow)oData.Rows[0];



                        // FindByValue returns null for a value that is not in the list, IndexOf
                        // then gives -1, and the selection is cleared.
                        ddlCodActividad.SelectedIndex = ddlCodActividad.Items.IndexOf(
                           ddlCodActividad.Items.FindByValue(dActividad.ToString()));

                        CargaEquipos();

                        ddlCodEquipo.SelectedIndex = ddlCodEquipo.Items.IndexOf(
                           ddlCodEquipo.Items.FindByValue(dEquipo.ToString()));

                        ddlTipoDoc.SelectedIndex = ddlTipoDoc.Items.IndexOf(
                           ddlTipoDoc.Items.FindByValue(oRow.TipoDoc.ToString()));
                        txtNumDocParticipante.Text = oRow.NumDocParticipante ?? "";
                        txtParticipante.Text = oRow.Participante ?? "";
                        txtCodEmpleado.Text = oRow.CodEmpleado.ToString();
                        // txtCodActividad receives the row's activity type. Page_Load later uses
                        // it to rebuild the activity list filtered by that type.
                        txtCodActividad.Text = oRow.CodTipoActividad.ToString();

                        hdCodActividad.Value = dActividad.ToString(); 
                        hdCodEquipo.Value = dEquipo.ToString();
                        hdNumDocParticipante.Value = sDocumento.ToString();

                        // Marks the form as freshly loaded so that Page_Load's rebind step
                        // re-selects this activity.
                        Session["txtCodActividad"] = "UPD";
                        using (ActividadBD oBDActidad = new ActividadBD(Motor))
                        {
                            txtTipoActividad.Text = oBDActidad.ValidaActividadTipo(decimal.Parse(txtCodActividad.Text));
                        }



                        // The employee name comes from the lookup helper, not from the row.
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        ddlRelacion.SelectedIndex = ddlRelacion.Items.IndexOf(
                           ddlRelacion.Items.FindByValue(oRow.Relacion.ToString()));

                        txtFechaInscripcion.Text = oRow.FechaInscripcion.ToShortDateString();

                        // The team controls are shown when the CodEquipo request value is not
                        // empty. The team is then selected again with the untrimmed request value.
                        if (Page.Request.Params["CodEquipo"] != "")
                        {
                            lblEquipo.Visible = true;
                            ddlCodEquipo.Visible = true;
                            ddlCodEquipo.SelectedIndex = ddlCodEquipo.Items.IndexOf(
                                    ddlCodEquipo.Items.FindByValue(Page.Request.Params["CodEquipo"]));
                        }

                       

                        // Puesto can be null in the row, and reading a null typed column throws,
                        // so it is checked first.
                        if (!oRow.IsPuestoNull()) txtPuesto.Text = oRow.Puesto.ToString();


                        // The document number identifies the row, so it cannot be changed while
                        // editing.
                        txtNumDocParticipante.Enabled = false;
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + oData.Rows.Count.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs inside base.OnInit (see OnInit). The certificate stored in session Certificado is
        /// needed to build Motor.
        /// </summary>
        private void ParticipanteUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcionFamiliar = new BuscarDescripcionFamiliar(Motor);
        }

        /// <summary>
        /// Saves the form in two phases. First, validation collects at most one message in
        /// sMensajes. Then, only if that message is still empty, the insert or update runs with its
        /// own checks. Failures are written to lblMensajes, and success leaves through
        /// RedireccionDesdeCRUD.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {

            string sMensajes = "";

            DateTime dFechaFin;
            // These are typed object so that DBNull.Value can stand for an empty team, position or
            // activity type.
            object dEquipo = DBNull.Value;
            object dPuesto = DBNull.Value;
            object dCodActividad = DBNull.Value;
           


            try
            {

                using (ParticipanteBD oBD = new ParticipanteBD(Motor))
                {
                    // The checks form one else-if chain, so only the first failure is reported.
                    // The team check applies only when the team list is visible and the activity
                    // modality is "E".
                    if (ddlCodActividad.Items.Count == 0 || ddlCodActividad.SelectedValue == "")
                        sMensajes = "Debe escoger una Actividad";

                    else  if (!oBD.ControlInscribe(decimal.Parse(ddlCodActividad.SelectedValue)))
                        sMensajes = "El Estado de la Actividad no permite Inscripciones";
               
                    else if (! Validar.EsFecha(txtFechaInscripcion.Text))
                        sMensajes = "La Fecha de Inscripción no es válida";
                    else if (ddlCodEquipo.Visible)
                        if ((oBD.ModalidadActividad(decimal.Parse(ddlCodActividad.SelectedValue)) == "E") &&
                                 (ddlCodEquipo.Items.Count == 0))
                            sMensajes = "Debe escoger un Equipo";


                    // Individual enrolment checks the participant fields. It needs a numeric
                    // employee code whose name was found (txtEmpleado is filled by
                    // txtCodEmpleado_TextChanged), and a numeric position if one is given.
                    if (ddlTipoInscripcion.SelectedValue == "I")
                    {

                        if (ddlTipoDoc.Items.Count == 0)
                            sMensajes = "Debe escoger un tipo de documento";
                        else if (txtNumDocParticipante.Text == "")
                            sMensajes = "Debe ingresar el número de documento del Participante";
                        else if (txtParticipante.Text == "")
                            sMensajes = "Debe ingresar el nombre del Participante";
                        else if (txtCodEmpleado.Text == "" || ! Validar.EsNumero(txtCodEmpleado.Text))
                            sMensajes = "El Código del Empleado no es válido";
                        else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                            sMensajes = "El Empleado no esta registrado";
                        else if (ddlRelacion.Items.Count == 0)
                            sMensajes = "Debe indicar una relación entre el Participante y el Empleado";
                        else if (txtPuesto.Text != "" && ! Validar.EsNumero(txtPuesto.Text))
                            sMensajes = "El Puesto debe ser Numerico";


                    }
                    else if (ddlTipoInscripcion.SelectedValue == "M")

                    {
                        // Query enrolment only checks that the list has entries.
                        if (lstConsultas.Items.Count == 0)
                            sMensajes = "Seleccione una Consulta";

                    }

                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

            if (sMensajes == "")
            {
                decimal dActividadid, dCodEquipo;

                dCodEquipo = 0;

                try
                {
                    // An empty position or type code stays DBNull. Non-numeric text throws, and
                    // the catch below reports it.
                    if (txtPuesto.Text != "") dPuesto = decimal.Parse(txtPuesto.Text);
                    if (txtCodActividad.Text != "") dCodActividad = decimal.Parse(txtCodActividad.Text);

                    using (ParticipanteBD oBD = new ParticipanteBD(Motor))
                    {

                        dActividadid = decimal.Parse(ddlCodActividad.SelectedItem.Value);

                        // The activity value is read here with long.Parse after decimal.Parse
                        // above, so it must be a whole number.
                        dFechaFin = oBD.ObtenerFechaFinActividad(long.Parse(ddlCodActividad.SelectedItem.Value));
                        // The comparison is strict, so an enrolment dated on the end date itself
                        // is rejected with the last message of this chain.
                        if (Fecha.ParseFecha(txtFechaInscripcion.Text) < dFechaFin)
                        {
                            // ControlInscribe is checked again with the parsed id, then
                            // ControlEstadoAct with the raw value. Each failure has its own
                            // message in the else branches below.
                            if (oBD.ControlInscribe(dActividadid))
                            {

                                if (oBD.ControlEstadoAct(ddlCodActividad.SelectedItem.Value))
                                {
                                    decimal dIdParticipanteEquipoNuevo = 0;

                                    // dEquipo stays DBNull unless the activity is team based and
                                    // the chosen team value is above zero. The list's string value
                                    // is passed, not the parsed decimal. Example: team "0" gives
                                    // DBNull and team "4" gives "4".
                                    if (ddlCodEquipo.Items.Count > 0)
                                    {

                                        if (oBD.ModalidadActividad(dActividadid) == "E")
                                           dEquipo = decimal.Parse(ddlCodEquipo.SelectedItem.Value) > 0 ? (object)ddlCodEquipo.SelectedItem.Value : DBNull.Value;

                                    }

                                    if (sModo == "I")
                                    {
                                        if (dCodEquipo == 0)// NO ES REGISTRO DE EQUIPOS
                                        {
                                            // Individual insert, subject to the participant quota.
                                            // On success it redirects with result "S" and the
                                            // current mode.
                                            if (ddlTipoInscripcion.SelectedValue == "I")
                                            {
                                                if (oBD.ControlCupoParticipantes(dActividadid))
                                                {
                                                    oBD.Insertar(dActividadid, txtNumDocParticipante.Text, dEquipo,
                                                                     decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                                                                     txtParticipante.Text, decimal.Parse(txtCodEmpleado.Text),
                                                                     ddlRelacion.SelectedItem.Value.ToString(),
                                                                     Fecha.ParseFecha(txtFechaInscripcion.Text), dPuesto,
                                                                     decimal.Parse(txtCodActividad.Text));

                                                    RedireccionDesdeCRUD(null, null, "S", sModo);
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "El cupo de personas inscritas a esta actividad ya ha sido superado";
                                                }

                                            }
                                            else
                                            {
                                                // Collective insert for a query ("M") or a list
                                                // ("L"). Query results give employee codes in column
                                                // 0 and list details in column 1. Any other type
                                                // leaves dt empty, so nothing is inserted and the
                                                // message reports 0 of 0.
                                                using (GestorConsultaPrc oConsulta = new GestorConsultaPrc(Motor))
                                                {
                                                    DataTable dt = new DataTable();
                                                    int iCol = 0;
                                                    if (ddlTipoInscripcion.SelectedValue == "M")
                                                    {
                                                        oConsulta.CargarCodigoConsulta(lstConsultas.SelectedValue, "CodEmpleado");
                                                        dt = oConsulta.bdGestorConsulta.dsDatos.Tables["CodigoConsulta"];
                                                        iCol = 0;
                                                    }
                                                    else if (ddlTipoInscripcion.SelectedValue == "L")
                                                    {
                                                        using (ListaDetBD oLista = new ListaDetBD(Motor))
                                                        {
                                                            oLista.Seleccionar(decimal.Parse(lstConsultas.SelectedValue.ToString()));
                                                            dt = oLista.DataSourceListaDet;
                                                            iCol = 1;
                                                        }
                                                    }
                                                    decimal iConRegistros = 0;
                                                    decimal dCodEmpleado;
                                                    string Participante;



                                                    // Each row enrols an employee as their own
                                                    // participant. The code is used as the document
                                                    // number, the name is looked up, the relation is
                                                    // "E", and the document type, date, position and
                                                    // type come from the form. Rows that fail
                                                    // ControlParticipante or ValidaEmpleado are skipped
                                                    // without a message, and the first failed quota
                                                    // check stops the loop.
                                                    foreach (DataRow row in dt.Rows)
                                                    {
                                                        dIdParticipanteEquipoNuevo = decimal.Parse(Motor.ValorSecuencia("Participante_TBS").ToString());


                                                        // A non-numeric cell throws, and the catch below
                                                        // reports it instead of the summary redirect.
                                                        dCodEmpleado = decimal.Parse(row.ItemArray[iCol].ToString());
                                                        Participante = oBD.NombreParticipante(row.ItemArray[iCol].ToString());

                                                        if (oBD.ControlCupoParticipantes(dActividadid))
                                                        {
                                                            if (oBD.ControlParticipante(dActividadid.ToString(), dCodEmpleado.ToString()))
                                                            {
                                                                if (oBD.ValidaEmpleado(dCodEmpleado) != "")
                                                                {
                                                                    oBD.Insertar(dActividadid, dCodEmpleado.ToString(),
                                                                        dEquipo,
                                                                        decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                                                                     Participante, dCodEmpleado, "E",
                                                                        Fecha.ParseFecha(txtFechaInscripcion.Text), dPuesto,
                                                                        decimal.Parse(txtCodActividad.Text));

                                                                    iConRegistros = iConRegistros + 1;
                                                                }
                                                            }

                                                        }
                                                        else
                                                        {
                                                            string Mensaje ="Se ha excedido el Limite del Cupo";
                                                            lblMensajes.Text =  Mensaje;
                                                           break;
                                                        }

                                                    }
                                                    // Reports rows inserted against total rows; e.g. 10
                                                    // rows with 3 skipped give "Se Inscribieron 7 de 10
                                                    // ...". This also runs after a quota break, with the
                                                    // count of rows inserted before it.
                                                    RedireccionDesdeCRUD(null, "Se Inscribieron " + iConRegistros.ToString() + " de " + dt.Rows.Count.ToString() + " Registros de la Coleccion", "S", sModo);

                                                }
                                            }
                                        }
                                        else //REGISTRO DE EQUIPOS 
                                        {
                                            if (ddlTipoInscripcion.SelectedValue == "I")
                                            {
                                                if (oBD.ControlCupoParticipantes(dActividadid))
                                                {
                                                    oBD.Insertar(dActividadid, txtNumDocParticipante.Text, dCodEquipo,
                                                                     decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                                                                     txtParticipante.Text, decimal.Parse(txtCodEmpleado.Text),
                                                                     ddlRelacion.SelectedItem.Value.ToString(),
                                                                     Fecha.ParseFecha(txtFechaInscripcion.Text), dPuesto,
                                                                     decimal.Parse(txtCodActividad.Text));

                                                    RedireccionDesdeCRUD(null, null, "S", null);
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "El cupo de personas inscritas en los equipos ya ha sido superado";
                                                }

                                            }
                                            else
                                            {
                                                using (GestorConsultaPrc oConsulta = new GestorConsultaPrc(Motor))
                                                {
                                                    DataTable dt = new DataTable();
                                                    int iCol = 0;
                                                    if (ddlTipoInscripcion.SelectedValue == "M")
                                                    {
                                                        oConsulta.CargarCodigoConsulta(lstConsultas.SelectedValue, "CodEmpleado");
                                                        dt = oConsulta.bdGestorConsulta.dsDatos.Tables["CodigoConsulta"];

                                                        iCol = 0;
                                                    }
                                                    else if (ddlTipoInscripcion.SelectedValue == "L")
                                                    {
                                                        using (ListaDetBD oLista = new ListaDetBD(Motor))
                                                        {
                                                            oLista.Seleccionar(decimal.Parse(lstConsultas.SelectedValue.ToString()));
                                                            dt = oLista.DataSourceListaDet;
                                                            iCol = 1;
                                                        }

                                                    }
                                                    decimal iConRegistros = 0;
                                                    decimal dCodEmpleado;
                                                    string Participante;


                                                    foreach (DataRow row in dt.Rows)
                                                    {
                                                        dIdParticipanteEquipoNuevo = decimal.Parse(Motor.ValorSecuencia("Participante_TBS").ToString());

                                                        dCodEmpleado = decimal.Parse(row.ItemArray[iCol].ToString());
                                                        Participante = oBD.NombreParticipante(row.ItemArray[iCol].ToString());

                                                        if (oBD.ControlCupoParticipantes(dActividadid))
                                                        {
                                                            if (oBD.ControlParticipante(dActividadid.ToString(), dCodEmpleado.ToString()))
                                                            {
                                                                if (oBD.ValidaEmpleado(dCodEmpleado) != "")
                                                                {
                                                                    dCodActividad = decimal.Parse(txtCodActividad.Text);

                                                                    oBD.Insertar(dActividadid, dCodEmpleado.ToString(), dEquipo,
                                                                        decimal.Parse(ddlTipoDoc.SelectedItem.Value),
                                                                     Participante, dCodEmpleado, "E",
                                                                        Fecha.ParseFecha(txtFechaInscripcion.Text), dPuesto,
                                                                        dCodActividad);

                                                                    iConRegistros = iConRegistros + 1;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            string Mensaje = "Se ha excedido el Limite del Cupo";
                                                            lblMensajes.Text = Mensaje;
                                                            break;
                                                        }
                                                       

                                                    }
                                                    RedireccionDesdeCRUD(null, "ParticipanteSe Inscribieron " + iConRegistros.ToString() + " de " + dt.Rows.Count.ToString() + " Registros de la Coleccion", "S", sModo);
                                                }
                                            }
                                        }
                                    }
                                    else if (sModo == "U")
                                    {

                                        // The update takes the document from the disabled box and
                                        // the possibly changed activity from the list. Its last
                                        // argument is the CodActividad request value, which is the
                                        // activity the row was loaded with.
                                        oBD.Actualizar(dActividadid, txtNumDocParticipante.Text, dEquipo,
                                                                    decimal.Parse(ddlTipoDoc.SelectedItem.Value), 
                                                                    txtParticipante.Text, decimal.Parse(txtCodEmpleado.Text),
                                                                    ddlRelacion.SelectedItem.Value.ToString(),
                                                                    Fecha.ParseFecha(txtFechaInscripcion.Text), dPuesto,
                                                                     decimal.Parse(txtCodActividad.Text),
                                                                     decimal.Parse(Page.Request.Params["CodActividad"]));
                                      
                                        RedireccionDesdeCRUD(null, null, "S", null);

                                        if (dCodEquipo == 0)
                                            Response.Redirect(NavegarControl.Ejecutar(this,
                                                    "Participante", sModo));
                                        else
                                            Response.Redirect(NavegarControl.Ejecutar(this,
                                                    "Participante", sModo));
                                    }
                                    else
                                        lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                                }
                                else
                                    lblMensajes.Text = "La actividad esta finalizada";
                            }
                            else
                                lblMensajes.Text = "El estado de la Actividad no permite mas inscripciones";
                        }
                        else
                            lblMensajes.Text = "Fecha de inscripción no puede ser mayor a la fecha final a la actividad";

                    }

                }
                catch (Exception ex)
                {

                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else
                lblMensajes.Text = sMensajes;
        }

        /// <summary>
        /// Changing the activity clears messages and re-enables Aceptar before ControlParticipantes
        /// checks whether the quota allows enrolment.
        /// </summary>
        private void ddlCodActividad_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            btnAceptar.Enabled = true;

            ControlParticipantes();

        }
        /// <summary>
        /// Sets team visibility and the Aceptar button from the selected activity's modality. "E"
        /// checks the team quota and loads the teams. "I" checks the participant quota and hides
        /// the teams. Any other modality, or no selection, hides the teams and leaves the button
        /// unchanged.
        /// </summary>
        private void ControlParticipantes()
        {
            using (ParticipanteBD oBD = new ParticipanteBD(Motor))
            {


                if (ddlCodActividad.Items.Count > 0 && ddlCodActividad.SelectedValue != "")
                {
                    string sModalidad="";
                    sModalidad = oBD.ModalidadActividad(decimal.Parse(ddlCodActividad.SelectedValue));

                    if (sModalidad == "E")
                    {
                        if (!oBD.ControlCupoEquipos(decimal.Parse(ddlCodActividad.SelectedValue)))
                        {
                            lblMensajes.Text = "El cupo de Equipos inscritos en esta Actividad ya ha sido superado";
                            btnAceptar.Enabled = false;
                        }
                        else
                        {
                            CargaEquipos();
                            btnAceptar.Enabled = true;
                        }

                        lblEquipo.Visible = true;
                        ddlCodEquipo.Visible = true;


                    }
                    else if (sModalidad == "I")
                    {
                        if (!oBD.ControlCupoParticipantes(decimal.Parse(ddlCodActividad.SelectedValue)))
                        {
                            lblMensajes.Text = "El cupo de Participantes inscritos en esta Actividad ya ha sido superado";
                            btnAceptar.Enabled = false;
                        }
                        else
                            btnAceptar.Enabled = true;

                        lblEquipo.Visible = false;
                        ddlCodEquipo.Visible = false;


                    }
                    else
                    {
                        lblEquipo.Visible = false;
                        ddlCodEquipo.Visible = false;
                    }
                }
                else
                {
                    lblEquipo.Visible = false;
                    ddlCodEquipo.Visible = false;
                }
            }
        }
        /// <summary>
        /// Fills the team list filtered by the selected activity, with a condition such as
        /// "CodActividad=12". With an empty activity list it does nothing and leaves the previous
        /// teams in place.
        /// </summary>
        private void CargaEquipos()
        {
            if (ddlCodActividad.Items.Count > 0)
            {
                EquipoLsSel oListaEquipos = new EquipoLsSel(Motor, false);
                oListaEquipos.Condicion = "CodActividad=" + ddlCodActividad.SelectedItem.Value.ToString();
                oListaEquipos.CargarDatos();
                ddlCodEquipo.DataSource = oListaEquipos.DataSource;
                ddlCodEquipo.DataTextField = oListaEquipos.DataTextField;
                ddlCodEquipo.DataValueField = oListaEquipos.DataValueField;
                ddlCodEquipo.DataBind();


            }
        }
        /// <summary>
        /// Selects the participant's document type from the employee code. The code's type id (0
        /// when there is none) is turned into its text, and the list item is matched by text, not
        /// by value. A non-numeric code throws and is only logged.
        /// </summary>
        public void BuscaTipoDocumento()
        {
            try
            {
                decimal iCodTipoDoc;
                string TipoDocumento = "";

                using (ParticipanteBD objWM = new ParticipanteBD(Motor))
                {
                    iCodTipoDoc = objWM.GetCodTipoDocumentoParticipante(decimal.Parse(txtCodEmpleado.Text));

                    if (iCodTipoDoc != 0)
                    {
                        TipoDocumento = objWM.GetTipoDocumento(iCodTipoDoc);
                    }
                }

                if (TipoDocumento != "")
                {
                    ddlTipoDoc.SelectedIndex = ddlTipoDoc.Items.IndexOf(
                ddlTipoDoc.Items.FindByText(TipoDocumento));


                }
            }
            catch (Exception ex)
            {

                UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Validates the employee code and shows the employee's name. The lookup runs only for
        /// numeric codes and happens before the boxes are cleared.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sNombre = "";

            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sNombre = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensajes = "";

            // An empty or non-numeric code gives one message; a numeric code with no name found
            // gives "El Empleado no existe".
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensajes = "El Código del Empleado no es válido";

            if (sMensajes == "" && txtCodEmpleado.Text != "")
            {


                if (sNombre == "")
                {
                    sMensajes = "El Empleado no existe";
                    if (txtNumDocParticipante.Text == "" && txtParticipante.Text == "")
                    {
                       
                        txtParticipante.Text = "";
                        txtNumDocParticipante.Text = "";
                    }
                }
                else
                {
                    txtEmpleado.Text = sNombre;


                    // When the relation is Empleado, the participant is the employee, so the name,
                    // the document number (the employee code) and the document type are copied in.
                    if (ddlRelacion.SelectedItem.Text == "Empleado")
                    {
                        txtParticipante.Text = sNombre;
                        txtNumDocParticipante.Text = txtCodEmpleado.Text;
                                               
                        BuscaTipoDocumento();
                    }
                }
            }
            lblMensajes.Text = sMensajes;

        }

        /// <summary>
        /// Shows or hides the labels and fields used to enrol a single participant.
        /// </summary>
        private void MostrarCamposIndividual(bool visible)
        {
            lblEmpleado.Visible = visible;
            lblRelacion.Visible = visible;
            lblPuesto.Visible = visible;
            lblTipoDocumento.Visible = visible;
            lblNumDocumento.Visible = visible;
            lblParticipante.Visible = visible;

            txtCodEmpleado.Visible = visible;
            btnCodEmpleado.Visible = visible;
            txtEmpleado.Visible = visible;
            ddlRelacion.Visible = visible;
            txtPuesto.Visible = visible;

            ddlTipoDoc.Visible = visible;
            txtNumDocParticipante.Visible = visible;
            txtParticipante.Visible = visible;
        }

        /// <summary>
        /// Switches the form between enrolment types. "M" shows the query list and hides the
        /// individual fields, "I" shows the individual panel and fields, and "L" shows the panel
        /// titled Listas. Both M and L bind lstConsultas, whose selected value btnAceptar_Click
        /// later reads as a query code or a list id.
        /// </summary>
        private void ddlTipoInscripcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            if(ddlTipoInscripcion.SelectedValue=="M")
            {
                lblConsultas.Text = "Consultas";
                lblConsultas.Visible = true;
                lstConsultas.Visible = true;
                pnlConsultas.Visible = true;
                pnlIndividual.Visible = false;

                MostrarCamposIndividual(false);

                try
                {
                    using (ListaConsultasLsSel oListaEquipos = new ListaConsultasLsSel(Motor))
                    {                       
                        oListaEquipos.CargarDatos();
                        lstConsultas.DataSource = oListaEquipos.DataSource;
                        lstConsultas.DataTextField = oListaEquipos.DataTextField;
                        lstConsultas.DataValueField = oListaEquipos.DataValueField;
                        lstConsultas.DataBind();
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else if(ddlTipoInscripcion.SelectedValue == "I")
            {
                pnlConsultas.Visible = false;
                pnlIndividual.Visible = true;
                MostrarCamposIndividual(true);
            }
            else if (ddlTipoInscripcion.SelectedValue == "L")
            {

                lblConsultas.Text = "Listas";
                pnlConsultas.Visible = true;
                pnlIndividual.Visible = false;

                try
                {
                    using (ListaLsSel oListaEquipos = new ListaLsSel(Motor, false))
                    {
                        
                        oListaEquipos.CargarDatos();
                        lstConsultas.DataSource = oListaEquipos.DataSource;
                        lstConsultas.DataTextField = oListaEquipos.DataTextField;
                        lstConsultas.DataValueField = oListaEquipos.DataValueField;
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

        /// <summary>
        /// Changing the relation always empties the participant document and name. For Empleado and
        /// Familiar the name becomes read-only because the lookups fill it; for other relations it
        /// can be typed. Page_Load attaches the matching search script.
        /// </summary>
        private void ddlRelacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlRelacion.SelectedItem.Text == "Empleado")
                {
                    btnBuscarEmpleado.Visible = true;
                    txtParticipante.ReadOnly  = true;
                    txtNumDocParticipante.Text = "";
                    txtParticipante.Text = "";
                }
                else if (ddlRelacion.SelectedItem.Text == "Familiar")
                {
                    btnBuscarEmpleado.Visible = true;
                    txtParticipante.ReadOnly = true;
                    txtNumDocParticipante.Text = "";
                    txtParticipante.Text = "";
                }
                else
                {
                    btnBuscarEmpleado.Visible = false;
                    txtParticipante.ReadOnly = false;
                    txtNumDocParticipante.Text = "";
                    txtParticipante.Text = "";
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Validates the activity type code and shows its description; an empty code is accepted
        /// without a message. ControlParticipantes then re-evaluates the activity list, which
        /// Page_Load has already rebuilt for this code.
        /// </summary>
        private void txtCodActividad_TextChanged(object sender, EventArgs e)
        {
            string sActividad = "";

            using (ActividadBD oBD = new ActividadBD(Motor))
            {
                if (txtCodActividad.Text != "" && Validar.EsNumero(txtCodActividad.Text))
                    sActividad = oBD.ValidaActividadTipo(decimal.Parse(txtCodActividad.Text));
            }

            lblMensajes.Text = "";
            txtTipoActividad.Text = "";
            string sMensajes = "";

            if (txtCodActividad.Text != "" && !Validar.EsNumero(txtCodActividad.Text))
                sMensajes = "El Código de la actividad no es válido";

            if (sMensajes == "" && txtCodActividad.Text != "")
            {
                if (sActividad == "")
                {
                    sMensajes = "La actividad no existe";
                }
                else
                {
                    txtTipoActividad.Text = sActividad;
                }
            }
            lblMensajes.Text = sMensajes;

            ControlParticipantes();
        }

        /// <summary>
        /// Handles TextChanged of the document box. For the Empleado and Familiar relations the
        /// document number is a code looked up with the matching helper, and an unknown code clears
        /// both boxes and shows "El Empleado no existe". For other relations it only hides the
        /// search button and leaves the typed values.
        /// </summary>
        private void txtNumDocParticipante_SelectedIndexChanged(object sender, EventArgs e)
        {

            string sNombre = "";


            if (ddlRelacion.SelectedItem.Text == "Empleado" || ddlRelacion.SelectedItem.Text == "Familiar")
            {
                if (txtNumDocParticipante.Text != "" && Validar.EsNumero(txtNumDocParticipante.Text))
                {
                    if (ddlRelacion.SelectedItem.Text == "Empleado")
                        sNombre = bsBuscarDescripcionEmpleado.Valor(txtNumDocParticipante.Text);
                    else
                        sNombre = bsBuscarDescripcionFamiliar.Valor(txtNumDocParticipante.Text);
                }

                lblMensajes.Text = "";
                txtParticipante.Text = "";
                string sMensajes = "";

                if (txtNumDocParticipante.Text == "" || !Validar.EsNumero(txtNumDocParticipante.Text))
                {
                    sMensajes = "El Código del Empleado no es válido";
                    txtParticipante.Text = "";
                }

                if (sMensajes == "" && txtNumDocParticipante.Text != "")
                {
                    if (sNombre == "")
                    {
                        sMensajes = "El Empleado no existe";
                        txtNumDocParticipante.Text = "";
                        txtParticipante.Text = "";
                    }

                    txtParticipante.Text = sNombre;
                }
                lblMensajes.Text = sMensajes;
            }
            else
                btnBuscarEmpleado.Visible = false;
        }

        /// <summary>
        /// Sets the buttons from OPCIONES. The first flag follows the INSCRIBE bit, and the second
        /// is false only when both FINALIZA bits are set. Examples: "3" gives true, false; "1"
        /// gives true, true; "2" gives false, true. Without OPCIONES all four flags are true.
        /// </summary>
        public override void Configuracion()
        {

            if (!string.IsNullOrWhiteSpace(sOpciones))
            {
                bool bEliminar = (int.Parse(sOpciones) & FINALIZA) == FINALIZA ? false : true;
                ConfigurarBotones((int.Parse(sOpciones) & INSCRIBE) == INSCRIBE ? true : false, bEliminar, true,true);
            }
            else
                ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the enrolment identified by the CODACTIVIDAD and NUMDOCPARTICIPANTE request
        /// parameters, without using ParametrosReservados, then redirects with result "S" and mode
        /// "D". A missing activity parameter makes Convert.ToDecimal return 0.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)

        {
            string dNumeDocumento = Page.Request.Params["NUMDOCPARTICIPANTE"];
            string dActividad = Page.Request.Params["CODACTIVIDAD"];

            using (ParticipantePrc oParticipantePrc = new ParticipantePrc(Motor))
            {

                oParticipantePrc.Borrar(Convert.ToDecimal(dActividad), dNumeDocumento);

                RedireccionDesdeCRUD(null, null, "S", "D");

            }
        }

    }
}
