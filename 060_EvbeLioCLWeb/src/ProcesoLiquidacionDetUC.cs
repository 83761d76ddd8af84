/*
 * Edits one detail process of a nómina, identified by CodNomina plus CodProcesoLiquidacionDet, in
 * insert (Modo=I) or update (Modo=U) mode. The Init handler builds the Motor from the session
 * certificate, and every database helper uses that Motor. Page_Load fills the process and
 * frequency lists on first load and, in update mode, loads the stored row. AnalizaProceso then
 * switches the form between frequency-based process 1 and processes that use a cut date and
 * concept group. btnAceptar validates the input and checks for duplicates before inserting or
 * updating, while Eliminar deletes the row named by the hidden key fields.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;


namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Page-level user control; the Configuracion and Eliminar overrides are called by the
    /// IUserControl base rather than by this class.
    /// </summary>
    public class ProcesoLiquidacionDetUC : IUserControl
    {

        protected TextBox txtCodNomina;
        protected TextBox txtCodProcesoLiquidacionDet;
        protected DropDownList ddlCodProceso;
        protected DropDownList ddlCodFrecuencia;
        protected TextBox txtFechaCorte;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtConceptoGrupo;
        protected Button btnCodConceptoGrupo;
        protected TextBox txtCodConceptoGrupo;
        protected HiddenField hdCodNomina;
        /// <summary>
        /// Set only when Modo is U, so Eliminar finds both hidden keys filled only for a record
        /// that was loaded for editing.
        /// </summary>
        protected HiddenField hdCodProcesoLiquidacionDet;

        /// <summary>
        /// Read from the request on every load, so Modo must be present on postbacks too or Aceptar
        /// falls to the missing-Modo message.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Filled in btnAceptar from ProcesoLiquidacion_TCL.Estado; A or H blocks saving and E
        /// triggers the simulation date shift.
        /// </summary>
        private string sEstado;

        private Motor Motor;

        protected Label lblFecha;
        protected Label lblGrupoConcepto;
        protected Label lblFrecuencia;

        /// <summary>
        /// Shared lookup helper that is reconfigured before each use, because it serves both
        /// ProcesoLiquidacion_TCL and ConceptoGrupo_TCL.
        /// </summary>
        private BuscarDescripcion bsBuscarDescripcion;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Every postback must carry a valid anti-forgery token before any handler
                    // runs.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set first, but rethrowing ends the request, so the rest of
                // Page_Load and the click handlers never run.
                throw;
            }

            sModo = Page.Request.Params["Modo"];
            // Registered on every request, including postbacks, so the client lookup script is
            // always on the page.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!Page.IsPostBack)
            {
                //Cargar la lista de valores
                FrecuenciaLsSel oFrecuenciaLsSel = new FrecuenciaLsSel(Motor, false);
                // Adds a "none" entry to the frequency list; AnalizaProceso resets to index 0 and
                // btnAceptar rejects an empty frequency value.
                oFrecuenciaLsSel.AgregarItemNinguno = true;
                oFrecuenciaLsSel.CargarDatos();
                ddlCodFrecuencia.DataSource = oFrecuenciaLsSel.DataSource;
                ddlCodFrecuencia.DataTextField = oFrecuenciaLsSel.DataTextField;
                ddlCodFrecuencia.DataValueField = oFrecuenciaLsSel.DataValueField;
                ddlCodFrecuencia.DataBind();

                // CodNomina must be in the query; without it ToString throws before any list is
                // bound.
                txtCodNomina.Text = Page.Request.Params["CodNomina"].ToString();
                using (ProcesoLiquidacionBD oProcesoLiquidacionBD = new ProcesoLiquidacionBD(Motor))
                {

                    string sEstado = oProcesoLiquidacionBD.ObtenerEstadoProceso(Page.Request.Params["CodNomina"].ToString());

                    // When the nómina state is E, only processes 1 and 4 are offered; any other
                    // state lists every process.
                    if (sEstado == "E")
                    {
                        ProcesoLsSel oProcesoLsSel = new ProcesoLsSel(Motor, false, "CodProceso in (1,4)");
                        oProcesoLsSel.CargarDatos();
                        ddlCodProceso.DataSource = oProcesoLsSel.DataSource;
                        ddlCodProceso.DataTextField = oProcesoLsSel.DataTextField;
                        ddlCodProceso.DataValueField = oProcesoLsSel.DataValueField;
                        ddlCodProceso.DataBind();
                    }
                    else
                    {
                        ProcesoLsSel oProcesoLsSel = new ProcesoLsSel(Motor, false);
                        oProcesoLsSel.CargarDatos();
                        ddlCodProceso.DataSource = oProcesoLsSel.DataSource;
                        ddlCodProceso.DataTextField = oProcesoLsSel.DataTextField;
                        ddlCodProceso.DataValueField = oProcesoLsSel.DataValueField;
                        ddlCodProceso.DataBind();
                    }
                }
                // Runs with the first list item preselected, so the fields start enabled to match
                // that process; in update mode CargarDatos runs it again after selecting the
                // stored process.
                AnalizaProceso();

                if (sModo == "U")
                {
                    //Lea los Campos
                    hdCodNomina.Value = Page.Request.Params["CodNomina"];
                    hdCodProcesoLiquidacionDet.Value = Page.Request.Params["CodProcesoLiquidacionDet"];
                    // decimal.Parse throws if CodProcesoLiquidacionDet is missing or not numeric,
                    // and this runs outside CargarDatos' try block.
                    CargarDatos(hdCodNomina.Value.ToString(), decimal.Parse(hdCodProcesoLiquidacionDet.Value.ToString()));
                }
            }

            // Runs after the process list is bound on the first load, so the lookup works from the
            // first page on.
            if (ddlCodProceso.SelectedItem != null && ddlCodProceso.SelectedItem.Value != "1")
                btnCodConceptoGrupo.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoGrupoConPostBackIl("CodProceso=" + ddlCodProceso.SelectedItem.Value, txtCodConceptoGrupo.ClientID, txtConceptoGrupo.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            // Wiring handlers before base.OnInit is what lets the Init handler run and create
            // Motor before Load uses it.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            ddlCodProceso.SelectedIndexChanged += new EventHandler(ddlCodProceso_SelectedIndexChanged);
            txtCodConceptoGrupo.TextChanged += new EventHandler(txtCodConceptoGrupo_TextChanged);
            btnCodConceptoGrupo.Click += new EventHandler(btnCodConceptoGrupo_Click);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(ProcesoLiquidacionDetUC_Init);
        }

        /// <summary>
        /// Fills the form from exactly one stored row; zero or several rows leave the form
        /// untouched and report the count.
        /// </summary>
        public void CargarDatos(string CodNomina, decimal CodProcesoLiquidacionDet)
        {
            try
            {
                using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                {
                    oProcesoLiquidacionDetBD.Seleccionar(CodNomina, CodProcesoLiquidacionDet);
                    ProcesoLiquidacionDetDs.ProcesoLiquidacionDet_TCLDataTable oData = (ProcesoLiquidacionDetDs.ProcesoLiquidacionDet_TCLDataTable)oProcesoLiquidacionDetBD.DataSource;

                    if (oData.Rows.Count == 1)
                    {
                        ProcesoLiquidacionDetDs.ProcesoLiquidacionDet_TCLRow row = (ProcesoLiquidacionDetDs.ProcesoLiquidacionDet_TCLRow)oData.Rows[0];

                        txtCodNomina.Text = CodNomina;
                        txtCodProcesoLiquidacionDet.Text = CodProcesoLiquidacionDet.ToString();
                        // If the stored process is not in the list, FindByValue yields null,
                        // IndexOf returns -1 and the selection is cleared. The list is then
                        // locked, because a detail's process cannot change on edit.
                        ddlCodProceso.SelectedIndex = ddlCodProceso.Items.IndexOf(ddlCodProceso.Items.FindByValue(row.CodProceso.ToString()));
                        ddlCodProceso.Enabled = false;

                        if (!row.IsCodFrecuenciaNull())
                            ddlCodFrecuencia.SelectedIndex = ddlCodFrecuencia.Items.IndexOf(ddlCodFrecuencia.Items.FindByValue(row.CodFrecuencia.ToString()));

                        if (!row.IsFechaCorteNull())
                            txtFechaCorte.Text = row.FechaCorte.ToShortDateString();

                        if (!row.IsCodConceptoGrupoNull())
                        {
                            txtCodConceptoGrupo.Text = row.CodConceptoGrupo;
                            // Fills the concept group description and clears or sets lblMensajes
                            // as a lookup would.
                            ValidaConceptoGrupo();
                        }

                        // Refreshes which fields are enabled for the loaded process; for process 1
                        // this also clears the cut date and group fields.
                        AnalizaProceso();
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + oData.Rows.Count.ToString();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
            }
        }

        private void ProcesoLiquidacionDetUC_Init(object sender, EventArgs e)
        {
            // Requires a Certificado in session; Motor and the lookup helper are rebuilt on every
            // request.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcion = new BuscarDescripcion(Motor);
        }

        /// <summary>
        /// Save path: it reads the nómina state, runs the once-per-month checks for process 30 and
        /// validates fields for the chosen process. It then rejects duplicates, marks the nómina H
        /// for manual processes, derives history dates from the frequency and finally inserts or
        /// updates.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sError = "";
            decimal iCodProcesoLiquidacionDet = 0;
            object oFrecuencia = DBNull.Value;
            object oFechaCorte = DBNull.Value;
            object oCodConceptoGrupo = DBNull.Value;
            object oFecIniHistoria = DBNull.Value;
            object oFecFinHistoria = DBNull.Value;

            bool lEsManual = false;


            bsBuscarDescripcion.Configurar("ProcesoLiquidacion_TCL", "CodNomina", "Estado", "");
            // The state is read fresh at click time rather than trusted from first load.
            sEstado = bsBuscarDescripcion.Valor(txtCodNomina.Text);

            // For process 30, the month of the cut date may hold only one such process, and a
            // nómina already holding a detail for that date is refused. Either error carries
            // through to the messages below and blocks saving.
            if (decimal.Parse(ddlCodProceso.SelectedItem.Value) == 30)
            {
                //Se valida que el proceso no se haya utilizado en el mes
                using (ProcesoLiquidacionDetPrc oProcesoLiquidacionDetPrc = new ProcesoLiquidacionDetPrc(Motor))
                {
                    //Dependiendo del resultado solo debe permitir agregar una vez el proceso.
                    if (oProcesoLiquidacionDetPrc.ValidacionProcesoxMes(Fecha.ParseFecha(txtFechaCorte.Text)) == true)
                        sError = "No es posible crear mas de un proceso en el mes.";
                    else if(oProcesoLiquidacionDetPrc.ValidarDetalleXNomina(Fecha.ParseFecha(txtFechaCorte.Text), txtCodNomina.Text))
                        sError = "No es posible crear nómina adicional.";
                }
            }

            // Approved (A) or historic (H) nóminas are read-only; a process-30 error, if any, is
            // shown instead of the generic notice.
            if (sEstado == "A" || sEstado == "H")
                MostrarMensajes(sError != "" ? sError : "Si el estado es Aprobado o Historico no permite realizar la modificacion.", ExcepcionTipo.Informacion);
            else
            {
                using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                {

                    if (ddlCodProceso.SelectedItem.Value == "1")
                    {
                        // An empty value means the none entry is selected.
                        if (ddlCodFrecuencia.SelectedItem.Value == "")
                            sError = "La Frecuencia no es válida";
                        else
                        {
                            oFrecuencia = ddlCodFrecuencia.SelectedItem.Value;
                            // A return of 0 means no existing detail matches nómina, process and
                            // frequency.
                            iCodProcesoLiquidacionDet = oProcesoLiquidacionDetBD.LeerCodProcesoLiquidacionDet(txtCodNomina.Text, decimal.Parse(ddlCodProceso.SelectedItem.Value), decimal.Parse(oFrecuencia.ToString()), null, null);
                            if (sModo == "I")
                            {
                                if (iCodProcesoLiquidacionDet != 0)
                                    sError = "La Frecuencia ya Existe para este Proceso";
                            }
                            else if (sModo == "U")
                            {
                                // On update, a match is a conflict only when it is a different
                                // detail than the one being edited.
                                if (iCodProcesoLiquidacionDet != 0 & iCodProcesoLiquidacionDet != decimal.Parse(txtCodProcesoLiquidacionDet.Text))
                                    sError = "La Frecuencia ya Existe para este Proceso";
                            }
                        }
                    }
                    else if (ddlCodProceso.SelectedItem.Value != "1")
                    {
                        if (!Validar.EsFecha(txtFechaCorte.Text))
                            sError = "La Fecha de Corte no es válida";
                        else
                        {
                            // The concept group is required only when AnalizaProceso left it
                            // enabled; otherwise oCodConceptoGrupo stays DBNull.
                            if (txtCodConceptoGrupo.Enabled == true)
                            {
                                if (txtCodConceptoGrupo.Text == "")
                                    sError = "El Código del Concepto Grupo no es válido";
                                else if (txtCodConceptoGrupo.Text != "" && txtConceptoGrupo.Text == "")
                                    sError = "El Concepto Grupo no existe";
                                else
                                    oCodConceptoGrupo = txtCodConceptoGrupo.Text;
                            }
                        }

                        if (sError == "")
                        {
                            oFechaCorte = Fecha.ParseFecha(txtFechaCorte.Text);


                            // The duplicate key here is nómina, process, cut date and concept
                            // group, with no frequency.
                            iCodProcesoLiquidacionDet = oProcesoLiquidacionDetBD.LeerCodProcesoLiquidacionDet(txtCodNomina.Text, decimal.Parse(ddlCodProceso.SelectedItem.Value), null, Fecha.ParseFecha(txtFechaCorte.Text), oCodConceptoGrupo);
                            if (sModo == "I")
                            {
                                if (iCodProcesoLiquidacionDet != 0)
                                    sError = "Registro ya existe en la base de datos";
                            }
                            else if (sModo == "U")
                            {
                                if (iCodProcesoLiquidacionDet != 0 & iCodProcesoLiquidacionDet != decimal.Parse(txtCodProcesoLiquidacionDet.Text))
                                    sError = "Registro ya existe en la base de datos";
                            }
                        }
                    }

                    if (sError == "")
                    {
                        try
                        {
                            using (ProcesoLiquidacionBD oProcesoLiquidacionBD=new ProcesoLiquidacionBD(Motor))
                            {
                                // EsManual is looked up per process code, as in AnalizaProceso.
                                lEsManual = oProcesoLiquidacionDetBD.EsManual(decimal.Parse(ddlCodProceso.SelectedItem.Value));


                        if (lEsManual && oProcesoLiquidacionBD.ObtenerEstadoProceso(txtCodNomina.Text) != "H")
                        {
                            // A manual process moves the nómina to H before the history dates are
                            // checked or the row is written, and the catch blocks below do not
                            // undo it.
                            oProcesoLiquidacionBD.ActualizarEstado(txtCodNomina.Text, "H");
                        }}


                        if (oFrecuencia != DBNull.Value)
                            {
                                //Obtener las Fechas de la Frecuencia
                                Dictionary<string, DateTime> Fechas = oProcesoLiquidacionDetBD.ObtenerFechasFrecuencia(Convert.ToDecimal(oFrecuencia));
                                // History dates exist only for process 1, which has a frequency;
                                // other processes store DBNull for both.
                                oFecIniHistoria = Fechas["FechaIni"];
                                oFecFinHistoria = Fechas["FechaFin"];

                                //Valida el estado del Proceso y modifica la Fecha en el caso que la nomina sea de tipo Simulacion
                                if (sEstado == "E")
                                {
                                    //Se empiezan a validar las fechas.
                                    if (Convert.ToDateTime(oFecFinHistoria) > Convert.ToDateTime(txtCodNomina.Text.Substring(0, 4) + "/" + txtCodNomina.Text.Substring(4, 2) + "/01"))
                                        throw new ApplicationException("el proceso de Simulación debe ser mayor a la frecuencia actual");

                                    // For simulation (state E), the frequency must end no later
                                    // than the first day of the nómina month, read from
                                    // CodNomina's first four characters as year and next two as
                                    // month; otherwise an ApplicationException reaches the catch
                                    // below. The start then moves to the first of the following
                                    // month. For example, a frequency starting on the 15th gives a
                                    // start on the 1st of the next month.
                                    oFecIniHistoria = Convert.ToDateTime(oFecIniHistoria).AddMonths(1);
                                    oFecIniHistoria = new DateTime(Convert.ToDateTime(oFecIniHistoria).Year, Convert.ToDateTime(oFecIniHistoria).Month, 1);

                                    // The end is the last day of that same month: one month after
                                    // the start, minus a day.
                                    oFecFinHistoria = Convert.ToDateTime(oFecIniHistoria).AddMonths(1).AddDays(-1);
                                }
                            }

                            if (sModo == "I")
                            {
                                // Generates the next detail code within this CodNomina before
                                // inserting.
                                iCodProcesoLiquidacionDet = Motor.SecuenciaCodigo("ProcesoLiquidacionDet_TCL", "CodNomina", "CodProcesoLiquidacionDet", txtCodNomina.Text);

                                oProcesoLiquidacionDetBD.Insertar(txtCodNomina.Text, iCodProcesoLiquidacionDet, decimal.Parse(ddlCodProceso.SelectedItem.Value), oFrecuencia, oFechaCorte, oCodConceptoGrupo, oFecIniHistoria, oFecFinHistoria);

                                // Redirecciona al UC que carga toda la forma de la Liquidacion
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=CLLQDE&IdControl=CL/ProcesoLiquidacionFltUC&IDMM=CLLQDE&Modo=I");
                            }
                            else if (sModo == "U")
                            {
                                // Updates use the code shown on the form, which CargarDatos filled
                                // from the request.
                                oProcesoLiquidacionDetBD.Actualizar(txtCodNomina.Text, decimal.Parse(txtCodProcesoLiquidacionDet.Text), decimal.Parse(ddlCodProceso.SelectedItem.Value), oFrecuencia, oFechaCorte, oCodConceptoGrupo, oFecIniHistoria, oFecFinHistoria);
                                // Called with no target, unlike the insert path, which redirects
                                // to the liquidation filter page.
                                RedireccionDesdeCRUD();
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        catch (ApplicationException ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
                        }
                        catch (Exception ex)
                        {
                            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
                        }
                    }
                    else
                        lblMensajes.Text = sError;
                }
            }
        }

        private void ddlCodProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            AnalizaProceso();
        }

        /// <summary>
        /// Enables fields per process. Process 1 uses only the frequency and clears the cut date
        /// and group. Every other process needs a cut date, and processes 13, 20, 21, 24, 30 and
        /// 31, or any process EsManual reports as manual, leave the concept group disabled.
        /// </summary>
        private void AnalizaProceso()
        {

            // Requires a selected item whose value is an integer; an empty process list would make
            // SelectedItem null.
            int iProceso = int.Parse(ddlCodProceso.SelectedItem.Value);
            bool lEsManual;

            if (iProceso == 1)
            {
                ddlCodFrecuencia.Enabled = true;
                txtFechaCorte.Text = "";
                txtFechaCorte.Enabled = false;
                txtCodConceptoGrupo.Text = "";
                txtConceptoGrupo.Text = "";
                txtCodConceptoGrupo.Enabled = false;
                btnCodConceptoGrupo.Enabled = false;

                // FormaEtiqueta marks a required label and FormaEtiquetaOpcional an optional one.
                lblFecha.CssClass = "FormaEtiquetaOpcional";
                lblGrupoConcepto.CssClass = "FormaEtiquetaOpcional";
                lblFrecuencia.CssClass = "FormaEtiqueta";
            }
            else
            {
                // Clears any frequency choice so a non-frequency process saves DBNull for it.
                ddlCodFrecuencia.SelectedIndex = 0;
                ddlCodFrecuencia.Enabled = false;
                lblFrecuencia.CssClass = "FormaEtiquetaOpcional";


                //Habilita Fecha
                txtFechaCorte.Enabled = true;
                lblFecha.CssClass = "FormaEtiqueta";

                //Validar el Proceso de tipo Manual y manejo del concepto grupo
                if (iProceso == 13 || iProceso == 21 || iProceso == 20 || iProceso == 24 || iProceso == 30 || iProceso == 31)
                {
                    //Deshabilita Concepto Grupo
                    txtCodConceptoGrupo.Enabled = false;
                    btnCodConceptoGrupo.Enabled = false;
                    lblGrupoConcepto.CssClass = "FormaEtiquetaOpcional";
                }
                else
                {
                    //Habilita Concepto Grupo
                    txtCodConceptoGrupo.Enabled = true;
                    btnCodConceptoGrupo.Enabled = true;
                    lblGrupoConcepto.CssClass = "FormaEtiqueta";
                }

                //Por codigo Valida que el Proceso de tipo Manual y manejo del concepto grupo
                using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                {
                    lEsManual = oProcesoLiquidacionDetBD.EsManual(decimal.Parse(iProceso.ToString()));

                    if (lEsManual)
                    {
                        //Deshabilita Concepto Grupo
                        txtCodConceptoGrupo.Enabled = false;
                        btnCodConceptoGrupo.Enabled = false;
                        // For manual processes the group stays disabled, but its label keeps the
                        // required style.
                        lblGrupoConcepto.CssClass = "FormaEtiqueta";
                    }
                }
            }
        }

        private void txtCodConceptoGrupo_TextChanged(object sender, EventArgs e)
        {
            ValidaConceptoGrupo();
        }

        /// <summary>
        /// Upper-cases the code and looks up its description in ConceptoGrupo_TCL. A blank or
        /// unknown code leaves the description empty, which btnAceptar reads as "does not exist".
        /// </summary>
        private void ValidaConceptoGrupo()
        {
            string sConceptoGrupo = "";
            string sError = "";

            lblMensajes.Text = "";
            txtConceptoGrupo.Text = "";

            if (txtCodConceptoGrupo.Text == "")
                sError = "El Código del Grupo Concepto no es válido";

            if (sError == "" && txtCodConceptoGrupo.Text != "")
            {
                txtCodConceptoGrupo.Text = txtCodConceptoGrupo.Text.ToUpper();
                bsBuscarDescripcion.Configurar("ConceptoGrupo_TCL", "CodConceptoGrupo", "ConceptoGrupo", "");
                sConceptoGrupo = bsBuscarDescripcion.Valor(txtCodConceptoGrupo.Text);
                if (sConceptoGrupo == "")
                    sError = "El Grupo Concepto no existe";
                else
                    txtConceptoGrupo.Text = sConceptoGrupo;
            }


            // An empty sError clears any earlier message, since lblMensajes was reset at the
            // start.
            lblMensajes.Text = sError;
        }

        private void btnCodConceptoGrupo_Click(object sender, EventArgs e)
        {
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
            // Navigation's first flag is true only when the HGA request value is exactly C.
            ConfigurarNavegacion(Page.Request["HGA"] != null && Page.Request["HGA"].Equals("C") ? true:false, true);
        }

        public override void Eliminar(Dictionary<string,string> ParametrosReservados)
        {
            try
            {
                // Deletes only when both hidden keys were filled by an update-mode load; otherwise
                // it does nothing and shows no message.
                if (!hdCodNomina.Value.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdCodProcesoLiquidacionDet.Value.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {

                    using (ProcesoLiquidacionDetBD oProcesoLiquidacionDetBD = new ProcesoLiquidacionDetBD(Motor))
                    {
                        // An invalid CodProcesoLiquidacionDet makes decimal.Parse throw, and the
                        // catch blocks below report it in lblMensajes.
                        oProcesoLiquidacionDetBD.Borrar(hdCodNomina.Value.ToString(), decimal.Parse(hdCodProcesoLiquidacionDet.Value.ToString()));

                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionDetUC");
            }
        }

    }
}
