/*
 * Drives a Web Forms page section that creates, edits and deletes one observation record for an
 * employee. Init builds the Motor database context from the session certificate, and every
 * database helper below uses it. Load fills the observation-type and action-type lists on the
 * first request, and in update mode reads the record key from the query string into hidden fields
 * before loading the record. On Aceptar, an ordered chain of checks runs first, and only with no
 * message does the record get inserted or updated. The TextChanged handlers look up employee names
 * while the user types codes.
 */
#region
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
#endregion
namespace EvbeLio.PP.Web
{
    public class ObsEmpleadoUC : IUserControl
    {
        #region Controles

        /// <summary>
        /// The employee code and name boxes are filled on the client by the lookup popup that the
        /// matching button opens.
        /// </summary>
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtObsEmpleadoFecha;
        protected DropDownList ddlCodObsEmpleadoTipo;
        protected TextBox txtCodEmpleadoResponsable;
        protected Button btnCodEmpleadoResponsable;
        protected TextBox txtEmpleadoResponsable;
        protected DropDownList ddlCodAccionTipo;
        protected Label lblNovedad;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected DropDownList ddlTipoNovedad;
        protected TextBox txtFechaResolucion;
        protected TextBox txtNumResolucion;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        protected TextBox txtObs;
        protected Panel pnlValor;
        protected Panel pnlValor1;
        protected TextBox txtValor;
        protected DropDownList ddlValor;
        protected Label lblUnidad;
        /// <summary>
        /// Keeps the record key across postbacks, because the query string is read only on the
        /// first request; Eliminar deletes only when both key fields hold a value.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdConsecutivo;

        #endregion
        #region Campos propios

        /// <summary>
        /// Concept code derived from the selected action type at the start of btnAceptar_Click;
        /// when it is non-empty, Fecha Inicial and Valor become required.
        /// </summary>
        string sConcepto = "";
        /// <summary>
        /// Concept for which ConfigurarReglasNovedad last loaded the value rules, so the rules are
        /// reloaded only when the concept changes.
        /// </summary>
        string sCodConceptoAnt = "";
        /// <summary>
        /// Copy of the base class Modo: "I" inserts, "U" loads and updates, and any other value
        /// makes Aceptar show the missing-parameter message.
        /// </summary>
        string sModo;
        decimal dTipoNovedad;
        /// <summary>
        /// Created in Init, which ASP.NET raises before Load and before the control events, so
        /// every handler can use it.
        /// </summary>
        Motor Motor;

        #endregion
        #region Eventos

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Validation runs only on postbacks; the first GET has no submitted token to
                    // check.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after the message is set, so the request stops here and none of the
                // code below runs.
                throw;
            }
            sModo = Modo;

            // Registers the shared search script that the onclick handlers below call; they
            // receive the client IDs of the code and name boxes the popup fills.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleadoResponsable.ClientID, txtEmpleadoResponsable.ClientID));

            if (!Page.IsPostBack)
            {
                // The list for observation types is built with false and the one for action types
                // with true. Because btnAceptar_Click treats an empty action value as "no action",
                // the action list is expected to offer such an entry.
                ObsEmpleadoTipoLsSel ObsEmpleadoTipoLsSel = new ObsEmpleadoTipoLsSel(Motor, false);
                ObsEmpleadoTipoLsSel.CargarDatos();
                ddlCodObsEmpleadoTipo.DataSource = ObsEmpleadoTipoLsSel.DataSource;
                ddlCodObsEmpleadoTipo.DataTextField = ObsEmpleadoTipoLsSel.DataTextField;
                ddlCodObsEmpleadoTipo.DataValueField = ObsEmpleadoTipoLsSel.DataValueField;
                ddlCodObsEmpleadoTipo.DataBind();

                AccionTipoLsSel AccionTipoLsSel = new AccionTipoLsSel(Motor, true);
                AccionTipoLsSel.CargarDatos();
                ddlCodAccionTipo.DataSource = AccionTipoLsSel.DataSource;
                ddlCodAccionTipo.DataTextField = AccionTipoLsSel.DataTextField;
                ddlCodAccionTipo.DataValueField = AccionTipoLsSel.DataValueField;
                ddlCodAccionTipo.DataBind();

                if (sModo == "U")
                {
                    // The key values are kept in hidden fields so later postbacks and Eliminar can
                    // still reach them. decimal.Parse throws if either parameter is missing or not
                    // numeric.
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdConsecutivo.Value = Page.Request.Params["Consecutivo"];

                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                }
            }
            // Runs on every load; postback control events run after Load, so any messages they set
            // are kept.
            lblMensajes.Text = "";
        }

        private void ObsEmpleadoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion
        #region Codigo generado por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
            InitializeComponent();
            // InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
            // the Init handler that creates Motor has to be attached by then.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodEmpleadoResponsable.TextChanged += new System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
            this.ddlCodAccionTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAccionTipo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ObsEmpleadoUC_Init);
        }
        #endregion
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            decimal dConsecutivo;
            // Shared by the existence checks and by the consecutive calculation in insert mode;
            // the finally block below disposes it on every path.
            ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor);
            try
            {
                // The concept must be computed before validation, because the last check depends
                // on it. With no action type selected, sConcepto stays "" and Fecha Inicial and
                // Valor stay optional.
                if (ddlCodAccionTipo.SelectedItem.Value != "")
                    using (ObsEmpleadoBD ObsEmpleadoBD = new ObsEmpleadoBD(Motor))
                        sConcepto = ObsEmpleadoBD.CalculaCodConcepto(decimal.Parse(ddlCodAccionTipo.SelectedItem.Value));
                // The checks run in order and stop at the first failure, so only one message is
                // shown at a time.
                if ((txtCodEmpleado.Text == "") || (!Validar.EsNumero(txtCodEmpleado.Text)))
                {
                    sMensaje = "El Código del Empleado no es válido";
                }
                else
                {
                    if ((txtObsEmpleadoFecha.Text == "") || (!Validar.EsFecha(txtObsEmpleadoFecha.Text)))
                    {
                        sMensaje = "La Fecha y Hora no es válida";
                    }
                    else
                    {
                        // Only checks that the list has entries; the selected item is used as the
                        // type later.
                        if (ddlCodObsEmpleadoTipo.Items.Count == 0)
                        {
                            sMensaje = "Debe ingresar un Tipo de Observación";
                        }
                        else
                        {
                            if (txtCodEmpleadoResponsable.Text == "" || !Validar.EsNumero(txtCodEmpleadoResponsable.Text))
                            {
                                sMensaje = "El Código del Empleado Responsable no es válido";
                            }
                            else
                            {
                                // ValidaEmpleado returns the employee name, or "" when no employee
                                // has that code; that empty result is what marks the code as
                                // unknown.
                                if (txtCodEmpleado.Text != "" && ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                                    sMensaje = "El Empleado no existe";
                                else
                                {
                                    if (txtCodEmpleadoResponsable.Text != "" && ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleadoResponsable.Text)) == "")
                                        sMensaje = "El Empleado Responsable no exite";
                                    else
                                    {
                                        if ((txtFechaIni.Text != "") && (!Validar.EsFecha(txtFechaIni.Text)))
                                        {
                                            sMensaje = "La Fecha Inicial no es válida";
                                        }
                                        else
                                        if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text) && txtObsEmpleadoFecha.Text != "" && Validar.EsFecha(txtObsEmpleadoFecha.Text)
                                        && Fecha.ParseFecha(txtObsEmpleadoFecha.Text) > Fecha.ParseFecha(txtFechaIni.Text))
                                        {
                                            sMensaje = "La Fecha Inicial debe ser mayor o igual a Fecha y Hora";
                                        }
                                        else
                                        if ((txtValor.Text != "") && (!Validar.EsNumero(txtValor.Text)))
                                        {
                                            sMensaje = "El valor debe ser numérico";
                                        }
                                        else
                                        if ((txtFechaFin.Text != "") && (!Validar.EsFecha(txtFechaFin.Text)))
                                        {
                                            sMensaje = "La Fecha Final no es válida";
                                        }
                                        else
                                        if ((txtFechaResolucion.Text != "") && (!Validar.EsFecha(txtFechaResolucion.Text)))
                                        {
                                            sMensaje = "La Fecha Resolución no es válida";
                                        }
                                        else
                                        if (sConcepto != "")
                                            if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                                                sMensaje = "La Fecha Inicial no es válida";
                                            else
                                 if (txtValor.Text == "" || !Validar.EsNumero(txtValor.Text))
                                                sMensaje = "El Valor debe ser numérico";
                                    }
                                }
                            }
                        }
                    }
                }

                if (sMensaje == "")
                {
                    // Blank optional fields are sent as DBNull, so they are stored as database
                    // nulls and not as empty strings or zeros.
                    object oObs = System.DBNull.Value;
                    if (txtObs.Text != "")
                        oObs = txtObs.Text;

                    object oCodAccionTipo = System.DBNull.Value;
                    if (ddlCodAccionTipo.SelectedItem.Value != "")
                        oCodAccionTipo = decimal.Parse(ddlCodAccionTipo.SelectedItem.Value);

                    object oFechaIni = System.DBNull.Value;
                    if (txtFechaIni.Text != "")
                        oFechaIni = Fecha.ParseFecha(txtFechaIni.Text);

                    object oFechaFin = System.DBNull.Value;
                    if (txtFechaFin.Text != "")
                        oFechaFin = Fecha.ParseFecha(txtFechaFin.Text);

                    object oValor = System.DBNull.Value;
                    if (txtValor.Text != "")
                        oValor = decimal.Parse(txtValor.Text);

                    object oFechaResolucion = System.DBNull.Value;
                    if (txtFechaResolucion.Text != "")
                        oFechaResolucion = Fecha.ParseFecha(txtFechaResolucion.Text);

                    object oNumResolucion = System.DBNull.Value;
                    if (txtNumResolucion.Text != "")
                        oNumResolucion = txtNumResolucion.Text;

                    try
                    {
                        using (ObsEmpleadoBD ObsEmpleadoBD = new ObsEmpleadoBD(Motor))
                        {
                            if (sModo == "I")
                            {
                                // In insert mode, the consecutive number is computed from the
                                // employee code before the duplicate check.
                                dConsecutivo = ClasesGeneralesBD.CalculaConsecutivoObs(decimal.Parse(txtCodEmpleado.Text));
                                // A duplicate is the same employee, type and observation date. A
                                // duplicate throws an ApplicationException, which the first catch
                                // below turns into the shown message, and the redirect is skipped.
                                if (!ObsEmpleadoBD.ExistenDatosDuplicados(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodObsEmpleadoTipo.SelectedItem.Value),
                                    Fecha.ParseFecha(txtObsEmpleadoFecha.Text)))
                                    ObsEmpleadoBD.Insertar(decimal.Parse(txtCodEmpleado.Text), dConsecutivo, Fecha.ParseFecha(txtObsEmpleadoFecha.Text), decimal.Parse(ddlCodObsEmpleadoTipo.SelectedItem.Value),
                                        decimal.Parse(txtCodEmpleadoResponsable.Text), oObs, oCodAccionTipo, oFechaIni, oFechaFin, oValor, oFechaResolucion, oNumResolucion);
                                else throw new ApplicationException("Registro ya existe en la Base de Datos");

                                // Leaves the form only after a successful save; a failed save
                                // stays on the page with its message.
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                            if (sModo == "U")
                            {
                                // In update mode the key comes from the query string, not from the
                                // text boxes. The employee box is read-only in this mode because
                                // CargarDatos locks it.
                                dConsecutivo = decimal.Parse(Page.Request.Params["Consecutivo"]);
                                ObsEmpleadoBD.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), dConsecutivo, Fecha.ParseFecha(txtObsEmpleadoFecha.Text), decimal.Parse(ddlCodObsEmpleadoTipo.SelectedItem.Value),
                                    decimal.Parse(txtCodEmpleadoResponsable.Text), oObs, oCodAccionTipo, oFechaIni, oFechaFin, oValor, oFechaResolucion, oNumResolucion);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                    }
                    catch (ApplicationException eAp)
                    {
                        // Both branches pass the exception through UtilHGPrc.EventoCatch and show
                        // the text it returns.
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eAp, "PP", "ObsEmpleadoUC");
                    }
                    catch (Exception eGen)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eGen, "PP", "ObsEmpleadoUC");
                    }
                }
                else
                    lblMensajes.Text = sMensaje;
            }
            finally
            {
                // Runs whether validation failed, the save threw or the redirect completed.
                ClasesGeneralesBD.Dispose();
            }
        }

        /// <summary>
        /// Shows the concept linked to the chosen action type as "code - name" in lblNovedad, and
        /// enables the novelty-type list when there is a concept.
        /// </summary>
        private void ddlCodAccionTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodAccionTipo.SelectedItem.Value != "")
            {
                using (ObsEmpleadoBD ObsEmpleadoBD = new ObsEmpleadoBD(Motor))
                    if (ObsEmpleadoBD.CalculaCodConcepto(decimal.Parse(ddlCodAccionTipo.SelectedItem.Value)) != "")
                    {
                        lblNovedad.Text = ObsEmpleadoBD.CalculaCodConcepto(decimal.Parse(ddlCodAccionTipo.SelectedItem.Value)) + " - " + ObsEmpleadoBD.CalculaConcepto(decimal.Parse(ddlCodAccionTipo.SelectedItem.Value));
                        // The list is enabled here and never disabled in this handler, so choosing
                        // an action without a concept later leaves it enabled.
                        ddlTipoNovedad.Enabled = true;
                    }
                    else
                        lblNovedad.Text = "No hay Novedad";
            }
            else lblMensajes.Text = "No hay Novedad";
        }
        /// <summary>
        /// Loads the value rules for the current sConcepto into ddlValor and lblUnidad, and swaps
        /// the free-text value panel for the list panel. It does nothing when the concept matches
        /// the one loaded last time.
        /// </summary>
        public void ConfigurarReglasNovedad()
        {
            if (sCodConceptoAnt != sConcepto)
            {
                using (var oReglaNovedad = new ReglaNovedadBD(Motor))
                {
                    // Records the concept before loading, so a second call with the same concept
                    // does not add the extra items again.
                    sCodConceptoAnt = sConcepto;
                    pnlValor.Visible = false;
                    pnlValor1.Visible = true;
                    oReglaNovedad.Cargar(sConcepto, ddlValor);
                    lblUnidad.Text = oReglaNovedad.Unidad();
                    // The extra item is added after Cargar fills the list, so it goes at the end.
                    // When the rule has values, a "Seleccionar" entry with value "0" is added and
                    // selected; otherwise a blank entry with value "0" is added.
                    if (oReglaNovedad.Valores() != "")
                    {
                        ListItem oItem = new ListItem("Seleccionar", "0");
                        ddlValor.Items.Add(oItem);
                        ddlValor.SelectedIndex = ddlValor.Items.IndexOf(ddlValor.Items.FindByValue("0"));
                    }
                    else
                    {
                        ListItem oItem = new ListItem("", "0");
                        ddlValor.Items.Add(oItem);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the name only for a non-empty numeric code. Example: "12a" gives the
        /// invalid-code message with no lookup, and a numeric code that is not found gives "El
        /// Empleado no existe".
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            string sMensaje;

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                if ((txtCodEmpleado.Text != "") && (Validar.EsNumero(txtCodEmpleado.Text)))
                    sEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            lblMensajes.Text = "";
            // The name and the message are cleared first, so text from an earlier code never stays
            // next to a new one.
            txtEmpleado.Text = "";
            sMensaje = "";
            if ((txtCodEmpleado.Text == "") || (!Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Código del Empleado no es válido";
            if ((sMensaje == "") && (txtCodEmpleado.Text != ""))
                if (sEmpleado != "")
                    txtEmpleado.Text = sEmpleado;
                else
                    sMensaje = "El Empleado no existe";
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same lookup and messages as the employee handler, for the responsible employee's code
        /// and name boxes.
        /// </summary>
        private void txtCodEmpleadoResponsable_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            string sMensaje;
            using(ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                if ((txtCodEmpleadoResponsable.Text != "") && (Validar.EsNumero(txtCodEmpleadoResponsable.Text)))
                    sEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleadoResponsable.Text));

            lblMensajes.Text = "";
            txtEmpleadoResponsable.Text = "";
            sMensaje = "";
            if ((txtCodEmpleadoResponsable.Text == "") || (!Validar.EsNumero(txtCodEmpleadoResponsable.Text)))
                sMensaje = "El Código del Empleado Responsable no es válido";
            if ((sMensaje == "") && (txtCodEmpleadoResponsable.Text != ""))
                if (sEmpleado != "")
                    txtEmpleadoResponsable.Text = sEmpleado;
                else
                    sMensaje = "El Empleado Responsable no existe";

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Loads one observation by employee and consecutive number into the form. Any count other
        /// than exactly one row shows the count and leaves the fields empty.
        /// </summary>
        public void CargarDatos(decimal CodEmpleado, decimal Consecutivo)
        {
            try
            {
                using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                    using (ObsEmpleadoBD ObsEmpleadoBD = new ObsEmpleadoBD(Motor))
                    {
                        ObsEmpleadoBD.Seleccionar(CodEmpleado, Consecutivo);
                        ObsEmpleadoDs.ObsEmpleado_TPPDataTable Tabla = (ObsEmpleadoDs.ObsEmpleado_TPPDataTable)ObsEmpleadoBD.DataSource;
                        if (Tabla.Rows.Count == 1)
                        {
                            ObsEmpleadoDs.ObsEmpleado_TPPRow Fila = (ObsEmpleadoDs.ObsEmpleado_TPPRow)Tabla.Rows[0];
                            txtCodEmpleado.Text = Fila.CodEmpleado.ToString();
                            // The employee code is part of the key, so it and its search button
                            // are locked while editing.
                            txtCodEmpleado.ReadOnly = true;
                            btnCodEmpleado.Enabled = false;
                            txtEmpleado.Text = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                            txtObsEmpleadoFecha.Text = Fila.ObsEmpleadoFecha.ToShortDateString();
                            // When the stored type is not in the list, FindByValue returns null
                            // and IndexOf gives -1, which clears the selection.
                            ddlCodObsEmpleadoTipo.SelectedIndex = ddlCodObsEmpleadoTipo.Items.IndexOf(ddlCodObsEmpleadoTipo.Items.FindByValue(Fila.CodObsEmpleadoTipo.ToString()));
                            txtCodEmpleadoResponsable.Text = Fila.CodEmpleadoResponsable.ToString();
                            txtEmpleadoResponsable.Text = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleadoResponsable.Text));
                            // Nullable columns are checked with the typed Is...Null methods first,
                            // because reading a null column from a typed row throws.
                            if (!Fila.IsObsNull())
                                txtObs.Text = Fila.Obs;
                            if (!Fila.IsCodAccionTipoNull())
                                ddlCodAccionTipo.SelectedIndex = ddlCodAccionTipo.Items.IndexOf(ddlCodAccionTipo.Items.FindByValue(Fila.CodAccionTipo.ToString()));
                            if (!Fila.IsFechaIniNull())
                                txtFechaIni.Text = Fila.FechaIni.ToShortDateString();
                            if (!Fila.IsFechaFinNull())
                                txtFechaFin.Text = Fila.FechaFin.ToShortDateString();
                            if (!Fila.IsValorNull())
                                txtValor.Text = Fila.Valor.ToString();
                            if (!Fila.IsFechaResolucionNull())
                                txtFechaResolucion.Text = Fila.FechaResolucion.ToShortDateString();
                            if (!Fila.IsNumResolucionNull())
                                txtNumResolucion.Text = Fila.NumResolucion;
                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + Tabla.Rows.Count.ToString();
                    }
            }
            catch (ApplicationException eAp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eAp, "PP", "ObsEmpleadoUC");
            }
            catch (Exception eGen)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eGen, "PP", "ObsEmpleadoUC");
            }
        }

        public override void Configuracion()
        {
            // Passes four true flags to the base class button setup, which decides which buttons
            // the page shows.
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the record whose key was saved in the hidden fields during the first load in
        /// update mode, then redirects with "S" and "D". In insert mode those fields are empty and
        /// nothing happens.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary < string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdConsecutivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (ObsEmpleadoBD ObsEmpleadoBD = new ObsEmpleadoBD(Motor))
                    {
                        ObsEmpleadoBD.Borrar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException eAp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eAp, "PP", "ObsEmpleadoUC.");
            }
            catch (Exception eGen)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, eGen, "PP", "ObsEmpleadoUC.");
            }
        }
    }
}
