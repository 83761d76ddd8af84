using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Representa un IUserControl que se encarga de gestionar la interacción entre el usuario, el modelo y el proceso para la actualización del porcentaje de perdida.
    /// </summary>
    public partial class PorcentajePerdidaUC : IUserControl
    {
        #region Métodos Generales

        #region Métodos Generales

        /// <summary>
        /// Carga los datos cuando el formulario inicia su ejecución.
        /// </summary>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        private void CargueInicial()
        {
            try
            {
                // The benefit header is loaded in every mode, before the stored value is read in
                // edit mode.
                this.ucEncabezado.CargarDatos(this.motor, this.codPrestacionEconomica);
                if (this.modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Carga los datos de acuerdo a la llave primaria.
        /// </summary>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        private void CargarDatos()
        {
            using (PorcentajePerdidaPrc porcentajePerdidaDA = new PorcentajePerdidaPrc(this.motor))
            {
                // The percentage is keyed only by the economic benefit, so each benefit has at
                // most one value here.
                porcentajePerdidaDA.Seleccionar(this.codPrestacionEconomica);
                if (porcentajePerdidaDA.Existe)
                {
                    this.txtValor.Text = porcentajePerdidaDA.Valor.ToString();
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}",this.codPrestacionEconomica));
            }
        }

        #endregion Métodos Generales
        /// <summary>
        /// Accepted values run from 0 to 100, both included. For example "0" and "100" pass, while
        /// "-1" and "101" fail. Every check uses the trimmed text, as the save does.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!Validar.EsNumero(this.txtValor.Text.Trim()))
                throw new ApplicationException("El valor no es válido.");
            if (Convert.ToDecimal(this.txtValor.Text.Trim()) < 0)
                throw new ApplicationException("El valor debe ser mayor a cero (0).");
            if (Convert.ToDecimal(this.txtValor.Text.Trim()) > 100)
                throw new ApplicationException("El valor debe estar entre uno y cien (1-100).");
        }

        #endregion Métodos Generales
        #region Variables

        Motor motor;

        private string modo;

        ClasesGeneralesPrc prcClasesGenerales;

        private decimal codPrestacionEconomica;

        #endregion Variables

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
            try
            {
                // The anti-forgery token is checked only on postbacks. On failure the message is
                // set and the exception is rethrown, so the initial load does not run.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            this.lblMensajes.Text = string.Empty;
            if (!Page.IsPostBack)
                CargueInicial();
        }

        /// <summary>
        /// Inicializar el motor y otros objetos.
        /// </summary>
        /// <param name="e">
        /// Lleva los datos del evento.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            this.motor = new Motor((Certificado)Page.Session["Certificado"]);
            this.prcClasesGenerales = new ClasesGeneralesPrc(this.motor);
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["Modo"])))
                this.modo = this.Page.Request.Params["Modo"];
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["CodPrestacionEconomica"])))
                this.codPrestacionEconomica = Convert.ToDecimal(this.Page.Request.Params["CodPrestacionEconomica"]);
            base.OnInit(e);
        }

        /// <summary>
        /// Captura y procesa el evento de clic del control btnAceptar.
        /// </summary>
        /// <param name="sender">
        /// Determina la instancia que lo genero.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                using (PorcentajePerdidaPrc porcentajePerdidaDA = new PorcentajePerdidaPrc(motor))
                {
                    if (this.modo.Equals("U"))
                        porcentajePerdidaDA.Actualizar(this.codPrestacionEconomica, Convert.ToDecimal(this.txtValor.Text.Trim()));
                    else
                        porcentajePerdidaDA.Insertar(this.codPrestacionEconomica, Convert.ToDecimal(this.txtValor.Text.Trim()));
                }
                // Whether inserting or updating, the user returns to GestionarPrestacionUC in edit
                // mode for the same benefit. This entry is set before NavegarControl.Ejecutar
                // builds the redirect.
                this.Session["Navegar"] = new Navegar(enumModoNavegar.Norestriccion, "Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + this.codPrestacionEconomica.ToString());
                Response.Redirect(NavegarControl.Ejecutar(this, "PorcentajePerdida", this.modo));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        #endregion Eventos
        #endregion UserControl

        #region IUserControl

        #region Métodos

        /// <summary>
        /// Define la configuración predeterminada de la vista .
        /// </summary>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        public override void Configuracion()
        {
            // Modo is read straight from the request here. The third flag is false in edit mode
            // and true otherwise.
            base.ConfigurarBotones(false, true, Page.Request.Params["Modo"].Equals("U")? false: true, true);
        }
       
        /// <summary>
        /// Método de eliminación no disponible para este formulario.
        /// </summary>
        /// <param name="ParametrosReservados">
        /// Diccionario con parametros  propios del formulario 
        /// </param>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        } 

        #endregion Métodos
        #endregion IUserControl
    }
}
