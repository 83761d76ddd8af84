/*
 * Lets a user pick a module, search its reports, select one and fill in that report's input
 * parameters, then queues a report request built from those values. Selecting a report stores its
 * code in Session["CodReporte"]. On every later request, lstReportes_Load then calls
 * CargarParametros to rebuild the dynamic inputs under pnlParametros, so their posted values and
 * events exist when btnAceptar_Click and txtParam_TextChanged run. The builder and the readers are
 * tied together by control IDs of the form kind_code and by HTML attributes copied from each
 * parameter row. Motor and bdReporte are created per request during Init from the session
 * certificate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.TL.BD;

namespace EvbeLio.Web
{
    public partial class ReportesUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Data engine created in ReportesUC_Init from Session["Certificado"] on each request;
        /// every query in this control goes through it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Report data access built on Motor; supplies the report list, parameter definitions,
        /// report type and weight.
        /// </summary>
        private EVROLIN.HG.BD.ReporteBD bdReporte;
        /// <summary>
        /// Report type code of the selected report; fields are not kept between requests, so
        /// btnAceptar_Click reads it again before using it.
        /// </summary>
        private string sTipo;
        /// <summary>
        /// Module list bound to ddlModulo on the first request only.
        /// </summary>
        private EVROLIN.HG.BD.ModuloLsSel lsModulo;

        /// <summary>
        /// Runs on every request: registers the search script and clears the message. On the first
        /// request only, it hides the format list and both checkboxes until a report is chosen and
        /// binds the modules by Codigo and Descripcion. It also clears Session["CodReporte"], so
        /// lstReportes_Load, which fires after this handler, rebuilds no parameters from an earlier
        /// visit.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            lblMensaje.Text = "";
            if (!this.Page.IsPostBack)
            {
                ddlFormato.Items.Clear();
                ddlFormato.Visible = false;
                chkArchivoBase.Visible = false;
                chkReemplazar.Visible = false;

                lsModulo = new ModuloLsSel(Motor, true);
                ddlModulo.DataSource = lsModulo.DataSource;
                ddlModulo.DataValueField = "Codigo";
                ddlModulo.DataTextField = "Descripcion";
                ddlModulo.DataBind();
                Session["CodReporte"] = null;
            }
        }

        /// <summary>
        /// Handlers are attached before base.OnInit raises Init, so ReportesUC_Init creates Motor
        /// and bdReporte before any Load or postback event handler uses them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ddlModulo.SelectedIndexChanged += new EventHandler(ddlModulo_SelectedIndexChanged);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            lstReportes.Load += new EventHandler(lstReportes_Load);
            lstReportes.SelectedIndexChanged += new EventHandler(lstReportes_SelectedIndexChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(ReportesUC_Init);
        }

        #region Eventos Completados

        /// <summary>
        /// By the time this runs, lstReportes_Load has already rebuilt the inputs of the report
        /// stored in Session. Reiniciar removes them before the newly selected report's inputs are
        /// built and its code is saved for later requests.
        /// </summary>
        private void lstReportes_SelectedIndexChanged(object sender, EventArgs e)
        {
            Reiniciar();
            ddlFormato.Items.Clear();
            ddlFormato.Visible = false;
            // The type code of the new selection decides, in the switch below, which output
            // options are shown.
            sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue));
            CargarParametros(int.Parse(lstReportes.SelectedValue));
            Session["CodReporte"] = lstReportes.SelectedValue;

            // CR offers PDF, Word, Excel and RTF, and JR adds CSV and text. AP1 shows only the
            // replace checkbox, and AP3 shows both checkboxes and offers text or XLSX. AP5 offers
            // PDF or Word when ReporteFOP is true for the report, and otherwise shows both
            // checkboxes unchecked. Any other type leaves the format list hidden and empty and the
            // checkboxes as they were.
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
                    ddlFormato.Items.Add(new ListItem("CSV", "CSV"));
                    ddlFormato.Items.Add(new ListItem("Texto", "TXT"));
                    break;
                case "AP1":
                    ddlFormato.Visible = false;
                    chkArchivoBase.Visible = false;
                    chkReemplazar.Visible = true;
                    chkReemplazar.Checked = false;
                    break;
                case "AP5":
                    if (bdReporte.ReporteFOP(int.Parse(lstReportes.SelectedValue)))
                    {
                        chkReemplazar.Visible = false;
                        chkArchivoBase.Visible = false;
                        ddlFormato.Visible = true;
                        ddlFormato.Items.Add(new ListItem("PDF", "PDF"));
                        ddlFormato.Items.Add(new ListItem("Word", "DOC"));
                    }
                    else
                    {
                        ddlFormato.Visible = false;
                        chkArchivoBase.Visible = true;
                        chkArchivoBase.Checked = false;
                        chkReemplazar.Visible = true;
                        chkReemplazar.Checked = false;
                    }
                    break;
                case "AP3":
                    chkReemplazar.Visible = true;
                    chkArchivoBase.Visible = true;
                    ddlFormato.Visible = true;
                    ddlFormato.Items.Add(new ListItem("Texto", "TXT"));
                    ddlFormato.Items.Add(new ListItem("Excel", "XLSX"));
                    break;
                default:
                    break;
            }

            // Accept becomes usable only once a report has been selected.
            btnAceptar.Enabled = true;
        }

        /// <summary>
        /// Builds one input group per row of the report's input parameters, chosen by the row's
        /// ControlVisual: txt gives a text box, ddl a drop-down, and btn a code box with a lookup
        /// button and a read-only description; any other value adds nothing. Each input is named
        /// kind_CodParametro and carries row fields such as TipoDato as attributes, because the
        /// readers find values only through these IDs and attributes. It runs on every postback
        /// through lstReportes_Load, so the same IDs must come out each time for posted values to
        /// reach the rebuilt controls.
        /// </summary>
        private void CargarParametros(int CodReporte)
        {

            lblParametro = new Label();
            Panel panelCompleto, panelUnValor, panelValor;
            TextBox txtParam = null;
            TextBox txtDesc = null;
            System.Web.UI.WebControls.DropDownList ddlParam;
            System.Web.UI.WebControls.Button btnParam = null;
            LsSel ls = new LsSel(Motor);
            ReporteDs.ParametroEntradaDataTable bd;
            // Row condition used for lists and lookups; it is reset per row so that a null
            // Condicion never inherits the previous row's value.
            string cond = "";
            string valorDefecto;
            // One lookup object serves all btn rows and is reconfigured for each.
            BuscarDescripcion buscarDesc = new BuscarDescripcion(Motor);

            // bdReporte loads the rows into DataSourceParametroEntrada, read here as a typed
            // table.
            bdReporte.CargarParametrosEntrada(CodReporte);
            bd = (ReporteDs.ParametroEntradaDataTable)bdReporte.DataSourceParametroEntrada;

            for (int i = 0; i < bd.Rows.Count; i++)
            {
                {
                    ReporteDs.ParametroEntradaRow ff = bd.Rows[i] as ReporteDs.ParametroEntradaRow;
                    cond = "";
                    if (!ff.IsCondicionNull())
                        cond = ff.Condicion;
                    switch (bd.Rows[i]["ControlVisual"].ToString())
                    {
                        #region Control Visual Texto
                        case "txt":
                            lblParametro = new Label();
                            panelCompleto = new Panel();
                            panelCompleto.CssClass = "col-sm-6";
                            lblParametro.Text = bd.Rows[i]["Parametro"].ToString();
                            lblParametro.CssClass = "FormaEtiquetaOpcional";
                            panelUnValor = new Panel();
                            panelUnValor.CssClass = "form-group";
                            txtParam = new TextBox();
                            // Readers split this ID on '_' and take part 0 as the kind and part 1
                            // as the parameter code, e.g. txtParam_42 yields txtParam and 42.
                            txtParam.ID = "txtParam_" + bd.Rows[i]["CodParametro"].ToString();
                            panelUnValor.Controls.Add(txtParam);
                            ((TextBox)txtParam).Attributes.Add("TipoDato", bd[i].TipoDato);
                            ((TextBox)txtParam).Attributes.Add("Parametro", bd[i].Parametro);
                            ((TextBox)txtParam).CssClass = "form-control";
                            // TipoDato F or Fecha, in any letter case, marks a date box. A default
                            // that is a valid date becomes the text; anything else is shown only
                            // as a placeholder and leaves the box empty.
                            if (String.Compare(bd[i].TipoDato, "F", true) == 0 || String.Compare(bd[i].TipoDato, "Fecha", true) == 0)
                            {
                                ((TextBox)txtParam).CssClass += " hg-fecha-selector";
                                if (Validar.EsFecha(bd.Rows[i]["ValorXDefecto"].ToString()))
                                    ((TextBox)txtParam).Text = bd.Rows[i]["ValorXDefecto"].ToString();
                                else
                                    ((TextBox)txtParam).Attributes.Add("placeholder", bd.Rows[i]["ValorXDefecto"].ToString());
                            }
                            else
                            {
                                ((TextBox)txtParam).Text = bd.Rows[i]["ValorXDefecto"].ToString();
                            }

                            ((TextBox)txtParam).Attributes.Add("Parametro", bd[i].Parametro);
                            ((TextBox)txtParam).Attributes.Add("EsObligatorio", bd[i].EsObligatorio);
                            // Mandatory parameters (EsObligatorio S, in any case) get the
                            // FormaEtiqueta label style; others keep FormaEtiquetaOpcional.
                            if (String.Compare(bd[i].EsObligatorio, "S", true) == 0)
                                lblParametro.CssClass = "FormaEtiqueta";
                            // The resulting nesting is pnlParametros > column panel > [label,
                            // form-group panel > input]; both ObtenerValorParametroXCodInterno and
                            // btnAceptar_Click walk exactly this shape.
                            panelCompleto.Controls.Add(lblParametro);
                            panelCompleto.Controls.Add(panelUnValor);
                            pnlParametros.Controls.Add(panelCompleto);
                            break;
                        #endregion
                        #region Control Visual Lista
                        case "ddl":
                            lblParametro = new Label();
                            panelCompleto = new Panel();
                            panelCompleto.CssClass = "col-sm-6";
                            lblParametro.Text = bd.Rows[i]["Parametro"].ToString();
                            lblParametro.CssClass = "FormaEtiquetaOpcional";
                            panelUnValor = new Panel();
                            panelUnValor.CssClass = "form-group";
                            ddlParam = new System.Web.UI.WebControls.DropDownList();
                            ddlParam.EnableViewState = false;
                            ddlParam.ID = "ddlParam_" + bd.Rows[i]["CodParametro"].ToString();
                            ddlParam.CssClass = "form-control";
                            ddlParam.Attributes.Add("TipoDato", bd[i].TipoDato);
                            panelUnValor.Controls.Add(ddlParam);
                            if (String.Compare(bd[i].EsObligatorio, "S", true) == 0)
                                lblParametro.CssClass = "FormaEtiqueta";

                            // Without a Tabla, the options come from the pipe-separated
                            // CodigoCampo and DescripcionCampo values; with one, LsSel queries
                            // that table filtered by the row condition.
                            if (bd[i].IsTablaNull() || bd[i].Tabla.Trim() == "")
                            {
                                CargarCombo(ddlParam, bd[i].CodigoCampo, bd[i].DescripcionCampo);
                            }
                            else
                            {
                                ls.Configurar(bd[i].Tabla, bd[i].CodigoCampo, bd[i].DescripcionCampo, cond,bd[i].DescripcionCampo);
                                ls.CargarDatos();
                                ddlParam.DataSource = ls.DataSource;
                                ddlParam.DataTextField = ls.DataTextField;
                                ddlParam.DataValueField = ls.DataValueField;
                                ddlParam.DataBind();
                            }
                            ((System.Web.UI.WebControls.DropDownList)ddlParam).EnableViewState = true;

                            panelCompleto.Controls.Add(lblParametro);
                            panelCompleto.Controls.Add(panelUnValor);
                            pnlParametros.Controls.Add(panelCompleto);
                            break;
                        #endregion
                        #region Control Visual Busqueda
                        // A btn row nests one level deeper. A column panel holds the label and a
                        // row panel, and that row panel's three column panels each wrap a
                        // form-group holding, in order, the code box, the ... button and the
                        // description box.
                        case "btn":
                            Panel panelPrincipal = new Panel();
                            Panel panelBuscar = new Panel();
                            panelPrincipal.CssClass = "col-sm-6";
                            panelBuscar.CssClass = "row";
                            lblParametro = new Label();
                            lblParametro.Text = bd.Rows[i]["Parametro"].ToString();
                            lblParametro.CssClass = "FormaEtiquetaOpcional";
                            if (String.Compare(bd[i].EsObligatorio, "S", true) == 0)
                                lblParametro.CssClass = "FormaEtiqueta";
                            lblParametro.CssClass += " d-block";
                            panelPrincipal.Controls.Add(lblParametro);
                            panelPrincipal.Controls.Add(panelBuscar);
                            panelCompleto = new Panel();
                            panelCompleto.CssClass = "col-md-3 col-10";
                            panelUnValor = new Panel();
                            panelUnValor.CssClass = "form-group";
                            txtParam = new TextBox();
                            txtParam.ID = "txtParam_" + bd.Rows[i]["CodParametro"].ToString();
                            panelUnValor.Controls.Add(txtParam);
                            txtParam.Text = bd.Rows[i]["ValorXDefecto"].ToString();
                            txtParam.CssClass = "form-control";
                            // Changing the code posts back, and since the handler is attached
                            // again on every rebuild, txtParam_TextChanged then refreshes the
                            // description.
                            txtParam.AutoPostBack = true;
                            // The lookup table, fields and condition travel on the box as
                            // attributes because txtParam_TextChanged has no access to the
                            // parameter row.
                            txtParam.Attributes.Add("Tabla", bd[i].Tabla);
                            txtParam.Attributes.Add("CodigoCampo", bd[i].CodigoCampo);
                            txtParam.Attributes.Add("DescripcionCampo", bd[i].DescripcionCampo);
                            txtParam.Attributes.Add("Condicion", cond);
                            txtParam.Attributes.Add("TipoDato", bd[i].TipoDato);
                            txtParam.Attributes.Add("Parametro", bd[i].Parametro);
                            txtParam.Attributes.Add("EsObligatorio", bd[i].EsObligatorio);
                            txtParam.TextChanged += new EventHandler(txtParam_TextChanged);

                            panelCompleto.Controls.Add(panelUnValor);
                            panelUnValor.CssClass = "form-group";
                            panelUnValor.Controls.Add(txtParam);
                            panelBuscar.Controls.Add(panelCompleto);
                            panelCompleto = new Panel();
                            panelCompleto.CssClass = "col-sm-1 col-2 text-center";
                            panelUnValor = new Panel();
                            panelUnValor.CssClass = "form-group";
                            panelCompleto.Controls.Add(panelUnValor);
                            btnParam = new System.Web.UI.WebControls.Button();
                            btnParam.ID = "btnParam_" + bd.Rows[i]["CodParametro"].ToString();
                            panelUnValor.Controls.Add(btnParam);
                            btnParam.Text = "...";
                            btnParam.CssClass = "btn btn-sm btn-default";
                            panelUnValor.Controls.Add(btnParam);
                            panelBuscar.Controls.Add(panelCompleto);

                            panelCompleto = new Panel();
                            panelCompleto.CssClass = "col-sm-8";
                            panelUnValor = new Panel();
                            panelUnValor.CssClass = "form-group";
                            txtDesc = new TextBox();
                            txtDesc.ID = "txtDesc_" + bd.Rows[i]["CodParametro"].ToString();
                            txtDesc.CssClass = "form-control";
                            panelUnValor.Controls.Add(txtDesc);
                            txtDesc.ReadOnly = true;
                            panelCompleto.Controls.Add(panelUnValor);
                            panelBuscar.Controls.Add(panelCompleto);
                            pnlParametros.Controls.Add(panelPrincipal);

                            // The initial description lookup runs only when the row names a table.
                            if (!bd[i].IsTablaNull() && bd[i].Tabla.Trim() != "")
                            {
                                bool Continuar = true;
                                #region COD_Empleado en Condicion de Parametro
                                // When the condition refers to the employee parameter, it takes
                                // the value currently posted for the parameter whose CodigoCampo
                                // is CodEmpleado. If that parameter exists but has no value,
                                // Continuar stays false and the lookup below runs with no
                                // condition; if no such parameter exists, the condition keeps the
                                // placeholder. Only parameters already added to pnlParametros can
                                // be found, that is, rows up to the current one in this loop.
                                if (!string.IsNullOrWhiteSpace(cond) && cond.ToUpper().Contains("$P{CODEMPLEADO}"))
                                {
                                    for (int o = 0; o < bd.Rows.Count; o++)
                                    {
                                        ReporteDs.ParametroEntradaRow ror = bd.Rows[o] as ReporteDs.ParametroEntradaRow;
                                        if (ror != null && !ror.IsCodigoCampoNull() && ror.CodigoCampo.Equals("CodEmpleado", StringComparison.OrdinalIgnoreCase))
                                        {
                                            Continuar = false;
                                            //ObtenemosValor
                                            string sCodEmpleado = ObtenerValorParametroXCodInterno("CodEmpleado");

                                            if (!string.IsNullOrWhiteSpace(sCodEmpleado))
                                            {
                                                Continuar = true;
                                                // The match test ignores case, but Replace changes
                                                // only the exact text $P{CodEmpleado}.
                                                cond = cond.Replace("$P{CodEmpleado}", sCodEmpleado);
                                            }
                                        }
                                    }
                                }
                                #endregion
                                buscarDesc.Configurar(bd[i].Tabla, bd[i].CodigoCampo, bd[i].DescripcionCampo, Continuar ? cond : string.Empty);
                                // txtDesc was just created, so this branch always runs. The
                                // default value is formatted as a number when TipoDato is N and as
                                // a string otherwise, then looked up to fill the description.
                                if (string.IsNullOrEmpty(txtDesc.Text) || string.IsNullOrEmpty(txtParam.Text))
                                {
                                    if (bd[i].TipoDato == "N")
                                        valorDefecto = Motor.Sql.Numero(bd[i].ValorXDefecto);
                                    else
                                        valorDefecto = Motor.Sql.Cadena(bd[i].ValorXDefecto);
                                    txtDesc.Text = buscarDesc.Valor(valorDefecto);
                                }
                                if (!Continuar)
                                    buscarDesc.Configurar(bd[i].Tabla, bd[i].CodigoCampo, bd[i].DescripcionCampo, cond);
                            }
                            break;
                        #endregion
                        default:
                            break;
                    }//case

                    // After the switch, a btn row's button gets a client click script built from
                    // the lookup table, the fields, the condition after any employee substitution,
                    // and the client IDs of the code and description boxes.
                    if (bd.Rows[i]["ControlVisual"].ToString() == "btn")
                        btnParam.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarConPostBackIl(bd[i].Tabla, bd[i].CodigoCampo, bd[i].DescripcionCampo, cond, txtParam.ClientID, txtDesc.ClientID));
                }
            }
        }

        /// <summary>
        /// Pairs codes and descriptions by position after splitting each on '|', stopping at the
        /// shorter list and skipping blank descriptions. Example: codes A|B|C with descriptions
        /// Uno||Tres give Uno=A and Tres=C.
        /// </summary>
        private void CargarCombo(System.Web.UI.WebControls.DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            int i;
            ListItem LI;
            string[] aC = CodigoLista.Split('|');
            string[] aD = DescripcionLista.Split('|');
            for (i = 0; i <= aC.GetUpperBound(0) && i < aD.Length; i++)
            {
                if (aD[i].Trim() != "")
                {
                    LI = new ListItem(aD[i], aC[i]);
                    ddl.Items.Add(LI);
                }
            }

        }

  

        /// <summary>
        /// Finds the text box whose CodigoCampo attribute equals sCodInterno, ignoring case, and
        /// returns its first non-blank posted value in neutral form. Numbers and dates are
        /// converted when valid and emptied when not; other text has its single quotes doubled. If
        /// nothing non-blank is found, it returns "" once any kind_code input was examined, or null
        /// if none was.
        /// </summary>
        private string ObtenerValorParametroXCodInterno(string sCodInterno)
        {
            string sTipoParam,
            sCod;
            string returns = null;
            TextBox txtParam;
            int CodReporte;
            string sCategoriaParam = "C";

            CodReporte = Convert.ToInt32(lstReportes.SelectedValue);
            bdReporte.CargarParametros(CodReporte);
            ReporteDs.ParametroDataTable bdParametro = (ReporteDs.ParametroDataTable)bdReporte.DataSourceParametro;

            lblMensaje.Text = "";
            // Walks the same nesting that CargarParametros builds; every direct child of
            // pnlParametros is a panel, so the cast holds.
            foreach (Control control in pnlParametros.Controls)
            {
                Panel p;
                p = (Panel)control;
                foreach (Control controlInterno in p.Controls)
                {
                    // Labels sit beside the form-group or row panel and are skipped.
                    if (controlInterno as Panel == null)
                        continue;

                    Panel pInterno = (Panel)controlInterno;
                    foreach (Control controlInterno2 in pInterno.Controls)
                    {
                        Control controlInterno3 = controlInterno2;
                        // For txt and ddl rows, the inner panel holds the input itself. For btn
                        // rows, each child is a column panel wrapping a form-group, so the input
                        // is two levels down.
                        if (controlInterno2 is Panel && controlInterno2.Controls.Count > 0 && controlInterno2.Controls[0].Controls.Count > 0)
                            controlInterno3 = controlInterno2.Controls[0].Controls[0];

                        // Controls whose ID has no '_' are ignored.
                        if (controlInterno3.ID.IndexOf('_') < 0)
                            continue;

                        sTipoParam = controlInterno3.ID.Split('_')[0];
                        sCod = controlInterno3.ID.Split('_')[1];
                        returns = "";

                        // Obtengo los valores ingresados
                        if (sTipoParam == "txtParam")
                        {
                            txtParam = (TextBox)controlInterno3;
                            //ver si el codigo interno es igual
                            if (txtParam.Attributes["CodigoCampo"] == null || !txtParam.Attributes["CodigoCampo"].ToString().Equals(sCodInterno, StringComparison.OrdinalIgnoreCase))
                                continue;

                            sCategoriaParam = txtParam.Attributes["TipoDato"].ToString();

                            // Reads the raw posted value from Request.Form by UniqueID rather than
                            // Text, so it works while CargarParametros is still creating boxes
                            // whose Text holds only the default.
                            if (Request.Form[txtParam.UniqueID] != null)
                                returns = Request.Form[txtParam.UniqueID].ToString();
                            if (txtParam.Attributes["TipoDato"] == "N")
                            {
                                if (Validar.EsNumero(returns))
                                    returns = Convertir.NumeroLocalANeutral(returns);
                                else
                                    returns = "";
                            }
                            else if (txtParam.Attributes["TipoDato"] == "F")
                            {
                                if (Validar.EsFecha(returns))
                                    returns = Convertir.FechaLocalANeutral(returns);
                                else
                                    returns = "";
                            }
                            else
                            {
                                returns = returns.Replace("'", "''");
                            }

                           // The first matching box with a non-blank value wins.
                           if (!string.IsNullOrWhiteSpace(returns))
                           {
                                return returns;
                           }
                        }
                    }//for
                }//for
            }


            return returns;
        }

        #endregion

        /// <summary>
        /// Collects and validates the values of the rebuilt inputs, then builds an XML parameter
        /// list and a text signature of the request. It refuses the request if petBd finds an
        /// identical one, and otherwise inserts it. CR and JR requests are only stored; other types
        /// are also handed to ReportePrc right away with the checkbox options.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensaje.Attributes["data-hg-mensaje-tipo"] = string.Empty;
            String sParam = "";
            String sQueryString = "";
            string sTipoParam;
            string cod2 = "";
            string sCod;
            string sParametros = "";
            TextBox txtParam;
            System.Web.UI.WebControls.DropDownList ddlParam;
            int CodReporte;
            decimal PesoPeticion;
            bool bReporteFOP;
            string sCategoriaParam = "C";

            CodReporte = Convert.ToInt32(lstReportes.SelectedValue);
            bdReporte.CargarParametros(CodReporte);
            ReporteDs.ParametroDataTable bdParametro = (ReporteDs.ParametroDataTable)bdReporte.DataSourceParametro;

            lblMensaje.Text = "";

            // lpatrones keeps each parameter code once. A btn parameter's three columns all
            // resolve to its code box, so without it the value would be added three times.
            List<string> lpatrones = new List<string>();
            string sComodin = "";
            foreach (Control control in pnlParametros.Controls)
            {
                Panel p;
                p = (Panel)control;
                foreach (Control controlInterno in p.Controls)
                {
                    // Labels are skipped by exact type; every other child is a panel.
                    if (controlInterno.GetType() == typeof(Label))
                        continue;
                    Panel pInterno = (Panel)controlInterno;
                    foreach (Control controlInterno2 in pInterno.Controls)
                    {
                        Control controlInterno3 = null;
                        // For a btn row, pInterno is the row panel and
                        // Controls[0].Controls[0].Controls[0] reaches the code box. For txt and
                        // ddl rows the input has no children, so the loop variable itself is the
                        // input.
                        if (pInterno.Controls.Count > 0 && pInterno.Controls[0].Controls.Count > 0 && pInterno.Controls[0].Controls[0].Controls.Count > 0)
                            controlInterno3 = pInterno.Controls[0].Controls[0].Controls[0];
                        else
                            controlInterno3 = controlInterno2;
                        if (controlInterno3.ID.IndexOf('_') < 0)
                            continue;
                        sTipoParam = controlInterno3.ID.Split('_')[0];
                        sCod = controlInterno3.ID.Split('_')[1];
                        sComodin = "";
                        sParam = "";


                        // Obtengo los valores ingresados
                        if (sTipoParam == "txtParam")
                        {
                            txtParam = (TextBox)controlInterno3;
                            sCategoriaParam = txtParam.Attributes["TipoDato"].ToString();
                            sParam = txtParam.Text;
                            // Numeric boxes must pass Validar.EsNumero and are sent in neutral
                            // form; a failure stops with a message naming the parameter.
                            if (txtParam.Attributes["TipoDato"] == "N")
                            {
                                if (!Validar.EsNumero(txtParam.Text))
                                {
                                    lblMensaje.Text = txtParam.Attributes["Parametro"] + " no es valido";
                                    return;
                                }
                                sParam = Convertir.NumeroLocalANeutral(txtParam.Text);
                            }

                            // An invalid date stops the request only for a mandatory parameter; an
                            // optional one keeps its raw text.
                            if (txtParam.Attributes["TipoDato"] == "F")
                            {
                                bool d = true;
                                if (!Validar.EsFecha(txtParam.Text))
                                {
                                    d = false;
                                    if (txtParam.Attributes["EsObligatorio"].Equals("S"))
                                    {
                                        lblMensaje.Text = txtParam.Attributes["Parametro"] + " no es valido";
                                        return;
                                    }
                                }
                                if (d)
                                    sParam = Convertir.FechaLocalANeutral(txtParam.Text);
                            }

                            // A mandatory box left empty stops the request.
                            if (txtParam.Attributes["EsObligatorio"].Equals("S") && sParam.Equals(""))
                            {
                                lblMensaje.Text = txtParam.Attributes["Parametro"] + " es un campo requerido y no puede estar vacio";
                                return;
                            }

                            // An empty optional text becomes a single space so it still passes the
                            // sParam != "" test below and is sent.
                            sParam = sParam.Equals("") ? " " : sParam;

                        }
                        else if (sTipoParam == "ddlParam")
                        {
                            ddlParam = (System.Web.UI.WebControls.DropDownList)controlInterno3;
                            sCategoriaParam = ddlParam.Attributes["TipoDato"].ToString();
                            // A drop-down with no selected value yields an empty string and is
                            // left out of the request.
                            sParam = ddlParam.SelectedValue;
                        }

                        if (sParam != "")
                        {
                            sComodin = "";
                            // Bit 16 of the parameter's Parametros value adds a % wildcard to the
                            // sent value. For example, 18 & 16 is 16, so % is appended, while 8 &
                            // 16 is 0 and nothing is.
                            var iop = Convert.ToInt32(bdParametro.FindByCodParametro(decimal.Parse(sCod)).Parametros);
                            if ((iop & 16) == 16)
                                sComodin = "%";


                            if (!lpatrones.Contains(sCod))
                            {
                                // For these two report codes, the last parameter value added is
                                // kept in cod2 for the CesantiasBd link made after the insert.
                                if(new int[] { 100222, 100223 }.Contains(CodReporte))
                                {
                                    cod2 = sParam;
                                }

                                lpatrones.Add(sCod);
                                // Each value is XML-escaped inside its Param element, while
                                // sQueryString collects the raw values: inputs 5 and ABC give
                                // 5,ABC,.
                                sParametros += "<Param><Cod>" + sCod + "</Cod><Valor>" + System.Security.SecurityElement.Escape(sParam + sComodin) + "</Valor><TipoDato>" + sCategoriaParam + "</TipoDato></Param>";
                                sQueryString += sParam + ",";
                            }

                            
                        }



                    }
                }
            }

            bool add = false;
            // Configuration 5039 is a comma-separated list of report codes. A report on that list
            // gets its signature prefixed with its CODREPORTE_MEN alias and configuration 5009.
            // For a report titled R with values 5 and ABC, the plain signature is R(5,ABC,).
            var mensajesCplantilla = Motor.LeerConfiguracion(5039, "0").Split(',');
            for (int i = 0; i < mensajesCplantilla.Length; i++)
            {
                if (mensajesCplantilla[i] == lstReportes.SelectedValue && !add)
                    add = true;
            }
            if (!add)
                sQueryString = lstReportes.SelectedItem.Text + "(" + sQueryString + ")";
            else
            {
                var de2 = Motor.LeerConfiguracion(5009, "0");
                var urc = new UtilRptBD(Motor);
                var reportCode = urc.AliasNumero("CODREPORTE_MEN", lstReportes.SelectedValue.ToString(), "0");

                sQueryString = reportCode + "_" + de2 + "_" + lstReportes.SelectedItem.Text + "(" + sQueryString + ")";
            }

            PeticionBD petBd = new PeticionBD(Motor);
            // The signature serves as the duplicate key checked by petBd.Existe; when a match is
            // reported, nothing is inserted.
            if (petBd.Existe(sQueryString, "I"))
            {
                lblMensaje.Text = "Ya existe una peticion igual esperando a ser procesada";
            }
            else
            {
                // Formato is the selected format, which is empty when the format list has no
                // items.
                String sXML = @"<?xml version='1.0' encoding='ISO-8859-1' ?>
             <PeticionReporte>" + string.Format(@"<CodReporte>{0}</CodReporte>", lstReportes.SelectedValue) + string.Format(@"<Formato>{0}</Formato>", ddlFormato.SelectedValue) + @"<Params>" + sParametros + "</Params></PeticionReporte>";

                // sTipo is read again because the value set during selection is lost between
                // requests.
                sTipo = bdReporte.TipoReporte(int.Parse(lstReportes.SelectedValue));
                PesoPeticion = bdReporte.Peso(int.Parse(lstReportes.SelectedValue));
                bReporteFOP = false;
                string estPet = "P";
                // Configuration 119 equal to S turns the FOP flag on, though AP1 and PR1 requests
                // below always pass false.
                bReporteFOP = Motor.LeerConfiguracion(119, "N") == "S";
                // CR and JR requests are stored with state I; all others are stored with P and
                // processed below.
                if (sTipo == "CR" || sTipo == "JR")
                    estPet = "I";
                else
                    estPet = "P";


                long numeroPeticion = petBd.Insertar(sQueryString, sTipo, sXML, "ND", estPet, PesoPeticion, int.Parse(lstReportes.SelectedValue));

                // For the two listed reports, cod2 is parsed as a decimal to find the trámite. Its
                // link to this request is inserted when ConsultarPeticionTramite returns "" and
                // updated otherwise.
                if (new int[] { 100222, 100223 }.Contains(CodReporte))
                {
                    CesantiasBd cesBd = new CesantiasBd(Motor);

                    long cod = cesBd.ObtenerTramiteCesantiasParciales(decimal.Parse(cod2));
                    string datos = cesBd.ConsultarPeticionTramite(cod);
                    if (datos == "")
                    {
                        cesBd.InsertarPeticionTramite(cod, numeroPeticion);
                    }
                    else
                    {
                        cesBd.ActualizarPeticionTramite(cod, numeroPeticion);
                    }
                }

                if (sTipo != "CR" && sTipo != "JR")
                {
                    if (bReporteFOP && (sTipo == "AP1" || sTipo == "PR1"))
                    {
                        bReporteFOP = false;
                    }
                    var efs = new ReportePrc(Motor);
                    efs.ProcesarPeticion(sXML, numeroPeticion, chkReemplazar.Checked, chkArchivoBase.Checked, bReporteFOP);
                }

                lblMensaje.Attributes["data-hg-mensaje-tipo"] = "success";
                // Appends to the message, which was cleared earlier in this handler.
                lblMensaje.Text += "Se generó la petición " + numeroPeticion + ".";
            }


        }

        /// <summary>
        /// Binds the reports that bdReporte loads for the selected module and search text, then
        /// clears the parameter inputs and message.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {

            bdReporte.CargarReportes(ddlModulo.SelectedValue, txtDescripcion.Text);
            lstReportes.DataSource = bdReporte.DataSourceReportes;
            lstReportes.DataValueField = "Codigo";
            lstReportes.DataTextField = "Descripcion";
            lstReportes.DataBind();

            Reiniciar();
        }

        /// <summary>
        /// Removes the dynamic inputs and the message; Session["CodReporte"] is left unchanged.
        /// </summary>
        private void Reiniciar()
        {
            pnlParametros.Controls.Clear();
            lblMensaje.Text = "";
        }

        /// <summary>
        /// Fills the description box of a btn parameter when its code changes. The code after '_'
        /// in the sender's ID locates txtDesc_code, and the table, fields and condition come from
        /// the box's attributes. The employee placeholder is replaced with the current CodEmpleado
        /// parameter value, and a non-numeric code for an N parameter stops with a message and
        /// leaves the description as it is.
        /// </summary>
        private void txtParam_TextChanged(object sender, EventArgs e)
        {
            String sCod, Valor;
            string sCond = null;
            TextBox txtParam = (TextBox)sender;
            TextBox txtDesc;
            BuscarDescripcion ls;
            sCod = txtParam.ID.Split('_')[1];

            if (txtParam.Attributes["Condicion"] != null)
                sCond = txtParam.Attributes["Condicion"].ToString();
           

            if (sCond.ToUpper().Contains("$P{CODEMPLEADO}"))
                sCond = sCond.Replace("$P{CodEmpleado}", ObtenerValorParametroXCodInterno("CodEmpleado"));

            ls = new BuscarDescripcion(Motor);
            ls.Configurar(txtParam.Attributes["Tabla"], txtParam.Attributes["CodigoCampo"],
               txtParam.Attributes["DescripcionCampo"], sCond);
            Valor = txtParam.Text;
            if (txtParam.Attributes["TipoDato"] == "N")
                if (!Validar.EsNumero(Valor))
                {
                    lblMensaje.Text = txtParam.Attributes["Parametro"] + " no es valido";
                    return;
                }
            txtDesc = (TextBox)pnlParametros.FindControl("txtDesc_" + sCod);
            txtDesc.Text = ls.Valor(Valor);
        }

        /// <summary>
        /// Runs during Init on each request, so Motor and bdReporte are new objects every time;
        /// Session must already hold the certificate.
        /// </summary>
        private void ReportesUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
            bdReporte = new EVROLIN.HG.BD.ReporteBD(Motor);

        }

        /// <summary>
        /// On every request with a selected report, the inputs are rebuilt during Load, before
        /// postback events. This puts the TextChanged handlers and posted values of the dynamic
        /// controls in place for the event handlers.
        /// </summary>
        private void lstReportes_Load(object sender, EventArgs e)
        {
            if (Session["CodReporte"] != null)
            {
                CargarParametros(int.Parse((string)Session["CodReporte"]));
            }
        }

        /// <summary>
        /// Hides the format list when the module changes; the report list and inputs stay until the
        /// next search or selection.
        /// </summary>
        private void ddlModulo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlFormato.Visible = false;
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }





        /// <summary>
        /// Deleting is not supported by this control; any call throws NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
