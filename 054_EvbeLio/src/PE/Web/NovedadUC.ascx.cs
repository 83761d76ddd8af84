/*
 * Creates or edits one payroll "novedad" record, identified by factor code, employee code and
 * consecutive number. OnInit copies the mode and the key from the request into fields, and the
 * first load calls CargueInicial, which in mode "U" fills the form through NovedadPrc and locks
 * the key inputs. Every postback passes an anti-forgery check before anything else runs.
 * btnAceptar_Click validates the inputs, then updates in mode "U" or inserts otherwise, stores a
 * Navegar target in session and redirects, while the text-changed handlers refresh the description
 * boxes next to each code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Representa un IUserControl que se encarga de gestionar la interacción entre el usuario, el modelo y el proceso para la actualización de datos de la novedad.
    /// </summary>
    public partial class NovedadUC : IUserControl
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
                // Any other mode, such as the "I" sent by the filter's new link, leaves the form
                // empty for an insert.
                if (this.modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in the label, and the page still renders so the user
                // sees the message.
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
            using (NovedadPrc novedadDA = new NovedadPrc(this.motor))
            {
                // Seleccionar fills the instance's properties and its Existe flag from the key
                // read in OnInit.
                novedadDA.Seleccionar(this.codFactor , this.codEmpleado, this.consecutivo);
                if (novedadDA.Existe)
                {
                    this.txtCodFactor.Text = novedadDA.CodFactor;
                    // The description is rebuilt from the value ValidarFactor returns, the same
                    // call the text-changed handler uses.
                    this.txtFactor.Text = prcClasesGenerales.ValidarFactor(this.txtCodFactor.Text);
                    this.txtCodEmpleado.Text = novedadDA.CodEmpleado.ToString();
                    this.txtEmpleado.Text = prcClasesGenerales.ValidarEmpleado(this.txtCodEmpleado.Text);
                    // ValidarFormulario later checks this short date text with Validar.EsFecha,
                    // and Fecha.ParseFecha reads it on save.
                    this.txtFecha.Text = novedadDA.Fecha.ToShortDateString();
                    this.txtValor.Text = novedadDA.Valor.ToString();
                    // The update reads the consecutive number back from this box, not from the
                    // field taken from the request.
                    this.txtConsecutivo.Text = novedadDA.Consecutivo.ToString();

                    // The key inputs and their lookup buttons are locked so an edit cannot move
                    // the record to another factor or employee.
                    this.txtCodFactor.ReadOnly = true;
                    this.btnFactor.Enabled = false;
                    this.txtCodEmpleado.ReadOnly = true;
                    this.btnEmpleado.Enabled = false;
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con factor({0}) empleado({1}) consecutivo({2})", this.codFactor, this.codEmpleado,this.consecutivo));
            }
        }

        #endregion Métodos Generales
        /// <summary>
        /// Unlike the filter, factor and employee are checked even when blank, and any exception
        /// reaches the catch in btnAceptar_Click, so nothing is saved.
        /// </summary>
        private void ValidarFormulario()
        {
            this.prcClasesGenerales.ValidarFactor(this.txtCodFactor.Text);
            this.prcClasesGenerales.ValidarEmpleado(this.txtCodEmpleado.Text);
            if (!Validar.EsFecha(this.txtFecha.Text))
                    throw new ApplicationException("La fecha no es válida.");
            // This check runs before btnAceptar_Click calls Convert.ToDecimal on the same text.
            if (!Validar.EsNumero(this.txtValor.Text))
                throw new ApplicationException("El valor no es válido.");
        }

        #endregion Métodos Generales

        #region UserControl
        #region Variables

        Motor motor;

        ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// "U" means edit, and any other value leads to an insert on save.
        /// </summary>
        private String modo;

        /// <summary>
        /// The key fields keep their defaults, null or 0, when the request lacks the matching
        /// parameter.
        /// </summary>
        private String codFactor;

        private decimal codEmpleado;

        private decimal consecutivo;

        #endregion Variables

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
                // Only postbacks are checked, because the first GET carries no form token.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set before rethrowing, and the rethrow stops the rest of the
                // load.
                throw;
            }
            this.lblMensajes.Text = string.Empty;
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.btnFactor.Attributes.Add("onclick", BuscarPEJs.BuscarFactorIl(this.txtCodFactor.ClientID, this.txtFactor.ClientID));
            this.btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            // Loading only on the first request keeps a postback from overwriting what the user
            // typed.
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
            // Request.Params merges the query string, form, cookies and server variables, so a
            // form field with the same name is also read.
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["Modo"])))
                this.modo = this.Page.Request.Params["Modo"];
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["CodFactor"])))
                this.codFactor = this.Page.Request.Params["CodFactor"];
            // For example, CodEmpleado=1234 becomes 1234m, and this conversion runs outside any
            // try block.
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["CodEmpleado"])))
                this.codEmpleado = Convert.ToDecimal(this.Page.Request.Params["CodEmpleado"]);
            if (!(string.IsNullOrEmpty(this.Page.Request.Params["Consecutivo"])))
                this.consecutivo = Convert.ToDecimal(this.Page.Request.Params["Consecutivo"]);
            // The base initialisation runs after the fields are set.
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
                // Validation runs first, so invalid input never reaches the data calls.
                ValidarFormulario();
                using (NovedadPrc novedadDA =  new NovedadPrc(this.motor))
                {
                    if (this.modo.Equals("U"))
                    {
                        // In edit mode the factor and employee boxes are read-only, so the update
                        // keeps the loaded key.
                        novedadDA.Actualizar(this.txtCodFactor.Text, Convert.ToDecimal(this.txtCodEmpleado.Text), Convert.ToDecimal(this.txtConsecutivo.Text), Fecha.ParseFecha(this.txtFecha.Text) , Convert.ToDecimal(this.txtValor.Text));
                        // After an update the target is the novedad filter, and after an insert it
                        // is a fresh insert form.
                        this.Session["Navegar"] = new Navegar(enumModoNavegar.Norestriccion, "Default.aspx?IdMenu=PENO&IdControl=PE/NovedadFltUC");
                        RedireccionDesdeCRUD(null, null, "S", this.modo, null);
                    }
                    else
                    {
                        novedadDA.Insertar( this.txtCodFactor.Text, Convert.ToDecimal(this.txtCodEmpleado.Text), Fecha.ParseFecha(this.txtFecha.Text), Convert.ToDecimal(this.txtValor.Text));
                        this.Session["Navegar"] = new Navegar(enumModoNavegar.Norestriccion, "Default.aspx?IdMenu=PENO&IdControl=PE/NovedadUC&Modo=I");
                        RedireccionDesdeCRUD(null, null, "S", this.modo, null);
                    }
                }
                // NavegarControl.Ejecutar builds the final address from this control, the entity
                // name and the mode.
                Response.Redirect(NavegarControl.Ejecutar(this, "Novedad", this.modo));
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
            base.ConfigurarBotones(true, true, true, true);
        }
        #endregion Métodos 
        #region Eventos
        protected void txtCodFactor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Clearing first means an empty code or a failed lookup leaves the description
                // blank.
                this.txtFactor.Text = string.Empty;
                if (!(string.IsNullOrEmpty(this.txtCodFactor.Text)))
                {
                    // The code is uppercased and written back before the lookup, so the box shows
                    // the form that was looked up.
                    this.txtCodFactor.Text = this.txtCodFactor.Text.ToUpperInvariant();
                    this.txtFactor.Text = prcClasesGenerales.ValidarFactor(txtCodFactor.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtEmpleado.Text = string.Empty;
                // The employee code is looked up as typed, without uppercasing.
                if (!string.IsNullOrEmpty(this.txtCodEmpleado.Text))
                    this.txtEmpleado.Text = this.prcClasesGenerales.ValidarEmpleado(this.txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Elimina una línea del registro.
        /// </summary>
        /// <param name="parametrosReservados">
        /// Diccionario con parametros  propios del formulario 
        /// </param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The key is taken from the request parameters, and the ParametrosReservados
                // argument is not read.
                string codFactor = this.Page.Request.Params["CODFACTOR"];
                string codEmpleado = this.Page.Request.Params["CODEMPLEADO"];
                string consecutivo = this.Page.Request.Params["CONSECUTIVO"];

                using (NovedadPrc novedadDA = new NovedadPrc(this.motor))
                {
                    novedadDA.Eliminar(codFactor,Convert.ToDecimal(codEmpleado), Convert.ToDecimal(consecutivo));                    
                    // "D" is passed as the mode after a deletion, where btnAceptar_Click passes
                    // the page mode.
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException ex)
            {
                // Both catches log through UtilHGPrc under module "PE" with the filter control's
                // name and show the returned text.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NovedadFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NovedadFltUC");
            }
        }

        #endregion Eventos

        #endregion IUserControl

    }
}
