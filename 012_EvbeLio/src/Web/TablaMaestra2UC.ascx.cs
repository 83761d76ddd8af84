/*
 * Builds an insert or update form at run time for the table named in session, with one input per
 * column, and writes the entered values back through TablaMaestraBD2. On each load, once Init has
 * created Motor from the session certificate, the control reads the mode from the Modo request
 * parameter and checks permission. It then calls CargarColumnas, which reads each column's
 * parameters and attributes and places a text box, drop-down list or lookup group into
 * pnlColumnas. When the user accepts, btnAceptar_Click screens the special CONSULTA_TDC table.
 * GuardarActual then walks the same control tree into three '¬'-separated strings of columns,
 * values and types, and these are replayed into an update or insert. Results and the next screen
 * are passed along through session entries and redirects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Globalization;
using EvbeLio.HG.Modelo;

/// <summary>
/// Control para insertar, modificar o consultar datos dinámicamente.
/// </summary>
/// <remarks>
/// Se generan controles dinámicamente desde datasets para insertar, modificar o consultar datos
/// mediante la tabla Maestra2. Pueden ser textbox, dropdown segun el tipo de dato.
/// </remarks>
namespace EvbeLio.Web
{
    /// <summary>
    /// Dynamic maintenance form hosted through IUserControl; all column inputs are recreated on
    /// every request, so the layout code in CargarColumnas and the tree walks in GuardarActual and
    /// btnAceptar_Click must stay in step.
    /// </summary>
    public class TablaMaestra2UC : IUserControl
    {
		/// <summary>
		/// Lower-case keywords searched for in the lowered text of the CONSULTA_TDC inputs; finding
		/// any of them blocks the save.
		/// </summary>
		private const string DELETE = "delete";
		private const string UPDATE = "update";
		private const string INSERT = "insert";
		private const string SPACE = " ";

        /// <summary>
        /// Holds every generated column input. CargarColumnas fills it, Reiniciar empties it, and
        /// GuardarActual, btnAceptar_Click and txtColumna_TextChanged depend on the exact panel
        /// nesting built here.
        /// </summary>
        protected Panel pnlColumnas;	
	    protected Label lblMensaje;	
	    /// <summary>
	    /// Created in TablaMaestra2UC_Init during Init, before Page_Load, and passed to every data,
	    /// security and lookup object used by this control.
	    /// </summary>
	    Motor Motor;	
	    protected Label lblTabla;	
	    protected Label lblNombre;	
	    protected Button btnAceptar;
        /// <summary>
        /// Together with sLosValores and sLosTipos, filled by GuardarActual as '¬'-joined lists
        /// whose positions match one another, then split again in btnAceptar_Click.
        /// </summary>
        private string sLasColumnas;
        private string sLosValores;
        private string sLosTipos;
        private string sCodTabla;
        protected CheckBox chkContinuarInsertando;
        /// <summary>
        /// Column list taken from session entry ColumnasTM and passed to every CargarDatos call, so
        /// it decides which columns get inputs.
        /// </summary>
        private string sColumnas;
        protected Panel pnlEjecutarEnTodas;
        protected CheckBox chkEjecutarEnTodas;
        /// <summary>
        /// Position in the loaded data row of the column being built; it advances only in update
        /// mode, in step with the column loop.
        /// </summary>
        int iCol = 0;
        /// <summary>
        /// Client ID of the text box that should get an HTML editor; empty when there is none. It
        /// is public so the page markup can read it.
        /// </summary>
        public string txtHtmlEditorClientId = string.Empty;
        protected TextBox txtResultado;
        /// <summary>
        /// Its text is passed as the last argument of EjecutarUpdate and EjecutarInsert.
        /// </summary>
        protected TextBox txtClave;


        /// <summary>
        /// Runs on every request, postbacks included, so the dynamic inputs exist again before
        /// btnAceptar_Click and txtColumna_TextChanged run after Load.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // These session reads sit outside the try block, so a missing NombreTabla, CodTabla or
            // ColumnasTM entry throws past the handlers below.
            string sTabla = Session["NombreTabla"].ToString();
            sCodTabla = Session["CodTabla"].ToString();
            sColumnas = Session["ColumnasTM"].ToString();

            // Registers the search script that the lookup buttons built in CargarColumnas call
            // from their onclick attribute.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            lblTabla.Text = "TABLA: " + sTabla;
            try
            {
                // Only "U" and "I" build the form. If Modo is absent, ToString on null throws and
                // the general handler writes the error to lblMensaje.
                if (this.Page.Request.Params["Modo"].ToString().Trim() == "U")
                {
                    // Permission is checked before the form is built. If this throws,
                    // CargarColumnas is skipped and the error reaches the handlers below.
                    Motor.Seguridad.Permiso(sTabla, "U");
                    // The keep-inserting option only makes sense for inserts, so it is hidden when
                    // editing an existing row.
                    chkContinuarInsertando.Visible = false;
                    CargarColumnas(true);
                }
                else if (this.Page.Request.Params["Modo"].ToString().Trim() == "I")
                {
                    Motor.Seguridad.Permiso(sTabla, "I");
                    CargarColumnas(false);
                }
                
                // Hidden by default; it is shown again only if a previous save left results in
                // session.
                txtResultado.Visible = false;

                using (TablaMaestraBD2 tm = new TablaMaestraBD2(Motor))
                {
                    // The run-in-all panel is shown or hidden on each load from what
                    // PuedeEjecutarEnTodas returns.
                    pnlEjecutarEnTodas.Visible = tm.PuedeEjecutarEnTodas();
                }

                // ResultadoTMME is set by btnAceptar_Click just before it redirects back here when
                // run-in-all was checked.
                if (Session["ResultadoTMME"] != null)
                {
                    txtResultado.Visible = true;
                    txtResultado.Text = "No se presentaron inconvenientes en la ejecución";

                    List<string> lMensajes = (List<string>)Session["ResultadoTMME"];
                    // A null or empty list keeps the default success text; otherwise each message
                    // is shown on its own line.
                    if (lMensajes != null && lMensajes.Any()) txtResultado.Text = string.Join(Environment.NewLine, lMensajes);
                    // The entry is removed so the results appear once and not on later loads.
                    Session.Remove("ResultadoTMME");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
        }

        /// <summary>
        /// Rebuilds pnlColumnas with one input per column. When CargarDatosDesdeDataset is true,
        /// the inputs are filled from the first row matching the session Condicion. Per column,
        /// parameter rows choose the control kind (txt, ddl or btn) and attribute rows give the
        /// label, nullability and size.
        /// </summary>
        private void CargarColumnas(bool CargarDatosDesdeDataset)
        {
            DataRow drDataset = null;
            int iTipoPanel;
            int i = 0;
            Panel pnl;
            Panel pnlControl = null;
            TextBox txtColumna = null;
            TextBox txtBuscar = null;
            DropDownList ddlControl;
            Button btnBuscar = null;
            // Reset here because CargarColumnas runs on every load and iCol indexes the freshly
            // loaded row.
            iCol = 0;
           
            DataRow drProp;
            string sConColumna;
            string sNulleable;
            string sIsKey;
            int iLon;
            string sValorBtn;
            string strEsHTML = "";
            string sDefaultValue;
            string sTabla = Session["NombreTabla"].ToString();
            string sCondicion;
            
            try
            {
                // A missing Condicion entry makes ToString throw; the catch turns it into an empty
                // condition.
                sCondicion = Session["Condicion"].ToString();
            }
            catch
            {
                sCondicion = "";
            }

            try
            {
                using (TablaMaestraBD2 tm = new TablaMaestraBD2(Motor))
                {
                    if (CargarDatosDesdeDataset)
                    {
                        // In update mode the first row matching the condition is the record being
                        // edited. An empty result makes Rows[0] throw, and the error is shown
                        // through lblMensaje.
                        tm.CargarDatos(sTabla, sCondicion, sColumnas);
                        drDataset = tm.dsMaestra.Tables[sTabla].Rows[0];
                    }
                    else
                        tm.CargarDatos(sTabla, "", sColumnas);

                    // The panel is cleared before building so a rebuild does not duplicate inputs;
                    // this also blanks lblMensaje.
                    Reiniciar();

                    // These starting objects are replaced inside the loop before use; iTipoPanel
                    // starts at 1 so the first txt or ddl column goes through the else branch.
                    iTipoPanel = 1;
                    drProp = null;
                    pnl = new Panel();
                    pnl.CssClass = "col-sm-6";
                    pnlControl = new Panel();
                    pnlControl.CssClass = "form-group";
                    lblNombre = new Label();

                    LsSel ls = new LsSel(Motor);
                    TablaMaestraDs.ParametroEntradaRow drParam;

                    bool blnEsHTML = false;

                    // blnEsHTML ends true when any column is named ESHTML in any casing. Once a
                    // match sets it, the next pass breaks before the value can be overwritten, and
                    // a match on the last column simply ends the loop.
                    foreach (DataColumn dataColumn in tm.dsMaestra.Tables[sTabla].Columns)
                    {
                        if (blnEsHTML)
                        {
                            break;
                        }

                        blnEsHTML = dataColumn.ColumnName.Equals("ESHTML", StringComparison.OrdinalIgnoreCase);
                    }

                    foreach (DataColumn dataColumn in tm.dsMaestra.Tables[sTabla].Columns)
                    {
                        sValorBtn = "";
                        sDefaultValue = "";
                        // Loads this column's parameter rows into tm.DataSourceParam, which is
                        // read just below as a typed ParametroEntradaDataTable.
                        tm.CargarParam(sTabla, dataColumn.ColumnName.ToString());

                        TablaMaestraDs.ParametroEntradaDataTable dtParam =
                            (TablaMaestraDs.ParametroEntradaDataTable)tm.DataSourceParam;

                        string sColumna = dataColumn.ColumnName.ToString();
                        tm.CargarAtributos(sTabla.Trim(), sColumna);

                        // The attribute row is taken at position i, the count of columns already
                        // processed; its first item names the column in control IDs and labels.
                        drProp = tm.dsAtributos.Tables[0].Rows[i];

                        // A column with no parameter row gets a default one with data type C and
                        // control txt, so it still renders as a plain text box.
                        if (dtParam.Rows.Count < 1)
                        {
                            dtParam.Rows.Add(dataColumn.ColumnName.ToString(), "", "C", null, "txt", "", "", "");
                            sValorBtn = "txt";
                        }

                        drParam = (TablaMaestraDs.ParametroEntradaRow)dtParam.Rows[0];

                        // sValorBtn was preset to "txt" for the default row; otherwise the
                        // parameter's ControlVisual value picks the case of the switch below.
                        if (sValorBtn == "") sValorBtn = drParam["ControlVisual"].ToString();

                        // This default becomes the initial text of txt boxes; in update mode the
                        // loaded value replaces it later.
                        sDefaultValue = drParam["ValorXDefecto"].ToString();

                        using (TablaMaestraBD2 BD = new TablaMaestraBD2(Motor))
                        {
                            BD.CargarAtributos(Session["NombreTabla"].ToString(), sColumna);
                            // The nullability read here only decides the label style, optional or
                            // required; the other values read in this block are not used further
                            // in the method.
                            sConColumna = BD.DataTableAtributos.Rows[0]["DataType"].ToString();
                            sNulleable = BD.DataTableAtributos.Rows[0]["AllowDBNull"].ToString();
                            sIsKey = BD.DataTableAtributos.Rows[0]["IsKey"].ToString();
                            iLon = Convert.ToInt32(BD.DataTableAtributos.Rows[0]["ColumnSize"]);
                        }

                        strEsHTML = "";
                        // When the table has an ESHTML column, every column restarts the layout
                        // toggle at 1.
                        if (blnEsHTML)
                            iTipoPanel = 1;

                        // Cases other than txt, ddl and btn add no control for the column, but the
                        // update-mode value handling below still runs.
                        switch (sValorBtn)
                        {
                            case "txt":

                                // Both branches build the same col-sm-6 panel with label and
                                // form-group; they differ only in whether iTipoPanel flips to 1 or
                                // to 2 for the next column.
                                if (iTipoPanel == 2)
                                {
                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-6";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    lblNombre = new Label();
                                    lblNombre.Text = "&nbsp;" + drProp.ItemArray[0].ToString();

                                    if (sNulleable == "True")
                                        lblNombre.CssClass = "FormaEtiquetaOpcional";
                                    else
                                        lblNombre.CssClass = "FormaEtiqueta";

                                    pnl.Controls.Add(lblNombre);
                                    pnl.Controls.Add(pnlControl);
                                    pnlColumnas.Controls.Add(pnl);

                                    iTipoPanel = 1;
                                }
                                else
                                {
                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-6";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    lblNombre = new Label();
                                    lblNombre.Text = "&nbsp;" + drProp.ItemArray[0].ToString();
                                    if (sNulleable == "True")
                                        lblNombre.CssClass = "FormaEtiquetaOpcional";
                                    else
                                        lblNombre.CssClass = "FormaEtiqueta";

                                    pnl.Controls.Add(lblNombre);
                                    pnl.Controls.Add(pnlControl);
                                    pnlColumnas.Controls.Add(pnl);
                                    iTipoPanel = 2;
                                }

                                txtColumna = new TextBox();
                                // The "txtColumna_" prefix plus the column name is how
                                // GuardarActual and btnAceptar_Click find the input and recover
                                // the column from the text after the first underscore.
                                txtColumna.ID = "txtColumna_" + drProp.ItemArray[0].ToString();
                                pnlControl.Controls.Add(txtColumna);
                                txtColumna.CssClass = "form-control";

                                txtColumna.Text = sDefaultValue;

                                // These attributes are written into the rendered element and stay
                                // readable on the server control during the request.
                                txtColumna.Attributes.Add("TipoDato", drParam.TipoDato);
                                txtColumna.Attributes.Add("TipoDatoBase", drProp.ItemArray[1].ToString());
                                txtColumna.Attributes.Add("Nulleable", drProp.ItemArray[3].ToString());
                                // The second item of the attribute row is parsed as a number to
                                // size the box. For example, 300 gives a three-row multiline box,
                                // 1000 gives eight rows, and 50 stays single-line. A non-numeric
                                // value makes int.Parse throw into the method's handlers.
                                if (int.Parse(drProp.ItemArray[1].ToString()) > 255 && int.Parse(drProp.ItemArray[1].ToString()) < 600)
                                {
                                    txtColumna.TextMode = TextBoxMode.MultiLine;
                                    txtColumna.Rows = 3;
                                }
                                else if (int.Parse(drProp.ItemArray[1].ToString()) >= 600)
                                {
                                    txtColumna.TextMode = TextBoxMode.MultiLine;
                                    txtColumna.Rows = 8;
                                }
                                else if (CargarDatosDesdeDataset)
                                    txtColumna.Attributes.Add("style", "width:100%");

                                // For a table such as ABC_DEF with an ESHTML column, the box for
                                // column ABC gets the editor. ClientID is read after the box is in
                                // the tree, so it carries the user control's prefix.
                                if (sTabla.Contains("_"))
                                {
                                    //Se valida por el reporte de artefactos laborales mediante administrador analitico
                                    if (blnEsHTML && txtColumna.ID.Equals("txtColumna_" + sTabla.Split('_')[0]))
                                        txtHtmlEditorClientId = txtColumna.ClientID;
                                }
                                break;

                            case "ddl":
                                ddlControl = new DropDownList();
                                ddlControl.CssClass = "form-control";

                                // The "ddlColumna_" prefix tells GuardarActual to read
                                // SelectedValue and to use the drop-down branch of its type
                                // checks.
                                ddlControl.ID = "ddlColumna_" + drProp.ItemArray[0].ToString();

                                ddlControl.Attributes.Add("TipoDato", drParam.TipoDato);
                                ddlControl.Attributes.Add("TipoDatoBase", drProp.ItemArray[1].ToString());
                                ddlControl.Attributes.Add("Nulleable", drProp.ItemArray[3].ToString());

                                if (iTipoPanel == 2)
                                {
                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-6";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    lblNombre = new Label();
                                    lblNombre.Text = "&nbsp;" + drProp.ItemArray[0].ToString();

                                    if (sNulleable == "True")
                                        lblNombre.CssClass = "FormaEtiquetaOpcional";
                                    else
                                        lblNombre.CssClass = "FormaEtiqueta";

                                    pnl.Controls.Add(lblNombre);
                                    pnl.Controls.Add(pnlControl);
                                    pnlColumnas.Controls.Add(pnl);

                                    iTipoPanel = 1;

                                }
                                else
                                {
                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-6";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    lblNombre = new Label();
                                    lblNombre.Text = "&nbsp;" + drProp.ItemArray[0].ToString();

                                    if (sNulleable == "True")
                                        lblNombre.CssClass = "FormaEtiquetaOpcional";
                                    else
                                        lblNombre.CssClass = "FormaEtiqueta";

                                    pnl.Controls.Add(lblNombre);
                                    pnl.Controls.Add(pnlControl);
                                    pnlColumnas.Controls.Add(pnl);

                                    iTipoPanel = 2;
                                }

                                pnlControl.Controls.Add(ddlControl);

                                // With no source table, the list comes from the pipe-separated
                                // codes and descriptions stored in CodigoCampo and
                                // DescripcionCampo. Otherwise LsSel loads code and description
                                // pairs from the named table.
                                if (drParam.IsTablaNull() || drParam.Tabla.Trim() == "")
                                {
                                    CargarCombo(ddlControl, drParam.CodigoCampo, drParam.DescripcionCampo);
                                }
                                else
                                {
                                    ls.Configurar(drParam.Tabla, drParam.CodigoCampo.ToString(), drParam.DescripcionCampo, "", drParam.DescripcionCampo);
                                    ls.CargarDatos();
                                    ddlControl.DataSource = ls.DataSource;
                                    ddlControl.DataTextField = ls.DataTextField;
                                    ddlControl.DataValueField = ls.DataValueField;
                                    ddlControl.DataBind();
                                }

                                // The current value is matched against the item values. If none
                                // match, FindByValue returns null, IndexOf returns -1, and the
                                // selection is cleared.
                                if (CargarDatosDesdeDataset)
                                    ddlControl.SelectedIndex = ddlControl.Items.IndexOf(
                                        ddlControl.Items.FindByValue(drDataset.ItemArray[iCol].ToString()));
                                break;

                            case "btn":
                                // A lookup column takes a col-sm-6 block holding a row: the code
                                // box (col-sm-3), the "..." button (col-sm-1) and a read-only
                                // description box (col-sm-8). GuardarActual depends on the code
                                // box sitting second inside the first inner panel.
                                Panel pnlTemp = new Panel();
                                Panel pnlTemp2 = new Panel();
                                pnlTemp.CssClass = "col-sm-6";
                                pnlTemp2.CssClass = "row";
                                pnlTemp.Controls.Add(pnlTemp2);

                                pnl = new Panel();
                                pnl.CssClass = "col-sm-3 col-10";
                                pnlControl = new Panel();
                                pnlControl.CssClass = "form-group";
                                lblNombre = new Label();
                                lblNombre.Text = "&nbsp;" + drProp.ItemArray[0].ToString();
                                if (sNulleable == "True")
                                    lblNombre.CssClass = "FormaEtiquetaOpcional";
                                else
                                    lblNombre.CssClass = "FormaEtiqueta";

                                pnl.Controls.Add(lblNombre);
                                pnl.Controls.Add(pnlControl);
                                pnlTemp2.Controls.Add(pnl);

                                // Lookup groups reset the toggle, so the next txt or ddl column
                                // starts a fresh layout pair.
                                iTipoPanel = 1;

                                // pnlTemp is attached to pnlColumnas only inside this block; with
                                // no lookup table configured, the column adds nothing to the form.
                                if (!drParam.IsTablaNull() && drParam.Tabla.Trim() != "")
                                {
                                    txtColumna = new TextBox();
                                    txtColumna.CssClass = "form-control";
                                    txtColumna.ID = "txtColumna_" + drProp.ItemArray[0].ToString();
                                    pnlControl.Controls.Add(txtColumna);
                                    // Editing the code posts back so txtColumna_TextChanged can
                                    // fill in the description; the lookup settings travel in the
                                    // attributes below.
                                    txtColumna.AutoPostBack = true;
                                    txtColumna.Attributes.Add("Tabla", drParam.Tabla);
                                    txtColumna.Attributes.Add("CodigoCampo", drParam.CodigoCampo);
                                    txtColumna.Attributes.Add("DescripcionCampo", drParam.DescripcionCampo);
                                    txtColumna.Attributes.Add("Condicion", "");
                                    txtColumna.Attributes.Add("TipoDato", drParam.TipoDato);
                                    txtColumna.Attributes.Add("TipoDatoBase", drProp.ItemArray[1].ToString());
                                    txtColumna.Attributes.Add("Nulleable", drProp.ItemArray[3].ToString());
                                    txtColumna.Attributes.Add("style", "width:100%");
                                    // Handlers on dynamic controls must be attached again on each
                                    // rebuild. Doing it here during Load lets TextChanged fire
                                    // later in the same postback.
                                    txtColumna.TextChanged += new EventHandler(txtColumna_TextChanged);

                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-1 col-2";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    btnBuscar = new Button();
                                    // The "btnParam_" prefix is neither "txtColumna" nor
                                    // "ddlColumna", and the button sits in a one-child panel, so
                                    // the save walks skip it.
                                    btnBuscar.ID = "btnParam_" + drProp.ItemArray[0].ToString();

                                    Label lblEtiqueta = new Label();

                                    lblEtiqueta.Text = "&nbsp;";

                                    lblEtiqueta.CssClass = "FormaEtiquetaOpcional d-block";
                                    pnlControl.Controls.Add(lblEtiqueta);
                                    pnlControl.Controls.Add(btnBuscar);
                                    btnBuscar.Text = "...";
                                    btnBuscar.CssClass = "btn btn-sm btn-default";
                                    pnl.Controls.Add(pnlControl);
                                    pnlTemp2.Controls.Add(pnl);

                                    pnl = new Panel();
                                    pnl.CssClass = "col-sm-8";
                                    pnlControl = new Panel();
                                    pnlControl.CssClass = "form-group";
                                    txtBuscar = new TextBox();
                                    txtBuscar.CssClass = "form-control";
                                    // The description box has the "txtDesc_" prefix;
                                    // txtColumna_TextChanged finds it by column name, and the save
                                    // walks skip its panel.
                                    txtBuscar.ID = "txtDesc_" + drProp.ItemArray[0].ToString();
                                    txtBuscar.ReadOnly = true;
                                    lblEtiqueta = new Label();
                                    lblEtiqueta.Text = "&nbsp;";
                                    lblEtiqueta.CssClass = "FormaEtiquetaOpcional";
                                    pnlControl.Controls.Add(lblEtiqueta);
                                    pnlControl.Controls.Add(txtBuscar);
                                    pnl.Controls.Add(pnlControl);
                                    pnlTemp2.Controls.Add(pnl);

                                    pnlColumnas.Controls.Add(pnlTemp);
                                    // The client IDs for the search script are read only after
                                    // pnlTemp is attached, so they include the user control's
                                    // naming prefix.
                                    btnBuscar.Attributes.Add("onclick",
                                        BuscarJs.BuscarIl(drParam.Tabla, drParam.CodigoCampo, drParam.DescripcionCampo,
                                            "", txtColumna.ClientID, txtBuscar.ClientID));
                                }

                                break;
                        }



                        // Update mode copies the loaded row value into the control just built.
                        // drDataset's column order is assumed to match the column loop order,
                        // since iCol advances once per column.
                        if (CargarDatosDesdeDataset)
                        {
                            string sValor = drDataset.ItemArray[iCol].ToString();

                            // An ESHTML value that is blank or "N" switches off the editor for the
                            // rest of the build and clears the client ID already recorded.
                            if (blnEsHTML && txtColumna != null && txtColumna.ID.Equals("txtColumna_ESHTML") && (string.IsNullOrWhiteSpace(sValor) || sValor.Equals("N")))
                            {
                                blnEsHTML = false;
                                txtHtmlEditorClientId = string.Empty;
                            }

                            // Parameter type F reformats a stored date to the current culture's
                            // short date. N, C and blank leave it unchanged. Any other code stops
                            // the build, leaving later columns without inputs.
                            switch (drParam["TipoDato"].ToString().Trim())
                            {
                                case "F":
                                    if (sValor != "")
                                        sValor = DateTime.Parse(sValor).ToShortDateString();
                                    break;
                                case "N":
                                    break;
                                case "C":
                                    break;
                                case "":
                                    break;
                                default:
                                    lblMensaje.Text = drParam["TipoDato"].ToString() +
                                                      " - Tipo de columna no reconocido, agregue condicion manualmente";
                                    return;
                            }


                            // LastIndexOf must be above 0, so "DATE" at the very start does not
                            // count. For example, SYSTEM.DATETIME finds it at 7 and the value is
                            // shortened to a short date, the same pattern btnAceptar_Click parses
                            // with.
                            if (drProp["DataType"].ToString().ToUpper().LastIndexOf("DATE") > 0 && !sValor.Equals(string.Empty))
                                sValor = DateTime.Parse(sValor).ToShortDateString();


                            // Drop-down values were already applied through the selection above;
                            // every other kind writes into the text box most recently created.
                            if (sValorBtn != "ddl")
                            {

                                BuscarDescripcion bd = new BuscarDescripcion(Motor);
                                txtColumna.Text = sValor;
                                // For a lookup column with a stored code, BuscarDescripcion
                                // fetches the matching description using the settings kept in the
                                // code box's attributes.
                                if (sValorBtn == "btn" && txtColumna.Text != "")
                                {
                                    bd.Configurar(txtColumna.Attributes["Tabla"], txtColumna.Attributes["CodigoCampo"],
                                        txtColumna.Attributes["DescripcionCampo"], txtColumna.Attributes["Condicion"]);
                                    txtBuscar.Text = bd.Valor(sValor);
                                }
                            }

                            // Advances only inside update mode, since iCol is used only to index
                            // drDataset.
                            iCol++;
                        }

                        // Advances for every column in both modes to select the next attribute
                        // row.
                        i++;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
        }

        #region Web Form

        /// <summary>
        /// InitializeComponent attaches the Init handler before base.OnInit raises Init, so Motor
        /// exists before Page_Load runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada necesaria para el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador, no se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(TablaMaestra2UC_Init);
        }
        #endregion

        /// <summary>
        /// Builds Motor from the certificate stored in session; every other member assumes this has
        /// already run.
        /// </summary>
        private void TablaMaestra2UC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
        }

        /// <summary>
        /// Empties the column panel and the message label before a rebuild.
        /// </summary>
        private void Reiniciar()
        {
            pnlColumnas.Controls.Clear();
            pnlColumnas.BorderWidth = 0;
            lblMensaje.Text = "";
        }

        /// <summary>
        /// Raised on postback when a lookup code box changes. It looks up the description for the
        /// typed code and puts it into the matching txtDesc_ box.
        /// </summary>
        private void txtColumna_TextChanged(object sender, EventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // The column name is the text between the first and second underscore of the ID. A
            // column named with an underscore would not yield the full txtDesc_ name.
            string id = txt.ID.Split('_')[1];
            string ValorBusqueda;
            TextBox txtBuscar;
            BuscarDescripcion BD = new BuscarDescripcion(Motor);
            BD.Configurar(txt.Attributes["Tabla"], txt.Attributes["CodigoCampo"], txt.Attributes["DescripcionCampo"], txt.Attributes["Condicion"]);

            ValorBusqueda = txt.Text;
            // A numeric lookup rejects non-numeric input with a message and leaves the description
            // box as it was.
            if (txt.Attributes["TipoDato"] == "N")
                if (!Validar.EsNumero(ValorBusqueda))
                {
                    lblMensaje.Text = txt.Attributes["Parametro"] + " no es valido";
                    return;
                }

            // FindControl on the panel searches within the user control's naming container, where
            // the txtDesc_ box was added with its unprefixed ID.
            txtBuscar = (TextBox)pnlColumnas.FindControl("txtDesc_" + id);
            txtBuscar.Text = BD.Valor(ValorBusqueda);
        }
        /// <summary>
        /// Pairs codes and descriptions by position and stops at the shorter list; entries with
        /// blank descriptions are skipped. For example, "A|B|C" with "Uno||Tres" gives Uno=A and
        /// Tres=C.
        /// </summary>
        private void CargarCombo(DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            int i;
            ListItem item;
            string[] arrayCodigoLista;
            string[] arrayDescripcionLista;

            arrayCodigoLista = CodigoLista.Split('|');
            arrayDescripcionLista = DescripcionLista.Split('|');

            for (i = 0; i <= arrayCodigoLista.GetUpperBound(0) && i < arrayDescripcionLista.Length; i++)
            {
                if (arrayDescripcionLista[i].Trim() != "")
                {
                    item = new ListItem(arrayDescripcionLista[i], arrayCodigoLista[i]);
                    ddl.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Maps the .NET type names String, Decimal, Int32 and DateTime, compared without regard to
        /// case, to C, N and F. Any other name, such as System.Boolean, is returned unchanged and
        /// later fails the type switch with a message.
        /// </summary>
        private string TipoDeCampo(string sTipo)
        {
            if (sTipo != "")
            {
                if (sTipo.ToUpper() == "SYSTEM.STRING")
                {
                    sTipo = "C";
                }
                else if (sTipo.ToUpper() == "SYSTEM.DECIMAL" || sTipo.ToUpper() == "SYSTEM.INT32")
                {
                    sTipo = "N";
                }
                else if (sTipo.ToUpper() == "SYSTEM.DATETIME")
                {
                    sTipo = "F";
                }
            }
            return sTipo;
        }

        /// <summary>
        /// Reads every generated input back into sLasColumnas, sLosValores and sLosTipos,
        /// validating each against its column's nullability and type. On a validation error it
        /// writes lblMensaje and returns early, and btnAceptar_Click takes a non-empty lblMensaje
        /// to mean "do not save".
        /// </summary>
        private void GuardarActual()
        {
            int i = 0;
            sLosValores = "";
            sLasColumnas = "";
            sLosTipos = "";
            string sIdMenu;
            string sColumna;
            string sTipo;
            string sNull;
            string sIsKey;
            string sSplitter;
            TextBox txtico;
            DropDownList ddlico;

            // Each direct child is cast to Panel by the foreach. Only panels are added to
            // pnlColumnas in CargarColumnas, so a child of another type would throw.
            foreach (Panel pnlp in pnlColumnas.Controls)
            {
                foreach (object obj2 in pnlp.Controls)
                {
                    // At this level the plain layout offers the label (skipped) and the form-group
                    // panel, while a lookup block offers its inner row panel.
                    if (!(obj2 is Panel))
                        continue;

                    Panel pnlp2 = obj2 as Panel;

                    try
                    {
                        foreach (Control ctl in pnlp2.Controls)
                        {
                            Control ctl2 = null;
                            // A panel with at least two children whose second child is non-empty
                            // is a label and form-group pair, so its first input is taken. For a
                            // lookup row this yields the code box, while the button and
                            // description panels, with one child each, are skipped below.
                            if (ctl.GetType() == typeof(Panel))
                            {
                                if (ctl.Controls.Count >= 2 && ctl.Controls[1].Controls.Count > 0)
                                    ctl2 = ctl.Controls[1].Controls[0];
                            }

                            if (ctl2 == null)
                                ctl2 = ctl;

                            if (ctl2.GetType() == typeof(Panel))
                                continue;

                            sIdMenu = ctl2.ID.Split('_')[0];
                            // The separator is empty only for the first column added, so "CODIGO"
                            // then "FECHA" build "CODIGO¬FECHA".
                            sSplitter = ((sLasColumnas.Length < 1) ? "" : "¬");
                            if (sIdMenu == "txtColumna")
                            {
                                sColumna = ctl2.ID.Split('_')[1];

                                txtico = (TextBox)ctl2;

                                using (TablaMaestraBD2 BD = new TablaMaestraBD2(Motor))
                                {
                                    BD.CargarAtributos(Session["NombreTabla"].ToString(), sColumna);
                                    sTipo = BD.DataTableAtributos.Rows[0]["DataType"].ToString();
                                    sNull = BD.DataTableAtributos.Rows[0]["AllowDBNull"].ToString();
                                    sIsKey = BD.DataTableAtributos.Rows[0]["IsKey"].ToString();
                                }

                                // "True" becomes Y and any other non-empty text becomes N. An
                                // empty result stays empty and is treated as not nullable by the
                                // checks below.
                                if (sNull != "")
                                {
                                    if (sNull == "True")
                                    {
                                        sNull = "Y";
                                    }
                                    else
                                    {
                                        sNull = "N";
                                    }
                                }

                                sTipo = TipoDeCampo(sTipo);

                                sLasColumnas = sLasColumnas + sSplitter + sColumna;
                                sLosTipos = sLosTipos + sSplitter + sTipo;

                                // Example: a required string CODIGO="A1" and a nullable date FECHA
                                // left blank add "CODIGO¬FECHA", "C¬F" and "A1¬null". The word
                                // null marks a database null for btnAceptar_Click.
                                switch (sTipo)
                                {
                                    case "F":
                                        if (sNull == "Y" && txtico.Text == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                        {
                                            // The date and number checks apply only to required
                                            // columns; a nullable column with non-empty text is
                                            // passed through unchecked.
                                            if (!Validar.EsFecha(txtico.Text) && sNull != "Y")
                                                throw new ApplicationException("La Fecha de " + ctl2.ID.Split('_')[1] + " no es válida");

                                            sLosValores = sLosValores + sSplitter + txtico.Text;
                                        }

                                        break;

                                    case "N":
                                        if (sNull == "Y" && txtico.Text == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                        {
                                            if (!Validar.EsNumero(txtico.Text) && sNull != "Y")
                                                throw new ApplicationException("El Campo " + ctl2.ID.Split('_')[1] + " no es válido");

                                            // Numbers are stored as formatted by Motor.Sql.Numero;
                                            // btnAceptar_Click later parses those containing a dot
                                            // with the invariant culture.
                                            sLosValores = sLosValores + sSplitter + Motor.Sql.Numero(txtico.Text);
                                        }

                                        break;

                                    case "C":
                                        if (sNull == "Y" && txtico.Text == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                        {
                                            if (sNull != "Y" && txtico.Text == "")
                                            {
                                                throw new ApplicationException("El dato en " + ctl2.ID.Split('_')[1] + " No puede ser Vacio");
                                            }
                                            else
                                                sLosValores = sLosValores + sSplitter + txtico.Text;
                                        }

                                        break;

                                    default:
                                        // Reached for any type that TipoDeCampo left unmapped. The
                                        // catch below shows this message and stops the walk.
                                        throw new ApplicationException(sTipo + " - Tipo de columna no reconocido, agregue condicion manualmente");
                                }
                                i++;
                            }
                            else if (sIdMenu == "ddlColumna")
                            {
                                sColumna = ctl2.ID.Split('_')[1];
                                ddlico = (DropDownList)ctl2;

                                using (TablaMaestraBD2 BD = new TablaMaestraBD2(Motor))
                                {
                                    // Drop-down columns get their type and nullability from these
                                    // two lookups instead of from the attribute table.
                                    sTipo = BD.GetTipoDatoColumnaTabla(Session["NombreTabla"].ToString(), sColumna);
                                    sNull = BD.GetNullCampoColumnaTabla(Session["NombreTabla"].ToString(), sColumna);
                                }

                                if (sNull != "")
                                {
                                    if (sNull == "True")
                                    {
                                        sNull = "Y";
                                    }
                                    else
                                    {
                                        sNull = "N";
                                    }
                                }

                                sTipo = TipoDeCampo(sTipo);
                                // For drop-downs the type is appended before validation and the
                                // column name after. A throw below therefore leaves the lists
                                // uneven, but the save is then abandoned anyway.
                                sLosTipos = sLosTipos + sSplitter + sTipo;

                                switch (sTipo)
                                {
                                    case "F":
                                        if (!Validar.EsFecha(ddlico.SelectedValue) && sNull != "Y")
                                            throw new ApplicationException("La Fecha de " + ctl2.ID.Split('_')[1] + " no es válida");

                                        sLasColumnas = sLasColumnas + sSplitter + sColumna;

                                        if (sNull == "Y" && ddlico.SelectedValue == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                            sLosValores = sLosValores + sSplitter + Motor.Sql.Fecha(ddlico.SelectedValue);
                                        break;

                                    case "N":
                                        if (!Validar.EsNumero(ddlico.SelectedValue) && sNull != "Y")
                                            throw new ApplicationException("El Campo " + ctl2.ID.Split('_')[1] + " no es válido");

                                        sLasColumnas = sLasColumnas + sSplitter + sColumna;

                                        if (sNull == "Y" && ddlico.SelectedValue == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                            sLosValores = sLosValores + sSplitter + Motor.Sql.Numero(ddlico.SelectedValue);
                                        break;

                                    case "C":
                                        if (sNull != "Y" && ddlico.SelectedValue == "")
                                        {
                                            throw new ApplicationException("El dato en " + ctl2.ID.Split('_')[1] + " No puede ser Vacio");
                                        }

                                        sLasColumnas = sLasColumnas + sSplitter + sColumna;

                                        if (sNull == "Y" && ddlico.SelectedValue == "")
                                            sLosValores = sLosValores + sSplitter + "null";
                                        else
                                            sLosValores = sLosValores + sSplitter + ddlico.SelectedValue;

                                        break;

                                    default:
                                        throw new ApplicationException(sTipo + " - Tipo de columna no reconocido, agregue condicion manualmente");
                                }
                                i++;
                            }
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensaje.Text = ex.Message;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Screens CONSULTA_TDC input, collects the form through GuardarActual and, if no message
        /// was set, replays the columns into an update or insert. It then records a Mensaje in
        /// session and redirects according to the two check boxes.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sTabla = Session["NombreTabla"].ToString();
            string sModo = this.Page.Request.Params["Modo"].Trim();
            IFormatProvider myformatprov = new System.Globalization.CultureInfo(CultureInfo.CurrentCulture.ToString());
            // Dates are parsed with the current culture's short date pattern, the same form
            // CargarColumnas writes with ToShortDateString.
            string sformato = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            int i;
            string strCodConsulta = string.Empty;
            string strSQL = string.Empty;

            try
            {
                List<string> lMensajes = null;
                bool bol_validar = false;
                bool blnEjecutarEnTodas = chkEjecutarEnTodas.Checked;

                // For CONSULTA_TDC the CODCONSULTA box holds the query code; the text of every
                // other txtColumna box is lowered and joined with spaces for keyword screening.
                if (sTabla.Equals("CONSULTA_TDC"))
                {
                    foreach (object c1 in pnlColumnas.Controls)
                    {
                        Panel p1 = c1 as Panel;
                        if (p1 == null)
                            continue;
                        foreach (object c2 in p1.Controls)
                        {
                            foreach (object c3 in ((Control)c2).Controls)
                            {
                                Control c4 = (Control)c3;

                                //Se trata de un control autogenerado
                                if (c3 is Panel && c4.Controls.Count >= 2 && c4.Controls[1].Controls.Count > 0)
                                    c4 = (Control)c4.Controls[1].Controls[0];
                                if (c4 is Panel)
                                    continue;
                                
                                // This unwraps each child panel the same way GuardarActual does,
                                // so lookup code boxes are read and button and description panels
                                // are skipped.
                                string r = c4.ID.Split('_')[0];

                                if (r == "txtColumna")
                                {
                                    if (c4.ID.Split('_')[1].ToString().Equals("CODCONSULTA")) strCodConsulta = ((TextBox)c4).Text;
                                    else strSQL = strSQL + ((TextBox)c4).Text.ToLower() + " ";

                                }
                            }
                        }
                    }

                    // The code is matched without regard to case. "@RX#" in the code always allows
                    // the save; otherwise a substring "delete", "insert" or "update" anywhere in
                    // the joined text, or an empty code, refuses it. For example, "DELETE FROM T"
                    // becomes "delete from t " and is refused.
                    if (strCodConsulta.ToUpper().Contains("@RX#")) bol_validar = true;
                    else
                    {
                        if (strSQL.Contains(DELETE) || strSQL.Contains(INSERT) || strSQL.Contains(UPDATE) || strCodConsulta == string.Empty) bol_validar = false;
                        else
                            bol_validar = true;
                    }
                }
                else 
                    bol_validar = true;

                if (bol_validar == true)
                {
                    lblMensaje.Text = "";
                    // lblMensaje is cleared first so that any text after GuardarActual can only
                    // come from a validation failure.
                    GuardarActual();

                    using (TablaMaestraBD2 bd = new TablaMaestraBD2(Motor))
                    {
                        if (lblMensaje.Text == "")
                        {
                            // The three arrays have matching positions; index 0 is handled apart
                            // because the statement builders take no leading comma for the first
                            // column.
                            string[] arrlasColumnas = sLasColumnas.Split('¬');
                            string[] arrlosValores = sLosValores.Split('¬');
                            string[] arrlosTipos = sLosTipos.Split('¬');

                            if (sModo == "U")
                            {
                                bd.InicializarUpdate(sTabla);

                                // The first column goes in without a comma. From index 1 each
                                // column is prefixed with "," so the builder produces a
                                // comma-separated assignment list.
                                if (arrlosTipos[0].ToString() == "F")
                                    bd.AsignarColumnasUpdate(arrlasColumnas[0],
                                        DateTime.ParseExact(arrlosValores[0], sformato, myformatprov));
                                else
                                    bd.AsignarColumnasUpdate(arrlasColumnas[0], arrlosValores[0].ToString());

                                // Entity rules get the full column, value and type arrays after
                                // the first column is assigned and before the rest.
                                bd.ValidarReglaEntidad(sTabla, arrlasColumnas, arrlosValores, arrlosTipos);

                                for (i = 1; i < arrlasColumnas.Length; i++)
                                {

                                    if (arrlosTipos[i].ToString() == "F")
                                    {
                                        // "null" from GuardarActual becomes DBNull. Other dates
                                        // are parsed with the short date pattern, and a string in
                                        // another format throws into the handlers below.
                                        if (arrlosValores[i] == "null")
                                            bd.AsignarColumnasUpdate("," + arrlasColumnas[i], System.DBNull.Value);
                                        else
                                            bd.AsignarColumnasUpdate("," + arrlasColumnas[i],
                                                DateTime.ParseExact(arrlosValores[i], sformato, myformatprov));
                                    }
                                    else 
                                    if (arrlosTipos[i] == "N" && arrlosValores[i].LastIndexOf(".") > 0)
                                    {
                                        // A dot after the first character marks a decimal, parsed
                                        // with the invariant culture; "1234.5", for example,
                                        // becomes 1234.5m. Other numbers are passed as strings.
                                        bd.AsignarColumnasUpdate("," + arrlasColumnas[i],
                                            decimal.Parse(arrlosValores[i], System.Globalization.CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        if (arrlosValores[i] == "null")
                                            bd.AsignarColumnasUpdate("," + arrlasColumnas[i], System.DBNull.Value);
                                        else
                                            bd.AsignarColumnasUpdate("," + arrlasColumnas[i], arrlosValores[i]);
                                    }
                                }

                                // The session condition that chose the edited row becomes the
                                // WHERE clause; an empty condition passes an empty clause.
                                if (Session["Condicion"].ToString() != "")
                                    lMensajes = bd.EjecutarUpdate(" Where " + Session["Condicion"], sTabla, sLasColumnas,
                                        sLosValores, blnEjecutarEnTodas, txtClave.Text);
                                else
                                    lMensajes = bd.EjecutarUpdate("", sTabla, sLasColumnas, sLosValores,
                                        blnEjecutarEnTodas, txtClave.Text);
                            }
                            else
                            {
                                if (sModo == "I")
                                {
                                    // Insert follows the same pattern: "( " opens the column list,
                                    // later columns add ",", and each value is assigned by column
                                    // name.
                                    bd.InicializarInsert(sTabla);
                                    bd.AsignarColumnasInsert("( " + arrlasColumnas[0]);

                                    if (arrlosTipos[0].ToString() == "F")
                                        bd.AsignarValorColumnaInsert(arrlasColumnas[0],
                                            DateTime.ParseExact(arrlosValores[0], sformato, myformatprov));
                                    else
                                        bd.AsignarValorColumnaInsert(arrlasColumnas[0], arrlosValores[0].ToString());

                                    bd.ValidarReglaEntidad(sTabla, arrlasColumnas, arrlosValores, arrlosTipos);

                                    for (i = 1; i < arrlasColumnas.Length; i++)
                                    {
                                       
                                        bd.AsignarColumnasInsert("," + arrlasColumnas[i]);

                                        if (arrlosTipos[i].ToString() == "F")
                                        {
                                            if (arrlosValores[i] == "null")
                                                bd.AsignarValorColumnaInsert(arrlasColumnas[i], System.DBNull.Value);
                                            else
                                                bd.AsignarValorColumnaInsert(arrlasColumnas[i],
                                                    DateTime.ParseExact(arrlosValores[i], sformato, myformatprov));
                                        }
                                        else if (arrlosTipos[i] == "N" && arrlosValores[i].LastIndexOf(".") > 0)
                                        {
                                            bd.AsignarValorColumnaInsert(arrlasColumnas[i],
                                                decimal.Parse(arrlosValores[i], CultureInfo.InvariantCulture));
                                        }
                                        else
                                        {
                                            if (arrlosValores[i] == "null")
                                                bd.AsignarValorColumnaInsert(arrlasColumnas[i], System.DBNull.Value);
                                            else
                                                bd.AsignarValorColumnaInsert(arrlasColumnas[i], arrlosValores[i]);
                                        }
                                    }
                                    
                                    // The insert runs once all columns and values are assigned;
                                    // the returned messages are kept for the run-in-all result
                                    // display.
                                    lMensajes = bd.EjecutarInsert(sLasColumnas, sLosValores, sTabla, blnEjecutarEnTodas, txtClave.Text);
                                }
                            }

                            // Records the table label and mode for the screen reached after the
                            // redirect.
                            Session["Mensaje"] = new Mensaje(lblTabla.Text, sModo);

                            // After a run-in-all save the messages go into ResultadoTMME and the
                            // form reloads, where Page_Load shows them and removes them.
                            if (chkEjecutarEnTodas.Checked)
                            {
                                Session.Add("ResultadoTMME", lMensajes);
                                RedireccionDesdeCRUD(string.Format("Default.aspx?IdMenu=AH&IdControl=TablaMaestra2UC&Modo={0}&Tabla={1}", sModo, sTabla),
                                    string.Empty, "S", null, null);
                            }
                            else
                            {
                                // Without keep-inserting the user returns to the table list; with
                                // it the same form is opened again in the same mode for another
                                // entry.
                                if (!chkContinuarInsertando.Checked)
                                {
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=AH&IdControl=TablasMaestras2UC", string.Empty, "S", null, null);
                                    Response.Redirect("Default.aspx?IdMenu=AH&IdControl=TablasMaestras2UC", true);
                                }
                                else
                                {
                                    RedireccionDesdeCRUD(string.Format("Default.aspx?IdMenu=AH&IdControl=TablaMaestra2UC&Modo={0}&Tabla={1}",
                                        sModo, sTabla), string.Empty, "S", null, null);
                                }
                            }
                        }
                    }
                }
                else
                    lblMensaje.Text = "Acción no permitida";
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "TablaMaestra2UC");
            }
        }

        /// <summary>
        /// Hook called through IUserControl; it passes fixed flags to ConfigurarBotones and calls
        /// NoImplementaNavegacion, both from the base class.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
            NoImplementaNavegacion();
        }
	}
}
