/*
 * Shows the liquidation factors of one economic benefit. The header is loaded and the dgFactores
 * grid is bound from LiquidacionPrestacionPrc.CargarFiltro, once, on the first request. OnInit
 * reads CodPrestacionEconomica and builds the Motor. Both buttons leave for the
 * benefit-liquidation filter screen.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using System;
using System.Web.Mvc;
using Comun = EVROLIN.HG.Comun;

namespace EvbeLio.PE.Web
{
    public partial class LiquidacionPrestacionUC : IUserControl
    {
        Motor _motor;
        /// <summary>
        /// Stays 0 when the request has no CodPrestacionEconomica.
        /// </summary>
        decimal _codPrestacionEconomica;
        public string sModo;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Read again on every load, with no empty check, so it is null when the request
            // carries no Modo. btnAceptar_Click passes it on as it stands.
            sModo = Page.Request.Params["Modo"];
            if (!Page.IsPostBack)
            {
                // Bound only on the first request; on postbacks the grid keeps its view-state
                // contents.
                CargarFactores();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //Cargar certificado
            Certificado certificado = (Certificado)Page.Session["Certificado"];
            _motor = new Motor(certificado);

            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                _codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            base.OnInit(e);
        }

        private void CargarFactores()
        {
            try
            {
                ucEncabezado.CargarDatos(_motor, _codPrestacionEconomica);

                using (Proceso.LiquidacionPrestacionPrc prc = new Proceso.LiquidacionPrestacionPrc(_motor))
                {
                    dgFactores.DataSource = prc.CargarFiltro(_codPrestacionEconomica);
                    dgFactores.DataBind();
                }
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns through RedireccionDesdeCRUD with the filter URL, mode "S" and the
                // current mode.
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarLiquidarPrestacionFltUC", null, "S", sModo);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        protected void btnVolvet_Click(object sender, EventArgs e)
        {
            Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarLiquidarPrestacionFltUC");
        }

    }
}
