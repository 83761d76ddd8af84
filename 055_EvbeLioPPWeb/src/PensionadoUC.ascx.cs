/*
 * Drives a web form that creates, edits and deletes a pension record tied to an employee and one
 * of that employee's vinculaciones. Init builds the shared Motor from the session certificate.
 * Load then checks anti-forgery on postbacks, reads configuration flags and, on the first request,
 * binds the dropdowns and loads an existing record in mode "U". Change handlers on the employee,
 * pension type, causante, novelty date and initial value fields look up names and recompute values
 * on postback. The Accept handler validates the inputs, turns them into database values and
 * inserts or updates inside a transaction, then redirects.
 */
using System;
using System.Collections.Generic;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using EvbeLio.EO.Modelo;
using System.Web.UI;
using EVROLIN.HG.Proceso;
using System.Linq;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Form control for one pension record; the base class calls the Configuracion and Eliminar
    /// overrides, and the page lifecycle calls the Init, Load and change handlers wired in
    /// InitializeComponent.
    /// </summary>
    public class PensionadoUC : IUserControl
    {
        /// <summary>
        /// Form fields read and written by the handlers; the shared-pension fields (dates, initial
        /// and current value, resolution) live inside pnlCompartida, whose visibility most handlers
        /// recompute.
        /// </summary>
        protected TextBox txtCodEmpleado;
        protected TextBox txtCodTipoPension;
        protected Button btnCodTipoPension;
        protected TextBox txtTipoPension;
        protected TextBox txtValorPorcentaje;
        protected TextBox txtValorInicial;
        protected TextBox txtValorActual;
        protected TextBox txtFechaStatus;
        protected TextBox txtResolucion;
        protected TextBox txtFechaEfectividad;
        protected DropDownList ddlTipoPensionado;
        protected CheckBox chkEsCompartida;
        protected TextBox txtCodCausante;
        protected Button btnCodCausante;
        protected TextBox txtCausante;
        protected Label lblFechaActoAdministrativo;
        protected Label LblNumActoAdministrativo;
        protected Label lblValorPorcentaje;
        protected Label lblMesadaInicial;
        protected Label lblValorInicial;
        protected Label lblValorActual;
        protected Label lblFechaStatus;
        protected Label lblFechaInicioNovedad;
        protected Label lblResolucion;
        protected Label lblFechaEfectividad;
        protected TextBox txtMesadaInicial;
        protected DropDownList ddlActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected TextBox txtFechaInicioNovedad;
        protected TextBox txtNumActoAdministrativo;
        protected CheckBox chkResideExterior;
        protected CheckBox chkPagoExterior;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Panel pnlCompartida;
        /// <summary>
        /// Data access context built in PensionadoUC_Init from the session certificate; every
        /// lookup, transaction and configuration read in this class goes through it, so it must
        /// exist before Page_Load runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Copy of Modo taken in Page_Load: "I" takes the insert path and "U" loads an existing
        /// record and takes the update path when saving.
        /// </summary>
        private string sModo;
        protected Label lblCausante;
        protected Label lblActoAdministrativo;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        /// <summary>
        /// Holds the NumVinculacion taken from the request in update mode, so that postbacks and
        /// Eliminar can still find the record being edited.
        /// </summary>
        protected HiddenField hdNumVinculacion;

        /// <summary>
        /// Message slot shared by Page_Load and the change handlers within one request; handlers
        /// only fill it on failure and later checks such as sMensaje == "" skip their own work when
        /// an earlier step already set it.
        /// </summary>
        string sMensaje = "";
        /// <summary>
        /// Read on every request in Page_Load. This property is not kept in view state.
        /// </summary>
        private bool sFechaStatus { get; set; }

        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio to learn whether the initial mesada is mandatory.
        /// </summary>
        private const string sMesadaInicial = "PEMesadaInicial";
        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio to fill sFechaStatus.
        /// </summary>
        private const string sFechaStatusOb = "PEFechaStatus";
        /// <summary>
        /// Passed to ConfigurarNavegacion as the form-availability flag; nothing in this class
        /// changes it.
        /// </summary>
        bool bFormularioDisponible = true;
        /// <summary>
        /// "S" or "N" for a shared pension; CargarDatos fills it from the record and
        /// BtnAceptar_Click from the checkbox, and it starts empty on every request, so tests for
        /// "S" see it only after one of those has run.
        /// </summary>
        String sEsCompartida = "";
        /// <summary>
        /// True when configuration PPEsCompartidaFon is "S"; read on every Page_Load and gates the
        /// shared-pension panel, its checks and the shared detail writes.
        /// </summary>
        private bool EsCompartidaFon { get; set; }
        /// <summary>
        /// Current vinculación detail number found during a save; a value of zero keeps the shared
        /// detail row from being inserted or updated.
        /// </summary>
        private decimal VinculacionDetActual { get; set; }
        /// <summary>
        /// True when configuration PPEsMesadaInicial is "S"; shows the initial mesada field on
        /// first load.
        /// </summary>
        private bool EsMesadaInicial { get; set; }

        /// <summary>
        /// Result of SeleccionarMesadaCalculada as text; it is parsed back to decimal when the
        /// shared detail row is written.
        /// </summary>
        private string MesadaCalculada { get; set; }

        /// <summary>
        /// Runs on every request after Init, so Motor is ready; checks the postback, registers the
        /// lookup scripts, reloads the configuration flags, and on the first request binds the
        /// lists and, in mode "U", loads the record.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Anti-forgery tokens are only validated on postbacks; a failure writes a message and
            // rethrows, so nothing below runs for that request.
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Cleared here because BtnAceptar_Click later saves only when this label is still
            // empty after its own checks.
            lblMensajes.Text = "";

            sModo = Modo;
            // Registers the client lookup and AJAX scripts; the "ListaVinc" script fills
            // ddlVinculacion from the employee code on the client and writes errors into
            // lblMensajes.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            Page.RegisterStartupScript("EncabezadoAjaxJs", AjaxJs.Encabezado());
            Page.RegisterStartupScript("ListaVinc", AjaxJs.Lista("VINCULACION", txtCodEmpleado.ClientID, ddlVinculacion.ClientID, lblMensajes.ClientID));

            Page.RegisterStartupScript("PieAjaxJs", AjaxJs.Pie());
            // Each lookup button opens a search that writes the chosen code and name into its two
            // text boxes; the employee and pension-type searches cause a postback so their
            // TextChanged handlers run.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCausante.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodCausante.ClientID, txtCausante.ClientID));
            btnCodTipoPension.Attributes.Add("onclick", BuscarJs.BuscarTipoPensionConPostBackIl("", txtCodTipoPension.ClientID, txtTipoPension.ClientID));

            // The flags are read again on every request because they are not kept between
            // postbacks; a missing configuration defaults to "N".
            EsCompartidaFon = Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsCompartidaFon, "N").Equals("S");
            EsMesadaInicial = Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S");
            sFechaStatus = new UtilHGBD(Motor).EsObligatorio(sFechaStatusOb);

            // On every request where a numeric employee code and a vinculación are present, checks
            // that the pair has an increment type before the shared panel is shown; an empty type
            // throws ApplicationException, caught below to show a warning.
            try
            {
                //se oculta el panel de incremento siempre y cuando la Configuracion este en N (No)
                if (EsCompartidaFon)
                {
                    using (PensionadoBD pensionado = new PensionadoBD(Motor))
                    {
                        if (!String.IsNullOrEmpty(ddlVinculacion.SelectedValue) && txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            // The returned text is the increment type of the employee and
                            // vinculación; an empty string means none is defined.
                            var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                            if (chkEsCompartida.Checked)
                            {
                                if (datostipo.Equals(string.Empty))
                                {
                                    pnlCompartida.Visible = false;
                                    sMensaje = datostipo.Equals(string.Empty) ? "El Pensionado no posee Tipo Incremento en Prestacion" : string.Empty;
                                    if (sMensaje != string.Empty)
                                        throw new ApplicationException(sMensaje);
                                }
                                else
                                {
                                    // A shared pension with an increment type opens its date and
                                    // value fields for editing; txtValorActual stays read-only
                                    // because txtValorInicial_TextChanged computes it.
                                    txtFechaEfectividad.ReadOnly = false;
                                    txtFechaStatus.ReadOnly = false;
                                    txtFechaInicioNovedad.ReadOnly = false;
                                    txtValorInicial.ReadOnly = false;
                                    txtValorActual.ReadOnly = true;
                                    txtResolucion.ReadOnly = false;
                                    pnlCompartida.Visible = true;

                                }
                            }
                            else
                            {
                                if (datostipo.Equals(string.Empty))
                                {
                                    pnlCompartida.Visible = false;
                                    sMensaje = datostipo.Equals(string.Empty) ? "El Pensionado no posee Tipo Incremento en Prestacion" : string.Empty;
                                    if (sMensaje != string.Empty)
                                        throw new ApplicationException(sMensaje);
                                }
                                pnlCompartida.Visible = false;
                            }
                        }
                    }
                }
                else
                    pnlCompartida.Visible = false;
            }
            catch (ApplicationException)
            {
                // The warning text was stored in sMensaje before the throw; left in lblMensajes it
                // also keeps BtnAceptar_Click in this same postback from saving.
                lblMensajes.Text = sMensaje;
                MostrarMensajes(sMensaje, ExcepcionTipo.Precaucion);
            }

            //Cargar combobox de los Tipo Pensionado
            if (!IsPostBack)
            {
                // Dropdowns are bound only on the first request; on postbacks they keep their
                // items and selection.
                TipoPensionadoLsSel ObjetoTipo = new TipoPensionadoLsSel(Motor, false);
                ObjetoTipo.CargarDatos();
                ddlTipoPensionado.DataSource = ObjetoTipo.DataSource;
                ddlTipoPensionado.DataTextField = ObjetoTipo.DataTextField;
                ddlTipoPensionado.DataValueField = ObjetoTipo.DataValueField;
                ddlTipoPensionado.DataBind();

                //Cargar combobox de los Actos Administrativos
                ActoAdministrativoLsSel ObjetoActoAdministrativo = new ActoAdministrativoLsSel(Motor, false);
                // Adds an item meaning no act; the save maps the item whose text is "(ninguno)" to
                // DBNull instead of parsing its value.
                ObjetoActoAdministrativo.AgregarItemNinguno = true;
                ObjetoActoAdministrativo.CargarDatos();
                ddlActoAdministrativo.DataSource = ObjetoActoAdministrativo.DataSource;
                ddlActoAdministrativo.DataTextField = ObjetoActoAdministrativo.DataTextField;
                ddlActoAdministrativo.DataValueField = ObjetoActoAdministrativo.DataValueField;
                ddlActoAdministrativo.DataBind();

                // Sets the label style from the mandatory flags; this must run after sFechaStatus
                // has been read above.
                MesadaInicialObligatoria();
                FechaStatusObligatoria();
                // In update mode the record key comes from the NumVinculacion request value and is
                // kept in hdNumVinculacion; CargarDatos fills the controls, including
                // chkEsCompartida and the vinculación selection used just below.
                if (sModo == "U")
                {
                    hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];
                    CargarDatos(decimal.Parse(hdNumVinculacion.Value));

                    // Repeats the increment-type check once CargarDatos has filled the employee,
                    // vinculación and shared flag, since the earlier check ran before they were
                    // set.
                    try
                    {
                        //se oculta el panel de incremento siempre y cuando la Configuracion este en N (No)
                        if (EsCompartidaFon)
                        {
                            if (chkEsCompartida.Checked)//true
                            {
                                using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                {
                                    using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                                    {
                                        var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                        if (datostipo.Equals(string.Empty))
                                        {
                                            pnlCompartida.Visible = false;
                                            sMensaje = datostipo.Equals(string.Empty) ? "El Pensionado no posee Tipo Incremento en Prestacion" : string.Empty;
                                            if (sMensaje != string.Empty)
                                                throw new ApplicationException(sMensaje);
                                        }
                                        else
                                        {
                                            txtFechaEfectividad.ReadOnly = false;
                                            txtFechaStatus.ReadOnly = false;
                                            txtFechaInicioNovedad.ReadOnly = false;
                                            txtValorInicial.ReadOnly = false;
                                            txtValorActual.ReadOnly = true;
                                            txtResolucion.ReadOnly = false;
                                            pnlCompartida.Visible = false;
                                            pnlCompartida.Visible = false;

                                        }
                                        if (!datostipo.Equals(string.Empty))
                                        {
                                            pnlCompartida.Visible = true;
                                            // When a novelty start date is already stored for the
                                            // pair, or the record is shared, the start date can no
                                            // longer be edited, and the detail that begins on it
                                            // is checked against the liquidation history.
                                            if (pensionado.ExisteFechainiNovedad(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue)) || sEsCompartida.Equals("S"))
                                            {
                                                if (pensionado.ExisteFechainiNovedad(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue)))
                                                {
                                                    txtFechaInicioNovedad.ReadOnly = true;
                                                    txtFechaInicioNovedad.Attributes.Add("disabled", "disabled");
                                                }

                                                if (pnlCompartida.Visible)
                                                {
                                                    if (Validar.EsFecha((txtFechaInicioNovedad.Text)))
                                                    {
                                                        // Finds the detail that starts on the given date;
                                                        // when that detail is marked historical, Accept is
                                                        // disabled and the warning is raised through the
                                                        // catch below.
                                                        decimal VinculacionDet = detBD.BuscarVinculacionDetxFechaIni(decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaInicioNovedad.Text));
                                                        if (detBD.VerificarVinculacionDetHistorico(decimal.Parse(ddlVinculacion.SelectedValue), VinculacionDet))
                                                        {
                                                            btnAceptar.Enabled = false;
                                                            sMensaje = "Este Registro no puede ser modificado, se encuentra como historico en liquidacion";
                                                            if (sMensaje != string.Empty)
                                                                throw new ApplicationException(sMensaje);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-shared records still need an increment type; an empty type
                                // raises the same warning.
                                using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                {
                                    var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                    if (datostipo.Equals(string.Empty))
                                    {
                                        pnlCompartida.Visible = false;
                                        sMensaje = datostipo.Equals(string.Empty) ? "El Pensionado no posee Tipo Incremento en Prestacion" : string.Empty;
                                        if (sMensaje != string.Empty)
                                            throw new ApplicationException(sMensaje);
                                    }
                                    pnlCompartida.Visible = false;
                                }
                            }
                        }
                        else
                            pnlCompartida.Visible = false;
                    }
                    catch (ApplicationException)
                    {
                        lblMensajes.Text = sMensaje;
                        MostrarMensajes(sMensaje, ExcepcionTipo.Precaucion);
                    }
                }

                // The initial-mesada configuration shows the mesada field; in insert mode a
                // CodPensionado request value pre-selects the employee.
                if (EsMesadaInicial)
                {
                    if (sModo == "I")
                    {
                        if (!EsCompartidaFon)
                            pnlCompartida.Visible = false;

                        // Pre-fill path: the employee code from the request is validated and its
                        // vinculaciones are bound on the server, as the employee TextChanged
                        // handler does.
                        if (!string.IsNullOrWhiteSpace(Page.Request.Params["CodPensionado"]))
                        {
                            txtCodEmpleado.Text = Page.Request.Params["CodPensionado"].ToString();

                            Page.RegisterStartupScript("ListaVinc", AjaxJs.Lista("VINCULACION", txtCodEmpleado.ClientID, ddlVinculacion.ClientID, lblMensajes.ClientID));
                            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                            String sEmpleado = "";
                            String sMsgErrorEmpleado = "";
                            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                            {
                                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                                {
                                    sEmpleado = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                                    if (sEmpleado != "")
                                    {
                                        VinculacionesLsSel2 objVinculacion = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                                        objVinculacion.CargarDatos();
                                        ddlVinculacion.DataSource = objVinculacion.DataSource;
                                        ddlVinculacion.DataTextField = objVinculacion.DataTextField;
                                        ddlVinculacion.DataValueField = objVinculacion.DataValueField;
                                        ddlVinculacion.DataBind();
                                    }
                                    else
                                    {
                                        // An unknown employee empties the vinculación list so no
                                        // stale choice can be saved.
                                        sMsgErrorEmpleado = "El Empleado no existe";
                                        ddlVinculacion.Items.Clear();
                                    }
                                }
                                else
                                {
                                    sMsgErrorEmpleado = "El Código del Empleado no es válido";
                                    ddlVinculacion.Items.Clear();
                                    ddlVinculacion.DataSource = null;
                                }

                                if (sMsgErrorEmpleado != "")
                                    MostrarMensajes(sMsgErrorEmpleado, ExcepcionTipo.Precaucion);
                            }

                            // Only a valid pre-filled employee locks the code and enables the
                            // remaining inputs; after a failure they keep their current state.
                            if (sMsgErrorEmpleado.Equals(""))
                            {
                                txtCodEmpleado.Enabled = false;

                                txtCodTipoPension.Enabled = true;
                                ddlTipoPensionado.Enabled = true;
                                txtCodCausante.Enabled = true;
                                chkResideExterior.Enabled = true;
                                chkPagoExterior.Enabled = true;
                                ddlActoAdministrativo.Enabled = true;
                                txtFechaActoAdministrativo.Enabled = true;
                                txtNumActoAdministrativo.Enabled = true;
                                txtMesadaInicial.Enabled = true;
                            }
                        }
                    }

                    lblMesadaInicial.Visible = true;
                    txtMesadaInicial.Visible = true;
                }
                else
                {
                    // Without the initial-mesada configuration the mesada field and the shared
                    // panel stay hidden.
                    lblMesadaInicial.Visible = false;
                    txtMesadaInicial.Visible = false;
                    pnlCompartida.Visible = false;
                }
            }
        }

        /// <summary>
        /// Builds the Motor used by every other member from the certificate kept in session;
        /// Page_Load and all handlers depend on it.
        /// </summary>
        void PensionadoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit raises Init, so PensionadoUC_Init is already
        /// subscribed when Init fires; reversing the two calls would leave Motor unset.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Wires the change handlers, Accept, Load and Init; the TextChanged handlers run on the
        /// postback that follows a change in their box.
        /// </summary>
        private void InitializeComponent()
        {
            //Events
            txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            txtCodTipoPension.TextChanged += new EventHandler(txtCodTipoPension_TextChanged);
            txtCodCausante.TextChanged += new EventHandler(txtCodCausante_TextChanged);
            txtFechaInicioNovedad.TextChanged += new EventHandler(txtFechaIniNovedad_TextChanged);
            txtValorInicial.TextChanged += new EventHandler(txtValorInicial_TextChanged);
            btnAceptar.Click += new EventHandler(BtnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(PensionadoUC_Init);
        }

        /// <summary>
        /// Saves the form: basic checks first, then it builds one database value per optional
        /// field, checks overlaps, inserts or updates inside a transaction, records the two abroad
        /// flags and redirects.
        /// </summary>
        void BtnAceptar_Click(object sender, EventArgs e)
        {

            // Blocking validation message; when any of the first three checks fails, nothing is
            // saved and the message is shown at the end.
            String sCondiciones = "";
            String sPensionTipo = string.Empty;
            Object oCodCausante, oCodActoAdministrativo, oFechaActoAdministrativo, oNumActoAdministrativo, oMesadaIni, oValorInicial;
            Object oValorActual, oFechaStatus, oResolucion, oFechaEfectividad, oFechaInicioNovedad;
            // Every optional value starts as DBNull.Value, so any field that a branch below does
            // not fill reaches the database as NULL.
            oCodCausante = oCodActoAdministrativo = oFechaActoAdministrativo = oNumActoAdministrativo = oMesadaIni = oValorInicial = oValorActual = oFechaStatus = oResolucion = oFechaEfectividad = oFechaInicioNovedad = DBNull.Value;

            // Only the first failing check is kept: an employee code that is not numeric is
            // reported before the pension type or the pensioner type.
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                //Condicion Codigo Empleado
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    sCondiciones = "El código del empleado no es válido";
                //Condicion Codigo Tipo Pension
                else if (txtCodTipoPension.Text == "" || !Validar.EsNumero(txtCodTipoPension.Text))
                    sCondiciones = "El código del tipo de pensión no es válido";
                //Condicion TipoPensionado
                else if (ddlTipoPensionado.SelectedItem.Value == "")
                    sCondiciones = "No ha escogido ningún tipo de pensionado";
            }

            if (sCondiciones == "")
            {
                //Condicion Causante
                if (txtCausante.Text != "")
                    oCodCausante = txtCodCausante.Text;
                else
                    oCodCausante = DBNull.Value;

                //buscar codigo acto administ.
                if (ddlActoAdministrativo.SelectedItem.Text != "(ninguno)")
                    oCodActoAdministrativo = decimal.Parse(ddlActoAdministrativo.SelectedItem.Value);
                else
                    oCodActoAdministrativo = DBNull.Value;

                // Receives the existing rows for the employee when inserting, so a second record
                // can be refused.
                PensionadoDS.Pensionado_TPPDataTable dtPensionado;


                //fecha acto administrativo
                if (txtFechaActoAdministrativo.Text != "")
                    if (Validar.EsFecha(txtFechaActoAdministrativo.Text))
                    {
                        DateTime dtComparar = Fecha.ParseFecha(txtFechaActoAdministrativo.Text);
                        if (dtComparar > DateTime.Now.Date)
                            lblMensajes.Text = "La fecha ingresada no debe ser mayor a la fecha actual";
                        else
                            oFechaActoAdministrativo = Fecha.ParseFecha(txtFechaActoAdministrativo.Text);
                    }
                    else
                        lblMensajes.Text = "Fecha ingresada no válida";
                else
                    oFechaActoAdministrativo = DBNull.Value;

                //num acto administrativo
                if (txtNumActoAdministrativo.Text != "")
                    oNumActoAdministrativo = txtNumActoAdministrativo.Text;
                else
                    oNumActoAdministrativo = DBNull.Value;

                //Condicion Fecha Acto Administrativo
                if (!Validar.EsFecha(txtFechaActoAdministrativo.Text))
                    sCondiciones = "La fecha ingresada no es válida";

                //Condicion la pensión es compartida
                if (chkEsCompartida.Checked)
                    sEsCompartida = "S";
                else
                    sEsCompartida = "N";

                //Condicion Mesada Inicial             
                if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S"))
                {
                    UtilHGBD utilHgBd = new UtilHGBD(Motor);
                    bool _EsObligatorio = utilHgBd.EsObligatorio(sMesadaInicial);

                    if (!Validar.EsNumero(txtMesadaInicial.Text) & _EsObligatorio)
                        lblMensajes.Text = "El valor de mesada inicial no es válido";
                    else
                        oMesadaIni = txtMesadaInicial.Text != "" ? (object)txtMesadaInicial.Text : DBNull.Value;
                }
                else
                    oMesadaIni = DBNull.Value;

                // The shared fields are read only when the record is shared, the shared
                // configuration is on and the panel is visible; otherwise they stay DBNull.
                if (chkEsCompartida.Checked)
                {
                    if (EsCompartidaFon)
                    {
                        if (pnlCompartida.Visible)
                        {
                            //Condicion fecha efectividad
                            if (!Validar.EsFecha(txtFechaEfectividad.Text))
                                lblMensajes.Text = "La Fecha Efectividad NO es valida";
                            else
                                oFechaEfectividad = Fecha.ParseFecha(txtFechaEfectividad.Text);

                            //Condicion Fecha fecha status
                            if (sFechaStatus)
                            {
                                if (!Validar.EsFecha(txtFechaStatus.Text))
                                    lblMensajes.Text = "La Fecha Status NO es valida";
                                else
                                    oFechaStatus = Fecha.ParseFecha(txtFechaStatus.Text);
                            }
                            else
                                oFechaStatus = DBNull.Value;

                            //Condicion Fecha Inicio Novedad
                            if (!Validar.EsFecha(txtFechaInicioNovedad.Text))
                                lblMensajes.Text = "La Fecha Inicio Novedad NO es valida";
                            else
                                oFechaInicioNovedad = Fecha.ParseFecha(txtFechaInicioNovedad.Text);

                            // When the vinculación has no detail rows yet, the effective date must
                            // equal the company entry date returned by
                            // SeleccionarFechaIngresoEmpresa, otherwise the save is blocked with a
                            // message.
                            if (Validar.EsFecha(txtFechaEfectividad.Text))
                            {
                                using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                                {
                                    if (!detBD.ExistenRegVinculacionDet(decimal.Parse(ddlVinculacion.SelectedValue)))
                                    {
                                        using (PensionadoBD fechaBD = new PensionadoBD(Motor))
                                        {
                                            if (fechaBD.SeleccionarFechaIngresoEmpresa(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue.ToString())) !=
                                                Fecha.ParseFecha(txtFechaEfectividad.Text))
                                                lblMensajes.Text = "No Existe un detalle de prestación existente";
                                        }
                                    }
                                }
                            }

                            //Condicion Fecha Valor inicial
                            if (!txtValorInicial.Text.Equals(""))
                            {
                                if (!Validar.EsNumero(txtValorInicial.Text).Equals(false))
                                {
                                    oValorInicial = txtValorInicial.Text;
                                }
                                else
                                {
                                    lblMensajes.Text = "El valor Inicial no es valido";
                                    oValorInicial = lblMensajes.Text;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "El valor Inicial no es valido";
                                oValorInicial = lblMensajes.Text;
                            }
                            //Condicion Fecha Valor actual
                            if (!txtValorActual.Text.Equals(""))
                            {
                                if (!Validar.EsNumero(txtValorInicial.Text).Equals(false))
                                {
                                    oValorActual = txtValorActual.Text;
                                }
                                else
                                {
                                    lblMensajes.Text = "El valor Actual no es valido";
                                    oValorActual = lblMensajes.Text;
                                }
                            }
                            else
                                oValorActual = DBNull.Value;
                            //Condicion Fecha Resolucion
                            if (!txtResolucion.Text.Equals(""))
                                oResolucion = txtResolucion.Text;
                            else
                                oResolucion = DBNull.Value;
                        }
                    }
                    else
                        pnlCompartida.Visible = false;

                }

                try
                {
                    // Saves only when no soft check above, and no warning from Page_Load in this
                    // same postback, wrote to lblMensajes.
                    if (lblMensajes.Text == "")
                    {
                        using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                        {
                            //Validar si existe el codigo pension
                            if (txtCodTipoPension.Text != "" && Validar.EsNumero(txtCodTipoPension.Text))
                                sPensionTipo = clasesGenerales.ValidaTipoPension(decimal.Parse(txtCodTipoPension.Text));
                        }

                        if (string.IsNullOrWhiteSpace(sPensionTipo))
                        {
                            sCondiciones = "El Tipo Pensión no es válido";
                            RedireccionDesdeCRUD(null, sCondiciones, "W");
                        }


                        //condicion para compartida
                        //validar si existe la compartida de la vinculacion
                        if (EsCompartidaFon && chkEsCompartida.Checked)
                        {
                            using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                            {
                                if (detBD.BuscarVinculacionDetxFechaOrigen(decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaInicioNovedad.Text)).Equals(decimal.Zero))
                                {
                                    if (DateTime.Parse(txtFechaInicioNovedad.Text) <= detBD.BuscarVinculacionDetxFechaCruze(decimal.Parse(ddlVinculacion.SelectedValue)) )
                                        throw new ApplicationException("La Fecha Inicio pertenece a un Registro ya existente o cruza con registros historicos");
                                }
                            }
                        }


                        PensionadoPrc objPensionado = new PensionadoPrc(Motor);
                        try
                        {
                            // A transaction is opened except on PostgreSQL; the commit and the
                            // rollbacks below check TransaccionActiva, so they act only when one
                            // was opened.
                            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.PostgreSQL)
                                Motor.BeginTransaction();

                            if (sModo == "I")
                            {
                                // With the initial-mesada configuration on, duplicates are looked
                                // up per employee and vinculación; otherwise per employee, so one
                                // employee can hold only one record.
                                if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S"))
                                    dtPensionado = objPensionado.SeleccionarXVinculacion(Convert.ToDecimal(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                else
                                    dtPensionado = objPensionado.SeleccionarXEmpleado(Convert.ToDecimal(txtCodEmpleado.Text));
                                //validar si existe un pensionado con el codigo del empleado
                                if (dtPensionado.Count > 0)
                                {
                                    if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("N"))
                                    {
                                        sCondiciones = "El Empleado esta pensionado";
                                        RedireccionDesdeCRUD(null, sCondiciones, "W");
                                    }
                                }
                                else
                                {
                                    //ejecutar función de insertar
                                    objPensionado.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue), decimal.Parse(txtCodTipoPension.Text), decimal.Parse(ddlTipoPensionado.SelectedItem.Value),
                                        sEsCompartida, oCodCausante, oCodActoAdministrativo, oFechaActoAdministrativo, oNumActoAdministrativo,
                                        txtValorPorcentaje.Text, oMesadaIni, oValorInicial, oValorActual, oFechaStatus, oResolucion, oFechaEfectividad, oFechaInicioNovedad);

                                    // After the insert, computes the mesada for the new record
                                    // and, for shared pensions, writes the first shared detail
                                    // row.
                                    if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S"))
                                    {
                                        using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                        {
                                            var dtfechaingreso = objPensionado.SeleccionarFechaIngresoNomina(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                                            DateTime? dtfecharetiro = objPensionado.SeleccionarFechaRetiro(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                                            var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                            // Date argument: default(DateTime) when not shared and
                                            // the type is "E" or empty; otherwise the status date,
                                            // else the effective date, else default. The value is
                                            // the initial value or zero, and the type is "R" when
                                            // shared, "I" when not. For example, shared with only
                                            // an effective date filled, that date is sent.
                                            MesadaCalculada = objPensionado.SeleccionarMesadaCalculada(decimal.Parse(txtCodEmpleado.Text), dtfechaingreso, decimal.Parse(ddlVinculacion.SelectedValue), dtfecharetiro, sEsCompartida, sEsCompartida.Equals("N") && (datostipo.Equals("E") || datostipo.Equals(string.Empty)) ? default(DateTime) : !txtFechaStatus.Text.Equals("") ? DateTime.Parse(txtFechaStatus.Text) : !txtFechaEfectividad.Text.Equals("") ? DateTime.Parse(txtFechaEfectividad.Text) : default(DateTime), !txtValorInicial.Text.Equals("") ? decimal.Parse(txtValorInicial.Text) : decimal.Zero, chkEsCompartida.Checked ? "R" : "I", decimal.Zero);

                                        }
                                        using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                                        {
                                            VinculacionDetActual = decimal.Parse(detBD.BuscarVinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedValue)));
                                            string sExisteDetalle = detBD.ExisteVinculacionDet(decimal.Parse(ddlVinculacion.SelectedValue));
                                            // The shared detail is inserted only when the current
                                            // detail number is not zero, ExisteVinculacionDet
                                            // returns text and the effective date is valid.
                                            if (EsCompartidaFon && chkEsCompartida.Checked &&
                                                !VinculacionDetActual.Equals(decimal.Zero) && !sExisteDetalle.Equals(string.Empty)
                                                && Validar.EsFecha(txtFechaEfectividad.Text).Equals(true))
                                                objPensionado.InsertarDetalleCompartido(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue), VinculacionDetActual, decimal.Parse(MesadaCalculada), Fecha.ParseFecha(txtFechaEfectividad.Text));
                                        }

                                    }
                                }
                            }
                            else if (sModo == "U")
                            {
                                //ejecutar función de actualizar, en caso que la condición sea TRUE 
                                objPensionado.Actualizar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue), decimal.Parse(txtCodTipoPension.Text), decimal.Parse(ddlTipoPensionado.SelectedItem.Value), sEsCompartida, oCodCausante, oCodActoAdministrativo, oFechaActoAdministrativo, oNumActoAdministrativo,
                                        txtValorPorcentaje.Text, oMesadaIni, oValorInicial, oValorActual, oFechaStatus, oResolucion, oFechaEfectividad, oFechaInicioNovedad);
                                if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S"))
                                {
                                    using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                    {
                                        var dtfechaingreso = objPensionado.SeleccionarFechaIngresoNomina(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                                        DateTime? dtfecharetiro = objPensionado.SeleccionarFechaRetiro(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                                        var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                        MesadaCalculada = objPensionado.SeleccionarMesadaCalculada(decimal.Parse(txtCodEmpleado.Text), dtfechaingreso, decimal.Parse(ddlVinculacion.SelectedValue), dtfecharetiro, sEsCompartida, sEsCompartida.Equals("N") && (datostipo.Equals("E") || datostipo.Equals(string.Empty)) ? default(DateTime) : !txtFechaStatus.Text.Equals("") ? DateTime.Parse(txtFechaStatus.Text) : !txtFechaEfectividad.Text.Equals("") ? DateTime.Parse(txtFechaEfectividad.Text) : default(DateTime), !txtValorInicial.Text.Equals("") ? decimal.Parse(txtValorInicial.Text) : decimal.Zero, chkEsCompartida.Checked ? "R" : "I", decimal.Zero);
                                    }
                                    using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                                    {
                                        VinculacionDetActual = decimal.Parse(detBD.BuscarVinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedValue)));

                                        // A shared record whose current detail exists gets a
                                        // detail at the effective date: inserted when no detail
                                        // starts on that date, updated otherwise.
                                        if (EsCompartidaFon && chkEsCompartida.Checked)
                                        {
                                            string sExisteDetalle = detBD.ExisteVinculacionDet(decimal.Parse(ddlVinculacion.SelectedValue));
                                            if (!VinculacionDetActual.Equals(decimal.Zero) && !sExisteDetalle.Equals(string.Empty))
                                            {
                                                // Runs only when the novelty start date box holds a
                                                // date; the lookup and write below use the effective
                                                // date.
                                                if (Validar.EsFecha((txtFechaInicioNovedad.Text)))
                                                {
                                                    if (detBD.BuscarVinculacionDetxFechaOrigen(decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaEfectividad.Text)).Equals(decimal.Zero))
                                                        objPensionado.InsertarDetalleCompartido(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue), VinculacionDetActual, decimal.Parse(MesadaCalculada) < 0 ? 0 : decimal.Parse(MesadaCalculada), Fecha.ParseFecha(txtFechaEfectividad.Text));
                                                    else
                                                        objPensionado.ActualizarCompartida(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue), Fecha.ParseFecha(txtFechaEfectividad.Text), decimal.Parse(MesadaCalculada) < 0 ? 0 : decimal.Parse(MesadaCalculada));
                                                }
                                            }
                                        }
                                    }

                                }


                            }
                            // Both modes store the resides-abroad and paid-abroad flags as "S" or
                            // "N" under codes RESIE and PAGOE, inside the same transaction as the
                            // record.
                            using (InfoAdicionalPrc infoAdicional = new InfoAdicionalPrc(Motor))
                            {
                                infoAdicional.ActualizarEInsertar(decimal.Parse(txtCodEmpleado.Text), "RESIE", chkResideExterior.Checked ? "S" : "N");
                                infoAdicional.ActualizarEInsertar(decimal.Parse(txtCodEmpleado.Text), "PAGOE", chkPagoExterior.Checked ? "S" : "N");
                            }

                            // Commits only after the record, the shared detail and both flags were
                            // written; an exception before this point reaches the catches, which
                            // roll back.
                            if (Motor.TransaccionActiva)
                                Motor.CommitTransaction();

                            // With the initial-mesada configuration on, success returns to the
                            // list page for the PPVI menu; otherwise RedireccionDesdeCRUD gets no
                            // target.
                            if (Motor.LeerConfiguracion((int)MaeConfiguraciones.PPEsMesadaInicial, "N").Equals("S"))
                            {
                                if (sModo == "I")
                                    RedireccionDesdeCRUD( "Default.aspx?IdMenu=PPVI&IdControl=PP/PensionadoFltUC", null, "S");
                                else if (sModo == "U")
                                    RedireccionDesdeCRUD( "Default.aspx?IdMenu=PPVI&IdControl=PP/PensionadoFltUC", null, "S");
                            }
                            else
                            {
                                if (sModo == "I")
                                    RedireccionDesdeCRUD( null, null, "S");
                                else if (sModo == "U")
                                    RedireccionDesdeCRUD( null, null, "S");
                            }
                        }
                        finally
                        {
                            // The process object is disposed even when a step throws, before the
                            // outer catches run.
                            if (objPensionado != null) objPensionado.Dispose();
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PensionadoUC");
                    if (Motor.TransaccionActiva)
                        Motor.RollbackTransaction();
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PensionadoUC");
                    if (Motor.TransaccionActiva)
                        Motor.RollbackTransaction();
                }
            }
            else
            {
                // One of the three basic checks failed: the message is shown in the label and
                // through MostrarMensajes, and nothing was written.
                lblMensajes.Text = sCondiciones;
                MostrarMensajes(sCondiciones, ExcepcionTipo.Precaucion);
            }

        }

        /// <summary>
        /// Runs on the postback after the employee code changes: checks that the employee exists,
        /// rebinds that employee's vinculaciones, then repeats the increment-type and history
        /// checks of Page_Load for the first vinculación.
        /// </summary>
        void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String sEmpleado = "";
            String sMsgErrorEmpleado = "";
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    sEmpleado = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (sEmpleado != "")
                    {
                        VinculacionesLsSel2 objVinculacion = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        objVinculacion.CargarDatos();
                        ddlVinculacion.DataSource = objVinculacion.DataSource;
                        ddlVinculacion.DataTextField = objVinculacion.DataTextField;
                        ddlVinculacion.DataValueField = objVinculacion.DataValueField;
                        // After the rebind, the selected vinculación is the first one listed, so
                        // the checks below test that one.
                        ddlVinculacion.DataBind();
                        try
                        {

                            //se oculta el panel de incremento siempre y cuando la Configuracion este en N (No)
                            if (EsCompartidaFon)
                            {
                                if (!string.IsNullOrEmpty(ddlVinculacion.SelectedValue))
                                {
                                    // A shared record with an empty increment type throws at once;
                                    // a non-empty type shows the panel and, as in Page_Load, locks
                                    // a stored start date and checks the matching detail against
                                    // history.
                                    if (chkEsCompartida.Checked)//true
                                    {
                                        using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                        {
                                            using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                                            {
                                                var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                                if (datostipo.Equals(string.Empty))
                                                {
                                                    pnlCompartida.Visible = false;
                                                    sMsgErrorEmpleado = "El Pensionado no posee Tipo Incremento en Prestacion";
                                                    throw new ApplicationException(sMsgErrorEmpleado);
                                                }
                                                if (!datostipo.Equals(string.Empty))
                                                {
                                                    pnlCompartida.Visible = true;
                                                    if (pensionado.ExisteFechainiNovedad(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue)) || sEsCompartida.Equals("S"))
                                                    {
                                                        if (pensionado.ExisteFechainiNovedad(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue)))
                                                        {
                                                            txtFechaInicioNovedad.ReadOnly = true;
                                                            txtFechaInicioNovedad.Attributes.Add("disabled", "disabled");
                                                        }

                                                        if (pnlCompartida.Visible)
                                                        {
                                                            if (Validar.EsFecha((txtFechaInicioNovedad.Text)))
                                                            {
                                                                // Looks the detail up with
                                                                // BuscarVinculacionDetxFecha, a different lookup
                                                                // from the BuscarVinculacionDetxFechaIni used in
                                                                // Page_Load.
                                                                decimal VinculacionDet = detBD.BuscarVinculacionDetxFecha(decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaInicioNovedad.Text));
                                                                if (detBD.VerificarVinculacionDetHistorico(decimal.Parse(ddlVinculacion.SelectedValue), VinculacionDet))
                                                                {
                                                                    // The history warning is not thrown; it stays in
                                                                    // sMsgErrorEmpleado, Accept is disabled, and the
                                                                    // final MostrarMensajes shows it.
                                                                    btnAceptar.Enabled = false;
                                                                    sMsgErrorEmpleado = "Este Registro no puede ser modificado, se encuentra como historico en liquidacion";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    // Runs whether or not the record is shared: an empty increment
                                    // type raises the warning, otherwise the panel is hidden.
                                    using (PensionadoBD pensionado = new PensionadoBD(Motor))
                                    {
                                        var datostipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                        if (datostipo.Equals(string.Empty))
                                        {
                                            pnlCompartida.Visible = false;
                                            sMsgErrorEmpleado = datostipo.Equals(string.Empty) ? "El Pensionado no posee Tipo Incremento en Prestacion" : string.Empty;
                                            if (sMsgErrorEmpleado != string.Empty)
                                                throw new ApplicationException(sMsgErrorEmpleado);
                                        }
                                        pnlCompartida.Visible = false;
                                    }
                                }
                            }
                            else
                                pnlCompartida.Visible = false;
                        }
                        catch (ApplicationException)
                        {
                            lblMensajes.Text = sMsgErrorEmpleado;
                            MostrarMensajes(sMsgErrorEmpleado, ExcepcionTipo.Precaucion);
                        }
                    }
                    else
                    {
                        sMsgErrorEmpleado = "El Empleado no existe";
                        ddlVinculacion.Items.Clear();
                    }
                }
                else
                {
                    // A blank or non-numeric code empties the vinculación list.
                    sMsgErrorEmpleado = "El Código del Empleado no es válido";
                    ddlVinculacion.Items.Clear();
                    ddlVinculacion.DataSource = null;
                }

                if (sMsgErrorEmpleado != "")
                    MostrarMensajes(sMsgErrorEmpleado, ExcepcionTipo.Precaucion);
            }
        }

        /// <summary>
        /// Runs on the postback after the pension type code changes: looks up the type name and
        /// alias number, shows the percentage field for a non-zero alias, then writes the name or
        /// an error.
        /// </summary>
        void txtCodTipoPension_TextChanged(object sender, EventArgs e)
        {
            String sTipoPension = "";
            decimal data = new decimal();
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodTipoPension.Text != "" && Validar.EsNumero(txtCodTipoPension.Text))
                    sTipoPension = clasesGenerales.ValidaTipoPension(decimal.Parse(txtCodTipoPension.Text));

                // AliasNumero returns text that is parsed as decimal; for example "2" shows the
                // field labelled "% Perdida Capacidad Laboral IPP", while "0" hides both the field
                // and its label.
                if (txtCodTipoPension.Text != "" && Validar.EsNumero(txtCodTipoPension.Text))
                    data = decimal.Parse(clasesGenerales.AliasNumero(decimal.Parse(txtCodTipoPension.Text)));
                if (data != decimal.Zero)
                {
                    txtValorPorcentaje.Visible = true;
                    cargarcontrol(data);
                }
                else
                {
                    txtValorPorcentaje.Visible = false;
                    lblValorPorcentaje.Visible = false;
                }
            }

            // The name is cleared first so that an invalid code never leaves the previous name on
            // screen.
            txtTipoPension.Text = "";

            if (txtCodTipoPension.Text == "" || !Validar.EsNumero(txtCodTipoPension.Text))
                sMensaje = "El Código del tipo de pensión no es válido";
            // The message is only written when sMensaje is still empty; a message left by an
            // earlier step this request is kept and shown instead.
            if (sMensaje == "" && txtCodTipoPension.Text != "")
            {
                if (sTipoPension == "")
                    sMensaje = "El Código del tipo de pensión no es válido";
                else
                    txtTipoPension.Text = sTipoPension;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Fills the form from the record stored under NumVinculacion and locks the key fields; any
        /// failure, including a lookup that returns no rows so Rows[0] throws, puts the exception
        /// message in lblMensajes.
        /// </summary>
        void CargarDatos(decimal NumVinculacion)
        {
            try
            {
                using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    PensionadoDS.Pensionado_TPPDataTable dtPensionado;
                    using (PensionadoPrc objPensionado = new PensionadoPrc(Motor))
                    {
                        dtPensionado = objPensionado.Seleccionar(NumVinculacion);
                    }
                    // The employee search is hidden and the code made read-only, since an existing
                    // record cannot change its employee.
                    btnCodEmpleado.Visible = false;
                    //cargar controles
                    PensionadoDS.Pensionado_TPPRow drPensionado = (PensionadoDS.Pensionado_TPPRow)dtPensionado.Rows[0];
                    txtCodEmpleado.Text = drPensionado.CodEmpleado.ToString();
                    txtEmpleado.Text = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

                    txtCodEmpleado.ReadOnly = true;

                    txtEmpleado.ReadOnly = true;

                    txtCodTipoPension.Text = drPensionado.CodPensionTipo.ToString();
                    txtTipoPension.Text = clasesGenerales.ValidaTipoPension(decimal.Parse(txtCodTipoPension.Text));

                    txtTipoPension.ReadOnly = true;

                    // Sets the percentage label from the pension type code itself, while the
                    // change handler uses the alias number.
                    cargarcontrol(Convert.ToDecimal(drPensionado.CodPensionTipo));

                    if (!drPensionado.IsPorcentajeNull() && !string.IsNullOrWhiteSpace(drPensionado.Porcentaje.ToString()))
                        txtValorPorcentaje.Text = drPensionado.Porcentaje;

                    //cargar ddl vinculacion empleado
                    String _Empleado;
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        _Empleado = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        if (_Empleado != "")
                        {
                            VinculacionesLsSel2 _objVinculacion = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            _objVinculacion.CargarDatos();
                            ddlVinculacion.DataSource = _objVinculacion.DataSource;
                            ddlVinculacion.DataTextField = _objVinculacion.DataTextField;
                            ddlVinculacion.DataValueField = _objVinculacion.DataValueField;
                            ddlVinculacion.DataBind();
                        }
                    }
                    // The stored vinculación is selected in the freshly bound list and the list is
                    // locked, so the Page_Load checks and the save use this vinculación.
                    ddlVinculacion.SelectedIndex = ddlVinculacion.Items.IndexOf(ddlVinculacion.Items.FindByValue(drPensionado.NumVinculacion.ToString()));
                    ddlVinculacion.Enabled = false;

                    ddlTipoPensionado.SelectedIndex = ddlTipoPensionado.Items.IndexOf(ddlTipoPensionado.Items.FindByValue(drPensionado.CodPensionadoTipo.ToString()));

                    // The stored shared flag sets sEsCompartida and the checkbox, which Page_Load
                    // then reads to pick its shared or non-shared path.
                    sEsCompartida = drPensionado.EsCompartida.ToString();
                    if (sEsCompartida == "S")
                        chkEsCompartida.Checked = true;
                    else
                        chkEsCompartida.Checked = false;

                    if (sEsCompartida.Equals("S"))
                    {
                        // Panel fields are filled here only when the panel is visible at this
                        // point; the assignments further down set them again whatever the panel
                        // state.
                        if (pnlCompartida.Visible)
                        {
                            if (!drPensionado.IsValorInicialNull())
                                txtValorInicial.Text = drPensionado.ValorInicial.ToString();
                            if (!drPensionado.IsValorActualNull())
                                txtValorActual.Text = drPensionado.ValorActual.ToString();
                            if (!drPensionado.IsFechaStatusNull())
                                txtFechaStatus.Text = drPensionado.FechaStatus.ToString();
                            if (!drPensionado.IsResolucionNull())
                                txtResolucion.Text = drPensionado.Resolucion.ToString();
                            if (!drPensionado.IsFechaEfectividadNull())
                                txtFechaEfectividad.Text = drPensionado.FechaEfectividad.ToString();
                        }
                    }
                    else
                        pnlCompartida.Visible = false;

                    if (!drPensionado.IsCodCausanteNull())
                    {

                        txtCodCausante.Text = drPensionado.CodCausante.ToString();
                        txtCausante.Text = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodCausante.Text));

                        txtCausante.ReadOnly = true;

                    }

                    using (InfoAdicionalPrc infoAdmPrc = new InfoAdicionalPrc(Motor))
                    {
                        // An abroad flag counts as set when its stored value is "S" or "1"; with
                        // no row the checkbox keeps its state.
                        InfoAdicionalDs.InfoAdicional_TPPDataTable _dtInfoAdicional = infoAdmPrc.ObtenerInfoAdicional(drPensionado.CodEmpleado, "RESIE");
                        if (_dtInfoAdicional.Count > 0)
                        {
                            if (_dtInfoAdicional.Rows[0]["valor"].ToString() == "S" || _dtInfoAdicional.Rows[0]["valor"].ToString() == "1")
                                chkResideExterior.Checked = true;
                            else
                                chkResideExterior.Checked = false;
                        }
                        _dtInfoAdicional = infoAdmPrc.ObtenerInfoAdicional(drPensionado.CodEmpleado, "PAGOE");
                        if (_dtInfoAdicional.Count > 0)
                        {
                            if (_dtInfoAdicional.Rows[0]["valor"].ToString() == "S" || _dtInfoAdicional.Rows[0]["valor"].ToString() == "1")
                                chkPagoExterior.Checked = true;
                            else
                                chkPagoExterior.Checked = false;
                        }
                    }

                    // Fields below are filled only when the column is not null, so empty columns
                    // leave the boxes empty; dates use the short date form that the save parses
                    // back.
                    if (!drPensionado.IsCodActoAdministrativoNull())
                        ddlActoAdministrativo.SelectedIndex = ddlActoAdministrativo.Items.IndexOf(ddlActoAdministrativo.Items.FindByValue(drPensionado.CodActoAdministrativo.ToString()));

                    if (!drPensionado.IsFechaActoAdministrativoNull())
                        txtFechaActoAdministrativo.Text = drPensionado.FechaActoAdministrativo.ToShortDateString();

                    if (!drPensionado.IsNumActoAdministrativoNull())
                        txtNumActoAdministrativo.Text = drPensionado.NumActoAdministrativo.ToString();

                    if (!drPensionado.IsValorMesadaInicialNull())
                        txtMesadaInicial.Text = drPensionado.ValorMesadaInicial.ToString();

                    // These assignments replace the values set inside the panel branch above, with
                    // dates as short date strings.
                    if (!drPensionado.IsValorInicialNull())
                        txtValorInicial.Text = drPensionado.ValorInicial.ToString();

                    if (!drPensionado.IsValorActualNull())
                        txtValorActual.Text = drPensionado.ValorActual.ToString();

                    if (!drPensionado.IsFechaStatusNull())
                        txtFechaStatus.Text = drPensionado.FechaStatus.ToShortDateString();

                    if (!drPensionado.IsResolucionNull())
                        txtResolucion.Text = drPensionado.Resolucion.ToString();

                    if (!drPensionado.IsFechaEfectividadNull())
                        txtFechaEfectividad.Text = drPensionado.FechaEfectividad.ToShortDateString();

                    if (!drPensionado.IsFechaIniNovNull())
                        txtFechaInicioNovedad.Text = drPensionado.FechaIniNov.ToShortDateString();

                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Sets the percentage caption for pension codes 1, 2 and 3 and shows the label and the
        /// box; any other code leaves both as they are.
        /// </summary>
        public void cargarcontrol(decimal codigo)
        {
            if (codigo.Equals(decimal.One))
            {
                lblValorPorcentaje.Text = "% IBL";
                lblValorPorcentaje.Visible = true;
                txtValorPorcentaje.Visible = true;
            }
            else if (codigo.Equals((decimal)2))
            {
                lblValorPorcentaje.Text = "% Perdida Capacidad Laboral IPP";
                lblValorPorcentaje.Visible = true;
                txtValorPorcentaje.Visible = true;
            }
            else if (codigo.Equals((decimal)3))
            {
                lblValorPorcentaje.Text = "% Perdida Capacidad Laboral INV";
                lblValorPorcentaje.Visible = true;
                txtValorPorcentaje.Visible = true;
            }
        }

        /// <summary>
        /// Runs on the postback after the causante code changes: looks up the employee name and
        /// writes it, or writes an error, the same way the pension type handler does.
        /// </summary>
        void txtCodCausante_TextChanged(object sender, EventArgs e)
        {
            String sCausante = "";
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCausante.Text != "" && Validar.EsNumero(txtCodCausante.Text))
                    sCausante = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodCausante.Text));
            }

            // The name is cleared before the result is written, and BtnAceptar_Click sends the
            // causante code only when this box holds a name.
            txtCausante.Text = "";

            if (txtCodCausante.Text == "" || !Validar.EsNumero(txtCodCausante.Text))
                sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && txtCodCausante.Text != "")
            {
                if (sCausante == "")
                    sMensaje = "El Código del Empleado no es válido";
                else
                    txtCausante.Text = sCausante;
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Runs on the postback after the novelty start date changes and repeats the save's overlap
        /// check, so a start date on or before the date from BuscarVinculacionDetxFechaCruze is
        /// reported before saving.
        /// </summary>
        void txtFechaIniNovedad_TextChanged(object sender, EventArgs e)
        {
            String empleado;
            String numvincula;
            empleado = txtCodEmpleado.Text;
            numvincula = hdNumVinculacion.Value;
            if (empleado.Equals(""))
                sMensaje = "El codigo de pensionado NO es valido";

            // A blank or non-date value sets the message and skips the database check.
            if(!Validar.EsFecha(txtFechaInicioNovedad.Text) || txtFechaInicioNovedad.Text.Equals(""))
                sMensaje = "la Fecha Inicio Novedad NO es valida";
            if (sMensaje.Equals(""))
            {
                try
                {

                    using (VinculacionDetBD detBD = new VinculacionDetBD(Motor))
                    {
                        // The check applies only when no detail already starts on exactly this
                        // date; a matching start date counts as editing that detail.
                        if (detBD.BuscarVinculacionDetxFechaOrigen(decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaInicioNovedad.Text)).Equals(decimal.Zero))
                        {
                            if (DateTime.Parse(txtFechaInicioNovedad.Text) <= detBD.BuscarVinculacionDetxFechaCruze(decimal.Parse(ddlVinculacion.SelectedValue)))
                                throw new ApplicationException("La Fecha Inicio pertenece a un Registro ya existente o cruza con registros historicos");
                        }
                    }
                }
                catch (ApplicationException exc)
                {
                    lblMensajes.Text = exc.Message;
                }
            }
            // A validation message in sMensaje replaces any overlap message written in the try
            // block.
            lblMensajes.Text = sMensaje.Equals("") ? lblMensajes.Text : sMensaje;

        }

        /// <summary>
        /// Runs on the postback after the initial value changes and recomputes the current value by
        /// applying each yearly increment row from the start date on, writing the result into
        /// txtValorActual.
        /// </summary>
        void txtValorInicial_TextChanged(object sender, EventArgs e)
        {

            DataTable _dt = new DataTable();
            DateTime fecha;
            decimal valorFinal = decimal.Zero;
            decimal valortemp;
            decimal valorinicial;

            DateTime _fecha_ini = DateTime.Now;
            try
            {

                // The effective date must be valid, the status date too when it is mandatory, and
                // the initial value must be numeric; any failure skips the calculation and shows
                // the message.
                if (!Validar.EsFecha(txtFechaEfectividad.Text))
                    sMensaje = "La Fecha Efectividad NO es Valida";
                if (sFechaStatus)
                {
                    if (txtFechaStatus.Text.Equals("") || !Validar.EsFecha(txtFechaStatus.Text))
                        sMensaje = "La Fecha Status NO es Valida";
                }
                if (!Validar.EsNumero(txtValorInicial.Text))
                {
                    sMensaje = "El Valor Inicial NO es valido";
                    txtValorActual.Text = txtValorActual.Text.Equals("") ? "" : "";
                }


                if (sMensaje.Equals(""))
                {
                    // The walk starts at the status date when one is filled, otherwise at the
                    // effective date.
                    _fecha_ini = txtFechaStatus.Text.Equals("") ? DateTime.Parse(txtFechaEfectividad.Text) : DateTime.Parse(txtFechaStatus.Text);
                    if (!txtValorInicial.Text.Equals(""))
                    {
                        if (decimal.Parse(txtValorInicial.Text) > decimal.Zero)
                        {
                            fecha = _fecha_ini;
                            using (PensionadoBD pensionado = new PensionadoBD(Motor))
                            {
                                valorinicial = decimal.Parse(txtValorInicial.Text);
                                // SeleccionarPorcentaje returns the rows from that start date with
                                // columns Fechaini and Valor; the variable for "M" selects which
                                // increment series is read.
                                _dt = pensionado.SeleccionarPorcentaje(fecha, pensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "M"));

                                String sdatofechatipo = pensionado.SeleccionarIncrementoTipo(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedValue));
                                DataRow[] filteredRows = _dt.Select();
                                int i = 0;
                                // The first row only seeds the running value with the initial
                                // value; each later row applies that date's increment percentage
                                // to the running value.
                                foreach (DateTime Value in filteredRows.AsEnumerable().Select(x => x.Field<DateTime>("Fechaini")))
                                {
                                    if (i.Equals(0))
                                    {
                                        valorFinal = valorinicial;
                                        i++;
                                    }
                                    else
                                    {
                                        // Valor of the row whose Fechaini is the current date; it
                                        // acts as a floor for that year.
                                        valortemp = decimal.Parse(filteredRows.AsEnumerable().Where(x => x.Field<DateTime>("Fechaini") ==
                                            DateTime.Parse(Value.ToString())).Select(x => x.Field<decimal>("Valor")).FirstOrDefault().ToString());
                                        // Result is the larger of the increased value and the
                                        // floor, since the sum is compared before the conditional;
                                        // for example 1000 at 5 percent gives 1050, so a floor of
                                        // 1100 yields 1100 and a floor of 1020 keeps 1050.
                                        valorFinal =
                                            (valorFinal / 100 * pensionado.SeleccionaPorcentajeActual(Value, pensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I")))
                                            + valorFinal <= valortemp ? valortemp :
                                            (valorFinal / 100 * pensionado.SeleccionaPorcentajeActual(Value, pensionado.SeleccionarIncrementoTipoVariable("PORCVARIABLEINCRE", "I")))
                                            + valorFinal;
                                    }
                                }

                                // The running value is shown with no decimal places.
                                txtValorActual.Text = valorFinal.ToString("0");
                            }
                        }
                        else
                            txtValorActual.Text = string.Empty;
                    }
                    else
                        txtValorActual.Text = string.Empty;

                }

                lblMensajes.Text = sMensaje;
            }
            catch (Exception exc)
            {
                lblMensajes.Text = exc.Message;
            }
        }

        /// <summary>
        /// Sets the toolbar buttons and the navigation; when the HGA request value is "C" in any
        /// case the first navigation flag is false.
        /// </summary>
        public override void Configuracion()
        {
            // Four flags passed to the base toolbar setup; their meaning lives in
            // ConfigurarBotones.
            ConfigurarBotones(true, true, false, true);
            ConfigurarNavegacion(string.Compare(Page.Request["HGA"], "C", true) == 0 ? false : true, bFormularioDisponible, null, true, null);
        }

        /// <summary>
        /// Marks the mesada label as required or optional from the PEMesadaInicial setting, read
        /// again here on first load.
        /// </summary>
        private void MesadaInicialObligatoria()
        {
            var objHgUtilHgBd = new UtilHGBD(Motor);
            var IndMesadaInicial = objHgUtilHgBd.EsObligatorio(sMesadaInicial);
            // Only the CSS class changes; whether the value is required is enforced by the check
            // in BtnAceptar_Click.
            if (IndMesadaInicial)
                lblMesadaInicial.CssClass = "FormaEtiqueta hg-etiqueta";
            else
                lblMesadaInicial.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
        }

        /// <summary>
        /// Uses the mandatory flag that Page_Load has just read, which the save and value
        /// handlers also consult.
        /// </summary>
        private void FechaStatusObligatoria()
        {
            if (sFechaStatus)
                lblFechaStatus.CssClass = "FormaEtiqueta hg-etiqueta";
            else
                lblFechaStatus.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
        }

        #region IUserControl Members

        /// <summary>
        /// Deletes the record whose NumVinculacion is kept in hdNumVinculacion and redirects with
        /// status "S" and action "D"; an empty hidden field does nothing, and errors go to
        /// lblMensajes.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The key is empty unless Page_Load loaded a record in update mode, so in insert
                // mode Delete does nothing.
                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (var objEliminar = new PensionadoPrc(Motor))
                    {
                        // A hidden value that is not a number makes decimal.Parse throw; the catch
                        // below shows that message and no redirect happens.
                        objEliminar.Borrar(decimal.Parse(hdNumVinculacion.Value));
                    }

                    RedireccionDesdeCRUD( null, null, "S", "D");

                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion
    }
}
