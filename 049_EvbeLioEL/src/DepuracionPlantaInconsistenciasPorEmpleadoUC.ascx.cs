/*
 * Shows an employee's personal, educational and job fields side by side: the recorded value
 * (controls ending in _O) and an editable value (controls ending in _M). Each field also has a
 * state list and an observations box, and every field is saved separately under one process,
 * dependency and employee key. On first load, Page_Load finds that key, loads the process,
 * employee and field-state data through DepuracionPlantaBD, binds the page, fills the lookup
 * lists, turns codes into names, shows only the panels the process marks "S", and finally calls
 * EstablecerEstadoControles to decide what is editable. On submit, btnAceptar_Click validates with
 * ValidarFormulario, sets the inconsistency flag from ValidarCambios, writes every field and
 * redirects. Across postbacks the key travels in txtCODPROCESO, hidCODDEPENDENCIA and
 * txtCODEMPLEADO, and the session certificate behind obMotor is used by every database call.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun; 
using EVROLIN.HG.Web; 
using EvbeLio.HG.Modelo; 
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    /// The control reads three request parameters. Proceso is "D" (key taken from the query string,
    /// back navigation through NavegarControl) or "V" (key taken from Session["Datos"],
    /// session-driven redirects afterwards). Modo must be "U" for btnAceptar_Click to write
    /// anything.
    /// </summary>
    public class DepuracionPlantaInconsistenciasPorEmpleadoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Field-state catalogue loaded by ConsultarCampoEstado on first load. The call replaces
        /// this instance with the object that DepuracionPlantaBD.CampoEstado returns.
        /// </summary>
        protected DepuracionCampoEstadoDs dsCampoEstado;
        protected CheckBox chkInconsistenciaRegistro;
        protected Panel paNombre1;
        protected Panel paNombre2;
        protected Panel paApellido1;
        protected Panel paApellido2;
        protected Panel paNumDocumento;
        protected Panel paCodProfesion;
        protected Panel paCodCargoEmpresa;
        protected Panel paCodNivelContratacion;
        protected Panel paCodSituacionLaboral;
        protected Panel paCodAreaEducativa;
        protected Panel paCodNivelEducacion;
        protected Panel paCodNivelDicta;
        protected Panel paCodAreaEducativaTecnica;
        protected Panel pnlTelefono;
        protected Panel pnlMovil;
        protected TextBox txtNombreCompleto;
        protected TextBox txtCODEMPLEADO;
        protected DropDownList ddlNombre1Estado;
        /// <summary>
        /// Every editable field follows the naming rule name_M (modified) paired with name_O
        /// (original). ValidarCambios builds the _O ID from the _M ID, so renaming either control
        /// of a pair breaks change detection for that field.
        /// </summary>
        protected TextBox txtNombre1_M;
        protected TextBox txtNombre1Observaciones;
        protected DropDownList ddlNombre2Estado;
        protected TextBox txtNombre2_M;
        protected DropDownList ddlApellido1Estado;
        protected TextBox txtApellido1_M;
        protected TextBox txtApellido1Observaciones;
        protected DropDownList ddlApellido2Estado;
        protected TextBox txtApellido2_M;
        protected TextBox txtApellido2Observaciones;
        protected DropDownList ddlNumDocumentoEstado;
        protected TextBox txtNumDocumento_M;
        protected TextBox txtNumDocumentoObservaciones;
        protected DropDownList ddlCodProfesionEstado;
        protected TextBox txtCodProfesion_M;
        protected Button btnCodProfesion;
        protected TextBox txtProfesion;
        protected TextBox txtCodProfesionObservaciones;
        protected DropDownList ddlCodCargoEmpresa;
        protected TextBox txtCodCargoEmpresa_M;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa_M;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodCargoEmpresaObservaciones;
        protected DropDownList ddlCodNivelContratacion;
        protected DropDownList ddlNivelContratacion_M;
        protected DropDownList ddlNivelContratacion;
        protected TextBox txtCodNivelContratacionObservaciones;
        protected DropDownList ddlCodSituacionLaboral;
        protected TextBox txtCodSituacionLaboralObservaciones;
        protected TextBox txtCodAreaEducativaObservaciones;
        protected DropDownList ddlCodNivelEducacion;
        protected DropDownList ddlNivelEducacion_M;
        protected DropDownList ddlNivelEducacion;
        protected TextBox txtCodNivelEducacionObservaciones;
        protected TextBox txtCodNivelDictaObservaciones;
        protected TextBox txtCodAreaEducativaTecnicaObservaciones;
        protected TextBox txtObservacionInconsistencias;
        protected TextBox txtTelefono_O;
        protected TextBox txtTelefono_M;
        protected TextBox txtTelefono_OBS;
        protected TextBox txtMovil_O;
        protected TextBox txtMovil_M;
        protected TextBox txMovil_OBS;
        protected Label lblMensajes;
        protected HtmlInputHidden hidCODDEPENDENCIA;
        protected TextBox txtNombre2Observaciones;
        protected DropDownList ddlSituacionLaboral;
        protected DropDownList ddlSituacionLaboral_M;
        protected Button btnAceptar;
        protected TextBox txtCODPROCESO;
        protected DropDownList ddlESTADOPROCESO;
        /// <summary>
        /// Process row loaded by ConsultarProceso. Its ESTADO column sets ddlESTADOPROCESO, and its
        /// per-field "S" flags decide which panels are shown and which checks ValidarFormulario
        /// applies. It is reloaded on submit because it is not kept between requests.
        /// </summary>
        protected DataSet depuracionProcesoDs1;
        protected Panel paDireccion;
        protected Panel paEmail;
        protected Panel paNivelEducativo;
        protected Panel paFechaNacimiento;
        protected Panel paFechaIngresoEmpresa;
        protected Panel paGrado;
        protected DropDownList Dropdownlist9;
        protected DropDownList Dropdownlist10;
        protected DropDownList Dropdownlist11;
        protected TextBox Textbox19;
        protected DropDownList ddlGrado_M;
        protected TextBox txtGradoObservaciones;
        protected TextBox txtFechaNacimiento_O;
        protected DropDownList ddlFechaNacimientoEstado;
        protected TextBox txtFechaNacimiento_M;
        protected TextBox txtFechaNacimientoObservaciones;
        protected TextBox txtDireccion_O;
        protected DropDownList ddlDireccionEstado;
        protected TextBox txtDireccionObservaciones;
        protected TextBox txtEmail_O;
        protected TextBox txtMovil_OBS;
        protected DropDownList ddlTelefonoEstado;
        protected DropDownList ddlMovilEstado;
        protected DropDownList ddlEmail;
        protected TextBox txtEmail_M;
        protected TextBox txtEmailObservaciones;
        protected DropDownList ddlCodNivelEducacionEstado;
        protected TextBox txtConNivelEducacionObservaciones;
        protected TextBox txtFechaIngresoEmpresa_O;
        protected DropDownList ddlFechaIngresoEmpresaEstado;
        protected TextBox txtFechaIngresoEmpresa_M;
        protected TextBox txtFechaIngresoEmpresaObservaciones;
        protected DropDownList ddlGrado_O;
        protected DropDownList ddlGradoEstado;
        protected DropDownList ddlCodNivelDicta_O;
        protected DropDownList ddlCodNivelDictaEstado;
        protected DropDownList ddlCodNivelDicta_M;
        protected DropDownList ddlCodAreaEducativa_O;
        protected DropDownList ddlCodAreaEducativaEstado;
        protected DropDownList ddlCodAreaEducativa_M;
        protected DropDownList ddlCodAreaEducativaTecnica_O;
        protected DropDownList ddlCodAreaEducativaTecnicaEstado;
        protected DropDownList ddlCodAreaEducativaTecnica_M;
        protected DropDownList ddlCodNivelEducacion_O;
        protected DropDownList ddlCodNivelEducacion_M;
        protected TextBox txtNombre1_O;
        protected TextBox txtNombre2_O;
        protected TextBox txtApellido1_O;
        protected TextBox txtApellido2_O;
        protected Panel Panel1;
        protected TextBox txtCodAlterno;
        protected TextBox txtDependencia;
        protected DropDownList ddlEmailEstado;
        protected TextBox txtCNEO;
        protected DropDownList ddlCodNivelContratacion_O;
        protected DropDownList ddlCodNivelContratacionEstado;
        protected DropDownList ddlCodCargoEmpresaEstado;
        protected DropDownList ddlCodSituacionLaboral_O;
        protected DropDownList ddlCodSituacionLaboralEstado;
        protected DropDownList ddlCodSituacionLaboral_M;
        protected DropDownList ddlCodNivelContratacion_M;
        protected TextBox txtCiudadUbicacionLaboral;
        protected TextBox txtCodCargoEmpresa_O;
        protected TextBox txtCodProfesion_O;
        protected TextBox txtNumDocumento_O;
        /// <summary>
        /// hiINCONSISTENCIAREGISTRO, declared just below, is the one that carries the stored
        /// inconsistency flag from first load to btnAceptar_Click. There int.Parse reads it, so it
        /// must hold an integer at submit.
        /// </summary>
        protected HtmlInputHidden hidINCONSISTENCIAREGISTRO;
        protected HtmlInputHidden hiINCONSISTENCIAREGISTRO;
        protected HtmlInputHidden hiEstadoEmpleado;
        protected TextBox txtProfesion_M;
        protected TextBox txtObservacionRector;
        protected Label lbObservacionesEntidad;
        protected Label lbEstadoObservacionesSecretaria;
        protected Label lbEmail;
        protected TextBox txtEmail2_M;
        protected DropDownList ddlCodEstadoCivil_O;
        protected DropDownList ddlCodEstadoCivilEstado;
        protected DropDownList ddlCodEstadoCivil_M;
        protected TextBox txtCodEstadoCivilObservaciones;
        protected Panel pnEstadoCivil;
        protected Label lbCodAreaEducativa;
        protected Label lbNivelDicta;
        protected Label lbCodAreaEducativaTecnica;
        protected Button btnDireccion;
        protected Label lbFechaNacimiento;
        protected Label lbFechaVinculacion;
        protected TextBox txtOtraAreaEduativaTecnica;
        protected Label lblDescripcionOtraAreaEducativaTec;
        protected TextBox txtDireccion_MRespaldo1;
        protected TextBox txtDireccion_M;
        /// <summary>
        /// Employee row data. ConsultarEmpleado or ConsultarEmpleadoNuevo replaces the designer
        /// instance with the query result. Every list selection in Page_Load reads row 0 of its
        /// DEPURACIONEMPLEADO_TPP table.
        /// </summary>
        protected DepuracionEmpleadoDs dsEmpleado;
        /// <summary>
        /// Database and configuration engine built in OnInit from the session certificate. Every
        /// DepuracionPlantaBD, ClasesGeneralesBD and list loader in this control receives it, and
        /// LeerConfiguracion supplies the numeric limits in ValidarFormulario.
        /// </summary>
        private Motor obMotor;
        /// <summary>
        /// Row taken from Session["Datos"] on every request. Only the "V" first-load path reads it,
        /// using items 0, 1 and 2 as process, dependency and employee codes.
        /// </summary>
        DataRow drDatos;

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit so the data sets exist and the Load and
            // control event handlers are attached before the page raises Load.
            InitializeComponent();
            base.OnInit(e);
            // The engine depends on Session["Certificado"], so a request without that session
            // entry cannot reach the database through this control.
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Codigo generado por el Diseñador de Web Forms
        /// <summary>
        /// Creates the three typed data sets with an en-US locale, wraps their setup in
        /// BeginInit/EndInit, and attaches the Load, text-changed, selection-changed and click
        /// handlers. The data set instances are placeholders until the query methods assign their
        /// results.
        /// </summary>
        private void InitializeComponent()
        {
            this.dsEmpleado = new DepuracionEmpleadoDs();
            this.dsCampoEstado = new DepuracionCampoEstadoDs();
            this.depuracionProcesoDs1 = new DataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsEmpleado)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.depuracionProcesoDs1)).BeginInit();
            this.txtDireccion_MRespaldo1.TextChanged += new System.EventHandler(this.txtDireccion_MRespaldo1_TextChanged);
            this.ddlCodNivelEducacion_M.SelectedIndexChanged += new System.EventHandler(this.ddlCodNivelEducacion_M_SelectedIndexChanged);
            this.txtCodProfesion_M.TextChanged += new System.EventHandler(this.txtCodProfesion_M_TextChanged);
            this.txtCodCargoEmpresa_M.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_M_TextChanged);
            this.ddlCodAreaEducativa_M.SelectedIndexChanged += new System.EventHandler(this.ddlCodAreaEducativa_M_SelectedIndexChanged);
            this.ddlCodAreaEducativaTecnica_M.SelectedIndexChanged += new System.EventHandler(this.ddlCodAreaEducativaTecnica_M_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.dsEmpleado.DataSetName = "dsEmpleado";
            this.dsEmpleado.Locale = new System.Globalization.CultureInfo("en-US");
            this.dsCampoEstado.DataSetName = "dsCampoEstado";
            this.dsCampoEstado.Locale = new System.Globalization.CultureInfo("en-US");
            this.depuracionProcesoDs1.DataSetName = "depuracionProcesoDs1";
            this.depuracionProcesoDs1.Locale = new System.Globalization.CultureInfo("en-US");
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsEmpleado)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.depuracionProcesoDs1)).EndInit();

        }
        #endregion
        /// <summary>
        /// Client scripts and attributes are set on every request, postbacks included, so lookup
        /// buttons, popups and keystroke filters keep working after a postback. Data loading and
        /// control setup run only on the first request. Any exception in the sequence stops the
        /// remaining steps and its message goes to lblMensajes.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Setting the HTML readonly attribute, not the TextBox ReadOnly property, matters
            // here. ASP.NET ignores posted values for ReadOnly text boxes, so the address the
            // popup writes into this box still posts back and reaches
            // txtDireccion_MRespaldo1_TextChanged.
            txtDireccion_MRespaldo1.Attributes.Add("readonly", "true");
            
            try
            {
                this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                this.Page.RegisterStartupScript("Confirmación", Scripts.ConfirmarMensaje());
                // The lookup scripts get the client IDs of the code box and the description box so
                // a picked profession or job position is written straight into the _M fields. This
                // must use ClientID because the control's naming container prefixes the server
                // IDs.
                btnCodProfesion.Attributes.Add("onclick", BuscarPPJs.BuscarProfesion_TPPIl("", txtCodProfesion_M.ClientID, txtProfesion_M.ClientID));
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa_M.ClientID, txtCargoEmpresa_M.ClientID));
                this.Page.RegisterStartupScript("", Scripts.ValidarCaracteresEspeciales());
                this.Page.RegisterStartupScript("Direccion", Scripts.VentanaPopUp());
                // The address popup page receives the client ID of the read-only backup box
                // through its objeto parameter. What the user enters lands there and is then
                // copied to txtDireccion_M on postback.
                btnDireccion.Attributes.Add("OnClick", Scripts.VentanaPopUpIl("IngresoDireccion.aspx?objeto=" + txtDireccion_MRespaldo1.ClientID, "Direccion"));
                // Key code 64 is '@'. Blocking it keeps the user from typing the separator,
                // because the address is split into a part before and a part after it. The full
                // address is rebuilt as txtEmail_M + lbEmail text + txtEmail2_M.
                txtEmail_M.Attributes.Add("onKeypress", "if (event.keyCode == 64 ) event.returnValue = false;");
                txtEmail2_M.Attributes.Add("onKeypress", "if (event.keyCode == 64 ) event.returnValue = false;");


                // Each name and document box checks its content for special characters on change
                // and reports in lblMensajes. This runs only in the browser; ValidarFormulario
                // repeats only the numeric check for the document.
                txtNombre1_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNombre1_M.ClientID, lblMensajes.ClientID));
                txtNombre2_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNombre2_M.ClientID, lblMensajes.ClientID));
                txtApellido1_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtApellido1_M.ClientID, lblMensajes.ClientID));
                txtApellido2_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtApellido2_M.ClientID, lblMensajes.ClientID));
                txtNumDocumento_M.Attributes.Add("OnChange", Scripts.ValidarCaracteresEspecialesIl(txtNumDocumento_M.ClientID, lblMensajes.ClientID));


                drDatos = (DataRow)Session["Datos"];
                if (!Page.IsPostBack)
                {
                 
                    // The date-pattern hints follow the server's current culture, so the labels
                    // match the format Validar.EsFecha and Fecha.ParseFecha will be given. For
                    // example, a d/M/yyyy culture shows "(D/M/YYYY)".
                    this.lbFechaNacimiento.Text = "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
                    this.lbFechaVinculacion.Text = "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper() + ")";
                  
                    // In mode "D" the key comes from the query string. A missing CodProceso,
                    // CodDependencia or CodEmpleado parameter makes ToString throw, and the outer
                    // catch shows the message.
                    if (Page.Request["Proceso"] == "D")
                    {
                        txtCODPROCESO.Text = Page.Request["CodProceso"].ToString();
                        hidCODDEPENDENCIA.Value = Page.Request["CodDependencia"].ToString();
                        txtCODEMPLEADO.Text = Page.Request["CodEmpleado"].ToString();
                      

                    }
                    // In mode "V" the key comes from the session row in the order process,
                    // dependency, employee. The user manual popup script is registered only in
                    // this mode.
                    if (Page.Request["Proceso"] == "V")
                    {
                        this.Page.RegisterStartupScript("Ayuda", Scripts.VentanaPopUp("Recursos/InstructivoValidaciondatosBasico.pdf", "Ayuda"));
                        txtCODPROCESO.Text = drDatos.ItemArray.GetValue(0).ToString();
                        hidCODDEPENDENCIA.Value = drDatos.ItemArray.GetValue(1).ToString();
                        txtCODEMPLEADO.Text = drDatos.ItemArray.GetValue(2).ToString();
                      
                    }
                    // ConsultarProceso logs and hides its own failures. If it returns no rows, the
                    // failure shows up on the next line as an index error, which the outer catch
                    // displays, and nothing after it runs.
                    ConsultarProceso(txtCODPROCESO.Text);
                    ddlESTADOPROCESO.SelectedValue = depuracionProcesoDs1.Tables[0].DefaultView[0]["ESTADO"].ToString();
                    ConsultarEmpleado();
                    try
                    {
                        // A missing row 0 or a null column makes this block throw. The catch then
                        // loads the employee through ConsultarEmpleadoNuevo and takes the flag
                        // from that result. In that fallback the labour city is not copied, so
                        // txtCiudadUbicacionLaboral stays empty.
                        hiINCONSISTENCIAREGISTRO.Value = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].INCONSISTENCIAREGISTRO.ToString();
                        txtCiudadUbicacionLaboral.Text = dsEmpleado.DEPURACIONEMPLEADO_TPP[0]["CODCIUDADUBICACIONLABORAL"].ToString();
                    }
                    catch
                    {
                        ConsultarEmpleadoNuevo();
                        hiINCONSISTENCIAREGISTRO.Value = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].INCONSISTENCIAREGISTRO.ToString();
                    }

                    
                    // The field-state catalogue is loaded before Page.DataBind, so the binding
                    // pass sees the freshly loaded data sets. The steps below read text box values
                    // only after that pass.
                    ConsultarCampoEstado();

                    //Data Bind
                    this.Page.DataBind();

                    #region Procesar Valores

                    //Procesar valores de Email
                    string strEmail1 = "";
                    string strEmail2 = "";
                    if (txtEmail_M.Text != "")
                    {
                        if (txtEmail_M.Text.IndexOf("@") >= 0)
                        {
                            strEmail1 = txtEmail_M.Text.Substring(0, txtEmail_M.Text.IndexOf("@"));
                            strEmail2 = txtEmail_M.Text.Substring(txtEmail_M.Text.IndexOf("@") + 1);
                        }
                        else
                            strEmail1 = txtEmail_M.Text;
                    }
                    txtEmail_M.Text = strEmail1;
                    txtEmail2_M.Text = strEmail2;
                   
                    // When the modified phone or mobile is blank but an original exists, the
                    // original is copied in. A field the user has not touched therefore equals its
                    // original, and ValidarCambios sees no change for it.
                    if (txtTelefono_O.Text != "" && txtTelefono_M.Text == "")
                        txtTelefono_M.Text = txtTelefono_O.Text;

                    if (txtMovil_O.Text != "" && txtMovil_M.Text == "")
                        txtMovil_M.Text = txtMovil_O.Text;

                  

                    //llenado de lista de nivel educativo
                    NivelEducacionLsSel obDatosNivelEducacion = new NivelEducacionLsSel(obMotor, false);
                    // Every list below follows the same pattern: load the lookup, bind it, then
                    // select the employee's stored code. If that code is null or not in the list,
                    // the catch adds an empty item (blank text for _O lists, "Seleccionar" for _M
                    // lists), selects it and logs the exception. The page still loads.
                    obDatosNivelEducacion.CargarDatos();
                    ddlCodNivelEducacion_O.DataSource = obDatosNivelEducacion.DataSource;
                    ddlCodNivelEducacion_O.DataTextField = obDatosNivelEducacion.DataTextField;
                    ddlCodNivelEducacion_O.DataValueField = obDatosNivelEducacion.DataValueField;
                    ddlCodNivelEducacion_O.DataBind();
                    try
                    {
                        ddlCodNivelEducacion_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELEDUCACION_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodNivelEducacion_O.Items.Add(new ListItem("", ""));
                        ddlCodNivelEducacion_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);

                    }

                    // _M lists use the DepPlanta loaders, and _O lists use the general ones, so
                    // the modified value is chosen from a list that may differ from the one the
                    // original code came from.
                    NivelEducacionDepPlantaLsSel obDatosNivelEducacionMaster = new NivelEducacionDepPlantaLsSel(obMotor, false);
                    obDatosNivelEducacionMaster.CargarDatos();
                    ddlCodNivelEducacion_M.DataSource = obDatosNivelEducacionMaster.DataSource;
                    ddlCodNivelEducacion_M.DataTextField = obDatosNivelEducacionMaster.DataTextField;
                    ddlCodNivelEducacion_M.DataValueField = obDatosNivelEducacionMaster.DataValueField;
                    ddlCodNivelEducacion_M.DataBind();
                    try
                    {
                        ddlCodNivelEducacion_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELEDUCACION_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodNivelEducacion_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodNivelEducacion_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de lista  tipo de vinculacion (Nivel de contratacion)
                    NivelContratacionLsSel obDatosTipoVinculacion = new NivelContratacionLsSel(obMotor, false,false);
                    obDatosTipoVinculacion.CargarDatos();
                    ddlCodNivelContratacion_O.DataSource = obDatosTipoVinculacion.DataSource;
                    ddlCodNivelContratacion_O.DataTextField = obDatosTipoVinculacion.DataTextField;
                    ddlCodNivelContratacion_O.DataValueField = obDatosTipoVinculacion.DataValueField;
                    ddlCodNivelContratacion_O.DataBind();
                    try
                    {
                        ddlCodNivelContratacion_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELCONTRATACION_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodNivelContratacion_O.Items.Add(new ListItem("", ""));
                        ddlCodNivelContratacion_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de lista  tipo de vinculacion (Nivel de contratacion Master)
                    NivelContratacionDepPlantaLsSel obDatosTipoVinculacionMaster = new NivelContratacionDepPlantaLsSel(obMotor, false);
                    obDatosTipoVinculacionMaster.CargarDatos();
                    ddlCodNivelContratacion_M.DataSource = obDatosTipoVinculacionMaster.DataSource;
                    ddlCodNivelContratacion_M.DataTextField = obDatosTipoVinculacionMaster.DataTextField;
                    ddlCodNivelContratacion_M.DataValueField = obDatosTipoVinculacionMaster.DataValueField;
                    ddlCodNivelContratacion_M.DataBind();
                    try
                    {
                        ddlCodNivelContratacion_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELCONTRATACION_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodNivelContratacion_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodNivelContratacion_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de listado de Grados
                    GradoVinculacionLsSel obDatosGrado = new GradoVinculacionLsSel(obMotor, false, "0");
                    obDatosGrado.CargarDatos();
                    ddlGrado_O.DataSource = obDatosGrado.DataSource;
                    ddlGrado_O.DataTextField = obDatosGrado.DataTextField;
                    ddlGrado_O.DataValueField = obDatosGrado.DataValueField;
                    ddlGrado_O.DataBind();
                    try
                    {
                        ddlGrado_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].GRADO_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlGrado_O.Items.Add(new ListItem("", ""));
                        ddlGrado_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    GradoVinculacionDepPlantaLsSel obDatosGradoMaster = new GradoVinculacionDepPlantaLsSel(obMotor, false);
                    obDatosGradoMaster.CargarDatos();
                    ddlGrado_M.DataSource = obDatosGradoMaster.DataSource;
                    ddlGrado_M.DataTextField = obDatosGradoMaster.DataTextField;
                    ddlGrado_M.DataValueField = obDatosGradoMaster.DataValueField;
                    ddlGrado_M.DataBind();
                    try
                    {
                        ddlGrado_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].GRADO_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlGrado_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlGrado_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de listado de situaciones laborales
                    SituacionLaboralLsSel obDatosSituacion = new SituacionLaboralLsSel(obMotor, false);
                    // The original situation list is limited by a SQL condition to a fixed set of
                    // codes. An employee whose stored code falls outside that set gets the empty
                    // fallback item.
                    obDatosSituacion.Condicion = " CODSITUACIONLABORAL IN (1,2,3,4,17,18,8,7,15) ";
                    obDatosSituacion.CargarDatos();
                    ddlCodSituacionLaboral_O.DataSource = obDatosSituacion.DataSource;
                    ddlCodSituacionLaboral_O.DataTextField = obDatosSituacion.DataTextField;
                    ddlCodSituacionLaboral_O.DataValueField = obDatosSituacion.DataValueField;
                    ddlCodSituacionLaboral_O.DataBind();
                    try
                    {
                        ddlCodSituacionLaboral_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODSITUACIONLABORAL_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodSituacionLaboral_O.Items.Add(new ListItem("", ""));
                        ddlCodSituacionLaboral_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }

                    // The modified situation list comes from the same loader class but with the
                    // extra argument "1" and no condition.
                    SituacionLaboralLsSel obDatosSituacionMaster = new SituacionLaboralLsSel(obMotor, false,"1");
                    obDatosSituacionMaster.CargarDatos();
                    ddlCodSituacionLaboral_M.DataSource = obDatosSituacionMaster.DataSource;
                    ddlCodSituacionLaboral_M.DataTextField = obDatosSituacionMaster.DataTextField;
                    ddlCodSituacionLaboral_M.DataValueField = obDatosSituacionMaster.DataValueField;
                    ddlCodSituacionLaboral_M.DataBind();
                    try
                    {
                        ddlCodSituacionLaboral_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODSITUACIONLABORAL_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodSituacionLaboral_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodSituacionLaboral_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de listado de nivel de enseñanza
                    NivelDictaLsSel obDatosNivelDicta = new NivelDictaLsSel(obMotor, false);
                    obDatosNivelDicta.CargarDatos();
                    ddlCodNivelDicta_O.DataSource = obDatosNivelDicta.DataSource;
                    ddlCodNivelDicta_O.DataTextField = obDatosNivelDicta.DataTextField;
                    ddlCodNivelDicta_O.DataValueField = obDatosNivelDicta.DataValueField;
                    ddlCodNivelDicta_O.DataBind();
                    try
                    {
                        ddlCodNivelDicta_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELDICTA_O.ToString();
                    }
                    catch (Exception ex) 
                    {
                        ddlCodNivelDicta_O.Items.Add(new ListItem("", ""));
                        ddlCodNivelDicta_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }

                    NivelDictaDepPlantaLsSel obDatosNivelDictaMaster = new NivelDictaDepPlantaLsSel(obMotor, false);
                    obDatosNivelDictaMaster.CargarDatos();
                    ddlCodNivelDicta_M.DataSource = obDatosNivelDictaMaster.DataSource;
                    ddlCodNivelDicta_M.DataTextField = obDatosNivelDictaMaster.DataTextField;
                    ddlCodNivelDicta_M.DataValueField = obDatosNivelDictaMaster.DataValueField;
                    ddlCodNivelDicta_M.DataBind();

                    // The item whose text is "ND" is removed after binding and before the stored
                    // value is selected. A stored code that pointed to it falls into the
                    // "Seleccionar" fallback.
                    ddlCodNivelDicta_M.Items.Remove(ddlCodNivelDicta_M.Items.FindByText("ND"));

                    try
                    {
                        ddlCodNivelDicta_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELDICTA_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodNivelDicta_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodNivelDicta_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de listado de area educativa
                    AreaEducativaLsSel obDatosAreaEducativa = new AreaEducativaLsSel(obMotor, false);
                    obDatosAreaEducativa.CargarDatos();
                    ddlCodAreaEducativa_O.DataSource = obDatosAreaEducativa.DataSource;
                    ddlCodAreaEducativa_O.DataTextField = obDatosAreaEducativa.DataTextField;
                    ddlCodAreaEducativa_O.DataValueField = obDatosAreaEducativa.DataValueField;
                    ddlCodAreaEducativa_O.DataBind();
                    try
                    {
                        ddlCodAreaEducativa_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVA_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodAreaEducativa_O.Items.Add(new ListItem("", ""));
                        ddlCodAreaEducativa_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }

                    // The modified area list reuses the data source already loaded for the
                    // original list without calling CargarDatos again, so both lists show the same
                    // entries.
                    ddlCodAreaEducativa_M.DataSource = obDatosAreaEducativa.DataSource;
                    ddlCodAreaEducativa_M.DataTextField = obDatosAreaEducativa.DataTextField;
                    ddlCodAreaEducativa_M.DataValueField = obDatosAreaEducativa.DataValueField;
                    ddlCodAreaEducativa_M.DataBind();
                    try
                    {
                        ddlCodAreaEducativa_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVA_M.ToString(); 
                    }
                    catch (Exception ex)
                    {
                        ddlCodAreaEducativa_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodAreaEducativa_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }


                    //llenado de listado de area educativa tecnica
                    AreaEducativaTecnicaLsSel obDatosAreaEducativaTecnica = new AreaEducativaTecnicaLsSel(obMotor, false);
                    obDatosAreaEducativaTecnica.CargarDatos();
                    ddlCodAreaEducativaTecnica_O.DataSource = obDatosAreaEducativaTecnica.DataSource;
                    ddlCodAreaEducativaTecnica_O.DataTextField = obDatosAreaEducativaTecnica.DataTextField;
                    ddlCodAreaEducativaTecnica_O.DataValueField = obDatosAreaEducativaTecnica.DataValueField;
                    ddlCodAreaEducativaTecnica_O.DataBind();
                    try
                    {
                        ddlCodAreaEducativaTecnica_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVATECNICA_O.ToString();
                    }
                    catch (Exception ex)
                    {
                        
                        ddlCodAreaEducativaTecnica_O.Items.Add(new ListItem("", ""));
                        ddlCodAreaEducativaTecnica_O.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }

                    // The technical-area loader is reloaded before binding the modified list,
                    // unlike the area list above.
                    obDatosAreaEducativaTecnica.CargarDatos();
                    ddlCodAreaEducativaTecnica_M.DataSource = obDatosAreaEducativaTecnica.DataSource;
                    ddlCodAreaEducativaTecnica_M.DataTextField = obDatosAreaEducativaTecnica.DataTextField;
                    ddlCodAreaEducativaTecnica_M.DataValueField = obDatosAreaEducativaTecnica.DataValueField;
                    ddlCodAreaEducativaTecnica_M.DataBind();
                    try
                    {
                        ddlCodAreaEducativaTecnica_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVATECNICA_M.ToString();
                    }
                    catch (Exception ex)
                    {
                        ddlCodAreaEducativaTecnica_M.Items.Add(new ListItem("Seleccionar", ""));
                        ddlCodAreaEducativaTecnica_M.SelectedValue = "";
                        UtilHG.EventoCatch(ex);
                    }

                    #region Estado Civil
                    // The civil-status loader is disposed at the end of the block. Both lists are
                    // bound inside it so they use its data before disposal.
                    using (EstadoCivilLsSel obDatosEstadoCivil = new EstadoCivilLsSel(obMotor, false))
                    {
                        obDatosEstadoCivil.CargarDatos();
                        ddlCodEstadoCivil_O.DataSource = obDatosEstadoCivil.DataSource;
                        ddlCodEstadoCivil_O.DataTextField = obDatosEstadoCivil.DataTextField;
                        ddlCodEstadoCivil_O.DataValueField = obDatosEstadoCivil.DataValueField;
                        ddlCodEstadoCivil_O.DataBind();
                        try
                        {
                            ddlCodEstadoCivil_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODESTADOCIVIL_O.ToString();
                        }
                        catch (Exception ex)
                        {
                            ddlCodEstadoCivil_O.Items.Add(new ListItem("", ""));
                            ddlCodEstadoCivil_O.SelectedValue = "";
                            UtilHG.EventoCatch(ex);
                        }

                        obDatosEstadoCivil.CargarDatos();
                        ddlCodEstadoCivil_M.DataSource = obDatosEstadoCivil.DataSource;
                        ddlCodEstadoCivil_M.DataTextField = obDatosEstadoCivil.DataTextField;
                        ddlCodEstadoCivil_M.DataValueField = obDatosEstadoCivil.DataValueField;
                        ddlCodEstadoCivil_M.DataBind();
                        try
                        {
                            ddlCodEstadoCivil_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODESTADOCIVIL_M.ToString();
                        }
                        catch (Exception ex)
                        {
                            ddlCodEstadoCivil_M.Items.Add(new ListItem("Seleccionar", ""));
                            ddlCodEstadoCivil_M.SelectedValue = "";
                            UtilHG.EventoCatch(ex);
                        }
                    }
                    #endregion
                    


                    #endregion

                    // The display name is built from the four original parts joined by single
                    // spaces. Empty parts keep their spaces, so "A", "", "C", "D" gives "A  C D".
                    txtNombreCompleto.Text = txtNombre1_O.Text + " " + txtNombre2_O.Text + " " + txtApellido1_O.Text + " " + txtApellido2_O.Text;

                    // Runs after binding and list filling because it reads the code boxes that
                    // binding filled and swaps codes for descriptions.
                    InterpretarCodigos();
                    
                    #region Mostrar Paneles de acuerdo a los campos del proceso
                    // Each panel is shown only when its process column holds exactly "S". Any
                    // other value, including null, hides it. ValidarFormulario reads the same
                    // flags to decide which checks apply.
                    DataRow dr = depuracionProcesoDs1.Tables[0].Rows[0];
                    paNombre1.Visible = dr["Nombre1"].ToString() == "S";
                    paNombre2.Visible = dr["Nombre2"].ToString() == "S";
                    paApellido1.Visible = dr["Apellido1"].ToString() == "S";
                    paApellido2.Visible = dr["Apellido2"].ToString() == "S";
                    paNumDocumento.Visible = dr["NumDocumento"].ToString() == "S";
                    paFechaNacimiento.Visible = dr["FechaNacimiento"].ToString() == "S";
                    paDireccion.Visible = dr["DireccionResidencia"].ToString() == "S";
                    paEmail.Visible = dr["Email"].ToString() == "S";
                    paCodNivelEducacion.Visible = dr["CodNivelEducacion"].ToString() == "S";
                    paCodProfesion.Visible = dr["CodProfesion"].ToString() == "S";
                    paFechaIngresoEmpresa.Visible = dr["FechaIngresoEmpresa"].ToString() == "S";
                    paCodNivelContratacion.Visible = dr["CodNivelContratacion"].ToString() == "S";
                    paCodCargoEmpresa.Visible = dr["CodCargoEmpresa"].ToString() == "S";
                    paGrado.Visible = dr["Grado"].ToString() == "S";
                    paCodSituacionLaboral.Visible = dr["CodSituacionLaboral"].ToString() == "S";
                    paCodNivelDicta.Visible = dr["CodNivelDicta"].ToString() == "S";
                    paCodAreaEducativa.Visible = dr["CodAreaEducativa"].ToString() == "S";
                    paCodAreaEducativaTecnica.Visible = dr["CodAreaEducativaTecnica"].ToString() == "S";
                    pnEstadoCivil.Visible = dr["CodEstadoCivil"].ToString() == "S";
                    paNombre1.Visible = dr["Nombre1"].ToString() == "S";
                    #endregion


                    // Runs last because it reads the selections made above: education level
                    // decides whether profession is editable, and the technical-area text decides
                    // whether the "other" description shows.
                    EstablecerEstadoControles();



                }

            }
            catch (Exception x)
            {
                UtilHG.EventoCatch(x);
                lblMensajes.Text = x.Message;
            }

        }

        #region SP

        /// <summary>
        /// Loads the employee row for the current key into dsEmpleado. Errors are logged and shown
        /// in lblMensajes instead of being thrown, so callers only notice failure when they read
        /// the data set.
        /// </summary>
        private void ConsultarEmpleado()
        {
            try
            {
                using (DepuracionPlantaBD obDatos = new DepuracionPlantaBD(obMotor))
                {
                    dsEmpleado = obDatos.ConsultarEmpleado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, txtCODEMPLEADO.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Alternative load used by Page_Load when the regular query yields no usable row 0. It
        /// uses the same key and error handling and also replaces dsEmpleado.
        /// </summary>
        private void ConsultarEmpleadoNuevo()
        {
            try
            {
                using (DepuracionPlantaBD obDatos = new DepuracionPlantaBD(obMotor))
                {
                    dsEmpleado = obDatos.ConsultarEmpleadoNuevo(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, txtCODEMPLEADO.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Replaces depuracionProcesoDs1 with the process row for the given code. Page_Load and
        /// ValidarFormulario both call it; failures are only logged and shown.
        /// </summary>
        private void ConsultarProceso(string sCodProceso)
        {
            try
            {
                using (DepuracionPlantaBD obDatos = new DepuracionPlantaBD(obMotor))
                {
                    depuracionProcesoDs1 = obDatos.ConsultarProceso(sCodProceso);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Loads the field-state catalogue into dsCampoEstado, with the same swallow-and-show error
        /// handling as the other queries.
        /// </summary>
        private void ConsultarCampoEstado()
        {
            try
            {
                using (DepuracionPlantaBD obDatos = new DepuracionPlantaBD(obMotor))
                {
                    dsCampoEstado = obDatos.CampoEstado();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;

            }

        }
        #endregion

        #region Llenado controles Formulario

        /// <summary>
        /// Throws on the first failed rule. The message of the ApplicationException (or Exception
        /// for malformed dates) is what btnAceptar_Click shows in lblMensajes. Only fields whose
        /// process column is "S" are checked, except phone and mobile. Some checks also depend on
        /// whether the control is enabled.
        /// </summary>
        public void ValidarFormulario()
        {
            #region procesar valores
            // The address is rebuilt the same way btnAceptar_Click will store it, so the check and
            // the saved value match.
            string strEmail = txtEmail_M.Text + lbEmail.Text + txtEmail2_M.Text;



            #endregion

            // The process row is reloaded because depuracionProcesoDs1 is not kept between
            // requests, and the required-field rules come from it.
            ConsultarProceso(txtCODPROCESO.Text);

            DataRow dr = depuracionProcesoDs1.Tables[0].Rows[0];


            if (dr["Nombre1"].ToString() == "S")
            {
                if (txtNombre1_M.Text == "")
                    throw new ApplicationException("El Primer Nombre es requerido");
            }

            if (dr["Apellido1"].ToString() == "S")
            {
                if (txtApellido1_M.Text == "")
                    throw new ApplicationException("El Primer Apellido es requerido");
            }
            if (dr["NumDocumento"].ToString() == "S")
            {
                if (txtNumDocumento_M.Text == "")
                    throw new ApplicationException("El Numero de Documento es requerido");

                if (!Validar.EsNumero(txtNumDocumento_M.Text))
                    throw new ApplicationException("El Campo Numero de Documento no Admite letras o signos");
            }

            if (dr["CodEstadoCivil"].ToString() == "S")
            {
                // The civil status check rejects only the list value "0". An empty selection from
                // the "Seleccionar" fallback passes this check.
                if (ddlCodEstadoCivil_M.SelectedValue == "0")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Estado Civil");
            }

            using (ClasesGeneralesBD obDatos = new ClasesGeneralesBD(obMotor))
            {
                if (dr["FechaNacimiento"].ToString() == "S")
                {

                    if (txtFechaNacimiento_M.Text == "" || !Validar.EsFecha(txtFechaNacimiento_M.Text))
                        throw new Exception("La fecha de nacimiento no es válida.");

                    // After the format check, the birth date is handed to
                    // ClasesGeneralesBD.ValidaFechaNacimiento.
                    obDatos.ValidaFechaNacimiento(txtFechaNacimiento_M.Text);

                }
                if (dr["DireccionResidencia"].ToString() == "S")
                {
                    // An address equal to "ND", in any letter case, counts as missing.
                    if (txtDireccion_M.Text == "" || txtDireccion_M.Text.ToUpper() == "ND")
                        throw new ApplicationException("La Direccion de residencia es requerida");
                }
                if (dr["Email"].ToString() == "S")
                {
                    if (!Validar.EsEmail(strEmail))
                        throw new ApplicationException("La Dirección Electrónica no es válida.");
                }
                #region
                // Phone and mobile must pass Validar.EsNumero whatever the process flags say, so a
                // visible non-numeric value blocks saving even when those panels are hidden.
                if (!Validar.EsNumero(txtTelefono_M.Text))
                    throw new ApplicationException("El Campo Telefono no es valido");


                if (!Validar.EsNumero(txtMovil_M.Text))
                    throw new ApplicationException("El Campo Movil no es valido");
                #endregion
                if (dr["CodNivelEducacion"].ToString() == "S") 
                {
                    if (ddlCodNivelEducacion_M.SelectedItem.Value == "")
                        throw new ApplicationException("Debe seleccionar una opcion en la lista Nivel Educativo");
                }

                // Profession is required only while its code box is enabled.
                // EstablecerEstadoControles and ddlCodNivelEducacion_M_SelectedIndexChanged
                // disable it for education codes below 5 and for 10 and 12.
                if (dr["CodProfesion"].ToString() == "S" && txtCodProfesion_M.Enabled)
                {
                    if (txtCodProfesion_M.Text == "" || !Validar.EsNumero(txtCodProfesion_M.Text))
                        throw new ApplicationException("Debe diligenciar el campo Profesion");
                }

                if (dr["FechaIngresoEmpresa"].ToString() == "S")
                {

                    // An empty entry date passes the format check and goes on to
                    // ValidaFechaVinculacion.
                    if (txtFechaIngresoEmpresa_M.Text != "" && !Validar.EsFecha(txtFechaIngresoEmpresa_M.Text))
                        throw new Exception("La fecha de vinculación no es válida.");

                    // When the entry date fails the database check, this block always throws; the
                    // comparisons below only pick the message. The lower bound is January 1 of the
                    // year that lies configuration entry 1037 years back (default 65). With the
                    // default, any date in the 65th year back is still on or after the bound.
                    if (!obDatos.ValidaFechaVinculacion(Fecha.ParseFecha(txtFechaIngresoEmpresa_M.Text)))
                    {
                        DateTime limite = DateTime.Now;
                        limite = limite.AddYears(-int.Parse(obMotor.LeerConfiguracion(1037, "65")));
                        DateTime limiteFecha = new DateTime(limite.Year, 1, 1);
                        // A negative Fecha.DateDiff result with "YYYY" from the bound to the entry
                        // date selects the first message. Otherwise a non-positive result from
                        // birth to entry selects the second. If neither applies, the generic
                        // minimum-age message is thrown.
                        if (Fecha.DateDiff("YYYY", limiteFecha, Fecha.ParseFecha(txtFechaIngresoEmpresa_M.Text)) < 0)
                            throw new ApplicationException("La Fecha de Ingreso es menor a la Fecha minima de ingreso a la Entidad");
                        else if (Fecha.DateDiff("YYYY", Fecha.ParseFecha(txtFechaNacimiento_M.Text), Fecha.ParseFecha(txtFechaIngresoEmpresa_M.Text)) <= 0)
                            throw new ApplicationException("La Fecha de Ingreso es menor o igual a la Fecha de Nacimiento");
                        throw new ApplicationException("La Fecha de Ingreso no corresponde con la edad minima de Ingreso a la Entidad");
                    }
                    if (dr["FechaNacimiento"].ToString() == "S")
                    {
                        DateTime fechaNacimiento = Fecha.ParseFecha(txtFechaNacimiento_M.Text);
                        // The minimum age comes from configuration entry 129 (default 18). With
                        // 18, an entry date earlier than the 18th birthday fails, while one on
                        // that birthday passes.
                        if (fechaNacimiento.AddYears(int.Parse(obMotor.LeerConfiguracion(129, "18"))) > Fecha.ParseFecha(txtFechaIngresoEmpresa_M.Text))
                            throw new ApplicationException("La diferencia entre La Fecha de Nacimiento y La Fecha de Ingreso es menor a la edad minima de ingreso: " + obMotor.LeerConfiguracion(129, "18").ToString() + " años.");
                    }

                    // Entry dates are compared with today's date, so an entry on today passes and
                    // tomorrow fails.
                    if (Fecha.ParseFecha(txtFechaIngresoEmpresa_M.Text) > DateTime.Today)
                        throw new ApplicationException("La Fecha de Ingreso debe ser menor a la fecha actual");
                }
            }


            if (dr["CodNivelContratacion"].ToString() == "S")
            {
                if (ddlCodNivelContratacion_M.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Tipo de Vinculación");
               
            }

            #region selects

            if (dr["Grado"].ToString() == "S")
            {
                if (ddlGrado_M.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Grado");
            }

            if (dr["CodSituacionLaboral"].ToString() == "S")
            {
                if (ddlCodSituacionLaboral_M.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Situación Administrativa");
            }
            // Teaching level and educational area are checked together and only while the level
            // list is enabled. EstablecerEstadoControles disables that list for the
            // "Administrativo" group in mode "V".
            if (dr["CodNivelDicta"].ToString() == "S" && ddlCodNivelDicta_M.Enabled)
            {
                if (ddlCodNivelDicta_M.SelectedValue == "")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Nivel de Enseñanza");
                if (ddlCodAreaEducativa_M.SelectedValue == "")
                    throw new ApplicationException("Debe seleccionar una opcion de la lista Area Educativa");
            }

            if (dr["CodAreaEducativaTecnica"].ToString() == "S" && (ddlCodAreaEducativaTecnica_M.Enabled))
            {
                if (ddlCodAreaEducativaTecnica_M.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una opcion en la lista Area Educ. Tecn.");
                 // If the entered job code does not pass ValidarCargosParaAreaEducativa with
                 // configuration entry 1097, one combination is refused: area equal to entry 1086
                 // together with technical area equal to entry 1087 (both default "1").
                 using (VinculacionDetPrc obDatos1 = new VinculacionDetPrc(obMotor))
                {
                    if (!obDatos1.ValidarCargosParaAreaEducativa(txtCodCargoEmpresa_M.Text,obMotor.LeerConfiguracion(1097, "")))
                        if (ddlCodAreaEducativa_M.SelectedItem.Value == obMotor.LeerConfiguracion(1086, "1") && ddlCodAreaEducativaTecnica_M.SelectedItem.Value == obMotor.LeerConfiguracion(1087, "1"))
                            throw new ApplicationException("Debe seleccionar una opcion diferente en el campo Area Educ. Tecn.");
            
                }
                // The free-text description is required only while it is visible, which happens
                // when the technical area text is "OTRAS" or a description was already stored.
                if (txtOtraAreaEduativaTecnica.Text == "" && txtOtraAreaEduativaTecnica.Visible)
                    throw new ApplicationException("El campo Descripción de Área Educativa Técnica  es obligatorio");
            }
           
            #endregion
         
        }
        /// <summary>
        /// The whole sequence sits in one try: validation failures and database errors stop it and
        /// put the message in lblMensajes. Data is written only in Modo "U" and when the dependency
        /// state is 1. Redirects follow the write in both modes.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                ValidarFormulario();

                try
                {
                    // A "V" visitor whose session employee state is 0 is sent to the settlement
                    // query screen without saving. The empty catch absorbs a missing or
                    // non-numeric session value. Response.Redirect(url) ends the request by
                    // raising ThreadAbortException, which the runtime re-raises after the catch,
                    // so the redirect is not cancelled.
                    if (int.Parse(Session["EstadoEmpleado"].ToString()) == 0 && Page.Request["Proceso"].ToString() == "V")
                    {
                        Response.Redirect("Default.aspx?IdControl=ConsultaLiquidacionFltUC");
                    }
                }
                catch { }
                // Validation runs a second time here, so the form is checked again before the
                // write block.
                ValidarFormulario();
                #region procesar valores


                object nombreAuxiliar;
                // The stored address combines both boxes with lbEmail's text between them.
                string strEmail = txtEmail_M.Text + lbEmail.Text + txtEmail2_M.Text;
                #endregion

                using (DepuracionPlantaBD obImplementar = new DepuracionPlantaBD(obMotor))
                {
                    if (Page.Request["Modo"] == "U")
                    {
                        if (obImplementar.ConsultarEstadoDependencia(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value) == 1)
                        {

                            #region Funcionalidad nueva

                            // The stored flag parsed here is replaced on both branches below. The
                            // parse still requires the hidden field to hold an integer.
                            int intInconsistenciaRegistro = int.Parse(hiINCONSISTENCIAREGISTRO.Value);
                            int intIndicadorObservacionRector = 0;

                            // A difference between any tracked _M field and its _O partner sets
                            // the inconsistency flag to 1. In mode "V" it also marks the rector
                            // observation as present. With no difference the flag is 0 and the
                            // rector observation text is cleared before saving.
                            if (ValidarCambios())
                            {
                                intInconsistenciaRegistro = 1;
                                if (Page.Request["Proceso"] == "V")
                                    intIndicadorObservacionRector = 1;
                            }
                            else { intInconsistenciaRegistro = 0; txtObservacionRector.Text = ""; }


                            // The employee header is written first, then one call per field. Each
                            // call passes the key, the original value, the modified value, the
                            // state selection and the observation. Every call parses
                            // txtCODEMPLEADO, so a non-numeric employee code stops the write at
                            // its first call.
                            obImplementar.ActualizarEmpleado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), intInconsistenciaRegistro, txtObservacionRector.Text, txtObservacionInconsistencias.Text, intIndicadorObservacionRector);

                            obImplementar.ActualizarNombre1(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNombre1_O.Text, txtNombre1_M.Text, ddlNombre1Estado.SelectedValue, txtNombre1Observaciones.Text);

                            obImplementar.ActualizarNombre2(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNombre2_O.Text, txtNombre2_M.Text, ddlNombre2Estado.SelectedValue, txtNombre2Observaciones.Text);

                            obImplementar.ActualizarApellido1(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtApellido1_O.Text, txtApellido1_M.Text, ddlApellido1Estado.SelectedValue, txtApellido1Observaciones.Text);

                            obImplementar.ActualizarApellido2(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtApellido2_O.Text, txtApellido2_M.Text, ddlApellido2Estado.SelectedValue, txtApellido2Observaciones.Text);

                            obImplementar.ActualizarNumDocumento(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNumDocumento_O.Text, txtNumDocumento_M.Text, ddlNumDocumentoEstado.SelectedValue, txtNumDocumentoObservaciones.Text);

                            obImplementar.ActualizarFechaNacimiento(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtFechaNacimiento_O.Text, txtFechaNacimiento_M.Text, ddlFechaNacimientoEstado.SelectedValue, txtFechaNacimientoObservaciones.Text);

                            obImplementar.ActualizarDireccion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtDireccion_O.Text, txtDireccion_M.Text, ddlDireccionEstado.SelectedValue, txtDireccionObservaciones.Text);

                            // Phone and mobile calls take the observation before the state, in the
                            // reverse of the other fields' order.
                            obImplementar.ActualizarTelefono(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtTelefono_O.Text, txtTelefono_M.Text, txtTelefono_OBS.Text, ddlTelefonoEstado.SelectedValue);

                            obImplementar.ActualizarMovil(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtMovil_O.Text, txtMovil_M.Text, txtMovil_OBS.Text, ddlMovilEstado.SelectedValue);

                            obImplementar.ActualizarEmail(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtEmail_O.Text, strEmail, ddlEmailEstado.SelectedValue, txtEmailObservaciones.Text);

                            obImplementar.ActualizarCodNivelEducacion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelEducacion_O.SelectedValue, ddlCodNivelEducacion_M.SelectedValue, ddlCodNivelEducacionEstado.SelectedValue, txtCNEO.Text);

                            obImplementar.ActualizarCodProfesion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtCodProfesion_O.Text, txtCodProfesion_M.Text, ddlCodProfesionEstado.SelectedValue, txtCodProfesionObservaciones.Text);

                            obImplementar.ActualizarFechaIngresoEmpresa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtFechaIngresoEmpresa_O.Text, txtFechaIngresoEmpresa_M.Text, ddlFechaIngresoEmpresaEstado.SelectedValue, txtFechaIngresoEmpresaObservaciones.Text);

                            obImplementar.ActualizarCodNivelContratacion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelContratacion_O.SelectedValue, ddlCodNivelContratacion_M.SelectedValue, ddlCodNivelContratacionEstado.SelectedValue, txtCodNivelContratacionObservaciones.Text);

                            obImplementar.ActualizarCodCargoEmpresa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtCodCargoEmpresa_O.Text, txtCodCargoEmpresa_M.Text, ddlCodCargoEmpresaEstado.SelectedValue, txtCodCargoEmpresaObservaciones.Text);

                            obImplementar.ActualizarGrado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlGrado_O.SelectedValue, ddlGrado_M.SelectedValue, ddlGradoEstado.SelectedValue, txtGradoObservaciones.Text);

                            obImplementar.ActualizarCodSituacionLaboral(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodSituacionLaboral_O.SelectedValue, ddlCodSituacionLaboral_M.SelectedValue, ddlCodSituacionLaboralEstado.SelectedValue, txtCodSituacionLaboralObservaciones.Text);

                            obImplementar.ActualizarCodNivelDicta(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelDicta_O.SelectedValue, ddlCodNivelDicta_M.SelectedValue, ddlCodNivelDictaEstado.SelectedValue, txtCodNivelDictaObservaciones.Text);

                            obImplementar.ActualizarCodAreaEducativa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodAreaEducativa_O.SelectedValue, ddlCodAreaEducativa_M.SelectedValue, ddlCodAreaEducativaEstado.SelectedValue, txtCodAreaEducativaObservaciones.Text);

                            // An empty description is sent as DBNull.Value rather than an empty
                            // string, so the database gets a null for it.
                            if (txtOtraAreaEduativaTecnica.Text == "")
                                nombreAuxiliar = DBNull.Value;
                            else
                                nombreAuxiliar = txtOtraAreaEduativaTecnica.Text;

                            obImplementar.ActualizarCodAreaEducativaTecnica(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodAreaEducativaTecnica_O.SelectedValue, ddlCodAreaEducativaTecnica_M.SelectedValue, ddlCodAreaEducativaTecnicaEstado.SelectedValue, txtCodAreaEducativaTecnicaObservaciones.Text, nombreAuxiliar);

                            obImplementar.ActualizarCodEstadoCivil(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodEstadoCivil_O.SelectedValue, ddlCodEstadoCivil_M.SelectedValue, ddlCodEstadoCivilEstado.SelectedValue, txtCodEstadoCivilObservaciones.Text);




                            #endregion

                        }

                    }
                }

                // Mode "D" returns to the inconsistency list through NavegarControl, passing the
                // current Modo.
                if (Page.Request["Proceso"] == "D")
                {
                   
                    Response.Redirect(NavegarControl.Ejecutar(this, "Inconsistencias Por Empleado", Page.Request["Modo"]));
                }
                else if (Page.Request["Proceso"] == "V")
                {

                   
                    try
                    {
                        // In mode "V", state 0 goes to the settlement query. Otherwise the user's
                        // employee is looked up again. If that employee is still in process with a
                        // state below 2, Session["ValidaInfo"] is set to 1 and the user goes to
                        // ValidacionInformacionUC in insert mode. Any failure on this path is
                        // absorbed, and the user stays on the page.
                        if (int.Parse(Session["EstadoEmpleado"].ToString()) == 0)
                        {
                            Response.Redirect("Default.aspx?IdControl=ConsultaLiquidacionFltUC");

                        }
                        else
                        {
                            using (DepuracionPlantaBD obDatos1 = new DepuracionPlantaBD(obMotor))
                            {
                                if (obDatos1.ValidarEmpleadoEnProceso(Session["Usuario"].ToString()))
                                {
                                    DataSet dsEmpleadoValida = obDatos1.ConsultarEmpleadoEnProceso(Session["Usuario"].ToString());
                                    // The state lookup uses the first row of the user's in-process
                                    // employee record, not the key shown in this form.
                                    if (obDatos1.ConsultarEstadoEmpleado(dsEmpleadoValida.Tables[0].Rows[0]["CODDEPURACIONPROCESO"].ToString(), dsEmpleadoValida.Tables[0].Rows[0]["CODDEPENDENCIA"].ToString(), dsEmpleadoValida.Tables[0].Rows[0]["CODEMPLEADO"].ToString(), "V") < 2)
                                    {

                                        Session["ValidaInfo"] = 1;
                                        Response.Redirect("Default.aspx?IdControl=ValidacionInformacionUC&Modo=I");
                                    }


                                }
                            }



                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception y)
            {
                UtilHG.EventoCatch(y);
                lblMensajes.Text = y.Message;
            }
        }

        #endregion

       
        #region comparar cambios
        /// <summary>
        /// Returns true when at least one tracked _M control differs from its _O partner. Only
        /// direct children of panels that are direct children of this control are inspected.
        /// Partners are found by replacing the last two characters of the ID with "_O":
        /// "txtNombre1_M" gives "txtNombre1_O". Every tracked pair must have its partner in this
        /// control's naming container.
        /// </summary>
        private bool ValidarCambios()
        {
            bool Valor = false;


            foreach (Control objControl in this.Controls)
            {
                if (objControl is Panel)
                {
                    foreach (Control objControl2 in objControl.Controls)
                    {
                        if (objControl2 is TextBox)
                        {
                            TextBox txtObjeto1; TextBox txtObjeto2;
                            string sIDControl = "", sIDManager = objControl2.ID.ToString();
                            sIDControl = objControl2.ID.Remove(objControl2.ID.Length - 2, 2) + "_O";
                            txtObjeto1 = (TextBox)objControl2;
                            txtObjeto2 = (TextBox)this.FindControl(sIDControl);

                            // Only the text boxes listed here are compared. Any other text box,
                            // such as the observation and _OBS boxes, hits default and is skipped.
                            // Comparison is exact and case-sensitive, so "ana" and "Ana" count as
                            // a change.
                            switch (sIDManager)
                            {
                                case "txtNombre1_M":
                                    break;
                                case "txtNombre2_M":
                                    break;
                                case "txtApellido1_M":
                                    break;
                                case "txtApellido2_M":
                                    break;
                                case "txtNumDocumento_M":
                                    break;
                                case "txtFechaNacimiento_M":
                                    break;
                                case "txtTelefono_M":
                                    break;
                                case "txtMovil_M":
                                    break;
                                case "txtDireccion_M":
                                    break;
                                case "txtEmail_M":
                                    {
                                        // The address is compared in its rebuilt form. Two empty
                                        // boxes count as "" instead of the separator alone, so an
                                        // empty original with no input is not a change. After the
                                        // comparison, continue skips the generic check below.
                                        string strEmailCompleto = (txtEmail_M.Text == "" && txtEmail2_M.Text == "") ? "" : txtEmail_M.Text + lbEmail.Text + txtEmail2_M.Text;
                                        if (!strEmailCompleto.Equals(txtEmail_O.Text))
                                            Valor = true;
                                        continue;
                                    }
                                case "txtCodProfesion_M":
                                    break;
                                case "txtFechaIngresoEmpresa_M":
                                    break;
                                case "txtCodCargoEmpresa_M":
                                    break;
                                default:
                                    continue;

                            }
                            if (!txtObjeto1.Text.Equals(txtObjeto2.Text))
                            {
                                Valor = true;
                            }



                        }
                        if (objControl2 is DropDownList)
                        {
                            DropDownList ddlObjeto1; DropDownList ddlObjeto2;
                            string sIDControl = "", sIDManager = objControl2.ID.ToString();
                            sIDControl = objControl2.ID.Remove(objControl2.ID.Length - 2, 2) + "_O";
                            ddlObjeto1 = (DropDownList)objControl2;
                            ddlObjeto2 = (DropDownList)this.FindControl(sIDControl);

                            // Lists are compared by selected value. Civil status is not listed, so
                            // changing it alone does not raise the inconsistency flag.
                            switch (sIDManager)
                            {
                                case "ddlCodNivelEducacion_M":
                                    break;
                                case "ddlCodNivelContratacion_M":
                                    break;
                                case "ddlGrado_M":
                                    break;
                                case "ddlCodSituacionLaboral_M":
                                    break;
                                case "ddlCodNivelDicta_M":
                                    break;
                                case "ddlCodAreaEducativa_M":
                                    break;
                                case "ddlCodAreaEducativaTecnica_M":
                                    break;
                                default:
                                    continue;

                            }
                            if (ddlObjeto1.SelectedValue != ddlObjeto2.SelectedValue)
                            {
                                Valor = true;
                            }
                        }

                    }
                }

            }

            return Valor;

        }
        #endregion

        #region interpretar codigos
        /// <summary>
        /// Replaces codes with descriptions through ClasesGeneralesBD. The labour city box holds a
        /// code before this call and a city name after it. Any failure, such as a non-numeric code
        /// in decimal.Parse or int.Parse, stops the remaining lookups and is shown in lblMensajes.
        /// </summary>
        private void InterpretarCodigos()
        {
            try
            {
                using (ClasesGeneralesBD objControlador = new ClasesGeneralesBD(obMotor))
                {
                    txtCodAlterno.Text = objControlador.ValidaCodigoAlternoDependencia(hidCODDEPENDENCIA.Value);
                    txtDependencia.Text = objControlador.ValidaDependencia(hidCODDEPENDENCIA.Value);
                    if (txtCiudadUbicacionLaboral.Text != "")
                        txtCiudadUbicacionLaboral.Text = objControlador.ValidaCiudad(decimal.Parse(txtCiudadUbicacionLaboral.Text));
                    if (txtCodProfesion_O.Text != "")
                    txtProfesion.Text = objControlador.ValidaProfesion(decimal.Parse(txtCodProfesion_O.Text));
                    // A modified profession code is looked up only when it is greater than 1. "1"
                    // or "0" clears the code box instead, so "25" shows its description and "1"
                    // leaves the field empty.
                    if (txtCodProfesion_M.Text != "" && int.Parse(txtCodProfesion_M.Text) > 1)
                        txtProfesion_M.Text = objControlador.ValidaProfesionDepPlanta(decimal.Parse(txtCodProfesion_M.Text));
                    else
                        txtCodProfesion_M.Text = "";
                    if (txtCodCargoEmpresa_O.Text != "")
                    txtCargoEmpresa.Text = objControlador.ValidaCargoEmpresa(txtCodCargoEmpresa_O.Text, 0);
                    if (txtCodCargoEmpresa_M.Text != "")
                        txtCargoEmpresa_M.Text = objControlador.ValidaCargoEmpresaDepPlanta(txtCodCargoEmpresa_M.Text);
                                       

                }
            }
            catch (Exception x)
            {
                UtilHG.EventoCatch(x);
                lblMensajes.Text = x.Message;
            }

        }
        #endregion
        #region Establecerestadocontroles
        /// <summary>
        /// Decides what is editable from the mode and two database states. In "V", editing opens
        /// only when the employee state is below 2 and the dependency state is 1. In "D", the
        /// dependency state of 1 alone opens it. Controls not enabled here keep whatever the markup
        /// gives them.
        /// </summary>
        private void EstablecerEstadoControles()
        {
            using (DepuracionPlantaBD obDatos = new DepuracionPlantaBD(obMotor))
            {
                if (Page.Request["Proceso"] == "V")
                {
                    if (obDatos.ConsultarEstadoEmpleado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, txtCODEMPLEADO.Text, "V") < 2)
                    {
                        if (obDatos.ConsultarEstadoDependencia(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value) == 1)
                        {
                            #region Mostrar Controles
                            txtNombre1_M.Enabled = true;
                            txtNombre2_M.Enabled = true;
                            txtApellido1_M.Enabled = true;
                            txtApellido2_M.Enabled = true;
                            txtNumDocumento_M.Enabled = true;
                            txtFechaNacimiento_M.Enabled = true;
                            txtEmail_M.Enabled = true;
                            txtEmail2_M.Enabled = true;
                            ddlCodNivelEducacion_M.Enabled = true;
                            txtCodProfesion_M.Enabled = true;
                            btnCodProfesion.Enabled = true;
                            txtFechaIngresoEmpresa_M.Enabled = true;
                            ddlCodNivelContratacion_M.Enabled = true;
                            txtCodCargoEmpresa_M.Enabled = true;
                            btnCodCargoEmpresa.Enabled = true;
                            ddlGrado_M.Enabled = true;
                            ddlCodSituacionLaboral_M.Enabled = true;
                            ddlCodEstadoCivil_M.Enabled = true;
                            // In "V", the address is changed only through the popup button.
                            // txtDireccion_M, phone and mobile are not enabled in this branch.
                            btnDireccion.Enabled = true;
                           
                            using (ValidacionHistoriaLaboralBD obDatos2 = new ValidacionHistoriaLaboralBD(obMotor))
                            {



                                // The user's group decides teaching fields. "Docente" enables
                                // teaching level, area and technical area and marks their labels
                                // with " *". "Administrativo" disables them and switches the
                                // labels to the optional style. Any other result leaves them as
                                // they were.
                                switch (obDatos2.ValidarEsquemaGrupo(Session["Usuario"].ToString()))
                                {
                                    case "Docente":
                                        ddlCodNivelDicta_M.Enabled = true;
                                        ddlCodAreaEducativa_M.Enabled = true;
                                        ddlCodAreaEducativaTecnica_M.Enabled = true;

                                        lbNivelDicta.Text += " *";
                                        lbCodAreaEducativa.Text += " *";
                                        lbCodAreaEducativaTecnica.Text += " *";
                                        break;
                                    case "Administrativo":
                                        ddlCodNivelDicta_M.Enabled = false;
                                        ddlCodAreaEducativa_M.Enabled = false;
                                        ddlCodAreaEducativaTecnica_M.Enabled = false;
                                        lbNivelDicta.CssClass = "FormaEtiquetaOpcional";
                                        lbCodAreaEducativa.CssClass = "FormaEtiquetaOpcional";
                                        lbCodAreaEducativaTecnica.CssClass = "FormaEtiquetaOpcional";
                                        break;
                                }
                            }

                            try
                            {
                                // Education codes below 5, and codes 10 and 12, lock the
                                // profession search. For example, 4 locks it and 7 unlocks it. An
                                // empty selection makes decimal.Parse throw, and the empty catch
                                // leaves the profession controls as they are.
                                decimal value = decimal.Parse(ddlCodNivelEducacion_M.SelectedValue);
                                if (value < 5 || value == 10 || value == 12)
                                {
                                    txtCodProfesion_M.Enabled = false;
                                    btnCodProfesion.Enabled = false;
                                }
                                else
                                {
                                    txtCodProfesion_M.Enabled = true;
                                    btnCodProfesion.Enabled = true;
                                }
                            }
                            catch
                            {
                            }



                            #endregion
                            #region Ocultar Controles Estado

                            txtObservacionRector.Enabled = true;
                            
                            // The description box shows when the technical area text is "OTRAS" or
                            // a description is already stored. A "NO APLICA" selection locks the
                            // technical list even for a "Docente" user.
                            if (ddlCodAreaEducativaTecnica_M.SelectedItem.Text.ToUpper() == "OTRAS")
                            {
                                lblDescripcionOtraAreaEducativaTec.Visible = true;
                                txtOtraAreaEduativaTecnica.Visible = true;
                            }
                            if (txtOtraAreaEduativaTecnica.Text != "")
                            {
                                lblDescripcionOtraAreaEducativaTec.Visible = true;
                                txtOtraAreaEduativaTecnica.Visible = true;

                            }
                            if (ddlCodAreaEducativaTecnica_M.SelectedItem.Text.ToUpper() == "NO APLICA")
                                ddlCodAreaEducativaTecnica_M.Enabled = false;

                            #region ocultar
                            // In "V" the person under review sees only the modified values. Every
                            // state list, observation box and entity observation is hidden, while
                            // the rector observation stays enabled.
                            lbEstadoObservacionesSecretaria.Visible = false;
                            ddlNombre1Estado.Visible = false;
                            txtNombre1Observaciones.Visible = false;
                            ddlNombre2Estado.Visible = false;
                            txtNombre2Observaciones.Visible = false;
                            ddlApellido1Estado.Visible = false;
                            txtApellido1Observaciones.Visible = false;
                            ddlApellido2Estado.Visible = false;
                            txtApellido2Observaciones.Visible = false;
                            ddlNumDocumentoEstado.Visible = false;
                            ddlFechaNacimientoEstado.Visible = false;
                            ddlDireccionEstado.Visible = false;
                            ddlEmailEstado.Visible = false;
                            ddlCodNivelEducacionEstado.Visible = false;
                            ddlCodProfesionEstado.Visible = false;
                            ddlFechaIngresoEmpresaEstado.Visible = false;
                            ddlCodNivelContratacionEstado.Visible = false;
                            ddlCodCargoEmpresaEstado.Visible = false;
                            ddlGradoEstado.Visible = false;
                            ddlCodSituacionLaboralEstado.Visible = false;
                            ddlCodNivelDictaEstado.Visible = false;
                            ddlCodAreaEducativaEstado.Visible = false;
                            ddlCodAreaEducativaTecnicaEstado.Visible = false;
                            ddlCodEstadoCivilEstado.Visible = false;
                            ddlTelefonoEstado.Visible = false;
                            ddlMovilEstado.Visible = false;

                            txtNumDocumentoObservaciones.Visible = false;
                            txtFechaNacimientoObservaciones.Visible = false;
                            txtDireccionObservaciones.Visible = false;
                            txtEmailObservaciones.Visible = false;
                            txtCNEO.Visible = false;
                            txtCodProfesionObservaciones.Visible = false;
                            txtFechaIngresoEmpresaObservaciones.Visible = false;
                            txtCodNivelContratacionObservaciones.Visible = false;
                            txtCodCargoEmpresaObservaciones.Visible = false;
                            txtGradoObservaciones.Visible = false;
                            txtCodSituacionLaboralObservaciones.Visible = false;
                            txtCodNivelDictaObservaciones.Visible = false;
                            txtCodAreaEducativaObservaciones.Visible = false;
                            txtCodAreaEducativaTecnicaObservaciones.Visible = false;
                            lbObservacionesEntidad.Visible = false;
                            txtObservacionInconsistencias.Visible = false;
                            txtCodEstadoCivilObservaciones.Visible = false;
                            txtMovil_OBS.Visible = false;
                            txtTelefono_OBS.Visible = false;
                            #endregion
                            #endregion
                        }



                    }
                    else
                    {
                        // A locked "V" record shows a stored description read-only, and the rest
                        // of the form stays as the markup defines it.
                        if (txtOtraAreaEduativaTecnica.Text != "") {
                            lblDescripcionOtraAreaEducativaTec.Visible = true;
                            txtOtraAreaEduativaTecnica.Visible = true;
                            txtOtraAreaEduativaTecnica.Enabled = false;
                        }
                    }
                }
                else
                {
                    // In "D", opening the record enables the fields listed here. Teaching controls
                    // are enabled without checking the user's group.
                    if (obDatos.ConsultarEstadoDependencia(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value) == 1)
                    {
                        #region mostrar
                        txtNombre1_M.Enabled = true;
                        txtNombre2_M.Enabled = true;
                        txtApellido1_M.Enabled = true;
                        txtApellido2_M.Enabled = true;
                        txtNumDocumento_M.Enabled = true;
                        txtFechaNacimiento_M.Enabled = true;
                        txtDireccion_M.Enabled = true;
                        txtMovil_M.Enabled = true;
                        txtTelefono_M.Enabled = true;
                        txtEmail_M.Enabled = true;
                        txtEmail2_M.Enabled = true;
                        ddlCodNivelEducacion_M.Enabled = true;

                        try
                        {
                            decimal value = decimal.Parse(ddlCodNivelEducacion_M.SelectedValue);
                            if (value < 5 || value == 10 || value == 12)
                            {
                                txtCodProfesion_M.Enabled = false;
                                btnCodProfesion.Enabled = false;
                            }
                            else
                            {
                                txtCodProfesion_M.Enabled = true;
                                btnCodProfesion.Enabled = true;
                            }
                        }
                        catch
                        {
                        }

                        txtFechaIngresoEmpresa_M.Enabled = true;
                        ddlCodNivelContratacion_M.Enabled = true;
                        txtCodCargoEmpresa_M.Enabled = true;
                        btnCodCargoEmpresa.Enabled = true;
                        ddlGrado_M.Enabled = true;
                        ddlCodSituacionLaboral_M.Enabled = true;
                        ddlCodNivelDicta_M.Enabled = true;
                        ddlCodAreaEducativa_M.Enabled = true;

                        // The technical area is editable only when the educational area is "NO
                        // APLICA". Otherwise it is locked and forced to its "NO APLICA" item; with
                        // several such items, the last one wins.
                        if (ddlCodAreaEducativa_M.SelectedItem.Text.ToUpper() == "NO APLICA")
                            ddlCodAreaEducativaTecnica_M.Enabled = true;
                        else
                        {
                            ddlCodAreaEducativaTecnica_M.Enabled = false;
                            foreach (ListItem item in ddlCodAreaEducativaTecnica_M.Items)
                            {
                                if (item.Text.ToUpper() == "NO APLICA")
                                    ddlCodAreaEducativaTecnica_M.SelectedValue = item.Value;
                            }
                        }
                        ddlCodEstadoCivil_M.Enabled = true;

                        if (txtOtraAreaEduativaTecnica.Text != "")
                        {
                            lblDescripcionOtraAreaEducativaTec.Visible = true;
                            txtOtraAreaEduativaTecnica.Visible = true;
                            txtOtraAreaEduativaTecnica.Enabled = true;

                        }
                        txtObservacionRector.Enabled = true;
                        btnDireccion.Enabled = true;
                        #endregion
                    }
                }
            }

        }
        #endregion

        #region eventos
        /// <summary>
        /// Refreshes the job position description from the DepPlanta lookup each time the code
        /// changes. An empty or unknown code gives whatever ValidaCargoEmpresaDepPlanta returns.
        /// </summary>
        private void txtCodCargoEmpresa_M_TextChanged(object sender, System.EventArgs e)
        {
            using (ClasesGeneralesBD obDatos = new ClasesGeneralesBD(obMotor))
            {
                txtCargoEmpresa_M.Text = obDatos.ValidaCargoEmpresaDepPlanta(txtCodCargoEmpresa_M.Text);
            }
        }

        /// <summary>
        /// A non-numeric or empty code clears the description and shows a format message instead of
        /// querying.
        /// </summary>
        private void txtCodProfesion_M_TextChanged(object sender, System.EventArgs e)
        {
            using (ClasesGeneralesBD obDatos = new ClasesGeneralesBD(obMotor))
            {
                if (txtCodProfesion_M.Text != "" && Validar.EsNumero(txtCodProfesion_M.Text))
                    txtProfesion_M.Text = obDatos.ValidaProfesionDepPlanta(decimal.Parse(txtCodProfesion_M.Text));
                else
                {
                    lblMensajes.Text = "El Campo Código de Profesión no tiene el formato correcto";
                    txtProfesion_M.Text = "";
                }
            }
        }



        /// <summary>
        /// Same linkage as in EstablecerEstadoControles for mode "D". Choosing any area other than
        /// "NO APLICA" also hides the "other" description controls; the description text is kept.
        /// </summary>
        private void ddlCodAreaEducativa_M_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ddlCodAreaEducativa_M.SelectedItem.Text.ToUpper() == "NO APLICA")
                ddlCodAreaEducativaTecnica_M.Enabled = true;
            else
            {
                ddlCodAreaEducativaTecnica_M.Enabled = false;
                foreach (ListItem item in ddlCodAreaEducativaTecnica_M.Items)
                {
                    if (item.Text.ToUpper() == "NO APLICA")
                        ddlCodAreaEducativaTecnica_M.SelectedValue = item.Value;
                }
                lblDescripcionOtraAreaEducativaTec.Visible = false;
                txtOtraAreaEduativaTecnica.Visible = false;
            }

         
        }

        /// <summary>
        /// The empty "Seleccionar" value returns early, so the parse below only sees list values.
        /// Locking codes clear both profession boxes before disabling them. That keeps a cleared
        /// profession from being saved and skips the profession requirement in ValidarFormulario.
        /// </summary>
        private void ddlCodNivelEducacion_M_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodNivelEducacion_M.SelectedValue == "")
                return;
            decimal value = decimal.Parse(ddlCodNivelEducacion_M.SelectedValue);
            if (value < 5 || value == 10 || value == 12)
            {
                txtCodProfesion_M.Text = "";
                txtProfesion_M.Text = "";
                using (ClasesGeneralesBD obDatos = new ClasesGeneralesBD(obMotor))
                {
                    if (txtCodProfesion_M.Text != "")
                    {
                      
                            txtProfesion_M.Text = obDatos.ValidaProfesionDepPlanta(decimal.Parse(txtCodProfesion_M.Text));
                      
                    }
                }
                txtCodProfesion_M.Enabled = false;
                btnCodProfesion.Enabled = false;
            }
            else
            {

                txtCodProfesion_M.Enabled = true;
                btnCodProfesion.Enabled = true;
            }
        }
		
         /// <summary>
         /// The description controls are hidden first and shown again only for "OTRAS", so moving
         /// away from "OTRAS" hides them.
         /// </summary>
         private void ddlCodAreaEducativaTecnica_M_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblDescripcionOtraAreaEducativaTec.Visible = false;
            txtOtraAreaEduativaTecnica.Visible = false;
            if (ddlCodAreaEducativaTecnica_M.SelectedItem.Text.ToUpper() == "OTRAS")
            {
                lblDescripcionOtraAreaEducativaTec.Visible = true;
                txtOtraAreaEduativaTecnica.Visible = true;
            }
           
        
        }

        /// <summary>
        /// Turns the description to upper case.
        /// </summary>
        private void txtOtraAreaEduativaTecnica_TextChanged(object sender, EventArgs e)
        {
            txtOtraAreaEduativaTecnica.Text = txtOtraAreaEduativaTecnica.Text.ToUpper();
           
        }
        #endregion

        /// <summary>
        /// The popup writes into the read-only backup box. On postback this copies that value into
        /// txtDireccion_M, which ValidarFormulario checks and btnAceptar_Click saves.
        /// </summary>
        private void txtDireccion_MRespaldo1_TextChanged(object sender, EventArgs e)
        {
            txtDireccion_M.Text = txtDireccion_MRespaldo1.Text;
        }
    }
}
