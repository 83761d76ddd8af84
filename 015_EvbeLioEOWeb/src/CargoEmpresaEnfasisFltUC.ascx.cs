/*
 * Lists pairs of company position and emphasis in FiltroEstandarUC1 and deletes a chosen pair.
 * btnBuscar_Click checks that the emphasis code, when given, is numeric and then loads the grid
 * from the four filter boxes. Eliminar removes the pair identified by the row's reserved values
 * and reloads the grid with the same filters. A delete confirmation script is registered on every
 * request, and errors are shown in lblMensajes through UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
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
    public class CargoEmpresaEnfasisFltUC : IUserControlFiltro
    {
        #region Atributos

        Motor motor;

        #endregion

        #region Controles

        protected FiltroEstandarUC FiltroEstandarUC1;
        protected TextBox txtCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodEnfasis;
        protected TextBox txtEnfasis;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;

            // Registered on every request, postbacks included, so the confirmation script is on
            // every rendered page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        }

        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)base.Page.Session["Certificado"]);

            base.OnInit(e);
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
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
        }

        #endregion

        #region metodos

        /// <summary>
        /// Only the emphasis code is checked. A non-empty value that fails Validar.EsNumero throws
        /// ApplicationException, which btnBuscar_Click reports instead of loading the grid.
        /// </summary>
        private void ValidarFormulario()
        {
            // Enfasis
            if (!string.IsNullOrEmpty(txtCodEnfasis.Text) && !Validar.EsNumero(txtCodEnfasis.Text)) throw new ApplicationException("El código de enfasis no es válido");
        }

        private void CargarFiltro()
        {
            try
            {
                using (CargoEmpresaEnfasisPrc prvCargoEmpresaEnfasis = new CargoEmpresaEnfasisPrc(motor))
                {
                    // The position code, the position name and the emphasis name are trimmed
                    // before filtering. The emphasis code is passed as typed, after it has passed
                    // the numeric check.
                    System.Data.IDbCommand cmdTransaccionFactory = prvCargoEmpresaEnfasis.CargarFiltro(txtCodCargoEmpresa.Text.Trim(), txtCargoEmpresa.Text.Trim(), txtCodEnfasis.Text, txtEnfasis.Text.Trim());

                    // Cargar datos en el filtro
                    FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);

                    GridView regilla = (GridView)FiltroEstandarUC1.FiltroRegilla;

                    // Both standard row columns are shown, giving each row its consult and delete
                    // actions.
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
                    regilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Takes the pair's key from the row's reserved values. A missing key raises
        /// KeyNotFoundException and a non-numeric CODENFASIS raises FormatException; both are
        /// caught by the generic handler and shown in lblMensajes.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string CodCargoEmpresa = ParametrosReservados["CODCARGOEMPRESA"];
                decimal CodEnfasis = Convert.ToDecimal(ParametrosReservados["CODENFASIS"]);

                using (CargoEmpresaEnfasisPrc prv = new CargoEmpresaEnfasisPrc(motor))
                {
                    // After the delete, the grid is reloaded inside the same using block with the
                    // current values of the filter boxes.
                    prv.Eliminar(CodCargoEmpresa, CodEnfasis);

                    CargarFiltro();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion
    }
}
