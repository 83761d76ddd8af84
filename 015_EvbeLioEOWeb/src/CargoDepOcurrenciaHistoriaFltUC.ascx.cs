/*
 * Searches occurrence history by occurrence code and employee and lists the results in
 * FiltroEstandarUC1, with two action links on each row. btnBuscar_Click validates both optional
 * filters through ClasesGeneralesPrc and only then loads the grid. The TextChanged handlers check
 * each code as it is typed and, for the employee, show the name. During row binding the custom
 * consult link is relabeled Auditoría and the second optional link Evolución. Their click handlers
 * store the current address in Session["Navegar"] and redirect to a detail control with the row's
 * occurrence code, and errors are shown in lblMensajes through UtilHGPrc.EventoCatch.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    public class CargoDepOcurrenciaHistoriaFltUC : IUserControlFiltro
    {
        #region Atributos

        Motor motor;

        #endregion

        #region Controles

        protected FiltroEstandarUC FiltroEstandarUC1;
        protected TextBox txtCodOcurrencia;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnBuscar;
        protected Label lblMensajes;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;

            // Registered on every request, so the client search function is available after
            // postbacks too.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Attributes of a web control are saved in view state, so adding the employee picker's
            // onclick on the first request keeps it on later postbacks. The picker gets the client
            // IDs of the code and name boxes.
            if (!Page.IsPostBack) btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            // The grid raises these events for its custom consult button, its second optional
            // button and each bound row. Subscribing before base.OnInit puts the handlers in place
            // before the grid can raise them.
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);
            FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new Action<object, EventArgs, GridViewRow>(Filtro_BtnOpcional2_Click);
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);

            base.OnInit(e);
        }

        #endregion

        #region metodos

        /// <summary>
        /// Both filters are optional and checked only when filled. An exception from either check
        /// propagates to btnBuscar_Click, which then skips CargarFiltro and shows the message.
        /// </summary>
        private void ValidarFormulario()
        {
            // Filtros
            using (ClasesGeneralesPrc prv = new ClasesGeneralesPrc(motor))
            {
                // Ocurrencia
                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text)) prv.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");

                // Id Empleado
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text)) prv.ValidarEmpleado(txtCodEmpleado.Text);
            }
        }

        /// <summary>
        /// Passes both codes to CargarFiltroHistoria as typed, without trimming; an empty box is
        /// passed as an empty string.
        /// </summary>
        private void CargarFiltro()
        {
            try
            {
                using (CargoDepOcurrenciaPrc prv = new CargoDepOcurrenciaPrc(motor))
                {
                    System.Data.IDbCommand cmdTransaccionFactory = prv.CargarFiltroHistoria(txtCodOcurrencia.Text, txtCodEmpleado.Text);

                    // Cargar datos en el filtro
                    FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);

                    // botones personalizados
                    GridView regilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    // The standard consult and delete columns are hidden and the custom consult
                    // and second optional columns shown, so the only row actions are the two links
                    // relabeled in FiltroEstandarUC1_Filtro_RowDataBound.
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");

            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Only validates the occurrence code. Nothing on the form changes on success, and a
        /// rejection is reported in lblMensajes.
        /// </summary>
        protected void txtCodOcurrencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                {
                    // Ocurrencia
                    using (ClasesGeneralesPrc prv = new ClasesGeneralesPrc(motor)) prv.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first, so a failed lookup or an emptied code box leaves no stale name.
                txtEmpleado.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    // Nombre completo empleado
                    using (ClasesGeneralesPrc prv = new ClasesGeneralesPrc(motor)) txtEmpleado.Text = prv.ValidarEmpleado(txtCodEmpleado.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                CargarFiltro();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHistoriaFltUC");
            }
        }

        void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no action links, so only data rows are touched.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Auditoria boton consultar personalizado
                LinkButton Btn1 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                // Both links are enabled, made visible and given their captions on every data row.
                // The result of FindControl is cast directly, so the named controls must be
                // LinkButtons in each data row.
                Btn1.Enabled = true;
                Btn1.Visible = true;
                Btn1.Text = "Auditoría";
                // Evolucion boton optional2
                LinkButton Btn2 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                Btn2.Enabled = true;
                Btn2.Visible = true;
                Btn2.Text = "Evolución";

            }
        }

        /// <summary>
        /// Takes the occurrence code from the row's reserved field CODOCURRENCIA, located through
        /// ObtenerPosicionCamposReservados, and appends the cell text unchanged to the target
        /// address.
        /// </summary>
        protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // Posicion de los campos reservados
            int pos_CODOCURRENCIA = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODOCURRENCIA");

            string CodOcurrencia = gridViewRow.Cells[pos_CODOCURRENCIA].Text;

            // Saves the current path and query under Navegar in Especifico mode, so they are in
            // the session when the detail control loads.
            Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, Request.Url.PathAndQuery);
            // For a row with code 57 the target is
            // Default.aspx?IdMenu=EOHO&IdControl=EO/CargoDepOcurrenciaHisDetalleFltUC&CodOcurrencia=57,
            // and that control's OnInit reads the CodOcurrencia parameter.
            Response.Redirect("Default.aspx?IdMenu=EOHO&IdControl=EO/CargoDepOcurrenciaHisDetalleFltUC&CodOcurrencia=" + CodOcurrencia);
        }

        /// <summary>
        /// Same steps as the Auditoría link, but the target control is
        /// OcurrenciaHistoriaDetalleFltUC.
        /// </summary>
        protected void Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // Posicion de los campos reservados
            int pos_CODOCURRENCIA = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODOCURRENCIA");

            string CodOcurrencia = gridViewRow.Cells[pos_CODOCURRENCIA].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EOHO&IdControl=EO/OcurrenciaHistoriaDetalleFltUC&CodOcurrencia=" + CodOcurrencia);
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, false);
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion
    }
}
