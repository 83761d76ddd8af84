/*
 * Collects a new employee's data for a depuración process and stores it through
 * DepuracionPlantaBD.InsertarEmpleado. OnInit builds a Motor from the session certificate before
 * Load, and every handler reuses it for its database work. On the first request Page_Load copies
 * the process and dependency codes from the query string into hidden fields, fills six lookup
 * lists and the estado civil list, and shows the dependency name; later postbacks only re-register
 * the search scripts. The profession and cargo code boxes fill their name boxes on TextChanged.
 * btnAceptar_Click checks the required inputs, inserts only when the query string Modo is "I", and
 * then navigates away through NavegarControl.
 */
using AjaxControlToolkit;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace EvbeLio.EL
{
    public class DepuracionPlantaNuevoEmpleadoUC : System.Web.UI.UserControl
    {
        #region InitializeComponent
        /// <summary>
        /// Wires the designer event handlers before base.OnInit runs, then creates obMotor from the
        /// "Certificado" session value, so every later event of this request has a Motor ready. A
        /// session entry of another type makes the cast throw here, before Load ever runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);

            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dsCampoEstado = new EvbeLio.PP.BD.DepuracionCampoEstadoDs();
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).BeginInit();
            // 
            // dsCampoEstado
            // 
            this.dsCampoEstado.DataSetName = "dsCampoEstado";
            this.dsCampoEstado.Locale = new System.Globalization.CultureInfo("en-US");
            this.txtCodProfesion_M.TextChanged += new System.EventHandler(this.txtCodProfesion_M_TextChanged);
            this.txtCodCargoEmpresa_M.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_M_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).EndInit();
        }
        #endregion

        /// <summary>
        /// Created empty in InitializeComponent and replaced by the DataSet from CampoEstado on the
        /// first request; if that query fails, the empty instance stays.
        /// </summary>
        protected EvbeLio.PP.BD.DepuracionCampoEstadoDs dsCampoEstado;
        #region Constructores
        public DepuracionPlantaNuevoEmpleadoUC()
        {
        }
        #endregion

        protected System.Web.UI.WebControls.CheckBox chkInconsistenciaRegistro;

        #region Variables
        protected System.Web.UI.WebControls.Panel paNumDocumento;
        protected System.Web.UI.WebControls.Panel paCodProfesion;
        protected System.Web.UI.WebControls.Panel paCodCargoEmpresa;
        protected System.Web.UI.WebControls.Panel paCodNivelContratacion;
        protected System.Web.UI.WebControls.Panel paCodSituacionLaboral;
        protected System.Web.UI.WebControls.Panel paCodDependencia;
        protected System.Web.UI.WebControls.Panel paCodAreaEducativa;
        protected System.Web.UI.WebControls.Panel paCodNivelEducacion;
        protected System.Web.UI.WebControls.Panel paCodNivelDicta;
        protected System.Web.UI.WebControls.Panel paCodAreaEducativaTecnica;
        protected System.Web.UI.WebControls.TextBox txtCODEMPLEADO;
        protected System.Web.UI.WebControls.TextBox txtNombre1_M;
        protected System.Web.UI.WebControls.TextBox txtNombre2_M;
        protected System.Web.UI.WebControls.TextBox txtApellido1_M;
        protected System.Web.UI.WebControls.TextBox txtApellido2_M;
        protected System.Web.UI.WebControls.TextBox txtNumDocumento_M;
        protected System.Web.UI.WebControls.TextBox txtCodProfesion_M;
        protected System.Web.UI.WebControls.Button btnCodProfesion;
        protected System.Web.UI.WebControls.TextBox txtProfesion_M;
        protected System.Web.UI.WebControls.TextBox txtCodCargoEmpresa_M;
        protected System.Web.UI.WebControls.Button btnCodCargoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtCargoEmpresa_M;
        protected System.Web.UI.WebControls.DropDownList ddlNivelContratacion_M;
        protected System.Web.UI.WebControls.DropDownList ddlSituacionLaboral_M;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia_M;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia_M;
        protected System.Web.UI.WebControls.DropDownList ddlNivelEducacion_M;
        protected System.Web.UI.WebControls.DropDownList ddlNivelDicta_M;
        protected System.Web.UI.WebControls.DropDownList ddlAreaEducativaTecnica_M;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Holds the CodProceso query value from the first request; as a hidden input it posts back
        /// with the form, so btnAceptar_Click can read it without the query string.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCODDEPURACIONPROCESO;
        protected System.Web.UI.WebControls.DropDownList ddlAreaEducativa_M;
        protected System.Web.UI.WebControls.DropDownList ddlCodEstadoCivil;

        /// <summary>
        /// Built in OnInit on every request and passed to each lookup and data class this control
        /// creates.
        /// </summary>
        private Motor obMotor;
        /// <summary>
        /// Holds CodDependencia from the first request; this is the value InsertarEmpleado
        /// receives, not the editable txtCodDependencia_M.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCODDEPENDENCIA;
        #endregion
        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The search script and the onclick handlers of the two search buttons are
                // registered on every request, outside the IsPostBack check; each button script
                // receives the client IDs of its code box and name box so the search can write its
                // result back into both.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                btnCodProfesion.Attributes.Add("onclick", BuscarPPJs.BuscarProfesion_TPPIl(string.Empty, txtCodProfesion_M.ClientID, txtProfesion_M.ClientID));
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresa_TPPIl(string.Empty, txtCodCargoEmpresa_M.ClientID, txtCargoEmpresa_M.ClientID));

                // Everything below runs only on the first request; postbacks do not reload the
                // lists or the fields.
                if (!Page.IsPostBack)
                {
                    this.hidCODDEPURACIONPROCESO.Value = this.Page.Request["CodProceso"];
                    this.hidCODDEPENDENCIA.Value = this.Page.Request["CodDependencia"];
                    // The visible dependency box is pre-filled from the same query value, and its
                    // name is looked up near the end of this block.
                    this.txtCodDependencia_M.Text = hidCODDEPENDENCIA.Value;
                    // Each name box and the document box get a client-side OnChange check that
                    // reports special characters into lblMensajes.
                    this.txtNombre1_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNombre1_M.ClientID, lblMensajes.ClientID));
                    this.txtNombre2_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNombre2_M.ClientID, lblMensajes.ClientID));
                    this.txtApellido1_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtApellido1_M.ClientID, lblMensajes.ClientID));
                    this.txtApellido2_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtApellido2_M.ClientID, lblMensajes.ClientID));
                    this.txtNumDocumento_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNumDocumento_M.ClientID, lblMensajes.ClientID));

                    // Each lookup list follows the same steps: load the rows, add an extra "0"
                    // entry, copy the data source and the text and value field names to the
                    // dropdown, then bind. Each bind sits in its own try, so one failing list is
                    // logged and the remaining lists still load.
                    var clNivelContratacionLs = new EvbeLio.PP.BD.NivelContratacionLsSel(obMotor, false, false);
                    clNivelContratacionLs.CargarDatos();
                    clNivelContratacionLs.AgregarItem("0", "", 0);

                    ddlNivelContratacion_M.DataSource = clNivelContratacionLs.DataSource;
                    ddlNivelContratacion_M.DataTextField = clNivelContratacionLs.DataTextField;
                    ddlNivelContratacion_M.DataValueField = clNivelContratacionLs.DataValueField;
                    try
                    {
                        ddlNivelContratacion_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    var clSituacionLaboralLs = new EvbeLio.PP.BD.SituacionLaboralLsSel(obMotor, false);
                    // The Condicion string limits the loaded situación laboral rows to the listed
                    // codes; changing the list changes what the user can pick.
                    clSituacionLaboralLs.Condicion = "CODSITUACIONLABORAL IN (1,2,3,4,7,8,15,17,18)";
                    clSituacionLaboralLs.CargarDatos();
                    clSituacionLaboralLs.AgregarItem("0", "", 0);

                    ddlSituacionLaboral_M.DataSource = clSituacionLaboralLs.DataSource;
                    ddlSituacionLaboral_M.DataTextField = clSituacionLaboralLs.DataTextField;
                    ddlSituacionLaboral_M.DataValueField = clSituacionLaboralLs.DataValueField;
                    try
                    {
                        ddlSituacionLaboral_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    var clNivelEducacionLs = new EvbeLio.PP.BD.NivelEducacionLsSel(obMotor, false);
                    clNivelEducacionLs.CargarDatos();
                    clNivelEducacionLs.AgregarItem("0", "", 0);

                    ddlNivelEducacion_M.DataSource = clNivelEducacionLs.DataSource;
                    ddlNivelEducacion_M.DataTextField = clNivelEducacionLs.DataTextField;
                    ddlNivelEducacion_M.DataValueField = clNivelEducacionLs.DataValueField;
                    try
                    {
                        ddlNivelEducacion_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    var clNivelDictaLs = new EvbeLio.PP.BD.NivelDictaLsSel(obMotor, false);
                    // Likewise, only nivel dicta rows whose code is below 9 are loaded.
                    clNivelDictaLs.Condicion = "CODNIVELDICTA < 9";
                    clNivelDictaLs.CargarDatos();
                    clNivelDictaLs.AgregarItem("0", "", 0);

                    ddlNivelDicta_M.DataSource = clNivelDictaLs.DataSource;
                    ddlNivelDicta_M.DataTextField = clNivelDictaLs.DataTextField;
                    ddlNivelDicta_M.DataValueField = clNivelDictaLs.DataValueField;
                    try
                    {
                        ddlNivelDicta_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    var clAreaEducativaLs = new EvbeLio.PP.BD.AreaEducativaLsSel(obMotor, false);
                    clAreaEducativaLs.CargarDatos();
                    clAreaEducativaLs.AgregarItem("0", "", 0);

                    ddlAreaEducativa_M.DataSource = clAreaEducativaLs.DataSource;
                    ddlAreaEducativa_M.DataTextField = clAreaEducativaLs.DataTextField;
                    ddlAreaEducativa_M.DataValueField = clAreaEducativaLs.DataValueField;
                    try
                    {
                        ddlAreaEducativa_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    var clAreaEducativaTecnicaLs = new EvbeLio.PP.BD.AreaEducativaTecnicaLsSel(obMotor, false);
                    clAreaEducativaTecnicaLs.CargarDatos();
                    clAreaEducativaTecnicaLs.AgregarItem("0", "", 0);

                    ddlAreaEducativaTecnica_M.DataSource = clAreaEducativaTecnicaLs.DataSource;
                    ddlAreaEducativaTecnica_M.DataTextField = clAreaEducativaTecnicaLs.DataTextField;
                    ddlAreaEducativaTecnica_M.DataValueField = clAreaEducativaTecnicaLs.DataValueField;
                    try
                    {
                        ddlAreaEducativaTecnica_M.DataBind();
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }

                    // This list gets no extra "0" entry, and its bind has no try of its own, so a
                    // failure here jumps to the outer catch and skips the dependency lookup and
                    // ConsultarCampoEstado below. btnAceptar_Click rejects a selected item whose
                    // text is "SELECCIONAR" in any letter case.
                    using (var clEstadoCivilLs = new EstadoCivilLsSel(this.obMotor, false))
                    {
                        clEstadoCivilLs.CargarDatos();

                        ddlCodEstadoCivil.DataSource = clEstadoCivilLs.DataSource;
                        ddlCodEstadoCivil.DataTextField = clEstadoCivilLs.DataTextField;
                        ddlCodEstadoCivil.DataValueField = clEstadoCivilLs.DataValueField;

                        ddlCodEstadoCivil.DataBind();
                    }

                    using (var clClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(obMotor))
                    {
                        // Shows the name for the pre-filled dependency code; whatever
                        // ValidaDependencia returns, empty text included, goes into
                        // txtDependencia_M.
                        txtDependencia_M.Text = clClasesGeneralesBD.ValidaDependencia(txtCodDependencia_M.Text);
                    }
                    ConsultarCampoEstado();

                    // Page.DataBind binds every control on the page again, the dropdowns included,
                    // now that all their data sources are set.
                    Page.DataBind();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged through UtilHG.EventoCatch and its message is shown in
                // lblMensajes; the page still renders.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion
        #region ConsultarCampoEstado
        /// <summary>
        /// Loads the field-state DataSet from DepuracionPlantaBD.CampoEstado into dsCampoEstado. It
        /// catches its own errors, so a failure is logged and shown without interrupting Page_Load.
        /// </summary>
        private void ConsultarCampoEstado()
        {
            try
            {
                using (EvbeLio.PP.BD.DepuracionPlantaBD clDepuracionPlantaBD = new EvbeLio.PP.BD.DepuracionPlantaBD(obMotor))
                {
                    dsCampoEstado = clDepuracionPlantaBD.CampoEstado();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion
        #region btnAceptar_Click
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                string strMensaje = "";

                // The checks run in order and stop at the first failure, so only one message is
                // shown; with an empty employee code and an empty first name, for example, only
                // the employee-code message appears. Boxes are compared to "" exactly, so a value
                // made only of spaces passes.
                if (this.txtCODEMPLEADO.Text == "")
                    strMensaje = "El código de empleado es requerido.";
                else if (this.txtNombre1_M.Text == "")
                    strMensaje = "El primer nombre es requerido.";
                else if (this.txtApellido1_M.Text == "")
                    strMensaje = "El primer apellido es requerido.";
                else if (this.txtNumDocumento_M.Text == "")
                    strMensaje = "El número de documento es requerido.";
                else if (this.ddlCodEstadoCivil.SelectedItem.Text.ToUpper() == "SELECCIONAR")
                    strMensaje = "El estado civil es requerido.";

                if (string.IsNullOrEmpty(strMensaje))
                {
                    // Only Modo "I" inserts; in any other mode a valid click skips storage and
                    // goes straight to navigation.
                    if (this.Page.Request["Modo"] == "I")
                    {
                        using (EvbeLio.PP.BD.DepuracionPlantaBD clDepuracionPlantaBD = new EvbeLio.PP.BD.DepuracionPlantaBD(obMotor))
                        {
                            // The employee code goes through Convert.ToInt32, so text such as
                            // "12a", or a number beyond the int range, throws and the outer catch
                            // shows the message without inserting. Process and dependency come
                            // from the hidden fields, not the visible boxes, and a dropdown left
                            // on its extra entry passes "0".
                            clDepuracionPlantaBD.InsertarEmpleado(
                                this.hidCODDEPURACIONPROCESO.Value,
                                this.hidCODDEPENDENCIA.Value,
                                Convert.ToInt32(this.txtCODEMPLEADO.Text),
                                "3",
                                this.txtNombre1_M.Text,
                                this.txtNombre2_M.Text,
                                this.txtApellido1_M.Text,
                                this.txtApellido2_M.Text,
                                this.txtNumDocumento_M.Text,
                                "",
                                "",
                                "",
                                this.ddlNivelEducacion_M.SelectedItem.Value,
                                this.txtCodProfesion_M.Text,
                                "",
                                this.ddlNivelContratacion_M.SelectedItem.Value,
                                this.txtCodCargoEmpresa_M.Text,
                                 "",
                                 this.ddlSituacionLaboral_M.SelectedValue,
                                 this.ddlNivelDicta_M.SelectedValue,
                                 this.ddlAreaEducativa_M.SelectedValue,
                                 this.ddlAreaEducativaTecnica_M.SelectedValue,
                                 this.ddlCodEstadoCivil.SelectedValue);
                        }
                    }
                    // Reached only after validation passes; NavegarControl.Ejecutar builds the
                    // target from this control, the "Nuevo Empleado" label and the Modo value.
                    Response.Redirect(NavegarControl.Ejecutar(this, "Nuevo Empleado", this.Page.Request["Modo"]));
                }
                else
                {
                    // On a validation failure the message is shown and the user stays on the form
                    // with the entered values.
                    lblMensajes.Text = strMensaje;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion
        #region txtCodProfesion_M_TextChanged
        private void txtCodProfesion_M_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD clClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(obMotor))
                {
                    // An empty code clears the name. Otherwise the code is parsed with
                    // Convert.ToDecimal, so non-numeric text throws, the catch shows the message,
                    // and the previous name stays in the box.
                    if (this.txtCodProfesion_M.Text != "")
                        this.txtProfesion_M.Text = clClasesGeneralesBD.ValidaProfesion(Convert.ToDecimal(txtCodProfesion_M.Text));
                    else
                        this.txtProfesion_M.Text = "";
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region txtCodCargoEmpresa_M_TextChanged
        private void txtCodCargoEmpresa_M_TextChanged(object sender, System.EventArgs e)
        {
            // Unlike the profession handler, this one has no try/catch, so a failing lookup leaves
            // the handler with its exception. The code is passed as text together with
            // Decimal.Zero, and an empty code clears the name.
            using (EvbeLio.PP.BD.ClasesGeneralesBD clClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(obMotor))
            {
                if (this.txtCodCargoEmpresa_M.Text != "")
                    this.txtCargoEmpresa_M.Text = clClasesGeneralesBD.ValidaCargoEmpresa(this.txtCodCargoEmpresa_M.Text, Decimal.Zero);
                else
                    this.txtCargoEmpresa_M.Text = "";
            }
        }
        #endregion

    }
}
