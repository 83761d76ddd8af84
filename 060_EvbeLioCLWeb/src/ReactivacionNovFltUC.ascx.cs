/*
 * Lets a user pick an employee and one of their vinculaciones, list that vinculación's records in
 * the shared filter grid, and reactivate a selected record. Typing an employee code validates it,
 * fills ddlVinculacion and loads the grid through FiltroEstandarUC1. The grid's custom button is
 * relabelled "Reactivar"; clicking it checks the row state, the optional final date and the
 * optional mandatory observation before calling ReactivacionPrc.ActualizarNovedadCancelada and
 * reloading the grid. Every handler shares the Motor built during Init from the session
 * certificate. Every error is turned into text for lblMensajes by UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Filter control hosted through IUserControlFiltro; the overrides at the end are the hooks the
    /// hosting page calls.
    /// </summary>
    public class ReactivacionNovFltUC : IUserControlFiltro
    {
        protected TextBox txtNumVinculacion;
        protected Label lblMensajes;
        protected CheckBox chkFechaFinal;
        protected TextBox txtFechaFinal;
        protected Label lblFechaFinal;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtObs;
        protected Label lblObs;
        protected Button btnAceptar;
        protected DataGrid dgNovPeriodicaFlt;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Built in ReactivacionNovUC_Init and passed to every data and process object below, so it
        /// must exist before any postback handler runs.
        /// </summary>
        private Motor Motor;
        protected string sNumVinculacion;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every load so a message from an earlier postback does not stay on screen.
            lblMensajes.Text = "";

            sNumVinculacion = "";
            Page.RegisterStartupScript("ConfirmarReactivacion", Scripts.ConfirmarReactivacion());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search button runs client script that writes the chosen employee into
            // txtCodEmpleado, whose change then posts back to txtCodEmpleado_TextChanged.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent must run before base.OnInit, because it subscribes
            // ReactivacionNovUC_Init to the Init event that base.OnInit raises; in the other order
            // Motor would never be created.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            ddlVinculacion.SelectedIndexChanged += new EventHandler(this.ddlVinculacion_SelectedIndexChanged);
            chkFechaFinal.CheckedChanged += new EventHandler(this.chkFechaFinal_CheckedChanged);

            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.ReactivacionNovUC_Init);
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;

        }

        private void ReactivacionNovUC_Init(object sender, EventArgs e)
        {
            // The session certificate is cast directly, so the Motor depends on "Certificado"
            // being present in session.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            var UtilHGBD = new UtilHGBD(Motor);
            // When the "CLObsNovedadPer" setting is mandatory, the observation label gets the
            // required-field style, matching the check repeated in the click handler.
            if (UtilHGBD.EsObligatorio("CLObsNovedadPer"))
            {
                lblObs.CssClass = "FormaEtiqueta";
            }
            UtilHGBD.Dispose();
        }

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // Column positions are looked up by reserved field name rather than fixed indexes, so
            // the grid's column order can vary.
            int vFiltroNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
            int vFiltroCodConcepto = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCONCEPTO");
            int vFiltroSec = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIANOVPERIODICA");
            int vFiltroEstado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");

            string vNumVinculacion = gridViewRow.Cells[vFiltroNumVinculacion].Text;
            string vCodConcepto = gridViewRow.Cells[vFiltroCodConcepto].Text;
            string vSecNovPic = gridViewRow.Cells[vFiltroSec].Text;
            string vEstado = gridViewRow.Cells[vFiltroEstado].Text;
            try
            {
                using (var vReactivacionPrc = new ReactivacionPrc(Motor))
                {
                    // Only rows whose state cell is exactly "H" can be reactivated; any other
                    // value falls to the else branch and shows an error.
                    if (vEstado == "H")
                    {
                        Object vFechaFinal;
                        // Unchecked means no end date, so DBNull.Value is passed on to the update.
                        if (chkFechaFinal.Checked)
                        {
                            // Rejects blank or badly formatted text before parsing, so ParseFecha
                            // only sees strings that passed Validar.EsFecha.
                            if (string.IsNullOrWhiteSpace(txtFechaFinal.Text) || !Validar.EsFecha(txtFechaFinal.Text))
                                throw new ApplicationException("Falta ingresar la Fecha o el formato esta incorrecto.");
                            else
                                vFechaFinal = Fecha.ParseFecha(txtFechaFinal.Text);
                        }
                        else
                            vFechaFinal = DBNull.Value;

                        var vUtilHGBD = new UtilHGBD(Motor);

                        // The observation is required only when the setting says so; otherwise an
                        // empty observation is accepted.
                        if (vUtilHGBD.EsObligatorio("CLObsNovedadPer"))
                        {
                            if (txtObs.Text == "")
                                throw new ApplicationException("Falta ingresar la observacion.");
                        }
                        vUtilHGBD.Dispose();

                        // The sequence and vinculación cells are parsed as decimals; a non-numeric
                        // cell throws and is reported by the general catch.
                        decimal vSecNovPicDecimal = decimal.Parse(vSecNovPic);
                        decimal vNumVinculacionDecimal = decimal.Parse(vNumVinculacion);

                        using (ReactivacionPrc vReactivacionPrc1 = new ReactivacionPrc(Motor))
                        {
                            if (chkFechaFinal.Checked)
                            {
                                if (txtFechaFinal.Text != "" && Validar.EsFecha(txtFechaFinal.Text))
                                {
                                    // The comparison is strict, so a final date equal to the
                                    // frequency start date passes and a date one day earlier is
                                    // rejected.
                                    if (Fecha.ParseFecha(txtFechaFinal.Text) < vReactivacionPrc1.ObtenerFechaIniFrecuencia(vNumVinculacionDecimal))
                                    {
                                        throw new ApplicationException("La fecha final debe ser igual o mayor a la fecha inicial de la Frecuencia de Pago");
                                    }

                                }
                                else
                                {
                                    throw new ApplicationException("Fecha no valida");
                                }
                            }
                        }

                        // Runs only after every check above has passed, so a failed check leaves
                        // the record unchanged.
                        vReactivacionPrc.ActualizarNovedadCancelada(vNumVinculacionDecimal, vCodConcepto, vSecNovPicDecimal, vFechaFinal, txtObs.Text);


                        MostrarMensajes("Reativación exitosa.", ExcepcionTipo.Note);
                        // Inputs are reset and the grid reloaded so the list reflects the
                        // reactivated record.
                        txtObs.Text = "";
                        chkFechaFinal.Checked = false;
                        CargarDataGrid();
                    }
                    else
                    {
                        throw new ApplicationException("No se puede reactivar la novedad.");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors thrown above end up here, and their text is shown to the user.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry the custom button; header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton vButtonEliminarUnaVez =
                (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                vButtonEliminarUnaVez.Text = "Reactivar";
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The list is emptied first so a failed lookup does not leave another employee's
                // vinculaciones selectable.
                ddlVinculacion.Items.Clear();
                string vCodEmpleado = "";
                using (var vAC = new ClasesGeneralesBD(Motor))
                {
                    using (TrasladoNovedadesPrc vTrasladoNovedadesPrc = new TrasladoNovedadesPrc(Motor))
                    {
                        
                        // An empty or non-numeric code is rejected before the database lookup.
                        if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            vCodEmpleado = vAC.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                            // An empty string from ValidaEmpleado is treated as an unknown
                            // employee.
                            if (vCodEmpleado != "")
                            {
                                CargarVinculacion();
                                // CargarVinculacion handles its own errors, so this still runs
                                // when no vinculación was found; it then only applies the column
                                // settings, because the selection is empty.
                                CargarDataGrid();
                            }
                            else
                            {
                                throw new ApplicationException("No existe empleado.");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("Codigo de empleado no valido.");
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
        }

        public void CargarDataGrid()
        {
            try
            {
                using (var vReactivacionBD = new ReactivacionBD(Motor))
                {
                    // With no vinculación selected, no new data is loaded, but the column
                    // visibility below is still applied.
                    if (ddlVinculacion.SelectedValue != "")
                    {
                        decimal vNumVinculacion = decimal.Parse(ddlVinculacion.SelectedValue);
                        // Keeps txtNumVinculacion in step with the vinculación being displayed.
                        txtNumVinculacion.Text = vNumVinculacion.ToString();

                        IDbCommand vIDbCommand = vReactivacionBD.CargarFiltro(vNumVinculacion);

                        FiltroEstandarUC1.CargarDatosCommand(vIDbCommand);
                    }
                    GridView grd = (GridView)FiltroEstandarUC1.FiltroRegilla;

                    // Hides the standard consult and delete columns so the relabelled custom
                    // button is the only row action; column 2 is forced visible.
                    grd.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    grd.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                    grd.Columns[2].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
        }

        protected void chkFechaFinal_CheckedChanged(object sender, EventArgs e)
        {
            // The date label and box are visible only while the checkbox is checked.
            if (chkFechaFinal.Checked)
            {
                lblFechaFinal.Visible = true;
                txtFechaFinal.Visible = true;
            }
            else
            {
                lblFechaFinal.Visible = false;
                txtFechaFinal.Visible = false;
            }
        }

        private void CargarVinculacion()
        {
            try
            {
                ddlVinculacion.Items.Clear();
                using (TrasladoNovedadesPrc vTrasladoNovedadesPrc = new TrasladoNovedadesPrc(Motor))
                {
                    // Items show the "Vinculacion" text and carry "NumVinculacion" as the value
                    // that CargarDataGrid parses.
                    ddlVinculacion.DataSource = vTrasladoNovedadesPrc.VinculacionesTraslado(decimal.Parse(txtCodEmpleado.Text)).DefaultView;
                    ddlVinculacion.DataTextField = "Vinculacion";
                    ddlVinculacion.DataValueField = "NumVinculacion";
                    ddlVinculacion.DataBind();
                    // An empty result is reported as an error and leaves the date checkbox
                    // untouched.
                    if (ddlVinculacion.Items.Count == 0) { throw new ApplicationException("No existe vinculacion activa."); }
                    // Selecting the first item gives CargarDataGrid a value to load without
                    // further user action.
                    ddlVinculacion.SelectedIndex = 0;
                    chkFechaFinal.Enabled = true;

                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReactivacionNovUC");
            }
        }

        public void ddlVinculacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The case-insensitive comparison with an empty string is only an emptiness check; a
            // blank selection does not reload the grid.
            if (ddlVinculacion.SelectedValue != null && !ddlVinculacion.SelectedValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                CargarDataGrid();
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, false);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        public override void Exportar()
        {
            // Export is delegated entirely to the embedded filter control.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
