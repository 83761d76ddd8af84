/*
 * Drives the toolbar shown above a page's edit and filter forms, mostly by writing lowercase
 * "true"/"false" strings into hidden fields. On the first request, Page_Load derives the filter
 * and new-form control IDs from IdControl, checks which .ascx files exist on disk, and picks the
 * active form. Configurar reads the public FormularioUC and FormularioFltUC references, which this
 * class never assigns. It either hides navigation or fills the button flags through
 * ConfigurarBotones, then applies request overrides such as HGA=F. The Exportar and Eliminar click
 * handlers forward to the form that implements the action.
 */
using System;
using System.Web;
using System.IO;
using System.Configuration;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System.Text.RegularExpressions;


namespace EvbeLio.Web
{

    public class PanelSuperiorUC : IUserControlFiltro
    {
        /// <summary>
        /// Help URL from the AyudaUrl app setting; it stays empty when the key cannot be read.
        /// </summary>
        private string sAyudaUrl;
        private AppSettingsReader configurationAppSettings;

        /// <summary>
        /// Menu code from IdMenu, overwritten by IDMM when both are present; it is only set on
        /// non-postback requests.
        /// </summary>
        protected string sIdMenu = string.Empty;
        /// <summary>
        /// IdControl from the request, read only on non-postback requests, so it stays empty on
        /// postbacks.
        /// </summary>
        protected string sIdControl = string.Empty;
        protected string sIDMM = string.Empty;
        protected string sUrlBotonActivo = string.Empty;
        protected bool bEsBuscar = false;
        protected bool bEsCrear = false;
        private EVROLIN.HG.BD.Motor Motor;
        public IUserControl FormularioUC;
        public IUserControlFiltro FormularioFltUC;

        protected System.Web.UI.WebControls.HiddenField hdHG_IdControl;
        protected System.Web.UI.HtmlControls.HtmlAnchor btnHG_Nuevo;
        protected System.Web.UI.HtmlControls.HtmlAnchor btnHG_Filtro;
        protected System.Web.UI.WebControls.LinkButton btnHG_Filtrar;
        protected System.Web.UI.WebControls.LinkButton btnHG_Exportar;
        protected System.Web.UI.WebControls.LinkButton btnHG_Eliminar;
        protected System.Web.UI.WebControls.HiddenField HG_NavegacionActiva;
        protected System.Web.UI.WebControls.HiddenField HG_FormularioHabilitado;
        protected System.Web.UI.WebControls.HiddenField HG_FormularioNuevoDisponible;
        protected System.Web.UI.WebControls.HiddenField HG_FormActivo;
        protected System.Web.UI.WebControls.HiddenField HG_FormFiltroId;
        protected System.Web.UI.WebControls.HiddenField HG_FormNuevoId;
        protected System.Web.UI.WebControls.HiddenField HG_FormFiltroExportar;
        protected System.Web.UI.WebControls.HiddenField HG_FormFiltroEliminar;
        protected System.Web.UI.WebControls.HiddenField HG_FormFiltroNuevo;
        protected System.Web.UI.WebControls.HiddenField HG_FormGuardar;
        protected System.Web.UI.WebControls.HiddenField HG_FormExportar;
        protected System.Web.UI.WebControls.HiddenField HG_FormEliminar;
        protected System.Web.UI.WebControls.HiddenField HG_FormNuevo;
        protected System.Web.UI.WebControls.HiddenField HG_FormEditar;
        protected System.Web.UI.WebControls.HiddenField HG_EsPostBack;
        protected System.Web.UI.WebControls.HiddenField HG_FormModo;
        protected System.Web.UI.WebControls.HiddenField HG_FiltroRedireccionPersonalizada;
        protected System.Web.UI.WebControls.HiddenField HG_FormFiltroNuevoEsPersonalizado;
        protected System.Web.UI.WebControls.Panel HG_PanelSuperiorNavegacion;


        private void Page_Load(object sender, EventArgs e)
        {
            // Default client flags, set on every load before Configurar or ConfigurarBotones may
            // override them.
            HG_NavegacionActiva.Value = true.ToString().ToLower();
            HG_FormularioHabilitado.Value = false.ToString().ToLower();
            HG_FormularioNuevoDisponible.Value = true.ToString().ToLower();
            // Without the HV parameter, a child control named HumanoPanelSuperiorUC is cast to
            // HtmlForm and its runat attribute is blanked.
            if (Request.Params["HV"] == null)
            {
                var masterCtl = this.FindControl("HumanoPanelSuperiorUC");
                if (masterCtl != null)
                {
                    var form = (System.Web.UI.HtmlControls.HtmlForm)masterCtl;
                    if (form != null)
                        form.Attributes["runat"] = string.Empty;
                }
            }
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"]));
            LeerConfiguracion();

            // Modo is copied on every request, postbacks included, and is null when the parameter
            // is absent.
            HG_FormModo.Value = Request.Params["Modo"];
            if (!Page.IsPostBack)
            {
                HG_EsPostBack.Value = false.ToString().ToLower();
                if (Request.Params["IdMenu"] != null) sIdMenu = (Request.Params["IdMenu"].ToString());
                if (Request.Params["IdControl"] != null) sIdControl = (Request.Params["IdControl"].ToString());
                // IDMM is read after IdMenu, so it wins when both are given.
                if (Request.Params["IDMM"] != null) sIdMenu = (Request.Params["IDMM"]);

                // Without IdControl the whole toolbar is hidden and no form IDs are set.
                if (string.IsNullOrWhiteSpace(sIdControl))
                {
                    this.Visible = false;
                }
                else
                {

                    this.Visible = true;


                    string sIdControlNuevo = null;
                    string sIdControlFiltro = null;

                    // FLTUC is tested before UC because every filter ID also ends in UC.
                    // "ClientesFltUC" pairs with "ClientesUC", "ClientesUC" pairs with
                    // "ClientesFltUC", and an ID with neither suffix gets no filter form.
                    if (sIdControl.ToUpper().EndsWith("FLTUC"))
                    {//Se ha indicado el ID control del Filtro
                        sIdControlFiltro = sIdControl;
                        // This replacement is not anchored and ignores case, so every "FltUC" in
                        // the ID changes. The one in the UC branch rewrites only a trailing "UC".
                        sIdControlNuevo = Regex.Replace(sIdControl, "FltUC", "UC", RegexOptions.IgnoreCase);

                    }
                    else if (sIdControl.ToUpper().EndsWith("UC"))
                    {//Se ha indicado el ID control del Nuevo
                        sIdControlNuevo = sIdControl;                        
                        sIdControlFiltro = Regex.Replace(sIdControl, "UC$", "FltUC", RegexOptions.IgnoreCase);
                    }else
	                {
                        sIdControlNuevo = sIdControl;                        
	                }

                    HG_FormFiltroId.Value = sIdControlFiltro;
                    HG_FormNuevoId.Value = sIdControlNuevo;
                    // The new form is active by default; the file checks below can switch it.
                    HG_FormActivo.Value = sIdControlNuevo;//En caso de indicar solo el control form nuevo


                    //Comprobar si existen fisicamente los formularios nuevo y filtro
                    bool bNuevoCon = false;
                    bool bFiltroCon = false;
                    string sRutaClase = string.Empty;
                    if (!string.IsNullOrWhiteSpace(sIdControlNuevo))
                    {
                        // Each control ID is resolved to a .ascx file under the application root,
                        // and a null or blank ID leaves its flag false.
                        sRutaClase = Path.Combine(Server.MapPath("~"), sIdControlNuevo) + ".ascx";
                        bNuevoCon = System.IO.File.Exists(sRutaClase);
                    }
                    if (!string.IsNullOrWhiteSpace(sIdControlFiltro))
                    {
                        sRutaClase = Path.Combine(Server.MapPath("~"), sIdControlFiltro) + ".ascx";
                        bFiltroCon = System.IO.File.Exists(sRutaClase);
                    }

                    //Solo en el caso en que exista uno de los dos controles a configurar y que no exista ambos,
                    //se ajusta el formulario activo al existente
                    if (!bNuevoCon || !bFiltroCon)//Comprobar si falta alguno de los dos
                    {
                        // If the new form file is missing, the filter becomes active and Nuevo is
                        // disabled, even when the filter file is missing too. Filtro is disabled
                        // only when the new form exists and the filter does not.
                        if (!bNuevoCon)//no existe el form Nuevo
                        {
                            HG_FormActivo.Value = HG_FormFiltroId.Value;
                            btnHG_Nuevo.Disabled = true;
                        }
                        else if (!bFiltroCon)//No existe el form Filtro
                        {
                            HG_FormActivo.Value = HG_FormNuevoId.Value;
                            btnHG_Filtro.Disabled = true;
                        }
                    }
                }
            }
            else
                HG_EsPostBack.Value = true.ToString().ToLower();

        }
        private void LeerConfiguracion()
        {
            // AppSettingsReader.GetValue throws when the key is absent, and the empty catch then
            // leaves sAyudaUrl as an empty string.
            configurationAppSettings = new AppSettingsReader();
            sAyudaUrl = "";
            try { sAyudaUrl = ((string)(configurationAppSettings.GetValue("AyudaUrl", typeof(System.String)))); }
            catch { }

        }


        protected override void OnInit(EventArgs e)
        {
            // The base Init runs before Page_Load is attached; the Load stage comes later, so the
            // handler still fires.
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);

        }


        #region Configuración de los botones de ejecución del Filtro del formulario

        /// <summary>
        /// Ejecutar la exportación de los datos
        /// 
        /// Mostrar por pantalla el mismo control
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        protected void btnHG_Exportar_Click(object sender, EventArgs e)
        {
            // When either form reference is unset, the hosting page's Configuracion is called, if
            // the page implements IMasterPage. The export then reads FormularioFltUC.
            EVROLIN.HG.Web.IMasterPage oMaster = Page as IMasterPage;
            if (FormularioUC == null || FormularioFltUC == null)
            {
                if (oMaster != null)
                    oMaster.Configuracion();
            }
            if (FormularioFltUC.bImplementaExportar)
                FormularioFltUC.Exportar();
        }


        /// <summary>
        /// Ejecutar la eliminación de los datos seleccionados
        /// 
        /// Mostrar por pantalla el mismo control
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        protected void btnHG_Eliminar_Click(object sender, EventArgs e)
        {
            EVROLIN.HG.Web.IMasterPage oMaster = Page as IMasterPage;
            if (FormularioUC == null || FormularioFltUC == null)
            {
                if (oMaster != null)
                    oMaster.Configuracion();
            }

            // Deletion goes to the edit form, not the filter form, with a null argument.
            if (FormularioUC.bImplementaEliminar) FormularioUC.Eliminar(null);

        }


        #endregion



        /// <summary>
        /// Ajustar y configurar los componentes actuales del control con el formulario cargado en la pagina actual
        /// </summary>
        public void Configurar()
        {

            // Navigation is hidden when FormularioUC exists and lacks it, or else when
            // FormularioFltUC exists and lacks it; a null form counts as supporting navigation.
            // The buttons and the active form are set only when both checks pass.
            if (!ValidarPanelActivo()) return;

            if (FormularioUC != null && !FormularioUC.bImplementaNavegacion)
            {
                HG_PanelSuperiorNavegacion.CssClass += " invisible";
                HG_NavegacionActiva.Value = false.ToString().ToLower();//Indicar que el sistema de navegacion esta desactivado
            }
            else
            {//Implementa el sistema de navegacion
                HG_NavegacionActiva.Value = true.ToString().ToLower();//Indicar que el sistema de navegacion esta activo

                if (FormularioFltUC != null && !FormularioFltUC.bImplementaNavegacion)
                {
                    HG_PanelSuperiorNavegacion.CssClass += " invisible";
                    HG_NavegacionActiva.Value = false.ToString().ToLower();//Indicar que el sistema de navegacion esta desactivado
                }
                else
                {//Implementa el sistema de navegacion
                    HG_NavegacionActiva.Value = true.ToString().ToLower();//Indicar que el sistema de navegacion esta activo


                    //Comprobar el filtro activo   
                    string sControIdActivo = HG_FormActivo.Value;
                    // An empty active form falls back to sIdControl, which is itself empty on
                    // postbacks.
                    if (string.IsNullOrWhiteSpace(sControIdActivo))
                    {
                        sControIdActivo = sIdControl;
                        HG_FormActivo.Value = sControIdActivo;
                    }
                    if (!string.IsNullOrWhiteSpace(sControIdActivo))
                    {
                        // Same suffix order as in Page_Load: FLTUC must be checked first.
                        if (sControIdActivo.ToUpper().EndsWith("FLTUC"))
                            ConfigurarBotones(false, true);
                        else if (sControIdActivo.ToUpper().EndsWith("UC"))
                            ConfigurarBotones(true, false);
                    }
                    if (FormularioUC != null)
                    {
                        //Redireccion personalizada
                        if (!string.IsNullOrWhiteSpace(FormularioUC.FiltroRedireccionPersonalizado))
                            HG_FiltroRedireccionPersonalizada.Value = FormularioUC.FiltroRedireccionPersonalizado + "&HGA=F";
                        // Without any HGA parameter, a form that reports bFormularioNuevoActivo as
                        // false starts on the filter form.
                        if (!FormularioUC.bFormularioNuevoActivo && Request["HGA"] == null)
                            HG_FormActivo.Value = HG_FormFiltroId.Value;

                        //Texto personalizado del boton nuevo
                        if (!string.IsNullOrWhiteSpace(FormularioUC.BotonNuevoTextoPersonalizado))
                        {
                            btnHG_Nuevo.InnerHtml = FormularioUC.BotonNuevoTextoPersonalizado;
                            HG_FormFiltroNuevoEsPersonalizado.Value = true.ToString().ToLower();//Indicar para el llamado directo del script
                        }
                    }
                    // HGA=F, compared ignoring case, is applied last, so it overrides every
                    // earlier choice of active form.
                    if (string.Compare(Request.Params["HGA"], "F", true) == 0)
                        HG_FormActivo.Value = HG_FormFiltroId.Value;

                }
            }



        }

        /// <summary>
        /// Administrar los botones del panel del filtro
        /// </summary>
        private void ConfigurarBotones(bool bFormActivoUC, bool bFormActivoFltUC)
        {

            if (!ValidarPanelActivo()) return;

            //Configurar el formulario de edición
            if (FormularioUC != null)
            {
                // The edit form never exports, and its other capability flags are copied as
                // lowercase strings. A form without bFormularioNuevoDisponible also forces the
                // filter as the active form, undoing the choice made in Page_Load or Configurar.
                HG_FormExportar.Value = false.ToString().ToLower();
                HG_FormEliminar.Value = FormularioUC.bImplementaEliminar.ToString().ToLower();
                HG_FormEditar.Value = FormularioUC.bImplementaEditar.ToString().ToLower();
                HG_FormularioHabilitado.Value = FormularioUC.bFormularioHabilitado.ToString().ToLower();
                HG_FormularioNuevoDisponible.Value = FormularioUC.bFormularioNuevoDisponible.ToString().ToLower();

                //Si el formulario no admite nuevo evitar que se active el form nuevo
                if (!FormularioUC.bFormularioNuevoDisponible)
                    HG_FormActivo.Value = HG_FormFiltroId.Value;

                HG_FormNuevo.Value = FormularioUC.bImplementaNuevo.ToString().ToLower();
                HG_FormGuardar.Value = FormularioUC.bImplementaGuardar.ToString().ToLower();
            }

            // Filter capabilities are written only when a filter form is set; otherwise those
            // hidden fields keep whatever value they already had.
            if (FormularioFltUC != null)
            {
                //Configurar filtro
                HG_FormFiltroExportar.Value = FormularioFltUC.bImplementaExportar.ToString().ToLower();
                HG_FormFiltroEliminar.Value = FormularioFltUC.bImplementaEliminar.ToString().ToLower();
                HG_FormFiltroNuevo.Value = FormularioFltUC.bImplementaNuevo.ToString().ToLower();
            }

        }

        private bool ValidarPanelActivo()
        {
            return true;
        }

        /// <summary>
        /// Calls the base class's three-flag ConfigurarBotones, not this class's private two-flag
        /// version.
        /// </summary>
        public override void Exportar()
        {
            base.ConfigurarBotones(false, true, true);
        }
    }


}
