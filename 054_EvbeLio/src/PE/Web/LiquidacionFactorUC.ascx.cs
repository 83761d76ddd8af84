/*
 * Computes and shows the liquidation-factor detail for one economic benefit given by
 * CodPrestacionEconomica. OnInit sets up the Motor and reads the mode and the key. The first load
 * fills the header and the calculation-method list, then either proposes liquidation dates (mode
 * "I") or loads the saved method, dates and detail (mode "U"). Every load, postbacks included,
 * rechecks whether the benefit may still be changed and shows or hides the Calcular and Aceptar
 * buttons to match. Calcular validates the form, runs the calculation, and binds the detail into
 * the grid that fits the chosen method.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using System;
using System.Web.Mvc;
using Comun = EVROLIN.HG.Comun;

namespace EvbeLio.PE.Web
{
    public partial class LiquidacionFactorUC : IUserControl
    {
        private Motor motor;
        private Proceso.ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Read from the request in OnInit and compared with "I" and "U" in CargueInicial;
        /// lkbNuevo_Click passes it on to the next screen.
        /// </summary>
        string modo;
        /// <summary>
        /// Key of the economic benefit, shared by every query here. It stays 0 if the request has
        /// none.
        /// </summary>
        decimal codPrestacionEconomica;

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

            lblMensajes.Text = string.Empty;
            if (!Page.IsPostBack)
            {
                CargueInicial();
            }
            // Runs on every request after any initial load, so the buttons are hidden or shown
            // anew even on postbacks.
            if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
            {
                lblMensajes.Text = $"No es posible realizar cambios en la prestación económica {codPrestacionEconomica} porque ya se encuentra en proceso de respuesta";
                btnCalcular.Enabled = false;
                btnAceptar.Enabled = false;
                btnCalcular.Visible = false;
                btnAceptar.Visible = false;
            }
            // Runs only when the check above allows changes, and then sets both buttons from its own
            // result.
            else
                ValidarQueSePuedaGestionar();
        }

        protected override void OnInit(EventArgs e)
        {
            //Cargar certificado
            Certificado certificado = (Certificado)Page.Session["Certificado"];
            motor = new Motor(certificado);
            prcClasesGenerales = new Proceso.ClasesGeneralesPrc(motor);

            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"]))
                modo = Page.Request.Params["Modo"];

            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            base.OnInit(e);
        }

        protected void lkbVolver_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The header and the method list load before the mode branch, because CalcularFechas reads
        /// the selected method.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                ucEncabezado.CargarDatos(motor, codPrestacionEconomica);
                LsSel lst = prcClasesGenerales.CargarListaMetodoCalculo(codPrestacionEconomica, false, false, false);
                UtilUC.CargarLista(ddlMetodoCalculo, lst);
                // Preselects the item with value 1, so CalcularFechas finds a selection on the
                // first load.
                ddlMetodoCalculo.SelectedValue = "1";

                // Both detail panels start hidden. CargarDetalle shows one of them only once there
                // is detail to bind.
                pnlDetalle.Visible = false;
                pnlDetalleXAnio.Visible = false;

                if (modo.Equals("I"))
                    CalcularFechas();
                else if (modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Shows and enables the two action buttons only when ValidarEstadoEfecto accepts the
        /// "GESPREEJE" check. Any exception hides them as well, so a failing check never leaves
        /// them usable.
        /// </summary>
        private void ValidarQueSePuedaGestionar()
        {
            try
            {
                using (Proceso.PrestacionEconomicaPrc pep = new Proceso.PrestacionEconomicaPrc(motor))
                {
                    bool puedeGestionar = pep.ValidarEstadoEfecto(codPrestacionEconomica, "GESPREEJE");
                    btnCalcular.Enabled = puedeGestionar;
                    btnAceptar.Enabled = puedeGestionar;
                    btnCalcular.Visible = puedeGestionar;
                    btnAceptar.Visible = puedeGestionar;
                }
            }
            catch (Exception ex)
            {
                btnCalcular.Enabled = false;
                btnAceptar.Enabled = false;
                btnCalcular.Visible = false;
                btnAceptar.Visible = false;
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CalcularFechas()
        {
            // Both dates are cleared before the lookup, so with no method selected the boxes stay
            // empty.
            txtFechaIni.Text = string.Empty;
            txtFechaFin.Text = string.Empty;
            if (!string.IsNullOrEmpty(ddlMetodoCalculo.SelectedValue))
            {
                using (Proceso.LiquidacionFactorPrc prc = new Proceso.LiquidacionFactorPrc(motor))
                {
                    DateTime fechaIniLiqui = DateTime.MinValue;
                    DateTime fechaFinLiqui = DateTime.MinValue;
                    Proceso.EnumMetodoCalculo metodoCalculo = (Proceso.EnumMetodoCalculo)Convert.ToDecimal(ddlMetodoCalculo.SelectedValue);

                    prc.ObtenerFechasLiquidacion2(codPrestacionEconomica, ref fechaIniLiqui, ref fechaFinLiqui);

                    // A date still equal to DateTime.MinValue after ObtenerFechasLiquidacion2 is
                    // treated as absent, and its box is left empty.
                    if (!fechaIniLiqui.Equals(DateTime.MinValue))
                        txtFechaIni.Text = fechaIniLiqui.ToShortDateString();
                    if (!fechaFinLiqui.Equals(DateTime.MinValue))
                        txtFechaFin.Text = fechaFinLiqui.ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Restores the saved method first, because CargarDetalle picks the grid from the selected
        /// method.
        /// </summary>
        private void CargarDatos()
        {
            using (Proceso.LiquidacionFactorPrc prc = new Proceso.LiquidacionFactorPrc(motor))
            {
                prc.Seleccionar(codPrestacionEconomica);
                if (prc.Existe)
                {
                    ddlMetodoCalculo.SelectedValue = prc.CodMetodoCalculo.ToString();
                    txtFechaIni.Text = prc.FechaIni.ToShortDateString();
                    txtFechaFin.Text = prc.FechaFin.ToShortDateString();
                    CargarDetalle();
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", codPrestacionEconomica));
            }
        }

        /// <summary>
        /// Checks only the method and the two dates, the three inputs that btnCalcular_Click
        /// converts and passes to the calculation.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!Comun.Validar.EsNumero(ddlMetodoCalculo.SelectedValue))
                throw new ApplicationException("El método de cálculo no es válido.");

            if (!Comun.Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial no es válida.");

            if (!Comun.Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final no es válida.");
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&CodPrestacionEconomica=" + codPrestacionEconomica);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnCalcular_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                using (Proceso.LiquidacionFactorDetallePrc prc = new Proceso.LiquidacionFactorDetallePrc(motor))
                {
                    //valida que efecto acciones del historico del estado de la efectos sea 'ACCHWGES'
                    Proceso.PrestacionEconomicaPrc.ValidarEstadoEfecto(this.motor, this.codPrestacionEconomica, "ACCHWGES", true);

                    // The returned text holds warnings, not errors. An empty or blank result means
                    // there is nothing to report.
                    string advertenciasPrestamoTotal = prc.Calcular(codPrestacionEconomica,
                        Convert.ToDecimal(ddlMetodoCalculo.SelectedValue),
                        Comun.Fecha.ParseFecha(txtFechaIni.Text),
                        Comun.Fecha.ParseFecha(txtFechaFin.Text));
                    // On success the detail is rebound before any warning is raised. The grid then
                    // shows the new result, and the warning still reaches lblMensajes through the
                    // catch.
                    if (prc.CalculoExitoso)
                        CargarDetalle();
                    else throw new ApplicationException(prc.ErrorCalculo);

                    if (!string.IsNullOrWhiteSpace(advertenciasPrestamoTotal))
                        throw new ApplicationException(advertenciasPrestamoTotal);
                }
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Picks the grid from the selected method. Equal months use dgDetalle, and equal years use
        /// dgDetalleXAnio. Any other method value leaves both panels as they were.
        /// </summary>
        private void CargarDetalle(int page = 0)
        {
            if (!string.IsNullOrEmpty(ddlMetodoCalculo.SelectedValue))
            {
                switch ((Proceso.EnumMetodoCalculo)Convert.ToDecimal(ddlMetodoCalculo.SelectedValue))
                {
                    case Proceso.EnumMetodoCalculo.MesesIguales:
                        pnlDetalle.Visible = true;
                        pnlDetalleXAnio.Visible = false;
                        CargarGrid(dgDetalle, page);
                        break;
                    case Proceso.EnumMetodoCalculo.AñosIguales:
                        pnlDetalle.Visible = false;
                        pnlDetalleXAnio.Visible = true;
                        CargarGrid(dgDetalleXAnio, page);
                        break;
                }
            }
        }

        /// <summary>
        /// The detail is reloaded from the process on every call. The page index is set before
        /// DataBind so the grid renders the requested page.
        /// </summary>
        private void CargarGrid(System.Web.UI.WebControls.DataGrid dg, int page)
        {
            using (Proceso.LiquidacionFactorDetallePrc prc = new Proceso.LiquidacionFactorDetallePrc(motor))
            {
                dg.CurrentPageIndex = page;
                prc.CargarDetalle(codPrestacionEconomica);
                dg.DataSource = prc.Detalle;
                dg.DataBind();
            }
        }

        protected void ddlMetodoCalculo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularFechas();
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The detail is rebound at the requested page, because the grid's data source is not kept
        /// between requests.
        /// </summary>
        protected void dgDetalle_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarDetalle(e.NewPageIndex);
        }

        protected void dgDetalleXAnio_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarDetalle(e.NewPageIndex);
        }

        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/NominasHistoricasFltUC&Modo=" + modo
                    + "&CodPrestacionEconomica=" + codPrestacionEconomica);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Reads Modo straight from the request, so the third setting is false in edit mode ("U")
        /// and true otherwise.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, Page.Request.Params["Modo"].Equals("U") ? false : true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
