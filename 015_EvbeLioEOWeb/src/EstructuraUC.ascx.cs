/*
 * Edits one structure record through a web form, either inserting it or updating it according to
 * the Modo query parameter. During Init a Motor is built from the session certificate. Page_Load
 * checks the anti-forgery token on postbacks and reads the query parameters. On the first request
 * only, it also fills the type, tree-format, administrative-act and state lists and, in update
 * mode, the stored values. The accept button validates the fields and checks the code length
 * against the chosen tree format, then writes a structure row and a matching dependency row and
 * redirects. Whether the administrative-act fields and the alternate code are required comes from
 * EsObligatorio flags, which are used both to style the labels and to validate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvbeLio.EO.BD;
using EvbeLio.EO.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using EstructuraArbolLsSel = EvbeLio.CL.BD.EstructuraArbolLsSel;

namespace EvbeLio.EO.Web
{
    /// <summary>
    /// User control whose Motor, created in EstructuraUC_Init, is shared by every database helper
    /// below and must exist before Page_Load runs.
    /// </summary>
    public class EstructuraUC : IUserControl
    {
        /// <summary>
        /// Key passed to EsObligatorio to decide whether the administrative-act code, date and
        /// number are required; it is read on first load to style the labels and again on every
        /// save.
        /// </summary>
        string sCodObligatorioActoAdm = "EOEstructura";
        /// <summary>
        /// Key passed to EsObligatorio for the alternate-code requirement; both ObligaCodAlterno
        /// and btnAceptar_Click use it.
        /// </summary>
        string sObligatorioCodAlterno = "EOCodAlterno";
        /// <summary>
        /// Edit mode taken from the Modo query parameter: "I" inserts, "U" updates, and any other
        /// value makes the save report a missing parameter.
        /// </summary>
        string sModo;
        /// <summary>
        /// Structure code taken from CODESTRUCTURA; in update mode it selects the row to load and
        /// is appended as CodCarga to the tree-editor redirect.
        /// </summary>
        string sCodigo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoNumero;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoFecha;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtPresupuesto;
        protected System.Web.UI.WebControls.TextBox txtCodAlterno;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.TextBox txtCodEstructu;
        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        protected System.Web.UI.WebControls.DropDownList ddlTipo;
        protected System.Web.UI.WebControls.DropDownList ddlArbolFormato;
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.TextBox txtFechaFinal;
        protected System.Web.UI.WebControls.Label lblActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblFechaActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblCodAlterno;
        private Motor Motor;
        /// <summary>
        /// Set from a configuration value on every load; after an update it picks where the user is
        /// redirected.
        /// </summary>
        private bool bActivarArbol;
        private string sHGA = string.Empty;
        private string sCodCarga = string.Empty;
        private string sNomCarga = string.Empty;
        private string sEsTotal = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, so first requests render the form
                // without a check.
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set before rethrowing, so the exception still ends the request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // These values are read on every request, postbacks included, because the fields are
            // not kept between requests and btnAceptar_Click depends on sModo and sCodigo.
            sModo = Page.Request.Params["Modo"];
            sCodigo = Page.Request.Params["CODESTRUCTURA"];
            // Each optional parameter replaces its empty-string default only when it carries
            // non-blank text.
            if (!string.IsNullOrWhiteSpace(Page.Request.Params["CodCarga"]))
                sCodCarga = Page.Request.Params["CodCarga"];
            if (!string.IsNullOrWhiteSpace(Page.Request.Params["NomCarga"]))
                sNomCarga = Page.Request.Params["NomCarga"];
            if (!string.IsNullOrWhiteSpace(Page.Request.Params["EsTotal"]))
                sEsTotal = Page.Request.Params["EsTotal"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            sHGA = !string.IsNullOrWhiteSpace(Page.Request.Params["HGA"]) ? Page.Request.Params["HGA"] : "";


            // Only the exact value "S" turns the flag on, and "N" is passed as the default.
            bActivarArbol = Motor.LeerConfiguracion(1232, "N") == "S" ? true : false;

            // Lists are filled only on the first request; on postbacks their items and selections
            // come back from view state, and refilling them would add the three states again and
            // reset the user's choices.
            if (!Page.IsPostBack)
            {
                ObligaActosAdministratrivosEtiqueta();
                ObligaCodAlterno();
                TipoEstructuraLsSel oTipoEstructura = new TipoEstructuraLsSel(Motor, false);
                oTipoEstructura.CargarDatos();
                ddlTipo.DataSource = oTipoEstructura.DataSource;
                ddlTipo.DataTextField = oTipoEstructura.DataTextField;
                ddlTipo.DataValueField = oTipoEstructura.DataValueField;
                ddlTipo.DataBind();

                // The using alias resolves this name to the type in EvbeLio.CL.BD; its values are
                // the tree-format ids that the save later parses as decimals.
                EstructuraArbolLsSel oEstructuraArbol = new EstructuraArbolLsSel (Motor, false);
                oEstructuraArbol.CargarDatos();
                ddlArbolFormato.DataSource = oEstructuraArbol.DataSource;
                ddlArbolFormato.DataTextField = oEstructuraArbol.DataTextField;
                ddlArbolFormato.DataValueField = oEstructuraArbol.DataValueField;
                ddlArbolFormato.DataBind();

                // Validation later treats an empty selected value in this list as no act chosen.
                ActoAdministrativoLsSel oActoAdministrativo = new ActoAdministrativoLsSel(Motor, true);
                oActoAdministrativo.CargarDatos();
                ddlCodActoAdministrativo.DataSource = oActoAdministrativo.DataSource;
                ddlCodActoAdministrativo.DataTextField = oActoAdministrativo.DataTextField;
                ddlCodActoAdministrativo.DataValueField = oActoAdministrativo.DataValueField;
                ddlCodActoAdministrativo.DataBind();
                // States are added before Cargar_Estructura runs, so ddlEstado already has items
                // when its stored value is selected.
                Cargar_Estado(); 
                // Insert mode leaves the code and the description editable.
                if (sModo == "I")

                {
                    txtCodEstructu.ReadOnly = false;
                    txtDescripcion.ReadOnly = false;
                }

                // Stored values load only after every list is bound, so the saved selections can
                // be matched. The code and description are then locked, so the key written back is
                // the one that was loaded.
                if (sModo == "U")
                {
                    Cargar_Estructura(sCodigo);
                    txtCodEstructu.ReadOnly = true  ;
                    txtDescripcion.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Styles the three administrative-act labels as required or optional; btnAceptar_Click
        /// reads the same flag again to enforce it.
        /// </summary>
        private void ObligaActosAdministratrivosEtiqueta()
        {
            UtilHGBD oUtilHgBD = new UtilHGBD(Motor);
            bool bEsObligatorio = oUtilHgBD.EsObligatorio(sCodObligatorioActoAdm);
            if (bEsObligatorio)
            {
                lblActoAdministrativo.CssClass = "FormaEtiqueta";
                lblFechaActoAdministrativo.CssClass = "FormaEtiqueta";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiqueta";
            }
            else
            {
                lblActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                lblFechaActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// The label text and style change only when the alternate code is required, through
        /// ObtenerEtiqueta; otherwise the label keeps its markup values. Failures are logged
        /// through EventoCatch and shown in lblMensajes instead of stopping the page.
        /// </summary>
        private void ObligaCodAlterno()
        {
            try {
                UtilHGBD oUtilHgBD = new UtilHGBD(Motor);
                bool bEsObligatorio = oUtilHgBD.EsObligatorio(sObligatorioCodAlterno);
                if (bEsObligatorio)
                {
                    ObtenerEtiqueta(bEsObligatorio, "EOEstructuraCodAlterno");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
        }
        /// <summary>
        /// InitializeComponent runs before base.OnInit so that EstructuraUC_Init is already
        /// subscribed when base.OnInit raises Init; in the other order Motor would still be null
        /// when Page_Load uses it.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            btnAceptar.Click += new System.EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new System.EventHandler(EstructuraUC_Init);
        }

        private void Cargar_Estado()
        {
            System.Web.UI.WebControls.ListItem Activa = new System.Web.UI.WebControls.ListItem("Activa", "A");
            System.Web.UI.WebControls.ListItem Inactiva = new System.Web.UI.WebControls.ListItem("Inactiva", "I");
            System.Web.UI.WebControls.ListItem Proyectada= new System.Web.UI.WebControls.ListItem("Proyectada", "P");

            ddlEstado.Items.Add(Activa);
            ddlEstado.Items.Add(Inactiva);
            ddlEstado.Items.Add(Proyectada);
        }

        /// <summary>
        /// Validates the form, checks the code length against the tree format, then inserts or
        /// updates the structure and dependency rows and redirects; any failure leaves a message in
        /// lblMensajes instead.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Msject holds the validation error, and each check assigns rather than appends. For
            // example, a budget of "-5" with an empty code first sets the budget message, which
            // the code check then replaces; if only "-5" is wrong, the chain below sets nothing
            // and the budget message stands.
            string Msject = "";
            // Optional values start as DBNull.Value and are replaced only when their field has
            // data, so empty inputs reach the database as null.
            object dtpFinal = DBNull.Value;
            object oActoFecha = DBNull.Value;
            object oObs = DBNull.Value;
            object oCodActoAdministrativo = DBNull.Value;
            object oActoAdministrativoNumero = DBNull.Value;
            object oCodAlterno = DBNull.Value;
            decimal decCalculaLongitud;

            UtilHGBD oUtilHgBD = new UtilHGBD(Motor);
            bool bObligaActoAdm = oUtilHgBD.EsObligatorio(sCodObligatorioActoAdm);
            bool bEsObligatorio = oUtilHgBD.EsObligatorio(sObligatorioCodAlterno);

            // A non-numeric budget, an empty box included, is replaced by "0" instead of being
            // rejected, so the later EsNumero check sees the replaced text.
            if (Validar.EsNumero(txtPresupuesto.Text))
            {
                if (decimal.Parse(txtPresupuesto.Text) < decimal.Zero) Msject = "El presupuesto no es valido";
            }
            else txtPresupuesto.Text = "0";

            // Only the first failing condition in this chain sets a message, and the final-date
            // format is checked only when a final date was typed.
            if (txtCodEstructu.Text == "")
                Msject = "El codigo no es Valido";
            else if (bObligaActoAdm && ddlCodActoAdministrativo.SelectedItem.Value == "")
                Msject = "El acto administrativo no es valido";
            else if (bObligaActoAdm && txtActoAdministrativoFecha.Text == "")
                Msject = "Fecha Acto Administrativo no es valida";
            else if (bObligaActoAdm && txtActoAdministrativoNumero.Text == "")
                Msject = "Numero Acto Administrativo no es valido";
            else if (txtDescripcion.Text == "")
                Msject = "La descripcion no es Valida";
            else if (!Validar.EsNumero(txtPresupuesto.Text))
                Msject = "El presupuesto no es valido";
            else if (!Validar.EsFecha(txtFechaInicial.Text))
                Msject = "la Fecha Inicial no es Valida";
            else if(txtFechaFinal.Text !="")
            {
                if (!Validar.EsFecha(txtFechaFinal.Text))
                    Msject = "la Fecha final no es Valida";
            }


            if (txtObs.Text != "")
                oObs = txtObs.Text.ToString();
            if (txtCodAlterno.Text != "")
                oCodAlterno = txtCodAlterno.Text;
            if (txtActoAdministrativoNumero.Text != "")
                oActoAdministrativoNumero = txtActoAdministrativoNumero.Text;
            // This check sits outside the chain, so a missing required alternate code overrides
            // any earlier message; the text reuses the caption that ObtenerEtiqueta may have set.
            if (bEsObligatorio && txtCodAlterno.Text == "")
                Msject = "Se requiere " + lblCodAlterno.Text ;
            
            // Dates are compared only when both parse; a final date one day before the initial
            // date yields the final-before-initial message.
            if (Validar.EsFecha(txtFechaFinal.Text) && Validar.EsFecha(txtFechaInicial.Text))
            {
                if (DateTime.Parse(txtFechaFinal.Text) < DateTime.Parse(txtFechaInicial.Text))
                    Msject = "La Fecha Final no puede ser menor a la Fecha Inicial";
            }
            // The helper is disposed when the block ends, which is after the length check and all
            // the writes inside it.
            using (ClasesGeneralesBD oClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (Msject == "")
                {
                    // CalculaLongitudArbolFormato returns the required code length for the
                    // selected tree format as text, and empty text means no format data. For
                    // example, a result of "4" accepts code "0102" but rejects "010" with a
                    // message asking for length 4.
                    if (oClasesGenerales.CalculaLongitudArbolFormato(Decimal.Parse(ddlArbolFormato.SelectedItem.Value),1) != "")
                    {
                        decCalculaLongitud = decimal.Parse(oClasesGenerales.CalculaLongitudArbolFormato(Decimal.Parse(ddlArbolFormato.SelectedItem.Value),1));

                        if (decCalculaLongitud != txtCodEstructu.Text.Length)
                            Msject = "El Código de la Estructura no es válido. La Longitud debe ser " + decCalculaLongitud.ToString();
                    } else
                        Msject = "No se encuentran datos de árbol formato de estructura";
                }
                // Writes run only when every check above left Msject empty.
                if (Msject == "")
                {
                    try
                    {
                        EstructuraBD oEstructura = new EstructuraBD(Motor);
                        DependenciaBD oDependencia = new DependenciaBD(Motor);

                        // Optional values become typed only when valid; an act date in the wrong
                        // format is not rejected above and so stays DBNull.Value.
                        if (Validar.EsFecha(txtFechaFinal.Text))
                            dtpFinal = Fecha.ParseFecha(txtFechaFinal.Text);
                        if (Validar.EsFecha(txtActoAdministrativoFecha.Text))
                            oActoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                            oCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);

                        if (sModo == "I")
                        {
                            // Insertion goes ahead when consultar_Estructura does not find the
                            // code, or when the code is shorter than two characters even if it is
                            // found.
                            if (!(oEstructura.consultar_Estructura(txtCodEstructu.Text) ) || (txtCodEstructu.Text.Length < 2) )
                            {
                                // When an active structure already exists, a new one is accepted
                                // only with a state other than "A".
                                if (oEstructura.ExisteEstructuraActiva())
                                {
                                    if (ddlEstado.SelectedValue != "A")
                                    {
                                        // The structure row is written first, then a dependency
                                        // row that uses the structure code in two argument
                                        // positions, with DBNull.Value as its third argument and
                                        // fixed numeric and "S" values.
                                        oEstructura.Insertar(txtCodEstructu.Text, Convert.ToDecimal(ddlTipo.SelectedItem.Value),
                                            Convert.ToDecimal(ddlArbolFormato.SelectedItem.Value), ddlEstado.SelectedItem.Value, Convert.ToDecimal(txtPresupuesto.Text), oCodAlterno);

                                        oDependencia.Insertar(txtCodEstructu.Text, txtDescripcion.Text, DBNull.Value
                                                                                            , 1, "S", txtCodEstructu.Text, 0, "S", Convert.ToDateTime(txtFechaInicial.Text)
                                                                                            , dtpFinal, oObs, oCodActoAdministrativo, oActoFecha, oActoAdministrativoNumero, oCodAlterno, DBNull.Value);

                                        // NavegarControl.Ejecutar runs with the current mode
                                        // before the redirect back to the structure filter list.
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructuraFltUC&IDMM=EOES&Modo=I", null, "S", sModo, null);
                                    }
                                    else lblMensajes.Text = "existe una o mas estructuras en estado activo";
                                }
                                else
                                {
                                    // No active structure exists yet, so any state, "A" included,
                                    // is accepted.
                                    oEstructura.Insertar(txtCodEstructu.Text, Convert.ToDecimal(ddlTipo.SelectedItem.Value),
                                        Convert.ToDecimal(ddlArbolFormato.SelectedItem.Value), ddlEstado.SelectedItem.Value, Convert.ToDecimal(txtPresupuesto.Text), oCodAlterno);

                                    oDependencia.Insertar(txtCodEstructu.Text, txtDescripcion.Text, DBNull.Value
                                                                                        , 1, "S", txtCodEstructu.Text, 0, "S", Convert.ToDateTime(txtFechaInicial.Text)
                                                                                        , dtpFinal, oObs, oCodActoAdministrativo, oActoFecha, oActoAdministrativoNumero, oCodAlterno, DBNull.Value);

                                    NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructuraFltUC&IDMM=EOES&Modo=I", null, "S", sModo, null);
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "Codigo de estructura incorrecto, ya existe";
                            }
                        }
                        else if (sModo == "U")
                        {
                            // ExisteEstructuraActiva is called here with the code as its argument;
                            // when it returns false the update is saved with any state, otherwise
                            // only with a state other than "A".
                            if (!oEstructura.ExisteEstructuraActiva(txtCodEstructu.Text))
                            {

                                oEstructura.Actualizar(txtCodEstructu.Text, Convert.ToDecimal(ddlTipo.SelectedItem.Value),
                                    Convert.ToDecimal(ddlArbolFormato.SelectedItem.Value), ddlEstado.SelectedItem.Value
                                    , Convert.ToDecimal(txtPresupuesto.Text), oCodAlterno);

                                oDependencia.Actualizar(txtCodEstructu.Text, txtDescripcion.Text, DBNull.Value
                                                                                    , 1, "S", txtCodEstructu.Text, 0, "S", Convert.ToDateTime(txtFechaInicial.Text)
                                                                                    , dtpFinal, oObs, oCodActoAdministrativo, oActoFecha, oActoAdministrativoNumero, oCodAlterno);
                                // After updating, a set bActivarArbol sends the user to
                                // Estructura2UC with sCodigo as CodCarga; otherwise the user
                                // returns to the filter list.
                                if (bActivarArbol)
                                {
                                    NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOESES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodigo, null, "S", null, null);
                                }
                                else
                                {
                                    NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructuraFltUC&IDMM=EOES&Modo=I", null, "S", sModo, null);
                                }

                            }
                            else
                            {
                                // ExisteEstructuraActiva returned true for this code, so this
                                // structure may only be saved in a non-active state.
                                if (ddlEstado.SelectedValue != "A")
                                {
                                    oEstructura.Actualizar(txtCodEstructu.Text, Convert.ToDecimal(ddlTipo.SelectedItem.Value),
                                    Convert.ToDecimal(ddlArbolFormato.SelectedItem.Value), ddlEstado.SelectedItem.Value
                                    , Convert.ToDecimal(txtPresupuesto.Text), oCodAlterno);

                                    oDependencia.Actualizar(txtCodEstructu.Text, txtDescripcion.Text, DBNull.Value
                                                                                        , 1, "S", txtCodEstructu.Text, 0, "S", Convert.ToDateTime(txtFechaInicial.Text)
                                                                                        , dtpFinal, oObs, oCodActoAdministrativo, oActoFecha, oActoAdministrativoNumero, oCodAlterno);
                                    if (bActivarArbol)
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodigo, null, "S", null, null);
                                    }
                                    else
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructuraFltUC&IDMM=EOES&Modo=I", null, "S", sModo, null);
                                    }
                                }
                                else lblMensajes.Text = "Existe una o mas estructuras en estado activo";
                            }
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    catch (ApplicationException ex)
                    {
                        // Errors from either write are logged through EventoCatch and shown
                        // instead of redirecting.
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructuraUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructuraUC");
                    }
                }
                else
                {
                    // Validation failures are shown without any database write.
                    lblMensajes.Text = Msject;
                }
            }
        }

        /// <summary>
        /// Replaces the alternate-code caption with the text stored under CodEtiqueta and styles it
        /// by the flag; an empty result leaves both caption and style unchanged.
        /// </summary>
        public void ObtenerEtiqueta(bool ObligaCodAlterno, string CodEtiqueta)
        {
            string sCodAlterno;
            UtilHGBD oUtilHgBD = new UtilHGBD(Motor);

            sCodAlterno = oUtilHgBD.ObtenerEtiqueta(CodEtiqueta);
            if (sCodAlterno != "")
            {
                lblCodAlterno.Text = sCodAlterno;
                if (ObligaCodAlterno)
                    lblCodAlterno.CssClass = "FormaEtiqueta";
                else
                    lblCodAlterno.CssClass = "FormaEtiquetaOpcional";
            }
        }
        /// <summary>
        /// Loads the row for sCodigo and copies its twelve columns by position into description,
        /// type, tree format, state, budget, initial date, final date, act code, act date, act
        /// number, observations and alternate code. A null column leaves its control untouched,
        /// except the description, which is cleared. Exactly one row is required; otherwise the row
        /// count is shown.
        /// </summary>
        public void Cargar_Estructura(string Codigo)
        {
            EstructuraBD oEstructura = new EstructuraBD(Motor);
            oEstructura.Seleccionar(sCodigo);
            DataTable dt = oEstructura.DataSourceEstructura;

            if (dt.Rows.Count == 1)
            {
                DataRow dr = dt.Rows[0];
                txtCodEstructu.Text = sCodigo;

                if (dr.ItemArray[0] == DBNull.Value) txtDescripcion.Text = ""; else txtDescripcion.Text = dr.ItemArray[0].ToString();
                if (dr.ItemArray[1] == DBNull.Value) { } else ddlTipo.SelectedValue = dr.ItemArray[1].ToString();
                if (dr.ItemArray[2] == DBNull.Value) { } else ddlArbolFormato.SelectedValue = dr.ItemArray[2].ToString();
                if (dr.ItemArray[3] == DBNull.Value) { } else ddlEstado.SelectedValue = dr.ItemArray[3].ToString();
                if (dr.ItemArray[4] == DBNull.Value) {} else
                {
                    // The budget is rounded to a whole number for display, so 1500.6 becomes 1501.
                    decimal dPresupuesto = Convert.ToDecimal(dr.ItemArray[4].ToString());
                    dPresupuesto = Math.Round(dPresupuesto, 0);
                    txtPresupuesto.Text = dPresupuesto.ToString();
                }
                // Dates are converted through their string form and shown as short dates in the
                // current culture.
                if (dr.ItemArray[5] == DBNull.Value) { } else txtFechaInicial.Text = Convert.ToDateTime(dr.ItemArray[5].ToString()).ToShortDateString(); 
                if (dr.ItemArray[6] == DBNull.Value) { } else txtFechaFinal.Text = Convert.ToDateTime(dr.ItemArray[6].ToString()).ToShortDateString();
                if (dr.ItemArray[7] == DBNull.Value) { } else ddlCodActoAdministrativo.SelectedValue = dr.ItemArray[7].ToString();
                if (dr.ItemArray[8] == DBNull.Value) { } else txtActoAdministrativoFecha.Text= Convert.ToDateTime(dr.ItemArray[8].ToString()).ToShortDateString() ;
                if (dr.ItemArray[9] == DBNull.Value) { } else txtActoAdministrativoNumero.Text = dr.ItemArray[9].ToString();
                if (dr.ItemArray[10] == DBNull.Value) { } else txtObs.Text = dr.ItemArray[10].ToString();
                if (dr.ItemArray[11] == DBNull.Value) { } else txtCodAlterno.Text = dr.ItemArray[11].ToString();
            }
            else lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
        }
        /// <summary>
        /// Runs during Init, before Page_Load, and builds the Motor that every database call in
        /// this control uses from the Certificado kept in session.
        /// </summary>
        void EstructuraUC_Init(object sender, EventArgs e) { Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]); }
        /// <summary>
        /// Base-class hook that sets the button and navigation options through the inherited
        /// helpers.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
            ConfigurarNavegacion(false, true, null, true, null);
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
