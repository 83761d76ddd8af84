/*
 * Lets a user create or edit one occasional payroll novelty (NovOcasional) for an employee's
 * vinculación, and delete it. Init builds Motor from the session certificate before Load runs.
 * Page_Load then validates the anti-forgery token on postbacks and reads Modo and Estado from the
 * request. On the first request it fills the dropdowns and, in mode "U", loads the stored record
 * through CargarDatos. TextChanged handlers re-validate or look up each code as the user types.
 * btnAceptar_Click runs the chain ValidarDatosGenerales → ValidarDatosConcepto →
 * ValidarDatosVinculacion → ValidarDatosEmpleado before it inserts or updates through
 * NovOcasionalPrc and redirects; Eliminar deletes using keys kept in hidden fields.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using ActoAdministrativoLsSel = EvbeLio.CL.BD.ActoAdministrativoLsSel; // CL and PP (043) both have one
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
using TurnoLsSel = EvbeLio.CL.BD.TurnoLsSel; // CL and PP (043) both have one
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

#endregion

namespace EvbeLio.CL.Web
{
    public class NovOcasionalUC : IUserControl
    {
        protected DropDownList ddlClaseConcepto;
        protected TextBox txtFechaLiquidacion;
        protected TextBox txtFechaOcurrencia;
        protected TextBox txtValor;
        protected DropDownList ddlCodTurnoLaboral;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected Button btnAceptar;
        protected Button btnCodConcepto;
        protected Button btnCodCentroCosto;
        protected Button btnCodArea;
        protected TextBox txtCodConcepto;
        protected TextBox txtCodCentroCosto;
        protected TextBox txtCodArea;
        protected Label lblMensajes;
        protected CheckBox chkNoConfirmado;
        protected TextBox txtConcepto;
        protected TextBox txtCentroCosto;
        protected TextBox txtArea;
        /// <summary>
        /// Holds the request's Modo parameter. Page_Load re-reads it on every request because a
        /// private field does not survive postbacks; "I" means insert and "U" means update in
        /// Page_Load, btnAceptar_Click and Configuracion.
        /// </summary>
        private string sModo;
        protected TextBox txtFechaCreacion;
        protected TextBox txtTmpFechaReaj;
        protected TextBox txtOrigen;
        protected TextBox txtDetOrigen;
        protected TextBox txtTmpCodNomina;
        protected TextBox txtEstado;
        protected TextBox txtSecuenciaNovOcasional;
        protected Label lblUnidad;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected TextBox txtObs;
        protected System.Web.UI.WebControls.Panel pnlEmpleadoReferencia;
        protected Panel pnlReferencia;
        protected Table htReferencia;
        protected TextBox txtCodEmpleadoReferencia;
        protected Button btnCodEmpleadoReferencia;
        protected DropDownList ddlVinculacionReferencia;
        protected Label lblReferencia;
        protected DropDownList ddlReferencia;
        protected Button btnCodDependenciaReferencia;
        protected TextBox txtDependenciaReferencia;
        protected Panel pnlDependencia;
        protected TextBox txtCodDependencia;
        protected Button btnCodDependencia;

        protected TextBox txtDependencia;

        protected Label lblJornada;
        protected Label lblEstado;
        protected CheckBox chkEsReliq;
        /// <summary>
        /// The hd* fields keep the record keys taken from the query string in mode "U", so later
        /// postbacks and Eliminar can still identify the novelty after the page is first shown.
        /// </summary>
        protected HiddenField hdNumVinculacion;

        protected HiddenField hdCodConcepto;
        protected HiddenField hdClaseConcepto;
        protected HiddenField hdSecuenciaNovOcasional;
        protected HiddenField hdEstado;
        protected HiddenField hdFechaLiquidacion;
        protected HiddenField hdFechaOcurrencia;
        protected HiddenField hdNumVinculacionReferencia;
        protected HiddenField hdOrigen;
        protected HiddenField hdDetOrigen;
        protected Panel pnlCentroCosto;
        protected Panel pnlArea;
        protected Label lblEmpleadoReferencia;
        /// <summary>
        /// Holds the "S"/"N" flag read at first load by CargarControlesEsquemaPensionados. Insertar
        /// and Actualizar receive it, and the pensioner-scheme methods test it for "S".
        /// </summary>
        protected HiddenField hdEsEsquemaPensionado;
        /// <summary>
        /// Comma-separated list of acto administrativo codes; ValidarCamposEsquemaPensionados
        /// checks the selected acto against it before it checks the juzgado fields.
        /// </summary>
        protected HiddenField hdCodActoAdminJuzgado;
        protected TextBox txtCodJuzgado;
        protected Button btnJuzgado;
        protected TextBox txtJuzgado;
        /// <summary>
        /// Created in NovOcasionalUC_Init from the session certificate and passed to every BD and
        /// Prc object in the control, so it must exist before Page_Load runs.
        /// </summary>
        private Motor Motor;

        #region Eventos

        /// <summary>
        /// Runs on every request. Its security and wiring steps run each time, while the data
        /// loading runs only on the first GET, which leaves later requests to rely on view state
        /// for control contents.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Validation raises HttpAntiForgeryException on a bad or missing token. The
                    // catch puts a message on the label and rethrows, so processing stops.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Clears any message left in view state from the previous postback so only this
            // request's messages show.
            lblMensajes.Text = "";
            sModo = Page.Request.Params["Modo"];
            hdEstado.Value = Page.Request.Params["Estado"];

            // The search script and the onclick handlers are registered on every request. Only the
            // script block and the attributes added here reach the browser, so skipping this on
            // postbacks would leave the lookup buttons without their handlers.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick",
                BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            btnCodEmpleadoReferencia.Attributes.Add("onclick",
                BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleadoReferencia.ClientID,
                    txtCodEmpleadoReferencia.ClientID));
            btnCodDependencia.Attributes.Add("onclick",
                BuscarCLJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));

            btnCodConcepto.Attributes.Add("onclick",
                BuscarCLJs.BuscarConceptoNovedadActivaIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
            btnCodCentroCosto.Attributes.Add("onclick",
                BuscarCLJs.BuscarCentroCostoConPostBackIl("", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
            btnCodArea.Attributes.Add("onclick",
                BuscarCLJs.BuscarAreaConPostBackIl("", txtCodArea.ClientID, txtArea.ClientID));
            if (!Page.IsPostBack)
            {
                //Se Agrega control para el esquema Administración de empleados.pensionados
                CargarControlesEsquemaPensionados();

                // AgregarItemNinguno adds a "none" entry before binding. btnAceptar_Click treats
                // an empty selected value as no acto and sends DBNull, so that entry maps to a
                // database null.
                ActoAdministrativoLsSel Actos = new ActoAdministrativoLsSel(Motor, false);
                Actos.AgregarItemNinguno = true;
                Actos.CargarDatos();
                ddlCodActoAdministrativo.DataSource = Actos.DataSource;
                ddlCodActoAdministrativo.DataTextField = Actos.DataTextField;
                ddlCodActoAdministrativo.DataValueField = Actos.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                TurnoLsSel Turnos = new TurnoLsSel(Motor, false);
                Turnos.AgregarItemNinguno = true;
                Turnos.CargarDatos();
                ddlCodTurnoLaboral.DataSource = Turnos.DataSource;
                ddlCodTurnoLaboral.DataTextField = Turnos.DataTextField;
                ddlCodTurnoLaboral.DataValueField = Turnos.DataValueField;
                ddlCodTurnoLaboral.DataBind();

                // Missing Origen defaults to "1" and missing DetOrigen to "0". Both text boxes are
                // later parsed as decimals when saving, so they must always hold numbers.
                txtOrigen.Text = (Page.Request.Params["Origen"] == null ? "1" : Page.Request.Params["Origen"]).ToString();
                txtDetOrigen.Text = (Page.Request.Params["DetOrigen"] == null ? "0" : Page.Request.Params["DetOrigen"]).ToString();

                // The reliquidation checkbox is shown only when both configuration keys read "S",
                // compared case-insensitively; if either is missing, the "N" default keeps it
                // hidden.
                if (Motor.LeerConfiguracion(6505, "N").ToUpper().Equals("S") &&
                    Motor.LeerConfiguracion(6568, "N").ToUpper().Equals("S"))
                    chkEsReliq.Visible = true;

                // The cost-center and area panels follow the same pattern: hidden unless their own
                // configuration key is "S".
                if (Motor.LeerConfiguracion(6283, "N").ToUpper().Equals("S")) pnlCentroCosto.Visible = true;

                if (Motor.LeerConfiguracion(6887, "N").ToUpper().Equals("S")) pnlArea.Visible = true;

                // Label captions are read from Etiqueta_Th by CodEtiqueta; blank or missing rows
                // return the empty-string default, and the markup caption is kept in that case.
                string sNovOcasionalReferencia =
                    Convert.ToString(Motor.LeerEscalar("Etiqueta", "Etiqueta_Th",
                        "CodEtiqueta=" + Motor.Sql.Cadena("CLNovOcasionalReferencia"), string.Empty));
                string sNovOcasionalJornada =
                    Convert.ToString(Motor.LeerEscalar("Etiqueta", "Etiqueta_Th",
                        "CodEtiqueta=" + Motor.Sql.Cadena("CLNovOcasionalJornadaLaboral"), string.Empty));
                string sNovOcasionalEmpReferencia =
                    Convert.ToString(Motor.LeerEscalar("Etiqueta", "Etiqueta_Th",
                        "CodEtiqueta=" + Motor.Sql.Cadena("CLNovOcasionalEmpReferencia"), string.Empty));
                if (!string.IsNullOrWhiteSpace(sNovOcasionalReferencia))
                    lblReferencia.Text = sNovOcasionalReferencia;
                if (!string.IsNullOrWhiteSpace(sNovOcasionalJornada))
                    lblJornada.Text = sNovOcasionalJornada;
                if (!string.IsNullOrWhiteSpace(sNovOcasionalEmpReferencia))
                    lblEmpleadoReferencia.Text = sNovOcasionalEmpReferencia;

                // When the key is "S", the reference options are replaced by three fixed items
                // with values N, S and D. ddlReferencia_SelectedIndexChanged and CargarDatos rely
                // on exactly those three values.
                if (Motor.LeerConfiguracion(6904, "N").ToUpper().Equals("S"))
                {
                    ddlReferencia.Items.Clear();
                    ddlReferencia.Items.Add(new ListItem("No", "N"));
                    ddlReferencia.Items.Add(new ListItem("Si", "S"));
                    ddlReferencia.Items.Add(new ListItem("Dependencia", "D"));
                }

                if (sModo == "I")
                {
                    // Origin 2 takes the occurrence date from Session["FechaEmbargo"] and locks
                    // the employee controls, so the caller decides which employee the novelty
                    // belongs to.
                    if (decimal.Parse(txtOrigen.Text) == 2)
                    {

                        txtFechaOcurrencia.Text = Session["FechaEmbargo"].ToString();
                        txtCodEmpleado.ReadOnly = true;
                        ddlVinculacion.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                    }

                    // For any origin other than 1, the employee code is resolved from the
                    // NumVinculacion request parameter and the vinculación list is bound and
                    // preselected. That parameter must be present and numeric here.
                    if (decimal.Parse(txtOrigen.Text) != 1) //Debe ser Editable sino es creada desde el modulo
                    {
                        string sNumVinculacion = Page.Request.Params["NumVinculacion"];
                        using (UtilHGBD Datos = new UtilHGBD(Motor))
                        {
                            txtCodEmpleado.Text = Datos.CodEmpleado(decimal.Parse(sNumVinculacion));
                        }

                        CargarVinculaciones();
                        ddlVinculacion.SelectedValue = sNumVinculacion;
                    }

                    // Runs after the block above. Every origin except "2" clears the employee and
                    // vinculaciones again. Origin 3, for example, loads them at 205 and empties
                    // them here, so only origin 2 opens with an employee prefilled.
                    if (!txtOrigen.Text.Equals("2"))
                    {
                        txtCodEmpleado.Text = "";
                        ddlVinculacion.Items.Clear();
                    }
                }
                else if (sModo == "U")
                {
                    // Update mode copies the record key from the query string into hidden fields;
                    // Eliminar and later postbacks read these instead of the request.
                    hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"].ToString();
                    hdCodConcepto.Value = Page.Request.Params["CodConcepto"];
                    hdClaseConcepto.Value = Page.Request.Params["ClaseConcepto"];
                    hdFechaLiquidacion.Value = Page.Request.Params["FechaLiquidacion"].ToString();
                    hdSecuenciaNovOcasional.Value = Page.Request.Params["SECUENCIANOVOCASIONAL"];
                    // An empty NumVinculacionReferencia becomes "0" so the decimal.Parse passed to
                    // CargarDatos succeeds; a missing parameter is not covered by this check.
                    hdNumVinculacionReferencia.Value = Page.Request.Params["NumVinculacionReferencia"].Equals(string.Empty) ? "0" : Page.Request.Params["NumVinculacionReferencia"];
                    hdFechaOcurrencia.Value = Page.Request.Params["FechaOcurrencia"] != null
                        ? Page.Request.Params["FechaOcurrencia"].ToString()
                        : string.Empty;
                    // Only the first ten characters of FechaLiquidacion reach Fecha.ParseFecha,
                    // which drops any time part. The parameter therefore must be at least ten
                    // characters long.
                    CargarDatos(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value,
                        hdClaseConcepto.Value, Fecha.ParseFecha(hdFechaLiquidacion.Value.Substring(0, 10)),
                        decimal.Parse(hdSecuenciaNovOcasional.Value), decimal.Parse(hdNumVinculacionReferencia.Value));
                }
            }
        }

        /// <summary>
        /// InitializeComponent subscribes NovOcasionalUC_Init to Init before base.OnInit raises
        /// that event. Reversing the two calls would skip creating Motor, and every later database
        /// call would fail.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Método necesario para admitir el Diseñador. No se puede modificar
        ///     el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            txtFechaOcurrencia.TextChanged += new EventHandler(txtFechaOcurrencia_TextChanged);
            txtCodEmpleadoReferencia.TextChanged += new EventHandler(txtCodEmpleadoReferencia_TextChanged);
            ddlVinculacion.TextChanged += new EventHandler(ddlVinculacion_TextChanged);
            txtCodConcepto.TextChanged += new EventHandler(txtCodConcepto_TextChanged);
            txtCodCentroCosto.TextChanged += new EventHandler(txtCodCentroCosto_TextChanged);
            txtCodArea.TextChanged += new EventHandler(txtCodArea_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(NovOcasionalUC_Init);
            txtCodJuzgado.TextChanged += new EventHandler(txtCodJuzgado_TextChanged);
        }

        /// <summary>
        /// Validates only the newly selected vinculación; the employee was checked when its code
        /// changed. ApplicationException messages are shown as they are, and other errors go
        /// through UtilHGPrc.EventoCatch.
        /// </summary>
        public void ddlVinculacion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarDatosVinculacion(false);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        /// <summary>
        ///     Carga en los controles los datos de Novedad ocasionales seleccionada
        /// </summary>
        public void CargarDatos(decimal NumVinculacion, string CodConcepto, string ClaseConcepto,
            DateTime FechaLiquidacion, decimal CodSecuencia, decimal dNumVinculacionReferencia)
        {
            // Holds the warning script registered when the record came from another module.
            string sScript = "";
            string sClaseConcepto = "";
            try
            {
                NovOcasionalDs.NovOcasional_TCLDataTable dtDatos;
                NovOcasionalDs.NovOcasional_TCLRow drDatos;
                using (NovOcasionalPrc ObjPrc = new NovOcasionalPrc(Motor))
                {
                    // Selects by the full key taken from the query string: vinculación, concept,
                    // class, liquidation date and sequence.
                    dtDatos = ObjPrc.Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion,
                        CodSecuencia);
                }

                // Takes the first row; an empty result throws here and ends in the general catch,
                // leaving the form unfilled.
                drDatos = (NovOcasionalDs.NovOcasional_TCLRow)dtDatos.Rows[0];

                using (UtilHGBD Datos = new UtilHGBD(Motor))
                {
                    txtCodEmpleado.Text = Datos.CodEmpleado(NumVinculacion);
                }

                // CargarVinculaciones reads txtCodEmpleado, so the employee code must be set just
                // above for the dropdown to bind before SelectedValue is assigned.
                CargarVinculaciones();
                ddlVinculacion.SelectedValue = NumVinculacion.ToString();
                txtCodEmpleado.ReadOnly = true;
                ddlVinculacion.Enabled = false;
                btnCodEmpleado.Enabled = false;

                txtCodConcepto.Text = drDatos.CodConcepto;
                txtCodConcepto.ReadOnly = true;
                btnCodConcepto.Enabled = false;
                sClaseConcepto = drDatos.ClaseConcepto;
                // CargarConcepto rebuilds ddlClaseConcepto for this concept before the stored
                // class is selected. If the class is not among the rebuilt items, FindByValue
                // returns null, IndexOf gives -1 and no item is selected.
                CargarConcepto();
                ddlClaseConcepto.SelectedIndex = ddlClaseConcepto.Items.IndexOf(ddlClaseConcepto.Items.FindByValue(sClaseConcepto));
                ddlClaseConcepto.Enabled = false;

                txtFechaLiquidacion.Text = drDatos.FechaLiquidacion.ToShortDateString();
                txtFechaLiquidacion.ReadOnly = true;
                txtFechaOcurrencia.Text = drDatos.FechaOcurrencia.ToShortDateString();
                txtFechaOcurrencia.ReadOnly = true;
                txtTmpCodNomina.Text = drDatos.TmpCodNomina;
                txtSecuenciaNovOcasional.Text = drDatos.SecuenciaNovOcasional.ToString();
                txtEstado.Text = drDatos.Estado;
                // State "N" shows as checked "not confirmed". Any other state disables both that
                // checkbox and the reliquidation checkbox, so neither can be changed on a
                // confirmed record.
                if (drDatos.Estado == "N")
                {
                    chkNoConfirmado.Checked = true;
                }
                else
                {
                    chkNoConfirmado.Enabled = false;
                    chkEsReliq.Enabled = false;
                }

                // State "H" disables saving entirely and informs the user. The other controls are
                // still filled so the record can be viewed.
                if (drDatos.Estado == "H")
                {
                    btnAceptar.Enabled = false;
                    MostrarMensajes("El estado esta historico no es posible editar el registro.",
                        ExcepcionTipo.Informacion);
                }

                if (drDatos.ESRELIQUIDACION == "S") chkEsReliq.Checked = true;

                // Cost center and area names are looked up again from their codes only when the
                // row holds a value; otherwise the text boxes stay empty.
                if (!drDatos.IsCODCENTROCOSTONull())
                {
                    txtCodCentroCosto.Text = drDatos.CODCENTROCOSTO;
                    using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                    {
                        txtCentroCosto.Text = BD.ValidaCentroCosto(txtCodCentroCosto.Text);
                    }
                }

                if (!drDatos.IsCODAREANull())
                {
                    txtCodArea.Text = drDatos.CODAREA.ToString();
                    using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                    {
                        txtArea.Text = BD.ValidaArea(txtCodArea.Text);
                    }
                }


                txtValor.Text = drDatos.Valor.ToString();

                txtOrigen.Text = drDatos.Origen.ToString();
                txtDetOrigen.Text = drDatos.DetOrigen.ToString();

                if (!drDatos.IsFechaCreacionNull())
                    txtFechaCreacion.Text = drDatos.FechaCreacion.ToShortDateString();

                if (!drDatos.IsCodActoAdministrativoNull())
                    ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(drDatos.CodActoAdministrativo.ToString()));
                if (!drDatos.IsActoAdministrativoFechaNull())
                    txtActoAdministrativoFecha.Text = drDatos.ActoAdministrativoFecha.ToShortDateString();
                if (!drDatos.IsActoAdministrativoNumeroNull())
                    txtActoAdministrativoNumero.Text = drDatos.ActoAdministrativoNumero;
                if (!drDatos.IsObsNull()) txtObs.Text = drDatos.Obs;
                if (!drDatos.IsCodTurnoLaboralNull())
                {
                    ddlCodTurnoLaboral.SelectedValue = drDatos.CodTurnoLaboral.ToString();
                }
                if (!drDatos.IsTmpFechaReajNull())
                    txtTmpFechaReaj.Text = drDatos.TmpFechaReaj.ToShortDateString();

                // The unit label shown beside the value comes from the concept;
                // ValidarDatosGenerales also uses it in its "not valid" message.
                using (ClasesGeneralesBD ctCtrl = new ClasesGeneralesBD(Motor))
                {
                    lblUnidad.Text = ctCtrl.CargaUnidades(drDatos.CodConcepto);
                }

                //Verificar si la vinculacion está activa
                using (UtilCLBD ctUtilCtrl = new UtilCLBD(Motor))
                {
                    // An inactive vinculación disables saving, whatever the record's state.
                    if (!ctUtilCtrl.VinculacionActiva(decimal.Parse(ddlVinculacion.SelectedValue)))
                        btnAceptar.Enabled = false;
                }

                // novedad se edita modulo que se origino excepto si se origina de la novedad Embargo Es Clase de ingreso que debe ser separada
                if (decimal.Parse(txtOrigen.Text) != 1)
                {
                    // DetOrigen is read from the request, not from the row. A record from another
                    // module with no DetOrigen parameter (treated as 0) gets a browser alert
                    // advising against editing it here.
                    if (decimal.Parse(Page.Request.Params["DetOrigen"] ?? "0") == 0)
                    {
                        sScript =
                            "<script> alert('Esta novedad se originó desde otro módulo, no se recomienda editarla por esta opción.'); </script>";
                        Page.RegisterStartupScript("Ventana", sScript);
                    }
                }

                // Runs the full validation chain down to employee permissions and shows
                // pnlReferencia when it applies. A failure lands in the catches below, after the
                // form has already been filled.
                ValidarDatosConcepto();

                // TieneReferencia "S" shows a referenced employee and "D" a referenced
                // dependencia. Either way the choice is locked; the reference vinculación comes
                // from the request parameter, not from the row.
                if (!drDatos.IsTieneReferenciaNull())
                {
                    if (drDatos.TieneReferencia == "S")
                    {
                        ddlReferencia.SelectedValue = "S";
                        ddlReferencia.Enabled = false;

                        using (UtilHGBD Datos = new UtilHGBD(Motor))
                        {
                            txtCodEmpleadoReferencia.Text = Datos.CodEmpleado(dNumVinculacionReferencia);
                        }

                        pnlEmpleadoReferencia.Visible = true;
                        CargarVinculacionesReferencia();
                        ddlVinculacionReferencia.SelectedValue = dNumVinculacionReferencia.ToString();
                        txtCodEmpleadoReferencia.ReadOnly = true;
                        ddlVinculacionReferencia.Enabled = false;
                        btnCodEmpleadoReferencia.Enabled = false;
                    }
                    else if (drDatos.TieneReferencia == "D")
                    {
                        // Dependencia references show the stored code and look up its name only
                        // when the code is not blank; all three controls are disabled afterwards.
                        pnlDependencia.Visible = true;

                        ddlReferencia.SelectedValue = "D";
                        txtCodDependencia.Text = drDatos.CodDependenciaRef;
                        ddlReferencia.Enabled = false;
                        using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                        {
                            if (txtCodDependencia.Text != "")
                                txtDependencia.Text = BD.ValidaDependencia(txtCodDependencia.Text);
                        }

                        txtCodDependencia.Enabled = false;
                        btnCodDependencia.Enabled = false;
                        txtDependencia.Enabled = false;
                    }
                }

                // Loads the juzgado fields only when the pensioner scheme flag is "S".
                CargarDatosEsquemaPensionados(drDatos);
            }
            catch (ApplicationException ex)
            {
                // Both catches report through UtilHGPrc.EventoCatch, so data and validation errors
                // appear the same way in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        private void NovOcasionalUC_Init(object sender, EventArgs e)
        {
            // Builds the shared Motor from the Certificado stored in session; every later handler
            // depends on it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Optional fields start as DBNull.Value and are replaced only when their control has a
        /// value, so blank inputs are stored as database nulls instead of empty strings or zeros.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sClaseConcepto = "";
            string resultado;
            decimal dCodSecuencia = 0;
            object dCodActoAdministrativo = DBNull.Value;
            object dActoAdminFecha = DBNull.Value;
            object sActoAdminNumero = DBNull.Value;
            object dFechaReajuste = DBNull.Value;
            object dCodTurnoLaboral = DBNull.Value;
            decimal iCodTurnoLaboral = 0;
            object sObs = DBNull.Value;
            try
            {
                // Runs the whole chain of concept, vinculación and employee checks, then dates and
                // value. The first failure throws an ApplicationException and nothing is saved.
                ValidarDatosGenerales();

                //Validaciones específicas módulo Humano administración pensionados.
                ValidarCamposEsquemaPensionados();

                using (NovOcasionalPrc cnNovOcasional = new NovOcasionalPrc(Motor))
                {
                    //V1
                    if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                        dCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    //V2
                    if (txtActoAdministrativoFecha.Text != "")
                        dActoAdminFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                    // A blank acto number stays DBNull; a non-blank one is passed as text.
                    if (txtActoAdministrativoNumero.Text != "")
                        sActoAdminNumero = txtActoAdministrativoNumero.Text;
                    //V3
                    if (txtTmpFechaReaj.Text != "")
                        dFechaReajuste = Fecha.ParseFecha(txtTmpFechaReaj.Text);
                    //V4
                    if (ddlClaseConcepto.SelectedItem.Value != "")
                        sClaseConcepto = ddlClaseConcepto.SelectedItem.Value;
                    //V5
                    if (txtObs.Text != "")
                        sObs = txtObs.Text;
                    //V6
                    if (ddlCodTurnoLaboral.SelectedItem.Value != "")
                        iCodTurnoLaboral = decimal.Parse(ddlCodTurnoLaboral.SelectedItem.Value);

                    // Receives the cronograma date for the chosen state ("N" not confirmed, "R"
                    // otherwise), vinculación and liquidation date.
                    DateTime fFechaCronograma;
                    cnNovOcasional.ValidarCronograma(chkNoConfirmado.Checked ? "N" : "R",
                        decimal.Parse(ddlVinculacion.SelectedValue),
                        Fecha.ParseFecha(txtFechaLiquidacion.Text), out fFechaCronograma);
                    // Saving goes ahead only when the cronograma date equals the entered
                    // liquidation date. Otherwise an alert shows the returned date as the earliest
                    // allowed, and nothing is inserted or updated.
                    if (fFechaCronograma != DateTime.Parse(txtFechaLiquidacion.Text))
                    {
                        string sScript =
                            "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha liquidación invalida. Debe ingresar una fecha igual o mayor a " +
                            fFechaCronograma.ToShortDateString() + "'); </script>";
                        Page.RegisterStartupScript("Ventana", sScript);
                    }
                    else
                    {
                        // No turno selected leaves iCodTurnoLaboral at 0, so dCodTurnoLaboral
                        // stays DBNull; only a positive code is sent.
                        if (iCodTurnoLaboral > 0)
                            dCodTurnoLaboral = iCodTurnoLaboral;

                        if (sModo == "I")
                        {
                            // Passes the fixed result code "ND" to Insertar; the update path sends
                            // txtTmpCodNomina instead.
                            resultado = "ND";
                            cnNovOcasional.Insertar(decimal.Parse(ddlVinculacion.SelectedValue),
                                txtCodConcepto.Text, sClaseConcepto,
                                Fecha.ParseFecha(txtFechaLiquidacion.Text), Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                chkNoConfirmado.Checked ? "N" : "R", decimal.Parse(txtValor.Text),
                                decimal.Parse(txtOrigen.Text), decimal.Parse(txtDetOrigen.Text), dCodActoAdministrativo,
                                dActoAdminFecha, sActoAdminNumero,
                                dFechaReajuste, resultado, sObs, dCodTurnoLaboral, hdEsEsquemaPensionado.Value,
                                hdCodActoAdminJuzgado.Value, txtCodJuzgado.Text, chkEsReliq.Checked ? "S" : "N",
                                ddlVinculacionReferencia.SelectedValue,
                                ddlReferencia.SelectedValue, txtCodDependencia.Text,
                                txtCodCentroCosto.Text, txtCodArea.Text);
                            // A checked reliquidation checkbox also stores a reliquidation period,
                            // running from the occurrence date to the liquidation date with origin
                            // 1 and the liquidation date as FECHALIQUIDACION.
                            if (chkEsReliq.Checked)
                                cnNovOcasional.InsertarNovedadReliq(
                                    new NovReliquidacion_MCL()
                                    {
                                        NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedValue),
                                        FECHAINI = Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                        FECHAFIN = Fecha.ParseFecha(txtFechaLiquidacion.Text),
                                        ORIGEN = 1,
                                        FECHALIQUIDACION = Fecha.ParseFecha(txtFechaLiquidacion.Text)
                                    });
                        }
                        else if (sModo == "U")
                        {
                            // The sequence comes from the text box filled by CargarDatos, and
                            // together with the other keys it identifies the row to update.
                            dCodSecuencia = decimal.Parse(txtSecuenciaNovOcasional.Text);
                            cnNovOcasional.Actualizar(decimal.Parse(ddlVinculacion.SelectedValue),
                                txtCodConcepto.Text,
                                sClaseConcepto,
                                Fecha.ParseFecha(txtFechaLiquidacion.Text), Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                chkNoConfirmado.Checked ? "N" : "R",
                                decimal.Parse(txtValor.Text), decimal.Parse(txtOrigen.Text),
                                decimal.Parse(txtDetOrigen.Text), dCodActoAdministrativo, dActoAdminFecha,
                                sActoAdminNumero,
                                dFechaReajuste, txtTmpCodNomina.Text, dCodSecuencia, sObs, hdEsEsquemaPensionado.Value,
                                hdCodActoAdminJuzgado.Value, txtCodJuzgado.Text, chkEsReliq.Checked ? "S" : "N",
                                dCodTurnoLaboral, ddlVinculacionReferencia.SelectedValue, ddlReferencia.SelectedValue,
                                txtCodDependencia.Text, txtCodCentroCosto.Text, txtCodArea.Text);

                            // On update, the reliquidation row for the same period is inserted
                            // when the box is checked and deleted when it is not, so it follows
                            // the checkbox each time the record is saved.
                            if (chkEsReliq.Checked)
                                cnNovOcasional.InsertarNovedadReliq(
                                    new NovReliquidacion_MCL()
                                    {
                                        NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedValue),
                                        FECHAINI = Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                        FECHAFIN = Fecha.ParseFecha(txtFechaLiquidacion.Text),
                                        ORIGEN = 1,
                                        FECHALIQUIDACION = Fecha.ParseFecha(txtFechaLiquidacion.Text)
                                    });
                            else
                                cnNovOcasional.BorrarNovReliquidacion(
                                    new NovReliquidacion_MCL()
                                    {
                                        NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedValue),
                                        FECHAINI = Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                        FECHAFIN = Fecha.ParseFecha(txtFechaLiquidacion.Text),
                                        ORIGEN = 1,
                                        FECHALIQUIDACION = Fecha.ParseFecha(txtFechaLiquidacion.Text)
                                    });
                        }
                        else
                            throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");

                        // Origin 2 returns to the embargo filter screen; every other origin
                        // returns to the occasional-novelty filter.
                        if (txtOrigen.Text.Equals(2.ToString()))
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=CLNVEM&IdControl=CL/EmbargoFltUC&IDMM=CLNVEMS&Modo=I", null, "S", sModo, null);
                        else
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=CLNVOC&IdControl=CL/NovOcasionalFltUC&IDMM=CLNVOC&Modo=I", null, "S", sModo, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Every failure in validation, the cronograma check or the save ends here as a
                // label message, and no redirect happens.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        /// <summary>
        /// Passing false skips the vinculación and employee checks, so only the concept itself is
        /// validated. If it fails, the units label and class list keep their previous contents.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarDatosConcepto(false);

                using (ClasesGeneralesBD ctCtrl = new ClasesGeneralesBD(Motor))
                {
                    // Refreshes the unit caption for the new concept before the class list is
                    // rebuilt.
                    lblUnidad.Text = ctCtrl.CargaUnidades(txtCodConcepto.Text);
                }

                CargarConcepto();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        private void txtCodCentroCosto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows the cost-center name returned by ValidaCentroCosto for the typed code.
                using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                {
                    txtCentroCosto.Text = BD.ValidaCentroCosto(txtCodCentroCosto.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        private void txtCodArea_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows the area name returned by ValidaArea for the typed code.
                using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                {
                    txtArea.Text = BD.ValidaArea(txtCodArea.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        #endregion

        #region Métodos de Carga

        /// <summary>
        /// Fills the concept name, then rebuilds the class list. "VN" is always present, "RJ" and
        /// "RI" are added when EsAjustable returns "S", and "PR" when EsProvisionable returns "S".
        /// For example, an adjustable but not provisionable concept gives VN, RJ and RI.
        /// </summary>
        private void CargarConcepto()
        {
            using (NovOcasionalBD cCtrl = new NovOcasionalBD(Motor))
            {
                txtConcepto.Text = cCtrl.ValidaConceptoNovOcasional(txtCodConcepto.Text);
            }

            //Inicializar control Clase
            ddlClaseConcepto.Items.Clear();
            using (ConceptoBD BD = new ConceptoBD(Motor))
            {
                ListItem itNormal = new ListItem("Normal", "VN");
                ddlClaseConcepto.Items.Add(itNormal);
                if (BD.EsAjustable(txtCodConcepto.Text) == "S")
                {
                    ListItem itReajuste = new ListItem("Reajuste", "RJ");
                    ListItem itReintegro = new ListItem("Reintegro", "RI");
                    ddlClaseConcepto.Items.Add(itReajuste);
                    ddlClaseConcepto.Items.Add(itReintegro);
                }

                if (BD.EsProvisionable(txtCodConcepto.Text) == "S")
                {
                    ListItem itProvision = new ListItem("Provision", "PR");
                    ddlClaseConcepto.Items.Add(itProvision);
                }
            }
        }

        /// <summary>
        /// Binds only when the employee code is numeric. A non-numeric code leaves the previous
        /// items in place, and ValidarDatosVinculacion later rejects the code.
        /// </summary>
        private void CargarVinculaciones()
        {
            if (Validar.EsNumero(txtCodEmpleado.Text))
            {
                VinculacionesLsSel2 Vincula = new VinculacionesLsSel2(Motor, false,
                    long.Parse(txtCodEmpleado.Text));
                Vincula.CargarDatos();
                ddlVinculacion.DataSource = Vincula.DataSource;
                ddlVinculacion.DataTextField = Vincula.DataTextField;
                ddlVinculacion.DataValueField = Vincula.DataValueField;
                ddlVinculacion.DataBind();
            }
        }

        /// <summary>
        /// Same as CargarVinculaciones, but for the reference employee's dropdown.
        /// </summary>
        private void CargarVinculacionesReferencia()
        {
            if (Validar.EsNumero(txtCodEmpleadoReferencia.Text))
            {
                VinculacionesLsSel2 Vincula = new VinculacionesLsSel2(Motor, false,
                    long.Parse(txtCodEmpleadoReferencia.Text));
                Vincula.CargarDatos();
                ddlVinculacionReferencia.DataSource = Vincula.DataSource;
                ddlVinculacionReferencia.DataTextField = Vincula.DataTextField;
                ddlVinculacionReferencia.DataValueField = Vincula.DataValueField;
                ddlVinculacionReferencia.DataBind();
            }
        }

        /// <summary>
        /// Reloads the vinculación list from the current employee code.
        /// </summary>
        private void txtNumVinculacion_TextChanged(object sender, EventArgs e)
        {
            CargarVinculaciones();
        }

        /// <summary>
        /// Reloads the reference vinculación list from the current reference employee code.
        /// </summary>
        private void txtNumVinculacionReferencia_TextChanged(object sender, EventArgs e)
        {
            CargarVinculacionesReferencia();
        }

        /// <summary>
        /// A blank, non-numeric or unknown reference employee clears the reference vinculaciones
        /// and raises a message. A known one rebinds the list and clears the message label.
        /// </summary>
        private void txtCodEmpleadoReferencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sResultado = "";
                lblMensajes.Text = "";
                string sMensaje = "";

                using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleadoReferencia.Text != "" && Validar.EsNumero(txtCodEmpleadoReferencia.Text))
                    {
                        sResultado = BD.ValidaEmpleado(decimal.Parse(txtCodEmpleadoReferencia.Text));
                        if (sResultado != "")
                        {
                            VinculacionesLsSel2 Vincula = new VinculacionesLsSel2(Motor, false,
                                long.Parse(txtCodEmpleadoReferencia.Text));
                            Vincula.CargarDatos();
                            ddlVinculacionReferencia.DataSource = Vincula.DataSource;
                            ddlVinculacionReferencia.DataTextField = Vincula.DataTextField;
                            ddlVinculacionReferencia.DataValueField = Vincula.DataValueField;
                            ddlVinculacionReferencia.DataBind();
                        }
                        else
                        {
                            ddlVinculacionReferencia.Items.Clear();
                            throw new ApplicationException("El Empleado de referencia no existe.");
                        }
                    }
                    else
                    {
                        ddlVinculacionReferencia.Items.Clear();
                        throw new ApplicationException("El Código del Empleado de referencia no es válido.");
                    }

                    lblMensajes.Text = sMensaje;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        /// <summary>
        /// Order matters: the employee is checked first for format, existence and permission. Then
        /// its vinculaciones are loaded, and the selected one is validated with false because the
        /// employee was just checked.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarDatosEmpleado();

                CargarVinculaciones();

                ValidarDatosVinculacion(false);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        private void txtFechaOcurrencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // DateTime.MinValue is the "no date found" marker returned by FeclaLiquidacion and
                // tested below.
                DateTime dFechaLiquidacion = DateTime.MinValue;

                // A blank occurrence date leaves the liquidation date as it is.
                if (string.IsNullOrWhiteSpace(txtFechaOcurrencia.Text))
                    return;

                using (NovOcasionalPrc prcNovOcasional = new NovOcasionalPrc(Motor))
                {
                    // Derives the liquidation date from the vinculación and the occurrence date.
                    // An empty vinculación selection makes Convert.ToDecimal throw, and the catch
                    // reports it.
                    dFechaLiquidacion = prcNovOcasional.FeclaLiquidacion(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                        Convert.ToDateTime(txtFechaOcurrencia.Text));
                }

                // A marker result clears the liquidation date instead of showing the minimum date,
                // so ValidarDatosGenerales later rejects an empty field.
                if (dFechaLiquidacion != DateTime.MinValue)
                    txtFechaLiquidacion.Text = dFechaLiquidacion.ToShortDateString();
                else
                    txtFechaLiquidacion.Text = "";
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        /// <summary>
        /// Keeps only the panel for the chosen reference kind visible. "S" shows the employee
        /// panel, "D" shows the dependencia panel and "N" hides both. The hidden side's inputs are
        /// cleared so stale values are not sent to Insertar or Actualizar.
        /// </summary>
        protected void ddlReferencia_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlReferencia.SelectedValue == "S")
                {
                    pnlEmpleadoReferencia.Visible = true;
                    pnlDependencia.Visible = false;
                    txtCodDependencia.Text = "";
                    txtDependencia.Text = "";
                }
                else if (ddlReferencia.SelectedValue == "D")
                {
                    pnlEmpleadoReferencia.Visible = false;
                    txtCodEmpleadoReferencia.Text = "";
                    ddlVinculacionReferencia.Items.Clear();
                    pnlDependencia.Visible = true;
                }
                else if (ddlReferencia.SelectedValue == "N")
                {
                    pnlDependencia.Visible = false;
                    txtCodDependencia.Text = "";
                    txtDependencia.Text = "";
                    pnlEmpleadoReferencia.Visible = false;
                    txtCodEmpleadoReferencia.Text = "";
                    ddlVinculacionReferencia.Items.Clear();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }

        /// <summary>
        /// Resolves a dependencia name in two steps. ValidaDependencia is tried first; if it
        /// returns nothing, a second lookup that ignores the dependencia's current state is tried.
        /// Only when both find nothing is "no existe" shown. A blank code gives "no válido" without
        /// any lookup.
        /// </summary>
        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            string Resultado = "";
            try
            {
                using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodDependencia.Text != "")
                        Resultado = BD.ValidaDependencia(txtCodDependencia.Text);
                }

                lblMensajes.Text = "";
                txtDependencia.Text = "";
                string sMensaje = "";
                if (txtCodDependencia.Text == "") sMensaje = "El Código de la Dependencia no es válido.";

                if (sMensaje == "" && txtCodDependencia.Text != "")
                {
                    if (Resultado == "")
                    {
                        using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                        {
                            Resultado = prcClasesGenerales.DarNombreDependenciaSinImportarEstadoActual(txtCodDependencia.Text);
                        }
                        if (Resultado == "")
                        {
                            sMensaje = "La Dependencia no existe.";
                            txtDependencia.Text = "";
                        }
                    }
                    else
                        txtDependencia.Text = Resultado;
                }

                lblMensajes.Text = sMensaje;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovOcasionalUC");
            }
        }

        #endregion

        #region Métodos de Validación

        /// <summary>
        /// Requires a numeric code, an existing employee, and then a check by
        /// Motor.Seguridad.PermisoEmpleado. Anything it raises reaches the caller unchanged.
        /// </summary>
        private void ValidarDatosEmpleado()
        {
            if (!Validar.EsNumero(txtCodEmpleado.Text)) 
                throw new ApplicationException("El código del empleado no es válido.");

            using (ClasesGeneralesBD utilClCtrl = new ClasesGeneralesBD(Motor))
            { 
                if (string.IsNullOrWhiteSpace(utilClCtrl.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)))) 
                    throw new ApplicationException("El Empleado no existe.");
            }

            Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));
        }

        /// <summary>
        /// With true (the default), the employee is validated first. Callers that have just
        /// validated the employee pass false to avoid repeating those lookups.
        /// </summary>
        private void ValidarDatosVinculacion(bool bValidacionesPrevias = true)
        {
            if (bValidacionesPrevias)
                ValidarDatosEmpleado();

            
            // SelectedItem is null when the vinculación list is empty, for example after an
            // unknown employee code.
            if (!Validar.EsNumero(txtCodEmpleado.Text) || ddlVinculacion.SelectedItem == null)
                throw new ApplicationException("La vinculación seleccionada no es válida.");

            // With reliquidation checked, the active-vinculación and current-detail checks are
            // skipped, so a reliquidation can target an inactive vinculación.
            if (!chkEsReliq.Checked)
            {
                using (UtilCLBD CtlUtilCL = new UtilCLBD(Motor))
                {
                    if (!CtlUtilCL.VinculacionActiva(decimal.Parse(ddlVinculacion.SelectedValue)))
                        throw new ApplicationException("La vinculación se encuentra inactiva.");
                }

                using (NovOcasionalPrc ctNCtrl = new NovOcasionalPrc(Motor))
                {
                    if (ctNCtrl.BuscarVinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedValue)) == 0)
                        throw new ApplicationException("El empleado no tiene vinculación activa.");
                }
            }

            using (VinculacionDetBD ctVincul = new VinculacionDetBD(Motor))
            {
                // Reads the situación laboral of the vinculación's current detail record.
                object oCodSituacionLaboral = ctVincul.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue), Convert.ToDecimal(ctVincul.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));

                // The configured value is a comma list, default "0". Each entry is trimmed and
                // compared as a decimal; for example "3, 7" matches situation codes 3 and 7. A
                // non-numeric entry makes Convert.ToDecimal throw.
                string[] sCodSitLaboralAlerta = Motor.LeerConfiguracion(6009, "0").Split(',');

                // Resetting first removes a warning left from an earlier vinculación. On a match,
                // the save button gets a client-side confirm naming the situation.
                btnAceptar.OnClientClick = string.Empty;
                for (int i = 0; i < sCodSitLaboralAlerta.Length; i++)
                {
                    if (Convert.ToDecimal(oCodSituacionLaboral) == Convert.ToDecimal(sCodSitLaboralAlerta[i].Trim()))
                    {
                        btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es " + ctVincul.DescripcionSituacionLaboral((decimal)oCodSituacionLaboral) + ". ¿Desea ingresar la informacion?', 'warning');";
                        break;
                    }
                }
            }

            // Re-evaluates whether the reference panel applies to the current vinculación and
            // concept.
            VerificarReferencia();
        }

        /// <summary>
        /// With true, the vinculación and employee checks run first. txtCodConcepto_TextChanged
        /// passes false to check only the concept.
        /// </summary>
        private void ValidarDatosConcepto(bool bValidacionesPrevias = true)
        {
            if (bValidacionesPrevias)
                ValidarDatosVinculacion(bValidacionesPrevias);

            // The code is trimmed, upper-cased and written back, so " ab1 " is stored and shown as
            // "AB1".
            string sCodConcepto = txtCodConcepto.Text.Trim().ToUpper();
            using (NovOcasionalBD UtilClCtrl = new NovOcasionalBD(Motor))
            {
                using (ConceptoBD ctConceptos = new ConceptoBD(Motor))
                {
                    txtCodConcepto.Text = sCodConcepto;
                    if (string.IsNullOrWhiteSpace(sCodConcepto))
                        throw new ApplicationException("El Concepto no es válido.");
                    
                    // A blank name from ValidaConceptoNovOcasional means the concept does not
                    // exist or is not active for occasional novelties.
                    if (string.IsNullOrWhiteSpace(UtilClCtrl.ValidaConceptoNovOcasional(sCodConcepto)))
                        throw new ApplicationException("El Concepto no existe o no se encuentra activo.");
                }
            }

            VerificarReferencia();
        }

        /// <summary>
        /// The full pre-save check, which runs the chained concept, vinculación and employee
        /// validations and then checks the form's own fields.
        /// </summary>
        private void ValidarDatosGenerales()
        {
            ValidarDatosConcepto();

            if (!Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La Fecha de Liquidación no es válida.");

            // The message uses the unit caption loaded for the concept, so it names what the value
            // measures.
            if (!Validar.EsNumero(txtValor.Text))
                throw new ApplicationException(lblUnidad.Text + " no válido.");

            // EsFechaBlanco also accepts an empty acto date, because the acto is optional.
            if (!Validar.EsFechaBlanco(txtActoAdministrativoFecha.Text))
                throw new ApplicationException("La Fecha del Acto Administrativo no es válida.");

            if (!Validar.EsFecha(txtFechaOcurrencia.Text))
                throw new ApplicationException("La Fecha de Ocurrencia no es válida.");

            using (NovOcasionalPrc ctPrc = new NovOcasionalPrc(Motor))
            {
                // Extra rules apply only when the vinculación is a docente's and the concept needs
                // a reference, and the "CLTurnoLaboral" setting is obligatory.
                if (ctPrc.EsDocente(decimal.Parse(ddlVinculacion.SelectedValue)))
                {
                    if (ctPrc.EsConceptoParaReferencia(txtCodConcepto.Text))
                    {
                        using (UtilHGBD ctHg = new UtilHGBD(Motor))
                        {
                            string sCodConfigClJornadaLaboral1 = "CLTurnoLaboral";
                            bool bEsObligatorioJornadasReferencia =
                                ctHg.EsObligatorio(sCodConfigClJornadaLaboral1);

                            if (bEsObligatorioJornadasReferencia)
                            {
                                // A required jornada cannot be left at the empty "none" entry.
                                if (string.IsNullOrWhiteSpace(ddlCodTurnoLaboral.SelectedItem.Value))
                                    throw new ApplicationException("Debe seleccionar una jornada laboral.");

                                using (NovOcasionalBD cnNCtrl = new NovOcasionalBD(Motor))
                                {
                                    decimal iJornadaLaboralEmpPlano = 0;
                                    iJornadaLaboralEmpPlano = cnNCtrl.ObtenerCodTurnoPorFecha(
                                        decimal.Parse(ddlVinculacion.SelectedValue),
                                        Fecha.ParseFecha(txtFechaOcurrencia.Text));

                                    decimal iJornadaLaboralEmpSeleccionada =
                                        decimal.Parse(ddlCodTurnoLaboral.SelectedItem.Value);
                                    // The selected turno may not equal the one on record for the
                                    // occurrence date, except when that turno is 1 or 6. Record 3
                                    // with selection 3 throws; record 1 with selection 1 passes.
                                    if (iJornadaLaboralEmpPlano == iJornadaLaboralEmpSeleccionada)
                                        if (iJornadaLaboralEmpPlano != 1 && iJornadaLaboralEmpPlano != 6)
                                            throw new ApplicationException("El docente tiene turnos iguales.");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows pnlReferencia only when the vinculación value parses, a concept is entered, the
        /// vinculación is a docente's and the concept requires a reference. The jornada label style
        /// then marks the field as required or optional, following the "CLTurnoLaboral" setting.
        /// </summary>
        private void VerificarReferencia()
        {
            using (NovOcasionalPrc ctPrc = new NovOcasionalPrc(Motor))
            {
                decimal iVinculacion = 0;
                // TryParse guards against an empty or missing vinculación so this can run from
                // handlers before a vinculación is chosen.
                if (decimal.TryParse(ddlVinculacion.SelectedValue, out iVinculacion) &&
                    !string.IsNullOrWhiteSpace(txtCodConcepto.Text) &&
                    ctPrc.EsDocente(iVinculacion) &&
                    ctPrc.EsConceptoParaReferencia(txtCodConcepto.Text))
                {
                    pnlReferencia.Visible = true;
                    using (UtilHGBD ctHg = new UtilHGBD(Motor))
                    {
                        string sCodConfigClJornadaLaboral1 = "CLTurnoLaboral";
                        bool bEsObligatorioJornadasReferencia =
                            ctHg.EsObligatorio(sCodConfigClJornadaLaboral1);

                        if (bEsObligatorioJornadasReferencia)
                            lblJornada.CssClass = "FormaEtiqueta";
                        else
                            lblJornada.CssClass = "FormaEtiquetaOpcional";
                    }
                }
                else
                    pnlReferencia.Visible = false;
            }
        }

        #endregion

        #region Métodos Principales

        /// <summary>
        /// In update mode with origin "3", both compared case-insensitively, ConfigurarBotones
        /// receives false for its first two flags; every other combination enables all four.
        /// </summary>
        public override void Configuracion()
        {
            if (string.Compare(sModo, "U", true) == 0 && string.Compare(txtOrigen.Text, "3", true) == 0)
                ConfigurarBotones(false, false, true, true);
            else
                ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Acts only when all five hidden keys are non-empty; otherwise it returns without a
        /// message. Any exception, including one from a missing occurrence date, is shown as its
        /// raw message.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The occurrence date saved at load becomes FECHAINI of the reliquidation row
                // deleted below.
                string sFechaOcurrencia = hdFechaOcurrencia.Value;

                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdCodConcepto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdClaseConcepto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdSecuenciaNovOcasional.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdEstado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // The historic check reads the stored state, not the one the request carried.
                    string sEstado;
                    using (NovOcasionalBD ctBD = new NovOcasionalBD(Motor))
                        sEstado = ctBD.Estado(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value, decimal.Parse(hdSecuenciaNovOcasional.Value));
                    using (NovOcasionalPrc ctPrc = new NovOcasionalPrc(Motor))
                    {
                        // Checks run in order: a historic state blocks deletion, then an existing
                        // liquidation for the vinculación blocks it. Only after both pass are any
                        // rows removed.
                        if (sEstado == "H")
                            lblMensajes.Text = "No se puede borrar la novedad. Novedad con Estado Historico";
                        else if (ctPrc.ExisteLiquidacion(decimal.Parse(hdNumVinculacion.Value)))
                            lblMensajes.Text = "La novedad esta en un proceso de reliquidación no se puede eliminar.";
                        else
                        {
                            // Deletes the novelty first and then its reliquidation period; the
                            // redirect is reached only when both calls return without an
                            // exception.
                            ctPrc.Borrar(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value,
                                hdClaseConcepto.Value, decimal.Parse(hdSecuenciaNovOcasional.Value.ToString()));
                            ctPrc.BorrarNovReliquidacion(
                                new NovReliquidacion_MCL()
                                {
                                    NUMVINCULACION = decimal.Parse(hdNumVinculacion.Value),
                                    FECHAINI = Convert.ToDateTime(sFechaOcurrencia)
                                });
                            RedireccionDesdeCRUD(null, null, "S", "D", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #region Esquema Pensionados

        /// <summary>
        ///     Carga los controles exclusivos del esquema de administración de pensionados
        /// </summary>
        private void CargarControlesEsquemaPensionados()
        {
            // Stores the scheme flag in a hidden field so it survives postbacks and reaches
            // Insertar and Actualizar unchanged.
            hdEsEsquemaPensionado.Value = Motor.LeerConfiguracion(6425, "N");

            if (hdEsEsquemaPensionado.Value == "S")
            {
                //Jobs actos administrativos Sentencias y conciliaciones
                hdCodActoAdminJuzgado.Value = Motor.LeerConfiguracion(6426, "11,12");
                // Juzgado lookup and the "Estado Novedad" caption are set up only when the scheme
                // is on.
                btnJuzgado.Attributes.Add("onclick",
                    BuscarCLJs.BuscarJuzgadoIl(txtCodJuzgado.ClientID, txtJuzgado.ClientID, ""));
                lblEstado.Text = "Estado Novedad";
            }
        }

        /// <summary>
        ///     Carga los datos del esquema de pensionados asociados al registro que se está editando
        /// </summary>
        private void CargarDatosEsquemaPensionados(NovOcasionalDs.NovOcasional_TCLRow drDato)
        {
            // Fills the juzgado code and name only under the scheme and only when the row has a
            // code.
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (!drDato.IsCodJuzgadoNull())
                {
                    txtCodJuzgado.Text = drDato.CodJuzgado.ToString();
                    using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                    {
                        txtJuzgado.Text = BD.ValidarJuzgado(txtCodJuzgado.Text, false);
                    }
                }
            }
        }

        /// <summary>
        ///     Valida los campos del esquema pensionado para confirmar que corresponden a con figuras
        /// </summary>
        private void ValidarCamposEsquemaPensionados()
        {
            // Applies only under the scheme and only when the selected acto code is in the
            // configured list. List entries are compared untrimmed, so "11, 12" never matches
            // "12". A blank juzgado passes; a given one must be numeric and must have resolved to
            // a name.
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (hdCodActoAdminJuzgado.Value.Split(',').Contains(ddlCodActoAdministrativo.SelectedValue))
                {
                    if (!string.IsNullOrWhiteSpace(txtCodJuzgado.Text) &&
                        (!Validar.EsNumero(txtCodJuzgado.Text) || string.IsNullOrWhiteSpace(txtJuzgado.Text)))
                        throw new ApplicationException("El código del juzgado no es válido");
                }
            }
        }


        /// <summary>
        /// Clears the name first, so a non-numeric code leaves it blank and
        /// ValidarCamposEsquemaPensionados later rejects it when the acto requires a juzgado.
        /// </summary>
        protected void txtCodJuzgado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtJuzgado.Text = "";
                if (Validar.EsNumero(txtCodJuzgado.Text))
                {
                    using (ClasesGeneralesBD BD = new ClasesGeneralesBD(Motor))
                    {
                        txtJuzgado.Text = BD.ValidarJuzgado(txtCodJuzgado.Text, true);
                    }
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
