/*
 * Builds the filter panel for occurrences by state, company position and emphasis. On every
 * request it clears the message label, registers the search script and wires the two lookup
 * buttons to client-side pickers; on the first request it also fills the state list. OnInit runs
 * before Page_Load and the postback events, and it builds the Motor from the session certificate
 * and a ClasesGeneralesPrc that both TextChanged handlers reuse. Every handler sends its
 * exceptions through UtilHGPrc.EventoCatch into lblMensajes instead of letting them leave the
 * page.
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
    public class CargoDepOcurrenciaFltUC : IUserControlFiltro
    {
        #region Atributos

        /// <summary>
        /// Built in OnInit from the session certificate; every lookup and every EventoCatch call in
        /// this control uses it.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Created once per request in OnInit and shared by the two TextChanged handlers to turn a
        /// typed code into its description.
        /// </summary>
        ClasesGeneralesPrc prcClasesGenerales;

        #endregion

        #region Controles

        protected DropDownList ddlEstadoOcurrencia;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodEnfasis;
        protected Button btnEnfasis;
        protected TextBox txtEnfasis;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected global::System.Web.UI.UserControl FiltroEstandarUC1;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;

            // Registered on every request, postbacks included, so the client search function is on
            // the page whatever event caused the round trip.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Each picker receives the client IDs of a code box and its description box; they are
            // resolved at run time because they depend on where the control sits in the page.
            btnCargoEmpresa.Attributes.Add("onclick", BuscarEOJs.BuscarEmpresa_TEOIl(string.Empty, txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
            btnEnfasis.Attributes.Add("onclick", BuscarEOJs.BuscarEnfasis_TEOIl(string.Empty, txtCodEnfasis.ClientID, txtEnfasis.ClientID));

            // The state list is bound only on the first request; on postbacks the DropDownList
            // keeps its items and selection through view state.
            if (!Page.IsPostBack)
            {
                EstadoOcurrenciaLsSel ls = new EstadoOcurrenciaLsSel(Motor, false, false);
                // Limits the list to the three state codes in this condition, so no other state
                // can be chosen here.
                ls.Condicion = "codestadoocurrencia IN (1, 2, 5)";
                ls.CargarDatos();
                ddlEstadoOcurrencia.DataSource = ls.DataSource;
                ddlEstadoOcurrencia.DataTextField = ls.DataTextField;
                ddlEstadoOcurrencia.DataValueField = ls.DataValueField;
                ddlEstadoOcurrencia.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // A session entry that is not a Certificado makes this cast throw during init, before
            // any event handler runs.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(Motor);

            base.OnInit(e);
        }

        /// <summary>
        /// Only validates the form; a validation failure arrives as an ApplicationException, and
        /// its message ends up in lblMensajes.
        /// </summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
        }

        #endregion

        #region metodos

        /// <summary>
        /// Throws ApplicationException with the text to show. The selected state must pass
        /// Validar.EsNumero, while the emphasis code may be empty and is checked only when typed.
        /// </summary>
        private void ValidarFormulario()
        {
            // Estado de ocurrencia
            if (!Validar.EsNumero(ddlEstadoOcurrencia.SelectedValue)) throw new ApplicationException("El estado de ocurrencia no es válido");
            // Enfasis
            if (!string.IsNullOrEmpty(txtCodEnfasis.Text) && !Validar.EsNumero(txtCodEnfasis.Text)) throw new ApplicationException("El código de enfasis no es válido");
        }

        /// <summary>
        /// Runs on the postback after the code box changes. The description is blanked first, so a
        /// failed or emptied lookup never leaves the old name next to a new code.
        /// </summary>
        protected void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtCargoEmpresa.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodCargoEmpresa.Text)) txtCargoEmpresa.Text = prcClasesGenerales.ValidarCargoEmpresa(txtCodCargoEmpresa.Text);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
        }

        /// <summary>
        /// Same pattern as the position lookup, resolving the emphasis code through ValidarEnfasis.
        /// </summary>
        protected void txtCodEnfasis_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEnfasis.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEnfasis.Text)) txtEnfasis.Text = prcClasesGenerales.ValidarEnfasis(txtCodEnfasis.Text);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDepOcurrenciaFltUC");
            }
        }

        #endregion
    }
}
