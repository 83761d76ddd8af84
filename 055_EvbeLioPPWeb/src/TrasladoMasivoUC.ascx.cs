/*
 * Provides the edit form for one traslado masivo, in insert ("I") or update ("U") mode as given by
 * Modo. Load checks the anti-forgery token on postbacks and fills the acto administrativo list on
 * the first request. Insert mode then takes the next code from a sequence. Update mode loads the
 * record named in the request and keeps its code and state in hidden fields for Eliminar. Aceptar
 * validates and then inserts or updates. Asignacion and AplicarTraslados start background work and
 * redirect to the process status page. The state letter drives the rules: "P" allows assignment
 * and deletion, "A" allows applying transfers, and "A" or "H" makes the acto fields mandatory, a
 * rule kept in the labels' CssClass.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using Xml = EVROLIN.HG.Comun.Xml;
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;
using System.Data.SqlTypes;
using EvbeLio.PP.Proceso;


namespace EvbeLio.PP.Web
{
    public class TrasladoMasivoUC : EVROLIN.HG.Web.IUserControl
    {
        protected Label lblMensajes;
        protected DropDownList ddlEstado;
        protected TextBox txtCodTrasladoMasivo;
        protected TextBox txtFechaAplicacion;
        protected Button btnAceptar;
        protected TextBox txtTrasladoMasivo;
        protected Button btnCodFormulario;
        protected TextBox txtCodFormulario;
        protected TextBox txtFormulario;
        protected Button btnAsignacion;
        protected Button BtnAplicarTraslados;
        protected TextBox txtNumeroActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected DropDownList ddlCodActoAdministrativo;
        protected Label lblNumeroActoAdministrativo;
        protected Label lblFechaActoAdministrativo;
        protected Label lblActoAdministrativo;
        /// <summary>
        /// Holds the record code across postbacks so Eliminar can use it. It is only filled in
        /// update mode.
        /// </summary>
        protected HiddenField hdCodTrasladoMasivo;
        /// <summary>
        /// Holds the state taken from the request. Eliminar only tests that this field is non-empty
        /// and re-reads the real state from the database.
        /// </summary>
        protected HiddenField hdEstado;

        Motor Motor;
        /// <summary>
        /// Set at the start of every Load. Click handlers run after Load, so they always see the
        /// current mode.
        /// </summary>
        string sModo = "";
        

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Every postback must carry a valid token. On failure the message is set and
                    // the exception is rethrown, so the rest of Load does not run.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodFormulario.Attributes.Add("onclick", BuscarPPJs.BuscarFormularioIl("", txtCodFormulario.ClientID, txtFormulario.ClientID));

            sModo = Modo.ToString();
            if (!Page.IsPostBack)
            {
                // The list is bound only on the first request. Later postbacks use the items from
                // the earlier response.
                ActoAdministrativoLsSel listado = new ActoAdministrativoLsSel(Motor,true);
                listado.CargarDatos();
                ddlCodActoAdministrativo.DataSource = listado.DataSource;
                ddlCodActoAdministrativo.DataTextField = listado.DataTextField;
                ddlCodActoAdministrativo.DataValueField = listado.DataValueField;
                ddlCodActoAdministrativo.DataBind();
                // Insert mode hides the assignment button and shows the next sequence value as the
                // new code. A failure here only shows the message, which leaves the code box
                // empty.
                if (sModo == "I")
                {
                    btnAsignacion.Visible = false;
                    try
                    {
                        using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                        {
                            txtCodTrasladoMasivo.Text = trasladoMasivoBD.SecuenciaCodTrasladoMasivo().ToString();
                        }
                    }
                    catch (Exception exp)
                    {
                        UtilHG.EventoCatch(exp);
                        lblMensajes.Text = exp.Message;
                    }
                }
                else
                    if (sModo == "U")
                    {
                        // Request.Params covers the query string and form values. Copying them
                        // into hidden fields keeps them for later postbacks such as Eliminar.
                        hdCodTrasladoMasivo.Value = Page.Request.Params["CodTrasladoMasivo"];
                        hdEstado.Value = Page.Request.Params["Estado"];
                        CargarDatos(hdCodTrasladoMasivo.Value);
                    }
            }
        }
        private void TrasladoMasivoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodFormulario.TextChanged += new System.EventHandler(this.txtCodFormulario_TextChanged);
            this.ddlEstado.SelectedIndexChanged += new System.EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.btnAsignacion.Click += new System.EventHandler(this.btnAsignacion_Click);
            this.BtnAplicarTraslados.Click += new System.EventHandler(this.BtnAplicarTraslados_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TrasladoMasivoUC_Init);
        }


        /// <summary>
        /// Each required-field check throws ApplicationException. The catch below turns it into the
        /// label text through UtilHGPrc.EventoCatch. The acto check runs after these and reads the
        /// label class set by the last ObligaActosAdministratrivosEtiqueta call, or the markup's
        /// class if no call has run.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string mensajeError = "";
            lblMensajes.Text = "";
            try
            {
                object CodActoAdministrativo;
                object FechaActoAdministrativo;
                object NumeroActoAdministrativo;
                using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    if (txtTrasladoMasivo.Text == "")
                        throw new System.ApplicationException("Se requiere nombre del Traslado Masivo");
                    if (txtCodFormulario.Text == "")
                        throw new System.ApplicationException("Se requiere un Formulario");
                    if (txtFechaAplicacion.Text == "" || !Validar.EsFecha(txtFechaAplicacion.Text))
                        throw new System.ApplicationException("Fecha de Aplicacion no valida");
                    if (txtFechaActoAdministrativo.Text != "" && !Validar.EsFecha(txtFechaActoAdministrativo.Text))
                        throw new System.ApplicationException("Fecha de Acto Administrativo Invalida");
                    
                    mensajeError = ValidarInformacionActoAdministrativo();

                    if (mensajeError == "")
                    {
                        // An empty selection becomes DBNull.Value, so the data layer receives a
                        // database null rather than an empty string.
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                            CodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                        else
                            CodActoAdministrativo = DBNull.Value;

                        // The date is passed as short-date text in the current culture, not as a
                        // DateTime. An empty box becomes DBNull.Value.
                        if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text))
                            FechaActoAdministrativo = Fecha.ParseFecha(txtFechaActoAdministrativo.Text).ToShortDateString();
                        else
                            FechaActoAdministrativo = DBNull.Value;

                        if (txtNumeroActoAdministrativo.Text != "")
                            NumeroActoAdministrativo = txtNumeroActoAdministrativo.Text;
                        else
                            NumeroActoAdministrativo = DBNull.Value;


                            // Both branches send the same values and then return through
                            // RedireccionDesdeCRUD with "S". Any mode other than "I" or "U" only
                            // shows a message.
                            if (sModo == "I")
                            {
                            trasladoMasivoBD.Insertar(
                                Decimal.Parse(txtCodTrasladoMasivo.Text),
                                txtTrasladoMasivo.Text,
                                txtCodFormulario.Text,
                                Fecha.ParseFecha(txtFechaAplicacion.Text),
                                ddlEstado.SelectedValue,
                                CodActoAdministrativo,
                                FechaActoAdministrativo,
                                NumeroActoAdministrativo);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                        if (sModo == "U")
                        {
                            trasladoMasivoBD.Actualizar(
                                Decimal.Parse(txtCodTrasladoMasivo.Text),
                                txtTrasladoMasivo.Text,
                                txtCodFormulario.Text,
                                Fecha.ParseFecha(txtFechaAplicacion.Text),
                                ddlEstado.SelectedValue,
                                CodActoAdministrativo,
                                FechaActoAdministrativo,
                                NumeroActoAdministrativo);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    else
                        lblMensajes.Text = mensajeError;
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
        }

        /// <summary>
        /// Loads the form from one record. Decimal.Parse throws on an empty or non-numeric code,
        /// and the catch below shows that message. Any row count other than one, such as 0, gives
        /// "Registros leidos=0" and leaves the fields blank.
        /// </summary>
        void CargarDatos(string CodTrasladoMasivo)
        {
            try
            {
                using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    trasladoMasivoBD.Seleccionar(Decimal.Parse(CodTrasladoMasivo));

                    TrasladoMasivoDs.TrasladoMasivo_TPPDataTable table = (TrasladoMasivoDs.TrasladoMasivo_TPPDataTable)trasladoMasivoBD.DataSource;

                    if (table.Rows.Count == 1)
                    {
                        TrasladoMasivoDs.TrasladoMasivo_TPPRow row = (TrasladoMasivoDs.TrasladoMasivo_TPPRow)table.Rows[0];

                        txtCodTrasladoMasivo.Text = CodTrasladoMasivo.ToString();
                        txtTrasladoMasivo.Text = row.TrasladoMasivo.ToString();
                        txtFechaAplicacion.Text = row.FechaAplicacion.ToShortDateString();
                        txtCodFormulario.Text = row.CodFormulario.ToString();
                        // If the stored state is not in the list, FindByValue returns null and
                        // IndexOf returns -1, which clears the selection.
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(row.Estado.ToString()));
                        // Only state "A" enables applying transfers.
                        // ddlEstado_SelectedIndexChanged applies the same rule.
                        if (ddlEstado.SelectedValue == "A")
                            BtnAplicarTraslados.Enabled = true;
                        else
                            BtnAplicarTraslados.Enabled = false;


                        // Runs after the state is selected, so the mandatory label classes match
                        // the loaded state.
                        ObligaActosAdministratrivosEtiqueta();
                        // Each nullable column is checked with its IsXNull method first, because
                        // reading a null column on a typed row throws.
                        if (!row.IsCodActoAdministrativoNull())
                            ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(row.CodActoAdministrativo.ToString()));
                        if (!row.IsFechaActoAdministrativoNull())
                            txtFechaActoAdministrativo.Text = row.FechaActoAdministrativo.ToShortDateString();
                        if (!row.IsNumeroActoAdministrativoNull())
                            txtNumeroActoAdministrativo.Text = row.NumeroActoAdministrativo;

                        // State "H" locks the form. The loop covers only direct children of this
                        // control, so controls inside containers are not reached. The button loop
                        // also disables Aceptar.
                        if (row.Estado.ToString() == "H")
                        {
                            string Cadena = "<script> alert('Este Traslado Masivo no se puede Editar, El Estado no lo permite'); </script>";
                            Page.RegisterStartupScript("Ventana", Cadena);
                            foreach (Control c in Controls)
                            {
                                if (c is TextBox)
                                {
                                    TextBox ctrl = (TextBox)c;
                                    ctrl.ReadOnly = true;
                                }
                                else
                                if (c is DropDownList)
                                {
                                    DropDownList ctrl = (DropDownList)c;
                                    ctrl.Enabled = false;
                                }
                                else
                                    if (c is Button)
                                    {
                                        Button ctrl = (Button)c;
                                        ctrl.Enabled = false;
                                    }
                            }
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + table.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                UtilHG.EventoCatch(exp);
                lblMensajes.Text = exp.Message;
            }
        }

        /// <summary>
        /// Starts vacancy assignment for state "P" only. The checks form one chain with the first
        /// failure reported. Permiso("ATM", "E") runs before any work starts, and anything it
        /// raises is caught below.
        /// </summary>
        private void btnAsignacion_Click(object sender, EventArgs e)
        {
            string mensajeError = "";
            string proceso = "";
            try
            {

                if (txtTrasladoMasivo.Text == "")
                    mensajeError = "Se requiere nombre del Traslado Masivo";
                else
                    if (txtCodTrasladoMasivo.Text == "")
                    mensajeError = "Se requiere un Formulario";
                else
                        if (txtFechaAplicacion.Text == "" || !Validar.EsFecha(txtFechaAplicacion.Text))
                    mensajeError = "Fecha de Aplicacion no valida";
                else
                        if (ddlEstado.SelectedValue != "P")
                    mensajeError += "No se puede Asignar, el estado  no se encuentra en Proceso";

                if (mensajeError == "")
                {
                    Motor.Seguridad.Permiso("ATM", "E");

                    // Configuration 126 defaults to "N". For any value other than "S", the work
                    // starts now on a new thread and the request does not wait for it. For "S", a
                    // ProcesoEstadoBD row is queued with code "ATM" and the serialized
                    // ParamTraslado. For example, code 15 is queued as "Asignando Vacantes 15".
                    if (Motor.LeerConfiguracion(126, "N") != "S")
                    {
                        TrasladoMasivoPrc trasladoMasivoPrc = new TrasladoMasivoPrc(Motor);
                        Int64 idProceso = trasladoMasivoPrc.Iniciar(decimal.Parse(txtCodTrasladoMasivo.Text));

                        // Generar runs on the same TrasladoMasivoPrc instance that Iniciar was
                        // called on.
                        System.Threading.Thread trd = new System.Threading.Thread(new System.Threading.ThreadStart(trasladoMasivoPrc.Generar));
                        trd.Start();
                    }
                    else
                    {
                        string Descripcion = string.Format("Asignando Vacantes {0}", txtCodTrasladoMasivo.Text);
                        ParamTraslado paramTraslado = new ParamTraslado(decimal.Parse(txtCodTrasladoMasivo.Text));
                        string parametros = Xml.Serializar(paramTraslado);
                        using (ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(Motor))
                        {
                            procesoEstadoBD.Insertar(Descripcion, "ATM", parametros);
                        }
                    }
                    // Both paths go to the process status page, where the started or queued job is
                    // listed.
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC");
                }
                else
                {
                    lblMensajes.Text = mensajeError;
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
        }
        /// <summary>
        /// Works like btnAsignacion_Click but requires state "A" and a complete acto
        /// administrativo. It uses code "TTM" and the pair IniciarTraslados and AplicarTraslados.
        /// </summary>
        void BtnAplicarTraslados_Click(object sender, EventArgs e)
        {
            string mensajeError = "";
            string proceso = "";
            try
            {
                if (txtTrasladoMasivo.Text == "")
                    mensajeError = "Se requiere nombre del Traslado Masivo";
                else
                    if (txtCodTrasladoMasivo.Text == "")
                    mensajeError = "Se requiere un Formulario";
                else
                        if (txtFechaAplicacion.Text == "" || !Validar.EsFecha(txtFechaAplicacion.Text))
                    mensajeError = "Fecha de Aplicacion no valida";
                else
                        if (ddlEstado.SelectedValue != "A")
                    mensajeError += "No se puede Aplicar traslados, el estado  no se encuentra en Aceptado";

                // Runs only when the basic checks pass. At that point the state is "A", so
                // ValidarInformacionActoAdministrativo finds the labels marked mandatory only if
                // ObligaActosAdministratrivosEtiqueta ran after the state changed.
                if (mensajeError == "")
                    mensajeError = ValidarInformacionActoAdministrativo();

                if (mensajeError == "")
                {
                    Motor.Seguridad.Permiso("TTM", "E");

                    if (Motor.LeerConfiguracion(126, "N") != "S")
                    {
                        TrasladoMasivoPrc trasladoMasivoPrc = new TrasladoMasivoPrc(Motor);
                        Int64 idProceso = trasladoMasivoPrc.IniciarTraslados(decimal.Parse(txtCodTrasladoMasivo.Text));

                        System.Threading.Thread trd = new System.Threading.Thread(new System.Threading.ThreadStart(trasladoMasivoPrc.AplicarTraslados));
                        trd.Start();
                    }
                    else
                    {
                        string Descripcion = string.Format("Aplicando asignacion de traslados {0}", txtCodTrasladoMasivo.Text);
                        ParamTraslado paramTraslado = new ParamTraslado(decimal.Parse(txtCodTrasladoMasivo.Text));
                        string parametros = Xml.Serializar(paramTraslado);
                        using (ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(Motor))
                        {
                            procesoEstadoBD.Insertar(Descripcion, "TTM", parametros);
                        }
                    }
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC");
                }
                else
                {
                    lblMensajes.Text = mensajeError;
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }

        }

        /// <summary>
        /// Keeps the label classes and the apply button in step with the selected state. These are
        /// the same rules CargarDatos applies when loading.
        /// </summary>
        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            ObligaActosAdministratrivosEtiqueta();
            if (ddlEstado.SelectedValue == "A")
                BtnAplicarTraslados.Enabled = true;
            else
                BtnAplicarTraslados.Enabled = false;

        }

        /// <summary>
        /// Resets all three labels to optional, then marks them mandatory for "A" or "H". The class
        /// strings match UtilUC.Opcional and UtilUC.Obligatorio, and
        /// ValidarInformacionActoAdministrativo reads this class back as the required flag.
        /// </summary>
        void ObligaActosAdministratrivosEtiqueta()
        {
            lblActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
            lblFechaActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
            lblNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional";

            if (ddlEstado.SelectedValue == "A" || ddlEstado.SelectedValue == "H")
            {
                lblActoAdministrativo.CssClass = "FormaEtiqueta";
                lblFechaActoAdministrativo.CssClass = "FormaEtiqueta";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiqueta";
            }
        }

        /// <summary>
        /// Returns "" when the fields are optional or all present. Otherwise it names only the
        /// first missing field, in the order acto, then date, then number.
        /// </summary>
        string ValidarInformacionActoAdministrativo()
        {
            string mensajeError = "";

            if (lblActoAdministrativo.CssClass == "FormaEtiqueta")
            {
                if (ddlCodActoAdministrativo.SelectedItem.Value == "")
                    mensajeError = "Se requiere un Acto Administrativo";
                else
                    if (txtFechaActoAdministrativo.Text == "")
                    mensajeError = "Se requiere de Fecha de Acto Administrativo";
                else
                        if (txtNumeroActoAdministrativo.Text == "")
                    mensajeError = "Se requiere Numero de Acto Administrativo";
            }

            return mensajeError;
        }

        private void txtCodFormulario_TextChanged(object sender, EventArgs e)
        {
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Does nothing when either hidden field is empty, which is always the case in insert mode.
        /// The state is re-read from the database rather than taken from hdEstado. A missing record
        /// leaves estadoActual empty and shows the alert. Only "P", compared case-insensitively,
        /// deletes through TrasladoMasivoPrc and redirects with "S" and "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            try
            {
                if (!hdCodTrasladoMasivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdEstado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    string estadoActual = string.Empty;
                    using (TrasladoMasivoBD trasladoMasivoConsultaBD = new TrasladoMasivoBD(Motor))
                    {
                        trasladoMasivoConsultaBD.Seleccionar(Decimal.Parse(hdCodTrasladoMasivo.Value));
                        TrasladoMasivoDs.TrasladoMasivo_TPPDataTable tablaEstado = (TrasladoMasivoDs.TrasladoMasivo_TPPDataTable)trasladoMasivoConsultaBD.DataSource;
                        if (tablaEstado.Rows.Count == 1)
                            estadoActual = ((TrasladoMasivoDs.TrasladoMasivo_TPPRow)tablaEstado.Rows[0]).Estado.ToString();
                    }
                    if (estadoActual.Equals("P", StringComparison.OrdinalIgnoreCase))
                    {
                        using (TrasladoMasivoPrc trasladoMasivoBD = new TrasladoMasivoPrc(Motor))
                        {
                            trasladoMasivoBD.Eliminar(Decimal.Parse(hdCodTrasladoMasivo.Value));
                        }
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                    else
                    {
                        string CadenaJS = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                        Page.RegisterStartupScript("Ventana", CadenaJS);
                    }
                }
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoUC");
            }
        }

    }

    /// <summary>
    /// Static helpers for user controls. The two strings are the same CSS classes used for optional
    /// and mandatory labels.
    /// </summary>
    public static class UtilUC
    {
        public static string Opcional = "FormaEtiquetaOpcional";
        public static string Obligatorio = "FormaEtiqueta";
        /// <summary>
        /// Clears the list before binding, so items declared in markup are removed as well.
        /// </summary>
        public static void CargarLista(DropDownList ddl, LsSel lsSel)
        {
            ddl.Items.Clear();
            ddl.DataSource = lsSel.DataSource;
            ddl.DataTextField = lsSel.DataTextField;
            ddl.DataValueField = lsSel.DataValueField;
            ddl.DataBind();
        }

        /// <summary>
        /// Compares exact types with GetType(), so a control of a derived type, such as a class
        /// derived from TextBox, is skipped. It recurses only into Panel children.
        /// </summary>
        public static void HabilitarDeshabilitarControles(ControlCollection controls, bool habilitar)
        {
            foreach (Object ctl in controls)
            {
                if (ctl.GetType() == typeof(TextBox))
                    ((TextBox)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(DropDownList))
                    ((DropDownList)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(Button))
                    ((Button)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(ListBox))
                    ((ListBox)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(LinkButton))
                    ((LinkButton)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(GridView))
                    ((GridView)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(CheckBox))
                    ((CheckBox)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(CheckBoxList))
                    ((CheckBoxList)ctl).Enabled = habilitar;
                else if (ctl.GetType() == typeof(Panel))
                    HabilitarDeshabilitarControles(((Panel)ctl).Controls, habilitar);
            }
        }

        /// <summary>
        /// Zero in any scale, such as 0 or 0.00m, becomes empty text. A value like 12.5 is
        /// formatted in the current culture.
        /// </summary>
        public static string DecimalAText(decimal valor)
        {
            if (valor != 0)
                return valor.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// DateTime.MinValue is treated as no date and becomes empty text.
        /// </summary>
        public static string FechaAText(DateTime valor)
        {
            if (valor != DateTime.MinValue)
                return valor.ToShortDateString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Null becomes empty text, so callers can assign the result straight to a Text property.
        /// </summary>
        public static string StringAText(string valor)
        {
            if (valor != null)
                return valor.ToString();
            else
                return string.Empty;
        }
    }
}
