/*
 * Provides an ASP.NET Web Forms user control for creating, editing and deleting one manual record
 * held in ManualCargoBD. The Init handler builds the shared Motor from the session certificate;
 * Page_Load then needs that Motor to read configuration, fill the administrative-act list and, in
 * mode U, load the record into the controls. On Aceptar the form text is validated, optional
 * fields are turned into DBNull or typed values, and the record is inserted (mode I, with a
 * generated code) or updated (mode U). Eliminar deletes the record named in the query string after
 * two blocking checks. The mode read in Page_Load is shared state that the Aceptar handler relies
 * on.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.EO.Web
{
    public class ManualCargoUC : IUserControl
    {
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtFechaInicio;
        protected TextBox txtFechaActoAdmin;
        protected DropDownList ddlEstado;
        protected TextBox txtFechaFin;
        protected TextBox txtManualCargo;
        protected TextBox txtNumActoAdmvo;
        protected DropDownList ddlCodActoAdmin;
        protected TextBox txtObjActoAdmin;
        protected Panel trNuevaEO;
        protected Panel trNuevaEO1;
        protected Panel trNuevaEO2;
        protected Panel trNuevaEO3;
        /// <summary>
        /// Created in ManualCargoUC_Init from the session's Certificado. Every database and utility
        /// call in this control takes it, so it must exist before Page_Load runs.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Set on every load from the "Modo" request parameter. btnAceptar_Click only persists when
        /// it is "I" or "U"; any other value, including null, ends in the missing-parameter
        /// message.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Starts empty, so the first Page_Load on each request reads the configured value, with
        /// "N" as the default passed to LeerConfiguracion.
        /// </summary>
        private string sConfiguracion = string.Empty;

        // 1) Page_Load: valida CSRF, lee configuración y carga combos/registro
        private void Page_Load(object sender, EventArgs e)
        {
            // (1.1) Valida anti-CSRF en POST (cookie + campo __RequestVerificationToken)
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after setting the label, so the postback is not processed any further
                // and no button handler runs.
                throw;
            }

            // (1.2) Modo (I=Insert, U=Update, D=Delete) llega por QueryString
            this.sModo = this.Page.Request.Params["Modo"];

            // (1.3) Configuración => valor del parámetro 6054 => "N" deja oculta la fila extra
            if (string.IsNullOrWhiteSpace(this.sConfiguracion))
                this.sConfiguracion = this.Motor.LeerConfiguracion(6054, "N");

            // Any value other than exactly "N" (case-sensitive) makes the panel visible.
            if (this.sConfiguracion.Equals("N"))
            {
                this.trNuevaEO.Visible = false;
            }
            else
            {
                this.trNuevaEO.Visible = true;
            }

            // (1.4) Script de búsquedas para LsSels con botón
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // (1.5) Primera carga: poblar lista de "Acto Administrativo" y, si es modo U, cargar registro
            if (!this.Page.IsPostBack)
            {
                var CodActoAdmin = new ActoAdministrativoLsSel(this.Motor, false);
                CodActoAdmin.AgregarItemNinguno = true;
                // The list data is bound only on first load; on postbacks the dropdown keeps its
                // items through view state.
                CodActoAdmin.CargarDatos();
                this.ddlCodActoAdmin.DataSource = CodActoAdmin.DataSource;
                this.ddlCodActoAdmin.DataTextField = CodActoAdmin.DataTextField;
                this.ddlCodActoAdmin.DataValueField = CodActoAdmin.DataValueField;
                this.ddlCodActoAdmin.DataBind();

                if (this.sModo == "U") // I=Insert, U=Update, D=Delete
                {
                    this.CargarDatos(this.Page.Request.Params["CodManualCargo"]);
                }
            }
        }

        // 2) OnInit: vincula eventos y asigna Motor
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Required to support the Web Forms Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit because base.OnInit raises Init;
            // attaching ManualCargoUC_Init first is what creates Motor in time for Page_Load.
            base.OnInit(e);
        }

        // Designer: declaración de handlers
        private void InitializeComponent()
        {
            this.ddlEstado.SelectedIndexChanged += new EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            Load += new EventHandler(this.Page_Load);
            Init += new EventHandler(this.ManualCargoUC_Init);
        }

        // 3) Rellena controles con un Manual por código; deshabilita Aceptar si el estado es H=Histórico
        public void CargarDatos(string sCodManualCargo)
        {
            try
            {
                using (ManualCargoBD Manual = new ManualCargoBD(this.Motor))
                {
                    Manual.Seleccionar(sCodManualCargo);
                    ManualCargoDs.ManualCargo_TEODataTable dt = (ManualCargoDs.ManualCargo_TEODataTable)Manual.DataSource;

                    // Any count other than one, zero or duplicates, leaves the controls empty and
                    // shows the count instead.
                    if (dt.Rows.Count == 1)
                    {
                        ManualCargoDs.ManualCargo_TEORow fila = (ManualCargoDs.ManualCargo_TEORow)dt.Rows[0];
                        this.txtFechaInicio.Text = fila.FechaIni.ToShortDateString();
                        this.txtFechaFin.Text = fila.FechaFin.ToShortDateString();
                        this.txtManualCargo.Text = fila.ManualCargo.ToString();
                        if (!fila.IsFechaActoAdministrativoNull())
                        {
                            this.txtFechaActoAdmin.Text = fila.FechaActoAdministrativo.ToShortDateString();
                        }

                        if (!fila.IsNumeroActoAdministrativoNull())
                        {
                            this.txtNumActoAdmvo.Text = fila.NumeroActoAdministrativo;
                        }
                        // If the stored value is not among the items, FindByValue yields null,
                        // IndexOf returns -1 and the selection is cleared rather than failing.
                        this.ddlEstado.SelectedIndex = this.ddlEstado.Items.IndexOf(this.ddlEstado.Items.FindByValue(fila.Estado.ToString()));

                        if (!fila.IsCodActoAdministrativoNull())
                        {
                            this.ddlCodActoAdmin.SelectedIndex = this.ddlCodActoAdmin.Items.IndexOf(this.ddlCodActoAdmin.Items.FindByValue(fila.CodActoAdministrativo.ToString()));
                        }

                        if (fila.Estado == "H") this.btnAceptar.Enabled = false;
                    }
                    else this.lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                }
            }
            catch (Exception x)
            {
                // Any failure during the read is shown as its raw message; the exception is not
                // rethrown.
                this.lblMensajes.Text = x.Message;
            }
        }

        private void ManualCargoUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        // ddlEstado: no implementado
        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        // 4) Aceptar: valida entradas -> si OK, Insertar (modo I) o Actualizar (modo U); redirige al CRUD
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            // Each later failing check overwrites sMensaje, so only the last failing rule is
            // shown; an empty name, checked last, hides every earlier message.
            string sMensaje = "";
            this.lblMensajes.Text = "";

            // 4.1 Validaciones rápidas (frontal)
            if (this.txtFechaInicio.Text == "") sMensaje = "La Fecha de Inicio no es válida";
            if (this.txtFechaInicio.Text != "" && !Validar.EsFecha(this.txtFechaInicio.Text)) sMensaje = "La Fecha de Inicio no es válida";
            if (this.txtFechaActoAdmin.Text != "" && !Validar.EsFecha(this.txtFechaActoAdmin.Text)) sMensaje = "La Fecha de Acto Administrativo no es válida";

            if (txtNumActoAdmvo.Text != "")
            {
                using (UtilHGPrc objUtil = new UtilHGPrc(this.Motor))
                {
                    try
                    {
                        // PatronValidar is expected to throw when the text does not match; any
                        // exception here is reported as an invalid number.
                        objUtil.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), this.txtNumActoAdmvo.Text);
                    }
                    catch
                    {
                        sMensaje = " Numero de Acto Administrativo NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( - _ )";
                    }
                }
            }

            if (this.txtFechaFin.Text == "") sMensaje = "La Fecha de Fin no es válida";
            if (this.txtFechaFin.Text != "" && !Validar.EsFecha(this.txtFechaFin.Text)) sMensaje = "La Fecha de Fin no es válida";
            if (this.txtManualCargo.Text == "") sMensaje = "El Manual debe tener un Nombre";

            // 4.2 Construye valores para SP si pasan validaciones
            if (sMensaje == "")
            {
                DateTime dFechaIni, dFechaFin;

                // Optional values default to DBNull so empty inputs are passed to the insert or
                // update as database NULL.
                object iCodActoAdministrativo = System.DBNull.Value;

                object iFechaActoAdministrativo = System.DBNull.Value;
                object iNumeroActoAdministrativo = System.DBNull.Value;
                object iObjetoActoAdministrativo = System.DBNull.Value;

                // These parsed dates are only used for the end-before-start comparison; the stored
                // values are parsed again with Fecha.ParseFecha.
                dFechaIni = Convert.ToDateTime(this.txtFechaInicio.Text);
                dFechaFin = Convert.ToDateTime(this.txtFechaFin.Text);

                string sManualCargo = this.txtManualCargo.Text.ToString().Trim();

                string sEstado = this.ddlEstado.SelectedValue;

                // An empty item value, such as the no-selection entry, keeps DBNull; otherwise the
                // value is parsed as a decimal code.
                if (this.ddlCodActoAdmin.SelectedItem.Value != "") iCodActoAdministrativo = decimal.Parse(this.ddlCodActoAdmin.SelectedItem.Value);
                if (this.txtFechaActoAdmin.Text != "") iFechaActoAdministrativo = Fecha.ParseFecha(this.txtFechaActoAdmin.Text);
                if (this.txtNumActoAdmvo.Text != "") iNumeroActoAdministrativo = this.txtNumActoAdmvo.Text;
                if (this.txtObjActoAdmin.Text != "") iObjetoActoAdministrativo = this.txtObjActoAdmin.Text;

                // 4.3 Persistencia según modo (CSRF se valida en Page_Load)
                try
                {
                    // Thrown as ApplicationException so it reaches the first catch and its text is
                    // shown through EventoCatch before anything is written.
                    if (dFechaFin < dFechaIni) throw new ApplicationException("La Fecha inicial no puede ser mayor a la fecha final");
                    using (ManualCargoBD Manual = new ManualCargoBD(this.Motor))
                    {
                        if (this.sModo == "I")
                        {
                            // (4.3.1) Construye CodManualCargo tipo AAAAMM + consecutivo (secuencia de sistema)
                            string xx = this.txtFechaInicio.Text.ToString();
                            char[] delimiter = new char[] { '/' };
                            string[] ffinicio = xx.Split(delimiter);
                            // The third slash-separated part of the start date is taken as the
                            // year and the first part as the two-digit prefix. With parts "7",
                            // "12" and a year Y, and a consecutive of 41, the code becomes Y +
                            // "07" + "42".
                            string aaaaactual = ffinicio[2];
                            string m = ffinicio[0];
                            if (m.Length == 1) m = "0" + m;

                            string sCodManualCargo = aaaaactual + m
                                + (Manual.ConsecutivoManualCargo("CodManualCargo_TEO") + 1).ToString();

                            // The generated code is built before insertion, so the sequence must
                            // still hold the old value at this point.
                            Manual.Insertar(sCodManualCargo, sManualCargo, Fecha.ParseFecha(this.txtFechaInicio.Text), Fecha.ParseFecha(this.txtFechaFin.Text),
                                sEstado, iCodActoAdministrativo, iFechaActoAdministrativo, iNumeroActoAdministrativo, iObjetoActoAdministrativo);

                            // The sequence is read again after the insert and stored as that value
                            // plus one, advancing it past the code just used.
                            Manual.Secuencia("CodManualCargo_TEO", Manual.ConsecutivoManualCargo("CodManualCargo_TEO") + 1);

                            this.RedireccionDesdeCRUD(null, null, "S", this.sModo, null);
                        }
                        else if (this.sModo == "U")
                        {
                            // In update mode the record key comes from the request, not from the
                            // row loaded in CargarDatos.
                            string sCodManualCargo = Page.Request.Params["CodManualCargo"];
                            Manual.Actualizar(sCodManualCargo, sManualCargo, Fecha.ParseFecha(this.txtFechaInicio.Text),
                                Fecha.ParseFecha(this.txtFechaFin.Text), sEstado, iCodActoAdministrativo,
                                iFechaActoAdministrativo, iNumeroActoAdministrativo, iObjetoActoAdministrativo);
                            this.RedireccionDesdeCRUD(null, null, "S", this.sModo, null);
                        }
                        else this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (ApplicationException ex) { this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "EO", "ManualCargoUC"); }
                catch (Exception x) { this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, x, "EO", "ManualCargoUC"); }
            }
            else this.lblMensajes.Text = sMensaje;
        }

        // 5) Configuracion: cablea botones estándar CRUD
        public override void Configuracion()
        {
            // All four flags are passed as true, so the standard CRUD buttons are set up in full
            // for this control.
            this.ConfigurarBotones(true, true, true, true);
        }

        // 6) Eliminar: usa QueryString del propio control (no el diccionario reservado)
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (ManualCargoBD Manual = new ManualCargoBD(this.Motor))
                {
                    // A record that still has attributes in LeerExistenciaAtributoCargoEmpresa
                    // blocks deletion before the state check is made.
                    if (Manual.LeerExistenciaAtributoCargoEmpresa(this.Page.Request.Params["CODMANUALCARGO"]) > 0)
                    {
                        throw new ApplicationException("Este Registro no se puede Eliminar, Tiene Atributos Registrados.");
                    }
                    // (6.2) Historico no se elimina
                    if (this.Page.Request.Params["ESTADO"] == "H")
                    {
                        throw new ApplicationException("Este Registro no se puede Eliminar, Su Estado es Historico.");
                    }
                    Manual.Borrar(this.Page.Request.Params["CODMANUALCARGO"]);
                    // After deletion the user is sent back to the filter control in insert mode,
                    // with "D" passed as the operation performed.
                    this.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOMC&IdControl=EO/ManualCargoFltUC&IDMM=EOMC&Modo=I", null, "S", "D", null);
                }
            }
            catch (ApplicationException x) { this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, x, "EO", "ManualCargoFltUC"); }
            catch (Exception x) { this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, x, "EO", "ManualCargoFltUC"); }
        }
    }
}
