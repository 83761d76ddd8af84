/*
 * Provides a user control for creating, editing and deleting VacanteTrasladoMasivo records, each
 * identified by a transfer code, a dependency code, an educational area and a level. Init builds
 * the shared Motor from the session certificate, and every database object on the page uses that
 * Motor. On the first request, Page_Load fills both dropdowns. In mode "U" it also copies the
 * record keys from the request into hidden fields, loads the record through CargarDatos and locks
 * the key inputs. The TextChanged handlers refill each description box as its code changes.
 * btnAceptar_Click validates the form in a fixed order and then inserts or updates according to
 * sModo, while Eliminar deletes using only the keys kept in the hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.CL.Web
{
    public class VacanteTrasladoMasivoUC : IUserControl
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtTrasladoMasivo;
        protected System.Web.UI.WebControls.Button btnCodTrasladoMasivo;
        protected System.Web.UI.WebControls.TextBox txtCodTrasladoMasivo;
        protected System.Web.UI.WebControls.TextBox txtNumVacantesTotales;
        protected System.Web.UI.WebControls.DropDownList ddlCodAreaEducativa;
        protected System.Web.UI.WebControls.DropDownList ddlCodNivelDicta;
        /// <summary>
        /// Created in the Init handler from the session "Certificado", so it is only ready once
        /// Init has run; Load and all postback handlers come after Init and can rely on it.
        /// </summary>
        Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtCentroCosto;
        protected System.Web.UI.WebControls.Button btnCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.Button btnCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.TextBox txtCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.HiddenField hdCodTrasladoMasivo;
        protected System.Web.UI.WebControls.HiddenField hdCodDependencia;
        protected System.Web.UI.WebControls.HiddenField hdCodAreaEducativa;
        protected System.Web.UI.WebControls.HiddenField hdCodNivelDicta;
        protected System.Web.UI.WebControls.HiddenField hdEstado;

        /// <summary>
        /// Runs before the postback change and click handlers, so the value it stores in sModo is
        /// what btnAceptar_Click sees on the same request.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The anti-forgery check runs on every postback.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set and the exception is rethrown, so the rest of Page_Load does
                // not run for a request that fails validation.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // The lookup scripts are registered on every request. The empty first argument goes
            // unchanged to each BuscarPPJs/BuscarJs helper, and each lookup is given the client
            // IDs of the code box and the description box it fills.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoIl("", txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
            btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID, ""));
            btnCodCentroCosto.Attributes.Add("onclick", BuscarPPJs.BuscarCentroCosto_TPPIl("", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
            btnCodCiudadUbicacionLaboral.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudadUbicacionLaboral.ClientID, txtCiudadUbicacionLaboral.ClientID));

            // sModo is a plain field that starts as "", so it is not carried across postbacks and
            // must be reloaded from Modo on every request before any handler reads it.
            sModo = Modo;
            if (!Page.IsPostBack)
            {
                // The dropdowns are bound only on the first request and are expected to come back
                // from view state on postbacks, which keeps the user's selection intact.
                var cen = new AreaEducativaLsSel(Motor, false);
                cen.CargarDatos();
                ddlCodAreaEducativa.DataSource = cen.DataSource;
                ddlCodAreaEducativa.DataTextField = cen.DataTextField;
                ddlCodAreaEducativa.DataValueField = cen.DataValueField;
                ddlCodAreaEducativa.DataBind();
                var cen2 = new NivelDictaLsSel(Motor, false);
                cen2.CargarDatos();
                ddlCodNivelDicta.DataSource = cen2.DataSource;
                ddlCodNivelDicta.DataTextField = cen2.DataTextField;
                ddlCodNivelDicta.DataValueField = cen2.DataValueField;
                ddlCodNivelDicta.DataBind();

                // New records start with zero vacancies. In edit mode CargarDatos overwrites this
                // value with the stored count.
                txtNumVacantesTotales.Text = "0";
                if (sModo == "U")
                {
                    // The keys are kept in hidden fields because Eliminar runs on a later
                    // postback, where the request parameters of the edit link are no longer
                    // present. These fields are filled only here, so in insert mode they stay
                    // empty.
                    hdCodTrasladoMasivo.Value = Page.Request.Params["CodTrasladoMasivo"];
                    hdCodDependencia.Value = Page.Request.Params["CodDependencia"];
                    hdCodAreaEducativa.Value = Page.Request.Params["CodAreaEducativa"];
                    hdCodNivelDicta.Value = Page.Request.Params["CodNivelDicta"];
                    hdEstado.Value = Page.Request.Params["Estado"];
                    // The three numeric parameters must be present and parse as decimal. This
                    // parsing happens outside CargarDatos's own try block, so bad values throw out
                    // of Page_Load.
                    this.CargarDatos(decimal.Parse(hdCodTrasladoMasivo.Value), hdCodDependencia.Value, decimal.Parse(hdCodAreaEducativa.Value), decimal.Parse(hdCodNivelDicta.Value));
                    // Once the record is loaded, the four key parts are locked and their lookup
                    // buttons disabled, so a save sends back the same keys that were read.
                    txtCodTrasladoMasivo.ReadOnly = true;
                    this.btnCodTrasladoMasivo.Enabled = false;
                    txtCodDependencia.ReadOnly = true;
                    this.btnCodDependencia.Enabled = false;
                    this.ddlCodAreaEducativa.Enabled = false;
                    this.ddlCodNivelDicta.Enabled = false;
                    // "Est" is a separate parameter from "Estado". When it is "H", the page shows
                    // an alert and blocks saving by making the count read-only and disabling
                    // btnAceptar. Deletion still depends only on hdEstado.
                    if (Page.Request.Params["Est"] == "H")
                    {
                        var cerrar = "<script> alert('Esta Vacante no se puede Editar, El Estado del Traslado Masivo no lo permite'); </script>";
                        this.Page.RegisterStartupScript("Ventana", cerrar);
                        this.txtNumVacantesTotales.ReadOnly = true;
                        this.btnAceptar.Enabled = false;
                    }
                }
            }
        }

        private void VacanteTrasladoMasivoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
        /// event and the handler that creates Motor is subscribed inside InitializeComponent.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            txtCodTrasladoMasivo.TextChanged += new System.EventHandler(txtCodTrasladoMasivo_TextChanged);
            txtCodDependencia.TextChanged += new System.EventHandler(txtCodDependencia_TextChanged);
            txtCodCentroCosto.TextChanged += new System.EventHandler(txtCodCentroCosto_TextChanged);
            txtCodCiudadUbicacionLaboral.TextChanged += new System.EventHandler(txtCodCiudadUbicacionLaboral_TextChanged);
            btnAceptar.Click += new System.EventHandler(btnAceptar_Click);
            Load += new System.EventHandler(Page_Load);
            Init += new System.EventHandler(VacanteTrasladoMasivoUC_Init);
        }

        /// <summary>
        /// The checks form one else-if chain, so only the first failing rule sets msgError and
        /// nothing is saved unless all of them pass.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            var msgError = "";
            lblMensajes.Text = "";
            try
            {
                using (var gOp = new TrasladoMasivoBD(Motor))
                using (var clGen = new ClasesGeneralesBD(Motor))
                {
                    // The code is checked as numeric before decimal.Parse runs, so a non-numeric
                    // code gives a message instead of a FormatException. The lookup methods return
                    // a description, and an empty description means the record does not exist.
                    if (!Validar.EsNumero(txtCodTrasladoMasivo.Text)) msgError = "Codigo Traslado Masivo no valido";
                    else if (gOp.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text)) == "") msgError = "El Traslado Masivo no existe";
                    else if (txtCodCentroCosto.Text == "") msgError = "Debe ingresar un Centro de Costo";
                    else if (txtCodCentroCosto.Text != "" && clGen.ValidaCentroCosto(txtCodCentroCosto.Text) == "") msgError = "El Centro de Costo no existe";
                    else if (txtCodCiudadUbicacionLaboral.Text == "" || !Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text)) msgError = "Debe ingresar la Ciudad de Ubicación Laboral";
                    else if (txtCodDependencia.Text != "" && clGen.ValidaDependencia(txtCodDependencia.Text) == "") msgError = "La Dependencia no existe";
                    else if (txtCodDependencia.Text != "" && clGen.ValidaDependenciaActiva(txtCodDependencia.Text) == "") msgError = "El Estado de la dependencia Seleccionada es Inactiva, Verifique la Información";
                    else if (ddlCodAreaEducativa.Items.Count < 1) msgError = "Seleccione un Area Educativa";
                    else if (ddlCodNivelDicta.Items.Count < 1) msgError = "Seleccione un Nivel Dicta";
                    else if (!Validar.EsNumero(txtNumVacantesTotales.Text)) msgError = "El numero de vacantes no es valido";
                    else if (txtCodDependencia.Text == "") throw new ApplicationException("El Codigo de Dependencia no es valido");

                }

                // Reaching this point with no error means every field parsed below was already
                // validated, except the two dropdown values, which are only checked for having at
                // least one item.
                if (msgError == "")
                {
                    using (VacanteTrasladoMasivoBD gOp = new VacanteTrasladoMasivoBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // On success the page leaves through RedireccionDesdeCRUD with "S", so
                            // no message is left on this page.
                            gOp.Insertar(decimal.Parse(txtCodTrasladoMasivo.Text), txtCodDependencia.Text, decimal.Parse(ddlCodAreaEducativa.SelectedValue), decimal.Parse(ddlCodNivelDicta.SelectedValue), decimal.Parse(txtNumVacantesTotales.Text), txtCodCentroCosto.Text, decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (sModo == "U")
                        {
                            gOp.Actualizar(decimal.Parse(txtCodTrasladoMasivo.Text), txtCodDependencia.Text, decimal.Parse(ddlCodAreaEducativa.SelectedValue), decimal.Parse(ddlCodNivelDicta.SelectedValue), decimal.Parse(txtNumVacantesTotales.Text), txtCodCentroCosto.Text, decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            base.RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }

                }
                else lblMensajes.Text = msgError;
            }
            catch (ApplicationException r)
            {
                // An empty dependency code reaches this catch through the ApplicationException
                // thrown at the end of the chain. Both catches pass the exception to
                // UtilHGPrc.EventoCatch and show the text it returns.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
            catch (Exception r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// Reads the record by its four keys and fills every input, looking up the display
        /// description for each code through TrasladoMasivoBD or ClasesGeneralesBD.
        /// </summary>
        private void CargarDatos(decimal CodTrasladoMasivo, string CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            try
            {
                using (var oDt = new VacanteTrasladoMasivoBD(Motor))
                {
                    oDt.Seleccionar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta);
                    var dtT = (VacanteTrasladoMasivoDs.VacanteTrasladoMasivo_TPPDataTable)oDt.DataSource;
                    // Exactly one row is required. Zero or several rows leave the form unfilled
                    // and report the count, for example "Registros leidos=0".
                    if (dtT.Rows.Count == 1)
                    { // debe retornar un solo registros
                        var dr = (VacanteTrasladoMasivoDs.VacanteTrasladoMasivo_TPPRow)dtT.Rows[0];
                        txtCodTrasladoMasivo.Text = CodTrasladoMasivo.ToString();
                        using (var cgFuente = new TrasladoMasivoBD(Motor))
                            txtTrasladoMasivo.Text = cgFuente.ValidarTrasladoMasivo(CodTrasladoMasivo);
                        txtCodDependencia.Text = CodDependencia.ToString();
                        using (var cgFuente = new ClasesGeneralesBD(Motor))
                        {
                            txtDependencia.Text = cgFuente.ValidaDependencia(txtCodDependencia.Text);
                            txtCodCentroCosto.Text = dr.CodCentroCosto;
                            txtCentroCosto.Text = cgFuente.ValidaCentroCosto(txtCodCentroCosto.Text);
                            txtCodCiudadUbicacionLaboral.Text = dr.CodCiudadUbicacionLaboral.ToString();
                            // The city code is parsed back from the text just written from the
                            // row, so it takes the row's numeric value as formatted by ToString.
                            txtCiudadUbicacionLaboral.Text = cgFuente.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                        }
                        // If the key is not among the dropdown items, FindByValue returns null and
                        // IndexOf gives -1, which clears the selection instead of throwing.
                        this.ddlCodAreaEducativa.SelectedIndex = this.ddlCodAreaEducativa.Items.IndexOf(this.ddlCodAreaEducativa.Items.FindByValue(CodAreaEducativa.ToString()));
                        this.ddlCodNivelDicta.SelectedIndex = this.ddlCodNivelDicta.Items.IndexOf(this.ddlCodNivelDicta.Items.FindByValue(CodNivelDicta.ToString()));
                        this.txtNumVacantesTotales.Text = dr.NumVacantesTotales.ToString();
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtT.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
            catch (Exception r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// ValidarTrasladoMasivo returns the description, or "" when the transfer does not exist. A
        /// non-numeric code skips the lookup, so it also ends with "El Traslado Masivo no existe".
        /// </summary>
        private void txtCodTrasladoMasivo_TextChanged(object sender, System.EventArgs e)
        {
            var msgError = "";
            try
            {
                using (var gOp = new TrasladoMasivoBD(Motor))
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text)) msgError = gOp.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text));
                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";
                var Mensaje = "";
                if (msgError == "") Mensaje = "El Traslado Masivo no existe";
                else
                    txtTrasladoMasivo.Text = msgError;

                lblMensajes.Text = Mensaje;
            }
            catch (ApplicationException r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
            catch (Exception r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// An empty dependency code only clears the description and shows no message, matching
        /// btnAceptar_Click, which checks the dependency only when a code is given.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            var msgError = "";
            using (var cgFuente = new ClasesGeneralesBD(Motor))
                if (txtCodDependencia.Text != "") msgError = cgFuente.ValidaDependencia(txtCodDependencia.Text);
            lblMensajes.Text = "";
            txtDependencia.Text = "";
            var Mensaje = "";
            if (txtCodDependencia.Text != "")
            {
                if (msgError == "") Mensaje = "La Dependencia no existe";
                else
                    txtDependencia.Text = msgError;
            }

            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Unlike the dependency, an empty cost centre code gives an error message, because
        /// btnAceptar_Click requires this field.
        /// </summary>
        private void txtCodCentroCosto_TextChanged(object sender, System.EventArgs e)
        {
            var msgError = "";
            using (var cgFuente = new ClasesGeneralesBD(Motor))
                if (txtCodCentroCosto.Text != "") msgError = cgFuente.ValidaCentroCosto(txtCodCentroCosto.Text);
            lblMensajes.Text = "";
            txtCentroCosto.Text = "";
            var Mensaje = "";
            if (txtCodCentroCosto.Text == "") Mensaje = "El Código del Centro Costo no es válido";
            if (Mensaje == "" && txtCodCentroCosto.Text != "")
            {
                if (msgError == "") Mensaje = "El Centro de Costo no existe";
                else
                    txtCentroCosto.Text = msgError;
            }

            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// The code is parsed only after both checks pass. Empty or non-numeric input skips the
        /// lookup and shows the invalid-code message, while a numeric code with no match shows "no
        /// existe".
        /// </summary>
        private void txtCodCiudadUbicacionLaboral_TextChanged(object sender, System.EventArgs e)
        {
            var msgError = "";
            using (var cgFuente = new ClasesGeneralesBD(Motor))
                if (txtCodCiudadUbicacionLaboral.Text != "" && Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text)) msgError = cgFuente.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
            lblMensajes.Text = "";
            txtCiudadUbicacionLaboral.Text = "";
            var Mensaje = "";
            if (txtCodCiudadUbicacionLaboral.Text == "" || !Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text)) Mensaje = "El Código de la Ciudad de Ubicación Laboral no es válido";
            if (Mensaje == "" && txtCodCiudadUbicacionLaboral.Text != "")
            {
                if (msgError == "") Mensaje = "La Ciudad de Ubicación Laboral no existe";
                else
                    txtCiudadUbicacionLaboral.Text = msgError;
            }

            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Passes four true flags to base.ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Acts only when all five hidden fields are non-empty, which happens only after an
        /// edit-mode first load; otherwise it returns silently.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            this.lblMensajes.Text = "";
            try
            {
                if (!hdCodTrasladoMasivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodDependencia.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodAreaEducativa.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodNivelDicta.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdEstado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // Only state "P", in either case, allows deletion, which goes through
                    // VacanteTrasladoMasivoPrc. Any other state shows a restriction message
                    // through MostrarMensajes.
                    if (hdEstado.Value.Equals("P", StringComparison.OrdinalIgnoreCase))
                    {
                        using (VacanteTrasladoMasivoPrc gOp = new VacanteTrasladoMasivoPrc(Motor))
                            gOp.Eliminar(decimal.Parse(hdCodTrasladoMasivo.Value), hdCodDependencia.Value, decimal.Parse(hdCodAreaEducativa.Value), decimal.Parse(hdCodNivelDicta.Value));
                        // The extra "D" argument is what distinguishes this redirect from the save
                        // redirect.
                        base.RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                    else
                    {

                        base.MostrarMensajes("Esta Vacante no se puede " + "Eliminar" + ", El Estado del Traslado no lo permite.", ExcepcionTipo.Restriccion);
                    }
                }
            }
            catch (ApplicationException r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
            catch (Exception r)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, r, "PP", "VacanteTrasladoMasivoUC");
            }
        }
        /// <summary>
        /// Holds "I" or "U" from Modo for the current request. Any other value makes
        /// btnAceptar_Click report the missing-mode message.
        /// </summary>
        private string sModo = "";
    }
}
