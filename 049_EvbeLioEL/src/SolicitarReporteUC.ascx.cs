/*
 * Lets the signed-in user pick one of the reports enabled for them, builds an input row for each
 * of its parameters, and turns the entered values into an XML report request stored as a petition.
 * On the first request, Page_Load binds the report list and can auto-generate report 4102. On
 * every postback it rebuilds the parameter table for the selected report, so the dynamic controls
 * exist again and receive their posted values before the click and TextChanged handlers read them.
 * The grid lists the user's recent petitions and offers view, pay and regenerate commands, some of
 * them tied to a payment gateway setting. Motor and bdReporte are created in Init from the session
 * certificate and are shared by every method, while Session["Usuario"] supplies the employee code
 * used to force or restrict parameters.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlTypes;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.FD.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.Rpt.Proceso;
using System.Text.RegularExpressions;


namespace EvbeLio.EL
{
    /// <summary>
    ///		Descripción breve de SolicitarReporteUC.
    /// </summary>
    public class SolicitarReporteUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Items come from the ReporteHabilitado table: the value is CodReporte and the text is the
        /// report name, and that text also becomes the prefix of a petition's duplicate-check
        /// condition.
        /// </summary>
        protected System.Web.UI.WebControls.ListBox lstReportes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Table tbParametros;

        /// <summary>
        /// Created in ReportesUC_Init from Session["Certificado"] on every request; every data and
        /// process object in this control is built on it, so nothing here can run before Init.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Report metadata access shared by CargarParametros, CambioIndex_lstReportes and
        /// EventoClick_btnAceptar; it loads parameter definitions and report type, price and weight
        /// by CodReporte.
        /// </summary>
        private EVROLIN.HG.BD.ReporteBD bdReporte;
        /// <summary>
        /// Recreated wherever it is needed and not kept between requests; EventoClick_btnAceptar
        /// reassigns it inside a using block, so it is disposed when that method finishes.
        /// </summary>
        EvbeLio.EL.Proceso.SolicitudReportePrc prcSolicitarReporte;
        private EvbeLio.FD.Proceso.PinPrc prcPin;
        /// <summary>
        /// Report type code returned by ReporteBD.TipoReporte; it picks the offered formats in
        /// CambioIndex_lstReportes and the internal ("CR"/"JR") versus batch path in
        /// EventoClick_btnAceptar. As a plain field it is empty at the start of each request until
        /// one of those methods sets it.
        /// </summary>
        string sTipo;
        protected System.Web.UI.WebControls.DropDownList ddlFormato;
        protected System.Web.UI.WebControls.CheckBox chkReemplazar;
        protected System.Web.UI.WebControls.CheckBox chkArchivoBase;
        protected System.Web.UI.WebControls.DropDownList ddlModulo;
        protected System.Web.UI.WebControls.Button ButActualizar;
        protected System.Web.UI.WebControls.LinkButton lbnRegresar;
        protected System.Web.UI.WebControls.Image imFlecha;
        protected System.Web.UI.WebControls.DataGrid dtgDatos;
        protected System.Web.UI.WebControls.TextBox txtPin;
        protected System.Web.UI.WebControls.Label lblPin;
        /// <summary>
        /// Shown only by CambioIndex_lstReportes when a paid report has gateway pricing for the
        /// entity; Reiniciar hides it again.
        /// </summary>
        protected Panel pnlInformacionPago;
        protected Label lblPrecioTotal;
        protected TextBox txtPrecioTotal;
        protected TextBox txtPrecioIva;

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
        /// event and ReportesUC_Init, which creates Motor, only runs if it is already subscribed.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Attaches the control's handlers in code, including Page_Load and ReportesUC_Init, so
        /// these subscriptions are what make those methods run at all.
        /// </summary>
        private void InitializeComponent()
        {
            lstReportes.Load += new EventHandler(lstReportes_Load);
            lstReportes.SelectedIndexChanged += new System.EventHandler(this.lstReportes_SelectedIndexChanged);
            btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            ButActualizar.Click += new System.EventHandler(ButActualizar_Click);
            lbnRegresar.Click += new System.EventHandler(lbnRegresar_Click);
            Load += new System.EventHandler(this.Page_Load);
            Init += new System.EventHandler(ReportesUC_Init);
            dtgDatos.ItemCommand += new DataGridCommandEventHandler(dgDatos_Command);
        }

        #region Eventos iniciales

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the "Buscar" startup script from BuscarJs on every request, including
            // postbacks.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            lblMensaje.Text = "";
            if (!Page.IsPostBack)
            {
                ddlFormato.Items.Clear();
                ddlFormato.Visible = false;
                // Loads the reports enabled for the current user; Session["Usuario"] must hold a
                // numeric employee code or decimal.Parse throws here.
                prcSolicitarReporte = new SolicitudReportePrc(Motor);
                prcSolicitarReporte.CargarReportes(decimal.Parse(Session["Usuario"].ToString()));

                lstReportes.DataSource = prcSolicitarReporte.bdSolicitarReporte.dsSolicitarReporte.ReporteHabilitado;
                lstReportes.DataValueField = "CodReporte";
                lstReportes.DataTextField = "Reporte";
                lstReportes.DataBind();

                // When the query string carries TipoProceso=D, report 4102 is taken out of the
                // list, so neither the user nor the auto path can select it on that page.
                if (Request["TipoProceso"] == "D")
                {
                    lstReportes.Items.Remove(lstReportes.Items.FindByValue("4102"));
                }
                Reiniciar();
                // Starts each fresh page with an empty shared condition; txtParam_TextChanged
                // writes this key and CargarParametros reads it while rebuilding lookup buttons.
                Session.Add("sCondicion", "");
                try
                {
                    // With Auto=S the report is chosen and requested without user input; any
                    // exception from that path is caught and only hides the return link and arrow.
                    if (Request["Auto"] == "S")
                        GenerarReporteAutomatico();
                    else
                    {
                        lbnRegresar.Visible = false;
                        imFlecha.Visible = false;
                    }
                }
                catch
                {
                    lbnRegresar.Visible = false;
                    imFlecha.Visible = false;
                }
            }
            // Rebuilding the dynamic parameter rows on postback, during Load, gives the controls
            // the same IDs as before, so their posted text and selections are restored and their
            // TextChanged events fire before the button handlers read them.
            if (Page.IsPostBack)
            {
                if (lstReportes.SelectedItem != null)
                {
                    CargarParametros(int.Parse(lstReportes.SelectedItem.Value));
                }
            }
            // Rebinds the petition grid on every request, so states changed by a just-created
            // petition or a payment check show up immediately.
            CargarPeticiones();
        }
        #endregion

        /// <summary>
        /// Runs the same steps a user would: selects 4102, applies the selection-change logic, then
        /// submits. If 4102 is not in the bound list, setting SelectedValue throws and Page_Load's
        /// catch handles it.
        /// </summary>
        public void GenerarReporteAutomatico()
        {
            lstReportes.SelectedValue = "4102";
            CambioIndex_lstReportes();
            EventoClick_btnAceptar();
        }

        /// <summary>
        /// Shows the user's petitions for module "EL" in a window from today minus N days to
        /// tomorrow, where N comes from configuration key 1142. For example, N=30 on the 15th
        /// covers the 15th of the previous month through the 16th. With the default "0", the window
        /// is today to tomorrow.
        /// </summary>
        private void CargarPeticiones()
        {
            int ndias = int.Parse(Motor.LeerConfiguracion(1142, "0"));
            PeticionBD bdPeticion = new PeticionBD(Motor);
            bdPeticion.CargarFiltro(DateTime.Now.AddDays(-ndias).ToShortDateString(), DateTime.Now.AddDays(1).ToShortDateString(), Motor.Certificado.Entidad,"", "EL", Session["Usuario"].ToString());
            bool flag = false;
            for (int i = 0; i < bdPeticion.DataSourceFiltro.Rows.Count; i++)
            {
                // Only rows in state "A" whose description contains "pendiente" (any case) or is
                // exactly "Procesando pago" get their payment state checked, one ReportePagoPrc
                // call per petition.
                if (bdPeticion.DataSourceFiltro.Rows[i]["Estado"].Equals("A"))        //Se actualiza el estado del reporte
                {
                    string estadoDescripcion = bdPeticion.DataSourceFiltro.Rows[i]["EstadoDescripcion"].ToString();
                    using (ReportePagoPrc prcReporteP = new ReportePagoPrc(Motor))
                    {
                        //Si la peticion esta pendiente de pago o que esta procesando el pago, se valida su estado.
                        if (estadoDescripcion.ToLower().Contains("pendiente") || estadoDescripcion.Equals("Procesando pago"))
                        {
                            flag = true;
                            prcReporteP.VerificarEstadoPago(Convert.ToDecimal(bdPeticion.DataSourceFiltro.Rows[i]["CodPeticion"].ToString()));
                        }
                    }
                }
            }
            // The second query runs only when at least one payment was checked, because
            // VerificarEstadoPago can change the stored states the grid must show.
            if (flag)
            {
                bdPeticion.CargarFiltro(DateTime.Now.AddDays(-ndias).ToShortDateString(), DateTime.Now.AddDays(1).ToShortDateString(), Motor.Certificado.Entidad,"", "EL", Session["Usuario"].ToString());   //Se cargan nuevamente los reportes con los nuevos estados.
            }

            dtgDatos.DataSource = bdPeticion.DataSourceFiltro.DefaultView;
            dtgDatos.DataBind();
        }

        /// <summary>
        /// Applies a new report selection. It clears the previous parameters and formats, reads the
        /// report type, rebuilds the parameter rows, and sets up the pin or gateway price display
        /// for paid reports. It then toggles the return link, stores the code in
        /// Session["CodReporte"] and fills the format list for the type.
        /// </summary>
        public void CambioIndex_lstReportes()
        {
            Reiniciar();
            ddlFormato.Items.Clear();
            // TipoReporte is called here with only the code; EventoClick_btnAceptar calls an
            // overload with "S" and uses that result to decide how the request runs.
            sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue));          
            prcSolicitarReporte = new SolicitudReportePrc(Motor);
            CargarParametros(int.Parse(lstReportes.SelectedValue));

            #region Verifica Si requiere pago
            if (prcSolicitarReporte.RequierePago(decimal.Parse(lstReportes.SelectedValue)))
            {
                // Configuration key 6103 equal to "S" selects gateway payment with a shown price;
                // any other value falls back to asking for a pin.
                bool pasarela = Motor.LeerConfiguracion(6103, "N").Equals("S");
                if (pasarela)
                {
                    using (PasarelaPagoPrc prcPasarelaPago = new PasarelaPagoPrc(Motor))
                    {
                        decimal precio = 0, iva = 0;
                        PasarelaPagoDs.PASARELAPAGO_THRow modelo = prcPasarelaPago.CrearModelo();
                        modelo.CODCONEXION = Motor.Certificado.Entidad;
                        modelo = prcPasarelaPago.Seleccionar(modelo);
                        // The price panel appears only when a gateway record exists for the
                        // certificate's entity; otherwise the panel stays hidden, as Reiniciar
                        // left it.
                        if (modelo != null)
                        {
                            // This local ReporteBD hides the bdReporte field within the block and
                            // is disposed right after the price is read.
                            using (ReporteBD bdReporte = new ReporteBD(Motor))
                            {
                                precio = bdReporte.CargarPrecio(Convert.ToInt32(lstReportes.SelectedValue));
                            }
                            // The tax is derived from the gateway's IVA percentage. For example,
                            // price 10000 with IVA 19 gives iva 1900 and a shown total of 11900.
                            // With IVA 0, the label drops "IVA incluido".
                            iva = precio * (modelo.IVA / 100);
                            precio = precio + iva;
                            txtPrecioTotal.Text = precio.ToString();
                            txtPrecioIva.Text = iva.ToString();
                            if (iva > 0)
                                lblPrecioTotal.Text = "Valor total (IVA incluido)";
                            else
                                lblPrecioTotal.Text = "Valor total";
                            pnlInformacionPago.Visible = true;
                        }
                    }
                }
                else
                {
                    lblPin.Visible = true;
                    txtPin.Visible = true;
                }
                // The pin box is emptied on every selection of a paid report, so a pin typed for
                // one report is never carried over to another.
                txtPin.Text = "";
            }
            else
            {
                lblPin.Visible = false;
                txtPin.Visible = false;
                txtPin.Text = "";
            }
            #endregion


            // The return link and arrow show only for reports that VerificarReporteValidacion
            // accepts; lbnRegresar_Click uses them to go back to the validation screen.
            if (!prcSolicitarReporte.VerificarReporteValidacion(decimal.Parse(lstReportes.SelectedValue)))
            {
                lbnRegresar.Visible = false;
                imFlecha.Visible = false;
            }
            else
            {
                lbnRegresar.Visible = true;
                imFlecha.Visible = true;
            }

            Session["CodReporte"] = lstReportes.SelectedValue;
            // Fills the format list per type: "CR" offers four formats and hides both checkboxes,
            // "JR" offers PDF, "AP3" offers Excel, and "AP1"/"AP5" hide the list. Any other type
            // leaves the list empty with its visibility unchanged. The format actually sent is
            // chosen later in EventoClick_btnAceptar from the type alone.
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
                    ddlFormato.Visible = true;
                    ddlFormato.Items.Add(new ListItem("PDF", "PDF"));
                    break;
                case "AP1":
                    ddlFormato.Visible = false;
                    chkArchivoBase.Visible = false;
                    break;
                case "AP5":
                    ddlFormato.Visible = false;
                    break;
                case "AP3":
                    ddlFormato.Visible = true;
                    ddlFormato.Items.Add(new ListItem("Excel", "XLS"));
                    break;
            }
            btnAceptar.Enabled = true;
        }

        #region Eventos de formulario
        private void lstReportes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CambioIndex_lstReportes();
        }

        /// <summary>
        /// Rebuilds tbParametros from the report's parameter-entry rows. Each shown row gets a
        /// label cell and a control chosen by ControlVisual: "txt" gives a text box, "ddl" a
        /// drop-down, and "btn" a code box, a "..." lookup button and a description box. Control
        /// IDs are prefix_CodParametro, which EventoClick_btnAceptar and txtParam_TextChanged split
        /// on '_' to find the parameter. The report-level option sDepuracionP ("V", "T", "E" or
        /// "D") and specific report codes decide which fields are forced to the current user and
        /// which SQL conditions limit lookups.
        /// </summary>
        private void CargarParametros(int CodReporte)
        {
            // Reads the OpcionesOrdenar column of Reporte_th for the selected report; the code
            // below treats "V"/"T" as forcing parameter 1 to the user, "E" as the evaluator rules
            // and "D" as the responsible-person rules.
            string sDepuracionP = Motor.LeerEscalar("OpcionesOrdenar", "Reporte_th", "codreporte= " + lstReportes.SelectedValue, "").ToString(); 
            tbParametros.Rows.Clear();
            TableRow tr;
            TableCell tc;
            TextBox txtParametro = null;
            TextBox txtDescripcion = null;
            DropDownList ddlParametro;
            Button btnParametro = null;
            LsSel lsSel = new LsSel(Motor);
            ReporteDs.ParametroEntradaDataTable dtParametro;
            string sCondicion = "";
            string sValor = "";
            BuscarDescripcion bdBuscarDescripcion = new BuscarDescripcion(Motor);

            bdReporte.CargarParametrosEntrada(CodReporte);
            dtParametro = (ReporteDs.ParametroEntradaDataTable)bdReporte.DataSourceParametroEntrada;

            // Rows are handled in table order, and each row is added to tbParametros before the
            // next one is built, so a later parameter can find an earlier one's text box with
            // FindControl.
            foreach (ReporteDs.ParametroEntradaRow row in dtParametro.Rows)
            {
                sCondicion = "";
                if (!row.IsCondicionNull())
                {
                    sCondicion = row.Condicion;                 
                    // Replaces the ${CODEMPLEADO} placeholder, in any letter case, with the user's
                    // code. For example, a condition "CODEMPLEADO = ${codempleado}" becomes
                    // "CODEMPLEADO = 123" for user 123.
                    sCondicion = Regex.Replace(sCondicion, @"\$\{CODEMPLEADO\}", Session["Usuario"].ToString(), RegexOptions.IgnoreCase);
                }

                // Parameters listed in configuration key 6410 get no row at all unless key 6411
                // enables them; see MostrarParametro.
                if (MostrarParametro(row["Parametro"].ToString()))
                {

                    tr = new TableRow();
                    tc = new TableCell();
                    tc.Text = row["Parametro"].ToString();
                    tr.Cells.Add(tc);

                    tc = new TableCell();
                    tr.Cells.Add(tc);
                    switch (row["ControlVisual"].ToString())
                    {
                        case "txt":
                            txtParametro = new TextBox();
                            //Declaramos los atributos del campo text para poder ser usado en el RecursoUB.js.
                            txtParametro.ID = "txtParam_" + row["CodParametro"].ToString();
                            tc.Controls.Add(txtParametro);
                            txtParametro.Text = row["ValorXDefecto"].ToString();
                            txtParametro.Attributes.Add("TipoDato", row.TipoDato);
                            txtParametro.Attributes.Add("Parametro", row.Parametro);
                            // For report 10612, a month drop-down with the same CodParametro is
                            // added in an extra cell after the text box. Both controls are then
                            // read in EventoClick_btnAceptar, where the two values for parameter 2
                            // are joined.
                            if (lstReportes.SelectedValue == "10612")
                            {

                                DropDownList ddlAnyos = new DropDownList();
                                ddlAnyos.EnableViewState = false;
                                //Declaramos los atributos del campo select para poder ser usado en el RecursoUB.js.
                                ddlAnyos.ID = "ddlParam_" + row["CodParametro"].ToString();
                                ddlAnyos.Attributes.Add("TipoDato", row.TipoDato);
                                CargarListaAyosNominaPensionado(ddlAnyos);
                                tc = new TableCell();
                                tr.Cells.Add(tc);
                                tc.Controls.Add(ddlAnyos);
                                ddlAnyos.EnableViewState = true;
                            }
                            else if (lstReportes.SelectedValue == "12162")
                            {
                                //Se recorre el dataset de los parámetros, las que tengan el valor 1, significa que cod de empleado, 3 y 4 significan la fecha desde y hasta respectivamente.
                                //Evitar que pueda cambiar el documento en la consulta
                                if (row["CodParametro"].ToString() == "1")
                                {
                                    // Parameter 1 of report 12162 is locked to the current user's
                                    // code so the request cannot name another employee.
                                    // btnParametro here is whichever lookup button an earlier
                                    // "btn" row in this loop created, if any.
                                    txtParametro.Text = Session["Usuario"].ToString();
                                    txtParametro.ReadOnly = true;
                                    if (btnParametro != null)
                                        btnParametro.Enabled = false;
                                }
                                //Si el cod parámetro es 3 y 4, la fecha se selecciona
                                else
                                    if (row["CodParametro"].ToString() == "3" || row["CodParametro"].ToString() == "4")
                                {
                                    // Date parameters 3 and 4 get the date-picker CSS class. A
                                    // default that parses as a date becomes the value; any other
                                    // default is shown only as placeholder text, so it is not
                                    // submitted.
                                    if (string.Compare(row.TipoDato,"F",true)==0 || string.Compare(row.TipoDato, "Fecha", true) == 0)
                                    {
                                        //Poner el css del fecha
                                        txtParametro.CssClass += " hg-fecha-selector";
                                        //Si el valor por defecto es una fecha, se le asigna el control. Si no, es un texto, por lo que se muestra como placeholder
                                        if (Validar.EsFecha(row["ValorXDefecto"].ToString()))
                                            txtParametro.Text = row["ValorXDefecto"].ToString();
                                        else
                                            txtParametro.Attributes.Add("placeholder", row["ValorXDefecto"].ToString());
                                    }
                                }
                            }
                            else
                            if (lstReportes.SelectedValue == "10610" || lstReportes.SelectedValue == "10618" || lstReportes.SelectedValue == "10621")
                            {
                                //Evitar que pueda cambiar el documento en la consulta
                                if (row["CodParametro"].ToString() == "1")
                                {
                                    txtParametro.Text = Session["Usuario"].ToString();
                                    txtParametro.ReadOnly = true;
                                    if (btnParametro != null)
                                        btnParametro.Enabled = false;
                                }
                            }

                            break;
                        case "ddl":
                            // View state is off while the items are filled and switched back on at
                            // the end of the case; the same pattern is used for the month list
                            // above.
                            ddlParametro = new DropDownList();
                            ddlParametro.EnableViewState = false;
                            ddlParametro.ID = "ddlParam_" + row["CodParametro"].ToString();
                            ddlParametro.Attributes.Add("TipoDato", row.TipoDato);
                            tc.Controls.Add(ddlParametro);

                            // Reports 12162 and 10610 fill parameter 2 with the user's pension
                            // links, and 10612 fills parameter 2 with payrolls and parameter 3
                            // with links. Their other drop-downs stay empty, because those
                            // branches skip the generic loaders below.
                            if (CodReporte == 12162 || CodReporte == 10610)
                            {
                                if (row["CodParametro"].ToString() == "2")
                                {
                                    CargarListaCodNumvinculacionPensionado(ddlParametro, Session["Usuario"].ToString());
                                }
                            }
                            else if (CodReporte == 10612)
                            {
                                if (row["CodParametro"].ToString() == "2")
                                {
                                    CargarListaCodNominasPensionado(ddlParametro, Session["Usuario"].ToString());
                                }
                                else if (row["CodParametro"].ToString() == "3")
                                {
                                    CargarListaCodNumvinculacionPensionado(ddlParametro, Session["Usuario"].ToString());
                                }
                            }
                            else if (row.IsTablaNull() || row.Tabla.Trim() == "")
                            {
                                CargarCombo(ddlParametro, row.CodigoCampo, row.DescripcionCampo);
                            }
                            else
                            {
                                // With a Tabla, LsSel queries code and description from that
                                // table, filtered by the row's condition with the employee
                                // placeholder already replaced.
                                lsSel.Configurar(row.Tabla, row.CodigoCampo, row.DescripcionCampo, sCondicion, row.DescripcionCampo);
                                lsSel.CargarDatos();
                                ddlParametro.DataSource = lsSel.DataSource;
                                ddlParametro.DataTextField = lsSel.DataTextField;
                                ddlParametro.DataValueField = lsSel.DataValueField;
                                ddlParametro.DataBind();
                            }
                            ddlParametro.EnableViewState = true;
                            break;
                        case "btn":
                            txtParametro = new TextBox();
                            //Declaramos los atributos del campo text para poder ser usado en el RecursoUB.js.
                            txtParametro.ID = "txtParam_" + row["CodParametro"].ToString();
                            txtParametro.Attributes.Add("style", "width: 314px");
                            //Declaramos los atributos del campo text para poder ser usado en el RecursoUB.js.
                            txtParametro.ID = "txtParam_" + row["CodParametro"].ToString();
                            txtParametro.Attributes.Add("style", "width: 314px");
                            tc.Controls.Add(txtParametro);
                            // For reports whose option is "V" or "T", parameter 1 is fixed to the
                            // user's code, and sValor keeps that raw code so the description
                            // lookup below finds the user's own name.
                            if ((sDepuracionP == "V" || sDepuracionP == "T") && row["CodParametro"].ToString() == "1")
                            {
                                txtParametro.Text = Session["Usuario"].ToString();
                                txtParametro.ReadOnly = true;
                                sValor = Session["Usuario"].ToString();
                            }
                            else
                            {
                                txtParametro.Text = row["ValorXDefecto"].ToString();
                                txtParametro.ReadOnly = false;
                                sValor = "";
                            }
                            btnParametro = new Button();
                            //Declaramos los atributos del campo button para poder ser usado en el RecursoUB.js.
                            btnParametro.ID = "btnParam_" + row["CodParametro"].ToString();
                            tc.Controls.Add(btnParametro);
                            btnParametro.Text = "...";
                            btnParametro.Width = 25;

                            //Si está activado el permiso de evaluador, se realizan unos cambios manuales dependiendo del reporte.
                            if (sDepuracionP == "E")
                            {
                                if (lstReportes.SelectedValue == "232" || lstReportes.SelectedValue == "10263" || lstReportes.SelectedValue == "10373" || lstReportes.SelectedValue == "10374")
                                {

                                    if (row["CodParametro"].ToString() == "1")
                                    {
                                        txtParametro.Enabled = true;
                                        btnParametro.Enabled = true;
                                        // The state "A" filter and configuration key 1106,
                                        // compared with esversionanterior, narrow the evaluation
                                        // list; the user's code is inserted directly into the SQL
                                        // text.
                                        sCondicion = " ESTADO = 'A'  and exists (select 'X' from evaluacionempleado2_ted ee where ee.codevaluacion = evaluacion_ted.codevaluacion and (CASE WHEN ee.codempleadoevaluador IS NOT NULL THEN ee.codempleadoevaluador ELSE ee.codempleadojefeinmediato end) = " + Session["Usuario"].ToString() + " and evaluacion_ted.esversionanterior='" + Motor.LeerConfiguracion(1106, "N") + "')";
                                        if (lstReportes.SelectedValue == "10373")
                                        {
                                            sCondicion = " CODEVALUACIONTIPO = 5  AND CODEVALUACIONCLASE = 2  AND EXISTS(SELECT 'X' FROM EVALUACIONEMPLEADO2_TED EE WHERE ESTADO != 'A' AND EE.CODEVALUACION = EVALUACION_TED.CODEVALUACION AND (CASE WHEN EE.CODEMPLEADOEVALUADOR IS NOT NULL THEN EE.CODEMPLEADOEVALUADOR ELSE EE.CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " ) ";
                                        }
                                        if (lstReportes.SelectedValue == "10374")
                                        {
                                            sCondicion = " CODEVALUACIONTIPO = 5  AND CODEVALUACIONCLASE = 2  AND EXISTS(SELECT 'X' FROM EVALUACIONEMPLEADO2_TED EE WHERE ESTADO != 'A' AND EE.CODEVALUACION = EVALUACION_TED.CODEVALUACION AND CODEMPLEADO = " + Session["Usuario"].ToString() + " ) ";
                                        }
                                    }
                                    if (row["CodParametro"].ToString() == "2")
                                    {
                                        // Finds parameter 1's text box, already added because rows
                                        // are inserted in order; it is null if parameter 1 was not
                                        // shown or came after this row.
                                        TextBox txtform = (TextBox)tbParametros.FindControl("txtParam_1");
                                        // Users that BuscarDescripcion.Evaluador accepts may pick
                                        // an employee, filtered to those they evaluate. Anyone
                                        // else has parameter 2 fixed to their own code with the
                                        // lookup disabled. For 10374, even an evaluator is fixed
                                        // to their own code.
                                        if (bdBuscarDescripcion.Evaluador(Session["Usuario"]))
                                        {
                                            txtParametro.ReadOnly = false;
                                            btnParametro.Enabled = true;
                                            if (lstReportes.SelectedValue == "232")
                                                sCondicion = "(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACIONORIGEN = 1 ";
                                            txtParametro.ReadOnly = false;
                                            btnParametro.Enabled = true;
                                            if (lstReportes.SelectedValue == "232")
                                                sCondicion = "(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACIONORIGEN = 1 ";
                                            if (lstReportes.SelectedValue == "10373")
                                                sCondicion = "(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACIONORIGEN = 1 ";
                                            if (lstReportes.SelectedValue == "10374")
                                            { 
                                                sValor = Session["Usuario"].ToString();
                                                txtParametro.Text = Session["Usuario"].ToString();
                                                txtParametro.ReadOnly = true;
                                                btnParametro.Enabled = false;
                                            }
                                        }
                                        else
                                        {
                                            txtParametro.Text = Session["Usuario"].ToString();
                                            txtParametro.ReadOnly = true;
                                            btnParametro.Enabled = false;

                                        }
                                        // Report 232 also restricts employees to the evaluation in
                                        // parameter 1: text "15" appends " AND CODEVALUACION = 15
                                        // ", while a non-numeric text or missing box gives
                                        // CODEVALUACION = 0, which matches no chosen evaluation.
                                        if (lstReportes.SelectedValue == "232")
                                        {
                                            if (txtform != null)
                                                sCondicion += " AND CODEVALUACION = " + (Validar.EsNumero(txtform.Text) ? txtform.Text : "0") + " ";
                                            else
                                                sCondicion += " AND CODEVALUACION = 0";
                                        }
                                    }

                                }
                                else    //If del of reportes de autoevaluacion
                                    if (lstReportes.SelectedValue == "10421" || lstReportes.SelectedValue == "10424" || lstReportes.SelectedValue == "10427" || lstReportes.SelectedValue == "10420" || lstReportes.SelectedValue == "10423" || lstReportes.SelectedValue == "10426")
                                    {
                                        // For the self-evaluation reports, a non-evaluator's
                                        // EMPLEADO parameter (matched ignoring case) is fixed to
                                        // their own code. An evaluator's lookup is limited to rows
                                        // where CODEVALUADOR is the user.
                                        prcSolicitarReporte = new SolicitudReportePrc(Motor);
                                        bool esEvaluador = prcSolicitarReporte.EsEvaluador(Convert.ToDecimal(Session["Usuario"]));
                                        if (string.Compare(row["Parametro"].ToString(), "EMPLEADO", true) == 0 && !esEvaluador)
                                        {
                                            txtParametro.Text = Session["Usuario"].ToString();
                                            txtParametro.ReadOnly = true;
                                            sValor = Session["Usuario"].ToString();
                                            btnParametro.Enabled = false;
                                        }
                                        else
                                        {
                                            if ( esEvaluador && string.Compare(row["Parametro"].ToString(), "EMPLEADO", true) == 0)
                                                sCondicion = " CODEVALUADOR = " + Session["Usuario"].ToString();
                                        }
                                    }
                            }
                            else if (lstReportes.SelectedValue == "12162" || lstReportes.SelectedValue == "10610" || lstReportes.SelectedValue == "10618" || lstReportes.SelectedValue == "10621")
                            {
                                if (row["CodParametro"].ToString() == "1")
                                {
                                    txtParametro.Text = Session["Usuario"].ToString();
                                    txtParametro.ReadOnly = true;
                                    btnParametro.Enabled = false;
                                }
                            }
                            else if (lstReportes.SelectedValue == "10612")
                            {
                                if (row["CodParametro"].ToString() == "1")
                                {
                                    txtParametro.Text = Session["Usuario"].ToString();
                                    txtParametro.ReadOnly = true;
                                    btnParametro.Enabled = false;
                                }
                            }
                            else
                            { 
                                btnParametro.Enabled = false; 
                            }
                            //Fin permiso evaluador

                            txtParametro.AutoPostBack = true;
                            txtParametro.Attributes.Add("Tabla", row.Tabla);
                            txtParametro.Attributes.Add("CodigoCampo", row.CodigoCampo);
                            txtParametro.Attributes.Add("DescripcionCampo", row.DescripcionCampo);
                            // The condition is captured here, before the resets below, so the
                            // attribute read by txtParam_TextChanged can differ from the
                            // sCondicion used later for the description and the button script.
                            txtParametro.Attributes.Add("Condicion", sCondicion);
                            txtParametro.Attributes.Add("TipoDato", row.TipoDato);
                            txtParametro.Attributes.Add("Parametro", row.Parametro);
                            txtParametro.TextChanged += new EventHandler(txtParam_TextChanged);
                            // Outside modes "D" and "E", the condition and the shared session
                            // condition are cleared, so lookups for these reports are unfiltered
                            // unless a later branch sets one.
                            if (sDepuracionP != "D" && sDepuracionP != "E")
                            {
                                sCondicion = "";
                                Session["sCondicion"] = "";
                            }
                            // For non-DEPURACIONPROCESO parameters outside mode "E", a condition
                            // saved by txtParam_TextChanged wins, with its backslashes removed:
                            // "CODEMPLEADORESPONSABLE = \'7\'" becomes "CODEMPLEADORESPONSABLE =
                            // '7'". Otherwise, mode "D" on reports other than 4102 uses the "is
                            // not null" placeholder that txtParam_TextChanged later swaps in the
                            // button script. The DEPURACIONPROCESO parameter itself, in mode "D",
                            // is limited to processes the user is responsible for.
                            if ((row["Parametro"].ToString().ToUpper().IndexOf("DEPURACIONPROCESO") == -1) && sDepuracionP != "E")
                            {
                                if (Session["sCondicion"].ToString() != "")
                                    sCondicion = Session["sCondicion"].ToString().Replace(@"\","");
                                else
                                {
                                    if (Request["TipoProceso"] == "V" || Request["TipoProceso"] == "G")
                                    {
                                        sCondicion = "";
                                    }
                                    else
                                    {
                                        if (lstReportes.SelectedValue != "4102" && sDepuracionP == "D")
                                        {
                                            sCondicion = "CODEMPLEADORESPONSABLE is not null";
                                        }
                                        else
                                            sCondicion = "";
                                    }
                                }
                            }
                            else
                            {
                                if (sDepuracionP == "D")
                                    sCondicion = "CODEMPLEADORESPONSABLE = '" + Session["Usuario"].ToString() + "'";
                            }
                            tc = new TableCell();
                            tr.Cells.Add(tc);
                            // For the pension reports, parameter 1's description shows the user's
                            // full name and stays editable; for other reports, and other
                            // parameters of the pension reports, the description box is filled
                            // only by the table lookup below.
                            txtDescripcion = new TextBox();

                            if (lstReportes.SelectedValue == "12162" || lstReportes.SelectedValue == "10610" || lstReportes.SelectedValue == "10618" || lstReportes.SelectedValue == "10621")
                            {

                                if (row["CodParametro"].ToString() == "1")
                                {
                                    txtDescripcion.Text = ComprobanteNominaDatosPensionado(Session["Usuario"].ToString());
                                    txtDescripcion.ReadOnly = false;
                                }
                            }
                            else if (lstReportes.SelectedValue == "10612")
                            {
                                if (row["CodParametro"].ToString() == "1")
                                {
                                    txtDescripcion.Text = ComprobanteNominaDatosPensionado(Session["Usuario"].ToString());
                                    txtDescripcion.ReadOnly = false;
                                }
                            }
                            else
                            {
                                txtDescripcion.ReadOnly = true;
                            }
                            txtDescripcion.ID = "txtDesc_" + row["CodParametro"].ToString();
                            tc.Controls.Add(txtDescripcion);
                            txtDescripcion.Width = 400;
                            // The description is looked up only when the row names a Tabla. A
                            // value forced from the session is used as is; otherwise the default
                            // value is formatted as a SQL number when TipoDato is "N" and as a SQL
                            // string otherwise.
                            if (!row.IsTablaNull() && !(row.Tabla.Trim() == ""))
                            {
                                bdBuscarDescripcion.Configurar(row.Tabla, row.CodigoCampo, row.DescripcionCampo, sCondicion);
                                if (sValor == "")
                                {
                                    if (row.TipoDato == "N")
                                        sValor = Motor.Sql.Numero(row.ValorXDefecto);
                                    else
                                        sValor = Motor.Sql.Cadena(row.ValorXDefecto);
                                }


                                if (lstReportes.SelectedValue == "10612")
                                {
                                    if (row["CodParametro"].ToString() == "1")
                                    {
                                        txtDescripcion.Text = ComprobanteNominaDatosPensionado(Session["Usuario"].ToString());
                                        txtDescripcion.ReadOnly = false;
                                    }
                                }
                                else if (lstReportes.SelectedValue == "12162" || lstReportes.SelectedValue == "10610" || lstReportes.SelectedValue == "10618" || lstReportes.SelectedValue == "10621")
                                {
                                    if (row["CodParametro"].ToString() == "1")
                                    {
                                        txtDescripcion.Text = ComprobanteNominaDatosPensionado(Session["Usuario"].ToString());
                                        txtDescripcion.ReadOnly = false;
                                    }
                                }
                                else
                                {
                                    txtDescripcion.Text = bdBuscarDescripcion.Valor(sValor);
                                }
                            }
                            break;
                    }
                    // The row joins the table before the onclick script is built, so the ClientIDs
                    // of the code and description boxes are resolved with the controls in place.
                    // For 10373 and 10374, the lookup selects DISTINCT codes.
                    tbParametros.Rows.Add(tr);
                    if (row["ControlVisual"].ToString() == "btn")
                    {
                        btnParametro.Attributes.Add("onclick",
                            EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(row.Tabla, ((lstReportes.SelectedValue == "10373" || lstReportes.SelectedValue == "10374") ? "DISTINCT " + row.CodigoCampo : row.CodigoCampo), row.DescripcionCampo, sCondicion,
                                txtParametro.ClientID, txtDescripcion.ClientID));
                    }
                }
            }
        }

        /// <summary>
        /// Envía el código del empleado.
        /// Nombre: ComprobanteNominaDatosPensionado
        /// Fecha: Diciembre 10 de 2015
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        private string ComprobanteNominaDatosPensionado(string codEmpleado)
        {
            // Returns the employee's full name; it fills the description next to parameter 1 of
            // the pension reports.
            EmpleadoPrc objEmpleadoPrc = new EmpleadoPrc(Motor);
            return objEmpleadoPrc.ObtenerNombreCompletoEmpleado(codEmpleado);
        }

        /// <summary>
        /// Cargar Lista de beneficiarios de un pensionado.
        /// Nombre: CargarBeneficiarioPensionados
        /// Fecha: Diciembre 10 de 2015
        /// </summary>
        /// <param name="codEmpleado"></param>
        private void CargarBeneficiarioPensionados(DropDownList ddl, string codEmpleado)
        {
            // Fills the list with the pensioner's beneficiaries (name as text, NumBeneficiario as
            // value); an empty result leaves a single "Sin Beneficiario" item with value "0".
            EmpleadoPrc prcEmpleado = new EmpleadoPrc(Motor);
            ddl.Items.Clear();
            ListItem item;
            int i = 0;
            foreach (PensionadoBeneficiarioList objBeneficiario in prcEmpleado.CargarBeneficiarioPensionados(codEmpleado))
            {
                item = new ListItem(objBeneficiario.NombreCompleto, objBeneficiario.NumBeneficiario);
                ddl.Items.Add(item);
                i++;
            }
            if (i == 0)
            {
                item = new ListItem("Sin Beneficiario", "0");
                ddl.Items.Add(item);
            }
        }

        /// <summary>
        /// Cargar codnominas de un pensionado
        /// Nombre: CargarListaCodNominasPensionado
        /// Fecha: Diciembre 21 de 2015
        /// </summary>
        /// <param name="codEmpleado"></param>
        private void CargarListaCodNominasPensionado(DropDownList ddl, string codEmpleado)
        {
            // Fills the list with the pensioner's payrolls (DESCRIPCION as text, CODNOMINA as
            // value); with none, a single "Sin Nominas" item with value "0" is added, so the
            // drop-down always has a selection to submit.
            EmpleadoPrc prcEmpleado = new EmpleadoPrc(Motor);
            ddl.Items.Clear();
            ListItem item;
            int i = 0;
            foreach (PensionadoNomina objNomina in prcEmpleado.CargarListaCodNominasPensionado(codEmpleado))
            {
                item = new ListItem(objNomina.DESCRIPCION, objNomina.CODNOMINA.ToString());
                ddl.Items.Add(item);
                i++;
            }
            if (i == 0)
            {
                item = new ListItem("Sin Nominas", "0");
                ddl.Items.Add(item);
            }
        }

        /// <summary>
        /// Cargar anyos de un pensionado
        /// Nombre: CargarListaAyosNominaPensionado
        /// Fecha: Diciembre 21 de 2015
        /// </summary>
        /// <param name="ddl"></param>
        private void CargarListaAyosNominaPensionado(DropDownList ddl)
        {
           
            // Adds twelve fixed items, the month names with values "1" to "12"; for report 10612
            // EventoClick_btnAceptar pads single-digit values to two digits through
            // ValorCodNomina.
            ddl.Items.Clear();
            ListItem item;
            List<KeyValuePair<string, string>> lstMesesAnyos = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("Enero", "1"),
                new KeyValuePair<string, string>("Febrero", "2"),
                new KeyValuePair<string, string>("Marzo", "3"),
                new KeyValuePair<string, string>("Abril", "4"),
                new KeyValuePair<string, string>("Mayo", "5"),
                new KeyValuePair<string, string>("Junio", "6"),
                new KeyValuePair<string, string>("Julio", "7"),
                new KeyValuePair<string, string>("Agosto", "8"),
                new KeyValuePair<string, string>("Septiembre", "9"),
                new KeyValuePair<string, string>("Octubre", "10"),
                new KeyValuePair<string, string>("Noviembre", "11"),
                new KeyValuePair<string, string>("Diciembre", "12")
            };

            foreach (KeyValuePair<string, string> mesAnyo in lstMesesAnyos)
            {
                item = new ListItem(mesAnyo.Key, mesAnyo.Value);
                ddl.Items.Add(item);
            }
 
        }



        /// <summary>
        /// Cargar codnumvinculacion de un pensionado
        /// Nombre: CargarListaCodNumVinculacion
        /// Fecha: Diciembre 21 de 2015
        /// </summary>
        /// <param name="codEmpleado"></param>
        private void CargarListaCodNumvinculacionPensionado(DropDownList ddl, string codEmpleado)
        {
            // Fills the list with the pensioner's links (PENSIONTIPO as text, NUMVINCULACION as
            // value); with none, a single "Sin numvinculacion" item with value "0" is added.
            EmpleadoPrc prcEmpleado = new EmpleadoPrc(Motor);
            ddl.Items.Clear();
            ListItem item;
            int i = 0;
            foreach (PensionadoNumVinculacion objVinculacion in prcEmpleado.CargarListaCodNumvinculacionPensionado(codEmpleado))
            {
                item = new ListItem(objVinculacion.PENSIONTIPO, Convert.ToString(objVinculacion.NUMVINCULACION));
                ddl.Items.Add(item);
                i++;
            }
            if (i == 0)
            {
                item = new ListItem("Sin numvinculacion", "0");
                ddl.Items.Add(item);
            }
        }

        private void CargarCombo(DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            int i;
            ListItem li;
            // Pairs the two pipe-separated lists by position, stops at the shorter one and skips
            // blank descriptions. For example, codes "1|2|3" with descriptions "Sí|No|" yield two
            // items, and code 3 is dropped.
            string[] codigos = CodigoLista.Split('|');
            string[] descripciones = DescripcionLista.Split('|');
            for (i = 0; i <= codigos.GetUpperBound(0) && i < descripciones.Length; i++)
            {
                if (descripciones[i].Trim() != "")
                {
                    li = new ListItem(descripciones[i], codigos[i]);
                    ddl.Items.Add(li);
                }
            }
        }

        /// <summary>
        /// Collects the values from the rebuilt parameter controls, validates and converts them,
        /// and writes them as &lt;Param&gt; elements. It builds a condition string that identifies
        /// the petition for duplicate checks, rejects duplicates, and handles payment by gateway or
        /// pin. It then inserts the petition and, for types other than "CR"/"JR", hands the XML to
        /// ReportePrc.
        /// </summary>
        public void EventoClick_btnAceptar()
        {
            string condicion = "";
            string sValor, sValorDesc, sTipoDato, sCodParam;
            string sParametros = "";
            TextBox txtParametro;
            DropDownList ddlParametro;
            TableRow tr;
            TableCell tc;
            string TipoDato = "C";
            int sParam;
            int contadorValoresBD = 0;
            string sValorBDAnterior = "";
            string sValorBDActual = "";

            string CodReporte = lstReportes.SelectedValue;

            bdReporte.CargarParametros(int.Parse(lstReportes.SelectedValue));
            ReporteDs.ParametroDataTable dtParametros = (ReporteDs.ParametroDataTable)bdReporte.DataSourceParametro;
            string sDepuracionP = Motor.LeerEscalar("OpcionesOrdenar", "Reporte_th", "codreporte= " + lstReportes.SelectedValue, "").ToString();
            lblMensaje.Text = "";
            foreach (Control co1 in tbParametros.Controls)
            {
                tr = (TableRow)co1;
                foreach (Control co2 in tr.Controls)
                {
                    tc = (TableCell)co2;
                    foreach (Control co3 in tc.Controls)
                    {
                        // Only controls with an underscore in their ID are considered, and only
                        // the "txtParam" and "ddlParam" prefixes yield a value; description boxes
                        // and lookup buttons leave sValor empty and are skipped.
                        if (co3.ID.IndexOf('_') >= 0)
                        {
                            sValorDesc = co3.ID.Split('_')[0];
                            sCodParam = co3.ID.Split('_')[1];
                            sValor = "";
                            if (sValorDesc == "txtParam")
                            {
                                txtParametro = (TextBox)co3;
                                // TipoDato "N" values must be numeric and "F" values must be
                                // dates. They are converted to the neutral form before
                                // serialising, and the first invalid value stops the whole request
                                // with a message.
                                TipoDato = txtParametro.Attributes["TipoDato"].ToString();
                                sValor = txtParametro.Text;
                                if (txtParametro.Attributes["TipoDato"] == "N")
                                {
                                    if (!Validar.EsNumero(txtParametro.Text))
                                    {
                                        lblMensaje.Text = txtParametro.Attributes["Parametro"] + " no es valido";
                                        return;
                                    }
                                    sValor = Convertir.NumeroLocalANeutral(txtParametro.Text);
                                }
                                if (txtParametro.Attributes["TipoDato"] == "F")
                                {
                                    if (!Validar.EsFecha(txtParametro.Text))
                                    {
                                        lblMensaje.Text = txtParametro.Attributes["Parametro"] + " no es valido";
                                        return;
                                    }
                                    sValor = Convertir.FechaLocalANeutral(txtParametro.Text);
                                }

                            }
                            else if (sValorDesc == "ddlParam")
                            {
                                ddlParametro = (DropDownList)co3;
                                TipoDato = ddlParametro.Attributes["TipoDato"].ToString();
                                sValor = ddlParametro.SelectedValue;
                            }
                            // Empty values are left out of the XML and the condition, so an unset
                            // optional parameter simply does not appear in the request.
                            if (sValor != "")
                            {
                                //seguridad que guarda el codigo del empleado para no puedan consultar los reportes de otras personas
                                //(el evaluador (E) y el responsable de la depuracion (D) eligen los empleados que tienen asignados)
                                if (string.Compare(dtParametros.FindByCodParametro(decimal.Parse(sCodParam)).NombreInterno, "CodEmpleado", true) == 0 && sDepuracionP != "E" && sDepuracionP != "D")
                                {
                                    if (sValor != Session["Usuario"].ToString())
                                        throw new ApplicationException("Empleado NO valido");
                                }

                                sTipoDato = "";
                                // Bit 16 of the parameter's Parametros flags appends "%" to the
                                // value sent: "ANA" is sent as "ANA%", and 17 or 48 set it while 8
                                // does not.
                                sParam = Convert.ToInt32(dtParametros.FindByCodParametro(decimal.Parse(sCodParam)).Parametros);
                                if ((((int)sParam) & 16) == 16)
                                    sTipoDato = "%";
                                // For report 10612, the first non-empty value for parameter 2 is
                                // held back, and the second is appended after ValorCodNomina pads
                                // it. For example, text "2015" then month "3" become "201503",
                                // emitted once with the second control's flag suffix. Values after
                                // the second one are dropped.
                                if (CodReporte == "10612" && sCodParam == "2")
                                {
                                    contadorValoresBD++;
                                    if (contadorValoresBD == 1)
                                    {
                                        sValorBDAnterior = sValor;
                                        sValorBDActual = sTipoDato;
                                    }
                                    else if (contadorValoresBD == 2)
                                    {
                                        sValorBDAnterior = sValorBDAnterior + ValorCodNomina(sValor);
                                        sValor = sValorBDAnterior;

                                        // SecurityElement.Escape turns XML special characters in
                                        // the value into entities, so a value such as "A&B" cannot
                                        // break the request document.
                                        sParametros = sParametros + String.Format(@"<Param><Cod>{0}</Cod><Valor>{1}</Valor><TipoDato>{2}</TipoDato></Param>", sCodParam, System.Security.SecurityElement.Escape(sValor + sTipoDato), TipoDato);
                                        condicion = condicion + sValor + ",";
                                    }
                                }
                                else
                                {
                                    sParametros = sParametros + String.Format(@"<Param><Cod>{0}</Cod><Valor>{1}</Valor><TipoDato>{2}</TipoDato></Param>", sCodParam, System.Security.SecurityElement.Escape(sValor + sTipoDato), TipoDato);
                                    condicion = condicion + sValor + ",";
                                }
                            }
                        }
                    }
                }
            }

            // The condition is the report name followed by the values in table order, each with a
            // trailing comma. For example, "Certificado(123,201503,)" for two values. Two requests
            // with equal text are treated as the same petition.
            condicion = lstReportes.SelectedItem.Text + "(" + condicion + ")";

            PeticionBD bdPeticion = new PeticionBD(Motor);
            // A petition with the same condition still in state "I" or "P" blocks a new one.
            if (bdPeticion.Existe(condicion, "I") || bdPeticion.Existe(condicion, "P"))
            {
                lblMensaje.Text = "Ya existe una peticion igual esperando a ser procesada";
                return;
            }

            decimal id;
            // The report code written into the XML comes from VerificarCodReporte for this report
            // and user, so it can differ from the list value used everywhere else.
            using (UtilReporteBD bdUtil = new UtilReporteBD(Motor))
            {
                //21-05-2015 :: Se ajusta trayendo el código del reporte que se genero desde la configuración de certificado del reporte.
                // Invoca el procedimiento para que trae el código del reporte.
                id = bdUtil.VerificarCodReporte(decimal.Parse(lstReportes.SelectedValue), decimal.Parse(Session["Usuario"].ToString()));
            }
            sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue), "S");
            //Al momento que el reporte sea Excel se mostrara el reporte en Excel
            string sFormato = sTipo.Equals("AP3") ? "XLSX" : "PDF";
            string sXML = @"<?xml version='1.0' encoding='ISO-8859-1' ?>
             <PeticionReporte>" +
                    String.Format(@"<CodReporte>{0}</CodReporte>", id) +
                    String.Format(@"<Formato>{0}</Formato>", sFormato) + @"<Params>" +
                    sParametros + "</Params></PeticionReporte>";

            // The report's weight and configuration key 119 ("S" runs it immediately) are passed
            // on when the petition is stored and processed.
            decimal dPeso = bdReporte.Peso(int.Parse(lstReportes.SelectedValue));
            bool bEjecutaInmediato = false;
            string ok = "P";
            bEjecutaInmediato = Motor.LeerConfiguracion(119, "N") == "S";
            if (sTipo == "CR" || sTipo == "JR")
                ok = "I"; //Proceso Interno
            else
                ok = "P"; //Proceso Batch


            #region Reportes del SGI
            string sPkProceso = string.Empty;

            //Insercion peticion y ejecucion proceso CR
            try
            {
                using (prcSolicitarReporte = new SolicitudReportePrc(Motor))
                {
                    #region Verifica que si es de pago, ha sido pagado
                    // For paid reports, gateway mode stores the petition in state "A" with
                    // description "Pendiente de pago", so the grid offers the pay command. Without
                    // the gateway, an empty pin stops the request, and a pin that ValidarPin
                    // accepts is marked as used with the current time, the certificate user and
                    // this report.
                    if (prcSolicitarReporte.RequierePago(decimal.Parse(lstReportes.SelectedValue)))
                    {
                        bool pasarela = Motor.LeerConfiguracion(6103, "N").Equals("S");
                        if (pasarela)
                        {
                            ok = "A"; //Proceso en espera de pago (pendiente de pago)
                            sPkProceso = "Pendiente de pago";
                        }
                        else
                        {
                            if (txtPin.Text == "")
                            {
                                throw new ApplicationException("Se requiere Pin para generacion de este reporte");
                            }

                            using (prcPin = new PinPrc(Motor))
                            {
                                if (prcPin.ValidarPin(txtPin.Text, decimal.Parse(lstReportes.SelectedValue)))
                                {
                                    prcPin.UsarPin(txtPin.Text, DateTime.Now, decimal.Parse(Motor.Certificado.Usuario), decimal.Parse(lstReportes.SelectedValue));
                                }
                            }
                        }
                    }
                    #endregion
                    //Validar que no exista la misma petición vigente (pendiente o finalizada), en el tiempo parametrizado.
                    int ndias = int.Parse(Motor.LeerConfiguracion(1142, "0"));                    
                    // A matching active petition for this user in the last N days (configuration
                    // key 1142) rejects the request. The only exception is when gateway payment is
                    // on and the report requires payment.
                    bool validarReporte = prcSolicitarReporte.ValidarReporteActivo(condicion, DateTime.Now.AddDays(-ndias), Session["Usuario"].ToString());
                    //Validar que si es de pago y lo pueden generar aunque hubiera generado antiguamente el reporte, en ese caso lo deja generar el reporte sin validar la fecha.
                    if (validarReporte)
                    {
                        bool pasarela = Motor.LeerConfiguracion(6103, "N").Equals("S");
                        SolicitudReportePrc sol = new SolicitudReportePrc(Motor);
                        if (string.IsNullOrWhiteSpace(lstReportes.SelectedValue) || !pasarela || !sol.RequierePago(decimal.Parse(lstReportes.SelectedValue)))
                            throw new ApplicationException("Existe un reporte vigente generado con las mismas caracteristicas");
                    }
                    // The stored petition carries the condition, type, XML, state ("I", "P" or
                    // "A"), process description, weight, module "EL" and the report code from the
                    // list.
                    Int64 CodPeticion = bdPeticion.Insertar(condicion, sTipo, sXML, "ND", ok, sPkProceso, dPeso, "EL", decimal.Parse(lstReportes.SelectedValue));

                    // Only batch types are handed to ReportePrc here. Types "AP1", "PR1" and "AP3"
                    // are never run immediately, even when key 119 says so.
                    if (sTipo != "CR" && sTipo != "JR")
                    {
                        if ((sTipo == "AP1" || sTipo == "PR1" || sTipo == "AP3") && bEjecutaInmediato)
                            bEjecutaInmediato = false;

                        ReportePrc prcReporte = new ReportePrc(Motor);
                        prcReporte.ProcesarPeticion(sXML, CodPeticion, true, false, bEjecutaInmediato);
                    }
                    Session["Mensaje"] = new Mensaje("Reporte", "E", " Peticion=" + CodPeticion.ToString()); //18-12-2013

                    CargarPeticiones();

                    // This block only runs on the auto-generation path from the first page load.
                    // The return link reappears only for TipoProceso=V on a validation report when
                    // Session["EstadoEmpleado"] is 1, and it is hidden when either of the first
                    // two conditions fails.
                    if (!Page.IsPostBack)
                    {
                        if (Request["TipoProceso"] == "V" && prcSolicitarReporte.VerificarReporteValidacion(decimal.Parse(lstReportes.SelectedValue)))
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
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
            #endregion
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            EventoClick_btnAceptar();
        }
        #endregion

        /// <summary>
        /// Hides the price panel, removes every parameter row and clears the message; the pin box
        /// and format list are handled separately by the callers.
        /// </summary>
        private void Reiniciar()
        {
            pnlInformacionPago.Visible = false;
            tbParametros.Rows.Clear();
            lblMensaje.Text = "";
        }

        /// <summary>
        /// Runs when a lookup code box posts back. It reads the parameter number from the ID
        /// suffix, fills the matching txtDesc_ box through BuscarDescripcion using the box's own
        /// Tabla, field and Condicion attributes, and in modes "D" and "E" resets and re-filters
        /// parameter 2 from parameter 1.
        /// </summary>
        private void txtParam_TextChanged(object sender, System.EventArgs e)
        {
            string sValor, sValorParam;
            TextBox txtParam = (TextBox)sender;
            sValorParam = txtParam.ID.Split('_')[1];
            // Despite its name, TipoProceso holds the report's OpcionesOrdenar value, the same
            // option CargarParametros calls sDepuracionP.
            string TipoProceso = Motor.LeerEscalar("OpcionesOrdenar", "Reporte_th", "codreporte= " + lstReportes.SelectedValue, "").ToString(); 

            // For report 232, the employee lookup is limited to the evaluation in parameter 1, or
            // to 0 when that text is not numeric.
            if (lstReportes.SelectedValue == "232" && sValorParam == "2")
            {
                TextBox txtForm = (TextBox)tbParametros.FindControl("txtParam_1");
                txtParam.Attributes["Condicion"] = txtParam.Attributes["Condicion"] + " AND CODEVALUACION = " + (Validar.EsNumero(txtForm.Text) ? txtForm.Text : "0");
            }

            BuscarDescripcion bdBuscarDescripcion = new BuscarDescripcion(Motor);
            bdBuscarDescripcion.Configurar(txtParam.Attributes["Tabla"], txtParam.Attributes["CodigoCampo"], txtParam.Attributes["DescripcionCampo"], txtParam.Attributes["Condicion"]);
            sValor = txtParam.Text;
            if (txtParam.Attributes["TipoDato"] == "N")
                if (!Validar.EsNumero(sValor))
                {
                    lblMensaje.Text = txtParam.Attributes["Parametro"] + " no es valido";
                    return;
                }
            TextBox txtDescrip = (TextBox)tbParametros.FindControl("txtDesc_" + sValorParam);
            txtDescrip.Text = bdBuscarDescripcion.Valor(sValor);
            // When a filtering condition exists and the code finds no description, the code is
            // cleared, so only values allowed by the condition survive the postback.
            if (string.IsNullOrWhiteSpace(txtDescrip.Text) && txtParam.Attributes["Condicion"]!=null && !string.IsNullOrWhiteSpace(txtParam.Attributes["Condicion"].ToString()))
            {
                txtParam.Text = string.Empty;
            }
            // In mode "D", choosing parameter 1 empties parameter 2 and enables its lookup. For
            // reports other than 4102, it stores a responsible-plus-process condition in
            // Session["sCondicion"] and replaces the "is not null" placeholder in the button's
            // onclick with it.
            if (sValorParam == "1" && TipoProceso == "D")
                if (txtParam.Text != "")
                {
                    TextBox boton = (TextBox)tbParametros.FindControl("txtParam_2");
                    boton.Text = "";
                    TextBox boton2 = (TextBox)tbParametros.FindControl("txtDesc_2");
                    boton2.Text = "";
                    Button boton3 = (Button)tbParametros.FindControl("btnParam_2");
                    boton3.Enabled = true;
                    if (lstReportes.SelectedValue != "4102")
                    {
                        // Quotes are written as \' because the text goes into the onclick
                        // JavaScript; CargarParametros removes the backslashes when it reuses the
                        // session value. Single quotes are removed from the typed process code.
                        string condicion = "CODEMPLEADORESPONSABLE = \\'" + Session["Usuario"].ToString() + "\\' and CODDEPURACIONPROCESO = \\'" + txtParam.Text.Replace("'", "") + "\\'";
                        Session.Add("sCondicion", condicion);
                        boton3.Attributes["onclick"] = boton3.Attributes["onclick"].Replace("CODEMPLEADORESPONSABLE is not null", condicion);
                    }
                }
            // In mode "E", reports 232 and 10373 link parameter 2 to parameter 1. A valid
            // evaluation clears parameter 2, makes it editable, and rewrites its lookup script to
            // employees of that evaluation that the user evaluates. An empty or unknown evaluation
            // locks parameter 2 instead.
            if (TipoProceso == "E" && (lstReportes.SelectedValue == "232" || lstReportes.SelectedValue == "10373"))
            {
                if (sValorParam == "1")
                {
                    TextBox boton = (TextBox)tbParametros.FindControl("txtParam_2");
                    TextBox buttonDesc = (TextBox)tbParametros.FindControl("txtDesc_2");
                    Button Empleado = (Button)tbParametros.FindControl("btnParam_2");                    
                    boton.Text = "";
                    buttonDesc.Text = "";
                    if (txtParam.Text != "" && txtDescrip.Text != "")               
                    {
                        Empleado.Enabled = true;
                        Empleado.Enabled = true;
                        string condicion = "CODEVALUACION = " + (Validar.EsNumero(txtParam.Text) ? txtParam.Text : "0") + " AND CODEVALUACIONORIGEN = 1  AND (CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " group by CODEMPLEADO,NOMBREEVALUADO";
                        if (lstReportes.SelectedValue == "10373")
                        {
                            TextBox txtform = (TextBox)tbParametros.FindControl("txtParam_1");
                            string codEvaluacion = Validar.EsNumero(txtform.Text) ? txtform.Text : "0";
                            boton.Attributes["Condicion"] = boton.Attributes["Condicion"] + " AND CODEVALUACION = " + codEvaluacion;
                            condicion = "(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACION = " + codEvaluacion;
                        }
                        // Session.Add on an existing key replaces its value, so only the latest
                        // evaluation's condition is kept.
                        Session.Add("sCondicion", condicion);
                        boton.ReadOnly = false;
                        // The replacement only takes effect when the onclick contains exactly the
                        // text built for report 232 with CODEVALUACION = 0; for 10373, the next
                        // statement targets its shorter form.
                        Empleado.Attributes["onclick"] = Empleado.Attributes["onclick"].Replace("(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACIONORIGEN = 1  AND CODEVALUACION = 0 ", condicion);
                        if (lstReportes.SelectedValue == "10373")
                        {
                            Empleado.Attributes["onclick"] = Empleado.Attributes["onclick"].Replace("(CASE WHEN CODEMPLEADOEVALUADOR IS NOT NULL THEN CODEMPLEADOEVALUADOR ELSE CODEMPLEADOJEFEINMEDIATO END) = " + Session["Usuario"].ToString() + " AND CODEVALUACIONORIGEN = 1", condicion);
                        }
                    }
                    else
                    {
                        boton.Text = "";
                        buttonDesc.Text = "";
                        boton.ReadOnly = true;
                        Empleado.Enabled = false;
                    }
                }
                // An employee code whose description is empty is reported as not assigned to this
                // evaluator and is cleared.
                if (sValorParam == "2")
                {
                    TextBox buttonDesc = (TextBox)tbParametros.FindControl("txtDesc_2");
                    if (buttonDesc.Text == "")
                    {
                        lblMensaje.Text = "El empleado " + txtParam.Text + " no está asignado al evaluador " + Session["Usuario"].ToString();
                        txtParam.Text = "";
                    }
                }
            }
        }

        private void ReportesUC_Init(object sender, System.EventArgs e)
        {
            // Session["Certificado"] must hold the user's certificate; Motor and the shared
            // ReporteBD are rebuilt from it on every request.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
            bdReporte = new EVROLIN.HG.BD.ReporteBD(Motor);
        }

        private void lstReportes_Load(object sender, EventArgs e)
        {
            if (Session["CodReporte"] != null)
            {
            }
        }

        private void ddlModulo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ddlFormato.Visible = false;
        }

        private void ButActualizar_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Goes back to the validation screen only when the user has a started validation process;
        /// it then sets Session["ValidaReporte"] to 1 and redirects. Otherwise the click does
        /// nothing.
        /// </summary>
        private void lbnRegresar_Click(object sender, System.EventArgs e)
        {
            decimal iCodEmpleado = Convert.ToDecimal(Session["Usuario"]);

            using (var prcValidacion = new EvbeLio.PP.Proceso.DepuracionPlantaProcesoPrc(Motor, true, iCodEmpleado))
            {
                var dsDepuracion = prcValidacion.ObtenerProcesoValidacionIniciado(iCodEmpleado);

                if (dsDepuracion.Count > 0)
                {
                    Session["ValidaReporte"] = 1;
                    Response.Redirect("Default.aspx?IdControl=ValidacionInformacionUC");
                }
            }
        }

        /// <summary>
        /// Se descarga un archivo.
        /// </summary>
        /// <param name="CodPeticion"></param>
        public void VerArchivo(Int64 CodPeticion)
        {
            string sPeticion;

            using (var bdPeticion = new PeticionBD(Motor))
            {
                // Spaces in the petition text are replaced by underscores to form the download
                // file name, for example "Mi reporte" gives "Mi_reporte.PDF".
                sPeticion = (bdPeticion.LeerPeticion((long)CodPeticion)).Replace(' ', '_');

                using (var prcSolicitudReporte = new SolicitudReportePrc(Motor))
                {

                    // The file is sent only when VerificarPermisoReporte accepts the certificate
                    // user for this petition; otherwise nothing is written.
                    if (prcSolicitudReporte.VerificarPermisoReporte(Motor.Certificado.Usuario, CodPeticion))
                    {
                        DescargarArchivoPeticion(bdPeticion, sPeticion, CodPeticion);
                    }
                }
            }
        }

        /// <summary>
        /// Se lanzar la descarga del archivo
        /// </summary>
        /// <param name="bdPeticion"></param>
        /// <param name="sPeticion"></param>
        /// <param name="CodPeticion"></param>
        public void DescargarArchivoPeticion(PeticionBD bdPeticion, string sPeticion, long CodPeticion)
        {
            // With an empty disposition type, the header value is just the filename part. The file
            // is always sent as PDF, whatever its stored format.
            string sTipoDisposicion = "";

            Response.Clear();
            // The one-hour script timeout and unbuffered output let a large file stream straight
            // from LeerArchivo. Response.End then ends the request, so no page markup follows the
            // file.
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;
            Response.ContentType = EVROLIN.HG.Web.UtilHGWeb.ContentTypeSegunFormato("PDF");
            Response.AddHeader("Content-Disposition", sTipoDisposicion + " filename=\"" + sPeticion + ".PDF\"");

            bdPeticion.LeerArchivo(Response.OutputStream, (long)CodPeticion);
            Response.OutputStream.Flush();

            Response.Flush();
            Response.End();
        }

        protected void dtgDatos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Relies on the grid's column order: cell 1 holds the petition code, cell 4 the state
            // code, cell 5 the state description and cell 6 the pay link.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdVer = (LinkButton)e.Item.Cells[0].FindControl("cmdVer");
                string estado = e.Item.Cells[4].Text;
                string estadoPeticion;
                decimal CodPeticion = Convert.ToDecimal(e.Item.Cells[1].Text);

                // The view link stays enabled only for petitions in state "T".
                if (estado != "T")
                {
                    cmdVer.Enabled = false;
                }

                //Si el reporte esta pendiente de pago, se muestra el botón de pagar.
                if (estado.Equals("A"))
                {
                    LinkButton cmdPagar = (LinkButton)e.Item.Cells[6].FindControl("cmdPagar");
                    estadoPeticion = e.Item.Cells[5].Text;
                    cmdPagar.Visible = false;
                    if (estadoPeticion.ToLower().Contains("pendiente") ||
                        estadoPeticion.Equals("Procesando pago") ||
                        estadoPeticion.ToLower().Contains("rechazado") ||
                        estadoPeticion.ToLower().Contains("error"))   //El error se asume como si fuera rechazado.
                        cmdPagar.Visible = true;
                }

                //Si el reporte esta error y todavia tiene la opción de descarga y es transacción aprobada, se muestra el botón de generar de nuevo.
                if (estado.Equals("E"))
                {
                    if (Motor.LeerConfiguracion(6103, "N").Equals("S"))
                    {
                        using (var prcPasarelaPago = new PasarelaPagoPrc(Motor))
                        {
                            PasarelaPagoDs.PETICIONPAGO_THRow objModelo = prcPasarelaPago.CrearModeloPago();
                            objModelo.CODPETICION = CodPeticion;

                            PasarelaPagoDs.PETICIONPAGO_THDataTable modelo = prcPasarelaPago.FiltrarPago(objModelo, true);
                            for (int i = 0; i < modelo.Count; i++)
                            {
                                if (modelo[i].ESTADO.Equals("H"))
                                {
                                    LinkButton cmdPagar = (LinkButton)e.Item.Cells[6].FindControl("cmdPagar");
                                    cmdPagar.Visible = true;
                                    cmdPagar.Text = "Volver a generar";
                                    cmdPagar.CommandName = "GenerarPagado";
                                    break;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Handles the grid links by command name. "Ver" checks the download allowance and then
        /// opens ReporteVer.aspx, "Pagar" shows pending-payment details or opens the gateway, and
        /// "GenerarPagado" requeues a paid but failed petition. Unknown commands return without
        /// action.
        /// </summary>
        private void dgDatos_Command(object sender, DataGridCommandEventArgs e)
        {
            try
            {
                string CodPeticion;
                bool puedeDescargar, pasarela;
                decimal iCodPeticion;
                switch (((LinkButton)e.CommandSource).CommandName)
                {
                    case "Ver":     // 18.oct.13. Se cambia el sistema de descarga de reportes.

                        CodPeticion = e.Item.Cells[1].Text;

                        pasarela = Motor.LeerConfiguracion(6103, "N").Equals("S");
                        puedeDescargar = true;

                        // Without gateway payment, downloads are unlimited, so the break goes
                        // straight to opening the report.
                        if (!pasarela)
                            break;

                        using (var prcPago = new PasarelaPagoPrc(Motor))
                        {
                            // A result of 0 blocks the download and a positive one records a
                            // download before opening; a negative result opens the report without
                            // recording anything.
                            int valida = prcPago.ObtenerDescargasDisponibles(Convert.ToDecimal(CodPeticion), Motor.Certificado.Entidad);
                            if (valida == 0)
                                puedeDescargar = false;
                            else if (valida > 0)
                                prcPago.ActualizarDescarga(Convert.ToDecimal(CodPeticion));
                        }

                        break;

                    case "Pagar":
                        CodPeticion = e.Item.Cells[1].Text;
                        using (var prcReporteP = new ReportePagoPrc(Motor))
                        {
                            string estadoDescripcion = e.Item.Cells[5].Text;
                            //Si esta pendiente de pago es porque para la final de las transacciones no le mostre toda la información, entonces que sea un poco mas claro.
                            //El pendiente por CR se creo debido a que CR se caia en la ejecación de este proceso, en ese caso se enlaza como si fuera que esta pendiente por finalizar, para que cuando puedan consultar, las transacciones queden actualizadas.
                            if (estadoDescripcion.Equals("Pago pendiente por finalizar", StringComparison.OrdinalIgnoreCase) ||
                                estadoDescripcion.Equals("Pendiente por CR", StringComparison.OrdinalIgnoreCase))
                            {
                                string strCUS = string.Empty;

                                using (UtilHGBD bdUtil = new UtilHGBD(Motor))
                                {
                                    string codigoTransaccion = string.Empty;
                                    // Reads the gateway response for this petition code; when it
                                    // has more than four pipe-separated fields, the fourth from
                                    // the end is taken. For example, "a|b|c|d|e|f" gives "c". That
                                    // value and the petition code fill the {CUS} and {IdPago}
                                    // placeholders of the "ELPasarelaPagoPendiente" label.
                                    object objCUS = Motor.LeerEscalar("SELECT ESTADORESPUESTA FROM PETICIONPAGO_TH WHERE CODPETICIONPAGO = " + CodPeticion);
                                    if (objCUS != null && objCUS != DBNull.Value && !string.IsNullOrWhiteSpace(objCUS.ToString()))
                                    {
                                        codigoTransaccion = objCUS.ToString();
                                        if (codigoTransaccion.Split('|').Length > 4)
                                            codigoTransaccion = codigoTransaccion.Split('|')[codigoTransaccion.Split('|').Length - 4];
                                    }
                                    strCUS = bdUtil.ObtenerEtiqueta("ELPasarelaPagoPendiente");
                                    strCUS = strCUS.Replace("{IdPago}", CodPeticion);
                                    strCUS = strCUS.Replace("{CUS}", codigoTransaccion);
                                    lblMensaje.Text = strCUS;
                                }
                            }
                            else
                            {
                                System.Configuration.AppSettingsReader appSetting = new System.Configuration.AppSettingsReader();
                                // The PasarelaPagoUrlInicioPago setting is a format string. Its
                                // {0} and {1} receive the first two pipe-separated keys that
                                // IniciarPago returns, and the result is opened in a new window.
                                object oUrl = appSetting.GetValue("PasarelaPagoUrlInicioPago", typeof(string));
                                if (oUrl == null || string.IsNullOrWhiteSpace(oUrl.ToString()))
                                    throw new ApplicationException("No se encuentra ningún método de pago configurado...");

                                string strClaves = prcReporteP.IniciarPago(decimal.Parse(CodPeticion));

                                oUrl = string.Format(oUrl.ToString(), strClaves.Split('|')[0], strClaves.Split('|')[1]);
                                Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenWindow", "window.open('" + oUrl + "','_newtab');", true);
                            }
                            return;
                        }
                    case "GenerarPagado":
                        iCodPeticion = Convert.ToDecimal(e.Item.Cells[1].Text);
                        using (var prcPasarelaPago = new PasarelaPagoPrc(Motor))
                        {
                            PasarelaPagoDs.PETICIONPAGO_THRow objModelo = prcPasarelaPago.CrearModeloPago();
                            objModelo.CODPETICION = iCodPeticion;

                            PasarelaPagoDs.PETICIONPAGO_THDataTable modelo = prcPasarelaPago.FiltrarPago(objModelo, true);
                            for (int i = 0; i < modelo.Count; i++)
                            {
                                // Only a payment row in state "H" resets the petition to the
                                // initial state as type "JR"; the grid is then reloaded to show
                                // it.
                                if (modelo[i].ESTADO.Equals("H"))
                                {
                                    using (PeticionBD objPeticionBD = new PeticionBD(Motor))
                                    {
                                        objPeticionBD.CambiarEstadoTipo(Convert.ToInt64(iCodPeticion), EVROLIN.HG.BD.enumPeticionEstado.Inicial, "Iniciado", "JR");
                                        CargarPeticiones();
                                    }
                                    break;
                                }
                            }
                        }
                        return;
                    default:
                        return;
                }

                // Only the "Ver" path reaches here; the report opens in a new window through a
                // script written directly into the response.
                if (puedeDescargar)
                {
                    Response.Write("<script>window.open('ReporteVer.aspx?CodPeticion=" + CodPeticion + "','_blank');</script>");
                }
                else
                    lblMensaje.Text = "El límite de descargas permitidas se ha superado";
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "SolicitarReporteUC");
            }
        }

        protected void lstReportes_SelectedIndexChanged1(object sender, EventArgs e)
        {
            CargarParametros(int.Parse(lstReportes.SelectedItem.Value));
        }

        /// <summary>
        /// Repeats the CargarPeticiones query for the new page without the payment-state checks.
        /// </summary>
        protected void dtgDatos_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                int ndias = int.Parse(Motor.LeerConfiguracion(1142, "0"));
                dtgDatos.CurrentPageIndex = e.NewPageIndex;
                PeticionBD bdPeticion = new PeticionBD(Motor);
                bdPeticion.CargarFiltro(DateTime.Now.AddDays(-ndias).ToShortDateString(), DateTime.Now.AddDays(1).ToShortDateString(), Motor.Certificado.Entidad,"", "EL", Session["Usuario"].ToString());
                dtgDatos.DataSource = bdPeticion.DataSourceFiltro.DefaultView;
                dtgDatos.DataBind();
            }
        }

        /// <summary>
        /// Indica si el parámetro se muestra, según la lista de parámetros configurada y su habilitación.
        /// </summary>
        /// <param name="Parametro"></param>
        /// <returns></returns>
        public Boolean MostrarParametro(string Parametro)
        {
            // Configuration key 6410 is a comma-separated list of parameter names; a name on the
            // list is shown only when key 6411 is "S". Names not on the list are always shown.
            // Matching is exact: with "Estampilla, Sello", the entry " Sello" does not match
            // "Sello".
            string sTipoDato = Motor.LeerConfiguracion(6410, "Estampilla");

            bool Existe = false;

            string[] sConsultaAValidar = sTipoDato.Split(',');

            int indice = Array.IndexOf(sConsultaAValidar, Parametro);


            if (indice > -1)
            {
                foreach (string item in sConsultaAValidar)
                {
                    if (item.ToString() == Parametro)
                        if (Motor.LeerConfiguracion(6411, "N").Equals("S"))
                            Existe = true;
                }
                if (Existe)
                    return true;
                else return false;
            }
            else return true;
        }

        /// <summary>
        /// Pads the single digits 1 to 9 with a leading zero, so "3" becomes "03". "0", "10" and
        /// longer values are returned unchanged.
        /// </summary>
        private string ValorCodNomina(string svalorControl)
        {
            string scodNomina = string.Empty;
            if (svalorControl == "1" || svalorControl == "2" || svalorControl == "3" || svalorControl == "4" || svalorControl == "5" || svalorControl == "6" || svalorControl == "7" || svalorControl == "8" || svalorControl == "9")
                scodNomina = "0" + svalorControl;
            else
                scodNomina = svalorControl;
            return scodNomina;
        }
    }
}
