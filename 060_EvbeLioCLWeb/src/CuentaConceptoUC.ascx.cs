/*
 * Edits one concept-to-account link in insert or update mode, chosen by the "Modo" query value. On
 * first load Page_Load fills the scheme, area and classification lists, each ending with a
 * "Seleccione" placeholder. In "U" mode it also reads the five key parts from the query string,
 * keeps them in hidden fields and loads the record with its key fields locked. The code boxes
 * resolve their names through CuentasBD lookups. btnAceptar_Click turns placeholders into DBNull,
 * validates, then inserts with the next sequence or updates. Eliminar deletes by the hidden-field
 * key, and Motor, created in Page_Init from the session certificate, backs all database work.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.CL.Web
{
    public partial class CuentaConceptoUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Database engine built from the session certificate; every CuentasBD in this control is
        /// opened over it.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Read from the query string on every request ("I" insert, "U" update). btnAceptar_Click
        /// relies on it, and ASP.NET runs Page_Load before postback click events.
        /// </summary>
        private String sModo;
        /// <summary>
        /// These key parts are set only on the first "U" load and are not kept across postbacks;
        /// the hidden fields carry the key instead.
        /// </summary>
        private String sCodConcepto;
        private String sCodCuentaContable;
        private String sCuentaTipo;
        private String sSecuencia;
        private String Tercero;

        #region Web Form Designer generated code
        /// <summary>
        /// Hidden copies of the record key, posted back with each request and read by Eliminar.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodConcepto;
        protected System.Web.UI.WebControls.HiddenField hdCodCuenta;
        protected System.Web.UI.WebControls.HiddenField hdCuentaTipo;
        protected System.Web.UI.WebControls.HiddenField hdSecuencia;
        protected System.Web.UI.WebControls.HiddenField hdCodTercero;
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.TextBox txtCodCuentaContable;
        protected System.Web.UI.WebControls.Button btnCodCuentaContable;
        protected System.Web.UI.WebControls.TextBox txtCuentaContable;
        protected System.Web.UI.WebControls.DropDownList ddlTipoCuenta;
        protected System.Web.UI.WebControls.DropDownList ddlEsquema;
        protected System.Web.UI.WebControls.DropDownList ddlArea;
        protected System.Web.UI.WebControls.DropDownList ddlEsPublica;
        protected System.Web.UI.WebControls.DropDownList ddlTipoConcepto;
        protected System.Web.UI.WebControls.TextBox txtCodCentroCosto;
        protected System.Web.UI.WebControls.Button btnCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCentroCosto;
        protected System.Web.UI.WebControls.DropDownList ddlClasificacionCuenta;
        protected System.Web.UI.WebControls.TextBox txtCodTercero;
        protected System.Web.UI.WebControls.Button btnCodTercero;
        protected System.Web.UI.WebControls.TextBox txtTercero;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The anti-forgery token is checked on every postback.
                if (IsPostBack)
                {
                    // Throws HttpAntiForgeryException when the posted token and its cookie do not
                    // match.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrowing stops the rest of Page_Load and any postback event, so nothing is
                // loaded or saved for an invalid request.
                throw;
            }
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodConcepto.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("CONCEPTO_TCL", "CODCONCEPTO", "CONCEPTO", "", txtCodConcepto.ClientID, txtConcepto.ClientID));
            btnCodCuentaContable.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("CUENTASCONTABLES_TCL", "CODCUENTA", "CUENTACONTABLE", "", txtCodCuentaContable.ClientID, txtCuentaContable.ClientID));
            // Cost centres use their own search helper instead of the generic table lookup used by
            // the other three buttons.
            btnCodCentroCosto.Attributes.Add("onclick", BuscarCLJs.BuscarCentroCostoConPostBackIl("", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
            btnCodTercero.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("TERCEROS_TCL", "CODTERCERO", "TERCERO", "", txtCodTercero.ClientID, txtTercero.ClientID));
           
            
            			
            // "Modo" must be in the query string; when it is missing, ToString on null throws
            // before any list is loaded.
            sModo = Request["Modo"].ToString();
            if (!this.Page.IsPostBack)
            {
                EsquemaLsSel EsquemaLsSel = new EsquemaLsSel(Motor, false);
                EsquemaLsSel.CargarDatos();
                ddlEsquema.DataSource = EsquemaLsSel.DataSource;
                ddlEsquema.DataTextField = EsquemaLsSel.DataTextField;
                ddlEsquema.DataValueField = EsquemaLsSel.DataValueField;
                ddlEsquema.DataBind();
                // The placeholder is appended after binding, so it is the last item;
                // btnAceptar_Click compares the selected text with it.
                ddlEsquema.Items.Add("Seleccione");
                ddlEsquema.SelectedValue = "Seleccione";

                AreaLsSel AreaLsSel = new AreaLsSel(Motor, false);
                AreaLsSel.CargarDatos();
                ddlArea.DataSource = AreaLsSel.DataSource;
                ddlArea.DataTextField = AreaLsSel.DataTextField;
                ddlArea.DataValueField = AreaLsSel.DataValueField;
                ddlArea.DataBind();
                ddlArea.Items.Add("Seleccione");
                ddlArea.SelectedValue = "Seleccione";

                ClasificacionCuentaLsSel ClasificacionCuentaLsSel = new ClasificacionCuentaLsSel(Motor, false);
                ClasificacionCuentaLsSel.CargarDatos();
                ddlClasificacionCuenta.DataSource = ClasificacionCuentaLsSel.DataSource;
                ddlClasificacionCuenta.DataTextField = ClasificacionCuentaLsSel.DataTextField;
                ddlClasificacionCuenta.DataValueField = ClasificacionCuentaLsSel.DataValueField;
                ddlClasificacionCuenta.DataBind();
                ddlClasificacionCuenta.Items.Add("Seleccione");
                ddlClasificacionCuenta.SelectedValue = "Seleccione";

                if (sModo == "U")
                {
                    // All five key parts must be in the query string in update mode, or ToString
                    // throws.
                    sCodConcepto = Request["CodConcepto"].ToString();
                    sCodCuentaContable = Request["CodCuenta"].ToString();
                    sCuentaTipo = Request["CuentaTipo"].ToString();
                    sSecuencia = Request["Secuencia"].ToString();
                    Tercero = Request["CodTercero"].ToString();

                    // The hidden fields hold the same key, because the private fields above are
                    // empty again on later postbacks.
                    hdCodConcepto.Value = Request["CodConcepto"].ToString();
                    hdCodCuenta.Value = Request["CodCuenta"].ToString();
                    hdCuentaTipo.Value = Request["CuentaTipo"].ToString();
                    hdSecuencia.Value = Request["Secuencia"].ToString();
                    hdCodTercero.Value = Request["CodTercero"].ToString();

                    CargarDatos(sCodConcepto,sCodCuentaContable, sCuentaTipo, sSecuencia, Tercero);
                }
            }
        }
        #endregion

        #region Web Form Designer generated code
        private void Page_Init(object sender, EventArgs e)
        {
            // Builds Motor from the session certificate before Page_Load needs it for the list
            // loaders and lookups.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        /// <summary>
        /// Loads one record into the form. Key controls are disabled first so the concept, account
        /// and account type cannot be changed in update mode. Only the first row of Cuentas.Datos
        /// is read, so an empty result fails at Rows[0] and ends in the general catch, which shows
        /// the error text.
        /// </summary>
        private void CargarDatos(String CodConcepto,String CodCuentaContable, String CuentaTipo, String Secuencia, String Tercero)
        {
            try
            {
                using (CuentasBD Cuentas = new CuentasBD(Motor))
                {
                    this.txtCodConcepto.Enabled = false;
                    this.txtConcepto.Enabled = false;
                    this.txtCodCuentaContable.Enabled = false;
                    this.txtCuentaContable.Enabled = false;
                    this.ddlTipoCuenta.Enabled = false;

                    Cuentas.SeleccionarCuentasContables(CodConcepto, CodCuentaContable, CuentaTipo, Secuencia ,Tercero);
                    DataTable Tabla = Cuentas.Datos;
                    this.txtCodConcepto.Text = Tabla.Rows[0]["CODCONCEPTO"].ToString();
                    this.txtCodCuentaContable.Text = Tabla.Rows[0]["CODCUENTA"].ToString();
                    // The TextChanged handlers are called directly to fill the names. Each one
                    // first clears lblMensajes, so only the message of the last handler called
                    // remains.
                    this.txtCodConcepto_TextChanged(null, null);
                    this.txtCodCuentaContable_TextChanged(null, null);

                    // FindByValue returns null for a value not in the list, and IndexOf(null)
                    // gives -1, which clears the selection instead of throwing.
                    if (Tabla.Rows[0]["CUENTATIPO"].ToString() != "")
                        this.ddlTipoCuenta.SelectedIndex = this.ddlTipoCuenta.Items.IndexOf(ddlTipoCuenta.Items.FindByValue(Tabla.Rows[0]["CUENTATIPO"].ToString()));
                    if (Tabla.Rows[0]["CODESQUEMA"].ToString() != "")
                        this.ddlEsquema.SelectedIndex = this.ddlEsquema.Items.IndexOf(ddlEsquema.Items.FindByValue(Tabla.Rows[0]["CODESQUEMA"].ToString()));
                    if (Tabla.Rows[0]["CODAREA"].ToString() != "")
                        this.ddlArea.SelectedIndex = this.ddlArea.Items.IndexOf(ddlArea.Items.FindByValue(Tabla.Rows[0]["CODAREA"].ToString()));
                    if (Tabla.Rows[0]["ESPUBLICA"].ToString() != "")
                        this.ddlEsPublica.SelectedIndex = this.ddlEsPublica.Items.IndexOf(ddlEsPublica.Items.FindByValue(Tabla.Rows[0]["ESPUBLICA"].ToString()));
                    if (Tabla.Rows[0]["CODCLASIFICACIONCUENTA"].ToString() != "")
                        this.ddlClasificacionCuenta.SelectedIndex = this.ddlClasificacionCuenta.Items.IndexOf(ddlClasificacionCuenta.Items.FindByValue(Tabla.Rows[0]["CODCLASIFICACIONCUENTA"].ToString()));
                    // Third party and cost centre are optional, so their names are looked up only
                    // when the row holds a value.
                    if (Tabla.Rows[0]["CODTERCERO"].ToString() != "")
                    {
                        this.txtCodTercero.Text = Tabla.Rows[0]["CODTERCERO"].ToString();
                        this.txtCodTercero_TextChanged(null, null);
                    }
                    if (Tabla.Rows[0]["CODCENTROCOSTO"].ToString() != "")
                    {
                        this.txtCodCentroCosto.Text = Tabla.Rows[0]["CODCENTROCOSTO"].ToString();
                        this.txtCodCentroCosto_TextChanged(null, null);
                    }
                    // Unlike the lists above, the concept type is set without checking for an
                    // empty value.
                    this.ddlTipoConcepto.SelectedIndex = this.ddlTipoConcepto.Items.IndexOf(ddlTipoConcepto.Items.FindByValue(Tabla.Rows[0]["TIPOCONCEPTO"].ToString()));
                                        

                    // The search buttons for the key fields are disabled as well, so the locked
                    // codes cannot be replaced through a lookup.
                    btnCodConcepto.Enabled = false;
                    btnCodCuentaContable.Enabled = false;
                }
            }
            catch (ApplicationException ex)
            {
                // UtilHGPrc.EventoCatch turns the error into the text shown; both catch branches
                // report the same way.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConceptoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConceptoUC");
            }
        }

        /// <summary>
        /// Saves the form. Placeholder selections are mapped first, the form is validated, and then
        /// the code inserts in "I" mode or updates in "U" mode. Any other mode saves nothing.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            String CodConcepto;
            String CodTercero;
            String esPublica = string.Empty;
            String tercero = string.Empty;
            object area = DBNull.Value;
            object esquema = DBNull.Value;
            object Clasificacion = DBNull.Value;

            // "Seleccione" becomes DBNull.Value for scheme, area and classification, while
            // EsPublica falls back to an empty string.
            if (ddlEsquema.SelectedItem.Text != "Seleccione") esquema = ddlEsquema.SelectedItem.Value;
            if (ddlArea.SelectedItem.Text != "Seleccione") area = ddlArea.SelectedItem.Value;
            if (ddlEsPublica.SelectedItem.Text != "Seleccione") esPublica = ddlEsPublica.SelectedItem.Value;
            if (ddlClasificacionCuenta.SelectedItem.Text != "Seleccione") Clasificacion = ddlClasificacionCuenta.SelectedItem.Value;



            CodConcepto = txtCodConcepto.Text;
            CodTercero = txtCodTercero.Text;
            using ( CuentasBD Cuentas = new CuentasBD(Motor))
            {
                tercero = Cuentas.ValidaTerceroAnt(txtCodConcepto.Text.ToString(), txtCodCuentaContable.Text.ToString());
            }

            try
            {
                // A validation failure throws ApplicationException, which skips both save paths
                // and lands in the catch below.
                ValidarFormulario();
                // Disposed in the finally block, so it is released whether the insert or update
                // succeeds or throws.
                CuentasBD Cuentas = new CuentasBD(Motor);
                try
                {
                    if (sModo == "I")
                    {
                        // The duplicate check compares the full set of descriptive values, not
                        // only the key; a match raises "El registro ya existe".
                        if (!Cuentas.ExisteCuentaConcepto(CodConcepto, txtCodCuentaContable.Text, ddlTipoCuenta.SelectedItem.Value.ToString(), esquema, area, ddlTipoConcepto.SelectedItem.Value.ToString(), txtCodCentroCosto.Text, CodTercero))
                        {
                            // The new sequence is the value returned for this concept and account
                            // plus one; for example, 3 gives 4.
                            Decimal decSecuencia = Cuentas.SecuenciaCuentaConcepto(CodConcepto, txtCodCuentaContable.Text) + decimal.One;
                            Cuentas.InsertarCuentaConcepto(CodConcepto, txtCodCuentaContable.Text, ddlTipoCuenta.SelectedItem.Value.ToString(), esquema, area, esPublica, ddlTipoConcepto.SelectedItem.Value.ToString(), decSecuencia, txtCodCentroCosto.Text, CodTercero, Clasificacion);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            throw new ApplicationException("El registro ya existe");
                    }
                    else if (sModo == "U")
                    {
                        // The sequence comes from the query string because the private field set
                        // on first load is empty on this postback.
                        Cuentas.ActualizarCuentaContable(CodConcepto, txtCodCuentaContable.Text, ddlTipoCuenta.SelectedItem.Value.ToString(), esquema, area, esPublica, ddlTipoConcepto.SelectedItem.Value.ToString(), Request["Secuencia"].ToString(), txtCodCentroCosto.Text, CodTercero, Clasificacion);
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
                finally
                {
                    if (Cuentas != null)
                        Cuentas.Dispose();
                }
            }
            catch (ApplicationException ex)
            {
                // Any transaction still open on Motor is rolled back before the error is reported.
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConceptoUC");
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConceptoUC");
            }
        }
        /// <summary>
        /// Checks run in order, and the first failure throws ApplicationException. For example,
        /// account code "12A" fails the first check even if a name is shown.
        /// </summary>
        public void ValidarFormulario()
        {


            if ((txtCodCuentaContable.Text == "") || !Validar.EsNumero(txtCodCuentaContable.Text))
                throw new ApplicationException("Se Requiere el Codigo de la Cuenta Contable");

            // txtConcepto is filled only by a successful lookup, so a concept code whose lookup
            // returned nothing fails here.
            if ((txtCodConcepto.Text == "") || (txtConcepto.Text == ""))
                throw new ApplicationException("Se Requiere el Codigo del Concepto");

            // Likewise, an account code whose lookup returned no name leaves txtCuentaContable
            // empty and fails here.
            if ((txtCodCuentaContable.Text == "") || (txtCuentaContable.Text == ""))
                throw new ApplicationException("Se Requiere la cuenta contable");
        }


        /// <summary>
        /// Fills txtConcepto with the name from ValidaConcepto, or shows "El Concepto No Existe"
        /// when that returns an empty string. An empty code skips the lookup and clears both name
        /// and message.
        /// </summary>
        protected void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            String Mensaje = "";
            string cadena = "";

            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            if (txtCodConcepto.Text != "")
                cadena = Validar.ValidaConcepto(txtCodConcepto.Text);
            }
            lblMensajes.Text = "";
            txtConcepto.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodConcepto.Text != "")
            {
                if (cadena == "")
                    Mensaje = "El Concepto No Existe";
                else txtConcepto.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }


        /// <summary>
        /// Non-numeric codes skip the lookup and so end with "La Cuenta Contable No Existe". For
        /// example, "12A" shows that message and leaves the name empty.
        /// </summary>
        protected void txtCodCuentaContable_TextChanged(object sender, EventArgs e)
        {
            String Mensaje = "";
            string cadena = "";

            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            // The full type name is needed because the local variable Validar hides the
            // EVROLIN.HG.Comun.Validar class inside this block.
            if (txtCodCuentaContable.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodCuentaContable.Text))
                cadena = Validar.ValidaCuenta(txtCodCuentaContable.Text);
            }

            lblMensajes.Text = "";
            txtCuentaContable.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodCuentaContable.Text != "")
            {
                if (cadena == "")
                    Mensaje = "La Cuenta Contable No Existe";
                else txtCuentaContable.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// The same pattern for the optional cost centre: the name box is cleared before the result
        /// is applied, so a name from an earlier code never remains.
        /// </summary>
        protected void txtCodCentroCosto_TextChanged(object sender, EventArgs e)
        {
            string cadena = "";
            string Mensaje = "";
            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            if (txtCodCentroCosto.Text != "")
                cadena = Validar.ValidaCentroCosto(txtCodCentroCosto.Text);
            }

            lblMensajes.Text = "";
            txtCentroCosto.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodCentroCosto.Text != "")
            {
                if (cadena == "")
                    Mensaje = "El Centro de Costo No Existe";
                else txtCentroCosto.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// The same pattern for the optional third party. CargarDatos calls it directly only when
        /// the record has a third-party code.
        /// </summary>
        protected void txtCodTercero_TextChanged(object sender, EventArgs e)
        {
            string cadena = "";
            string Mensaje = "";

            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            if (txtCodTercero.Text != "")
                cadena = Validar.ValidaTercero(txtCodTercero.Text);
            }

            lblMensajes.Text = "";
            txtTercero.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodTercero.Text != "")
            {
                if (cadena == "")
                    Mensaje = "El Tercero No Existe";
                else txtTercero.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }

        public override void Configuracion()
        {
            // This editor passes four flags where the filter controls pass three; the base class
            // defines their meaning.
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Reads the key from the hidden fields and ignores ParametrosReservados. An empty third
        /// party becomes null, the same convention the filter's row delete uses.
        /// </summary>
        public override void Eliminar(Dictionary<string, String> ParametrosReservados)
        {
            lblMensajes.Text = "";

            String CODCONCEPTO = hdCodConcepto.Value;
            String CODCUENTACONTABLE = hdCodCuenta.Value;
            String CUENTATIPO = hdCuentaTipo.Value;
            String SECUENCIA = hdSecuencia.Value;
            String CODTERCERO = String.IsNullOrEmpty(hdCodTercero.Value) ? null : hdCodTercero.Value;

            try
            {
                using ( CuentasBD Cuentas = new CuentasBD(Motor))
                {
                    Cuentas.BorrarCuentasContables(CODCONCEPTO, CODCUENTACONTABLE, CUENTATIPO, SECUENCIA, CODTERCERO);
                }
                // The redirect is reached only after a successful delete; a failure skips it and
                // shows the error text instead.
                RedireccionDesdeCRUD(null, null, "S", null, null);
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConcepto");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaConcepto");
            }
        }

    }
}
