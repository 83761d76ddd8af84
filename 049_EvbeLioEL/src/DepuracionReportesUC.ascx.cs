/*
 * A web user control that lists reports, builds an input form for the chosen report's parameters,
 * and turns the filled form into an XML report request saved as a request record. On Init a Motor
 * built from the session certificate and a ReporteBD are created, and every later database call
 * uses them. Page_Load fills the report list according to the TipoProceso query value and, with
 * Auto=S, selects report 4102 and submits it straight away. Choosing a report stores its code in
 * Session["CodReporte"], sets the format and option controls by report type, and builds rows of
 * dynamic controls in tbParametros; lstReportes_Load rebuilds those rows on later loads from that
 * session value. Accepting reads the rows back by their ID prefixes, validates and converts the
 * values, inserts the request and, for types other than CR and JR, processes it at once;
 * Session["sCondicion"] carries a search filter from the text-change handler into the next
 * rebuild.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.EL
{
    using EVROLIN.HG.Web;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EvbeLio.EL.BD;

    /// <summary>
    ///		Descripción breve de ReportesUC.
    /// </summary>
    public class DepuracionReportesUC : UserControl
    {
        #region Atributos
        protected ListBox lstReportes;
        protected Button btnAceptar;
        protected Label lblMensaje;
        protected Table tbParametros;
        /// <summary>
        /// Created in ReportesUC_Init from the session certificate and shared by every data-access
        /// object in this control, so it must exist before Page_Load or any handler runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Report catalog access; after each Cargar call the loaded rows are read back through its
        /// DataSource properties (reports, input parameters, parameter flags).
        /// </summary>
        private ReporteBD bdReporte;
        /// <summary>
        /// Report type code from the catalog; CambioIndex_lstReportes uses it to choose the format
        /// and option controls, and EventoClick_btnAceptar reloads it before inserting the request.
        /// </summary>
        private string sTipo;
        #endregion

        #region Events handlers

        /// <summary>
        /// The handlers are wired before base.OnInit because base.OnInit raises Init;
        /// ReportesUC_Init, which creates Motor and bdReporte, runs only because it is attached at
        /// this point.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador, no se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstReportes.Load += new System.EventHandler(this.lstReportes_Load);
            this.lstReportes.SelectedIndexChanged += new System.EventHandler(this.lstReportes_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.ButActualizar.Click += new System.EventHandler(this.ButActualizar_Click);
            this.lbnRegresar.Click += new System.EventHandler(this.lbnRegresar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ReportesUC_Init);

        }
        #endregion

        /// <summary>
        /// Filled per report type in CambioIndex_lstReportes; when it stays empty, the request is
        /// sent with format PDF.
        /// </summary>
        protected DropDownList ddlFormato;
        protected CheckBox chkReemplazar;
        protected CheckBox chkArchivoBase;
        protected DropDownList ddlModulo;
        protected Button ButActualizar;
        protected LinkButton lbnRegresar;
        protected Image imFlecha;
        /// <summary>
        /// Shows today's requests for the current user; CargarPeticiones reloads it on every load
        /// and after each accepted request.
        /// </summary>
        protected DataGrid dtgDatos;
        private void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, because a startup script registered
            // on one request is not emitted again on the next.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Cleared on each request so a validation message from an earlier postback does not
            // stay on screen.
            lblMensaje.Text = "";
            if (!IsPostBack)
            {
                ddlFormato.Items.Clear();
                ddlFormato.Visible = false;
                chkArchivoBase.Visible = false;
                chkReemplazar.Visible = false;
                // Clearing the stored report code keeps lstReportes_Load from rebuilding parameter
                // rows for a report chosen on an earlier visit.
                Session["CodReporte"] = null;

                string Modulo;
                using (DepuracionPlantaBD objBuscar = new DepuracionPlantaBD(Motor))
                {
                    // Module D is added to V only when ExisteProcesoDepuracion returns a non-empty
                    // string, the user counts as responsible and ValidarProcesosValidacion returns
                    // false; this list is used only by the V branch below. Session["Usuario"] must
                    // be set, since a null value makes ToString throw.
                    if ((objBuscar.ExisteProcesoDepuracion() != "") && objBuscar.ConsultarEmpleadoEsReponsable (Session["Usuario"].ToString())&&!objBuscar.ValidarProcesosValidacion())
                         Modulo = "'V','D'"; 
                    else
                        Modulo = "'V'";
                }
                // Any exception in this block, including a missing TipoProceso value whose
                // ToString throws, falls back to loading reports with no module list. An
                // unrecognised value matches no case, so no CargarReportes call is made.
                try{ 
                    switch (Page.Request["TipoProceso"].ToString())
                    {
                        case "V":
                            // Type V uses the module list worked out above together with a name
                            // filter, and also opens the help PDF as a pop-up window.
                            bdReporte.CargarReportes(ddlModulo.SelectedValue, "Revisión Historia laboral", false, Modulo);
                            Page.RegisterStartupScript("Ayuda", Scripts.VentanaPopUp("Recursos/InstructivoReporteHistoriaLaboral.pdf", "Ayuda"));
                            break;
                        case "D":
                            bdReporte.CargarReportes(ddlModulo.SelectedValue, "", false, "'T','D'");
                            break;
                        case "G":
                            bdReporte.CargarReportes(ddlModulo.SelectedValue, "", false, "'T'");
                            break;
                        case "E":
                            bdReporte.CargarReportes(ddlModulo.SelectedValue, "", false, "'T','E'");
                            break;
                    }
                }catch{
                    bdReporte.CargarReportes(ddlModulo.SelectedValue, "", false);
                }
                // The list shows Descripcion and posts back Codigo; that code is parsed as an int
                // wherever the selection is used.
                lstReportes.DataSource = bdReporte.DataSourceReportes;
                lstReportes.DataValueField = "Codigo";
                lstReportes.DataTextField = "Descripcion";
                lstReportes.DataBind();

                if (Page.Request["TipoProceso"] == "D")
                {
                    lstReportes.Items.Remove(lstReportes.Items.FindByValue("4102"));
                }
                    

                // sCondicion is reset to an empty string on each first load; CargarParametros
                // calls ToString on it, so the entry must exist before any parameter row is built.
                Reiniciar();
                Session.Add("sCondicion", "");
                try{
                    // With Auto=S the request is generated at once; otherwise, or when that
                    // attempt throws, the return link and its arrow stay hidden.
                    if(Page.Request["Auto"]=="S")
                        GenerarReporteAutomatico();
                    else
                    {
                        lbnRegresar.Visible = false;
                        imFlecha.Visible = false;
                    }
                }catch{
                    lbnRegresar.Visible = false;
                    imFlecha.Visible = false;
                }
            }
            // The request grid is refreshed on every load, postbacks included, so newly processed
            // requests show up.
            CargarPeticiones();
        }
        /// <summary>
        /// Follows the same steps a user would take: select 4102, build its parameter rows with
        /// their default values, then submit. Setting SelectedValue to a value that is not in the
        /// list throws, and the catch in Page_Load absorbs that.
        /// </summary>
        public void GenerarReporteAutomatico()
        {
            lstReportes.SelectedValue = "4102";
            CambioIndex_lstReportes();
            EventoClick_btnAceptar();
            
        }
        /// <summary>
        /// Filters requests by today's date, the certificate's entity, module EL and the current
        /// user, and starts the grid again at the first page.
        /// </summary>
        private void CargarPeticiones()
        {
            PeticionBD bdPeticion = new PeticionBD(Motor);
            dtgDatos.CurrentPageIndex = 0;
            bdPeticion.CargarFiltro(System.DateTime.Now.ToShortDateString(), "", Motor.Certificado.Entidad, "", "EL", Session["Usuario"].ToString());
            dtgDatos.DataSource = bdPeticion.DataSourceFiltro.DefaultView;            
            dtgDatos.DataBind();
        }
        /// <summary>
        /// Rebuilds the parameter form for the selected report and stores its code in the session
        /// so later loads rebuild the same rows. A report must be selected, because an empty
        /// SelectedValue makes int.Parse throw.
        /// </summary>
        public void CambioIndex_lstReportes()
        {
            Reiniciar();
            ddlFormato.Items.Clear();
            sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue));
            CargarParametros(int.Parse(lstReportes.SelectedValue));

            Session["CodReporte"] = lstReportes.SelectedValue;

            // CR offers four formats and JR adds CSV and text. AP1 shows only the replace option,
            // and AP5 adds the base-file option. Any other type leaves the format list empty, so
            // the request later defaults to PDF, and leaves the visibility of these controls as it
            // was.
            switch (sTipo)
            {
                case "CR":
                    chkReemplazar.Visible = false;
                    chkArchivoBase.Visible = false;
                    ddlFormato.Visible = true;
                    ddlFormato.Items.Add(new ListItem("PDF", "PDF"));
                    ddlFormato.Items.Add(new ListItem("Word", "DOC"));
                    ddlFormato.Items.Add(new ListItem("Excel", "XLS"));
                    ddlFormato.Items.Add(new ListItem("RTF", "RTF"));
                    break;
                case "JR":
                    chkReemplazar.Visible = false;
                    chkArchivoBase.Visible = false;
                    ddlFormato.Visible = true;
                    ddlFormato.Items.Add(new ListItem("PDF", "PDF"));
                    ddlFormato.Items.Add(new ListItem("Word", "DOC"));
                    ddlFormato.Items.Add(new ListItem("Excel", "XLS"));
                    ddlFormato.Items.Add(new ListItem("RTF", "RTF"));
                    //Jasper
                    ddlFormato.Items.Add(new ListItem("CSV", "CSV"));
                    ddlFormato.Items.Add(new ListItem("Texto", "TXT"));
                    //******
                    break;
                case "AP1":
                    //acciones personal formato 1
                    ddlFormato.Visible = false;
                    chkArchivoBase.Visible = false;
                    chkReemplazar.Visible = true;
                    chkReemplazar.Checked = false;
                    break;
                case "AP5":
                    ddlFormato.Visible = false;
                    chkArchivoBase.Visible = true;
                    chkArchivoBase.Checked = false;
                    chkReemplazar.Visible = true;
                    chkReemplazar.Checked = false;
                    break;

            }
            btnAceptar.Enabled = true;
        }
        private void lstReportes_SelectedIndexChanged(object sender, EventArgs e)
        {
            CambioIndex_lstReportes();
        }
        /// <summary>
        /// Builds one table row per input parameter, and ControlVisual picks the controls: txt
        /// gives a text box, ddl a drop-down, and btn a text box, a search button and a read-only
        /// description box. IDs follow prefix_CodParametro, and EventoClick_btnAceptar and
        /// txtParam_TextChanged rely on that pattern to find and parse them. The argument drives
        /// the parameter load, while tipo and the report-specific checks read
        /// lstReportes.SelectedValue.
        /// </summary>
        private void CargarParametros(int CodReporte)
        {
            // tipo is the OpcionesOrdenar value of the report's row in Reporte_th; its values V,
            // T, E and D steer the search conditions built below.
            string tipo = Motor.LeerEscalar("OpcionesOrdenar", "Reporte_th", "codreporte= " + lstReportes.SelectedValue, "").ToString();
            
            tbParametros.Rows.Clear();
            TableRow tr;
            TableCell tc;
            TextBox txtValor = null;
            TextBox txtDesc = null;
            DropDownList ddlValor;
            Button btnBuscar = null;
            LsSel bdLs = new LsSel(Motor);

            ReporteDs.ParametroEntradaDataTable tParametro;
            // Condicion is reset for each row. Valor is assigned in both paths of the btn branch
            // before it is read there, so the value from an earlier row is never used.
            string Condicion="";
            string Valor="";

            BuscarDescripcion bdBuscarDescripcion = new BuscarDescripcion(Motor);

            bdReporte.CargarParametrosEntrada(CodReporte);
            tParametro = (ReporteDs.ParametroEntradaDataTable)bdReporte.DataSourceParametroEntrada;
            foreach (ReporteDs.ParametroEntradaRow pr in tParametro.Rows)
            {
                //condicion
                Condicion = "";
                // A null condition becomes an empty string, so the string checks later in the loop
                // work on every row.
                if (!pr.IsCondicionNull()) Condicion= pr.Condicion;
                //************
                
                tr = new TableRow();
                
                //nombre parametro
                tc = new TableCell();
                tc.Text = pr["Parametro"].ToString();
                tr.Cells.Add(tc);

                //valor
                tc = new TableCell();
                tr.Cells.Add(tc);

                // An unknown ControlVisual value still produces a row with the parameter name and
                // an empty value cell.
                switch (pr["ControlVisual"].ToString())
                {
                    case "txt":
                        //agrega un textbox
                        txtValor = new TextBox();
                        txtValor.ID = "txtParam_" + pr["CodParametro"].ToString();
                        tc.Controls.Add(txtValor);
                        txtValor.Text = pr["ValorXDefecto"].ToString();
                        txtValor.Attributes.Add("TipoDato", pr.TipoDato);
                        txtValor.Attributes.Add("Parametro", pr.Parametro);
                        break;
                    case "ddl":
                        //agrega un dropdownlist
                        ddlValor = new DropDownList();
                        ddlValor.EnableViewState = false;
                        ddlValor.ID = "ddlParam_" + pr["CodParametro"].ToString();
                        ddlValor.Attributes.Add("TipoDato", pr.TipoDato);
                        tc.Controls.Add(ddlValor);
                        // An empty or null Tabla means the choices are inline: CodigoCampo and
                        // DescripcionCampo then hold pipe-separated lists that CargarCombo reads.
                        // Otherwise they name columns of that table, filtered by the row's
                        // condition.
                        if (pr.IsTablaNull() || pr.Tabla.Trim() == "")
                        {
                            CargarCombo(ddlValor, pr.CodigoCampo, pr.DescripcionCampo);
                        }
                        else
                        {
                            bdLs.Configurar(pr.Tabla, pr.CodigoCampo, pr.DescripcionCampo, Condicion, pr.DescripcionCampo);
                            bdLs.CargarDatos();
                            ddlValor.DataSource = bdLs.DataSource;
                            ddlValor.DataTextField = bdLs.DataTextField;
                            ddlValor.DataValueField = bdLs.DataValueField;
                            ddlValor.DataBind();
                        }
                        ddlValor.EnableViewState = true;
                        break;
                    case "btn":
                        //agrega dos controles un textbox y un boton
                        //un textbox para mostrar el valor y el boton que muestra
                        //el pop-up para buscar
                        txtValor = new TextBox();
                        txtValor.ID = "txtParam_" + pr["CodParametro"].ToString();
                        tc.Controls.Add(txtValor);
                        // For tipo V or T, parameter 1 is set to the current user and locked, and
                        // Valor carries that code to the description lookup below. An empty Valor
                        // makes the lookup use the default value instead.
                        if ((tipo == "V" ||tipo=="T" )&& pr["CodParametro"].ToString() == "1" )
                        {
                            txtValor.Text = Session["Usuario"].ToString();
                            txtValor.ReadOnly = true;
                            Valor = Session["Usuario"].ToString();
                        }
                        else
                        {
                            txtValor.Text = pr["ValorXDefecto"].ToString();
                            txtValor.ReadOnly = false;
                            Valor = "";
                        }
                        
                        
                        btnBuscar = new Button();
                        btnBuscar.ID = "btnParam_" + pr["CodParametro"].ToString();
                        tc.Controls.Add(btnBuscar);
                        btnBuscar.Text = "...";
                        btnBuscar.Width = Unit.Pixel(25);
                        // Only tipo E keeps the search button enabled. For report 232, parameter 1
                        // searches the user's active evaluations and parameter 2 starts locked,
                        // limited to the evaluation typed in parameter 1.
                        if (tipo == "E")
                        {
                            if (lstReportes.SelectedValue == "232")
                            {
                                if (pr["CodParametro"].ToString() == "1")
                                {
                                    txtValor.Enabled = true;
                                    btnBuscar.Enabled = true;
                                    Condicion = " ESTADO = 'A'  and exists (select 'X' from evaluacionempleado2_ted ee where ee.codevaluacion = evaluacion_ted.codevaluacion and ee.codempleadoevaluador = " + Session["Usuario"]+" and evaluacion_ted.esversionanterior='" + Motor.LeerConfiguracion(1106, "N") + "')";
                                }

                                if (pr["CodParametro"].ToString() == "2")
                                {
                                    TextBox txtEvaluacion = (TextBox)tbParametros.FindControl("txtParam_1");

                                    txtValor.ReadOnly = true;
                                    btnBuscar.Enabled = false;
                                    // Example: user 57 with parameter 1 set to 12 gives
                                    // "CODEMPLEADOEVALUADOR = 57 AND CODEVALUACIONORIGEN = 1  AND
                                    // CODEVALUACION = 12 ". A non-numeric parameter 1 gives
                                    // CODEVALUACION = 0, and txtParam_TextChanged later searches
                                    // the button script for exactly that text.
                                    Condicion = "CODEMPLEADOEVALUADOR = " + Session["Usuario"] + " AND CODEVALUACIONORIGEN = 1 ";
                                    if(txtEvaluacion!=null)
                                        Condicion += " AND CODEVALUACION = " + (Validar.EsNumero(txtEvaluacion.Text) ? txtEvaluacion.Text : "0") + " ";
                                    else
                                        Condicion += " AND CODEVALUACION = 0";
                                }

                                
                            }
                            else
                            {
                                Condicion = "";
                            }
                        }
                        else
                        {
                            btnBuscar.Enabled = false;
                        }
                        // AutoPostBack posts back each edit and raises txtParam_TextChanged. The
                        // lookup settings are stored as attributes because that handler receives
                        // only the text box.
                        txtValor.AutoPostBack = true;
                        txtValor.Attributes.Add("Tabla", pr.Tabla);
                        txtValor.Attributes.Add("CodigoCampo", pr.CodigoCampo);
                        txtValor.Attributes.Add("DescripcionCampo", pr.DescripcionCampo);
                        // The Condicion attribute is stored before the adjustments below. The
                        // text-change lookup therefore uses this value, while the search button
                        // script and the first description lookup use the adjusted one.
                        txtValor.Attributes.Add("Condicion", Condicion);
                        txtValor.Attributes.Add("TipoDato", pr.TipoDato);
                        txtValor.Attributes.Add("Parametro", pr.Parametro);
                        txtValor.TextChanged += new EventHandler(txtParam_TextChanged);
                        //inicializar variable de sesion para guardar la condicion
                        if (tipo!="D" && tipo!="E")
                        {
                            Condicion = "";
                            Session["sCondicion"] = "";
                        }
                        //cargar de forma automatica la depuracion
                        if (pr["Parametro"].ToString().ToUpper().IndexOf("DEPURACIONPROCESO") == -1 && tipo != "E")
                        {
                            // The saved filter is written with backslashes before its quotes;
                            // removing them gives plain quotes for the description lookup and the
                            // new button script.
                            if (Session["sCondicion"].ToString() != "") Condicion = Session["sCondicion"].ToString().Replace("\\", "");
                            else
                            {
                                if (Page.Request["TipoProceso"] == "V"
                                    || Page.Request["TipoProceso"] == "G")
                                {
                                    Condicion = "";
                                }
                                else
                                {
                                    if(lstReportes.SelectedValue != "4102" 
                                        && tipo == "D")
                                    {
                                        Condicion = "CODEMPLEADORESPONSABLE is not null";
                                    }
                                    else
                                    Condicion = "";
                                }
                                    
                            }
                        }
                        else
                        {
                            if (tipo == "D") Condicion = "CODEMPLEADORESPONSABLE = '" + Session["Usuario"] + "'";
                        }
                        //******************************


                        //agrega el textbox para guardar la descripcion del campo
                        tc = new TableCell();
                        tr.Cells.Add(tc);
                        txtDesc = new TextBox();
                        txtDesc.ID = "txtDesc_" + pr["CodParametro"].ToString();
                        tc.Controls.Add(txtDesc);
                        txtDesc.ReadOnly = true;
                        txtDesc.Width = 250;

                        //para dejar con los datos correspondientes - actualiza la descripcion
                        if (!pr.IsTablaNull() && pr.Tabla.Trim() != "")
                        {
                            bdBuscarDescripcion.Configurar(pr.Tabla, pr.CodigoCampo, pr.DescripcionCampo, Condicion);
                            // When no value was fixed for the user, the default value is quoted as
                            // a number or as a string according to TipoDato before the lookup.
                            if (Valor == "")
                            {
                                if (pr.TipoDato == "N")
                                    Valor = Motor.Sql.Numero(pr.ValorXDefecto);
                                else
                                    Valor = Motor.Sql.Cadena(pr.ValorXDefecto);
                            }
                            txtDesc.Text = bdBuscarDescripcion.Valor(Valor);
                        }


                        break;
                }
                //agrega el fila a la tabla
                tbParametros.Rows.Add(tr);

                //si tiene el boton para buscar, agregarle el click (para poder abrir la ventana de busqueda)
                if (pr["ControlVisual"].ToString() == "btn")
                {
                    // The script is built after the row is added to the table, so
                    // txtValor.ClientID and txtDesc.ClientID include the table's naming container.
                    // It uses the adjusted condition, and txtParam_TextChanged later rewrites
                    // parts of this script text.
                    btnBuscar.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl(pr.Tabla, pr.CodigoCampo, pr.DescripcionCampo, Condicion, txtValor.ClientID, txtDesc.ClientID));
                }
            }
        }
        /// <summary>
        /// Pairs the i-th code with the i-th description, stops at the end of the shorter list, and
        /// skips blank descriptions. Example: codes "A|B|C" and descriptions "Alta||Cerrada" give
        /// two items, Alta with value A and Cerrada with value C.
        /// </summary>
        private void CargarCombo(DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            //carga el combo con la lista que se recibe
            //prepara las listas
            int i;
            ListItem li;
            string[] lsCodigoLista = CodigoLista.Split('|');
            string[] lsDescripcionListas = DescripcionLista.Split('|');
            //carga
            for (i = 0; i <= lsCodigoLista.GetUpperBound(0) && i < lsDescripcionListas.Length; i++)
            {
                if (lsDescripcionListas[i].Trim() != "")
                {
                    li = new ListItem(lsDescripcionListas[i], lsCodigoLista[i]);
                    ddl.Items.Add(li);
                }
            }

        }
        /// <summary>
        /// Walks every control in the parameter table, reads its value by ID prefix, validates
        /// numbers and dates and converts them to neutral form. It builds both the XML Params list
        /// and a display name, refuses a duplicate request, inserts the new one and, for types
        /// other than CR and JR, processes it at once. An invalid value stops the method with a
        /// message before anything is inserted.
        /// </summary>
        public void EventoClick_btnAceptar()
        { 
            string Nombre = "";
            string Filtro;
            string strText;
            string CodParam;
            string Campo = "";
            string P = "";
            TextBox txt;
            DropDownList ddl;
            TableRow tr;
            TableCell tc;
            string TipoDato = "C";
            // Loads the parameter definitions whose Parametros flags are tested below.
            bdReporte.CargarParametros(int.Parse(lstReportes.SelectedValue));
            int iParam;
            ReporteDs.ParametroDataTable parametro = (ReporteDs.ParametroDataTable)bdReporte.DataSourceParametro;
            lblMensaje.Text = "";
            foreach (Control c1 in tbParametros.Controls)
            {
                tr = (TableRow)c1;
                foreach (Control c2 in tr.Controls)
                {
                    tc = (TableCell)c2;
                    foreach (Control c3 in tc.Controls)
                    {
                        // txtDesc_ boxes and btnParam_ buttons pass this check but match neither
                        // prefix, so strText stays empty and they add nothing.
                        if (c3.ID.IndexOf('_') >= 0)
                        {
                            Filtro = c3.ID.Split('_')[0];
                            CodParam = c3.ID.Split('_')[1];
                            strText = "";
                            if (Filtro == "txtParam")
                            {
                                txt = (TextBox)c3;
                                TipoDato = txt.Attributes["TipoDato"].ToString();
                                strText = txt.Text;
                                // Numbers and dates are validated in the user's local format and
                                // then converted to neutral form; the message uses the box's
                                // Parametro attribute.
                                if (txt.Attributes["TipoDato"] == "N")
                                {
                                    if (!Validar.EsNumero(txt.Text))
                                    {
                                        lblMensaje.Text = txt.Attributes["Parametro"] + " no es valido";
                                        return;
                                    }
                                    strText = Convertir.NumeroLocalANeutral(txt.Text);
                                }
                                if (txt.Attributes["TipoDato"] == "F")
                                {
                                    if (!Validar.EsFecha(txt.Text))
                                    {
                                        lblMensaje.Text = txt.Attributes["Parametro"] + " no es valido";
                                        return;
                                    }
                                    strText = Convertir.FechaLocalANeutral(txt.Text);
                                }
                            }
                            else if (Filtro == "ddlParam")
                            {
                                ddl = (DropDownList)c3;
                                TipoDato = ddl.Attributes["TipoDato"].ToString();
                                strText = ddl.SelectedValue;
                            }
                            // Empty values are left out of both the XML and the display name.
                            if (strText != "")
                            {
                                P = "";
                                // Bit value 16 in the parameter's Parametros flags appends % to
                                // the value sent. Example: flags 18 include 16, so "ABC" is sent
                                // as "ABC%", while flags 2 send "ABC" unchanged. A parameter row
                                // must exist for every posted code, otherwise the lookup returns
                                // null and this line throws.
                                iParam = Convert.ToInt32(parametro.FindByCodParametro(decimal.Parse(CodParam)).Parametros);
                                if ((iParam & 16) == 16)
                                    P = "%";

                                // SecurityElement.Escape replaces the XML special characters in
                                // the value; the display name keeps the raw text without the %.
                                Campo += String.Format("<Param><Cod>{0}</Cod><Valor>{1}</Valor><TipoDato>{2}</TipoDato></Param>", CodParam, System.Security.SecurityElement.Escape(strText + P), TipoDato);
                                Nombre += strText + ",";
                            }
                        }
                    }

                }
            }
            // Example: report "Listado" with values 10 and ABC becomes "Listado(10,ABC,)". The
            // trailing comma is part of the name that the duplicate check compares.
            Nombre = lstReportes.SelectedItem.Text + "(" + Nombre + ")";

            PeticionBD bdPeticion = new PeticionBD(Motor);
            if (bdPeticion.Existe(Nombre, "I"))
            {
                lblMensaje.Text = "Ya existe una peticion igual esperando a ser procesada";
                return;
            }

            //*************
            //buscar varios CodReporte con el mismo codigo consultar
            //*************
            decimal CodReporte;
            using (UtilReporteBD urBD = new UtilReporteBD(Motor))
            {
                // The code written into the request can differ from the selected one, because
                // UtilReporteBD derives it from the selected code and the current user.
                CodReporte = urBD.VerificarCodReporte(decimal.Parse(lstReportes.SelectedValue), decimal.Parse(Session["Usuario"].ToString()));
            }
            // Example: code 15, format XLS and one parameter give the XML declaration followed by
            // <PeticionReporte><CodReporte>15</CodReporte><Formato>XLS</Formato><Params><Param>…</Param></Params></PeticionReporte>.
            string Peticion = "<?xml version='1.0' encoding='ISO-8859-1' ?>\r\n             <PeticionReporte>" + String.Format("<CodReporte>{0}</CodReporte>", CodReporte) + String.Format("<Formato>{0}</Formato>", (ddlFormato.Items.Count > 0 && ddlFormato.SelectedValue != "") ? ddlFormato.SelectedValue : "PDF") + "<Params>" + Campo + "</Params></PeticionReporte>";

            sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue), "N");
            decimal Peso = bdReporte.Peso(int.Parse(lstReportes.SelectedValue));
            // Configuration entry 119 equal to S turns on the last processing option; it is forced
            // off below for AP1 and PR1.
            bool OpcionConfiguracion = Motor.LeerConfiguracion(119, "N") == "S";
            string Estado;
            if (sTipo == "CR" || sTipo == "JR")
                Estado = "I";
            else
                Estado = "P";
            long Codigo = bdPeticion.Insertar(Nombre, sTipo, Peticion, "ND", Estado, Peso, "EL");

            if (sTipo != "CR" && sTipo != "JR") //si no es crystal report
            {
                if (OpcionConfiguracion && (sTipo == "AP1" || sTipo == "PR1"))
                    OpcionConfiguracion = false;
                ReportePrc bdReportePrc = new ReportePrc(Motor);
                bdReportePrc.ProcesarPeticion(Peticion, Codigo, chkReemplazar.Checked, chkArchivoBase.Checked, OpcionConfiguracion);
            }
            // The session message carries the new request number, and the grid is refreshed so it
            // shows the new request.
            Session["Mensaje"] = new Mensaje("Reporte", "E", " Peticion=" + Codigo);
            CargarPeticiones();

            // For TipoProceso V the return link appears only when Session EstadoEmpleado is 1; a
            // missing value makes ToString throw.
            if (Page.Request["TipoProceso"] == "V")
            {
                if (int.Parse(Session["EstadoEmpleado"].ToString()) == 1)
                {
                    lbnRegresar.Visible = true;
                    imFlecha.Visible = true;
                }
            }
            else
            {
                lbnRegresar.Visible = false;
                imFlecha.Visible = false;
            }
        }
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            EventoClick_btnAceptar();
        }
        /// <summary>
        /// Removes all dynamic parameter rows and the message; the callers build the rows again
        /// afterwards.
        /// </summary>
        private void Reiniciar()
        {
            tbParametros.Rows.Clear();
            lblMensaje.Text = "";
        }
        /// <summary>
        /// Only btn rows attach this handler, so every sender has a matching txtDesc_ box. The
        /// handler refreshes that description from the box's own attributes. For tipo D parameter
        /// 1, or for parameter 1 of report 232 under tipo E, it also resets parameter 2 and narrows
        /// the script of parameter 2's search button.
        /// </summary>
        private void txtParam_TextChanged(object sender, EventArgs e)
        {
            string Valor, CodParam;
            TextBox txt = (TextBox)sender;

            // CodParam is the text after the underscore; for example, txtParam_3 gives 3.
            CodParam = txt.ID.Split('_')[1];
            TextBox txtDesc;

            string tipo = Motor.LeerEscalar("OpcionesOrdenar", "Reporte_th", "codreporte= " + lstReportes.SelectedValue, "").ToString();
            
            // For report 232, parameter 2's lookup condition is extended with parameter 1's
            // evaluation code, or with 0 when that value is not numeric.
            if (lstReportes.SelectedValue == "232" && CodParam == "2")
            {
                TextBox txtEvaluacion = (TextBox)tbParametros.FindControl("txtParam_1");
                txt.Attributes["Condicion"] += " AND CODEVALUACION = " + (Validar.EsNumero(txtEvaluacion.Text) ? txtEvaluacion.Text : "0");
            }
              

            BuscarDescripcion bdDescripcion = new BuscarDescripcion(Motor);
            bdDescripcion.Configurar(txt.Attributes["Tabla"], txt.Attributes["CodigoCampo"], txt.Attributes["DescripcionCampo"], txt.Attributes["Condicion"]);

            Valor = txt.Text;
            // Only numeric parameters are checked; a bad number leaves the description unchanged
            // and shows a message.
            if (txt.Attributes["TipoDato"] == "N")
                if (!Validar.EsNumero(Valor))
                {
                    lblMensaje.Text = txt.Attributes["Parametro"] + " no es valido";
                    return;
                }

            txtDesc = (TextBox)tbParametros.FindControl("txtDesc_" + CodParam);
            txtDesc.Text = bdDescripcion.Valor(Valor);

            // When parameter 1 of a tipo D report gets a value, parameter 2 is cleared and its
            // search is enabled. Outside report 4102, the new filter is saved in the session and
            // replaces the not-null placeholder in the button script. Example: user 57 choosing 8
            // gives CODEMPLEADORESPONSABLE = \'57\' and CODDEPURACIONPROCESO = \'8\', with
            // apostrophes removed from the typed value.
            if(CodParam=="1" && tipo=="D")
                if(txt.Text!="")
            {
                TextBox txtValorCargo = (TextBox)tbParametros.FindControl("txtParam_2");
                txtValorCargo.Text = "";
                TextBox txtValorRetirado = (TextBox)tbParametros.FindControl("txtDesc_2");
                txtValorRetirado.Text = "";
                Button btnValorCargo = (Button)tbParametros.FindControl("btnParam_2");
                btnValorCargo.Enabled = true;
                    if(lstReportes.SelectedValue!="4102")
                    {
                        string sCondicion = "CODEMPLEADORESPONSABLE = \\'" + Session["Usuario"].ToString() + "\\' and CODDEPURACIONPROCESO = \\'" + txt.Text.Replace("'", "") + "\\'";
                        Session.Add("sCondicion", sCondicion);
                        btnValorCargo.Attributes["onclick"] = btnValorCargo.Attributes["onclick"].Replace("CODEMPLEADORESPONSABLE is not null", sCondicion);
                    }
            }
            // For report 232, a change in parameter 1 clears parameter 2. When both parameter 1
            // and its description are non-empty, parameter 2's search is opened with a filter for
            // that evaluation, grouped by employee and evaluated name; otherwise parameter 2 is
            // locked. The Replace looks for the exact CODEVALUACION = 0 text built in
            // CargarParametros.
            if (tipo == "E")
            {
                if (lstReportes.SelectedValue == "232")
                {
                    if (CodParam == "1")
                    {
                        TextBox txtValorVisitador = (TextBox)tbParametros.FindControl("txtParam_2");
                        TextBox txtValorEvaluacion = (TextBox)tbParametros.FindControl("txtDesc_2");
                        Button btnValorEvaluacion = (Button)tbParametros.FindControl("btnParam_2");
                        txtValorVisitador.Text = "";
                        txtValorEvaluacion.Text = "";

                        if (txt.Text != "" && txtDesc.Text != "")
                        {
                            btnValorEvaluacion.Enabled = true;
                            btnValorEvaluacion.Enabled = true;
                            string sCondicion = "CODEVALUACION = "+(Validar.EsNumero(txt.Text) ? txt.Text : "0")+" AND CODEVALUACIONORIGEN = 1  AND CODEMPLEADOEVALUADOR = " + Session["Usuario"] + " group by CODEMPLEADO,NOMBREEVALUADO";
                            Session.Add("sCondicion", sCondicion);

                            //---
                            txtValorVisitador.ReadOnly = false;
                            //---
                            btnValorEvaluacion.Attributes["onclick"] = btnValorEvaluacion.Attributes["onclick"].Replace("CODEMPLEADOEVALUADOR = " + Session["Usuario"] + " AND CODEVALUACIONORIGEN = 1  AND CODEVALUACION = 0 ", sCondicion);
                        }
                        else
                        {
                            txtValorVisitador.Text = "";
                            txtValorEvaluacion.Text = "";
                            txtValorVisitador.ReadOnly = true;
                            btnValorEvaluacion.Enabled = false;
                        }
                    }

                    // If no description was found for the employee in parameter 2, the entry is
                    // cleared and a message reports that the employee is not assigned to this
                    // evaluator.
                    if (CodParam == "2")
                    {
                        TextBox txtNombreVisitador = (TextBox)tbParametros.FindControl("txtDesc_2");
                        if (txtNombreVisitador.Text == "")
                        {
                            lblMensaje.Text = "El empleado " + txt.Text + " no está asignado al evaluador " + Session["Usuario"].ToString();
                            txt.Text = "";
                        }
                    }
                }
            }
        }

        #region Metodos
        /// <summary>
        /// Needs Session["Certificado"]; every database object in this control uses the Motor built
        /// here.
        /// </summary>
        private void ReportesUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
            bdReporte = new ReporteBD(Motor);
        }

        /// <summary>
        /// Rebuilds the dynamic parameter rows for the report stored in the session each time the
        /// list loads, so those rows exist again on postbacks and can receive posted values and
        /// TextChanged events. It does nothing until a report has been selected.
        /// </summary>
        private void lstReportes_Load(object sender, EventArgs e)
        {
            if (Session["CodReporte"] != null)
            {
                CargarParametros(int.Parse((string)Session["CodReporte"]));
            }

        }

        private void ddlModulo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlFormato.Visible = false;
        }

        private void ButActualizar_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only when the user is in a process, and the state of the first row checked with V is
        /// below 2, does it set ValidaReporte and redirect to the validation control; otherwise the
        /// click has no effect. Response.Redirect ends the response, and the using block disposes
        /// bdValidar on that exit.
        /// </summary>
        private void lbnRegresar_Click(object sender, EventArgs e)
        {
            using (DepuracionPlantaBD bdValidar = new DepuracionPlantaBD(Motor))
            {
                if (bdValidar.ValidarEmpleadoEnProceso(Session["Usuario"].ToString()))
                {
                    DataSet ds = bdValidar.ConsultarEmpleadoEnProceso(Session["Usuario"].ToString());
                    DataRow drEmpleado = ds.Tables[0].Rows[0];
                    int sEstado = bdValidar.ConsultarEstadoEmpleado(drEmpleado["CODDEPURACIONPROCESO"].ToString(), drEmpleado["CODDEPENDENCIA"].ToString(), drEmpleado["CODEMPLEADO"].ToString(), "V");
                    //Verificar que se pueda sacar el reporte
                    if (sEstado < 2)
                    {
                        Session["ValidaReporte"] = 1;
                        Response.Redirect("Default.aspx?IdControl=ValidacionInformacionUC");
                    }
                }
            }
        }
        #endregion
    }
}
