/*
 * Edits one payroll settlement process and can confirm a simulated one. The process is identified
 * by a code made of a four-character period, a two-character month and a free suffix. Page_Load
 * fills the period list, and in update mode CargarDatos reads the stored row and locks fields
 * according to its state. btnAceptar_Click validates the form and inserts or updates through
 * ProcesoLiquidacionBD, choosing by the Modo request parameter. btnConfirmarSimulacion_Click walks
 * every vinculación of the process, moves its settlement records and simulated novelties to
 * confirmed states, and applies simulated retirements through ConfirmarLiqDefSimulacion; all of
 * these depend on Motor, which the Init handler creates before Load.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.EL.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.CL.Web
{
    public class ProcesoLiquidacionUC : IUserControl
    {
        protected CheckBox chkPublicar;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodNomina;
        protected DropDownList ddlMes;
        protected DropDownList ddlPeriodo;
        protected TextBox txtMensaje;
        protected TextBox txtNomina;
        protected DropDownList ddlEstado;
        /// <summary>
        /// Holds the process code across postbacks. It is filled only when the control first loads
        /// in update mode, so Eliminar and the confirmation handler act only on a code that was
        /// loaded that way.
        /// </summary>
        protected HiddenField hdCodNomina;
        protected Panel pnlPensionados;
        protected TextBox txtFechaPagoEmbargos;
        /// <summary>
        /// Hidden on first load and shown by CargarDatos only for a process in state E, so a
        /// simulation can be confirmed only from an edited record in that state.
        /// </summary>
        protected Button btnConfirmarSimulacion;

        /// <summary>
        /// Expected to be I (insert) or U (update). btnAceptar_Click branches on it, and any other
        /// value makes it report the missing parameter instead of saving.
        /// </summary>
        private String sModo;
        /// <summary>
        /// Built from the session certificate in the Init handler and passed to every data and
        /// process object below, so it must exist before Load and any click handler run.
        /// </summary>
        private Motor Motor;

        void Page_Load(object sender, EventArgs e)
        {

            // On postbacks the anti-forgery token is checked before anything else. A failed check
            // sets a message and rethrows, so the rest of the load and any click handler do not
            // run for that request.
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();  // Validación real (lanza HttpAntiForgeryException si el token falta o es inválido)
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Obtener el modo del DataGrid (Esta variable no guarda estado en el ViewState)
            sModo = Page.Request.Params["Modo"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());


            // Setup runs on the first request only, so a postback does not rebuild the lists and
            // reload the stored values over the selections being posted.
            if (!Page.IsPostBack)
            {
                ValidarPanelPensionados();
                btnConfirmarSimulacion.Visible = false;
                ddlPeriodo.Items.Clear();
                // Adds ten years, from five before the current year to four after it. For example,
                // with current year Y the values are Y-5 through Y+4. CargarDatos then selects
                // among these by the first four characters of the code.
                for (int x = DateTime.Now.Year - 5; x < DateTime.Now.Year + 5; x++)
                {
                    ListItem oItem = new ListItem(x.ToString(), x.ToString());
                    ddlPeriodo.Items.Add(oItem);
                }

                // In update mode the code comes from the request and is kept in the hidden field,
                // so later postbacks and the confirmation handler use the same code.
                if (sModo == "U")
                {
                    hdCodNomina.Value = Page.Request.Params["CodNomina"];
                    CargarDatos(hdCodNomina.Value);
                }
            }
        }

        /// <summary>
        /// Shows the pensioner panel only when configuration key 6425 reads S, passing N as the
        /// fallback value.
        /// </summary>
        private void ValidarPanelPensionados()
        {
            if (Motor.LeerConfiguracion(6425, "N") == "S")
            {
                pnlPensionados.Visible = true;
            }
            else
            {
                pnlPensionados.Visible = false;
            }
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }


        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlEstado.SelectedIndexChanged += new System.EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ProcesoLiquidacionUC_Init);
            this.btnConfirmarSimulacion.Click += new System.EventHandler(this.btnConfirmarSimulacion_Click);
        }
        #endregion

        /// <summary>
        /// Fills the form from the stored process row and locks fields according to its state. The
        /// code is split by position: characters 0-3 pick the period, 4-5 pick the month, and the
        /// rest is the suffix. For example, a six-character code leaves the suffix empty, while a
        /// nine-character code puts its last three characters there. A code shorter than six
        /// characters makes Substring throw, and the catch turns that into a message. Any row count
        /// other than exactly one leaves the form as it is and reports the count.
        /// </summary>
        public void CargarDatos(String sCodNomina)
        {

            try
            {
                using (ProcesoLiquidacionBD db = new ProcesoLiquidacionBD(Motor))
                {
                    db.Seleccionar(sCodNomina);

                    ProcesoLiquidacionDs.ProcesoLiquidacion_TCLDataTable dt = (ProcesoLiquidacionDs.ProcesoLiquidacion_TCLDataTable)db.DataSource;
                    if (dt.Rows.Count == 1)
                    {
                        ProcesoLiquidacionDs.ProcesoLiquidacion_TCLRow dr = (ProcesoLiquidacionDs.ProcesoLiquidacion_TCLRow)dt.Rows[0];

                        String sVal = sCodNomina.Substring(0, 4);
                        // FindByValue returns null when no item matches, so IndexOf gives -1 and
                        // the list ends with no selection.
                        ddlPeriodo.SelectedIndex = ddlPeriodo.Items.IndexOf(ddlPeriodo.Items.FindByValue(sVal));
                        ddlPeriodo.Enabled = false;
                        sVal = sCodNomina.Substring(4, 2);
                        ddlMes.SelectedIndex = ddlMes.Items.IndexOf(ddlMes.Items.FindByValue(sVal));
                        ddlMes.Enabled = false;

                        if (sCodNomina.Length > 6)
                            txtCodNomina.Text = sCodNomina.Substring(6);
                        else
                            txtCodNomina.Text = "";
                        txtCodNomina.Enabled = false;
                        txtNomina.Text = dr.Nomina;
                        // The H item is added here so the selection below finds a match when the
                        // record is historical.
                        if (dr.Estado == "H")
                        {
                            ListItem oItem = new ListItem("Historico", "H");
                            ddlEstado.Items.Add(oItem);
                        }
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(dr.Estado));
                        // A and H lock the name, state and message. E locks the state and
                        // publishing and exposes the confirmation button. Any other state leaves
                        // these fields editable.
                        if (dr.Estado == "A" || dr.Estado == "H")
                        {
                            txtNomina.Enabled = false;
                            ddlEstado.Enabled = false;
                            txtMensaje.Enabled = false;
                        }
                        else if (dr.Estado == "E")
                        {
                            ddlEstado.Enabled = false;
                            chkPublicar.Enabled = false;
                            btnConfirmarSimulacion.Visible = true;
                        }

                        if (dr.Publicar == "S")
                            chkPublicar.Checked = true;
                        if (!dr.IsMensajeNull())
                            txtMensaje.Text = dr.Mensaje;
                        if (!dr.IsFechaPagoEmbargosDJNull())
                            txtFechaPagoEmbargos.Text = dr.FechaPagoEmbargosDJ.ToShortDateString();
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
            }
        }


        /// <summary>
        /// OnInit registers this handler before base.OnInit raises Init, so Motor exists before
        /// Page_Load calls ValidarPanelPensionados and CargarDatos.
        /// </summary>
        private void ProcesoLiquidacionUC_Init(object sender, EventArgs e)
        {
            // Crear la instancia del motor
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }



        /// <summary>
        /// Saves the form. Page_Load runs before this handler, so sModo already holds this
        /// request's Modo parameter. The code is rebuilt as period value plus month value plus
        /// suffix text, the same layout CargarDatos splits.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            Object oMensaje = DBNull.Value;
            Object oFechaPagoEmbargos = DBNull.Value;
            String sError = "";

            // The checks run in sequence and the later one overwrites sError. So with a blank name
            // and a bad date, only the date message is shown.
            if (txtNomina.Text == "")
                sError = "El nombre del Proceso de Liquidación no es válido";
            if (!String.IsNullOrWhiteSpace(txtFechaPagoEmbargos.Text) && !Validar.EsFecha(txtFechaPagoEmbargos.Text))
                sError = "La fecha de pago embargos no es válida";

            if (sError == "")
            {
                // A blank message and a blank date are stored as DBNull rather than as empty text
                // or a default date.
                if (txtMensaje.Text != "")
                    oMensaje = txtMensaje.Text;

                if (txtFechaPagoEmbargos.Text != "")
                    oFechaPagoEmbargos = Fecha.ParseFecha(txtFechaPagoEmbargos.Text);

                try
                {
                    using (ProcesoLiquidacionBD db = new ProcesoLiquidacionBD(Motor))
                    {
                        String sCodNomina = ddlPeriodo.SelectedItem.Value + ddlMes.SelectedItem.Value + txtCodNomina.Text;

                        // An insert is refused when ObtenerEstadoProceso returns any non-blank
                        // state for the code, since that means a process with this code already
                        // exists.
                        if (sModo == "I")
                        {
                            string sEstadoExiste = db.ObtenerEstadoProceso(sCodNomina);

                            if (!string.IsNullOrWhiteSpace(sEstadoExiste))
                                throw new ApplicationException("Ya existe un proceso de nomina con la información suministrada");

                            db.Insertar(sCodNomina, txtNomina.Text, ddlEstado.SelectedValue,
                                chkPublicar.Checked ? "S" : "N", oMensaje, oFechaPagoEmbargos);
                            RedireccionDesdeCRUD(null, null, "S");
                        }
                        else if (sModo == "U")
                        {
                            // Saving with state E triggers a check for another process in the same
                            // period and month. The check runs only when the stored state differs
                            // from E, that is, when the process is being moved into E.
                            if (ddlEstado.SelectedValue == "E")
                            {
                                string sEstado = db.ObtenerEstadoProceso(sCodNomina);

                                if (sEstado != ddlEstado.SelectedValue)
                                    if (!string.IsNullOrWhiteSpace(db.ExisteOtroProceso(sCodNomina, ddlPeriodo.SelectedItem.Value, ddlMes.SelectedItem.Value)))
                                        throw new ApplicationException("Ya existe un proceso de nomina con la información suministrada");
                            }

                            db.Actualizar(sCodNomina, txtNomina.Text, ddlEstado.SelectedValue,
                                chkPublicar.Checked ? "S" : "N", oMensaje, oFechaPagoEmbargos);
                            RedireccionDesdeCRUD(null, null, "S");
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
                }
            }
            else
                lblMensajes.Text = sError;
        }

        /// <summary>
        /// Confirms a simulated process as final. It loads the process detail and takes the process
        /// code from the first detail row, then loads the liquidated vinculaciones and runs two
        /// passes over them. The first pass only checks and throws before any change; the second
        /// pass applies the changes. After all vinculaciones the process moves to P and the page
        /// redirects. Any exception instead shows a message and skips the redirect.
        /// </summary>
        private void btnConfirmarSimulacion_Click(object sender, EventArgs e)
        {
            Object oMensaje = DBNull.Value;
            String sError = "";

            if (txtNomina.Text == "")
                sError = "El nombre del Proceso de Liquidación no es válido";

            if (sError == "")
            {
                if (txtMensaje.Text != "")
                    oMensaje = txtMensaje.Text;

                try
                {
                    using (VacacionesSimuladasBD dbVacacionesSimuladas = new VacacionesSimuladasBD(Motor))
                    {
                        using (ProcesoLiquidacionDetLsSel dtDetalle = new ProcesoLiquidacionDetLsSel(Motor, false))
                        {
                            dtDetalle.CodNomina = hdCodNomina.Value;
                            dtDetalle.CargarDatos();
                            // Without detail rows there is no Codigo to look up the process code,
                            // so confirmation stops here.
                            if (dtDetalle.DataSource.Rows.Count == 0)
                                throw new ApplicationException("el proceso de simulación no tiene definido un detalle");

                            using (BorrarLiquidacionBD borradorLiq = new BorrarLiquidacionBD(Motor))
                            {
                                DateTime dtFechaIni;
                                DateTime dtFechaFin;
                                // Only the first detail row decides the process code, and that
                                // code selects the branch taken for every vinculación below.
                                decimal oCodProceso = borradorLiq.ObtenerCodProceso(hdCodNomina.Value, dtDetalle.DataSource.Rows[0]["Codigo"].ToString());
                                borradorLiq.CargarListaVinculaciones(hdCodNomina.Value, "", "");
                                if (borradorLiq.dtVinculaciones.Rows.Count == 0)
                                    throw new ApplicationException("el proceso de simulación no tiene vinculaciones liquidadas");

                                using (ConfirmacionNominaBD dbConfirmacionNomina = new ConfirmacionNominaBD(Motor))
                                {
                                    using (LiquidacionBD dbLiq = new LiquidacionBD(Motor))
                                    {
                                        // Reset so the first InfoLiqBaseFechas call receives the
                                        // minimum date. After that, the values carry over by
                                        // reference from one vinculación to the next.
                                        dtFechaIni = DateTime.MinValue;
                                        dtFechaFin = DateTime.MinValue;
                                        // Every vinculación is checked against other processes
                                        // before any state is changed: a non-empty code means it
                                        // is already settled in another process for the same
                                        // start date.
                                        foreach (System.Data.DataRow drPrevio in borradorLiq.dtVinculaciones.Rows)
                                        {
                                            // The first column of each vinculación row is read as
                                            // its number.
                                            decimal decNumVinculacionPrevio = Convert.ToDecimal(drPrevio[0]);
                                            dbConfirmacionNomina.InfoLiqBaseFechas(decNumVinculacionPrevio, hdCodNomina.Value, ref dtFechaIni, ref dtFechaFin);
                                            string sCodNominaPrevio = dbLiq.CodNominaOtroProceso(decNumVinculacionPrevio, (enumProcesoL)oCodProceso, dtFechaIni);
                                            if (sCodNominaPrevio != "")
                                                throw new ApplicationException("Ya existe otro proceso de liquidacion en CodNomina = " + sCodNominaPrevio);
                                        }
                                        // Reset again so the change pass starts from the same
                                        // values the check pass started with.
                                        dtFechaIni = DateTime.MinValue;
                                        dtFechaFin = DateTime.MinValue;
                                        foreach (System.Data.DataRow dr in borradorLiq.dtVinculaciones.Rows)
                                        {
                                            decimal sNumVinculacion = Convert.ToDecimal(dr[0]);
                                            dbConfirmacionNomina.InfoLiqBaseFechas(sNumVinculacion, hdCodNomina.Value, ref dtFechaIni, ref dtFechaFin);

                                            // Base settlement and settlement move to P first,
                                            // before any novelty of this vinculación is touched.
                                            int retornoLiqBase = dbConfirmacionNomina.CambiarEstadoLiquidacionBase_TCL(sNumVinculacion, hdCodNomina.Value, "P");
                                            int retornoLiq = dbConfirmacionNomina.CambiarEstadoLiquidacion_TCL(sNumVinculacion, hdCodNomina.Value, "P");

                                            if ((decimal)oCodProceso == 1) //Donde codProceso 1 = Dias Compensados Tomados
                                            {
                                                // A positive result identifies the simulated
                                                // periodic novelty of the taken days. Only then are
                                                // the taken vacations, occasional and periodic
                                                // novelties, and the novelty record moved to R and
                                                // the simulated process closed. Zero or less skips
                                                // all of that.
                                                decimal decNovPeriodica = dbVacacionesSimuladas.ProcesoTomadasSimuladas(sNumVinculacion, dtFechaIni, dtFechaFin, "E");

                                                if (decNovPeriodica > 0)
                                                {
                                                    dbVacacionesSimuladas.CambiarEstadoVacacionesTomadas_TCL(sNumVinculacion, "R", decNovPeriodica);
                                                    dbConfirmacionNomina.CambiarEstadoNovOcasional_TCL(sNumVinculacion, hdCodNomina.Value, "R", dtFechaIni, dtFechaFin);
                                                    dbConfirmacionNomina.ActualizarEstadoNovPeriodica(sNumVinculacion, hdCodNomina.Value, "R", dtFechaIni, dtFechaFin);

                                                    using (NovVinculacionPrc dbNovVinculacionPrc = new NovVinculacionPrc(Motor))
                                                    {
                                                        dbNovVinculacionPrc.ActualizarEstadoNovedad(sNumVinculacion, 4, decNovPeriodica, "R"); //Donde novedad 4 = Vacaciones Tomadas
                                                    }

                                                    // Se debe invocar el gestionar de los derechos originales
                                                    if (Motor.LeerConfiguracion(6020, "N").Equals("S"))
                                                    {
                                                        // When key 6020 reads S, each entitlement period
                                                        // tied to this novelty is passed to Gestionar with
                                                        // its start date, end date and period number.
                                                        using (OcurrenciaHistoriaPrc dbOcurrenciaHistoria = new OcurrenciaHistoriaPrc(Motor))
                                                        {
                                                            System.Data.DataTable oDerechos = dbVacacionesSimuladas.PeriodosDerechoXProcesoTomadas(sNumVinculacion, decNovPeriodica);
                                                            for (int i = 0; i < oDerechos.Rows.Count; i++)
                                                            {
                                                                dbOcurrenciaHistoria.Gestionar(sNumVinculacion, Convert.ToDateTime(oDerechos.Rows[i]["FechaIni"]), Convert.ToDateTime(oDerechos.Rows[i]["FechaFin"]), Convert.ToDecimal(oDerechos.Rows[i]["Periodo"]));
                                                            }
                                                        }
                                                    }

                                                    // The simulated process is looked up by the same
                                                    // vinculación, dates and novelty, and then set to H.
                                                    decimal DecProcesoTomadasSimuladas = dbVacacionesSimuladas.ObtenerCodProcesoSimuladasPorProcesoTomadas(sNumVinculacion, dtFechaIni, dtFechaFin, decNovPeriodica);
                                                    dbVacacionesSimuladas.ActualizarEstado(DecProcesoTomadasSimuladas, "H");
                                                }

                                                // Confirmar la Retiro de las vacaciones por procesar dias compensados tomados
                                                System.Data.DataTable dt = dbVacacionesSimuladas.SeleccionarNovRetiroSimulacion(sNumVinculacion, false);
                                                // Runs for code 1 whether or not a novelty was found
                                                // above. The two branches differ only in the flag
                                                // passed to SeleccionarNovRetiroSimulacion: false
                                                // here, true for code 4.
                                                ConfirmarLiqDefSimulacion(dt, sNumVinculacion, dbVacacionesSimuladas, dbConfirmacionNomina); 
                                            }
                                            else if((decimal)oCodProceso == 4) //Donde codProceso 4 = Vacaciones sin disfrutar
                                            {
                                                // Confirmar la Retiro de las vacaciones por procesar vacaciones sin disfrutar
                                                System.Data.DataTable dt = dbVacacionesSimuladas.SeleccionarNovRetiroSimulacion(sNumVinculacion, true);
                                                ConfirmarLiqDefSimulacion(dt, sNumVinculacion, dbVacacionesSimuladas, dbConfirmacionNomina); 
                                            }

                                            // Confirmar la simulación completa
                                            dbConfirmacionNomina.CambiarEstadoNovOcasional_NPA(sNumVinculacion, hdCodNomina.Value, "R");
                                            // These two updates run for every vinculación whatever
                                            // the process code, including codes other than 1 and
                                            // 4.
                                            dbConfirmacionNomina.CambiarEstadoSimuladoNovPeriodica_NPA(sNumVinculacion, hdCodNomina.Value, "R");
                                        }
                                    }
                                    // Runs once, after every vinculación has been processed, and
                                    // stays inside the ConfirmacionNominaBD using block because it
                                    // calls that object.
                                    dbConfirmacionNomina.CambiarEstadoProcesoLiquidacion(hdCodNomina.Value, "P");
                                }
                            }
                        }
                    }
                    // Reached only when nothing threw, so a failed confirmation stays on the page
                    // with its message.
                    RedireccionDesdeCRUD(null, null, "S");
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionUC");
                }
            }
            else
                lblMensajes.Text = sError;
        }

        /// <summary>
        /// Selecting E attaches a client-side confirmation to the save button, and any other state
        /// removes it. The prompt therefore appears only while E is selected.
        /// </summary>
        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlEstado.SelectedValue == "E")
                btnAceptar.Attributes.Add("onclick",
                    Scripts.ConfimarMensajeIl("Recuerde que el proceso de Simulación debe ser mayor a la frecuencia actual, ¿Desea ingresar la informacion?."));
            else
                btnAceptar.Attributes.Remove("onclick");
        }

        /// <summary>
        /// Passes four true flags to the base button setup.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the process held in the hidden field and redirects with the S and D flags. With
        /// an empty hidden field, as in insert mode, nothing happens and no message is shown.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodNomina.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    string sCodNomina = hdCodNomina.Value;
                    using (ProcesoLiquidacionBD db = new ProcesoLiquidacionBD(Motor))
                    {
                        db.Borrar(sCodNomina);
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ProcesoLiquidacionFltUC");
            }
        }

        /// <summary>
        /// Applies each simulated retirement row to the vinculación. For every row it rereads the
        /// vinculación and rewrites it through VinculacionPrc.Actualizar, using the current values
        /// plus the row's retirement date, liquidation date, cause and unlink flag. It then moves
        /// the simulated novelties to R and logically deletes the retirement data. Exceptions are
        /// not caught here, so they reach the catch in btnConfirmarSimulacion_Click. An empty table
        /// does nothing.
        /// </summary>
        public void ConfirmarLiqDefSimulacion(System.Data.DataTable dt, 
            decimal NumVinculacion, VacacionesSimuladasBD dbVacacionesSimuladas, ConfirmacionNominaBD bdConfirmacionNomina)
        {
            using (VinculacionPrc bdVinculaciones = new VinculacionPrc(Motor))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                     //Busqueda de los datos
                    VinculacionDs.Vinculacion_TPPDataTable dtVinculacion = bdVinculaciones.Seleccionar(NumVinculacion);
                    // Rows[0] is read directly, so a vinculación that Seleccionar does not find
                    // makes this line throw into the caller's catch.
                    VinculacionDs.Vinculacion_TPPRow rowVinculacion = (VinculacionDs.Vinculacion_TPPRow)dtVinculacion.Rows[0];

                    //Actualizar la situación de la vinculación
                    bdVinculaciones.Actualizar(
                        new VinculacionBD(Motor).ObtenerCodEmpleado(NumVinculacion),
                        NumVinculacion,
                        rowVinculacion.FechaIngresoNomina,
                        rowVinculacion.FechaIngresoEmpresa,
                        rowVinculacion.CodVinculacionCategoria,
                        rowVinculacion.CodVinculacionEstado,
                        rowVinculacion.CodVacacionesMetodo,
                        rowVinculacion.CodCalendario,
                        rowVinculacion.IsNombramientoCodActoAdminNull() ? DBNull.Value : (Object)rowVinculacion.NombramientoCodActoAdmin,
                        rowVinculacion.IsNombramientoFechaNull() ? DBNull.Value : (Object)rowVinculacion.NombramientoFecha,
                        rowVinculacion.IsNombramientoNumeroNull() ? DBNull.Value : (Object)rowVinculacion.NombramientoNumero,
                        rowVinculacion.IsPosesionCodActoAdministrativoNull() ? DBNull.Value : (Object)rowVinculacion.PosesionCodActoAdministrativo,
                        rowVinculacion.IsPosesionFechaNull() ? DBNull.Value : (Object)rowVinculacion.PosesionFecha,
                        rowVinculacion.IsPosesionNumeroNull() ? DBNull.Value : (Object)rowVinculacion.PosesionNumero,
                        rowVinculacion.Continuidad,
                        rowVinculacion.IsContinuidadEmpresaNull() ? DBNull.Value : (Object)rowVinculacion.ContinuidadEmpresa,
                        rowVinculacion.IsContinuidadFechaNull() ? DBNull.Value : (Object)rowVinculacion.ContinuidadFecha,
                        dt.Rows[i]["RETIROFECHA"],
                        Convert.ToDateTime(dt.Rows[i]["RETIROFECHALIQUIDACION"]),
                        DBNull.Value,
                        DBNull.Value,
                        DBNull.Value,
                        dt.Rows[i]["CODCAUSARETIRO"],
                        Motor.Certificado.Usuario,
                        "S", // Versionar
                        rowVinculacion.IsCodContinuidadMotivoNull() ? DBNull.Value : (Object)rowVinculacion.CodContinuidadMotivo,
                        rowVinculacion.IsCodEmpresaContinuidadNull() ? DBNull.Value : (Object)rowVinculacion.CodEmpresaContinuidad,
                        rowVinculacion.IsCodEmpresaTrasladoNull() ? DBNull.Value : (Object)rowVinculacion.CodEmpresaTraslado,
                        dt.Rows[i]["RETIRODESLIGAR"].ToString(),
                        rowVinculacion.IsFechaPreescripcionNull() ? DBNull.Value : (Object)rowVinculacion.FechaPreescripcion,
                        rowVinculacion.IsFechaEjecutoriaNull() ? DBNull.Value : (Object)rowVinculacion.FechaEjecutoria,
                        rowVinculacion.IsProcesoIncrementoNull() ? DBNull.Value : (Object)rowVinculacion.ProcesoIncremento,
                        rowVinculacion.IsFechaFallecimientoNull() ? DBNull.Value : (Object)rowVinculacion.FechaFallecimiento,
                        rowVinculacion.IsCodActoAdmTipoRevocNull() ? DBNull.Value : (Object)rowVinculacion.CodActoAdmTipoRevoc,
                        rowVinculacion.IsFechactoAdminRevoNull() ? DBNull.Value : (Object)rowVinculacion.FechactoAdminRevo,
                        rowVinculacion.IsActoAdminNumeroRevoNull() ? DBNull.Value : (Object)rowVinculacion.ActoAdminNumeroRevo
                        );

                    // confirmación masiva de la simulación que quedó preliminar en TPP_NOVPERIODICA
                    dbVacacionesSimuladas.CambiarEstadoVacacionesTomadas_TCL(NumVinculacion, "R", 999);
                    // The same call runs for the fixed values 999, 998 and 997, matching the three
                    // novelty updates further down.
                    dbVacacionesSimuladas.CambiarEstadoVacacionesTomadas_TCL(NumVinculacion, "R", 998);
                    dbVacacionesSimuladas.CambiarEstadoVacacionesTomadas_TCL(NumVinculacion, "R", 997);

                    // confirmación masiva de la simulación que quedó preliminar en TPP_NOVOCASIONAL
                    bdConfirmacionNomina.CambiarEstadoNovOcasional_TCL(NumVinculacion, hdCodNomina.Value, "R", (DateTime)dt.Rows[i]["RETIROFECHALIQUIDACION"], (DateTime)dt.Rows[i]["RETIROFECHALIQUIDACION"]);
                    // Start and end are both the row's liquidation date, unlike the process date
                    // range used in the code 1 branch.
                    bdConfirmacionNomina.ActualizarEstadoNovPeriodica(NumVinculacion, hdCodNomina.Value, "R", (DateTime)dt.Rows[i]["RETIROFECHALIQUIDACION"], (DateTime)dt.Rows[i]["RETIROFECHALIQUIDACION"]);

                    // confirmación masiva de la simulación que quedó preliminar en TPP_NOVVINCULACION
                    using (EvbeLio.PP.Proceso.NovVinculacionPrc dbNovVinculacionPrc = new NovVinculacionPrc(Motor))
                    {
                        dbNovVinculacionPrc.ActualizarEstadoNovedad(NumVinculacion, 4, 999, "R"); //Donde novedad 4 = Vacaciones Tomadas
                        dbNovVinculacionPrc.ActualizarEstadoNovedad(NumVinculacion, 4, 998, "R"); //Donde novedad 4 = Vacaciones sin disfrutar indemnizadas
                        dbNovVinculacionPrc.ActualizarEstadoNovedad(NumVinculacion, 4, 997, "R"); //Donde novedad 4 = Vacaciones sin disfrutar en tiempo/Ibc
                    }

                    // Borrado lógico de los datos del retiro
                    dbVacacionesSimuladas.BorrarListaVincRetSimulacion(NumVinculacion, dt.Rows[i]["RETIRODESLIGAR"].ToString() == "S" ? true : false);
                }
            }
        }
    }
}
