/*
 * Edits one stored function definition and its parameter list. The page mode comes from the
 * request ("I" for a new function, "U" for an existing one), and a Motor built from the session
 * certificate backs every FuncionBD call. Choosing a table loads its schema into the column and
 * data-type lists. Each added parameter is saved straight away and the grid is reloaded from the
 * database. On accept, ConstruirCadenaInvocar turns the table, output column, operator and grid
 * rows into a Select text and a one-letter type code, and these are stored with the function
 * record.
 */
using System;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;

// Antiforgery
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.CL.Web {
    /// <summary>
    /// User control that saves a function record together with its parameter rows. The public
    /// string fields hold values built during the request, so they are valid only after the method
    /// that fills them has run.
    /// </summary>
    public class FuncionUC : IUserControl {

        protected TextBox txtCodFuncion;
        protected TextBox txtFuncion;
        protected TextBox txtValorDefecto;
        protected DropDownList ddlCampoSalida;
        protected DropDownList ddlTabla;
        protected Panel pnlTabla;
        protected Panel pnlFuncionParam;
        protected TextBox txtEspecifico;
        protected DropDownList ddlValor;
        protected DropDownList ddlCampo;
        protected Label lblEspecifico;
        protected Button btnAgregar;
        protected DropDownList ddlTipoDato;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtVisiblePanel;
        protected DataGrid dgFuncionParametros;
        protected DropDownList ddlTipoDatoCampo;
        protected DropDownList ddlOperadorParam;
        protected DropDownList ddlOperador;
        protected HiddenField hdCodFuncion;

        /// <summary>
        /// Set by ConstruirCadenaInvocar and passed to Insertar or Actualizar.
        /// </summary>
        public string sCadenaInvocar = "";
        /// <summary>
        /// One-letter type of the output column (F, N, S or C), set at the end of
        /// ConstruirCadenaInvocar.
        /// </summary>
        public string sTipoCampo = "";
        /// <summary>
        /// Empty when the chosen value needs no specific text; otherwise it holds the error message
        /// that btnAgregar_Click shows.
        /// </summary>
        public string sValor = "";

        /// <summary>
        /// Read from the request on every load, because a private field does not survive between
        /// postbacks.
        /// </summary>
        private string sModo;
        private Motor Motor;

        /// <summary>
        /// On postbacks the anti-forgery token is checked first. A failed check sets the message
        /// and then rethrows, so the rest of the load does not run.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            //Validamos la llave generada para prevenir CSRF
            try {
                if (IsPostBack) {
                    AntiForgery.Validate();
                }
            } catch (HttpAntiForgeryException) {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The handlers later in the request depend on this, since btnAceptar_Click branches on
            // the mode.
            this.sModo = Page.Request.Params["Modo"];
            this.lblMensajes.Text = "";
            if (Page.IsPostBack == false) {
                // txtVisiblePanel serves as a hidden step flag rather than as visible input: "1"
                // means the function has not been inserted yet, and btnAceptar_Click sets it to
                // "2" after the first insert.
                if (this.sModo == "I") this.txtVisiblePanel.Text = "1";
                if (this.sModo == "U") {
                    this.hdCodFuncion.Value = Page.Request.Params["CodFuncion"];
                    this.pnlFuncionParam.Visible = true;
                    // The parameters are loaded before CargarDatos, and CargarDatos fills the
                    // column lists that ConstruirCadenaInvocar later indexes.
                    this.CargarFuncionParametros(this.hdCodFuncion.Value);
                    this.CargarDatos(this.hdCodFuncion.Value);
                }
            }
            this.txtVisiblePanel.Visible = false;
        }

        /// <summary>
        /// Creates the Motor shared by every database call in this control. It runs during Init, so
        /// Motor exists before Page_Load and any event handler.
        /// </summary>
        private void FuncionUC_Init(object sender, System.EventArgs e) {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e) {
            // The handlers, Init included, are wired before base.OnInit raises Init. Without this
            // order FuncionUC_Init would never run and Motor would stay null.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent() {
            this.txtCodFuncion.TextChanged += new System.EventHandler(this.txtCodFuncion_TextChanged);
            this.ddlTabla.SelectedIndexChanged += new System.EventHandler(this.ddlTabla_SelectedIndexChanged);
            this.ddlOperadorParam.SelectedIndexChanged += new System.EventHandler(this.ddlOperadorParam_SelectedIndexChanged);
            this.ddlValor.SelectedIndexChanged += new System.EventHandler(this.ddlValor_SelectedIndexChanged);
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.dgFuncionParametros.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgFuncionParametros_DeleteCommand);
            this.dgFuncionParametros.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgFuncionParametros_ItemDataBound);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(FuncionUC_Init);

        }

        /// <summary>
        /// Rebinds all four column lists from the schema of the selected table. ddlCampoSalida and
        /// ddlTipoDato are bound from the same Columns collection, as are ddlCampo and
        /// ddlTipoDatoCampo, so item i of a name list and item i of its type list describe the same
        /// column. ConstruirCadenaInvocar relies on that alignment.
        /// </summary>
        public void CargarColumnas() {
            using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                this.ddlCampoSalida.Items.Clear();
                this.ddlCampo.Items.Clear();
                this.ddlTipoDato.Items.Clear();
                this.ddlTipoDatoCampo.Items.Clear();
                // Loads the schema of the selected table into dsFuncionTabla. Only Tables[0] is
                // read below.
                FuncionBD.CargarEsquema(this.ddlTabla.SelectedItem.Value);
                this.ddlCampoSalida.DataSource = FuncionBD.dsFuncionTabla.Tables[0].Columns;
                this.ddlCampoSalida.DataTextField = "ColumnName";
                this.ddlCampoSalida.DataValueField = "ColumnName";
                this.ddlCampoSalida.DataBind();

                this.ddlCampo.DataSource = FuncionBD.dsFuncionTabla.Tables[0].Columns;
                this.ddlCampo.DataTextField = "ColumnName";
                this.ddlCampo.DataValueField = "ColumnName";
                this.ddlCampo.DataBind();

                this.ddlTipoDato.DataSource = FuncionBD.dsFuncionTabla.Tables[0].Columns;
                // DataType binds as a full type name, for example "System.Int32".
                // ConstruirCadenaInvocar later splits this text on '.'.
                this.ddlTipoDato.DataTextField = "DataType";
                this.ddlTipoDato.DataValueField = "DataType";
                this.ddlTipoDato.DataBind();

                this.ddlTipoDatoCampo.DataSource = FuncionBD.dsFuncionTabla.Tables[0].Columns;
                this.ddlTipoDatoCampo.DataTextField = "DataType";
                this.ddlTipoDatoCampo.DataValueField = "DataType";
                this.ddlTipoDatoCampo.DataBind();

                // The blank item is added after binding, at the end of the list. The real columns
                // therefore keep their indexes, which still match ddlTipoDatoCampo, and the list
                // starts with no field chosen.
                ListItem TmpItem = new ListItem("", "");
                this.ddlCampo.Items.Add(TmpItem);
                this.ddlCampo.SelectedIndex = this.ddlCampo.Items.IndexOf(this.ddlCampo.Items.FindByValue(""));
            }
        }

        /// <summary>
        /// The columns are reloaded only when a real table is chosen. The operator and default
        /// value are always reset because they applied to the old table.
        /// </summary>
        private void ddlTabla_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (ddlTabla.SelectedItem.Value != "") {
                this.CargarColumnas();
            }
            this.ddlOperador.SelectedIndex = this.ddlOperador.Items.IndexOf(this.ddlOperador.Items.FindByValue(""));
            this.txtValorDefecto.Text = "";
        }

        /// <summary>
        /// Checks the required inputs in order and shows only the first failure. If all pass, it
        /// builds the invocation text and inserts or updates depending on sModo.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e) {
            string sMensaje = "";
            if (this.txtCodFuncion.Text == "") {
                sMensaje = "El Código no es válido";
            } else if (this.txtFuncion.Text == "") {
                sMensaje = "La Descripción no es válida";
            } else if (this.ddlTabla.SelectedItem.Value == "") {
                sMensaje = "Debe seleccionar una Tabla";
            } else if (this.ddlCampoSalida.SelectedItem.Value == "") {
                sMensaje = "El Campo de Salida no es válido";
            } else if (this.ddlOperador.SelectedItem.Value == "") {
                sMensaje = "El Operador no es válido";
            }

            if (sMensaje == "") {
                object pValorDefecto;
                // An empty default value is stored as DBNull instead of an empty string.
                if (this.txtValorDefecto.Text != "")
                    pValorDefecto = this.txtValorDefecto.Text;
                else
                    pValorDefecto = System.DBNull.Value;

                // This must run before the save, because it sets sCadenaInvocar and sTipoCampo,
                // and both are passed as arguments below.
                ConstruirCadenaInvocar();
                try {
                    using (FuncionBD fbd = new FuncionBD(Motor)) {
                        if (this.sModo == "I") {
                            // A first accept in insert mode inserts the record. It then reloads
                            // it, which makes the code read-only and disables the table, and shows
                            // the parameter panel. When the flag is no longer "1", accept only
                            // redirects.
                            if (this.txtVisiblePanel.Text == "1") {
                                fbd.Insertar(this.txtCodFuncion.Text, this.txtFuncion.Text, this.ddlTabla.SelectedItem.Value, this.ddlCampoSalida.SelectedItem.Value, this.sTipoCampo, this.ddlOperador.SelectedItem.Value, "S", pValorDefecto, this.sCadenaInvocar);
                                this.CargarDatos(this.txtCodFuncion.Text);
                                this.txtVisiblePanel.Text = "2";
                                this.pnlFuncionParam.Visible = true;
                                MostrarMensajes("El registro se creó correctamente.", ExcepcionTipo.Sistema);
                                base.RedireccionDesdeCRUD(null, null, "S", null, null);
                            } else base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        } else if (this.sModo == "U") {
                            fbd.Actualizar(this.txtCodFuncion.Text, this.txtFuncion.Text, this.ddlTabla.SelectedItem.Value, this.ddlCampoSalida.SelectedItem.Value, this.sTipoCampo, this.ddlOperador.SelectedItem.Value, "S", pValorDefecto, this.sCadenaInvocar);
                            base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        } else this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                } catch (System.ApplicationException ex) {
                    // ApplicationException and any other exception get the same handling: the
                    // logged message text goes into lblMensajes.
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
                } catch (Exception ex) {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
                }
            } else {
                this.lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Fills the form from the stored record and locks the code and table so the key cannot
        /// change. Zero rows or more than one leave the form unchanged and report the count.
        /// </summary>
        public void CargarDatos(string CodFuncion) {
            try {
                using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                    FuncionBD.Seleccionar(CodFuncion);
                    FuncionDs.Funcion_TCLDataTable tbFuncion = (FuncionDs.Funcion_TCLDataTable)FuncionBD.DataSource;
                    if (tbFuncion.Rows.Count == 1) {
                        FuncionDs.Funcion_TCLRow eRegistro = (FuncionDs.Funcion_TCLRow)tbFuncion.Rows[0];
                        this.txtCodFuncion.Text = eRegistro.CodFuncion;
                        this.txtCodFuncion.ReadOnly = true;
                        this.txtFuncion.Text = eRegistro.Funcion;
                        this.ddlTabla.SelectedIndex = this.ddlTabla.Items.IndexOf(this.ddlTabla.Items.FindByValue(eRegistro.Tabla));
                        this.ddlTabla.Enabled = false;
                        // The column lists must be rebuilt for the stored table before the stored
                        // output column can be found in ddlCampoSalida.
                        this.CargarColumnas();
                        this.ddlCampoSalida.SelectedIndex = this.ddlCampoSalida.Items.IndexOf(this.ddlCampoSalida.Items.FindByValue(eRegistro.CampoSalida));
                        this.ddlOperador.SelectedIndex = this.ddlOperador.Items.IndexOf(this.ddlOperador.Items.FindByValue(eRegistro.Operador));
                        // A null default leaves the text box as it is instead of reading the null
                        // field.
                        if (!(eRegistro.IsValorDefectoNull()))
                            this.txtValorDefecto.Text = eRegistro.ValorDefecto;
                    } else this.lblMensajes.Text = "No se puede editar. Registros leidos=" + tbFuncion.Rows.Count.ToString();
                }
            } catch (System.ApplicationException ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            } catch (Exception ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            }
        }

        /// <summary>
        /// Rebinds the parameter grid from the database. ConstruirCadenaInvocar reads its cells, so
        /// the grid must reflect the saved parameters.
        /// </summary>
        public void CargarFuncionParametros(string CodFuncion) {
            using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                FuncionBD.CargaFuncionParametros(CodFuncion);
                this.dgFuncionParametros.DataSource = FuncionBD.DataSourceFuncionParametros;
                this.dgFuncionParametros.DataBind();
            }
        }

        /// <summary>
        /// Builds a Select over the chosen table. With operator "Valor" the output column is
        /// selected as is; any other operator value, such as Sum, wraps it as Sum(column). Each
        /// grid row adds one condition: the first is prefixed " Where " and later ones " And ". For
        /// example, two rows give "Select C From T Where …  And …".
        /// </summary>
        public void ConstruirCadenaInvocar() {
            string Funcion;
            string sCadObj = " Where ";
            string sCadVar = "";
            string sCadCab;
            string sParCad;
            string sTipoDato;

            if (this.ddlOperador.SelectedItem.Value == "Valor")
                Funcion = "Select " + this.ddlCampoSalida.SelectedItem.Value + " From " + this.ddlTabla.SelectedItem.Value;
            else
                Funcion = "Select " + this.ddlOperador.SelectedItem.Value + "(" + this.ddlCampoSalida.SelectedItem.Value + ") From " + this.ddlTabla.SelectedItem.Value;

            for (int i = 0; i < this.dgFuncionParametros.Items.Count; i++) {
                // Cell 5 holds the code that picks the token. Cell 3 is the field name, and cell 4
                // is appended directly after it. Codes 2 to 6 also embed the text of cell 7 in the
                // token.
                switch (this.dgFuncionParametros.Items[i].Cells[5].Text) {
                    case "0":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text;
                        break;
                    case "1":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@CDEMP@";
                        break;
                    case "2":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@VRCON:" + this.dgFuncionParametros.Items[i].Cells[7].Text + "@";
                        break;
                    case "3":
                        // As a side effect, code 3 moves the ddlCampo selection to the row's field
                        // and uses that index in ddlTipoDatoCampo to get the field's type letter.
                        // This works because the two lists line up by index.
                        this.ddlCampo.SelectedIndex = this.ddlCampo.Items.IndexOf(this.ddlCampo.Items.FindByValue(this.dgFuncionParametros.Items[i].Cells[3].Text));
                        // "System.DateTime" splits to "DateTime", and ToUpper gives "DATETIME",
                        // which maps to F.
                        sTipoDato = this.ddlTipoDatoCampo.Items[this.ddlCampo.SelectedIndex].Value.Split('.')[1].ToUpper();
                        switch (sTipoDato) {
                            case "DATE":
                            case "DATETIME":
                                sCadCab = "F";
                                break;
                            case "DECIMAL":
                            case "INTEGER":
                            case "INT32":
                            case "INT64":
                            case "LONG":
                            case "DOUBLE":
                                sCadCab = "N";
                                break;
                            case "STRING":
                                sCadCab = "S";
                                break;
                            case "CHAR":
                                sCadCab = "C";
                                break;
                            default:
                                sCadCab = "S";
                                break;
                        }

                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@VRVAR:" + this.dgFuncionParametros.Items[i].Cells[7].Text + ":" + sCadCab + "@";
                        break;
                    case "4":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@VRNUM:" + this.dgFuncionParametros.Items[i].Cells[7].Text + "@";
                        break;
                    case "5":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@VRCAR:" + this.dgFuncionParametros.Items[i].Cells[7].Text + "@";
                        break;
                    case "6":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@VRFCH:" + this.dgFuncionParametros.Items[i].Cells[7].Text + "@";
                        break;
                    case "7":
                        sParCad = sCadObj + this.dgFuncionParametros.Items[i].Cells[3].Text + this.dgFuncionParametros.Items[i].Cells[4].Text + "@NMVNC@";
                        break;
                    default:
                        // Any other code ends the method here, so neither sCadenaInvocar nor
                        // sTipoCampo is updated on this call.
                        return;
                }
                sCadObj = " And ";
                sCadVar = sCadVar + sParCad;
            }
            this.sCadenaInvocar = Funcion + sCadVar;

            // ddlCampoSalida and ddlTipoDato line up by index, so the selected output column's
            // index also gives its type. For example, "System.Decimal" gives "DECIMAL", which maps
            // to N. Unlisted types fall back to S.
            sTipoDato = this.ddlTipoDato.Items[this.ddlCampoSalida.SelectedIndex].Value.Split('.')[1].ToUpper();
            switch (sTipoDato) {
                case "DATE":
                case "DATETIME":
                    this.sTipoCampo = "F";
                    break;
                case "DECIMAL":
                case "INTEGER":
                case "INT32":
                case "INT64":
                case "LONG":
                case "DOUBLE":
                    this.sTipoCampo = "N";
                    break;
                case "STRING":
                    this.sTipoCampo = "S";
                    break;
                case "CHAR":
                    this.sTipoCampo = "C";
                    break;
                default:
                    this.sTipoCampo = "S";
                    break;
            }
        }

        /// <summary>
        /// Stores the function code in upper case whenever the posted text changes.
        /// </summary>
        private void txtCodFuncion_TextChanged(object sender, System.EventArgs e) {
            if (this.txtCodFuncion.Text != "") {
                this.txtCodFuncion.Text = this.txtCodFuncion.Text.ToUpper();
            }
        }

        /// <summary>
        /// The two listed values and the empty selection make the specific value optional. Any
        /// other value makes it required. The label's CSS class doubles as the required flag that
        /// btnAgregar_Click checks. The two listed values give sequence 1 and 7 in
        /// btnAgregar_Click, the same codes for which ConstruirCadenaInvocar appends a token
        /// without cell 7.
        /// </summary>
        public void RequiereValorEspecifico(string Valor) {

            switch (Valor) {
                case "07. Numero Vinculacion":
                case "01. Codigo Empleado":
                case "":
                    sValor = "";
                    lblEspecifico.CssClass = "FormaEtiquetaOpcional";
                    break;
                default:
                    sValor = "El Valor Específico es obligatorio";
                    lblEspecifico.CssClass = "FormaEtiqueta";
                    break;
            }
        }

        /// <summary>
        /// Both branches reset ddlValor to the blank item. Only the null tests disable it, so
        /// btnAgregar_Click skips the value check and stores sequence 0.
        /// </summary>
        public void NoRequiereValor(string OperadorParam) {
            switch (OperadorParam) {
                case "Is Null":
                case "Is Not Null":
                    this.ddlValor.SelectedIndex = this.ddlValor.Items.IndexOf(this.ddlValor.Items.FindByValue(""));
                    this.ddlValor.Enabled = false;
                    break;
                default:
                    this.ddlValor.SelectedIndex = this.ddlValor.Items.IndexOf(this.ddlValor.Items.FindByValue(""));
                    this.ddlValor.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Validates one new parameter, saves it under the next number from CalculaNumParam,
        /// reloads the grid and clears the inputs. RequiereValorEspecifico runs first so that
        /// sValor and the label class match the current selection.
        /// </summary>
        private void btnAgregar_Click(object sender, System.EventArgs e) {
            decimal Numero, Secuencia;
            string sMensaje = "";
            this.RequiereValorEspecifico(ddlValor.SelectedItem.Value);
            if (this.ddlCampo.SelectedItem.Value == "") {
                sMensaje = "Debe seleccionar un Campo del Parametro";
            } else if (this.ddlOperadorParam.SelectedItem.Value == "") {
                sMensaje = "Debe seleccionar un Operador del Parametro";
            } else if (this.ddlValor.Enabled && this.ddlValor.SelectedItem.Value == "") {
                sMensaje = "Debe seleccionar un Valor";
            }
            else if (this.ddlValor.SelectedItem.Value != "" && this.txtEspecifico.Text == "" && this.lblEspecifico.CssClass == "FormaEtiqueta") {
                sMensaje = this.sValor;
            }

            if (sMensaje == "") {
                object pEspecifico;
                // This can clear txtEspecifico. The check below then decides the final value, so a
                // cleared or empty text is saved as DBNull.
                if (sValor == "" && ddlValor.Enabled == true) {
                    txtEspecifico.Text = "";
                    pEspecifico = System.DBNull.Value;
                } else
                    pEspecifico = txtEspecifico.Text;

                if (this.txtEspecifico.Text != "")
                    pEspecifico = this.txtEspecifico.Text;
                else
                    pEspecifico = System.DBNull.Value;

                // The sequence is the second character of the value. For example, "07. Numero
                // Vinculacion" gives Substring(1,1) = "7", which is 7. A disabled list gives 0.
                if (this.ddlValor.Enabled)
                    Secuencia = System.Decimal.Parse(this.ddlValor.SelectedItem.Value.Substring(1, 1).ToString());
                else
                    Secuencia = 0;
                using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                    Numero = FuncionBD.CalculaNumParam(this.txtCodFuncion.Text);
                    FuncionBD.InsertarFuncionParam(this.txtCodFuncion.Text, Numero, this.ddlCampo.SelectedItem.Value, this.ddlOperadorParam.SelectedItem.Value, Secuencia, pEspecifico);
                    this.CargarFuncionParametros(this.txtCodFuncion.Text);
                    this.ddlCampo.SelectedIndex = this.ddlCampo.Items.IndexOf(this.ddlCampo.Items.FindByValue(""));
                    this.ddlOperadorParam.SelectedIndex = this.ddlOperadorParam.Items.IndexOf(this.ddlOperadorParam.Items.FindByValue(""));
                    this.ddlValor.SelectedIndex = this.ddlValor.Items.IndexOf(this.ddlValor.Items.FindByValue(""));
                    this.txtEspecifico.Text = "";
                }
            } else {
                this.lblMensajes.Text = sMensaje;
            }
        }

        private void ddlValor_SelectedIndexChanged(object sender, System.EventArgs e) {
            RequiereValorEspecifico(ddlValor.SelectedItem.Value);
        }

        private void ddlOperadorParam_SelectedIndexChanged(object sender, System.EventArgs e) {
            //Se pregunta por esta columna porque es la que tiene el contenido fijo , el otro puede cambiar con el idioma 
            NoRequiereValor(this.ddlOperadorParam.SelectedItem.Value);
        }

        /// <summary>
        /// Cells 1 and 2 of the row hold the function code and the parameter number. The number
        /// must parse as a decimal. The grid is reloaded after the delete.
        /// </summary>
        private void dgFuncionParametros_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
            String sCodFuncion = e.Item.Cells[1].Text;
            string sNumParametro = e.Item.Cells[2].Text;

            try {
                using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                    FuncionBD.BorrarFuncionParam(sCodFuncion, System.Decimal.Parse(sNumParametro));
                    this.CargarFuncionParametros(sCodFuncion);
                }
            } catch (System.ApplicationException ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            } catch (Exception ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            }
        }

        private void dgFuncionParametros_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) {
            // Only data rows carry the delete LinkButton, so header and footer rows are skipped.
            // Each delete link gets the inline confirmation script.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                LinkButton Boton = (LinkButton)e.Item.Cells[1].FindControl("cmdEliminar");
                Boton.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        public override void Configuracion() {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Does nothing unless hdCodFuncion holds a code, which only update mode sets. The
        /// parameter rows are deleted before the function record itself.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados) {
            try {
                if (!(this.hdCodFuncion.Value == string.Empty)) {
                    using (FuncionBD FuncionBD = new FuncionBD(Motor)) {
                        FuncionBD.BorrarFuncionParamTotal(hdCodFuncion.Value);
                        FuncionBD.Borrar(hdCodFuncion.Value);
                        base.RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            } catch (System.ApplicationException ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            } catch (Exception ex) {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FuncionUC");
            }
        }

    }
}
