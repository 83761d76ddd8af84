/*
 * A form control for creating or editing one mass transfer request, keyed by a transfer code and a
 * vinculación number, along with its list of up to three destination options. Init builds the
 * shared Motor from the session certificate, and every data class here uses it. Page_Load then
 * copies Modo into sModo: "I" inserts and "U" edits. In "U" mode the first load fills the form
 * from the query string keys and stores those keys in hidden fields, which Eliminar reads later.
 * The option panel chains several steps: a dependency code fills the area list, the area fills the
 * level list, and btnAceptarOpcion_Click inserts the next numbered option. After each option
 * change, CargarGridOpciones rebinds the grid and resets button visibility.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class SolicitudTrasladoMasivoUC : IUserControl
    {
        /// <summary>
        /// Created in SolicitudTrasladoMasivoUC_Init on every request, before Load and before any
        /// postback handler runs, so each handler below can rely on it.
        /// </summary>
        private Motor Motor;
        protected Button btnOpciones;
        protected Button btnCancelar;
        protected Button btnAceptarOpcion;
        protected DropDownList ddlCodNivelDicta;
        protected DropDownList ddlCodAreaEducativa;
        protected TextBox txtDependencia;
        protected Button btnCodDependencia;
        protected TextBox txtCodDependencia;
        protected Panel pnlVacanteOpcion;
        protected DataGrid dgSolicitudTrasladoOpcion;
        protected TextBox txtCodTrasladoMasivo;
        protected Button btnCodTrasladoMasivo;
        protected TextBox txtTrasladoMasivo;
        protected TextBox txtNumVinculacion;
        protected Button btnCodVinculacion;
        protected TextBox txtVinculacion;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected DropDownList ddlEsValida;
        protected TextBox txtCalificacion;
        protected TextBox txtValorCriterio;
        protected LinkButton lkbFormulario;
        protected HiddenField hdCodTrasladoMasivo;
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdEstado;
        /// <summary>
        /// Fields do not survive between requests, so sModo and dOpcion start over on every
        /// postback; sModo is refilled in Page_Load before any click handler reads it.
        /// </summary>
        string sModo = "";
        decimal dOpcion = 0;

        #region "Eventos"

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The anti-forgery token is checked only on postbacks; a first GET request has no
                // form token to check.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The exception is rethrown after the message is set, so the rest of Page_Load and
                // every event handler are skipped for this request.
                throw;
            }

            // These scripts and onclick attributes are added on every load, postbacks included,
            // outside the first-load block.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoIl("", txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
            btnCodVinculacion.Attributes.Add("onclick", BuscarPPJs.BuscarVinculacionIl("", txtNumVinculacion.ClientID, txtVinculacion.ClientID));

            // Copies Modo into a field so that handlers that run after Load, such as
            // btnAceptar_Click, branch on the same value.
            sModo = Modo;

            if (!Page.IsPostBack)
            {
                // Sets the navigation target to the filter control of this menu.
                Session["Navegar"] = new Navegar(enumModoNavegar.Formulario, "Default.aspx?IdMenu=PPTM&IdControl=PP/SolicitudTrasladoMasivoFltUC");

                // In edit mode the two key fields are locked because they identify the record
                // being edited.
                if (sModo == "U")
                {
                    txtCodTrasladoMasivo.ReadOnly = true;
                    btnCodTrasladoMasivo.Enabled = false;

                    txtNumVinculacion.ReadOnly = true;
                    btnCodVinculacion.Enabled = false;

                    // The keys and Estado are copied into hidden fields so that they survive
                    // postbacks; Eliminar uses these values, not the text boxes.
                    hdCodTrasladoMasivo.Value = Page.Request.Params["CodTrasladoMasivo"];
                    hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];
                    hdEstado.Value = Page.Request.Params["Estado"];
                    CargarDatos(hdCodTrasladoMasivo.Value, hdNumVinculacion.Value);
                }
                // On insert, lkbFormulario stays disabled until a save in btnAceptar_Click turns
                // it back on.
                if (sModo == "I")
                {
                    lkbFormulario.Enabled = false;
                }
            }
        }

        private void SolicitudTrasladoMasivoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            // The handlers, including the one for Init, are attached before base.OnInit raises
            // Init; swapping these two calls would mean SolicitudTrasladoMasivoUC_Init never runs
            // and Motor stays null.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            txtCodTrasladoMasivo.TextChanged += new EventHandler(txtCodTrasladoMasivo_TextChanged);
            txtNumVinculacion.TextChanged += new EventHandler(txtNumVinculacion_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            lkbFormulario.Click += new EventHandler(lkbFormulario_Click);
            btnOpciones.Click += new EventHandler(btnOpciones_Click);
            txtCodDependencia.TextChanged += new EventHandler(txtCodDependencia_TextChanged);
            ddlCodAreaEducativa.SelectedIndexChanged += new EventHandler(ddlCodAreaEducativa_SelectedIndexChanged);
            btnAceptarOpcion.Click += new EventHandler(btnAceptarOpcion_Click);
            btnCancelar.Click += new EventHandler(btnCancelar_Click);
            dgSolicitudTrasladoOpcion.DeleteCommand += new DataGridCommandEventHandler(dgSolicitudTrasladoOpcion_DeleteCommand);
            dgSolicitudTrasladoOpcion.ItemDataBound += new DataGridItemEventHandler(dgSolicitudTrasladoOpcion_ItemDataBound);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(SolicitudTrasladoMasivoUC_Init);
        }

        #endregion

        #region "ValidarControles"

        /// <summary>
        /// Validates the two keys and the observations, reads the current detail of the
        /// vinculación, and then inserts or updates according to sModo.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sError = "";
            lblMensajes.Text = "";
            // The optional values start as DBNull.Value, so an empty text box is sent to the
            // database as NULL.
            object NumObs = (object)DBNull.Value;
            object ValCalificacion = (object)DBNull.Value;
            object ValorCritrerio = (object)DBNull.Value;
            decimal CodVinculacionDet = new decimal();

            try
            {

                //Verificar si el Codigo del Traslado Masivo es Valido y Existe
                using (TrasladoMasivoBD oVa = new TrasladoMasivoBD(Motor))
                {
                    // Each check assigns sError, so a later failure replaces an earlier message;
                    // if both codes are invalid, only the vinculación message is shown.
                    // decimal.Parse runs only when EsNumero has accepted the text.
                    if (!Validar.EsNumero(txtCodTrasladoMasivo.Text))
                        sError = "Codigo Traslado Masivo no valido";
                    else
                        if (oVa.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text)) == "")
                            sError = "El Traslado Masivo no existe";
                }

                //Verificar si el Numero de Vinculacion es Valido y Existe
                using (VinculacionBD oVa = new VinculacionBD(Motor))
                {
                    if (!Validar.EsNumero(txtNumVinculacion.Text))
                        sError = "Numero de Vinculacion no valido";
                    else
                        if (oVa.ValidarVinculacion(decimal.Parse(txtNumVinculacion.Text)) == "")
                            sError = "La Vinculacion no existe";
                }

                //Validar Numero de Observaciones
                if (txtObs.Text != "")
                    NumObs = (object)txtObs.Text;
                // When there are no observations, DBNull.Value.ToString() is an empty string of
                // length 0, so the check passes; a 256-character entry sets the error.
                if (NumObs.ToString().Length > 255)
                    sError = "Observaciones supera el maximo de 255 caracteres";

                if (sError == "")
                {
                    //Validar Calificacion
                    if (txtCalificacion.Text != "")
                        ValCalificacion = (object)txtCalificacion.Text;

                    //Validar Valor del Critreio
                    if (txtValorCriterio.Text != "")
                        ValorCritrerio = (object)txtValorCriterio.Text;

                    using (VinculacionDetBD oVa = new VinculacionDetBD(Motor))
                    {
                        // The lookup returns text that is parsed as a decimal; a value of 0 means
                        // the vinculación has no current detail.
                        CodVinculacionDet = decimal.Parse(oVa.BuscarVinculacionDetActual(decimal.Parse(txtNumVinculacion.Text)));
                    }
                    using (SolicitudTrasladoMasivoPrc oPa = new SolicitudTrasladoMasivoPrc(Motor))
                    {
                        if (sModo == "I")
                        {
                            // Only insert mode checks for a zero detail code; update mode passes
                            // the code through as it is.
                            if (CodVinculacionDet != 0)
                            {
                                oPa.Insertar(
                                    decimal.Parse(txtCodTrasladoMasivo.Text),
                                    decimal.Parse(txtNumVinculacion.Text),
                                    CodVinculacionDet,
                                    ddlEsValida.SelectedValue,
                                    ValCalificacion,
                                    DBNull.Value,
                                    NumObs,
                                    ValorCritrerio);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "La Vinculacion no tiene detalle actual";

                        }
                        else if (sModo == "U")
                        {
                            oPa.Actualizar(
                                decimal.Parse(txtCodTrasladoMasivo.Text),
                                decimal.Parse(txtNumVinculacion.Text),
                                CodVinculacionDet, ddlEsValida.SelectedValue, ValCalificacion, NumObs, ValorCritrerio);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                    }
                    // Runs after either branch that does not throw, including the missing-Modo
                    // branch.
                    lkbFormulario.Enabled = true;
                }
                else
                    lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// Loads one request by its two keys into the form, fills the description boxes from the
        /// lookup classes, and locks the form when Estado is "H".
        /// </summary>
        void CargarDatos(string CodTrasladoMasivo, string NumVinculacion)
        {
            try
            {
                using (SolicitudTrasladoMasivoBD oPa = new SolicitudTrasladoMasivoBD(Motor))
                {
                    // Both arguments come from the query string; a missing or non-numeric value
                    // makes decimal.Parse throw, which the catch below handles.
                    oPa.Seleccionar(decimal.Parse(CodTrasladoMasivo), decimal.Parse(NumVinculacion));
                    SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPDataTable dt = (SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPDataTable)oPa.DataSource;

                    // Exactly one row must match the key pair; zero or several rows fall through
                    // to the message that shows the count.
                    if (dt.Rows.Count == 1)
                    {
                        SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPRow dr = (SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPRow)dt.Rows[0];
                        txtCodTrasladoMasivo.Text = CodTrasladoMasivo.ToString();

                        using (TrasladoMasivoBD oVa = new TrasladoMasivoBD(Motor))
                        {
                            // The same lookup used for validation returns the description text
                            // that is shown next to the code.
                            txtTrasladoMasivo.Text = oVa.ValidarTrasladoMasivo(Decimal.Parse(txtCodTrasladoMasivo.Text));
                        }

                        txtNumVinculacion.Text = NumVinculacion.ToString();

                        using (VinculacionBD oVa = new VinculacionBD(Motor))
                        {
                            txtVinculacion.Text = oVa.ValidarVinculacion(decimal.Parse(txtNumVinculacion.Text));
                        }

                        if (!dr.IsObsNull())
                            txtObs.Text = dr.Obs.ToString();
                        // If no item has this value, FindByValue returns null, IndexOf returns -1
                        // and the list is left with no selection.
                        ddlEsValida.SelectedIndex = ddlEsValida.Items.IndexOf(ddlEsValida.Items.FindByValue(dr.EsValida.ToString()));
                        if (!dr.IsCalificacionNull())
                            txtCalificacion.Text = dr.Calificacion.ToString();
                        if (!dr.IsValorCriterioNull())
                            txtValorCriterio.Text = dr.ValorCriterio.ToString();
                        CargarGridOpciones();

                        // Estado is read from the request again, not from hdEstado; this only
                        // happens on a first load in "U" mode, when both hold the same value.
                        if (Page.Request.Params["Estado"].ToString() == "H")
                        {
                            String script = "<script> alert('La Solicitud no se puede Editar, El Estado del traslado masivo no lo permite'); </script>";
                            Page.RegisterStartupScript("Ventana", script);
                            lkbFormulario.Enabled = false;
                            // Only the direct children of this control are visited; controls
                            // nested inside containers, such as the option panel, keep their
                            // state.
                            foreach (Control ctrl in Controls)
                            {
                                if (ctrl is TextBox)
                                {
                                    TextBox textBox = (TextBox)ctrl;
                                    textBox.ReadOnly = true;
                                }
                                else if (ctrl is DropDownList)
                                {
                                    DropDownList dropDownList = (DropDownList)ctrl;
                                    dropDownList.Enabled = false;
                                }
                                else if (ctrl is Button)
                                {
                                    Button button = (Button)ctrl;
                                    button.Enabled = false;
                                }
                            }
                            // The first two grid columns are hidden so that the options are
                            // read-only.
                            dgSolicitudTrasladoOpcion.Columns[0].Visible = false;
                            dgSolicitudTrasladoOpcion.Columns[1].Visible = false;

                        }
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// The lookup returns the transfer description, or an empty string when it finds none, so
        /// sError here holds the description, not an error.
        /// </summary>
        private void txtCodTrasladoMasivo_TextChanged(object sender, EventArgs e)
        {
            string sError = "";
            string sErrorTraslado = "";
            try
            {
                using (TrasladoMasivoBD oVa = new TrasladoMasivoBD(Motor))
                {
                    // Text that is not a number skips the lookup and leaves sError empty; for
                    // example, "abc" is reported as not existing.
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text))
                        sError = oVa.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text));
                }
                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";

                if (sError == "")
                    sErrorTraslado = "El Traslado Masivo no existe";
                else
                    txtTrasladoMasivo.Text = sError;

                lblMensajes.Text = sErrorTraslado;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// Three outcomes: an empty box reports a missing vinculación; a non-numeric entry clears
        /// the box and throws; a number is checked first for existence and then for a current
        /// detail.
        /// </summary>
        private void txtNumVinculacion_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            txtVinculacion.Text = "";
            string sError = "";
            string sDatos = "";

            try
            {
                decimal CodVinculacionDet = 0;
                using (VinculacionBD oVa = new VinculacionBD(Motor))
                {
                    if (txtNumVinculacion.Text != "")
                    {
                        if (Validar.EsNumero(txtNumVinculacion.Text))
                        {
                            sDatos = oVa.ValidarVinculacion(decimal.Parse(txtNumVinculacion.Text));

                            using (VinculacionDetBD oVad = new VinculacionDetBD(Motor))
                            {
                                // The detail lookup runs even when sDatos is empty; the if chain
                                // below tests existence first, so that message takes priority.
                                CodVinculacionDet = decimal.Parse(oVad.BuscarVinculacionDetActual(decimal.Parse(txtNumVinculacion.Text)));
                            }

                            if (sDatos == "")
                                sError = "La Vinculacion no existe";
                            else if (CodVinculacionDet == 0)
                                sError = "La Vinculacion no tiene detalle actual";
                            else
                                txtVinculacion.Text = sDatos;
                        }
                        else
                        {
                            txtNumVinculacion.Text = "";
                            // This exception is caught by the ApplicationException handler below,
                            // and EventoCatch formats the message for lblMensajes.
                            throw new System.ApplicationException("La Vinculacion NO Existe");
                        }
                    }
                    else
                    {
                        sError = "La Vinculacion no existe";
                        txtNumVinculacion.Text = "";
                        txtVinculacion.Text = "";
                    }
                }
                lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        #endregion "ValidarControles"

        #region "Opciones de la Solicitud"

        /// <summary>
        /// Opens the option entry panel with empty inputs and limits the dependency search to the
        /// current transfer code.
        /// </summary>
        private void btnOpciones_Click(object sender, EventArgs e)
        {
            pnlVacanteOpcion.Visible = true;
            btnAceptar.Visible = false;
            btnOpciones.Visible = false;
            lblMensajes.Text = "";
            txtCodDependencia.Text = "";
            txtDependencia.Text = "";
            ddlCodAreaEducativa.Items.Clear();
            ddlCodNivelDicta.Items.Clear();
            // Motor.Sql.Numero formats the transfer code for the filter text that is passed to the
            // search script.
            btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOConPostBackIl(" and CodTrasladoMasivo=" + Motor.Sql.Numero(txtCodTrasladoMasivo.Text) + ")", txtCodDependencia.ClientID, txtDependencia.ClientID));
            // CargarGridOpciones sets btnAceptar and btnOpciones visibility itself, so their final
            // state after this handler comes from that call, not from the lines above.
            CargarGridOpciones();
        }

        /// <summary>
        /// Validates the chosen dependency, then adds it as the next numbered option, up to three
        /// per request.
        /// </summary>
        private void btnAceptarOpcion_Click(object sender, EventArgs e)
        {
            string sError = "";
            lblMensajes.Text = "";
            string sCargo = "";

            try
            {

                //verificar si la dependencia es valida y existe***********

                using (ClasesGeneralesBD oVa = new ClasesGeneralesBD(Motor))
                {
                    // When a dependency code is entered, three checks run in order: the code
                    // exists, it is active, and it has a vacancy in this transfer. When no code is
                    // entered, the area and level lists must have items.
                    sCargo = oVa.ValidaDependencia(txtCodDependencia.Text);
                    if (sError == "" && txtCodDependencia.Text != "")
                    {
                        if (sCargo == "")
                            sError = "El Estado de la dependencia Seleccionada es Inactiva, Verifique la Información";
                        else
                        {
                            //verificar si la dependencia esta Activa***********
                            sCargo = oVa.ValidaDependenciaActiva(txtCodDependencia.Text);
                            if (sCargo == "")
                                sError = "El Estado de la dependencia Seleccionada es Inactiva, Verifique la Información";
                            else
                            {
                                //verificar si la dependencia tiene una vacante***********
                                sCargo = oVa.ValidaDependenciaTrasladoMasivo(txtCodDependencia.Text, txtCodTrasladoMasivo.Text);
                                if (sCargo == "")
                                    sError = "No existe una vacante asignada para esta Dependencia.";
                            }
                        }
                    }
                    else if (ddlCodAreaEducativa.Items.Count < 1)
                        sError = "Seleccione un Area Educativa";
                    else if (ddlCodNivelDicta.Items.Count < 1)
                        sError = "Seleccione un Nivel Dicta";

                }

                // The option number comes from the rows already in the grid; for example, 2 rows
                // give option 3, and 3 rows block the insert.
                dOpcion = (decimal)dgSolicitudTrasladoOpcion.Items.Count;
                if (dOpcion >= 3)
                    sError = "No puede registrar mas de 3 opciones";
                else
                    dOpcion += 1;

                if (sError == "")
                {
                    using (SolicitudTrasladoOpcionBD oPa = new SolicitudTrasladoOpcionBD(Motor))
                    {
                        // The option is stored with the key pair, the dependency, the selected
                        // area and level, the computed number and the flag "I".
                        oPa.Insertar(decimal.Parse(txtCodTrasladoMasivo.Text), decimal.Parse(txtNumVinculacion.Text), txtCodDependencia.Text, decimal.Parse(ddlCodAreaEducativa.SelectedValue), decimal.Parse(ddlCodNivelDicta.SelectedValue), dOpcion, "I");
                        //Mostrar mensaje de Proceso satisfactorio*************************************************************************
                        Session["Mensaje"] = new Mensaje("Opcion Traslado Masivo", "I");
                        // After a successful insert the panel is closed and the grid is reloaded,
                        // which also updates the button visibility.
                        pnlVacanteOpcion.Visible = false;
                        CargarGridOpciones();
                    }
                }
                else
                    lblMensajes.Text = sError;
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        /// <summary>
        /// Rebinds the option grid for the current key pair. Both text boxes must parse as
        /// decimals. btnOpciones is shown only while fewer than three options exist.
        /// </summary>
        void CargarGridOpciones()
        {
            using (SolicitudTrasladoOpcionBD oPa = new SolicitudTrasladoOpcionBD(Motor))
            {
                oPa.CargarFiltro(decimal.Parse(txtCodTrasladoMasivo.Text), decimal.Parse(txtNumVinculacion.Text));
                dgSolicitudTrasladoOpcion.DataSource = oPa.DataSourceFiltro.DefaultView;
                dgSolicitudTrasladoOpcion.DataBind();
                if (oPa.DataSourceFiltro.Rows.Count < 3) btnOpciones.Visible = true;
                else btnOpciones.Visible = false;
            }
            // btnAceptar is shown again on every reload, undoing the hide done in
            // btnOpciones_Click.
            btnAceptar.Visible = true;
        }

        /// <summary>
        /// Closes the panel without saving; the grid reload resets the buttons.
        /// </summary>
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            pnlVacanteOpcion.Visible = false;
            CargarGridOpciones();
            lblMensajes.Text = "";
        }

        /// <summary>
        /// Refills the area list for the typed dependency; the level list is then filled through
        /// the area handler.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            string sError = "";
            string sCargo = "";
            // Both lists are cleared first, so that a failed check leaves no stale choices from an
            // earlier dependency.
            ddlCodAreaEducativa.Items.Clear();
            ddlCodNivelDicta.Items.Clear();

            using (ClasesGeneralesBD oCg = new ClasesGeneralesBD(Motor))
            {
                if (txtCodDependencia.Text != "")
                {
                    // sError receives the dependency description; an empty value means the
                    // dependency was not found.
                    sError = oCg.ValidaDependencia(txtCodDependencia.Text);
                }
                // This vacancy check runs even when the dependency box is empty, but its result is
                // used only when a code was entered.
                sCargo = oCg.ValidaDependenciaTrasladoMasivo(txtCodDependencia.Text, txtCodTrasladoMasivo.Text);
            }
            lblMensajes.Text = "";
            txtDependencia.Text = "";
            string sMensaje = "";

            if (txtCodDependencia.Text != "")
            {
                if (sError == "")
                    sMensaje = "La Dependencia no existe";
                else
                {
                    if (sCargo == "")
                        sMensaje = "No existe una vacante asignada para esta Dependencia";
                    else
                    {
                        txtDependencia.Text = sError;

                        AreaEducativaLsSel oAs = new AreaEducativaLsSel(Motor, false);
                        // Only areas with a vacancy for this dependency in this transfer are
                        // listed.
                        oAs.Condicion = "exists(Select * from VacanteTrasladoMasivo_TPP V Where V.CodAreaEducativa=A.CodAreaEducativa And V.CodDependencia=" + Motor.Sql.Cadena(txtCodDependencia.Text) + " And CodTrasladoMasivo=" + Motor.Sql.Numero(txtCodTrasladoMasivo.Text) + ")";
                        oAs.CargarDatos();
                        ddlCodAreaEducativa.DataSource = oAs.DataSource;
                        ddlCodAreaEducativa.DataTextField = oAs.DataTextField;
                        ddlCodAreaEducativa.DataValueField = oAs.DataValueField;
                        ddlCodAreaEducativa.DataBind();
                        // Binding data in code does not raise SelectedIndexChanged, so the handler
                        // is called directly to fill the levels for the area now selected.
                        ddlCodAreaEducativa_SelectedIndexChanged(ddlCodAreaEducativa.SelectedItem, EventArgs.Empty);
                    }
                }
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Lists only the levels with a vacancy that matches the dependency, the selected area and
        /// the transfer.
        /// </summary>
        private void ddlCodAreaEducativa_SelectedIndexChanged(object sender, EventArgs e)
        {
            NivelDictaLsSel oNd = new NivelDictaLsSel(Motor, false);
            oNd.Condicion = "exists(Select * from VacanteTrasladoMasivo_TPP V Where V.CodNivelDicta=N.CodNivelDicta And V.CodDependencia=" + Motor.Sql.Cadena(txtCodDependencia.Text) + " And V.CodAreaEducativa=" + Motor.Sql.Numero(ddlCodAreaEducativa.SelectedValue) + " And CodTrasladoMasivo=" + Motor.Sql.Numero(txtCodTrasladoMasivo.Text) + ")";
            oNd.CargarDatos();
            ddlCodNivelDicta.DataSource = oNd.DataSource;
            ddlCodNivelDicta.DataTextField = oNd.DataTextField;
            ddlCodNivelDicta.DataValueField = oNd.DataValueField;
            ddlCodNivelDicta.DataBind();
        }

        /// <summary>
        /// Deletes one option row and reloads the grid.
        /// </summary>
        private void dgSolicitudTrasladoOpcion_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            lblMensajes.Text = "";

            try
            {
                using (SolicitudTrasladoOpcionBD oTp = new SolicitudTrasladoOpcionBD(Motor))
                {
                    // The cell texts at positions 1, 3 and 5 are passed as key parts, with the
                    // last two parsed as decimals, so the grid's column order must keep those
                    // positions.
                    oTp.Borrar(decimal.Parse(txtCodTrasladoMasivo.Text), decimal.Parse(txtNumVinculacion.Text), e.Item.Cells[1].Text, decimal.Parse(e.Item.Cells[3].Text), decimal.Parse(e.Item.Cells[5].Text));
                    CargarGridOpciones();
                }

            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudTrasladoMasivoUC");
            }
        }

        private void dgSolicitudTrasladoOpcion_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and separator rows have no cmdEliminar link, so only data rows get
            // the confirmation script.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton lb = ((LinkButton)e.Item.Cells[2].FindControl("cmdEliminar"));
                lb.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #endregion "Opciones de la Solicitud"

        /// <summary>
        /// Passes the keys to the form control through the session, and sets the navigation target
        /// back to this control in edit mode with the same keys and Estado.
        /// </summary>
        private void lkbFormulario_Click(object sender, EventArgs e)
        {
            Session["CodTrasladoMasivo"] = txtCodTrasladoMasivo.Text;
            Session["NumVinculacion"] = txtNumVinculacion.Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.Formulario, "Default.aspx?IdMenu=PPTM&IdControl=PP/SolicitudTrasladoMasivoUC&Modo=U&CodTrasladoMasivo=" + txtCodTrasladoMasivo.Text + "&NumVinculacion=" + txtNumVinculacion.Text + "&Estado=" + Page.Request.Params["Estado"].ToString());
            Response.Redirect("Default.aspx?IdMenu=PPTM&IdControl=PP/SolicitudFormularioUC");
        }

        #region "IUserControl y de Acciones basicas"

        public override void Configuracion()
        {
            // Passes true for all four flags.
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the loaded request, but only when all three hidden values are filled, which
        /// happens only on the first load in edit mode.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            try
            {
                if (!hdCodTrasladoMasivo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdEstado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // Only Estado "P", in either letter case, allows the delete; any other state
                    // shows an alert and keeps the record.
                    if (hdEstado.Value.Equals("P", StringComparison.OrdinalIgnoreCase))
                    {
                        using (SolicitudTrasladoMasivoPrc oCp = new SolicitudTrasladoMasivoPrc(Motor))
                        {
                            oCp.Borrar(decimal.Parse(hdCodTrasladoMasivo.Value), decimal.Parse(hdNumVinculacion.Value));
                        }
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                    else
                        Page.RegisterStartupScript("Ventana", "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>");
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // ORA-02292 is Oracle's error for a foreign key that child rows still reference,
                // so the request is rejected while dependent records exist; any other message is
                // shown as it is.
                if (ex.Message.Substring(0, 9).ToString() == "ORA-02292")
                    lblMensajes.Text = "La Solicitud no se puede Eliminar, tiene registros asociados";
                else
                    lblMensajes.Text = ex.Message;
            }

        }

        #endregion "IUserControl y de Acciones basicas"
    }
}
