using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Representa un IUserControlFiltro que se encarga de gestionar la interacción entre el usuario, el modelo y el proceso para la consulta de nóminas históricas.
    /// </summary>
    public partial class NominasHistoricasFltUC : IUserControlFiltro
    {

        #region Variables

        Motor motor;

        ClasesGeneralesPrc prcClasesGenerales;

        #endregion

        #region UserControl

        #region Eventos

        /// <summary>
        /// Inicializa cada uno de los componentes del formulario
        /// </summary>
        /// <param name="sender">
        /// Instancia que hace referencia al control que origino los datos del evento
        /// </param>
        /// <param name="e">
        /// Datos del evento que especifican el evento
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The message is cleared on each request, so an error shown after one postback does
            // not carry over to the next.
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnConcepto.Attributes.Add("onclick", BuscarPEJs.BuscarConceptoIl(txtCodConcepto.ClientID, txtConcepto.ClientID));
            // The months are loaded only on the first request. On postbacks the list comes from
            // view state, or from txtAnio_TextChanged, which clears or reloads it.
            if (!Page.IsPostBack)
                CargarMeses();
        }

        /// <summary>
        /// Inicializar el motor y otros objetos.
        /// </summary>
        /// <param name="e">
        /// Lleva los datos del evento.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            // The motor and the ClasesGeneralesPrc are built in OnInit, before Page_Load and any
            // event handler runs, so every handler can rely on them. base.OnInit is called last,
            // after the query values are read.
            this.motor = new Motor((Certificado)Page.Session["Certificado"]);
            this.prcClasesGenerales = new ClasesGeneralesPrc(this.motor);
            // Modo and CodPrestacionEconomica are read again on every request, postbacks included.
            // When absent, _modo stays null and _codPrestacionEconomica stays 0. Convert.ToDecimal
            // throws on non-numeric text.
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["Modo"])))
                _modo = this.Page.Request.Params["Modo"];
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["CodPrestacionEconomica"])))
                _codPrestacionEconomica = Convert.ToDecimal(this.Page.Request.Params["CodPrestacionEconomica"]);
            base.OnInit(e);
        }

        /// <summary>
        /// Captura y procesa el evento de clic del control btnBuscar.
        /// </summary>
        /// <param name="sender">
        /// Determina la instancia que lo genero.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Carga los datos en el control lkbVolver.
        /// </summary>
        /// <param name="sender">
        /// Control que origino el evento.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void lkbVolver_Click(object sender, EventArgs e)
        {
            try
            {
                    // Modo and CodPrestacionEconomica are passed back so LiquidacionFactorUC opens
                    // again on the same economic benefit.
                    Response.Redirect($"Default.aspx?IdMenu=PEDCGL&IdControl=PE/LiquidacionFactorUC&Modo={_modo}&CodPrestacionEconomica={_codPrestacionEconomica}");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        
        /// <summary>
        /// Código se ejecuta cuando cambia la página del dgNominasHistoricas.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgNominasHistoricas_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }
        #endregion Eventos

        #region Metodos Generales

        /// <summary>
        /// Carga todos los datos del filtro.
        /// </summary>
        /// <param name="page">
        /// Pagina actual del filtro.
        /// </param>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                LiquidacionFactorPrc liquidacionFactorPrc = new LiquidacionFactorPrc(motor);
                // Empty text boxes go through as empty strings. When a blank year has cleared
                // ddlMes, SelectedValue is an empty string too. The count of past payrolls is sent
                // even while its selector is hidden.
                IDbCommand cmdTransaccionFactory = liquidacionFactorPrc.CargarNominasHistoricas(_codPrestacionEconomica, txtCodConcepto.Text, txtAnio.Text, ddlMes.SelectedValue, ddlCantidaNominasAtras.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);
                GridView grilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                // The first three grid columns are hidden by position, so a change in the column
                // order of the command's result changes what is hidden.
                grilla.Columns[0].Visible = false;
                grilla.Columns[1].Visible = false;
                grilla.Columns[2].Visible = false;
                grilla.DataBind();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NominaHistoriacasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NominaHistoriacasFltUC");
            }
        }
        
        #endregion Metodos

        #endregion UserControl

        #region IUserControlFiltro

        /// <summary>
        /// Define la configuración predeterminada de la vista de filtros.
        /// </summary>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Método para eliminar información pero en este caso no es posible realizarlo mediante este formulario.
        /// </summary>
        /// <param name="parametrosReservados">
        /// Diccionario con parametros  propios del formulario 
        /// </param>
        /// <returns>
        /// Y este método obviamente no retorna ningún valor.
        /// </returns>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Exporta la consulta en xls
        /// </summary>
        /// <returns>
        /// Devuelve la consulta en xls.
        /// </returns>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Método para descargar información pero en este caso no es posible realizarlo mediante este formulario.
        /// </summary>
        /// <param name="ParametrosReservados">
        /// Diccionario con los parámetros propios del formulario.
        /// </param>
        /// <returns>
        /// Y este método obviamente no retorna ningún valor.
        /// </returns>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
        #endregion IUserControlFiltro
        /// <summary>
        /// The description is cleared first, so a code that fails validation leaves it empty. The
        /// code is upper-cased before it is validated and shown.
        /// </summary>
        protected void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtConcepto.Text = string.Empty;
                if (!(string.IsNullOrEmpty(this.txtCodConcepto.Text)))
                {
                    this.txtCodConcepto.Text = this.txtCodConcepto.Text.ToUpperInvariant();
                    this.txtConcepto.Text = prcClasesGenerales.ValidarConcepto(txtCodConcepto.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Only non-empty fields are checked. The year must be numeric and lie between 1900 and the
        /// current year, both included; for example 1899 is rejected.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!string.IsNullOrEmpty(this.txtCodConcepto.Text))
                this.prcClasesGenerales.ValidarConcepto(this.txtCodConcepto.Text);
            if (!string.IsNullOrEmpty(this.txtAnio.Text))
            {
                if (!Validar.EsNumero(this.txtAnio.Text))
                    throw new ApplicationException("El valor del año no es válido.");
                if (Convert.ToInt32(txtAnio.Text) < 1900 || Convert.ToInt32(txtAnio.Text) > DateTime.Now.Year)
                    throw new ApplicationException("El valor del año debe estar entre 1900 y " + DateTime.Now.Year);
            }
        }

        /// <summary>
        /// A blank year shows the selector for past payrolls and empties the month list. A valid
        /// year hides that selector and reloads the twelve months. An invalid year shows its message
        /// before any visibility changes, so the previous state stays.
        /// </summary>
        protected void txtAnio_TextChanged(object sender, EventArgs e)
        {
            if(string.IsNullOrEmpty(this.txtAnio.Text))
            {
                lblCantidadNominasAtras.Visible = true;
                ddlCantidaNominasAtras.Visible = true;
                ddlMes.Items.Clear();
            }
            else
            {
                try
                {
                    if (!Validar.EsNumero(this.txtAnio.Text))
                        throw new ApplicationException("El valor del año no es válido.");
                    if (Convert.ToInt32(txtAnio.Text) < 1900 || Convert.ToInt32(txtAnio.Text) > DateTime.Now.Year)
                        throw new ApplicationException("El valor del año debe estar entre 1900 y " + DateTime.Now.Year);
                    lblCantidadNominasAtras.Visible = false;
                    ddlCantidaNominasAtras.Visible = false;
                    CargarMeses();
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        /// <summary>
        /// The month values are two-digit strings from "01" to "12". They are passed as they are to
        /// CargarNominasHistoricas.
        /// </summary>
        private void CargarMeses()
        {
            ddlMes.Items.Clear();
            ddlMes.Items.Add(new ListItem("Enero", "01"));
            ddlMes.Items.Add(new ListItem("Febrero", "02"));
            ddlMes.Items.Add(new ListItem("Marzo", "03"));
            ddlMes.Items.Add(new ListItem("Abril", "04"));
            ddlMes.Items.Add(new ListItem("Mayo", "05"));
            ddlMes.Items.Add(new ListItem("Junio", "06"));
            ddlMes.Items.Add(new ListItem("Julio", "07"));
            ddlMes.Items.Add(new ListItem("Agosto", "08"));
            ddlMes.Items.Add(new ListItem("Septiembre", "09"));
            ddlMes.Items.Add(new ListItem("Octubre", "10"));
            ddlMes.Items.Add(new ListItem("Noviembre", "11"));
            ddlMes.Items.Add(new ListItem("Diciembre", "12"));
        }

        private string _modo;

        private decimal _codPrestacionEconomica;
    }
}
