using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
//using EVROLIN.HG.Comun.Extension; // held by no part, and nothing of it is used here
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using System.Collections.Generic;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EsquemaGrupoLsSel = EvbeLio.CL.BD.EsquemaGrupoLsSel; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    public partial class FiaFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        Motor Motor;
        FiaPrc prcFia;
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            btnPeriodoSecFormulario.Attributes.Add("onclick", BuscarJs.BuscarFormularioConPostBackIl("", txtPeriodoSecFormulario.ClientID, txtPeriodoFormulario.ClientID));

            if (!Page.IsPostBack)
            {
                ddlPeriodo.Items.Clear();

                // Lists the current year and the nine before it, newest first. In 2025 that is
                // 2025 down to 2016.
                for (int i = 0; i < 10; i++)
                {
                    ListItem item = new ListItem((DateTime.Now.Year - i).ToString());
                    ddlPeriodo.Items.Add(item);
                }
                // Motor already exists here because FiaUC_Init runs before Load.
                EsquemaGrupoLsSel loEsquemaGrupo = new EsquemaGrupoLsSel(Motor, false);
                loEsquemaGrupo.CargarDatos();
                ddlCodEsquemaGrupo.DataSource = loEsquemaGrupo.DataSource;
                ddlCodEsquemaGrupo.DataTextField = loEsquemaGrupo.DataTextField;
                ddlCodEsquemaGrupo.DataValueField = loEsquemaGrupo.DataValueField;
                ddlCodEsquemaGrupo.DataBind();

                GrupoProcedenciaLsSel loGrupoProcedencia = new GrupoProcedenciaLsSel(Motor, false);
                loGrupoProcedencia.CargarDatos();
                ddlCodGrupoProcedencia.DataSource = loGrupoProcedencia.DataSource;
                ddlCodGrupoProcedencia.DataTextField = loGrupoProcedencia.DataTextField;
                ddlCodGrupoProcedencia.DataValueField = loGrupoProcedencia.DataValueField;
                ddlCodGrupoProcedencia.DataBind();

                ModoLsSel loModo = new ModoLsSel(Motor, false);
                loModo.CargarDatos();
                ddlCodModo.DataSource = loModo.DataSource;
                ddlCodModo.DataTextField = loModo.DataTextField;
                ddlCodModo.DataValueField = loModo.DataValueField;
                ddlCodModo.DataBind();

                TipoLsSel loTipos = new TipoLsSel(Motor, false);
                loTipos.CargarDatos();
                ddlCodTipo.DataSource = loTipos.DataSource;
                ddlCodTipo.DataTextField = loTipos.DataTextField;
                ddlCodTipo.DataValueField = loTipos.DataValueField;
                ddlCodTipo.DataBind();

                TipoPlanillaLsSel loTipoPlanilla = new TipoPlanillaLsSel(Motor, false);
                loTipoPlanilla.CargarDatos();
                ddlCodTipoPlanilla.DataSource = loTipoPlanilla.DataSource;
                ddlCodTipoPlanilla.DataTextField = loTipoPlanilla.DataTextField;
                ddlCodTipoPlanilla.DataValueField = loTipoPlanilla.DataValueField;
                ddlCodTipoPlanilla.DataBind();
                // Payroll type 1 is preselected. If no item has value "1", IndexOf returns -1 and
                // the selection is cleared.
                ddlCodTipoPlanilla.SelectedIndex = ddlCodTipoPlanilla.Items.IndexOf(ddlCodTipoPlanilla.Items.FindByValue("1"));
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // This must precede base.OnInit so FiaUC_Init is attached before Init fires. Otherwise
            // Motor and prcFia would stay null.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ddlCodTipoPlanilla.SelectedIndexChanged += new System.EventHandler(this.ddlCodTipoPlanilla_SelectedIndexChanged);
            this.txtPeriodoSecFormulario.TextChanged += new System.EventHandler(this.txtPeriodoSecFormulario_TextChanged);
            this.btnGenerar.Click += new System.EventHandler(this.btnGenerar_Click);
            this.btnAplicarEstado.Click += new System.EventHandler(this.btnAplicarEstado_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FiaUC_Init);
        }

        private void btnGenerar_Click(object sender, EventArgs e)
        {
            bool lbTipoGeneracionSincrona;
            bool lbAdicional;
            string lsPeriodoProceso, lsPeriodo;
            object loPeriodoSecFormulario = 0;

            try
            {
                lblMensajes.Text = "";
                ValidarFormulario();
                Motor.Seguridad.Permiso("FIA", "E");

                // The period is the year text followed by the month value. For example, "2024" and
                // "03" give "202403".
                lsPeriodo = ddlPeriodo.SelectedItem.Text + ddlMes.SelectedItem.Value;
                int CodPlanillaTipo = int.Parse(ddlCodTipoPlanilla.SelectedValue);
                int CodTipo = int.Parse(ddlCodTipo.SelectedValue);
                lbAdicional = chkPlanillaAdicional.Checked;

                // Types 1 and 4 use the selected period as the process period, with sequence 0.
                // Every other type takes both from the looked-up form. For example, a
                // PeriodoSecFormulario of "20240312" gives sequence 12, and a PeriodoFormulario of
                // "202403..." gives "202403".
                if (ddlCodTipoPlanilla.SelectedItem.Value != "1" && ddlCodTipoPlanilla.SelectedItem.Value != "4")
                {
                    // Text shorter than six characters throws ArgumentOutOfRangeException. Exactly
                    // six characters leaves an empty string, which decimal.Parse rejects. Both end
                    // in the general catch.
                    loPeriodoSecFormulario = decimal.Parse(txtPeriodoSecFormulario.Text.Substring(6));
                    lsPeriodoProceso = txtPeriodoFormulario.Text.Substring(0, 6);
                }
                else lsPeriodoProceso = lsPeriodo;

                ValidarEstados(lbAdicional, lsPeriodo, lsPeriodoProceso, CodPlanillaTipo, CodTipo, loPeriodoSecFormulario.Equals("") ? 0 : decimal.Parse(loPeriodoSecFormulario.ToString()));

                // Verifica si debe ser sincronica o la realiza por medio de la tarea programada
                lbTipoGeneracionSincrona = Motor.LeerConfiguracion(120, "N") != "S";

                if (lbTipoGeneracionSincrona)
                {
                    // Genera la FIA de forma sincrona
                    long Generador = prcFia.IniciarFIA(lsPeriodo, int.Parse(ddlCodModo.SelectedValue), int.Parse(ddlCodEsquemaGrupo.SelectedValue),
                                                        int.Parse(ddlCodGrupoProcedencia.SelectedValue), CodTipo, lsPeriodoProceso, CodPlanillaTipo,
                                                        loPeriodoSecFormulario, lbAdicional);
                    // Generar takes no arguments. It is called on the same FiaPrc instance that
                    // IniciarFIA was just given the parameters on.
                    prcFia.Generar();
                }
                else
                {
                    // Insertar proceso estado
                    string lsTitulo = String.Format("Formulario Integrado Aportes periodo {0}", lsPeriodo);
                    // These arguments must match the IniciarFIA call one for one. The queued job
                    // receives only this serialized ParamFia, stored under process key "FIA".
                    ParamFia pFia = new ParamFia(lsPeriodo, int.Parse(ddlCodModo.SelectedValue), int.Parse(ddlCodEsquemaGrupo.SelectedValue),
                                                        int.Parse(ddlCodGrupoProcedencia.SelectedValue), CodTipo, lsPeriodoProceso, CodPlanillaTipo,
                                                        loPeriodoSecFormulario, lbAdicional);
                    string lsParametros = EVROLIN.HG.Comun.Xml.Serializar(pFia);
                    using (ProcesoEstadoBD lo = new ProcesoEstadoBD(Motor))
                    {
                        lo.Insertar(lsTitulo, "FIA", lsParametros);
                    }
                }
                // Both paths end on the process status screen, keeping the current IdMenu.
                RedireccionDesdeCRUD("Default.aspx?IdMenu=" + Page.Request.Params["IdMenu"] + "&IDMM=PR&IdControl=HG/ProcesoEstadoUC", null, "S", "E");

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
        }

        /// <summary>
        /// For an additional payroll the sequence is ignored (0 is passed). Generation then needs
        /// existing 'H' rows and no 'B' rows. Otherwise any 'B' or 'H' row for the given sequence
        /// blocks generation. States are passed as quoted list text, as in "'B', 'H'".
        /// </summary>
        private void ValidarEstados(bool PlanillaAdicional, string Periodo, string PeriodoProceso, int CodPlanillaTipo, int CodTipo, decimal SecFormulario = 0)
        {
            if (PlanillaAdicional)
            {
                if (prcFia.ExistenRegistrosXEstado(Periodo, PeriodoProceso, CodPlanillaTipo, CodTipo, "'B'", 0))
                    throw new ApplicationException("Existen registros bloqueados, NO se pueden generar datos");

                if (!prcFia.ExistenRegistrosXEstado(Periodo, PeriodoProceso, CodPlanillaTipo, CodTipo, "'H'", 0))
                    throw new ApplicationException("Deben existir planillas historicas con los parametros seleccionados para poder generar planillas adicionales");
            }
            else
            {
                if (prcFia.ExistenRegistrosXEstado(Periodo, PeriodoProceso, CodPlanillaTipo, CodTipo, "'B', 'H'", SecFormulario))
                    throw new ApplicationException("Existen registros bloqueados o historicos, NO se pueden generar datos");
            }
        }

        private void FiaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            // Created once per request so every handler in this control shares the same FiaPrc.
            prcFia = new FiaPrc(Motor);
        }

        private void btnAplicarEstado_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                Motor.Seguridad.Permiso("FIA", "E");

                ValidarFormulario();

                string lsPeriodo = ddlPeriodo.SelectedItem.Text + ddlMes.SelectedValue;
                string lsPeriodoFormulario;
                int CodPlanillaTipo = int.Parse(ddlCodTipoPlanilla.SelectedValue);
                int CodTipo = int.Parse(ddlCodTipo.SelectedValue);

                if (ddlCodTipoPlanilla.SelectedValue != "1" && ddlCodTipoPlanilla.SelectedValue != "4")
                    lsPeriodoFormulario = txtPeriodoFormulario.Text.Substring(0, 6);
                else
                    lsPeriodoFormulario = lsPeriodo;

                prcFia.CambiarEstado(lsPeriodo, lsPeriodoFormulario, CodPlanillaTipo, CodTipo, ddlCodEstado.SelectedValue);

                Session["Mensaje"] = new EVROLIN.HG.Web.Mensaje("Cambiar Estado de FIA", "E");

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
        }

        /// <summary>
        /// Throws on the first empty selection, in this order. The caller's catch shows that single
        /// message. The period-form fields are required only for types other than 1 and 4, matching
        /// btnGenerar_Click.
        /// </summary>
        private void ValidarFormulario()
        {
            if (ddlCodTipoPlanilla.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un tipo de planilla valido");
            if (ddlPeriodo.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un periodo valido");
            if (ddlMes.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un mes valido");
            if (ddlCodTipo.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un tipo de generacion valido");
            if (ddlCodModo.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un modo de generacion valido");
            if (ddlCodEsquemaGrupo.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un grupo de esquemas valido");
            if (ddlCodGrupoProcedencia.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un grupo de procedencias valido");
            if (ddlCodTipoPlanilla.SelectedItem.Value != "1" && ddlCodTipoPlanilla.SelectedItem.Value != "4")
            {
                if (txtPeriodoSecFormulario.Text == "")
                    throw new ApplicationException("El campo PeriodoSecFormulario no puede ir vacio");
                if (txtPeriodoFormulario.Text == "")
                    throw new ApplicationException("No se encontro ningun periodo proceso para el codigo " + System.Web.HttpUtility.HtmlEncode(txtPeriodoSecFormulario.Text));
            }
        }

        private void CargarParametrosPeriodoProceso()
        {
            string lsModo, lsTipo;
            int liPeriodoSecFormulario;
            string lsPeriodoFia;
            BD.FiaBD loFia = new BD.FiaBD(Motor);
            // The first six characters give the period. Everything after them is parsed as an int
            // sequence. For example, "20240312" gives 12.
            lsPeriodoFia = txtPeriodoFormulario.Text.Substring(0, 6);
            liPeriodoSecFormulario = int.Parse(txtPeriodoSecFormulario.Text.Substring(6));

            lsModo = loFia.ObtenerFiaModo(lsPeriodoFia, liPeriodoSecFormulario);
            lsTipo = loFia.ObtenerFiaTipo(lsPeriodoFia, liPeriodoSecFormulario);
            // A type or mode not present in its list gives IndexOf -1, which clears the selection.
            ddlCodTipo.SelectedIndex = ddlCodTipo.Items.IndexOf(ddlCodTipo.Items.FindByValue(lsTipo));
            ddlCodModo.SelectedIndex = ddlCodModo.Items.IndexOf(ddlCodModo.Items.FindByValue(lsModo));
        }

        private void ddlCodTipoPlanilla_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string lsDefaultGrupoProcedencia = "0";

                // For types other than 1 and 4, type and mode come from the looked-up form, so
                // those lists are locked. Type 2 also locks the procedence group to the value of
                // setting 120's neighbour 136 (default "0"). Type 3 rebinds the group list with
                // the FiaN groups and leaves it editable.
                if (ddlCodTipoPlanilla.SelectedItem.Value != "1" && ddlCodTipoPlanilla.SelectedItem.Value != "4")
                {
                    pnlPeriodoProceso.Visible = true;
                    ddlCodTipo.Enabled = false;
                    ddlCodModo.Enabled = false;
                    ddlCodGrupoProcedencia.Enabled = false;
                    if (ddlCodTipoPlanilla.SelectedItem.Value == "2")
                    {
                        lsDefaultGrupoProcedencia = Motor.LeerConfiguracion(136, "0");
                    }
                    else if (ddlCodTipoPlanilla.SelectedItem.Value == "3")
                    {
                        ddlCodGrupoProcedencia.Enabled = true;
                        // Cambia el combo de grupo procedencias por los que se utilizan en fia nomina
                        GrupoProcedenciaFiaNLsSel loGrupoFiaN = new GrupoProcedenciaFiaNLsSel(Motor, false);
                        loGrupoFiaN.CargarDatos();
                        ddlCodGrupoProcedencia.DataSource = loGrupoFiaN.DataSource;
                        ddlCodGrupoProcedencia.DataTextField = loGrupoFiaN.DataTextField;
                        ddlCodGrupoProcedencia.DataValueField = loGrupoFiaN.DataValueField;
                        ddlCodGrupoProcedencia.DataBind();
                    }
                    // If the default group is not in the list, the selection is cleared.
                    ddlCodGrupoProcedencia.SelectedIndex = ddlCodGrupoProcedencia.Items.IndexOf(ddlCodGrupoProcedencia.Items.FindByValue(lsDefaultGrupoProcedencia));
                }
                else
                {
                    // The standard group list is rebound here because type 3 may have replaced its
                    // items.
                    GrupoProcedenciaLsSel loGrupoProcedencia = new GrupoProcedenciaLsSel(Motor, false);
                    loGrupoProcedencia.CargarDatos();
                    ddlCodGrupoProcedencia.DataSource = loGrupoProcedencia.DataSource;
                    ddlCodGrupoProcedencia.DataTextField = loGrupoProcedencia.DataTextField;
                    ddlCodGrupoProcedencia.DataValueField = loGrupoProcedencia.DataValueField;
                    ddlCodGrupoProcedencia.DataBind();

                    pnlPeriodoProceso.Visible = false;
                    ddlCodTipo.Enabled = true;
                    ddlCodModo.Enabled = true;
                    ddlCodGrupoProcedencia.Enabled = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
        }

        private void txtPeriodoSecFormulario_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // This is cleared first so a failed lookup leaves it empty. ValidarFormulario then
                // reports the empty field on the next action.
                txtPeriodoFormulario.Text = "";
                if (txtPeriodoSecFormulario.Text != "")
                {
                    txtPeriodoFormulario.Text = Motor.LeerEscalar("SELECT PeriodoFormulario FROM FiaFormulario_VRCL WHERE PeriodoSecFormulario = " + Motor.Sql.Numero(txtPeriodoSecFormulario.Text), "").ToString();

                    if (txtPeriodoFormulario.Text == "")
                        throw new ApplicationException("No se encontro ningun periodo proceso para el codigo " + System.Web.HttpUtility.HtmlEncode(txtPeriodoSecFormulario.Text));
                    else
                        CargarParametrosPeriodoProceso();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FiaUC");
            }
        }

        public override void Configuracion()
        {
            // This control has no standard navigation. Delete, export and download all throw
            // NotSupportedException.
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        public override void Exportar()
        {
            throw new NotSupportedException();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
