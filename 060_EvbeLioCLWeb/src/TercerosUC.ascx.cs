/*
 * Maintains a tercero record: a person or entity with identity document, names, contact, bank data
 * and a structured address, plus extra payment fields when configuration 6425 reads "S". On each
 * request, Page_Init builds the shared Motor from the session certificate. Page_Load then checks
 * the anti-forgery token on postbacks, wires the client-side lookup buttons and reads the Modo
 * request value. On first load it also fills the nomenclature drop-downs and, in mode "U", fills
 * the form through CargarDatos. Code text boxes look up their descriptions on change, and every
 * address-part change rebuilds the composed address through LlenarTXTDireccion. btnAceptar_Click
 * saves the address row first, then inserts or updates the tercero with that address code;
 * Eliminar deletes by the code kept in the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data;
using EVROLIN.HG.Web;
using System.Text.RegularExpressions;
using EVROLIN.HG.Proceso;
using System.Web.Mvc;
using System.Web.Helpers;
using DireccionBD = EvbeLio.CL.BD.DireccionBD; // CL (035) and EVROLIN.HG.BD (045) both have one

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Derives from IUserControl, overriding its Configuracion and Eliminar and calling its
    /// ConfigurarBotones and RedireccionDesdeCRUD helpers.
    /// </summary>
    public class TercerosUC : IUserControl
    {
        /// <summary>
        /// Motor is created in Page_Init and used by every database call in the class. sModo is
        /// reread from the request on each load: btnAceptar_Click inserts for "I" and updates for
        /// "U". sCodTercero is set only on the first load in mode "U", just before CargarDatos
        /// reads it; instance fields are not kept between postbacks.
        /// </summary>
        private Motor Motor; private string sModo; private string sCodTercero;
        /// <summary>
        /// Read from setting PENTER_TIPOPAGOCAM (default "0") only when the pension scheme flag is
        /// "S", and otherwise left null. CargarDatosEsquemaPensionados loads the payment NIT and DV
        /// only when this value is neither null nor "0".
        /// </summary>
        public string sConfigCamposPago;

        /// <summary>
        /// Holds the CodTercero request value in mode "U". It is posted back with the form, so
        /// Eliminar can read the code on a later postback after sCodTercero has been lost.
        /// </summary>
        protected HiddenField hdCodTercero;
        /// <summary>
        /// Carries the "S"/"N" value of configuration 6425, rewritten on every load. It decides
        /// whether the pension fields are bound, loaded and validated, and it is passed as-is to
        /// TercerosBD on save.
        /// </summary>
        protected HiddenField hdEsEsquemaPensionado;
        protected TextBox txtCodTercero;
        protected TextBox txtTercero;
        /// <summary>
        /// The item text, not the value, drives NIT handling: text containing "NIT" in any case, or
        /// the "(seleccionar)" entry, enables the DV box and hides the name fields.
        /// </summary>
        protected DropDownList ddlTipoDocumento;
        protected TextBox txtNit;
        /// <summary>
        /// Its CSS class is switched between FormaEtiqueta and FormaEtiquetaOpcional by
        /// ddlTipoDocumento_SelectedIndexChanged, so the DV label matches whether DV is required.
        /// </summary>
        protected HtmlGenericControl lblDV;
        protected TextBox txtDv;
        /// <summary>
        /// The value "J" disables and clears the document, DV and mobile inputs, and skips the
        /// person checks in ValidarFormulario; the value "0" is rejected as no type selected.
        /// </summary>
        protected DropDownList ddlTipo;
        /// <summary>
        /// An item whose text is "N/D" is saved as NULL; any other item's value is saved as the
        /// vinculado type.
        /// </summary>
        protected DropDownList ddlpublica;
        protected DropDownList ddlTipoPersona;
        /// <summary>
        /// Wraps the four name boxes; it is shown only for document types that are not NIT and not
        /// the "(seleccionar)" entry.
        /// </summary>
        protected HtmlGenericControl divNombreCompleto;
        protected TextBox txtPrimerNombre;
        protected TextBox txtSegundoNombre;
        protected TextBox txtPrimerApellido;
        protected TextBox txtSegundoApellido;
        protected TextBox txtCodPais;
        protected Button btnCodPais;
        protected TextBox txtPais;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtciudad;
        /// <summary>
        /// Disabled on first load so the user cannot type in it; its text comes only from
        /// LlenarTXTDireccion or CargarDatos and is cut to 250 characters on save.
        /// </summary>
        protected TextBox txtDireccion;
        /// <summary>
        /// The following twelve controls are the structured address parts. Each is saved to
        /// DireccionBD as its own column and concatenated into txtDireccion.
        /// </summary>
        protected DropDownList ddlTipoViaPrincipal;
        protected TextBox txtNumTipoViaPrincipal;
        protected DropDownList ddlLiteralViaPrincipal;
        protected DropDownList ddlPrefijo;
        protected DropDownList ddlLiteralPrefijo;
        protected DropDownList ddlOrientacionViaPrincipal;
        protected TextBox txtNumViaSecundaria;
        protected DropDownList ddlLiteralViaSecundaria;
        protected DropDownList ddlSufijo;
        protected DropDownList ddlLiteralSufijo;
        protected TextBox txtNumPlaca;
        protected DropDownList ddlOrientacionViaSecundaria;
        protected TextBox txtComplemento;
        protected Button btnLimpiar;
        protected TextBox txtTelefono;
        protected TextBox txtCodCiudadTel;
        protected Button btnCodCiudadTel;
        protected TextBox txtCiudadTel;
        protected TextBox txtMovil;
        protected TextBox txtFax;
        protected TextBox txtCodAlterno;
        protected TextBox txtSigla;
        /// <summary>
        /// The fondo, juzgado and otro flags are passed to TercerosBD as their raw SelectedValue,
        /// with no NULL conversion.
        /// </summary>
        protected DropDownList ddlFondo;
        protected DropDownList ddlJuzgado;
        protected DropDownList ddlOtro;
        protected TextBox txtCorreoElectronico;
        protected TextBox txtCodBanco;
        protected Button btnCodBanco;
        protected TextBox txtBanco;
        /// <summary>
        /// As with ddlpublica, the item text "N/D" is saved as NULL.
        /// </summary>
        protected DropDownList ddlCuentaTipo;
        protected TextBox txtNumCuenta;
        protected TextBox txtCodActividad;
        protected Button btnCodActividad;
        protected TextBox txtActividad;
        /// <summary>
        /// Only bound when the pension scheme is on. Values "1" and "2" trigger the branch-office
        /// and investment-fund checks in ValidarCamposEsquemaPensionados.
        /// </summary>
        protected DropDownList ddlModalidadPago;
        protected TextBox txtCodBancoSucursal;
        protected Button btnBancoSucursal;
        protected TextBox txtBancoSucursal;
        protected TextBox txtNumeroFondoInversion;
        protected TextBox txtNombreFondoInversion;
        protected DropDownList ddlTipoFondoInversion;
        /// <summary>
        /// Payment NIT and DV are passed as raw text on save; they are loaded from the record only
        /// when sConfigCamposPago is set and not "0".
        /// </summary>
        protected TextBox txtPagoNit;
        protected TextBox txtPagoDV;
        protected Button btnAceptar;
        /// <summary>
        /// Shared message area for validation errors, lookup results and exceptions caught by the
        /// handlers.
        /// </summary>
        protected Label lblMensajes;

        /// <summary>
        /// Runs on every request after Page_Init. Postback-independent setup comes first, then data
        /// binding and record loading that must happen only once per page visit.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a token to check. On failure the message is set and the
                // exception is rethrown, so nothing else in the load runs.
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException) { lblMensajes.Text = "La sesión expiró o la solicitud no es válida."; throw; }

            //registra lo script para los campos que permite consultas
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button gets an inline onclick that opens the matching search and writes
            // the chosen code and description into the two boxes named by client ID. The bank,
            // country and activity searches use the ConPostBack variants, and the activity search
            // is limited by the filter Activo = 'S'.
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtciudad.ClientID));
            btnCodCiudadTel.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudadTel.ClientID, txtCiudadTel.ClientID));
            btnCodBanco.Attributes.Add("onclick", BuscarJs.BuscarBancoConPostBackIl("", txtCodBanco.ClientID, txtBanco.ClientID));
            btnCodPais.Attributes.Add("onclick", BuscarJs.BuscarPaisConPostBackIl("", txtCodPais.ClientID, txtPais.ClientID));
            btnCodActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadEconomicaConPostBackIl(" Activo = 'S' ", txtCodActividad.ClientID, txtActividad.ClientID));
            
            // Modo is required in the request: calling ToString on a missing value throws before
            // any control is bound.
            sModo = Page.Request["Modo"].ToString();
            // Runs on every load, not only the first, so the pension flag and the branch-office
            // button script exist before any event handler reads them; its own list binding is
            // limited to the first load.
            CargarControlesEsquemaPensionados(Page.IsPostBack);

            // Lists bound here keep their items on postbacks through view state, so binding again
            // would reset the user's selections.
            if(!Page.IsPostBack)
            {
                TipoDocumentoLsSel oTipoDocumento = new TipoDocumentoLsSel(Motor, false);
                oTipoDocumento.AgregarSeleccionar = true;
                oTipoDocumento.CargarDatos();
                ddlTipoDocumento.DataSource = oTipoDocumento.DataSource;
                ddlTipoDocumento.DataTextField = oTipoDocumento.DataTextField;
                ddlTipoDocumento.DataValueField = oTipoDocumento.DataValueField;
                ddlTipoDocumento.DataBind();

                //*************************************
                //NOMENCLATURAS
                String sFiltro = " GrupoNomenclatura='TIPOVIA' and Activo='S'";

                // Each nomenclature group is loaded with a filter on GrupoNomenclatura and Activo
                // = 'S'. One loaded source is then bound to every drop-down that uses that group.
                DireccionNomenclaturaLsSel oDireccionNomenclatura = new DireccionNomenclaturaLsSel(Motor, true, sFiltro);
                oDireccionNomenclatura.CargarDatos();
                ddlTipoViaPrincipal.DataSource = oDireccionNomenclatura.DataSource;
                ddlTipoViaPrincipal.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlTipoViaPrincipal.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlTipoViaPrincipal.DataBind();

                //tipo literal
                sFiltro = " GrupoNomenclatura='LETRA' and Activo='S'";

                // The LETRA list feeds all four letter drop-downs: main road, prefix, secondary
                // road and suffix.
                oDireccionNomenclatura = new DireccionNomenclaturaLsSel(Motor, true, sFiltro);
                oDireccionNomenclatura.CargarDatos();
                ddlLiteralViaPrincipal.DataSource = oDireccionNomenclatura.DataSource;
                ddlLiteralViaPrincipal.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlLiteralViaPrincipal.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlLiteralViaPrincipal.DataBind();

                ddlLiteralPrefijo.DataSource = oDireccionNomenclatura.DataSource;
                ddlLiteralPrefijo.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlLiteralPrefijo.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlLiteralPrefijo.DataBind();

                ddlLiteralViaSecundaria.DataSource = oDireccionNomenclatura.DataSource;
                ddlLiteralViaSecundaria.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlLiteralViaSecundaria.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlLiteralViaSecundaria.DataBind();

                ddlLiteralSufijo.DataSource = oDireccionNomenclatura.DataSource;
                ddlLiteralSufijo.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlLiteralSufijo.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlLiteralSufijo.DataBind();

                //Prefijo
                sFiltro = " GrupoNomenclatura='PREFIJO' and Activo='S'";

                oDireccionNomenclatura = new DireccionNomenclaturaLsSel(Motor, true, sFiltro);
                oDireccionNomenclatura.CargarDatos();
                ddlPrefijo.DataSource = oDireccionNomenclatura.DataSource;
                ddlPrefijo.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlPrefijo.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlPrefijo.DataBind();

                //Sufijo
                sFiltro = " GrupoNomenclatura='SUFIJO' and Activo='S'";

                oDireccionNomenclatura = new DireccionNomenclaturaLsSel(Motor, true, sFiltro);
                oDireccionNomenclatura.CargarDatos();
                ddlSufijo.DataSource = oDireccionNomenclatura.DataSource;
                ddlSufijo.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlSufijo.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlSufijo.DataBind();

                //orientación
                sFiltro = " GrupoNomenclatura='ORIENTACION' and Activo='S'";

                // The ORIENTACION list feeds both orientation drop-downs.
                oDireccionNomenclatura = new DireccionNomenclaturaLsSel(Motor, true, sFiltro);
                oDireccionNomenclatura.CargarDatos();
                ddlOrientacionViaPrincipal.DataSource = oDireccionNomenclatura.DataSource;
                ddlOrientacionViaPrincipal.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlOrientacionViaPrincipal.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlOrientacionViaPrincipal.DataBind();

                ddlOrientacionViaSecundaria.DataSource = oDireccionNomenclatura.DataSource;
                ddlOrientacionViaSecundaria.DataTextField = oDireccionNomenclatura.DataTextField;
                ddlOrientacionViaSecundaria.DataValueField = oDireccionNomenclatura.DataValueField;
                ddlOrientacionViaSecundaria.DataBind();

                txtDireccion.Enabled = false;

                // Applies the same NIT rule as ddlTipoDocumento_SelectedIndexChanged to the
                // first-load selection, without changing lblDV's class.
                if (ddlTipoDocumento.SelectedItem.Text.ToUpper().Contains("NIT") || ddlTipoDocumento.SelectedItem.Text.Contains("(seleccionar)"))
                {
                    txtDv.Enabled = true;
                    divNombreCompleto.Visible = false;
                }
                else
                {
                    txtDv.Text = "";
                    txtDv.Enabled = false;
                    divNombreCompleto.Visible = true;
                }

                // In update mode the code comes from the request. The hidden field keeps it for
                // Eliminar, and CargarDatos fills the form; a non-numeric CodTercero makes
                // Decimal.Parse throw here, outside any catch.
                if (sModo == "U")
                {
                    hdCodTercero.Value = Request.Params["CodTercero"];
                    sCodTercero = Page.Request["CodTercero"].ToString();
                    CargarDatos(Decimal.Parse(sCodTercero));
                }
            }
        }


        /// <summary>
        /// Runs before Page_Load, so Motor exists for every later handler; the session must hold a
        /// Certificado under the key "Certificado".
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Valida los campos del formulario.
        /// </summary>
        public void ValidarFormulario()
        {
            // Checks run in order, and the first failure throws an ApplicationException that
            // btnAceptar_Click catches and shows through UtilHGPrc.EventoCatch.
            if (txtCodTercero.Text == "" || !Validar.EsNumero(txtCodTercero.Text))
                throw new ApplicationException("Se Requiere el Código de Tercero sea numérico");
            if (txtTercero.Text == "")
                throw new ApplicationException("Se Requiere la Descripción del Tercero");
            TercerosBD Oterceros = new TercerosBD(Motor);
            if (!Validar.EsNumero(txtCodTercero.Text))
                throw new ApplicationException("Se Requiere el número de documento");
            // Existeempleado returning "1" means the code is already taken. btnAceptar_Click calls
            // this method only in mode "I", where that duplicate check applies.
            if (Oterceros.Existeempleado(txtCodTercero.Text).Equals("1"))
                throw new ApplicationException("El código de tercero ya existe");
            // For a DropDownList, Text returns the selected value, so "0" here is the unselected
            // type entry.
            if (ddlTipo.Text.Equals("0"))
                throw new ApplicationException("Se Requiere seleccionar un tipo de Tercero");
           
            // The document number is optional at this point but must be numeric if given; it
            // becomes required below for every type other than "J".
            if (!string.IsNullOrEmpty(txtNit.Text) 
                && !Validar.EsNumero(txtNit.Text))
                throw new ApplicationException("Se Requiere el número de documento");

            // The nested checks fail only when the phone city code is non-blank and non-numeric; a
            // blank code passes.
            if (!Validar.EsNumero(txtCodCiudadTel.Text)) 
                if (!string.IsNullOrWhiteSpace(txtCodCiudadTel.Text))
                    throw new ApplicationException("Ciudad Teléfono inválido");
            if (!string.IsNullOrWhiteSpace(txtCorreoElectronico.Text)
                && !Validar.EsEmail(txtCorreoElectronico.Text))
                throw new ApplicationException("Correo inválido");

            // Type "J" skips these checks because ddlTipo_SelectedIndexChanged has already cleared
            // and disabled the document, DV and mobile inputs.
            if (ddlTipo.SelectedValue != "J")
            {
                if (string.IsNullOrEmpty(txtNit.Text))
                    throw new ApplicationException("Se Requiere el número de documento");
                if (ddlTipoDocumento.SelectedItem.Value == "")
                    throw new ApplicationException("Se Requiere tipo de documento");
                // For example, a document type whose text is "NIT" requires the DV, while any
                // other type requires first name and first surname instead.
                if (ddlTipoDocumento.SelectedItem.Text.ToUpper().Contains("NIT"))
                {
                    if (string.IsNullOrEmpty(txtDv.Text))
                        throw new ApplicationException("Se Requiere dígito de verificación");
                }
                else
                {
                    if (string.IsNullOrEmpty(txtPrimerNombre.Text))
                        throw new ApplicationException("Se Requiere primer Nombre");

                    if (string.IsNullOrEmpty(txtPrimerApellido.Text))
                        throw new ApplicationException("Se Requiere primer Apellido");
                }
                if (txtMovil.Text == "" || !Validar.EsNumero(txtMovil.Text))
                    throw new ApplicationException("Se Requiere el número de móvil");
            }
            // Country and city are required for every type; the city code is later parsed with
            // Decimal.Parse, so this numeric check guards that parse.
            if (txtCodPais.Text == "" || !Validar.EsNumero(txtCodPais.Text))
                throw new ApplicationException("Se Requiere el Código del País sea numérico");

            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                throw new ApplicationException("Se Requiere el Código de la Ciudad sea numérico");

            if (ddlTipoDocumento.SelectedItem.Text.ToUpper().Contains("NIT"))
            {
                // Si es NIT, los campos de nombre quedan en blanco
                txtPrimerNombre.Text = string.Empty;
                txtSegundoNombre.Text = string.Empty;
                txtPrimerApellido.Text = string.Empty;
                txtSegundoApellido.Text = string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(txtCorreoElectronico.Text))
                if (!Regex.IsMatch(txtCorreoElectronico.Text, "^[_a-z0-9-]+(.[_a-z0-9-]+)*@[a-z0-9-]+(.[a-z0-9-]+)*(.[a-z]{2,4})$"))
                    throw new ApplicationException("Dirección de correo electronico inválida");
        }


        /// <summary>
        /// Converts each optional input to its text or DBNull.Value, writes the address row, checks
        /// the pension fields, then inserts or updates the tercero. Any exception ends up as text
        /// in lblMensajes.
        /// </summary>
        protected void btnAceptar_Click(Object sender, EventArgs e)
        {
            try
            {
                Object oNit, oDv, oTipoVinculado, oDireccion, oTelefono, oFax, oCodAlterno, oCodSiglaT, oBanco, oNumCuenta, oCuentaTipo, oPais, oTelefonoCiudad, oCelular, oCorreoElectronico;
                Object oActividad;
                // Empty inputs become DBNull.Value so the data layer stores NULL instead of an
                // empty string; the same pattern repeats for the fields below.
                if (txtCodActividad.Text != "")
                    oActividad = txtCodActividad.Text;
                else
                    oActividad = DBNull.Value;

                if (!string.IsNullOrEmpty(txtCorreoElectronico.Text)) oCorreoElectronico = txtCorreoElectronico.Text; else oCorreoElectronico = DBNull.Value;
                Object sPrimerNombre;
                Object sSegundoNombre;
                Object sPrimerApellido;
                Object sSegundoApellido;
                Object sTipoDocumento;
                Object sTipoPersona;

                if (!string.IsNullOrEmpty(txtPrimerNombre.Text)) sPrimerNombre = txtPrimerNombre.Text; else sPrimerNombre = DBNull.Value;
                if (!string.IsNullOrEmpty(txtSegundoNombre.Text)) sSegundoNombre = txtSegundoNombre.Text; else sSegundoNombre = DBNull.Value;
                if (!string.IsNullOrEmpty(txtPrimerApellido.Text)) sPrimerApellido = txtPrimerApellido.Text; else sPrimerApellido = DBNull.Value;
                if (!string.IsNullOrEmpty(txtSegundoApellido.Text)) sSegundoApellido = txtSegundoApellido.Text; else sSegundoApellido = DBNull.Value;
                if (!string.IsNullOrEmpty(ddlTipoDocumento.SelectedValue)) sTipoDocumento = ddlTipoDocumento.SelectedValue; else sTipoDocumento = DBNull.Value;
                if (!string.IsNullOrEmpty(ddlTipoPersona.SelectedValue)) sTipoPersona = ddlTipoPersona.SelectedValue; else sTipoPersona = DBNull.Value;

                if (txtNit.Text != "")
                    oNit = txtNit.Text;
                else
                    oNit = DBNull.Value;
                if (txtDv.Text != "")
                    oDv = txtDv.Text;
                else
                    oDv = DBNull.Value;

                if (ddlpublica.SelectedItem.Text != "N/D")
                    oTipoVinculado = ddlpublica.SelectedItem.Value;
                else
                    oTipoVinculado = DBNull.Value;

                // Count() counts characters, so for example a 300-character composed address is
                // saved as its first 250 characters.
                if (txtDireccion.Text != "")
                    if (txtDireccion.Text.Count() > 250)
                        oDireccion = txtDireccion.Text.Substring(0, 250);
                    else
                        oDireccion = txtDireccion.Text;
                else
                    oDireccion = DBNull.Value;

                if (txtTelefono.Text != "")
                    oTelefono = txtTelefono.Text;
                else
                    oTelefono = DBNull.Value;

                if (txtFax.Text != "")
                    oFax = txtFax.Text;
                else
                    oFax = DBNull.Value;

                if (txtCodAlterno.Text != "")
                    oCodAlterno = txtCodAlterno.Text;
                else
                    oCodAlterno = DBNull.Value;

                if (txtSigla.Text != "")
                    oCodSiglaT = txtSigla.Text;
                else
                    oCodSiglaT = DBNull.Value;

                if (txtCodBanco.Text != "")
                    oBanco = txtCodBanco.Text;
                else
                    oBanco = DBNull.Value;

                if (txtNumCuenta.Text != "")
                    oNumCuenta = txtNumCuenta.Text;
                else
                    oNumCuenta = DBNull.Value;

                if (ddlCuentaTipo.SelectedItem.Text != "N/D")
                    oCuentaTipo = ddlCuentaTipo.SelectedItem.Value;
                else
                    oCuentaTipo = DBNull.Value;

                // The country code is stored only when txtPais holds a description, which
                // txtCodPais_TextChanged fills only for a code it found; a code with no
                // description is saved as NULL.
                if (txtPais.Text != "")
                    oPais = txtCodPais.Text;
                else
                    oPais = DBNull.Value;

                if (txtCodCiudadTel.Text != "")
                    oTelefonoCiudad = txtCodCiudadTel.Text;
                else
                    oTelefonoCiudad = DBNull.Value;

                if (txtMovil.Text != "")
                    oCelular = txtMovil.Text;
                else
                    oCelular = DBNull.Value;


                Object oCodDireccion;
                Object sTipoViaPrincipal;
                Object sNumViaPrincipal;
                Object sLetraViaPrincipal;
                Object sPrefijo;
                Object sLetraPrefijo;
                Object sOrientacionViaPrincipal;
                Object sNumViaSecundaria;
                Object sLetraViaSecundaria;
                Object sSufijo;
                Object sLetraSufijo;
                Object sNumPlaca;
                Object sOrientacionViaSecundaria;
                Object sComplemento;
                //nomenclatura
                if (ddlTipoViaPrincipal.SelectedItem.Value != "")
                    sTipoViaPrincipal = ddlTipoViaPrincipal.SelectedItem.Value;
                else
                    sTipoViaPrincipal = DBNull.Value;

                if (txtNumTipoViaPrincipal.Text != "")
                    sNumViaPrincipal = txtNumTipoViaPrincipal.Text;
                else
                    sNumViaPrincipal = DBNull.Value;

                if (ddlLiteralViaPrincipal.SelectedItem.Value != "")
                    sLetraViaPrincipal = ddlLiteralViaPrincipal.SelectedItem.Value;
                else
                    sLetraViaPrincipal = DBNull.Value;

                if (ddlPrefijo.SelectedItem.Value != "")
                    sPrefijo = ddlPrefijo.SelectedItem.Value;
                else
                    sPrefijo = DBNull.Value;

                if (ddlLiteralPrefijo.SelectedItem.Value != "")
                    sLetraPrefijo = ddlLiteralPrefijo.SelectedItem.Value;
                else
                    sLetraPrefijo = DBNull.Value;

                if (ddlOrientacionViaPrincipal.SelectedItem.Value != "")
                    sOrientacionViaPrincipal = ddlOrientacionViaPrincipal.SelectedItem.Value;
                else
                    sOrientacionViaPrincipal = DBNull.Value;

                if (txtNumViaSecundaria.Text != "")
                    sNumViaSecundaria = txtNumViaSecundaria.Text;
                else
                    sNumViaSecundaria = DBNull.Value;

                if (ddlLiteralViaSecundaria.SelectedItem.Value != "")
                    sLetraViaSecundaria = ddlLiteralViaSecundaria.SelectedItem.Value;
                else
                    sLetraViaSecundaria = DBNull.Value;

                if (ddlSufijo.SelectedItem.Value != "")
                    sSufijo = ddlSufijo.SelectedItem.Value;
                else
                    sSufijo = DBNull.Value;

                if (ddlLiteralSufijo.SelectedItem.Value != "")
                    sLetraSufijo = ddlLiteralSufijo.SelectedItem.Value;
                else
                    sLetraSufijo = DBNull.Value;

                if (txtNumPlaca.Text != "")
                    sNumPlaca = txtNumPlaca.Text;
                else
                    sNumPlaca = DBNull.Value;

                if (ddlOrientacionViaSecundaria.SelectedItem.Value != "")
                    sOrientacionViaSecundaria = ddlOrientacionViaSecundaria.SelectedItem.Value;
                else
                    sOrientacionViaSecundaria = DBNull.Value;

                if (txtComplemento.Text != "")
                    sComplemento = txtComplemento.Text;
                else
                    sComplemento = DBNull.Value;

                //Actualiza dirección si existe, sino, la crea
                using (DireccionBD Odireccion = new DireccionBD(Motor))
                {
                    // TraerCodDireccionPorCodTercero returns "I" when the tercero has no linked
                    // address. In that case a new code is created and inserted; otherwise the
                    // existing row is updated. The validations below run after this write.
                    oCodDireccion = Odireccion.TraerCodDireccionPorCodTercero(txtCodTercero.Text);
                    if (oCodDireccion.ToString().Equals("I"))
                    {
                        oCodDireccion = Odireccion.CrearCodigoDireccion();
                        Odireccion.Insertar(oCodDireccion, sTipoViaPrincipal, sNumViaPrincipal, sLetraViaPrincipal, sPrefijo, sLetraPrefijo,
                            sOrientacionViaPrincipal, sNumViaSecundaria, sLetraViaSecundaria, sSufijo, sLetraSufijo, sNumPlaca, sOrientacionViaSecundaria, sComplemento);

                    }
                    else
                        Odireccion.Actualizar(oCodDireccion, sTipoViaPrincipal, sNumViaPrincipal, sLetraViaPrincipal, sPrefijo, sLetraPrefijo,
                            sOrientacionViaPrincipal, sNumViaSecundaria, sLetraViaSecundaria, sSufijo, sLetraSufijo, sNumPlaca, sOrientacionViaSecundaria, sComplemento);
                }

                // Throws ApplicationException for invalid pension fields in both modes, before any
                // tercero write.
                ValidarCamposEsquemaPensionados();

                using (TercerosBD Oterceros = new TercerosBD(Motor))
                {
                    // Only mode "I" runs ValidarFormulario, whose duplicate-code check would
                    // reject the existing code in mode "U".
                    if (sModo == "I")
                    {
                        ValidarFormulario();
                        // The code and city are parsed with Decimal.Parse after ValidarFormulario
                        // has checked they are numeric. oCodDireccion links the tercero to the
                        // address row written above.
                        Oterceros.Insertar(Decimal.Parse(txtCodTercero.Text), txtTercero.Text, oNit, oDv, ddlTipo.SelectedItem.Value.ToString(), oTipoVinculado,
                            Decimal.Parse(txtCodCiudad.Text), oDireccion, oTelefono, oFax, oCodAlterno, oCodSiglaT, ddlFondo.SelectedValue, ddlJuzgado.SelectedValue, ddlOtro.SelectedValue,
                            oBanco, oNumCuenta, oCuentaTipo, sTipoDocumento, sTipoPersona, sPrimerNombre, sSegundoNombre, sPrimerApellido, sSegundoApellido, oPais,
                            oTelefonoCiudad, oCelular, oCorreoElectronico, oActividad, oCodDireccion, hdEsEsquemaPensionado.Value, ddlModalidadPago.SelectedValue, txtCodBancoSucursal.Text,
                            txtNumeroFondoInversion.Text, txtNombreFondoInversion.Text, ddlTipoFondoInversion.SelectedValue, txtPagoNit.Text, txtPagoDV.Text);
                        // Leaves the page through the base-class redirect only after a successful
                        // insert.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else
                        if (sModo == "U")
                    {
                        // CargarDatos disabled txtCodTercero in this mode, so the code being
                        // updated is the one that was loaded.
                        Oterceros.Actualizar(Decimal.Parse(txtCodTercero.Text), txtTercero.Text, oNit, oDv, ddlTipo.SelectedItem.Value.ToString(), oTipoVinculado,
                          Decimal.Parse(txtCodCiudad.Text), oDireccion, oTelefono, oFax, oCodAlterno, oCodSiglaT, ddlFondo.SelectedValue, ddlJuzgado.SelectedValue, ddlOtro.SelectedValue,
                          oBanco, oNumCuenta, oCuentaTipo, sTipoDocumento, sTipoPersona, sPrimerNombre, sSegundoNombre, sPrimerApellido, sSegundoApellido, oPais,
                          oTelefonoCiudad, oCelular, oCorreoElectronico, oActividad, oCodDireccion, hdEsEsquemaPensionado.Value, ddlModalidadPago.SelectedValue, txtCodBancoSucursal.Text,
                            txtNumeroFondoInversion.Text, txtNombreFondoInversion.Text, ddlTipoFondoInversion.SelectedValue, txtPagoNit.Text, txtPagoDV.Text);
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks hand the exception to UtilHGPrc.EventoCatch and show the text
                // it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
        }

        /// <summary>
        /// Looks up the city only for a non-empty numeric code. A non-numeric code such as "abc" is
        /// never looked up, so its description stays empty and "La Ciudad no existe" is shown; an
        /// empty code clears both the name and the message.
        /// </summary>
        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            String sDescripcion = "";
            using (TercerosBD Otercero = new TercerosBD(Motor))
            {
                if (txtCodCiudad.Text != "")
                    if (Validar.EsNumero(txtCodCiudad.Text))
                        sDescripcion = Otercero.ValidaCiudad(txtCodCiudad.Text);
            }

            lblMensajes.Text = "";
            txtciudad.Text = "";


            String sMensaje = "";

            if (sMensaje == "")
                if (txtCodCiudad.Text != "")
                {
                    if (sDescripcion == "")
                        sMensaje = "La Ciudad no existe";
                    else
                        txtciudad.Text = sDescripcion;
                }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same lookup as txtCodCiudad_TextChanged, applied to the phone city code and its
        /// description box.
        /// </summary>
        protected void txtCodCiudadTel_TextChanged(object sender, EventArgs e)
        {
            String sDescripcion = "";
            using (TercerosBD Otercero = new TercerosBD(Motor))
            {
                if (txtCodCiudadTel.Text != "")
                    if (Validar.EsNumero(txtCodCiudadTel.Text))
                        sDescripcion = Otercero.ValidaCiudad(txtCodCiudadTel.Text);
            }

            lblMensajes.Text = "";
            txtCiudadTel.Text = "";


            String sMensaje = "";

            if (sMensaje == "")
                if (txtCodCiudadTel.Text != "")
                {
                    if (sDescripcion == "")
                        sMensaje = "La Ciudad no existe";
                    else
                        txtCiudadTel.Text = sDescripcion;
                }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same flow for the bank code, using ValidaBaco; an unknown or non-numeric code shows "El
        /// Banco no existe".
        /// </summary>
        protected void txtCodBanco_TextChanged(object sender, EventArgs e)
        {
            String sDescripcion = "";
            using (TercerosBD Otercero = new TercerosBD(Motor))
            {
                if (txtCodBanco.Text != "")
                    if (Validar.EsNumero(txtCodBanco.Text))
                        sDescripcion = Otercero.ValidaBaco(txtCodBanco.Text);
            }

            lblMensajes.Text = "";
            txtBanco.Text = "";

            String sMensaje = "";

            if (sMensaje == "")
                if (txtCodBanco.Text != "")
                {
                    if (sDescripcion == "")
                        sMensaje = "El Banco no existe";
                    else
                        txtBanco.Text = sDescripcion;
                }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same flow for the country code. The description it fills decides whether
        /// btnAceptar_Click saves the country code.
        /// </summary>
        protected void txtCodPais_TextChanged(object sender, EventArgs e)
        {
            String sDescripcion = "";
            using (TercerosBD Otercero = new TercerosBD(Motor))
            {
                if (txtCodPais.Text != "")
                    if (Validar.EsNumero(txtCodPais.Text))
                        sDescripcion = Otercero.ValidaPais(txtCodPais.Text);
            }

            lblMensajes.Text = "";
            txtPais.Text = "";
            String sMensaje = "";

            if (sMensaje == "")
                if (txtCodPais.Text != "")
                {
                    if (sDescripcion == "")
                        sMensaje = "El Pais no existe";
                    else
                        txtPais.Text = sDescripcion;
                }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same flow for the economic activity code, using ValidaActividadEconomica.
        /// </summary>
        protected void txtCodActividad_TextChanged(object sender, EventArgs e)
        {
            String sDescripcion = "";
            using (TercerosBD Otercero = new TercerosBD(Motor))
            {
                if (txtCodActividad.Text != "")
                    if (Validar.EsNumero(txtCodActividad.Text))
                        sDescripcion = Otercero.ValidaActividadEconomica(txtCodActividad.Text);
            }

            lblMensajes.Text = "";
            txtActividad.Text = "";
            String sMensaje = "";

            if (sMensaje == "")
                if (txtCodActividad.Text != "")
                {
                    if (sDescripcion == "")
                        sMensaje = "La Actividad no existe";
                    else
                        txtActividad.Text = sDescripcion;
                }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Applies the NIT rule and also swaps lblDV's CSS class, marking DV as required or
        /// optional. Hiding the name fields for NIT types matches ValidarFormulario, which blanks
        /// them for NIT.
        /// </summary>
        protected void ddlTipoDocumento_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlTipoDocumento.SelectedItem.Text.ToUpper().Contains("NIT") || ddlTipoDocumento.SelectedItem.Text.Contains("(seleccionar)"))
            {
                txtDv.Enabled = true;
                divNombreCompleto.Visible = false;
                lblDV.Attributes.Remove("class");
                lblDV.Attributes.Add("class", "FormaEtiqueta");
            }
            else
            {
                txtDv.Text = "";
                txtDv.Enabled = false;
                divNombreCompleto.Visible = true;
                lblDV.Attributes.Remove("class");
                lblDV.Attributes.Add("class", "FormaEtiquetaOpcional");
            }
        }

        #region Direccion


        #region Linea 1
        /// <summary>
        /// Each address-part handler, here and in the next regions, rebuilds the whole composed
        /// address, so the order of edits does not matter.
        /// </summary>
        protected void ddlTipoViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void txtNumTipoViaPrincipal_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlLiteralViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Joins the selected values and texts with single spaces. " # " is added only when at
        /// least one secondary part is non-empty, and " - " always precedes the placa. Empty parts
        /// keep their spaces: with type value CL, number 10, secondary number 5 and placa 20, the
        /// result is CL 10, a run of spaces, # 5, more spaces, then - 20.
        /// </summary>
        private void LlenarTXTDireccion()
        {
            txtDireccion.Text = ddlTipoViaPrincipal.SelectedItem.Value + " " + txtNumTipoViaPrincipal.Text + " " + ddlLiteralViaPrincipal.SelectedItem.Value + " " + ddlPrefijo.SelectedItem.Value + " " + ddlLiteralPrefijo.SelectedItem.Value + " " + ddlOrientacionViaPrincipal.SelectedItem.Value +
                (!(!String.IsNullOrEmpty(txtNumViaSecundaria.Text) || !String.IsNullOrEmpty(ddlLiteralViaSecundaria.SelectedItem.Value)
                    || !String.IsNullOrEmpty(ddlSufijo.SelectedItem.Value) || !String.IsNullOrEmpty(ddlLiteralSufijo.SelectedItem.Value) || !String.IsNullOrEmpty(txtNumPlaca.Text)
                    || !String.IsNullOrEmpty(ddlOrientacionViaSecundaria.SelectedItem.Value) || !String.IsNullOrEmpty(txtComplemento.Text)) ? string.Empty : " # ") + txtNumViaSecundaria.Text + " " + ddlLiteralViaSecundaria.SelectedItem.Value + " " + ddlSufijo.SelectedItem.Value + " " +
                ddlLiteralSufijo.SelectedItem.Value + " - " + txtNumPlaca.Text + " " + ddlOrientacionViaSecundaria.SelectedItem.Value + " " + txtComplemento.Text;
        }
        #endregion

        #region Segunda Linea
        protected void ddlPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlLiteralPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        #endregion

        #region Tercera Linea
        protected void ddlOrientacionViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void txtNumViaSecundaria_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlLiteralViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlLiteralSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void txtNumPlaca_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void ddlOrientacionViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        protected void txtComplemento_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        #endregion
        #endregion

        /// <summary>
        /// Type "J" disables and clears the document, DV and mobile inputs and hides the names. Any
        /// other type only re-enables the inputs, so the name section stays as it was until
        /// ddlTipoDocumento changes.
        /// </summary>
        protected void ddlTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlTipo.SelectedValue.Equals("J"))
                {
                    ddlTipoDocumento.Enabled = false;
                    txtNit.Enabled = false;
                    txtNit.Text = string.Empty;
                    txtDv.Text = string.Empty;
                    txtDv.Enabled = false;
                    txtMovil.Enabled = false;
                    // Setting SelectedValue needs an item whose value is empty; a missing value
                    // throws, and the catch below turns that into a message.
                    ddlTipoDocumento.SelectedValue = "";
                    divNombreCompleto.Visible = false;
                }
                else
                {
                    ddlTipoDocumento.Enabled = true;
                    txtNit.Enabled = true;
                    txtDv.Enabled = true;
                    txtMovil.Enabled = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
        }

        /// <summary>
        /// Fills every control from the first row returned for the code, so the record must exist
        /// or Rows[0] throws into the catch. It then reapplies the type and NIT rules so enabled
        /// and visible states match the stored data, and finally loads the address and pension
        /// fields.
        /// </summary>
        private void CargarDatos(decimal CodTercero)
        {
            try
            {
                DataTable dtTercero;
                using (TercerosBD Otercero = new TercerosBD(Motor))
                {
                    txtCodTercero.Enabled = false;

                    // Selects by the sCodTercero field, which Page_Load sets just before calling
                    // this method.
                    Otercero.Seleccionar(sCodTercero);
                    dtTercero = Otercero.Datos;
     
                    txtCodTercero.Text = dtTercero.Rows[0]["CODTERCERO"].ToString();
                    txtTercero.Text = dtTercero.Rows[0]["TERCERO"].ToString();
                    txtNit.Text = dtTercero.Rows[0]["NIT"].ToString();
                    txtDv.Text = dtTercero.Rows[0]["DV"].ToString();
                    // FindByValue returns null for an unknown stored value, IndexOf(null) is -1,
                    // and SelectedIndex -1 clears the selection instead of throwing.
                    ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(dtTercero.Rows[0]["TIPO"].ToString()));
                    ddlpublica.SelectedIndex = ddlpublica.Items.IndexOf(ddlpublica.Items.FindByValue(dtTercero.Rows[0]["PUBLICA"].ToString()));
                    txtCodCiudad.Text = dtTercero.Rows[0]["CODCIUDAD"].ToString();
                    txtciudad.Text = Otercero.ValidaCiudad(txtCodCiudad.Text);
                    txtDireccion.Text = dtTercero.Rows[0]["DIRECCION"].ToString();
                    txtTelefono.Text = dtTercero.Rows[0]["TELEFONO"].ToString();
                    txtFax.Text = dtTercero.Rows[0]["FAX"].ToString();
                    txtCodAlterno.Text = dtTercero.Rows[0]["CODALTERNO"].ToString();
                    txtSigla.Text = dtTercero.Rows[0]["TERCEROSIGLA"].ToString();
                    ddlFondo.SelectedIndex = ddlFondo.Items.IndexOf(ddlFondo.Items.FindByValue(dtTercero.Rows[0]["ESFONDO"].ToString()));
                    ddlJuzgado.SelectedIndex = ddlJuzgado.Items.IndexOf(ddlJuzgado.Items.FindByValue(dtTercero.Rows[0]["ESJUZGADO"].ToString()));
                    ddlOtro.SelectedIndex = ddlOtro.Items.IndexOf(ddlOtro.Items.FindByValue(dtTercero.Rows[0]["ESOTRO"].ToString()));
                    txtCodBanco.Text = dtTercero.Rows[0]["CODBANCO"].ToString();
                    if (!string.IsNullOrWhiteSpace(txtCodBanco.Text))
                        txtBanco.Text = Otercero.ValidaBaco(txtCodBanco.Text);
                    txtNumCuenta.Text = dtTercero.Rows[0]["NUMCUENTA"].ToString();
                    ddlCuentaTipo.SelectedIndex = ddlCuentaTipo.Items.IndexOf(ddlCuentaTipo.Items.FindByValue(dtTercero.Rows[0]["CUENTATIPO"].ToString()));
                    // Direct SelectedValue assignment, unlike the FindByValue pattern above,
                    // throws when the stored type is not in the list.
                    ddlTipoDocumento.SelectedValue = dtTercero.Rows[0]["TIPODOCUMENTO"].ToString();
                    ddlTipoPersona.SelectedIndex = ddlTipoPersona.Items.IndexOf(ddlTipoPersona.Items.FindByValue(dtTercero.Rows[0]["TIPOPERSONA"].ToString()));
                    txtPrimerNombre.Text = dtTercero.Rows[0]["PRIMERNOMBRE"].ToString();
                    txtSegundoNombre.Text = dtTercero.Rows[0]["SEGUNDONOMBRE"].ToString();
                    txtPrimerApellido.Text = dtTercero.Rows[0]["PRIMERAPELLIDO"].ToString();
                    txtSegundoApellido.Text = dtTercero.Rows[0]["SEGUNDOAPELLIDO"].ToString();
                    txtCodPais.Text = dtTercero.Rows[0]["CODPAIS"].ToString();
                    if (!string.IsNullOrWhiteSpace(txtCodPais.Text))
                        txtPais.Text = Otercero.ValidaPais(txtCodPais.Text);
                    txtCodCiudadTel.Text = dtTercero.Rows[0]["CODCIUDADTELEFONO"].ToString();
                    if (!string.IsNullOrWhiteSpace(txtCodCiudadTel.Text))
                        txtCiudadTel.Text = Otercero.ValidaCiudad(txtCodCiudadTel.Text);
                    txtMovil.Text = dtTercero.Rows[0]["CELULAR"].ToString();
                    // Only a non-null EMAIL is copied, so a NULL leaves the box as it was.
                    if (dtTercero.Rows[0]["EMAIL"] != null && dtTercero.Rows[0]["EMAIL"] != DBNull.Value)
                        txtCorreoElectronico.Text = dtTercero.Rows[0]["EMAIL"].ToString();
                    txtCodActividad.Text = dtTercero.Rows[0]["CODACTIVIDAD"].ToString();
                    if (!string.IsNullOrWhiteSpace(txtCodActividad.Text))
                        txtActividad.Text = Otercero.ValidaActividadEconomica(txtCodActividad.Text);

                    // For a stored type "J" the loaded NIT is blanked in the form and the document
                    // inputs are disabled, as in ddlTipo_SelectedIndexChanged.
                    if (ddlTipo.SelectedValue == "J")
                    {
                        ddlTipoDocumento.Enabled = false;
                        txtNit.Enabled = false;
                        txtNit.Text = "";
                        txtDv.Enabled = false;
                        txtMovil.Enabled = false;
                        ddlTipoDocumento.SelectedValue = "";
                        divNombreCompleto.Visible = false;
                    }
                    else
                    {
                        ddlTipoDocumento.Enabled = true;
                        txtNit.Enabled = true;
                        txtDv.Enabled = true;
                        txtMovil.Enabled = true;
                    }

                    // Runs after the type rule so the DV and name section follow the document type
                    // now selected, which is the empty entry for type "J".
                    if (ddlTipoDocumento.SelectedItem.Text.ToUpper().Contains("NIT") || ddlTipoDocumento.SelectedItem.Text.Contains("(seleccionar)"))
                    {
                        txtDv.Enabled = true;
                        divNombreCompleto.Visible = false;
                    }
                    else
                    {
                        txtDv.Text = "";
                        txtDv.Enabled = false;
                        divNombreCompleto.Visible = true;
                    }
                }

                using (DireccionBD Odireccion = new DireccionBD(Motor))
                {
                    // The address row is read only when the tercero has a CODDIRECCION. That code
                    // is parsed with Int32.Parse and its first row is used, and each drop-down is
                    // set directly, so an unknown stored value throws.
                    if (!String.IsNullOrEmpty(dtTercero.Rows[0]["CODDIRECCION"].ToString()))
                    {
                        DataTable dtDireccion = Odireccion.CargarDatosDireccion(Int32.Parse(dtTercero.Rows[0]["CODDIRECCION"].ToString()));
                        ddlTipoViaPrincipal.SelectedValue = dtDireccion.Rows[0]["CODTIPOVIAPRINCIPAL"].ToString();
                        txtNumTipoViaPrincipal.Text = dtDireccion.Rows[0]["NUMVIAPRINCIPAL"].ToString();
                        ddlLiteralViaPrincipal.SelectedValue = dtDireccion.Rows[0]["CODLETRAVIAPRINCIPAL"].ToString();
                        ddlPrefijo.SelectedValue = dtDireccion.Rows[0]["CODPREFIJO"].ToString();
                        ddlLiteralPrefijo.SelectedValue = dtDireccion.Rows[0]["CODLETRAPREFIJO"].ToString();
                        ddlOrientacionViaPrincipal.SelectedValue = dtDireccion.Rows[0]["CODORIENTACIONVIAPRINCIPAL"].ToString();
                        txtNumViaSecundaria.Text = dtDireccion.Rows[0]["NUMVIASECUNDARIA"].ToString();
                        ddlLiteralViaSecundaria.SelectedValue = dtDireccion.Rows[0]["CODLETRAVIASECUNDARIA"].ToString();
                        ddlSufijo.SelectedValue = dtDireccion.Rows[0]["CODSUFIJO"].ToString();
                        ddlLiteralSufijo.SelectedValue = dtDireccion.Rows[0]["CODLETRASUFIJO"].ToString();
                        txtNumPlaca.Text = dtDireccion.Rows[0]["NUMPLACA"].ToString();
                        ddlOrientacionViaSecundaria.SelectedValue = dtDireccion.Rows[0]["CODORIENTACIONVIASECUNDARIA"].ToString();
                        txtComplemento.Text = dtDireccion.Rows[0]["COMPLEMENTO"].ToString();
                    }
                }

                // Runs last, after hdEsEsquemaPensionado and sConfigCamposPago were set by
                // CargarControlesEsquemaPensionados earlier in the same Page_Load.
                CargarDatosEsquemaPensionados(dtTercero.Rows[0]);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "TercerosUC");
            }
        }
        /// <summary>
        /// Passes true for all four button flags of the base class.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Clears the composed text directly instead of calling LlenarTXTDireccion, which would
        /// leave separators such as " - " for an empty address. SelectedIndex -1 clears each
        /// drop-down's selection.
        /// </summary>
        protected void btnLimpiar_Click(Object sender, EventArgs e)
        {
            txtDireccion.Text = "";
            ddlTipoViaPrincipal.SelectedIndex = -1;
            txtNumTipoViaPrincipal.Text = "";
            ddlLiteralViaPrincipal.SelectedIndex = -1;
            ddlPrefijo.SelectedIndex = -1;
            ddlLiteralPrefijo.SelectedIndex = -1;
            ddlOrientacionViaPrincipal.SelectedIndex = -1;
            txtNumViaSecundaria.Text = "";
            ddlLiteralViaSecundaria.SelectedIndex = -1;
            ddlSufijo.SelectedIndex = -1;
            ddlLiteralSufijo.SelectedIndex = -1;
            txtNumPlaca.Text = "";
            ddlOrientacionViaSecundaria.SelectedIndex = -1;
            txtComplemento.Text = "";
        }

        /// <summary>
        /// Reads the code from hdCodTercero because the sCodTercero field does not survive to this
        /// postback; a non-numeric or empty value makes Decimal.Parse throw into the catch.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            String sCodTercero = hdCodTercero.Value;

            try
            {
                using (TercerosBD OTercero = new TercerosBD(Motor))
                {
                    OTercero.Borrar(Decimal.Parse(sCodTercero));
                }

                RedireccionDesdeCRUD(null, null, "S", "D", null);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // ORA-02292 is Oracle's child-record-found constraint error, so rows that still
                // reference the tercero produce a specific message; other errors show their raw
                // text.
                if (ex.Message.StartsWith("ORA-02292"))
                    lblMensajes.Text = "El Tercero no se puede Eliminar, tiene registros asociados";
                else
                    lblMensajes.Text = ex.Message;
            }
        }
       
        /// <summary>
        /// Reads configuration 6425 with default "N" on every load. Only when it is "S" does the
        /// method wire the branch-office lookup, bind the modality and fund-type lists on first
        /// load, and read PENTER_TIPOPAGOCAM.
        /// </summary>
        private void CargarControlesEsquemaPensionados(bool isPostBack)
        {
            hdEsEsquemaPensionado.Value = Motor.LeerConfiguracion(6425, "N");
            if (hdEsEsquemaPensionado.Value == "S")
            {
                btnBancoSucursal.Attributes.Add("onclick", BuscarCLJs.BuscarBancoSucursalIl(txtCodBancoSucursal.ClientID, txtBancoSucursal.ClientID, ""));
                if (!isPostBack)
                {
                    TerceroModalidadLsSel OTerceroModalidadLsSel = new TerceroModalidadLsSel(Motor, true, false, false);
                    ddlModalidadPago.DataSource = OTerceroModalidadLsSel.DataSource;
                    ddlModalidadPago.DataTextField = OTerceroModalidadLsSel.DataTextField;
                    ddlModalidadPago.DataValueField = OTerceroModalidadLsSel.DataValueField;
                    ddlModalidadPago.DataBind();

                    TipoFondoInversionLsSel OTipoFondoLsSel = new TipoFondoInversionLsSel(Motor, true, false, false);
                    ddlTipoFondoInversion.DataSource = OTipoFondoLsSel.DataSource;
                    ddlTipoFondoInversion.DataTextField = OTipoFondoLsSel.DataTextField;
                    ddlTipoFondoInversion.DataValueField = OTipoFondoLsSel.DataValueField;
                    ddlTipoFondoInversion.DataBind();
                }
                sConfigCamposPago = Motor.LeerConfiguracion2("PENTER_TIPOPAGOCAM", "0");
            }
        }

        /// <summary>
        /// Does nothing unless the pension flag is "S". Blank columns leave the controls untouched,
        /// and the branch-office description is fetched through ClasesGeneralesBD when a code is
        /// stored.
        /// </summary>
        private void CargarDatosEsquemaPensionados(DataRow drDato)
        {
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (!string.IsNullOrWhiteSpace(drDato["CODTERCEROMODALIDAD"].ToString()))
                    ddlModalidadPago.SelectedValue = drDato["CODTERCEROMODALIDAD"].ToString();

                if (!string.IsNullOrWhiteSpace(drDato["CODBANCOSUCURSAL"].ToString()))
                {
                    txtCodBancoSucursal.Text = drDato["CODBANCOSUCURSAL"].ToString();
                    using (ClasesGeneralesBD Oclase = new ClasesGeneralesBD(Motor))
                    { txtBancoSucursal.Text = Oclase.ValidarBancoSucursal(txtCodBancoSucursal.Text, false); }
                }

                if (!string.IsNullOrWhiteSpace(drDato["NUMEROFONDOINVERSION"].ToString()))
                    txtNumeroFondoInversion.Text = drDato["NUMEROFONDOINVERSION"].ToString();

                if (!string.IsNullOrWhiteSpace(drDato["NOMBREFONDOINVERSION"].ToString()))
                    txtNombreFondoInversion.Text = drDato["NOMBREFONDOINVERSION"].ToString();

                if (!string.IsNullOrWhiteSpace(drDato["CODTIPOFONDOINVERSION"].ToString()))
                    ddlTipoFondoInversion.SelectedValue = drDato["CODTIPOFONDOINVERSION"].ToString();

                // The payment NIT and DV are loaded only when sConfigCamposPago is set and not
                // "0".
                if (sConfigCamposPago != "0" && sConfigCamposPago != null)
                {
                    if (!string.IsNullOrWhiteSpace(drDato["PAGONIT"].ToString()))
                        txtPagoNit.Text = drDato["PAGONIT"].ToString();

                    if (!string.IsNullOrWhiteSpace(drDato["PAGODV"].ToString()))
                        txtPagoDV.Text = drDato["PAGODV"].ToString();
                }
            }
        }

        /// <summary>
        /// Checks apply only when the flag is "S" and the modality value is numeric. For modality
        /// "1", a given branch-office code must be numeric and have a description, so code 12 with
        /// an empty description throws. For modality "2", a given fund number must be numeric; a
        /// given payment NIT or DV must be numeric for any numeric modality.
        /// </summary>
        private void ValidarCamposEsquemaPensionados()
        {
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (Validar.EsNumero(ddlModalidadPago.SelectedValue))
                {
                    if (ddlModalidadPago.SelectedValue == "1" && !string.IsNullOrWhiteSpace(txtCodBancoSucursal.Text) && (!Validar.EsNumero(txtCodBancoSucursal.Text) || string.IsNullOrWhiteSpace(txtBancoSucursal.Text)))
                        throw new ApplicationException("El código de la sucursal de banco no es válido");

                    if (ddlModalidadPago.SelectedValue == "2" && !string.IsNullOrWhiteSpace(txtNumeroFondoInversion.Text) && !Validar.EsNumero(txtNumeroFondoInversion.Text))
                        throw new ApplicationException("El número de fondo de inversión no es válido");

                    if (!string.IsNullOrWhiteSpace(txtPagoNit.Text) && !Validar.EsNumero(txtPagoNit.Text))
                        throw new ApplicationException("El NIT del metodo de pago no es válido");

                    if (!string.IsNullOrWhiteSpace(txtPagoDV.Text) && !Validar.EsNumero(txtPagoDV.Text))
                        throw new ApplicationException("El DV del metodo de pago no es válido");
                }
            }
        }

        /// <summary>
        /// Clears the description first, then looks it up only for a numeric code, so a non-numeric
        /// code leaves the description blank. Errors show their raw message.
        /// </summary>
        protected void txtCodBancoSucursal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtBancoSucursal.Text = "";
                if (Validar.EsNumero(txtCodBancoSucursal.Text))
                {
                    using (ClasesGeneralesBD oClase = new ClasesGeneralesBD(Motor))
                    { txtBancoSucursal.Text = oClase.ValidarBancoSucursal(txtCodBancoSucursal.Text, true); }
                }
            }
            catch (Exception ex)
            { lblMensajes.Text = ex.Message; }
        }
    }
}
