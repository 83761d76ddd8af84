/*
 * Two ASP.NET user controls for employee health status records. EstadoSaludFltUC is the search
 * panel: it checks an employee code and an optional date, builds a query command with
 * EstadoSaludPrc, and passes it to the shared FiltroEstandarUC1 grid; it also deletes rows by key.
 * EstadoSaludUC is the edit form: on the first request it binds the lookup lists and the anamnesis
 * grid, and in update mode it fills the fields from the stored record and its detail rows. On
 * accept it inserts or updates the header, then rewrites the details. Both controls build a Motor
 * from the session certificate in their Init handler, so it exists before Load and any postback
 * handler use it.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace EvbeLio.SS.Web
{
    /// <summary>
    /// Search panel. Validation relies on txtEmpleado holding the employee name, which is filled by
    /// the TextChanged lookup or by the client-side search popup.
    /// </summary>
    public class EstadoSaludFltUC : IUserControlFiltro
    {
        protected TextBox txtFecha;
        protected TextBox txtRegistroMedico;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;

        /// <summary>
        /// Created per request in EstadoSaludFltUC_Init. It is null until then, and every database
        /// call below depends on it.
        /// </summary>
        Motor Motor;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;

        #region Init
        void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            
            // Wires the button to the client-side employee search, passing the client IDs of the
            // code and name textboxes so the popup can write both values back.
            btnCodEmpleado.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            // The handlers must be attached before base.OnInit, because base.OnInit raises Init.
            // If the order were swapped, EstadoSaludFltUC_Init would never run and Motor would
            // stay null.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(EstadoSaludFltUC_Init);
        }
        #endregion Init

        void EstadoSaludFltUC_Init(object sender, EventArgs e)
        {
            // Builds the database engine from the object stored in session under "Certificado".
            // The name lookup helper then shares that engine.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
        void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String sEmpleado = "";
            // The lookup runs only for non-empty numeric codes, so text such as "12a" never
            // reaches the database.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            String sMensajes = "";

            // The name box is cleared first, so any failure leaves it empty. Examples: "" or "12a"
            // gives "El Código del Empleado no es válido", and a numeric code with no match gives
            // "El Empleado no existe".
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajes = "El Código del Empleado no es válido";

            if (sMensajes == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "") sMensajes = "El Empleado no existe";
                else txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajes;
        }
        void lkbNuevo_Click(object sender, EventArgs e)
        {
            // Stores a navigation object in Nuevo mode in session, then redirects to the edit
            // control with Modo=I, which EstadoSaludUC reads as insert mode.
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Nuevo);
            Response.Redirect("Default.aspx?IdMenu=SSES&IdControl=SS/EstadoSaludUC&Modo=I");
        }
        void btnBuscar_Click(object sender, EventArgs e)
        {
            String sMensajes = "";
            // Clears the previous message. The actual checks happen inside CargarDataGrid.
            lblMensajes.Text = "";
            if (sMensajes == "") CargarDataGrid();
            else lblMensajes.Text = sMensajes;
        }

        ///<summary>
        /// Cargar los estados de salud que coinciden con el criterio
        ///</summary>
        private void CargarDataGrid()
        {
            String sMensajes = "";
            // Only the first failing check is reported. An empty name box means the code was never
            // resolved to an employee. The date is optional here and is checked only when typed.
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajes = "El Código del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sMensajes = "El Empleado no esta registrado";
            else if (txtFecha.Text != "" && !Validar.EsFecha(txtFecha.Text)) sMensajes = "La Fecha no es válida";

            if (sMensajes == "")
            {
                try
                {
                    // The command combines the numeric employee code, the raw date text (which may
                    // be empty) and the medical record text. FiltroEstandarUC1 then loads the grid
                    // from that command.
                    using (EvbeLio.SS.Proceso.EstadoSaludPrc Consulta = new EvbeLio.SS.Proceso.EstadoSaludPrc(Motor))
                    {
                        IDbCommand Comando = Consulta.CargarFiltro(Decimal.Parse(txtCodEmpleado.Text), txtFecha.Text, txtRegistroMedico.Text);
                        FiltroEstandarUC1.CargarDatosCommand(Comando);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged through UtilHG.EventoCatch and shown in the label instead
                    // of propagating, so the page still renders.
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else lblMensajes.Text = sMensajes;
        }
        
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // The dictionary indexer throws KeyNotFoundException if either key is missing. These
            // reads sit outside the try, so that exception is not caught here, while a parse
            // failure inside the try is shown in lblMensajes.
            String sCodEstadoSalud= ParametrosReservados["CODESTADOSALUD"];
    		String sCodEmpleado= ParametrosReservados["CODEMPLEADO"];
              
            try
            {
                using (EstadoSaludBD Eliminar = new EstadoSaludBD(Motor))
                {
                    // The delete needs both keys: the health status code and the employee code.
                    Eliminar.Borrar(Decimal.Parse(sCodEstadoSalud), Decimal.Parse(sCodEmpleado));
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        public override void Exportar()
        {
            // Export is delegated entirely to the shared grid control.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

    }
    public class EstadoSaludUC : IUserControl
    {
        #region Init
        /// <summary>
        /// Read again from the request on every Load. Postback handlers such as btnAceptar_Click
        /// run after Load, so they see the current value.
        /// </summary>
        string sModo;
        Motor Motor;

        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodEmpleadoResponsable;
        protected Button btnCodEmpleadoResponsable;
        protected TextBox txtEmpleadoResponsable;
        protected TextBox txtRegistroMedico;
        protected DropDownList ddlCodEscalaValores;
        protected TextBox txtObs;
        protected DataGrid dgEstadoSalud;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodEstadoSalud;
        protected TextBox txtFecha;
        protected DropDownList ddlCodAnamnesisTipo;
        protected HiddenField hdCodEstadoSalud;
        protected HiddenField hdCodEmpleado;
        /// <summary>
        /// These fields are set only on the first request in update mode. They are not kept across
        /// postbacks, so saving reads the keys back from txtCodEstadoSalud and txtCodEmpleado.
        /// </summary>
        public string sCodEstadoSalud;
        public string sCodEmpleado;

        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Page.IsPostBack)
                {
                    // On postback the anti-forgery token is checked first. On failure the message
                    // is set and the exception is rethrown, so nothing below runs.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";

                throw;
            }

            sModo = Page.Request.Params["Modo"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());


            // Each of the two employee buttons opens the client-side search tied to its own code
            // and name textboxes.
            btnCodEmpleado.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleadoResponsable.ClientID, txtEmpleadoResponsable.ClientID));


            // Lists are bound only on the first request. On postback the controls restore from
            // view state, and rebinding would discard the user's selections.
            if (!Page.IsPostBack)
            {
                EscalaValoresLsSel eEscalaValores = new EscalaValoresLsSel(Motor, false);
                // Limits the header scale list to the values whose CodMaestroEscala is 0.
                eEscalaValores.Condicion = "CodMaestroEscala=0";
                eEscalaValores.CargarDatos();
                ddlCodEscalaValores.DataSource = eEscalaValores.DataSource;
                ddlCodEscalaValores.DataTextField = eEscalaValores.DataTextField;
                ddlCodEscalaValores.DataValueField = eEscalaValores.DataValueField;
                ddlCodEscalaValores.DataBind();

                AnamnesisTipoLsSel eAnamnesisTipo = new AnamnesisTipoLsSel(Motor, false);
                eAnamnesisTipo.CargarDatos();
                ddlCodAnamnesisTipo.DataSource = eAnamnesisTipo.DataSource;
                ddlCodAnamnesisTipo.DataTextField = eAnamnesisTipo.DataTextField;
                ddlCodAnamnesisTipo.DataValueField = eAnamnesisTipo.DataValueField;
                ddlCodAnamnesisTipo.DataBind();

                // This must follow the anamnesis type binding, because it reads
                // ddlCodAnamnesisTipo.SelectedValue, which is the first item right after DataBind.
                CargaAnamnesis();

                // Runs after CargaAnamnesis so the grid rows already exist when CargarDatos copies
                // saved detail values into them. The two Decimal.Parse calls are outside any try,
                // so a missing or non-numeric key in the query string throws out of Page_Load.
                if (sModo == "U")
                {
                    sCodEstadoSalud = Page.Request.Params["CodEstadoSalud"];
                    sCodEmpleado = Page.Request.Params["CodEmpleado"];
                    CargarDatos(Decimal.Parse(sCodEstadoSalud), Decimal.Parse(sCodEmpleado));
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodEmpleadoResponsable.TextChanged += new System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
            this.ddlCodAnamnesisTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAnamnesisTipo_SelectedIndexChanged);
            this.dgEstadoSalud.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgEstadoSalud_PageIndexChanged);
            this.dgEstadoSalud.SelectedIndexChanged += new System.EventHandler(this.dgEstadoSalud_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(EstadoSaludUC_Init);
        }

        /// <summary>
        /// Cargar los datos en los controles
        /// </summary>
        /// <param name="dConsecutivo">Llave</param>
        /// <param name="dEmpleado">Llave</param>
        private void CargarDatos(decimal dConsecutivo, decimal dEmpleado)
        {
            try
            {
                using (EstadoSaludBD Seleccionar = new EstadoSaludBD(Motor))
                {
                    Seleccionar.Seleccionar(dConsecutivo, dEmpleado);
                    EstadoSaludDs.EstadoSalud_TSSDataTable Tbl =
                        (EstadoSaludDs.EstadoSalud_TSSDataTable)Seleccionar.DataSource;
                    // Editing needs exactly one matching row. A missing record shows "Registros
                    // leidos=0".
                    if (Tbl.Rows.Count == 1)
                    {
                        EstadoSaludDs.EstadoSalud_TSSRow registro =
                            (EstadoSaludDs.EstadoSalud_TSSRow)Tbl.Rows[0];

                        this.txtCodEstadoSalud.Text = dConsecutivo.ToString();
                        this.txtCodEmpleado.Text = dEmpleado.ToString();
                        // The stored record keeps only codes, so names are resolved through the
                        // same lookup used by the TextChanged handlers.
                        this.txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        this.txtFecha.Text = registro.Fecha.ToShortDateString();
                        this.txtCodEmpleadoResponsable.Text = registro.CodEmpleadoResponsable.ToString();
                        this.txtEmpleadoResponsable.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);
                        if (!registro.IsObsNull()) this.txtObs.Text = registro.Obs;
                        this.txtRegistroMedico.Text = registro.RegistroMedico;
                        // FindByValue returns null when the stored code is not in the list, and
                        // IndexOf(null) then gives -1, which leaves no item explicitly selected.
                        if (!registro.IsCodEscalaValoresNull())
                            this.ddlCodEscalaValores.SelectedIndex = ddlCodEscalaValores.Items.IndexOf(ddlCodEscalaValores.Items.FindByValue(registro.CodEscalaValores.ToString()));

                        // Detail values are applied last, onto grid rows that CargaAnamnesis
                        // already bound.
                        CargarAsignados(Decimal.Parse(txtCodEstadoSalud.Text), Decimal.Parse(txtCodEmpleado.Text));
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Tbl.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion Init

        void EstadoSaludUC_Init(object sender, EventArgs e)
        {
            // Same setup as the search panel: one Motor per request, shared by the name lookup.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
        #region btnAceptar_Click
        /// <summary>
        /// Serializar los controles en la clase
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            String sMensajes = "";

            // Both optional columns default to DBNull, so an empty observation or a "(ninguno)"
            // scale is stored as database NULL.
            object oEstadoSaludConductaEscalaValores = DBNull.Value;
            object oCodEscalaValores = DBNull.Value;

            // Checked in order, and only the first failure is shown. Unlike the search panel, the
            // date is required, and the responsible employee must be resolved too.
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajes = "El Código del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sMensajes = "El Empleado no esta registrado";
            else if (!Validar.EsFecha(txtFecha.Text)) sMensajes = "La Fecha no es válida";
            else if (txtCodEmpleadoResponsable.Text == "" || !Validar.EsNumero(txtCodEmpleadoResponsable.Text)) sMensajes = "El Código del Empleado Responsable no es válido";
            else if (txtCodEmpleadoResponsable.Text != "" && txtEmpleadoResponsable.Text == "") sMensajes = "El Empleado Responsable no esta registrado";
            else if (txtRegistroMedico.Text == "") sMensajes = "Debe especificar un Registro Medico";
            
            if (sMensajes == "")
            {
                decimal dConsecutivo = 0;
                try
                {
                    using (EstadoSaludBD Proceso = new EstadoSaludBD(Motor))
                    {
                        if (txtObs.Text != "") oEstadoSaludConductaEscalaValores = txtObs.Text;
                        // The "none" choice is recognised by its display text "(ninguno)", not by
                        // its value.
                        if (ddlCodEscalaValores.SelectedItem.Text != "(ninguno)") oCodEscalaValores = ddlCodEscalaValores.SelectedItem.Value;
                        if (sModo == "I")
                        {
                            // The new key comes from the "EstadoSalud_TSS" sequence, converted
                            // through its string form to decimal. The header is inserted before
                            // the details, which are saved under that same key.
                            dConsecutivo = decimal.Parse(Motor.ValorSecuencia("EstadoSalud_TSS").ToString());
                            Proceso.Insertar(dConsecutivo, decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFecha.Text), oEstadoSaludConductaEscalaValores, decimal.Parse(txtCodEmpleadoResponsable.Text), txtRegistroMedico.Text, oCodEscalaValores);
                            GrabaEstadoSaludDet(dConsecutivo);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (sModo == "U")
                        {
                            Proceso.Actualizar(Decimal.Parse(txtCodEstadoSalud.Text), Decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFecha.Text), oEstadoSaludConductaEscalaValores, Decimal.Parse(txtCodEmpleadoResponsable.Text), txtRegistroMedico.Text, oCodEscalaValores);
                            GrabaEstadoSaludDet(Decimal.Parse(txtCodEstadoSalud.Text));
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else
            {
                lblMensajes.Text = sMensajes;
            }
        }
        #endregion btnAceptar_Click

        /// <summary>
        /// Same lookup rule as the search panel's handler, here for the examined employee.
        /// </summary>
        void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String sEmpleado = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            String sMensajes = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajes = "El Código del Empleado no es válido";

            if (sMensajes == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "") sMensajes = "El Empleado no existe";
                else txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajes;
        }

        /// <summary>
        /// Same rule for the responsible employee. It uses the same invalid-code and not-found
        /// messages as the examined employee.
        /// </summary>
        void txtCodEmpleadoResponsable_TextChanged(object sender, EventArgs e)
        {
            String sEmpleado = "";
            if (txtCodEmpleadoResponsable.Text != "" && Validar.EsNumero(txtCodEmpleadoResponsable.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);

            lblMensajes.Text = "";
            txtEmpleadoResponsable.Text = "";

            String sMensajes = "";

            if (txtCodEmpleadoResponsable.Text == "" || !Validar.EsNumero(txtCodEmpleadoResponsable.Text)) sMensajes = "El Código del Empleado no es válido";

            if (sMensajes == "" && txtCodEmpleadoResponsable.Text != "")
            {
                if (sEmpleado == "") sMensajes = "El Empleado no existe";
                else txtEmpleadoResponsable.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajes;
        }

        /// <summary>
        /// Binds the grid to the anamnesis items of the selected type. Each row then gets its own
        /// scale dropdown, filled with the values whose master code equals the text in cell 1.
        /// Rebinding resets any detail values typed on the page.
        /// </summary>
        private void CargaAnamnesis()
        {
            string sCodAnamnesis;
            using (AnamnesisBD Proceso = new AnamnesisBD(Motor))
            {
                Proceso.CargarFiltro(this.ddlCodAnamnesisTipo.SelectedValue, "");
                dgEstadoSalud.DataSource = Proceso.DataSourceFiltro(this.ddlCodAnamnesisTipo.SelectedValue).DefaultView;
                dgEstadoSalud.DataBind();
            }

            foreach (DataGridItem dggRow in dgEstadoSalud.Items)
            {
                sCodAnamnesis = dggRow.Cells[1].Text;

                EscalaValoresLsSel eEscalaValoresDet = new EscalaValoresLsSel(Motor, true);
                // Single quotes in the cell text are doubled inside the quoted condition. For
                // example, A'B becomes CodMaestroEscala='A''B'.
                eEscalaValoresDet.Condicion = "CodMaestroEscala='" + sCodAnamnesis.ToString().Replace("'", "''") + "'";
                eEscalaValoresDet.CargarDatos();
                DropDownList lddlEscalaValores = (DropDownList)dggRow.Cells[6].FindControl("ddlCodEscalaValoresDet");
                lddlEscalaValores.DataSource = "";
                lddlEscalaValores.DataSource = eEscalaValoresDet.DataSource;
                lddlEscalaValores.DataTextField = eEscalaValoresDet.DataTextField;
                lddlEscalaValores.DataValueField = eEscalaValoresDet.DataValueField;
                lddlEscalaValores.DataBind();
            }
        }

        /// <summary>
        /// Loads the saved detail rows for one header and copies each into its matching grid row.
        /// Details for items not on the current grid page find no row and are skipped.
        /// </summary>
        private void CargarAsignados(decimal dCodEstadoSalud, decimal dCodEmpleado)
        {
            EstadoSaludDetFltDs.FiltroDataTable Tabla = null;
            using (EstadoSaludDetBD Proceso = new EstadoSaludDetBD(Motor))
            {
                Proceso.CargarFiltro(dCodEstadoSalud, dCodEmpleado);
                Tabla = (EstadoSaludDetFltDs.FiltroDataTable)Proceso.DataSourceFiltro;
            }
            if (Tabla.Rows.Count != 0)
            {
                foreach (EstadoSaludDetFltDs.FiltroRow dgrDato in Tabla)
                {
                    ActualizaGrid(dgrDato);
                }
            }
        }

        //Usamos el Texto para identificar el Registro a actualizar.
        private void ActualizaGrid(DataRow Registro)
        {
            // Positions in ItemArray: [2] is the anamnesis code, matched against the text of grid
            // cell 0; [3] is the scale value code; [4] is the numeric value; [5] is the
            // observation. For example, a detail with [2]=7 fills the row whose cell 0 shows "7".
            // Only the first matching row is filled, because of the break.
            decimal dCodigo;
            foreach (DataGridItem dggItem in dgEstadoSalud.Items)
            {
                String sObsDet;
                decimal dCodEscalaValoresDet, dValor;
                DropDownList ddlCodEscalaValoresDet;
                TextBox txtObsDet;

                dCodigo = decimal.Parse(Registro.ItemArray[2].ToString());
                if (dCodigo == decimal.Parse(dggItem.Cells[0].Text.ToString()))
                {
                    dCodEscalaValoresDet = decimal.Parse(Registro.ItemArray[3].ToString());
                    dValor = decimal.Parse(Registro.ItemArray[4].ToString());
                    sObsDet = Registro.ItemArray[5].ToString();

                    ddlCodEscalaValoresDet = ((DropDownList)dggItem.Cells[6].FindControl("ddlCodEscalaValoresDet"));
                    // Selected by value. A code not present in the row's list gives IndexOf(null),
                    // which is -1.
                    ddlCodEscalaValoresDet.SelectedIndex = ddlCodEscalaValoresDet.Items.IndexOf(ddlCodEscalaValoresDet.Items.FindByValue(dCodEscalaValoresDet.ToString()));

                    txtObsDet = ((TextBox)dggItem.Cells[7].FindControl("txtValor"));
                    txtObsDet.Text = dValor.ToString();

                    txtObsDet = ((TextBox)dggItem.Cells[8].FindControl("txtObsDet"));
                    txtObsDet.Text = sObsDet.ToString();
                    break;
                }
            }
        }

        /// <summary>
        /// Rewrites the details row by row over only the grid rows currently shown. Each row's
        /// stored detail is deleted first and inserted again only when a scale other than
        /// "(ninguno)" is chosen and a value is typed, so clearing either one removes that detail.
        /// A non-numeric value throws; btnAceptar_Click catches it, but the header and the rows
        /// already processed stay saved.
        /// </summary>
        private void GrabaEstadoSaludDet(decimal dCodEstado)
        {
            object sObsDet;
            decimal dCodAnamnesis, dCodEscalaValoresDet, dValor;
            DropDownList ddlCodEscalaValoresDet;
            TextBox txtValor;

            foreach (DataGridItem dggItem in dgEstadoSalud.Items)
            {
                sObsDet = DBNull.Value;
                dValor = 0;
                dCodAnamnesis = decimal.Parse(dggItem.Cells[0].Text);
                ddlCodEscalaValoresDet = (DropDownList)((DropDownList)dggItem.Cells[2].FindControl("ddlCodEscalaValoresDet"));
                txtValor = (TextBox)((TextBox)dggItem.Cells[7].FindControl("txtValor"));
                using (EstadoSaludDetBD ProcesoDet = new EstadoSaludDetBD(Motor))
                {
                    // The delete runs even when nothing will be re-inserted. This is what removes
                    // details the user has cleared.
                    ProcesoDet.Borrar(dCodEstado, decimal.Parse(txtCodEmpleado.Text), dCodAnamnesis);
                    if (ddlCodEscalaValoresDet.SelectedItem.Text != "(ninguno)")
                    {
                        dCodEscalaValoresDet = decimal.Parse(ddlCodEscalaValoresDet.SelectedItem.Value);
                        if (txtValor.Text != "")
                        {
                            dValor = decimal.Parse(txtValor.Text);
                            // The txtValor variable is reused here to hold the row's observation
                            // textbox. An empty observation stays DBNull.
                            txtValor = (TextBox)((TextBox)dggItem.Cells[8].FindControl("txtObsDet"));
                            if (txtValor.Text != "") sObsDet = txtValor.Text;
                            ProcesoDet.Insertar(dCodEstado, decimal.Parse(txtCodEmpleado.Text), dCodAnamnesis, dCodEscalaValoresDet, dValor, sObsDet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After changing the page, the grid is rebound and the dropdowns refilled. Values typed on
        /// the page being left are not kept.
        /// </summary>
        private void dgEstadoSalud_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                dgEstadoSalud.CurrentPageIndex = e.NewPageIndex;
                CargaAnamnesis();
            }
        }

        private void ddlCodAnamnesisTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Goes back to the first page, since the newly chosen type may have fewer pages than
            // the current index.
            dgEstadoSalud.CurrentPageIndex = 0;
            CargaAnamnesis();
        }
         private void dgEstadoSalud_SelectedIndexChanged(object sender, EventArgs e)
        {
         }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Unlike the search panel, this reads the keys from the query string rather than the
        /// dictionary. If either key is blank or missing, nothing is deleted and no redirect
        /// happens.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try

            {
                if (!string.IsNullOrWhiteSpace(Page.Request.Params["CodEstadoSalud"]) && !string.IsNullOrWhiteSpace(Page.Request.Params["CodEmpleado"]))
                {
                    using (EstadoSaludBD Eliminar = new EstadoSaludBD(Motor))
                    {
                        Eliminar.Borrar(Decimal.Parse(Page.Request.Params["CodEstadoSalud"]), Decimal.Parse(Page.Request.Params["CodEmpleado"]));
                        
                        // The redirect happens only after a successful delete. A failure stays on
                        // the page with the message in lblMensajes.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

    }
}
