using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PE.Web
{
    public partial class FactorUC : EVROLIN.HG.Web.IUserControl
    {
        #region Declaraciones

        private EVROLIN.HG.BD.Motor motor;

        private EvbeLio.PE.Proceso.ClasesGeneralesPrc prcClasesGenerales;

        private string modo;

        /// <summary>
        /// Modo and the code are read from the request in OnInit on every request, because fields
        /// do not survive between postbacks.
        /// </summary>
        private string codFactor;

        #endregion

        #region Eventos del formulario

        /// <summary>
        /// Metodo de eventos de la página
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // lanzar error si intentan reutilizar requests viejos
            try
            {
                // Only postbacks carry an anti-forgery token to check; the first GET just renders
                // the form. On failure the exception is rethrown, so nothing below runs.
                if (IsPostBack)
                {
                    // Esto lanza HttpAntiForgeryException si falla
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // se limpian los mensajes
            this.lblMensajes.Text = string.Empty;

            // validamos si es el primer load
            if (!this.Page.IsPostBack)
                this.CargueInicial();
        }

        #endregion

        #region Eventos y Metodos sobre UC

        /// <summary>
        /// Metodo para iniciar la pagina
        /// </summary>
        /// <param name="e">Argumentos de la pagina</param>
        protected override void OnInit(EventArgs e)
        {
            // conexion bdd
            this.motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            // Created before base.OnInit and Page_Load so CargueInicial and the click handlers can
            // use them.
            this.prcClasesGenerales = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.motor);

            // cargando varibales de edicion
            if (!String.IsNullOrEmpty(this.Page.Request.Params["Modo"]))
                this.modo = this.Page.Request.Params["Modo"];

            if (!String.IsNullOrEmpty(this.Page.Request.Params["CodFactor"]))
                this.codFactor = this.Page.Request.Params["CodFactor"];

            // llamando al metodo de la base
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo para cargar los combox de la pagina
        /// </summary>
        private void CargueInicial()
        {
            // Runs only on the first load; on postbacks the lists and their selections come back
            // from view state. The Orden default of 3 must be one of ddlOrden's items and is
            // replaced by the stored order in edit mode.
            try
            {
                // valor seleccionado
                this.ddlOrden.SelectedValue = "3";

                // cargando el combo de factor tipo
                EVROLIN.HG.BD.LsSel lsSel = this.prcClasesGenerales.CargarListaFactorTipo(false, false, false);
                UtilUC.CargarLista(this.ddlFactorTipo, lsSel);

                // cargando los metodos de calculo
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {
                    Dictionary<decimal, string> dicMetodosCalculo = prcFactor.ObtenerMetodosCalculo();

                    // Each item's value is the decimal key's ToString(); CargarDatos and
                    // ObtenerCodMetodosCalculoMarcados convert the same way. Decimal keeps its
                    // scale, so 1.0m gives "1.0" and would not match an item "1".
                    foreach (var item in dicMetodosCalculo)
                        this.chkMetodosCalculo.Items.Add(new ListItem(item.Value, item.Key.ToString()));

                    // The checkbox list must be filled before CargarDatos, which ticks items by
                    // value.
                    if (this.modo.Equals("U"))
                        this.CargarDatos(prcFactor);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo para cargar los datos del factor en la pagina
        /// </summary>
        /// <param name="prcFactor">Proceso del factor</param>
        private void CargarDatos(Proceso.FactorPrc prcFactor)
        {
            // seleccionando el factor
            prcFactor.Seleccionar(this.codFactor);

            // A missing factor throws ApplicationException, which CargueInicial shows in the
            // label.
            if (prcFactor.Existe)
            {
                this.txtCodFactor.Text = prcFactor.CodFactor;
                this.txtFactor.Text = prcFactor.Factor;
                // Setting SelectedValue to a value that is not among the list items throws.
                this.ddlFactorTipo.SelectedValue = prcFactor.CodFactorTipo.ToString();
                this.ddlOrden.SelectedValue = prcFactor.Orden.ToString();

                // marcando los checks
                foreach (decimal item in prcFactor.CodMetodosCalculo)
                {
                    // Stored methods that have no checkbox are skipped without error.
                    ListItem listItem = this.chkMetodosCalculo.Items.FindByValue(item.ToString());
                    
                    if (listItem != null)
                        listItem.Selected = true;
                }

                // cajas readonly
                this.txtCodFactor.ReadOnly = true;
            }
            else
                throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", this.codFactor));
        }

        /// <summary>
        /// Metodo para validar el formulario
        /// </summary>
        private void ValidarFormulario()
        {
            // validamos el codigo
            if (string.IsNullOrEmpty(this.txtCodFactor.Text.Trim()))
                throw new ApplicationException("El código de factor no es válido");

            // validamos que tenga espacios
            if (this.txtCodFactor.Text.Contains(" "))
                throw new ApplicationException("El código de factor no puede tener espacios");

            // validamos la descripcion
            if (string.IsNullOrEmpty(this.txtFactor.Text.Trim()))
                throw new ApplicationException("El factor no es válido");
        }

        /// <summary>
        /// Evento cuando se hace clic al aceptar
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            // Validation and the at-least-one-method rule throw ApplicationException before any
            // write, so a rejected form saves nothing.
            try
            {
                // validar formulario
                this.ValidarFormulario();

                // recuperando marcados
                List<decimal> lstCod = this.ObtenerCodMetodosCalculoMarcados();

                // validamos que no esten vacios
                if (lstCod.Count == 0)
                    throw new ApplicationException("Debe marcar por lo menos un método de cálculo");

                // creando el proceso
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {

                    // Update keeps the code, made read-only in CargarDatos; insert takes the code
                    // as typed, upper-cased by txtCodFactor_TextChanged, which is raised before
                    // this click in the same postback.
                    if (this.modo.Equals("U"))
                    {
                        // actualizando
                        prcFactor.Actualizar(
                            codFactor: this.txtCodFactor.Text.Trim(),
                            factor: this.txtFactor.Text.Trim(),
                            codFactorTipo: Convert.ToDecimal(this.ddlFactorTipo.SelectedValue),
                            orden: Convert.ToDecimal(this.ddlOrden.SelectedValue),
                            codMetodosCalculo: lstCod
                        );

                        // redireccionando al listado
                        this.Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Listar, "Default.aspx?IdMenu=PEFA&IdControl=PE/FactorFltUC");
                        // Session["Navegar"] is stored before RedireccionDesdeCRUD and the final
                        // redirect; for updates it points back to the factor list.
                        this.RedireccionDesdeCRUD(null, null, "S", this.modo, null);
                    }
                    else
                    {
                        // insertando
                        prcFactor.Insertar(
                            codFactor: this.txtCodFactor.Text.Trim(),
                            factor: this.txtFactor.Text.Trim(),
                            codFactorTipo: Convert.ToDecimal(this.ddlFactorTipo.SelectedValue),
                            orden: Convert.ToDecimal(this.ddlOrden.SelectedValue),
                            codMetodosCalculo: lstCod
                        );

                        // redireccionando al listado
                        this.Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Listar, "Default.aspx?IdMenu=PEFA&IdControl=PE/FactorUC&Modo=I");
                        // After an insert the stored target is a new insert form. The final
                        // Redirect sits outside the using block, so FactorPrc is disposed before
                        // the response ends.
                        this.RedireccionDesdeCRUD(null, null, "S", this.modo, null);
                    }
                }

                // redireccionando
                this.Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Factor", modo));

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo que recuperar los codigos de metodos de calculo marcados
        /// </summary>
        /// <returns>Retorna una lista de los codigo marcados</returns>
        private List<decimal> ObtenerCodMetodosCalculoMarcados()
        {
            // Returns an empty list when nothing is ticked, which btnAceptar_Click rejects; order
            // follows the checkbox items.
            List<decimal> lstCodigosMarcados = new List<decimal>();

            foreach (ListItem item in this.chkMetodosCalculo.Items)
            {
                if (item.Selected)
                    lstCodigosMarcados.Add(Convert.ToDecimal(item.Value));
            }

            return lstCodigosMarcados;
        }

        /// <summary>
        /// Evento cuando el codigo del factor es cambiado
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void txtCodFactor_TextChanged(object sender, EventArgs e)
        {
            // validamos si no esta vacio
            if (!String.IsNullOrEmpty(this.txtCodFactor.Text))
                this.txtCodFactor.Text = this.txtCodFactor.Text.ToUpperInvariant();
        }

        /// <summary>
        /// Metodo para configuración del uc
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Metodo para eliminar
        /// </summary>
        /// <param name="ParametrosReservados">Parametros enviados por Querystring</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The code comes from the request parameters under the upper-case name CODFACTOR; the
            // CRUD redirect runs only after a successful delete.
            try
            {
                // recuperando query
                string codFactor = this.Page.Request.Params["CODFACTOR"];
                
                // creando el proceso
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {
                    prcFactor.Eliminar(codFactor);
                    this.RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException)
            {
                // ApplicationException is treated as linked records; it has to be caught before
                // Exception.
                this.lblMensajes.Text = "El factor no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.motor, ex, "PE", "FactorFltUC");
            }
        }

        #endregion
    }
}
