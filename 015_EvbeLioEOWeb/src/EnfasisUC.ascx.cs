/*
 * Edits a single enfasis record: it loads the record for update, saves new or changed text,
 * deletes it, and pages through the company positions linked to it. OnInit reads the mode and
 * record key from the request and builds the Motor from the session, so every later handler works
 * on those three values. On postbacks the anti-forgery token is checked before anything else, and
 * on the first request in mode "U" the record and its linked list are loaded. Saving picks update
 * or insert by the mode, stores a navigation target in the session and redirects. Failures while
 * loading, saving and deleting are shown in lblMensajes.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    ///<summary>Presentación del detalle de enfasis.</summary>
    public class EnfasisUC : IUserControl
    {
        #region Variables...

        /// <summary>
        /// Built per request in OnInit from the session certificate; used by every EnfasisPrc and
        /// by the error helper.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Taken from the Modo request parameter; "U" means update, and any other value takes the
        /// insert path in btnAceptar_Click. It stays null when the parameter is absent, and the
        /// Equals calls then throw NullReferenceException, which the general catch reports.
        /// </summary>
        private string modo;
        /// <summary>
        /// Key of the record, from the CodEnfasis request parameter; it stays 0 when the parameter
        /// is missing or empty.
        /// </summary>
        private decimal codEnfasis;
        #endregion

        #region Controles...
        protected System.Web.UI.WebControls.TextBox txtEnfasis;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DataGrid dgCargoEmpresaEnfasis;
        #endregion

        #region Eventos...

        ///<summary>Evento Cargar de la página.</summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Validamos el token anti-forgery si es un POST
                if (IsPostBack)
                {
                    // Runs on every postback before the message is cleared and before any button
                    // or paging handler.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrowing makes the request fail instead of continuing into the page handlers.
                throw;
            }
            lblMensajes.Text = String.Empty;

            // Loaded only on the first request, so a postback never overwrites what the user typed
            // in txtEnfasis.
            if (!Page.IsPostBack) CargueInicial();
        }

        ///<summary>Realiza la instancia entre los controles y las variables.</summary>
        ///<param name="e">Argumentos del evento.</param>
        protected override void OnInit(EventArgs e)
        {
            // Created before base.OnInit, and the request parameters are read here as well, so
            // Page_Load and every handler see them.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"])) modo = Page.Request.Params["Modo"];
            if (!string.IsNullOrEmpty(Page.Request.Params["CodEnfasis"]))
                codEnfasis = Convert.ToDecimal(Page.Request.Params["CodEnfasis"]);

            base.OnInit(e);
        }

        #endregion

        #region Metodos Generales...

        ///<summary>Acciones para realizar en el cargue inicial del formulario.</summary>
        private void CargueInicial()
        {
            try
            {
                //Si es modo modificar...
                if (modo.Equals("U")) CargarDatos();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
        }

        ///<summary>Carga los datos del enfasis.</summary>
        private void CargarDatos()
        {
            using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
            {
                // Seleccionar fills Existe and Enfasis on the same object, so both are read before
                // it is disposed.
                enfasisPrc.Seleccionar(codEnfasis);
                if (enfasisPrc.Existe)
                {
                    txtEnfasis.Text = enfasisPrc.Enfasis;
                    CargarCargoEmpresaEnfasis();
                }
                else
                    throw new ApplicationException(
                        string.Format("No se puede editar. No se encontro el registro con identificador {0}",
                                      codEnfasis));
            }
        }

        /// <summary>
        /// Binds the company positions linked to codEnfasis into the paged grid; page defaults to
        /// 0, the first page. The page index is set before DataBind, so the grid shows that page of
        /// the freshly loaded list.
        /// </summary>
        private void CargarCargoEmpresaEnfasis(int page = 0)
        {
            using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
            {
                dgCargoEmpresaEnfasis.CurrentPageIndex = page;
                enfasisPrc.CargarCargosEmpresa(codEnfasis);
                dgCargoEmpresaEnfasis.DataSource = enfasisPrc.CargoEmpresaEnfasis;
                dgCargoEmpresaEnfasis.DataBind();
            }
        }

        ///<summary>Validación de los controles del formulario.</summary>
        private void ValidarFormulario()
        {
            // Text made only of spaces counts as empty and is rejected; the trimmed text is what
            // gets saved.
            if (string.IsNullOrEmpty(txtEnfasis.Text.Trim())) throw new ApplicationException("El enfasis no es válido");
        }

        #endregion
        
        #region Eventos Botones...

        ///<summary>Proceso para ir a grabar el registro.</summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
                {
                    // Mode "U" updates the existing key; every other mode inserts the trimmed text
                    // as a new record.
                    if (modo.Equals("U"))
                    {
                        enfasisPrc.Actualizar(codEnfasis, txtEnfasis.Text.Trim());

                        // After an update, the navigation target stored in the session is the
                        // filter list.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOEC&IdControl=EO/EnfasisFltUC");

                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEC&IdControl=EO/EnfasisFltUC", null, "S", modo, null);
                    }
                    else
                    {
                        enfasisPrc.Insertar(txtEnfasis.Text.Trim());

                        // After an insert, the target is a fresh detail form in mode I, while
                        // RedireccionDesdeCRUD still receives the filter address.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOEC&IdControl=EO/EnfasisUC&Modo=I");
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEC&IdControl=EO/EnfasisFltUC", null, "S", modo, null);
                    }
                }

                // Reached only when validation, the save and the calls above did not throw; the
                // address comes from NavegarControl.Ejecutar for this control and mode.
                Response.Redirect(NavegarControl.Ejecutar(this, "Enfasis", modo));
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
        }

        ///<summary>Evento que re-carga los campos al cambiar de página.</summary>
        protected void dgCargoEmpresaEnfasis_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Rebinds with the new page index, because the DataGrid only changes page when it is
            // bound again.
            if (Page.IsPostBack)
                CargarCargoEmpresaEnfasis(e.NewPageIndex);
        }

        #endregion

        #region Eventos IUserControl...

        ///<summary>Establece los botones y la navegación del formulario.</summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
            ConfigurarNavegacion(false, true, null, true, null);
        }

        ///<summary>Operación del evento eliminar del documento.</summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
                {
                    // Deletes the record named by CodEnfasis in the request, not by the reserved
                    // parameters, then passes the filter address to RedireccionDesdeCRUD.
                    enfasisPrc.Eliminar(codEnfasis);
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEC&IdControl=EO/EnfasisFltUC", null, "S", modo, null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisUC");
            }
        }

        #endregion
    }
}
