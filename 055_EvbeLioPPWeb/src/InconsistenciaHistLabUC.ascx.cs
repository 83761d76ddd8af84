/*
 * Edits one inconsistency history record, chosen by the CodInconsistenciaHistoria request
 * parameter. On the first request it binds the act, secretary-action, inconsistency-type and
 * novelty lists, then fills the form from the stored record through CargarDatos. Dependency and
 * city codes are resolved to descriptions both when loading and when the user changes them. In
 * mode "C" the secretary fields are locked, and the save button only navigates back. Otherwise
 * saving derives a new state from the chosen secretary action, stores the action and observations
 * through InconsistenciaHistLabPrc, and redirects. Every postback must carry a valid anti-forgery
 * token before any other work happens.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.Modelo;
using ClosedXML.Excel;
using System.Globalization;

namespace EvbeLio.PP.Web
{
    public class InconsistenciaHistLabUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoInconsistencia;
        protected System.Web.UI.WebControls.Label lbNovedad;
        protected System.Web.UI.WebControls.DropDownList ddlCodNovedad;

        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdmvo;
        protected System.Web.UI.WebControls.TextBox txtNumeroActoAdmvo;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.TextBox txtCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.Button btnCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtObservacionesEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodAccionSecretaria;
        protected System.Web.UI.WebControls.TextBox txtObservacionesSecretaria;

        /// <summary>
        /// Data-access context created in OnInit from the session certificate and passed to every
        /// BD and process object in this control.
        /// </summary>
        private Motor obMotor;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Button btnGuardar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Label lblFormatoFecha;
        protected System.Web.UI.WebControls.Label lblFormatoFecha1;
        protected System.Web.UI.WebControls.Label lblFormatoFecha2;
        /// <summary>
        /// Holds the mode for the current request only, because a new control instance is built for
        /// each request; Page_Load refills it before btnGuardar_Click reads it.
        /// </summary>
        string sModo;

        /// <summary>
        /// Validation comes first, so a postback with a missing or wrong anti-forgery token never
        /// reaches the lookups or the save handler.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {

                if (IsPostBack)
                {
                    // Only postbacks are checked, because the first GET has not yet received a
                    // token from the rendered form.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {

                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but the exception is rethrown, so the request still ends in
                // an error rather than rendering the form.
                throw;

            }
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // Wires the dependency and city search popups to their code and description boxes by
            // client ID, as in the filter control.
            btnCodDependencia.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));
            btnCodCiudadUbicacionLaboral.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadUbicacionLaboral.ClientID, txtCiudadUbicacionLaboral.ClientID));

            // The three hint labels show the current culture's short date pattern, which is the
            // same format that ToShortDateString uses when CargarDatos fills the date boxes.
            lblFormatoFecha.Text = "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + ")";
            lblFormatoFecha1.Text = "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + ")";
            lblFormatoFecha2.Text = "(" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + ")";

            // Modo comes from the IUserControl base; the filter control's redirect sets it to "C"
            // or "U".
            sModo = Modo;

            // The lists are bound before CargarDatos runs, since CargarDatos selects stored values
            // by searching the list items.
            if (!Page.IsPostBack)
            {
                EvbeLio.PP.BD.ActoAdministrativoLsSel ActoAdministrativo = new EvbeLio.PP.BD.ActoAdministrativoLsSel(this.obMotor, true);
                ActoAdministrativo.CargarDatos();

                    this.ddlCodActoAdministrativo.DataSource = ActoAdministrativo.DataSource;
                    this.ddlCodActoAdministrativo.DataTextField = ActoAdministrativo.DataTextField;
                    this.ddlCodActoAdministrativo.DataValueField = ActoAdministrativo.DataValueField;
                    this.ddlCodActoAdministrativo.DataBind();


                // The secretary-action list supplies the value that btnGuardar_Click passes to
                // ObtenerEstadoInconsistencia and ActualizarXSecretaria.
                EvbeLio.PP.BD.InconsistenciaHistLabBD.AccionesSecretariaLsSel AccionSecretaria = new EvbeLio.PP.BD.InconsistenciaHistLabBD.AccionesSecretariaLsSel(this.obMotor, false);
                AccionSecretaria.CargarDatos();

                this.ddlCodAccionSecretaria.DataSource = AccionSecretaria.DataSource;
                this.ddlCodAccionSecretaria.DataTextField = AccionSecretaria.DataTextField;
                this.ddlCodAccionSecretaria.DataValueField = AccionSecretaria.DataValueField;
                this.ddlCodAccionSecretaria.DataBind();

                EvbeLio.PP.BD.InconsistenciaHistLabBD.TipoInconsistenciasLsSel TipoInconsistencias = new EvbeLio.PP.BD.InconsistenciaHistLabBD.TipoInconsistenciasLsSel(this.obMotor, true);
                TipoInconsistencias.CargarDatos();

                this.ddlCodTipoInconsistencia.DataSource = TipoInconsistencias.DataSource;
                this.ddlCodTipoInconsistencia.DataTextField = TipoInconsistencias.DataTextField;
                this.ddlCodTipoInconsistencia.DataValueField = TipoInconsistencias.DataValueField;
                this.ddlCodTipoInconsistencia.DataBind();

                // The novelty list is matched by its text in CargarDatos, not by its value.
                EvbeLio.PP.BD.InconsistenciaHistLabBD.NovedadHistLabLsSel Novedad = new EvbeLio.PP.BD.InconsistenciaHistLabBD.NovedadHistLabLsSel(this.obMotor, false);
                Novedad.CargarDatos();

                this.ddlCodNovedad.DataSource = Novedad.DataSource;
                this.ddlCodNovedad.DataTextField = Novedad.DataTextField;
                this.ddlCodNovedad.DataValueField = Novedad.DataValueField;
                this.ddlCodNovedad.DataBind();


                using (EvbeLio.PP.BD.InconsistenciaHistLabBD Union = new EvbeLio.PP.BD.InconsistenciaHistLabBD(obMotor))
                {
                    // CargarDatos opens its own data object. Convert.ToInt32 turns a missing
                    // parameter (null) into 0, so the record requested is then 0.
                    CargarDatos(Convert.ToInt32(Page.Request.Params["CodInconsistenciaHistoria"]));

                }
                // In consult mode only the secretary inputs are locked, and the button is
                // relabelled "Aceptar" so that clicking it just returns.
                if (sModo == "C")
                {
                    this.ddlCodAccionSecretaria.Enabled = false;
                    this.txtObservacionesSecretaria.Enabled = false;
                    this.btnGuardar.Visible = true;
                    this.btnGuardar.Text = "Aceptar";
                }
            }
        }


        protected override void OnInit(System.EventArgs e)
        {


            InitializeComponent();
            base.OnInit(e);

            // The Motor is created after base.OnInit but before Load, so it exists when Page_Load
            // binds the lists.
            this.obMotor = new Motor((Certificado)Page.Session["Certificado"]);

        }

        private void InitializeComponent()
        {


            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.txtCodCiudadUbicacionLaboral.TextChanged += new System.EventHandler(this.txtCodCiudadUbicacionLaboral_TextChanged);
            this.btnGuardar.Click += new System.EventHandler(this.btnGuardar_Click);

            this.Load += new System.EventHandler(this.Page_Load);
        }


        #region Métodos Generales

        /// <summary>
        /// Reads the record with InconsistenciaHistLabBD and copies each non-null column into its
        /// control. Null columns leave the control at its default, and the dependency and city
        /// descriptions are looked up again as the text-change handlers do.
        /// </summary>
        public void CargarDatos(int CodInconsistenciaHistoria)
        {
            
            try
            {
                using (EvbeLio.PP.BD.InconsistenciaHistLabBD obBD = new EvbeLio.PP.BD.InconsistenciaHistLabBD(this.obMotor))
                {
                    obBD.CargarDatos(CodInconsistenciaHistoria);
                    EvbeLio.PP.BD.InconsistenciaHistLabDS.InconsistenciaHistLabUcDataTable datos = (EvbeLio.PP.BD.InconsistenciaHistLabDS.InconsistenciaHistLabUcDataTable)obBD.DataSourceDatos;
                    // The form is filled only when exactly one row comes back; zero rows, or more
                    // than one, leave every field as bound by Page_Load.
                    if (datos.Rows.Count == 1)
                    {
                        EvbeLio.PP.BD.InconsistenciaHistLabDS.InconsistenciaHistLabUcRow datosRow = (EvbeLio.PP.BD.InconsistenciaHistLabDS.InconsistenciaHistLabUcRow)datos.Rows[0];
                        if (!datosRow.IsCodTipoInconsistenciaNull())
                        {
                            // The stored code is located by item value; if no item matches,
                            // IndexOf receives null and yields -1.
                            ddlCodTipoInconsistencia.SelectedIndex = (ddlCodTipoInconsistencia.Items.IndexOf(ddlCodTipoInconsistencia.Items.FindByValue(datosRow.CodTipoInconsistencia.ToString()))); ;
                        }
                        if (!datosRow.IsNovedadNull())
                        {
                            // Novelty is matched by display text, so the stored value must equal
                            // an item's text exactly.
                            ddlCodNovedad.SelectedIndex = (ddlCodNovedad.Items.IndexOf(ddlCodNovedad.Items.FindByText(datosRow.Novedad.ToString()))); ;
                        }
                        if (!datosRow.IsFechaInicioNull())
                        {
                            // ToShortDateString uses the current culture, matching the format
                            // shown by the date hint labels.
                            txtFechaInicial.Text = datosRow.FechaInicio.ToShortDateString();
                        }
                        if (!datosRow.IsFechaFinNull())
                        {
                            txtFechaFin.Text = datosRow.FechaFin.ToShortDateString();
                        }
                        if (!datosRow.IsCodActoAdmvoNull())
                        {
                            ddlCodActoAdministrativo.SelectedIndex = (ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(datosRow.CodActoAdmvo.ToString()))); ;
                        }
                        if (!datosRow.IsFechaActoAdmvoNull())
                        {
                            txtFechaActoAdmvo.Text = datosRow.FechaActoAdmvo.ToShortDateString();
                        }
                        if (!datosRow.IsNumActoAdmvoNull())
                        {
                            txtNumeroActoAdmvo.Text = datosRow.NumActoAdmvo.ToString();
                        }
                        if (!datosRow.IsCodDependenciaNull())
                        {
                            txtCodDependencia.Text = datosRow.CodDependencia.ToString();
                        }
                        // The dependency description is resolved the same way as in
                        // txtCodDependencia_TextChanged, using the code just copied from the row.
                        string sDescDependencia = "";
                        using (EvbeLio.PP.BD.ClasesGeneralesBD obBD1 = new EvbeLio.PP.BD.ClasesGeneralesBD(this.obMotor))
                        {
                            if (this.txtCodDependencia.Text != "")
                                sDescDependencia = obBD1.ValidaDependencia(this.txtCodDependencia.Text);
                        }

                        this.txtDependencia.Text = "";
                        string sPuede = "";


                        if (this.txtCodDependencia.Text == "")
                            sPuede = "El Código de la Dependencia no es válido";

                        if (sPuede == "" && this.txtCodDependencia.Text != "")
                        {
                            if (sDescDependencia == "")
                                sPuede = "La Dependencia no existe";
                            else
                                this.txtDependencia.Text = sDescDependencia;
                        }


                        if (!datosRow.IsCodUbicacionLaboralNull())
                        {
                            txtCodCiudadUbicacionLaboral.Text = datosRow.CodUbicacionLaboral.ToString();
                        }
                        string sDescCiudad = "";
                        using (EvbeLio.PP.BD.ClasesGeneralesBD obBD2 = new EvbeLio.PP.BD.ClasesGeneralesBD(this.obMotor))
                        {
                            // The city code must be non-empty and numeric before Decimal.Parse
                            // runs, so a stored code that fails EsNumero produces no lookup.
                            if (this.txtCodCiudadUbicacionLaboral.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                                sDescCiudad = obBD2.ValidaCiudad(Decimal.Parse(this.txtCodCiudadUbicacionLaboral.Text));
                        }

                        this.txtCiudadUbicacionLaboral.Text = "";

                        // The messages gathered in sPuede are not assigned to lblMensajes, so
                        // problems found while loading stay out of view.
                        if (this.txtCodCiudadUbicacionLaboral.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                            sPuede = "El Código de la Ciudad de Ubicación Laboral no es válido";

                        if (sPuede == "" && this.txtCodCiudadUbicacionLaboral.Text != "")
                        {
                            if (sDescCiudad == "")
                                sPuede = "La Ciudad de Ubicación Laboral no existe";
                            else
                                this.txtCiudadUbicacionLaboral.Text = sDescCiudad;
                        }

                        if (!datosRow.IsObservacionesEmpleadoNull())
                        {
                            txtObservacionesEmpleado.Text = datosRow.ObservacionesEmpleado.ToString();
                        }
                        if (!datosRow.IsCodAccionSecretariaNull())
                        {
                            // The stored secretary action is selected by value, which is the same
                            // value btnGuardar_Click later reads back.
                            ddlCodAccionSecretaria.SelectedIndex = (ddlCodAccionSecretaria.Items.IndexOf(ddlCodAccionSecretaria.Items.FindByValue(datosRow.CodAccionSecretaria.ToString()))); ;
                        }
                        if (!datosRow.IsObservacionesSecretariaNull())
                        {
                            txtObservacionesSecretaria.Text = datosRow.ObservacionesSecretaria.ToString();
                        }
                    }
                    else
                    {

                    }
                }

            }
            catch (Exception)
            {

                
            }
        }

        
        #endregion

        #region Eventos del Formulario

        /// <summary>
        /// Runs on postback when the city code changes: the description box is cleared, then
        /// refilled only if the code is numeric and ValidaCiudad returns a non-empty name.
        /// </summary>
        private void txtCodCiudadUbicacionLaboral_TextChanged(object sender, System.EventArgs e)
        {
            string sDescCiudad = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD obBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.obMotor))
            {
                if (this.txtCodCiudadUbicacionLaboral.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                    sDescCiudad = obBD.ValidaCiudad(Decimal.Parse(this.txtCodCiudadUbicacionLaboral.Text));
            }

            this.txtCiudadUbicacionLaboral.Text = "";
            string sPuede = "";

            // Empty or non-numeric input makes the code invalid; for example, "11001" with no
            // match leads to the not-exists branch instead.
            if (this.txtCodCiudadUbicacionLaboral.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                sPuede = "El Código de la Ciudad de Ubicación Laboral no es válido";

            if (sPuede == "" && this.txtCodCiudadUbicacionLaboral.Text != "")
            {
                if (sDescCiudad == "")
                    sPuede = "La Ciudad de Ubicación Laboral no existe";
                else
                    this.txtCiudadUbicacionLaboral.Text = sDescCiudad;
            }
        }

        /// <summary>
        /// Resolves the typed dependency code through ValidaDependencia; the code is passed as
        /// text, with no numeric check, unlike the city code.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            string sDescDependencia = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD obBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.obMotor))
            {
                if (this.txtCodDependencia.Text != "")
                    sDescDependencia = obBD.ValidaDependencia(this.txtCodDependencia.Text);
            }

            this.txtDependencia.Text = "";
            string sPuede = "";

            // An empty code marks it invalid, so the lookup branch below runs only when text was
            // entered.
            if (this.txtCodDependencia.Text == "")
                sPuede = "El Código de la Dependencia no es válido";

            if (sPuede == "" && this.txtCodDependencia.Text != "")
            {
                if (sDescDependencia == "")
                    sPuede = "La Dependencia no existe";
                else
                    this.txtDependencia.Text = sDescDependencia;
            }
        }

        /// <summary>
        /// In consult mode this only navigates back. Otherwise it maps the chosen secretary action
        /// to a state, saves the action with its observations, and redirects only if the save
        /// succeeded.
        /// </summary>
        private void btnGuardar_Click(object sender, System.EventArgs e)
        {
            // sModo was refreshed in Page_Load earlier in this request, so the check reflects the
            // mode from the current URL.
            if (sModo == "C")
            {
                RedireccionDesdeCRUD(null, null, "S", "E", null);
                return;
            }

            // The initial 1 is overwritten by the lookup before use; that lookup runs outside the
            // try, so only errors from the update are shown in lblMensajes.
            decimal sEstado = 1;
            EvbeLio.PP.BD.InconsistenciaHistLabBD Estado = new EvbeLio.PP.BD.InconsistenciaHistLabBD(obMotor);
            EvbeLio.PP.Proceso.InconsistenciaHistLabPrc Union = new EvbeLio.PP.Proceso.InconsistenciaHistLabPrc(obMotor);
            sEstado = Estado.ObtenerEstadoInconsistencia(Decimal.Parse(this.ddlCodAccionSecretaria.SelectedItem.Value));

            try
            {
                // The record key is read again from the request parameters, because no field in
                // this control keeps it between requests.
                Union.ActualizarXSecretaria(Convert.ToDecimal(Page.Request.Params["CodInconsistenciaHistoria"]), Convert.ToDecimal(ddlCodAccionSecretaria.SelectedItem.Value), txtObservacionesSecretaria.Text, sEstado);
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
                return;
            }

            // Reached only when ActualizarXSecretaria did not throw; a failure returns earlier and
            // leaves the user on the form with its message.
            RedireccionDesdeCRUD(null, null, "S", null, null);
        }

        #endregion

        
        #region Funciones Requeridas IUserControl
        /// <summary>
        ///  Configuraciones
        /// </summary>
        public override void Configuracion()
        {
        }

        #endregion

        /// <summary>
        /// Empty override of the base class member; no deletion takes place in this control.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string>
ParametrosReservados)
        {
        }


    }
}
