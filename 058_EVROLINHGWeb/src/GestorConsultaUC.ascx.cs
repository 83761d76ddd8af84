/*
 * Builds and runs SQL queries on top of a stored base query for users who hold the query-manager
 * role. Users can save variants of a query, show the results in a grid, or queue the query as a
 * request. The base query code comes from the request parameters. The current variant code and the
 * table, column and operator of the filter being edited are kept in session between postbacks.
 * Column, order and filter choices are edited in list boxes, and AplicarCambios turns them into
 * SELECT, FROM, WHERE and ORDER BY text through GestorConsultaPrc. The filter value inputs and the
 * mandatory parameter inputs are dynamic controls, so they are rebuilt on every request before
 * postback handlers read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Derives from IUserControl, which supplies the Configuracion and Eliminar overrides and
    /// helpers such as ConfigurarBotones and RedireccionDesdeCRUD used below; an instance serves
    /// one request, so plain fields start over on each postback and whatever must persist goes to
    /// session or to control state.
    /// </summary>
    public class GestorConsultaUC : IUserControl
    {
        #region Atributos y Propiedades
        /// <summary>
        /// Data and configuration gateway built in GestorConsultaUC_Init from the session
        /// certificate; every method below that touches the database or the current user needs it
        /// to have been set during Init.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Code of the base query, read from the CodConsultaBase request parameter on every load;
        /// many methods reread the parameter directly instead of using this field.
        /// </summary>
        private string sCodConsultaBase;
        /// <summary>
        /// Code of the query currently loaded; handlers copy it from Session["CodConsulta"] before
        /// use because the field itself starts out null on every request.
        /// </summary>
        private string sCodConsulta;
        private const string Titulo = "Gestor de Consultas - ";
        private bool bandera = true;
        /// <summary>
        /// Passed to ConfigurarNavegacion in Configuracion; Page_Load clears it on a first visit
        /// that carries no base code.
        /// </summary>
        private bool bFormularioDisponible = true;

        /// <summary>
        /// Controls declared in the markup; each field name has to match a control ID for the page
        /// framework to bind it.
        /// </summary>
        protected System.Web.UI.WebControls.ListBox lstOrderAsignados;
        protected System.Web.UI.WebControls.Button btnAdicionar;
        protected System.Web.UI.WebControls.Button btnEliminar;
        protected System.Web.UI.WebControls.Button btnSubir;
        protected System.Web.UI.WebControls.ListBox lstColumnasAsignados;
        protected System.Web.UI.WebControls.ListBox lstColumnasFiltro;
        protected System.Web.UI.WebControls.Button btnBajar;
        protected System.Web.UI.WebControls.Label LblConsultabase;
        protected System.Web.UI.WebControls.Button btnSubirOrder;
        protected System.Web.UI.WebControls.Button btnAdicionarOrder;
        protected System.Web.UI.WebControls.Button btnEliminarOder;
        protected System.Web.UI.WebControls.Button btnBajarorder;
        protected System.Web.UI.WebControls.ListBox lstColumnas;
        protected System.Web.UI.WebControls.DropDownList ddlTipoTabla;
        protected System.Web.UI.WebControls.DropDownList ddlTabla;
        protected System.Web.UI.WebControls.DropDownList ddlTipoTablaFiltro;
        protected System.Web.UI.WebControls.DropDownList ddlTablaFiltro;
        protected System.Web.UI.WebControls.DropDownList ddlOperador;
        protected System.Web.UI.WebControls.Panel pnlColumnaFiltro;
        protected System.Web.UI.WebControls.Button btnEliminarFiltro;
        protected System.Web.UI.WebControls.ListBox lstFiltroAsignados;
        protected System.Web.UI.WebControls.CheckBox chkArchivoBase;
        protected System.Web.UI.WebControls.CheckBox chkReemplazar;
        protected System.Web.UI.WebControls.DropDownList ddlSeparador;
        protected System.Web.UI.WebControls.Button btnGenerarPeticion;
        protected System.Web.UI.WebControls.CheckBox ChkVerTextoSQL;
        protected System.Web.UI.WebControls.TextBox TxtSQL;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.DataGrid dtgDatos;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox TxtNombreConsulta;
        protected System.Web.UI.WebControls.Button BtnReestablecer;
        protected System.Web.UI.WebControls.Button BtnGuardar;
        protected System.Web.UI.WebControls.Button BtnNueva;
        protected System.Web.UI.WebControls.Button BtnEliminarConsulta;
        protected System.Web.UI.WebControls.DropDownList ddlConsultas;
        protected System.Web.UI.WebControls.Table tbParametros;
        protected System.Web.UI.WebControls.Button btnAdicionarFiltro;
        #endregion

        #region Metodos Generales

        /// <summary>
        /// Runs after Init has created Motor. Every request renders the search script and empties
        /// the message; postbacks also validate the anti-forgery token and empty the grid. Only the
        /// first request with a base code binds the table, variant and column lists and loads the
        /// stored query. A user without the role gets a message on the first visit and an HTTP 403
        /// on any postback.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // Throws when the posted anti-forgery token does not match, which ends the
                // postback before any event handler runs.
                AntiForgery.Validate();
            }

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            lblMensaje.Text = "";
            sCodConsultaBase = this.Page.Request.Params["CodConsultaBase"];
            // On the first visit the base query is also the current one; CargarDatos replaces this
            // value when another variant is chosen.
            if (!this.Page.IsPostBack) Session["CodConsulta"] = sCodConsultaBase;
            if (this.Page.IsPostBack)
            {
                // The grid is rebound empty on each postback, so earlier results disappear unless
                // btnAceptar runs again in this same request.
                this.dtgDatos.DataSource = null;
                this.dtgDatos.DataBind();
            }

            // Access needs the GestorConsulta role or a user name equal, ignoring case, to the
            // literal compared here.
            if (ValidarRolGestorConsulta() || Motor.Certificado.Usuario.ToUpper() == "HUMANO")
            {
                if (!this.Page.IsPostBack)
                {
                    // For that user the SQL checkbox is shown unchecked and the SQL text box
                    // becomes editable.
                    if (Motor.Certificado.Usuario.ToUpper() == "HUMANO")
                    {
                        this.ChkVerTextoSQL.Visible = true;
                        this.ChkVerTextoSQL.Checked = false;
                        this.TxtSQL.ReadOnly = false;
                    }

                    if (!string.IsNullOrWhiteSpace(sCodConsultaBase))
                    {
                        lblMensaje.Text = "";
                        // Table list for the chosen table type; the same data feeds both the
                        // select-side and the filter-side table dropdowns, so both start on the
                        // same tables.
                        using (TablaConsultaLsSel tcLsSel = new TablaConsultaLsSel(Motor, false, sCodConsultaBase, ddlTipoTabla.SelectedValue.ToString()))
                        {
                            tcLsSel.CargarDatos();
                            ddlTabla.DataSource = tcLsSel.DataSource;
                            ddlTabla.DataTextField = tcLsSel.DataTextField;
                            ddlTabla.DataValueField = tcLsSel.DataValueField;
                            ddlTabla.DataBind();
                            ddlTablaFiltro.DataSource = tcLsSel.DataSource;
                            ddlTablaFiltro.DataTextField = tcLsSel.DataTextField;
                            ddlTablaFiltro.DataValueField = tcLsSel.DataValueField;
                            ddlTablaFiltro.DataBind();
                        }

                        // The variants saved under this base query fill ddlConsultas.
                        using (ConsultaLsSel lsSel = new ConsultaLsSel(Motor, true, sCodConsultaBase))
                        {
                            lsSel.CargarDatos();
                            ddlConsultas.DataSource = lsSel.DataSource;
                            ddlConsultas.DataTextField = lsSel.DataTextField;
                            ddlConsultas.DataValueField = lsSel.DataValueField;
                            ddlConsultas.DataBind();
                        }

                        // The column lists read the table dropdowns bound just above, so these
                        // calls must come after that binding.
                        CargarColumnasSelect();
                        CargarColumnasFiltro();

                        // Clearing the three filter keys stops lstColumnasFiltro_Load from
                        // rebuilding a filter input left over from an earlier visit in the same
                        // session.
                        Session["Tabla"] = null;
                        Session["Columna"] = null;
                        Session["Operador"] = null;

                        CargarDatos(sCodConsultaBase);
                        bFormularioDisponible = true;
                    }
                    else bFormularioDisponible = false;
                }
            }
            else
            {
                lblMensaje.Text = "Ingreso Erroneo,El usuario no tiene Rol para Revisar el Modulo";
                // On a postback the denial becomes an HttpException with status 403 instead of
                // only a message.
                if (this.Page.IsPostBack) throw new HttpException(403, lblMensaje.Text);
            }

        }

        private void GestorConsultaUC_Init(object sender, EventArgs e)
        {
            // The cast throws if the session holds an object of another type; Motor carries the
            // user name later used for the role check, ownership and auditing.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Loads one stored query, base or variant, into the form. An empty code falls back to the
        /// base code; the base is read-only, so save and delete are disabled for it and enabled for
        /// any variant. Session["CodConsulta"] records the code for later handlers. The stored
        /// SELECT, ORDER BY and WHERE parts refill the three assigned lists, and their
        /// concatenation fills TxtSQL. Any exception is passed to UtilHGPrc.EventoCatch and its
        /// returned text is shown.
        /// </summary>
        private void CargarDatos(string sCodCosulta)
        {
            try
            {
                //Si la consulta no existe la lleva por defecto a la consulta base
                if (sCodCosulta == "") sCodCosulta = this.Page.Request.Params["CodConsultaBase"]; 

                //Configuración de la interfaz en modo edición o solo lectura
                if (sCodCosulta == this.Page.Request.Params["CodConsultaBase"])
                {
                    this.BtnGuardar.Enabled = false;
                    this.BtnEliminarConsulta.Enabled = false;
                }
                else
                {
                    this.BtnGuardar.Enabled = true;
                    this.BtnEliminarConsulta.Enabled = true;
                }

                Session["CodConsulta"] = sCodCosulta;

                GestorConsultaDs.Consulta_TDCDataTable dtConsulta;
                GestorConsultaDs.Consulta_TDCRow dr;

                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {             
                    Prc.Cargar(this.Page.Request.Params["CodConsultaBase"], sCodCosulta);

                    dtConsulta = Prc.bdGestorConsulta.DataSource;
                    // Exactly one row counts as found; zero or several rows show the not-found
                    // message and disable btnAceptar.
                    if (dtConsulta.Rows.Count == 1)
                    {
                        dr = (GestorConsultaDs.Consulta_TDCRow)dtConsulta.Rows[0];

                        // The four stored parts are joined with single spaces, e.g. SELECT A, FROM
                        // T, WHERE X and ORDER BY A become SELECT A FROM T WHERE X ORDER BY A.
                        this.TxtSQL.Text = dr.TextoSelect + " " + dr.TextoFrom + " " + dr.TextoWhere + " " + dr.TextoOrderBy;
                        
                        // The title shows the base query's name only when the base itself is
                        // loaded, so switching to a variant keeps the title set earlier.
                        if (sCodCosulta == this.Page.Request.Params["CodConsultaBase"])
                        {
                            LblConsultabase.Text = Titulo + dr.Consulta;
                        }

                        this.btnAceptar.Enabled = true;
                        this.btnGenerarPeticion.Enabled = true;

                        CargarDatosSelect(dr.TextoSelect.ToString());
                        CargarDatosOrder(dr.TextoOrderBy.ToString());
                        // The WHERE text is read relative to the base query so that the base
                        // condition is removed before the remaining filters are listed.
                        CargarDatosFiltro(dr.TextoWhere, this.Page.Request.Params["CodConsultaBase"]);

                        this.btnAceptar.Enabled = true;
                    }
                    else
                    {
                        lblMensaje.Text = "Esta Consulta no existe, Por Favor verifique";
                        this.btnAceptar.Enabled = false;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Turns stored SELECT text into the assigned-columns list. The text is upper-cased and
        /// every occurrence of SELECT is removed; GestorConsultaPrc.CargarSelect then splits the
        /// rest into the rows bound to lstColumnasAsignados. List items therefore show upper-cased
        /// column text.
        /// </summary>
        private void CargarDatosSelect(string TextoSelect)
        {
            try
            {
                string sText;

                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    sText = TextoSelect.ToUpper().Replace("SELECT", "");

                    Prc.CargarSelect(sText);

                    this.lstColumnasAsignados.DataSource = Prc.bdGestorConsulta.DataSourceColumnasSelect;
                    this.lstColumnasAsignados.DataTextField = Prc.bdGestorConsulta.DataTextFieldColumnasSelect;
                    this.lstColumnasAsignados.DataValueField = Prc.bdGestorConsulta.DataValueFieldColumnasSelect;
                    this.lstColumnasAsignados.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Same pattern for ORDER BY: the keyword is removed from the upper-cased text and the rest
        /// is parsed into lstOrderAsignados, so its entries match the text of those made by
        /// CargarDatosSelect.
        /// </summary>
        private void CargarDatosOrder(string TextoOder)
        {
            try
            {
                string sText;

                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    sText = TextoOder.ToUpper().Replace("ORDER BY", "");

                    Prc.CargarOrder(sText);

                    this.lstOrderAsignados.DataSource = Prc.bdGestorConsulta.DataSourceColumnasOrder;
                    this.lstOrderAsignados.DataTextField = Prc.bdGestorConsulta.DataTextFieldColumnasOrder;
                    this.lstOrderAsignados.DataValueField = Prc.bdGestorConsulta.DataValueFieldColumnasOrder;
                    this.lstOrderAsignados.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Fills lstFiltroAsignados with only the conditions the user added. The base query's own
        /// condition is upper-cased and removed from the upper-cased WHERE text. For example, if
        /// the stored text is that condition followed by ' and (X = 1)', only ' AND (X = 1)'
        /// reaches CargarFiltroGestor to be split into list items.
        /// </summary>
        private void CargarDatosFiltro(string TextoFiltro, string sCodCosultaBase)
        {
            string sText;
            string sCondicionBase = "";

            try
            {
                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    sCondicionBase = Prc.CondicionBase(sCodCosultaBase).ToUpper();
                    sText = TextoFiltro.ToUpper().Replace(sCondicionBase, "");

                    Prc.CargarFiltroGestor(sText);

                    this.lstFiltroAsignados.DataSource = Prc.bdGestorConsulta.DataSourceCodiciones;
                    this.lstFiltroAsignados.DataTextField = Prc.bdGestorConsulta.DataTextFieldCodiciones;
                    this.lstFiltroAsignados.DataValueField = Prc.bdGestorConsulta.DataValueFieldCodiciones;
                    this.lstFiltroAsignados.DataBind();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        #endregion

        #region Metodos con Codigo generado

        /// <summary>
        /// InitializeComponent must run before base.OnInit because base.OnInit raises the Init
        /// event, and the handler that creates Motor is attached inside InitializeComponent; in the
        /// other order Motor would stay null for the whole request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();

            base.OnInit(e);

        }
        
        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlTipoTabla.SelectedIndexChanged += new System.EventHandler(this.ddlTipoTabla_SelectedIndexChanged);
            this.ddlTabla.SelectedIndexChanged += new System.EventHandler(this.ddlTabla_SelectedIndexChanged);
            this.btnSubir.Click += new System.EventHandler(this.btnSubir_Click);
            this.btnBajar.Click += new System.EventHandler(this.btnBajar_Click);
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.btnSubirOrder.Click += new System.EventHandler(this.btnSubirOrder_Click);
            this.btnBajarorder.Click += new System.EventHandler(this.btnBajarorder_Click);
            this.btnAdicionarOrder.Click += new System.EventHandler(this.btnAdicionarOrder_Click);
            this.btnEliminarOder.Click += new System.EventHandler(this.btnEliminarOder_Click);
            this.ddlTipoTablaFiltro.SelectedIndexChanged += new System.EventHandler(this.ddlTipoTablaFiltro_SelectedIndexChanged);
            this.ddlTablaFiltro.SelectedIndexChanged += new System.EventHandler(this.ddlTablaFiltro_SelectedIndexChanged);
            this.lstColumnasFiltro.Load += new System.EventHandler(this.lstColumnasFiltro_Load);
            this.lstColumnasFiltro.SelectedIndexChanged += new System.EventHandler(this.lstColumnasFiltro_SelectedIndexChanged);
            this.ddlOperador.SelectedIndexChanged += new System.EventHandler(this.ddlOperador_SelectedIndexChanged);
            this.btnAdicionarFiltro.Click += new System.EventHandler(this.btnAdicionarFiltro_Click);
            this.btnEliminarFiltro.Click += new System.EventHandler(this.btnEliminarFiltro_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.BtnReestablecer.Click += new System.EventHandler(this.BtnReestablecer_Click);
            this.ddlConsultas.Load += new System.EventHandler(this.ddlConsultas_Load);
            this.ddlConsultas.SelectedIndexChanged += new System.EventHandler(this.ddlConsultas_SelectedIndexChanged);
            this.BtnEliminarConsulta.Click += new System.EventHandler(this.BtnEliminarConsulta_Click);
            this.BtnGuardar.Click += new System.EventHandler(this.BtnGuardar_Click);
            this.BtnNueva.Click += new System.EventHandler(this.BtnNueva_Click);
            this.btnGenerarPeticion.Click += new System.EventHandler(this.btnGenerarPeticion_Click);
            this.ChkVerTextoSQL.CheckedChanged += new System.EventHandler(this.ChkVerTextoSQL_CheckedChanged);
            this.dtgDatos.SelectedIndexChanged += new System.EventHandler(this.dtgDatos_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.GestorConsultaUC_Init);

        }

        #endregion
        #region 07/04/2018 - Generar Peticion
        /// <summary>
        /// Queues the current SQL as a request instead of running it in the page. When TxtSQL is
        /// hidden the SQL is first rebuilt from the lists, and any message from that rebuild
        /// aborts. The SQL, separator and current query code are wrapped in an XML document and the
        /// request row is inserted. ReportePrc then executes it with the overwrite and base-file
        /// options, and on success the user is sent on with the new request number.
        /// </summary>
        private void btnGenerarPeticion_Click(object sender, EventArgs e)
        {
            string sUsuarioCreo = "";
            if (!this.TxtSQL.Visible)
            {
                AplicarCambios(ModoGestor.N);
                // AplicarCambios reports failures only through lblMensaje, which Page_Load
                // emptied, so any text here means the rebuild failed.
                if (this.lblMensaje.Text != "") return;
            }
            // Read from session because the field does not survive between requests; the value
            // goes both into the XML and into EjecutarConsultaPRC.
            sCodConsulta = Convert.ToString(Session["CodConsulta"]);

            PeticionBD bdPeticion = new PeticionBD(Motor);
            long NumeroPeticionPadre;
            // The SQL sits inside a CDATA section so characters such as < and & in it stay literal
            // text within the XML.
            string sTextoGestorConsulta = "<?xml version='1.0' encoding='UTF-8' ?>" +
                                          "\r\n             <ParamGestorConsulta>" + string.Format("<CodConsultaBase>{0}</CodConsultaBase>", sCodConsulta) +
                                          string.Format("<Separador>{0}</Separador>", this.ddlSeparador.SelectedValue) +
                                          string.Format("<Sql><![CDATA[{0}]]></Sql>", this.TxtSQL.Text) +
                                          "</ParamGestorConsulta>";

            // The label stored with the request is the selected variant's name, or the base title
            // when the item with an empty value is selected.
            if (ddlConsultas.SelectedItem.Value != "") sUsuarioCreo = ddlConsultas.SelectedItem.Text;
            else sUsuarioCreo = this.LblConsultabase.Text;
            bool bActivoColaGestorConsultas = false;
            string sEstadoInicial = "I";
            bActivoColaGestorConsultas = (Motor.LeerConfiguracion(119, "N") == "S");
            if (!bActivoColaGestorConsultas)
                sEstadoInicial = "P";
            else
                sEstadoInicial = "I";
            try
            {
                using (GestorConsultaPrc gcPrc = new GestorConsultaPrc(Motor))
                {
                    // Checks permission E on the base query before anything is written; if this
                    // throws, no request row is inserted.
                    gcPrc.ValidarSeguridadConsulta(this.Page.Request.Params["CodConsultaBase"], "E"); 
                }

                // Insertar returns the new request number, which ties together the execution, the
                // session message and the text of the redirect.
                NumeroPeticionPadre = bdPeticion.Insertar(sUsuarioCreo, "GC", sTextoGestorConsulta, "ND", sEstadoInicial, 1);
                EvbeLio.Rpt.Proceso.ReportePrc bdReporte = new EvbeLio.Rpt.Proceso.ReportePrc(Motor);

                bdReporte.EjecutarConsultaPRC(NumeroPeticionPadre, this.chkReemplazar.Checked, this.chkArchivoBase.Checked, this.TxtSQL.Text, bActivoColaGestorConsultas, this.sCodConsulta, this.ddlSeparador.SelectedValue);

                Session["Mensaje"] = new Mensaje("Reporte", "E", " Peticion=" + NumeroPeticionPadre.ToString());
                RedireccionDesdeCRUD(null, "Se creó la petición " + NumeroPeticionPadre.ToString() + " en donde encontrará la información generada", "S");
            }
            catch (ApplicationException ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }

        }
        #endregion
        #region Events

        #region Select

        /// <summary>
        /// Changing the select-side table refreshes its available columns.
        /// </summary>
        private void ddlTabla_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.CargarColumnasSelect();
        }

        /// <summary>
        /// Lists the columns of the table chosen in ddlTabla. The item text is stripped of spaces
        /// and split at '-', and the second piece is passed as the table name; 'Ventas - VTA'
        /// becomes 'Ventas-VTA' and yields 'VTA'. Text without a '-' makes index 1 out of range.
        /// Nothing happens when the dropdown has no items.
        /// </summary>
        private void CargarColumnasSelect()
        {
            if (ddlTabla.Items.Count > 0)
            {
                string[] TablaSeleccionada;
                TablaSeleccionada = ddlTabla.SelectedItem.Text.Replace(" ", "").Split('-');
                using (GestorConsultaBD boGestorConsulta = new GestorConsultaBD(Motor))
                {
                    boGestorConsulta.LeerTablaColumna(ddlTabla.SelectedItem.Value, TablaSeleccionada[1]);
                    Mostrar_ListViewSelect(boGestorConsulta.dsDatos);
                }
            }
        }

        /// <summary>
        /// Filter-side twin of CargarColumnasSelect reading ddlTablaFiltro; it also clears the
        /// column selection so no filter column appears chosen until the user picks one.
        /// </summary>
        private void CargarColumnasFiltro()
        {
            if (ddlTablaFiltro.Items.Count > 0)
            {
                string[] TablaSeleccionada;
                TablaSeleccionada = ddlTablaFiltro.SelectedItem.Text.Replace(" ", "").Split('-');
                using (GestorConsultaBD boGestorConsulta = new GestorConsultaBD(Motor))
                {
                    boGestorConsulta.LeerTablaColumnaFiltro(ddlTablaFiltro.SelectedItem.Value, TablaSeleccionada[1]);
                    Mostrar_ListViewFiltro(boGestorConsulta.dsDatos);
                    lstColumnasFiltro.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Copies the selected available column into the assigned list unless an item with the same
        /// text is already there. The selected ListItem object itself is added, still marked
        /// selected, so the selections in both assigned lists are cleared first: a single-selection
        /// ListBox with two selected items cannot be rendered.
        /// </summary>
        private void btnAdicionar_Click(object sender, EventArgs e)
        {
            if (lstColumnasAsignados.SelectedItem != null)
            {
                lstColumnasAsignados.SelectedItem.Selected = false;
            }

            if (lstOrderAsignados.SelectedItem != null)
            {
                lstOrderAsignados.SelectedItem.Selected = false;
            }

            if (lstColumnas.SelectedItem != null)
            {
                if (!Consultar_ListViewSelect(lstColumnas.SelectedItem))
                {
                    lstColumnasAsignados.Items.Add(lstColumnas.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Linear search on display text only; values are ignored, so two columns with equal text
        /// count as duplicates.
        /// </summary>
        public bool Consultar_ListViewSelect(ListItem item)
        {
            int iQtyItems = lstColumnasAsignados.Items.Count;
            for (int i = 0; i < iQtyItems; i++)
            {
                if (item.Text == lstColumnasAsignados.Items[i].Text)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same text-only duplicate check, for the order list.
        /// </summary>
        public bool Consultar_ListViewOrder(ListItem item)
        {
            int iQtyItems = lstOrderAsignados.Items.Count;
            for (int i = 0; i < iQtyItems; i++)
            {
                if (item.Text == lstOrderAsignados.Items[i].Text)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the SELECT clause from the assigned list in its displayed order, comma-separated
        /// with a trailing space; items A and B give 'SELECT A,B '. With no items the loop leaves i
        /// at 0, and the base query's own SELECT text from SelectBase is returned instead, so the
        /// column list is never empty.
        /// </summary>
        public string GenerarTextoSelect()
        {
            StringBuilder strSelect = new StringBuilder();
            strSelect.Append("SELECT ");
            int iQtyItems = lstColumnasAsignados.Items.Count;
            int i;
            for (i = 0; i < iQtyItems; i++)
            {
                // The last item gets a space instead of a comma so the clause ends cleanly before
                // FROM.
                if (i == (iQtyItems - 1))
                    strSelect.AppendFormat("{0} ", this.lstColumnasAsignados.Items[i].Text);
                else
                    strSelect.AppendFormat("{0},", this.lstColumnasAsignados.Items[i].Text);
            }
            if (i == 0)
            {
                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                { 
                    return Prc.SelectBase(Request.Params["CodConsultaBase"]);
                }
            }
            else
                return strSelect.ToString();
        }

        /// <summary>
        /// Joins the assigned filter items as 'and' conditions after a leading space, with no
        /// separator between items. '(X = 1)' and '(Y = 2)' give ' and (X = 1)and (Y = 2)', which
        /// still parses because AdicionarFiltro parenthesises every item. No items gives a single
        /// space. The leading 'and' relies on a condition already preceding it in the WHERE text.
        /// </summary>
        public string GenerarTextoFiltro()
        {
            StringBuilder strFiltro = new StringBuilder();
            strFiltro.Append(" ");
            int iQtyItems = lstFiltroAsignados.Items.Count;
            for (int i = 0; i < iQtyItems; i++ )
            {
                strFiltro.AppendFormat("and {0}", this.lstFiltroAsignados.Items[i].Text);
            }
            
            return strFiltro.ToString();            
        }

        /// <summary>
        /// Builds ORDER BY the same way as GenerarTextoSelect, but an empty list returns an empty
        /// string so the query simply has no ordering.
        /// </summary>
        public string GenerarTextoOrder()
        {
            StringBuilder strOrder = new StringBuilder();
            strOrder.Append("ORDER BY ");
            int iQtyItems = lstOrderAsignados.Items.Count;
            int i;
            for (i = 0; i < iQtyItems; i++)
            {
                if (i == (iQtyItems - 1))
                    strOrder.AppendFormat("{0} ", this.lstOrderAsignados.Items[i].Text);
                else
                    strOrder.AppendFormat("{0},", this.lstOrderAsignados.Items[i].Text);
            }
            if (i == 0)
                return "";
            else
                return strOrder.ToString();
        }

        /// <summary>
        /// Binds the available columns with ColumnaAlias as text and Tabla as value; only the text
        /// ends up in the SELECT clause.
        /// </summary>
        public void Mostrar_ListViewSelect(DataSet Datos)
        {
            lstColumnas.Items.Clear();
            lstColumnas.DataSource = Datos;
            lstColumnas.DataTextField = "ColumnaAlias";
            lstColumnas.DataValueField = "Tabla";
            lstColumnas.DataBind();
            lstColumnas.ClearSelection();
        }

        /// <summary>
        /// Same fields for the filter columns; DataBind replaces the previous items because
        /// AppendDataBoundItems is not set. Text and value are later split at '.' by
        /// lstColumnasFiltro_SelectedIndexChanged and passed on to AdicionarFiltro.
        /// </summary>
        public void Mostrar_ListViewFiltro(DataSet Datos)
        {
            this.lstColumnasFiltro.DataSource = Datos;
            this.lstColumnasFiltro.DataTextField = "ColumnaAlias";
            this.lstColumnasFiltro.DataValueField = "Tabla";
            this.lstColumnasFiltro.DataBind();
        }

        /// <summary>
        /// Removes the selected assigned column, after first removing any order entry with the same
        /// text, so the order list never names a column missing from the select list. The order
        /// selection is cleared beforehand.
        /// </summary>
        private void btnEliminar_Click(object sender, EventArgs e)
        {
            if (lstColumnasAsignados.SelectedItem != null)
            {
                lstOrderAsignados.ClearSelection();

                //Revisar si existe el elemento en order si es asi lo elimina
                ListItem item = lstOrderAsignados.Items.FindByText(lstColumnasAsignados.SelectedItem.Text);
                if (item != null)
                    lstOrderAsignados.Items.Remove(lstOrderAsignados.Items.FindByText(lstColumnasAsignados.SelectedItem.Text));

                lstColumnasAsignados.Items.Remove(lstColumnasAsignados.SelectedItem);
            }
        }

        /// <summary>
        /// Rebinds the select-side tables for the new table type using the current query code from
        /// session, not the base code used in Page_Load, then reloads the columns.
        /// </summary>
        private void ddlTipoTabla_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            sCodConsulta = Session["CodConsulta"].ToString();

            using (TablaConsultaLsSel tcLsSel = new TablaConsultaLsSel(Motor, false, sCodConsulta, ddlTipoTabla.SelectedValue.ToString()))
            {
                tcLsSel.CargarDatos();
                ddlTabla.DataSource = tcLsSel.DataSource;
                ddlTabla.DataTextField = tcLsSel.DataTextField;
                ddlTabla.DataValueField = tcLsSel.DataValueField;
                ddlTabla.DataBind();
            }

            CargarColumnasSelect();
        }

        /// <summary>
        /// Moves the selected column one place up by inserting the same item above it and removing
        /// its old position, which has shifted down by one. Example: [A,B,C] with B selected;
        /// insert at 0 gives [B,A,B,C], and RemoveAt(2) gives [B,A,C]. The first item stays where
        /// it is.
        /// </summary>
        private void btnSubir_Click(object sender, EventArgs e)
        {
            if (lstColumnasAsignados.SelectedItem != null)
            {
                if (lstColumnasAsignados.Items.IndexOf(lstColumnasAsignados.SelectedItem) != 0)
                {
                    int i = lstColumnasAsignados.Items.IndexOf(lstColumnasAsignados.SelectedItem);
                    lstColumnasAsignados.Items.Insert((i - 1), lstColumnasAsignados.SelectedItem);
                    lstColumnasAsignados.Items.RemoveAt(i + 1);

                }
            }
        }

        /// <summary>
        /// Moves one place down: [A,B,C] with B at 1; insert at 3 gives [A,B,C,B], and RemoveAt(1)
        /// gives [A,C,B]. The guard on the last index keeps Insert within range, since i + 2 would
        /// pass Count for the last item.
        /// </summary>
        private void btnBajar_Click(object sender, EventArgs e)
        {
            int i;
            int itot = lstColumnasAsignados.Items.Count - 1;
            if (lstColumnasAsignados.SelectedItem != null)
            {
                if (lstColumnasAsignados.Items.IndexOf(lstColumnasAsignados.SelectedItem) != itot)
                {
                    i = lstColumnasAsignados.Items.IndexOf(lstColumnasAsignados.SelectedItem);
                    lstColumnasAsignados.Items.Insert((i + 2), lstColumnasAsignados.SelectedItem);
                    lstColumnasAsignados.Items.RemoveAt(i);
                }
            }
        }

        private void AplicarCambios(ModoGestor Modo)
        {
            string sSelect = "";
            string sFrom = "";
            string sRelacion = "";
            string sCondicion = "";
            string sFiltro = "";
            string sTablasBase = "";
            string sOrderby = "";
            string sTablasParam = "";
            // Session["CodConsulta"] must already be set, by Page_Load or CargarDatos; this read
            // is outside the try, so an exception here is not caught below.
            sCodConsulta = Session["CodConsulta"].ToString();
            try
            {
               
                sSelect = GenerarTextoSelect();
                sOrderby = GenerarTextoOrder();

                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    sCondicion = Prc.CondicionBase(Request.Params["CodConsultaBase"]);
                    sTablasBase = Prc.TablasBase(Request.Params["CodConsultaBase"]);
                }

                sFiltro = GenerarTextoFiltro();
                

                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    sFrom = Prc.GenerarTextoFrom(sSelect, sFiltro, sTablasBase, Request.Params["CodConsultaBase"]);

                    // The base tables are removed, upper-cased, from the FROM text so only added
                    // tables reach GenerarTextoRelacion; with no base tables an empty string is
                    // passed instead.
                    if (!string.IsNullOrWhiteSpace(sTablasBase))
                    { 
                        sRelacion = Prc.GenerarTextoRelacion(sFrom.Replace(sTablasBase.ToUpper(),""), Request.Params["CodConsultaBase"]);
                    }
                    else
                    {
                        sRelacion = Prc.GenerarTextoRelacion(string.Empty, Request.Params["CodConsultaBase"]);
                    }

                    // Reads the mandatory parameter inputs rebuilt into tbParametros; the returned
                    // text goes only into the TxtSQL statement below, not into what is stored.
                    sTablasParam = ProcesarParametroObligatorios(this.Page.Request.Params["CodConsultaBase"]);


                    // Updates happen only for a variant; in mode U with the base query current,
                    // nothing is written and only TxtSQL is refreshed.
                    if ((Modo == ModoGestor.U) && (sCodConsulta != Request.Params["CodConsultaBase"].ToString()))
                    {
                        // The stored WHERE text is base condition, join text and filters separated
                        // by spaces; CargarDatosFiltro later strips the base condition from it to
                        // recover the filter list.
                        Prc.ActualizarConsulta(Request.Params["CodConsultaBase"],
                                  sCodConsulta,
                                  sSelect,
                                  sFrom,
                                  (sCondicion + " " + sRelacion + " " + sFiltro),string.Empty,
                                  sOrderby);
                        MostrarMensajes("La información se guardó correctamente. CodConsulta = " + sCodConsulta, ExcepcionTipo.Cuerpo);
                    }

                    if (Modo == ModoGestor.I)
                    {
                        // The insert uses the code prepared in BtnNueva, the typed name, the
                        // current user as owner and the same composed parts; join text and filters
                        // are concatenated without a space here because sFiltro already begins
                        // with one.
                        Prc.InsertarConsulta(
                            Session["CodConsultaNueva"].ToString(),
                            this.TxtNombreConsulta.Text,
                            "ND",
                            Motor.Certificado.Usuario,
                            sSelect,
                            sFrom,
                            (sCondicion + " " + sRelacion + sFiltro),
                            sOrderby, Request.Params["CodConsultaBase"], 1);
                        MostrarMensajes("El registro se creó correctamente. CodConsulta = " + sCodConsulta, ExcepcionTipo.Cuerpo);
                    }
                }
                // Parts are placed as SELECT, FROM, base condition, parameter tables, joins,
                // filters and ORDER BY, separated by spaces; empty parts only leave extra spaces
                // behind.
                this.TxtSQL.Text = string.Format("{0} {1} {2} {3} {4} {5} {6}", sSelect, sFrom, sCondicion, sTablasParam, sRelacion, sFiltro, sOrderby);

            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Same move-up steps as btnSubir, applied to the order list.
        /// </summary>
        private void btnSubirOrder_Click(object sender, EventArgs e)
        {
            if (lstOrderAsignados.SelectedItem != null)
            {
                if (lstOrderAsignados.Items.IndexOf(lstOrderAsignados.SelectedItem) != 0)
                {
                    int i = lstOrderAsignados.Items.IndexOf(lstOrderAsignados.SelectedItem);
                    lstOrderAsignados.Items.Insert((i - 1), lstOrderAsignados.SelectedItem);
                    lstOrderAsignados.Items.RemoveAt(i + 1);

                }
            }
        }

        /// <summary>
        /// Same move-down steps as btnBajar, applied to the order list.
        /// </summary>
        private void btnBajarorder_Click(object sender, EventArgs e)
        {
            int i;
            int itot = lstOrderAsignados.Items.Count - 1;
            if (lstOrderAsignados.SelectedItem != null)
            {
                if (lstOrderAsignados.Items.IndexOf(lstOrderAsignados.SelectedItem) != itot)
                {
                    i = lstOrderAsignados.Items.IndexOf(lstOrderAsignados.SelectedItem);
                    lstOrderAsignados.Items.Insert((i + 2), lstOrderAsignados.SelectedItem);
                    lstOrderAsignados.Items.RemoveAt(i);
                }
            }
        }

        #endregion
        
        #region Filtro

        /// <summary>
        /// Picking another filter table discards the dynamic value input and the message before the
        /// columns are listed again.
        /// </summary>
        private void ddlTablaFiltro_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Reiniciar();
            this.CargarColumnasFiltro();
        }

        /// <summary>
        /// Rebinds the filter-side tables for the new type using the current query code from
        /// session, then clears the value panel and lists the columns again.
        /// </summary>
        private void ddlTipoTablaFiltro_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            sCodConsulta = Session["CodConsulta"].ToString();

            using (TablaConsultaLsSel tcLsSel = new TablaConsultaLsSel(Motor, false, sCodConsulta, ddlTipoTablaFiltro.SelectedValue.ToString()))
            {
                tcLsSel.CargarDatos();
                ddlTablaFiltro.DataSource = tcLsSel.DataSource;
                ddlTablaFiltro.DataTextField = tcLsSel.DataTextField;
                ddlTablaFiltro.DataValueField = tcLsSel.DataValueField;
                ddlTablaFiltro.DataBind();

                this.CargarColumnasFiltro();
            }
            Reiniciar();
            this.CargarColumnasFiltro();
        }

        /// <summary>
        /// Builds one table row per mandatory input parameter of the base query: a caption cell,
        /// then an input whose kind follows ControlVisual. Input IDs are a prefix, '_' and
        /// CodParametro, which ProcesarParametroObligatorios splits apart again, and TipoDato and
        /// Parametro are kept as attributes for it. Called from ddlConsultas_Load on every request,
        /// so posted values and TextChanged events find their controls.
        /// </summary>
        private void CargarParametroObligatorios(string CodConsulta)
        {
            TableRow r;
            TableCell c;
            TextBox txt = null, desc = null;
            DropDownList ddl;
            Button btn = null;
            LsSel lsSel = new LsSel(Motor);
            GestorConsultaDs.ParamEntradaObligatorioDataTable dtConsulta;
            string sCondicion = "";
 
            BuscarDescripcion BD = new BuscarDescripcion(Motor);

            using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
            {
                Prc.CargarParamEntradaObligatorio(CodConsulta);
                dtConsulta = (GestorConsultaDs.ParamEntradaObligatorioDataTable)Prc.bdGestorConsulta.DataSourceParamEntradaObligatorio;
            }

            // With no mandatory parameters the table is emptied so no rows remain.
            if (dtConsulta.Rows.Count == 0)
            {
                tbParametros.Dispose();
                tbParametros.Rows.Clear();
            }
            foreach (GestorConsultaDs.ParamEntradaObligatorioRow dr in dtConsulta.Rows)
            {
                sCondicion = "";
                // A null Condicion becomes an empty string so it can be passed on as the lookup
                // filter.
                if (!dr.IsCondicionNull()) sCondicion = dr.Condicion;
                r = new TableRow();
                c = new TableCell();
                c.Text = dr["Parametro"].ToString();
                r.Cells.Add(c);

                c = new TableCell();
                r.Cells.Add(c);

                switch (dr["ControlVisual"].ToString())
                {
                    // Plain text input pre-filled with the default value.
                    case "txt":
                        txt = new TextBox();
                        txt.ID = "txtParam_" + dr["CodParametro"].ToString();
                        c.Controls.Add(txt);
                        txt.Text = dr["ValorXDefecto"].ToString();
                        txt.Attributes.Add("TipoDato", dr.TipoDato);
                        txt.Attributes.Add("Parametro", dr.Parametro);
                        txt.CssClass = "form-control";
                        break;
                    // Dropdown filled from an inline pipe-separated list when no Tabla is set, or
                    // from a table lookup through LsSel otherwise; view state is off while items
                    // are added and switched back on afterwards.
                    case "ddl":
                        ddl = new DropDownList();
                        ddl.EnableViewState = false;
                        ddl.ID = "ddlParam_" + dr["CodParametro"].ToString();
                        ddl.Attributes.Add("TipoDato", dr.TipoDato);
                        ddl.Attributes.Add("Parametro", dr.Parametro);
                        ddl.CssClass = "form-control";
                        c.Controls.Add(ddl);

                        if ((dr.IsTablaNull() || (dr.Tabla.Trim() == "")))
                        {
                            CargarCombo(ddl, dr.CodigoCampo, dr.DescripcionCampo);
                        }
                        else
                        {
                            lsSel.Configurar(dr.Tabla, dr.CodigoCampo, dr.DescripcionCampo, sCondicion, dr.DescripcionCampo);
                            lsSel.CargarDatos();


                            ddl.DataSource = lsSel.DataSource;
                            ddl.DataTextField = lsSel.DataTextField;
                            ddl.DataValueField = lsSel.DataValueField;
                            ddl.DataBind();
                        }

                        ddl.EnableViewState = true;
                        break;
                    // Lookup input made of a posting text box, a '...' button in its own cell and
                    // a read-only description box in a further cell. When Tabla is set, the
                    // description for the default value is looked up, with the code formatted as a
                    // number for type N and as text otherwise. txtParam_TextChanged refreshes it
                    // when the code changes.
                    case "btn":
                        txt = new TextBox();
                        txt.ID = "txtParam_" + dr["CodParametro"].ToString();
                        c.Controls.Add(txt);
                        txt.Text = dr["ValorXDefecto"].ToString();
                        txt.AutoPostBack = true;
                        txt.CssClass = "form-control";
                        txt.Attributes.Add("Tabla", dr.Tabla);
                        txt.Attributes.Add("CodigoCampo", dr.CodigoCampo);
                        txt.Attributes.Add("DescripcionCampo", dr.DescripcionCampo);
                        txt.Attributes.Add("Condicion", sCondicion);
                        txt.Attributes.Add("TipoDato", dr.TipoDato);
                        txt.Attributes.Add("Parametro", dr.Parametro);
                        txt.TextChanged += new System.EventHandler(this.txtParam_TextChanged);

                        btn = new Button();
                        c = new TableCell();
                        btn.ID = "btnParam_" + dr["CodParametro"].ToString();
                        c.Controls.Add(btn);
                        btn.Text = "...";
                        btn.CssClass = "form-control";


                        r.Cells.Add(c);

                        c = new TableCell();
                        r.Cells.Add(c);

                        desc = new TextBox();
                        desc.ID = "txtDesc_" + dr["CodParametro"].ToString();
                        c.Controls.Add(desc);
                        desc.CssClass = "form-control";
                        desc.ReadOnly = true;
                        desc.Width = 250;

                        if (!dr.IsTablaNull())
                        {
                            if (dr.Tabla.Trim() != "")
                            {
                                BD.Configurar(dr.Tabla, dr.CodigoCampo, dr.DescripcionCampo, sCondicion);
                                if (dr.TipoDato == "N") desc.Text = BD.Valor(Motor.Sql.Numero(dr.ValorXDefecto));
                                else desc.Text = BD.Valor(Motor.Sql.Cadena(dr.ValorXDefecto));
                            }
                        }
                        break;
                }

                this.tbParametros.Rows.Add(r);
                // The onclick script is attached only after the row has joined tbParametros,
                // because the ClientID values of the text and description boxes depend on their
                // place in the control tree; txt, desc and btn still refer to this row's controls
                // because the btn case has just assigned them.
                if (dr["ControlVisual"].ToString() == "btn")
                    btn.Attributes.Add("onclick", BuscarJs.BuscarIl(dr.Tabla, dr.CodigoCampo, dr.DescripcionCampo, sCondicion, txt.ClientID, desc.ClientID));

            }
        }


        /// <summary>
        /// Collects the values entered in tbParametros as XML and has GestorConsultaPrc check them
        /// against the query's mandatory parameters, returning the text it produces. Every control
        /// in the table is cast to TableRow and each row child to TableCell, which matches what
        /// CargarParametroObligatorios builds. Buttons and description boxes fall through because
        /// their prefixes are neither txtParam nor ddlParam.
        /// </summary>
        private string ProcesarParametroObligatorios(string CodConsulta)
        {
            string sIdControl, sTipoControl, sValor;
            DropDownList ddlParam;
            TableRow r;
            TableCell c;
            string sTipoDato = "C";

            string sID = "";
            string sParamEntradaXML = "";
            string sTablasParametros = "";


            using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
            {
                Prc.CargarParametros(CodConsulta);

                GestorConsultaDs.ParametroDataTable dtParam = (GestorConsultaDs.ParametroDataTable)Prc.bdGestorConsulta.DataSourceParametro;

                lblMensaje.Text = "";

                foreach (Control m in tbParametros.Controls)
                {
                    r = (TableRow)m;
                    foreach (Control n in r.Controls)
                    {
                        c = (TableCell)n;
                        foreach (Control o in c.Controls)
                        {

                            if (o.ID.IndexOf('_') >= 0)
                            {
                                // 'txtParam_7' splits into the type 'txtParam' and the id '7'; the
                                // id part is not used afterwards.
                                sTipoControl = o.ID.Split('_')[0];
                                sIdControl = o.ID.Split('_')[1];
                                sValor = "";

                                if (sTipoControl == "txtParam")
                                {
                                    TextBox txtParam = (TextBox)o;
                                    sTipoDato = txtParam.Attributes["TipoDato"].ToString();
                                    sValor = txtParam.Text;
                                    // Text inputs count only for type N, C or F; each value
                                    // becomes an element named after the parameter, e.g. parameter
                                    // Cliente with text 10 gives
                                    // <Cliente><Valor>10</Valor></Cliente>.
                                    if (txtParam.Attributes["TipoDato"] == "N" || txtParam.Attributes["TipoDato"] == "C" || txtParam.Attributes["TipoDato"] == "F")
                                    {
                                        sValor = txtParam.Text;
                                        sID += string.Format("<{0}><Valor>{1}</Valor></{0}>", txtParam.Attributes["Parametro"], sValor);
                                    }
                                }
                                else if (sTipoControl == "ddlParam")
                                {
                                    ddlParam = (DropDownList)o;
                                    sTipoDato = ddlParam.Attributes["TipoDato"].ToString();
                                    sValor = ddlParam.SelectedValue;
                                    // Dropdown values are included whatever their type.
                                    sID += string.Format("<{0}><Valor>{1}</Valor></{0}>", ddlParam.Attributes["Parametro"], sValor);
                                }
                            }
                        }
                    }
                }
                // The fragments are wrapped in one ParamObligatorio root before validation.
                sParamEntradaXML = "<?xml version='1.0' encoding='ISO-8859-1' ?>" +
                                "<ParamObligatorio>" + sID + "</ParamObligatorio>";
                
                sTablasParametros = Prc.ValidarParamObligatorio(sParamEntradaXML, CodConsulta);

                return sTablasParametros;
            }
        }

        /// <summary>
        /// Builds the value input for the filter being edited into pnlColumnaFiltro, as column
        /// panels p1 holding group panels p2. Its shape depends first on the operator and then on
        /// the column's ControlVisual. The Validar, TipoDato and Columna attributes tell
        /// btnAdicionarFiltro how to read it. Called on column or operator change and from
        /// lstColumnasFiltro_Load on every request, so the inputs exist again when the add button
        /// posts back. Nothing is built unless exactly one parameter row is found.
        /// </summary>
        private void CargarParametro(string Tabla, string Columna, string Operador)
        {
            GestorConsultaDs.ParametroEntradaDataTable dtParametro;
            GestorConsultaDs.ParametroEntradaRow dr;

            Panel p1, p2;
            TextBox txt = null, desc = null;
            DropDownList ddl;
            Button btnBuscar = null;
            ListBox lst = null;
            string sCondicion = "";
            LsSel lsSel = new LsSel(Motor);

            BuscarDescripcion BD = new BuscarDescripcion(Motor);

            try
            {
                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    Prc.CargarParametro(Tabla, Columna);

                    dtParametro = (GestorConsultaDs.ParametroEntradaDataTable)Prc.bdGestorConsulta.DataSourceParametroEntrada;

                    if (dtParametro.Rows.Count == 1)
                    {
                        dr = (GestorConsultaDs.ParametroEntradaRow)dtParametro.Rows[0];
                        sCondicion = "";
                        if (!dr.IsCondicionNull()) sCondicion = dr.Condicion;
                        p1 = new Panel();
                        p1.CssClass = "col-sm-3 col-10";
                        p2 = new Panel();
                        p2.CssClass = "form-group";
                        p1.Controls.Add(p2);

                        p1.Controls.Add(p2);
                        // Null tests need no value and like operators take free text, so these
                        // operators get a single text box whatever ControlVisual says.
                        if (Operador == "is not null" || Operador == "is null" ||
                            Operador == "like %valor%" || Operador == "like valor%" ||
                            Operador == "like %valor" || Operador == "not like %valor%" ||
                            Operador == "not like valor%" || Operador == "not like %valor")
                        {
                            txt = new TextBox();
                            txt.ID = "txtParam_" + dr.Columna.ToString();
                            p2.Controls.Add(txt);
                            txt.Text = dr.ValorXDefecto.ToString();
                            txt.Attributes.Add("TipoDato", dr.TipoDato);
                            txt.Attributes.Add("Columna", dr.Columna);
                            txt.CssClass = "form-control";
                            txt.ReadOnly = true;

                            // Null tests show a read-only caption marked Validar N, so
                            // btnAdicionarFiltro passes the text through unchanged and
                            // AdicionarFiltro ignores it for these operators.
                            if (Operador == "is not null")
                            {
                                txt.Text = "No Igual a Nulo";
                                txt.Attributes.Add("Validar", "N");
                            }
                            else if (Operador == "is null")
                            {
                                txt.Text = "Igual a Nulo";
                                txt.Attributes.Add("Validar", "N");
                            }
                            else if (Operador == "like %valor%" || Operador == "like valor%" ||
                                     Operador == "like %valor" || Operador == "not like %valor%" ||
                                     Operador == "not like valor%" || Operador == "not like %valor")
                            {
                                // Like operators get an editable empty box marked Validar S, so
                                // the text is checked and formatted by TipoDato before
                                // AdicionarFiltro strips its quotes.
                                txt.Text = "";
                                txt.Attributes.Add("Validar", "S");
                                txt.ReadOnly = false;
                            }
                            else
                                txt.Text = "Error";
                        }
                        else
                        {
                            switch (dr.ControlVisual.ToString())
                            {
                                case "txt":
                                    txt = new TextBox();
                                    txt.ID = "txtParam_" + dr.Columna.ToString();
                                    p2.Controls.Add(txt);
                                    txt.Text = dr.ValorXDefecto.ToString();
                                    txt.Attributes.Add("TipoDato", dr.TipoDato);
                                    txt.CssClass = "form-control";
                                    txt.Attributes.Add("Validar", "S");
                                    txt.Attributes.Add("Columna", dr.Columna);
                                    break;
                                case "ddl":
                                    // Single comparisons get a dropdown; in and not in get a
                                    // multi-select ListBox with the lstParam prefix, whose
                                    // selected values btnAdicionarFiltro joins into one list.
                                    if (Operador != "in" && Operador != "not in")
                                    {
                                        ddl = new DropDownList();
                                        ddl.EnableViewState = false;
                                        ddl.ID = "ddlParam_" + dr.Columna.ToString();
                                        ddl.CssClass = "form-control";
                                        ddl.Attributes.Add("TipoDato", dr.TipoDato);
                                        p2.Controls.Add(ddl);

                                        // With no TablaParametro the items come from the
                                        // pipe-separated CodigoCampo and DescripcionCampo strings;
                                        // otherwise LsSel reads them from that table.
                                        if ((dr.IsTablaParametroNull() || (dr.TablaParametro.Trim() == "")))
                                        {
                                            CargarCombo(ddl, dr.CodigoCampo, dr.DescripcionCampo);
                                        }
                                        else
                                        {
                                            lsSel.Configurar(dr.TablaParametro, dr.CodigoCampo, dr.DescripcionCampo, sCondicion, dr.DescripcionCampo);
                                            lsSel.CargarDatos();


                                            ddl.DataSource = lsSel.DataSource;
                                            ddl.DataTextField = lsSel.DataTextField;
                                            ddl.DataValueField = lsSel.DataValueField;
                                            ddl.DataBind();

                                        }

                                        ddl.EnableViewState = true;
                                    }
                                    else
                                    {
                                        lst = new ListBox();
                                        lst.EnableViewState = false;
                                        lst.SelectionMode = System.Web.UI.WebControls.ListSelectionMode.Multiple;
                                        lst.ID = "lstParam_" + dr.Columna.ToString();
                                        lst.Attributes.Add("TipoDato", dr.TipoDato);
                                        p2.Controls.Add(lst);

                                        if ((dr.IsTablaParametroNull() || (dr.TablaParametro.Trim() == "")))
                                        {
                                            CargarListBox(lst, dr.CodigoCampo, dr.DescripcionCampo);
                                        }
                                        else
                                        {
                                            lsSel.Configurar(dr.TablaParametro, dr.CodigoCampo, dr.DescripcionCampo, sCondicion, dr.DescripcionCampo);
                                            lsSel.CargarDatos();

                                            lst.DataSource = lsSel.DataSource;
                                            lst.DataTextField = lsSel.DataTextField;
                                            lst.DataValueField = lsSel.DataValueField;
                                            lst.DataBind();

                                            lst.EnableViewState = true;
                                        }
                                    }
                                    break;
                                case "btn":
                                    // The lookup layout adds three column panels to
                                    // pnlColumnaFiltro: this one with the text box, one with the
                                    // '...' button, and one with the read-only description box,
                                    // which is the p1 added after the switch.
                                    this.pnlColumnaFiltro.Controls.Add(p1);
                                    txt = new TextBox();
                                    txt.ID = "txtParam_" + dr.Columna.ToString();
                                    txt.CssClass = "form-control";
                                    p2.Controls.Add(txt);
                                    txt.Text = dr.ValorXDefecto.ToString();
                                    txt.AutoPostBack = true;
                                    txt.Attributes.Add("Columna", dr.Columna);
                                    txt.Attributes.Add("Tabla", dr.TablaParametro);
                                    txt.Attributes.Add("CodigoCampo", dr.CodigoCampo);
                                    txt.Attributes.Add("DescripcionCampo", dr.DescripcionCampo);
                                    txt.Attributes.Add("Condicion", sCondicion);
                                    txt.Attributes.Add("TipoDato", dr.TipoDato);
                                    txt.Attributes.Add("Validar", "S");
                                    txt.TextChanged += new System.EventHandler(this.txtParam_TextChanged);

                                    p1 = new Panel();
                                    p1.CssClass = "col-sm-1 col-2 text-center";
                                    p2 = new Panel();
                                    p2.CssClass = "form-group";

                                    btnBuscar = new Button();
                                    btnBuscar.CssClass = "btn btn-default btn-sm";
                                    btnBuscar.ID = "btnParam_" + dr.Columna.ToString();
                                    p2.Controls.Add(btnBuscar);
                                    btnBuscar.Text = "...";

                                    p1.Controls.Add(p2);
                                    this.pnlColumnaFiltro.Controls.Add(p1);
                                    p1 = new Panel();
                                    p1.CssClass = "col-sm-8";
                                    p2 = new Panel();
                                    p2.CssClass = "form-group";

                                    p1.Controls.Add(p2);

                                    desc = new TextBox();
                                    desc.ID = "txtDesc_" + dr.Columna.ToString();
                                    desc.CssClass = "form-control";
                                    p2.Controls.Add(desc);
                                    desc.ReadOnly = true;

                                    // The default value's description is looked up only when a
                                    // lookup table is configured, with the code formatted as a
                                    // number for type N and as text otherwise.
                                    if (!dr.IsTablaParametroNull())
                                    {
                                        if (dr.TablaParametro.Trim() != "")
                                        {
                                            BD.Configurar(dr.TablaParametro, dr.CodigoCampo, dr.DescripcionCampo, sCondicion);
                                            if (dr.TipoDato == "N") desc.Text = BD.Valor(Motor.Sql.Numero(dr.ValorXDefecto));
                                            else desc.Text = BD.Valor(Motor.Sql.Cadena(dr.ValorXDefecto));
                                        }
                                    }
                                    break;
                            }
                        }
                        // Adds the last panel built; in the btn case this is the description
                        // panel.
                        pnlColumnaFiltro.Controls.Add(p1);

                        // This operator test repeats the one that chose the text-box branch, so
                        // btnBuscar is used only when the btn case created it; the ClientIDs are
                        // read after the panels joined pnlColumnaFiltro.
                        if (dr.ControlVisual.ToString() == "btn")
                            if (Operador != "is not null" && Operador != "is null" &&
                               Operador != "like %valor%" && Operador != "like valor%" &&
                               Operador != "like %valor" && Operador != "not like %valor%" &&
                               Operador != "not like valor%" && Operador != "not like %valor")
                                btnBuscar.Attributes.Add("onclick", BuscarJs.BuscarIl(dr.TablaParametro, dr.CodigoCampo, dr.DescripcionCampo, sCondicion, txt.ClientID, desc.ClientID));
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                // On unexpected errors the partly built panel is cleared before the message is
                // shown.
                Reiniciar();
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Handles a new filter column. Text and value are stripped of spaces and split at '.', and
        /// the second pieces name the column and the table; text 'C.NOMBRE' with value 'X.CLIENTE'
        /// gives column NOMBRE and table CLIENTE. The column's data type and control kind choose
        /// the operators, the input for the first operator is built, and the session keys let
        /// lstColumnasFiltro_Load rebuild it next request.
        /// </summary>
        private void lstColumnasFiltro_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string[] ColumnaSeleccionada;
            string[] TablaSeleccionada;

            ColumnaSeleccionada = lstColumnasFiltro.SelectedItem.Text.Replace(" ", "").Split('.');
            TablaSeleccionada = lstColumnasFiltro.SelectedItem.Value.Replace(" ", "").Split('.');

            Reiniciar();

            using (GestorConsultaBD boGestorConsulta = new GestorConsultaBD(Motor))
            {
                string strTipoDato;
                string strControlVisual;
                strTipoDato = boGestorConsulta.ObtenerTipoDato(TablaSeleccionada[1], ColumnaSeleccionada[1]);
                strControlVisual = boGestorConsulta.ObtenerControlVisual(boGestorConsulta.ObtenerParametroTipo(TablaSeleccionada[1], ColumnaSeleccionada[1]));
                Cargar_ddlOperador(strTipoDato, strControlVisual);
            }

            CargarParametro(TablaSeleccionada[1], ColumnaSeleccionada[1], this.ddlOperador.SelectedItem.Value);

            Session["Tabla"] = TablaSeleccionada[1];
            Session["Columna"] = ColumnaSeleccionada[1];
            Session["Operador"] = this.ddlOperador.SelectedItem.Value;
        }

        /// <summary>
        /// Adds items from two parallel pipe-separated strings, pairing them by position up to the
        /// shorter one and skipping blank descriptions; codes '1|2|3' with descriptions 'Uno||Tres'
        /// give Uno=1 and Tres=3.
        /// </summary>
        private void CargarCombo(DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            int i;
            ListItem item;
            string[] VectorCodigos = CodigoLista.Split('|');
            string[] VectorDescripciones = DescripcionLista.Split('|');

            for (i = 0; i <= VectorCodigos.GetUpperBound(0) && i < VectorDescripciones.Length; i++)
            {
                if (VectorDescripciones[i].Trim() != "")
                {
                    item = new ListItem(VectorDescripciones[i], VectorCodigos[i]);
                    ddl.Items.Add(item);
                }

            }
        }

        /// <summary>
        /// Same pairing rules as CargarCombo, for the multi-select list used by in and not in.
        /// </summary>
        private void CargarListBox(ListBox lst, string CodigoLista, string DescripcionLista)
        {
            int i;
            ListItem item;
            string[] VectorCodigos = CodigoLista.Split('|');
            string[] VectorDescripciones = DescripcionLista.Split('|');

            for (i = 0; i <= VectorCodigos.GetUpperBound(0) && i < VectorDescripciones.Length; i++)
            {
                if (VectorDescripciones[i].Trim() != "")
                {
                    item = new ListItem(VectorDescripciones[i], VectorCodigos[i]);
                    lst.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Refreshes the description box after a lookup code is typed. The part of the text box ID
        /// after the first '_' names the matching txtDesc_ box, which is searched for in
        /// pnlColumnaFiltro. The lookup uses the table, fields and condition stored as attributes.
        /// For type N a non-numeric code stops with a message and leaves the description as it was.
        /// </summary>
        private void txtParam_TextChanged(object sender, EventArgs e)
        {
            string strCodigo;
            string strColumna;
            TextBox txt = (TextBox)sender;
            strColumna = txt.ID.Substring(txt.ID.IndexOf('_') + 1);
            TextBox desc;
            BuscarDescripcion bd = new BuscarDescripcion(Motor);

            bd.Configurar(txt.Attributes["Tabla"], txt.Attributes["CodigoCampo"], txt.Attributes["DescripcionCampo"], txt.Attributes["Condicion"]);
            strCodigo = txt.Text;
            if (txt.Attributes["TipoDato"] == "N")
                if (!EVROLIN.HG.Comun.Validar.EsNumero(strCodigo)) { this.lblMensaje.Text = txt.Attributes["Parametro"] + " no es valido"; return; }
            
            desc = (TextBox)pnlColumnaFiltro.FindControl("txtDesc_" + strColumna);
            desc.Text = bd.Valor(strCodigo);
        }

        /// <summary>
        /// Removes every dynamic filter input and the message; callers rebuild the panel afterwards
        /// when they need one.
        /// </summary>
        private void Reiniciar()
        {
            this.pnlColumnaFiltro.Controls.Clear();
            this.lblMensaje.Text = "";
        }

        #region ddlOperador

        /// <summary>
        /// Fills the operators for a data type. C gets equality, like and null tests; N and F get
        /// comparisons and null tests, and F also gets '&gt;= or is null'. in and not in appear
        /// only for C and N columns shown as dropdowns, the only ones given a list input. The
        /// values are the keys CargarParametro and AdicionarFiltro switch on; any other type leaves
        /// the list empty.
        /// </summary>
        private void Cargar_ddlOperador(string TipoDato, string ControlVisual)
        {
            this.ddlOperador.Items.Clear();
            switch (TipoDato)
            {

                case ("C"):
                    ddlOperador.Items.Add(new ListItem("Igual", "="));
                    ddlOperador.Items.Add(new ListItem("Diferente", "<>"));
                    ddlOperador.Items.Add(new ListItem("Contenga", "like %valor%"));
                    ddlOperador.Items.Add(new ListItem("Comience", "like valor%"));
                    ddlOperador.Items.Add(new ListItem("Finalice", "like %valor"));
                    ddlOperador.Items.Add(new ListItem("no Contenga", "not like %valor%"));
                    ddlOperador.Items.Add(new ListItem("no Comience", "not like valor%"));
                    ddlOperador.Items.Add(new ListItem("no Finalice", "not like %valor"));
                    ddlOperador.Items.Add(new ListItem("Igual a Nulo", "is null"));
                    ddlOperador.Items.Add(new ListItem("No Igual a Nulo", "is not null"));
                    if (ControlVisual == "ddl")
                    {
                        ddlOperador.Items.Add(new ListItem("Incluir", "in"));
                        ddlOperador.Items.Add(new ListItem("No Incluir", "not in"));                        
                    }
                    // The first operator is preselected so callers can read SelectedItem right
                    // after filling.
                    ddlOperador.Items[0].Selected = true;
                    break;
                case ("N"):
                    ddlOperador.Items.Add(new ListItem("Igual", "="));
                    ddlOperador.Items.Add(new ListItem("Menor", "<"));
                    ddlOperador.Items.Add(new ListItem("Menor Igual", "<="));
                    ddlOperador.Items.Add(new ListItem("Mayor Igual", ">="));
                    ddlOperador.Items.Add(new ListItem("Mayor", ">"));
                    ddlOperador.Items.Add(new ListItem("Diferente", "<>"));
                    ddlOperador.Items.Add(new ListItem("Igual a Nulo", "is null"));
                    ddlOperador.Items.Add(new ListItem("No Igual a Nulo", "is not null"));
                    if (ControlVisual == "ddl")
                    {
                        ddlOperador.Items.Add(new ListItem("Incluir", "in"));
                        ddlOperador.Items.Add(new ListItem("No Incluir", "not in"));
                    }
                    ddlOperador.Items[0].Selected = true;
                    break;
                case ("F"):
                    ddlOperador.Items.Add(new ListItem("Igual", "="));
                    ddlOperador.Items.Add(new ListItem("Menor", "<"));
                    ddlOperador.Items.Add(new ListItem("Menor Igual", "<="));
                    ddlOperador.Items.Add(new ListItem("Mayor Igual", ">="));
                    ddlOperador.Items.Add(new ListItem("Mayor", ">"));
                    ddlOperador.Items.Add(new ListItem("Diferente", "<>"));
                    ddlOperador.Items.Add(new ListItem("Igual a Nulo", "is null"));
                    ddlOperador.Items.Add(new ListItem("No Igual a Nulo", "is not null"));
                    ddlOperador.Items.Add(new ListItem("(Mayor Igual) o (Igual a Nulo)", ">= or is null"));
                    ddlOperador.Items[0].Selected = true;
                    break;
            }
        }

        /// <summary>
        /// A new operator can need a different input shape, so the panel is cleared and rebuilt for
        /// the same column and the session keys are refreshed for later requests.
        /// </summary>
        private void ddlOperador_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Reiniciar();
            string[] ColumnaSeleccionada;
            string[] TablaSeleccionada;

            ColumnaSeleccionada = lstColumnasFiltro.SelectedItem.Text.Replace(" ", "").Split('.');
            TablaSeleccionada = lstColumnasFiltro.SelectedItem.Value.Replace(" ", "").Split('.');

            CargarParametro(TablaSeleccionada[1], ColumnaSeleccionada[1], this.ddlOperador.SelectedItem.Value);

            Session["Tabla"] = TablaSeleccionada[1];
            Session["Columna"] = ColumnaSeleccionada[1];
            Session["Operador"] = this.ddlOperador.SelectedItem.Value;
        }

        /// <summary>
        /// Adds the selected assigned column to the order list when its text is not yet there, so
        /// only selected columns can be ordered; the order list's selection is cleared first for
        /// the same single-selection reason as in btnAdicionar.
        /// </summary>
        private void btnAdicionarOrder_Click(object sender, System.EventArgs e)
        {
            if (lstOrderAsignados.SelectedItem != null)
            {
                lstOrderAsignados.SelectedItem.Selected = false;
            }

            if (lstColumnasAsignados.SelectedItem != null)
            {
                if (!Consultar_ListViewOrder(lstColumnasAsignados.SelectedItem))
                {
                    lstOrderAsignados.Items.Add(lstColumnasAsignados.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Turns the values entered in the dynamic inputs into filter list items. It walks
        /// pnlColumnaFiltro as panel, inner panel, control, which is the shape CargarParametro
        /// builds, and identifies each input by its ID prefix. Values are checked and formatted by
        /// TipoDato before AdicionarFiltro combines them with the chosen column and operator; the
        /// first invalid value stops everything with a message.
        /// </summary>
        private void btnAdicionarFiltro_Click(object sender, System.EventArgs e)
        {
            string strCodigo = "";
            string strColumna;
            string x;
            string sIdControl, sTipoControl;
            string sValor = "";
            lblMensaje.Text = "";

            try
            {
                foreach (Control m in pnlColumnaFiltro.Controls)
                {
                    Panel p1 = (Panel)m;
                    foreach (Control n in p1.Controls)
                    {

                        Panel p2 = (Panel)n;
                        foreach (Control o in p2.Controls)
                        {

                            Control container = o;
                            // When the child is itself a panel with nested children, the control
                            // three levels further down is read instead.
                            if (o is Panel && o.Controls.Count > 0 && (o.Controls[0].Controls.Count > 0)) container = o.Controls[0].Controls[0].Controls[0];

                            if (container.ID.IndexOf('_') >= 0)
                            {
                                sTipoControl = container.ID.Split('_')[0];
                                sIdControl = container.ID.Split('_')[1];
                                sValor = "";

                                if (sTipoControl == "txtParam")
                                {
                                    TextBox txtParam = (TextBox)container;
                                    sValor = txtParam.Text;

                                    // Validar S inputs are checked by type: N must be numeric and
                                    // is converted by NumeroLocalANeutral, F must be a date and is
                                    // formatted by Motor.Sql.Fecha, and C is formatted by
                                    // Motor.Sql.Cadena.
                                    if (txtParam.Attributes["Validar"] == "S")
                                    {
                                        if (txtParam.Attributes["TipoDato"] == "N")
                                        {
                                            if (!EVROLIN.HG.Comun.Validar.EsNumero(txtParam.Text))
                                            {
                                                this.lblMensaje.Text = txtParam.Attributes["Columna"] + " no es valido";
                                                return;
                                            }

                                            sValor = EVROLIN.HG.Comun.Convertir.NumeroLocalANeutral(txtParam.Text);
                                            AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);
                                        }
                                        if (txtParam.Attributes["TipoDato"] == "F")
                                        {
                                            if (!EVROLIN.HG.Comun.Validar.EsFecha(txtParam.Text))
                                            {
                                                this.lblMensaje.Text = txtParam.Attributes["Columna"] + " no es valido";
                                                return;
                                            }

                                            sValor = Motor.Sql.Fecha(txtParam.Text);
                                            AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);

                                        }
                                        if (txtParam.Attributes["TipoDato"] == "C")
                                        {
                                            sValor = Motor.Sql.Cadena(txtParam.Text);
                                            AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);
                                        }
                                    }
                                    else
                                    {
                                        // Validar N inputs, the null tests, pass their caption on
                                        // unchanged; AdicionarFiltro does not use the value for
                                        // those operators.
                                        sValor = txtParam.Text;
                                        AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);
                                    }
                                }
                                else if (sTipoControl == "ddlParam")
                                {
                                    DropDownList ddlParam = (DropDownList)container;
                                    if (ddlParam.Attributes["TipoDato"] == "N")
                                    {
                                        sValor = Motor.Sql.Numero(ddlParam.SelectedValue);
                                    }
                                    if (ddlParam.Attributes["TipoDato"] == "C")
                                    {
                                        sValor = Motor.Sql.Cadena(ddlParam.SelectedValue);
                                    }
                                    if (ddlParam.Attributes["TipoDato"] == "F")
                                    {
                                        if (!EVROLIN.HG.Comun.Validar.EsFecha(ddlParam.SelectedValue))
                                        {
                                            lblMensaje.Text = "Fecha Invalida";
                                            return;
                                        }
                                        sValor = Motor.Sql.Fecha(ddlParam.SelectedValue);
                                    }
                                    // If no type branch produced a value, the selection is
                                    // formatted as text.
                                    if (sValor == "") sValor = Motor.Sql.Cadena(ddlParam.SelectedValue);
                                    AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);

                                }
                                else if (sTipoControl == "lstParam")
                                {
                                    ListBox lstParam = (ListBox)container;
                                    string sCad = "";
                                    // Selected items are joined with commas, quoted for C and bare
                                    // for N; values 1 and 3 give '1','3' or 1,3. List inputs
                                    // reject the date type.
                                    if (lstParam.Attributes["TipoDato"] != "F")
                                    {
                                        foreach (ListItem i in lstParam.Items)
                                        {
                                            if (i.Selected)
                                            {
                                                if (lstParam.Attributes["TipoDato"] == "C")
                                                {
                                                    sValor += string.Format("{0}'{1}'", sCad, i.Value);
                                                }
                                                if (lstParam.Attributes["TipoDato"] == "N")
                                                {
                                                    sValor += string.Format("{0}{1}", sCad, i.Value);
                                                }

                                                sCad = ",";
                                            }
                                        }
                                        AdicionarFiltro(lstColumnasFiltro.SelectedItem.Text, lstColumnasFiltro.SelectedItem.Value, this.ddlOperador.SelectedItem.Value, sValor);
                                    }
                                    else
                                    {
                                        lblMensaje.Text = "Error de Parametrizacion, Control no soporta formato Fecha. Por Favor Verifique";
                                        return;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                Reiniciar();
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Formats one condition and adds it to lstFiltroAsignados, with the SQL fragment as text
        /// and the table name, '_' and the fragment as value. Comparisons give '(Campo op Valor)':
        /// C.NOMBRE, = and 'ABC' give (C.NOMBRE = 'ABC'). Prefix and suffix like forms drop quotes,
        /// upper-case the value and compare against Upper(Campo); contains forms use
        /// Motor.Sql.DividirParaLike. in forms wrap the list in parentheses. Any other operator
        /// adds nothing.
        /// </summary>
        private void AdicionarFiltro(string NombreCampo, string NombreTabla, string Operador, string ValorFiltro)
        {
            string strOperador = "";
            string strItem = NombreTabla;
            

            switch (Operador)
            {
                case ("="):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("<"):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("<="):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case (">="):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case (">"):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("<>"):
                    strOperador = string.Format("({0} {1} {2})", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("like %valor%"):
                    strOperador = string.Format("({0})", Motor.Sql.DividirParaLike(ValorFiltro.Replace("'",""), NombreCampo));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("like valor%"):
                    strOperador = string.Format("(Upper({0}) like '{1}%')", NombreCampo,ValorFiltro.ToUpper().Replace("'", ""));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("like %valor"):
                    strOperador = string.Format("(Upper({0}) like '%{1}')", NombreCampo, ValorFiltro.ToUpper().Replace("'", ""));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("not like %valor%"):
                    strOperador = string.Format("(not({0}))", Motor.Sql.DividirParaLike(ValorFiltro.Replace("'", ""), NombreCampo));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("not like valor%"):
                    strOperador = string.Format("(Upper({0}) not like '{1}%')", NombreCampo, ValorFiltro.ToUpper().Replace("'", ""));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("not like %valor"):
                    strOperador = string.Format("(Upper({0}) not like '%{1}')", NombreCampo, ValorFiltro.ToUpper().Replace("'", ""));

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("is null"):
                    strOperador = string.Format("({0} {1})", NombreCampo, Operador);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("is not null"):
                    strOperador = string.Format("({0} {1})", NombreCampo, Operador);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("in"):
                    strOperador = string.Format("({0} {1}({2}))", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                case ("not in"):
                    strOperador = string.Format("({0} {1}({2}))", NombreCampo, Operador, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
                // Example: C.FECHA with value V gives (((C.FECHA>=V) or C.FECHA is null)).
                case (">= or is null"):
                    strOperador = string.Format("((({0}>={1}) or {0} is null))", NombreCampo, ValorFiltro);

                    strItem = strItem + "_" + strOperador;
                    this.lstFiltroAsignados.Items.Add(new ListItem(strOperador, strItem));
                    break;
            }

        }
        #endregion

        /// <summary>
        /// Removes only the selected order entry; the column stays in the select list.
        /// </summary>
        private void btnEliminarOder_Click(object sender, System.EventArgs e)
        {
            if (lstOrderAsignados.SelectedItem != null)
            {
                lstOrderAsignados.Items.Remove(lstOrderAsignados.SelectedItem);
            }
        }

        /// <summary>
        /// Runs on every request while all three session keys are set and rebuilds the filter
        /// input, so its posted value and events are there for the handlers that run after load.
        /// </summary>
        private void lstColumnasFiltro_Load(object sender, System.EventArgs e)
        {
            if (Session["Tabla"] != null && Session["Columna"] != null && Session["Operador"] != null)
            {
                CargarParametro(Session["Tabla"].ToString(), Session["Columna"].ToString(), Session["Operador"].ToString());
            }
        }

        /// <summary>
        /// Rebuilds the mandatory parameter rows on every request that carries a base code, for the
        /// same reason.
        /// </summary>
        private void ddlConsultas_Load(object sender, System.EventArgs e)
        {
            if (this.Page.Request.Params["CodConsultaBase"] != null)
            CargarParametroObligatorios(this.Page.Request.Params["CodConsultaBase"]);
        }

        #endregion

        /// <summary>
        /// Removes the selected filter condition; GenerarTextoFiltro builds the WHERE text from
        /// what remains.
        /// </summary>
        private void btnEliminarFiltro_Click(object sender, System.EventArgs e)
        {
            if (this.lstFiltroAsignados.SelectedItem != null)
            {
                this.lstFiltroAsignados.Items.Remove(this.lstFiltroAsignados.SelectedItem);
            }
        }

        /// <summary>
        /// Switches to another variant: the filter input, column selection and operator list are
        /// reset, then CargarDatos loads the chosen code, where an empty value means the base
        /// query.
        /// </summary>
        private void ddlConsultas_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.Reiniciar();
                if (this.lstColumnasFiltro.SelectedItem != null)
                {
                    this.lstColumnasFiltro.SelectedItem.Selected = false;
                }

                this.ddlOperador.Items.Clear();
                CargarDatos(this.ddlConsultas.SelectedItem.Value);
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
                this.dtgDatos.DataSource = null;
                this.dtgDatos.DataBind();
            }
        }

        /// <summary>
        /// Discards unsaved list changes by reloading the selected query from storage.
        /// </summary>
        private void BtnReestablecer_Click(object sender, System.EventArgs e)
        {
            this.Reiniciar();
            this.CargarDatos(this.ddlConsultas.SelectedItem.Value);
        }

        #endregion

        #region Footer

        /// <summary>
        /// Saves through AplicarCambios in update mode, which writes only when the current query is
        /// a variant.
        /// </summary>
        private void BtnGuardar_Click(object sender, System.EventArgs e)
        {
            AplicarCambios(ModoGestor.U);
        }

        /// <summary>
        /// While TxtSQL is hidden, btnAceptar and btnGenerarPeticion rebuild the SQL from the
        /// lists; while it is shown, its text runs as it stands.
        /// </summary>
        private void ChkVerTextoSQL_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.ChkVerTextoSQL.Checked)
            {
                TxtSQL.Visible = true;
                this.bFormularioDisponible = true;
            }
            else
            {
                TxtSQL.Height = 0;
                TxtSQL.Visible = false;
                this.bFormularioDisponible = true;
            }
        }

        /// <summary>
        /// Creates a variant. After the S permission check, the new code is the first four
        /// characters of the base code plus the next value of the sequence those characters name;
        /// base ABCD01 with sequence value 57 gives ABCD57. A base code shorter than four
        /// characters makes Substring throw into the catch. A name is required; AplicarCambios does
        /// the insert and the variant list is rebound afterwards.
        /// </summary>
        private void BtnNueva_Click(object sender, System.EventArgs e)
        {
            string sCodConsBase = this.Page.Request.Params["CodConsultaBase"];
            try
            {
                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    Prc.ValidarSeguridadConsulta(this.Page.Request.Params["CodConsultaBase"], "S");
                }
                // Kept in session because AplicarCambios reads it from there in insert mode.
                Session["CodConsultaNueva"] = sCodConsBase.Substring(0, 4) + Motor.ValorSecuencia(sCodConsBase.Substring(0, 4)).ToString();

                if (TxtNombreConsulta.Text != "")
                {
                    AplicarCambios(ModoGestor.I);

                    using (ConsultaLsSel lsSel = new ConsultaLsSel(Motor, true, Request.Params["CodConsultaBase"]))
                    {
                        lsSel.CargarDatos();
                        this.ddlConsultas.DataSource = lsSel.DataSource;
                        this.ddlConsultas.DataTextField = lsSel.DataTextField;
                        this.ddlConsultas.DataValueField = lsSel.DataValueField;
                        this.ddlConsultas.DataBind();
                    }
                }
                else lblMensaje.Text = "Escriba un nombre para la Consulta";
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// Deletes the selected variant of the base query and rebinds the variant list; any
        /// exception from GestorConsultaPrc ends in the catch blocks, which show the text returned
        /// by UtilHGPrc.EventoCatch.
        /// </summary>
        private void BtnEliminarConsulta_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                {
                    Prc.EliminarConsulta(Request.Params["CodConsultaBase"], ddlConsultas.SelectedItem.Value);

                    using (ConsultaLsSel lsSel = new ConsultaLsSel(Motor, true, Request.Params["CodConsultaBase"]))
                    {
                        lsSel.CargarDatos();
                        this.ddlConsultas.DataSource = lsSel.DataSource;
                        this.ddlConsultas.DataTextField = lsSel.DataTextField;
                        this.ddlConsultas.DataValueField = lsSel.DataValueField;
                        this.ddlConsultas.DataBind();
                    }

                    Session["Mensaje"] = new Mensaje("Consulta", "D", " CodConsulta=" + sCodConsulta);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
            }
        }

        /// <summary>
        /// The scalar query selects 1 for the current user only when a RolUsuario_TH row links that
        /// user to the GestorConsulta role, with the name formatted by Motor.Sql.Cadena. Any result
        /// other than DBNull.Value, the value passed as the last argument to LeerEscalar, counts as
        /// having the role.
        /// </summary>
        private bool ValidarRolGestorConsulta()
        {
            object objRetorno;

            objRetorno = Motor.LeerEscalar("Select 1 from Usuario_TH U where Usuario="
                                                  + Motor.Sql.Cadena(Motor.Certificado.Usuario) +
                                                  " and Exists(Select * From RolUsuario_TH RU Where U.Usuario = RU.Usuario and RU.Rol='GestorConsulta')",
                                                  System.DBNull.Value);
            if (objRetorno == System.DBNull.Value) return false;
            return true;
        }

        private void dtgDatos_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
       
        private void Button1_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs the current SQL into the grid. The SQL is rebuilt from the lists when TxtSQL is
        /// hidden, and any message stops the run. After the E permission check, the text runs only
        /// if it starts with SELECT and the upper-cased text has no INSERT, UPDATE or DELETE
        /// anywhere. Other text never runs and gets a message only when one of those words occurs.
        /// Each run goes to the audit trail, and TopeRegistros adds a row-cap warning.
        /// </summary>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {

            DataTable dtable = new DataTable();
            if (!this.TxtSQL.Visible)
                this.AplicarCambios(ModoGestor.N);

            if (this.lblMensaje.Text == "")
            {
                try
                {
                    using (GestorConsultaPrc Prc = new GestorConsultaPrc(Motor))
                    {
                        Prc.ValidarSeguridadConsulta(Request.Params["CodConsultaBase"].ToString(), "E");
                    }
                    lblMensaje.Text = "";
                    using (IDbConnection dbConnection = Motor.CrearConnection())
                    {
                        using (IDbCommand dbCommand = Motor.CrearCommand(dbConnection))
                        {
                            dbCommand.CommandText = this.TxtSQL.Text;
                            if (this.TxtSQL.Text.ToUpper().Trim().StartsWith("SELECT"))
                            {
                                if (this.TxtSQL.Text.ToUpper().IndexOf("INSERT") >= 0 || this.TxtSQL.Text.ToUpper().IndexOf("UPDATE") >= 0 || this.TxtSQL.Text.ToUpper().IndexOf("DELETE") >= 0)
                                {
                                    this.lblMensaje.Text = "Tipo de Operacion No valida";
                                }
                                else
                                {
                                    Motor.CargarDatos(dtable, dbCommand, true);
                                    Motor.Auditoria.Pista("GC", "Consulta", "E", "CodConsulta= " + Session["CodConsulta"].ToString());

                                    this.dtgDatos.DataSource = dtable;
                                    this.dtgDatos.DataBind();

                                    if (Motor.TopeRegistros(dtable)) this.lblMensaje.Text = "Tope alcanzado. Es posible que no se hayan cargado todos los registros";
                                }
                            }
                            else
                            {
                                if (this.TxtSQL.Text.ToUpper().IndexOf("INSERT") >= 0 || this.TxtSQL.Text.ToUpper().IndexOf("UPDATE") >= 0 || this.TxtSQL.Text.ToUpper().IndexOf("DELETE") >= 0)
                                {
                                    this.lblMensaje.Text = "Tipo de Operacion No valida";
                                }
                            }
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
                }
                catch (Exception ex)
                {
                    this.lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaUC");
                    // After an unexpected error the grid is emptied so no partial result stays
                    // visible.
                    this.dtgDatos.DataSource = null;
                    this.dtgDatos.DataBind();
                }
            }

        }

        #endregion

        #region Metodos Abstractos

        /// <summary>
        /// Sets up the host's buttons and navigation; bFormularioDisponible, cleared in Page_Load
        /// when no base code was given, is passed as the second navigation flag together with the
        /// address of the filter control.
        /// </summary>
        public override void Configuracion()
        {           
            ConfigurarBotones(false, false, true, false);
            this.ConfigurarNavegacion(true, bFormularioDisponible, this.Page.ResolveUrl("~/Default.aspx?IdControl=HG/GestorConsultaFltUC&CodModulo=AH&IDMM=AHGC&Modo=I"), true, null);
        }

        #endregion

        /// <summary>
        /// Deletion through the host's generic action is refused; variants are removed with
        /// BtnEliminarConsulta instead.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        public enum ModoGestor { U = 0, I = 1, N = 3 }
    }
}
