namespace EvbeLio.PP.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.EO.Proceso;
    using EvbeLio.EO.Web;
    using EvbeLio.PP.Proceso;
    using ClasesGeneralesPrc = EvbeLio.EO.Proceso.ClasesGeneralesPrc;

    /// <summary>
    /// Clase ReservarOcurrenciaFltUC
    /// </summary>
    public class ReservarOcurrenciaFltUC : IUserControlFiltro
    {
        private Motor _motor;
        private ClasesGeneralesPrc _prcClasesGenerales;
        private FiltroEstandarUC _filtroEstandarUC;
        private string _idMenu;

        protected TextBox txtCodOcurrencia;
        protected Button btnOcurrencia;
        protected TextBox txtOcurrencia;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected UserControl FiltroEstandarUC1;

        /// <summary>
        /// Carga la página
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on each load so a message from an earlier postback does not carry over.
            lblMensajes.Text = string.Empty;

            // Registered on every load, postbacks included, so the client search script is on each
            // page that is sent back; the "Buscar" key keeps it to a single copy.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The rendered client IDs let the popup write the chosen code and name back into these
            // two text boxes.
            btnOcurrencia.Attributes.Add("onclick", BuscarEOJs.BuscarOcurrencia_TEOIl(string.Empty, txtCodOcurrencia.ClientID, txtOcurrencia.ClientID));
        }

        /// <summary>
        /// Inicia la página
        /// </summary>
        /// <param name="e">Evento</param>
        protected override void OnInit(EventArgs e)
        {
            // Built in OnInit so _motor and the process object exist before Page_Load and any
            // control event handler runs.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);

            _prcClasesGenerales = new ClasesGeneralesPrc(_motor);
            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");

            if (!string.IsNullOrEmpty(Page.Request.Params["IdMenu"]))
            {
                _idMenu = Page.Request.Params["IdMenu"];
            }

            base.OnInit(e);
        }

        /// <summary>
        /// Retorna el nombre de la ocurrencia a validar por código
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void txtCodOcurrencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name is cleared first, so an empty or rejected code never leaves the
                // previous name showing.
                txtOcurrencia.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                {
                    txtOcurrencia.Text = _prcClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo que busca el listado de registros filtrados por código o ocurrencia
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs first so an unknown code stops the search before the grid is
                // reloaded; an empty code skips validation and is passed on as is.
                ValidarFormulario();

                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Valida el formulario
        /// </summary>
        private void ValidarFormulario()
        {

            if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
            {
                // Called only for its check; the returned name is not used here.
                _prcClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
            }

        }

        /// <summary>
        /// Carga el searchGrid con los valores digitados en los filtros
        /// </summary>
        private void CargarFiltro()
        {
            try
            {
                using (CargoDepOcurrenciaPrc prc = new CargoDepOcurrenciaPrc(_motor))
                {
                    IDbCommand cmd = prc.CargarFiltroReservarOcurrencia(txtCodOcurrencia.Text);
                    // The grid is loaded while prc is still open inside the using block; the
                    // delete column is hidden only after this load.
                    _filtroEstandarUC.CargarDatosCommand(cmd);
                }

                //  Ocultar Iconos de Eliminar
                ((GridView)_filtroEstandarUC.FiltroRegilla).Columns[_filtroEstandarUC.FiltroBtnEliminarIndex].Visible = false;
            }
            catch (Exception ex)
            {
                // Errors are handled here as well, so the catch in btnBuscar_Click only sees
                // errors from ValidarFormulario.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Configura el filtro
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Eliminar registro
        /// </summary>
        /// <param name="ParametrosReservados">Diccionario de parametros reservados</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deletion is not offered from this filter, and CargarFiltro also hides the grid's
            // delete column.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Exportar un archivo de Excel
        /// </summary>
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

        /// <summary>
        /// Invoca el método de descarga
        /// </summary>
        /// <param name="ParametrosReservados">Diccionario de parametros reservados</param>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
