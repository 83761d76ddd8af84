/*
 * Filter screen for issued-equipment delivery records, built around a standard filter grid
 * control. On the first request it fills the delivery-process list, and changing the employee code
 * fills that employee's link list. The load button checks permission and builds a query command
 * from the selected link and delivery process, which FiltroEstandarUC1 runs and shows in its grid.
 * Each data row's custom button is relabelled as it binds; a click on it updates that row's
 * element through EntregarDotacionBD and reloads the grid. Motor is built in the Init handler from
 * the session certificate and is shared by every database call after it.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Data;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.BD;

    public abstract class EntregarDotacionFltUC : IUserControlFiltro
    {
        private string sModo;
        protected DropDownList ddlCodDotacionEntrega;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected Button btnCargar;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlVinculacion;
        protected Label lblMensajes;
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            this.sModo = base.Modo;

            //Declarando un script inicial
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Set on every request so the client-side employee search writes into the current
            // client IDs of the code and name boxes.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Only filled on the first request; on postbacks the list keeps its items and
            // selection through view state, and rebinding here would reset the user's choice.
            if (!Page.IsPostBack)
            {
                var DotacionEntregaLsSel = new DotacionEntregaLsSel(Motor, true);
                DotacionEntregaLsSel.CargarDatos();
                ddlCodDotacionEntrega.DataSource = DotacionEntregaLsSel.DataSource;
                ddlCodDotacionEntrega.DataTextField = DotacionEntregaLsSel.DataTextField;
                ddlCodDotacionEntrega.DataValueField = DotacionEntregaLsSel.DataValueField;
                ddlCodDotacionEntrega.DataBind();


            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// EntregarDotacionFltUC_Init, which creates Motor, only runs if it is already attached.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Besides the page events, subscribes to FiltroEstandarUC1's row-bound and custom-button
        /// events, so grid rows come back here to be relabelled and updated.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCargar.Click += new System.EventHandler(this.btnCargar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EntregarDotacionFltUC_Init);
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);

        }

        /// <summary>
        /// Runs once per bound grid row; header and footer rows are skipped because only data rows
        /// hold the custom button, whose ID comes from FiltroEstandarUC1.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton linkButtonRestablecer = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                linkButtonRestablecer.Text = "Reestablecer";

            }
        }

        protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // Cell positions are looked up by reserved field name, so the reads keep working if
            // the grid's column order changes; this read sits outside the try, so a failure here
            // is not turned into a message.
            int nPosActualizar = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
            string sEstadoActualizar = gridViewRow.Cells[nPosActualizar].Text;

            try
            {
                using (EntregarDotacionBD entregarDotacionBD = new EntregarDotacionBD(Motor))
                {
                    // A row with state "H" is not updated: only a message is set and the grid is
                    // not reloaded.
                    if (sEstadoActualizar == "H")
                    {
                        lblMensajes.Text = "Este registro no se puede restablecer, esta en un proceso histórico.";
                    }
                    else
                    {
                        int nPosCodDotacionElemento = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODELEMENTODOTACION");
                        int nPosCodDotacionEntrega = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDOTACIONENTREGA");

                        string sCodDotacionElemento = gridViewRow.Cells[nPosCodDotacionElemento].Text;
                        string sCodDotacionEntrega = gridViewRow.Cells[nPosCodDotacionEntrega].Text;

                        // Both cell texts are parsed as decimals; empty or non-numeric text throws
                        // FormatException, which the catch below turns into a label message.
                        entregarDotacionBD.ActualizarElemento(decimal.Parse(sCodDotacionElemento), decimal.Parse(sCodDotacionEntrega));


                        MostrarMensajes("Se restableció fecha entrega de dotación.", ExcepcionTipo.Correcto);
                        // Reloads so the grid shows the row as stored after the update.
                        CargarDataGridFlt();


                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing: EventoCatch receives Motor and the
                // exception and returns the text shown in the label.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "LP", "LibranzaProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "LP", "LibranzaProcesoFltUC");
            }
        }

        /// <summary>
        /// Reads DataSource from a new EntregarDotacionBD. Only with exactly one row does it fill
        /// the code and name boxes read-only, select that row's delivery process and lock the list
        /// and search button; zero or several rows only report the row count, e.g. "Registros
        /// leidos=2".
        /// </summary>
        private void CargarDatos(decimal CodEmpleado, decimal CodDotacionEntrega)
        {
            try
            {
                using (var EntregarDotacionBD = new EntregarDotacionBD(Motor))
                {
                    var Datos = (EntregarDotacionDs.DotacionEntrega_TPPDataTable)EntregarDotacionBD.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        var DotacionEntregaRow = (EntregarDotacionDs.DotacionEntrega_TPPRow)Datos.Rows[0];
                        this.txtCodEmpleado.Text = CodEmpleado.ToString();
                        this.txtCodEmpleado.ReadOnly = true;
                        this.txtEmpleado.Text = EntregarDotacionBD.ValidarEmpleado(decimal.Parse(CodEmpleado.ToString()));
                        this.txtEmpleado.ReadOnly = true;
                        // FindByValue returns null when the code is not in the list; IndexOf(null)
                        // is then -1, and that index clears the selection.
                        this.ddlCodDotacionEntrega.SelectedIndex = this.ddlCodDotacionEntrega.Items.IndexOf(this.ddlCodDotacionEntrega.Items.FindByValue(DotacionEntregaRow.CodDotacionEntrega.ToString()));
                        this.ddlCodDotacionEntrega.Enabled = false;
                        this.btnCodEmpleado.Enabled = false;
                    }
                    else
                    {
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + Datos.Rows.Count.ToString();
                    }
                }

            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionFltUC");
            }
        }

        /// <summary>
        /// Fires on a postback when the code text has changed. A numeric code whose lookup returns
        /// a non-empty name rebinds the link list and enables it. An empty or non-numeric code
        /// clears and disables the list.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            var NombreyCedula = "";
            var Mensaje = "";
            using (var ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {

                    NombreyCedula = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (NombreyCedula != "")
                    {
                        VinculacionesLsSel2 vinculacionesLsSel = new VinculacionesLsSel2(Motor, true, long.Parse(txtCodEmpleado.Text));

                        vinculacionesLsSel.CargarDatos();
                        ddlVinculacion.DataSource = vinculacionesLsSel.DataSource;
                        ddlVinculacion.DataTextField = vinculacionesLsSel.DataTextField;
                        ddlVinculacion.DataValueField = vinculacionesLsSel.DataValueField;
                        ddlVinculacion.DataBind();
                        if (ddlVinculacion.Items.Count == 0)
                            Mensaje = "El Empleado no Tiene Vinculacion";
                        else
                            ddlVinculacion.Enabled = true;
                    }
                    else
                        Mensaje = "El Empleado no existe";


                }
                else
                {
                    ddlVinculacion.Items.Clear();
                    ddlVinculacion.Enabled = false;
                }
            }
            // Runs after all branches and replaces any earlier message. For example, an unknown
            // employee leaves the previous list untouched, and if that list is empty the label
            // shows this text instead of "El Empleado no existe".
            if (ddlVinculacion.Items.Count == 0)
            {
                Mensaje = "No existe vinculacion para este empleado";
            }

            lblMensajes.Text = Mensaje;

        }

        /// <summary>
        /// A missing "Certificado" session entry casts to null and is still passed to Motor. The
        /// grid control is fetched again by its ID.
        /// </summary>
        private void EntregarDotacionFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            FiltroEstandarUC1 = (FiltroEstandarUC)this.FindControl("FiltroEstandarUC1");

        }

        private void CargarDataGridFlt()
        {
            using (EntregarDotacionBD entregarDotacionBD = new EntregarDotacionBD(Motor))
            {
                if (txtCodEmpleado.Text == "")
                {
                    IDbCommand vIDbCommand = entregarDotacionBD.CargarFiltroII(

                        ddlVinculacion.SelectedValue,
                        ddlCodDotacionEntrega.SelectedItem.Value,
                        true
                       );

                    FiltroEstandarUC1.CargarDatosCommand(vIDbCommand);
                }
                else
                {
                    if(ddlVinculacion.SelectedItem.Text == "(todo)")
                        lblMensajes.Text = "Favor seleccione una vinculacion para el empleado " + txtCodEmpleado.Text;
                    else
                    {
                        IDbCommand vIDbCommand = entregarDotacionBD.CargarFiltroII(
                       
                        ddlVinculacion.SelectedValue,
                        ddlCodDotacionEntrega.SelectedItem.Value,
                        true
                    );

                    FiltroEstandarUC1.CargarDatosCommand(vIDbCommand);
                    }
                }

                var gvListado = (GridView)FiltroEstandarUC1.FiltroRegilla;
                
                // Columns are addressed by position: the first two are hidden and the third is
                // shown, so a change in FiltroEstandarUC1's column layout shifts what these lines
                // affect.
                gvListado.Columns[0].Visible = false;
                gvListado.Columns[1].Visible = false;
                gvListado.Columns[2].Visible = true;
                gvListado.DataBind();
            }
        }

        /// <summary>
        /// A non-empty, non-numeric code sets one message, and an empty delivery-process list sets
        /// another; when both apply, the later one wins. Only with no message does it check the "S"
        /// permission on "DotacionEntrega" and load the grid; anything thrown by either call
        /// becomes a label message.
        /// </summary>
        private void btnCargar_Click(object sender, EventArgs e)
        {
            using (EntregarDotacionBD EntregarDotacionBD = new EntregarDotacionBD(Motor))
            {
                string Mensaje = "";
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    Mensaje = "Codigo del Empleado no Valido";
                if (ddlCodDotacionEntrega.Items.Count < 1)
                    Mensaje = "El Empleado no tiene Procesos de Entrega";
                lblMensajes.Text = Mensaje;
                if (Mensaje == "")
                {
                    try
                    {
                        Motor.Seguridad.Permiso("DotacionEntrega", "S");
                        CargarDataGridFlt();
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionFltUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionFltUC");
                    }
                }
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        public override void Exportar()
        {
            // Export is handled entirely by the filter grid control with the data it currently
            // holds.
            this.FiltroEstandarUC1.Exportar();
        }
    }
}
