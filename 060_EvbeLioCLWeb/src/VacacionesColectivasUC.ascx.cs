/*
 * Web Forms user control for creating, editing and deleting a collective‑vacation record, or a
 * simulated one when the request's "Caso" parameter is "simulada". Page_Load reads the mode ("I"
 * insert, "U" update) and the record key from request parameters, then fills the form from the
 * database on first load. Configuration entry 6258 picks which day count the user types: "C" or
 * "D" means calendar days, anything else means business days. The user must press Calcular so that
 * CalcularFecha fills in the end date, return date and the other day count before btnAceptar_Click
 * validates and saves. Motor is created in the Init handlers and used by every later handler, so
 * Init must run before them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Web.Helpers;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Editable form for one vacation record. The host page's buttons call into it through the
    /// overridden Configuracion and Eliminar.
    /// </summary>
    public class VacacionesColectivasUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaLiquidacion;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoFecha;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoNumero;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Label lCodActoAdministrativo;
        protected System.Web.UI.WebControls.Label lActoAdministrativoFecha;
        protected System.Web.UI.WebControls.Label lActoAdministrativoNumero;
        protected System.Web.UI.WebControls.HiddenField hdCodVacacionesColectivas;
        protected System.Web.UI.WebControls.TextBox txtDiasCalendario;
        protected System.Web.UI.WebControls.TextBox txtFechaFinal;
        protected System.Web.UI.WebControls.TextBox txtFechaRetorno;
        protected System.Web.UI.WebControls.TextBox txtDiasHabiles;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.WebControls.Button btnCalcular;
        protected System.Web.UI.WebControls.Button btnLimpiar;
        /// <summary>
        /// Business engine built from the session's "Certificado" during Init. Validation, loading,
        /// saving, deletion and date calculation all depend on it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Value of the "Modo" request parameter, read on every load. "I" inserts and "U" updates.
        /// Any other value makes btnAceptar_Click throw "Modo no valido".
        /// </summary>
        private string sModo;
        protected System.Web.UI.WebControls.TextBox txtEstado;
        protected System.Web.UI.WebControls.Label lblCodVacacionesColectivas;
        protected System.Web.UI.WebControls.TextBox txtVacacionesColectivas;
        /// <summary>
        /// Key of the record being edited or deleted, parsed from the hidden field in Page_Load. It
        /// stays 0 when no key parameter is present.
        /// </summary>
        private decimal dCodVacacionesColectivas;
        /// <summary>
        /// Value of the "Caso" request parameter. "simulada" switches loading to the simulated
        /// tables and is passed to every process call so it can choose between them.
        /// </summary>
        private string scaso;

        /// <summary>
        /// Upper‑cased value of configuration entry 6258, read on each load. Every handler compares
        /// it with "C", "D" and "H" to decide which day box is the input.
        /// </summary>
        public string CampoHabilitado = string.Empty;

        #region Eventos de la pagina

        /// <summary>
        /// Runs on every request after Init. It validates the antiforgery token, reads the
        /// parameters and the day‑mode setting, and loads data only on the first request.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The token is only checked on postbacks. When it fails, the message is set and
                // the exception is rethrown, so none of the loading below runs.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = this.Page.Request.Params["Modo"];
            // The default "C" applies when the entry is unset. Upper‑casing means a stored "c"
            // behaves like "C".
            CampoHabilitado = Motor.LeerConfiguracion(6258, "C").ToUpper();

            scaso = this.Page.Request.Params["Caso"];

            // Runs on every request. On postbacks this is the only step that re‑enables the input
            // box for the configured mode. The first‑load block below disables both boxes again
            // before enabling one.
            if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
                txtDiasCalendario.Enabled = true;
            else
                txtDiasHabiles.Enabled = true;

            if (scaso == "simulada")
                lblCodVacacionesColectivas.Text = "Novedad Vacaciones Simuladas";

            // A simulated record is keyed by "CodVacacionesSimuladas", and any other record by
            // "CodVacacionesColectivas". The parameter's presence is tested case‑insensitively,
            // and its value must be a decimal or decimal.Parse throws outside any catch.
            if (scaso == "simulada" && ExisteVariableSesion("CodVacacionesSimuladas"))
            {
                hdCodVacacionesColectivas.Value = this.Page.Request.Params["CodVacacionesSimuladas"];
                dCodVacacionesColectivas = decimal.Parse(hdCodVacacionesColectivas.Value);
            }
            else if (ExisteVariableSesion("CodVacacionesColectivas"))
            {
                hdCodVacacionesColectivas.Value = this.Page.Request.Params["CodVacacionesColectivas"];
                dCodVacacionesColectivas = decimal.Parse(hdCodVacacionesColectivas.Value);
            }

            // The first request binds the administrative‑act list, sets which day box is editable
            // and, in update mode, loads the record. Postbacks keep those values from view state.
            if (!Page.IsPostBack)
            {
                // AgregarSeleccionar is set before CargarDatos so the list is bound with that
                // option included. Lists bound in this way are what CargarDatos later searches
                // with FindByValue.
                ActoAdministrativoLsSel dt = new ActoAdministrativoLsSel(Motor, false);
                dt.AgregarSeleccionar = true;
                dt.CargarDatos();
                this.ddlCodActoAdministrativo.DataSource = dt.DataSource;
                this.ddlCodActoAdministrativo.DataTextField = dt.DataTextField;
                this.ddlCodActoAdministrativo.DataValueField = dt.DataValueField;
                this.ddlCodActoAdministrativo.DataBind();

                // Both boxes are disabled first so that exactly one ends up enabled. In insert
                // mode the box that is not typed into is also emptied.
                txtDiasHabiles.Enabled = false;
                txtDiasCalendario.Enabled = false;

                if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
                {
                    txtDiasCalendario.Enabled = true;
                    if (sModo != "U")
                        txtDiasHabiles.Text = string.Empty;
                }
                else
                {
                    txtDiasHabiles.Enabled = true;
                    if (sModo != "U")
                        txtDiasCalendario.Text = string.Empty;
                }

                // Update mode loads the stored record. The simulated case reads a different table
                // with the same column layout.
                if(sModo == "U")
                {
                    if(scaso == "simulada")
                        CargarDatosSimulacion();
                    else
                        CargarDatos();
                }
            }
        }

        /// <summary>
        /// Scans Request.Params, which includes query string and form values, for a key equal to
        /// Variable ignoring case. It returns true at the first match and false when nothing
        /// matches or the collection is empty.
        /// </summary>
        private bool ExisteVariableSesion(string Variable)
        {
            bool bInd = false;
            // The keys are compared through ToUpper, so "codvacacionescolectivas" matches
            // "CodVacacionesColectivas".
            for (int iBus = 0; iBus < this.Page.Request.Params.Count; iBus++)
            {
                if (Variable.ToUpper() == this.Page.Request.Params.Keys[iBus].ToUpper())
                {
                    bInd = true;
                    break;
                }
            }
            return bInd;
        }

        #region Código generado por el Diseñador de Web Forms
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Init handlers it attaches are
        /// already in place when base.OnInit raises Init.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesColectivasUC_Init);
            this.txtFechaIni.TextChanged += new System.EventHandler(this.txtFechaIni_TextChanged);
            this.txtFechaFinal.TextChanged += new System.EventHandler(this.txtFechaFinal_TextChanged);
            this.txtFechaRetorno.TextChanged += new System.EventHandler(this.txtFechaRetorno_TextChanged);
            this.txtDiasHabiles.TextChanged += new System.EventHandler(this.txtDiasHabiles_TextChanged);
            this.txtDiasCalendario.TextChanged += new System.EventHandler(this.txtDiasCalendario_TextChanged);
            this.btnCalcular.Click += new System.EventHandler(this.btnCalcular_Click);
            this.btnLimpiar.Click += new System.EventHandler(this.btnLimpiar_Click);
            this.Init += new System.EventHandler(this.VacacionescolectivasUC_Init);
            this.txtFechaLiquidacion.TextChanged += new System.EventHandler(this.txtFechaLiquidacion_TextChanged);
        }
        #endregion
        // ********************************************************** //
        // Ajuste para que el UserControl pueda usar el motor de negocios.
        // ********************************************************** //
        private void VacacionescolectivasUC_Init(object sender, System.EventArgs e)
        {
            // This Init handler runs after VacacionesColectivasUC_Init, because it was attached to
            // Init later. The Motor it builds replaces the one created there, and this one is what
            // the rest of the request uses.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            UtilHGBD Util = new UtilHGBD(Motor);
            // When "CLAAVacColec" is mandatory, the three administrative‑act labels get the
            // FormaEtiqueta class. ValidarFormulario checks the same setting to require those
            // fields.
            if (Util.EsObligatorio("CLAAVacColec"))
            {
                lCodActoAdministrativo.CssClass = "FormaEtiqueta";
                lActoAdministrativoFecha.CssClass = "FormaEtiqueta";
                lActoAdministrativoNumero.CssClass = "FormaEtiqueta";
            }
            // The helper is disposed right after the check. Motor stays alive for the rest of the
            // request.
            Util.Dispose();
        }
        #endregion

        #region Eventos de los Controles

        /// <summary>
        /// Saves the form. It validates first, turns the optional fields into DBNull when empty,
        /// then inserts or updates depending on sModo and redirects back on success.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                // DBNull.Value marks "not supplied" for each optional column. Each one is replaced
                // only when its box has text.
                object CodActoAdministrativo = DBNull.Value;
                object ActoAdministrativoFecha = DBNull.Value;
                object ActoAdministrativoNumero = DBNull.Value;
                object oFechaFinal = DBNull.Value;
                object oFechaRetorno = DBNull.Value;
                object oDiasHabiles = DBNull.Value;
                object oObservacion = DBNull.Value;

                // Any rule violation throws ApplicationException here. The exception lands in the
                // catch below, which shows a message, so nothing is saved.
                ValidarFormulario();

                // An empty selected value means no act was chosen, and the column is sent as
                // DBNull.
                if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                    CodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);

                if (txtActoAdministrativoFecha.Text != "")
                    ActoAdministrativoFecha = DateTime.Parse(txtActoAdministrativoFecha.Text);

                if (txtActoAdministrativoNumero.Text != "")
                    ActoAdministrativoNumero = txtActoAdministrativoNumero.Text;

                // IsNullOrWhiteSpace is used here, unlike the act fields above, so a box holding
                // only spaces is also treated as empty.
                if (!string.IsNullOrWhiteSpace(txtFechaFinal.Text))
                    oFechaFinal = DateTime.Parse(txtFechaFinal.Text);

                if (!string.IsNullOrWhiteSpace(txtFechaRetorno.Text))
                    oFechaRetorno = DateTime.Parse(txtFechaRetorno.Text);

                // The business‑day count is passed on as the raw text, not as a number.
                if (!string.IsNullOrWhiteSpace(txtDiasHabiles.Text))
                    oDiasHabiles = txtDiasHabiles.Text;

                if (!string.IsNullOrWhiteSpace(txtObs.Text))
                    oObservacion = txtObs.Text;

                // The process object is disposed after the insert or update whether the call
                // succeeds or throws.
                using (VacacionesColectivasPrc VacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
                {
                    if (sModo == "I")
                    {
                        // Start date, liquidation date and calendar days are parsed
                        // unconditionally, so in business‑day mode the calendar count must already
                        // have been filled by CalcularFecha. ValidarFormulario enforces this by
                        // requiring the end and return dates.
                        VacacionesColectivasPrc.Insertar(txtVacacionesColectivas.Text, DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaLiquidacion.Text), decimal.Parse(txtDiasCalendario.Text), CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, oFechaFinal, oFechaRetorno, oDiasHabiles, oObservacion, scaso);
                        // The redirect runs only when Insertar returned without throwing.
                        base.RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else if (sModo == "U")
                    {
                        // Update passes the stored key and the Estado text loaded by CargarDatos,
                        // plus the same fields as the insert.
                        VacacionesColectivasPrc.Actualizar(dCodVacacionesColectivas, txtVacacionesColectivas.Text, DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaLiquidacion.Text), decimal.Parse(txtDiasCalendario.Text), txtEstado.Text, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, oFechaFinal, oFechaRetorno, oDiasHabiles, oObservacion, scaso);
                        base.RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else
                        throw new ApplicationException("Modo no valido");
                }
            }
            catch (ApplicationException ex)
            {
                // Validation messages and unexpected errors are both passed through
                // UtilHGPrc.EventoCatch. Its return value is shown to the user.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// Throws ApplicationException at the first broken rule, in this order: description, the
        /// typed day count, start date, computed end and return dates, day range, administrative
        /// act when required, liquidation date, and finally the frequency checks.
        /// </summary>
        private void ValidarFormulario()
        {
            int IntDiasCalendario = 0;
            int IntDiasHabiles = 0;

            // Only an exactly empty description is rejected. Whitespace passes.
            if (txtVacacionesColectivas.Text == "")
                throw new ApplicationException("La descripcion de vacaciones colectivas no es valida");

            // In "C" or "D" mode the calendar count must be numeric. In "H" mode the business
            // count must be numeric. For any other setting neither is checked here, but the range
            // check further down still applies to business days.
            if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
            {
                if (txtDiasCalendario.Text == "" || !Validar.EsNumero(txtDiasCalendario.Text))
                    throw new ApplicationException("El campo de dias calendario no es valido");
            }
            else if (CampoHabilitado.Equals("H"))
            {
                if (txtDiasHabiles.Text == "" || !Validar.EsNumero(txtDiasHabiles.Text))
                    throw new ApplicationException("El campo de dias habiles no es valido");
            }

            // The start date is required and must parse as a date. The second start‑date check
            // below repeats the date test.
            if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial no es valida");

            if (!Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La Fecha inicio NO es valida");

            // Empty end or return dates mean Calcular was not run, or was cleared by ControlFechas
            // or LimpiarFechas after a change, so saving is refused.
            if (txtFechaFinal.Text == "")
                throw new ApplicationException("Debe calcular las fechas final y fecha retorno antes de guardar.");

            if (txtFechaRetorno.Text == "")
                throw new ApplicationException("Debe calcular las fechas final y fecha retorno antes de guardar.");


            // int.Parse is used here even though the earlier check used Validar.EsNumero. The
            // integer parse is what the range check below relies on.
            if (!string.IsNullOrWhiteSpace(txtDiasCalendario.Text))
                IntDiasCalendario = int.Parse(txtDiasCalendario.Text);

            if (!string.IsNullOrWhiteSpace(txtDiasHabiles.Text))
                IntDiasHabiles = int.Parse(txtDiasHabiles.Text);

            if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
            {
                // The upper limit comes from configuration entry 6259, with "15" as the default.
                // With 15, a count of 16 throws, while 1 and 15 pass.
                if (IntDiasCalendario < 1 || IntDiasCalendario > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                    throw new ApplicationException("El valor de dias calendario debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));
            }
            else
            {
                if (IntDiasHabiles < 1 || IntDiasHabiles > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                    throw new ApplicationException("El valor de dias habiles debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));
            }

            // The administrative date, number and act are required only when "CLAAVacColec" is
            // mandatory. Otherwise they are optional and validated nowhere.
            UtilHGBD Util = new UtilHGBD(Motor);
            if (Util.EsObligatorio("CLAAVacColec"))
            {
                if (txtActoAdministrativoFecha.Text != "")
                {
                    if (!Validar.EsFecha(txtActoAdministrativoFecha.Text))
                        throw new ApplicationException("El campo fecha acto administrativo no es válido.");
                }
                else
                    throw new ApplicationException("El campo fecha acto administrativo no puede ser vacio.");

                if (txtActoAdministrativoNumero.Text != "")
                {
                    if (!Validar.EsNumero(txtActoAdministrativoNumero.Text))
                        throw new ApplicationException("El campo número acto administrativo no es válido.");
                }
                else
                    throw new ApplicationException("El campo número acto administrativo no puede ser vacio.");

                // DropDownList.Text returns the selected value, so this rejects an empty selected
                // value.
                if (string.IsNullOrWhiteSpace(ddlCodActoAdministrativo.Text))
                    throw new ApplicationException("El campo Acto Administrativo no puede ser vacio.");
            }

            // The liquidation date is checked last among the fields because the frequency
            // calculation below parses it.
            if (txtFechaLiquidacion.Text == "" || !Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La fecha de liquidacion no es valida");

            // Only simulated records also run the frequency calculation for the start date,
            // labelled "Inicial". Any exception from it stops the save the same way a validation
            // failure does.
            if(scaso == "simulada")
            {
                if (!string.IsNullOrWhiteSpace(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
                    CalcularFrecuencua(DateTime.Parse(txtFechaIni.Text), "Inicial");
            }

            // Always runs the frequency calculation for the liquidation date, labelled
            // "Liquidación", before the save proceeds.
            if (!string.IsNullOrWhiteSpace(txtFechaLiquidacion.Text) && Validar.EsFecha(txtFechaLiquidacion.Text))
                CalcularFrecuencua(DateTime.Parse(txtFechaLiquidacion.Text), "Liquidación");
        }

        /// <summary>
        /// Fills the form from the collective‑vacation record with key dCodVacacionesColectivas.
        /// Errors, including the state check at the end, are shown in lblMensajes instead of being
        /// thrown.
        /// </summary>
        public void CargarDatos()
        {
            try
            {
                // The database object is disposed when loading ends, including when the code
                // throws.
                using (VacacionesColectivasBD vacacionescolectivasbd = new VacacionesColectivasBD(Motor))
                {
                    vacacionescolectivasbd.Seleccionar(dCodVacacionesColectivas);
                    VacacionesColectivasDs.VacacionesColectivasDataTable TablaVacacionesColectivas = (VacacionesColectivasDs.VacacionesColectivasDataTable)vacacionescolectivasbd.TablaVacacionesColectivas;
                    // Exactly one row is required. For a missing key the message reports
                    // "Registros leidos = 0".
                    if (TablaVacacionesColectivas.Rows.Count != 1)
                        throw new ApplicationException("No se puede editar. Registros leidos = " + TablaVacacionesColectivas.Rows.Count.ToString());
                    VacacionesColectivasDs.VacacionesColectivasRow DR = (VacacionesColectivasDs.VacacionesColectivasRow)TablaVacacionesColectivas.Rows[0];

                    txtVacacionesColectivas.Text = DR.VacacionesColectivas;
                    // Day counts are rounded to whole numbers for display.
                    if (!DR.IsDiasCalendarioNull())
                        txtDiasCalendario.Text = Math.Round(DR.DiasCalendario).ToString();
                    if (!DR.IsFechaIniNull())
                        txtFechaIni.Text = DR.FechaIni.ToShortDateString();

                    // Stored results are shown only when end date, return date and business days
                    // are all present. Otherwise CalcularFecha recomputes them from the start date
                    // and day count loaded just above.
                    if (!DR.IsFECHAFINALNull() && !DR.IsFECHARETORNONull() && !DR.IsDIASHABILESNull())
                    {
                        if (!DR.IsFECHAFINALNull())
                            txtFechaFinal.Text = DR.FECHAFINAL.ToShortDateString();
                        if (!DR.IsFECHARETORNONull())
                            txtFechaRetorno.Text = DR.FECHARETORNO.ToShortDateString();
                        if (!DR.IsDIASHABILESNull())
                            txtDiasHabiles.Text = Math.Round(DR.DIASHABILES).ToString();
                        if (!DR.IsOBSERVACIONNull())
                            txtObs.Text = DR.OBSERVACION.ToString();

                        // The clear button is shown only when computed dates are on screen.
                        btnLimpiar.Enabled = true;
                        btnLimpiar.Visible = true;
                    }
                    else
                    {
                        // The liquidation date and act fields are not filled yet when this runs.
                        // CalcularFecha uses only the start date and the day boxes, and reports
                        // its own errors in lblMensajes.
                        CalcularFecha();
                    }

                    // These fields are filled after the date block in either case. The end and
                    // return dates are set again from the row when present, replacing any values
                    // CalcularFecha computed.
                    if (!DR.IsFechaLiquidacionNull())
                        txtFechaLiquidacion.Text = DR.FechaLiquidacion.ToShortDateString();
                    // If the stored code is not in the list, FindByValue returns null, IndexOf
                    // gives -1, and no item stays selected.
                    if (!DR.IsCodActoAdministrativoNull())
                        ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(this.ddlCodActoAdministrativo.Items.FindByValue(DR.CodActoAdministrativo.ToString()));
                    if (!DR.IsActoAdministrativoFechaNull())
                        txtActoAdministrativoFecha.Text = DR.ActoAdministrativoFecha.ToShortDateString();
                    if (!DR.IsActoAdministrativoNumeroNull())
                        txtActoAdministrativoNumero.Text = DR.ActoAdministrativoNumero.ToString();

                    if (!DR.IsFECHAFINALNull())
                        txtFechaFinal.Text = DR.FECHAFINAL.ToShortDateString();
                    if (!DR.IsFECHARETORNONull())
                        txtFechaRetorno.Text = DR.FECHARETORNO.ToShortDateString();

                    if (!DR.IsEstadoNull())
                        txtEstado.Text = DR.Estado;

                    // Editing is allowed only in state "I". Otherwise the data stays on screen,
                    // but the message explains why it cannot be edited. A row with a null Estado
                    // leaves the box empty and also fails this check.
                    if (txtEstado.Text != "I")
                        throw new ApplicationException("El proceso debe encontrarse en estado I (Inicial) para poderse editar. Estado actual: " + txtEstado.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// Same steps as CargarDatos, but it reads the simulated‑vacation table through
        /// VacacionesSimuladasBD. It is chosen in Page_Load when scaso is "simulada".
        /// </summary>
        public void CargarDatosSimulacion()
        {
            try
            {
                using (VacacionesSimuladasBD vacacionessimuladabd = new VacacionesSimuladasBD(Motor))
                {
                    vacacionessimuladabd.Seleccionar(dCodVacacionesColectivas);
                    VacacionesSimuladasDs.VacacionesSimuladasDataTable TablaVacacionesSimuladas = (VacacionesSimuladasDs.VacacionesSimuladasDataTable)vacacionessimuladabd.TablaVacacionesSimuladas;
                    // Requires exactly one simulated row for the key.
                    if (TablaVacacionesSimuladas.Rows.Count != 1)
                        throw new ApplicationException("No se puede editar. Registros leidos = " + TablaVacacionesSimuladas.Rows.Count.ToString());
                    VacacionesSimuladasDs.VacacionesSimuladasRow DR = (VacacionesSimuladasDs.VacacionesSimuladasRow)TablaVacacionesSimuladas.Rows[0];

                    // The simulated description column fills the same description box used for
                    // collective records.
                    txtVacacionesColectivas.Text = DR.VacacionesSimuladas;
                    if (!DR.IsDiasCalendarioNull())
                        txtDiasCalendario.Text = Math.Round(DR.DiasCalendario).ToString();
                    if (!DR.IsFechaIniNull())
                        txtFechaIni.Text = DR.FechaIni.ToShortDateString();

                    // The stored dates are used when all three are present. Otherwise
                    // CalcularFecha recomputes them.
                    if (!DR.IsFECHAFINALNull() && !DR.IsFECHARETORNONull() && !DR.IsDIASHABILESNull())
                    {
                        if (!DR.IsFECHAFINALNull())
                            txtFechaFinal.Text = DR.FECHAFINAL.ToShortDateString();
                        if (!DR.IsFECHARETORNONull())
                            txtFechaRetorno.Text = DR.FECHARETORNO.ToShortDateString();
                        if (!DR.IsDIASHABILESNull())
                            txtDiasHabiles.Text = Math.Round(DR.DIASHABILES).ToString();
                        if (!DR.IsOBSERVACIONNull())
                            txtObs.Text = DR.OBSERVACION.ToString();

                        btnLimpiar.Enabled = true;
                        btnLimpiar.Visible = true;
                    }
                    else
                    {
                        CalcularFecha();
                    }

                    if (!DR.IsFechaLiquidacionNull())
                        txtFechaLiquidacion.Text = DR.FechaLiquidacion.ToShortDateString();
                    if (!DR.IsCodActoAdministrativoNull())
                        ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(this.ddlCodActoAdministrativo.Items.FindByValue(DR.CodActoAdministrativo.ToString()));
                    if (!DR.IsActoAdministrativoFechaNull())
                        txtActoAdministrativoFecha.Text = DR.ActoAdministrativoFecha.ToShortDateString();
                    if (!DR.IsActoAdministrativoNumeroNull())
                        txtActoAdministrativoNumero.Text = DR.ActoAdministrativoNumero.ToString();

                    if (!DR.IsFECHAFINALNull())
                        txtFechaFinal.Text = DR.FECHAFINAL.ToShortDateString();
                    if (!DR.IsFECHARETORNONull())
                        txtFechaRetorno.Text = DR.FECHARETORNO.ToShortDateString();

                    if (!DR.IsEstadoNull())
                        txtEstado.Text = DR.Estado;

                    // The "I" state rule applies to simulated records too.
                    if (txtEstado.Text != "I")
                        throw new ApplicationException("El proceso debe encontrarse en estado I (Inicial) para poderse editar. Estado actual: " + txtEstado.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// Ajuste para que el UserControl pueda usar el motor de negocios.
        /// </summary>
        private void VacacionesColectivasUC_Init(object sender, System.EventArgs e)
        {
            // Runs first among the Init handlers. The handler attached after it builds Motor again
            // from the same session certificate.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);

        }

        /// <summary>
        /// Configuración de los botones en el UserControl.
        /// </summary>
        public override void Configuracion()
        {
            // State "P" passes false as the second argument to ConfigurarBotones, and every other
            // state passes true. For example, "I" gives estado 1, and Convert.ToBoolean(1) is
            // true.
            int estado;
            if (txtEstado.Text == "P")
                estado = 0;
            else
                estado = 1;

            base.ConfigurarBotones(true, Convert.ToBoolean(estado), true, true);

        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                // With an empty hidden key nothing is deleted, no message is shown and no redirect
                // happens.
                if (!hdCodVacacionesColectivas.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    decimal dCodPeriodoDetalle = decimal.Parse(hdCodVacacionesColectivas.Value);

                    // The deletion runs inside a transaction that is committed only after Borrar
                    // returns.
                    Motor.BeginTransaction();
                    using (VacacionesColectivasPrc vacacionescolectivasPRC = new VacacionesColectivasPrc(Motor))
                    {
                        // scaso tells the process whether the key belongs to a collective or a
                        // simulated record.
                        vacacionescolectivasPRC.Borrar(dCodPeriodoDetalle, scaso);
                    }
                    Motor.CommitTransaction();

                    // The redirect passes "D" in the fourth argument, where insert and update pass
                    // null.
                    base.RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException ex)
            {
                // The rollback runs only if the transaction is still open, so a failure before
                // BeginTransaction, such as a bad key parse, skips it.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }
        /// <summary>
        /// After the start date or the typed day count changes, clears the computed fields in
        /// update mode, locks them, and enables Calcular so they must be recomputed. It does
        /// nothing unless both the day count and the start date have text.
        /// </summary>
        public void ControlFechas() 
        {
            // In calendar mode the calendar count drives the reset. Otherwise the business count
            // does.
            if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
            {
                if ((!string.IsNullOrWhiteSpace(txtDiasCalendario.Text)) && (!string.IsNullOrWhiteSpace(txtFechaIni.Text)))
                {
                    int intDiasCalendario = int.Parse(txtDiasCalendario.Text);
                    // The reset happens whenever the count is at most the configured maximum
                    // (default 15). A larger count leaves the fields untouched.
                    if (intDiasCalendario < 1 || intDiasCalendario <= Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                    {
                        // Only update mode empties the computed values, because only there were
                        // they loaded from the database.
                        if (sModo == "U")
                        {
                            txtFechaFinal.Text = string.Empty;
                            txtFechaRetorno.Text = string.Empty;
                            txtDiasHabiles.Text = string.Empty;
                        }

                        // The derived business‑day box is disabled along with the dates, so the
                        // user cannot type results by hand.
                        txtFechaFinal.Enabled = false;
                        txtFechaRetorno.Enabled = false;
                        txtDiasHabiles.Enabled = false;
                        btnCalcular.Enabled = true;
                        btnLimpiar.Visible = false;
                    }
                }
            }
            else
            {
                // Business‑day mode resets the derived calendar count and the two dates instead.
                if ((!string.IsNullOrWhiteSpace(txtDiasHabiles.Text)) && (!string.IsNullOrWhiteSpace(txtFechaIni.Text)))
                {
                    int intDiasHabiles = int.Parse(txtDiasHabiles.Text);
                    // Same configured limit as in the calendar branch. For example, with 15, a
                    // count of 10 triggers the reset.
                    if (intDiasHabiles < 1 || intDiasHabiles <= Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                    {
                        if (sModo == "U")
                        {
                            txtDiasCalendario.Text = string.Empty;
                            txtFechaFinal.Text = string.Empty;
                            txtFechaRetorno.Text = string.Empty;
                        }

                        txtDiasCalendario.Enabled = false;
                        txtFechaFinal.Enabled = false;
                        txtFechaRetorno.Enabled = false;
                        btnCalcular.Enabled = true;
                        btnLimpiar.Visible = false;
                    }
                }    
            }
        }

        /// <summary>
        /// A valid start date clears any old message, runs the "Inicial" frequency check for
        /// simulated records, and resets the computed fields through ControlFechas.
        /// </summary>
        private void txtFechaIni_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = string.Empty;
                if (!string.IsNullOrWhiteSpace(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
                {
                    // The frequency check runs before ControlFechas, so if it throws, the computed
                    // fields are not reset and Calcular is disabled by the catch.
                    if (scaso == "simulada")
                        CalcularFrecuencua(DateTime.Parse(txtFechaIni.Text), "Inicial");

                    ControlFechas();
                }
                else
                    throw new ApplicationException("La Fecha inicio NO es valida");
            }
            catch (ApplicationException ex)
            {
                // Calcular is disabled only for ApplicationException. A different exception leaves
                // it as it was.
                btnCalcular.Enabled = false;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// In calendar mode, business days are always derived, so anything typed here is discarded.
        /// In business‑day mode the value is range‑checked before the computed fields are reset.
        /// </summary>
        private void txtDiasHabiles_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Clearing the text undoes manual edits to the derived box.
                if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
                {
                    txtDiasHabiles.Text = string.Empty;
                }
                else
                {
                    // The calendar count is emptied because CalcularFecha will derive it from the
                    // new business‑day value.
                    txtDiasCalendario.Text = string.Empty;
                    lblMensajes.Text = string.Empty;
                    if (!string.IsNullOrWhiteSpace(txtDiasHabiles.Text))
                    {
                        // Non‑numeric text makes int.Parse throw FormatException, which goes to
                        // the general catch and leaves Calcular enabled.
                        int intDiasHabiles = int.Parse(txtDiasHabiles.Text);
                        if (intDiasHabiles < 1 || intDiasHabiles > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                            throw new ApplicationException("El valor de dias habiles debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));

                        // ControlFechas is reached only with a value from 1 to the configured
                        // maximum.
                        ControlFechas();
                    }
                    else
                        throw new ApplicationException("El campo días habiles no puede ser vacio. ");
                }
            }
            catch (ApplicationException ex)
            {
                btnCalcular.Enabled = false;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// The calendar‑mode mirror of txtDiasHabiles_TextChanged. It empties the derived business
        /// count, range‑checks the calendar count and resets the computed fields. In business‑day
        /// mode it discards the typed value.
        /// </summary>
        private void txtDiasCalendario_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
                {
                    txtDiasHabiles.Text = string.Empty;
                    lblMensajes.Text = string.Empty;
                    // Empty or non‑numeric text throws FormatException here. That reaches the
                    // general catch, which shows the message without disabling Calcular.
                    int intDiasCalendario = int.Parse(txtDiasCalendario.Text);
                    if (intDiasCalendario < 1 || intDiasCalendario > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                        throw new ApplicationException("El valor de dias calendario debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));

                    ControlFechas();
                }
                else
                    txtDiasCalendario.Text = string.Empty;
            }
            catch (ApplicationException ex)
            {
                btnCalcular.Enabled = false;
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// A valid return date sends the form through ControlFechas, and an invalid one only shows
        /// a message. These date handlers show the raw exception message instead of going through
        /// EventoCatch.
        /// </summary>
        private void txtFechaRetorno_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtFechaRetorno.Text) && Validar.EsFecha(txtFechaRetorno.Text))
                    ControlFechas();
                else
                    throw new ApplicationException("La Fecha Retorno NO es valida");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Same handling as the return date, applied to the end date.
        /// </summary>
        private void txtFechaFinal_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtFechaFinal.Text) && Validar.EsFecha(txtFechaFinal.Text))
                    ControlFechas();
                else
                    throw new ApplicationException("La Fecha Final NO es valida");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Fills the derived fields from the start date and the typed day count, using the rule set
        /// by CampoHabilitado. Every branch works with calendar code 1. Errors are shown as plain
        /// messages rather than thrown.
        /// </summary>
        public void CalcularFecha()
        {
            DateTime DateFechaIni;
            DateTime DateFechaFinal;
            DateTime DateRetorno;
            decimal DiasNoHabiles;
            // Calendar code 1 is passed to every non‑working‑day and next‑business‑day lookup in
            // this method.
            decimal CodCalendario = 1;

            try
            {
                decimal DiasCalendario;
                decimal DiasHabiles;

                using (VacacionesColectivasPrc VacacionesPro = new VacacionesColectivasPrc(Motor))
                {
                    UtilHGBD Util = new UtilHGBD(Motor);

                    // Mode "C": the end date is the start plus days−1, because the start day
                    // counts. Business days are the calendar days minus non‑working days in that
                    // range. The return date is the next business day after the end.
                    if (CampoHabilitado.Equals("C"))
                    {
                        if (!Validar.EsFecha(txtFechaIni.Text))
                            throw new ApplicationException("La Fecha inicio NO es valida");

                        DiasCalendario = decimal.Parse(txtDiasCalendario.Text);
                        DateFechaIni = DateTime.Parse(txtFechaIni.Text);
                        // For example, 10 calendar days from a given start end 9 days later. If
                        // Util finds 3 non‑working days in that range, 7 business days are shown.
                        DateFechaFinal = DateFechaIni.AddDays((double)DiasCalendario - 1);
                        txtFechaFinal.Text = DateFechaFinal.ToShortDateString();
                        // Both ends of the range are passed, so a non‑working start or end day is
                        // counted.
                        DiasNoHabiles = Util.DiasNoHabiles(CodCalendario, DateFechaIni, DateFechaFinal);
                        DiasHabiles = DiasCalendario - DiasNoHabiles;
                        txtDiasHabiles.Text = DiasHabiles.ToString();
                        // The return date comes from the process object, not from a fixed offset.
                        txtFechaRetorno.Text = VacacionesPro.FechaHabilSiguiente((int)CodCalendario, DateFechaFinal).ToShortDateString();
                    }
                    else if (CampoHabilitado.Equals("H"))
                    {
                        if (!Validar.EsFecha(txtFechaIni.Text))
                            throw new ApplicationException("La Fecha inicio NO es valida");

                        DiasHabiles = decimal.Parse(txtDiasHabiles.Text);
                        DateFechaIni = DateTime.Parse(txtFechaIni.Text);
                        // Mode "H": the end date comes from SumaDiasHabiles. The calendar count is
                        // then the inclusive span, so an end 13 days after the start gives 14.
                        DateFechaFinal = VacacionesPro.SumaDiasHabiles((int)CodCalendario, DateFechaIni, DiasHabiles);
                        txtFechaFinal.Text = DateFechaFinal.ToShortDateString();
                        // The +1 makes the count inclusive, matching the −1 used in mode "C".
                        DiasCalendario = Fecha.DateDiff("D", DateFechaIni, DateFechaFinal) + 1;
                        txtDiasCalendario.Text = DiasCalendario.ToString();
                        txtFechaRetorno.Text = VacacionesPro.FechaHabilSiguiente((int)CodCalendario, DateFechaFinal).ToShortDateString();
                    }
                    else if (CampoHabilitado.Equals("D"))
                    {
                        if (!Validar.EsFecha(txtFechaIni.Text))
                            throw new ApplicationException("La Fecha inicio NO es valida");

                        DiasCalendario = decimal.Parse(txtDiasCalendario.Text);
                        DateFechaIni = DateTime.Parse(txtFechaIni.Text);
                        // Mode "D": the end date comes from Fecha.SumaDias30 instead of plain
                        // AddDays. The business count is still the calendar count minus the
                        // non‑working days from Util.
                        DateFechaFinal = Fecha.SumaDias30(DateFechaIni, (int)DiasCalendario);
                        txtFechaFinal.Text = DateFechaFinal.ToShortDateString();
                        DiasNoHabiles = Util.DiasNoHabiles(CodCalendario, DateFechaIni, DateFechaFinal);
                        DiasHabiles = DiasCalendario - DiasNoHabiles;
                        txtDiasHabiles.Text = DiasHabiles.ToString();
                        // In this mode the return date comes from Fecha.SiguienteDiaMeses30, not
                        // from the calendar lookup used in the other two modes.
                        DateRetorno = Fecha.SiguienteDiaMeses30(DateFechaFinal);
                        txtFechaRetorno.Text = DateRetorno.ToShortDateString();
                    }

                    // For any other CampoHabilitado value no branch runs, yet the clear button is
                    // still shown.
                    btnLimpiar.Enabled = true;
                    btnLimpiar.Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                // Only the message text is shown, so the fields already filled before the failure
                // stay on screen.
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Empties the start date, both day counts and both computed dates, and disables Calcular
        /// and the clear button. The user must enter values again before recalculating.
        /// </summary>
        public void LimpiarFechas()
        {
            // In calendar mode the derived business box is also disabled. The calendar box keeps
            // its enabled state.
            if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
            {
                txtDiasCalendario.Text = string.Empty;
                txtFechaIni.Text = string.Empty;
                txtFechaFinal.Text = string.Empty;
                txtFechaRetorno.Text = string.Empty;
                txtDiasHabiles.Text = string.Empty;
                txtDiasHabiles.Enabled = false;
                btnCalcular.Enabled = false;
                btnLimpiar.Enabled = false;
                btnLimpiar.Visible = false;
            }
            else
            {
                // In business‑day mode the derived calendar box is disabled instead, and the
                // business box stays usable.
                txtDiasCalendario.Text = string.Empty;
                txtDiasCalendario.Enabled = false;
                txtFechaIni.Text = string.Empty;
                txtFechaFinal.Text = string.Empty;
                txtFechaRetorno.Text = string.Empty;
                txtDiasHabiles.Text = string.Empty;
                btnCalcular.Enabled = false;
                btnLimpiar.Enabled = false;
                btnLimpiar.Visible = false;
            }
        }

        /// <summary>
        /// Re‑checks that the typed count is present and within 1 to the configured maximum before
        /// calculating. An empty box gets the same range message as an out‑of‑range value.
        /// </summary>
        private void btnCalcular_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = string.Empty;

                // "C" and "D" check the calendar count. Every other setting checks the business
                // count, even though CalcularFecha only handles "H" among those.
                if (CampoHabilitado.Equals("C") || CampoHabilitado.Equals("D"))
                {
                    if (!string.IsNullOrWhiteSpace(txtDiasCalendario.Text))
                    {
                        int intDiasCalendario = int.Parse(txtDiasCalendario.Text);
                        if (intDiasCalendario < 1 || intDiasCalendario > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                            throw new ApplicationException("El valor de dias calendario debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));
                    }
                    else
                        throw new ApplicationException("El valor de dias calendario debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(txtDiasHabiles.Text))
                    {
                        int intDiasHabiles = int.Parse(txtDiasHabiles.Text);
                        if (intDiasHabiles < 1 || intDiasHabiles > Convert.ToDecimal(Motor.LeerConfiguracion(6259, "15")))
                            throw new ApplicationException("El valor de dias habiles debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15"));
                    }
                    else
                        throw new ApplicationException("El valor de dias habiles debe estar entre 1 y" + Motor.LeerConfiguracion(6259, "15")); 
                }
                // CalcularFecha runs only if the range check passed. Its own errors do not reach
                // the catches here.
                CalcularFecha();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        /// <summary>
        /// Lets the user discard computed values and start over.
        /// </summary>
        private void btnLimpiar_Click(object sender, System.EventArgs e)
        {
            LimpiarFechas();
        }

        /// <summary>
        /// A valid liquidation date immediately runs the "Liquidación" frequency check.
        /// ValidarFormulario repeats this check before saving.
        /// </summary>
        private void txtFechaLiquidacion_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = string.Empty;
                // An empty or invalid date throws, and the message goes through EventoCatch.
                if (!string.IsNullOrWhiteSpace(txtFechaLiquidacion.Text) && Validar.EsFecha(txtFechaLiquidacion.Text))
                    CalcularFrecuencua(DateTime.Parse(txtFechaLiquidacion.Text), "Liquidación");
                else
                    throw new ApplicationException("La Fecha liquidacion NO es valida");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasUC");
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Passes the date, scaso and the date label ("Inicial" or "Liquidación") to
        /// VacacionesColectivasPrc.calcularFrecuencia, disposing the process object afterwards. It
        /// has no catch, so exceptions reach the caller.
        /// </summary>
        public void CalcularFrecuencua(DateTime FechaLiquidacion, string tipofecha) {
          
            using (VacacionesColectivasPrc vacacionesPRC = new VacacionesColectivasPrc(Motor)) {
                vacacionesPRC.calcularFrecuencia(FechaLiquidacion, scaso, tipofecha);
            }
        }

    }
    #endregion


}
