/*
 * Adds or deletes a link between a company position code and an emphasis code. OnInit builds the
 * Motor from the session certificate and reads Modo, CodCargoEmpresa and CodEnfasis from the
 * request. Page_Load checks the anti-forgery token on postback and wires a lookup script to each
 * search button. The TextChanged handlers fill the description boxes from the validation calls,
 * and btnAceptar_Click inserts only in mode "I". Eliminar works from the request values, not the
 * text boxes, and every handler reports errors through UtilHGPrc.EventoCatch into lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

using EVROLIN.HG.BD;

using EVROLIN.HG.Proceso;

using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    public class CargoEmpresaEnfasisUC : IUserControl
    {

        /// <summary>
        /// Created once per request in OnInit and shared by prcClasesGenerales and each
        /// CargoEmpresaEnfasisPrc built in the handlers.
        /// </summary>
        Motor motor;

        /// <summary>
        /// These three keep their defaults (null, null and 0) when the matching request parameter
        /// is missing or empty.
        /// </summary>
        string modo;
        string codCargoEmpresa;
        decimal codEnfasis;

        ClasesGeneralesPrc prcClasesGenerales;

        protected TextBox txtCodCargoEmpresa;
        protected Button btnCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodEnfasis;
        protected Button btnEnfasis;
        protected TextBox txtEnfasis;
        protected Button btnAceptar;
        protected Label lblMensajes;


        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Every postback is validated against the anti-forgery token. A first load is not
                // checked here.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The exception is rethrown, so the rest of Page_Load does not run, including the
                // line that clears lblMensajes and the button wiring.
                throw;
            }

            // Clears the previous message on every load; control event handlers run after
            // Page_Load, so messages they set are kept.
            lblMensajes.Text = string.Empty;

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The onclick script gets the rendered ClientID values of the code and description
            // boxes, because client IDs differ from server IDs.
            btnCargoEmpresa.Attributes.Add("onclick", BuscarEOJs.BuscarEmpresa_TEOIl("", this.txtCodCargoEmpresa.ClientID, this.txtCargoEmpresa.ClientID));
            btnEnfasis.Attributes.Add("onclick", BuscarEOJs.BuscarEnfasis_TEOIl("", this.txtCodEnfasis.ClientID, this.txtEnfasis.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load and the event handlers, so motor and prcClasesGenerales
            // exist in every handler.
            motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            // Carga variables
            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"]))
                this.modo = Page.Request.Params["Modo"];
            if (!string.IsNullOrEmpty(Page.Request.Params["CodCargoEmpresa"]))
                this.codCargoEmpresa = Page.Request.Params["CodCargoEmpresa"];
            if (!string.IsNullOrEmpty(Page.Request.Params["CodEnfasis"]))
                this.codEnfasis = Convert.ToDecimal(Page.Request.Params["CodEnfasis"]);

            base.OnInit(e);
        }

        #region Metodos

        private void ValidarFormulario()
        {
            // The return values are discarded; any exception raised here propagates to
            // btnAceptar_Click, which skips the insert and shows the message.
            prcClasesGenerales.ValidarCargoEmpresa(this.txtCodCargoEmpresa.Text); 

            prcClasesGenerales.ValidarEnfasis(this.txtCodEnfasis.Text);
        }

        #endregion

        #region Eventos

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                using (CargoEmpresaEnfasisPrc objCargoEmpEnfPrc = new CargoEmpresaEnfasisPrc(motor))
                {
                    // Only mode "I" acts; any other mode makes the button do nothing after
                    // validation.
                    if (modo.Equals("I"))
                    {
                        // Non-numeric text in txtCodEnfasis makes Convert.ToDecimal throw, which
                        // lands in the general catch below.
                        objCargoEmpEnfPrc.Insertar(this.txtCodCargoEmpresa.Text, Convert.ToDecimal(this.txtCodEnfasis.Text));
                        
                        // Stores a specific navigation target pointing back to this control in
                        // insert mode, then leaves for the filter control.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOECCE&IdControl=EO/CargoEmpresaEnfasisUC&Modo=I");

                        base.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOECCE&IdControl=EO/CargoEmpresaEnfasisFltUC", null, "S", modo, null);
                    }
                }

            }
            catch (ApplicationException exApp)
            {
                // Both catch blocks format the message the same way, tagged with module "EO" and
                // this control's name.
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, exApp, "EO", "CargoEmpresaEnfasisUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisUC");
            }
        }


        protected void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            try 
            {
                // The description is cleared first, so a blank code or one that fails validation
                // leaves no stale description behind.
                this.txtCargoEmpresa.Text = string.Empty;

                if(!string.IsNullOrEmpty(this.txtCodCargoEmpresa.Text))
                    this.txtCargoEmpresa.Text = prcClasesGenerales.ValidarCargoEmpresa(this.txtCodCargoEmpresa.Text);
            }
            catch(ApplicationException exApp) 
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(motor, exApp, "EO", "CargoEmpresaEnfasisUC");
            }
            catch(Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisUC");
            }
        }

        protected void txtCodEnfasis_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the position code: clear, then fill only when a code was typed.
                this.txtEnfasis.Text = string.Empty;

                if(!string.IsNullOrEmpty(this.txtCodEnfasis.Text))
                    this.txtEnfasis.Text = prcClasesGenerales.ValidarEnfasis(this.txtCodEnfasis.Text);
            }
            catch (ApplicationException exApp)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(motor, exApp, "EO", "CargoEmpresaEnfasisUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisUC");
            }
        }

        #endregion

        #region Metodos CRUD
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
            base.ConfigurarNavegacion(false, true, null, true, null);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (CargoEmpresaEnfasisPrc objCargoEmpEnfPrc = new CargoEmpresaEnfasisPrc(motor))
                {
                    // Uses the codes read from the request in OnInit; if CodEnfasis was absent,
                    // codEnfasis is 0.
                    objCargoEmpEnfPrc.Eliminar(this.codCargoEmpresa, this.codEnfasis);

                    // Passes "D" where btnAceptar_Click passes modo.
                    base.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOECCE&IdControl=EO/CargoEmpresaEnfasisFltUC", null, "S", "D", null);
                }
            }
            catch (ApplicationException exApp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, exApp, "EO", "CargoEmpresaEnfasisUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "CargoEmpresaEnfasisUC");
            }
        }
        #endregion
    }
}
