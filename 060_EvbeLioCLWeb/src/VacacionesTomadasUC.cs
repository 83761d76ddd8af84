/*
 * A Web Forms user control that records a period of vacation taken against one employment link of
 * an employee, with header dates, optional administrative act data and per-period details.
 * Entering an employee code loads that employee's links. If the link is active and has no process
 * in state "R", the grid is filled with the periods available for the chosen type. btnCalcular
 * chains rest date ranges through the checked grid rows and derives the end and return dates.
 * btnAceptar validates the form, inserts or updates the header according to sModo ("I" or "U" from
 * the request), writes "T" and "D" detail rows, then rebuilds the occasional novelties in
 * FraccionarNovedadVacaciones before redirecting. The Motor created at Init carries the session
 * certificate into every database helper, so Init has to run before any handler.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using UtilCLDs = EvbeLio.CL.Modelo.UtilCLDs;


namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Reads the grid by fixed cell positions: cell 0 is the link number, 1 the period, 2 the
    /// available days and 3 a day-kind flag. The rest, paid and date boxes and the chkTomar
    /// checkbox are looked up by ID inside each row.
    /// </summary>
    public class VacacionesTomadasUC : IUserControl
    {
       

        protected System.Web.UI.WebControls.TextBox txtProceso;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.TextBox txtFechaLiquidacion;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaRetorno;
        protected System.Web.UI.WebControls.DropDownList ddlTipo;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoNumero;
        protected System.Web.UI.WebControls.TextBox txtActoAdministrativoFecha;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblMensajes;

      
        
        /// <summary>
        /// Holds "I" for insert or "U" for update. Control fields do not survive between requests,
        /// so Page_Load reads it again from the "Modo" request parameter every time. Any other
        /// value makes btnAceptar throw "Modo no valido".
        /// </summary>
        private string sModo;

        protected System.Web.UI.WebControls.DataGrid dgVacaciones;
        protected System.Web.UI.WebControls.Button btnCalcular;        

        /// <summary>
        /// Built in VacacionesTomadasUC_Init from the session certificate. Every database helper in
        /// this control receives this instance, so it is null if a handler runs before Init.
        /// </summary>
        private Motor Motor;
        protected System.Web.UI.WebControls.DropDownList ddlVinculacion;        
       
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        /// <summary>
        /// Calendar code passed to SumaDiasHabilesVacaciones and FechaHabilSiguiente when computing
        /// working days. btnCalcular sets it back to 1 before each calculation.
        /// </summary>
        private int iCodCalendario = 1;
       


    
        /// <summary>
        /// Runs on every request. Anti-forgery is checked first, labels and scripts are set up
        /// next, and data binding happens only on the first request.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks. A failed check shows the message and
                // rethrows, so the rest of the load does not run.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = this.Page.Request.Params["Modo"];
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            


            // Links the employee search script to the client IDs of the code and name boxes. The
            // postback that follows a code change reaches txtCodEmpleado_TextChanged.
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));

            UtilHGBD UtilHGBD = new UtilHGBD(Motor);

            // Relabels the second entry of ddlTipo on every request, so the list needs at least
            // two items or an index exception is thrown.
            ddlTipo.Items[1].Text = UtilHGBD.ObtenerEtiqueta("CLDropdownlistTipo");

            if (!this.Page.IsPostBack)
            {
                 ActoAdministrativoLsSel ds = new ActoAdministrativoLsSel(Motor, false);
                ds.CargarDatos();

                ddlCodActoAdministrativo.DataSource = ds.DataSource;
                ddlCodActoAdministrativo.DataTextField = ds.DataTextField;
                ddlCodActoAdministrativo.DataValueField = ds.DataValueField;
                ddlCodActoAdministrativo.DataBind();
               
                if (sModo == "U")
                {
                    // NumVinculacion and Proceso must both be present and numeric in the request.
                    // A missing one fails on ToString and a bad one fails in decimal.Parse, and
                    // either throws out of Page_Load.
                    CargarDatos(decimal.Parse(this.Page.Request.Params["NumVinculacion"].ToString()), decimal.Parse(this.Page.Request.Params["Proceso"].ToString()));
                    // Edits to a link whose state is not "1" are blocked by disabling the save
                    // button. The form still shows the data.
                    if (VinculacionActiva(decimal.Parse(this.ddlVinculacion.SelectedItem.Value)) == false)
                        this.btnAceptar.Enabled = false;
                }
            }
           

        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms.
            //
            InitializeComponent();
            // InitializeComponent attaches VacacionesTomadasUC_Init before base.OnInit raises the
            // Init event. That is how Motor gets created, so moving this call below base.OnInit
            // would leave Motor null.
            base.OnInit(e);

           }
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            this.txtFechaRetorno.TextChanged += new System.EventHandler(this.txtFechaRetorno_TextChanged);
            this.ddlTipo.SelectedIndexChanged += new System.EventHandler(this.ddlTipo_SelectedIndexChanged);
            this.btnCalcular.Click += new System.EventHandler(this.btnCalcular_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesTomadasUC_Init);

        }
		#endregion

       

        /// <summary>
        /// Returns true only when the link's CodVinculacionEstado reads back as the string "1". Any
        /// other state counts as inactive.
        /// </summary>
        private bool VinculacionActiva(decimal NumVinculacion)
        {
              // The link number is passed through Motor.Sql.Numero before being concatenated into
              // the query text.
              string sSql = " Select CodVinculacionEstado From Vinculacion_TPP"
                                + " Where NumVinculacion=" + Motor.Sql.Numero( NumVinculacion.ToString());
               string sCodVinculacionEstado =  Motor.LeerEscalar(sSql, 2).ToString();

               if (sCodVinculacionEstado == "1")
                   return true;
               else
                   return false;

        }


        /// <summary>
        /// Loads one saved header row into the form for editing. Exactly one row must come back;
        /// any other count only shows a message with that count. Exceptions are shown in
        /// lblMensajes and not rethrown, so Page_Load continues.
        /// </summary>
        public void CargarDatos(decimal NumVinculacion, decimal Proceso)
        {
           

            try
            {
                VacacionesTomadasBD Seleccion = new VacacionesTomadasBD(Motor);
                try
                {
                    Seleccion.Seleccionar(NumVinculacion, Proceso);
                    VacacionesTomadasDs.VacacionesTomadas_TCLDataTable a_Vacaciones = (VacacionesTomadasDs.VacacionesTomadas_TCLDataTable)Seleccion.DataSource;
                    if (a_Vacaciones.Rows.Count == 1)
                    {                      
                        VacacionesTomadasDs.VacacionesTomadas_TCLRow row = (VacacionesTomadasDs.VacacionesTomadas_TCLRow)a_Vacaciones.Rows[0];
                        
                        // Writes the row's link number into the currently selected item's value.
                        // The next line reads that value to look up the employee code.
                        ddlVinculacion.SelectedItem.Value = row.NumVinculacion.ToString();
                        using (ClasesGeneralesBD ClaseGenOrig = new ClasesGeneralesBD(Motor)) txtCodEmpleado.Text = (ClaseGenOrig.ObetenerCodEmpleado(decimal.Parse(ddlVinculacion.SelectedItem.Value))).ToString();
                        // In edit mode the employee and link are fixed, so both the code box and
                        // the search button are locked.
                        txtCodEmpleado.ReadOnly = true;
                        btnCodEmpleado.Enabled = false;

                        txtProceso.Text = row.Proceso.ToString();       
                        // FindByValue returns null when no item matches, and IndexOf(null) gives
                        // -1. That clears the selection instead of throwing.
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(row.Estado.ToString()));
                        txtFechaLiquidacion.Text = row.FechaLiquidacion.ToShortDateString();
                        txtFechaIni.Text = row.FechaIni.ToShortDateString();
                        txtFechaFin.Text = row.FechaFin.ToShortDateString();
                        txtFechaRetorno.Text = row.FechaRetorno.ToShortDateString();
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(row.Tipo.ToString()));
                        // The three act fields are nullable in the row. Each box or list is filled
                        // only when its column has a value, otherwise it keeps its default.
                        if (!row.IsCodActoAdministrativoNull())
                            ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(row.CodActoAdministrativo.ToString()));
                        if (!row.IsActoAdministrativoFechaNull())
                            txtActoAdministrativoFecha.Text = row.ActoAdministrativoFecha.ToShortDateString();
                        if (!row.IsActoAdministrativoNumeroNull())
                            txtActoAdministrativoNumero.Text = row.ActoAdministrativoNumero.ToString();

                        
                    }
                    else
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + a_Vacaciones.Rows.Count.ToString();
                }
                finally
                {
                    // The selector is disposed whether the read succeeds or throws.
                    if (Seleccion != null)
                        Seleccion.Dispose();
                }
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
        }

        private void VacacionesTomadasUC_Init(object sender, System.EventArgs e)
        {

            // A missing session entry casts to null, and that null is what Motor receives.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        
        /// <summary>
        /// Saves the whole form in one pass: validation, header insert or update, one detail per
        /// rest or paid amount of each checked row, novelty rebuild, then redirect. Any exception
        /// after validation is logged and shown, and the redirect is skipped.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
           
                string sMensaje = "";
                decimal dDetOrigen =0;
                object oActoCodAdmin = DBNull.Value; ;
                object oActoFecha = DBNull.Value;
                object oActoAdNumero = DBNull.Value;
                UtilHGBD UtilHGBD = new UtilHGBD(Motor);
                // Passed as the first argument of SumaDiasHabilesVacaciones for paid days here.
                // FraccionarNovedadVacaciones uses iCodCalendario in the same position.
                int iCantRegLiq = 1;

              // When the "CLVacDisfrute" setting is mandatory, the act date, act code and act
              // number all become required below.
              bool ObligatorioActoAdmi =UtilHGBD.EsObligatorio("CLVacDisfrute");
              
                  
                // The checks run in order and stop at the first failure. The per-period check in
                // ValidarDiasVacaciones runs only after every header field has passed.
                if ((ddlVinculacion.SelectedItem.Value == "") || (!Validar.EsNumero(ddlVinculacion.SelectedItem.Value)))
                    sMensaje = "El Número de la Vinculación no es válido";
                else if ((txtFechaLiquidacion.Text == "") || (!Validar.EsFecha(txtFechaLiquidacion.Text)))
                    sMensaje = "La Fecha de Liquidacion no es válida";
                else if ((txtFechaIni.Text == "") || (!Validar.EsFecha(txtFechaIni.Text)))
                    sMensaje = "La Fecha de Inicio no es válida";
                else if ((txtFechaFin.Text == "") || (!Validar.EsFecha(txtFechaFin.Text)))
                    sMensaje = "La Fecha de Finalizacion no es válida";
                else if ((txtFechaRetorno.Text == "") || (!Validar.EsFecha(txtFechaRetorno.Text)))
                    sMensaje = "La Fecha de Retorno no es válida";
                else if (((txtActoAdministrativoFecha.Text != "") || (ObligatorioActoAdmi)) && (!Validar.EsFecha(txtActoAdministrativoFecha.Text)))
                    sMensaje = "La Fecha del Acto Administrativo no es válida";
                else if ((ObligatorioActoAdmi) && (ddlCodActoAdministrativo.SelectedItem.Value == ""))
                    sMensaje = "El acto administrativo no es valido";
                else if ((ObligatorioActoAdmi) && (txtActoAdministrativoNumero.Text == ""))
                    sMensaje = "El numero de acto administrativo no es valido";
                else
                    sMensaje = ValidarDiasVacaciones();

                
                // An empty message means every check passed. Otherwise nothing is written and the
                // message is shown.
                if (sMensaje == "")
                {
                    // Optional act values stay DBNull.Value when their inputs are empty, so the
                    // database receives nulls for them.
                    if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                        oActoCodAdmin = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    if (txtActoAdministrativoFecha.Text != "")
                        oActoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                    if (txtActoAdministrativoNumero.Text != "")
                        oActoAdNumero = txtActoAdministrativoNumero.Text;


                    try
                    {
                        using (VacacionesTomadasBD da = new VacacionesTomadasBD(Motor))
                        {
                            if (sModo == "I")
                            {
                                // In insert mode the process number comes from the next value of
                                // the Proceso sequence for this link. dDetOrigen then ties the
                                // header, its details and the novelties together.
                                dDetOrigen = Motor.SecuenciaCodigo("Vacacionestomadas_TCL", "NumVinculacion", "Proceso", decimal.Parse(ddlVinculacion.SelectedItem.Value.ToString()));

                                da.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        dDetOrigen,
                                        ddlEstado.SelectedItem.Value,
                                        Fecha.ParseFecha(txtFechaLiquidacion.Text),
                                        Fecha.ParseFecha(txtFechaIni.Text),
                                        Fecha.ParseFecha(txtFechaFin.Text),
                                        Fecha.ParseFecha(txtFechaRetorno.Text),
                                        ddlTipo.SelectedItem.Value,
                                        oActoCodAdmin,
                                        oActoFecha,
                                        oActoAdNumero);
                            }
                            else if (sModo == "U")
                                da.Actualizar(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                            (dDetOrigen = decimal.Parse(txtProceso.Text)),
                                            ddlEstado.SelectedItem.Value,
                                            Fecha.ParseFecha(txtFechaLiquidacion.Text),
                                            Fecha.ParseFecha(txtFechaIni.Text),
                                            Fecha.ParseFecha(txtFechaFin.Text),
                                            Fecha.ParseFecha(txtFechaRetorno.Text),
                                            ddlTipo.SelectedItem.Value,
                                            oActoCodAdmin,
                                            oActoFecha,
                                            oActoAdNumero);
                            else
                                throw (new ApplicationException("Modo no valido"));
                                
                            //Insertar detalle de Vacaciones Tomadas                           
                            TextBox ttiempo, tdinero, tiniciodis, tfindis;
                            CheckBox ot;
                            decimal dPeriodo;
                            string sTipo;
                            DateTime finicio, ffin;


                            // Only checked rows produce details. The period number is read from
                            // the row's second cell as plain text.
                            for (int i = 0; i < dgVacaciones.Items.Count; i++)
                            {
                                ot = (CheckBox)dgVacaciones.Items[i].FindControl("chkTomar");

                                if (ot.Checked)
                                {

                                    dPeriodo = decimal.Parse(dgVacaciones.Items[i].Cells[1].Text);

                                    ttiempo = (TextBox)dgVacaciones.Items[i].FindControl("txtTiempo");
                                    tdinero = (TextBox)dgVacaciones.Items[i].FindControl("txtDinero");
                                    tiniciodis = (TextBox)dgVacaciones.Items[i].FindControl("txtIniDis");
                                    tfindis = (TextBox)dgVacaciones.Items[i].FindControl("txtFinDis");

                                    // A detail is skipped when its box holds "0" or no number,
                                    // which ValidarDiasVacaciones also counts as 0 days.
                                    // Rest ("T") and paid ("D") details are written independently
                                    // for the same period.
                                    if (ttiempo.Text != "0" && Validar.EsNumero(ttiempo.Text))
                                    {

                                        // The rest detail uses the dates btnCalcular wrote into
                                        // the row's start and end boxes, with the typed rest count
                                        // as its quantity.
                                        sTipo = "T";
                                        da.InsertarDet(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                                        dDetOrigen,
                                                        dPeriodo,
                                                        sTipo,
                                                        Fecha.ParseFecha(tiniciodis.Text),
                                                        Fecha.ParseFecha(tfindis.Text),
                                                        decimal.Parse(ttiempo.Text));

                                    }

                                    if (tdinero.Text != "0" && Validar.EsNumero(tdinero.Text))
                                    {
                                       
                                        // Paid days begin the day after the rest range ends, or at
                                        // the header start date when no rest end was filled. For
                                        // example, a rest end of 10 March gives a paid start of 11
                                        // March.
                                        if (tfindis.Text == "")
                                            finicio = Fecha.ParseFecha(txtFechaIni.Text);
                                        else
                                            finicio = (Fecha.ParseFecha(tfindis.Text)).AddDays(1);
                                        
                                        // The paid range ends after the typed number of working
                                        // days counted from finicio. int.Parse needs the box to
                                        // hold a whole number.
                                        ffin = UtilHGBD.SumaDiasHabilesVacaciones(iCantRegLiq, finicio, int.Parse(tdinero.Text));

                                        sTipo = "D";
                                        da.InsertarDet(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                                        dDetOrigen,
                                                        dPeriodo,
                                                        sTipo,
                                                        finicio,
                                                        ffin,
                                                        decimal.Parse(tdinero.Text));

                                    }
                                }

                            }

                            // Runs inside the same using block, after the header and all details
                            // have been written, and uses the same process number.
                            FraccionarNovedadVacaciones(dDetOrigen);

                            
                            // Reached only when every write above succeeded. An exception jumps to
                            // the catch and the user stays on the form with the message.
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception, then shows its message. The redirect above does not
                        // happen on this path.
                        UtilHG.EventoCatch(ex);
                        this.lblMensajes.Text = ex.Message;
                    }


                }
                else
                    this.lblMensajes.Text = sMensaje;        
        }

        /// <summary>
        /// Rebuilds the occasional novelties for this vacation process from the grid. The old set
        /// for the link is removed first, then each checked row with days adds marker, fraction,
        /// extra-day, paid and total novelties, and one summary novelty closes the run. Every
        /// insert draws its own sequence number.
        /// </summary>
        private void FraccionarNovedadVacaciones(decimal dDetOrigen)
        {
            int iExistente = 0;
            int iRegLeido = 0;
            int iDiasDisfrutados = 0;
            int iDiasDinero = 0;
            decimal dSecNovOc = 0;
            decimal dCantidad;
            // Every novelty written here uses concept "VN" and process "ND", with only the novelty
            // code varying.
            string sConcepto = "VN";
            string sProceso = "ND";
            object oActoCodAdmin = DBNull.Value;
            object oActoFecha = DBNull.Value;
            object oActoAdNumero = DBNull.Value;
            object oActoNovedad = DBNull.Value;
            object oFechaIni, oFechaFin;
            TextBox t;
            CheckBox ch;
            NovOcasionalBD NovOcasionalBD = new NovOcasionalBD(Motor);
            VacacionesTomadasDetBD VacaTomadaDetBD = new VacacionesTomadasDetBD(Motor);
            try
            {
                // Called with the link and the value 3. Every Insertar below passes that same
                // value in the matching position.
                NovOcasionalBD.BorrarNovedadesOrigen(decimal.Parse(ddlVinculacion.SelectedItem.Value), new decimal(3));

                UtilCLBD UtilCLBD = new UtilCLBD(Motor);
                UtilHGBD UtilHGBD = new UtilHGBD(Motor);

                if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                    oActoCodAdmin = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                if (txtActoAdministrativoFecha.Text != "")
                    oActoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                if (txtActoAdministrativoNumero.Text != "")
                    oActoAdNumero = txtActoAdministrativoNumero.Text;

                // iRegLeido counts every grid row, checked or not. It becomes the quantity of the
                // final VNPD novelty.
                foreach (DataGridItem R in this.dgVacaciones.Items)
                {
                    iRegLeido++;
                    // A TableCell is not a naming container, so FindControl searches the whole
                    // DataGridItem. The cell index used here and below does not limit which
                    // control is found.
                    ch = (CheckBox)R.Cells[5].FindControl("chkTomar");
                    if (ch.Checked == true)
                    {
                        t = (TextBox)R.Cells[10].FindControl("txtTiempo");
                        // A box that is not numeric counts as 0 days.
                        iDiasDisfrutados = Validar.EsNumero(t.Text) ? int.Parse(t.Text) : 0;

                        t = (TextBox)R.Cells[10].FindControl("txtDinero");
                        iDiasDinero = Validar.EsNumero(t.Text) ? int.Parse(t.Text) : 0;

                        if (iDiasDisfrutados > 0 || iDiasDinero >0)
                        {
                            oFechaIni = DBNull.Value;
                            oFechaFin = DBNull.Value;

                            t = (TextBox)R.Cells[10].FindControl("txtIniDis");
                            if (Validar.EsFecha(t.Text))
                                oFechaIni = Fecha.ParseFecha(t.Text);

                            t = (TextBox)R.Cells[11].FindControl("txtFinDis");
                            if (Validar.EsFecha(t.Text))
                                oFechaFin = Fecha.ParseFecha(t.Text);

                            // Reset for each row. It sums the fraction values and the typed paid
                            // days, and that sum is the quantity of the row's VTDP novelty.
                            iExistente = 0;
                            // Insertar novedad por disfrutadas.
                            if ((oFechaIni != DBNull.Value) && (oFechaFin != DBNull.Value))
                            {

                                // When both dates are present, the rest count is recomputed from
                                // them with DiferenciaDias. The typed value is replaced.
                                iDiasDisfrutados = Fecha.DiferenciaDias((DateTime)oFechaIni, (DateTime)oFechaFin);

                                dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                // One VNPT novelty per row, dated at the rest start with quantity
                                // 1, written before the fractions.
                                NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VNPT", sConcepto, (DateTime)oFechaIni, (DateTime)oFechaIni, "R", new decimal(1), new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);
                                
                                if (iDiasDisfrutados > 0)
                                {

                                    iExistente = 0;

                                    // FraccionarPorCantidad splits the rest days starting at
                                    // oFechaIni into rows carrying FechaIni, FechaFin and Valor.
                                    // Each row becomes a VACNS novelty whose quantity is Valor.
                                    DataTable da = UtilCLBD.FraccionarPorCantidad(decimal.Parse(ddlVinculacion.SelectedItem.Value), (DateTime)oFechaIni, iDiasDisfrutados);
                                    if (da.Rows.Count > 0)
                                    {
                                        foreach (UtilCLDs.FraccionFechaRow row in da.Rows)
                                        {
                                            iExistente += (int)row.Valor;
                                            dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                            NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VACNS", sConcepto, row.FechaIni, row.FechaIni, "R", row.Valor, new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);

                                            // When a fraction ends on the 31st, an extra VACEX
                                            // novelty of quantity 1 is dated on that day.
                                            if (row.FechaFin.Day == 31)
                                            {
                                                dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                                NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VACEX", sConcepto, row.FechaFin, row.FechaFin, "R", new decimal(1), new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);
                                            }
                                        }
                                    }

                                }
                            }

                            // Paid days start the day after the rest end, or at the header start
                            // when no rest end was given. oFechaIni is overwritten here, so the
                            // VTDP novelty below is dated at the paid start whenever paid days
                            // exist.
                            if (iDiasDinero > 0)
                            {

                                if (oFechaFin == DBNull.Value)
                                    oFechaIni = Fecha.ParseFecha(txtFechaIni.Text);
                                else
                                    oFechaIni = ((DateTime)oFechaFin).AddDays(1);

                                oFechaFin = UtilHGBD.SumaDiasHabilesVacaciones(iCodCalendario, (DateTime)oFechaIni, iDiasDinero);
                                // The VACDI quantity is the day difference between the paid start
                                // and its working-day end. The typed paid count is not used for
                                // it, and the novelty is dated at the liquidation date.
                                dCantidad = (decimal)Fecha.DiferenciaDias((DateTime)oFechaIni, (DateTime)oFechaFin);

                                dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VACDI", sConcepto, Fecha.ParseFecha(txtFechaLiquidacion.Text), (DateTime)oFechaIni, "R", dCantidad, new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);

                                // The typed paid count, not dCantidad, is what is added to the row
                                // total.
                                iExistente += iDiasDinero;
                            }


                            // iExistente can only be positive if fractions were written, which
                            // needs both dates, or if paid days set oFechaIni. So the DateTime
                            // cast below has a date to work with.
                            if (iExistente > 0)
                            {
                                dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VTDP", sConcepto, (DateTime)oFechaIni, (DateTime)oFechaIni, "R", iExistente, new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);

                            }

                        }
                    }
                }
                

                // Written once per save when the grid has any rows, dated at the header start
                // date.
                if (iRegLeido > 0)
                {
                    dSecNovOc = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", decimal.Parse(ddlVinculacion.SelectedItem.Value));
                    NovOcasionalBD.Insertar(decimal.Parse(ddlVinculacion.SelectedItem.Value), "VNPD", sConcepto, Fecha.ParseFecha(txtFechaIni.Text), Fecha.ParseFecha(txtFechaIni.Text), "R", iRegLeido, new decimal(3), dDetOrigen, oActoCodAdmin, oActoFecha, oActoAdNumero, oActoNovedad, sProceso, dSecNovOc, DBNull.Value, "N", null, null);
                }

              
            }
             finally
             {
                 // Released in finally, so this runs even when an insert throws.
                 if (VacaTomadaDetBD != null) VacaTomadaDetBD.Dispose();
             }
        }

        /// <summary>
        /// A different type changes which periods are available, so the grid is reloaded.
        /// </summary>
        private void ddlTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.CargarVacacionesDisponibles();
        }

       
       /// <summary>
       /// Refills the grid with the periods available for the selected link and type and pre-sets
       /// the rest and paid boxes. In update mode it then overlays the saved details. The selector
       /// is disposed in finally.
       /// </summary>
       private void CargarVacacionesDisponibles()
        {

           
            VacacionesTomadasBD VacaTomadaBD = new VacacionesTomadasBD(Motor);
            try
            {

                // The grid is emptied first, so no stale rows remain when the link or employee
                // code is empty.
                this.dgVacaciones.DataSource = "";
                this.dgVacaciones.DataBind();

                if (ddlVinculacion.SelectedItem.Value != "" && txtCodEmpleado.Text != "")
                {
                    VacaTomadaBD.CargarVacacionesDisponibles(decimal.Parse(ddlVinculacion.SelectedItem.Value), ddlTipo.SelectedItem.Value);
                    dgVacaciones.DataSource = VacaTomadaBD.DataSourceFiltroVacaciones;
                    dgVacaciones.DataBind();

                    TextBox t;
                    int i;
                    // In insert mode the rest box starts at the period's available days from cell
                    // 2. In update mode it starts at "0" and is filled from saved details. The
                    // paid box starts at "0" in both modes.
                    foreach (DataGridItem R in dgVacaciones.Items)
                    {
                        t = (TextBox)R.Cells[6].FindControl("txtTiempo");
                        if (this.sModo == "I")
                        {
                            i = int.Parse(R.Cells[2].Text);
                            t.Text = i.ToString();
                        }
                        else
                            t.Text = "0";

                        t = (TextBox)R.Cells[7].FindControl("txtDinero");
                        t.Text = "0";
                    }

                    // The link and process again come from the request parameters, so both must be
                    // present and numeric here too.
                    if (sModo == "U")
                        this.CargarVacacionesTomadas(decimal.Parse(this.Page.Request.Params["NumVinculacion"]), decimal.Parse(this.Page.Request.Params["Proceso"]));

                }

            }
            finally
            {
                if (VacaTomadaBD != null) VacaTomadaBD.Dispose();
            }       
        
        }

       /// <summary>
       /// Applies each saved detail of this link and process to the grid through ActualizaGrid.
       /// When no details come back, only a message with the count is shown and the grid keeps its
       /// defaults.
       /// </summary>
       private void CargarVacacionesTomadas(decimal dNumVinculacion, decimal dProceso)
        {
          

            VacacionesTomadasDetBD Busqueda = new VacacionesTomadasDetBD(Motor);
            try
            {
                Busqueda.CargarFiltro(dNumVinculacion, dProceso);
                VacacionesTomadasDetFltDs.FiltroDataTable B = (VacacionesTomadasDetFltDs.FiltroDataTable)Busqueda.DataSourceFiltro;

                if (B.Rows.Count != 0)
                {
                    foreach (DataRow R in B.Rows)
                    {
                        ActualizaGrid(R);
                    }                   
                }
                else
                   this.lblMensajes.Text = "No se puede editar. Registros leidos=" + B.Rows.Count.ToString();
            }
            finally
            {
                if (Busqueda != null) Busqueda.Dispose();
            }
        }

        /// <summary>
        /// Reads columns 0, 2, 3 and 6 of the detail row as link, period, type and quantity. It
        /// then finds the grid row with the same link (cell 0) and period (cell 1).
        /// </summary>
        private void ActualizaGrid(DataRow Registro)
        {
            string sTipo;

            decimal dNumVinculacion = decimal.Parse(Registro.ItemArray[0].ToString());
            decimal dPeriodo  = decimal.Parse(Registro.ItemArray[2].ToString());
            sTipo = (string)Registro.ItemArray[3];
            decimal dCantidad = decimal.Parse(Registro.ItemArray[6].ToString());

            TextBox t;
            CheckBox ch;

            foreach (DataGridItem R in dgVacaciones.Items)
            {
                if (dNumVinculacion == decimal.Parse(R.Cells[0].Text) && dPeriodo == decimal.Parse(R.Cells[1].Text))
                {
                    // "T" fills the rest box and "D" the paid box. A period with both details is
                    // matched once per detail, so both boxes end up filled and the row checked.
                    if (sTipo == "T")
                    {
                        t = (TextBox)R.Cells[6].FindControl("txtTiempo");
                        t.Text = dCantidad.ToString();
                    }
                    else if (sTipo == "D")
                    {
                        t = (TextBox)R.Cells[7].FindControl("txtDinero");
                        t.Text = dCantidad.ToString();
                    }


                    ch = (CheckBox)R.Cells[5].FindControl("chkTomar");
                    ch.Checked = true;

                    // Stops at the first matching row, so later rows with the same link and period
                    // are left untouched.
                    break;
                }
            }
        }

        /// <summary>
        /// Chains rest date ranges through the checked rows in grid order, starting at the header
        /// start date, and writes the overall end and return dates. Rows that are unchecked or hold
        /// zero get their date boxes cleared.
        /// </summary>
        private void btnCalcular_Click(object sender, System.EventArgs e)
        {
            int iDias;
            bool bAlgunDato = false;
            UtilHGBD UtilHGBD = new UtilHGBD(Motor);
            DateTime dFechaIni, dFechaFin;
            TextBox t;
            CheckBox ch;

            string msgError = "";
            
            UtilCLPrc UtilCLPrc = new UtilCLPrc(Motor);
            try
            {
                iCodCalendario = 1;
                
                //Validaciones basicas Control!
                if (!(Validar.EsFecha(txtFechaIni.Text)))
                    msgError = "La Fecha de Inicio no es válida";
                else
                {
                    //Validar que los datos esten bien
                    msgError = ValidarDiasVacaciones();
                    dFechaIni = Fecha.ParseFecha(txtFechaIni.Text);
                    // dFechaFin starts at the start date, so it has a value even when no row
                    // contributes days.
                    dFechaFin = dFechaIni;


                    //recorro cada fila para calcular FechaIni y FechaFin de tomado
                    foreach (DataGridItem R in this.dgVacaciones.Items)
                    {
                        ch = (CheckBox)R.Cells[5].FindControl("chkTomar");

                        if (ch.Checked == true)
                        {
                            t = (TextBox)R.Cells[10].FindControl("txtTiempo"); //pongo en t el dato de tomado
                            if (Validar.EsNumero(t.Text))
                            {
                                if (decimal.Parse(t.Text) > decimal.Zero)
                                {
                                    iDias = int.Parse(t.Text);

                                    // A range that would start on the 31st is moved to the next
                                    // day.
                                    if (dFechaIni.Day == 31)
                                        dFechaIni = dFechaIni.AddDays(1);

                                    // Cell 3 equal to "C" counts calendar days: the end is the
                                    // start plus days minus one, and an end on the 31st is pushed
                                    // one day. For example, 25 January plus 7 days gives 31
                                    // January, which moves to 1 February. Any other value counts
                                    // working days with SumaDiasHabilesVacaciones.
                                    if (R.Cells[3].Text == "C")
                                    {
                                        dFechaFin = dFechaIni.AddDays(iDias - 1);
                                        if (dFechaFin.Day == 31)
                                            dFechaFin = dFechaFin.AddDays(1);
                                    }
                                    else
                                    {
                                        dFechaFin = UtilHGBD.SumaDiasHabilesVacaciones(iCodCalendario, dFechaIni, iDias);
                                    }

                                    bAlgunDato = true;

                                    t = (TextBox)R.Cells[10].FindControl("txtIniDis");
                                    t.Text = dFechaIni.ToShortDateString();

                                    t = (TextBox)R.Cells[11].FindControl("txtFinDis");
                                    t.Text = dFechaFin.ToShortDateString();

                                    // The next checked row begins the day after this end. Rows of
                                    // 5 and 3 calendar days starting 1 March get 1 to 5 March and
                                    // 6 to 8 March.
                                    dFechaIni = dFechaFin.AddDays(1);
                                }
                                else//const tiempo en 0 no se calcula
                                {
                                    // A checked row with zero rest days gets no range, and its
                                    // start and end boxes are cleared.
                                    t = (TextBox)R.Cells[10].FindControl("txtIniDis");
                                    t.Text = "";

                                    t = (TextBox)R.Cells[11].FindControl("txtFinDis");
                                    t.Text = "";
                                }
                            }
                        }

                        else//si no esta chequeado limpio txt IniDis y FinDis
                        {
                            t = (TextBox)R.Cells[10].FindControl("txtIniDis");
                            t.Text = "";

                            t = (TextBox)R.Cells[11].FindControl("txtFinDis");
                            t.Text = "";
                        }
                    }


                    //Calcular Fecha de Terminación de Vacaciones y la Fecha de retorno.
                    if (bAlgunDato == true)
                    {
                        // The header end is the end of the last computed range. The return date is
                        // the next working day after it on calendar iCodCalendario.
                        this.txtFechaFin.Text = dFechaFin.ToShortDateString();
                        this.txtFechaRetorno.Text = UtilHGBD.FechaHabilSiguiente(this.iCodCalendario, dFechaFin).ToShortDateString();
                    }
                    else
                    {
                        // With no row contributing days, both header dates are cleared.
                        this.txtFechaFin.Text = "";
                        this.txtFechaRetorno.Text = "";
                    }

                }
                // Always assigned, so an empty message also clears any earlier text.
                this.lblMensajes.Text = msgError;
            }
            finally
            {
                if (UtilCLPrc != null) UtilCLPrc.Dispose();
            }        
        }

        // retorna la cadena vacia si es correcto el periodo o los datos no son inconsistentes y mensaje si es incorrecto
        private string ValidarDiasVacaciones()
        {
            TextBox t;
            CheckBox ch;
            string msgError ="";
            int iDias, iDiasCons, iDiasComp;
            int NumOpciones = 0;

            // For an empty grid the loop below does nothing, and the "ningun periodo" check is
            // skipped because it needs at least one row.
            if (this.dgVacaciones.Items.Count == 0)
                msgError = "No existen registros de Vacaciones...!";

            foreach (DataGridItem R in this.dgVacaciones.Items)
            {
                 iDias=0;
                 iDiasCons=0;
                 iDiasComp=0;

                 //pongo en iDias el valor de la columna de dias disponibles en cada periodo
                 iDias = int.Parse(R.Cells[2].Text);

                 // pongo en iDiasCons el valor de la caja Disfrute
                 t = (TextBox)R.Cells[10].FindControl("txtTiempo");
                 if (Validar.EsNumero(t.Text))
                     iDiasCons = int.Parse(t.Text);

                 // A negative rest value resets the box to "0".
                 if(iDiasCons <0)
                    t.Text = "0";
                 
                //pongo en iDiasComp el valor de la caja Compensado
                t = (TextBox)R.Cells[10].FindControl("txtDinero");
                if (Validar.EsNumero(t.Text))
                    iDiasComp = int.Parse(t.Text);

                if (iDiasComp < 0)
                    t.Text = "0";


                //recupero el check para preguntar si fue chequeado
                ch = (CheckBox)R.Cells[5].FindControl("chkTomar"); 
                
                //comparo los valores que no se exceda de la cantidad de dias que adquiero por cada periodo
                 if (iDiasCons + iDiasComp > iDias)
                 {
                     // Every row is checked, ticked or not. When rest plus paid exceeds the
                     // available days, the row is unticked and the period is named in the message.
                     // For example, 15 available days with 10 rest and 6 paid gives 16, which
                     // fails.
                     ch.Checked = false;
                     msgError = msgError + " * Datos invalidos para el periodo No. " + R.Cells[1].Text;
                 }
                 else//comparar que por lo menos uno de los 2 datos se haya tomado y se haya chequeado
                    if (iDiasCons + iDiasComp > 0 && ch.Checked == true)  
                          NumOpciones++;
            }


            //si no se tomo ni dias ni dinero por cualquiera de los periodos devuelvo mensaje
            if (this.dgVacaciones.Items.Count > 0 && NumOpciones == 0)
                msgError = msgError + " * No se esta tomando ningun periodo de Vacaciones..!";


            // Messages are appended with " * ", so several failures can show together. An empty
            // string means the grid passed.
            return msgError;

        }

        private void txtFechaRetorno_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void txtFechaFin_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Reloads the employee's links whenever the code changes, then either blocks saving or
        /// loads the available periods. ApplicationException shows only its message; any other
        /// exception shows its full text.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sCadenaValidacionEmpleado = "";
            string sMensajeVal = "";
            lblMensajes.Text = "";
            // The link list is cleared first, so a failed lookup leaves it empty and the count
            // check below raises "No existe vinculacion".
            ddlVinculacion.Items.Clear();
            string sResultado = "";

            try
            {
               
                using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                   
                    if ((txtCodEmpleado.Text != "") && (Validar.EsNumero(txtCodEmpleado.Text)))
                    {
                        // A non-empty result from ValidaEmpleado is taken to mean the employee
                        // exists. An empty one raises "El Empleado no existe".
                        sMensajeVal = ClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        if (sMensajeVal != "")
                        {

                            VinculacionesLsSel2 ds2 = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            ds2.CargarDatos();
                            ddlVinculacion.DataSource = ds2.DataSource;
                            ddlVinculacion.DataTextField = ds2.DataTextField;
                            ddlVinculacion.DataValueField = ds2.DataValueField;
                            ddlVinculacion.DataBind();
                        }
                        else
                            throw (new ApplicationException("El Empleado no existe"));
                    }
                    else
                    {
                        throw (new ApplicationException("El Código del Empleado no es válido"));
                    }
                }


                if (ddlVinculacion.Items.Count == 0)
                {
                    throw (new ApplicationException("No existe vinculacion para este empleado"));
                }
                else
                    using (VacacionesTomadasBD mVacacionesTomadasBD = new VacacionesTomadasBD(Motor))
                    {
                        // Only the first, selected link is checked. If it is inactive, saving is
                        // disabled without a message and the grid is not loaded.
                        if (!(this.VinculacionActiva(decimal.Parse(ddlVinculacion.SelectedItem.Value))))
                            this.btnAceptar.Enabled = false;
                        else
                        {  
                            // A process already in state "R" disables saving and ends the handler
                            // with the message, before the grid is loaded.
                            if (mVacacionesTomadasBD.ExisteProcesoVacacionesEstado(decimal.Parse(ddlVinculacion.SelectedItem.Value), "R")) // Si hay proceso en estado Ejecución no Guardar!!
                            {
                                //Desabilito el boton aceptar
                                this.btnAceptar.Enabled = false;
                                throw (new ApplicationException("Existe un proceso de Vacaciones en ejecucion, " +
                                                                " si desea ingresar un nuevo proceso, por favor eliminelo primero."));                         
                            }

                            this.CargarVacacionesDisponibles();
                            
                        }
                    }            
                
                
            }
            catch (ApplicationException error)
            {
                // The exception is logged before its text reaches lblMensajes.
                UtilHG.EventoCatch(error);
                lblMensajes.Text = error.Message;
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                lblMensajes.Text = error.ToString();
            }
        }

        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true, true);

        }

    }
}
