/*
 * Edits one employment link record of an employee through an ASP.NET user control. On first load
 * it binds the lookup lists, reads mode, origin and employee from the query string, and in update
 * mode, or from a portability object kept in session, fills the form from stored data; on every
 * request it restyles the mandatory labels from configuration. Change handlers on dates, codes and
 * lists refill dependent fields, chiefly the payroll entry date, the retirement liquidation date
 * and the continuity data, through VinculacionPrc and lookup classes. On accept, Validaciones
 * throws the first broken rule, then the button handler checks schedules, inserts or updates the
 * record, updates the LDAP user when a retirement cause is set, and redirects by origin. All
 * database work goes through the Motor built in the Init handler from the session certificate, so
 * Init must run before Load and every handler, and fields such as sModo, sOrigen and
 * dtFechaRetiroLiq hold values for one request only.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.PP.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using System.Web;
using EvbeLio.PP.Modelo;
using System.Data;
using EVROLIN.HG.Comun;
using System.Configuration;
using EvbeLio.PP.Proceso;
using EvbeLio.CL.BD;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace EvbeLio.PP.Web
{
    using HG = EVROLIN.HG;
    using ActoAdministrativoLsSel = EvbeLio.PP.BD.ActoAdministrativoLsSel;

    /// <summary>
    /// Derives from IUserControl, whose Modo, Configuracion, ConfigurarBotones, MostrarMensajes and
    /// RedireccionDesdeCRUD members are used here; the control itself supplies the form logic,
    /// validation and persistence calls for one link record.
    /// </summary>
    public class VinculacionUC : IUserControl
    {
        /// <summary>
        /// Per-request values re-read in Page_Load: sModo comes from the base Modo, where "I"
        /// selects insert and "U" update in every test below; sOrigen comes from Origen and
        /// defaults to "1"; the two Origen flags only matter as empty or non-empty, marking arrival
        /// from the appointment or transfer flows.
        /// </summary>
        string sModo, sIdMenu, sCodCargoEmpresa, sCodDependencia, sOrigen, sOrigenNombramiento, sOrigenTraslados;
        /// <summary>
        /// Kept as object so Page_Load can replace a missing DetOrigen or DetOrigen2 with
        /// DBNull.Value and pass it unchanged to Insertar, where it is written as a database null.
        /// </summary>
        object oDetOrigen, oDetOrigen2;
        decimal dCodEmpleado;
        /// <summary>
        /// Data access engine shared by every method, validator and handler; it is created in
        /// VinculacionUC_Init from the certificate in session, so it is null until the Init event
        /// has run.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Keys handed to UtilHGBD.EsObligatorio to ask whether appointment, possession and
        /// retirement act data are mandatory; the three keys that follow do the same for increment
        /// type, prescription date and transfer company, and the same keys drive both label styles
        /// and Validaciones.
        /// </summary>
        private const string sCodObligatorioActoAdmNombramiento = "PPVinNombramien";
        private const string sCodObligatorioActoAdmPosesion = "PPVinPosesion";
        private const string sCodObligatorioActoAdmRetiro = "PPVinRetiro";
        private const string sTipoIncremento = "PPTipoIncre";
        private const string sFPreescrpcion = "PPFPrescripcion";
        private const string sEmpresaTraslado = "PPEmpTraslado";
        /// <summary>
        /// Bit tested in the option mask of a continuity motive; when set, the continuity company
        /// code and name become mandatory. For example a mask of 3 contains the bit (3 &amp; 1 =
        /// 1), while a mask of 2 does not (2 &amp; 1 = 0).
        /// </summary>
        private const int T_REF_EMPRESACONTINUIDAD = 1;
        private string FlagFechaIngresoEmpresa = "";
        /// <summary>
        /// Act code read from configuration 6911 with default "0" and preselected in the
        /// appointment act list when the control is opened from the appointment flow; if no item
        /// has that value the list selection is cleared.
        /// </summary>
        private string sNombramientoCodActoOP = string.Empty;
        /// <summary>
        /// Stored retirement liquidation date, set only by the CargarDatos overloads; because the
        /// control object is rebuilt on each request and CargarDatos runs only on first load,
        /// during a later postback it holds DateTime.MinValue when txtRetiroFecha_TextChanged reads
        /// it.
        /// </summary>
        DateTime dtFechaRetiroLiq;

        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFechaIngresoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtFechaIngresoNomina;
        protected System.Web.UI.WebControls.Label lblFechaIngresoNomina;
        protected System.Web.UI.WebControls.DropDownList ddlCodVinculacionEstado;
        protected System.Web.UI.WebControls.DropDownList ddlCodVinculacionCategoria;
        protected System.Web.UI.WebControls.DropDownList ddlCodMetodoVacaciones;
        protected System.Web.UI.WebControls.DropDownList ddlCodCalendario;
        protected System.Web.UI.WebControls.Label lblNombramientoNumero;
        protected System.Web.UI.WebControls.Label lblNombramientoCodActoAdmin;
        protected System.Web.UI.WebControls.Label lblNombramientoFecha;
        protected System.Web.UI.WebControls.TextBox txtNombramientoNumero;
        protected System.Web.UI.WebControls.DropDownList ddlNombramientoCodActoAdmin;
        protected System.Web.UI.WebControls.TextBox txtNombramientoFecha;
        protected System.Web.UI.WebControls.Label lblPosesionNumero;
        protected System.Web.UI.WebControls.Label lblFechaEjecutoria;
        protected System.Web.UI.WebControls.Label lblTipoIncremento;
        protected System.Web.UI.WebControls.Label lblPosesionCodActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblPosesionFecha;
        protected System.Web.UI.WebControls.TextBox txtPosesionNumero;
        protected System.Web.UI.WebControls.DropDownList ddlPosesionCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtPosesionFecha;
        protected System.Web.UI.WebControls.CheckBox chkContinuidad;
        protected System.Web.UI.WebControls.Label lblFechaRetiro;
        protected System.Web.UI.WebControls.Label lblFechaRetiroLiq;
        protected System.Web.UI.WebControls.TextBox txtRetiroFecha;
        protected System.Web.UI.WebControls.TextBox txtRetiroFechaLiq;
        protected System.Web.UI.WebControls.DropDownList ddlCodCausaRetiro;
        protected System.Web.UI.WebControls.Panel pnlCodEmpresaTraslado;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtEmpresaTraslado;
        protected System.Web.UI.WebControls.Label lblCodEmpresaTraslado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpresaTraslado;
        protected System.Web.UI.WebControls.Button btnCodEmpresaTraslado;
        protected System.Web.UI.WebControls.Label lblRetiroNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblRetiroCodActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblFechaActoAdtivoRetiro;
        protected System.Web.UI.WebControls.TextBox txtRetiroNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.DropDownList ddlRetiroCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtRetiroFechaActoAdministrativo;
        protected System.Web.UI.WebControls.CheckBox chkNoConfirmado;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Panel pnlContinuidad;
        protected System.Web.UI.WebControls.Label lblContinuidadFecha;
        protected System.Web.UI.WebControls.Label lblContinuidadEmpresa;
        protected System.Web.UI.WebControls.TextBox txtContinuidadFecha;
        protected System.Web.UI.WebControls.TextBox txtContinuidadEmpresa;
        protected System.Web.UI.WebControls.Label lblCodContinuidadMotivo;
        protected System.Web.UI.WebControls.Label lblCodEmpresaContinuidad;
        protected System.Web.UI.WebControls.Label lblEmpresaContinuidad;
        protected System.Web.UI.WebControls.DropDownList ddlCodContinuidadMotivo;
        protected System.Web.UI.WebControls.TextBox txtCodEmpresaContinuidad;
        protected System.Web.UI.WebControls.Button btnCodEmpresaContinuidad;
        protected System.Web.UI.WebControls.TextBox txtEmpresaContinuidad;
        protected System.Web.UI.WebControls.CheckBox chkDesligar;
        protected System.Web.UI.WebControls.CheckBox chkMarcarLiq;
        protected System.Web.UI.WebControls.CheckBox chkHistorico;
        protected System.Web.UI.WebControls.DropDownList ddlTipoIncremento;
        /// <summary>
        /// Hidden copies of the stored company entry date and retirement date; btnAceptar_Click
        /// compares them with the edited boxes to decide whether a failed schedule check on update
        /// may be treated as passed.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdFechaIngresoEmpresa;
        protected System.Web.UI.WebControls.HiddenField hdFechaRetiro;
        /// <summary>
        /// Link number written on first update load and posted back with the form, so Eliminar can
        /// read it; in insert mode it stays empty.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdNumVinculacion;
        protected System.Web.UI.WebControls.HiddenField hdValidaSituacionLaboral;
        protected System.Web.UI.WebControls.DropDownList ddlActoAdminRevoc;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdminRevoc;
        protected System.Web.UI.WebControls.TextBox txtActoAdminNumeroRevoc;
        protected System.Web.UI.WebControls.Panel pnlRevocatoriaDerog;
        protected System.Web.UI.WebControls.Panel pnlMensajeEncabezado;
        /// <summary>
        /// Set to "1" when the form was filled from a portability request; after an insert it makes
        /// btnAceptar_Click show pnlMensajePie instead of redirecting by origin.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdEsPortabilidad;
        protected System.Web.UI.WebControls.Panel pnlMensajePie;
        protected System.Web.UI.WebControls.Label lblFechaAfiliacionNombramiento;
        protected System.Web.UI.WebControls.TextBox txtFechaAfiliacionNombramiento;
        protected System.Web.UI.WebControls.TextBox txtFechaPreescripcion;
        protected System.Web.UI.WebControls.TextBox txtFechaEjecutoria;
        protected System.Web.UI.WebControls.Label lblFechaPreescripcion;
        protected System.Web.UI.WebControls.Label lblFechaFallecimiento;
        protected System.Web.UI.WebControls.TextBox txtFechaFallecimiento;

        /// <summary>
        /// State code compared in ValidarFechaRetiro, so the liquidation date is checked against
        /// the pay frequency start only when this state is selected.
        /// </summary>
        private const int CodVinculacionEstadoActiva = 1;
        private System.Configuration.AppSettingsReader configurationAppSettings;

        /// <summary>
        /// Runs on every request: it validates the anti-forgery token, configures the CRUD buttons,
        /// reads the query values and wires the client lookups, then on first load binds the lists
        /// and fills the form, and finally reapplies the configuration-driven label styles and date
        /// locks that must also hold on postbacks.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region Anti-Forgery
            // On postbacks AntiForgery.Validate throws when the posted form token and the cookie
            // token do not match, which ends the request before any change or click handler runs.
            if (IsPostBack)
            {
                System.Web.Helpers.AntiForgery.Validate();
            }
            #endregion Anti-Forgery
            // Configuracion parses the same origin parameter that is read into sOrigen below,
            // since Request.Params ignores key case, to decide which CRUD buttons the base class
            // shows.
            Configuracion();
            lblMensajes.Text = "";

            this.sModo = this.Modo;
            sIdMenu = this.Page.Request.Params["IdMenu"];
            sOrigenNombramiento = this.Page.Request.Params["OrigenN"];
            sOrigenTraslados = this.Page.Request.Params["OrigenT"];
            // The client lookup scripts write the chosen code and name into the boxes whose client
            // IDs are given here; on the next postback the code boxes' TextChanged handlers
            // validate those codes on the server.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            btnCodEmpresaContinuidad.Attributes.Add("onclick", BuscarJs.BuscarEmpresaContinuidadIl("", this.txtCodEmpresaContinuidad.ClientID, this.txtEmpresaContinuidad.ClientID));
            btnCodEmpresaTraslado.Attributes.Add("onclick", BuscarJs.BuscarIl("EMPRESADIRECTORIO_TH", "CodEmpresa", "Empresa", "", this.txtCodEmpresaTraslado.ClientID, this.txtEmpresaTraslado.ClientID));

            sOrigen = this.Page.Request.Params["Origen"];
            oDetOrigen = this.Page.Request.Params["DetOrigen"];
            oDetOrigen2 = this.Page.Request.Params["DetOrigen2"];

            // Read before the origin defaults so the appointment-flow branch further down can
            // preselect this act code once the act lists are bound.
            sNombramientoCodActoOP = Motor.LeerConfiguracion(6911, "0").ToString();

            // A missing or empty Origen means the plain menu entry: origin "1" with both detail
            // origins null. For example a URL with none of the three parameters gives sOrigen "1"
            // and DBNull.Value in both detail fields.
            if (sOrigen == null || sOrigen.Equals(string.Empty))
            {
                sOrigen = "1";
                oDetOrigen = DBNull.Value;
                oDetOrigen2 = DBNull.Value;
            }
            // Covers an Origen that arrives without its detail values, so Insertar never receives
            // a CLR null in these two positions.
            if (oDetOrigen == null)
                oDetOrigen = DBNull.Value;
            if (oDetOrigen2 == null)
                oDetOrigen2 = DBNull.Value;

            // Configuration 6424 other than "S" hides the appointment affiliation date box and
            // label, so the field is neither rendered nor posted.
            if (Motor.LeerConfiguracion(6424, "N") != "S")
            {
                // Campo oculto
                this.txtFechaAfiliacionNombramiento.Visible = false;
                this.lblFechaAfiliacionNombramiento.Visible = false;
            }

            // OCULTAR MENU CALENDARIO EN VINCULACION (CALENDARIO.ASPX)
            string _calendario = Motor.LeerConfiguracion2("OCUL_CALEN_VIN", "N");
            string _metodovac = Motor.LeerConfiguracion2("OCUL_MVAC_VIN", "N");

            if (_calendario == "S")
                OcultarSeccion("bloque-calendario");

            if (_metodovac == "S")
                OcultarSeccion("bloque-metodo-vacaciones");

            // FIN OCULTAR MENU CALENDARIO EN VINCULACION (CALENDARIO.ASPX)

            if (!Page.IsPostBack)
            {
                // Lists are bound only on first load; their items then come back from view state
                // on postbacks, so the selections users make are kept and not overwritten by a
                // rebind.
                EvbeLio.PP.BD.VinculacionCategoriaLsSel oLsSelVinculacionCat = new VinculacionCategoriaLsSel(Motor, false, true);
                oLsSelVinculacionCat.CargarDatos();
                this.ddlCodVinculacionCategoria.DataSource = oLsSelVinculacionCat.DataSource;
                this.ddlCodVinculacionCategoria.DataTextField = oLsSelVinculacionCat.DataTextField;
                this.ddlCodVinculacionCategoria.DataValueField = oLsSelVinculacionCat.DataValueField;
                this.ddlCodVinculacionCategoria.DataBind();

                VinculacionEstadoLsSel oLsSelVinculacionEstado;
                // Alias HABVINESTREV equal to "S" picks the two-argument state list, otherwise the
                // three-argument one; CargarDatos later rebinds to the two-argument list when a
                // stored state 5 must be shown while the alias is "N".
                if (Motor.LeerAliasNumero("HABVINESTREV", "1", "N") == "S")
                    oLsSelVinculacionEstado = new VinculacionEstadoLsSel(Motor, false);
                else
                    oLsSelVinculacionEstado = new VinculacionEstadoLsSel(Motor, false, false);

                oLsSelVinculacionEstado.CargarDatos();
                this.ddlCodVinculacionEstado.DataSource = oLsSelVinculacionEstado.DataSource;
                this.ddlCodVinculacionEstado.DataTextField = oLsSelVinculacionEstado.DataTextField;
                this.ddlCodVinculacionEstado.DataValueField = oLsSelVinculacionEstado.DataValueField;
                this.ddlCodVinculacionEstado.DataBind();

                EvbeLio.PP.BD.MetodoVacacionesLsSel oLsSelVacMetodo = new MetodoVacacionesLsSel(Motor, false);
                oLsSelVacMetodo.CargarDatos();
                this.ddlCodMetodoVacaciones.DataSource = oLsSelVacMetodo.DataSource;
                this.ddlCodMetodoVacaciones.DataTextField = oLsSelVacMetodo.DataTextField;
                this.ddlCodMetodoVacaciones.DataValueField = oLsSelVacMetodo.DataValueField;
                this.ddlCodMetodoVacaciones.DataBind();

                EvbeLio.PP.BD.CalendarioLsSel oLsSelCalendario = new CalendarioLsSel(Motor, false);
                oLsSelCalendario.CargarDatos();
                this.ddlCodCalendario.DataSource = oLsSelCalendario.DataSource;
                this.ddlCodCalendario.DataTextField = oLsSelCalendario.DataTextField;
                this.ddlCodCalendario.DataValueField = oLsSelCalendario.DataValueField;
                this.ddlCodCalendario.DataBind();

                // One act query with a blank "none" item feeds three lists; each DataBind builds
                // its own item collection from the shared source, so the appointment, possession
                // and retirement selections stay independent.
                EvbeLio.PP.BD.ActoAdministrativoLsSel oLsSelActoAdmin = new ActoAdministrativoLsSel(Motor, false);
                oLsSelActoAdmin.AgregarItemNinguno = true;
                oLsSelActoAdmin.CargarDatos();
                this.ddlNombramientoCodActoAdmin.DataSource = oLsSelActoAdmin.DataSource;
                this.ddlNombramientoCodActoAdmin.DataTextField = oLsSelActoAdmin.DataTextField;
                this.ddlNombramientoCodActoAdmin.DataValueField = oLsSelActoAdmin.DataValueField;
                this.ddlNombramientoCodActoAdmin.DataBind();

                this.ddlPosesionCodActoAdministrativo.DataSource = oLsSelActoAdmin.DataSource;
                this.ddlPosesionCodActoAdministrativo.DataTextField = oLsSelActoAdmin.DataTextField;
                this.ddlPosesionCodActoAdministrativo.DataValueField = oLsSelActoAdmin.DataValueField;
                this.ddlPosesionCodActoAdministrativo.DataBind();

                this.ddlRetiroCodActoAdministrativo.DataSource = oLsSelActoAdmin.DataSource;
                this.ddlRetiroCodActoAdministrativo.DataTextField = oLsSelActoAdmin.DataTextField;
                this.ddlRetiroCodActoAdministrativo.DataValueField = oLsSelActoAdmin.DataValueField;
                this.ddlRetiroCodActoAdministrativo.DataBind();

                //TipoActoAdminRevoc
                EvbeLio.PP.BD.ActoAdministrativoLsSel oLsSelActoAdminRevoc = new ActoAdministrativoLsSel(Motor, false);
                oLsSelActoAdminRevoc.AgregarItemNinguno = true;
                oLsSelActoAdminRevoc.CargarDatos();
                this.ddlActoAdminRevoc.DataSource = oLsSelActoAdminRevoc.DataSource;
                this.ddlActoAdminRevoc.DataTextField = oLsSelActoAdminRevoc.DataTextField;
                this.ddlActoAdminRevoc.DataValueField = oLsSelActoAdminRevoc.DataValueField;
                this.ddlActoAdminRevoc.DataBind();

                // The cause and motive lists also get a blank item; its empty value is how the
                // rest of the control recognises that no retirement cause or no continuity motive
                // was chosen.
                CausaRetiroLsSel oLsSelCausaRetiro = new CausaRetiroLsSel(Motor, false);
                oLsSelCausaRetiro.AgregarItemNinguno = true;
                oLsSelCausaRetiro.CargarDatos();
                this.ddlCodCausaRetiro.DataSource = oLsSelCausaRetiro.DataSource;
                this.ddlCodCausaRetiro.DataTextField = oLsSelCausaRetiro.DataTextField;
                this.ddlCodCausaRetiro.DataValueField = oLsSelCausaRetiro.DataValueField;
                this.ddlCodCausaRetiro.DataBind();

                EvbeLio.PP.BD.ContinuidadMotivoLsSel oLsSelContMotivo = new ContinuidadMotivoLsSel(Motor, false);
                oLsSelContMotivo.AgregarItemNinguno = true;
                oLsSelContMotivo.CargarDatos();
                this.ddlCodContinuidadMotivo.DataSource = oLsSelContMotivo.DataSource;
                this.ddlCodContinuidadMotivo.DataTextField = oLsSelContMotivo.DataTextField;
                this.ddlCodContinuidadMotivo.DataValueField = oLsSelContMotivo.DataValueField;
                this.ddlCodContinuidadMotivo.DataBind();

                //Valores para cuando se ingresa este control desde el otro menú
                if (sOrigen.ToString() == "2" || sOrigen  == "10") //desde novedades de planta
                {
                    dCodEmpleado = decimal.Parse(this.Page.Request.Params["CodEmpleado"]);

                    this.txtCodEmpleado.Enabled = false;
                    this.btnCodEmpleado.Visible = false;
                    this.txtCodEmpleado.Text = dCodEmpleado.ToString();
                    this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("4"));
                    this.ddlCodVinculacionEstado.Enabled = false;
                    using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        // ValidaEmpleado returns the employee's display text, used here only to
                        // fill the name box next to the locked code.
                        this.txtEmpleado.Text = oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    }
                    
                }
                // Applied here and again after the first-load block, so the label styles are
                // recomputed on every request, postbacks included.
                ObligaActosAdministratrivosEtiqueta();

                // Configuration 6536 "S" gives the possession date label the mandatory style;
                // Validaciones enforces the same flag by demanding a valid possession date.
                if (Motor.LeerConfiguracion(6536, "N").Equals("S")) 
                    this.lblPosesionFecha.CssClass = "FormaEtiqueta hg-etiqueta"; 

                HabilitaFechaPreescripcionyEjecutoria();

                // The transfer company labels look mandatory only when EsObligatorio reports the
                // transfer key as required; Validaciones uses the same key before demanding a
                // transfer code.
                using (EVROLIN.HG.BD.UtilHGBD oUtilHG = new EVROLIN.HG.BD.UtilHGBD(Motor))
                {
                    if (oUtilHG.EsObligatorio(sEmpresaTraslado))
                    {
                        this.Label1.CssClass = "FormaEtiqueta hg-etiqueta";
                        lblCodEmpresaTraslado.CssClass  = "FormaEtiqueta hg-etiqueta";
                    }
                    else
                    {
                        this.Label1.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                        lblCodEmpresaTraslado.CssClass  = "FormaEtiquetaOpcional hg-etiqueta";
                    }
                }

                // Appointment-flow insert: the employee comes from the query string and category,
                // state and calendar are preset to values "1", "4" and "1", with the configured
                // appointment act preselected and its list locked so it cannot be changed.
                if (sModo.Equals("I") && !string.IsNullOrEmpty(sOrigenNombramiento))
                {
                    dCodEmpleado = decimal.Parse(this.Page.Request.Params["CodEmpleado"]);

                    this.txtCodEmpleado.Enabled = false;
                    this.btnCodEmpleado.Visible = false;
                    this.txtCodEmpleado.Text = dCodEmpleado.ToString();
                    this.ddlCodVinculacionCategoria.SelectedIndex = this.ddlCodVinculacionCategoria.Items.IndexOf(this.ddlCodVinculacionCategoria.Items.FindByValue("1"));//Planta
                    this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("4"));//Vinculado
                    this.ddlCodCalendario.SelectedIndex = this.ddlCodCalendario.Items.IndexOf(this.ddlCodCalendario.Items.FindByValue("1"));//Gregoriano

                    this.ddlNombramientoCodActoAdmin.SelectedIndex = this.ddlNombramientoCodActoAdmin.Items.IndexOf(this.ddlNombramientoCodActoAdmin.Items.FindByValue(sNombramientoCodActoOP));

                    this.ddlNombramientoCodActoAdmin.Enabled = false;
                    using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        this.txtEmpleado.Text = oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    }
                }

                // Transfer-flow insert only locks the employee and fills its name; the other
                // fields stay editable.
                if (sModo.Equals("I") && !string.IsNullOrEmpty(sOrigenTraslados))
                {
                    dCodEmpleado = decimal.Parse(this.Page.Request.Params["CodEmpleado"]);

                    this.txtCodEmpleado.Enabled = false;
                    this.btnCodEmpleado.Visible = false;
                    this.txtCodEmpleado.Text = dCodEmpleado.ToString();
                    using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        this.txtEmpleado.Text = oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    }
                }

                // Insert allows the historic checkbox; update disables it and enables
                // chkMarcarLiq, which Validaciones requires to be checked on non-historic updates.
                if (sModo == "I")
                {
                    chkHistorico.Enabled = true;
                    chkMarcarLiq.Enabled = false;                    
                }
                else if (sModo == "U")
                {
                    chkHistorico.Enabled = false;
                    chkMarcarLiq.Enabled = true;

                    using (VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                    {
                        // A link that already has liquidations gets its payroll entry date locked
                        // on the server with ReadOnly and in the browser with a disabled
                        // attribute.
                        if (oVinculacion.SiTienteLiquidacion(decimal.Parse(this.Page.Request.Params["Numvinculacion"])))
                        {
                            this.txtFechaIngresoNomina.ReadOnly = true;
                            this.txtFechaIngresoNomina.Attributes.Add("disabled", "disabled");
                        }

                        // With a final liquidation the retirement date is locked the same way;
                        // HabilitarControlesLiqDef, called inside CargarDatos right after, sets
                        // ReadOnly back to false when a cause is stored, while the disabled
                        // attribute added here still reaches the browser.
                        if (oVinculacion.SiTienteLiquidacionDefinitiva(decimal.Parse(this.Page.Request.Params["Numvinculacion"])))
                        {
                            this.txtRetiroFecha.ReadOnly = true;
                            this.txtRetiroFecha.Attributes.Add("disabled", "disabled");
                            base.MostrarMensajes("El empleado  ya cuenta con liquidación definitiva.", EVROLIN.HG.Comun.ExcepcionTipo.MESNAJEINFORMACION);
                        }
                    }
                }

                // Hides the employee lookup in every mode, after the branches above have set the
                // employee where it is known.
                btnCodEmpleado.Visible = false;

                // CargarDatos must run after the lists are bound, because every stored value is
                // selected with FindByValue; the number is also kept in the hidden field for
                // Eliminar.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(this.Page.Request.Params["NumVinculacion"]));
                    hdNumVinculacion.Value = this.Page.Request.Params["NumVinculacion"];
                }

                

                //AGREGADO PARA PORTABILIDAD
                if (string.Compare(sModo, "I", true) == 0)
                {
                    // Portability applies only to inserts coming from a page whose URL contains
                    // "solicitud" in any case, with a PortabilidadE holding an employee in
                    // session. The link whose NUMVINCULACION equals the NumVinculacion parameter
                    // is loaded; Convert.ToDecimal turns a missing parameter into 0, and no match
                    // yields null, which CargarDatos ignores.
                    if (this.Request.UrlReferrer != null &&
                       !string.IsNullOrWhiteSpace(this.Request.UrlReferrer.AbsoluteUri) &&
                       this.Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud") &&
                       this.Session["PPPortabilidadInfo"] != null)
                    {
                        var solicitud = (this.Session["PPPortabilidadInfo"] as PortabilidadE);
                        if (solicitud != null && solicitud.Empleado != null)
                        {
                            hdEsPortabilidad.Value = "1";
                            pnlMensajeEncabezado.Visible = true;
                            this.CargarDatos(solicitud.Vinculacion.Where(x => x.NUMVINCULACION == Convert.ToDecimal(this.Request.Params["NumVinculacion"])).FirstOrDefault());
                        }
                    }
                }
            }
            // Recomputed on each postback because the retirement label styles depend on the cause
            // currently selected, which may have changed in this request.
            ObligaActosAdministratrivosEtiqueta();
            
            if (Motor.LeerConfiguracion(6536, "N").Equals("S"))
                this.lblPosesionFecha.CssClass = "FormaEtiqueta hg-etiqueta";
            
            HabilitaFechaPreescripcionyEjecutoria();

            using (EVROLIN.HG.BD.UtilHGBD oUtilHG = new EVROLIN.HG.BD.UtilHGBD(Motor))
            {
                if (oUtilHG.EsObligatorio(sEmpresaTraslado))
                {
                    this.Label1.CssClass = "FormaEtiqueta hg-etiqueta";
                    lblCodEmpresaTraslado.CssClass = "FormaEtiqueta hg-etiqueta";
                }
                else
                {
                    this.Label1.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                    lblCodEmpresaTraslado.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                }
            }

            // Under configuration 6095 "S" the payroll entry and liquidation dates are produced by
            // ValidarFechasOcurrencia in the change handlers, so they are disabled on every
            // request unless the record is historic; this runs after the first-load code and
            // overrides any enabling done there.
            if(Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
            {
                if (!chkHistorico.Checked)
                {
                    txtFechaIngresoNomina.Enabled = false;
                    txtRetiroFechaLiq.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Attached to Init in InitializeComponent; the engine built from the session certificate
        /// is what Page_Load, Validaciones and every handler use for database access.
        /// </summary>
        private void VinculacionUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent has to run before base.OnInit, because base.OnInit raises the Init
        /// event and VinculacionUC_Init must already be attached for Motor to exist when Load
        /// arrives.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkHistorico.CheckedChanged += new System.EventHandler(this.chkHistorico_CheckedChanged);
            this.txtRetiroFecha.TextChanged += new System.EventHandler(this.txtRetiroFecha_TextChanged);
            this.txtFechaIngresoEmpresa.TextChanged += new System.EventHandler(this.txtFechaIngresoEmpresa_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.chkContinuidad.CheckedChanged += new System.EventHandler(this.chkContinuidad_CheckedChanged);
            this.ddlCodContinuidadMotivo.SelectedIndexChanged += new System.EventHandler(this.ddlCodContinuidadMotivo_SelectedIndexChanged);
            this.ddlCodVinculacionEstado.SelectedIndexChanged += new System.EventHandler(this.ddlCodVinculacionEstado_SelectedIndexChanged);
            this.txtCodEmpresaContinuidad.TextChanged += new System.EventHandler(this.txtCodEmpresaContinuidad_TextChanged);
            this.ddlCodCausaRetiro.SelectedIndexChanged += new System.EventHandler(this.ddlCodCausaRetiro_SelectedIndexChanged);
            this.txtCodEmpresaTraslado.TextChanged += new System.EventHandler(this.txtCodEmpresaTraslado_TextChanged);
            this.ddlCodMetodoVacaciones.SelectedIndexChanged += new EventHandler(this.ddlCodMetodoVacaciones_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(Page_Load);
            this.Init += new EventHandler(VinculacionUC_Init);
            txtFechaEjecutoria.TextChanged += new System.EventHandler(this.txtFechaEjecutoria_TextChanged);
            txtFechaPreescripcion.TextChanged += new System.EventHandler(this.txtFechaPreescripcion_TextChanged);

        }
        #endregion

        #region Methods

        #region Validaciones

        /// <summary>
        /// Checks the form in a fixed order and throws an ApplicationException carrying the first
        /// broken rule, so only one message is shown per attempt. btnAceptar_Click calls it before
        /// building any parameter, so nothing is written when it throws; many rules depend on
        /// configuration flags and on the EsObligatorio keys read once at the top.
        /// </summary>
        private void Validaciones()
        {
            // Se pregunta si obligan a registrar actos administrativos
            var utilHG = new UtilHGBD(Motor);
            bool EsObligadoNom = utilHG.EsObligatorio(sCodObligatorioActoAdmNombramiento);
            bool EsObligadoPos = utilHG.EsObligatorio(sCodObligatorioActoAdmPosesion);
            bool EsObligadoRet = utilHG.EsObligatorio(sCodObligatorioActoAdmRetiro);
            bool EsObligadoTip = utilHG.EsObligatorio(sTipoIncremento);
            bool EsObligadoFPre = utilHG.EsObligatorio(sFPreescrpcion);
            bool EsObligadoTras = utilHG.EsObligatorio(sEmpresaTraslado);
            // Configuration 6910 is a comma list of state codes that need revocation data, default
            // "0". For "3,5" the array is {"3","5"}; Contains compares whole strings, so an entry
            // written as " 5" with a space does not match the selected value "5".
            string[] EstadosDes = Motor.LeerConfiguracion(6910, "0").Split(new char[] { ',' });

            using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                // The employee code must be numeric before anything else, because many later rules
                // parse it with decimal.Parse.
                if (this.txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    throw new System.ApplicationException("El Código del Empleado no es válido");

                // Historic records need only a valid payroll entry date no earlier than the
                // company entry date; DateTime.Parse throws FormatException when the company date
                // is empty or invalid, and the caller's general catch shows that message.
                if (chkHistorico.Checked)
                {
                    if (this.txtFechaIngresoNomina.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIngresoNomina.Text))
                        throw new System.ApplicationException("La Fecha Ingreso Nómina no es válida");
                    if (System.DateTime.Parse(txtFechaIngresoNomina.Text) < System.DateTime.Parse(txtFechaIngresoEmpresa.Text))
                        throw new System.ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                }
                else
                {
                    // Non-historic records go through the full set of field rules that follows.
                    if (this.txtFechaIngresoEmpresa.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaIngresoEmpresa.Text))
                        throw new System.ApplicationException("La Fecha Ingreso Empresa no es válida");
                    if (this.ddlCodVinculacionCategoria.SelectedItem.Value == "")
                        throw new System.ApplicationException("La categoría de vinculación no es correcta");
                    // Uses a non-short-circuit | so both sides are evaluated: the appointment date
                    // must be a valid date when it is filled in or when appointment acts are
                    // mandatory. An empty date with optional acts passes; "31/02" with optional
                    // acts still fails.
                    if ((this.txtNombramientoFecha.Text != "" | EsObligadoNom) && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtNombramientoFecha.Text))
                        throw new System.ApplicationException("La Fecha de Nombramiento no es válida");
                    if ((this.ddlNombramientoCodActoAdmin.SelectedItem.Value == "" & EsObligadoNom))
                        throw new System.ApplicationException("El Acto Administrativo de Nombramiento no es válido");
                    // The possession date also becomes required when configuration 6536 is "S",
                    // matching the label style set in Page_Load.
                    if ((this.txtPosesionFecha.Text != "" | EsObligadoPos || Motor.LeerConfiguracion(6536, "N").Equals("S")) && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtPosesionFecha.Text))
                        throw new System.ApplicationException("La Fecha de Posesion no es válida");
                    if ((this.ddlPosesionCodActoAdministrativo.SelectedItem.Value == "" & EsObligadoPos))
                        throw new System.ApplicationException("El Acto Administrativo  de Posesion es invalido");
                    if (this.txtContinuidadFecha.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtContinuidadFecha.Text))
                        throw new System.ApplicationException("La Fecha de Continuidad no es válida");
                    if (this.txtRetiroFecha.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha Retiro no es válida");
                    if (this.txtRetiroFechaLiq.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFechaLiq.Text))
                        throw new System.ApplicationException("La Fecha Retiro Liquidación no es válida");
                    // An empty result from ValidaEmpleado means the employee code has no matching
                    // employee.
                    if (this.txtCodEmpleado.Text != "" && oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text)) == "")
                        throw new System.ApplicationException("El Empleado no existe");
                    // On update the user must check chkMarcarLiq, confirming that in-process
                    // liquidations are marked, before a non-historic record can be saved.
                    if (sModo == "U" && !this.chkMarcarLiq.Checked)
                        throw new System.ApplicationException("No se ha chequeado la opción de marcar las liquidaciones en proceso");
                    if (chkHistorico.Checked && ddlCodCausaRetiro.SelectedItem.Value == "")
                        throw new System.ApplicationException("El retiro es obligatorio");
                    if (chkHistorico.Checked && ddlCodCausaRetiro.SelectedItem.Value == "")
                        throw new System.ApplicationException("El retiro es obligatorio");

                    // States listed in configuration 6910 need a chosen appointment act, a valid
                    // revocation act date and a revocation act number.
                    if (EstadosDes.Contains(ddlCodVinculacionEstado.SelectedValue))
                    {
                        //Validar que Acto Admin no Sea nulo
                        if (ddlNombramientoCodActoAdmin.SelectedValue == "")
                            throw new System.ApplicationException("El Tipo de Acto No es valido.");
                        //Validar Fecha Acto Admin/ Revoc no sea nulo	
                        if (txtFechaActoAdminRevoc.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaActoAdminRevoc.Text))
                            throw new System.ApplicationException("La Fecha Acto Admin Revocatoria No es valida.");
                        //Validar Numero de Acto Admin/ Revoc no sea nulo
                        if (txtActoAdminNumeroRevoc.Text == "")
                            throw new System.ApplicationException("El Numero Acto Admin Revocatoria No es valido.");

                        // On update such a state is refused when the link already has
                        // liquidations, and the stored state limits the change: from stored state
                        // 2 no listed state may be chosen, and from a listed state only that same
                        // state may be kept. With list {"5","7"}: stored 5 to 5 passes, stored 5
                        // to 7 is refused, stored 2 to 5 is refused.
                        if (sModo == "U")
                        {
                            //Validar problemas de liquidación
                            using (VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                            {
                                if (oVinculacion.SiTienteLiquidacion(decimal.Parse(this.Page.Request.Params["Numvinculacion"])))
                                    throw new System.ApplicationException("Vinculacion cuenta con liquidación, NO se puede aplicar este estado.");
                            }
                            //Validar Transición estado: Comprobar si el movimiento es consistente
                            decimal CodEstadoVinculacion = oClaseGen.ObtenerEstadoVinculacion(decimal.Parse(this.Page.Request.Params["NumVinculacion"].ToString()));
                            if (CodEstadoVinculacion == 2 || (EstadosDes.Contains(CodEstadoVinculacion.ToString()) && ddlCodVinculacionEstado.SelectedValue != CodEstadoVinculacion.ToString()))//Cambio de desvinculado a otro estado no permitido.
                                throw new System.ApplicationException("No se puede cambiar del estado " + oClaseGen.ObtenerDescripcionEstadoVinculacion(CodEstadoVinculacion) + " a " + oClaseGen.ObtenerDescripcionEstadoVinculacion(decimal.Parse(ddlCodVinculacionEstado.SelectedValue)));
                        }
                    }
                }

                // A chosen retirement cause makes the retirement date and its liquidation date
                // mandatory and valid; the retirement act date, act and number are also required
                // when the retirement act key is mandatory.
                if ((this.ddlCodCausaRetiro.SelectedValue != null) && !this.ddlCodCausaRetiro.SelectedValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // Validaciones campos obligatorios
                    if (txtRetiroFecha.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha del Retiro no es válida");

                    if (txtRetiroFechaLiq.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFechaLiq.Text))
                        throw new System.ApplicationException("La Fecha liquidación del Retiro no es válida");
                    
                    if (utilHG.EsObligatorio(sCodObligatorioActoAdmRetiro))
                    {
                        if (txtRetiroFechaActoAdministrativo.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFechaActoAdministrativo.Text))
                            throw new System.ApplicationException("La Fecha Retiro del Acto Administrativo no es válida");

                        if (this.ddlRetiroCodActoAdministrativo.SelectedValue == null || this.ddlRetiroCodActoAdministrativo.SelectedValue.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                            throw new System.ApplicationException("El Acto Administrativo Retiro no es válido");

                        if (txtRetiroNumeroActoAdministrativo.Text.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                            throw new System.ApplicationException("El Numero Acto Administrativo Retiro no es válido");
                    }
                }
                // Without declared continuity, on insert under configuration 6424 "S",
                // ContinuidadConCesantiasApi is asked for an active link of the employee at the
                // company entry date; any result means continuity data must be entered, and the
                // save is refused naming that entity.
                if (!this.chkContinuidad.Checked)
                {
                    if (Motor.LeerConfiguracion(6424, "N") == "S" &&
                        !string.IsNullOrWhiteSpace(txtCodEmpleado.Text) && !string.IsNullOrWhiteSpace(txtFechaIngresoEmpresa.Text) && sModo == "I")
                    {
                        using (ValidarContinuidadPrc _prc = new ValidarContinuidadPrc(Motor))
                        {
                            decimal _entidad = Convert.ToDecimal(Motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" + (Motor.Certificado.Entidad ?? string.Empty).Replace("'", "''") + "'", 0));
                            EmpleadoEntidadActiva _empEnt = _prc.ContinuidadConCesantiasApi(Convert.ToDecimal(txtCodEmpleado.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIngresoEmpresa.Text), false);
                            if (_empEnt != null)
                                throw new System.ApplicationException("El empleado presenta sin solución de continuidad en la entidad " + _empEnt.ENTIDAD + ", debe ingresar la información de continuidad en el formulario");
                        }
                    }
                }

                // The overlap check against the employee's other links runs only outside the
                // pensioner scheme and when configurations 133 and 6885 both equal "N" ignoring
                // case. The retirement date is passed only when it is a valid date, otherwise
                // null; mode and the NumVinculacion parameter are passed along.
                bool esPensionado = PensionadoPrc.EsEsquemaPensionado(Motor);
                if (!esPensionado && string.Compare(Motor.LeerConfiguracion(133, "N"), "N", true) == 0 && string.Compare(Motor.LeerConfiguracion(6885, "N"), "N", true) == 0)
                {
                    if (oClaseGen.ExisteVinculacionFechasCruzadas(Convert.ToDecimal(txtCodEmpleado.Text), Fecha.ParseFecha(txtFechaIngresoEmpresa.Text),
                            Validar.EsFecha(txtRetiroFecha.Text) ? new DateTime?(Fecha.ParseFecha(txtRetiroFecha.Text)) : null, sModo, this.Page.Request.Params["NumVinculacion"])
                    )
                        throw new System.ApplicationException("Las fechas se cruzan con vinculación anterior.");
                }
                // Declared continuity needs a date and a motive; the motive's option mask then
                // decides whether the continuity company code and name are required. For example
                // mask 1 requires both, mask 0 requires neither.
                if (chkContinuidad.Checked)
                {
                    if (this.txtContinuidadFecha.Text == "")
                        throw new System.ApplicationException("El campo Continuidad Fecha es obligatorio");

                    if (this.ddlCodContinuidadMotivo.SelectedItem.Value == "")
                        throw new System.ApplicationException("El campos Continuidad Motivo es obligatorio");

                    int opciones = oClaseGen.ObtenerOpcionesContinuidadMotivo(decimal.Parse(this.ddlCodContinuidadMotivo.SelectedItem.Value));

                    if (((int)opciones & T_REF_EMPRESACONTINUIDAD) == T_REF_EMPRESACONTINUIDAD)
                    {
                        if (this.txtCodEmpresaContinuidad.Text == "")
                            throw new System.ApplicationException("El campo CodEmpresa de continuidad es obligatorio");

                        if (this.txtEmpresaContinuidad.Text == "")
                            throw new System.ApplicationException("La Empresa Continuidad no existe");
                    }
                }

                // The transfer cause is recognised by its display text, so renaming that catalog
                // entry changes this rule and every other place that tests the same text. The
                // transfer company code is required only when its key is mandatory and the panel
                // is visible.
                if (ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                {
                    if (this.txtCodEmpresaTraslado.Text.Equals("") & EsObligadoTras & this.pnlCodEmpresaTraslado.Visible == true)
                        throw new System.ApplicationException("El Código de la Empresa de traslado no es válido");
                }
                //Validación 11225
                using (EvbeLio.GE.BD.UtilGEBD oUtilGE = new EvbeLio.GE.BD.UtilGEBD(Motor))
                {
                    // A state of 2 from UtilGEBD for the employee stops the save with the
                    // no-active-basic-data message, whatever the rest of the form holds.
                    if (oUtilGE.ObtenerEstadoEmpleado(decimal.Parse(this.txtCodEmpleado.Text)) == 2)
                    {
                        throw new System.ApplicationException("No existen datos basicos activos para el empleado");
                    }
                }
                // With both dates present, retirement may not precede company entry. Otherwise,
                // unless the origin is "2", configuration 1085 set to "N" refuses the save, while
                // its default "" lets it pass; for example an insert without a retirement date,
                // origin "1" and 1085 "N" is refused.
                if (this.txtFechaIngresoEmpresa.Text != "" && this.txtRetiroFecha.Text != "")
                {
                    if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtRetiroFecha.Text) < EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIngresoEmpresa.Text))
                        throw new System.ApplicationException("La Fecha de Retiro no puede ser menor a la Fecha de Ingreso a Empresa");
                }
                else if (sOrigen != "2")
                {
                    if (Motor.LeerConfiguracion(1085, "") == "N")
                        throw new System.ApplicationException("No es permitido ingresar este tipo de novedad por este módulo");
                }
                // DropDownList.Text returns the selected value, so the required appointment number
                // is skipped when the state is "4". A number of "_", "-" or empty counts as
                // missing when appointment acts are mandatory.
                if ((this.txtNombramientoNumero.Text == "_" | this.txtNombramientoNumero.Text == "-" | this.txtNombramientoNumero.Text == "") & EsObligadoNom && ddlCodVinculacionEstado.Text != "4")
                    throw new System.ApplicationException("Numero de Nombramiento NO valido");

                // Only when company entry, retirement and liquidation dates are all filled: the
                // liquidation date may not precede either of the others, and on non-historic
                // updates validarRetiroFechaIniFrecuencia must not report it as earlier than the
                // start of the pay frequency.
                if (this.txtFechaIngresoEmpresa.Text != "" && this.txtRetiroFecha.Text != "" && this.txtRetiroFechaLiq.Text != "")
                {
                    if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtRetiroFechaLiq.Text) < EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIngresoEmpresa.Text))
                        throw new System.ApplicationException("La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Ingreso a Empresa");
                    if (EVROLIN.HG.Comun.Fecha.ParseFecha(txtRetiroFechaLiq.Text) < EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFecha.Text))
                        throw new System.ApplicationException("La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Retiro");

                    if (sModo == "U" && !chkHistorico.Checked)
                    {
                        using (VinculacionPrc _prc = new VinculacionPrc(Motor))
                        {
                            if (_prc.validarRetiroFechaIniFrecuencia(txtCodEmpleado.Text, EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFechaLiq.Text)))
                                throw new System.ApplicationException("La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Inicio de la Frecuencia de Pago");
                        }
                    }
                }
                else if (this.txtNombramientoNumero.Text != "")
                {
                    using (EVROLIN.HG.Proceso.UtilHGPrc _utilHGProc = new EVROLIN.HG.Proceso.UtilHGPrc(Motor))
                    {
                        try
                        {
                            // PatronValidar throws when the text does not fit the pattern stored
                            // under this key; any exception is replaced with the message listing
                            // the allowed characters.
                            _utilHGProc.PatronValidar(EVROLIN.HG.Proceso.UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), this.txtNombramientoNumero.Text);
                        }
                        catch(Exception)
                        {
                            throw new System.ApplicationException("Numero de Nombramiento NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( - _ )");
                        }
                    }
                }

                // Same missing-number rule for the possession number, again skipped for state "4";
                // the pattern check below runs for any non-empty possession number regardless of
                // the date block.
                if ((this.txtPosesionNumero.Text == "_" | this.txtPosesionNumero.Text == "-" | this.txtPosesionNumero.Text == "") & EsObligadoPos && ddlCodVinculacionEstado.Text != "4")
                    throw new System.ApplicationException("Numero de Posesion NO valido");

                if (this.txtPosesionNumero.Text != "")
                {
                    using (EVROLIN.HG.Proceso.UtilHGPrc _utilHGProc = new EVROLIN.HG.Proceso.UtilHGPrc(Motor))
                    {
                        try
                        {
                            _utilHGProc.PatronValidar(EVROLIN.HG.Proceso.UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), this.txtPosesionNumero.Text);
                        }
                        catch(Exception)
                        {
                            throw new System.ApplicationException("Numero de Posesion NO valido, caracteres permitidos alfanumericos y los siguientes simbolos(- _ )");
                        }
                    }
                }

                //Los datos del acto administrativo vienen en el retiro
                if ((this.txtRetiroNumeroActoAdministrativo.Text == "_" | this.txtRetiroNumeroActoAdministrativo.Text == "-" | this.txtRetiroNumeroActoAdministrativo.Text == "") & EsObligadoRet && ddlCodCausaRetiro.SelectedItem.Value != "")
                    throw new System.ApplicationException("Numero de Acto Administrativo NO valido");
                // The retirement act number, required just above only when its key is mandatory
                // and a cause is chosen, is pattern-checked whenever it is filled, with the same
                // pattern key as the other two numbers.
                if (this.txtRetiroNumeroActoAdministrativo.Text != "")
                {
                    using (EVROLIN.HG.Proceso.UtilHGPrc _utilHGProc = new EVROLIN.HG.Proceso.UtilHGPrc(Motor))
                    {
                        try
                        {
                            _utilHGProc.PatronValidar(EVROLIN.HG.Proceso.UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), this.txtRetiroNumeroActoAdministrativo.Text);
                        }
                        catch(Exception)
                        {
                            throw new System.ApplicationException("Numero de Acto Administrativo NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( -  _ )");
                        }
                    }
                }

                // Increment type is required only when mandatory and visible, and
                // HabilitaFechaPreescripcionyEjecutoria makes it visible only under configuration
                // 6537 "S".
                if (ddlTipoIncremento.SelectedValue.ToString().Equals("") & EsObligadoTip && ddlTipoIncremento.Visible == true)
                    throw new System.ApplicationException("El Tipo de Incremento No es Valido.");

            }

            // Runs after the ClasesGeneralesBD block for historic and non-historic records alike:
            // a company entry date already used by another link of the employee is refused.
            using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
            {
                bool existeFecIngEmp = oVinc.ValidarFechaIngresoEmpresa(decimal.Parse(this.txtCodEmpleado.Text), this.txtFechaIngresoEmpresa.Text, this.sModo);
                if (existeFecIngEmp)
                    throw new System.ApplicationException("Fecha ingreso empresa ya existe en una vinculacion anterior para este empleado");
            }

            // Prescription and enforcement dates are checked only under configuration 6537 "S";
            // the prescription date is mandatory when its key says so, while the enforcement date
            // only has to be valid when filled.
            if (Motor.LeerConfiguracion(6537, "N").Equals("S"))
            {
                if (this.txtFechaPreescripcion.Text != "")
                {
                    if (!EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaPreescripcion.Text))
                        throw new System.ApplicationException("La Fecha Prescripción no es válida");
                }
                else if (EsObligadoFPre)
                    throw new System.ApplicationException("La Fecha Prescripción no es válida");

                if (this.txtFechaEjecutoria.Text != "")
                {
                    if (!EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaEjecutoria.Text))
                        throw new System.ApplicationException("La Fecha Ejecutoria no es válida");
                }
            }
        }

        #endregion

        /// <summary>
        /// Marca como obligatorias u opcionales las etiquetas de los actos administrativos.
        /// </summary>
        private void ObligaActosAdministratrivosEtiqueta()
        {
            // Verifica si el campo Acto administrativo es obligatorio en el formulario
            var utilHG = new UtilHGBD(Motor);
            // Reads the three mandatory flags on each call instead of caching them, so the label
            // styles always follow the current configuration and the current retirement cause.
            bool EsObligadoNom = utilHG.EsObligatorio(sCodObligatorioActoAdmNombramiento);
            bool EsObligadoPos = utilHG.EsObligatorio(sCodObligatorioActoAdmPosesion);
            bool EsObligadoRet = utilHG.EsObligatorio(sCodObligatorioActoAdmRetiro);

            if (EsObligadoNom)
            {
                lblNombramientoFecha.CssClass = "FormaEtiqueta hg-etiqueta";
                lblNombramientoCodActoAdmin.CssClass = "FormaEtiqueta hg-etiqueta";
                lblNombramientoNumero.CssClass = "FormaEtiqueta hg-etiqueta";
            }
            else
            {
                lblNombramientoFecha.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblNombramientoCodActoAdmin.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblNombramientoNumero.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }

            if (EsObligadoPos)
            {
                lblPosesionFecha.CssClass = "FormaEtiqueta hg-etiqueta";
                lblPosesionCodActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
                lblPosesionNumero.CssClass = "FormaEtiqueta hg-etiqueta";
            }
            else
            {
                lblPosesionFecha.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblPosesionCodActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblPosesionNumero.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }

            // Retirement act labels look mandatory only when the key is set and a cause is chosen,
            // the same condition Validaciones uses before demanding a retirement act number.
            if (EsObligadoRet && ddlCodCausaRetiro.SelectedItem.Value != "")
            {
                lblFechaActoAdtivoRetiro.CssClass = "FormaEtiqueta hg-etiqueta";
                lblRetiroCodActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
                lblRetiroNumeroActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
            }
            else
            {
                lblFechaActoAdtivoRetiro.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblRetiroCodActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblRetiroNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }
        }

        /// <summary>
        /// Verifica la forma en que se visualiza la caja de fecha de preescripción y fecha de ejecutoria. 
        /// (Solo si en configuración está el parametro activo)
        /// </summary>
        private void HabilitaFechaPreescripcionyEjecutoria()
        {
            // Shows prescription date, enforcement date and increment type only under
            // configuration 6537 "S", and styles the prescription and increment labels from their
            // mandatory keys. Visibility matters elsewhere: CargarDatos fills these boxes only
            // when visible, and Validaciones requires increment type only when the list is
            // visible.
            var utilHG = new UtilHGBD(Motor);
            bool sProcesoInc = (Motor.LeerConfiguracion(6537, "N").ToString() == "S") ? true : false;
            bool EsObligadoTip = utilHG.EsObligatorio(sTipoIncremento);
            bool EsObligadoFPre = utilHG.EsObligatorio(sFPreescrpcion);

            if (sProcesoInc)
            {
                txtFechaPreescripcion.Visible = true;
                lblFechaPreescripcion.Visible = true;
                if (EsObligadoFPre)
                    lblFechaPreescripcion.CssClass = "FormaEtiqueta hg-etiqueta";
                else
                    lblFechaPreescripcion.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }
            else
            {
                txtFechaPreescripcion.Visible = false;
                lblFechaPreescripcion.Visible = false;
            }
            if (sProcesoInc)
            {
                txtFechaEjecutoria.Visible = true;
                lblFechaEjecutoria.Visible = true;
            }
            else
            {
                txtFechaEjecutoria.Visible = false;
                lblFechaEjecutoria.Visible = false;
            }
            if (sProcesoInc)
            {
                lblTipoIncremento.Visible = true;
                ddlTipoIncremento.Visible = true;
                if (EsObligadoTip)
                    lblTipoIncremento.CssClass = "FormaEtiqueta hg-etiqueta";
                else
                    lblTipoIncremento.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }
            else
            {
                lblTipoIncremento.Visible = false;
                ddlTipoIncremento.Visible = false;
            }
        }

        /// <summary>
        /// Runs on postback when the code changed: the name box is cleared first, then either the
        /// found name or a single message is shown, invalid code for empty or non-numeric text,
        /// missing employee when ValidaEmpleado returns an empty text.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string NomEmpleado = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (this.txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    NomEmpleado = oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
            }

            lblMensajes.Text = "";

            this.txtEmpleado.Text = "";
            string error = "";
            if (this.txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                error = "El Código del Empleado no es válido";
            if (error == "" && this.txtCodEmpleado.Text != "")
            {
                if (NomEmpleado == "")
                    error = "El Empleado no existe";
                else
                    this.txtEmpleado.Text = NomEmpleado;
            }

            lblMensajes.Text = error;
        }

        /// <summary>
        /// Reports only format errors; an empty date sets an empty message, which also clears any
        /// earlier message in lblMensajes.
        /// </summary>
        private void txtFechaEjecutoria_TextChanged(object sender, System.EventArgs e)
        {
            string error = "";
            if (this.txtFechaEjecutoria.Text != "")
            {
                if (!EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaEjecutoria.Text))
                    error = "La Fecha Ejecutoria no es válida";
            }
            lblMensajes.Text = error;
        }

        /// <summary>
        /// Same check for the prescription date; the label is overwritten either way.
        /// </summary>
        private void txtFechaPreescripcion_TextChanged(object sender, System.EventArgs e)
        {
            string error = "";
            if (this.txtFechaPreescripcion.Text != "")
            {
                if (!EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaPreescripcion.Text))
                    error = "La Fecha Prescripcion no es válida";
            }
            lblMensajes.Text = error;
        }

        /// <summary>
        /// Carga todos los datos de la vinculación elegida
        /// </summary>
        /// <param name="NumVinculacion">Código de la vinculación</param>
        public void CargarDatos(decimal NumVinculacion)
        {
            // Fills the form from the stored record returned by VinculacionPrc.Seleccionar. The
            // lists must be bound already because each stored code is selected with FindByValue;
            // any exception, including an empty table at Rows[0], ends the load and shows its
            // message in lblMensajes.
            EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPDataTable oVincTable;
            EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPRow oVincRow;
            // Same comma list of states as in Validaciones; it decides below whether the
            // revocation panel is filled and shown.
            string[] EstadosDes = Motor.LeerConfiguracion(6910, "0").Split(new char[] { ',' });
            try
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new EvbeLio.PP.Proceso.VinculacionPrc(Motor))
                    {
                        oVincTable = oVinculacion.Seleccionar(NumVinculacion);
                    }
                    oVincRow = (EvbeLio.PP.BD.VinculacionDs.Vinculacion_TPPRow)oVincTable.Rows[0];

                    // With alias HABVINESTREV "N" and a stored state 5, the state list is rebound
                    // with the two-argument list that Page_Load uses when the alias is "S"; the
                    // stored state is selected only after this rebind, so the order matters.
                    if (Motor.LeerAliasNumero("HABVINESTREV", "1", "N") == "N" && oVincRow.CodVinculacionEstado == 5)
                    {
                        EvbeLio.PP.BD.VinculacionEstadoLsSel oLsSelVinculacionEstado = new VinculacionEstadoLsSel(Motor, false);
                        oLsSelVinculacionEstado.CargarDatos();
                        this.ddlCodVinculacionEstado.DataSource = oLsSelVinculacionEstado.DataSource;
                        this.ddlCodVinculacionEstado.DataTextField = oLsSelVinculacionEstado.DataTextField;
                        this.ddlCodVinculacionEstado.DataValueField = oLsSelVinculacionEstado.DataValueField;
                        this.ddlCodVinculacionEstado.DataBind();
                    }

                    this.txtCodEmpleado.Text = oVincRow.CodEmpleado.ToString();
                    this.txtEmpleado.Text = oClaseGen.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    this.txtCodEmpleado.ReadOnly = true;
                    // Dates are shown with ToShortDateString in the current culture; the same text
                    // is later read back with Fecha.ParseFecha and DateTime.Parse, so both sides
                    // depend on that culture.
                    this.txtFechaIngresoNomina.Text = oVincRow.FechaIngresoNomina.ToShortDateString();
                    this.txtFechaIngresoEmpresa.Text = oVincRow.FechaIngresoEmpresa.ToShortDateString();
                    // The hidden copy keeps the stored company entry date so btnAceptar_Click can
                    // tell whether the user edited it.
                    this.hdFechaIngresoEmpresa.Value = oVincRow.FechaIngresoEmpresa.ToShortDateString();
                    using (VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                    {
                        // Once liquidation records exist the company entry date is locked both as
                        // ReadOnly and as a disabled input.
                        if (oVinculacion.ValidarRegistrosLiquidacion(NumVinculacion))
                        {
                            this.txtFechaIngresoEmpresa.ReadOnly = true;
                            this.txtFechaIngresoEmpresa.Attributes.Add("disabled", "disabled");
                        }
                        // Under configuration 6424 "S" the entity code is looked up from the
                        // certificate's entity name and the fund affiliation date of this employee
                        // and link is shown when found. The employee comes from the CodEmpleado
                        // request parameter, not from the record, so a missing parameter makes
                        // decimal.Parse throw into the catch.
                        if (Motor.LeerConfiguracion(6424, "N") == "S")
                        {
                            decimal codEmpleado = decimal.Parse(Page.Request.Params["CodEmpleado"]);
                            string entidad = Motor.Certificado.Entidad;
                            string _unidEnt = oClaseGen.ObtenerDescripcion("ENTIDAD_TH", "CODCONEXION", "'" + (entidad ?? string.Empty).Replace("'", "''") + "'", "CODENTIDAD", "");
                            if (_unidEnt != "")
                            {
                                AfiliacionFondo_MFM modAfilia = oVinculacion.TraerFechaAfiliacionFondo(Convert.ToDecimal(_unidEnt), codEmpleado, NumVinculacion);
                                if (modAfilia != null)
                                {
                                    DateTime fechaAfiliac = modAfilia.FECHAAFILIACION;
                                    this.txtFechaAfiliacionNombramiento.Text = fechaAfiliac.ToShortDateString();
                                }
                            }
                        }
                    }
                    // IndexOf returns -1 when the stored code is not among the items, and
                    // assigning -1 clears that list's selection instead of failing.
                    this.ddlCodVinculacionCategoria.SelectedIndex = this.ddlCodVinculacionCategoria.Items.IndexOf(this.ddlCodVinculacionCategoria.Items.FindByValue(oVincRow.CodVinculacionCategoria.ToString()));
                    this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue(oVincRow.CodVinculacionEstado.ToString()));
                    this.ddlCodCalendario.SelectedIndex = this.ddlCodCalendario.Items.IndexOf(this.ddlCodCalendario.Items.FindByValue(oVincRow.CodCalendario.ToString()));
                    this.ddlCodMetodoVacaciones.SelectedIndex = this.ddlCodMetodoVacaciones.Items.IndexOf(this.ddlCodMetodoVacaciones.Items.FindByValue(oVincRow.CodVacacionesMetodo.ToString()));

                    // Optional columns are read only when not null, because reading a null column
                    // through a typed DataSet row throws StrongTypingException.
                    if (!oVincRow.IsNombramientoCodActoAdminNull())
                        this.ddlNombramientoCodActoAdmin.SelectedIndex = this.ddlNombramientoCodActoAdmin.Items.IndexOf(this.ddlNombramientoCodActoAdmin.Items.FindByValue(oVincRow.NombramientoCodActoAdmin.ToString()));
                    if (!oVincRow.IsNombramientoFechaNull())
                        this.txtNombramientoFecha.Text = oVincRow.NombramientoFecha.ToShortDateString();
                    if (!oVincRow.IsNombramientoNumeroNull())
                        this.txtNombramientoNumero.Text = oVincRow.NombramientoNumero;

                    if (!oVincRow.IsPosesionCodActoAdministrativoNull())
                        this.ddlPosesionCodActoAdministrativo.SelectedIndex = this.ddlPosesionCodActoAdministrativo.Items.IndexOf(this.ddlPosesionCodActoAdministrativo.Items.FindByValue(oVincRow.PosesionCodActoAdministrativo.ToString()));
                    if (!oVincRow.IsPosesionFechaNull())
                        this.txtPosesionFecha.Text = oVincRow.PosesionFecha.ToShortDateString();
                    if (!oVincRow.IsPosesionNumeroNull())
                        this.txtPosesionNumero.Text = oVincRow.PosesionNumero;

                    // A stored "S" opens the continuity panel and gives the date and motive labels
                    // the mandatory style; any other value hides the panel and uses the optional
                    // style.
                    if (oVincRow.Continuidad == "S")
                    {
                        this.chkContinuidad.Checked = true;
                        this.pnlContinuidad.Visible = true;
                        this.lblContinuidadFecha.CssClass = "FormaEtiqueta";
                        this.lblCodContinuidadMotivo.CssClass = "FormaEtiqueta";
                        if (!oVincRow.IsContinuidadEmpresaNull())
                            this.txtContinuidadEmpresa.Text = oVincRow.ContinuidadEmpresa;
                        if (!oVincRow.IsContinuidadFechaNull())
                            this.txtContinuidadFecha.Text = oVincRow.ContinuidadFecha.ToShortDateString();
                        if (!oVincRow.IsCodContinuidadMotivoNull())
                            this.ddlCodContinuidadMotivo.SelectedIndex = this.ddlCodContinuidadMotivo.Items.IndexOf(this.ddlCodContinuidadMotivo.Items.FindByValue(oVincRow.CodContinuidadMotivo.ToString()));
                        if (!oVincRow.IsCodEmpresaContinuidadNull())
                        {
                            this.txtCodEmpresaContinuidad.Text = oVincRow.CodEmpresaContinuidad.ToString();
                            this.txtEmpresaContinuidad.Text = oClaseGen.ObtenerEmpresaContinuidad(oVincRow.CodEmpresaContinuidad);
                        }
                    }
                    else
                    {
                        this.pnlContinuidad.Visible = false;
                        this.lblContinuidadFecha.CssClass = "FormaEtiquetaOpcional";
                        this.lblCodContinuidadMotivo.CssClass = "FormaEtiquetaOpcional";
                    }

                    // The cause must be selected before the HabilitarControlesLiqDef call that
                    // follows, which enables or clears the retirement section from it; the
                    // retirement dates are filled only after that call, since with no cause it
                    // empties those boxes.
                    if (!oVincRow.IsCodCausaRetiroNull())
                        this.ddlCodCausaRetiro.SelectedIndex = this.ddlCodCausaRetiro.Items.IndexOf(this.ddlCodCausaRetiro.Items.FindByValue(oVincRow.CodCausaRetiro.ToString()));

                    // Maneja obligatoriedad de campos de retiro
                    HabilitarControlesLiqDef();
                    if (!oVincRow.IsRetiroFechaNull())
                    {
                        this.txtRetiroFecha.Text = oVincRow.RetiroFecha.ToShortDateString();
                        hdFechaRetiro.Value = oVincRow.RetiroFecha.ToShortDateString();
                    }
                    if (!oVincRow.IsRetiroFechaLiqNull())
                        this.txtRetiroFechaLiq.Text = oVincRow.RetiroFechaLiq.ToShortDateString();
                    // Kept for txtRetiroFecha_TextChanged, which skips recomputing the liquidation
                    // date when the retirement date equals this value; it is set only during this
                    // first-load request.
                    if (!oVincRow.IsRetiroFechaLiqNull())
                        this.dtFechaRetiroLiq = EVROLIN.HG.Comun.Fecha.ParseFecha(oVincRow.RetiroFechaLiq.ToShortDateString());
                    if (!oVincRow.IsRetiroCodActoAdministrativoNull())
                        this.ddlRetiroCodActoAdministrativo.SelectedIndex = this.ddlRetiroCodActoAdministrativo.Items.IndexOf(this.ddlRetiroCodActoAdministrativo.Items.FindByValue(oVincRow.RetiroCodActoAdministrativo.ToString()));
                    if (!oVincRow.IsRetiroFechaActoAdministrativoNull())
                        this.txtRetiroFechaActoAdministrativo.Text = oVincRow.RetiroFechaActoAdministrativo.ToShortDateString();
                    if (!oVincRow.IsRetiroNumeroActoAdministrativoNull())
                        this.txtRetiroNumeroActoAdministrativo.Text = oVincRow.RetiroNumeroActoAdministrativo;
                    // The confirmation flag is shown inverted: "S" leaves No Confirmado unchecked,
                    // any other value checks it, and a null flag leaves it unchecked and disabled.
                    if (!oVincRow.IsRetiroConfirmadoNull())
                    {
                        if (oVincRow.RetiroConfirmado.ToString() == "S")
                        {
                            this.chkNoConfirmado.Checked = false;
                            this.chkNoConfirmado.Enabled = true;
                        }
                        else
                        {
                            this.chkNoConfirmado.Checked = true;
                            this.chkNoConfirmado.Enabled = true;
                        }
                    }
                    else
                    {
                        this.chkNoConfirmado.Checked = false;
                        this.chkNoConfirmado.Enabled = false;
                    }

                    // Origins 6 and 8 mark historic records: the historic box is checked,
                    // confirmation is switched off, and the state is forced to "2" and locked,
                    // overriding the stored state selected above.
                    if (!oVincRow.IsOrigenNull() && (oVincRow.Origen == 6 || oVincRow.Origen == 8))
                    {
                        this.chkHistorico.Checked = true;
                        this.chkNoConfirmado.Checked = false;
                        this.chkNoConfirmado.Enabled = false;
                        this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("2"));
                        this.ddlCodVinculacionEstado.Enabled = false;
                    }

                    // The transfer panel opens when the selected cause's text is the transfer
                    // text; the stored company code is validated the way
                    // txtCodEmpresaTraslado_TextChanged does it, so an invalid or unknown code is
                    // cleared and reported.
                    if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                    {
                        this.pnlCodEmpresaTraslado.Visible = true;
                        if(!oVincRow.IsCodEmpresaTrasladoNull())
                            this.txtCodEmpresaTraslado.Text = oVincRow.CodEmpresaTraslado.ToString();
                        string empresaTraslado = "";
                        string error = "";
                        using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
                        {
                            if (this.txtCodEmpresaTraslado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                                empresaTraslado = oVinc.ValidaEmpresaTraslado(this.txtCodEmpresaTraslado.Text);
                            if (this.txtCodEmpresaTraslado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                            {
                                error = "El Código de la Empresa de traslado no es válido";
                                this.txtCodEmpresaTraslado.Text = "";
                                this.txtEmpresaTraslado.Text = "";
                            }
                            if (error == "" && this.txtCodEmpresaTraslado.Text != "")
                            {
                                if (empresaTraslado == "")
                                {
                                    error = "La Empresa de traslado no existe";
                                    this.txtCodEmpresaTraslado.Text = "";
                                    this.txtEmpresaTraslado.Text = "";
                                }
                                else
                                    this.txtEmpresaTraslado.Text = empresaTraslado;
                            }
                        }
                        lblMensajes.Text = error;
                    }

                    // A null value leaves chkDesligar in the state it was rendered with.
                    if (!oVincRow.IsRetiroDesligarNull())
                    {
                        if (oVincRow.RetiroDesligar.ToString() == "S")
                        {
                            this.chkDesligar.Checked = true;
                        }
                        else
                        {
                            this.chkDesligar.Checked = false;
                        }
                    }

                    // Prescription and enforcement dates are filled only while visible, that is
                    // under configuration 6537 "S"; a null column gives an empty box.
                    if (txtFechaPreescripcion.Visible == true)
                    {
                        if (!oVincRow.IsFechaPreescripcionNull())
                            this.txtFechaPreescripcion.Text = oVincRow.FechaPreescripcion.ToShortDateString();
                        else
                            this.txtFechaPreescripcion.Text = "";
                    }
                    if (txtFechaEjecutoria.Visible == true)
                    {
                        if (!oVincRow.IsFechaEjecutoriaNull())
                            this.txtFechaEjecutoria.Text = oVincRow.FechaEjecutoria.ToShortDateString();
                        else
                            this.txtFechaEjecutoria.Text = "";
                    }
                    // Increment type: a null value or "N" selects the blank item, any other stored
                    // code is selected by value.
                    if (ddlTipoIncremento.Enabled == true)
                    {
                        if (oVincRow.IsProcesoIncrementoNull() || oVincRow.ProcesoIncremento.ToString().Equals("N"))
                            ddlTipoIncremento.SelectedValue = "";
                        else
                            ddlTipoIncremento.SelectedValue = oVincRow.ProcesoIncremento.ToString();
                    }

                    // Viabilidad fecha de fallecimiento en el proyecto de pensionados
                    if (!oVincRow.IsFechaFallecimientoNull())
                    {
                        this.txtFechaFallecimiento.Text = oVincRow.FechaFallecimiento.ToShortDateString();
                        this.txtFechaFallecimiento.Visible = true;
                        this.txtFechaFallecimiento.Enabled = true;
                        this.lblFechaFallecimiento.Visible = true;
                    }

                    // Acto administrativo Tipo de Revocatoria/Derogatoria y Fecha Acto Admin/Revoc y Numero Acto Admin/Revoc
                    if (EstadosDes.Contains(oVincRow.CodVinculacionEstado.ToString()))
                    {
                        //Tipo de Revocatoria/Derogatoria
                        if (oVincRow.IsCodActoAdmTipoRevocNull())
                            this.ddlActoAdminRevoc.SelectedValue = "";
                        else
                            this.ddlActoAdminRevoc.SelectedIndex = this.ddlActoAdminRevoc.Items.IndexOf(this.ddlActoAdminRevoc.Items.FindByValue(oVincRow.CodActoAdmTipoRevoc.ToString()));
                        //Fecha Acto Admin/Revoc
                        if (oVincRow.IsFechactoAdminRevoNull())
                            this.txtFechaActoAdminRevoc.Text = "";
                        else
                            this.txtFechaActoAdminRevoc.Text = oVincRow.FechactoAdminRevo.ToShortDateString();
                        //Numero Acto Admin/Revoc
                        if (oVincRow.IsActoAdminNumeroRevoNull())
                            this.txtActoAdminNumeroRevoc.Text = "";
                        else
                            this.txtActoAdminNumeroRevoc.Text = oVincRow.ActoAdminNumeroRevo.ToString();
                        this.pnlRevocatoriaDerog.Visible = true;
                    }

                }
            }
            catch (Exception Ex)
            {
                // Any failure, including a missing request parameter or an empty result, only
                // leaves a message; the form keeps whatever was filled before the exception.
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Carga todos los datos de la vinculación elegida
        /// </summary>
        /// <param name="Modelo">Objeto Modelo de Vinculaciones</param>
        public void CargarDatos(Vinculacion_MPP Modelo)
        {
            // Same filling as the number overload but from a portability model whose optional
            // fields are nullable; a null model leaves the form untouched. Exceptions here are not
            // caught locally and reach Page_Load.
            if (Modelo == null)
                return;

            using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (Motor.LeerAliasNumero("HABVINESTREV", "1", "N") == "N" && Modelo.CODVINCULACIONESTADO == 5)
                {
                    var oLsSelVinculacionEstado = new VinculacionEstadoLsSel(Motor, false);
                    oLsSelVinculacionEstado.CargarDatos();
                    this.ddlCodVinculacionEstado.DataSource = oLsSelVinculacionEstado.DataSource;
                    this.ddlCodVinculacionEstado.DataTextField = oLsSelVinculacionEstado.DataTextField;
                    this.ddlCodVinculacionEstado.DataValueField = oLsSelVinculacionEstado.DataValueField;
                    this.ddlCodVinculacionEstado.DataBind();
                }

                this.txtCodEmpleado.Text = Modelo.CODEMPLEADO.ToString();
                this.txtEmpleado.Text = oClaseGen.ValidaEmpleado(Modelo.CODEMPLEADO);
                this.txtCodEmpleado.ReadOnly = true;
                this.txtFechaIngresoNomina.Text = Modelo.FECHAINGRESONOMINA.ToShortDateString();
                this.txtFechaIngresoEmpresa.Text = Modelo.FECHAINGRESOEMPRESA.ToShortDateString();
                this.hdFechaIngresoEmpresa.Value = Modelo.FECHAINGRESOEMPRESA.ToShortDateString();
                // Unlike the number overload, no fund affiliation date is loaded here; only the
                // liquidation records lock the company entry date.
                using (VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                {

                    if (oVinculacion.ValidarRegistrosLiquidacion(Modelo.NUMVINCULACION))
                    {
                        this.txtFechaIngresoEmpresa.ReadOnly = true;
                        this.txtFechaIngresoEmpresa.Attributes.Add("disabled", "disabled");
                    }
                }

                this.ddlCodVinculacionCategoria.SelectedIndex = this.ddlCodVinculacionCategoria.Items.IndexOf(this.ddlCodVinculacionCategoria.Items.FindByValue(Modelo.CODVINCULACIONCATEGORIA.ToString()));
                this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue(Modelo.CODVINCULACIONESTADO.ToString()));
                this.ddlCodCalendario.SelectedIndex = this.ddlCodCalendario.Items.IndexOf(this.ddlCodCalendario.Items.FindByValue(Modelo.CODCALENDARIO.ToString()));
                this.ddlCodMetodoVacaciones.SelectedIndex = this.ddlCodMetodoVacaciones.Items.IndexOf(this.ddlCodMetodoVacaciones.Items.FindByValue(Modelo.CODVACACIONESMETODO.ToString()));
                if (Modelo.NOMBRAMIENTOCODACTOADMIN.HasValue)
                    this.ddlNombramientoCodActoAdmin.SelectedIndex = this.ddlNombramientoCodActoAdmin.Items.IndexOf(this.ddlNombramientoCodActoAdmin.Items.FindByValue(Modelo.NOMBRAMIENTOCODACTOADMIN.ToString()));
                if (Modelo.NOMBRAMIENTOFECHA.HasValue)
                    this.txtNombramientoFecha.Text = Modelo.NOMBRAMIENTOFECHA.Value.ToShortDateString();
                if (!string.IsNullOrWhiteSpace(Modelo.NOMBRAMIENTONUMERO))
                    this.txtNombramientoNumero.Text = Modelo.NOMBRAMIENTONUMERO;

                if (Modelo.POSESIONCODACTOADMINISTRATIVO.HasValue)
                    this.ddlPosesionCodActoAdministrativo.SelectedIndex = this.ddlPosesionCodActoAdministrativo.Items.IndexOf(this.ddlPosesionCodActoAdministrativo.Items.FindByValue(Modelo.POSESIONCODACTOADMINISTRATIVO.Value.ToString()));
                if (Modelo.POSESIONFECHA.HasValue)
                    this.txtPosesionFecha.Text = Modelo.POSESIONFECHA.Value.ToShortDateString();
                if (!string.IsNullOrWhiteSpace(Modelo.POSESIONNUMERO))
                    this.txtPosesionNumero.Text = Modelo.POSESIONNUMERO;

                // The continuity flag is compared with "S" ignoring case.
                if (string.Compare(Modelo.CONTINUIDAD.ToString(), "S", true) == 0)
                {
                    this.chkContinuidad.Checked = true;
                    this.pnlContinuidad.Visible = true;
                    lblContinuidadFecha.CssClass = "FormaEtiqueta";
                    lblCodContinuidadMotivo.CssClass = "FormaEtiqueta";
                    if (!string.IsNullOrWhiteSpace(Modelo.CONTINUIDADEMPRESA))
                        this.txtContinuidadEmpresa.Text = Modelo.CONTINUIDADEMPRESA;
                    if (Modelo.CONTINUIDADFECHA.HasValue)
                        this.txtContinuidadFecha.Text = Modelo.CONTINUIDADFECHA.Value.ToShortDateString();
                    if (Modelo.CODCONTINUIDADMOTIVO.HasValue)
                        this.ddlCodContinuidadMotivo.SelectedIndex = this.ddlCodContinuidadMotivo.Items.IndexOf(this.ddlCodContinuidadMotivo.Items.FindByValue(Modelo.CODCONTINUIDADMOTIVO.Value.ToString()));
                    if (Modelo.CODEMPRESACONTINUIDAD.HasValue)
                    {
                        this.txtCodEmpresaContinuidad.Text = Modelo.CODEMPRESACONTINUIDAD.Value.ToString();
                        this.txtEmpresaContinuidad.Text = oClaseGen.ObtenerEmpresaContinuidad(Modelo.CODEMPRESACONTINUIDAD.Value);
                    }
                }
                else
                {
                    this.pnlContinuidad.Visible = false;
                    lblContinuidadFecha.CssClass = "FormaEtiquetaOpcional";
                    lblCodContinuidadMotivo.CssClass = "FormaEtiquetaOpcional";
                }

                // As in the other overload, the cause is selected before HabilitarControlesLiqDef
                // runs, and the retirement dates are filled after it so they are not cleared.
                if (Modelo.CODCAUSARETIRO.HasValue)
                    this.ddlCodCausaRetiro.SelectedIndex = this.ddlCodCausaRetiro.Items.IndexOf(this.ddlCodCausaRetiro.Items.FindByValue(Modelo.CODCAUSARETIRO.Value.ToString()));

                // Maneja obligatoriedad de campos de retiro
                HabilitarControlesLiqDef();
                if (Modelo.RETIROFECHA.HasValue)
                {
                    this.txtRetiroFecha.Text = Modelo.RETIROFECHA.Value.ToShortDateString();
                    hdFechaRetiro.Value = Modelo.RETIROFECHA.Value.ToShortDateString();
                }
                if (Modelo.RETIROFECHALIQ.HasValue)
                    this.txtRetiroFechaLiq.Text = Modelo.RETIROFECHALIQ.Value.ToShortDateString();
                if (Modelo.RETIROFECHALIQ.HasValue)
                    this.dtFechaRetiroLiq = EVROLIN.HG.Comun.Fecha.ParseFecha(Modelo.RETIROFECHALIQ.Value.ToShortDateString());
                if (Modelo.RETIROCODACTOADMINISTRATIVO.HasValue)
                    this.ddlRetiroCodActoAdministrativo.SelectedIndex = this.ddlRetiroCodActoAdministrativo.Items.IndexOf(this.ddlRetiroCodActoAdministrativo.Items.FindByValue(Modelo.RETIROCODACTOADMINISTRATIVO.Value.ToString()));
                if (Modelo.RETIROFECHAACTOADMINISTRATIVO.HasValue)
                    this.txtRetiroFechaActoAdministrativo.Text = Modelo.RETIROFECHAACTOADMINISTRATIVO.Value.ToShortDateString();
                if (!string.IsNullOrWhiteSpace(Modelo.RETIRONUMEROACTOADMINISTRATIVO))
                    this.txtRetiroNumeroActoAdministrativo.Text = Modelo.RETIRONUMEROACTOADMINISTRATIVO;

                // An empty confirmation text counts like null: No Confirmado is unchecked and
                // disabled; "S" leaves it unchecked, anything else checks it.
                if (!string.IsNullOrWhiteSpace(Modelo.RETIROCONFIRMADO.ToString()))
                {
                    if (Modelo.RETIROCONFIRMADO.ToString() == "S")
                    {
                        this.chkNoConfirmado.Checked = false;
                        this.chkNoConfirmado.Enabled = true;
                    }
                    else
                    {
                        this.chkNoConfirmado.Checked = true;
                        this.chkNoConfirmado.Enabled = true;
                    }
                }
                else
                {
                    this.chkNoConfirmado.Checked = false;
                    this.chkNoConfirmado.Enabled = false;
                }

                // Validaciones para las históricas
                if (Modelo.ORIGEN.HasValue && (Modelo.ORIGEN.Value == 6 || Modelo.ORIGEN.Value == 8))
                {
                    this.chkHistorico.Checked = true;
                    this.chkNoConfirmado.Checked = false;
                    this.chkNoConfirmado.Enabled = false;
                    this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("2"));//Retirado
                    this.ddlCodVinculacionEstado.Enabled = false;
                }

                // The transfer code is copied from the model before validation; an empty text is
                // reported as an invalid code and both transfer boxes are cleared.
                if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                {
                    this.txtCodEmpresaTraslado.Text = Modelo.CODEMPRESATRASLADO.ToString();
                    this.pnlCodEmpresaTraslado.Visible = true;
                    string empresaTraslado = "";
                    string error = "";
                    using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
                    {
                        if (this.txtCodEmpresaTraslado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                            empresaTraslado = oVinc.ValidaEmpresaTraslado(this.txtCodEmpresaTraslado.Text);
                        if (this.txtCodEmpresaTraslado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                        {
                            error = "El Código de la Empresa de traslado no es válido";
                            this.txtCodEmpresaTraslado.Text = "";
                            this.txtEmpresaTraslado.Text = "";
                        }
                        if (error == "" && this.txtCodEmpresaTraslado.Text != "")
                        {
                            if (empresaTraslado == "")
                            {
                                error = "La Empresa de traslado no existe";
                                this.txtCodEmpresaTraslado.Text = "";
                                this.txtEmpresaTraslado.Text = "";
                            }
                            else
                                this.txtEmpresaTraslado.Text = empresaTraslado;
                        }
                    }
                    lblMensajes.Text = error;
                }

                if (!string.IsNullOrWhiteSpace(Modelo.RETIRODESLIGAR.ToString()))
                {
                    if (Modelo.RETIRODESLIGAR.ToString() == "S")
                    {
                        this.chkDesligar.Checked = true;
                    }
                    else
                    {
                        this.chkDesligar.Checked = false;
                    }
                }

                if (txtFechaPreescripcion.Visible == true)
                {
                    if (Modelo.FECHAPREESCRIPCION.HasValue)
                        this.txtFechaPreescripcion.Text = Modelo.FECHAPREESCRIPCION.Value.ToShortDateString();
                    else
                        this.txtFechaPreescripcion.Text = "";
                }
                if (txtFechaEjecutoria.Visible == true)
                {
                    if (Modelo.FECHAEJECUTORIA.HasValue)
                        this.txtFechaEjecutoria.Text = Modelo.FECHAEJECUTORIA.Value.ToShortDateString();
                    else
                        this.txtFechaEjecutoria.Text = "";
                }
                // Increment type is filled only while the list is visible; "N" selects the blank
                // item, otherwise the stored code is selected.
                if (ddlTipoIncremento.Visible == true)
                {
                    if (Modelo.PROCESOINCREMENTO.ToString() == null || Modelo.PROCESOINCREMENTO.ToString().Equals("N") && ddlTipoIncremento.Visible == true)
                        ddlTipoIncremento.SelectedValue = "";
                    else
                        ddlTipoIncremento.SelectedValue = Modelo.PROCESOINCREMENTO.ToString();
                }
            }

        }

        /// <summary>
        /// Sets the retirement section from the selected cause. With a cause its boxes become
        /// enabled and editable, the liquidation date only under configuration 6095 "N", and No
        /// Confirmado only for non-historic records; with the blank cause all retirement boxes are
        /// emptied, the act list reset to its blank item, and everything disabled and read-only, so
        /// returning to no cause discards typed retirement data.
        /// </summary>
        private void HabilitarControlesLiqDef()
        {
            using (new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                // Habilitar controles: fecha liquidación, fecha retiro, fecha acto administrativo de retiro, no confirmado - según criterios				
                if (ddlCodCausaRetiro.SelectedItem.Value != "")
                {

                    // The liquidation date label gets the mandatory style, in line with
                    // Validaciones, which requires both the retirement and liquidation dates once
                    // a cause exists.
                    lblFechaRetiroLiq.CssClass = "FormaEtiqueta hg-etiqueta";
                    lblFechaRetiro.CssClass = "FormaEtiqueta";

                    if (Motor.LeerConfiguracion(6095, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                        this.txtRetiroFechaLiq.Enabled = true;

                    this.txtRetiroFecha.Enabled = true;
                    this.txtRetiroFechaActoAdministrativo.Enabled = true;
                    this.ddlRetiroCodActoAdministrativo.Enabled = true;
                    txtRetiroNumeroActoAdministrativo.Enabled = true;

                    txtRetiroFecha.ReadOnly = false;
                    txtRetiroFechaLiq.ReadOnly = false;
                    txtRetiroFechaActoAdministrativo.ReadOnly = false;
                    txtRetiroNumeroActoAdministrativo.ReadOnly = false;
                    if (!chkHistorico.Checked)
                        chkNoConfirmado.Enabled = true;
                }
                else
                {
                    txtRetiroFechaLiq.Text = "";
                    txtRetiroFecha.Text = "";
                    txtRetiroFechaActoAdministrativo.Text = "";
                    txtRetiroNumeroActoAdministrativo.Text = "";
                    ddlRetiroCodActoAdministrativo.SelectedIndex = this.ddlRetiroCodActoAdministrativo.Items.IndexOf(this.ddlRetiroCodActoAdministrativo.Items.FindByValue(""));


                    lblFechaRetiroLiq.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                    lblFechaRetiro.CssClass = "FormaEtiquetaOpcional";

                    txtRetiroFechaLiq.Enabled = false;
                    txtRetiroFecha.Enabled = false;
                    txtRetiroFechaActoAdministrativo.Enabled = false;
                    ddlRetiroCodActoAdministrativo.Enabled = false;
                    txtRetiroNumeroActoAdministrativo.Enabled = false;
                    chkNoConfirmado.Enabled = false;

                    txtRetiroFecha.ReadOnly = true;
                    txtRetiroFechaLiq.ReadOnly = true;
                    txtRetiroFechaActoAdministrativo.ReadOnly = true;
                    txtRetiroNumeroActoAdministrativo.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Returns an error text, or "" when fine, for the retirement liquidation date in update
        /// mode. A current detail value of decimal.Zero skips the check; otherwise a filled
        /// liquidation date must be valid and, while the active state is selected, not earlier than
        /// the start of the detail's pay frequency, for example a frequency starting on the 1st and
        /// a liquidation on the 28th of the month before gives the frequency message.
        /// </summary>
        private string ValidarFechaRetiro()
        {
            string strret = "";
            decimal CodFrecuencia, CodVinculacionDetPrimeraFecha;
            EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor);
            try
            {
                if (base.Modo == "U")
                {
                    CodVinculacionDetPrimeraFecha = oClaseGen.VinculacionDetActual(decimal.Parse(this.Page.Request.Params["NumVinculacion"]));
                    if (CodVinculacionDetPrimeraFecha != decimal.Zero)
                    {
                        CodFrecuencia = oClaseGen.ObtenerCodFrecuencia(decimal.Parse(this.Page.Request.Params["NumVinculacion"]), CodVinculacionDetPrimeraFecha);
                        if (ddlCodCausaRetiro.SelectedItem.Value != "")
                        {
                            if (this.txtRetiroFechaLiq.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFechaLiq.Text))
                                strret = "La Fecha Retiro Liquidación no es válida";
                            if (strret == "")
                            {
                                if (txtRetiroFechaLiq.Text != "" && decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value) == CodVinculacionEstadoActiva)
                                {
                                    if (System.DateTime.Parse(txtRetiroFechaLiq.Text) < System.DateTime.Parse(oClaseGen.FechaIniFrecuencia_TCL(CodFrecuencia)))
                                        strret = "La Fecha Retiro Liquidacion no puede ser menor a la Frecuencia de Pago";
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Disposed in finally so the object is released even when a parse inside the try
                // throws.
                if (oClaseGen != null)
                    ((IDisposable)oClaseGen).Dispose();
            }
            return strret;
        }

        /// <summary>
        /// Checking continuity opens the panel with mandatory labels and, under configuration 6424
        /// "S" with employee and company date filled, prefills from ContinuidadConCesantiasApi when
        /// it returns a link with a retirement date, otherwise empties the three boxes. Unchecking
        /// only hides the panel; the boxes keep their text and btnAceptar_Click sends it with the
        /// continuity flag "N".
        /// </summary>
        private void chkContinuidad_CheckedChanged(object sender, EventArgs e)
        {
            if (chkContinuidad.Checked)
            {
                if (Motor.LeerConfiguracion(6424, "N") == "S" &&
                    !string.IsNullOrWhiteSpace(txtCodEmpleado.Text) && !string.IsNullOrWhiteSpace(txtFechaIngresoEmpresa.Text))
                {
                    using (ValidarContinuidadPrc _prc = new ValidarContinuidadPrc(Motor))
                    {
                        EmpleadoEntidadActiva _empEnt = _prc.ContinuidadConCesantiasApi(Convert.ToDecimal(txtCodEmpleado.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIngresoEmpresa.Text), false);
                        if (_empEnt != null && _empEnt.RETIROFECHA != null)
                        {
                            // The continuity date falls back to that link's company entry date
                            // when the API gives no continuity date.
                            txtContinuidadFecha.Text = _empEnt.CONTINUIDADFECHA != null ? _empEnt.CONTINUIDADFECHA.GetValueOrDefault().ToShortDateString() : _empEnt.FECHAINGRESOEMPRESA.ToShortDateString();
                            txtCodEmpresaContinuidad.Text = _empEnt.CODEMPRESACONTINUIDAD.ToString();
                            txtEmpresaContinuidad.Text = _empEnt.CONTINUIDADEMPRESA;
                        }
                        else
                        {
                            txtContinuidadFecha.Text = string.Empty;
                            txtCodEmpresaContinuidad.Text = string.Empty;
                            txtEmpresaContinuidad.Text = string.Empty;
                        }
                    }
                }
                pnlContinuidad.Visible = true;
                this.lblContinuidadFecha.CssClass = "FormaEtiqueta";
                this.lblCodContinuidadMotivo.CssClass = "FormaEtiqueta";
            }
            else
            {
                this.pnlContinuidad.Visible = false;
                this.lblContinuidadFecha.CssClass = "FormaEtiquetaOpcional";
                this.lblCodContinuidadMotivo.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// Recomputes the retirement liquidation date from a changed retirement date, only for a
        /// valid date, a numeric employee, a non-historic record, configuration 6095 "S", and a
        /// date different from dtFechaRetiroLiq. ValidarFechasOcurrencia returns the computed date
        /// through piAsignacion, after which the box is filled, disabled and announced in an alert.
        /// </summary>
        protected void  txtRetiroFecha_TextChanged(object sender, EventArgs e)
        {
            try
            {
                decimal CodOrigen;

                CodOrigen = default(decimal);
                
                string sMaximaAusencia = "";

                // Historic records use origin 6; otherwise sOrigen is parsed, which Page_Load has
                // set to "1" when the URL gave none.
                if (this.chkHistorico.Checked)
                    CodOrigen = 6;
                else
                    CodOrigen = decimal.Parse(this.sOrigen);

                using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                {
                    if (this.txtRetiroFecha.Text != "" && this.txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    {
                        if (EVROLIN.HG.Comun.Validar.EsFecha(this.txtRetiroFecha.Text.ToString()))
                        {
                            // The comparison uses only the date part; on postbacks
                            // dtFechaRetiroLiq holds its default, so any valid retirement date
                            // passes this test.
                            if (EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFecha.Text.ToString()).Date != this.dtFechaRetiroLiq.Date && !this.chkHistorico.Checked)
                            {
                                if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Configuration 6381 "S" adds an absence rule: the retirement
                                    // date may not precede the latest absence recorded for the
                                    // link, and "0" from ObtenerMaximaAusencia means none. The
                                    // NumVinculacion parameter is parsed here, so it must be
                                    // present.
                                    if (Motor.LeerConfiguracion(6381, "N") == "S")
                                    {
                                        using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
                                        {
                                            // Última ausencia registrada en la vinculación
                                            sMaximaAusencia = oVinc.ObtenerMaximaAusencia(decimal.Parse(this.Page.Request.Params["NumVinculacion"])).ToString();
                                        }
                                        if (!sMaximaAusencia.Equals("0"))
                                        {
                                            if (Fecha.ParseFecha(txtRetiroFecha.Text) < DateTime.Parse(sMaximaAusencia))
                                                throw new System.ApplicationException("La Fecha de Ocurrencia NO puede ser menor a la úlltima incapacidad registrada");
                                        }
                                    }
                                    string piAsignacion = "";//Variable output ValidarFechasOcurrencia
                                    // The state, vacation method, mode and origin are passed
                                    // through, with the retirement date both as text and as a
                                    // date; in update mode the link number is passed, otherwise 0.
                                    oVinculacion.ValidarFechasOcurrencia(1, decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(ddlCodMetodoVacaciones.SelectedValue),
                                        Fecha.ParseFecha(this.txtRetiroFecha.Text).ToShortDateString(), this.sModo, CodOrigen, DBNull.Value, Fecha.ParseFecha(this.txtRetiroFecha.Text), decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value), ref piAsignacion,
                                        //Defecto 11150
                                        this.sModo.Equals("U") ? decimal.Parse(this.Page.Request.Params["NumVinculacion"]) : 0);
                                    // The returned text is parsed and reformatted as a short date
                                    // before it is shown.
                                    this.txtRetiroFechaLiq.Text = EVROLIN.HG.Comun.Fecha.ParseFecha(piAsignacion).ToShortDateString();

                                    this.txtRetiroFechaLiq.Enabled = false;
                                    // The key "Ventana" is shared with the other alerts; the page
                                    // renders only the first script registered under one key in a
                                    // request.
                                    this.Page.RegisterStartupScript("Ventana", "<script> alert('La fecha retiro liquidacion sera " + DateTime.Parse(this.txtRetiroFechaLiq.Text).ToShortDateString() + ".'); </Script>");
                                }
                            }
                        }
                        else
                            throw new System.ApplicationException("Fecha retiro no valida");
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                // Both catches build the message with UtilHGPrc.EventoCatch; a failure before the
                // assignment above leaves the liquidation box as it was.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
        }

        /// <summary>
        /// Derives the payroll entry date from the company entry date for non-historic records and,
        /// under configuration 6424, prefills continuity. It is also called with null arguments by
        /// the vacation method and state handlers, so it does not use its parameters.
        /// </summary>
        private void txtFechaIngresoEmpresa_TextChanged(object sender, EventArgs e)
        {
            if (this.chkHistorico.Checked != true)
            {
                decimal CodOrigen;
                CodOrigen = default(decimal);

                if (this.chkHistorico.Checked)
                    CodOrigen = 6;
                else
                    CodOrigen = decimal.Parse(this.sOrigen);

                try
                {
                    using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                    {
                        // A missing employee or company date raises "Falta ingresar datos.", which
                        // the catch shows; this also happens when the state or vacation method
                        // changes before those fields are filled.
                        if (txtFechaIngresoEmpresa.Text != "" && txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                            {
                                string sCodigoAsignacionIngreso = "";
                                // ValidarFechasOcurrencia returns a date text through
                                // sCodigoAsignacionIngreso, which is compared below with the
                                // company entry date.
                                oVinculacion.ValidarFechasOcurrencia(1, decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(ddlCodMetodoVacaciones.SelectedValue), EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text).ToShortDateString(), this.sModo, CodOrigen, System.DBNull.Value, System.DBNull.Value, decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value), ref sCodigoAsignacionIngreso, 0);

                                // The payroll date becomes the later of the two: company 15 March
                                // with returned 1 March gives 15 March, company 1 March with
                                // returned 16 March gives 16 March. In update mode it is changed
                                // only while the link has no liquidation records.
                                if (EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text) > EVROLIN.HG.Comun.Fecha.ParseFecha(sCodigoAsignacionIngreso))
                                {
                                    if (sModo == "U")
                                    {
                                        if (!oVinculacion.ValidarRegistrosLiquidacion(decimal.Parse(this.Page.Request.Params["NumVinculacion"])))
                                            this.txtFechaIngresoNomina.Text = this.txtFechaIngresoEmpresa.Text;
                                    }
                                    else
                                        this.txtFechaIngresoNomina.Text = this.txtFechaIngresoEmpresa.Text;
                                }
                                else
                                {
                                    if (sModo == "U")
                                    {
                                        if (!oVinculacion.ValidarRegistrosLiquidacion(decimal.Parse(this.Page.Request.Params["NumVinculacion"])))
                                            this.txtFechaIngresoNomina.Text = EVROLIN.HG.Comun.Fecha.ParseFecha(sCodigoAsignacionIngreso).ToShortDateString();
                                    }
                                    else
                                        this.txtFechaIngresoNomina.Text = EVROLIN.HG.Comun.Fecha.ParseFecha(sCodigoAsignacionIngreso).ToShortDateString();
                                }

                                // The box is disabled and the alert shows its current value, even
                                // when update mode left it unchanged because of liquidation
                                // records.
                                this.txtFechaIngresoNomina.Enabled = false;
                                this.Page.RegisterStartupScript("Ventana", "<script> alert('La fecha ingreso nomina sera " + DateTime.Parse(this.txtFechaIngresoNomina.Text).ToShortDateString() + ".'); </Script>");
                            }
                            // Continuity prefill: a link found by the API checks continuity,
                            // selects motive "3" and fills date and company; the company code is
                            // then set to "1" and its lookup handler run, so the name shown is the
                            // one found for code 1, not the API's. With no link the panel is
                            // hidden and its labels made optional.
                            if (Motor.LeerConfiguracion(6424, "N") == "S" &&
                                !string.IsNullOrWhiteSpace(txtCodEmpleado.Text) && !string.IsNullOrWhiteSpace(txtFechaIngresoEmpresa.Text))
                            {
                                using (ValidarContinuidadPrc _prc = new ValidarContinuidadPrc(Motor))
                                {
                                    EmpleadoEntidadActiva _empEnt = _prc.ContinuidadConCesantiasApi(Convert.ToDecimal(txtCodEmpleado.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIngresoEmpresa.Text), false);
                                    if (_empEnt != null)
                                    {
                                        txtContinuidadFecha.Text = _empEnt.CONTINUIDADFECHA != null ? _empEnt.CONTINUIDADFECHA.GetValueOrDefault().ToShortDateString() : _empEnt.FECHAINGRESOEMPRESA.ToShortDateString();
                                        txtCodEmpresaContinuidad.Text = _empEnt.CODEMPRESACONTINUIDAD.ToString();
                                        txtEmpresaContinuidad.Text = _empEnt.CONTINUIDADEMPRESA;
                                        chkContinuidad.Checked = true;
                                        ddlCodContinuidadMotivo.SelectedIndex = this.ddlCodContinuidadMotivo.Items.IndexOf(this.ddlCodContinuidadMotivo.Items.FindByValue("3"));//Continuidad entre entidades
                                        pnlContinuidad.Visible = true;
                                        this.txtCodEmpresaContinuidad.Text = "1";
                                        txtCodEmpresaContinuidad_TextChanged(null, null);
                                    }
                                    else
                                    {
                                        pnlContinuidad.Visible = false;
                                        lblContinuidadFecha.CssClass = "FormaEtiquetaOpcional";
                                        lblCodContinuidadMotivo.CssClass = "FormaEtiquetaOpcional";
                                    }
                                }
                            }
                        }
                        else
                            throw new System.ApplicationException("Falta ingresar datos.");
                    }
                }
                catch (ApplicationException Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, Ex, "PP", "VinculacionUC");
                }
            }
        }

        /// <summary>
        /// The vacation method is an input of ValidarFechasOcurrencia, so the payroll date is
        /// derived again, except in update mode once the link has liquidation records.
        /// </summary>
        private void ddlCodMetodoVacaciones_SelectedIndexChanged(object sender, EventArgs e)
        {
            using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
            {
                if (sModo == "U")
                {
                    if (!oVinculacion.ValidarRegistrosLiquidacion(decimal.Parse(this.Page.Request.Params["NumVinculacion"])))
                        txtFechaIngresoEmpresa_TextChanged(null, null);
                }
                else
                {
                    txtFechaIngresoEmpresa_TextChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Manejo del cambio de selección del control chkNoConfirmado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkNoConfirmado_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chkHistorico_CheckedChanged0(object sender, EventArgs e)
        {
            // Habilita visibilidad, estado, fecha liquidación/retiro y ocurrencia, no confirmado
            HabilitarControlesLiqDef();
            ObligaActosAdministratrivosEtiqueta();

            if (this.chkHistorico.Checked)
            {
                this.ddlCodVinculacionEstado.Enabled = false;
                this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("2"));
                chkNoConfirmado.Checked = false;
                chkNoConfirmado.Enabled = false;
            }
            else if (sModo == "U")//ModoOriginal
            {
                this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("1"));//Activa
                ddlCodVinculacionEstado.Enabled = true;
            }
            else
            {
                this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("1"));
                ddlCodVinculacionEstado.Enabled = true;
            }
        }

        /// <summary>
        /// Historic records take manually typed payroll and liquidation dates and the fixed state
        /// "2" with the list locked; unchecking disables both dates and unlocks the list but keeps
        /// the state that is selected. Page_Load runs before this handler and already applies the
        /// 6095 lock based on the posted check state.
        /// </summary>
        private void chkHistorico_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.chkHistorico.Checked)
                {
                    this.txtFechaIngresoNomina.Enabled = true;
                    this.txtRetiroFechaLiq.Enabled = true;
                    this.ddlCodVinculacionEstado.SelectedIndex = this.ddlCodVinculacionEstado.Items.IndexOf(this.ddlCodVinculacionEstado.Items.FindByValue("2"));
                    this.ddlCodVinculacionEstado.Enabled = false;
                }
                else
                {
                    this.txtFechaIngresoNomina.Enabled = false;
                    this.txtRetiroFechaLiq.Enabled = false;
                    ddlCodVinculacionEstado.Enabled = true;
                }
            }
            // Manejo de los campos fecha de liquidación, fecha de retiro y estado
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
        }

        /// <summary>
        /// Applies the option mask of the chosen motive to the continuity company labels, mandatory
        /// when the company bit is set; the blank motive makes them optional. For example mask 1
        /// gives the mandatory style, mask 0 the optional one.
        /// </summary>
        private void ddlCodContinuidadMotivo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(this.ddlCodContinuidadMotivo.SelectedItem.Value != "")
            {
                int opciones;
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    opciones = oClaseGen.ObtenerOpcionesContinuidadMotivo(decimal.Parse(this.ddlCodContinuidadMotivo.SelectedItem.Value));
                }

                if (((int)opciones & T_REF_EMPRESACONTINUIDAD) == T_REF_EMPRESACONTINUIDAD)
                {
                    lblCodEmpresaContinuidad.CssClass = "FormaEtiqueta";
                    lblEmpresaContinuidad.CssClass = "FormaEtiqueta";
                }
                else
                {
                    lblCodEmpresaContinuidad.CssClass = "FormaEtiquetaOpcional";
                    lblEmpresaContinuidad.CssClass = "FormaEtiquetaOpcional";
                }
            }
            else
            {
                lblCodEmpresaContinuidad.CssClass = "FormaEtiquetaOpcional";
                lblEmpresaContinuidad.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// A state change first derives the payroll date again, then shows the revocation panel
        /// only for states listed in configuration 6910.
        /// </summary>
        private void ddlCodVinculacionEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFechaIngresoEmpresa_TextChanged(null, null);
            string[] EstadosDes = Motor.LeerConfiguracion(6910, "0").Split(new char[] { ',' });

            if (EstadosDes.Contains(ddlCodVinculacionEstado.SelectedValue))
                this.pnlRevocatoriaDerog.Visible = true;
            else
                this.pnlRevocatoriaDerog.Visible = false;
        }

        /// <summary>
        /// Resolves the continuity company name; the name box is cleared first so an invalid or
        /// unknown code leaves it empty with one message. txtFechaIngresoEmpresa_TextChanged also
        /// calls it directly after setting the code.
        /// </summary>
        private void txtCodEmpresaContinuidad_TextChanged(object sender, EventArgs e)
        {
            string empresaContinuidad = "";
            string error = "";
            lblMensajes.Text = "";
            this.txtEmpresaContinuidad.Text = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClaseGen = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (this.txtCodEmpresaContinuidad.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaContinuidad.Text))
                    empresaContinuidad = oClaseGen.ObtenerEmpresaContinuidad(decimal.Parse(this.txtCodEmpresaContinuidad.Text));
                if (this.txtCodEmpresaContinuidad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaContinuidad.Text))
                    error = "El Código de la Empresa de continuidad no es válido";
                if (error == "" && this.txtCodEmpresaContinuidad.Text != "")
                {
                    if (empresaContinuidad == "")
                        error = "La Empresa de continuidad no existe";
                    else
                        this.txtEmpresaContinuidad.Text = empresaContinuidad;
                }
            }
            lblMensajes.Text = error;
        }

        /// <summary>
        /// Works like the continuity lookup but through VinculacionBD.ValidaEmpresaTraslado, and an
        /// invalid or unknown code also empties the code box itself.
        /// </summary>
        private void txtCodEmpresaTraslado_TextChanged(object sender, EventArgs e)
        {
            string empresaTraslado = "";
            string error = "";
            using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
            {
                if (this.txtCodEmpresaTraslado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                    empresaTraslado = oVinc.ValidaEmpresaTraslado(this.txtCodEmpresaTraslado.Text);
                if (this.txtCodEmpresaTraslado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpresaTraslado.Text))
                {
                    error = "El Código de la Empresa de traslado no es válido";
                    this.txtCodEmpresaTraslado.Text = "";
                    this.txtEmpresaTraslado.Text = "";
                }
                if (error == "" && this.txtCodEmpresaTraslado.Text != "")
                {
                    if (empresaTraslado == "")
                    {
                        error = "La Empresa de traslado no existe";
                        this.txtCodEmpresaTraslado.Text = "";
                        this.txtEmpresaTraslado.Text = "";
                    }
                    else
                        this.txtEmpresaTraslado.Text = empresaTraslado;
                }
            }
            lblMensajes.Text = error;
        }

        /// <summary>
        /// Saves the form. The outer try covers Validaciones and the conversion of each field into
        /// a value or DBNull.Value; the inner try covers the permission check and every write. Both
        /// report failures through EventoCatch, and a failed schedule check only shows an alert
        /// without saving.
        /// </summary>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            DateTime dtLiquidacionDetActual, dtLiquidacionEncabezadoActual; bool P_Bool1, P_Bool2;
            
            string sRetiroDesligar = "N";
            string respuesta = "";
            decimal CodVinculacion;
            string[] EstadosDes = Motor.LeerConfiguracion(6910, "0").Split(new char[] { ',' });

            try
            {
                Validaciones();

                // Each optional field becomes DBNull.Value when empty so the data layer writes
                // NULL; codes are parsed to decimal and dates through Fecha.ParseFecha, after
                // Validaciones has checked most of them.
                object NombramientoCodActo = this.ddlNombramientoCodActoAdmin.SelectedItem.Value != "" ? decimal.Parse(this.ddlNombramientoCodActoAdmin.SelectedItem.Value) : (object)System.DBNull.Value;
                object NombramientoFecha = this.txtNombramientoFecha.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtNombramientoFecha.Text) : (object)System.DBNull.Value;
                object PosesionCodActo = this.ddlPosesionCodActoAdministrativo.SelectedItem.Value != "" ? decimal.Parse(this.ddlPosesionCodActoAdministrativo.SelectedItem.Value) : (object)System.DBNull.Value;
                object PosesionFecha = this.txtPosesionFecha.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtPosesionFecha.Text) : (object)System.DBNull.Value;
                object ContinuidadFecha = this.txtContinuidadFecha.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtContinuidadFecha.Text) : (object)System.DBNull.Value;
                object ContinuidadEmpresa = this.txtContinuidadEmpresa.Text != "" ? (object)this.txtContinuidadEmpresa.Text : System.DBNull.Value;
                object CodContinuidadMotivo = this.ddlCodContinuidadMotivo.SelectedItem.Value != "" ? decimal.Parse(this.ddlCodContinuidadMotivo.SelectedItem.Value) : (object)System.DBNull.Value;
                object CodEmpresaContinuidad = this.txtCodEmpresaContinuidad.Text != "" ? (object)this.txtCodEmpresaContinuidad.Text : System.DBNull.Value;
                object CodEmpresaTraslado = this.txtCodEmpresaTraslado.Text != "" ? (object)this.txtCodEmpresaTraslado.Text : System.DBNull.Value;
                object RetiroFecha = this.txtRetiroFecha.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFecha.Text) : (object)System.DBNull.Value;
                object RetiroFechaLiq = this.txtRetiroFechaLiq.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFechaLiq.Text) : (object)System.DBNull.Value;
                object RetiroCodActoAdministrativo = this.ddlRetiroCodActoAdministrativo.SelectedItem.Value != "" ? decimal.Parse(this.ddlRetiroCodActoAdministrativo.SelectedItem.Value) : (object)System.DBNull.Value;
                object RetiroFechaActoAdministrativo = this.txtRetiroFechaActoAdministrativo.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtRetiroFechaActoAdministrativo.Text) : (object)System.DBNull.Value;
                object CodCausaRetiro = this.ddlCodCausaRetiro.SelectedItem.Value != "" ? decimal.Parse(this.ddlCodCausaRetiro.SelectedItem.Value) : (object)System.DBNull.Value;
                object NombramientoNumero = this.txtNombramientoNumero.Text != "" ? (object)this.txtNombramientoNumero.Text : System.DBNull.Value;
                object PosesionNumero = this.txtPosesionNumero.Text != "" ? (object)this.txtPosesionNumero.Text : System.DBNull.Value;
                object RetiroNumeroActoAdministrativo = this.txtRetiroNumeroActoAdministrativo.Text != "" ? (object)this.txtRetiroNumeroActoAdministrativo.Text : System.DBNull.Value;
                // The stored flag is the inverse of No Confirmado: unchecked gives "S", checked
                // gives "N", and with no retirement cause the flag is null.
                object sRetiroConfirmado = null;					
                if (this.chkNoConfirmado.Checked)
                    sRetiroConfirmado = "N";
                else
                    sRetiroConfirmado = "S";
                if (CodCausaRetiro == System.DBNull.Value)
                    sRetiroConfirmado = System.DBNull.Value;

                object FechaPreescrip = this.txtFechaPreescripcion.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaPreescripcion.Text) : (object)System.DBNull.Value;
                object FechaEjecu = this.txtFechaEjecutoria.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaEjecutoria.Text) : (object)System.DBNull.Value;
                object TipoIncremento = this.ddlTipoIncremento.SelectedValue != "" ? (object)this.ddlTipoIncremento.SelectedValue : System.DBNull.Value;
                object FechaFallecimiento = this.txtFechaFallecimiento.Text != "" ? EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaFallecimiento.Text) : (object)System.DBNull.Value;

                //Inserción Revocatoria/Derogatoria
                object CodActoTipoRevoc = DBNull.Value;
                object FechaActoAdminRevoc = DBNull.Value;
                object ActoAdminNumeroRevoc = DBNull.Value;
                // Revocation data is sent only for states listed in configuration 6910; for any
                // other state all three stay null even if the panel holds values.
                if (EstadosDes.Contains(ddlCodVinculacionEstado.SelectedValue))
                {
                    CodActoTipoRevoc = this.ddlActoAdminRevoc.SelectedValue;
                    FechaActoAdminRevoc = Fecha.ParseFecha(this.txtFechaActoAdminRevoc.Text);
                    ActoAdminNumeroRevoc = this.txtActoAdminNumeroRevoc.Text;
                }
                //------------------------------------------------------

                sRetiroDesligar = chkDesligar.Checked ? "S" : "N";

                try
                {
                    // The user's permission over this employee is checked through Motor.Seguridad
                    // before any write.
                    Motor.Seguridad.PermisoEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    using (EvbeLio.PP.BD.VinculacionBD oVinc = new EvbeLio.PP.BD.VinculacionBD(Motor))
                    {
                        using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                        {
                            decimal CodOrigen;
                            CodOrigen = default(decimal);

                            if (this.chkHistorico.Checked)
                                CodOrigen = 6;
                            else
                                CodOrigen = decimal.Parse(this.sOrigen);
                            // For a new non-historic record under configuration 6095 the payroll
                            // date is derived again here, this time passing the retirement date,
                            // so a value left over from an earlier handler is replaced.
                            if (this.sModo == "I" && !this.chkHistorico.Checked)
                            {   
                                if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                                {
                                    string piAsignacion = "";//Variable output ValidarFechasOcurrencia
                                    oVinculacion.ValidarFechasOcurrencia(1, decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(ddlCodMetodoVacaciones.SelectedValue),
                                        EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text).ToShortDateString(), this.sModo, CodOrigen, System.DBNull.Value, RetiroFecha, decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value), ref piAsignacion,0);
                                    this.txtFechaIngresoNomina.Text = EVROLIN.HG.Comun.Fecha.ParseFecha(piAsignacion).ToShortDateString();
                                }
                            }

                            // Validaciones checks this order only for historic records; here the
                            // same rule covers the non-historic ones after their payroll date is
                            // final.
                            if (!this.chkHistorico.Checked)
                            {
                                if (System.DateTime.Parse(this.txtFechaIngresoNomina.Text) < System.DateTime.Parse(this.txtFechaIngresoEmpresa.Text))
                                    throw new System.ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                            }

                            #region Control fechas de ingreso para una misma Cedula
                            // Configuration 6182 defaults to "S", so the duplicate payroll date
                            // check runs unless explicitly turned off.
                            if (string.Compare(Motor.LeerConfiguracion(6182, "S"), "S", true) == 0)
                            {
                                bool existeFecIng = oVinc.ValidarFechaIngresoNomina(decimal.Parse(this.txtCodEmpleado.Text), this.txtFechaIngresoNomina.Text, this.sModo);
                                if (existeFecIng)
                                    throw new System.ApplicationException("Fecha ingreso nomina ya existe en una vinculacion anterior para este empleado");
                            }
                            #endregion

                            // Control fechas cruza con cronogramas
                            if (this.sModo == "I")
                            {
                                // ValidarCronograma reports through P_Bool1 whether a schedule
                                // covers the payroll date and returns a date in
                                // dtLiquidacionDetActual; false shows an alert quoting that date
                                // and nothing is inserted.
                                oVinculacion.ValidarCronograma(CodOrigen, RetiroFecha, sRetiroConfirmado, decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value), EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoNomina.Text), this.sModo, decimal.Parse(this.ddlCodMetodoVacaciones.SelectedValue), out dtLiquidacionDetActual, out P_Bool1);
                                if (!P_Bool1)
                                {
                                    string script = "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha ingreso nomina invalida. Debe ingresar una fecha igual o mayor a " + dtLiquidacionDetActual.ToShortDateString() + "'); </script>";
                                    this.Page.RegisterStartupScript("Ventana", script);                                    
                                }
                                else
                                {
                                    if ( !EvbeLio.PP.Proceso.PensionadoPrc.EsEsquemaPensionado(Motor))
                                    {
                                        // Outside the pensioner scheme the new number is the
                                        // employee code alone for the first link, otherwise the
                                        // code's digits followed by the count from
                                        // CalculaNumVinculacion. For example employee 1234 with
                                        // count 2 gives the text "12342", parsed as 12342.
                                        if (oVinc.CalculaNumVinculacion(decimal.Parse(this.txtCodEmpleado.Text)) == 0)
                                            CodVinculacion = decimal.Parse(this.txtCodEmpleado.Text);
                                        else
                                            CodVinculacion = decimal.Parse(this.txtCodEmpleado.Text + oVinc.CalculaNumVinculacion(decimal.Parse(this.txtCodEmpleado.Text)).ToString());
                                    }
                                    else
                                    {
                                        CodVinculacion = EvbeLio.PP.Proceso.PensionadoPrc.ObtenerNumVinculacionNueva(Motor, Convert.ToDecimal(this.txtCodEmpleado.Text));
                                    }
                                    if (this.chkHistorico.Checked)
                                        CodOrigen = 6;
                                    else
                                        CodOrigen = decimal.Parse(this.sOrigen);
                                    // A historic record may not be saved in state 1.
                                    if (int.Parse(ddlCodVinculacionEstado.SelectedValue.ToString()) == 1 && this.chkHistorico.Checked)
                                        throw new ApplicationException("La vinculacion Historica no se puede ingresar en estado Activa");
                                    //Guardar la Información del Nombramiento
                                    if (Motor.LeerConfiguracion(6424, "N") == "S")
                                    {
                                        // Under configuration 6424 "S" the appointment date, act
                                        // and number are mandatory on insert and are left in
                                        // session after validation.
                                        if (!EVROLIN.HG.Comun.Validar.EsFecha(this.txtNombramientoFecha.Text)
                                            || string.IsNullOrWhiteSpace(this.ddlNombramientoCodActoAdmin.SelectedValue)
                                            || string.IsNullOrWhiteSpace(txtNombramientoNumero.Text))
                                            throw new System.ApplicationException("Los datos de nombramiento son obligatorios");
                                        this.Session["NombramientoFecha"] = EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtNombramientoFecha.Text).ToShortDateString();
                                        this.Session["NombramientoCodActoAdmin"] = this.ddlNombramientoCodActoAdmin.SelectedValue;
                                        this.Session["NombramientoNumero"] = this.txtNombramientoNumero.Text;
                                    }
                                    // The insert receives the current time, the certificate's
                                    // user, the origin and both detail origins together with every
                                    // value built above.
                                    oVinculacion.Insertar(decimal.Parse(this.txtCodEmpleado.Text), CodVinculacion, EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoNomina.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text), decimal.Parse(this.ddlCodVinculacionCategoria.SelectedItem.Value), decimal.Parse(this.ddlCodVinculacionEstado.SelectedItem.Value), decimal.Parse(this.ddlCodMetodoVacaciones.SelectedItem.Value), decimal.Parse(this.ddlCodCalendario.SelectedItem.Value), NombramientoCodActo, NombramientoFecha, NombramientoNumero, PosesionCodActo, PosesionFecha, PosesionNumero, this.chkContinuidad.Checked ? "S" : "N", ContinuidadEmpresa, ContinuidadFecha, RetiroFecha, RetiroFechaLiq, RetiroCodActoAdministrativo, RetiroFechaActoAdministrativo, RetiroNumeroActoAdministrativo, CodCausaRetiro, System.DateTime.Now, Motor.Certificado.Usuario, CodOrigen, this.oDetOrigen, this.oDetOrigen2, sRetiroConfirmado, CodContinuidadMotivo, CodEmpresaContinuidad, CodEmpresaTraslado, sRetiroDesligar, FechaPreescrip, FechaEjecu, TipoIncremento, FechaFallecimiento, CodActoTipoRevoc, FechaActoAdminRevoc, ActoAdminNumeroRevoc);
                                                                            
                                    // For the transfer cause with a retirement date and a
                                    // confirmed retirement, VinculacionDetBD.ActualizarFecha
                                    // receives the employee and the retirement date text.
                                    if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                                    {
                                        if(txtRetiroFecha.Text != "" && !chkNoConfirmado.Checked)
                                        {
                                            using (EvbeLio.PP.BD.VinculacionDetBD bd = new VinculacionDetBD(Motor))
                                            {
                                                respuesta = txtRetiroFecha.Text;
                                                bd.ActualizarFecha(Convert.ToDecimal(txtCodEmpleado.Text), respuesta);
                                            }
                                        }
                                    }
                                    // The LDAP update acts only when a cause is chosen; the
                                    // session values then carry the new link's employee, number
                                    // and dates to the next screen.
                                    ActualizarUsuarioLdapRetiro();
                                    this.Session["CodEmpleado"] = txtCodEmpleado.Text;
                                    this.Session["NumVinculacion"] = CodVinculacion;
                                    this.Session["FechaIngresoEmpresa"] = txtFechaIngresoEmpresa.Text;
                                    this.Session["FechaIngresoNomina"] = EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoNomina.Text).ToShortDateString();

                                    bool bEsPortabilidad = false;
                                    bEsPortabilidad = hdEsPortabilidad.Value.Equals("1");

                                    // Portability inserts stay on the page and show the
                                    // confirmation panel. Other inserts redirect by origin: "1" to
                                    // the appointment action when coming from that flow, otherwise
                                    // to the pensioner or detail screen depending on configuration
                                    // 6538; "2" to the detail screen with the planta parameters;
                                    // "10" to the detail screen.
                                    if (!bEsPortabilidad)
                                    {
                                        switch (sOrigen)
                                        {
                                            case "1":
                                                if (!string.IsNullOrEmpty(sOrigenNombramiento))
                                                {
                                                    DateTime ingresoEmpresa = DateTime.Parse(txtFechaIngresoEmpresa.Text);
                                                    DateTime ingresoNomina = DateTime.Parse(txtFechaIngresoNomina.Text);

                                                    UrlHelper urlhelp = new UrlHelper(this.Page.Request.RequestContext);
                                                    // Redirección para el registro del nombramiento
                                                    string EnviarURL = urlhelp.Action("RedireccionVinculacionDet", "Nombramientos", new { IdMenu = "PP", NumVinculacion = this.Session["NumVinculacion"], FechaRetroact = ingresoEmpresa.ToString("yyyy-MM-dd"), FechaIngEmpresa = ingresoNomina.ToString("yyyy-MM-dd") });
                                                    base.RedireccionDesdeCRUD(EnviarURL);
                                                }
                                                else
                                                {
                                                    if (Motor.LeerConfiguracion(6538, "N").Equals("S"))
                                                        base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/PensionadoUC&Modo=I&CodPensionado=" + this.txtCodEmpleado.Text);
                                                    else
                                                        base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1");
                                                }
                                                break;
                                            case "2":
                                                // These session values and request parameters must
                                                // exist, since ToString on a missing one throws and
                                                // the catch shows that message instead of
                                                // redirecting.
                                                this.Session["NovedadPlanta"] = this.Session["NovedadPlanta"].ToString();
                                                this.Session["CodCargoEmpresa"] = this.Session["CodCargoEmpresa"].ToString();
                                                this.Session["CodDependencia"] = this.Session["CodDependencia"].ToString();
                                                this.Session["CodLugarTrabajo"] = this.Session["CodLugarTrabajo"].ToString();
                                                base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=2&DetOrigen=" + this.Request.Params["DetOrigen"].ToString() + "&DetOrigen2=" + this.Request.Params["DetOrigen2"].ToString() + "&CodCargoEmpresa=" + this.Request.Params["CodCargoEmpresa"].ToString() + "&CodDependencia=" + this.Request.Params["CodDependencia"].ToString() + "&CodLugarTrabajo=" + this.Request.Params["CodLugarTrabajo"].ToString());
                                                break;

                                            case "10":
                                                base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=10");
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        //DESPLEGAR CONFIRMAR VINCULACION CREADA
                                        this.pnlMensajePie.Visible = true;
                                    }
                                }
                            }
                            //Modificar
                            else if (this.sModo == "U")
                            {
                                // First update with a retirement date: if configuration 6422
                                // contains the employee's work situation code, the session flag is
                                // set and a message asks to resend, so nothing is saved this time.
                                // The test is a substring search, so situation "2" matches a list
                                // "12,34"; the next submit finds the flag, skips this step and
                                // saves.
                                if (txtRetiroFecha.Text != "" && this.Session["ValidaRetiroSituacion"] == null)
                                {
                                    string pam = Motor.LeerConfiguracion(6422, "");
                                    if (pam.Length > 0)
                                    {
                                        string situacion = Convert.ToString(oVinc.ObtenerCodSituacionLaboral(decimal.Parse(this.txtCodEmpleado.Text), pam));
                                        if (pam.Trim().Length > 0)
                                        {
                                            if (pam.IndexOf(situacion) >= 0)
                                            {
                                                int bHay = 1;
                                                if (bHay == 1)
                                                {
                                                    this.Session["ValidaRetiroSituacion"] = "1";
                                                    lblMensajes.Text = "El funcionario tiene situación laboral " + ((object)oVinc.ObtenerNombreCodSituacionLaboral(Convert.ToDecimal(situacion))) + ". Vuelva a enviar el proceso para proceder con el retiro";
                                                }
                                            }
                                        }
                                    }
                                }
                                // Any message blocks the update, including one left by a change
                                // handler in the same postback, because change events run after
                                // Page_Load cleared the label and before the click.
                                if (lblMensajes.Text == "")
                                {
                                    if (RetiroFechaLiq != System.DBNull.Value)
                                    {
                                        // P_Bool2 reports whether a schedule covers the retirement
                                        // liquidation date, and dtLiquidacionEncabezadoActual
                                        // carries the date quoted in the alert.
                                        oVinculacion.ValidarCronograma(CodOrigen, RetiroFecha, sRetiroConfirmado, decimal.Parse(ddlCodVinculacionEstado.SelectedItem.Value), System.DateTime.Parse(RetiroFechaLiq.ToString()), this.sModo, decimal.Parse(this.ddlCodMetodoVacaciones.SelectedValue), out dtLiquidacionEncabezadoActual, out P_Bool2);
                                        /* No validar Fecha Retiro Nulo para reactivados */
                                        if (EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text).Equals(System.DateTime.Parse(this.hdFechaIngresoEmpresa.Value.ToString())))
                                        {
                                            // When the company entry date equals the hidden
                                            // original, the schedule result is treated as passed
                                            // if the retirement date is not a valid date or equals
                                            // the stored retirement date. For example stored and
                                            // typed retirement both 30 June pass without a
                                            // schedule, while a new 15 July still needs one.
                                            if (txtRetiroFecha.Text != "" && Validar.EsFecha(txtRetiroFecha.Text))
                                            {
                                                //Validación Ya tiene Liquidación
                                                if (!hdFechaRetiro.Value.ToString().Equals(string.Empty))
                                                {
                                                    if (System.DateTime.Parse(txtRetiroFecha.Text).Equals(System.DateTime.Parse(hdFechaRetiro.Value.ToString())))
                                                        P_Bool2 = true;
                                                }
                                            }
                                            else
                                                P_Bool2 = true;
                                        }
                                        if (!P_Bool2)
                                        {
                                            string script = "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha Liquidacion Retiro invalida. Debe ingresar una fecha igual o mayor a " + dtLiquidacionEncabezadoActual.ToShortDateString() + "'); </script>";
                                            this.Page.RegisterStartupScript("Ventana", script);
                                        }
                                        else
                                        {
                                            // The link number comes from the query string, and the
                                            // historic state rule is applied again before
                                            // Actualizar.
                                            CodVinculacion = decimal.Parse(this.Page.Request.Params["NumVinculacion"]);
                                            if (int.Parse(ddlCodVinculacionEstado.SelectedValue.ToString()) == 1 && this.chkHistorico.Checked)
                                                throw new ApplicationException("La vinculacion Historica no se puede ingresar en estado Activa");
                                            oVinculacion.Actualizar(decimal.Parse(this.txtCodEmpleado.Text), CodVinculacion, EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoNomina.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text), decimal.Parse(this.ddlCodVinculacionCategoria.SelectedItem.Value), decimal.Parse(this.ddlCodVinculacionEstado.SelectedItem.Value), decimal.Parse(this.ddlCodMetodoVacaciones.SelectedItem.Value), decimal.Parse(this.ddlCodCalendario.SelectedItem.Value), NombramientoCodActo, NombramientoFecha, NombramientoNumero, PosesionCodActo, PosesionFecha, PosesionNumero, this.chkContinuidad.Checked ? "S" : "N", ContinuidadEmpresa, ContinuidadFecha, RetiroFecha, RetiroFechaLiq, RetiroCodActoAdministrativo, RetiroFechaActoAdministrativo, RetiroNumeroActoAdministrativo, CodCausaRetiro, Motor.Certificado.Usuario, sRetiroConfirmado, CodContinuidadMotivo, CodEmpresaContinuidad, CodEmpresaTraslado, sRetiroDesligar, FechaPreescrip, FechaEjecu, TipoIncremento, FechaFallecimiento, CodActoTipoRevoc, FechaActoAdminRevoc, ActoAdminNumeroRevoc);
                                            if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                                            {
                                                // DBNull.Value.ToString() returns "", so this tests
                                                // that a retirement date was given.
                                                if (RetiroFecha.ToString() != "" && !this.chkNoConfirmado.Checked)
                                                {
                                                    using (EvbeLio.PP.BD.VinculacionDetBD bd = new VinculacionDetBD(Motor))
                                                    {
                                                        respuesta = txtRetiroFecha.Text;
                                                        bd.ActualizarFecha(Convert.ToDecimal(txtCodEmpleado.Text),respuesta);
                                                    }
                                                }
                                            }

                                            // The flag "1" set by the situation check triggers the
                                            // notice mail for this retirement; the flag is cleared
                                            // after the save so the next retirement is checked
                                            // again.
                                            if (this.Session["ValidaRetiroSituacion"] != null)
                                            {
                                                if (this.Session["ValidaRetiroSituacion"].ToString() == "1")
                                                {
                                                    oVinc.EnviarCorreoRetSit(txtCodEmpleado.Text, DateTime.Parse(txtRetiroFecha.Text));
                                                }
                                            }
                                            ActualizarUsuarioLdapRetiro();
                                            this.Session["ValidaRetiroSituacion"] = null;
                                            base.RedireccionDesdeCRUD();
                                        }
                                    }
                                    else
                                    {
                                        // Without a liquidation date the update runs without any
                                        // schedule check.
                                        CodVinculacion = decimal.Parse(this.Page.Request.Params["NumVinculacion"]);
                                        oVinculacion.Actualizar(decimal.Parse(this.txtCodEmpleado.Text), CodVinculacion, EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoNomina.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(this.txtFechaIngresoEmpresa.Text), decimal.Parse(this.ddlCodVinculacionCategoria.SelectedItem.Value), decimal.Parse(this.ddlCodVinculacionEstado.SelectedItem.Value), decimal.Parse(this.ddlCodMetodoVacaciones.SelectedItem.Value), decimal.Parse(this.ddlCodCalendario.SelectedItem.Value), NombramientoCodActo, NombramientoFecha, NombramientoNumero, PosesionCodActo, PosesionFecha, PosesionNumero, this.chkContinuidad.Checked ? "S" : "N", ContinuidadEmpresa, ContinuidadFecha, RetiroFecha, RetiroFechaLiq, RetiroCodActoAdministrativo, RetiroFechaActoAdministrativo, RetiroNumeroActoAdministrativo, CodCausaRetiro, Motor.Certificado.Usuario, sRetiroConfirmado, CodContinuidadMotivo, CodEmpresaContinuidad, CodEmpresaTraslado, sRetiroDesligar, FechaPreescrip, FechaEjecu, TipoIncremento, FechaFallecimiento, CodActoTipoRevoc, FechaActoAdminRevoc, ActoAdminNumeroRevoc);
                                        if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
                                        {
                                            if (RetiroFecha.ToString() != "" && !this.chkNoConfirmado.Checked)
                                            {
                                                using (EvbeLio.PP.BD.VinculacionDetBD bd = new VinculacionDetBD(Motor))
                                                {
                                                    respuesta = txtRetiroFecha.Text;
                                                    bd.ActualizarFecha(Convert.ToDecimal(txtCodEmpleado.Text), respuesta);
                                                }
                                            }
                                        }
                                        ActualizarUsuarioLdapRetiro();
                                        this.Session["ValidaRetiroSituacion"] = null;
                                        base.RedireccionDesdeCRUD();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ApplicationException Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionUC");
            }
        }

        /// <summary>
        /// Actualiza los campos de retiro según la causa de retiro seleccionada
        /// </summary>
        /// <param name="sender">Lista de causas de retiro</param>
        /// <param name="e">argumentos de evento</param>
        protected void ddlCodCausaRetiro_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Muestra campos de retiro según la causa de retiro, actualiza la obligatoriedad de campos.
            HabilitarControlesLiqDef();
            // The retirement section is enabled or cleared by the call above, and the label styles
            // are recomputed for the new cause.
            ObligaActosAdministratrivosEtiqueta();
            
            //Traslados
            if (this.ddlCodCausaRetiro.SelectedItem.Text == "Traslado a Secretaria")
            {
                this.pnlCodEmpresaTraslado.Visible = true;
            }
            else
            {
                this.pnlCodEmpresaTraslado.Visible = false;
            }

            // The death date appears only when the cause value equals configuration VIN_CODFALL,
            // default "5", and the pensioner scheme is active; any other case hides it and empties
            // its text so no stale date is saved.
            string paramFallecimiento = Motor.LeerConfiguracion2("VIN_CODFALL", "5");
            bool esPensionado = Proceso.PensionadoPrc.EsEsquemaPensionado(Motor);
            
            if (this.ddlCodCausaRetiro.SelectedValue.Equals(paramFallecimiento) & esPensionado)
            {
                txtFechaFallecimiento.Visible = true;
                txtFechaFallecimiento.Enabled = true;
                lblFechaFallecimiento.Visible = true;
            }
            else
            {
                txtFechaFallecimiento.Visible = false;
                txtFechaFallecimiento.Text = "";
                lblFechaFallecimiento.Visible = false;
            }
        }

        protected void txtNombramientoNumero_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs after a save with a retirement cause, and acts only when security setting
        /// C_ACTIVACION_LDAP is "S": it reads the employee's LDAP user and document type and calls
        /// ActualizaUsuarioLDAP with option 3 and null for the other three values.
        /// </summary>
        private void ActualizarUsuarioLdapRetiro()
        {
            // Verifica si el campo CausaRetiro ha sido seleccionado
            if (ddlCodCausaRetiro.SelectedItem.Value != "")
            {
                // oSeguridad is a field but is rebuilt on every call.
                oSeguridad = new HG.BD.SeguridadBD(Motor);
                string aciva = oSeguridad.LeerConfiguracionSeguridad(C_ACTIVACION_LDAP, "N");
                if (aciva.Equals("S"))
                {
                    /*USUARIO LDAP*/
                    #region
                    string errUsuLdap = "";
                    string usu_ldap = "";
                    string tipdoc = "";
                    using (EmpleadoBD bd = new EmpleadoBD(Motor))
                    {
                        usu_ldap = bd.IdUsuarioLDAP(decimal.Parse(this.txtCodEmpleado.Text));
                        tipdoc = bd.TipoDocEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                    }
                    using (CargarUsuarioLdapPrc bd = new CargarUsuarioLdapPrc(Motor))
                    {
                        errUsuLdap = bd.ActualizaUsuarioLDAP(usu_ldap, DBNull.Value, DBNull.Value, DBNull.Value, tipdoc, 3);
                    }
                    #endregion
                }
            }
        }

        public override void Configuracion()
        {
            // bImplementaGuardar is true only for origin 6; an absent origin or "&nbsp;" counts as
            // 0, and delete stays enabled in both cases. A non-numeric origin makes decimal.Parse
            // throw.
            decimal CodOrigen = (!string.IsNullOrEmpty(Page.Request.Params["ORIGEN"]) && !Page.Request.Params["ORIGEN"].ToString().Equals("&nbsp;", StringComparison.OrdinalIgnoreCase) ? decimal.Parse(Request["ORIGEN"]) : 0);
            if (CodOrigen != 6)
                base.ConfigurarBotones(bImplementaGuardar: false, bImplementaEliminar: true);
            else
                base.ConfigurarBotones(bImplementaGuardar: true, bImplementaEliminar: true);

        }

        /// <summary>
        /// Deletes the link whose number was kept in hdNumVinculacion on the first update load; in
        /// insert mode that field is empty, so decimal.Parse throws and the message is shown
        /// instead. After Borrar the base class redirects with mode "D".
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> PArametrosReservados)
        {
            try
            {
                decimal CodVinculacion = decimal.Parse(hdNumVinculacion.Value);

                using (EvbeLio.PP.Proceso.VinculacionPrc oVinculacion = new VinculacionPrc(Motor))
                {
                    oVinculacion.Borrar(CodVinculacion);
                }
                base.RedireccionDesdeCRUD(Modo: "D");

            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Oculta una sección del formulario
        /// </summary>
        /// <param name="elementoId">Id del elemento a ocultar</param>
        private void OcultarSeccion(string elementoId)
        {
            // The script hides the element once the DOM has loaded; the registration key includes
            // the id, so each section gets its own script and repeated calls for one id register
            // it only once.
            string script = @"
            <script>
                document.addEventListener('DOMContentLoaded', function() {
                    document.getElementById('" + elementoId + @"').style.display = 'none';
                });
            </script>";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "HideSectionScript_" + elementoId, script);
        }
        #endregion

        /// <summary>
        /// Security configuration key read by ActualizarUsuarioLdapRetiro; only the value "S" turns
        /// on the LDAP update.
        /// </summary>
        public const int C_ACTIVACION_LDAP = 27; //Activación o no de la logica para el LDAP
        EVROLIN.HG.BD.SeguridadBD oSeguridad;

    }
}
