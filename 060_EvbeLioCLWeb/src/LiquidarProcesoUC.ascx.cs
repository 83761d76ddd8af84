using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using System.Threading;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web.Helpers;
using EvbeLio.CL.Modelo;
using Xml = EVROLIN.HG.Comun.Xml; // not System.Web.UI.WebControls.Xml

namespace EvbeLio.CL.Web
{
    public class LiquidarProcesoUC : EVROLIN.HG.Web.IUserControl
    {
        #region Declaraciones
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Button btnLiquidar;
        protected System.Web.UI.WebControls.DropDownList ddlProcesoLiquidacion;
        protected System.Web.UI.WebControls.DropDownList ddlProcesoLiquidacionDet;
        protected System.Web.UI.WebControls.Button btnMensajes;
        protected System.Web.UI.WebControls.DataGrid dtgMensajes;
        protected System.Web.UI.WebControls.Panel pnlRetroactivo;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.Button btnIncluir;
        protected System.Web.UI.WebControls.Button btnExcluir;

        ProcesoLiquidacionDetLsSel lsProcesoLiquidacionDet;
        Motor Motor;
        decimal dCodProceso;
        int iCodProceso;
        LiquidacionBD bdLiq;
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // Only postbacks carry a token to check; the first GET just renders the form.
                AntiForgery.Validate();
            }

            lblMensaje.Text = string.Empty;

            // Rebuilt on every request because the handlers that run after Load all read bdLiq.
            bdLiq = new LiquidacionBD(Motor);

            ProcesoLiquidacionLsSel ls1 = new ProcesoLiquidacionLsSel(Motor, false, "P", false, false);
            ProcesoLiquidacionLsSel ls2 = new ProcesoLiquidacionLsSel(Motor, false, "E", false, false);
            ProcesoLiquidacionDetLsSel lsPLD = new ProcesoLiquidacionDetLsSel(Motor, false);

            if (!this.Page.IsPostBack)
            {
                ls1 = new ProcesoLiquidacionLsSel(Motor, false, "P", false, false);
                ls2 = new ProcesoLiquidacionLsSel(Motor, false, "E", false, false);

                ls1.CargarDatos();
                ls2.CargarDatos();

                // Processes of type P and E are shown together in one list.
                ls1.DataSource.Merge(ls2.DataSource);

                ddlProcesoLiquidacion.DataSource = ls1.DataSource;
				ddlProcesoLiquidacion.DataTextField = ls1.DataTextField;
				ddlProcesoLiquidacion.DataValueField = ls1.DataValueField;
				ddlProcesoLiquidacion.DataBind();

				// Loads the steps of the first payroll so the second list matches the default
				// selection. With no payrolls both lists stay empty, and the handlers reject empty
				// selections.
				if (ddlProcesoLiquidacion.Items.Count > 0)
                    CargarProcesoLiquidacionDet(ddlProcesoLiquidacion.Items[0].Value);
            }
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            // Handlers must be attached before base.OnInit raises Init, otherwise
            // LiquidarProcesoUC_Init would not run and Motor would be null in Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnMensajes.Click += new System.EventHandler(this.btnMensajes_Click);
            this.btnLiquidar.Click += new System.EventHandler(this.btnLiquidar_Click);
            this.dtgMensajes.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dtgMensajes_PageIndexChanged);
            this.dtgMensajes.SelectedIndexChanged += new System.EventHandler(this.dtgMensajes_SelectedIndexChanged);
            this.ddlProcesoLiquidacion.SelectedIndexChanged += new System.EventHandler(this.ddlProcesoLiquidacion_SelectedIndexChanged);
            this.ddlProcesoLiquidacionDet.SelectedIndexChanged += new System.EventHandler(this.ddlProcesoLiquidacionDet_SelectedIndexChanged);
            this.btnIncluir.Click += new System.EventHandler(this.btnPagar_Click);
            this.btnExcluir.Click += new System.EventHandler(this.btnExcluir_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.LiquidarProcesoUC_Init);
        }
        #endregion

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
            NoImplementaNavegacion();
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotImplementedException();
        }
        
        private void btnLiquidar_Click(object sender, EventArgs e)
        {
            string Lista;
            long iCodProcesoEstado;
            int iniciarEn;
            bool erroneos;
            string codNomina;
            bool usarUtilProcesosCortosColas;
            try
            {
                lblMensaje.Text = "";
                Motor.Seguridad.Permiso("Liquidar", "E");

                LiquidarSeleccionUC lqs = (LiquidarSeleccionUC)this.FindControl("ucLiquidarSeleccion");
                // The list is read first, then "select all" is unticked, so the run uses what was
                // chosen before the reset.
                Lista = lqs.Lista; lqs.SeleccionarTodos().Checked = false;

                if (Lista == "")
                {
                    lblMensaje.Text = "Debe seleccionar elementos a liquidar";
                    return;
                }

                if (!Validar.EsNumero(lqs.IniciarEn))
                {
                    lblMensaje.Text = "Iniciar en no es valido";
                    return;
                }
                else
                    iniciarEn = int.Parse(lqs.IniciarEn);
                erroneos = lqs.Erroneos;

                // Both checks are needed: "0" passes the numeric check but is still rejected here.
                if (iniciarEn < 1)
                {
                    lblMensaje.Text = "Iniciar en no es valido";
                    return;
                }

                if (ddlProcesoLiquidacion.SelectedValue == "" || ddlProcesoLiquidacionDet.SelectedValue == "")
                {
                    lblMensaje.Text = "Debe seleccionar un proceso";
                    return;
                }

                codNomina = this.ddlProcesoLiquidacion.SelectedValue;

                // Commas become spaces. For example, payroll N01 with list "1,2,3" gives
                // "Liquidacion=N01 Empleado=1 2 3".
                string descripcion = string.Format("Liquidacion={0} {1}={2}", codNomina, lqs.Opcion, Lista.Replace(",", " "));

                usarUtilProcesosCortosColas = false;
                // Employee runs and payroll runs read separate settings; only "S" enables the
                // in-process thread.
                if (lqs.Opcion == "Empleado")
                    usarUtilProcesosCortosColas = (Motor.LeerConfiguracion(ConfigN.CL_LiquidarEmpleados_usar_UtilProcesosCortosColas, "N") == "S");
                else
                    usarUtilProcesosCortosColas = (Motor.LeerConfiguracion(ConfigN.CL_LiquidarNominas_usar_UtilProcesosCortosColas, "N") == "S");

                // When the pension scheme applies and a range or group size was given, this call
                // has already queued the work, so neither the background thread nor the single
                // queued order below runs.
                bool esPensionado = EjecutarEnGruposPensionados(lqs.Opcion, Lista, codNomina, int.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                    iniciarEn, erroneos, lqs.DividirEnGrupos, lqs.Desde, lqs.Hasta);
                if (!esPensionado)
                {
                    if (usarUtilProcesosCortosColas)
                    {
                        LiquidadorPrc liq = new LiquidadorPrc(Motor);
                        iCodProcesoEstado = liq.IniciarLiquidarProceso(lqs.Opcion, Lista, codNomina, int.Parse(ddlProcesoLiquidacionDet.SelectedValue), iniciarEn, erroneos);
                        // Liquidar runs on its own thread after the request returns. Exceptions
                        // thrown there surface on that thread, not in the catch blocks of this
                        // method.
                        Thread hilo = new Thread(liq.Liquidar);
                        hilo.Start();
                    }
                    else
                    {
                        // The queued path does no calculation in the request. It only records the
                        // serialized parameters as an LQ process-state row.
                        ParamEvaluador paramEvaluador = new ParamEvaluador(lqs.Opcion, Lista, codNomina,
                            int.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                            iniciarEn, erroneos);
                        string parametros = Xml.Serializar(paramEvaluador);
                        using (ProcesoEstadoBD bd = new ProcesoEstadoBD(Motor))
                        {
                            bd.Insertar(descripcion, ProcesoTipoCOD.LQ, parametros);
                        }
                    }
                }

                lqs.Seleccionar(false);

                Session["Mensaje"] = new Mensaje("Liquidacion", accion : "E");
                MostrarMensajes(((Mensaje)Session["Mensaje"]).InfoMensaje, EVROLIN.HG.Comun.ExcepcionTipo.INFORMACION);
            }
            catch (ApplicationException ex) { UtilHG.EventoCatch(ex); lblMensaje.Text = ex.Message; }
            catch (Exception ex) { UtilHG.EventoCatch(ex); lblMensaje.Text = ex.Message; }
        }

        private void LiquidarProcesoUC_Init(object sender, EventArgs e)
        {
            // Init precedes Load, so Motor exists before bdLiq is built from it. Control fields
            // are not kept between requests, so this runs on every postback.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        private void CargarProcesoLiquidacionDet(string strCodProcesoLiquidacion)
        {
            // Binding happens inside the using block, before the list object is disposed.
            using (lsProcesoLiquidacionDet = new ProcesoLiquidacionDetLsSel(Motor, false))
            {
                lsProcesoLiquidacionDet.CodNomina = strCodProcesoLiquidacion;
                lsProcesoLiquidacionDet.CargarDatos();

                ddlProcesoLiquidacionDet.DataSource = lsProcesoLiquidacionDet.DataSource;
                ddlProcesoLiquidacionDet.DataTextField = lsProcesoLiquidacionDet.DataTextField;
                ddlProcesoLiquidacionDet.DataValueField = lsProcesoLiquidacionDet.DataValueField;
                ddlProcesoLiquidacionDet.DataBind();
            }

            // Re-evaluated after rebinding so the panel follows the step that is now selected.
            MostrarPanelIncluir();
        }

        private void ddlProcesoLiquidacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarProcesoLiquidacionDet(ddlProcesoLiquidacion.SelectedValue);
            }
            catch (ApplicationException ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
            catch (Exception ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
        }

        private void btnMensajes_Click(object sender, EventArgs e)
        {
            try
            {
                Motor.Seguridad.Permiso("Liquidar", "E");
                dtgMensajes.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            catch (ApplicationException ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
            catch (Exception ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
        }

        public void CargarDataGrid()
        {
            string Lista;
            enumProcesoL codProcesoDet;

            LiquidarSeleccionUC lqs = (LiquidarSeleccionUC)this.FindControl("ucLiquidarSeleccion");
            Lista = lqs.Lista;

            // Messages also need a selection list, since they are filtered by the chosen employees
            // or payrolls.
            if (ddlProcesoLiquidacion.SelectedValue == "" || ddlProcesoLiquidacionDet.SelectedValue == "" || Lista == "")
            {
                lblMensaje.Text = "Debe seleccionar un proceso y grupo";
                return;
            }

            codProcesoDet = bdLiq.ProcesoDet(ddlProcesoLiquidacion.SelectedValue, int.Parse(ddlProcesoLiquidacionDet.SelectedValue));

            bdLiq.CargarMensaje(codProcesoDet, lqs.Opcion, Lista, ddlProcesoLiquidacion.SelectedValue);

            dtgMensajes.DataSource = bdLiq.TablaLiquidacionMensaje;
            dtgMensajes.DataBind();
        }

        private void dtgMensajes_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // The new page index is set before rebinding; the grid is reloaded from the database
            // on each page change.
            dtgMensajes.CurrentPageIndex = e.NewPageIndex;
            CargarDataGrid();
        }

        private void dtgMensajes_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void ddlProcesoLiquidacionDet_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                MostrarPanelIncluir();
            }
            catch (ApplicationException ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
            catch (Exception ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
        }

        private void MostrarPanelIncluir()
        {
            if (ddlProcesoLiquidacionDet.SelectedValue == "")
                dCodProceso = 0;
            else
                dCodProceso = bdLiq.ObtenerCodProceso(ddlProcesoLiquidacion.SelectedValue, decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue));

            // dCodProceso must hold a whole number, because its text form is parsed as int. An
            // empty step gives 0, which shows no panel.
            iCodProceso = int.Parse(dCodProceso.ToString());

            // These codes must stay in step with the ones routed in btnPagar_Click and
            // btnExcluir_Click. There, 24 goes to the multi-period scheduler and the others to
            // ProgramarRetroactivo.
            if (iCodProceso == 13 || iCodProceso == 21 || iCodProceso == 20 || iCodProceso == 24)
            {
                pnlRetroactivo.Visible = true;
            }
        }
        private void btnPagar_Click(object sender, EventArgs e)
        {
            try
            {
                // Throws ApplicationException on bad dates, which the catch below shows in the
                // label. Because of this, the later DateTime.Parse calls only see valid dates.
                ValidaFormularioIncluir();

                if (ddlProcesoLiquidacionDet.SelectedValue == "")
                    dCodProceso = 0;
                else
                    dCodProceso = bdLiq.ObtenerCodProceso(ddlProcesoLiquidacion.SelectedValue, decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue));

                iCodProceso = int.Parse(dCodProceso.ToString());
                // The last argument is true here and false in btnExcluir_Click; it selects include
                // versus exclude.
                if (iCodProceso == 24)
                {
                    using (EvaluadorProPrc bdEvaluadorMultiPeriodo = new EvaluadorProPrc(Motor))
                    {
                        lblMensaje.Text =
                            bdEvaluadorMultiPeriodo.ProgramarMultiPeriodo(ddlProcesoLiquidacion.SelectedValue,
                                    decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                                    DateTime.Parse(txtFechaIni.Text), 
                                    DateTime.Parse(txtFechaFin.Text),
                                    true);
                    }
                }
                else if (iCodProceso == 13 || iCodProceso == 21 || iCodProceso == 20)
                    ProgramarRetroactivo(true);
            }
            catch (ApplicationException ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
            catch (Exception ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
        }

        private void btnExcluir_Click(object sender, EventArgs e)
        {
            try
            {
                ValidaFormularioIncluir();

                if (ddlProcesoLiquidacionDet.SelectedValue == "")
                    dCodProceso = 0;
                else
                    dCodProceso = bdLiq.ObtenerCodProceso(ddlProcesoLiquidacion.SelectedValue, decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue));

                iCodProceso = int.Parse(dCodProceso.ToString());
                if (iCodProceso == 24)
                {
                    using (EvaluadorProPrc bdEvaluadorMultiPeriodo = new EvaluadorProPrc(Motor))
                    {
                        lblMensaje.Text =
                            bdEvaluadorMultiPeriodo.ProgramarMultiPeriodo(ddlProcesoLiquidacion.SelectedValue,
                                    decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                                    DateTime.Parse(txtFechaIni.Text), 
                                    DateTime.Parse(txtFechaFin.Text),
                                    false);
                    }
                }
                else if (iCodProceso == 13 || iCodProceso == 21 || iCodProceso == 20)
                    ProgramarRetroactivo(false);
            }
            catch (ApplicationException ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
            catch (Exception ex) { lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarProcesoUC"); }
        }

        private void ValidaFormularioIncluir()
        {
            if (!Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial NO es valida");

            if (!Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final NO es valida");

            DateTime dFechaIni = DateTime.Parse(txtFechaIni.Text);
            DateTime dFechaFin = DateTime.Parse(txtFechaFin.Text);

            // The end date must be strictly later than the start, so a single-day range is
            // rejected.
            if (dFechaFin <= dFechaIni)
                throw new ApplicationException("La fecha final debe ser mayor que la fecha inicial");
        }

        private void ProgramarRetroactivo(bool Incluir)
        {
            int i = 0;
            i = bdLiq.ProgramarRetroactivo(ddlProcesoLiquidacion.SelectedValue, decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                Fecha.ParseFecha(txtFechaIni.Text), Fecha.ParseFecha(txtFechaFin.Text), Incluir);

            lblMensaje.Text = i.ToString() + " registros " + (Incluir ? "Incluido(s)" : "Excluido(s)");
            // Written only after the update returns, so an exception in ProgramarRetroactivo
            // leaves no audit entry.
            Motor.Auditoria.Pista("CL", "NovRetroactivo", "U",
                string.Format("ProgramarRetroactivo({0},{1},{2},{3},{4}",
                ddlProcesoLiquidacion.SelectedValue, decimal.Parse(ddlProcesoLiquidacionDet.SelectedValue),
                Fecha.ParseFecha(txtFechaIni.Text), Fecha.ParseFecha(txtFechaFin.Text), Incluir));

        }



        /// <summary>
        /// Verifica si el esquema de cálculo de pensiones indica EJECUTAR LIQ POR GRUPOS DE PENSIONADOS. Si es así envía las órdenes tanto para el evaluador de empleados como para el evaluador de nóminas.
        /// </summary>
        private bool EjecutarEnGruposPensionados(string opcion, string lista, string codNomina, int codProcesoLiquidacionDet, int iniciarEn, 
            bool erroneos, string dividirEnGrupos, string codEmpleadoDesde, string codEmpleadoHasta)
        {
            bool esPensionado = PensionLiquidacionPrc.EsEsquemaPensionado(Motor);
            // Outside the pension scheme the caller always takes the normal path.
            if (!esPensionado) return false;

            // Without a numeric group size or a fully numeric range, the pension path declines and
            // the caller falls back to the normal path.
            if(!Validar.EsNumero(dividirEnGrupos) && (!(Validar.EsNumero(codEmpleadoDesde) && Validar.EsNumero(codEmpleadoHasta))))
                return false;

            // An explicit employee range wins over group splitting. For example, Desde "100" and
            // Hasta "200" queue one order for 100–200 even if a group size was also typed.
            if (Validar.EsNumero(codEmpleadoDesde) && Validar.EsNumero(codEmpleadoHasta))
                EncolarUltimaLiquidacionRango(Convert.ToDecimal(codEmpleadoDesde), Convert.ToDecimal(codEmpleadoHasta));
            else
            {
                List<LiquidacionRango_M> rangos = new List<LiquidacionRango_M>();
                using (LiquidadorPrc liq = new LiquidadorPrc(Motor))
                {
                    rangos = liq.ObtenerRangosParaDividirLiquidacion(Convert.ToDecimal(dividirEnGrupos), opcion, lista);
                    // An empty set of ranges is treated as an error rather than a fallback, so
                    // nothing is queued for a split that produced no groups.
                    if (rangos.Count == 0)
                        throw new ApplicationException("No fue posible cargar los rangos para dividir los procesos de liquidación");
                }
                foreach (LiquidacionRango_M rango in rangos)
                {
                    EncolarUltimaLiquidacionRango(rango.CODEMPLEADOINI, rango.CODEMPLEADOFIN);
                }
            }
            return true;

            // This local function reads the outer parameters, so every range gets its own
            // process-state row with the same list and options, differing only in the employee
            // bounds and description.
            void EncolarUltimaLiquidacionRango(decimal codEmpleadoIni, decimal codEmpleadoFin)
            {
                ParamEvaluador paramEvaluador = new ParamEvaluador(opcion, lista, codNomina, codProcesoLiquidacionDet, iniciarEn, erroneos,
                    codEmpleadoIni, codEmpleadoFin);
                string parametros = Xml.Serializar(paramEvaluador);

                using (ProcesoEstadoBD bd = new ProcesoEstadoBD(Motor))
                {
                    string descripcion = string.Format("Liquidacion={0} {1}={2}. Rango Pensionados: {3}-{4}", codNomina, opcion, lista.Replace(",", " "),
                        codEmpleadoIni, codEmpleadoFin);
                    bd.Insertar(descripcion, ProcesoTipoCOD.LQ, parametros);
                }
            }
        }
    }
}
