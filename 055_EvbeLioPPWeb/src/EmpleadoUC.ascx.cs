/*
 * Runs an ASP.NET Web Forms user control that creates, edits, shows and deletes an employee
 * record, along with its structured address, economic activity, group link and an optional
 * civil-registry document. OnInit wires the handlers and builds the shared Motor from the session
 * certificate before Page_Load runs. Page_Load checks the anti-forgery token, applies
 * configuration switches and, on the first request only, fills the lists and loads either a stored
 * employee or session portability data. Code boxes post back to look up descriptions, address
 * parts rebuild the address text, and btnAceptar validates and saves according to sModo before
 * redirecting.
 */
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Clase par los datos del empleado
    /// </summary>
    public class EmpleadoUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// ASP.NET fills these protected control fields from the control's markup by matching IDs.
        /// The handlers below read and write them directly, so renaming one means renaming the
        /// markup ID too.
        /// </summary>
        protected TextBox txtCodEmpleado;
        protected TextBox txtNombre1;
        protected TextBox txtNombre2;
        protected TextBox txtApellido1;
        protected TextBox txtApellido2;
        protected DropDownList ddlCodTipoDocumento;
        protected TextBox txtNumDocumento;
        protected DropDownList ddlCodEstadoEmpleado;
        protected DropDownList ddlCodGeneroEmpleado;
        protected Label lblCodGenero;
        protected TextBox txtCodCiudadExpedicion;
        protected Button btnCodCiudadExpedicion;
        protected TextBox txtCiudadExpedicion;
        protected TextBox txtCodCiudadNacimiento;
        protected Button btnCodCiudadNacimiento;
        protected TextBox txtCiudadNacimiento;
        protected TextBox txtFechaNacimiento;
        protected TextBox txtTelefono;
        protected TextBox txtDireccion;
        protected TextBox txtCodCiudadResidencia;
        protected Button btnCodCiudadResidencia;
        protected TextBox txtCiudadResidencia;
        protected TextBox txtCodPaisNacionalidad;
        protected Button btnCodPaisNacionalidad;
        protected TextBox txtPaisNacionalidad;
        protected TextBox txtCodProfesion;
        protected Button btnCodProfesion;
        protected TextBox txtProfesion;
        protected Label lblProfesion;
        protected DropDownList ddlSexo;
        protected DropDownList ddlCodEstadoCivil;
        protected DropDownList ddlGrupoSanguineo;
        protected TextBox txtCodEtnia;
        protected Button btnCodEtnia;
        protected DropDownList ddlCodAccesoGrupo;
        /// <summary>
        /// In consult mode ("C") Page_Load removes this button from the control's child collection,
        /// so no save can be posted from a read-only view.
        /// </summary>
        protected Button btnAceptar;
        /// <summary>
        /// This is the single message area for the whole control. Every handler overwrites its
        /// Text, so only the last message set during a request is shown.
        /// </summary>
        protected Label lblMensajes;
        protected Label lblNivelEducacion;
        protected Label lblEmailPersonal;
        protected TextBox txtLibreta;
        protected TextBox txtLibretaClase;
        protected TextBox txtDistrito;
        protected TextBox txtEMail;
        protected TextBox txtEMailPersonal;
        protected TextBox txtEtnia;
        protected Label lblEtnia;
        protected TextBox txtFechaExpedicionDocumento;
        protected Label lblFechaExpedicionDocumento;
        protected DropDownList ddlTipoViaPrincipal;
        protected DropDownList ddlLiteralViaPrincipal;
        protected DropDownList ddlLiteralPrefijo;
        protected DropDownList ddlLiteralViaSecundaria;
        protected DropDownList ddlLiteralSufijo;
        protected DropDownList ddlPrefijo;
        protected DropDownList ddlSufijo;
        protected DropDownList ddlOrientacionViaPrincipal;
        protected DropDownList ddlOrientacionViaSecundaria;
        protected TextBox txtNumTipoViaPrincipal;
        protected TextBox txtNumPlaca;
        protected TextBox txtNumViaSecundaria;
        protected TextBox txtComplemento;
        protected Button btnCodActividad;
        protected TextBox txtCodActividad;
        protected TextBox txtActividad;
        protected LinkButton btnLimpiar;
        protected Button btnCorreo;
        protected Label lblMovil;
        /// <summary>
        /// btnAceptar uses the visibility of this panel as a flag. When it is visible in update
        /// mode, the password is validated and the email-change logic runs; btnCorreo is the only
        /// handler shown that makes it visible.
        /// </summary>
        protected Panel pnlClaveUsuario;
        protected Panel PnlGrupoEmpleado;
        protected TextBox txtClaveUsuario;
        protected Panel pnlbtnCorreo;
        /// <summary>
        /// hdCorreoPersonal and hdCorreo hold the emails read by CargarDatos. In update mode,
        /// txtEMail is compared with hdCorreo to decide whether the address changed and a mail must
        /// be sent.
        /// </summary>
        protected HiddenField hdCorreoPersonal;
        protected HiddenField hdCorreo;
        /// <summary>
        /// Receives sModo on every load, so the rendered page carries the current mode letter.
        /// </summary>
        protected HiddenField hdModo;
        /// <summary>
        /// btnAceptar parses this with Convert.ToBoolean before sending the mail. In the code shown
        /// it is set only to "false", and only when configuration 6500 is "S".
        /// </summary>
        protected HiddenField hdValidaEnvioClave;
        protected HiddenField hdClave;
        protected HiddenField hdEstado;
        /// <summary>
        /// Set from the CodEmpleado request parameter in update and consult mode. Eliminar reads it
        /// and deletes only when it is numeric.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected Panel pnlMensajeEncabezado;
        /// <summary>
        /// Holds "1" when the form was prefilled from session portability data. btnAceptar
        /// re-checks the session before treating the insert as a portability insert.
        /// </summary>
        protected HiddenField hdEsPortabilidad;
        protected Panel pnlMensajePie;
        protected CheckBox chkCabezaHogar;
        protected CheckBox chkRegistraduria;
        protected DropDownList ddlTipoDiscapacidad;
        protected DropDownList ddlSubTipoDiscapacidad;
        protected TextBox txtObservacion;
        protected TextBox txtFechaCabezaDeFamilia;
        protected TextBox txtFechaGenero;
        protected TextBox txtFechaTipoDiscapacidad;
        protected TextBox txtFechaDiscapacidad;
        protected TextBox txtFechaRegistro;
        protected HtmlInputFile inFileRegistraduria;
        protected Label lblDocumentoRegistraduria;
        protected Label lblInFileRegistraduria;
        protected LinkButton btnDescargar;
        protected TextBox txtMovil;
        /// <summary>
        /// The mode letter is copied from base.Modo on each load. "I" runs the insert branch, "U"
        /// the update branch, and "C" loads the record and removes the save button.
        /// </summary>
        private string sModo;
        private string sIdMenu;
        protected DropDownList ddlCodNivelEducacion;
        /// <summary>
        /// Created in EmpleadoUC_Init from the session certificate. Every BD and Prc object in this
        /// control is constructed with it, so it must exist before Page_Load runs.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        protected Label lblOtrosDocumentos;
        /// <summary>
        /// These constants are keys given to UtilHGBD.EsObligatorio. Its answer marks labels as
        /// required ("FormaEtiqueta") or optional ("FormaEtiquetaOpcional") and drives some
        /// save-time checks.
        /// </summary>
        private const string sCodNivelEducacion = "PPNivelEdu";
        private const string sEmailPersonal = "PPEmailPersonal";
        protected Button btnCodGrupo;
        protected TextBox txtCodGrupo;
        protected TextBox txtGrupo;
        /// <summary>
        /// Holds the group alternate code that CargarDatos found. In update mode the group link is
        /// rewritten only when txtCodGrupo differs from this value, compared case-insensitively.
        /// </summary>
        protected HiddenField hdCodGrupo;
        private const string sFechaExpDocumento = "PPFechaExpDoc";
        private const string sGeneroEmpleado = "PPGeneroEmp";
        private const string sCodEtniaEmpleado = "PPEtniaEmp";
        private const string sCodProfesion = "PPProfesion";

        /// <summary>
        /// Si el origen es desde Nombramientos
        /// </summary>
        private String sOrigenNombramiento = String.Empty;

        /// <summary>
        /// Manejador que se llama cuando se carga la pagina
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // On any postback the anti-forgery token is validated before any other work. If
            // validation fails, the label gets a session message and the exception is rethrown, so
            // the rest of Page_Load does not run.
            try
            {
                if (IsPostBack)
                {
                    // Validacion de AntiForgeryToken para llamadas posteriores (AJAX y normales)
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // The mode is refreshed on every request, postbacks included, because the handlers
            // below branch on sModo and the field is not kept between requests.
            sModo = base.Modo;
            hdModo.Value = sModo;
            sIdMenu = Page.Request.Params["IdMenu"];

            // The search-button onclick scripts are rebuilt on every load. Each lookup button is
            // paired by ClientID with its code box and description box, so the client-side search
            // can write both values back.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            sOrigenNombramiento = Page.Request.Params["OrigenN"];
            btnCodCiudadNacimiento.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadExt(txtCodCiudadNacimiento.ClientID, txtCiudadNacimiento.ClientID));
            btnCodCiudadResidencia.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadExt(txtCodCiudadResidencia.ClientID, txtCiudadResidencia.ClientID));
            btnCodCiudadExpedicion.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadExt(txtCodCiudadExpedicion.ClientID, txtCiudadExpedicion.ClientID));
            btnCodPaisNacionalidad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarPaisNacionalidad_TPPIl("", txtCodPaisNacionalidad.ClientID, txtPaisNacionalidad.ClientID));
            // The activity search passes a filter restricting results to rows with Activo = 'S'.
            // The country, city and group searches pass an empty filter or none.
            btnCodActividad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarActividadEconomicaConPostBackIl(" Activo = 'S' ", txtCodActividad.ClientID, txtActividad.ClientID));
            btnCodGrupo.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarGrupoConPostBackIl("", txtCodGrupo.ClientID, txtGrupo.ClientID));
            // Configuration 6243 decides whether the employee-group panel is shown. The comparison
            // below ignores case, so "s" also shows it.
            String slMostrarGrupoPorEmpleado = this.Motor.LeerConfiguracion(6243, "N").ToString();
            // Configuration 6500 is copied into Session["PPactivoSSO"] on each load. btnAceptar
            // reads 6500 again itself to suppress or allow the welcome mail.
            String activoSSO = Motor.LeerConfiguracion(6500, "N").ToString();
            Session["PPactivoSSO"] = activoSSO;
            // When configuration 6526 is "S" the employee code cannot be typed. In btnAceptar the
            // same switch makes an empty code take the next value of the EMPLEADO_TPP sequence.
            if (Motor.LeerConfiguracion(6526, "N") == "S")
            {
                txtCodEmpleado.ReadOnly = true;
            }

            // Each OCUL_ key defaults to "N" and hides its block when it is "S". The etnia and
            // genero values are reused further down to skip label setup for hidden sections.
            string OcultarNivelEducacionEmpleado = Motor.LeerConfiguracion2("OCUL_NEDU_EMP", "N");
            string OcultarProfesionEmpleado = Motor.LeerConfiguracion2("OCUL_PROF_EMP", "N");
            string OcultarAccesoGrupoEmpleado = Motor.LeerConfiguracion2("OCUL_ACCGRU_EMP", "N");
            string OcultarActividadEconomicaEmpleado = Motor.LeerConfiguracion2("OCUL_ACECO_EMP", "N");
            string OcultarGrupoEmpleado = Motor.LeerConfiguracion2("OCUL_GRUPO_EMP", "N");
            string OcultarGeneroEmpleado = Motor.LeerConfiguracion2("OCUL_GEN_EMP", "N");
            string OcultarEtniaEmpleado = Motor.LeerConfiguracion2("OCUL_ETNIA_EMP", "N");
            string OcultarLibretaEmpleado = Motor.LeerConfiguracion2("OCUL_LIBR_EMP", "N");
            string OcultarNoClaseEmpleado = Motor.LeerConfiguracion2("OCUL_NOCLASE_EMP", "N");
            string OcultarDistritoEmpleado = Motor.LeerConfiguracion2("OCUL_DISTR_EMP", "N");

            // Each call registers its own startup script keyed by element id. Several sections can
            // therefore be hidden in the same response.
            if (OcultarProfesionEmpleado == "S") OcultarSeccion("bloque-profesion");
            if (OcultarNivelEducacionEmpleado == "S") OcultarSeccion("bloque-nivel-educacion");
            if (OcultarAccesoGrupoEmpleado == "S") OcultarSeccion("bloque-acceso-grupo");
            if (OcultarActividadEconomicaEmpleado == "S") OcultarSeccion("bloque-actividad-economica");
            if (OcultarGrupoEmpleado == "S") OcultarSeccion("bloque-grupo");
            if (OcultarGeneroEmpleado == "S") OcultarSeccion("bloque-genero");
            if (OcultarEtniaEmpleado == "S") OcultarSeccion("bloque-etnia");
            if (OcultarLibretaEmpleado == "S") OcultarSeccion("bloque-libreta");
            if (OcultarNoClaseEmpleado == "S") OcultarSeccion("bloque-noclase");
            if (OcultarDistritoEmpleado == "S") OcultarSeccion("bloque-distrito");

            if (string.Compare(slMostrarGrupoPorEmpleado, "S", true) == 0)
                PnlGrupoEmpleado.Visible = true;
            else
                PnlGrupoEmpleado.Visible = false;

            // The lists and initial values are bound only on the first request. On postbacks, view
            // state keeps their items and selections, so rebinding here would discard what the
            // user chose.
            if (!Page.IsPostBack)
            {
                // UtilHGBD answers "is this field mandatory" for configuration keys. Its answers
                // set label CSS classes, and btnAceptar later reads back the personal-email label
                // class as its rule.
                UtilHGBD oUtilHGBD = new UtilHGBD(this.Motor);

                Boolean bEmailPersonal = oUtilHGBD.EsObligatorio(sEmailPersonal);
                Boolean bCodNivelEducacion = oUtilHGBD.EsObligatorio(sCodNivelEducacion);
                if (oUtilHGBD.EsObligatorio("PPMovil"))
                    lblMovil.CssClass = "FormaEtiqueta";

                Boolean bFechaExpDocumento = false;

                // Every list follows the same pattern: build the LsSel object with Motor,
                // optionally set ColsOrden, call CargarDatos, then bind DataSource, DataTextField
                // and DataValueField before DataBind.
                EstadoCivilLsSel oEstadoCivilLsSel = new EstadoCivilLsSel(this.Motor, false);
                oEstadoCivilLsSel.ColsOrden = "1";
                oEstadoCivilLsSel.CargarDatos();
                this.ddlCodEstadoCivil.DataSource = oEstadoCivilLsSel.DataSource;
                this.ddlCodEstadoCivil.DataTextField = oEstadoCivilLsSel.DataTextField;
                this.ddlCodEstadoCivil.DataValueField = oEstadoCivilLsSel.DataValueField;
                this.ddlCodEstadoCivil.DataBind();

                EstadoEmpleadoLsSel oEstadoEmpleadoLsSel = new EstadoEmpleadoLsSel(this.Motor, false);
                oEstadoEmpleadoLsSel.CargarDatos();
                this.ddlCodEstadoEmpleado.DataSource = oEstadoEmpleadoLsSel.DataSource;
                this.ddlCodEstadoEmpleado.DataTextField = oEstadoEmpleadoLsSel.DataTextField;
                this.ddlCodEstadoEmpleado.DataValueField = oEstadoEmpleadoLsSel.DataValueField;
                this.ddlCodEstadoEmpleado.DataBind();

                GeneroEmpleadoLsSel oGeneroEmpleadoLsSel = new GeneroEmpleadoLsSel(this.Motor, true);
                oGeneroEmpleadoLsSel.ColsOrden = "1";
                oGeneroEmpleadoLsSel.CargarDatos();
                this.ddlCodGeneroEmpleado.DataSource = oGeneroEmpleadoLsSel.DataSource;
                this.ddlCodGeneroEmpleado.DataTextField = oGeneroEmpleadoLsSel.DataTextField;
                this.ddlCodGeneroEmpleado.DataValueField = oGeneroEmpleadoLsSel.DataValueField;
                this.ddlCodGeneroEmpleado.DataBind();

                TipoDocumentoLsSel oTipoDocumentoLsSel = new TipoDocumentoLsSel(this.Motor, false, true, true);
                oTipoDocumentoLsSel.CargarDatos();
                this.ddlCodTipoDocumento.DataSource = oTipoDocumentoLsSel.DataSource;
                this.ddlCodTipoDocumento.DataTextField = oTipoDocumentoLsSel.DataTextField;
                this.ddlCodTipoDocumento.DataValueField = oTipoDocumentoLsSel.DataValueField;
                this.ddlCodTipoDocumento.DataBind();

                AccesoGrupoLsSel oAccesoGrupoLsSel = new AccesoGrupoLsSel(this.Motor, false);
                oAccesoGrupoLsSel.CargarDatos();
                this.ddlCodAccesoGrupo.DataSource = oAccesoGrupoLsSel.DataSource;
                this.ddlCodAccesoGrupo.DataTextField = oAccesoGrupoLsSel.DataTextField;
                this.ddlCodAccesoGrupo.DataValueField = oAccesoGrupoLsSel.DataValueField;
                this.ddlCodAccesoGrupo.DataBind();

                NivelEducacionLsSel oNivelEducacionLsSel = new NivelEducacionLsSel(this.Motor, true);
                oNivelEducacionLsSel.CargarDatos();
                this.ddlCodNivelEducacion.DataSource = oNivelEducacionLsSel.DataSource;
                this.ddlCodNivelEducacion.DataTextField = oNivelEducacionLsSel.DataTextField;
                this.ddlCodNivelEducacion.DataValueField = oNivelEducacionLsSel.DataValueField;
                this.ddlCodNivelEducacion.DataBind();
                // The address nomenclature comes from one table split by GrupoNomenclatura. Each
                // condition selects only active rows of one group, here the street types.
                String sCondicion = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                DireccionNomenclaturaLsSel oNomenclaturaTLsSel = new DireccionNomenclaturaLsSel(this.Motor, true, sCondicion);
                oNomenclaturaTLsSel.CargarDatos();
                this.ddlTipoViaPrincipal.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlTipoViaPrincipal.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlTipoViaPrincipal.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlTipoViaPrincipal.DataBind();

                // One LETRA query feeds four lists: main street letter, prefix letter, secondary
                // letter and suffix letter. Changing this condition changes all four.
                sCondicion = " GrupoNomenclatura='LETRA' and Activo='S'";
                oNomenclaturaTLsSel = new DireccionNomenclaturaLsSel(this.Motor, true, sCondicion);
                oNomenclaturaTLsSel.CargarDatos();
                this.ddlLiteralViaPrincipal.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlLiteralViaPrincipal.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlLiteralViaPrincipal.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlLiteralViaPrincipal.DataBind();

                ddlLiteralPrefijo.DataSource = oNomenclaturaTLsSel.DataSource;
                ddlLiteralPrefijo.DataTextField = oNomenclaturaTLsSel.DataTextField;
                ddlLiteralPrefijo.DataValueField = oNomenclaturaTLsSel.DataValueField;
                ddlLiteralPrefijo.DataBind();

                ddlLiteralViaSecundaria.DataSource = oNomenclaturaTLsSel.DataSource;
                ddlLiteralViaSecundaria.DataTextField = oNomenclaturaTLsSel.DataTextField;
                ddlLiteralViaSecundaria.DataValueField = oNomenclaturaTLsSel.DataValueField;
                ddlLiteralViaSecundaria.DataBind();

                ddlLiteralSufijo.DataSource = oNomenclaturaTLsSel.DataSource;
                ddlLiteralSufijo.DataTextField = oNomenclaturaTLsSel.DataTextField;
                ddlLiteralSufijo.DataValueField = oNomenclaturaTLsSel.DataValueField;
                ddlLiteralSufijo.DataBind();

                sCondicion = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                oNomenclaturaTLsSel = new DireccionNomenclaturaLsSel(this.Motor, true, sCondicion);
                oNomenclaturaTLsSel.CargarDatos();
                this.ddlPrefijo.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlPrefijo.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlPrefijo.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlPrefijo.DataBind();

                sCondicion = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                oNomenclaturaTLsSel = new DireccionNomenclaturaLsSel(this.Motor, true, sCondicion);
                oNomenclaturaTLsSel.CargarDatos();
                this.ddlSufijo.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlSufijo.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlSufijo.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlSufijo.DataBind();

                // One ORIENTACION query feeds both the main and the secondary orientation lists.
                sCondicion = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                oNomenclaturaTLsSel = new DireccionNomenclaturaLsSel(this.Motor, true, sCondicion);
                oNomenclaturaTLsSel.CargarDatos();
                this.ddlOrientacionViaPrincipal.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlOrientacionViaPrincipal.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlOrientacionViaPrincipal.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlOrientacionViaPrincipal.DataBind();

                this.ddlOrientacionViaSecundaria.DataSource = oNomenclaturaTLsSel.DataSource;
                this.ddlOrientacionViaSecundaria.DataTextField = oNomenclaturaTLsSel.DataTextField;
                this.ddlOrientacionViaSecundaria.DataValueField = oNomenclaturaTLsSel.DataValueField;
                this.ddlOrientacionViaSecundaria.DataBind();

                // The subtype list starts with the full, unfiltered subtypes. When the type
                // changes, ddlTipoDiscapacidad_SelectedIndexChanged reloads it filtered by the
                // chosen type.
                TipoDiscapacidadLsSel oTipoDiscapacidadLsSel = new TipoDiscapacidadLsSel(this.Motor, false, false, true, "");
                oTipoDiscapacidadLsSel.CargarDatos();
                this.ddlTipoDiscapacidad.DataSource = oTipoDiscapacidadLsSel.DataSource;
                this.ddlTipoDiscapacidad.DataTextField = oTipoDiscapacidadLsSel.DataTextField;
                this.ddlTipoDiscapacidad.DataValueField = oTipoDiscapacidadLsSel.DataValueField;
                this.ddlTipoDiscapacidad.DataBind();

                SubTipoDiscapacidadLsSel oSubTipoDiscapacidadLsSel = new SubTipoDiscapacidadLsSel(this.Motor, false, false, true, "");
                oSubTipoDiscapacidadLsSel.CargarDatos();
                this.ddlSubTipoDiscapacidad.DataSource = oSubTipoDiscapacidadLsSel.DataSource;
                this.ddlSubTipoDiscapacidad.DataTextField = oSubTipoDiscapacidadLsSel.DataTextField;
                this.ddlSubTipoDiscapacidad.DataValueField = oSubTipoDiscapacidadLsSel.DataValueField;
                this.ddlSubTipoDiscapacidad.DataBind();

                // The composed address box is not editable. Its text comes only from
                // LlenarTXTDireccion, from CargarDatos or from clearing by btnLimpiar.
                txtDireccion.Enabled = false;

                // Update and consult both load the stored record. Decimal.Parse requires a numeric
                // CodEmpleado parameter, and CargarDatos also fills hdCorreo and hdCodGrupo, which
                // the update branch compares against.
                if (sModo == "U" || sModo == "C")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    CargarDatos(Decimal.Parse(hdCodEmpleado.Value));
                }
                // In insert mode a non-empty OrigenN parameter prefills the code box from the
                // CodEmpleado parameter. The code is still saved through the insert path.
                if (sModo.Equals("I"))
                {
                    if (!String.IsNullOrEmpty(sOrigenNombramiento))
                        txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];
                }

                // The registry document is looked up only when SERVICIO_RNEC is "S" and a code is
                // present. Because the code box is parsed with decimal.Parse, it must hold a
                // number at this point.
                bool slRegistraduria = (Motor.LeerConfiguracion2("SERVICIO_RNEC", "N") == "S");
                if (slRegistraduria && !String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                {
                    using (RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(this.Motor))
                    {
                        // If a stored document exists, the upload controls are shown with its file
                        // name, the check box is ticked and the download link appears. Otherwise
                        // all of them are hidden.
                        EvbeLio.PP.Modelo.DocumentoRegistraduria_MH modeloDocumento = prRegistraduriaServicio.BuscarDocumentoRegistraduriaParaDescargar(decimal.Parse(txtCodEmpleado.Text));
                        //Si existe archivo en base de datos se obliga a tenerlo, de lo contrario no y se oculta
                        if (modeloDocumento != null)
                        {
                            MostrarControlesRegistraduria();
                            lblInFileRegistraduria.Text = modeloDocumento.ARCHIVONOMBRE;
                            chkRegistraduria.Checked = true;
                            btnDescargar.Visible = true;
                        }
                        else
                        {
                            OcultarControlesRegistraduria();
                            btnDescargar.Visible = false;
                        }
                    }
                }
                else
                {
                    // Without the registry service, or without a code, the registry controls and
                    // the download link stay hidden.
                    OcultarControlesRegistraduria();
                    btnDescargar.Visible = false;
                }

                // Portability prefill applies only to inserts reached from a referrer whose URL
                // contains "solicitud", and only while the session holds a PortabilidadE object.
                if (String.Compare(sModo, "I", true) == 0)
                {
                    if (Request.UrlReferrer != null && !String.IsNullOrWhiteSpace(Request.UrlReferrer.AbsoluteUri)
                        && Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud")
                        && Session["PPPortabilidadInfo"] != null)
                    {
                        // The "as" cast yields null for any other session type, and the inner
                        // check then skips the prefill.
                        EvbeLio.PP.Modelo.PortabilidadE oInfo = Session["PPPortabilidadInfo"] as EvbeLio.PP.Modelo.PortabilidadE;
                        if (oInfo != null && oInfo.Empleado != null)
                        {
                            // Marking the hidden field, showing the header panel and loading the
                            // model and address from session lets btnAceptar finish the insert as
                            // a portability insert.
                            this.hdEsPortabilidad.Value = "1";
                            this.pnlMensajeEncabezado.Visible = true;
                            CargarDatos(oInfo.Empleado, oInfo.Direccion);

                            // The EMPLEADO_TPP execution detail of the request is set to state
                            // "IP" with an in-progress message. btnAceptar later moves it to "IT"
                            // once the insert succeeds.
                            using (PortabilidadPrc prPrtE = new PortabilidadPrc(this.Motor))
                            {
                                EvbeLio.PP.Modelo.PortabilidadEjecucionDet_MPP oInfoPrtE = prPrtE.Seleccionar(oInfo.CodPortabilidadSolicitud, "EMPLEADO_TPP");
                                oInfoPrtE.ESTADO = "IP";
                                oInfoPrtE.ESTADOMENSAJE = "En proceso de inserción manual de la información.";
                                prPrtE.Actualizar(oInfoPrtE);
                            }
                        }
                    }
                }

                // These classes also carry the rule into postbacks: btnAceptar tests
                // lblEmailPersonal.CssClass == "FormaEtiqueta" to require the personal email. This
                // relies on view state keeping the class.
                if (bCodNivelEducacion)
                {
                    lblNivelEducacion.CssClass = "FormaEtiqueta";
                }
                else
                {
                    lblNivelEducacion.CssClass = "FormaEtiquetaOpcional";
                }
                if (bEmailPersonal)
                {
                    lblEmailPersonal.CssClass = "FormaEtiqueta";
                }
                else
                {
                    lblEmailPersonal.CssClass = "FormaEtiquetaOpcional";
                }

                // The expedition-date label follows its configuration. btnAceptar asks
                // EsObligatorio again with the same key instead of trusting the label.
                bFechaExpDocumento = oUtilHGBD.EsObligatorio(sFechaExpDocumento);
                lblFechaExpedicionDocumento.CssClass = bFechaExpDocumento? "FormaEtiqueta" : "FormaEtiquetaOpcional";

                // In update mode the password panel is hidden and the main email is read-only.
                // btnCorreo reverses both, which switches btnAceptar into its email-change branch.
                if (sModo.Equals("U"))
                {
                    this.pnlClaveUsuario.Visible = false;
                    this.txtEMail.ReadOnly = true;                  
                }
                // Inserts show neither the password panel nor the email-change button.
                if (sModo.Equals("I"))
                {
                    this.pnlClaveUsuario.Visible = false;
                    this.pnlbtnCorreo.Visible = false;
                }

                // Attributes set here are stored in view state. The profession and etnia search
                // buttons therefore keep their onclick on postbacks even though they are wired
                // only on the first request.
                Boolean bProfesion = oUtilHGBD.EsObligatorio(sCodProfesion);
                lblProfesion.CssClass = bProfesion ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                if (txtCodProfesion.ClientID != "")
                    btnCodProfesion.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarProfesion_TPPIl("", txtCodProfesion.ClientID, txtProfesion.ClientID));

                // The etnia label and search are set up only when the etnia section is not hidden
                // by configuration. The same applies to genero below.
                if (OcultarEtniaEmpleado == "N")
                {
                    Boolean bEtnia = oUtilHGBD.EsObligatorio(sCodEtniaEmpleado);
                    lblEtnia.CssClass = bEtnia ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    if (txtCodEtnia.ClientID != "")
                        btnCodEtnia.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarEtnia_TPPIl("", txtCodEtnia.ClientID, txtEtnia.ClientID));
                }

                if (OcultarGeneroEmpleado == "N")
                {
                    Boolean bGenero = oUtilHGBD.EsObligatorio(sGeneroEmpleado);
                    lblCodGenero.CssClass = bGenero ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                }
            }

            // This runs on every request, so in consult mode the save button is removed again
            // after each postback.
            if (sModo == "C")
            {
                Controls.Remove(btnAceptar);
            }
        }      

        /// <summary>
        /// Inicializa el control de usuario
        /// </summary>
        private void EmpleadoUC_Init(object sender, EventArgs e)
        {
            // Runs inside base.OnInit, because InitializeComponent subscribes this handler just
            // before base.OnInit raises Init. Page_Load and every handler below therefore find
            // Motor already built.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Inicializa los componentes antes de la inicializacion base
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // The order matters: the handlers, including the Init handler that creates Motor, must
            // be attached before base.OnInit raises Init.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Asocia los manejadores de eventos de los controles
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCiudadExpedicion.TextChanged += new EventHandler(this.txtCodCiudadExpedicion_TextChanged);
            this.txtCodCiudadNacimiento.TextChanged += new EventHandler(this.txtCodCiudadNacimiento_TextChanged);
            this.txtCodCiudadResidencia.TextChanged += new EventHandler(this.txtCodCiudadResidencia_TextChanged);
            this.txtCodPaisNacionalidad.TextChanged += new EventHandler(this.txtCodPaisNacionalidad_TextChanged);
            this.txtCodProfesion.TextChanged += new EventHandler(this.txtCodProfesion_TextChanged);
            this.ddlSexo.SelectedIndexChanged += new EventHandler(this.ddlSexo_SelectedIndexChanged);
            this.txtCodEtnia.TextChanged += new EventHandler(this.txtCodEtnia_TextChanged);
            this.ddlCodNivelEducacion.SelectedIndexChanged += new EventHandler(this.ddlCodNivelEducacion_SelectedIndexChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.btnLimpiar.Click += new EventHandler(this.btnLimpiar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EmpleadoUC_Init);
            this.btnCorreo.Click += new EventHandler(this.btnCorreo_Click);
            this.ddlTipoDiscapacidad.SelectedIndexChanged += new EventHandler(this.ddlTipoDiscapacidad_SelectedIndexChanged);
            this.ddlCodGeneroEmpleado.SelectedIndexChanged += new EventHandler(this.ddlCodGeneroEmpleado_SelectedIndexChanged);
            this.ddlCodTipoDocumento.SelectedIndexChanged += new EventHandler(this.ddlCodTipoDocumento_SelectedIndexChanged);
        }

        /// <summary>
        /// Manejador que se llama cuando se hace clic del boton Limpiar
        /// </summary>
        private void btnLimpiar_Click(object sender, EventArgs e)
        {
            // Clears the composed address and every part. Setting SelectedIndex to -1 clears each
            // list selection, so the list falls back to its first item when rendered.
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
        /// Manejador que se llama cuando se hace clic del boton Aceptar
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Validates the form, then inserts or updates by sModo inside one try.
            // ApplicationException messages reach the label as they are; any other exception is
            // shown with its full ToString.
            object oCodAccesoGrupo = "";
            string CabezaDeHogar = "N";
            String slCodigoAlterno = string.Empty;
            String slBorrar = string.Empty;

            try
            {
                // The check box becomes the "S"/"N" flag given to Insertar or Actualizar.
                if (chkCabezaHogar.Checked)
                {
                    CabezaDeHogar = "S";
                }
                else
                {
                    CabezaDeHogar = "N"; ;
                }

                // Each address part is turned into DBNull.Value when empty, so the address row
                // gets NULL rather than an empty string. The same pattern repeats for every part
                // down to the complement.
                object oCodTipoViaPrincipal;
                if (ddlTipoViaPrincipal.SelectedItem.Value != "")
                    oCodTipoViaPrincipal = ddlTipoViaPrincipal.SelectedItem.Value;
                else
                    oCodTipoViaPrincipal = DBNull.Value;

                object oDireccion;
                if (txtDireccion.Text != "")
                {
                    if (txtDireccion.Text.Length > 40)
                        oDireccion = txtDireccion.Text.Substring(0, 40);
                    else
                        oDireccion = txtDireccion.Text;
                }
                object oNumViaPrincipal;
                if (txtNumTipoViaPrincipal.Text != "")
                    oNumViaPrincipal = txtNumTipoViaPrincipal.Text;
                else
                    oNumViaPrincipal = DBNull.Value;

                object oCodLetraViaPrincipal;
                if (ddlLiteralViaPrincipal.SelectedItem.Value != "")
                    oCodLetraViaPrincipal = ddlLiteralViaPrincipal.SelectedItem.Value;
                else
                    oCodLetraViaPrincipal = DBNull.Value;

                object oCodPrefijo;
                if (ddlPrefijo.SelectedItem.Value != "")
                    oCodPrefijo = ddlPrefijo.SelectedItem.Value;
                else
                    oCodPrefijo = DBNull.Value;

                object oCodLetraPrefijo;
                if (ddlLiteralPrefijo.SelectedItem.Value != "")
                    oCodLetraPrefijo = ddlLiteralPrefijo.SelectedItem.Value;
                else
                    oCodLetraPrefijo = DBNull.Value;

                object oCodOrientacionViaPrincipal;
                if (ddlOrientacionViaPrincipal.SelectedItem.Value != "")
                    oCodOrientacionViaPrincipal = ddlOrientacionViaPrincipal.SelectedItem.Value;
                else
                    oCodOrientacionViaPrincipal = DBNull.Value;

                object oNumViaSecundaria;
                if (txtNumViaSecundaria.Text != "")
                    oNumViaSecundaria = txtNumViaSecundaria.Text;
                else
                    oNumViaSecundaria = DBNull.Value;

                object oLetraViaSecundaria;
                if (ddlLiteralViaSecundaria.SelectedItem.Value != "")
                    oLetraViaSecundaria = ddlLiteralViaSecundaria.SelectedItem.Value;
                else
                    oLetraViaSecundaria = DBNull.Value;

                object oSufijo;
                if (ddlSufijo.SelectedItem.Value != "")
                    oSufijo = ddlSufijo.SelectedItem.Value;
                else
                    oSufijo = DBNull.Value;

                object oLetraSufijo;
                if (ddlLiteralSufijo.SelectedItem.Value != "")
                    oLetraSufijo = ddlLiteralSufijo.SelectedItem.Value;
                else
                    oLetraSufijo = DBNull.Value;

                object oNumPlaca;
                if (txtNumPlaca.Text != "")
                    oNumPlaca = txtNumPlaca.Text;
                else
                    oNumPlaca = DBNull.Value;

                object oCodOrientacionViaSecundaria;
                if (ddlOrientacionViaSecundaria.SelectedItem.Value != "")
                    oCodOrientacionViaSecundaria = ddlOrientacionViaSecundaria.SelectedItem.Value;
                else
                    oCodOrientacionViaSecundaria = DBNull.Value;

                object oComplemento;
                if (txtComplemento.Text != "")
                    oComplemento = txtComplemento.Text;
                else
                    oComplemento = DBNull.Value;

                // The main email is checked first and is required in every mode, before any
                // database work starts.
                if (String.IsNullOrWhiteSpace(txtEMail.Text))
                    throw new ApplicationException("Falta Ingresar el Correo Principal");

                // The personal email is required only when the first load marked its label with
                // the required class.
                if (lblEmailPersonal.CssClass == "FormaEtiqueta")
                {
                    if (String.IsNullOrWhiteSpace(txtEMailPersonal.Text))
                        throw new ApplicationException("Falta Ingresar el Correo Personal");
                }

                object oCodDireccion = DBNull.Value;
                object oCodNivelEducacion = DBNull.Value;

                // EmpleadoPrc performs the employee insert, update, password validation and mail
                // sending below. It is disposed when the save ends, whether it succeeds or fails.
                using (EmpleadoPrc prcEmp = new EmpleadoPrc(Motor))
                {
                    // Valida que tenga seleccionado el Nivel de Educacion si es obligatorio
                    UtilHGBD oUtilHGBD = new UtilHGBD(this.Motor);
                    // DropDownList.Text returns the selected value. An empty value means no
                    // education level was chosen, which is rejected only when the level is
                    // configured as mandatory.
                    if (oUtilHGBD.EsObligatorio(sCodNivelEducacion) && ddlCodNivelEducacion.Text == "") throw new ApplicationException("Debe Seleccionar un Nivel de Educacion");

                    // An empty access-group list sends "" instead of reading SelectedItem.
                    if (ddlCodAccesoGrupo.Items.Count == 0)
                        oCodAccesoGrupo = "";
                    else
                        oCodAccesoGrupo = ddlCodAccesoGrupo.SelectedItem.Value;

                    // The mobile number is cleaned before validation. For example, "(300) 123
                    // 4567" has its parentheses turned into spaces, is trimmed, and then loses its
                    // spaces, giving "3001234567", which is numeric.
                    if (!txtMovil.Text.Equals(""))
                    {
                        txtMovil.Text = eliminarCaracteres(txtMovil.Text);
                        txtMovil.Text = txtMovil.Text.Replace(" ", string.Empty);
                        if (!Validar.EsNumero(txtMovil.Text))
                        {
                            throw new ApplicationException("El Campo Movil No Es Valido");
                        }
                    }
                    else
                    {
                        if (oUtilHGBD.EsObligatorio("PPMovil"))
                        {
                            throw new ApplicationException("El campo movil no puede estar vacio.");
                        }
                    }
                    // After cleaning, a non-empty mobile must have exactly 10 characters.
                    // "3001234567" passes; "301234567" fails with the length message.
                    if (!txtMovil.Text.Equals("") && !(txtMovil.Text.Length == 10))
                    {
                        throw new ApplicationException("El campo movil debe tener 10 caracteres.");
                    }

                    // The telephone is cleaned the same way as the mobile and must be numeric, but
                    // it has no length rule and may stay empty.
                    if (!txtTelefono.Text.Equals(""))
                    {
                        txtTelefono.Text = eliminarCaracteres(txtTelefono.Text);
                        txtTelefono.Text = txtTelefono.Text.Replace(" ", string.Empty);
                        if (!Validar.EsNumero(txtTelefono.Text))
                        {
                            throw new ApplicationException("El Campo Telefono No Es Valido");
                        }
                    }

                    txtEMail.Text = txtEMail.Text.TrimStart(new char[] { '?', '.', ',', '|', ' ' }).TrimEnd(new char[] { '?', '.', ',', '|', ' ' });
                    // The MailAddress constructor is used only as a format check. It throws
                    // FormatException for text that is not an address, which is turned into
                    // "Correo no valido".
                    try
                    {
                        System.Net.Mail.MailAddress m = new System.Net.Mail.MailAddress(txtEMail.Text);
                    }
                    catch (FormatException)
                    {
                        throw new ApplicationException("Correo no valido");
                    }

                    // The expedition date is required only when configured. When given, it must
                    // pass Validar.EsFecha in either case.
                    if (oUtilHGBD.EsObligatorio(sFechaExpDocumento) && txtFechaExpedicionDocumento.Text.Equals(""))
                        throw new ApplicationException("Debe ingresar fecha  expedición de documento");

                    if (!txtFechaExpedicionDocumento.Text.Equals("") && !Validar.EsFecha(txtFechaExpedicionDocumento.Text))
                    {
                        throw new ApplicationException("La Fecha de Expedicion del documento no es válida");
                    }
                    // An estado civil value of "0" is rejected, as is an empty sexo. An empty
                    // genero is rejected only when genero is configured as mandatory.
                    if (ddlCodEstadoCivil.SelectedItem.Value.Equals("0"))
                        throw new ApplicationException("El campo estado civil no es valido");

                    if (string.Compare(ddlSexo.SelectedValue, "", true) == 0)
                        throw new ApplicationException("Debe seleccionar un sexo válido.");
                    Boolean bGenero = oUtilHGBD.EsObligatorio(sGeneroEmpleado);
                    if (string.Compare(ddlCodGeneroEmpleado.SelectedValue, "", true) == 0 && bGenero)
                        throw new ApplicationException("Debe seleccionar un género válido.");

                    // Optional observation, subtype and dated fields become DBNull.Value when
                    // blank, and keep their text otherwise.
                    object oObservacion = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(txtObservacion.Text))
                        oObservacion = txtObservacion.Text;

                    object oSubTipoDiscapacidad = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(ddlSubTipoDiscapacidad.SelectedValue))
                        oSubTipoDiscapacidad = ddlSubTipoDiscapacidad.SelectedValue;

                    object oFechaCabezaDeFamilia = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(txtFechaCabezaDeFamilia.Text))
                        oFechaCabezaDeFamilia = txtFechaCabezaDeFamilia.Text;

                    object oFechaTipoDiscapacidad = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(txtFechaTipoDiscapacidad.Text))
                        oFechaTipoDiscapacidad = txtFechaTipoDiscapacidad.Text;

                    object oFechaDiscapacidad = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(txtFechaDiscapacidad.Text))
                        oFechaDiscapacidad = txtFechaDiscapacidad.Text;

                    object oFechaGenero = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(txtFechaGenero.Text))
                        oFechaGenero = txtFechaGenero.Text;

                    // The registry checks apply only to inserts with SERVICIO_RNEC enabled.
                    // RNECOBLDOC decides whether an uploaded certificate is mandatory once the
                    // user ticks the check box.
                    bool slRegistraduria = (Motor.LeerConfiguracion2("SERVICIO_RNEC", "N") == "S" && sModo == "I");
                    bool slRegistraduriaBD = (Motor.LeerConfiguracion2("RNECOBLDOC", "N") == "S");
                    if (slRegistraduria)
                    {
                        // With the check box unticked, the registry service is queried by the code
                        // text. Both dates are compared, and the response must pass
                        // ValidacionRespuesta.
                        if (!chkRegistraduria.Checked)
                        {
                            using (RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(this.Motor))
                            {
                                RespuestaRegistraduria_M modeloRegistraduria = prRegistraduriaServicio.ConsultaRegistraduriaIndividual(txtCodEmpleado.Text, false, false);
                                // ValidarFecha returns true when the dates differ. The controls
                                // are shown before throwing, so the user can tick the box and
                                // upload a certificate on the next post.
                                if (!String.IsNullOrWhiteSpace(txtFechaExpedicionDocumento.Text))
                                {
                                    if (ValidarFecha(modeloRegistraduria.FechaExpedicion, txtFechaExpedicionDocumento.Text))
                                    {
                                        MostrarControlesRegistraduria();
                                        throw new ApplicationException("La fecha de expedición del documento no coincide con la registraduría.");
                                    }
                                }
                                if (!String.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    if (ValidarFecha(modeloRegistraduria.FechaNacimiento, txtFechaNacimiento.Text))
                                    {
                                        MostrarControlesRegistraduria();
                                        throw new ApplicationException("La fecha de nacimiento no coincide con la registraduría.");
                                    }
                                }
                                // Any failure in ValidacionRespuesta shows the registry controls
                                // and is rethrown unchanged, reaching whichever catch matches its
                                // type.
                                try
                                {
                                    prRegistraduriaServicio.ValidacionRespuesta(modeloRegistraduria, true);
                                }
                                catch
                                {
                                    MostrarControlesRegistraduria();
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            // With the box ticked, the service is not queried. When RNECOBLDOC is
                            // "S", an empty file input stops the save.
                            if (slRegistraduriaBD)
                            {
                                if (inFileRegistraduria.Value == "")
                                {
                                    MostrarControlesRegistraduria();
                                    throw new ApplicationException("El certificado de registraduría es obligatorio.");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside insert mode, or with the service disabled, the registry controls
                        // are hidden.
                        OcultarControlesRegistraduria();
                    }

                    if (sModo == "I")
                    {
                        // The hidden flag alone is not enough. The session must still hold a
                        // PortabilidadE with an Empleado, otherwise the insert proceeds as a
                        // normal one.
                        bool bEsPortabilidad = this.hdEsPortabilidad.Value.Equals("1");
                        EvbeLio.PP.Modelo.PortabilidadE oInfoPrt = null;

                        if (bEsPortabilidad)
                        {
                            oInfoPrt = Session["PPPortabilidadInfo"] as EvbeLio.PP.Modelo.PortabilidadE;
                            if (oInfoPrt == null || oInfoPrt.Empleado == null)
                                bEsPortabilidad = false;
                        }

                        // The address row is inserted first, so that its new code, oCodDireccion,
                        // can be stored on the employee by Insertar.
                        using (EmpleadoBD EmpleadoBD = new EmpleadoBD(this.Motor))
                        {
                            using (DireccionPrc prDir = new DireccionPrc(this.Motor))
                            {
                                oCodDireccion = prDir.CrearCodigoDireccion();
                                prDir.Insertar(
                                    oCodDireccion,
                                    oCodTipoViaPrincipal,
                                    oNumViaPrincipal,
                                    oCodLetraViaPrincipal,
                                    oCodPrefijo,
                                    oCodLetraPrefijo,
                                    oCodOrientacionViaPrincipal,
                                    oNumViaSecundaria,
                                    oLetraViaSecundaria,
                                    oSufijo,
                                    oLetraSufijo,
                                    oNumPlaca,
                                    oCodOrientacionViaSecundaria,
                                    oComplemento);

                            }
                        }

                        // For portability inserts the CLAVE of the session employee is passed as
                        // it is, when not blank. Otherwise the column receives DBNull.
                        object oClaveEmpEncriptada = DBNull.Value;
                        if (bEsPortabilidad && !String.IsNullOrWhiteSpace(oInfoPrt.Empleado.CLAVE))
                            oClaveEmpEncriptada = oInfoPrt.Empleado.CLAVE;

                        // With configuration 6526 set to "S" and no code typed, the code comes
                        // from the EMPLEADO_TPP sequence. If EmpleadoExiste returns non-empty text
                        // for it, the next sequence value is taken once.
                        if (this.Motor.LeerConfiguracion(6526, "N") == "S")
                        {
                            using (EmpleadoBD prcEmpleado = new EmpleadoBD(Motor))
                            {
                                if (txtCodEmpleado.Text == "")
                                {
                                    slCodigoAlterno = this.Motor.ValorSecuencia("EMPLEADO_TPP").ToString();
                                    txtCodEmpleado.Text = slCodigoAlterno.ToString();
                                    if (prcEmpleado.EmpleadoExiste(decimal.Parse(slCodigoAlterno.ToString())) != string.Empty)
                                    {
                                        slCodigoAlterno = this.Motor.ValorSecuencia("EMPLEADO_TPP").ToString();
                                        txtCodEmpleado.Text = slCodigoAlterno.ToString();                                        
                                    }
                                }
                            }
                            // This message, naming the assigned code, is passed to the redirect
                            // when no LDAP message exists.
                            slBorrar = " El registro se creó correctamente con el codempleado " + txtCodEmpleado.Text + " .";
                        }

                        // Names are upper-cased with invariant culture. The code text is passed
                        // twice, the registration date is DateTime.Now, and the flag before the
                        // disability type is true only for non-portability inserts.
                        prcEmp.Insertar(txtCodEmpleado.Text, txtNombre1.Text.ToUpperInvariant(), txtNombre2.Text.ToUpperInvariant(), txtApellido1.Text.ToUpperInvariant(), txtApellido2.Text.ToUpperInvariant(),
                            txtCodProfesion.Text, txtDireccion.Text, txtTelefono.Text, ddlSexo.SelectedItem.Value, txtLibreta.Text,
                            txtDistrito.Text, ddlCodEstadoCivil.SelectedItem.Value, txtNumDocumento.Text, ddlCodEstadoEmpleado.SelectedItem.Value,
                            txtFechaNacimiento.Text, txtCodCiudadNacimiento.Text, ddlCodTipoDocumento.SelectedItem.Value,
                            txtLibretaClase.Text, txtCodCiudadResidencia.Text, ddlGrupoSanguineo.SelectedItem.Value, txtCodCiudadExpedicion.Text,
                            oCodAccesoGrupo, DBNull.Value,
                            System.DateTime.Now, txtCodPaisNacionalidad.Text, txtEMail.Text, txtEMailPersonal.Text,
                            ddlCodNivelEducacion.SelectedItem.Value, txtCodEtnia.Text, oClaveEmpEncriptada,
                            "S", //Enviar Correo Estado
                            "S",
                            txtCodEmpleado.Text,
                            "1", //En Periodo
                            txtMovil.Text,
                            txtFechaExpedicionDocumento.Text,
                            CabezaDeHogar,
                            oCodDireccion,
                            ddlCodGeneroEmpleado.SelectedItem.Value,
                            oSubTipoDiscapacidad,
                            oObservacion,
                            oFechaCabezaDeFamilia,
                            oFechaTipoDiscapacidad,
                            oFechaDiscapacidad,
                            oFechaGenero,
                            !bEsPortabilidad,
                            ddlTipoDiscapacidad.SelectedValue,"");

                        // The mail for a new employee is sent only for non-portability inserts
                        // whose state is 1 and when configuration 6500 is "N".
                        if (!bEsPortabilidad)
                        {
                            if (decimal.Parse(ddlCodEstadoEmpleado.SelectedValue).Equals(decimal.One))
                            {
                                string activoSSO = Motor.LeerConfiguracion(6500, "N").ToString();
                                if (activoSSO.Equals("N"))
                                {
                                    prcEmp.ProcesarEnvioCorreo(decimal.Parse(txtCodEmpleado.Text), txtEMail.Text, false, "");
                                }
                            }
                        }

                        // Actualiza o inserta Info Adicional de Actividad Economica de Empleado
                        using (InfoAdicionalPrc prcInfoAdicional = new InfoAdicionalPrc(Motor))
                        {
                            // The economic activity is stored as additional info "ACTEC" on every
                            // insert, even when the code box is empty.
                            prcInfoAdicional.ActualizarEInsertar(decimal.Parse(txtCodEmpleado.Text), "ACTEC", txtCodActividad.Text.ToString());
                        }

                        // A group code is resolved to CODGRUPO through its alternate code, then
                        // the employee-group link is inserted or updated.
                        if (!string.IsNullOrWhiteSpace(txtCodGrupo.Text))
                        {
                            decimal codGrupo = 0;
                            using (EvbeLio.TL.Proceso.GrupoPrc prcGrupo = new EvbeLio.TL.Proceso.GrupoPrc(Motor))
                            {
                                EvbeLio.TL.Modelo.Grupo_MAH modelGrupoNew = prcGrupo.Seleccionar(new EvbeLio.TL.Modelo.Grupo_MAH() { CODALTERNO = txtCodGrupo.Text });
                                codGrupo = modelGrupoNew.CODGRUPO;
                            }
                            using (EvbeLio.TL.Proceso.GrupoEmpleadoPrc prcEmpleadoGrupo = new EvbeLio.TL.Proceso.GrupoEmpleadoPrc(Motor))
                            {
                                prcEmpleadoGrupo.InsertarOActualizar(new EvbeLio.TL.Modelo.GrupoEmpleado_MAH()
                                {
                                    CODGRUPO = codGrupo,
                                    CODEMPLEADO = Decimal.Parse(txtCodEmpleado.Text)
                                });
                            }
                        }

                        if (slRegistraduria)
                        {
                            // Runs the upload when registry checks applied to this insert. Upload
                            // errors go to the label rather than being thrown.
                            actualizarOInsertarDocumentoRegistraduria();
                        }

                        // A portability insert marks the execution detail "IT" and shows the
                        // footer panel instead of redirecting.
                        if (bEsPortabilidad)
                        {
                            using (PortabilidadPrc prPrtE = new PortabilidadPrc(this.Motor))
                            {
                                EvbeLio.PP.Modelo.PortabilidadEjecucionDet_MPP oInfoPrtE = prPrtE.Seleccionar(oInfoPrt.CodPortabilidadSolicitud, "EMPLEADO_TPP");
                                oInfoPrtE.ESTADO = "IT";
                                oInfoPrtE.ESTADOMENSAJE = "La información se insertó correctamente.";
                                prPrtE.Actualizar(oInfoPrtE);
                                pnlMensajePie.Visible = true;
                            }
                        }
                        else
                        {
                            // Origen "99" returns to the Nombramientos RedireccionVinculacion
                            // action with the module, code and education level. Otherwise the
                            // generic CRUD redirect shows the LDAP message prefixed with
                            // "Empleado", or the sequence message, or nothing.
                            string sOrigen = Request.QueryString["Origen"] ?? string.Empty;
                            if (sOrigen.Equals("99"))
                            {
                                UrlHelper u = new UrlHelper(this.Page.Request.RequestContext);
                                string url = u.Action("RedireccionVinculacion", "Nombramientos", new
                                {
                                    Modulo = "PP",
                                    CodEmpleado = txtCodEmpleado.Text,
                                    CodNivelEducacion = ddlCodNivelEducacion.SelectedValue
                                });
                                RedireccionDesdeCRUD(url);
                            }
                            else
                                RedireccionDesdeCRUD(null, string.IsNullOrWhiteSpace(prcEmp.sMensajeLdap) ? (String.IsNullOrEmpty(slBorrar) ? null : slBorrar) : "Empleado" + prcEmp.sMensajeLdap);

                        }
                    }
                    else if (sModo == "U")
                    {
                        // An update needs a numeric code. The permission check on that employee
                        // runs before any write.
                        if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                            throw new ApplicationException("El Código del Empleado no es válido");
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        // Moving to state "2" is refused when ExisteUnicaVinculacionActiva reports
                        // an active vinculación for the employee.
                        if (ddlCodEstadoEmpleado.SelectedValue == "2")
                        {
                            using (EvbeLio.CL.BD.UtilCLBD prcUtilCLBD = new EvbeLio.CL.BD.UtilCLBD(Motor))
                            {
                                if (prcUtilCLBD.ExisteUnicaVinculacionActiva(Decimal.Parse(txtCodEmpleado.Text)))
                                    throw new ApplicationException("El empleado tiene vinculaciones activas");
                            }
                        }

                        // When the password panel was opened through btnCorreo, the password is
                        // validated and the email must not be blank.
                        if (this.pnlClaveUsuario.Visible)
                        {
                            prcEmp.ValidarContraseñas(txtClaveUsuario.Text);
                            if (string.IsNullOrWhiteSpace(txtEMail.Text))
                                throw new ApplicationException("Correo Electrónico no válido.");
                        }

                        // The stored row supplies CODDIRECCION, which decides between inserting
                        // and updating the address, and CODESTADOEMPLEADO, which decides whether a
                        // state change sends mail.
                        EmpleadoDs.Empleado_TPPDataTable oTabla;
                        using (EmpleadoBD eEmpleado = new EmpleadoBD(Motor))
                        {
                            eEmpleado.Seleccionar(decimal.Parse(txtCodEmpleado.Text));
                            oTabla = (EmpleadoDs.Empleado_TPPDataTable)eEmpleado.DataSource;
                            using (DireccionPrc prDir = new DireccionPrc(this.Motor))
                            {
                                oCodDireccion = prDir.CrearCodigoDireccion();
                                // An employee without a stored address gets a new address row with
                                // the freshly created code. Otherwise the existing row is updated
                                // under its stored code.
                                if ((oTabla.Rows[0]["CODDIRECCION"].ToString()) == null || (oTabla.Rows[0]["CODDIRECCION"].ToString()) == string.Empty)
                                {
                                    prDir.Insertar(oCodDireccion,
                                        oCodTipoViaPrincipal,
                                        oNumViaPrincipal,
                                        oCodLetraViaPrincipal,
                                        oCodPrefijo,
                                        oCodLetraPrefijo,
                                        oCodOrientacionViaPrincipal,
                                        oNumViaSecundaria,
                                        oLetraViaSecundaria,
                                        oSufijo,
                                        oLetraSufijo,
                                        oNumPlaca,
                                        oCodOrientacionViaSecundaria,
                                        oComplemento);
                                }
                                else
                                {
                                    prDir.Actualizar((oTabla.Rows[0]["CODDIRECCION"].ToString()),
                                        oCodTipoViaPrincipal,
                                        oNumViaPrincipal,
                                        oCodLetraViaPrincipal,
                                        oCodPrefijo,
                                        oCodLetraPrefijo,
                                        oCodOrientacionViaPrincipal,
                                        oNumViaSecundaria,
                                        oLetraViaSecundaria,
                                        oSufijo,
                                        oLetraSufijo,
                                        oNumPlaca,
                                        oCodOrientacionViaSecundaria,
                                        oComplemento);
                                }
                            }
                        }

                        // Actualizar receives the same cleaned and upper-cased values as the
                        // insert, with DBNull in the key position and DateTime.Now as the change
                        // date.
                        prcEmp.Actualizar(txtCodEmpleado.Text, txtNombre1.Text.ToUpperInvariant(), txtNombre2.Text.ToUpperInvariant(), txtApellido1.Text.ToUpperInvariant(), txtApellido2.Text.ToUpperInvariant(),
                            txtCodProfesion.Text, txtDireccion.Text, txtTelefono.Text, ddlSexo.SelectedItem.Value, txtLibreta.Text,
                            txtDistrito.Text, ddlCodEstadoCivil.SelectedItem.Value, txtNumDocumento.Text, ddlCodEstadoEmpleado.SelectedItem.Value,
                            txtFechaNacimiento.Text, txtCodCiudadNacimiento.Text, ddlCodTipoDocumento.SelectedItem.Value,
                            txtLibretaClase.Text, txtCodCiudadResidencia.Text, ddlGrupoSanguineo.SelectedItem.Value, txtCodCiudadExpedicion.Text,
                            oCodAccesoGrupo, System.DateTime.Now, txtCodPaisNacionalidad.Text, txtEMail.Text, txtEMailPersonal.Text,
                            ddlCodNivelEducacion.SelectedItem.Value, txtCodEtnia.Text, DBNull.Value,
                            "S", //Enviar Correo Estado
                            "S",
                            txtMovil.Text,
                            txtFechaExpedicionDocumento.Text,
                            CabezaDeHogar,
                            ddlCodGeneroEmpleado.SelectedItem.Value,
                            oSubTipoDiscapacidad,
                            oObservacion,
                            oFechaCabezaDeFamilia,
                            oFechaTipoDiscapacidad,
                            oFechaDiscapacidad,
                            oFechaGenero,
                            ddlTipoDiscapacidad.SelectedValue);

                        if (this.pnlClaveUsuario.Visible)
                        {
                            // The last argument is true only when the email differs from the
                            // address loaded into hdCorreo.
                            prcEmp.ActualizarCorreo(decimal.Parse(txtCodEmpleado.Text), txtEMail.Text, !txtEMail.Text.Equals(hdCorreo.Value));

                            // With configuration 6500 set to "S", hdValidaEnvioClave becomes
                            // "false", so the mail below is skipped.
                            if (Motor.LeerConfiguracion(6500, "N").ToString().Equals("S"))
                            {
                                hdValidaEnvioClave.Value = "false";
                            }

                            // The mail is sent only for an active employee (state 1) whose email
                            // changed while hdValidaEnvioClave parses as true.
                            if (decimal.Parse(ddlCodEstadoEmpleado.SelectedValue).Equals(decimal.One) && (!txtEMail.Text.Equals(hdCorreo.Value)) && Convert.ToBoolean(hdValidaEnvioClave.Value))
                                prcEmp.ProcesarEnvioCorreo(decimal.Parse(txtCodEmpleado.Text), txtEMail.Text, false, "");//false no se envia el correo la clave
                        }
                        else
                        {
                            // Without the password panel, mail is sent only on a transition into
                            // state 1. For example, stored state 2 and selected state 1 sends it,
                            // while stored 1 and selected 1 does not.
                            if (!((oTabla.Rows[0]["CODESTADOEMPLEADO"].ToString()) == "1") && decimal.Parse(ddlCodEstadoEmpleado.SelectedValue).Equals(decimal.One))
                            {
                                prcEmp.ProcesarEnvioCorreo(decimal.Parse(txtCodEmpleado.Text), txtEMail.Text, false, "");
                            }
                        }

                        // Actualiza o inserta Info Adicional de Actividad Economica del Empleado                             
                        using (InfoAdicionalPrc prcInfoAdicional = new InfoAdicionalPrc(Motor))
                        {
                            // The economic activity is rewritten on every update, as on insert.
                            prcInfoAdicional.ActualizarEInsertar(decimal.Parse(txtCodEmpleado.Text), "ACTEC", txtCodActividad.Text.ToString());
                        }
                        // The group link is rewritten only when the code changed. Clearing the box
                        // leaves codGrupo at 0, which is the value then passed to
                        // InsertarOActualizar.
                        if (string.Compare(txtCodGrupo.Text, hdCodGrupo.Value, true) != 0)
                        {
                            decimal codGrupo = 0;
                            if (!string.IsNullOrWhiteSpace(txtCodGrupo.Text))
                            {
                                using (EvbeLio.TL.Proceso.GrupoPrc prcGrupo = new EvbeLio.TL.Proceso.GrupoPrc(Motor))
                                {
                                    EvbeLio.TL.Modelo.Grupo_MAH modelGrupoNew = prcGrupo.Seleccionar(new EvbeLio.TL.Modelo.Grupo_MAH() { CODALTERNO = txtCodGrupo.Text });
                                    codGrupo = modelGrupoNew.CODGRUPO;
                                }
                            }
                            using (EvbeLio.TL.Proceso.GrupoEmpleadoPrc prcEmpleadoGrupo = new EvbeLio.TL.Proceso.GrupoEmpleadoPrc(Motor))
                            {
                                prcEmpleadoGrupo.InsertarOActualizar(new EvbeLio.TL.Modelo.GrupoEmpleado_MAH()
                                {
                                    CODGRUPO = codGrupo,
                                    CODEMPLEADO = Decimal.Parse(txtCodEmpleado.Text)
                                });
                            }
                        }

                        // Besides the insert-only registry flag, a non-empty document label text
                        // also triggers the upload step, which itself does nothing unless the
                        // check box is ticked.
                        if (slRegistraduria || lblDocumentoRegistraduria.Text != "")
                        {
                            actualizarOInsertarDocumentoRegistraduria();
                        }

                        string sOrigen = Request.QueryString["Origen"] ?? string.Empty;
                        if (sOrigen.Equals("99"))
                        {
                            UrlHelper u = new UrlHelper(this.Page.Request.RequestContext);
                            string url = u.Action("RedireccionVinculacion", "Nombramientos", new
                            {
                                Modulo = "PP",
                                CodEmpleado = txtCodEmpleado.Text,
                                CodNivelEducacion = ddlCodNivelEducacion.SelectedValue
                            });
                            RedireccionDesdeCRUD(url);
                        }
                        else
                            RedireccionDesdeCRUD(null, null);
                    }
                    else
                        this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
            }
            catch (ApplicationException ex)
            {
                // Business messages are shown as they are. Both catch blocks first hand the
                // exception to UtilHG.EventoCatch.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.ToString();
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de ciudad de expedicion
        /// </summary>
        private void txtCodCiudadExpedicion_TextChanged(object sender, EventArgs e)
        {
            // The lookup runs only for a numeric code and returns the city name, or an empty
            // string when no city matches. The description is always cleared before the result is
            // applied.
            string includeImpuestosMunVigCertif = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodCiudadExpedicion.Text != "" && Validar.EsNumero(txtCodCiudadExpedicion.Text))
                    includeImpuestosMunVigCertif = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadExpedicion.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudadExpedicion.Text = "";
            string sMensajeError = "";
            // An empty or non-numeric code gives the "not valid" message. A numeric code with an
            // empty lookup result gives "no existe"; otherwise the name fills the description box.
            if (this.txtCodCiudadExpedicion.Text == "" || !Validar.EsNumero(txtCodCiudadExpedicion.Text)) sMensajeError = "El Código del Lugar de Expedición  no es válido";
            if (sMensajeError == "" && this.txtCodCiudadExpedicion.Text != "")
            {
                if (includeImpuestosMunVigCertif == "")
                    sMensajeError = "El Lugar de Expedición no existe";
                else
                    this.txtCiudadExpedicion.Text = includeImpuestosMunVigCertif;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de ciudad de nacimiento
        /// </summary>
        private void txtCodCiudadNacimiento_TextChanged(object sender, EventArgs e)
        {
            // Same lookup-and-message pattern as the expedition city, applied to the birth city.
            string includeImpuestosMunVigCertif = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodCiudadNacimiento.Text != "" && Validar.EsNumero(txtCodCiudadNacimiento.Text))
                    includeImpuestosMunVigCertif = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudadNacimiento.Text = "";
            string sMensajeError = "";
            if (this.txtCodCiudadNacimiento.Text == "" || !Validar.EsNumero(txtCodCiudadNacimiento.Text)) sMensajeError = "El Código del Lugar de Nacimiento  no es válido";
            if (sMensajeError == "" && this.txtCodCiudadNacimiento.Text != "")
            {
                if (includeImpuestosMunVigCertif == "")
                    sMensajeError = "El Lugar de Nacimiento no existe";
                else
                    this.txtCiudadNacimiento.Text = includeImpuestosMunVigCertif;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de actividad economica
        /// </summary>
        protected void txtCodActividad_TextChanged(object sender, EventArgs e)
        {
            // Unlike the city handlers, an empty code leaves no message. A non-numeric code such
            // as "A12" skips the lookup, so it ends with "La Actividad no existe".
            string vValidaIncludeActividad = "";
            using (EvbeLio.PP.BD.EmpleadoBD prcEmpleado = new EvbeLio.PP.BD.EmpleadoBD(this.Motor))
            {
                if (this.txtCodActividad.Text != "" && Validar.EsNumero(txtCodActividad.Text))
                    vValidaIncludeActividad = prcEmpleado.ValidaActividadEconomica(this.txtCodActividad.Text);
            }
            this.lblMensajes.Text = "";
            this.txtActividad.Text = "";
            string sMensajeErrorActividadEconomica = "";
            if (sMensajeErrorActividadEconomica == "" && this.txtCodActividad.Text != "")
            {
                if (vValidaIncludeActividad == "") sMensajeErrorActividadEconomica = "La Actividad no existe";
                else this.txtActividad.Text = vValidaIncludeActividad;
            }
            this.lblMensajes.Text = sMensajeErrorActividadEconomica;
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el Grupo
        /// </summary>
        protected void txtCodGrupo_TextChanged(object sender, EventArgs e)
        {
            // The description and message are cleared first. An unknown alternate code also
            // empties the code box, so a rejected group code is not posted with the next save.
            txtGrupo.Text = string.Empty;
            lblMensajes.Text = string.Empty;
            if (!string.IsNullOrWhiteSpace(txtCodGrupo.Text))
            {
                using (EvbeLio.TL.Proceso.GrupoPrc prcGrupo = new EvbeLio.TL.Proceso.GrupoPrc(Motor))
                {
                    EvbeLio.TL.Modelo.Grupo_MAH modelGrupo = prcGrupo.Seleccionar(new EvbeLio.TL.Modelo.Grupo_MAH() { CODALTERNO = txtCodGrupo.Text });
                    if (modelGrupo != null)
                        txtGrupo.Text = modelGrupo.GRUPO;
                    else
                    {
                        txtCodGrupo.Text = string.Empty;
                        txtGrupo.Text = string.Empty;
                        lblMensajes.Text = "El Grupo no existe";
                    }
                }
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el tipo de via principal
        /// </summary>
        protected void ddlTipoViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each address-part handler only rebuilds the composed address from all parts, so the
            // order of changes does not matter.
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el numero del tipo de via principal
        /// </summary>
        protected void txtNumTipoViaPrincipal_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia la literal de la via principal
        /// </summary>
        protected void ddlLiteralViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Arma el texto de la direccion a partir de sus componentes
        /// </summary>
        public void LlenarTXTDireccion()
        {
            // The address is rebuilt from scratch using list values, not their display text. For
            // example, type "CL", number "10", secondary "5" and plate "20" give "CL 10 # 5 - 20
            // ", with a trailing space.
            try
            {
                this.txtDireccion.Text = "";
                if (!ddlTipoViaPrincipal.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text = ddlTipoViaPrincipal.SelectedItem.Value + " ";
                if (!txtNumTipoViaPrincipal.Text.Equals(""))
                    this.txtDireccion.Text += txtNumTipoViaPrincipal.Text + " ";
                if (!ddlLiteralViaPrincipal.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlLiteralViaPrincipal.SelectedItem.Value + " ";
                if (!ddlPrefijo.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlPrefijo.SelectedItem.Value + " ";
                if (!ddlLiteralPrefijo.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlLiteralPrefijo.SelectedItem.Value + " ";
                if (!ddlOrientacionViaPrincipal.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlOrientacionViaPrincipal.SelectedItem.Value + " ";
                // The secondary number is prefixed with "# " and the plate with "- ". Empty parts
                // add nothing, not even a space.
                if (!txtNumViaSecundaria.Text.Equals(""))
                    this.txtDireccion.Text += "# " + txtNumViaSecundaria.Text + " ";
                if (!ddlLiteralViaSecundaria.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlLiteralViaSecundaria.SelectedItem.Value + " ";
                if (!ddlSufijo.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlSufijo.SelectedItem.Value + " ";
                if (!ddlLiteralSufijo.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlLiteralSufijo.SelectedItem.Value + " ";
                if (!txtNumPlaca.Text.Equals(""))
                    this.txtDireccion.Text += "- " + txtNumPlaca.Text + " ";
                if (!ddlOrientacionViaSecundaria.SelectedItem.Value.Equals(""))
                    this.txtDireccion.Text += ddlOrientacionViaSecundaria.SelectedItem.Value + " ";
                if (!txtComplemento.Text.Equals(""))
                    this.txtDireccion.Text += txtComplemento.Text + " ";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el prefijo
        /// </summary>
        protected void ddlPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia la literal del prefijo
        /// </summary>
        protected void ddlLiteralPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia la orientacion de la via principal
        /// </summary>
        protected void ddlOrientacionViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el numero de la via secundaria
        /// </summary>
        protected void txtNumViaSecundaria_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia la letra de la via secundaria
        /// </summary>
        protected void ddlLiteralViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el sufijo
        /// </summary>
        protected void ddlSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia la literal del sufijo
        /// </summary>
        protected void ddlLiteralSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el numero de la placa
        /// </summary>
        protected void txtNumPlaca_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de orientacion de la via secundaria
        /// </summary>
        protected void ddlOrientacionViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el complemento de la direccion
        /// </summary>
        protected void txtComplemento_TextChanged(object sender, EventArgs e)
        {
            // Like the other part handlers, it re-runs the full address build.
            LlenarTXTDireccion();
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de ciudad de residencia
        /// </summary>
        private void txtCodCiudadResidencia_TextChanged(object sender, EventArgs e)
        {
            // Same pattern as the other city lookups, for the residence city.
            string includeMunicipio = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodCiudadResidencia.Text != "" && Validar.EsNumero(txtCodCiudadResidencia.Text))
                    includeMunicipio = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudadResidencia.Text = "";
            string sMensajeError = "";
            if (this.txtCodCiudadResidencia.Text == "" || !Validar.EsNumero(txtCodCiudadResidencia.Text)) sMensajeError = "El Código del Lugar de Residencia  no es válido";
            if (sMensajeError == "" && this.txtCodCiudadResidencia.Text != "")
            {
                if (includeMunicipio == "")
                    sMensajeError = "El Lugar de Residencia no existe";
                else
                    this.txtCiudadResidencia.Text = includeMunicipio;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de nacionalidad
        /// </summary>
        private void txtCodPaisNacionalidad_TextChanged(object sender, EventArgs e)
        {
            // Uses ValidaNacionalidad instead of ValidaCiudad, with the same empty and "no existe"
            // rules.
            string includeMunicipio = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodPaisNacionalidad.Text != "" && Validar.EsNumero(txtCodPaisNacionalidad.Text))
                    includeMunicipio = oClasesGeneralesBD.ValidaNacionalidad(decimal.Parse(txtCodPaisNacionalidad.Text));
            }
            this.lblMensajes.Text = "";
            this.txtPaisNacionalidad.Text = "";
            string sMensajeError = "";
            if (this.txtCodPaisNacionalidad.Text == "" || !Validar.EsNumero(txtCodPaisNacionalidad.Text)) sMensajeError = "El Código de la Nacionalidad no es válido";
            if (sMensajeError == "" && this.txtCodPaisNacionalidad.Text != "")
            {
                if (includeMunicipio == "")
                    sMensajeError = "La Nacionalidad no existe";
                else
                    this.txtPaisNacionalidad.Text = includeMunicipio;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de profesion
        /// </summary>
        private void txtCodProfesion_TextChanged(object sender, EventArgs e)
        {
            string includeProf = "";
            UtilHGBD oUtilHGBD = new UtilHGBD(this.Motor);
           
            // When the mandatory check is false and the code is empty, the description is cleared
            // without a message. Otherwise the code follows the same lookup rules as the cities.
            if (!oUtilHGBD.EsObligatorio(includeProf) && this.txtCodProfesion.Text =="")
            {
                this.txtProfesion.Text = "";
            }
            else
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
                {
                    if (this.txtCodProfesion.Text != "" && Validar.EsNumero(txtCodProfesion.Text))
                        includeProf = oClasesGeneralesBD.ValidaProfesion(decimal.Parse(txtCodProfesion.Text));
                }
                this.lblMensajes.Text = "";
                this.txtProfesion.Text = "";
                string sMensajeError = "";
                if (this.txtCodProfesion.Text == "" || !Validar.EsNumero(txtCodProfesion.Text))
                    sMensajeError = "El Código de la Profesión no es válido";
                if (sMensajeError == "" && this.txtCodProfesion.Text != "")
                {
                    if (includeProf == "")
                        sMensajeError = "La Profesión no existe";
                    else
                        this.txtProfesion.Text = includeProf;
                }
                this.lblMensajes.Text = sMensajeError;
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo de etnia
        /// </summary>
        private void txtCodEtnia_TextChanged(object sender, EventArgs e)
        {
            string includeEtnia = "";
            UtilHGBD oUtilHGBD = new UtilHGBD(this.Motor);
            // Etnia may be left empty without a message only when it is not configured as
            // mandatory. A mandatory empty code reports that the code is not valid.
            Boolean bEtnia = oUtilHGBD.EsObligatorio(sCodEtniaEmpleado);
            if (this.txtCodEtnia == null)
                return;

            if (!bEtnia && this.txtCodEtnia.Text == "")
            {
                this.txtEtnia.Text = "";
            }
            else
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
                {
                    if (this.txtCodEtnia.Text != "" && Validar.EsNumero(txtCodEtnia.Text))
                        includeEtnia = oClasesGeneralesBD.ValidaEtnia(decimal.Parse(txtCodEtnia.Text));
                }
                this.lblMensajes.Text = "";
                this.txtEtnia.Text = "";
                string sMensajeError = "";
                if (this.txtCodEtnia.Text == "" || !Validar.EsNumero(txtCodEtnia.Text))
                    sMensajeError = "El Código de la Etnia no es válido";
                if (sMensajeError == "" && this.txtCodEtnia.Text != "")
                {
                    if (includeEtnia == "")
                        sMensajeError = "La Etnia no existe";
                    else
                        this.txtEtnia.Text = includeEtnia;
                }
                this.lblMensajes.Text = sMensajeError;
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se cambia de item en la lista de nivel de estudios
        /// </summary>
        private void ddlCodNivelEducacion_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Manejador que se llama cuando se cambia el item de la lista sexo
        /// </summary>
        private void ddlSexo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "F" marks the other-documents label optional and "M" marks it required. Any other
            // value leaves the class as it was.
            if (ddlSexo.SelectedItem.Value == "F")
                lblOtrosDocumentos.CssClass = "FormaEtiquetaOpcional";
            else if (ddlSexo.SelectedItem.Value == "M")
                lblOtrosDocumentos.CssClass = "FormaEtiqueta";
        }

        /// <summary>
        /// Carga los datos del empleado en la tabla
        /// </summary>
        public void CargarDatos(decimal CodEmpleado)
        {
            // Fills every field from the stored employee. Description boxes are derived by looking
            // up each stored code, so a lookup failure is reported by the catch blocks at the end.
            try
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
                {
                    using (EmpleadoBD oEmpleadoBD = new EmpleadoBD(this.Motor))
                    {
                        oEmpleadoBD.Seleccionar(CodEmpleado);
                        EmpleadoDs.Empleado_TPPDataTable oTabla = (EmpleadoDs.Empleado_TPPDataTable)oEmpleadoBD.DataSource;
                        // Editing needs exactly one row. Zero or several rows show the count and
                        // leave the form empty.
                        if (oTabla.Rows.Count == 1)
                        {
                            EvbeLio.PP.BD.EmpleadoDs.Empleado_TPPRow row = (EvbeLio.PP.BD.EmpleadoDs.Empleado_TPPRow)oTabla.Rows[0];
                            // Only "S" ticks the head-of-household box; any other stored value
                            // unticks it.
                            if (row["CabezaDeHogar"].ToString() != null)
                            {
                                if (row["CabezaDeHogar"].ToString() == "S")
                                {
                                    chkCabezaHogar.Checked = true;
                                }
                                else
                                {
                                    chkCabezaHogar.Checked = false;
                                }
                            }
                            this.txtCodEmpleado.Text = CodEmpleado.ToString();
                            this.txtCodEmpleado.ReadOnly = true;
                            this.txtNombre1.Text = row.Nombre1;
                            if (!row.IsNombre2Null())
                                this.txtNombre2.Text = row.Nombre2;
                            this.txtApellido1.Text = row.Apellido1;
                            if (!row.IsApellido2Null())
                                this.txtApellido2.Text = row.Apellido2;
                            // A stored document type missing from the bound list is added with its
                            // description from TIPODOCUMENTO_TPP, so the selection below can find
                            // it.
                            ListItem oItem = this.ddlCodTipoDocumento.Items.FindByValue(row.CodTipoDocumento.ToString());
                            string sTipoDocumento = "";
                            if (oItem == null)
                            {
                                sTipoDocumento = oClasesGeneralesBD.ObtenerDescripcion("TIPODOCUMENTO_TPP", "CODTIPODOCUMENTO", row.CodTipoDocumento.ToString(), "TIPODOCUMENTO", "");
                                this.ddlCodTipoDocumento.Items.Add(new ListItem(sTipoDocumento, row.CodTipoDocumento.ToString()));
                            }


                            this.ddlCodTipoDocumento.SelectedIndex = this.ddlCodTipoDocumento.Items.IndexOf(this.ddlCodTipoDocumento.Items.FindByValue(row.CodTipoDocumento.ToString()));
                            this.txtNumDocumento.Text = row.NumDocumento;
                            // IndexOf(FindByValue(...)) yields -1 when the value is absent, which
                            // clears the selection instead of throwing.
                            this.ddlCodEstadoEmpleado.SelectedIndex = this.ddlCodEstadoEmpleado.Items.IndexOf(this.ddlCodEstadoEmpleado.Items.FindByValue(row.CodEstadoEmpleado.ToString()));
                            if (!row.IsCodGeneroEmpleadoNull())
                                this.ddlCodGeneroEmpleado.SelectedIndex = this.ddlCodGeneroEmpleado.Items.IndexOf(this.ddlCodGeneroEmpleado.Items.FindByValue(row.CodGeneroEmpleado.ToString()));
                            this.txtCodCiudadExpedicion.Text = row.CodCiudadExpedicion.ToString();
                            // The city, country, profession and etnia codes are parsed back from
                            // the boxes just filled. Their names come from the same lookups the
                            // TextChanged handlers use.
                            this.txtCiudadExpedicion.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadExpedicion.Text));
                            this.txtCodCiudadNacimiento.Text = row.CodCiudadNacimiento.ToString();
                            this.txtCiudadNacimiento.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));
                            this.txtFechaNacimiento.Text = row.FechaNacimiento.ToShortDateString();
                            if (!row.IsTelefonoNull())
                                this.txtTelefono.Text = row.Telefono;
                            // The stored address text is passed through eliminarCaracteres before
                            // display, so symbols such as '#' appear as spaces.
                            this.txtDireccion.Text = eliminarCaracteres(row.Direccion);
                            this.txtCodCiudadResidencia.Text = row.CodCiudadResidencia.ToString();
                            this.txtCiudadResidencia.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
                            this.txtCodPaisNacionalidad.Text = row.CodPaisNacionalidad.ToString();
                            this.txtPaisNacionalidad.Text = oClasesGeneralesBD.ValidaNacionalidad(decimal.Parse(txtCodPaisNacionalidad.Text));
                            this.txtCodProfesion.Text = row.CodProfesion.ToString();
                            this.txtProfesion.Text = oClasesGeneralesBD.ValidaProfesion(decimal.Parse(txtCodProfesion.Text));
                            this.ddlSexo.SelectedIndex = this.ddlSexo.Items.IndexOf(this.ddlSexo.Items.FindByValue(row.Sexo));
                            this.ddlCodEstadoCivil.SelectedIndex = this.ddlCodEstadoCivil.Items.IndexOf(this.ddlCodEstadoCivil.Items.FindByValue(row.CodEstadoCivil.ToString()));
                            // An "ND" blood group is added as an item when the stored value
                            // contains "ND", so the selection can match it.
                            if (row.GrupoSanguineo.Contains("ND")) this.ddlGrupoSanguineo.Items.Add(new ListItem("ND", "ND"));

                            this.ddlGrupoSanguineo.SelectedIndex = this.ddlGrupoSanguineo.Items.IndexOf(this.ddlGrupoSanguineo.Items.FindByValue(row.GrupoSanguineo));
                            this.txtCodEtnia.Text = row.CodEtnia.ToString();
                            this.txtEtnia.Text = oClasesGeneralesBD.ValidaEtnia(decimal.Parse(txtCodEtnia.Text));
                            if (!row.IsCodAccesoGrupoNull())
                                this.ddlCodAccesoGrupo.SelectedIndex = this.ddlCodAccesoGrupo.Items.IndexOf(this.ddlCodAccesoGrupo.Items.FindByValue(row.CodAccesoGrupo.ToString()));
                            if (!row.IsCodNivelEducacionNull())
                                this.ddlCodNivelEducacion.SelectedIndex = this.ddlCodNivelEducacion.Items.IndexOf(this.ddlCodNivelEducacion.Items.FindByValue(row.CodNivelEducacion.ToString()));
                            // The emails are copied into hidden fields as well. The update branch
                            // compares txtEMail with hdCorreo to detect a change of address.
                            if (!row.IsEMailNull())
                            {
                                this.txtEMail.Text = row.EMail;
                                this.hdCorreo.Value = row.EMail;
                            }
                            if (!row.IsEMailPersonalNull())
                            {
                                this.txtEMailPersonal.Text = row.EMailPersonal;
                                this.hdCorreoPersonal.Value = row.EMailPersonal;
                            }
                            if (!row.IsClaveNull())
                            {
                                hdClave.Value = row.Clave;
                            }
                            this.hdEstado.Value = row.CodEstadoEmpleado.ToString();
                            if (!row.IsLibretaNull())
                                this.txtLibreta.Text = row.Libreta;
                            if (!row.IsLibretaClaseNull())
                                this.txtLibretaClase.Text = row.LibretaClase;
                            if (!row.IsDistritoNull())
                                this.txtDistrito.Text = row.Distrito;
                            if (!row.IsMovilNull())
                                this.txtMovil.Text = row.Movil.ToString();

                            if (!row.IsFechaExpDocumentoNull())
                                this.txtFechaExpedicionDocumento.Text = row.FechaExpDocumento.ToShortDateString();

                            if (!row.IscodtipoDiscapacidadNull()) this.ddlTipoDiscapacidad.SelectedIndex = this.ddlTipoDiscapacidad.Items.IndexOf(this.ddlTipoDiscapacidad.Items.FindByValue(row.codtipoDiscapacidad.ToString()));
                            if (!row.IsObservacionNull())
                                this.txtObservacion.Text = row.Observacion.ToString();
                            if (!row.IscodSubtipoDiscapacidadNull())
                            {
                                this.ddlSubTipoDiscapacidad.SelectedIndex = this.ddlSubTipoDiscapacidad.Items.IndexOf(this.ddlSubTipoDiscapacidad.Items.FindByValue(row.codSubtipoDiscapacidad.ToString()));
                            }
                            if (!row.IsFechaCabezaDeFamiliaNull())
                                this.txtFechaCabezaDeFamilia.Text = row.FechaCabezaDeFamilia.ToShortDateString();
                            if (!row.IsFechaDiscapacidadNull())
                                this.txtFechaDiscapacidad.Text = row.FechaDiscapacidad.ToShortDateString();
                            if (!row.IsFechaTipoDiscapacidadNull())
                                this.txtFechaTipoDiscapacidad.Text = row.FechaTipoDiscapacidad.ToShortDateString();
                            if (!row.IsFechaGeneroNull())
                                this.txtFechaGenero.Text = row.FechaGenero.ToShortDateString();

                            this.txtFechaRegistro.Text = row.FechaInsercion.ToShortDateString();

                            // Only the first ACTEC row is used for the activity code, and its name
                            // is resolved through ValidaActividadEconomica.
                            using (InfoAdicionalPrc prcInfoAdicional = new InfoAdicionalPrc(Motor))
                            {
                                EvbeLio.PP.BD.InfoAdicionalDs.InfoAdicional_TPPDataTable oInfo = prcInfoAdicional.ActividadEconomica(CodEmpleado);
                                if (oInfo.Count > 0)
                                {
                                    txtCodActividad.Text = oInfo.Rows[0]["valor"].ToString();
                                    txtActividad.Text = oEmpleadoBD.ValidaActividadEconomica(oInfo.Rows[0]["valor"].ToString());
                                }
                            }

                            using (EVROLIN.HG.BD.DireccionBD prDireccion = new EVROLIN.HG.BD.DireccionBD(this.Motor))
                            {
                                // The structured parts are loaded only when the employee has an
                                // address code. Assigning SelectedValue throws when a stored value
                                // is not in its list, which lands in the generic catch.
                                if (!String.IsNullOrEmpty(oTabla.Rows[0]["CODDIRECCION"].ToString()))
                                {
                                    DataTable oInfo = prDireccion.CargarDatosDireccion(int.Parse(oTabla.Rows[0]["CODDIRECCION"].ToString()));
                                    ddlTipoViaPrincipal.SelectedValue = oInfo.Rows[0]["CODTIPOVIAPRINCIPAL"].ToString();
                                    txtNumTipoViaPrincipal.Text = oInfo.Rows[0]["NUMVIAPRINCIPAL"].ToString();
                                    ddlLiteralViaPrincipal.SelectedValue = oInfo.Rows[0]["CODLETRAVIAPRINCIPAL"].ToString();
                                    ddlPrefijo.SelectedValue = oInfo.Rows[0]["CODPREFIJO"].ToString();
                                    ddlLiteralPrefijo.SelectedValue = oInfo.Rows[0]["CODLETRAPREFIJO"].ToString();
                                    ddlOrientacionViaPrincipal.SelectedValue = oInfo.Rows[0]["CODORIENTACIONVIAPRINCIPAL"].ToString();
                                    txtNumViaSecundaria.Text = oInfo.Rows[0]["NUMVIASECUNDARIA"].ToString();
                                    ddlLiteralViaSecundaria.SelectedValue = oInfo.Rows[0]["CODLETRAVIASECUNDARIA"].ToString();
                                    ddlSufijo.SelectedValue = oInfo.Rows[0]["CODSUFIJO"].ToString();
                                    ddlLiteralSufijo.SelectedValue = oInfo.Rows[0]["CODLETRASUFIJO"].ToString();
                                    txtNumPlaca.Text = oInfo.Rows[0]["NUMPLACA"].ToString();
                                    ddlOrientacionViaSecundaria.SelectedValue = oInfo.Rows[0]["CODORIENTACIONVIASECUNDARIA"].ToString();
                                    txtComplemento.Text = oInfo.Rows[0]["COMPLEMENTO"].ToString();
                                }

                            }


                            // Only the active group link is loaded. Its alternate code goes to
                            // both hdCodGrupo and txtCodGrupo, so an unchanged box means no group
                            // update on save.
                            using (EvbeLio.TL.Proceso.GrupoEmpleadoPrc prcEmpleadoGrupo = new EvbeLio.TL.Proceso.GrupoEmpleadoPrc(Motor))
                            {
                                EvbeLio.TL.Modelo.GrupoEmpleado_MAH modelGrupo = prcEmpleadoGrupo.SeleccionarActivoPorEmpleado(new EvbeLio.TL.Modelo.GrupoEmpleado_MAH() { CODEMPLEADO = CodEmpleado });
                                if (modelGrupo != null)
                                {
                                    using (EvbeLio.TL.Proceso.GrupoPrc prcGrupo = new EvbeLio.TL.Proceso.GrupoPrc(Motor))
                                    {
                                        EvbeLio.TL.Modelo.Grupo_MAH modelGrupoTabla = prcGrupo.Seleccionar(new EvbeLio.TL.Modelo.Grupo_MAH() { CODGRUPO = modelGrupo.CODGRUPO });
                                        if (modelGrupoTabla != null)
                                        {
                                            hdCodGrupo.Value = modelGrupoTabla.CODALTERNO;
                                            txtCodGrupo.Text = modelGrupoTabla.CODALTERNO;
                                            txtGrupo.Text = modelGrupoTabla.GRUPO;
                                        }
                                    }
                                }
                            }
                        }
                        else this.lblMensajes.Text = "No se puede editar. Registros leidos=" + oTabla.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
            catch (Exception x)
            {
                // A message starting with "_get" is not shown. Any other unexpected failure is
                // replaced by a generic missing-basic-data message.
                if (!x.Message.IndexOf("_get").Equals(0))
                    this.lblMensajes.Text = "Falta informacion de datos basicos.";
            }
        }

        /// <summary>
        /// Carga los datos del empleado en la tabla
        /// </summary>
        public void CargarDatos(FendaNo.Modelo.PP.TO.Empleado_MPP_TO Modelo, EvbeLio.FM.Modelo.Direccion_MTH ModeloDireccion)
        {
            try
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD oClasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
                {
                    using (EmpleadoBD oEmpleadoBD = new EmpleadoBD(this.Motor))
                    {
                        // Fills the form from the portability model in the session. Text fields
                        // take model values directly, and the nullable expedition date becomes an
                        // empty box when it has no value.
                        this.txtCodEmpleado.Text = Modelo.CODEMPLEADO.ToString();
                        this.txtCodEmpleado.ReadOnly = true;
                        this.txtNombre1.Text = Modelo.NOMBRE1;
                        this.txtNombre2.Text = Modelo.NOMBRE2;
                        this.txtApellido1.Text = Modelo.APELLIDO1;
                        this.txtApellido2.Text = Modelo.APELLIDO2;
                        this.ddlCodTipoDocumento.SelectedIndex = this.ddlCodTipoDocumento.Items.IndexOf(this.ddlCodTipoDocumento.Items.FindByValue(Modelo.CODTIPODOCUMENTO.ToString()));
                        this.txtNumDocumento.Text = Modelo.NUMDOCUMENTO;
                        this.ddlCodEstadoEmpleado.SelectedIndex = this.ddlCodEstadoEmpleado.Items.IndexOf(this.ddlCodEstadoEmpleado.Items.FindByValue(Modelo.CODESTADOEMPLEADO.ToString()));
                        this.ddlCodGeneroEmpleado.SelectedIndex = this.ddlCodGeneroEmpleado.Items.IndexOf(this.ddlCodGeneroEmpleado.Items.FindByValue(Modelo.CODGENEROEMPLEADO.ToString()));
                        this.txtCodCiudadExpedicion.Text = Modelo.CODCIUDADEXPEDICION.ToString();
                        this.txtCiudadExpedicion.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadExpedicion.Text));
                        this.txtCodCiudadNacimiento.Text = Modelo.CODCIUDADNACIMIENTO.ToString();
                        this.txtCiudadNacimiento.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));
                        this.txtFechaNacimiento.Text = Modelo.FECHANACIMIENTO.ToShortDateString();
                        this.txtTelefono.Text = Modelo.TELEFONO;
                        this.txtDireccion.Text = eliminarCaracteres(Modelo.DIRECCION);
                        this.txtCodCiudadResidencia.Text = Modelo.CODCIUDADRESIDENCIA.ToString();
                        this.txtCiudadResidencia.Text = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
                        this.txtCodPaisNacionalidad.Text = Modelo.CODPAISNACIONALIDAD.ToString();
                        this.txtPaisNacionalidad.Text = oClasesGeneralesBD.ValidaNacionalidad(decimal.Parse(txtCodPaisNacionalidad.Text));
                        this.txtCodProfesion.Text = Modelo.CODPROFESION.ToString();
                        this.txtProfesion.Text = oClasesGeneralesBD.ValidaProfesion(decimal.Parse(txtCodProfesion.Text));
                        this.ddlSexo.SelectedIndex = this.ddlSexo.Items.IndexOf(this.ddlSexo.Items.FindByValue(Modelo.SEXO));
                        this.ddlCodEstadoCivil.SelectedIndex = this.ddlCodEstadoCivil.Items.IndexOf(this.ddlCodEstadoCivil.Items.FindByValue(Modelo.CODESTADOCIVIL.ToString()));
                        this.ddlGrupoSanguineo.SelectedIndex = this.ddlGrupoSanguineo.Items.IndexOf(this.ddlGrupoSanguineo.Items.FindByValue(Modelo.GRUPOSANGUINEO));
                        this.txtCodEtnia.Text = Modelo.CODETNIA.ToString();
                        this.txtEtnia.Text = oClasesGeneralesBD.ValidaEtnia(decimal.Parse(txtCodEtnia.Text));
                        this.ddlCodAccesoGrupo.SelectedIndex = this.ddlCodAccesoGrupo.Items.IndexOf(this.ddlCodAccesoGrupo.Items.FindByValue(Modelo.CODACCESOGRUPO.ToString()));
                        this.ddlCodNivelEducacion.SelectedIndex = this.ddlCodNivelEducacion.Items.IndexOf(this.ddlCodNivelEducacion.Items.FindByValue(Modelo.CODNIVELEDUCACION.ToString()));
                        this.txtEMail.Text = Modelo.EMAIL;
                        this.txtLibreta.Text = Modelo.LIBRETA;
                        this.txtLibretaClase.Text = Modelo.LIBRETACLASE;
                        this.txtDistrito.Text = Modelo.DISTRITO;
                        this.txtMovil.Text = Modelo.MOVIL;
                        this.txtFechaExpedicionDocumento.Text = Modelo.FECHAEXPDOCUMENTO.HasValue ? Modelo.FECHAEXPDOCUMENTO.Value.ToShortDateString() : String.Empty;

                        // Address parts are set only when the model has an address code and an
                        // address model was given. Numeric parts are converted with ToString.
                        if (Modelo.CODDIRECCION.HasValue && ModeloDireccion != null)
                        {
                            ddlTipoViaPrincipal.SelectedValue = ModeloDireccion.CODTIPOVIAPRINCIPAL;
                            txtNumTipoViaPrincipal.Text = ModeloDireccion.NUMVIAPRINCIPAL.ToString();
                            ddlLiteralViaPrincipal.SelectedValue = ModeloDireccion.CODLETRAVIAPRINCIPAL;
                            ddlPrefijo.SelectedValue = ModeloDireccion.CODPREFIJO;
                            ddlLiteralPrefijo.SelectedValue = ModeloDireccion.CODLETRAPREFIJO;
                            ddlOrientacionViaPrincipal.SelectedValue = ModeloDireccion.CODORIENTACIONVIAPRINCIPAL;
                            txtNumViaSecundaria.Text = ModeloDireccion.NUMVIASECUNDARIA.ToString();
                            ddlLiteralViaSecundaria.SelectedValue = ModeloDireccion.CODLETRAVIASECUNDARIA;
                            ddlSufijo.SelectedValue = ModeloDireccion.CODSUFIJO;
                            ddlLiteralSufijo.SelectedValue = ModeloDireccion.CODLETRASUFIJO;
                            txtNumPlaca.Text = ModeloDireccion.NUMPLACA.ToString();
                            ddlOrientacionViaSecundaria.SelectedValue = ModeloDireccion.CODORIENTACIONVIASECUNDARIA;
                            txtComplemento.Text = ModeloDireccion.COMPLEMENTO;
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
            catch (Exception x)
            {
                // Same failure handling as the stored-record overload.
                if (!x.Message.IndexOf("_get").Equals(0))
                    this.lblMensajes.Text = "Falta informacion de datos basicos.";
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambia el codigo del empleado
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Configuration 1140 defaults to "0". Only "S" copies the typed code into the
                // document number box.
                String permiteNumDocIgualAlCodEmp = Motor.LeerConfiguracion(1140, "0").ToString();
                Boolean slRegistraduria = (Motor.LeerConfiguracion2("SERVICIO_RNEC", "N") == "S");
                string mensajeError = Motor.LeerMensaje("RNECSELTD", "Configurar mensaje con el código: RNECSELTD");
                String sMensajeError = "";

                if (permiteNumDocIgualAlCodEmp == "S")
                {
                    txtNumDocumento.Text = txtCodEmpleado.Text;
                }

                // With the registry service on, the name boxes are cleared first, so names from an
                // earlier lookup never remain beside a new code.
                if (slRegistraduria)
                {
                    txtNombre1.Text = "";
                    txtNombre2.Text = "";
                    txtApellido1.Text = "";
                    txtApellido2.Text = "";
                    if (ddlCodTipoDocumento.SelectedValue == "")
                    {
                        sMensajeError = mensajeError;
                    }
                    // Only document type "1" with a non-empty number is queried. A blank type
                    // shows the configured RNECSELTD message instead.
                    if (ddlCodTipoDocumento.SelectedValue == "1" && txtNumDocumento.Text != "")
                    {
                        if (txtNumDocumento.Text == "" || !Validar.EsNumero(txtNumDocumento.Text)) sMensajeError = "El numero de documento no es válido";
                        using (EVROLIN.HG.Proceso.RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(Motor))
                        {
                            try
                            {
                                // The service returns the literal text "null" for missing names,
                                // which is turned into an empty box.
                                RespuestaRegistraduria_M datosRegistraduria = prRegistraduriaServicio.ConsultaRegistraduriaIndividual(txtNumDocumento.Text, true, false);
                                txtNombre1.Text = datosRegistraduria.PrimerNombre != "null" ? datosRegistraduria.PrimerNombre : "";
                                txtNombre2.Text = datosRegistraduria.SegundoNombre != "null" ? datosRegistraduria.SegundoNombre : "";
                                txtApellido1.Text = datosRegistraduria.PrimerApellido != "null" ? datosRegistraduria.PrimerApellido : "";
                                txtApellido2.Text = datosRegistraduria.SegundoApellido != "null" ? datosRegistraduria.SegundoApellido : "";
                                // The particle is appended with a space. For example, surname
                                // "GOMEZ" with particle "DE" gives "GOMEZ DE", and an empty
                                // particle leaves "GOMEZ ".
                                txtApellido2.Text += " " + datosRegistraduria.Particula;
                            }
                            catch (ApplicationException ex)
                            {
                                // Service ApplicationExceptions become the label message. Any
                                // other exception reaches the outer catch, which shows its full
                                // text.
                                sMensajeError = ex.Message;
                            }
                        }
                    }
                }
                this.lblMensajes.Text = sMensajeError;
            }
            catch (Exception x)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(x);
                this.lblMensajes.Text = x.ToString();
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el cambio del tipo de documento
        /// </summary>
        protected void ddlCodTipoDocumento_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the code handler, but uses txtCodEmpleado as the number queried and sets
                // the registry controls from the outcome.
                String permiteNumDocIgualAlCodEmp = Motor.LeerConfiguracion(1140, "0").ToString();
                Boolean slRegistraduria = (Motor.LeerConfiguracion2("SERVICIO_RNEC", "N") == "S");
                string mensajeError = Motor.LeerMensaje("RNECSELTD", "Configurar mensaje con el código: RNECSELTD");
                String sMensajeError = "";

                if (permiteNumDocIgualAlCodEmp == "S")
                {
                    txtNumDocumento.Text = txtCodEmpleado.Text;
                }

                if (txtCodEmpleado.Text == "")
                {
                    // An empty code shows the RNECSELTD message only when the registry service is
                    // enabled.
                    sMensajeError = slRegistraduria ? mensajeError : "";
                }

                if (slRegistraduria)
                {
                    txtNombre1.Text = "";
                    txtNombre2.Text = "";
                    txtApellido1.Text = "";
                    txtApellido2.Text = "";
                    if (ddlCodTipoDocumento.SelectedValue == "1" && txtCodEmpleado.Text != "")
                    {
                        if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajeError = "El numero de documento no es válido";
                        using (EVROLIN.HG.Proceso.RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(Motor))
                        {
                            try
                            {
                                // Passes false as the second argument, unlike the code handler,
                                // and then runs ValidacionRespuesta. Success hides the registry
                                // controls; an ApplicationException shows them with its message.
                                RespuestaRegistraduria_M datosRegistraduria = prRegistraduriaServicio.ConsultaRegistraduriaIndividual(txtCodEmpleado.Text, false, false);
                                txtNombre1.Text = datosRegistraduria.PrimerNombre != "null" ? datosRegistraduria.PrimerNombre : "";
                                txtNombre2.Text = datosRegistraduria.SegundoNombre != "null" ? datosRegistraduria.SegundoNombre : "";
                                txtApellido1.Text = datosRegistraduria.PrimerApellido != "null" ? datosRegistraduria.PrimerApellido : "";
                                txtApellido2.Text = datosRegistraduria.SegundoApellido != "null" ? datosRegistraduria.SegundoApellido : "";
                                txtApellido2.Text += " " + datosRegistraduria.Particula;
                                prRegistraduriaServicio.ValidacionRespuesta(datosRegistraduria, true);
                                OcultarControlesRegistraduria();
                            }
                            catch (ApplicationException ex)
                            {
                                sMensajeError = ex.Message;
                                MostrarControlesRegistraduria();
                            }
                        }
                    }
                }
                this.lblMensajes.Text = sMensajeError;
            }
            catch (Exception x)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(x);
                this.lblMensajes.Text = x.ToString();
            }
        }

        /// <summary>
        /// Metodo para eliminar caracteres de un texto
        /// </summary>
        private string eliminarCaracteres(string texto)
        {
            // Each listed symbol is replaced by a space and whitespace is trimmed from both ends.
            // For example, "(601)" becomes "601"; '-' is not in the set, so "555-1234" is
            // unchanged.
            return Regex.Replace(texto, "[%,;_¬\\*%#()./º?¿$\\+!ç^{}|~&'°=¡:<>\"\\]\\[]"," ", RegexOptions.IgnoreCase).TrimEnd(new char[0]).TrimStart(new char[0]);
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el clic en el boton Correo
        /// </summary>
        public void btnCorreo_Click(object sender, EventArgs e)
        {
                // Only in update mode does this open the password panel and unlock the email. That
                // makes btnAceptar validate the password and handle the email change.
                if (sModo == "U")
                {
                    this.pnlClaveUsuario.Visible = true;
                    this.txtEMail.ReadOnly = false;
                }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace el clic en el boton Eliminar
        /// </summary>
        /// <param name="ParametrosReservados">Parámetros del sistema。</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deletion uses the code kept in hdCodEmpleado, not the text box. The CRUD redirect
            // afterwards receives "S" and "D".
            lblMensajes.Text = "";
            try
            {
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && Validar.EsNumero(hdCodEmpleado.Value))
                {
                    using (EmpleadoPrc prcEmpleado = new EmpleadoPrc(this.Motor))
                    {
                        prcEmpleado.Borrar(Decimal.Parse(hdCodEmpleado.Value));
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
                else
                    this.lblMensajes.Text = "CodEmpleado no valido";
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                // An exception with a non-empty Source is shown as a related-records message. Only
                // exceptions with an empty Source show their own text.
                if (!ex.Source.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    this.lblMensajes.Text = "Existen registros relacionados";
                }
                else this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se hace clic en el checkbox CabezaHogar
        /// </summary>
        protected void chkCabezaHogar_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                string CabezaDeHogar = "N";
                if (chkCabezaHogar.Checked)
                {
                    CabezaDeHogar = "S";
                    // Ticking the box stamps today's date as the head-of-household date. Unticking
                    // writes DBNull.Value.ToString(), which is an empty string, so btnAceptar then
                    // sends DBNull for that date.
                    txtFechaCabezaDeFamilia.Text = System.DateTime.Now.ToShortDateString();
                }
                else
                {
                    CabezaDeHogar = "N";
                    txtFechaCabezaDeFamilia.Text = System.DBNull.Value.ToString();
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "EmpleadoUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "EmpleadoUC");
            }
        }

        /// <summary>
        /// Manejador que se llama cuando se cambia de item en ddlTipoDiscapacidad
        /// </summary>
        protected void ddlTipoDiscapacidad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a type stamps today's date and reloads the subtypes for that type only.
            txtFechaTipoDiscapacidad.Text = System.DateTime.Now.ToShortDateString();
            ddlSubTipoDiscapacidad.Enabled = true;
            SubTipoDiscapacidadLsSel oSubTipoDiscapacidadLsSel = new SubTipoDiscapacidadLsSel(Motor, false, false, true, "");
            decimal dCodTipoDiscapacidad;
            // The selected value is parsed as an invariant decimal before being placed in the
            // condition text. A non-numeric value, such as an empty choice, yields "1 = 0", so the
            // query returns no rows.
            if (decimal.TryParse(ddlTipoDiscapacidad.SelectedValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dCodTipoDiscapacidad))
                oSubTipoDiscapacidadLsSel.Condicion = "CODTIPODISCAPACIDAD = " + dCodTipoDiscapacidad.ToString(CultureInfo.InvariantCulture);
            else
                oSubTipoDiscapacidadLsSel.Condicion = "1 = 0";
            oSubTipoDiscapacidadLsSel.CargarDatos();
            this.ddlSubTipoDiscapacidad.DataSource = oSubTipoDiscapacidadLsSel.DataSource;
            this.ddlSubTipoDiscapacidad.DataTextField = oSubTipoDiscapacidadLsSel.DataTextField;
            this.ddlSubTipoDiscapacidad.DataValueField = oSubTipoDiscapacidadLsSel.DataValueField;
            this.ddlSubTipoDiscapacidad.DataBind();
        }

        /// <summary>
        /// Manejador que se llama cuando se cambia de item en ddlGenero
        /// </summary>
        protected void ddlCodGeneroEmpleado_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the genero stamps today's date in the genero date box, which btnAceptar
            // saves when it is not blank.
            txtFechaGenero.Text = System.DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Configuracion de los botones
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        // /metodo javascipt para ocultar seccion de tabla por id
        /// </summary>
        private void OcultarSeccion(string elementoId)
        {
            // The script hides the element by id once the DOM has loaded. An id that is not on the
            // page makes getElementById return null in the browser.
            string script = $@"
            <script>
                document.addEventListener('DOMContentLoaded', function() {{
                    document.getElementById('{elementoId}').style.display = 'none';
                }});
            </script>";
            // The registration key includes the element id. ClientScriptManager ignores a second
            // registration with the same type and key, so each section is emitted once per
            // response.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "HideSectionScript_" + elementoId, script);
        }

        /// <summary>
        // /metodo para descargar archivo de la registraduria 
        /// </summary>
        protected void btnDescargar_Click(object sender, EventArgs e)
        {
            using (EVROLIN.HG.Proceso.RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(Motor))
            {
                // Nothing is written when the code is empty or no stored document exists. The
                // current page then simply re-renders.
                if (String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                    return;

                EvbeLio.PP.Modelo.DocumentoRegistraduria_MH modeloDocumento = prRegistraduriaServicio.BuscarDocumentoRegistraduriaParaDescargar(decimal.Parse(txtCodEmpleado.Text));
                if (modeloDocumento == null)
                    return;


                // The stored bytes replace the page output as an attachment named after the stored
                // file name. Response.End ends the response once they are written.
                Response.Clear();
                Response.ContentType = ObtenerTipoContenidoPorExtension(modeloDocumento.FORMATO);
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + modeloDocumento.ARCHIVONOMBRE);
                Response.BinaryWrite(modeloDocumento.ARCHIVODATO);
                Response.End();
                string script = "window.open('', '_blank');";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "OpenWindowScript", script, true);
            }
        }

        /// <summary>
        // /metodo para Obtener el tipo de contenido según su extensión
        /// </summary>
        private string ObtenerTipoContenidoPorExtension(string extension)
        {
            // Matching is case-insensitive because the value is lowercased first, so ".PDF" maps
            // to "application/pdf". Unlisted extensions fall back to "application/octet-stream".
            switch (extension.ToLower())
            {
                case ".pdf":
                    return "application/pdf";
                case ".doc":
                case ".docx":
                    return "application/msword";
                case ".xls":
                case ".xlsx":
                    return "application/vnd.ms-excel";
                case ".txt":
                    return "text/plain";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        // /metodo para validar las fechas
        /// </summary>
        private bool ValidarFecha(string fechaRegistraduria, string fechaTextBox)
        {
            // Returns true on a mismatch. A blank registry date returns false, so the caller
            // treats the check as passed; otherwise the registry date is reformatted and both
            // dates are parsed before comparing.
            return !String.IsNullOrWhiteSpace(fechaRegistraduria)
                   && Fecha.ParseFecha(fechaTextBox) != Fecha.ParseFecha(Fecha.TransformarFormatoFecha(fechaRegistraduria));
        }

        /// <summary>
        // /metodo para mostrar imagen de la registraduria 
        /// </summary>
        private void MostrarControlesRegistraduria()
        {
            // The check-box caption is the CHECK_RNEC message in red, with a default telling the
            // administrator to configure it. Focus is moved to the box so the user sees why the
            // save stopped.
            string mensajeError = Motor.LeerMensaje("CHECK_RNEC", "Configurar mensaje con el código: CHECK_RNEC");

            // Mostrar los controles relacionados con la registraduría
            chkRegistraduria.Text = "<span style='color: red;'>" + mensajeError + "</span>";
            chkRegistraduria.Visible = true;
            chkRegistraduria.Focus();
            inFileRegistraduria.Visible = true;
            lblDocumentoRegistraduria.Visible = true;
            lblInFileRegistraduria.Visible = true;
        }

        /// <summary>
        // /metodo para ocultar imagen de la registraduria 
        /// </summary>
        private void OcultarControlesRegistraduria()
        {
            // Ocultar los controles de la registraduría
            chkRegistraduria.Visible = false;
            // Hides the check box, the file input and both labels, but not btnDescargar, whose
            // visibility is set separately by Page_Load.
            inFileRegistraduria.Visible = false;
            lblDocumentoRegistraduria.Visible = false;
            lblInFileRegistraduria.Visible = false;
        }

        /// <summary>
        // /metodo para insertar o actualizar documento fisico de la registraduria 
        /// </summary>
        public void actualizarOInsertarDocumentoRegistraduria()
        {
            // Nothing happens unless the registry box is ticked. Errors are written to the label
            // rather than thrown, so a save that calls this still continues to its redirect.
            if (chkRegistraduria.Checked)
            {
                String result_textbox = "";
                // The checks run in order: no file, then an empty file, then size. Exactly
                // 2,000,000 bytes is accepted because the test is "greater than"; 2,000,001 is
                // rejected.
                if (inFileRegistraduria.Value == "")
                {
                    result_textbox = "Error: debe ingresar un Archivo fuente para cargar.";
                }
                else if (inFileRegistraduria.PostedFile.ContentLength == 0)
                {
                    result_textbox = "El Archivo Seleccionado no contiene Datos";
                }
                else if (inFileRegistraduria.PostedFile.ContentLength > 2000000)
                {
                    // 2,000,000 bytes = ± 2MB
                    result_textbox = "El tamaño del archivo debe ser menor a 2Mb";
                }
                if (result_textbox == "")
                {
                    // Only the file name is kept from the posted path, and its extension is
                    // upper-cased. For example, "cert.pdf" is stored with ".PDF".
                    String sFileName = Path.GetFileName(inFileRegistraduria.PostedFile.FileName);
                    String sExtensionArchivo = Path.GetExtension(sFileName).ToUpper();

                    try
                    {
                        byte[] fileData;
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // The upload is copied fully into memory so its bytes and length can
                            // be passed together.
                            inFileRegistraduria.PostedFile.InputStream.CopyTo(memoryStream);
                            fileData = memoryStream.ToArray();
                        }
                        using (EVROLIN.HG.Proceso.RegistraduriaServicioPrc prRegistraduriaServicio = new RegistraduriaServicioPrc(Motor))
                        {
                            // The file is stored under the employee code parsed from the code box,
                            // along with the current certificate user and the byte count.
                            prRegistraduriaServicio.InsertarYActualizarArchivoEmpleado(Decimal.Parse(txtCodEmpleado.Text), sFileName, fileData, sExtensionArchivo, Motor.Certificado.Usuario, fileData.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading or storing the file becomes a label message
                        // that includes the exception text.
                        result_textbox = "Error al procesar el archivo: " + ex.Message;
                    }
                }
                if (!String.IsNullOrEmpty(result_textbox))
                {
                    lblMensajes.Text = result_textbox;
                }
            }
        }
    }
}
