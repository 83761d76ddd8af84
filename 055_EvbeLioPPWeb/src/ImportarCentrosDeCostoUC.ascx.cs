/*
 * Form that starts a cost-center import process from an optional end date, a required cost-center
 * prefix and an optional city. Clicking Cargar first runs ValidarFormulario, which throws
 * ApplicationException at the first bad field and, as a side effect, fills in the city name. Only
 * when validation passes does ProcesoBD.InsertarCentroCosto create the process, and its returned
 * id is shown. Motor is built from the session certificate during Init, before any handler uses
 * it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class ImportarCentrosDeCostoUC : IUserControl
    {
        protected Button btnCargar;
        protected Label lblMensajes;
        protected TextBox txtFechaHasta;
        protected TextBox txtCodigoInicial;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected TextBox txtserver;
        private Motor Motor;

        #region "Eventos"
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks without a valid anti-forgery token set the message and rethrow, which
            // stops the request.
            try { if (this.IsPostBack) AntiForgery.Validate(); }
            catch (HttpAntiForgeryException) { lblMensajes.Text = "La sesión expiró o la solicitud no es válida."; throw; }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodCiudad.Attributes.Add("onclick", BuscarPPJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
        }
        #region "Web Form Designer generated code"
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnCargar.Click += new EventHandler(this.btnCargar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.ImportarNovedadesUC_Init);
        }
        #endregion

        #endregion
        #region "Eventos Controles"

        private void btnCargar_Click(object sender, EventArgs e)
        {           
            // Only an ApplicationException from validation is caught here; it is logged, its
            // message is shown and no process is created. Any other exception, and any error from
            // the insert below, propagates to the page.
            try
            {
                ValidarFormulario();
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
                return;
            }

            using (ProcesoBD ProcesoBD = new ProcesoBD(Motor))
            {
                // Convert.ToDateTime reads the text with the current culture. When given, the process
                // receives the date as fixed yyyy-MM-dd text, whatever culture was used to read it.
                String FechaHasta = txtFechaHasta.Text == "" ? String.Empty
                    : Convert.ToDateTime(txtFechaHasta.Text.ToString()).ToString("yyyy-MM-dd");
                String IdProceso = ProcesoBD.InsertarCentroCosto
                    (FechaHasta, txtCodigoInicial.Text, txtCodCiudad.Text);
                lblMensajes.Text = String.Empty;
                MostrarMensajes("El proceso de Centro de Costo fue creado correctamente, Número de Proceso: " + IdProceso, ExcepcionTipo.GENERADA);
            }
        }
        /// <summary>
        /// Rules in order: an end date, if given, must pass Validar.EsFecha; the prefix is
        /// required; a city code, if given, must be numeric and resolve to a non-empty name, which
        /// is written to txtCiudad; and the prefix must resolve through ValidaCentroCosto.
        /// </summary>
        public void ValidarFormulario()
        {
            if (txtFechaHasta.Text.Equals("") == false)
            {
                if (Validar.EsFecha(txtFechaHasta.Text) == false)
                    throw new ApplicationException("La Fecha Hasta no es Válida");
            }            

            if (txtCodigoInicial.Text == "")
                throw new ApplicationException("Se Requiere Prefijo Centro Costo");

            using (CentroCostoPrc CentroCostoPrc = new CentroCostoPrc(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text) == false)
                    throw new ApplicationException("El Codigo de la Ciudad ingresado No es Valido");
                txtCiudad.Text = txtCodCiudad.Text == "" ? ""
                    : CentroCostoPrc.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));

                // The loop body throws, so this acts as a single check.
                while (txtCiudad.Text == "" && txtCodCiudad.Text != "") //verifica la existencia del parámetro "Codigo Ciudad"
                    throw new ApplicationException("La Ciudad Ingresada No es Valida");
            }

            using (CentroCostoPrc CentroCostoPrc = new CentroCostoPrc(Motor))
            {
                String StrCentro = txtCodigoInicial.Text;
                // The lookup result sits in txtCodigoInicial only until it is tested for empty.
                // Then the typed prefix is put back, so the process receives exactly what the user
                // typed. When the check throws, the box is left holding the empty result.
                txtCodigoInicial.Text = CentroCostoPrc.ValidaCentroCosto(txtCodigoInicial.Text);

                while (txtCodigoInicial.Text == "") //verifica la existencia del parámetro "Centro de Costo"
                    throw new ApplicationException("El Centro de Costo Ingresado no es Válido");

                txtCodigoInicial.Text = StrCentro;
            }            
        }

        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtCiudad.Text = "";
                lblMensajes.Text = "";
                using (CentroCostoPrc CentroCostoPrc = new CentroCostoPrc(Motor))
                {
                    // The numeric check runs first, so empty text reaches the 'No Existe' branch
                    // only if Validar.EsNumero accepts it. ValidaCiudad is called once to test the
                    // code and again to fill in the name.
                    if (Validar.EsNumero(txtCodCiudad.Text) == false)
                        throw new ApplicationException("El Codigo de la Ciudad ingresado No es Valido");

                    if (txtCodCiudad.Text != "" && CentroCostoPrc.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text)) != "")
                        txtCiudad.Text = CentroCostoPrc.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));
                    else
                        throw new ApplicationException("El Codigo de la Ciudad Ingresado No Existe");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "CentroCostoUC");
            }
        }

        private void ImportarNovedadesUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region "Abstract"

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
        }

        #endregion
    }
}
