using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EvbeLio.PE.Proceso;

namespace EvbeLio.PE.Web
{
    
    public static class RazorGeneratorMvcStart 
    {
        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start()
        {
            // Builds the view engine from the precompiled views compiled into this assembly.
            var engine = new global::RazorGenerator.Mvc.PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                // When true, the engine uses a .cshtml file on disk if it is newer than the
                // compiled view. Here that holds only for requests from the local machine. Because
                // this reads HttpContext.Current.Request, Start must run while a request is in
                // progress.
                UsePhysicalViewsIfNewer = global::System.Web.HttpContext.Current.Request.IsLocal
            };

            // Inserted at index 0 so this engine is asked for a view before any engine already
            // registered.
            global::System.Web.Mvc.ViewEngines.Engines.Insert(0, engine);
            // Also registered as a virtual path factory so WebPages lookups find the precompiled
            // views, not only MVC view resolution.
            global::System.Web.WebPages.VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
namespace EvbeLio.PE.Web {
    
    
    public partial class BeneficiarioPrestacionUC : global::EVROLIN.HG.Web.IUserControl {

        private global::EVROLIN.HG.BD.Motor _motor;
        private decimal _codPrestacionEconomica;
        private ClasesGeneralesPrc _clasesGeneralesPrc;
        private string _idMenu;
        private string sModo;
        
        /// <summary>
        /// Control ucEncabezado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::EvbeLio.PE.Web.EncabezadoPrestacionUC ucEncabezado;
        
        /// <summary>
        /// Control pnlRegistros.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel pnlRegistros;
        
        /// <summary>
        /// Control txtfamiliarConsecutivo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField txtfamiliarConsecutivo;
        
        /// <summary>
        /// Control txtBenefisario.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField txtBenefisario;
        
        /// <summary>
        /// Control dgBeneficiarios.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DataGrid dgBeneficiarios;
        
        /// <summary>
        /// Control btnvolver.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnvolver;
        
        /// <summary>
        /// Control btnNuevo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnNuevo;
        
        /// <summary>
        /// Control pnlEditar.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel pnlEditar;
        
        /// <summary>
        /// Control txtCodBeneficiario.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodBeneficiario;
        
        /// <summary>
        /// Control btnBeneficiario.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnBeneficiario;
        
        /// <summary>
        /// Control txtBeneficiario.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtBeneficiario;
        
        /// <summary>
        /// Control lkbNuevoFamiliar.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.LinkButton lkbNuevoFamiliar;
        
        /// <summary>
        /// Control txtPorcentaje.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtPorcentaje;
        
        /// <summary>
        /// Control btnAceptar.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        
        /// <summary>
        /// Control btnCancelar.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCancelar;
        
        /// <summary>
        /// Control txtCodEmpleado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        
        /// <summary>
        /// Control txtModo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtModo;
        
        /// <summary>
        /// Control txtCodBeneficiarioPrestacion.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodBeneficiarioPrestacion;
        
        /// <summary>
        /// Control lblMensajes.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // The antiforgery token is checked only on postbacks, since a first request
                    // carries no form token. On failure the message is set and the exception
                    // rethrown, so nothing else in this load and no event handler runs for the
                    // request.
                    global::System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (global::System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after setting the text, so the label only shows if the error path
                // renders this control.
                throw;
            }

            // Cleared after the token check and before any loading, so a message kept in the
            // label's view state from an earlier request does not carry over.
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", global::EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", global::EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            sModo = Page.Request.Params["Modo"];

            if (!Page.IsPostBack)
                CargueInicial();

            // This runs on every request and after CargueInicial, so its message replaces any
            // message CargueInicial set. Hiding btnNuevo only changes the page, which is why each
            // write handler repeats this test on the server.
            if (!_clasesGeneralesPrc.PuedeGestionarPrestacion(_codPrestacionEconomica))
            {
                lblMensajes.Text = string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", _codPrestacionEconomica);
                btnNuevo.Enabled = false;
                btnNuevo.Visible = false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Built before base.OnInit so the connection and the prestation code are ready for
            // Page_Load and the event handlers. The certificate comes from the session key
            // "Certificado". Both are rebuilt on every request.
            _motor = new global::EVROLIN.HG.BD.Motor((global::EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(_motor);

            // When the parameter is missing or empty, the code stays 0. A non-numeric value makes
            // Convert.ToDecimal throw FormatException, and parsing follows the current thread
            // culture.
            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                _codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            _idMenu = Page.Request.Params["IdMenu"];
            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                using (SolicitarPrestacionPrc prcSolicitar = new SolicitarPrestacionPrc(_motor))
                {
                    prcSolicitar.Seleccionar(_codPrestacionEconomica);

                    // The existence test comes before anything is bound, so a bad code stops with
                    // a single message. The catch below shows it in lblMensajes and leaves the
                    // form empty.
                    if (!prcSolicitar.Existe)
                        throw new ApplicationException(string.Format("No existe la prestación número {0}", _codPrestacionEconomica));

                    ucEncabezado.CargarDatos(_motor, _codPrestacionEconomica);
                    txtCodEmpleado.Text = prcSolicitar.CodEmpleado.ToString();
                    // Limpiar hides the edit panel, so the first view shows only the list.
                    Limpiar();
                    CargarBeneficiarios(0);
                }
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarBeneficiarios(int page = 0)
        {
            using (GestionarPrestacionPrc prcGestionar = new GestionarPrestacionPrc(_motor))
            {
                // The page index is set before DataBind because, with paging on, DataGrid throws
                // HttpException when CurrentPageIndex is at or beyond the page count of the new
                // data. After inserts and deletes, callers pass 0 so a shorter list never leaves
                // the grid on a page that no longer exists.
                dgBeneficiarios.CurrentPageIndex = page;
                DataView beneficiarios = prcGestionar.CargarBeneficiarios(_codPrestacionEconomica);
                dgBeneficiarios.DataSource = beneficiarios;
                dgBeneficiarios.DataBind();
            }
        }

        private void Limpiar()
        {
            txtCodBeneficiario.Text = string.Empty;
            txtBeneficiario.Text = string.Empty;
            txtPorcentaje.Text = string.Empty;
            txtCodBeneficiarioPrestacion.Text = string.Empty;
            pnlEditar.Visible = false;
            pnlRegistros.Visible = true;
        }

        protected void txtCodBeneficiario_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so that an empty code or a failed lookup leaves the name blank.
                // validarformulario then reports it as an invalid code.
                txtBeneficiario.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodBeneficiario.Text))
                    txtBeneficiario.Text = _clasesGeneralesPrc.ValidarFamiliar(txtCodEmpleado.Text, txtCodBeneficiario.Text);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public void validarformulario()
        {
            // Checks run in order and only the first failure is written. Each numeric test runs
            // before Convert.ToDecimal, so the conversion never sees non-numeric text. Zero and
            // negative percentages fail.
            if (string.IsNullOrWhiteSpace(txtCodBeneficiario.Text))
                lblMensajes.Text = "Código del Beneficiario es Obligatorio";
            else if (!string.IsNullOrWhiteSpace(txtCodBeneficiario.Text) && string.IsNullOrWhiteSpace(txtBeneficiario.Text))
                lblMensajes.Text = "Código del Beneficiario no es Válido";
            else if (!string.IsNullOrWhiteSpace(txtCodBeneficiario.Text) && !global::EVROLIN.HG.Comun.Validar.EsNumero(txtCodBeneficiario.Text))
                lblMensajes.Text = "Código del Beneficiario no es Válido";
            else if (string.IsNullOrWhiteSpace(txtPorcentaje.Text))
                lblMensajes.Text = "Procentaje  es Obligatorio";
            else if (!string.IsNullOrWhiteSpace(txtPorcentaje.Text) && !global::EVROLIN.HG.Comun.Validar.EsNumero(txtPorcentaje.Text))
                lblMensajes.Text = "Procentaje no es Válido";
            else if (!string.IsNullOrWhiteSpace(txtPorcentaje.Text) && Convert.ToDecimal(txtPorcentaje.Text) <= decimal.Zero)
                lblMensajes.Text = "Procentaje no es Válido";
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // The lock test is repeated here because a page rendered before the prestation was
                // locked can still post back this button.
                if (!_clasesGeneralesPrc.PuedeGestionarPrestacion(_codPrestacionEconomica))
                    throw new ApplicationException(string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", _codPrestacionEconomica));

                using (GestionarPrestacionPrc prcGestionar = new GestionarPrestacionPrc(_motor))
                {
                    validarformulario();

                    // validarformulario reports by writing to lblMensajes rather than throwing.
                    // This test therefore depends on Page_Load having emptied the label earlier in
                    // the same request, and any text left there blocks the save.
                    if (string.IsNullOrWhiteSpace(lblMensajes.Text))
                    {
                        // The family member is looked up again on the server because the
                        // client-side search can fill txtBeneficiario. The result feeds the
                        // consecutive lookup on the next lines.
                        string familiar = _clasesGeneralesPrc.ValidarFamiliar(txtCodEmpleado.Text, txtCodBeneficiario.Text);
                        string familiarConsecutivo = txtfamiliarConsecutivo.Value;
                        string consecutivo = prcGestionar.ConsecutivoBeneficiarioPrestacion(txtCodEmpleado.Text, txtCodBeneficiario.Text, familiar);

                        // txtModo holds "I" after a new-record click and "U" after an edit click.
                        // Any other value saves nothing, but the form is still cleared and the
                        // grid reloaded below.
                        if (txtModo.Text == "I")
                        {
                            // btnNuevo_Click and lkbNuevo_Click empty txtfamiliarConsecutivo, so
                            // an insert uses the consecutive computed above. A non-empty hidden
                            // value takes precedence over it.
                            prcGestionar.InsertarBeneficiario(_codPrestacionEconomica.ToString(), txtPorcentaje.Text, string.IsNullOrWhiteSpace(familiarConsecutivo) ? consecutivo : familiarConsecutivo);
                            RedireccionDesdeCRUD(null, null, "S", "I", null);
                        }
                        else if (txtModo.Text == "U")
                        {
                            prcGestionar.ActualizarBeneficiario(txtCodBeneficiarioPrestacion.Text, _codPrestacionEconomica.ToString(), txtPorcentaje.Text);
                            RedireccionDesdeCRUD(null, null, "S", "U", null);
                        }

                        Limpiar();
                        CargarBeneficiarios(0);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = global::EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "PE", "BeneficiarioPrestacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = global::EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "PE", "BeneficiarioPrestacionUC");
            }
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                Limpiar();
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // Emptying the hidden consecutive makes btnAceptar_Click take the consecutive from
                // the lookup, not a value left by an earlier edit. The search button's script is
                // bound to the employee and to the client IDs of both beneficiary boxes.
                txtfamiliarConsecutivo.Value = string.Empty;
                txtCodBeneficiario.ReadOnly = false;
                btnBeneficiario.Enabled = true;
                btnBeneficiario.Attributes.Add("onclick", BuscarPEJs.BuscarFamiliarIl(_motor, txtCodEmpleado.Text, txtCodBeneficiario.ClientID, txtBeneficiario.ClientID));
                pnlEditar.Visible = true;
                txtModo.Text = "I";
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgBeneficiarios_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (!_clasesGeneralesPrc.PuedeGestionarPrestacion(_codPrestacionEconomica))
                    throw new ApplicationException(string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", _codPrestacionEconomica));

                // The beneficiary-prestation key is read from the third cell, so the grid markup
                // must keep that key at index 2. The edit handler reads the same cell.
                txtCodBeneficiarioPrestacion.Text = e.Item.Cells[2].Text;

                using (GestionarPrestacionPrc prcGestionar = new GestionarPrestacionPrc(_motor))
                {
                    prcGestionar.EliminarBeneficiario(txtCodBeneficiarioPrestacion.Text);
                }

                // Reloaded from page 0 because the deleted row may have been the last one on its
                // page.
                CargarBeneficiarios(0);
                RedireccionDesdeCRUD(null, null, "S", "D", null);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgBeneficiarios_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                txtCodBeneficiarioPrestacion.Text = e.Item.Cells[2].Text;

                using (GestionarPrestacionPrc prcGestionar = new GestionarPrestacionPrc(_motor))
                {
                    // In edit mode the beneficiary code and its search button are locked, so only
                    // the percentage changes. ActualizarBeneficiario receives only the key and the
                    // percentage.
                    BeneficiarioPrestacion beneficiario = prcGestionar.SeleccionarBeneficiario(Convert.ToDecimal(txtCodBeneficiarioPrestacion.Text), true);

                    if (beneficiario.Existe)
                    {
                        // The code box shows the family member's document number, found from the
                        // employee and the stored consecutive. The name is then looked up from
                        // that number.
                        txtCodBeneficiario.Text = prcGestionar.ObtenerFamiliarNumDocumento(txtCodEmpleado.Text, beneficiario.FamiliarConsecutivoRef.ToString());
                        txtBeneficiario.Text = _clasesGeneralesPrc.ValidarFamiliar(txtCodEmpleado.Text, txtCodBeneficiario.Text);
                        txtPorcentaje.Text = beneficiario.Porcentaje.ToString();
                        txtCodBeneficiario.ReadOnly = true;
                        btnBeneficiario.Enabled = false;
                        // The hidden fields keep the family consecutive and the document number
                        // across postbacks.
                        txtfamiliarConsecutivo.Value = beneficiario.FamiliarConsecutivoRef.ToString();
                        txtBenefisario.Value = txtCodBeneficiario.Text;
                        btnBeneficiario.Attributes.Remove("onclick");
                    }
                    else
                    {
                        throw new ApplicationException("No existe un beneficiario con código " + txtCodBeneficiarioPrestacion.Text);
                    }
                }

                // Panel and mode are set only after the record loads. When it is missing, the
                // exception skips these lines and the panel keeps its previous state.
                pnlEditar.Visible = true;
                txtModo.Text = "U";
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgBeneficiarios_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                if (Page.IsPostBack)
                    CargarBeneficiarios(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgBeneficiarios_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows hold the command links. Header, footer and pager rows would fail the
            // casts below.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The edit link is the first control of cell 0 and the delete link has the ID
                // "cmdEliminar" in cell 1, so these casts depend on that column layout. When the
                // prestation cannot be managed, both links are disabled, not hidden.
                LinkButton cmdEditar = (LinkButton)e.Item.Cells[0].Controls[0];
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[1].FindControl("cmdEliminar");

                // PuedeGestionarPrestacion is called once for each data row bound.
                if (_clasesGeneralesPrc.PuedeGestionarPrestacion(_codPrestacionEconomica))
                {
                    cmdEliminar.Attributes.Add("onclick", global::EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                }
                else
                {
                    cmdEliminar.Enabled = false;
                    cmdEditar.Enabled = false;
                }
            }
        }

        protected void lkbNuevoFamiliar_Click(object sender, EventArgs e)
        {
            try
            {
                // The navigation state goes into the session before the redirect because
                // Response.Redirect(url) ends the request.
                Session["Navegar"] = new global::EVROLIN.HG.Web.Navegar(global::EVROLIN.HG.Web.enumModoNavegar.Retornar, "Default.aspx?IdMenu=" + _idMenu + "&IdControl=PP/FamiliarUC&Modo=I&CodPrestacionEconomica=" + _codPrestacionEconomica.ToString());
                Response.Redirect("Default.aspx?IdMenu=" + _idMenu + "&IdControl=PP/FamiliarUC&Modo=I&CodPrestacionEconomica=" + _codPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Sets the same state as btnNuevo_Click; change both together.
        /// </summary>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                txtfamiliarConsecutivo.Value = string.Empty;
                txtCodBeneficiario.ReadOnly = false;
                btnBeneficiario.Enabled = true;
                btnBeneficiario.Attributes.Add("onclick", BuscarPEJs.BuscarFamiliarIl(_motor, txtCodEmpleado.Text, txtCodBeneficiario.ClientID, txtBeneficiario.ClientID));
                pnlEditar.Visible = true;
                txtModo.Text = "I";
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnvolver_Click(object sender, EventArgs e)
        {
            try
            {
                // Response.Redirect(url) ends the request by raising ThreadAbortException. The
                // catch below sees it, and the runtime rethrows it when the block ends, so the
                // redirect still happens.
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarLiquidarPrestacionFltUC&IDMM=PEDCGL&Modo=I");
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
namespace EvbeLio.PE.Web {
    
    
    public partial class DescuentosPrestacionUC : global::EVROLIN.HG.Web.IUserControl {

        private global::EVROLIN.HG.BD.Motor motor;
        private decimal codPrestacionEconomica;
        private ClasesGeneralesPrc prcClasesGenerales;
        public string sModo;
        
        /// <summary>
        /// Control ucEncabezado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::EvbeLio.PE.Web.EncabezadoPrestacionUC ucEncabezado;
        
        /// <summary>
        /// Control ddlTipoDescuento.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoDescuento;
        
        /// <summary>
        /// Control ddlTipoValor.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoValor;
        
        /// <summary>
        /// Control txtValor.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtValor;
        
        /// <summary>
        /// Control txtFecha.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtFecha;

        /// <summary>
        /// Control ddlActoAdministrativo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlActoAdministrativo;

        /// <summary>
        /// Control txtNumeroActoAdministrativo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtNumeroActoAdministrativo;
        
        /// <summary>
        /// Control btnAceptar.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        
        /// <summary>
        /// Control lblMensajes.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        
        /// <summary>
        /// Control dgDescuentos.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DataGrid dgDescuentos;
        
        /// <summary>
        /// Control lkbVolver.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.LinkButton lkbVolver;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    global::System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (global::System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Page.Request.Params["Modo"];
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("ConfirmarEliminar", global::EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            if (!Page.IsPostBack)
                CargueInicial();

            // Same lock rule as the beneficiary control: hiding btnAceptar only changes the page,
            // and the server-side test is repeated in the write handlers.
            if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
            {
                lblMensajes.Text = string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica);
                btnAceptar.Enabled = false;
                btnAceptar.Visible = false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            motor = new global::EVROLIN.HG.BD.Motor((global::EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                ucEncabezado.CargarDatos(motor, codPrestacionEconomica);

                // The lists are filled only on the first request. Later postbacks rely on view
                // state to keep their items and selection.
                global::EVROLIN.HG.BD.LsSel lista = prcClasesGenerales.CargarListaTipoDescuento(false, true, false);
                UtilUC.CargarLista(ddlTipoDescuento, lista);

                lista = prcClasesGenerales.CargarListaActoAdministrativo(false, false, true);
                UtilUC.CargarLista(ddlActoAdministrativo, lista);

                CargarDescuentos(0);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarDescuentos(int page = 0)
        {
            using (DescuentosPrestacionPrc prcDescuentos = new DescuentosPrestacionPrc(motor))
            {
                dgDescuentos.CurrentPageIndex = page;
                prcDescuentos.CargarDetalleDescuentos(codPrestacionEconomica);
                dgDescuentos.DataSource = prcDescuentos.Descuentos;
                dgDescuentos.DataBind();
            }
        }

        private void ValidarFormulario()
        {
            // Each rule throws, so the first failure reaches the catch in btnAceptar_Click. The
            // numeric tests run before Convert.ToDecimal reads the same text.
            if (!global::EVROLIN.HG.Comun.Validar.EsNumero(ddlTipoDescuento.SelectedValue))
                throw new ApplicationException("El tipo de descuento no es válido");

            if (!global::EVROLIN.HG.Comun.Validar.EsFecha(txtFecha.Text.Trim()))
                throw new ApplicationException("La fecha no es válida");

            if (!global::EVROLIN.HG.Comun.Validar.EsNumero(txtValor.Text.Trim()))
                throw new ApplicationException("El valor no es válido");

            if (Convert.ToDecimal(txtValor.Text.Trim()) <= decimal.Zero)
                throw new ApplicationException("El valor debe ser mayor a cero (0)");

            // For value type "P" the accepted range is above 0 up to 100. For example, 100 passes
            // and 100.5 fails. Other types only need to be above zero.
            if (ddlTipoValor.SelectedValue.Equals("P") && Convert.ToDecimal(txtValor.Text.Trim()) > 100m)
                throw new ApplicationException("El valor debe estar entre uno y cien (1-100)");

            // This runs after the "P" test. An empty selection is not "P", so it reaches this
            // line.
            if (string.IsNullOrWhiteSpace(ddlTipoValor.SelectedValue))
                throw new ApplicationException("El tipo de valor no es válido.");
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
                    throw new ApplicationException(string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica));

                ValidarFormulario();

                using (DescuentosPrestacionPrc prcDescuentos = new DescuentosPrestacionPrc(motor))
                {
                    prcDescuentos.Insertar(codPrestacionEconomica, Convert.ToDecimal(ddlTipoDescuento.SelectedValue), global::EVROLIN.HG.Comun.Fecha.ParseFecha(txtFecha.Text.Trim()), ddlTipoValor.SelectedValue, Convert.ToDecimal(txtValor.Text.Trim()), ddlActoAdministrativo.SelectedValue, txtNumeroActoAdministrativo.Text);
                }

                CargarDescuentos(0);
                // Setting SelectedValue to a value that is not in the list throws
                // ArgumentOutOfRangeException. So ddlTipoDescuento and ddlTipoValor must each keep
                // an item with an empty value. The grid is reloaded first, so the new row already
                // shows if this reset drops into the catch.
                ddlTipoDescuento.SelectedValue = string.Empty;
                txtFecha.Text = string.Empty;
                ddlTipoValor.SelectedValue = string.Empty;
                txtValor.Text = string.Empty;
                // sModo comes from the Modo parameter, so the redirect mode follows how the
                // control was opened, not the operation just done.
                RedireccionDesdeCRUD(null, null, "S", sModo, null);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgDescuentos_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
                    throw new ApplicationException(string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica));

                // The discount code is read from the second cell's text. Convert.ToDecimal throws
                // FormatException when that text is not numeric.
                decimal codDescuento = Convert.ToDecimal(e.Item.Cells[1].Text);

                using (DescuentosPrestacionPrc prcDescuentos = new DescuentosPrestacionPrc(motor))
                {
                    // Deletion is keyed by both the prestation and the discount code.
                    prcDescuentos.Eliminar(codPrestacionEconomica, codDescuento);
                }

                CargarDescuentos(0);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgDescuentos_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                if (Page.IsPostBack)
                    CargarDescuentos(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgDescuentos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[1].FindControl("cmdEliminar");

                // This grid has no edit link, so a locked prestation only disables deletion.
                if (prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
                    cmdEliminar.Attributes.Add("onclick", global::EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                else
                    cmdEliminar.Enabled = false;
            }
        }

        protected void lkbVolver_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns to the management screen for the same prestation in mode "U".
                Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            // Modo is read without a null check, so every request that reaches this control must
            // carry Modo or Equals throws NullReferenceException. The third flag is true for every
            // mode except "U".
            ConfigurarBotones(false, true, !Page.Request.Params["Modo"].Equals("U"), true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
namespace EvbeLio.PE.Web {
    
    
    public partial class EncabezadoPrestacionUC : global::System.Web.UI.UserControl {
        
        /// <summary>
        /// Control txtCodEmpleado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        
        /// <summary>
        /// Control txtEmpleado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        
        /// <summary>
        /// Control txtGenericoPrestacion.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtGenericoPrestacion;
        
        /// <summary>
        /// Control txtPrestacionPrincipal.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtPrestacionPrincipal;
        
        /// <summary>
        /// Control txtCargo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCargo;
        
        /// <summary>
        /// Control txtGrado.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtGrado;
        
        /// <summary>
        /// Control txtRegimenPension.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtRegimenPension;
        
        /// <summary>
        /// Control txtRegimenCesantias.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtRegimenCesantias;
        
        /// <summary>
        /// Control txtTipoVinculacion.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtTipoVinculacion;
        
        /// <summary>
        /// Control txtConPasivo.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtConPasivo;
        
        /// <summary>
        /// Control txtSituadoFiscal.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSituadoFiscal;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the read-only header for one prestation. Throws ApplicationException when it does
        /// not exist; both callers run it inside a try and show the message.
        /// </summary>
        public void CargarDatos(global::EVROLIN.HG.BD.Motor motor, decimal codPrestacionEconomica)
        {
            using (SolicitarPrestacionPrc prcSolicitar = new SolicitarPrestacionPrc(motor))
            {
                ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(motor);
                prcSolicitar.Seleccionar(codPrestacionEconomica);

                if (prcSolicitar.Existe)
                {
                    txtCodEmpleado.Text = prcSolicitar.CodEmpleado.ToString();
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                    txtGenericoPrestacion.Text = prcSolicitar.ObtenerTipoPrestacion(prcSolicitar.CodTipoPrestacionPadre);
                    txtPrestacionPrincipal.Text = prcSolicitar.ObtenerTipoPrestacion(prcSolicitar.CodTipoPrestacion);
                    // Teaching information must be loaded before the ID_ properties are read. When
                    // none exists, the boxes below keep their current text.
                    prcSolicitar.CargarInformacionDocente(prcSolicitar.CodEmpleado);

                    if (prcSolicitar.ExisteInformacionDocente)
                    {
                        txtGrado.Text = prcSolicitar.ID_Grado;
                        txtCargo.Text = prcSolicitar.Cargo;

                        // Each optional field is written only when not null, so a null value
                        // leaves that box with whatever text it already had.
                        if (!prcSolicitar.IsRegimenPensionesNull)
                            txtRegimenPension.Text = prcSolicitar.ID_RegimenPensiones;

                        if (!prcSolicitar.IsRegimenCesantiasNull)
                            txtRegimenCesantias.Text = prcSolicitar.ID_RegimenCesantias;

                        if (!prcSolicitar.IsTipoVinculacionNull)
                            txtTipoVinculacion.Text = prcSolicitar.ID_TipoVinculacion;

                        if (!prcSolicitar.IsConPasivoNull)
                            txtConPasivo.Text = prcSolicitar.ID_ConPasivo;

                        if (!prcSolicitar.IsSituadoFiscalNull)
                            txtSituadoFiscal.Text = prcSolicitar.ID_SituadoFiscal;
                    }
                }
                else
                {
                    throw new ApplicationException(string.Format("No se encuentra información de la prestación economica con identificador {0}", codPrestacionEconomica));
                }
            }
        }
    }
}
namespace EvbeLio.PE.Web {
    
    
    public partial class EvolucionPrestacionUC : global::EVROLIN.HG.Web.IUserControl {

        private global::EVROLIN.HG.BD.Motor motor;
        private decimal codPrestacionEconomica;
        
        /// <summary>
        /// Control gvEvolucion.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.GridView gvEvolucion;
        
        /// <summary>
        /// Control lblMensajes.
        /// </summary>
        /// <remarks>
        /// Campo generado automáticamente.
        /// Para modificarlo, mueva la declaración del campo del archivo del diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    global::System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (global::System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Bound only on the first request; later postbacks rely on the grid's view state for
            // its rows.
            if (!Page.IsPostBack)
                Cargar();
        }

        protected override void OnInit(EventArgs e)
        {
            motor = new global::EVROLIN.HG.BD.Motor((global::EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

            // Same parameter rule as the other controls: a missing or empty value leaves the code
            // at 0, and non-numeric text throws FormatException.
            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            base.OnInit(e);
        }

        private void Cargar()
        {
            try
            {
                using (SolicitarPrestacionPrc prcSolicitar = new SolicitarPrestacionPrc(motor))
                {
                    // Read-only view, so no lock test is made before binding.
                    gvEvolucion.DataSource = prcSolicitar.ObtenerEvolucionPrestacionFormatValores(codPrestacionEconomica);
                    gvEvolucion.DataBind();
                }
            }
            catch (Exception ex)
            {
                global::EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
