/*
 * Drives a form for one academic-study record of an employee, in insert or update mode as chosen
 * by the Modo query parameter. On the first request Page_Load binds the lookup lists, fills the
 * form through CargarDatos and sets up the title-verification section; later postbacks rely on
 * view state. btnAceptar_Click runs a chain of field checks, then duplicate checks against the
 * employee's other records, then ValidacionVerificacion. It then inserts or updates the record and
 * calls GuardarVerificacion, which reads the consecutive number the click left in dConsecutivo.
 * The view-state key VerificaModo is set by the history grid's edit command and cleared by a state
 * change; it switches the verification section between adding a new entry and editing an existing
 * one.
 */
using System;
using System.Data;
using System.Web.UI;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web.UI.WebControls;
using System.Linq;
using System.Security.Permissions;
using System.Collections.Generic;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Resumen descriptivo de AcademicaUC.
    /// </summary>
    public class AcademicaUC : IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoEstudio;
        protected System.Web.UI.WebControls.DropDownList ddlCodModalidadAcademica;
        protected System.Web.UI.WebControls.DropDownList ddlCodAreaConocimiento;
        protected System.Web.UI.WebControls.DropDownList ddlCodNivelEducacion;
        protected System.Web.UI.WebControls.TextBox txtPrograma;
        protected System.Web.UI.WebControls.TextBox txtInstitucion;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtIntensidad;
        protected System.Web.UI.WebControls.DropDownList ddlCodMedidaTiempo;
        protected System.Web.UI.WebControls.TextBox txtPeriodoAprobado;
        protected System.Web.UI.WebControls.TextBox txtTarjetaProfesional;
        protected System.Web.UI.WebControls.Label lblActaGrado;
        protected System.Web.UI.WebControls.TextBox txtActaGrado;
        protected System.Web.UI.WebControls.Label lblFechaGrado;
        protected System.Web.UI.WebControls.TextBox txtFechaGrado;
        protected System.Web.UI.WebControls.Label lblFolio;
        protected System.Web.UI.WebControls.TextBox txtFolio;
        protected System.Web.UI.WebControls.Label lblLibro;
        protected System.Web.UI.WebControls.TextBox txtLibro;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;

        /// <summary>
        /// Read from the query string on every Load and not kept in view state, so every postback
        /// URL must still carry Modo. Modo "I" inserts and "U" updates; IdMenu "PPHVAC" makes the
        /// education-level checkbox visible.
        /// </summary>
        private string sModo, sIdMenu;

        protected System.Web.UI.WebControls.CheckBox chkAcreditado;
        protected System.Web.UI.WebControls.CheckBox chkNivelEducacion;
        protected System.Web.UI.WebControls.TextBox txtCodInstitucion;
        protected System.Web.UI.WebControls.Button btnCodInstitucion;
        protected System.Web.UI.WebControls.TextBox Textbox1;


        /// <summary>
        /// estos controles son de verifacion
        /// </summary>
        protected Label lblVerificaEstado;
        protected DropDownList ddlVerificaEstado;
        protected Label lblVerificaFecha;
        protected TextBox txtVerificaFecha;
        protected Label lblVerificaMedio;
        protected TextBox txtVerificaMedio;
        protected Label lblVerificaObs;
        protected TextBox txtVerificaObs;
        protected Label lblTituloVerificacion;
        /// <summary>
        /// History of verification entries for the record. Each row's cell at index 5 carries the
        /// entry date, which with the employee code and consecutive identifies the entry for the
        /// edit and delete commands.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid dgAcademicaVerifica;
        protected System.Web.UI.WebControls.Label lblVerificaHistorial;
        /// <summary>
        /// Consecutive of the record being saved. btnAceptar_Click sets it, from the query string
        /// or computed for a new record, before GuardarVerificacion reads it in insert mode, so
        /// that order must hold.
        /// </summary>
        private decimal dConsecutivo = default(decimal);
        /// <summary>
        /// Receives the Consecutivo query value when it parses during an insert; a record arriving
        /// from the portability path then reuses that number instead of a newly computed one.
        /// </summary>
        private decimal dConsecutivoPortabilidad = default(decimal);
        protected System.Web.UI.WebControls.Panel pnlMensajeEncabezado;
        /// <summary>
        /// Holds "1" when the form was opened from a portability request. It is kept on the page so
        /// that btnAceptar_Click, on a later postback, shows pnlMensajePie instead of redirecting
        /// after the insert.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdEsPortabilidad;
        protected System.Web.UI.WebControls.Panel pnlMensajePie;
        //para llave primaria
        protected System.Web.UI.WebControls.HiddenField hdCodEmpleado, hdConsecutivo;

        /// <summary>
        /// Built in AcademicaUC_Init from the session certificate. Every loader, data class and
        /// service in this control is created with it, so none may be used before Init has run.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private EvbeLio.GE.Proceso.AcademicaVerificacionPrc _VerificacionServicios = null;
        /// <summary>
        /// Created on first use and reused for the rest of the request with the shared Motor. It
        /// reads, inserts, updates and deletes verification entries for the grid, the verification
        /// section and GuardarVerificacion.
        /// </summary>
        private EvbeLio.GE.Proceso.AcademicaVerificacionPrc VerificacionServicios
        {
            get
            {
                if (_VerificacionServicios == null)
                    _VerificacionServicios = new EvbeLio.GE.Proceso.AcademicaVerificacionPrc(Motor);
                return _VerificacionServicios;
            }
        }

        private EvbeLio.GE.Proceso.AcademicaEstadoVerificaPrc _VerificaEstadoServicios = null;
        /// <summary>
        /// Created on first use with the shared Motor; used only to list the verification states
        /// bound to ddlVerificaEstado.
        /// </summary>
        private EvbeLio.GE.Proceso.AcademicaEstadoVerificaPrc VerificaEstadoServicios
        {
            get
            {
                if (_VerificaEstadoServicios == null)
                    _VerificaEstadoServicios = new EvbeLio.GE.Proceso.AcademicaEstadoVerificaPrc(Motor);
                return _VerificaEstadoServicios;
            }
        }

        /// <summary>
        /// Runs after Init, so Motor already exists. Every request re-reads the mode fields and
        /// re-registers the client scripts. Everything inside the !IsPostBack block happens once,
        /// and the bound lists and field values then survive postbacks through view state.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // On postback the anti-forgery token is checked before anything else. A
                    // failing check leaves a message and rethrows, so no handler for that postback
                    // runs.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = this.Page.Request.Params["Modo"];
            sIdMenu = this.Page.Request.Params["IdMenu"];

            // The lookup buttons open client-side searches that write the chosen code and name
            // into the textboxes given by ClientID. The institution search receives a filter
            // expression restricting which institutions it lists.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodInstitucion.Attributes.Add("onclick", BuscarGEPPJs.BuscarInstitucionIl("EsEducativa = 'S'", txtCodInstitucion.ClientID, txtInstitucion.ClientID));
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            if (!this.Page.IsPostBack)
            {
                //AreaConocimiento
                using (EvbeLio.BS.BD.AreaConocimientoLsSel LSareaConocimiento = new EvbeLio.BS.BD.AreaConocimientoLsSel(this.Motor, false))
                {
                    // The area and time-unit lists depend on no other choice, so they are bound
                    // once here. The modality and education-level lists are bound later because
                    // they depend on the selected study type.
                    LSareaConocimiento.CargarDatos();
                    this.ddlCodAreaConocimiento.DataSource = LSareaConocimiento.DataSource;
                    this.ddlCodAreaConocimiento.DataTextField = LSareaConocimiento.DataTextField;
                    this.ddlCodAreaConocimiento.DataValueField = LSareaConocimiento.DataValueField;
                    this.ddlCodAreaConocimiento.DataBind();
                }

                using (EvbeLio.PP.BD.MedidaTiempoLsSel LSMediTiempo = new EvbeLio.PP.BD.MedidaTiempoLsSel(this.Motor, false))
                {
                    LSMediTiempo.CargarDatos();
                    this.ddlCodMedidaTiempo.DataSource = LSMediTiempo.DataSource;
                    this.ddlCodMedidaTiempo.DataTextField = LSMediTiempo.DataTextField;
                    this.ddlCodMedidaTiempo.DataValueField = LSMediTiempo.DataValueField;
                    this.ddlCodMedidaTiempo.DataBind();
                }
                // Called directly with null arguments to apply the starting study type. It styles
                // the graduation labels, sets chkAcreditado and binds the modality and level lists
                // for that type.
                ddlCodTipoEstudio_SelectedIndexChanged(null, null);

                // The education-level checkbox is made visible only for this menu; when checked,
                // btnAceptar_Click also updates the employee's own education level.
                if (this.sIdMenu == "PPHVAC")
                    this.chkNivelEducacion.Visible = true;

                // In update mode the keys are copied into hidden fields for Eliminar. This first
                // CargarDatos selects the stored study type, so FillCombosModalidadNivelEducacion
                // below binds the modality and level lists for it. decimal.Parse throws if either
                // key is missing or not a number.
                if (this.sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdConsecutivo.Value = Page.Request.Params["Consecutivo"];
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Consecutivo"]));

                }

                //Cargar combos de modalidad academica y nivel de educación
                FillCombosModalidadNivelEducacion();

                // Second load, now that the lists match the stored study type. The stored modality
                // and level can now be found and selected; the first call may not have found them
                // while the lists still held the options of the starting type.
                if (sModo == "U")
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Consecutivo"]));

                // Re-applies the required or optional label style after loading. The stored
                // Acreditado value may differ from what the study-type handler set earlier, and
                // the labels must follow the loaded values.
                if ((ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase)) && chkAcreditado.Checked)
                {
                    lblActaGrado.CssClass = lblFechaGrado.CssClass = lblLibro.CssClass = lblFolio.CssClass = "FormaEtiqueta";
                }
                else
                {
                    lblActaGrado.CssClass = lblFechaGrado.CssClass = lblLibro.CssClass = lblFolio.CssClass = "FormaEtiquetaOpcional";
                }


                // sModo must be present here, since a missing Modo parameter makes this call
                // throw. Insert mode has no history to show, so the grid and its title are hidden;
                // update mode binds the verification grid.
                if (sModo.Equals("I", StringComparison.OrdinalIgnoreCase))
                {
                    lblVerificaHistorial.Visible = dgAcademicaVerifica.Visible = false;
                }
                else if (sModo.Equals("U", StringComparison.OrdinalIgnoreCase))
                {
                    CargarDataGridVerifica();
                }

                // Binds every verification state returned by the service. The value and text
                // fields named here must match the columns of that result.
                var objres = VerificaEstadoServicios.CargarFiltro(null, null);
                ddlVerificaEstado.DataSource = objres;
                ddlVerificaEstado.DataValueField = "CodAcademicaEstadoVerifica";
                ddlVerificaEstado.DataTextField = "AcademicaEstadoVerifica";
                ddlVerificaEstado.DataBind();
                // The placeholder with value "0" means no verification throughout this control. In
                // update mode it is rendered disabled so the user cannot choose it again; the
                // third constructor argument only sets the server-side Enabled flag.
                var listItem = new ListItem("Seleccione...", "0", true);
                if (sModo.Equals("U", StringComparison.OrdinalIgnoreCase))
                    listItem.Attributes.Add("disabled", "disabled");
                ddlVerificaEstado.Items.Insert(0, listItem);
                // With no VerificaModo in view state, this clears the section in insert mode; in
                // update mode it preselects and shows the latest stored verification.
                this.AdministrarControlesVerificacion(false, null);

                if (string.Compare(sModo, "I", true) == 0)
                {
                    // Portability path, taken only in insert mode when the referring URL contains
                    // "solicitud" and the session holds a portability object. The record whose
                    // CONSECUTIVO matches the query value is copied into the form.
                    // Convert.ToDecimal turns a missing value into 0. When no record matches,
                    // FirstOrDefault gives null and CargarDatos returns without changes.
                    if (Request.UrlReferrer != null && !string.IsNullOrWhiteSpace(Request.UrlReferrer.AbsoluteUri) && Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud") && Session["PPPortabilidadInfo"] != null)
                    {
                        PortabilidadE obj = Session["PPPortabilidadInfo"] as PortabilidadE;
                        if (obj != null && obj.Empleado != null)
                        {
                            this.hdEsPortabilidad.Value = "1";
                            this.pnlMensajeEncabezado.Visible = true;
                            this.CargarDatos(obj.Academica.FirstOrDefault(x => x.CONSECUTIVO == Convert.ToDecimal(this.Request.Params["Consecutivo"])));
                        }
                    }
                }
            }
            // Cleared at the end of every Load. Change and click handlers run after Load, so the
            // messages they write are kept.
            this.lblMensajes.Text = "";
        }
        /// <summary>
        /// Binds the modality and education-level lists to the subsets for the currently selected
        /// study type, so it must run after that type is selected. Errors are logged and shown as a
        /// message rather than thrown.
        /// </summary>
        private void FillCombosModalidadNivelEducacion()
        {
            try
            {
                //la modalidad varia de acuerdo al Tipo de estudio
                string codTipoEstudio = this.ddlCodTipoEstudio.SelectedValue;

                using (EvbeLio.GE.BD.ModalidadAcademicaSubConjuntoLsSel LSmodalidadAcademica = new EvbeLio.GE.BD.ModalidadAcademicaSubConjuntoLsSel(this.Motor, false, codTipoEstudio))
                {
                    LSmodalidadAcademica.CargarDatos();
                    this.ddlCodModalidadAcademica.DataSource = LSmodalidadAcademica.DataSource;
                    this.ddlCodModalidadAcademica.DataTextField = LSmodalidadAcademica.DataTextField;
                    this.ddlCodModalidadAcademica.DataValueField = LSmodalidadAcademica.DataValueField;
                    this.ddlCodModalidadAcademica.DataBind();
                }



                using (EvbeLio.GE.BD.NivelEducacionSubConjuntoLsSelGE LsNivelEducacion = new EvbeLio.GE.BD.NivelEducacionSubConjuntoLsSelGE(this.Motor, false, codTipoEstudio))
                {
                    LsNivelEducacion.CargarDatos();
                    this.ddlCodNivelEducacion.DataSource = LsNivelEducacion.DataSource;
                    this.ddlCodNivelEducacion.DataTextField = LsNivelEducacion.DataTextField;
                    this.ddlCodNivelEducacion.DataValueField = LsNivelEducacion.DataValueField;
                    this.ddlCodNivelEducacion.DataBind();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = "Error al cargar la informacion existente.";
            }
        }



        /// <summary>
        /// Builds Motor from the object stored in session under "Certificado". Load and every
        /// handler depend on this having run first.
        /// </summary>
        private void AcademicaUC_Init(object sender, EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        #region "Eventos Formulario"

        /// <summary>
        /// InitializeComponent must run before base.OnInit. base.OnInit raises Init, and
        /// AcademicaUC_Init is only attached inside InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodTipoEstudio.SelectedIndexChanged += new System.EventHandler(this.ddlCodTipoEstudio_SelectedIndexChanged);
            this.ddlCodModalidadAcademica.SelectedIndexChanged += new System.EventHandler(this.ddlCodModalidadAcademica_SelectedIndexChanged);
            this.txtCodInstitucion.TextChanged += new System.EventHandler(this.txtCodInstitucion_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AcademicaUC_Init);
            this.dgAcademicaVerifica.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgAcademicaVerifica_PageIndexChanged);
            this.dgAcademicaVerifica.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAcademicaVerifica_EditCommand);
            this.dgAcademicaVerifica.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAcademicaVerifica_DeleteCommand);
            this.dgAcademicaVerifica.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAcademicaVerifica_ItemDataBound);
        }
        #endregion



        /// <summary>
        /// Save handler. Validation runs as an else-if chain in which the first failure wins and
        /// only its message is shown; only a clean chain reaches the insert or update. LD is
        /// disposed in the finally block on every path.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            // Read from the hidden field so that the portability flag set on the first request is
            // still known on this postback.
            bool esPortabilidad = this.hdEsPortabilidad.Value.Equals("1");
            EvbeLio.GE.BD.AcademicaBD LD = new EvbeLio.GE.BD.AcademicaBD(this.Motor);
            try
            {
                // The order matters. Format checks come before the decimal.Parse and
                // DateTime.Parse calls further down the chain, so those parses only see strings
                // that passed EsNumero or EsFecha. Acta and graduation date are demanded only for
                // study types S and T with Acreditado checked; Folio and Libro are demanded
                // whenever Acreditado is checked. ValidacionVerificacion runs last and writes its
                // own message through the out parameter. Example: an end date one month before the
                // start date stops the chain with the end-before-start message.
                using (EvbeLio.GE.BD.UtilGEBD BD = new EvbeLio.GE.BD.UtilGEBD(this.Motor))
                {
                    //Validar ingreso de datos 
                    if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
                        sMensaje = "El Empleado no es válido";
                    else if (this.txtPrograma.Text == "")
                        sMensaje = "Debe ingresar el Programa";
                    else if (this.ddlCodTipoEstudio.SelectedValue.Equals(string.Empty))
                        sMensaje = "El Tipo de estudio no es válido";
                    else if (this.txtCodInstitucion.Text == "" || !Validar.EsNumero(this.txtCodInstitucion.Text))
                        sMensaje = "La Institución no es válida";
                    else if (this.txtFechaIni.Text != "" && !Validar.EsFecha(this.txtFechaIni.Text))
                        sMensaje = "La Fecha Inicial no es válida";
                    else if (this.txtFechaFin.Text != "" && !Validar.EsFecha(this.txtFechaFin.Text))
                        sMensaje = "La Fecha Final no es válida";
                    else if (this.txtFechaGrado.Text != "" && !Validar.EsFecha(this.txtFechaGrado.Text))
                        sMensaje = "La Fecha grado no es válida";
                    else if (this.txtIntensidad.Text != "" && !Validar.EsNumero(this.txtIntensidad.Text))
                        sMensaje = "La Intensidad no es válida";
                    else if (this.txtPeriodoAprobado.Text != "" && !Validar.EsNumero(this.txtPeriodoAprobado.Text))
                        sMensaje = "El Periodo Aprobado no es válido";
                    else if (BD.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text)) == "")
                        sMensaje = "El Empleado no existe";
                    else if (BD.ValidaInstitucion(decimal.Parse(this.txtCodInstitucion.Text)) == "")
                        sMensaje = "La Institución no existe";
                    else if (this.txtFechaIni.Text != "" && this.txtFechaFin.Text != "" && DateTime.Parse(this.txtFechaFin.Text) < DateTime.Parse(this.txtFechaIni.Text))
                        sMensaje = "La Fecha Final no puede ser menor a la fecha Inicial";
                    else if ((ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase)) && string.IsNullOrWhiteSpace(this.txtActaGrado.Text) && chkAcreditado.Checked)
                        sMensaje = "Debe ingresar el Acta Grado";
                    else if ((ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase)) && (string.IsNullOrWhiteSpace(this.txtFechaGrado.Text) && !Validar.EsFecha(this.txtFechaGrado.Text)) && chkAcreditado.Checked)
                        sMensaje = "La Fecha de Grado no es válida";
                    else if (this.chkAcreditado.Checked && string.IsNullOrWhiteSpace(this.txtFolio.Text))
                        sMensaje = "Debe ingresar el Folio";
                    else if (this.chkAcreditado.Checked && string.IsNullOrWhiteSpace(this.txtLibro.Text))
                        sMensaje = "Debe ingresar el Libro";
                    else if (!ValidacionVerificacion(out sMensaje))
                        sMensaje = sMensaje;
                    else
                    {
                        //Validar restricciones para guardar
                        string strFiltroEditar = string.Empty;//Si esta editando es diferente de el actual
                        // In update mode the duplicate filters exclude the record being edited, so
                        // it is never reported as a duplicate of itself; with Consecutivo 3 the
                        // prefix is "CONSECUTIVO <> 3 AND ". This also stores the consecutive in
                        // dConsecutivo.
                        if (this.sModo.Equals("U", StringComparison.OrdinalIgnoreCase) && decimal.TryParse(this.Page.Request.Params["Consecutivo"], out dConsecutivo))
                            strFiltroEditar = "CONSECUTIVO <> " + dConsecutivo.ToString() + " AND ";

                        #region ValidacionesDuplicados
                        // Loads the employee's academic rows; every duplicate check below filters
                        // LD.DataSourceFiltro after this call.
                        LD.Seleccionar(decimal.Parse(this.txtCodEmpleado.Text));
                        // Type B allows one record per modality. Single quotes in the modality
                        // value are doubled for the DataTable filter syntax, so a value O'X is
                        // written into the filter as 'O''X'.
                        if (string.Compare(this.ddlCodTipoEstudio.SelectedValue, "B", true) == 0 && LD.DataSourceFiltro.Select(strFiltroEditar + "(CODTIPOESTUDIO = 'B' AND CODMODALIDADACADEMICA = '" + this.ddlCodModalidadAcademica.SelectedValue.Replace("'", "''") + "')").Length != 0)
                        {
                            sMensaje = "Ya existe un tipo de estudio '" + this.ddlCodTipoEstudio.SelectedItem.Text
                                + "' con modalidad '" + this.ddlCodModalidadAcademica.SelectedItem.Text + "'";
                        }
                        else if ((ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase))
                            && !string.IsNullOrWhiteSpace(this.txtActaGrado.Text) && !string.IsNullOrWhiteSpace(this.txtFechaGrado.Text))
                        {
                            // Insert only: an S or T record is rejected if any stored S or T row
                            // has the same acta or the same graduation date, and either match is
                            // enough. A stored row without a graduation date is compared as
                            // DateTime.MinValue.
                            if (sModo.Equals("I") && LD.DataSourceFiltro.AsEnumerable().Any(x => (x.Field<string>("codtipoestudio") == "S" || x.Field<string>("codtipoestudio") == "T")
                                && (x.Field<string>("actagrado") == this.txtActaGrado.Text
                                || (x.Field<DateTime?>("fechagrado") ?? DateTime.MinValue).Date == Fecha.ParseFecha(this.txtFechaGrado.Text).Date)))
                                sMensaje = "Ya existe un estudio con la misma fecha y acta de grado";
                            else
                            {
                                // Otherwise, and always in update mode, the program name is
                                // compared with every other S or T row after both pass through
                                // UtilHG.LimpiarTexto, ignoring case; the first match stops the
                                // loop. This branch only runs when acta and graduation date are
                                // both filled.
                                DataRow[] drsExistenMismoPrograma = LD.DataSourceFiltro.Select($"{strFiltroEditar}(CODTIPOESTUDIO = 'S' OR CODTIPOESTUDIO = 'T')");
                                string strProgramaSinEspacios = UtilHG.LimpiarTexto(this.txtPrograma.Text);
                                for (int i = 0; i < drsExistenMismoPrograma.Length; i++)
                                {
                                    string strProgramaExistenciaSinEspacios = UtilHG.LimpiarTexto(drsExistenMismoPrograma[i]["PROGRAMA"].ToString());
                                    if (string.Compare(strProgramaExistenciaSinEspacios, strProgramaSinEspacios, true) == 0)
                                    {
                                        sMensaje = "Ya existe un programa con el mismo nombre";
                                        break;
                                    }
                                }
                            }
                        }
                        else if (string.Compare(this.ddlCodTipoEstudio.SelectedValue, "I", true) == 0 && LD.DataSourceFiltro.Select($"{strFiltroEditar}(CODTIPOESTUDIO = 'I' AND CODINSTITUCION = '" + this.txtCodInstitucion.Text + "')").Length != 0)
                        {
                            // Type I: the rows with the same institution are fetched again with
                            // the filter used in the condition above. A program-name match after
                            // UtilHG.LimpiarTexto, ignoring case, counts as a duplicate. The
                            // institution code reached this filter only after passing EsNumero.
                            DataRow[] drsExistenMismoPrograma = LD.DataSourceFiltro.Select($"{strFiltroEditar}(CODTIPOESTUDIO = 'I' AND CODINSTITUCION = '" + this.txtCodInstitucion.Text + "')");
                            string strProgramaSinEspacios = UtilHG.LimpiarTexto(this.txtPrograma.Text);
                            for (int i = 0; i < drsExistenMismoPrograma.Length; i++)
                            {
                                string strProgramaExistenciaSinEspacios = UtilHG.LimpiarTexto(drsExistenMismoPrograma[i]["PROGRAMA"].ToString());
                                if (string.Compare(strProgramaExistenciaSinEspacios, strProgramaSinEspacios, true) == 0)
                                {
                                    sMensaje = "Ya existe un programa con el mismo nombre para la institución ingresada";
                                    break;
                                }
                            }
                        }
                        #endregion
                    }
                    // Saving only starts when no check left a message. Failures inside the save
                    // are caught below and shown in lblMensajes instead of being thrown.
                    if (sMensaje == "")
                    {

                        #region Insertar/Actualizar
                        try
                        {
                            // Optional fields stay DBNull.Value when their box is empty, so the
                            // record stores nulls rather than empty strings or zero. Filled ones
                            // are converted only after the earlier checks proved their format.
                            object FechaIni = DBNull.Value;
                            if (this.txtFechaIni.Text != "")
                                FechaIni = Convert.ToDateTime(this.txtFechaIni.Text);
                            object FechaFin = DBNull.Value;
                            if (this.txtFechaFin.Text != "")
                                FechaFin = Convert.ToDateTime(this.txtFechaFin.Text);
                            object Intensidad = DBNull.Value;
                            if (this.txtIntensidad.Text != "")
                                Intensidad = decimal.Parse(this.txtIntensidad.Text);
                            object TarjetaProfesional = DBNull.Value;
                            if (this.txtTarjetaProfesional.Text != "")
                                TarjetaProfesional = this.txtTarjetaProfesional.Text;
                            object Folio = DBNull.Value;
                            if (this.txtFolio.Text != "")
                                Folio = this.txtFolio.Text;
                            object Libro = DBNull.Value;
                            if (this.txtLibro.Text != "")
                                Libro = this.txtLibro.Text;
                            object ActaGrado = DBNull.Value;
                            if (this.txtActaGrado.Text != "")
                                ActaGrado = this.txtActaGrado.Text;
                            object FechaGrado = DBNull.Value;
                            if (this.txtFechaGrado.Text != "")
                                FechaGrado = Fecha.ParseFecha(this.txtFechaGrado.Text);
                            object PeriodoAprobado = DBNull.Value;
                            if (this.txtPeriodoAprobado.Text != "")
                                PeriodoAprobado = decimal.Parse(this.txtPeriodoAprobado.Text);

                            // The cast expects ObtenerFechaNacimiento to return a date for an
                            // employee that passed ValidaEmpleado. A start date before birth
                            // throws an ApplicationException, which the catch below turns into the
                            // on-screen message, so the record is not written.
                            DateTime dFechaNacimiento = (DateTime)BD.ObtenerFechaNacimiento(decimal.Parse(this.txtCodEmpleado.Text));

                            if (!(FechaIni == DBNull.Value) && (DateTime)FechaIni < dFechaNacimiento)
                                throw new System.ApplicationException("Fecha Inicial erronea, Menor a la fecha de Nacimiento");
                            {
                                //Actualiza nivel de educacion del empleado si se selecciona en el checkbox correspondiente
                                if (chkNivelEducacion.Checked)
                                {
                                    // When checked, the employee's own education level is set to
                                    // the level selected here before the academic record itself is
                                    // written.
                                    LD.ActualizarNivelEducacionEmpleado(decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.ddlCodNivelEducacion.SelectedItem.Value));
                                }

                                // Insert: a Consecutivo in the query string, as passed on the
                                // portability path, is reused; otherwise the next number for the
                                // employee comes from CalculaConsecutivoAcademica. dConsecutivo
                                // must be set here because GuardarVerificacion reads it
                                // afterwards.
                                if (sModo == "I")
                                {
                                    //Traer el consecutivo
                                    if (decimal.TryParse(this.Page.Request.Params["Consecutivo"], out dConsecutivoPortabilidad))
                                        dConsecutivo = dConsecutivoPortabilidad;
                                    else
                                        dConsecutivo = BD.CalculaConsecutivoAcademica(decimal.Parse(this.txtCodEmpleado.Text));

                                    // Acreditado is stored as 1 or 0. The list values are parsed
                                    // as decimals, except modality and study type, which are
                                    // passed as text.
                                    LD.Insertar(decimal.Parse(this.txtCodEmpleado.Text), dConsecutivo, FechaIni,
                                        decimal.Parse(this.ddlCodAreaConocimiento.SelectedItem.Value), this.txtPrograma.Text,
                                        decimal.Parse(this.txtCodInstitucion.Text), this.txtInstitucion.Text, FechaFin, (decimal)(chkAcreditado.Checked ? 1 : 0),
                                        this.ddlCodModalidadAcademica.SelectedItem.Value,
                                        Intensidad, decimal.Parse(this.ddlCodMedidaTiempo.SelectedItem.Value),
                                        this.ddlCodTipoEstudio.SelectedItem.Value,
                                        PeriodoAprobado,
                                        TarjetaProfesional, decimal.Parse(this.ddlCodNivelEducacion.SelectedItem.Value),
                                        ActaGrado, FechaGrado, Folio, Libro);

                                    // The verification entry is saved only after the record
                                    // exists, under the same consecutive. A portability insert
                                    // stays on the page and shows pnlMensajePie; any other insert
                                    // leaves through RedireccionDesdeCRUD.
                                    GuardarVerificacion();
                                    if (esPortabilidad)
                                        this.pnlMensajePie.Visible = true;
                                    else
                                        this.RedireccionDesdeCRUD(null, null, "S", null, null);
                                }
                                else if (sModo == "U")
                                {
                                    // Update keys come from the query string, not from the
                                    // read-only employee textbox.
                                    dConsecutivo = decimal.Parse(this.Page.Request.Params["Consecutivo"]);

                                    LD.Actualizar(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), dConsecutivo, FechaIni,
                                        decimal.Parse(this.ddlCodAreaConocimiento.SelectedItem.Value), this.txtPrograma.Text,
                                        decimal.Parse(this.txtCodInstitucion.Text), this.txtInstitucion.Text, FechaFin, (decimal)(chkAcreditado.Checked ? 1 : 0),
                                        this.ddlCodModalidadAcademica.SelectedItem.Value,
                                        Intensidad, decimal.Parse(this.ddlCodMedidaTiempo.SelectedItem.Value),
                                        this.ddlCodTipoEstudio.SelectedItem.Value,
                                        PeriodoAprobado,
                                        TarjetaProfesional, decimal.Parse(this.ddlCodNivelEducacion.SelectedItem.Value),
                                        ActaGrado, FechaGrado, Folio, Libro);

                                    GuardarVerificacion();
                                    this.RedireccionDesdeCRUD(null, null, "S", null, null);
                                }
                                else
                                    lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the save, including the birth-date check, is logged
                            // and its message is shown. The page stays open so the user can
                            // correct the input.
                            UtilHG.EventoCatch(ex);
                            lblMensajes.Text = ex.Message;
                        }
                    }
                        #endregion
                    else
                        this.lblMensajes.Text = sMensaje;
                }
            }
            finally
            {
                if (LD != null)
                    LD.Dispose();
            }
        }
        /// <summary>
        /// Fills the form from the stored record in update mode. Exactly one row is expected; any
        /// other count leaves the fields untouched and reports how many rows were read. Errors of
        /// any kind are shown as the message rather than thrown.
        /// </summary>
        private void CargarDatos(decimal CodEmpleado, decimal Consecutivo)
        {
            try
            {
                EvbeLio.GE.BD.AcademicaBD LD = new EvbeLio.GE.BD.AcademicaBD(this.Motor);
                try
                {
                    using (EvbeLio.GE.BD.UtilGEBD BD = new EvbeLio.GE.BD.UtilGEBD(this.Motor))
                    {
                        LD.Seleccionar(CodEmpleado, Consecutivo);
                        EvbeLio.GE.BD.AcademicaDs.Academica_TPPDataTable dt = (EvbeLio.GE.BD.AcademicaDs.Academica_TPPDataTable)LD.DataSource;
                        if (dt.Rows.Count == 1)
                        {
                            EvbeLio.GE.BD.AcademicaDs.Academica_TPPRow drCampos = (EvbeLio.GE.BD.AcademicaDs.Academica_TPPRow)dt.Rows[0];

                            this.txtCodEmpleado.Text = CodEmpleado.ToString();
                            // The employee is part of the record's key, so the textbox is locked
                            // along with its lookup button.
                            this.txtCodEmpleado.ReadOnly = true;
                            this.btnCodEmpleado.Enabled = false;

                            decimal dCodEmpleado = decimal.Parse(this.txtCodEmpleado.Text);
                            this.txtEmpleado.Text = BD.ValidaEmpleado(CodEmpleado);

                            // Each list is selected by value. A value missing from the list makes
                            // FindByValue return null and IndexOf give -1, which clears the
                            // selection. The modality and level lists must already be bound for
                            // the stored study type, which is why Page_Load calls this method
                            // twice.
                            this.ddlCodTipoEstudio.SelectedIndex = ddlCodTipoEstudio.Items.IndexOf(this.ddlCodTipoEstudio.Items.FindByValue(drCampos.CodTipoEstudio.ToString()));
                            this.ddlCodModalidadAcademica.SelectedIndex = ddlCodModalidadAcademica.Items.IndexOf(this.ddlCodModalidadAcademica.Items.FindByValue(drCampos.CodModalidadAcademica.ToString()));
                            this.ddlCodAreaConocimiento.SelectedIndex = ddlCodAreaConocimiento.Items.IndexOf(this.ddlCodAreaConocimiento.Items.FindByValue(drCampos.CodAreaConocimiento.ToString()));
                            this.ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(this.ddlCodNivelEducacion.Items.FindByValue(drCampos.CodNivelEducacion.ToString()));
                            this.txtPrograma.Text = drCampos.Programa;
                            this.txtCodInstitucion.Text = drCampos.CodInstitucion.ToString();
                            this.txtInstitucion.Text = drCampos.Institucion;
                            // Nullable columns are checked with their IsNull methods first,
                            // because reading a null column through a typed row throws. Fields
                            // with no stored value keep whatever text they already had.
                            if (!drCampos.IsFechaIniNull())
                                this.txtFechaIni.Text = drCampos.FechaIni.ToShortDateString();
                            if (!drCampos.IsFechaFinNull())
                                this.txtFechaFin.Text = drCampos.FechaFin.ToShortDateString();
                            if (!drCampos.IsIntensidadNull())
                                this.txtIntensidad.Text = drCampos.Intensidad.ToString();
                            this.ddlCodMedidaTiempo.SelectedIndex = ddlCodMedidaTiempo.Items.IndexOf(this.ddlCodMedidaTiempo.Items.FindByValue(drCampos.CodMedidaTiempo.ToString()));
                            if (!drCampos.IsPeriodoAprobadoNull())
                                this.txtPeriodoAprobado.Text = drCampos.PeriodoAprobado.ToString();
                            if (!drCampos.IsTarjetaProfesionalNull())
                                this.txtTarjetaProfesional.Text = drCampos.TarjetaProfesional;
                            if (!drCampos.IsActaGradoNull())
                                this.txtActaGrado.Text = drCampos.ActaGrado;
                            if (!drCampos.IsFechaGradoNull())
                                this.txtFechaGrado.Text = drCampos.FechaGrado.ToShortDateString();
                            if (!drCampos.IsFolioNull())
                                this.txtFolio.Text = drCampos.Folio;
                            if (!drCampos.IsLibroNull())
                                this.txtLibro.Text = drCampos.Libro;
                            // Acreditado is stored as a number, and 1 means checked.
                            this.chkAcreditado.Checked = drCampos.Acreditado == 1;
                        }
                        else
                        {
                            this.lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                        }
                    }
                }
                finally
                {
                    if (LD != null)
                        LD.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Fills the form from a portability model instead of the database, using the same field
        /// mapping as the database version. Nullable values are tested with HasValue, and text
        /// values are copied only when not blank. A null model changes nothing.
        /// </summary>
        private void CargarDatos(Academica_MPP Modelo)
        {
            if (Modelo == null)
                return;
            using (EvbeLio.PP.BD.ClasesGeneralesBD BD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                this.txtCodEmpleado.Text = Modelo.CODEMPLEADO.ToString();
                this.txtCodEmpleado.ReadOnly = true;
                this.btnCodEmpleado.Enabled = false;
                // The name comes through ValidaEmpleado of a different data class than in the
                // database version; the returned text is shown as the employee name.
                this.txtEmpleado.Text = BD.ValidaEmpleado(Modelo.CODEMPLEADO);
                this.ddlCodTipoEstudio.SelectedIndex = ddlCodTipoEstudio.Items.IndexOf(this.ddlCodTipoEstudio.Items.FindByValue(Modelo.CODTIPOESTUDIO.ToString()));
                this.ddlCodModalidadAcademica.SelectedIndex = ddlCodModalidadAcademica.Items.IndexOf(this.ddlCodModalidadAcademica.Items.FindByValue(Modelo.CODMODALIDADACADEMICA.ToString()));
                this.ddlCodAreaConocimiento.SelectedIndex = ddlCodAreaConocimiento.Items.IndexOf(this.ddlCodAreaConocimiento.Items.FindByValue(Modelo.CODAREACONOCIMIENTO.ToString()));
                this.ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(this.ddlCodNivelEducacion.Items.FindByValue(Modelo.CODNIVELEDUCACION.ToString()));
                this.txtPrograma.Text = Modelo.PROGRAMA;
                this.txtCodInstitucion.Text = Modelo.CODINSTITUCION.ToString();
                this.txtInstitucion.Text = Modelo.INSTITUCION;
                if (Modelo.FECHAINI.HasValue)
                    this.txtFechaIni.Text = ((DateTime)Modelo.FECHAINI).ToShortDateString();
                if (Modelo.FECHAFIN.HasValue)
                    this.txtFechaFin.Text = ((DateTime)Modelo.FECHAFIN).ToShortDateString();
                if (Modelo.INTENSIDAD.HasValue)
                    this.txtIntensidad.Text = Modelo.INTENSIDAD.ToString();
                this.ddlCodMedidaTiempo.SelectedIndex = ddlCodMedidaTiempo.Items.IndexOf(this.ddlCodMedidaTiempo.Items.FindByValue(Modelo.CODMEDIDATIEMPO.ToString()));
                if (Modelo.PERIODOAPROBADO.HasValue)
                    this.txtPeriodoAprobado.Text = Modelo.PERIODOAPROBADO.Value.ToString();
                if (!string.IsNullOrWhiteSpace(Modelo.TARJETAPROFESIONAL))
                    this.txtTarjetaProfesional.Text = Modelo.TARJETAPROFESIONAL;
                if (!string.IsNullOrWhiteSpace(Modelo.ACTAGRADO))
                    this.txtActaGrado.Text = Modelo.ACTAGRADO;
                if (Modelo.FECHAGRADO.HasValue)
                    this.txtFechaGrado.Text = ((DateTime)Modelo.FECHAGRADO).ToShortDateString();
                if (!string.IsNullOrWhiteSpace(Modelo.FOLIO))
                    this.txtFolio.Text = Modelo.FOLIO;
                if (!string.IsNullOrWhiteSpace(Modelo.LIBRO))
                    this.txtLibro.Text = Modelo.LIBRO;
                this.chkAcreditado.Checked = Modelo.ACREDITADO == decimal.One;
            }
        }
        /// <summary>
        /// Looks up the institution name whenever the code box changes, clearing the name box
        /// first. An empty or non-numeric code reports an invalid code. A numeric code with no name
        /// found reports that the institution does not exist, and a found name is copied in.
        /// Example: "abc" gives the invalid-code message; an unknown "12" gives the not-exists
        /// message.
        /// </summary>
        private void txtCodInstitucion_TextChanged(object sender, EventArgs e)
        {
            string sMensajeInstitucion = "";
            using (EvbeLio.GE.BD.UtilGEBD BD = new EvbeLio.GE.BD.UtilGEBD(this.Motor))
            {
                if ((this.txtCodInstitucion.Text != "" && Validar.EsNumero(this.txtCodInstitucion.Text)))
                    sMensajeInstitucion = BD.ValidaInstitucion(decimal.Parse(this.txtCodInstitucion.Text));

                lblMensajes.Text = "";
                this.txtInstitucion.Text = "";
            }
            string sMensaje = "";
            if (this.txtCodInstitucion.Text == "" || !Validar.EsNumero(this.txtCodInstitucion.Text))
                sMensaje = "El Código de la Institución no es válido";
            // Reaching here with no message already means the code is numeric and not empty. An
            // empty result from ValidaInstitucion is read as not found.
            if (sMensaje == "" && this.txtCodInstitucion.Text != "")
            {
                if (sMensajeInstitucion == "")
                    sMensaje = "La Institución no existe";
                else
                    this.txtInstitucion.Text = sMensajeInstitucion;
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Study types S and T make acta, graduation date, book and folio required (style
        /// FormaEtiqueta) and check Acreditado; other types make them optional and uncheck it. The
        /// modality and level lists are then rebound for the new type, which drops any earlier
        /// selection in them.
        /// </summary>
        private void ddlCodTipoEstudio_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase))
            {
                lblActaGrado.CssClass = lblFechaGrado.CssClass = lblLibro.CssClass = lblFolio.CssClass = "FormaEtiqueta";
                chkAcreditado.Checked = true;
            }
            else
            {
                lblActaGrado.CssClass = lblFechaGrado.CssClass = lblLibro.CssClass = lblFolio.CssClass = "FormaEtiquetaOpcional";
                chkAcreditado.Checked = false;
            }

            FillCombosModalidadNivelEducacion();

        }

        private void ddlCodModalidadAcademica_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Restyles the four graduation labels when Acreditado changes, without touching the study
        /// type. This follows btnAceptar_Click, which requires folio and book whenever Acreditado
        /// is checked.
        /// </summary>
        protected void chkAcreditado_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAcreditado.Checked)
            {
                lblActaGrado.CssClass = "FormaEtiqueta";
                lblFechaGrado.CssClass = "FormaEtiqueta";
                lblLibro.CssClass = "FormaEtiqueta";
                lblFolio.CssClass = "FormaEtiqueta";
            }
            else if (!chkAcreditado.Checked)
            {

                lblActaGrado.CssClass = "FormaEtiquetaOpcional";
                lblFechaGrado.CssClass = "FormaEtiquetaOpcional";
                lblLibro.CssClass = "FormaEtiquetaOpcional";
                lblFolio.CssClass = "FormaEtiquetaOpcional";
            }
        }
        /// <summary>
        /// Same pattern as the institution handler. It clears the name, validates the code, then
        /// copies the name returned by ValidaEmpleado or reports an invalid or unknown employee.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sMensajeEmpleado = "";
            using (EvbeLio.GE.BD.UtilGEBD BD = new EvbeLio.GE.BD.UtilGEBD(this.Motor))
            {
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                    sMensajeEmpleado = BD.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));

                lblMensajes.Text = "";
                this.txtEmpleado.Text = "";
            }
            string sMensaje = "";
            if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && this.txtCodEmpleado.Text != "")
            {
                if (sMensajeEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    this.txtEmpleado.Text = sMensajeEmpleado;
                }
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Choosing a state leaves edit mode for a historical entry by clearing VerificaModo; the
        /// section is then redrawn for the new state.
        /// </summary>
        protected void ddlVerificaEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ViewState["VerificaModo"] = null;
            this.AdministrarControlesVerificacion(true, null);
        }

        /// <summary>
        /// Redraws the verification section. It first resets the labels to optional and disables
        /// the date, medium and observation boxes. It then enables and labels them for the chosen
        /// state: 1 request date, 2 response date, 3 presumed-false date; the placeholder 0 also
        /// clears their text. In update mode it then either loads the entry being edited or shows
        /// the latest stored entry.
        /// </summary>
        private void AdministrarControlesVerificacion(bool CambioEstadoVerificacion, DateTime? Fecha)
        {
            this.lblTituloVerificacion.Text = "Verificación del título";
            this.lblTituloVerificacion.CssClass = "FormaEtiquetaOpcional font-weight-bold";
            Label lblEstado = this.lblVerificaEstado, lblFecha = this.lblVerificaFecha;
            this.lblVerificaMedio.CssClass = this.lblVerificaObs.CssClass = lblFecha.CssClass = lblEstado.CssClass = "FormaEtiquetaOpcional";
            TextBox txFecha = this.txtVerificaFecha, txMedio = this.txtVerificaMedio;
            this.txtVerificaObs.Enabled = txMedio.Enabled = txFecha.Enabled = false;
            if (this.ddlVerificaEstado.SelectedValue.Equals("0"))
            {
                this.lblVerificaFecha.Text = "Fecha de solicitud";
                TextBox txtFecha = this.txtVerificaFecha, txtMedio = this.txtVerificaMedio;
                this.txtVerificaObs.Text = string.Empty;
                txtMedio.Text = txtFecha.Text = string.Empty;
            }
            if (this.ddlVerificaEstado.SelectedValue.Equals("1"))
            {
                this.lblVerificaFecha.Text = "Fecha de solicitud";
                Label txtEstado = this.lblVerificaEstado, txtFecha = this.lblVerificaFecha;
                this.lblVerificaMedio.CssClass = txtFecha.CssClass = txtEstado.CssClass = "FormaEtiqueta";
                TextBox txFecha1 = this.txtVerificaFecha, txMedio1 = this.txtVerificaMedio;
                this.txtVerificaObs.Enabled = txMedio1.Enabled = txFecha1.Enabled = true;
            }
            else if (this.ddlVerificaEstado.SelectedValue.Equals("2"))
            {
                this.lblVerificaFecha.Text = "Fecha de respuesta";
                Label txtEstado = this.lblVerificaEstado, txtFecha = this.lblVerificaFecha;
                this.lblVerificaMedio.CssClass = txtFecha.CssClass = txtEstado.CssClass = "FormaEtiqueta";
                TextBox txFecha1 = this.txtVerificaFecha, txMedio1 = this.txtVerificaMedio;
                this.txtVerificaObs.Enabled = txMedio1.Enabled = txFecha1.Enabled = true;
            }
            else if (this.ddlVerificaEstado.SelectedValue.Equals("3"))
            {
                this.lblVerificaFecha.Text = "Fecha de presunto falso";
                Label txtEstado = this.lblVerificaEstado, txtFecha = this.lblVerificaFecha;
                this.lblVerificaMedio.CssClass = txtFecha.CssClass = txtEstado.CssClass = "FormaEtiqueta";
                TextBox txFecha1 = this.txtVerificaFecha, txMedio1 = this.txtVerificaMedio;
                this.txtVerificaObs.Enabled = txMedio1.Enabled = txFecha1.Enabled = true;
            }
            EvbeLio.GE.BD.AcademicaVerificacionDs.AcademicaVerificacion_TPPRow ultimaVerificacion = null;
            if (this.sModo.Equals("U"))
            {
                if (this.ViewState["VerificaModo"] != null && this.ViewState["VerificaModo"].ToString().Equals("U"))
                {
                    decimal CodEmpleado = decimal.Parse(this.Request.Params["CodEmpleado"].ToString());
                    decimal Consecutivo = decimal.Parse(this.Request.Params["Consecutivo"].ToString());
                    // Edit mode: Fecha must hold the entry date passed by the grid's edit command.
                    // The entry is loaded by employee, consecutive and that date, and the state
                    // list is pointed at its state. Date and medium stay locked.
                    var obj = this.VerificacionServicios.Seleccionar(CodEmpleado, Consecutivo, Fecha.Value);
                    this.txtVerificaFecha.Text = obj.Fecha.ToShortDateString();
                    this.txtVerificaMedio.Text = obj.Medio;
                    this.txtVerificaObs.Text = obj.IsObservacionesNull() ? string.Empty : obj.Observaciones;
                    this.txtVerificaFecha.Enabled = false;
                    this.txtVerificaMedio.Enabled = false;
                    for (int i = 0; i < this.ddlVerificaEstado.Items.Count; i++)
                    {
                        if (this.ddlVerificaEstado.Items[i].Value.Equals(obj.CodAcademicaEstadoVerifica.ToString()))
                            this.ddlVerificaEstado.Items[i].Selected = true;
                        else
                            this.ddlVerificaEstado.Items[i].Selected = false;
                    }
                }
                else
                {
                    // Without edit mode, the latest entry is shown when the placeholder or that
                    // same state is selected, leaving only observations editable. Selecting a
                    // different state leaves the boxes as enabled above, ready for a new entry.
                    ultimaVerificacion = this.VerificacionServicios.SeleccionarUltimoEstado(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Consecutivo"]));
                    if (ultimaVerificacion != null && (this.ddlVerificaEstado.SelectedValue.Equals("0") || decimal.Parse(this.ddlVerificaEstado.SelectedValue) == ultimaVerificacion.CodAcademicaEstadoVerifica))
                    {
                        for (int i = 0; i < this.ddlVerificaEstado.Items.Count; i++)
                        {
                            if (this.ddlVerificaEstado.Items[i].Value.Equals(ultimaVerificacion.CodAcademicaEstadoVerifica.ToString()))
                                this.ddlVerificaEstado.Items[i].Selected = true;
                            else
                                this.ddlVerificaEstado.Items[i].Selected = false;
                        }
                        this.txtVerificaFecha.Text = ultimaVerificacion.Fecha.ToShortDateString();
                        this.txtVerificaMedio.Text = ultimaVerificacion.Medio;
                        this.txtVerificaObs.Text = ultimaVerificacion.IsObservacionesNull() ? string.Empty : ultimaVerificacion.Observaciones;
                        this.txtVerificaFecha.Enabled = false;
                        this.txtVerificaMedio.Enabled = false;
                        this.txtVerificaObs.Enabled = true;
                    }
                }
            }
            // In edit mode the title marks the section as an edit, and only observations remain
            // editable, whatever the state branch above enabled.
            if (this.ViewState["VerificaModo"] != null && this.ViewState["VerificaModo"].ToString().Equals("U"))
            {
                this.lblTituloVerificacion.Text = "Verificación del titulo (Edición)";
                this.lblTituloVerificacion.CssClass = "FormaEtiqueta font-weight-bold";
                this.txtVerificaFecha.Enabled = this.txtVerificaMedio.Enabled = false;
                this.txtVerificaObs.Enabled = true;
            }
            ultimaVerificacion = null;
        }
        /// <summary>
        /// Checks the verification inputs before the record is saved. Nothing is checked when the
        /// placeholder "0" is selected, in either mode. In update mode without edit, a state
        /// different from the latest stored one needs a date strictly after that entry's date.
        /// After that the date must parse and the medium must be filled. A request (state 1) for
        /// study types S or T cannot predate the graduation date, and states 1 to 3 cannot be dated
        /// in the future.
        /// </summary>
        private bool ValidacionVerificacion(out string sMensaje)
        {
            sMensaje = string.Empty;
            if (!this.sModo.Equals("I", StringComparison.OrdinalIgnoreCase) || !this.ddlVerificaEstado.SelectedValue.Equals("0"))
            {
                if (this.ddlVerificaEstado.SelectedValue.Equals("0"))
                    return true;
                EvbeLio.GE.BD.AcademicaVerificacionDs.AcademicaVerificacion_TPPRow ultimaVerificacion = null;
                if (!(this.ViewState["VerificaModo"] != null && this.ViewState["VerificaModo"].ToString().Equals("U", StringComparison.OrdinalIgnoreCase)))
                    if (this.sModo.Equals("U", StringComparison.OrdinalIgnoreCase))
                {
                    ultimaVerificacion = this.VerificacionServicios.SeleccionarUltimoEstado(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Consecutivo"]));
                    // Example: recording a response on the same day as the latest stored request
                    // is rejected, since an equal date counts as too early. The message names the
                    // earlier state and uses the date label text set by
                    // AdministrarControlesVerificacion.
                    if (ultimaVerificacion != null && !this.ddlVerificaEstado.SelectedValue.Equals(ultimaVerificacion.CodAcademicaEstadoVerifica.ToString()) && Fecha.ParseFecha(this.txtVerificaFecha.Text).Date <= ultimaVerificacion.Fecha.Date)
                        sMensaje = "La " + this.lblVerificaFecha.Text + " no puede ser menor o igual a la Fecha de " + (ultimaVerificacion.CodAcademicaEstadoVerifica == decimal.One ? "solicitud" : ultimaVerificacion.CodAcademicaEstadoVerifica == 2 ? "respuesta" : "presunto falso") + " anterior";
                }
                // The format and range checks run only when the ordering check above left no
                // message.
                if (string.IsNullOrWhiteSpace(sMensaje))
                {
                    if (!Validar.EsFecha(this.txtVerificaFecha.Text))
                        sMensaje = "La " + this.lblVerificaFecha.Text + " no es válida";
                    else if (string.IsNullOrWhiteSpace(this.txtVerificaMedio.Text))
                        sMensaje = "El " + this.lblVerificaMedio.Text + " no es válido";
                    else if (decimal.Parse(this.ddlVerificaEstado.SelectedValue) == decimal.One && (this.ddlCodTipoEstudio.SelectedValue.Equals("S", StringComparison.OrdinalIgnoreCase) || this.ddlCodTipoEstudio.SelectedValue.Equals("T", StringComparison.OrdinalIgnoreCase))
                        && Fecha.ParseFecha(txtVerificaFecha.Text) < Fecha.ParseFecha(txtFechaGrado.Text))
                        sMensaje = "La " + this.lblVerificaFecha.Text + " no puede ser menor a la fecha de grado";
                    else if ((decimal.Parse(this.ddlVerificaEstado.SelectedValue) == decimal.One || decimal.Parse(this.ddlVerificaEstado.SelectedValue) == 2 || decimal.Parse(this.ddlVerificaEstado.SelectedValue) == 3)
                        && Fecha.ParseFecha(this.txtVerificaFecha.Text) > DateTime.Now.Date)
                        sMensaje = "La " + this.lblVerificaFecha.Text + " no puede ser mayor a la fecha actual";
                }
                return string.IsNullOrWhiteSpace(sMensaje);
            }
            return true;
        }
        /// <summary>
        /// Writes the verification entry after the record is saved, returning false when the
        /// placeholder is selected and nothing is written. In insert mode the keys are the employee
        /// textbox and the dConsecutivo just set by btnAceptar_Click; in update mode they come from
        /// the query string.
        /// </summary>
        private bool GuardarVerificacion()
        {
            if (!this.sModo.Equals("I", StringComparison.OrdinalIgnoreCase) || !this.ddlVerificaEstado.SelectedValue.Equals("0"))
            {
                if (this.ddlVerificaEstado.SelectedValue.Equals("0"))
                    return false;
                decimal CodEmpleado = default(decimal);
                decimal Consecutivo = default(decimal);
                // The parse only happens once the placeholder has returned early, so the value is
                // one of the bound states.
                decimal CodAcademicaEstadoVerifica = decimal.Parse(ddlVerificaEstado.SelectedValue);
                if (this.sModo.Equals("I", StringComparison.OrdinalIgnoreCase))
                {
                    CodEmpleado = decimal.Parse(txtCodEmpleado.Text);
                    Consecutivo = dConsecutivo;
                }
                else
                {
                    CodEmpleado = decimal.Parse(this.Request.Params["CodEmpleado"].ToString());
                    Consecutivo = decimal.Parse(this.Request.Params["Consecutivo"].ToString());
                }

                EvbeLio.GE.BD.AcademicaVerificacionDs.AcademicaVerificacion_TPPRow ultimaVerificacion = null;
                bool bolVerificaModoEdit = this.ViewState["VerificaModo"] != null && this.ViewState["VerificaModo"].ToString().Equals("U", StringComparison.OrdinalIgnoreCase);
                if (this.sModo.Equals("U", StringComparison.OrdinalIgnoreCase))
                {
                    // Edit mode overwrites the stored entry identified by the date held in the
                    // locked date box.
                    if (bolVerificaModoEdit)
                    {
                        this.VerificacionServicios.Actualizar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, this.txtVerificaMedio.Text, this.txtVerificaObs.Text, Fecha.ParseFecha(this.txtVerificaFecha.Text));
                    }
                    else
                    {
                        // When the selected state matches the latest entry, only an observation
                        // change, ignoring case, is written back onto that entry, so an unchanged
                        // save adds nothing. A different state, or no history at all, inserts a
                        // new entry.
                        ultimaVerificacion = this.VerificacionServicios.SeleccionarUltimoEstado(decimal.Parse(this.Request.Params["CodEmpleado"].ToString()), decimal.Parse(this.Request.Params["Consecutivo"].ToString()));
                        if (ultimaVerificacion != null)
                        {
                            if (ultimaVerificacion.CodAcademicaEstadoVerifica == decimal.Parse(this.ddlVerificaEstado.SelectedValue))
                            {
                                if ((ultimaVerificacion.IsObservacionesNull() && !string.IsNullOrWhiteSpace(this.txtVerificaObs.Text))
                                    || (!ultimaVerificacion.IsObservacionesNull() && !ultimaVerificacion.Observaciones.Equals(this.txtVerificaObs.Text, StringComparison.OrdinalIgnoreCase)))
                                    this.VerificacionServicios.Actualizar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, this.txtVerificaMedio.Text, this.txtVerificaObs.Text, Fecha.ParseFecha(this.txtVerificaFecha.Text));
                            }
                            else
                                this.VerificacionServicios.Insertar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, this.txtVerificaMedio.Text, this.txtVerificaObs.Text, Fecha.ParseFecha(this.txtVerificaFecha.Text));
                        }
                        else
                            this.VerificacionServicios.Insertar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, this.txtVerificaMedio.Text, this.txtVerificaObs.Text, Fecha.ParseFecha(this.txtVerificaFecha.Text));
                    }
                }
                else
                {
                    // Insert mode reaches here only with a real state selected, since the
                    // placeholder returned earlier.
                    if (this.sModo.Equals("I", StringComparison.OrdinalIgnoreCase) && !this.ddlVerificaEstado.SelectedValue.Equals("0"))
                    {
                        this.VerificacionServicios.Insertar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, this.txtVerificaMedio.Text, this.txtVerificaObs.Text, Fecha.ParseFecha(this.txtVerificaFecha.Text));
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attaches the delete-confirmation script to the cmdEliminar link of each data row;
        /// header, footer and pager rows are skipped.
        /// </summary>
        private void dgAcademicaVerifica_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btn = (LinkButton)e.Item.Cells[0].FindControl("cmdEliminar");
                btn.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        /// <summary>
        /// Moves to the requested page and rebinds from the service, because the grid's DataSource
        /// is not kept between requests.
        /// </summary>
        private void dgAcademicaVerifica_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                this.dgAcademicaVerifica.CurrentPageIndex = e.NewPageIndex;
                this.CargarDataGridVerifica();
            }
        }
        /// <summary>
        /// Binds every verification entry of the record named by the query keys. It is called in
        /// update mode, where CodEmpleado and Consecutivo are present; a missing key makes the
        /// parse throw.
        /// </summary>
        private void CargarDataGridVerifica()
        {
            decimal CodEmpleado = decimal.Parse(this.Request.Params["CodEmpleado"].ToString());
            decimal Consecutivo = decimal.Parse(this.Request.Params["Consecutivo"].ToString());
            this.dgAcademicaVerifica.DataSource = this.VerificacionServicios.CargarFiltro(CodEmpleado, Consecutivo, null, null, null, null);
            this.dgAcademicaVerifica.DataBind();
        }
        /// <summary>
        /// Puts the section into edit mode for the clicked entry, whose date is read from cell
        /// index 5. The view-state flag lasts until a state change clears it, and a parse failure
        /// is shown as a message.
        /// </summary>
        private void dgAcademicaVerifica_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                this.ViewState["VerificaModo"] = "U";
                this.AdministrarControlesVerificacion(false, Fecha.ParseFecha(e.Item.Cells[5].Text));
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Deletes the clicked entry by employee, consecutive and the date in cell index 5, then
        /// rebinds the grid; errors are shown as a message.
        /// </summary>
        private void dgAcademicaVerifica_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal CodEmpleado = decimal.Parse(this.Request.Params["CodEmpleado"].ToString());
                decimal Consecutivo = decimal.Parse(this.Request.Params["Consecutivo"].ToString());
                DateTime FechaVerificacion = Fecha.ParseFecha(e.Item.Cells[5].Text);
                this.VerificacionServicios.Borrar(CodEmpleado, Consecutivo, FechaVerificacion);
                this.CargarDataGridVerifica();
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
        }
        #region Eventos Botones Botonera inferior

        /// <summary>
        /// Passes true for all four flags to the inherited ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            this.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the whole academic record with the keys copied into the hidden fields in update
        /// mode; in insert mode they are empty and nothing happens. Both catch branches send the
        /// error through UtilHGPrc.EventoCatch and show the text it returns.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdConsecutivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (EvbeLio.GE.Proceso.AcademicaPrc be = new EvbeLio.GE.Proceso.AcademicaPrc(Motor))
                    {
                        be.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                        this.RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AcademicaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AcademicaUC");
            }
        }
        #endregion
    }
}
