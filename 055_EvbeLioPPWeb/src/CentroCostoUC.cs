/*
 * Edits a single cost centre record, either inserting it (mode "I") or updating it (mode "U").
 * Page_Init builds the shared Motor from the session certificate. On postbacks, Page_Load checks
 * the anti-forgery token; it also wires the city and parent lookup buttons and, on first load,
 * fills the branch, tree-format and type dropdowns. In update mode, Page_Load also reads the key
 * from the request into a hidden field and loads the record into the form. Typing a city or parent
 * code posts back and fills the matching description. Accepting runs ValidarFormulario, maps the
 * form into the insert or update call chosen by sModo and redirects; deleting uses the key kept in
 * the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class CentroCostoUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.TextBox txtCodCentroCostoPadre;
        protected System.Web.UI.WebControls.Button btnCodPadre;
        protected System.Web.UI.WebControls.TextBox txtCentroCostoPadre;
        protected System.Web.UI.WebControls.TextBox txtCodAlterno;
        protected System.Web.UI.WebControls.DropDownList ddlZona;
        protected System.Web.UI.WebControls.DropDownList ddlArbolFormato;
        protected System.Web.UI.WebControls.DropDownList ddlTipoCentroCosto;
        protected System.Web.UI.WebControls.DropDownList ddlSucursal;
        protected System.Web.UI.WebControls.TextBox txtNivel;
        protected System.Web.UI.WebControls.CheckBox chkEsActiva;
        protected System.Web.UI.WebControls.CheckBox chkEsGrupo;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Carries the key of the record being edited across postbacks. It is set only in update
        /// mode on first load, and Eliminar does nothing while it is empty.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodCentroCosto;
        /// <summary>
        /// Built in Page_Init for each request and shared by every process and list object in this
        /// control.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            #region CSRF

            try
            {
                if (IsPostBack)
                {
                    // The anti-forgery token is checked on postbacks before anything else. A
                    // failed check sets a message and rethrows, so the rest of Page_Load and the
                    // event handlers do not run for that request.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            #endregion CSRF

            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            btnCodCiudad.Attributes.Add("onclick",
                           EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadIl("",
                           txtCodCiudad.ClientID, txtCiudad.ClientID));

            btnCodPadre.Attributes.Add("onclick",
                           EVROLIN.HG.Web.BuscarPPJs.BuscarCentroCosto_TPPIl("",
                           txtCodCentroCostoPadre.ClientID, txtCentroCostoPadre.ClientID));
            try
            {
                // sModo is an ordinary field, so it has to be refilled from Modo on every request,
                // postbacks included. btnAceptar_Click runs after Page_Load and relies on this
                // value to choose between insert and update.
                sModo = this.Modo.ToString();

                if (!this.Page.IsPostBack)
                {
                    // The three dropdowns are bound only on first load. On postbacks they are not
                    // reloaded, so the user's selections are not reset.
                    EstructuraArbolLsSel Arb = new EstructuraArbolLsSel(this.Motor, false);
                    Arb.CargarDatos();

                    ddlArbolFormato.DataSource = Arb.DataSource;
                    ddlArbolFormato.DataTextField = Arb.DataTextField;
                    ddlArbolFormato.DataValueField = Arb.DataValueField;
                    ddlArbolFormato.DataBind();

                    EstructuraSucursal Suc = new EstructuraSucursal(this.Motor, false);
                    Suc.CargarDatos();

                    ddlSucursal.DataSource = Suc.DataSource;
                    ddlSucursal.DataTextField = Suc.DataTextField;
                    ddlSucursal.DataValueField = Suc.DataValueField;
                    ddlSucursal.DataBind();

                    EstructuraCentroCostoTipo TipCC = new EstructuraCentroCostoTipo(this.Motor, false);
                    TipCC.CargarDatos();

                    ddlTipoCentroCosto.DataSource = TipCC.DataSource;
                    ddlTipoCentroCosto.DataTextField = TipCC.DataTextField;
                    ddlTipoCentroCosto.DataValueField = TipCC.DataValueField;
                    ddlTipoCentroCosto.DataBind();

                    if (sModo == "U")
                    {
                        // In update mode the key comes from the "CodCentroCosto" request value. If
                        // that value is absent, calling ToString on null throws, and the general
                        // catch below shows the error.
                        this.hdCodCentroCosto.Value = this.Page.Request["CodCentroCosto"].ToString();
                        CargarDatos(this.hdCodCentroCosto.Value);
                    }
                    this.lblMensajes.Text = "";
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
        }

        private void Page_Init(object sender, EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor(((Certificado)this.Page.Session["Certificado"]));
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Loads one record and copies each non-null column into its control; a null column leaves
        /// its control unchanged. The code box is disabled because it holds the key of the row
        /// being updated.
        /// </summary>
        private void CargarDatos(string CodCentroCosto)
        {
            try
            {
                using (CentroCostoPrc CMl = new CentroCostoPrc(this.Motor))
                {
                    CentroCostoDs.CENTROCOSTO_TPPDataTable TprTbl = CMl.SeleccionarCentroCosto(CodCentroCosto);
                    CentroCostoDs.CENTROCOSTO_TPPRow Tpr = (CentroCostoDs.CENTROCOSTO_TPPRow)TprTbl.Rows[0];

                    txtCodCentroCosto.Enabled = false;

                    if (TprTbl.Rows.Count == 1)
                    {
                        Tpr = (CentroCostoDs.CENTROCOSTO_TPPRow)TprTbl.Rows[0];

                        if (!Tpr.IsCodCentroCostoNull()) txtCodCentroCosto.Text = Tpr.CodCentroCosto;
                        if (!Tpr.IsCentroCostoNull()) txtCentroCosto.Text = Tpr.CentroCosto;
                        if (!Tpr.IsCodCiudadNull()) txtCodCiudad.Text = Convert.ToString(Tpr.CodCiudad);
                        // The city description is filled by looking it up from the code just set;
                        // the parent description below is filled the same way.
                        txtCiudad.Text = CMl.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));
                        // Setting a DropDownList's Text selects the item whose value matches. The
                        // stored codes must therefore match the values bound in Page_Load.
                        if (!Tpr.IsCodSucursalNull()) ddlSucursal.Text = Convert.ToString(Tpr.CodSucursal);
                        if (!Tpr.IsCodPadreNull()) txtCodCentroCostoPadre.Text = Tpr.CodPadre;
                        txtCentroCostoPadre.Text = CMl.ValidaCentroCosto(txtCodCentroCostoPadre.Text);
                        if (!Tpr.IsCodCentroCostoTipoNull()) ddlTipoCentroCosto.Text = Convert.ToString(Tpr.CodCentroCostoTipo);
                        if (!Tpr.IsNivelNull()) txtNivel.Text = Convert.ToString(Tpr.Nivel);
                        if (!Tpr.IsCodAlternoNull()) txtCodAlterno.Text = Tpr.CodAlterno;
                        if (!Tpr.IsCodArbolFormatoNull()) ddlArbolFormato.Text = Convert.ToString(Tpr.CodArbolFormato);
                        // A zone of "1" selects "Urbana", "2" selects "Rural" and an empty string
                        // selects "(ninguno)". Any other stored value leaves the dropdown
                        // unchanged.
                        if (!Tpr.IsZonaNull())
                            if (Convert.ToString(Tpr.Zona) == "")
                                ddlZona.Text = "(ninguno)";
                            else
                                if (Convert.ToString(Tpr.Zona) == "1")
                                    ddlZona.Text = "Urbana";
                                else
                                    if (Convert.ToString(Tpr.Zona) == "2")
                                        ddlZona.Text = "Rural";

                        // "S" checks the box and "N" unchecks it; any other value leaves it as it
                        // was. The same rule applies to Activo below.
                        if (!Tpr.IsEsGrupoNull())
                            if (Tpr.EsGrupo == "S")
                                chkEsGrupo.Checked = true;
                            else
                                if (Tpr.EsGrupo == "N")
                                    chkEsGrupo.Checked = false;

                        if (!Tpr.IsActivoNull())
                            if (Tpr.Activo == "S")
                                chkEsActiva.Checked = true;
                            else
                                if (Tpr.Activo == "N")
                                    chkEsActiva.Checked = false;

                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
        }

        #endregion 

        #region Métodos Públicos

        /// <summary>
        /// Checks the form in order and throws an ApplicationException carrying the message of the
        /// first rule that fails; btnAceptar_Click shows that message in lblMensajes. The code and
        /// description are required, the city code and level must be numeric, and the parent code
        /// may not equal the record's own code. An empty parent code passes, because the own code
        /// is already known to be non-empty.
        /// </summary>
        public void ValidarFormulario()
        {
            if (txtCodCentroCosto.Text == "") throw new ApplicationException("Se Requiere el Codigo del Centro de Costo");
            if (txtCentroCosto.Text == "") throw new ApplicationException("Se Requiere la Descripcion del Centro de Costo");
            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text)) throw new ApplicationException("La Ciudad Ingresada No es Valida");
            if (txtCodCentroCosto.Text == txtCodCentroCostoPadre.Text) throw new ApplicationException("El Codigo del Centro de Costo Padre NO Puede Ser el Mismo al Codigo del Centro de Costo Actual");
            if (txtNivel.Text == "" || !Validar.EsNumero(txtNivel.Text)) throw new ApplicationException("El Nivel Ingresado No es Valido");

            // After the format checks, the descriptions are refreshed from the database as a side
            // effect. An unknown city always fails. An empty parent description fails only when a
            // parent code was entered: parent code "" gives no error, while "X9" with no match
            // throws.
            using (CentroCostoPrc CPr = new CentroCostoPrc(this.Motor))
            {
                txtCiudad.Text = CPr.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));
                while (txtCiudad.Text == "" && txtCodCiudad.Text != "") throw new ApplicationException("La Ciudad Ingresada No es Valida");

                txtCentroCostoPadre.Text = CPr.ValidaCentroCosto(txtCodCentroCostoPadre.Text);
                while (txtCentroCostoPadre.Text == "" && txtCodCentroCostoPadre.Text != "") throw new ApplicationException("El Centro de Costo Padre Ingresado No es valido");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the record named by the hidden key, then calls RedireccionDesdeCRUD with "S" and
        /// "D". With an empty key, nothing is deleted and no redirect happens. Errors are shown in
        /// lblMensajes and the user stays on the page.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            try
            {
                // Comparing against string.Empty while ignoring case amounts to a plain non-empty
                // test.
                if (!hdCodCentroCosto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (CentroCostoPrc CetPrc = new CentroCostoPrc(this.Motor))
                    {
                        CetPrc.BorrarCentroCosto(hdCodCentroCosto.Value);
                    }

                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
        }

        #endregion 

        /// <summary>
        /// Handles a city code postback. It clears the description and message, rejects a
        /// non-numeric code, then fills the description from ValidaCiudad; an empty result raises
        /// the not-found message. For a valid code the lookup runs twice, once to test and once to
        /// fill.
        /// </summary>
        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtCiudad.Text = "";
                this.lblMensajes.Text = "";
                using (CentroCostoPrc CPl = new CentroCostoPrc(this.Motor))
                {
                    if (!EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodCiudad.Text)) throw new ApplicationException("El Codigo de la Ciudad ingresado No es Valido");

                    if (this.txtCodCiudad.Text != "" && CPl.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text)) != "")
                        this.txtCiudad.Text = CPl.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text));
                    else
                        throw new ApplicationException("El Codigo de la Ciudad Ingresado No Existe");
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
        }

        /// <summary>
        /// Follows the same pattern for the parent code, except that an empty code is not skipped.
        /// Clearing the box raises the not-found message while the description stays empty.
        /// </summary>
        protected void txtCodCentroCostoPadre_TextChanged(object sender, EventArgs e)
        {

            try
            {
                this.txtCentroCostoPadre.Text = "";
                this.lblMensajes.Text = "";
                using (CentroCostoPrc CPl = new CentroCostoPrc(this.Motor))
                {
                    if (this.txtCodCentroCostoPadre.Text != "" && CPl.ValidaCentroCosto(this.txtCodCentroCostoPadre.Text) != "")
                        this.txtCentroCostoPadre.Text = CPl.ValidaCentroCosto(this.txtCodCentroCostoPadre.Text);
                    else
                        throw new ApplicationException("El Centro de Costo Padre Ingresado No Existe");
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
        }

        /// <summary>
        /// Holds the mode letter for the current request and is set in Page_Load. In
        /// btnAceptar_Click, "I" inserts and "U" updates; any other value saves nothing.
        /// </summary>
        private string sModo;

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            String _Activo = "";
            String _EsGrupo = "";
            // Declared as object so it can hold DBNull.Value for no zone as well as a string code.
            object _Zona = "";

            try
            {
                ValidarFormulario();

                using (CentroCostoPrc CCPrc = new CentroCostoPrc(this.Motor))
                {
                    // The checkboxes become the "S"/"N" flags, which are the same letters
                    // CargarDatos reads back.
                    if (chkEsActiva.Checked) _Activo = "S"; else _Activo = "N";
                    if (chkEsGrupo.Checked) _EsGrupo = "S"; else _EsGrupo = "N";

                    // "(ninguno)" stores a database null and "Urbana" stores "1". Every other
                    // selection stores "2".
                    if (ddlZona.Text == "(ninguno)")
                        _Zona = DBNull.Value;
                    else
                        if (ddlZona.Text == "Urbana")
                            _Zona = "1";
                        else
                            _Zona = "2";

                    if (sModo == "I")
                    {
                        // The city and level text and the selected values of the branch,
                        // tree-format and type dropdowns are parsed with Decimal.Parse, so those
                        // list values must be numeric. A parse failure ends in the general catch.
                        // The update call takes the same twelve arguments in the same order.
                        CCPrc.InsertarCentroCosto
                                    (
                                        txtCodCentroCosto.Text, txtCentroCosto.Text, Decimal.Parse(txtCodCiudad.Text),
                                        Decimal.Parse(ddlSucursal.Text), txtCodCentroCostoPadre.Text, _EsGrupo,
                                        Decimal.Parse(txtNivel.Text), Decimal.Parse(ddlArbolFormato.Text), txtCodAlterno.Text,
                                        _Zona, Decimal.Parse(ddlTipoCentroCosto.Text), _Activo
                                    );
                        // The redirect happens only after a successful save. On any exception the
                        // user stays on the form and the message is shown.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else
                    {
                        if (sModo == "U")
                        {
                            CCPrc.ActualizarCentroCosto
                                        (
                                            txtCodCentroCosto.Text, txtCentroCosto.Text, Decimal.Parse(txtCodCiudad.Text),
                                            Decimal.Parse(ddlSucursal.Text), txtCodCentroCostoPadre.Text, _EsGrupo,
                                            Decimal.Parse(txtNivel.Text), Decimal.Parse(ddlArbolFormato.Text), txtCodAlterno.Text,
                                            _Zona, Decimal.Parse(ddlTipoCentroCosto.Text), _Activo
                                        );
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoUC");
            }
        }
    }
}
