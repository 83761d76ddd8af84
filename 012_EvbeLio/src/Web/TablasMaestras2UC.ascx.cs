/*
 * Lets a user find master tables by module and description, pick one, build a filter text from
 * column, operator and value choices, then list, page, delete, edit or add rows of that table.
 * Page_Load fills the module list once, Buscar fills the table list, and selecting a table runs
 * Reiniciar, which loads the schema into two drop-downs matched by index and stores the table code
 * and columns in session. AgregarCondicion appends clauses to txtCondicion, which the accept,
 * paging and delete handlers reuse as the filter. Edit and insert put the table name, key
 * condition and navigation in session and redirect to TablaMaestra2UC, with Condicion rebuilding a
 * key filter from the clicked grid row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Web
{
    public class TablasMaestras2UC : IUserControl
    {
        protected DropDownList ddlModulo;
        protected TextBox txtDescripcion;
        protected Button btnBuscar;
        protected Label lblMensaje;
        
        /// <summary>
        /// Built per request in TablasMaestras2UC_Init from the session certificate; every
        /// TablaMaestraBD2, list and SQL formatting call in this control goes through it.
        /// </summary>
        Motor Motor;
        protected DropDownList ddlTipoDato;
        protected ListBox lstTablas;
        protected DropDownList ddlColumnas;
        protected DropDownList ddlOperador;
        protected TextBox txtValor;
        protected Button btnAgregar;
        protected TextBox txtCondicion;
        protected DataGrid dgTabla;
        protected Button btnAceptar;
        protected Button btnNuevo;

        private void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postback or not, so the delete confirmation script is
            // always on the page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // Modules are bound only on the first request; postbacks leave the drop-down as it is
            // so the chosen module survives.
            if (!Page.IsPostBack)
            {
                ModuloLsSel Modulos = new ModuloLsSel(Motor, true);
                ddlModulo.DataSource = Modulos.DataSource;
                ddlModulo.DataValueField = "Codigo";
                ddlModulo.DataTextField = "Descripcion";
                ddlModulo.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
            // TablasMaestras2UC_Init is only attached inside InitializeComponent; reversing them
            // would leave Motor null.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// Attaches every handler in this class except txtDescripcion_TextChanged and turns on
        /// postback for the description box.
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lstTablas.SelectedIndexChanged += new System.EventHandler(this.lstTablas_SelectedIndexChanged);
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.btnNuevo.Click += new System.EventHandler(this.btnNuevo_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.dgTabla.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgTabla_PageIndexChanged);
            this.dgTabla.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTabla_EditCommand);
            this.dgTabla.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTabla_DeleteCommand);
            this.dgTabla.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgTabla_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TablasMaestras2UC_Init);
            this.txtDescripcion.AutoPostBack = true;
        }

        private void TablasMaestras2UC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            Buscar();
        }

        
        /// <summary>
        /// Reiniciar clears lblMensaje first, so an empty label after it means the schema loaded
        /// without an exception reaching a catch.
        /// </summary>
        private void lstTablas_SelectedIndexChanged(object sender, EventArgs e)
        {
            Reiniciar();


            // Insert and accept are offered only when loading succeeded; on error both stay as
            // Reiniciar left them, hidden and disabled.
            if (lblMensaje.Text == "") {
                btnNuevo.Visible = true;
                btnAceptar.Enabled = true;
            }
        }
        
        /// <summary>
        /// Resets the filter, message, column list and grid page, then, if a table is selected,
        /// stores its code and column list in session, loads its schema into the column and type
        /// drop-downs and binds an empty grid.
        /// </summary>
        private void Reiniciar()
        {
            txtCondicion.Text = "";
            lblMensaje.Text = "";
            ddlColumnas.Items.Clear();
            this.btnNuevo.Visible = false;
            this.btnAceptar.Enabled = false;
            this.dgTabla.CurrentPageIndex = 0;

            try
            {
                string ColumnasTM;
                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    if (lstTablas.SelectedItem != null)
                    {
                        ColumnasTM = bdTablaMaestra.ColumnasPorCodigo(lstTablas.SelectedValue.ToString().Trim());

                        Session.Add("CodTabla", (lstTablas.SelectedValue));
                        Session.Add("ColumnasTM", (ColumnasTM));
                        bdTablaMaestra.CargarEsquemaTablaMaestraPorCodigo(lstTablas.SelectedValue.ToString());
                        // ddlColumnas and ddlTipoDato are bound from the same column collection in
                        // the same order, so item i of one describes the same column as item i of
                        // the other; AgregarCondicion depends on this.
                        ddlColumnas.DataSource = bdTablaMaestra.dsMaestra.Tables[0].Columns;
                        ddlColumnas.DataValueField = "ColumnName";
                        ddlColumnas.DataTextField = "ColumnName";
                        ddlColumnas.DataBind();
                        ddlTipoDato.DataSource = bdTablaMaestra.dsMaestra.Tables[0].Columns;
                        ddlTipoDato.DataValueField = "DataType";
                        ddlTipoDato.DataTextField = "DataType";
                        ddlTipoDato.DataBind();
                        // A null source followed by DataBind below empties the grid, so rows from
                        // the previous table are not left showing.
                        dgTabla.DataSource = null;

                        LimpiarTxt();
                        // The first two grid columns are restored each time so that hiding them
                        // for one table does not carry over to the next.
                        dgTabla.Columns[0].Visible = true;
                        dgTabla.Columns[1].Visible = true;

                        // The selected code is lowered before comparing, so any casing of
                        // "auditoriapro_th" matches.
                        if (lstTablas.SelectedValue.ToLower() == "auditoriapro_th")
                        {
                            dgTabla.Columns[0].Visible = false;
                            dgTabla.Columns[1].Visible = false;
                        }

                        dgTabla.DataBind();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks hand the exception to the same routine and show the text it
                // returns.
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }

        private void btnAgregar_Click(object sender, EventArgs e)
        {
            // The grid's selected row is reset to the first before the clause is added.
            dgTabla.SelectedIndex = 0;
            AgregarCondicion();
        }
        
        /// <summary>
        /// Builds one clause from the chosen column, operator and value, formats the value by the
        /// column's data type and appends it to txtCondicion; on any error it sets lblMensaje and
        /// leaves the filter unchanged.
        /// </summary>
        private void AgregarCondicion()
        {
            string Tipo, Condicion;
            bool bValor = true;
            
            // Operators at position 8 or later in ddlOperador take no value; for them the clause
            // is only column plus operator.
            bValor = (ddlOperador.SelectedIndex < 8);
            
            // Example: an empty value with operator index 3 is rejected, while an empty value with
            // operator index 9 goes on to build the clause.
            if (txtValor.Text == "" & bValor)
            {
                lblMensaje.Text = "Valor para filtro no valido";
            }
            else if (ddlColumnas.SelectedItem == null)
            {
                lblMensaje.Text = "Seleccione una columna para el filtro";
            }
            else
            {
                Condicion = ddlColumnas.SelectedItem.Text + " " + ddlOperador.SelectedValue;

                if (bValor)
                {
                    // The type text is the column's .NET type name, so "System.Int32" splits to
                    // "INT32" and "System.DateTime" to "DATETIME"; the lookup by
                    // ddlColumnas.SelectedIndex relies on the parallel binding done in Reiniciar.
                    Tipo = ddlTipoDato.Items[ddlColumnas.SelectedIndex].Value.Split('.')[1].ToUpper();
                    switch (Tipo)
                    {
                        case "DATE":
                        case "DATETIME":
                            if (!Validar.EsFecha(txtValor.Text))
                            {
                                lblMensaje.Text = "Valor debe ser fecha";
                                return;
                            }
                            Condicion += Motor.Sql.Fecha(txtValor.Text);
                            break;
                        case "DECIMAL" :
                        case "INTEGER" :
                        case "INT32" :
                        case "INT64" :
                        case "LONG" :
                        case "DOUBLE" :
                            if (!Validar.EsNumero(txtValor.Text))
                            {
                                lblMensaje.Text = "Valor debe ser numero";
                                return;
                            }
                            Condicion += " " + Motor.Sql.Numero(txtValor.Text);
                            break;
                        case "STRING":
                            Condicion += " " + Motor.Sql.Cadena(txtValor.Text);
                            break;
                        // Any other type, for example "System.Boolean" giving "BOOLEAN", adds
                        // nothing and asks the user to write the clause by hand.
                        default:

                            lblMensaje.Text = Tipo + " - Tipo de columna no reconocido, agregue condicion manualmente";
                            return ;
                    }
                }
                
                // Clauses are joined with AND and a line break, so "A = 1" followed by "B > 2"
                // becomes "A = 1 AND", newline, "B > 2".
                if (txtCondicion.Text != "")
                    txtCondicion.Text += " AND \r\n" + Condicion;
                else
                    txtCondicion.Text = Condicion;

                // Clearing the value keeps btnAceptar_Click from adding the same clause a second
                // time.
                txtValor.Text = "";
                lblMensaje.Text = "";
            }
        }

        /// <summary>
        /// Applies the filter: adds any pending value as a clause, then loads the filtered rows of
        /// the selected table into the grid from its first page.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Cleared first so the check below reflects only the outcome of AgregarCondicion.
            lblMensaje.Text = "";

            dgTabla.CurrentPageIndex = 0;

            if (txtValor.Text.Trim() != "") {
                AgregarCondicion();
            }
            
            // A failed pending clause stops here and the grid keeps its previous rows.
            if (lblMensaje.Text != "") {
                return;
            }

            try
            {
                string NombreTabla;
                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    // The list holds table codes; the real table name is resolved from the code
                    // and used for the select ("S") permission check before any data is read.
                    NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue);
                    Motor.Seguridad.Permiso(NombreTabla, "S");
                    bdTablaMaestra.CargarFiltroPorCodigo(lstTablas.SelectedValue, NombreTabla, txtCondicion.Text);

                    dgTabla.DataSource = bdTablaMaestra.DataSourceFiltro.DefaultView;

                    // Lowering the code makes the comparison case-insensitive; for this table the
                    // first two grid columns and the insert button are hidden, for all others they
                    // are shown.
                    if (lstTablas.SelectedValue.ToUpper().ToLower() == "auditoriapro_th")
                    {
                        dgTabla.Columns[0].Visible = false;
                        dgTabla.Columns[1].Visible = false;
                        btnNuevo.Visible = false;
                    }
                    else
                    {
                        dgTabla.Columns[0].Visible = true;
                        dgTabla.Columns[1].Visible = true;
                        btnNuevo.Visible = true;
                    }
                    dgTabla.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }

        /// <summary>
        /// Deletes the clicked row: checks delete ("D") permission, builds a key filter from the
        /// row's cells, deletes, reloads the grid with the current filter and then calls
        /// RedireccionDesdeCRUD.
        /// </summary>
        private void dgTabla_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        { 
            string Filtro = "";
            try
            {
                string NombreTabla;
                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue.ToString().Trim());
                    Motor.Seguridad.Permiso(NombreTabla, "D");
                    Filtro = Condicion(e);
                    // Condicion returns an empty string when no key column had a value or when it
                    // caught an exception; no delete is attempted then.
                    if (Filtro != "")
                    {
                        bdTablaMaestra.Borrar(NombreTabla, Filtro);
                        Session["Mensaje"] = new Mensaje(NombreTabla, "D");
                        bdTablaMaestra.CargarFiltro(NombreTabla, txtCondicion.Text);
                        dgTabla.DataSource = bdTablaMaestra.DataSourceFiltro.DefaultView;
                        dgTabla.DataBind();
                        RedireccionDesdeCRUD(null, "Registro Eliminado", "S", null, null);
                    }
                    else
                        lblMensaje.Text = "No se puede editar, existe una referencia a tabla errada o faltan campos que conforman la llave primaria.";
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }
        
        /// <summary>
        /// Prepares editing of the clicked row by storing the table code, columns, name and key
        /// condition in session and redirecting to TablaMaestra2UC in mode U.
        /// </summary>
        private void dgTabla_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string Filtro = "";
            // Removed up front so a failure below does not leave the name of an earlier table in
            // session.
            Session.Remove("NombreTabla");

            try
            {
                string NombreTabla;
                string Columnas;

                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue.ToString().Trim());
                    Columnas = bdTablaMaestra.ColumnasPorCodigo(lstTablas.SelectedValue.ToString().Trim());
                    Motor.Seguridad.Permiso(NombreTabla, "U");
                    Filtro = Condicion(e);
                    if (Filtro != "")
                    {
                        // When the table has a rule of type Insertar, editing is refused; the
                        // exception is caught below and its text shown.
                        if (bdTablaMaestra.AplicaTablaMaestraRegla(NombreTabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.Insertar))
                        {
                            throw new ApplicationException("No puede editar registros de esta tabla");
                        }

                        // The navigation object points back to this control so the edit screen can
                        // return here.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Gestion, "Default.aspx?IdMenu=AH&IdControl=TablasMaestras2UC");
                        Session.Add("CodTabla", lstTablas.SelectedValue);
                        Session.Add("ColumnasTM", Columnas);
                        Session["NombreTabla"] = NombreTabla;
                        Session["Condicion"] = Filtro;
                        Response.Redirect("Default.aspx?IdMenu=AH&IdControl=TablaMaestra2UC&Modo=U");
                    }
                    else
                        lblMensaje.Text = "No se puede editar, existe una referencia a tabla errada o faltan campos que conforman la llave primaria.";

                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }

        /// <summary>
        /// Builds a WHERE text from the primary-key values shown in the clicked grid row. It walks
        /// the columns of the filtered view, reads each key column's cell, formats it by type and
        /// joins the parts with AND. Example with keys ID=5 and N=7: " ID=5  AND  N=7 " once the
        /// final " AND " is cut off.
        /// </summary>
        private string Condicion(System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string NombreTabla = "";

            using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
            {
                NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue.ToString().Trim());
            }
            NombreTabla = NombreTabla.ToUpper();
            
            string Campo = "";

            string Operador = " AND ";

            string Tipo = "";

            string NombreCampo;

            bool LlavesRecuperadas = false;

            int Indice;

            try
            {
                using (TablaMaestraBD2 bdMaestra = new TablaMaestraBD2(Motor))
                {
                    if (NombreTabla != "")
                    {
                        // Grid cell for data column k is k + 2, because the first two grid cells
                        // are not data; the third data column reads cell 4.
                        Indice = 2;
                        bdMaestra.CargarFiltroVistaTablaMaestra(NombreTabla, txtCondicion.Text);

                        foreach (DataColumn Columna in bdMaestra.DataSourceFiltro.Columns)
                        {
                            Tipo = Columna.DataType.ToString();

                            NombreCampo = Columna.ColumnName.ToString().Trim();

                            // Keys are loaded once, on the first column, and reused for the rest
                            // of the loop.
                            if (LlavesRecuperadas == false)
                            {
                                bdMaestra.CargarLlaves(NombreTabla);
                                LlavesRecuperadas = true;
                            }

                            // Each key row's "Campo" is compared with the column name exactly, so
                            // case must match for the cell to be used.
                            for (int i = 0; i <= bdMaestra.dsLlaves.Tables["table"].Rows.Count - 1; i++)
                            {
                                if (bdMaestra.dsLlaves.Tables["table"].Rows[i]["Campo"].ToString() == NombreCampo)
                                {
                                    string cell = e.Item.Cells[Indice].Text;
                                    // Cell text is HTML-decoded so entities such as &amp; become
                                    // plain characters before quoting, except for the ETIQUETA_TH
                                    // table.
                                    if (!NombreTabla.Equals("ETIQUETA_TH", StringComparison.OrdinalIgnoreCase))
                                    {
                                        cell = HttpUtility.HtmlDecode(cell);
                                    }
                                    
                                    // Type names start with "System.", so a match for DATE is
                                    // always past index 0; "System.DateTime" qualifies.
                                    if (Tipo.ToUpper().LastIndexOf("DATE") > 0)
                                        cell = cell.TrimEnd();


                                    // A date cell is parsed, cut to its short date and formatted
                                    // by Motor.Sql.Fecha; it is then appended unquoted by the
                                    // final else branch.
                                    if (Tipo.ToUpper().LastIndexOf("DATE") > 0 && cell != "")
                                        cell = Motor.Sql.Fecha(DateTime.Parse(cell).ToShortDateString());

                                    if (Tipo.ToUpper().LastIndexOf("STRING") > 0)
                                    {
                                        if (!String.IsNullOrWhiteSpace(cell))
                                        {
                                            // The ETIQUETA column of ETIQUETA_TH is left out of
                                            // the key filter; Campo is kept as it is.
                                            if(String.Compare(NombreTabla, "ETIQUETA_TH", true) == 0 && String.Compare(NombreCampo, "ETIQUETA", true) == 0)
                                            {
                                                Campo = Campo ?? "";
                                            }
                                            else
                                                Campo += " " + NombreCampo + "=" + Motor.Sql.Cadena(cell) + " " + Operador;
                                        }
                                        
                                    }

                                    else if (Tipo.ToUpper().LastIndexOf("DECIMAL") > 0 && cell != "" && (cell.IndexOf(",") > 0 || cell.IndexOf(".") > 0))
                                    {
                                        // A decimal with a comma or dot has commas turned into
                                        // dots, so "12,5" becomes "12.5"; a decimal without a
                                        // separator goes through the else branch unchanged.
                                        Campo = Campo + " " + NombreCampo + "=" + cell.Replace(",", ".") + " " + Operador;

                                    }
                                    else
                                    {
                                        if (!String.IsNullOrWhiteSpace(cell))
                                            Campo = Campo + " " + NombreCampo + "=" + cell + " " + Operador;
                                    }
                                }
                            }
                            Indice++;
                        }
                    }
                }

                if (Campo.Length > 0)
                {
                    // Every part ends with the operator, so its length is removed once from the
                    // end to drop the last " AND ".
                    Campo = Campo.Remove(Campo.Length - Operador.Length, Operador.Length);
                }
                return Campo;
            }
            catch (ApplicationException ex)
            {
                // Errors put their text in lblMensaje and return an empty filter, which the
                // callers treat as "no key".
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
                return "";
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
                return "";
            }
        }

        /// <summary>
        /// Moves to the requested page by reloading the table with the current filter, after a
        /// select ("S") permission check, and rebinding, since the grid's rows are loaded again on
        /// each page change.
        /// </summary>
        private void dgTabla_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            try
            {
                string NombreTabla;
                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    if (Page.IsPostBack)
                    {
                        dgTabla.CurrentPageIndex = e.NewPageIndex;
                        NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue.ToString().Trim());
                        Motor.Seguridad.Permiso(NombreTabla, "S");
                        bdTablaMaestra.CargarFiltro(NombreTabla, txtCondicion.Text);
                        dgTabla.DataSource = bdTablaMaestra.DataSourceFiltro.DefaultView;
                        dgTabla.DataBind();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }
        #region [btnNuevo_Click]
        /// <summary>
        /// Opens TablaMaestra2UC in insert mode for the selected table after the Insertar rule and
        /// insert ("I") permission checks; the table name goes to session for that screen.
        /// </summary>
        private void btnNuevo_Click(object sender, EventArgs e)
        {
            // Removed first so an exception below leaves no table name from an earlier action in
            // session.
            Session.Remove("NombreTabla");
            try
            {
                string NombreTabla;
                using (TablaMaestraBD2 bdTablaMaestra = new TablaMaestraBD2(Motor))
                {
                    NombreTabla = bdTablaMaestra.NombreTablaPorCodigo(lstTablas.SelectedValue);

                    if (bdTablaMaestra.AplicaTablaMaestraRegla(NombreTabla.ToUpperInvariant(), EnumTablaMaestraTipoRegla.Insertar))
                    {
                        throw new ApplicationException("No puede insertar registros de esta tabla");
                    }

                    Session["NombreTabla"] = NombreTabla;
                }
                Motor.Seguridad.Permiso(NombreTabla, "I");
                Session["Navegar"] = new Navegar(enumModoNavegar.Insercion);
                Response.Redirect("Default.aspx?IdMenu=AH&IdControl=TablaMaestra2UC&Modo=I");
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablasMaestras2UC");
            }
        }
        #endregion

        /// <summary>
        /// For data and alternating rows attaches the delete confirmation script to the cmdEliminar
        /// link; for the "auditoriapro_th" table it also hides that link and the second cell on any
        /// row where the link is found.
        /// </summary>
        private void dgTabla_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Valida si es un item del DataGrid
            if (e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton Link = (LinkButton)e.Item.Cells[3].FindControl("cmdEliminar");
                Link.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
            if (lstTablas.SelectedValue.ToUpper().ToLower() == "auditoriapro_th")
            {
                LinkButton Link = (LinkButton)e.Item.Cells[0].FindControl("cmdEliminar");
                // Header and footer rows have no such link, so the null check keeps them from
                // failing.
                if (Link != null)
                {
                    Link.Visible = false;
                    e.Item.Cells[1].Visible = false;
                }
            }
        }

        /// <summary>
        /// Declares that this control takes no part in navigation.
        /// </summary>
        public override void Configuracion()
        {
            this.NoImplementaNavegacion();
        }

        #region [LimpiarTxt]
        /// <summary>
        /// Empties the value and the built filter; Reiniciar calls it when a table is chosen.
        /// </summary>
        public void LimpiarTxt()
        {
            txtValor.Text = string.Empty;
            txtCondicion.Text = string.Empty;
        }
        #endregion

        #region Buscar
        /// <summary>
        /// Reiniciar runs while the old selection still exists, then the table list is cleared and
        /// rebound to tables matching the chosen module and description, leaving nothing selected
        /// and accept disabled.
        /// </summary>
        public void Buscar()
        {
            btnAceptar.Enabled = false;
            Reiniciar();
            lstTablas.Items.Clear();
            TablaMaestraLS Tablas = new TablaMaestraLS(Motor, ddlModulo.SelectedValue, txtDescripcion.Text,false);
            lstTablas.DataSource = Tablas.DataSource;
            lstTablas.DataValueField = "Codigo";
            lstTablas.DataTextField = "Descripcion";
            lstTablas.DataBind();
        }
        #endregion

        /// <summary>
        /// Both branches end in Buscar, since btnBuscar_Click only calls it, so editing or clearing
        /// the description always searches again.
        /// </summary>
        protected void txtDescripcion_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtDescripcion.Text))
            {
                btnBuscar_Click(sender, e);
            }
            else
                Buscar();

        }




    }
}
