/*
 * Shows the change history of one occurrence, identified by the CodOcurrencia request parameter.
 * OnInit parses that parameter and subscribes to the grid's row event. On the first request
 * CargueInicial loads the occurrence, fills the read-only dependency and position boxes, writes
 * the code into txtCodOcurrencia and then calls CargarFiltro. CargarFiltro reads the code back
 * from that box to load the history into FiltroEstandarUC1. Later reloads through btnAceptar_Click
 * rely on the box keeping that value across postbacks, and errors are shown in lblMensajes through
 * UtilHGPrc.EventoCatch.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    public class CargoDepOcurrenciaHisDetalleFltUC : IUserControlFiltro
    {
        #region Atributos

        Motor motor;
        /// <summary>
        /// Stays 0 when the parameter is absent or fails Validar.EsNumero; CargueInicial then looks
        /// up occurrence 0 and reports it as not found if no such record exists.
        /// </summary>
        private decimal _CodOcurrencia;

        #endregion

        #region Controles

        protected FiltroEstandarUC FiltroEstandarUC1;
        protected TextBox txtCodOcurrencia;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected Label lblMensajes;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;

            // La vista con las columnas creadas manualmente
            FiltroEstandarUC1.FiltroVistaManual = "CARGODEPOCUHISDETALLE_VUEO";

            // Only the first request loads the occurrence and its history; on postbacks the grid
            // is reloaded only through btnAceptar_Click.
            if (!Page.IsPostBack) CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)Page.Session["Certificado"]);

            // Request.Params merges query string, form, cookies and server variables, so a link
            // such as the one built by CargoDepOcurrenciaHistoriaFltUC with CodOcurrencia=57 gives
            // 57 here.
            if (Validar.EsNumero(Page.Request.Params["CodOcurrencia"])) _CodOcurrencia = Convert.ToDecimal(Page.Request.Params["CodOcurrencia"]);

            // Subscribed before base.OnInit, so the handler is in place before the grid binds any
            // rows in this request.
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);

            base.OnInit(e);
        }
        #endregion

        /// <summary>
        /// Replaces the FECHA cell text with the date and time in the session's FormatoFechaHora
        /// pattern. It reads the raw value from the bound DataTable at the row's index, so the
        /// grid's DataSource must be a DataTable whose rows line up with the grid rows. FECHA must
        /// also hold a non-null DateTime for the cast to succeed.
        /// </summary>
        void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int pos_FECHA = FiltroEstandarUC1.ObtenerPosicionCampo("FECHA");
                object val = ((FiltroEstandarUC1.FiltroRegilla as GridView).DataSource as DataTable).Rows[e.Row.RowIndex]["FECHA"];
                e.Row.Cells[pos_FECHA].Text = ((DateTime)val).ToString(Session["FormatoFechaHora"].ToString());
            }
        }

        #region metodos

        private void CargueInicial()
        {
            try
            {
                using (ClasesGeneralesPrc prv = new ClasesGeneralesPrc(motor))
                using (CargoDepOcurrenciaPrc prvDetalle = new CargoDepOcurrenciaPrc(motor))
                {
                    // Seleccionar loads the record and Existe then tells whether it was found; a
                    // missing occurrence stops the load with a message naming the id.
                    prvDetalle.Seleccionar(_CodOcurrencia);
                    if (!prvDetalle.Existe) throw new ApplicationException(string.Format("No se encontro una ocurrencia con identificador {0}", _CodOcurrencia));

                    txtCodDependencia.Text = prvDetalle.CodDependencia;
                    // The dependency is shown both as its code and as the path that
                    // ObtenerDependenciaPath builds for it.
                    txtDependencia.Text = prv.ObtenerDependenciaPath(prvDetalle.CodDependencia);

                    txtCodCargoEmpresa.Text = prvDetalle.CodCargoEmpresa;
                    txtCargoEmpresa.Text = prv.ValidarCargoEmpresa(prvDetalle.CodCargoEmpresa);

                    // Must be written before CargarFiltro, which takes the occurrence code from
                    // this box rather than from _CodOcurrencia.
                    txtCodOcurrencia.Text = _CodOcurrencia.ToString();
                }
                // Runs after both processes are disposed, and only when none of the lookups above
                // threw.
                CargarFiltro();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
        }

        /// <summary>
        /// Builds the history command for the code in txtCodOcurrencia and hands it to
        /// FiltroEstandarUC1 to run and bind. It then hides the standard consult and delete
        /// columns, so the history rows show neither action.
        /// </summary>
        public void CargarFiltro()
        {
            try
            {
                using (CargoDepOcurrenciaPrc prvCargoDepOcurrencia = new CargoDepOcurrenciaPrc(motor))
                {
                    System.Data.IDbCommand cmdTransaccionFactory = prvCargoDepOcurrencia.CargarHistorial(txtCodOcurrencia.Text);

                    // Cargar datos en el filtro
                    FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);

                    GridView regilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarFiltro();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoDepOcurrenciaHisDetalleFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion
    }
}
