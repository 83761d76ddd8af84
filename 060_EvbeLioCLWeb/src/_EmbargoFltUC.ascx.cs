/*
 * An ASP.NET user control that filters, lists and deletes embargo records through a shared
 * FiltroEstandarUC grid. On Init it builds a Motor from the session certificate and hooks the
 * grid's row-bound event. On Load it attaches client-side lookup scripts to the employee, court
 * and third-party buttons. Typing a code runs a server-side lookup that fills the matching name
 * box, and for an employee also fills the vinculacion drop-down. Searching validates the inputs
 * and then loads the grid, while deleting removes related novelties and the embargo before
 * reloading it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public class EmbargoFltUC : IUserControlFiltro
    {
        protected TextBox txtFechaEmbargo;
        protected TextBox txtCodTerceroJuzgado;
        protected Button btnCodTerceroJuzgado;
        protected TextBox txtCodTercero;
        protected Button btnCodTercero;
        protected Button btnBuscar;
        protected TextBox txtTercero;
        protected TextBox txtTerceroJuzgado;
        protected Label lblMensajes;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Built in EmbargoFltUC_Init from the session certificate; every data-access object in
        /// this control is constructed with it, so it must exist before Load or any event handler
        /// runs.
        /// </summary>
        Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, so the scripts and onclick attributes are rebuilt each time;
            // each lookup receives the ClientIDs of a code box and its name box.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodTerceroJuzgado.Attributes.Add("onclick", BuscarCLJs.BuscarJuzgadosIl("", txtCodTerceroJuzgado.ClientID, txtTerceroJuzgado.ClientID));
            btnCodTercero.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtCodTercero.ClientID, txtTercero.ClientID));
        }

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so EmbargoFltUC_Init is already attached
		/// when base.OnInit raises the Init event.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            ddlVinculacion.SelectedIndexChanged += new System.EventHandler(this.ddlVinculacion_SelectedIndexChanged);
            txtCodTerceroJuzgado.TextChanged += new System.EventHandler(this.txtCodTerceroJuzgado_TextChanged);
            txtCodTercero.TextChanged += new System.EventHandler(this.txtCodTercero_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EmbargoFltUC_Init);

        }

        void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // A Navegar object in Nuevo mode is put in session before the redirect to the edit
            // control with Modo=I.
            Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo);
            Response.Redirect("Default.aspx?IdMenu=CLNVEM&IdControl=CL/EmbargoUC&Modo=I");
        }
        public void CargarDataGrid()
        {
            EmbargoBD EmbargoBD = new EmbargoBD(Motor);
            // The employee code is not passed; an employee narrows the results only through the
            // selected vinculacion, which is an empty string when the drop-down has no items.
            IDbCommand Comando = EmbargoBD.CargarFiltroII(ddlVinculacion.SelectedValue, string.Empty, txtFechaEmbargo.Text, txtCodTerceroJuzgado.Text, txtCodTercero.Text);

            FiltroEstandarUC1.CargarDatosCommand(Comando);
        }

        public void ValidarCondicionFiltro()
        {
            // The message is set only when all four conditions hold together. For example, once an
            // employee lookup has filled the drop-down, the check passes even with date, court and
            // third party blank. The method only writes the label, so callers must read
            // lblMensajes afterwards.
            if (ddlVinculacion.Items.Count == 0)
                if (txtFechaEmbargo.Text == "")
                    if (txtCodTerceroJuzgado.Text == "")
                        if (txtCodTercero.Text == "")
                            lblMensajes.Text = "se debe llenar como minimo algun campo para el filtro";
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // Clearing first matters because an empty label is later the signal that every check
            // passed.
            lblMensajes.Text = "";

            // The checks run in order and only the first failure is shown; an empty court or
            // third-party code is allowed here.
            if (txtCodTerceroJuzgado.Text != "" && !Validar.EsNumero(txtCodTerceroJuzgado.Text))
                lblMensajes.Text = "El Juzgado no es válido";
            else if (txtCodTercero.Text != "" && !Validar.EsNumero(txtCodTercero.Text))
                lblMensajes.Text = "El Tercero no es válido";
            else if (!Validar.EsFechaBlanco(txtFechaEmbargo.Text))
                lblMensajes.Text = "La Fecha del Embargo NO es valida";
            else
            {
                try
                {
                    using (EmbargoBD _embargoBD = new EmbargoBD(Motor))
                    {
                        // The grid loads only if ValidarCondicionFiltro left the label empty.
                        ValidarCondicionFiltro();
                        if (lblMensajes.Text == "")
                        {
                            _embargoBD.Seleccionar(0, 0);
                            CargarDataGrid();
                        }
                    }
                }
                catch (ApplicationException Excepcion)
                {
                    // ApplicationException is caught before the general Exception; both go through
                    // EventoCatch, whose returned text is what the user sees.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "EmbargoFltUC");
                }
                catch (Exception Excepcion)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "EmbargoFltUC");
                }
            }
        }

        private void EmbargoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // Subscribing here lets each bound row's delete button be enabled or disabled.
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(_filtroEstandarUC_Filtro_RowDataBound);
        }

        void _filtroEstandarUC_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry a vinculacion and a
            // delete button.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                using (UtilCLBD _UtilCLBD = new UtilCLBD(Motor))
                {
                    // The vinculacion column is located by its reserved field name rather than a
                    // fixed index. Delete stays enabled only when VinculacionActiva returns true
                    // for that row.
                    int indexVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados(enumCamposReservados.NUMVINCULACION.ToString());
                    string vinculacion = e.Row.Cells[indexVinculacion].Text;
                    if (!_UtilCLBD.VinculacionActiva(decimal.Parse(vinculacion)))
                        btnEliminar.Enabled = false;
                    else
                        btnEliminar.Enabled = true;
                }
            }
        }

        /// <summary>
        /// An empty or non-numeric code leaves the name box untouched and shows "El Código del
        /// Tercero no es válido", so clearing this box produces an error message.
        /// </summary>
        private void txtCodTerceroJuzgado_TextChanged(object sender, System.EventArgs e)
        {
            string Error = "";
            string sTercero = "";
            using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodTerceroJuzgado.Text != "" && Validar.EsNumero(txtCodTerceroJuzgado.Text))
                {
                    sTercero = _clasesGeneralesBD.ValidaTercero(decimal.Parse(txtCodTerceroJuzgado.Text));
                    lblMensajes.Text = "";
                    txtTerceroJuzgado.Text = "";
                }
                else
                    Error = "El Código del Tercero no es válido";

                // ValidaTercero returning an empty string is treated as "not found".
                if (Error == "" && txtCodTerceroJuzgado.Text != "")
                {
                    if (sTercero == "")
                        Error = "El Tercero no existe";
                    else
                        txtTerceroJuzgado.Text = sTercero;
                }
            }
            // This final assignment overrides the clear done inside the lookup branch.
            lblMensajes.Text = Error;
        }

        /// <summary>
        /// Unlike the court handler, the name box is always cleared first, and an empty code ends
        /// with no message and a blank name.
        /// </summary>
        private void txtCodTercero_TextChanged(object sender, System.EventArgs e)
        {
            string Error = "";
            string sTercero = "";
            using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // The lookup happens inside the using block, and its result is applied after the
                // connection object is disposed.
                if (txtCodTercero.Text != "" && Validar.EsNumero(txtCodTercero.Text))
                    sTercero = _clasesGeneralesBD.ValidaTercero(decimal.Parse(txtCodTercero.Text));
            }
            lblMensajes.Text = "";
            txtTercero.Text = "";

            if (txtCodTercero.Text != "" && !Validar.EsNumero(txtCodTercero.Text))
                Error = "El Código del Tercero no es válido";

            if (Error == "" && txtCodTercero.Text != "")
            {
                if (sTercero == "")
                    Error = "El Tercero no existe";
                else
                    txtTercero.Text = sTercero;
            }

            lblMensajes.Text = Error;
        }
        private void dgEmbargoFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                CargarDataGrid();
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string Error = "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string Empleado = "";
            using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // The "." test keeps the code parseable by long.Parse below; for example, "12.5"
                // is rejected here rather than failing later.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text) && !(txtCodEmpleado.Text.Contains(".")))
                {
                    Empleado = _clasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

                    if (Empleado != "")
                    {
                        VinculacionesLsSel2 _lsVinculacionesLsSel2 = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        _lsVinculacionesLsSel2.CargarDatos();
                        // Binding the found employee's vinculaciones gives ValidarCondicionFiltro
                        // a non-empty drop-down and gives CargarDataGrid a selected value.
                        ddlVinculacion.DataSource = _lsVinculacionesLsSel2.DataSource;
                        ddlVinculacion.DataTextField = _lsVinculacionesLsSel2.DataTextField;
                        ddlVinculacion.DataValueField = _lsVinculacionesLsSel2.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                    {
                        Error = "El Empleado no existe";
                        // Clearing the list on failure keeps an earlier employee's vinculaciones
                        // from remaining as the filter.
                        ddlVinculacion.Items.Clear();
                    }
                }
                else
                {
                    Error = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                }

                lblMensajes.Text = Error;
            }
        }

        private void ddlVinculacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Both keys come from the grid's reserved fields; the Dictionary indexer throws if
            // either is missing.
            string NumVinculacion = ParametrosReservados[enumCamposReservados.NUMVINCULACION.ToString()];
            string NumEmbargo = ParametrosReservados[enumCamposReservados.NUMEMBARGO.ToString()];

            using (EmbargoBD _EmbargoBD = new EmbargoBD(Motor))
            {
                using (NovOcasionalBD _OcasionalBD = new NovOcasionalBD(Motor))
                {
                    using (NovPeriodicaBD _NovPeriodicaBD = new NovPeriodicaBD(Motor))
                    {
                        try
                        {
                            // validar que no existan registros relacionados       
                            bool bPeriodicasValidarDesarchivar = _NovPeriodicaBD.ValidarNovedadesPeriodicas(decimal.Parse(NumVinculacion), decimal.Parse(((int)enumNovedadTipoLiquidacion.Embargo).ToString()), decimal.Parse(NumEmbargo));
                            bool bOcasionalesValidarDesarchivar = _OcasionalBD.ValidarNovedadesOcasionales(decimal.Parse(NumVinculacion), decimal.Parse(((int)enumNovedadTipoLiquidacion.Embargo).ToString()), decimal.Parse(NumEmbargo));
                            // If either validation returns true, nothing is deleted.
                            if (bPeriodicasValidarDesarchivar || bOcasionalesValidarDesarchivar)
                            {
                                // This exception goes to the first catch, so its message reaches
                                // lblMensajes through EventoCatch.
                                throw (new ApplicationException("No se puede eliminar, existen registros relacionados."));
                            }
                            //borrar Novedades
                            _NovPeriodicaBD.BorrarNovedadesOrigen(decimal.Parse(NumVinculacion), decimal.Parse(((int)enumNovedadTipoLiquidacion.Embargo).ToString()), decimal.Parse(NumEmbargo));
                            // The occasional-novelty delete takes an extra empty-string argument
                            // that the periodic delete does not.
                            _OcasionalBD.BorrarNovedadesOrigen(decimal.Parse(NumVinculacion), "", decimal.Parse(((int)enumNovedadTipoLiquidacion.Embargo).ToString()), decimal.Parse(NumEmbargo));
                            // Borrar el registro
                            _EmbargoBD.Borrar(decimal.Parse(NumVinculacion), decimal.Parse(NumEmbargo));
                            // The grid reloads only after all three deletes have returned.
                            CargarDataGrid();
                        }
                        catch (ApplicationException Excepcion)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "EmbargoFltUC");
                        }
                        catch (Exception Excepcion)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "EmbargoFltUC");
                        }
                    }
                }
            }
        }

        public override void Exportar()
        {
            // Export is delegated entirely to the shared grid control.
            FiltroEstandarUC1.Exportar();
        }
    }
}
