/*
 * Web Forms edit control that inserts, updates or deletes one employee additional-information
 * record: an info type, a value and start and end dates. The inherited mode is "I" for insert or
 * "U" for update. In update mode, the first request keeps the employee code and type from the
 * request parameters in hidden fields and loads the record into the controls. The selected type
 * decides which panels are visible, and that visibility decides where the saved value is read
 * from. Init builds the database Motor from the session certificate before Load and the handlers
 * use it.
 */
using System;
using System.Collections.Generic;
using System.Web.Helpers;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    using HG = EVROLIN.HG;
    public class InfoAdicionalUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodInfoAdicionalTipo;
        protected System.Web.UI.WebControls.TextBox txtValor;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;

        private string sModo;
        protected System.Web.UI.WebControls.Panel pnlFechas;
        protected System.Web.UI.WebControls.Label lblFechaFinal;
        protected System.Web.UI.WebControls.TextBox txtFechaFinal;
        protected System.Web.UI.WebControls.Label lblFechaInicial;
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.Label lblTipoCotizante;
        protected System.Web.UI.WebControls.Panel pnlCotizante;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoCotizante;
        protected System.Web.UI.WebControls.Label lblSubtipoCotizante;
        /// <summary>
        /// This list is shared by two types. For SUBCO it is bound to contributor subtypes, and for
        /// VICTI to the TipoVicLsSel list.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCodSubtipoCotizante;
        protected System.Web.UI.WebControls.Panel pnlSubtipoCotizante;
        protected System.Web.UI.WebControls.Panel pnlValor;
        /// <summary>
        /// Key of the record loaded in update mode. Delete reads these fields, so until a record
        /// has been loaded they are empty and delete does nothing.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodEmpleado;
        protected System.Web.UI.WebControls.HiddenField hdCodInfoAdicionalTipo;

        private string sIdMenu;
        private HG.BD.Motor Motor;


        private void Page_Load(object sender, System.EventArgs e)
        {

            

            try
            {
                // The anti-forgery token is checked only on postbacks. A failed check sets the
                // message and rethrows, so the rest of Load and the event handlers do not run.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
                   
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }


            // The mode is copied once per request. Save acts only on "I" and "U"; any other value
            // shows the missing-mode message.
            sModo = Modo;
            sIdMenu = Page.Request.Params["IdMenu"];
            Page.RegisterStartupScript("Buscar", HG.Web.BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", HG.Web.BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                    
            // The lists are bound only on the first request. On postbacks they come back from view
            // state.
            if (!Page.IsPostBack)
            {
                //Catalogos desplegables
                InfoAdicionalTipoLsSel InfoAdicionalTipoLsSel1 = new InfoAdicionalTipoLsSel(Motor, false);
                InfoAdicionalTipoLsSel1.CargarDatos();
                ddlCodInfoAdicionalTipo.DataSource = InfoAdicionalTipoLsSel1.DataSource;
                ddlCodInfoAdicionalTipo.DataTextField = InfoAdicionalTipoLsSel1.DataTextField;
                ddlCodInfoAdicionalTipo.DataValueField = InfoAdicionalTipoLsSel1.DataValueField;
                ddlCodInfoAdicionalTipo.DataBind();
                TipoCotizanteLsSel TipoCotizanteLsSel1 = new TipoCotizanteLsSel(Motor, false);
                TipoCotizanteLsSel1.CargarDatos();
                ddlCodTipoCotizante.DataSource = TipoCotizanteLsSel1.DataSource;
                ddlCodTipoCotizante.DataTextField = TipoCotizanteLsSel1.DataTextField;
                ddlCodTipoCotizante.DataValueField = TipoCotizanteLsSel1.DataValueField;
                ddlCodTipoCotizante.DataBind();
                // In update mode, the type from the request is selected before the panel rules
                // below, so the panels match the stored record.
                if (sModo == "U")
                    ddlCodInfoAdicionalTipo.SelectedIndex = ddlCodInfoAdicionalTipo.Items.IndexOf(ddlCodInfoAdicionalTipo.Items.FindByValue(Page.Request.Params["CodInfoAdicionalTipo"]));



                //opciones de InfoAdicional
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "AMENZ" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "RESIE" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "EXNOP")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlValor.Visible = true;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }
                else
                {
                    this.pnlValor.Visible = true;
                    this.pnlFechas.Visible = false;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "COTIZ")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlCotizante.Visible = true;
                    this.pnlValor.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "SUBCO")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlCotizante.Visible = false;
                    this.pnlValor.Visible = false;
                    this.pnlSubtipoCotizante.Visible = true;


                    // The subtype list is bound only when SUBCO or VICTI is the selected type. For
                    // any other type it stays empty on the first request.
                    SubtipoCotizanteLsSel SubtipoCotizanteLsSel1 = new SubtipoCotizanteLsSel(Motor, false);
                    SubtipoCotizanteLsSel1.CargarDatos();
                    ddlCodSubtipoCotizante.DataSource = SubtipoCotizanteLsSel1.DataSource;
                    ddlCodSubtipoCotizante.DataTextField = SubtipoCotizanteLsSel1.DataTextField;
                    ddlCodSubtipoCotizante.DataValueField = SubtipoCotizanteLsSel1.DataValueField;

                    ddlCodSubtipoCotizante.DataBind();
                }

                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "DISCA")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }

                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "MESAL")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlValor.Visible = true;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "DESAL")
                {
                    this.pnlFechas.Visible = true;
                    this.pnlValor.Visible = true;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = false;
                }

                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "VICTI")
                {
                    this.pnlFechas.Visible = false;
                    this.pnlValor.Visible = false;
                    this.pnlCotizante.Visible = false;
                    this.pnlSubtipoCotizante.Visible = true;

                    TipoVicLsSel TipoVicLsSel1 = new TipoVicLsSel(Motor, false);
                    TipoVicLsSel1.CargarDatos();
                    ddlCodSubtipoCotizante.DataSource = TipoVicLsSel1.DataSource;
                    ddlCodSubtipoCotizante.DataTextField = TipoVicLsSel1.DataTextField;
                    ddlCodSubtipoCotizante.DataValueField = TipoVicLsSel1.DataValueField;

                    ddlCodSubtipoCotizante.DataBind();
                }
                // CargarDatos runs after the panel rules, so the subtype list already holds the
                // right items when the stored value is selected in it.
                if (sModo == "U")
                {
                    // Copying the key into hidden fields keeps it across postbacks for Eliminar.
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdCodInfoAdicionalTipo.Value = Page.Request.Params["CodInfoAdicionalTipo"];

                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), hdCodInfoAdicionalTipo.Value);
                }


            }
            // Load runs before the change and click handlers, so the message is cleared first and
            // they can set a new one.
            lblMensajes.Text = "";
        }


        private void InfoAdicionalUC_Init(object sender, System.EventArgs e)
        {
            // Tomar certificado de sesion
            Motor = new HG.BD.Motor((HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #region Código generado por el Diseñador de Web Forms
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodInfoAdicionalTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodInfoAdicionalTipo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.InfoAdicionalUC_Init);

        }
        #endregion

        #region Eventos
        /// <summary>
        /// Validates the form, then inserts or updates through InfoAdicionalPrc. Each failed check
        /// overwrites sMensajes, so only the last failure is shown. For example, an invalid start
        /// date together with an empty, visible value box shows only "Se Requiere el valor".
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {

            string sMensajes = "";
            string iValor = "";
            // The dates start as DBNull, so an empty date box is passed to insert or update as a
            // database null.
            object iFechaIni = DBNull.Value;
            object iCodTipoCotizante = DBNull.Value;
            object iCodSubtipoCotizante = DBNull.Value;
            object iFechaFin = DBNull.Value;


            // An empty start date is an error only for AMENZ, RESIE, EXNOP and MESAL. Other types
            // may be saved without one.
            if (txtFechaInicial.Text == "")
            {
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "AMENZ" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "RESIE" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "EXNOP")
                    sMensajes = "Debe digitar una fecha inicial";
                if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "MESAL")
                    sMensajes = "Debe digitar una fecha inicial";
            }
            else
            {
                if (!HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
                    sMensajes = "Fecha inicial no valida";
                else
                    iFechaIni = HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text).ToShortDateString();
            }

            if (txtFechaFinal.Text != "")
            {
                if (!HG.Comun.Validar.EsFecha(txtFechaFinal.Text))
                    sMensajes = "Fecha final no valida";
                else
                    iFechaFin = HG.Comun.Fecha.ParseFecha(txtFechaFinal.Text).ToShortDateString();
            }
            //tipo y subtipo cotizante
            if (ddlCodTipoCotizante != null &&
                    ddlCodTipoCotizante.SelectedItem != null)
                iCodTipoCotizante = ddlCodTipoCotizante.SelectedItem.Value;


            if (ddlCodSubtipoCotizante != null &&
                    ddlCodSubtipoCotizante.SelectedItem != null)
                iCodSubtipoCotizante = ddlCodSubtipoCotizante.SelectedItem.Value;

            // The order check runs only when both dates parse. A start date later than the end
            // date is rejected.
            if (txtFechaFinal.Text != "" && HG.Comun.Validar.EsFecha(txtFechaFinal.Text) && HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
            {
                if (HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text) > HG.Comun.Fecha.ParseFecha(txtFechaFinal.Text))
                    sMensajes = "La Fecha Inicial no puede ser mayor a la Fecha Final";
            }
            using (InfoAdicionalBD oInfoAd = new InfoAdicionalBD(Motor))
            {
                using (ClasesGeneralesBD oGeneral = new ClasesGeneralesBD(Motor))
                {
                    //validando duplicado
                    if (txtCodEmpleado.Text == "" || !HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                        sMensajes = "El Código del Empleado no es válido";
                    else if (this.ddlCodInfoAdicionalTipo.Items.Count == 0)
                        sMensajes = "Debe ingresar una Descripción";
                    else if (txtCodEmpleado.Text != "" && oGeneral.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                        sMensajes = "El Empleado no existe";
                    else if (sModo == "I" && txtCodEmpleado.Text != "" && oInfoAd.ValidaInfoAdicionalExiste(decimal.Parse(txtCodEmpleado.Text), ddlCodInfoAdicionalTipo.SelectedItem.Value))
                        sMensajes = "Ya se encuentra asignado la Descripción: " + ddlCodInfoAdicionalTipo.SelectedItem.Value + " al Empleado:" + txtEmpleado.Text;

                    // The visible panels choose the value source. Contributor type uses the
                    // cotizante list; SUBCO and VICTI use the shared subtype list; otherwise the
                    // value box is used, and it must not be empty.
                    if (pnlValor.Visible == false && pnlCotizante.Visible == true)
                        iValor = ddlCodTipoCotizante.SelectedItem.Value.ToString();

                    if (pnlValor.Visible == false && pnlSubtipoCotizante.Visible == true)
                        iValor = ddlCodSubtipoCotizante.SelectedItem.Value.ToString();

                    if (pnlValor.Visible == true && this.txtValor.Text != "")
                        iValor = txtValor.Text;

                    if (pnlValor.Visible == true && this.txtValor.Text == "")
                        sMensajes = "Se Requiere el valor";


                }

                // The save runs only when no message was set. Any exception is passed to
                // EventoCatch, and the text it returns is shown.
                if (sMensajes == "")
                {

                    // Insertar o Actualizar
                    try
                    {
                        using (InfoAdicionalPrc oInfoAdicionalPrc = new InfoAdicionalPrc(Motor))
                        {
                            if (sModo == "I")
                            {
                                oInfoAdicionalPrc.Insertar(decimal.Parse(txtCodEmpleado.Text), ddlCodInfoAdicionalTipo.SelectedItem.Value, iValor, iFechaIni, iFechaFin);
                                RedireccionDesdeCRUD(null, null, "S");
                            }
                            else if (sModo == "U")
                            {
                                // Update takes its key from the request parameters, not the text
                                // boxes. The postback request must therefore still carry
                                // CodEmpleado and CodInfoAdicionalTipo.
                                oInfoAdicionalPrc.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), Page.Request.Params["CodInfoAdicionalTipo"], iValor, iFechaIni, iFechaFin);
                                RedireccionDesdeCRUD(null, null, "S");
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }



                    }
                    catch (System.ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC.");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC");
                    }
                }
                else
                    lblMensajes.Text = sMensajes;
            }
        }

        /// <summary>
        /// Unlike the filter control, an empty code here gets the invalid-code message, just as a
        /// non-numeric one does. The name box is cleared before each check, so a failed check
        /// leaves it empty.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            using (ClasesGeneralesBD oGeneral = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = oGeneral.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
                

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensajes = "";

            if (txtCodEmpleado.Text == "" || !HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMensajes = "El Código del Empleado no es válido";

            if (sMensajes == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensajes = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajes;
        }
        #endregion Eventos

        #region Funciones y Procedimientos

        //Carga datos en los controles
        public void CargarDatos(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            try
            {
                //1.Averiguar el Estado desde la BD

                using (ClasesGeneralesBD oGeneral = new ClasesGeneralesBD(Motor))
                {
                    using (InfoAdicionalBD oInfoAdicional = new InfoAdicionalBD(Motor))
                    {

                        //2.Obtiene los datos del Estado y los pone en pantalla
                        oInfoAdicional.Seleccionar(CodEmpleado, CodInfoAdicionalTipo);
                        InfoAdicionalDs.InfoAdicional_TPPDataTable Tabla = ((InfoAdicionalDs.InfoAdicional_TPPDataTable)oInfoAdicional.DataSource);
                        if (Tabla.Rows.Count == 1)
                        {
                            InfoAdicionalDs.InfoAdicional_TPPRow oRow = ((InfoAdicionalDs.InfoAdicional_TPPRow)Tabla.Rows[0]);

                            txtCodEmpleado.Text = oRow.CodEmpleado.ToString();
                            txtEmpleado.Text = oGeneral.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));


                            // The code box, the lookup button and the type list are locked, so the
                            // record key cannot change during an update.
                            txtCodEmpleado.ReadOnly = true; ;
                            btnCodEmpleado.Enabled = false;

                            ddlCodInfoAdicionalTipo.SelectedIndex = ddlCodInfoAdicionalTipo.Items.IndexOf(ddlCodInfoAdicionalTipo.Items.FindByValue(oRow.CodInfoAdicionalTipo));
                            ddlCodInfoAdicionalTipo.Enabled = false; ;

                            // The stored value is offered to the value box and to both lists. On
                            // save, only the input whose panel is visible for the type is read.
                            txtValor.Text = oRow.Valor;
                            ddlCodTipoCotizante.SelectedIndex = ddlCodTipoCotizante.Items.IndexOf(ddlCodTipoCotizante.Items.FindByValue(oRow.Valor.ToString()));
                            ddlCodSubtipoCotizante.SelectedIndex = ddlCodSubtipoCotizante.Items.IndexOf(ddlCodSubtipoCotizante.Items.FindByValue(oRow.Valor.ToString()));


                            // DateTime.Parse uses the current culture. An empty start date leaves
                            // the text box empty instead of being parsed.
                            var tmpIni = oInfoAdicional.ObtenerCampoFecha(decimal.Parse(txtCodEmpleado.Text), this.ddlCodInfoAdicionalTipo.SelectedItem.Value, "FechaIni");
                            if (tmpIni != "")
                                this.txtFechaInicial.Text = DateTime.Parse(tmpIni.ToString()).ToShortDateString();
                            else
                                this.txtFechaInicial.Text = tmpIni.ToString();

                            var tmp = oInfoAdicional.ObtenerCampoFecha(decimal.Parse(txtCodEmpleado.Text), this.ddlCodInfoAdicionalTipo.SelectedItem.Value, "FechaFin");
                            if (tmp != "")
                                this.txtFechaFinal.Text = DateTime.Parse(tmp.ToString()).ToShortDateString();
                            else
                                this.txtFechaFinal.Text = tmp.ToString();

                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + Tabla.Rows.Count.ToString();
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC.");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC");
            }
        }

        /// <summary>
        /// Reapplies the first-load panel rules when the type changes. The else branch clears both
        /// date boxes for every type other than AMENZ, RESIE and EXNOP. So switching to COTIZ,
        /// SUBCO, MESAL, DESAL or DISCA shows the date panel with empty dates.
        /// </summary>
        private void ddlCodInfoAdicionalTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "AMENZ" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "RESIE" || ddlCodInfoAdicionalTipo.SelectedItem.Value == "EXNOP")
            {
                this.pnlFechas.Visible = true;
                this.pnlValor.Visible = true;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = false;
            }
            else
            {
                this.pnlValor.Visible = true;
                this.pnlFechas.Visible = false;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = false;
                this.txtFechaInicial.Text = "";
                this.txtFechaFinal.Text = "";
            }

            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "COTIZ")
            {
                this.pnlFechas.Visible = true;
                this.pnlCotizante.Visible = true;
                this.pnlSubtipoCotizante.Visible = false;
                this.pnlValor.Visible = false;
            }

            // The subtype list is rebound on each switch to SUBCO or VICTI, replacing whatever the
            // other type had loaded into it.
            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "SUBCO")
            {
                this.pnlFechas.Visible = true;
                this.pnlCotizante.Visible = false;
                this.pnlValor.Visible = false;
                this.pnlSubtipoCotizante.Visible = true;

                SubtipoCotizanteLsSel SubtipoCotizanteLsSel1 = new SubtipoCotizanteLsSel(Motor, false);
                SubtipoCotizanteLsSel1.CargarDatos();
                ddlCodSubtipoCotizante.DataSource = SubtipoCotizanteLsSel1.DataSource;
                ddlCodSubtipoCotizante.DataTextField = SubtipoCotizanteLsSel1.DataTextField;
                ddlCodSubtipoCotizante.DataValueField = SubtipoCotizanteLsSel1.DataValueField;

                ddlCodSubtipoCotizante.DataBind();

            }

            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "MESAL")
            {
                this.pnlFechas.Visible = true;
                this.pnlValor.Visible = true;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = false;
            }

            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "DESAL")
            {
                this.pnlFechas.Visible = true;
                this.pnlValor.Visible = true;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = false;
            }

            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "DISCA")
            {
                this.pnlFechas.Visible = true;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = false;
            }
            if (ddlCodInfoAdicionalTipo.SelectedItem.Value == "VICTI")
            {
                this.pnlFechas.Visible = false;
                this.pnlValor.Visible = false;
                this.pnlCotizante.Visible = false;
                this.pnlSubtipoCotizante.Visible = true;

                TipoVicLsSel TipoVicLsSel1 = new TipoVicLsSel(Motor, false);
                TipoVicLsSel1.CargarDatos();
                ddlCodSubtipoCotizante.DataSource = TipoVicLsSel1.DataSource;
                ddlCodSubtipoCotizante.DataTextField = TipoVicLsSel1.DataTextField;
                ddlCodSubtipoCotizante.DataValueField = TipoVicLsSel1.DataValueField;

                ddlCodSubtipoCotizante.DataBind();



            }
        }

        #endregion

        #region Interface
        

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Delete runs only after update mode has filled both hidden key fields. Otherwise
                // it returns without a message.
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                        !hdCodInfoAdicionalTipo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (InfoAdicionalPrc oInfoAdicionalPrc = new InfoAdicionalPrc(Motor))
                    {
                        // The parse can throw for a non-numeric hidden code. Any failure is caught
                        // below, and the redirect is skipped.
                        oInfoAdicionalPrc.Eliminar(decimal.Parse(hdCodEmpleado.Value), hdCodInfoAdicionalTipo.Value);
                    }
                    RedireccionDesdeCRUD(null, null, "S", "D");
                    
                }
            }            
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalUC");
            }
        }
        #endregion
    }
}
