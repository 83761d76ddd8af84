/*
 * Shows one employee's record in a depuration process as paired _O and _M values, each with a
 * state dropdown and an observations box, and writes the reviewer's choices back through
 * DepuracionPlantaBD. On the first request, Page_Load reads the process, dependency and employee
 * codes from the query string and loads the process row, the employee row and the field-state list
 * into the control's datasets. It then binds the page, fills each catalogue dropdown pair, shows
 * the panels the process row flags and lets EstablecerEstadoControles lock fields. On postback,
 * after the anti-forgery check, btnAceptar_Click validates two dates, decides from the process
 * type and mode whether writing is allowed, saves the employee row and one record per field pair,
 * then redirects. All database access uses obMotor, which is built from the session certificate
 * during Init.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.PP.Web
{
	///<summary>
	///		Clase DepuracionPlantaInconsistenciasPorEmpleadoUC.
	///</summary>
    public class DepuracionPlantaInconsistenciasPorEmpleadoUC : UserControl
    {
        #region Controles

		/// <summary>
		/// Typed dataset whose first DEPURACIONEMPLEADO_TPP row supplies INCONSISTENCIAREGISTRO and
		/// the selected value of every catalogue dropdown pair. ConsultarEmpleado or
		/// ConsultarEmpleadoNuevo replace the empty instance created in InitializeComponent. If
		/// both queries fail, it stays empty and indexing row 0 throws. It is only filled on the
		/// first request, so it is empty during postbacks.
		/// </summary>
		protected DepuracionEmpleadoDs dsEmpleado;
        /// <summary>
        /// Filled by ConsultarCampoEstado before Page.DataBind; this class reads it nowhere else.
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
        protected TextBox txtNombreCompleto;
        protected TextBox txtCODEMPLEADO;
        protected TextBox txtObservacionRector;
        protected DropDownList ddlNombre1Estado;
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
        protected TextBox txtCodProfesion;
        protected TextBox txtProfesion_M;
        protected TextBox txtProfesion;
        protected TextBox txtCodProfesionObservaciones;
        protected TextBox txtCodCargoEmpresa_M;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa_M;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodCargoEmpresaObservaciones;
        protected TextBox txtCodNivelContratacionObservaciones;
        protected TextBox txtCodSituacionLaboralObservaciones;
        protected TextBox txtCodAreaEducativaObservaciones;
        protected DropDownList ddlCodNivelEducacion;
        protected DropDownList ddlNivelEducacion_M;
        protected DropDownList ddlNivelEducacion;
        protected TextBox txtCodNivelDictaObservaciones;
        protected TextBox txtCodAreaEducativaTecnicaObservaciones;
        protected TextBox txtObservacionInconsistencias;
        protected Label lblMensajes;
        /// <summary>
        /// Holds the CodDependencia query value from the first request. As a form field it returns
        /// with the postback, where btnAceptar_Click and every DepuracionPlantaBD call read the
        /// dependency code from it rather than from the query string.
        /// </summary>
        protected HtmlInputHidden hidCODDEPENDENCIA;
        protected TextBox txtNombre2Observaciones;
        protected Button btnAceptar;
        protected TextBox txtCODPROCESO;
        protected DropDownList ddlESTADOPROCESO;
        /// <summary>
        /// Carries the employee row's INCONSISTENCIAREGISTRO as text into the postback.
        /// btnAceptar_Click converts it with int.Parse, so text that is not an integer makes the
        /// save fail with a message before anything is written.
        /// </summary>
        protected HtmlInputHidden hiINCONSISTENCIAREGISTRO;
        /// <summary>
        /// Untyped DataSet with the process row. Page_Load reads ESTADO from the first row of its
        /// first table, plus one flag column per field that decides which panels are shown. Like
        /// dsEmpleado, it is reloaded only on the first request.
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
        protected TextBox txtDireccion_M;
        protected TextBox txtDireccionObservaciones;
        protected TextBox txtTelefono_O;
        protected TextBox txtTelefono_M;
        protected TextBox txtTelefono_OBS;
        protected DropDownList ddlTelefonoEstado;
        protected TextBox txtMovil_O;
        protected TextBox txtMovil_M;
        protected TextBox txtMovil_OBS;
        protected DropDownList ddlMovilEstado;
        protected TextBox txtEmail_O;
        protected TextBox txtEmail_M;
        protected TextBox txtEmailObservaciones;
        protected DropDownList ddlCodNivelEducacionEstado;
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
        protected DropDownList ddlEmailEstado;
        protected DropDownList ddlCodNivelContratacionEstado;
        protected DropDownList ddlCodCargoEmpresaEstado;
        protected DropDownList ddlCodNivelContratacion_O;
        protected DropDownList ddlCodSituacionLaboralEstado;
        protected DropDownList ddlCodSituacionLaboral_O;
        protected DropDownList ddlCodSituacionLaboral_M;
        protected TextBox txtCodProfesion_O;
        protected DropDownList ddlCodNivelContratacion_M;
        protected TextBox txtCodCargoEmpresa_O;
        protected TextBox txtNumDocumento_O;
        protected TextBox txtCodNivelEducacionObservaciones;
        protected Panel pnEstadoCivil;
        protected DropDownList ddlCodEstadoCivilEstado;
        protected TextBox txtCodEstadoCivilObservaciones;
        protected DropDownList ddlCodEstadoCivil_O;
        protected DropDownList ddlCodEstadoCivil_M;
        protected Label lbObservacionesInformador;
        protected TextBox TextBox1;
        #endregion
        /// <summary>
        /// Created in OnInit from the session's Certificado entry and passed to every BD helper,
        /// catalogue loader and error formatter in this class. All of these run from Load or Click,
        /// which come after Init, so it is assigned before any use.
        /// </summary>
        private Motor obMotor;

        #region Eventos

        /// <summary>
        /// Calls InitializeComponent before base.OnInit, so the datasets exist and the Load and
        /// Click handlers are attached during Init, before either event is raised. obMotor is then
        /// built from the session certificate. The direct cast throws here if the Certificado entry
        /// holds an object of another type.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
            this.obMotor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Creates the three datasets with an en-US locale and attaches btnAceptar_Click and
        /// Page_Load. The BeginInit/EndInit pairs bracket the property settings of each dataset.
        /// These empty instances are what the fields hold until the Consultar methods replace them.
        /// If a query fails, the empty instance remains and later indexing of its tables or rows
        /// throws.
        /// </summary>
        private void InitializeComponent()
        {
			this.dsEmpleado = new DepuracionEmpleadoDs();
            this.dsCampoEstado = new DepuracionCampoEstadoDs();
			depuracionProcesoDs1 = new DataSet();
			((System.ComponentModel.ISupportInitialize)(this.dsEmpleado)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.depuracionProcesoDs1)).BeginInit();
            this.btnAceptar.Click += new EventHandler(btnAceptar_Click);
			// 
			// dsEmpleado
			// 
			this.dsEmpleado.DataSetName = "dsEmpleado";
			this.dsEmpleado.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// dsCampoEstado
			// 
            this.dsCampoEstado.DataSetName = "dsCampoEstado";
            this.dsCampoEstado.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// depuracionProcesoDs1
			// 
			this.depuracionProcesoDs1.DataSetName = "depuracionProcesoDs1";
			this.depuracionProcesoDs1.Locale = new System.Globalization.CultureInfo("en-US");
			//
            this.Load += new EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsEmpleado)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsCampoEstado)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.depuracionProcesoDs1)).EndInit();
        }

		/// <summary>
		/// On every request, registers the search script and wires the two lookup buttons. On the
		/// first request only, it loads the process and employee, binds the page, fills the
		/// catalogue dropdowns, builds the full name, resolves the profession and position names,
		/// shows the flagged panels and locks controls. An exception in that sequence skips the
		/// remaining steps and is reported in lblMensajes, so the page can render partly filled.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Only postbacks are checked: the anti-forgery cookie must match the token
                    // posted with the form. The first GET, which renders the form and its token,
                    // is not validated.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception rethrown, so the request ends with the
                // error and none of the setup or the click handler runs. This differs from the try
                // below, whose errors are shown while the page still renders.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            try
            {
                // Runs on every request, postbacks included, so a page re-rendered after a failed
                // save still has the search script and button handlers.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                // The onclick scripts are built from the ClientIDs of the _M code and name text
                // boxes. Renaming or moving those controls changes the IDs the scripts receive.
                btnCodProfesion.Attributes.Add("onclick", BuscarPPJs.BuscarProfesion_TPPIl("", txtCodProfesion_M.ClientID, txtProfesion_M.ClientID));
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresa_TPPIl("", txtCodCargoEmpresa_M.ClientID, txtCargoEmpresa_M.ClientID));

                // Everything inside this block runs only on the first request. On postbacks the
                // controls keep their posted and view-state values, and the datasets are not
                // reloaded. btnAceptar_Click therefore works only from what the controls hold.
                if (!Page.IsPostBack)
				{
                    //depuracion
                    this.txtCODPROCESO.Text = this.Page.Request["CodProceso"];
                    // The codes come straight from the query string. A missing parameter stores
                    // null, which these controls read back as an empty string. Every later query
                    // in this class uses these controls, not the query string.
                    this.hidCODDEPENDENCIA.Value = this.Page.Request["CodDependencia"];
                    this.txtCODEMPLEADO.Text = this.Page.Request["CodEmpleado"];
                    // ConsultarProceso reports its own errors in lblMensajes and does not rethrow.
                    // If it fails, depuracionProcesoDs1 stays the empty DataSet from
                    // InitializeComponent, so Tables[0] throws on the next line. The outer catch
                    // then replaces the message and skips the rest of the first-load setup.
                    ConsultarProceso(txtCODPROCESO.Text);
                    // Selects the process state from the ESTADO column of the first row. If that
                    // value is not among the dropdown's items, setting SelectedValue throws and
                    // the outer catch ends the first-load setup here.
                    ddlESTADOPROCESO.SelectedValue = depuracionProcesoDs1.Tables[0].DefaultView[0]["ESTADO"].ToString();
                    ConsultarEmpleado();
                    //inconsistencia  registro
                    try
                    {
                        // Reading row 0 throws when the employee query returned no row, or when
                        // the typed column holds a null. The catch then loads the employee through
                        // ConsultarEmpleadoNuevo, which replaces dsEmpleado, and reads the same
                        // column again. If that second read also fails, the exception reaches the
                        // outer catch.
                        hiINCONSISTENCIAREGISTRO.Value = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].INCONSISTENCIAREGISTRO.ToString();
                    }
                    catch
                    {
                        ConsultarEmpleadoNuevo();
                        hiINCONSISTENCIAREGISTRO.Value = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].INCONSISTENCIAREGISTRO.ToString();
                    }
                    // Loaded after the employee and before Page.DataBind, so the bind below sees
                    // both datasets filled.
                    this.ConsultarCampoEstado();

                    // Binds the whole page once the datasets are loaded. The _O and _M text boxes
                    // read later in this method are assigned nowhere in this class before this
                    // call. The catalogue dropdowns are bound one by one after it, and each gets
                    // its selection only after its own DataBind.
                    this.Page.DataBind();

                    //Carga de los valores de los estados
                    #region CodNivelEducacion
                    NivelEducacionLsSel obNivelEducacion = new NivelEducacionLsSel(this.obMotor, false);
                    // Each catalogue block follows the same steps: load the list, bind it, then
                    // select the employee's stored code. Setting SelectedValue throws when the
                    // code is not in the list, and the typed row throws when the column is null.
                    // Either way the catch appends an empty item, selects it and logs through
                    // UtilHG.EventoCatch, so one bad code blanks only that dropdown. Example: a
                    // stored code missing from the catalogue yields a list ending in an empty
                    // entry, which is selected. On save, that empty string is what gets sent.
                    obNivelEducacion.CargarDatos();
                    ddlCodNivelEducacion_O.DataSource = obNivelEducacion.DataSource;
                    ddlCodNivelEducacion_O.DataTextField = obNivelEducacion.DataTextField;
                    ddlCodNivelEducacion_O.DataValueField = obNivelEducacion.DataValueField;
                    ddlCodNivelEducacion_O.DataBind();
                    try { ddlCodNivelEducacion_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELEDUCACION_O.ToString(); }
                    catch (Exception ex) { ddlCodNivelEducacion_O.Items.Add(""); ddlCodNivelEducacion_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    // The _M education dropdown is filled from a different catalogue class than
                    // _O, so the two lists can hold different items. EstablecerEstadoControles
                    // compares only their SelectedValue strings, never their texts.
                    NivelEducacionDepPlantaLsSel objNivelEducacionDepPlanta = new NivelEducacionDepPlantaLsSel(this.obMotor, false);
                    objNivelEducacionDepPlanta.CargarDatos();
                    ddlCodNivelEducacion_M.DataSource = objNivelEducacionDepPlanta.DataSource;
                    ddlCodNivelEducacion_M.DataTextField = objNivelEducacionDepPlanta.DataTextField;
                    ddlCodNivelEducacion_M.DataValueField = objNivelEducacionDepPlanta.DataValueField;
                    ddlCodNivelEducacion_M.DataBind();
                    try { ddlCodNivelEducacion_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELEDUCACION_M.ToString(); }
                    catch (Exception ex) { ddlCodNivelEducacion_M.Items.Add(""); ddlCodNivelEducacion_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region CodNivelContratacion
                    // One loaded catalogue object feeds both dropdowns of this pair, so _O and _M
                    // list the same items. The grade, labour situation, teaching level and both
                    // educational-area pairs below follow the same pattern.
                    NivelContratacionLsSel obNivelContratacion = new NivelContratacionLsSel(this.obMotor, false, false);
                    obNivelContratacion.CargarDatos();
                    ddlCodNivelContratacion_O.DataSource = obNivelContratacion.DataSource;
                    ddlCodNivelContratacion_O.DataTextField = obNivelContratacion.DataTextField;
                    ddlCodNivelContratacion_O.DataValueField = obNivelContratacion.DataValueField;
                    ddlCodNivelContratacion_O.DataBind();
                    try { ddlCodNivelContratacion_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELCONTRATACION_O.ToString(); }
                    catch (Exception ex) { ddlCodNivelContratacion_O.Items.Add(""); ddlCodNivelContratacion_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlCodNivelContratacion_M.DataSource = obNivelContratacion.DataSource;
                    ddlCodNivelContratacion_M.DataTextField = obNivelContratacion.DataTextField;
                    ddlCodNivelContratacion_M.DataValueField = obNivelContratacion.DataValueField;
                    ddlCodNivelContratacion_M.DataBind();
                    try { ddlCodNivelContratacion_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELCONTRATACION_M.ToString(); }
                    catch (Exception ex) { ddlCodNivelContratacion_M.Items.Add(""); ddlCodNivelContratacion_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region GradoVinculacion
                    // The grade catalogue is created with a third argument of "0". The resulting
                    // list serves both ddlGrado_O and ddlGrado_M.
                    GradoVinculacionLsSel obGradoVinculacion = new GradoVinculacionLsSel(this.obMotor, false, "0");
                    obGradoVinculacion.CargarDatos();
                    ddlGrado_O.DataSource = obGradoVinculacion.DataSource;
                    ddlGrado_O.DataTextField = obGradoVinculacion.DataTextField;
                    ddlGrado_O.DataValueField = obGradoVinculacion.DataValueField;
                    ddlGrado_O.DataBind();
                    try { ddlGrado_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].GRADO_O.ToString(); }
                    catch (Exception ex) { ddlGrado_O.Items.Add(""); ddlGrado_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlGrado_M.DataSource = obGradoVinculacion.DataSource;
                    ddlGrado_M.DataTextField = obGradoVinculacion.DataTextField;
                    ddlGrado_M.DataValueField = obGradoVinculacion.DataValueField;
                    ddlGrado_M.DataBind();
                    try { ddlGrado_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].GRADO_M.ToString(); }
                    catch (Exception ex) { ddlGrado_M.Items.Add(""); ddlGrado_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region CodSituacionLaboral

                    // As in the other pairs, whatever ends up selected here is posted back and
                    // sent unchanged as the _O and _M arguments of the matching Actualizar call on
                    // save.
                    SituacionLaboralLsSel obSituacionLaboral = new SituacionLaboralLsSel(this.obMotor, false);
                    obSituacionLaboral.CargarDatos();
                    ddlCodSituacionLaboral_O.DataSource = obSituacionLaboral.DataSource;
                    ddlCodSituacionLaboral_O.DataTextField = obSituacionLaboral.DataTextField;
                    ddlCodSituacionLaboral_O.DataValueField = obSituacionLaboral.DataValueField;
                    ddlCodSituacionLaboral_O.DataBind();
                    try { ddlCodSituacionLaboral_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODSITUACIONLABORAL_O.ToString(); }
                    catch (Exception ex) { ddlCodSituacionLaboral_O.Items.Add(""); ddlCodSituacionLaboral_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlCodSituacionLaboral_M.DataSource = obSituacionLaboral.DataSource;
                    ddlCodSituacionLaboral_M.DataTextField = obSituacionLaboral.DataTextField;
                    ddlCodSituacionLaboral_M.DataValueField = obSituacionLaboral.DataValueField;
                    ddlCodSituacionLaboral_M.DataBind();
                    try { ddlCodSituacionLaboral_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODSITUACIONLABORAL_M.ToString(); }
                    catch (Exception ex) { ddlCodSituacionLaboral_M.Items.Add(""); ddlCodSituacionLaboral_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion


                    #region CodNivelDicta                
                    // If the stored teaching-level codes are equal, both dropdowns end with the
                    // same SelectedValue, and EstablecerEstadoControles may later lock this pair.
                    NivelDictaLsSel obNivelDicta = new NivelDictaLsSel(this.obMotor, false);
                    obNivelDicta.CargarDatos();
                    ddlCodNivelDicta_O.DataSource = obNivelDicta.DataSource;
                    ddlCodNivelDicta_O.DataTextField = obNivelDicta.DataTextField;
                    ddlCodNivelDicta_O.DataValueField = obNivelDicta.DataValueField;
                    ddlCodNivelDicta_O.DataBind();
                    try { ddlCodNivelDicta_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELDICTA_O.ToString(); }
                    catch (Exception ex) { ddlCodNivelDicta_O.Items.Add(""); ddlCodNivelDicta_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlCodNivelDicta_M.DataSource = obNivelDicta.DataSource;
                    ddlCodNivelDicta_M.DataTextField = obNivelDicta.DataTextField;
                    ddlCodNivelDicta_M.DataValueField = obNivelDicta.DataValueField;
                    ddlCodNivelDicta_M.DataBind();
                    try { ddlCodNivelDicta_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODNIVELDICTA_M.ToString(); }
                    catch (Exception ex) { ddlCodNivelDicta_M.Items.Add(""); ddlCodNivelDicta_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region CodAreaEducativa                
                    // Educational-area pair: same list for both dropdowns and the same empty-item
                    // fallback when a stored code is missing or null.
                    AreaEducativaLsSel obAreaEducativa = new AreaEducativaLsSel(this.obMotor, false);
                    obAreaEducativa.CargarDatos();
                    ddlCodAreaEducativa_O.DataSource = obAreaEducativa.DataSource;
                    ddlCodAreaEducativa_O.DataTextField = obAreaEducativa.DataTextField;
                    ddlCodAreaEducativa_O.DataValueField = obAreaEducativa.DataValueField;
                    ddlCodAreaEducativa_O.DataBind();
                    try { ddlCodAreaEducativa_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVA_O.ToString(); }
                    catch (Exception ex) { ddlCodAreaEducativa_O.Items.Add(""); ddlCodAreaEducativa_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlCodAreaEducativa_M.DataSource = obAreaEducativa.DataSource;
                    ddlCodAreaEducativa_M.DataTextField = obAreaEducativa.DataTextField;
                    ddlCodAreaEducativa_M.DataValueField = obAreaEducativa.DataValueField;
                    ddlCodAreaEducativa_M.DataBind();
                    try { ddlCodAreaEducativa_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVA_M.ToString(); }
                    catch (Exception ex) { ddlCodAreaEducativa_M.Items.Add(""); ddlCodAreaEducativa_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region CodAreaEducativaTecnica                
                    // Technical educational-area pair, filled the same way as the pairs above.
                    AreaEducativaTecnicaLsSel obAreaEducativaTecnica = new AreaEducativaTecnicaLsSel(this.obMotor, false);
                    obAreaEducativaTecnica.CargarDatos();
                    ddlCodAreaEducativaTecnica_O.DataSource = obAreaEducativaTecnica.DataSource;
                    ddlCodAreaEducativaTecnica_O.DataTextField = obAreaEducativaTecnica.DataTextField;
                    ddlCodAreaEducativaTecnica_O.DataValueField = obAreaEducativaTecnica.DataValueField;
                    ddlCodAreaEducativaTecnica_O.DataBind();
                    try { ddlCodAreaEducativaTecnica_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVATECNICA_O.ToString(); }
                    catch (Exception ex) { ddlCodAreaEducativaTecnica_O.Items.Add(""); ddlCodAreaEducativaTecnica_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    ddlCodAreaEducativaTecnica_M.DataSource = obAreaEducativaTecnica.DataSource;
                    ddlCodAreaEducativaTecnica_M.DataTextField = obAreaEducativaTecnica.DataTextField;
                    ddlCodAreaEducativaTecnica_M.DataValueField = obAreaEducativaTecnica.DataValueField;
                    ddlCodAreaEducativaTecnica_M.DataBind();
                    try { ddlCodAreaEducativaTecnica_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODAREAEDUCATIVATECNICA_M.ToString(); }
                    catch (Exception ex) { ddlCodAreaEducativaTecnica_M.Items.Add(""); ddlCodAreaEducativaTecnica_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                    #endregion

                    #region CodEstadoCivil
                    // This loader is the only one created in a using block, so it is disposed
                    // after the pair is filled. CargarDatos is called again before the _M dropdown
                    // is bound, and each dropdown binds to the loader's DataSource as it stands at
                    // that moment.
                    using(EstadoCivilLsSel obEstadoCivil = new EstadoCivilLsSel(this.obMotor, false))
                    {
                        obEstadoCivil.CargarDatos();
                        ddlCodEstadoCivil_O.DataSource = obEstadoCivil.DataSource;
                        ddlCodEstadoCivil_O.DataTextField = obEstadoCivil.DataTextField;
                        ddlCodEstadoCivil_O.DataValueField = obEstadoCivil.DataValueField;
                        ddlCodEstadoCivil_O.DataBind();
                        try { ddlCodEstadoCivil_O.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODESTADOCIVIL_O.ToString(); }
                        catch (Exception ex) { ddlCodEstadoCivil_O.Items.Add(""); ddlCodEstadoCivil_O.SelectedValue = ""; UtilHG.EventoCatch(ex); }

                        obEstadoCivil.CargarDatos();
                        ddlCodEstadoCivil_M.DataSource = obEstadoCivil.DataSource;
                        ddlCodEstadoCivil_M.DataTextField = obEstadoCivil.DataTextField;
                        ddlCodEstadoCivil_M.DataValueField = obEstadoCivil.DataValueField;
                        ddlCodEstadoCivil_M.DataBind();
                        try { ddlCodEstadoCivil_M.SelectedValue = dsEmpleado.DEPURACIONEMPLEADO_TPP[0].CODESTADOCIVIL_M.ToString(); }
                        catch (Exception ex) { ddlCodEstadoCivil_M.Items.Add(""); ddlCodEstadoCivil_M.SelectedValue = ""; UtilHG.EventoCatch(ex); }
                    }
                    #endregion

                    // Joins the four _O name boxes with single spaces and does not skip empty
                    // parts. Example: "A", "", "B", "C" gives "A  B C", with two spaces where the
                    // second name is empty.
                    txtNombreCompleto.Text = txtNombre1_O.Text + " " + txtNombre2_O.Text + " " + txtApellido1_O.Text + " " + txtApellido2_O.Text;

                    // Runs after the bind, so the code boxes it reads already hold the stored
                    // codes. It reports its own errors in lblMensajes and returns normally, so the
                    // panel setup below still runs.
                    InterpretarCodigos();

                    //Se habilitan los campos que están involucrados en el proceso
                    DataRow drProceso = depuracionProcesoDs1.Tables[0].Rows[0];
                    // A panel is shown only when its column in the process row is exactly "S". Any
                    // other value hides it, including an empty or null column, whose ToString
                    // gives "". A column missing from the row throws and ends the setup through
                    // the outer catch. Visibility does not change what btnAceptar_Click sends: it
                    // saves every field pair either way.
                    paNombre1.Visible = (drProceso["Nombre1"].ToString() == "S");
                    paNombre2.Visible = (drProceso["Nombre2"].ToString() == "S");
                    paApellido1.Visible = (drProceso["Apellido1"].ToString() == "S");
                    paApellido2.Visible = (drProceso["Apellido2"].ToString() == "S");
                    paNumDocumento.Visible = (drProceso["NumDocumento"].ToString() == "S");
                    paFechaNacimiento.Visible = (drProceso["FechaNacimiento"].ToString() == "S");
                    // The address panel is driven by the DireccionResidencia column, whose name
                    // differs from the panel's.
                    paDireccion.Visible = (drProceso["DireccionResidencia"].ToString() == "S");
                    paEmail.Visible = (drProceso["Email"].ToString() == "S");
                    paCodNivelEducacion.Visible = (drProceso["CodNivelEducacion"].ToString() == "S");
                    paCodProfesion.Visible = (drProceso["CodProfesion"].ToString() == "S");
                    paFechaIngresoEmpresa.Visible = (drProceso["FechaIngresoEmpresa"].ToString() == "S");
                    paCodNivelContratacion.Visible = (drProceso["CodNivelContratacion"].ToString() == "S");
                    paCodCargoEmpresa.Visible = (drProceso["CodCargoEmpresa"].ToString() == "S");
                    paGrado.Visible = (drProceso["Grado"].ToString() == "S");
                    paCodSituacionLaboral.Visible = (drProceso["CodSituacionLaboral"].ToString() == "S");
                    paCodNivelDicta.Visible = (drProceso["CodNivelDicta"].ToString() == "S");
                    paCodAreaEducativa.Visible = (drProceso["CodAreaEducativa"].ToString() == "S");
                    paCodAreaEducativaTecnica.Visible = (drProceso["CodAreaEducativaTecnica"].ToString() == "S");
                    pnEstadoCivil.Visible = (drProceso["CodEstadoCivil"].ToString() == "S");
                    // Runs last, so each _O/_M comparison sees the values just bound and selected.
                    // Calling it before the dropdown blocks would compare dropdowns with no
                    // selection yet.
                    EstablecerEstadoControles();
                }
            }
            catch (System.ApplicationException f)
            {
                // Both catches do the same thing: UtilHGPrc.EventoCatch builds the message under
                // "PP" and this control's name. The steps after the failing one are skipped, but
                // the page still renders.
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        /// <summary>
        /// Replaces dsEmpleado with the row for the process, dependency and employee codes held in
        /// the controls, so Page_Load must set those controls first. Errors go to lblMensajes and
        /// are not rethrown, which leaves the previous dsEmpleado in place for the caller to index.
        /// </summary>
        private void ConsultarEmpleado()
        {
            try
            {
                // Each Consultar method creates its own DepuracionPlantaBD and disposes it at the
                // end of the using block; none is kept in a field.
                using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(obMotor))
                {
                    dsEmpleado = oDepuracionPlantaBD.ConsultarEmpleado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, txtCODEMPLEADO.Text);
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        /// <summary>
        /// Same inputs and error handling as ConsultarEmpleado, but through ConsultarEmpleadoNuevo.
        /// Page_Load calls it only when the first query leaves no readable INCONSISTENCIAREGISTRO
        /// in row 0.
        /// </summary>
        private void ConsultarEmpleadoNuevo()
        {
            try
            {
                using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(obMotor))
                {
                    dsEmpleado = oDepuracionPlantaBD.ConsultarEmpleadoNuevo(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, txtCODEMPLEADO.Text);
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        /// <summary>
        /// Replaces depuracionProcesoDs1 with the result for the given process code. Page_Load
        /// passes txtCODPROCESO.Text, so an absent CodProceso parameter arrives here as an empty
        /// string. Errors are shown and not rethrown.
        /// </summary>
        private void ConsultarProceso(string sCodProceso)
        {
            try
            {
                using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(obMotor))
                {
                    depuracionProcesoDs1 = oDepuracionPlantaBD.ConsultarProceso(sCodProceso);
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        /// <summary>
        /// Loads the field-state list, which takes no key from the request. It must run before
        /// Page.DataBind. On failure, dsCampoEstado stays the empty typed dataset from
        /// InitializeComponent.
        /// </summary>
        private void ConsultarCampoEstado()
        {
            try
            {
                using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(obMotor))
                {
                    dsCampoEstado = oDepuracionPlantaBD.CampoEstado();
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        #endregion

        /// <summary>
        /// Validates the two editable dates and decides whether the process allows writing. If it
        /// does, it saves the employee row and then one record per field pair in a fixed order, all
        /// through one DepuracionPlantaBD instance. It then redirects whether or not anything was
        /// written. An exception before the redirect keeps the user on the page with the message in
        /// lblMensajes.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty dates pass. A non-empty date that Validar.EsFecha rejects throws before
                // any database call, so nothing is written. Example: an empty birth date passes,
                // while text the check rejects aborts the save with that field's message.
                if(txtFechaNacimiento_M.Text!="" && !Validar.EsFecha(txtFechaNacimiento_M.Text))    throw new Exception("La fecha de nacimiento no es válida.");
                if(txtFechaIngresoEmpresa_M.Text!="" && !Validar.EsFecha(txtFechaIngresoEmpresa_M.Text)) throw new Exception("La fecha de vinculación no es válida.");

                using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(obMotor))
                {
                    bool bPuedeActualizar;
                    // ValidarTipoProceso is compared with 2 first; when that fails, it is called
                    // again and compared with 1. A result of 2 allows writing outright. A result
                    // of 1 allows it only when Modo is "U" and ConsultarEstadoDependencia returns
                    // 2. Anything else blocks writing. Example: type 1, Modo "U" and dependency
                    // state 3 give false, so no update runs but the redirect still happens.
                    if (oDepuracionPlantaBD.ValidarTipoProceso(txtCODPROCESO.Text) == 2) bPuedeActualizar = true;
                    else if (oDepuracionPlantaBD.ValidarTipoProceso(txtCODPROCESO.Text) == 1)
                    {
                        // Request["Modo"] searches the query string, form, cookies and server
                        // variables in turn. The same Modo value is also passed to NavegarControl
                        // for the redirect target.
                        if (Request["Modo"] == "U" && oDepuracionPlantaBD.ConsultarEstadoDependencia(this.txtCODPROCESO.Text, this.hidCODDEPENDENCIA.Value) == 2) bPuedeActualizar = true;
                        else bPuedeActualizar = false;
                    }
                    else bPuedeActualizar = false;

                    // ActualizarEmpleado runs first, then one call per field pair. Each call takes
                    // the _O value, the _M value, the state selection and the observation text.
                    // ActualizarTelefono and ActualizarMovil take the observation text before the
                    // state value, unlike the other calls. Each call reparses txtCODEMPLEADO with
                    // int.Parse, so non-numeric text fails before the first write. If any call
                    // throws, the later ones are skipped, and this method does not undo the writes
                    // already made.
                    if (bPuedeActualizar)
                    {
                        //Se actualiza la observacion, la si vale la pena incluirla  y el estado
                        oDepuracionPlantaBD.ActualizarEmpleado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), int.Parse(hiINCONSISTENCIAREGISTRO.Value), this.txtObservacionRector.Text, this.txtObservacionInconsistencias.Text, 2);

                        //Nombre1
                        oDepuracionPlantaBD.ActualizarNombre1(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNombre1_O.Text, txtNombre1_M.Text, this.ddlNombre1Estado.SelectedValue, this.txtNombre1Observaciones.Text);
                        //Nombre2
                        oDepuracionPlantaBD.ActualizarNombre2(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNombre2_O.Text, txtNombre2_M.Text, this.ddlNombre2Estado.SelectedValue, this.txtNombre2Observaciones.Text);
                        //Apellido1
                        oDepuracionPlantaBD.ActualizarApellido1(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtApellido1_O.Text, txtApellido1_M.Text, this.ddlApellido1Estado.SelectedValue, this.txtApellido1Observaciones.Text);
                        //Apellido2
                        oDepuracionPlantaBD.ActualizarApellido2(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtApellido2_O.Text, txtApellido2_M.Text, this.ddlApellido2Estado.SelectedValue, this.txtApellido2Observaciones.Text);
                        //NumDocumento
                        oDepuracionPlantaBD.ActualizarNumDocumento(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtNumDocumento_O.Text, txtNumDocumento_M.Text, this.ddlNumDocumentoEstado.SelectedValue, this.txtNumDocumentoObservaciones.Text);
                        //FechaNacimiento
                        oDepuracionPlantaBD.ActualizarFechaNacimiento(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtFechaNacimiento_O.Text, txtFechaNacimiento_M.Text, this.ddlFechaNacimientoEstado.SelectedValue, this.txtFechaNacimientoObservaciones.Text);
                        //Direccion
                        oDepuracionPlantaBD.ActualizarDireccion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtDireccion_O.Text, txtDireccion_M.Text, this.ddlDireccionEstado.SelectedValue, this.txtDireccionObservaciones.Text);
                        //Telefono
                        oDepuracionPlantaBD.ActualizarTelefono(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtTelefono_O.Text, txtTelefono_M.Text, txtTelefono_OBS.Text, this.ddlTelefonoEstado.SelectedValue);
                        //Movil
                        oDepuracionPlantaBD.ActualizarMovil(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtMovil_O.Text, txtMovil_M.Text, txtMovil_OBS.Text, this.ddlMovilEstado.SelectedValue);
                        //Email
                        oDepuracionPlantaBD.ActualizarEmail(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtEmail_O.Text, txtEmail_M.Text, this.ddlEmailEstado.SelectedValue, this.txtEmailObservaciones.Text);
                        //CodNivelEducacion
                        oDepuracionPlantaBD.ActualizarCodNivelEducacion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelEducacion_O.SelectedValue, ddlCodNivelEducacion_M.SelectedValue, this.ddlCodNivelEducacionEstado.SelectedValue, this.txtCodNivelEducacionObservaciones.Text);
                        //CodProfesion
                        oDepuracionPlantaBD.ActualizarCodProfesion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtCodProfesion_O.Text, txtCodProfesion_M.Text, this.ddlCodProfesionEstado.SelectedValue, this.txtCodProfesionObservaciones.Text);
                        //FechaIngresoEmpresa
                        oDepuracionPlantaBD.ActualizarFechaIngresoEmpresa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtFechaIngresoEmpresa_O.Text, txtFechaIngresoEmpresa_M.Text, this.ddlFechaIngresoEmpresaEstado.SelectedValue, this.txtFechaIngresoEmpresaObservaciones.Text);
                        //CodNivelContratacion
                        oDepuracionPlantaBD.ActualizarCodNivelContratacion(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelContratacion_O.SelectedValue, ddlCodNivelContratacion_M.SelectedValue, this.ddlCodNivelContratacionEstado.SelectedValue, this.txtCodNivelContratacionObservaciones.Text);
                        //CodCargoEmpresa
                        oDepuracionPlantaBD.ActualizarCodCargoEmpresa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), txtCodCargoEmpresa_O.Text, txtCodCargoEmpresa_M.Text, this.ddlCodCargoEmpresaEstado.SelectedValue, this.txtCodCargoEmpresaObservaciones.Text);
                        //Grado
                        oDepuracionPlantaBD.ActualizarGrado(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlGrado_O.SelectedValue, ddlGrado_M.SelectedValue, this.ddlGradoEstado.SelectedValue, this.txtGradoObservaciones.Text);
                        //CodSituacionLaboral
                        oDepuracionPlantaBD.ActualizarCodSituacionLaboral(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodSituacionLaboral_O.SelectedValue, ddlCodSituacionLaboral_M.SelectedValue, this.ddlCodSituacionLaboralEstado.SelectedValue, this.txtCodSituacionLaboralObservaciones.Text);
                        //CodNivelDicta
                        oDepuracionPlantaBD.ActualizarCodNivelDicta(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodNivelDicta_O.SelectedValue, ddlCodNivelDicta_M.SelectedValue, this.ddlCodNivelDictaEstado.SelectedValue, this.txtCodNivelDictaObservaciones.Text);
                        //CodAreaEducativa
                        oDepuracionPlantaBD.ActualizarCodAreaEducativa(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodAreaEducativa_O.SelectedValue, ddlCodAreaEducativa_M.SelectedValue, this.ddlCodAreaEducativaEstado.SelectedValue, this.txtCodAreaEducativaObservaciones.Text);
                        //CodAreaEducativaTecnica
                        oDepuracionPlantaBD.ActualizarCodAreaEducativaTecnica(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodAreaEducativaTecnica_O.SelectedValue, ddlCodAreaEducativaTecnica_M.SelectedValue, this.ddlCodAreaEducativaTecnicaEstado.SelectedValue, this.txtCodAreaEducativaTecnicaObservaciones.Text);
                        //CodEstadoCivil
                        oDepuracionPlantaBD.ActualizarCodEstadoCivil(txtCODPROCESO.Text, hidCODDEPENDENCIA.Value, int.Parse(txtCODEMPLEADO.Text), ddlCodEstadoCivil_O.SelectedValue, ddlCodEstadoCivil_M.SelectedValue, this.ddlCodEstadoCivilEstado.SelectedValue, this.txtCodEstadoCivilObservaciones.Text);
                    }
                }

                // Reached whether or not bPuedeActualizar was true. The target is built by
                // NavegarControl.Ejecutar from this control, a fixed title and the Modo request
                // value.
                Response.Redirect(NavegarControl.Ejecutar(this, "Inconsistencias Por Empleado", this.Page.Request["Modo"]));
            }
            catch (System.ApplicationException f)
            {
                // On failure the page re-renders with the posted values and the message. The
                // first-load block in Page_Load does not run on this postback, so nothing is
                // reloaded from the database.
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        #region Ciclo de Vida
        #region Ayudantes

        /// <summary>
        /// Fills the description boxes from the code boxes. Profession codes are parsed as decimal
        /// and looked up with ValidaProfesion. Position codes are passed as text to
        /// ValidaCargoEmpresa together with decimal.Zero. An empty code is skipped and leaves its
        /// description box unchanged. Example: profession _O "12" with _M "" fills txtProfesion
        /// only. A code that decimal.Parse rejects throws FormatException, which skips the
        /// remaining lookups and is reported in lblMensajes.
        /// </summary>
        private void InterpretarCodigos()
        {
            try
            {
                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(obMotor))
                {
                    // The _O profession code writes to txtProfesion and the _M code to
                    // txtProfesion_M. Likewise, the _O position code writes to txtCargoEmpresa and
                    // the _M code to txtCargoEmpresa_M.
                    if (txtCodProfesion_O.Text != "") txtProfesion.Text = oClasesGeneralesBD.ValidaProfesion(decimal.Parse(txtCodProfesion_O.Text));
                    if (txtCodProfesion_M.Text != "") txtProfesion_M.Text = oClasesGeneralesBD.ValidaProfesion(decimal.Parse(txtCodProfesion_M.Text));
                    if (txtCodCargoEmpresa_O.Text != "") txtCargoEmpresa.Text = oClasesGeneralesBD.ValidaCargoEmpresa(txtCodCargoEmpresa_O.Text, decimal.Zero);
                    if (txtCodCargoEmpresa_M.Text != "") txtCargoEmpresa_M.Text = oClasesGeneralesBD.ValidaCargoEmpresa(txtCodCargoEmpresa_M.Text, decimal.Zero);
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
            catch (Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.obMotor, f, "PP", "DepuracionPlantaInconsistenciasPorEmpleadoUC");
            }
        }

        /// <summary>
        /// Decides which review controls stay editable. If the employee state queried with "V" is
        /// 2, or else if the dependency state is 2, each pair whose _O and _M values match has its
        /// _M input, state dropdown and observation box disabled. Otherwise the _M inputs are left
        /// alone, but every state dropdown and observation box is disabled. The phone and mobile
        /// controls are not touched in any branch. There is no catch here, so a database error
        /// propagates to Page_Load's handler.
        /// </summary>
        private void EstablecerEstadoControles()
        {
            using (DepuracionPlantaBD oDepuracionPlantaBD = new DepuracionPlantaBD(this.obMotor))
            {
                // Comparisons are plain string equality. For text boxes they are exact and
                // case-sensitive: "X" against "x", or a trailing space, keeps the pair editable.
                // For dropdowns they compare the SelectedValue strings. Two empty values count as
                // equal, so a pair with no data at all is locked. Only the profession pair also
                // disables its lookup button; btnCodCargoEmpresa stays enabled.
                if (oDepuracionPlantaBD.ConsultarEstadoEmpleado(this.txtCODPROCESO.Text, this.hidCODDEPENDENCIA.Value, this.txtCODEMPLEADO.Text, "V") == 2)
                {
                    //Establecer estado de todos los campos 

                    //Nombre1
                    if (txtNombre1_O.Text == txtNombre1_M.Text){    txtNombre1_M.Enabled = false; this.ddlNombre1Estado.Enabled = false; this.txtNombre1Observaciones.Enabled = false; }
                    //Nombre2
                    if (txtNombre2_O.Text == txtNombre2_M.Text) {   txtNombre2_M.Enabled = false; this.ddlNombre2Estado.Enabled = false; this.txtNombre2Observaciones.Enabled = false; }
                    //Apellido1
                    if (txtApellido1_O.Text == txtApellido1_M.Text){    txtApellido1_M.Enabled = false; this.ddlApellido1Estado.Enabled = false; this.txtApellido1Observaciones.Enabled = false; }
                    //Apellido2
                    if (txtApellido2_O.Text == txtApellido2_M.Text){    txtApellido2_M.Enabled = false; this.ddlApellido2Estado.Enabled = false; this.txtApellido2Observaciones.Enabled = false; }
                    //NumDocumento
                    if (txtNumDocumento_O.Text == txtNumDocumento_M.Text){  txtNumDocumento_M.Enabled = false; this.ddlNumDocumentoEstado.Enabled = false; this.txtNumDocumentoObservaciones.Enabled = false; }
                    //FechaNacimiento
                    if (txtFechaNacimiento_O.Text == txtFechaNacimiento_M.Text){    txtFechaNacimiento_M.Enabled = false; this.ddlFechaNacimientoEstado.Enabled = false; this.txtFechaNacimientoObservaciones.Enabled = false; }
                    //Direccion
                    if (txtDireccion_O.Text == txtDireccion_M.Text){    txtDireccion_M.Enabled = false; this.ddlDireccionEstado.Enabled = false; this.txtDireccionObservaciones.Enabled = false; }
                    //Email
                    if (txtEmail_O.Text == txtEmail_M.Text){    txtEmail_M.Enabled = false; this.ddlEmailEstado.Enabled = false; this.txtEmailObservaciones.Enabled = false; }
                    //CodNivelEducacion
                    if (ddlCodNivelEducacion_O.SelectedValue == ddlCodNivelEducacion_M.SelectedValue){  ddlCodNivelEducacion_M.Enabled = false; this.ddlCodNivelEducacionEstado.Enabled = false; this.txtCodNivelEducacionObservaciones.Enabled = false; }
                    //CodProfesion
                    if (txtCodProfesion_O.Text == txtCodProfesion_M.Text){ txtCodProfesion_M.Enabled = false; this.btnCodProfesion.Enabled = false; this.ddlCodProfesionEstado.Enabled = false; this.txtCodProfesionObservaciones.Enabled = false; }
                    //FechaIngresoEmpresa
                    if (txtFechaIngresoEmpresa_O.Text == txtFechaIngresoEmpresa_M.Text){    txtFechaIngresoEmpresa_M.Enabled = false; this.ddlFechaIngresoEmpresaEstado.Enabled = false; this.txtFechaIngresoEmpresaObservaciones.Enabled = false; }
                    //CodNivelContratacion
                    if (ddlCodNivelContratacion_O.SelectedValue == ddlCodNivelContratacion_M.SelectedValue){    ddlCodNivelContratacion_M.Enabled = false; this.ddlCodNivelContratacionEstado.Enabled = false; this.txtCodNivelContratacionObservaciones.Enabled = false; }
                    //CodCargoEmpresa
                    if (txtCodCargoEmpresa_O.Text == txtCodCargoEmpresa_M.Text) { txtCodCargoEmpresa_M.Enabled = false; this.ddlCodCargoEmpresaEstado.Enabled = false; this.txtCodCargoEmpresaObservaciones.Enabled = false; }
                    //Grado
                    if (ddlGrado_O.SelectedValue == ddlGrado_M.SelectedValue){  ddlGrado_M.Enabled = false; this.ddlGradoEstado.Enabled = false; this.txtGradoObservaciones.Enabled = false; }
                    //CodSituacionLaboral
                    if (ddlCodSituacionLaboral_O.SelectedValue == ddlCodSituacionLaboral_M.SelectedValue){  ddlCodSituacionLaboral_M.Enabled = false; this.ddlCodSituacionLaboralEstado.Enabled = false; this.txtCodSituacionLaboralObservaciones.Enabled = false; }
                    //CodNivelDicta
                    if (ddlCodNivelDicta_O.SelectedValue == ddlCodNivelDicta_M.SelectedValue) { ddlCodNivelDicta_M.Enabled = false; this.ddlCodNivelDictaEstado.Enabled = false; this.txtCodNivelDictaObservaciones.Enabled = false; }
                    //CodAreaEducativa
                    if (ddlCodAreaEducativa_O.SelectedValue == ddlCodAreaEducativa_M.SelectedValue){  ddlCodAreaEducativa_M.Enabled = false; this.ddlCodAreaEducativaEstado.Enabled = false; this.txtCodAreaEducativaObservaciones.Enabled = false; }
                    //CodAreaEducativaTecnica
                    if (ddlCodAreaEducativaTecnica_O.SelectedValue == ddlCodAreaEducativaTecnica_M.SelectedValue){  ddlCodAreaEducativaTecnica_M.Enabled = false; this.ddlCodAreaEducativaTecnicaEstado.Enabled = false; this.txtCodAreaEducativaTecnicaObservaciones.Enabled = false; }
                    //CodEstadoCivil
                    if (ddlCodEstadoCivil_O.SelectedValue == ddlCodEstadoCivil_M.SelectedValue){  ddlCodEstadoCivil_M.Enabled = false; this.ddlCodEstadoCivilEstado.Enabled = false; this.txtCodEstadoCivilObservaciones.Enabled = false; }
                    
                }
                else
                {
                        // Reached when the employee state is not 2, so the dependency state
                        // decides. A result of 2 repeats exactly the per-pair locking of the
                        // branch above.
                        if (oDepuracionPlantaBD.ConsultarEstadoDependencia(this.txtCODPROCESO.Text, this.hidCODDEPENDENCIA.Value) == 2)
                        {
                          //Establece el estado del los campos seleccionados
                                //Nombre1
                                if (txtNombre1_O.Text == txtNombre1_M.Text) { txtNombre1_M.Enabled = false; this.ddlNombre1Estado.Enabled = false; this.txtNombre1Observaciones.Enabled = false; }
                                //Nombre2
                                if (txtNombre2_O.Text == txtNombre2_M.Text) { txtNombre2_M.Enabled = false; this.ddlNombre2Estado.Enabled = false; this.txtNombre2Observaciones.Enabled = false; }
                                //Apellido1
                                if (txtApellido1_O.Text == txtApellido1_M.Text) { txtApellido1_M.Enabled = false; this.ddlApellido1Estado.Enabled = false; this.txtApellido1Observaciones.Enabled = false; }
                                //Apellido2
                                if (txtApellido2_O.Text == txtApellido2_M.Text) { txtApellido2_M.Enabled = false; this.ddlApellido2Estado.Enabled = false; this.txtApellido2Observaciones.Enabled = false; }
                                //NumDocumento
                                if (txtNumDocumento_O.Text == txtNumDocumento_M.Text) { txtNumDocumento_M.Enabled = false; this.ddlNumDocumentoEstado.Enabled = false; this.txtNumDocumentoObservaciones.Enabled = false; }
                                //FechaNacimiento
                                if (txtFechaNacimiento_O.Text == txtFechaNacimiento_M.Text) { txtFechaNacimiento_M.Enabled = false; this.ddlFechaNacimientoEstado.Enabled = false; this.txtFechaNacimientoObservaciones.Enabled = false; }
                                //Direccion
                                if (txtDireccion_O.Text == txtDireccion_M.Text) { txtDireccion_M.Enabled = false; this.ddlDireccionEstado.Enabled = false; this.txtDireccionObservaciones.Enabled = false; }
                                //Email
                                if (txtEmail_O.Text == txtEmail_M.Text) { txtEmail_M.Enabled = false; this.ddlEmailEstado.Enabled = false; this.txtEmailObservaciones.Enabled = false; }
                                //CodNivelEducacion
                                if (ddlCodNivelEducacion_O.SelectedValue == ddlCodNivelEducacion_M.SelectedValue) { ddlCodNivelEducacion_M.Enabled = false; this.ddlCodNivelEducacionEstado.Enabled = false; this.txtCodNivelEducacionObservaciones.Enabled = false; }
                                //CodProfesion
                                if (txtCodProfesion_O.Text == txtCodProfesion_M.Text) { txtCodProfesion_M.Enabled = false; this.btnCodProfesion.Enabled = false; this.ddlCodProfesionEstado.Enabled = false; this.txtCodProfesionObservaciones.Enabled = false; }
                                //FechaIngresoEmpresa
                                if (txtFechaIngresoEmpresa_O.Text == txtFechaIngresoEmpresa_M.Text) { txtFechaIngresoEmpresa_M.Enabled = false; this.ddlFechaIngresoEmpresaEstado.Enabled = false; this.txtFechaIngresoEmpresaObservaciones.Enabled = false; }
                                //CodNivelContratacion
                                if (ddlCodNivelContratacion_O.SelectedValue == ddlCodNivelContratacion_M.SelectedValue) { ddlCodNivelContratacion_M.Enabled = false; this.ddlCodNivelContratacionEstado.Enabled = false; this.txtCodNivelContratacionObservaciones.Enabled = false; }
                                //CodCargoEmpresa
                                if (txtCodCargoEmpresa_O.Text == txtCodCargoEmpresa_M.Text) { txtCodCargoEmpresa_M.Enabled = false; this.ddlCodCargoEmpresaEstado.Enabled = false; this.txtCodCargoEmpresaObservaciones.Enabled = false; }
                                //Grado
                                if (ddlGrado_O.SelectedValue == ddlGrado_M.SelectedValue) { ddlGrado_M.Enabled = false; this.ddlGradoEstado.Enabled = false; this.txtGradoObservaciones.Enabled = false; }
                                //CodSituacionLaboral
                                if (ddlCodSituacionLaboral_O.SelectedValue == ddlCodSituacionLaboral_M.SelectedValue) { ddlCodSituacionLaboral_M.Enabled = false; this.ddlCodSituacionLaboralEstado.Enabled = false; this.txtCodSituacionLaboralObservaciones.Enabled = false; }
                                //CodNivelDicta
                                if (ddlCodNivelDicta_O.SelectedValue == ddlCodNivelDicta_M.SelectedValue) { ddlCodNivelDicta_M.Enabled = false; this.ddlCodNivelDictaEstado.Enabled = false; this.txtCodNivelDictaObservaciones.Enabled = false; }
                                //CodAreaEducativa
                                if (ddlCodAreaEducativa_O.SelectedValue == ddlCodAreaEducativa_M.SelectedValue) { ddlCodAreaEducativa_M.Enabled = false; this.ddlCodAreaEducativaEstado.Enabled = false; this.txtCodAreaEducativaObservaciones.Enabled = false; }
                                //CodAreaEducativaTecnica
                                if (ddlCodAreaEducativaTecnica_O.SelectedValue == ddlCodAreaEducativaTecnica_M.SelectedValue) { ddlCodAreaEducativaTecnica_M.Enabled = false; this.ddlCodAreaEducativaTecnicaEstado.Enabled = false; this.txtCodAreaEducativaTecnicaObservaciones.Enabled = false; }
                                //CodEstadoCivil
                                if (ddlCodEstadoCivil_O.SelectedValue == ddlCodEstadoCivil_M.SelectedValue) { ddlCodEstadoCivil_M.Enabled = false; this.ddlCodEstadoCivilEstado.Enabled = false; this.txtCodEstadoCivilObservaciones.Enabled = false; }
                        }
                        else
                        {
                            // Any other dependency state: the state dropdown and observation box
                            // of every pair are disabled. The _M inputs and both lookup buttons
                            // keep whatever enabled state they already had.
                            ddlNombre1Estado.Enabled = false; txtNombre1Observaciones.Enabled = false; 
                            ddlNombre2Estado.Enabled = false; txtNombre2Observaciones.Enabled = false; 
                            ddlApellido1Estado.Enabled = false; txtApellido1Observaciones.Enabled = false; 
                            ddlApellido2Estado.Enabled = false; txtApellido2Observaciones.Enabled = false; 
                            ddlNumDocumentoEstado.Enabled = false; txtNumDocumentoObservaciones.Enabled = false; 
                            ddlFechaNacimientoEstado.Enabled = false; txtFechaNacimientoObservaciones.Enabled = false; 
                            ddlDireccionEstado.Enabled = false; txtDireccionObservaciones.Enabled = false; 
                            ddlEmailEstado.Enabled = false; txtEmailObservaciones.Enabled = false; 
                            ddlCodNivelEducacionEstado.Enabled = false; txtCodNivelEducacionObservaciones.Enabled = false; 
                            ddlCodProfesionEstado.Enabled = false; txtCodProfesionObservaciones.Enabled = false; 
                            ddlFechaIngresoEmpresaEstado.Enabled = false; txtFechaIngresoEmpresaObservaciones.Enabled = false; 
                            ddlCodNivelContratacionEstado.Enabled = false; txtCodNivelContratacionObservaciones.Enabled = false; 
                            ddlCodCargoEmpresaEstado.Enabled = false; txtCodCargoEmpresaObservaciones.Enabled = false; 
                            ddlGradoEstado.Enabled = false; txtGradoObservaciones.Enabled = false; 
                            ddlCodSituacionLaboralEstado.Enabled = false; txtCodSituacionLaboralObservaciones.Enabled = false;  
                            ddlCodNivelDictaEstado.Enabled = false; txtCodNivelDictaObservaciones.Enabled = false;  
                            ddlCodAreaEducativaEstado.Enabled = false; txtCodAreaEducativaObservaciones.Enabled = false; 
                            ddlCodAreaEducativaTecnicaEstado.Enabled = false; txtCodAreaEducativaTecnicaObservaciones.Enabled = false;
                            ddlCodEstadoCivilEstado.Enabled = false; txtCodEstadoCivilObservaciones.Enabled = false;
                            // txtObservacionInconsistencias is disabled only in this branch.
                            // txtObservacionRector is never disabled by this method.
                            txtObservacionInconsistencias.Enabled = false;
                            // The observations label is renamed only in this branch; in the other
                            // branches it keeps its text from the markup.
                            lbObservacionesInformador.Text = "Observaciones del Funcionario";
                        }
                }
            }

        }
      #endregion

        #endregion

    }
}
