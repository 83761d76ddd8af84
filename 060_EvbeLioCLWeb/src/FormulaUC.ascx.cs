/*
 * Edits one formula, identified by a formula group and a concept code, for insert (Modo "I"),
 * update ("U") and delete. Init builds the shared Motor from the session certificate, and every
 * data class here receives it. Load checks the anti-forgery token on postbacks and wires
 * client-side buttons and list double-clicks that type text into the formula box. On first load it
 * also binds the variable, function and group lists and, in update mode, loads the stored record.
 * Saving runs a chain of checks, converts the formula to postfix through VerificarFormula, then
 * stores the source text and the postfix and redirects. The postfix and error position are plain
 * fields, so the conversion must run in the same request as the save.
 */
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.Mvc;
using System.Web.Helpers;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Page: FormulaWeb.
    /// </summary>
    public class FormulaUC : EVROLIN.HG.Web.IUserControl
    {
        #region Declaraciones

        /// <summary>
        /// Edit mode read from the request on every load: "I" inserts and "U" updates. Any other
        /// value reaches the save as a "missing Modo" message, and update-only loading is skipped.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Protected control fields are matched by ID to the controls declared in the markup, so
        /// renaming one here or there breaks that link.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtConcepto;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodFormulaGrupo;
        protected global::System.Web.UI.WebControls.TextBox txtPrioridad;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoRetact;
        protected global::System.Web.UI.WebControls.Button btnVerificar;
        protected global::System.Web.UI.WebControls.ListBox lstConceptos;
        protected global::System.Web.UI.WebControls.ListBox lstFunciones;
        protected global::System.Web.UI.WebControls.ListBox lstVariables;
        protected global::System.Web.UI.WebControls.Panel pnlListas;
        protected global::System.Web.UI.WebControls.TextBox txtObs;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.TextBox txtFormula;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorSuma;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorResta;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorMultiplicar;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorDividir;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorAbrir;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorCerrar;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorMayor;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorMenor;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorIgual;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorAnd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnOperadorOr;
        protected global::System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected global::System.Web.UI.WebControls.Button btnCodConcepto;
        protected global::System.Web.UI.WebControls.TextBox txtClaseConcepto;
        /// <summary>
        /// The two hidden fields keep the key of the record being edited across postbacks. Eliminar
        /// reads them, and only the update-mode first load fills them.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hdCodFormulaGrupo;
        protected global::System.Web.UI.WebControls.HiddenField hdCodConcepto;
        /// <summary>
        /// Postfix form of the formula, written by VerificarFormula and passed to
        /// Insertar/Actualizar. It starts empty on each request because the control is rebuilt per
        /// request, so a save must verify first in that same request.
        /// </summary>
        private string sPosFijo = "";
        /// <summary>
        /// Set by VerificarFormula from InfixToPostfix; a value above zero marks a failed
        /// conversion and makes btnAceptar_Click stop before saving.
        /// </summary>
        int nErrorPosition;
        /// <summary>
        /// Data engine created in FormulaUC_Init from the session certificate; it must exist before
        /// Load, since every data and evaluator class below is constructed with it.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;

        #endregion

        #region Metodos Generados

        /// <summary>
        /// Page_Load.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a submitted token, so the first GET of the form is not
                // checked.
                if (IsPostBack)
                {
                    // Fuerza a validar de inmediato (si fbridedor, saltaría la excepción)
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // Token ausente o inválido → mensaje controlado
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrowing ends the load here, so a request with a bad token never reaches the
                // binding or any event handler that would read or write data.
                throw;
            }

            // Request.Params looks in the query string, form, cookies and server variables, so
            // Modo may come from any of them.
            sModo = this.Page.Request.Params["Modo"];

            // RegisterStartupScript keeps one script per key, so "Buscar" is emitted once even if
            // another control registers the same key.
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The lookup button gets a client script built with the client IDs of the code box and
            // the description box, so the search result can be written into both.
            this.btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoConPostBackIl("", this.txtCodConcepto.ClientID, this.txtConcepto.ClientID));

            // Each operator button inserts its symbol into the formula text box on the client
            // side; the formula box is referenced by its client ID, so no postback happens for
            // these clicks.
            btnOperadorSuma.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'+');");
            btnOperadorResta.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'-');");
            btnOperadorMultiplicar.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'*');");
            btnOperadorDividir.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'/');");
            btnOperadorAbrir.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'(');");
            btnOperadorCerrar.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",')');");
            btnOperadorMayor.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'>');");
            btnOperadorMenor.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'<');");
            btnOperadorIgual.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'=');");
            btnOperadorAnd.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'&');");
            btnOperadorOr.Attributes.Add("onclick", "insertbbcode(" + txtFormula.ClientID + ",'|');");

            // Double-clicking a list inserts the selected option's value, not its text. For
            // variables and functions added with Items.Add(string) the two are equal; for concepts
            // the value is CodConcepto.
            lstVariables.Attributes.Add("ondblclick", "insertbbcode(" + txtFormula.ClientID + ",document.getElementById('" + lstVariables.ClientID + "').value);");
            lstFunciones.Attributes.Add("ondblclick", "insertbbcode(" + txtFormula.ClientID + ",document.getElementById('" + lstFunciones.ClientID + "').value);");
            lstConceptos.Attributes.Add("ondblclick", "insertbbcode(" + txtFormula.ClientID + ",document.getElementById('" + lstConceptos.ClientID + "').value);");

            // Event handlers run after Load, so their messages are written after this reset and
            // still show; so does a message that the edit-mode load below writes.
            lblMensajes.Text = "";

            // List items survive postbacks in view state, so the lists are bound only on the first
            // request; rebinding later would drop the user's selection.
            if (!this.Page.IsPostBack)
            {
                // Bound variables come first; CargarVariables then appends the fixed names.
                // DataBind clears Items, so calling CargarVariables before it would lose those
                // names.
                VariableLsSel Variable = new VariableLsSel(Motor, false);
                Variable.CargarDatos();
                this.lstVariables.DataSource = Variable.DataSource;
                this.lstVariables.DataTextField = Variable.DataTextField;
                this.lstVariables.DataValueField = Variable.DataValueField;
                this.lstVariables.DataBind();
                CargarVariables();
                CargarFunciones();

                // The group list must be bound before CargarDatos runs, because that method
                // selects the stored group by value in this list.
                FormulaGrupoLsSel FormulaGrupo = new FormulaGrupoLsSel(Motor, false);
                FormulaGrupo.CargarDatos();
                this.ddlCodFormulaGrupo.DataSource = FormulaGrupo.DataSource;
                this.ddlCodFormulaGrupo.DataTextField = FormulaGrupo.DataTextField;
                this.ddlCodFormulaGrupo.DataValueField = FormulaGrupo.DataValueField;
                this.ddlCodFormulaGrupo.DataBind();

                // Update mode loads the stored record. The CodFormulaGrupo parameter must be
                // present and numeric, or the parse throws out of Page_Load before the hidden keys
                // are set.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CodFormulaGrupo"].ToString()), this.Page.Request.Params["CodConcepto"]);
                    // The keys from the request are copied into hidden fields even when
                    // CargarDatos could not read exactly one row.
                    hdCodFormulaGrupo.Value = this.Page.Request.Params["CodFormulaGrupo"];
                    hdCodConcepto.Value = this.Page.Request.Params["CodConcepto"];
                }
            }
        }

        private void FormulaUC_Init(object sender, EventArgs e)
        {
            // The cast expects a Certificado object in session under "Certificado"; everything
            // that talks to the database depends on this Motor.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent subscribes FormulaUC_Init to Init before base.OnInit raises that
            // event. Swapping these two lines would skip the handler and leave Motor null.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            this.btnOperadorMultiplicar.ServerClick += new System.EventHandler(this.btnOperadorMultiplicar_ServerClick);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnCodConcepto.Click += new System.EventHandler(this.btnCodConcepto_Click);
            this.txtPrioridad.TextChanged += new System.EventHandler(this.txtPrioridad_TextChanged);
            this.btnVerificar.Click += new System.EventHandler(this.btnVerificar_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FormulaUC_Init);

        }
        #endregion

        /// <summary>
        /// CargarVariables.
        /// Variables con mensaje (Keys) para el lenguaje
        /// </summary>
        public void CargarVariables()
        {
            // Fixed variable names added after the bound ones; text and value are the same string,
            // so a double-click inserts the name exactly as listed.
            this.lstVariables.Items.Add("TDias");
            this.lstVariables.Items.Add("Basico");
            this.lstVariables.Items.Add("Contrato");
            this.lstVariables.Items.Add("FechaIngreso");
            this.lstVariables.Items.Add("FechaIniLiq");
            this.lstVariables.Items.Add("FechaFinLiq");
            this.lstVariables.Items.Add("GradoProyeccion");
            this.lstVariables.Items.Add("HorasTrab");
            this.lstVariables.Items.Add("Cargo");
            this.lstVariables.Items.Add("FDias");
            this.lstVariables.Items.Add("VHDias");
            this.lstVariables.Items.Add("Nomina");
            this.lstVariables.Items.Add("BasicoEncargo");
            this.lstVariables.Items.Add("Encargo");
            this.lstVariables.Items.Add("CDias");
            this.lstVariables.Items.Add("FechaIniFrec");
            this.lstVariables.Items.Add("FechaFinFrec");
            this.lstVariables.Items.Add("LiqDefinitiva");
            this.lstVariables.Items.Add("DiasTomadosVac");
            this.lstVariables.Items.Add("VacTomDiasHabiles");
            this.lstVariables.Items.Add("VacTomDiasNoHabiles");
            this.lstVariables.Items.Add("VacTomDiasHabilesV1");
            this.lstVariables.Items.Add("VacTomDiasNoHabilesV1");
            this.lstVariables.Items.Add("VacDiaNoHabilEntPeriodo");
            this.lstVariables.Items.Add("VacDia31NoHabilEPeriodo");
            this.lstVariables.Items.Add("Proceso");
            this.lstVariables.Items.Add("ProcesoPrincipal");
            this.lstVariables.Items.Add("MesadaAtrasada");
            this.lstVariables.Items.Add("MesadaSuspendida");
            this.lstVariables.Items.Add("MesadaRecuperacionXSuspension");

        }
        /// <summary>
        /// CargarFunciones.
        /// </summary>
        public void CargarFunciones()
        {
            // Function templates show their arguments as angle-bracket placeholders. A
            // double-click inserts the whole template, and the user then replaces the placeholders
            // inside the formula box.
            this.lstFunciones.Items.Add("AdicionFecha(<Intervalo>,<Numero>,<Fecha>)");
            this.lstFunciones.Items.Add("Alerta(<Condicion>,<CondParar>,\"\")");
            this.lstFunciones.Items.Add("AfiliacionTerceraParte()");
            this.lstFunciones.Items.Add("AumentoMesada()");
            this.lstFunciones.Items.Add("BaseVacInicial( <Concepto>,<ConceptoBase>)");
            this.lstFunciones.Items.Add("BasicoCargo(<codcargo>)");
            this.lstFunciones.Items.Add("BasicoEncargo( <Fecha>)");
            this.lstFunciones.Items.Add("BasicoEncargoNovOcasional()");
            this.lstFunciones.Items.Add("BasicoFecha( <Fecha>)");
            this.lstFunciones.Items.Add("BasicoPromedio(<MesesAtras>)");
            this.lstFunciones.Items.Add("BasicoPromedioFecha(<FechaIni>, <FechaFin>)");
            this.lstFunciones.Items.Add("CargoFechaOcasional(\"AliasNumero\")");
            this.lstFunciones.Items.Add("CargoMatriz()");
            this.lstFunciones.Items.Add("CentroCosto(Fecha)");
            this.lstFunciones.Items.Add("CeroSiNeg(<vx>)");
            this.lstFunciones.Items.Add("ConceptoSaldoBeneficios()");
            this.lstFunciones.Items.Add("Ciudad()");
            this.lstFunciones.Items.Add("ColFam(<Entidad>,<FechaInicial>,<FechaFinal>, <TipoAportante>)");
            this.lstFunciones.Items.Add("ContadorDiaFecha(<FechaIni>, <FechaFin>, \"Dia\")");
            this.lstFunciones.Items.Add("Contrato(\"Col\")");
            this.lstFunciones.Items.Add("ContadorDiaFechaEfectiva(<Dia>)");
            this.lstFunciones.Items.Add("CupoRetiro()");
            this.lstFunciones.Items.Add("CVACLD(<FechaCorte>)");
            this.lstFunciones.Items.Add("DescuentoSGP(\"CodConcepto\",\"CodConceptoBase\",\"CodConceptoBaseSGP\",\"CodConceptoBaseRP\")");
            this.lstFunciones.Items.Add("DescuentoRP(\"CodConcepto\",\"CodConceptoBase\",\"CodConceptoBaseSGP\",\"CodConceptoBaseRP\")");        
            this.lstFunciones.Items.Add("Dia( <fecha> )");
            this.lstFunciones.Items.Add("DiasHabiles(<FechaIni>, <FechaFin>)");
            this.lstFunciones.Items.Add("DiasHabilesCalendario(<CodCalendario>)");
            this.lstFunciones.Items.Add("DiasFraccionNovP(<ConceptoNovPeriodica>,<modo>)");
            this.lstFunciones.Items.Add("DiasSinPagoNovP(<ConceptoNovPeriodica>,<modo>)");
            this.lstFunciones.Items.Add("DifDias(<FechaIni>,<FechaFin>)");
            this.lstFunciones.Items.Add("DifDias30(<FechaInicial>,<FechaFinal>)");
            this.lstFunciones.Items.Add("DifDiasFraccion(<FechaInicial>,<FechaFinal>)");
            this.lstFunciones.Items.Add("DifFecha(<Intervalo>,<FechaIni>,<FechaFin>)");
            this.lstFunciones.Items.Add("DifDiasSusRet()");
            this.lstFunciones.Items.Add("EsHistoricoVacInicial(<Concepto>,<TipoProceso>)");        
            this.lstFunciones.Items.Add("Fecha(<Año>, <Mes>, <Día>)");
            this.lstFunciones.Items.Add("FechaIniVacBase()");
            this.lstFunciones.Items.Add("FechaUltimoDia(<Fecha>)");
            this.lstFunciones.Items.Add("FechaUltimoPago( <Concepto> )");
            this.lstFunciones.Items.Add("Fondo(<TipoFondo>)");
            this.lstFunciones.Items.Add("Funcion(\"CodFuncion\")");
            this.lstFunciones.Items.Add("GradoHoraNovOcasional(\"CodConcepto\")");
            this.lstFunciones.Items.Add("IncBas(\"CodVinculacionNovedad\")");
            this.lstFunciones.Items.Add("InfoAdicional(\"CodInfoAdicional\",\"FechaIni\")");
            this.lstFunciones.Items.Add("IngReajusteGrupo(\"CodColeccion\")");
            this.lstFunciones.Items.Add("IngBaseCotizaVac(<Concepto>,<Coleccion>,<FechaIni>,<FechaFin>)");
            this.lstFunciones.Items.Add("IngBaseCotizaIncap(<Concepto>,<Coleccion>,<FechaIni>,<FechaFin>)");
            this.lstFunciones.Items.Add("IngresoSGP(\"CodConcepto\")");
            this.lstFunciones.Items.Add("IngresoRP(\"CodConcepto\")");
            this.lstFunciones.Items.Add("ManejaSaldo()");
            this.lstFunciones.Items.Add("Max(<vx>,<vx>)");
            this.lstFunciones.Items.Add("Mes( <fecha> )");
            this.lstFunciones.Items.Add("MesesCompletos(<MesesAtras>)");
            this.lstFunciones.Items.Add("Min(<vx>,<vx>)");
            this.lstFunciones.Items.Add("Novedad()");
            this.lstFunciones.Items.Add("NovPeriodicaSuspendida()");
            this.lstFunciones.Items.Add("NovedadC( <Concepto>)");
            this.lstFunciones.Items.Add("NovOcasional()");
            this.lstFunciones.Items.Add("NovPer(<Concepto>,<Fecha>)");
            this.lstFunciones.Items.Add("NovPeriodica()");
            this.lstFunciones.Items.Add("NovPerLimiteValorTotal(<Valor>)");
            this.lstFunciones.Items.Add("NovPeriodicaGALBEDEX()");
            this.lstFunciones.Items.Add("NovPeriodicaGALBEDEXFactor(\"CodFactor\")");
            this.lstFunciones.Items.Add("ParametroFecha(\"Var\",<fecha>)");
            this.lstFunciones.Items.Add("PensionadoColumna(\"Columna\")");
            this.lstFunciones.Items.Add("Pensionado(\"Columna\")");
            this.lstFunciones.Items.Add("PensionColumna(\"Columna\")");
            this.lstFunciones.Items.Add("PensionDevolucion()");
            this.lstFunciones.Items.Add("PensionDevolucionConceptoPadre(\"CodConceptoPadre\")");
            this.lstFunciones.Items.Add("PensionMesada14()");
            this.lstFunciones.Items.Add("PensionMesadaAtrasada()");
            this.lstFunciones.Items.Add("PensionMesada14Atrasada()");
            this.lstFunciones.Items.Add("PensionMesadaSuspendida()");
            this.lstFunciones.Items.Add("PensionMesada14Suspendida()");
            this.lstFunciones.Items.Add("PensionRecuperacionXSuspension()");
            this.lstFunciones.Items.Add("PensionRetroactivoEntreVinculaciones(\"CodConceptoBase\")");
            this.lstFunciones.Items.Add("PensionValorRecuperacion()");
            this.lstFunciones.Items.Add("PensionValorRecuperacionNeto(<Modo>)");
            this.lstFunciones.Items.Add("PeriodoCumplido( <Concepto>, <NumDias>)");
            this.lstFunciones.Items.Add("PeriodoCumplidoFecha( <Concepto>, <NumDias>,<FechaHasta>)");
            this.lstFunciones.Items.Add("PotenciaFuncion(<Concepto>,<Potencia>)");
            this.lstFunciones.Items.Add("PorcArp()");
            this.lstFunciones.Items.Add("PorcRteFte(<base>)");
            this.lstFunciones.Items.Add("ProcRteFte()");
            this.lstFunciones.Items.Add("PorcTablaRetencion(<fecha>,<base>)");
            this.lstFunciones.Items.Add("PromConcepto( <Concepto>,<ConceptoDias>,<FechaInicio>,<FechaFin>)");
            this.lstFunciones.Items.Add("PromBasico()");
            this.lstFunciones.Items.Add("Promingc(\"<Concepto>\",<MesesAtras>)");
            this.lstFunciones.Items.Add("PromGrupoC(\"<Concepto>\",<MesesAtras>,\"<ColeccionConcepto>\")");
            this.lstFunciones.Items.Add("PromNovPer( <Concepto>,<MesesAtras>)");
            this.lstFunciones.Items.Add("PVNPT(<FechaCorte>)");
            this.lstFunciones.Items.Add("PVACNS(<FechaCorte>)");
            this.lstFunciones.Items.Add("Rango(<Clave>,<Valor>)");
            this.lstFunciones.Items.Add("ReajusteGrupo(\"CodColeccion\",\"TipoConcepto\",CondIncluir)");
            this.lstFunciones.Items.Add("Redondeo(<Valor>,<Metodo>,<AproxEntero>)");
            this.lstFunciones.Items.Add("RequiereEscolaridad()");
            this.lstFunciones.Items.Add("Residuo(Dividendo,Divisor)");
            this.lstFunciones.Items.Add("Saldo()");
            this.lstFunciones.Items.Add("Sexo()");
            this.lstFunciones.Items.Add("SFMetodoRedondeo(<Metodo>,<decimal>)");
            this.lstFunciones.Items.Add("Si( <Condicion> , <ValorVerdadero> , <ValorFalso>)");
            this.lstFunciones.Items.Add("SiNulo(<Valor>, \"ValorDefecto\", \"TipoDato\")");

            // Quoted placeholders such as "TipoConcepto" stay quoted when inserted, marking
            // arguments given as text rather than as expressions.
            this.lstFunciones.Items.Add("Suma( <Concepto> , <MesesAtras> )");
            this.lstFunciones.Items.Add("SumaDias30(<Fecha>,<NumDias>)");
            this.lstFunciones.Items.Add("SumaEgr()");
            this.lstFunciones.Items.Add("SumaEmolumentosNominaFechaxEmp(<FechaIni>,<FechaFin>,\"TipoConcepto\",\"ClaseConcepto\",\"\", \"Nomina\")");
            this.lstFunciones.Items.Add("SumaEmpFecha(\"<Concepto>\", \"<ClaseConcepto>\", <FechaIni>, <FechaFin>)");
            this.lstFunciones.Items.Add("SumaNominaConcepto(\"<Concepto>\")");
            this.lstFunciones.Items.Add("SumaNominaFecha(<FechaIni>,<FechaFin>,\"TipoConcepto\",\"ClaseConcepto\",\"\")");
            this.lstFunciones.Items.Add("SumaF( <Concepto>,<FechaInicio>,<FechaFin>)");
            this.lstFunciones.Items.Add("SumaGrupo(\"CodColeccion\",\"TipoConcepto\",CondIncluir)");
            this.lstFunciones.Items.Add("SumaHist( <Concepto>,<FechaInicio>,<FechaFin>)");
            this.lstFunciones.Items.Add("SumaHistNomina(\"NominaIni\",\"NominaFin\",\"TipoConcepto\",\"ClaseConcepto\",\"\")");
            this.lstFunciones.Items.Add("SumaHistNominaFecha(<FechaIni>,<FechaFin>,\"TipoConcepto\",\"ClaseConcepto\",\"\")");
            this.lstFunciones.Items.Add("SumaHistNominaFechaxEmp(<FechaIni>,<FechaFin>,\"TipoConcepto\",\"ClaseConcepto\",\"\")");
            this.lstFunciones.Items.Add("SumaHNominaFecha(<FechaIni>, <FechaFin>, \"TipoConcepto\", \"ClaseConcepto\", \"\")");
            this.lstFunciones.Items.Add("SumaIng()");
            this.lstFunciones.Items.Add("SumaIngEmpleado()");
            this.lstFunciones.Items.Add("SumaNominaHist(\"Nomina\",\"ColeccionConcepto\")");
            this.lstFunciones.Items.Add("SumaValorSustituto()");
            this.lstFunciones.Items.Add("TablaValores(<Grupo>,<Item>)");
            this.lstFunciones.Items.Add("TiempoElraLiaeriodo()");
            this.lstFunciones.Items.Add("UltimoDia()");
            this.lstFunciones.Items.Add("UltimoDiaLiq()");
            this.lstFunciones.Items.Add("UltimoPagoHist(<Concepto>)");
            this.lstFunciones.Items.Add("Valor(<Concepto>)");
            this.lstFunciones.Items.Add("ValorActual(<Concepto>)");
            this.lstFunciones.Items.Add("ValorConcepto(<Concepto>,<Mes>,<año>)");
            this.lstFunciones.Items.Add("ValorMes( <concepto>)");
            this.lstFunciones.Items.Add("ValorMesEmpleado( <concepto>)");
            this.lstFunciones.Items.Add("ValorMesH( <Concepto>,<MesesAtras>)");
            this.lstFunciones.Items.Add("ValorMesIndep( <concepto>)");
            this.lstFunciones.Items.Add("ValorMesLiq( <concepto>)");
            this.lstFunciones.Items.Add("ValorMesLiqProcedencia( <concepto>,<grupoprocedencia>)");
            this.lstFunciones.Items.Add("ValorPagoBeneficios()");
            this.lstFunciones.Items.Add("ValorTablaRteFte(<base>)");
            this.lstFunciones.Items.Add("ValorUltimoPago(<Concepto>)");
            this.lstFunciones.Items.Add("ValorUltPagoDesde(<FechaIni>,<Concepto>)");
            this.lstFunciones.Items.Add("ValorUltPagoLiq(<Concepto>)");
            this.lstFunciones.Items.Add("VariableEsquema(\"Variable\", \"Columna\")");
            this.lstFunciones.Items.Add("VerificarSaldo(<Formula>)");
            this.lstFunciones.Items.Add("Vinc(\"Col\")");
            this.lstFunciones.Items.Add("VincDet(\"Col\")");
            this.lstFunciones.Items.Add("year( <fecha> )");
        }

        /// <summary>
        /// Runs on a postback when the code box changed. It upper-cases the code, looks up its
        /// description, and fills the description box or writes an error message.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            string sConcepto = "";
            string sErrorMens = "";

            using (ClasesGeneralesBD CN = new ClasesGeneralesBD(Motor))
            {
                // An empty code skips the lookup, so sConcepto stays empty and the check below
                // reports an invalid code.
                if (txtCodConcepto.Text != "")
                {
                    sConcepto = txtCodConcepto.Text;
                    // The box is rewritten in upper case and the lookup also uses the upper-case
                    // code, so "abc1" is shown and searched as "ABC1".
                    txtCodConcepto.Text = sConcepto.ToUpper();
                    // ValidaConcepto returns the concept description; an empty result is treated
                    // below as a concept that does not exist or is not active.
                    sConcepto = CN.ValidaConcepto(sConcepto.ToUpper());
                }
            }
            // The message and description are cleared first, so an earlier success or error never
            // stays next to the new code.
            lblMensajes.Text = "";
            txtConcepto.Text = "";
            using (ConceptoBD CN = new ConceptoBD(Motor))
            {
                // Only one message is kept: an empty code reports an invalid code, and the lookup
                // result is checked only when the code is not empty.
                if (txtCodConcepto.Text == "")
                    sErrorMens = "El Código del Concepto no es válido";
                if (sErrorMens == "" && txtCodConcepto.Text != "")
                {
                    if (sConcepto == "")
                        sErrorMens = "El Concepto no existe o no es un Concepto Activo";
                    else
                    {
                        txtConcepto.Text = sConcepto;
                    }

                }
            }
            // Written even when empty, so a valid code clears any earlier message.
            lblMensajes.Text = sErrorMens;

        }

        /// <summary>
        /// CargarDatos.
        /// </summary>
        /// 
        public void CargarDatos(decimal CodFormularioGrupo, string CodConcepto)
        {
            // Loads the record for the given group and concept into the form and locks the key
            // fields. Both exception types are caught and turned into a message, so a failed read
            // leaves the form partly filled instead of ending the request.
            try
            {
                FormulaDs.Formula_TCLDataTable tbFormula;
                FormulaDs.Formula_TCLRow rwFormula;
                using (FormulaBD CN = new FormulaBD(Motor))
                {
                    using (ClasesGeneralesBD CFormula = new ClasesGeneralesBD(Motor))
                    {
                        CN.Seleccionar(CodFormularioGrupo, CodConcepto);
                        tbFormula = (FormulaDs.Formula_TCLDataTable)CN.DataSource;
                        // Exactly one row is required; for 0 or 2 rows the form stays empty and
                        // the message shows the count, e.g. "Registros leidos=0".
                        if (tbFormula.Rows.Count == 1)
                        {

                            rwFormula = (FormulaDs.Formula_TCLRow)tbFormula.Rows[0];

                            txtCodConcepto.Text = rwFormula.CodConcepto;
                            // The description is looked up again instead of being read from the
                            // row, so an inactive concept shows an empty description.
                            txtConcepto.Text = CFormula.ValidaConcepto(txtCodConcepto.Text);
                            // Group and concept form the key of the record, so in update mode they
                            // are locked, along with the lookup button.
                            txtCodConcepto.ReadOnly = true;
                            this.btnCodConcepto.Enabled = false;
                            // FindByValue returns null when no item matches; IndexOf(null) then
                            // gives -1, which clears the selection instead of throwing.
                            this.ddlCodFormulaGrupo.SelectedIndex = ddlCodFormulaGrupo.Items.IndexOf(ddlCodFormulaGrupo.Items.FindByValue(rwFormula.CodFormulaGrupo.ToString()));
                            ddlCodFormulaGrupo.Enabled = false;
                            txtPrioridad.Text = rwFormula.Prioridad.ToString();
                            ddlTipoRetact.SelectedIndex = ddlTipoRetact.Items.IndexOf(ddlTipoRetact.Items.FindByValue(rwFormula.TipoRetact));
                            txtFormula.Text = rwFormula.FormulaFuente;

                            // CargarConceptos reads the group list, the code box and the priority
                            // box, so it must come after all three are filled from the row.
                            CargarConceptos();
                            // Reading a null column from a typed DataSet row throws, so Obs is
                            // checked with IsObsNull first and the box keeps its value when the
                            // column is null.
                            if (!rwFormula.IsObsNull())
                                txtObs.Text = rwFormula.Obs;
                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + tbFormula.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException exAp)
            {
                // EventoCatch receives the exception with the "CL" and "FormulaUC" labels and
                // returns the text shown to the user.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAp, "CL", "FormulaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaUC");
            }

        }

        /// <summary>
        /// Runs on a postback when the priority changed. It reloads the concept list for the new
        /// priority, or leaves the list empty and shows a message.
        /// </summary>
        private void txtPrioridad_TextChanged(object sender, EventArgs e)
        {
            // The list is cleared first, so a non-numeric priority such as "abc" leaves no stale
            // concepts behind.
            lstConceptos.Items.Clear();
            // CargarConceptos parses the priority with decimal.Parse, so this check keeps a
            // non-numeric value from throwing there.
            if (txtPrioridad.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtPrioridad.Text))
                CargarConceptos();
            else
                lblMensajes.Text = "La prioridad debe ser numérica";
        }

        /// <summary>
        /// CargarConceptos.
        /// </summary>
        public void CargarConceptos()
        {
            // Fills the concept list from the selected group, the current concept code and the
            // priority. Callers must make sure a group is selected and the priority is numeric, or
            // the parses and SelectedItem access throw.
            using (ConceptoBD CN2 = new ConceptoBD(Motor))
            {
                CN2.CargarConceptos(decimal.Parse(ddlCodFormulaGrupo.SelectedItem.Value), txtCodConcepto.Text,decimal.Parse(txtPrioridad.Text));
                this.lstConceptos.DataSource = CN2.DataSourceConcepto;
                // The list shows the Concepto text, but double-clicking inserts the CodConcepto
                // value into the formula.
                this.lstConceptos.DataTextField = "Concepto";
                this.lstConceptos.DataValueField = "CodConcepto";
                this.lstConceptos.DataBind();
            }
        }

        /// <summary>
        /// btnAceptar_Click.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Validates the form, verifies the formula, then inserts or updates according to
            // sModo. Only the first failing check is reported.
            string sError = "";
            object sObs;

            using (FormulaBD CN = new FormulaBD(Motor))
            {

                using (ClasesGeneralesBD CFormula = new ClasesGeneralesBD(Motor))
                {

                    // The checks run in order and the first match sets sError; e.g. an empty code
                    // reports "El Concepto no es válido" even if the formula is also empty.
                    if (txtCodConcepto.Text == "")
                        sError = "El Concepto no es válido";
                    else if (ddlCodFormulaGrupo.Items.Count == 0)
                        sError = "El Grupo no es válido";
                    else if (txtPrioridad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtPrioridad.Text))
                        sError = "La Prioridad no es válida";
                    else if (txtFormula.Text == "")
                        sError = "La Fórmula no es válida";
                    else if (txtCodConcepto.Text != "" && CFormula.ValidaConcepto(txtCodConcepto.Text) == "")
                        sError = "El Concepto no existe";
                    else if (sModo == "I" && CN.ValidaConceptoXGrupo(txtCodConcepto.Text,decimal.Parse(ddlCodFormulaGrupo.SelectedItem.Value)) != 0)
                        sError = "Este Concepto ya existe para este Grupo";
                    else if (txtFormula.Text != "")
                    {
                        // The formula is never empty here, so this branch is always taken once the
                        // checks above pass; it is the step that fills sPosFijo and nErrorPosition
                        // for this request.
                        this.btnVerificar_Click(sender, e);
                        // On a failed conversion the method returns and keeps the message written
                        // by MostrarMensajes; lblMensajes is not overwritten.
                        if (nErrorPosition > 0)
                            return;

                    }
                    if (sError == "")
                    {
                        try
                        {
                            // An empty observation is stored as DBNull.Value rather than an empty
                            // string.
                            if (txtObs.Text == "")
                                sObs = DBNull.Value;
                            else
                                sObs = txtObs.Text;
                            if (sModo == "I")
                            {
                                // The source text and the postfix built by VerificarFormula are
                                // stored together, so the saved postfix always matches the formula
                                // saved with it.
                                CN.Insertar(decimal.Parse(ddlCodFormulaGrupo.SelectedItem.Value), txtCodConcepto.Text, decimal.Parse(txtPrioridad.Text), txtFormula.Text, sPosFijo, "O",
                                    ddlTipoRetact.SelectedItem.Value, sObs);

                                // Redirects only after a successful insert; if Insertar throws,
                                // the catch below shows the message and the page stays.
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else if (sModo == "U")
                            {
                                CN.Actualizar(decimal.Parse(ddlCodFormulaGrupo.SelectedItem.Value), txtCodConcepto.Text, decimal.Parse(txtPrioridad.Text), txtFormula.Text, sPosFijo, "O",
                                    ddlTipoRetact.SelectedItem.Value, sObs);

                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the save shows only its Message, without going
                            // through EventoCatch as CargarDatos does.
                            lblMensajes.Text = ex.Message;
                        }
                    }
                    else
                        lblMensajes.Text = sError;
                }
            }
        }
        /// <summary>
        /// Converts the formula text to postfix and reports the result. It resets sPosFijo first,
        /// so a failed conversion never leaves an older postfix in place.
        /// </summary>
        public void VerificarFormula()
        {
            sPosFijo = "";
            string sFuente = txtFormula.Text;
            // The evaluator is only used here for parsing, so it is built with the engine and two
            // null arguments and disposed when done.
            using (EvaluadorProPrc funcEval = new EvaluadorProPrc(Motor, null, null))
            {
                // InfixToPostfix writes the postfix through the ref argument and returns an error
                // position; a value above zero means the conversion failed.
                nErrorPosition = funcEval.InfixToPostfix(sFuente, ref sPosFijo);

                if (nErrorPosition > 0)
                {
                    // The evaluator's own error text is shown as an error.
                    MostrarMensajes(funcEval.m_sErrMsg, EVROLIN.HG.Comun.ExcepcionTipo.Error);
                }
                else
                {
                    // A success message is also shown when verification runs during a save, before
                    // the redirect.
                    MostrarMensajes("Fómula OK", EVROLIN.HG.Comun.ExcepcionTipo.Informativo);
                }
            }
            
        }

        /// <summary>
        /// btnVerificar_Click.
        /// </summary>
        private void btnVerificar_Click(object sender, System.EventArgs e)
        {
            // Used both by the Verificar button and by btnAceptar_Click, which calls it before
            // saving.
            VerificarFormula();

        }

        /// <summary>
        /// btnCodConcepto_Click.
        /// </summary>
        private void btnCodConcepto_Click(object sender, System.EventArgs e)
        {

        }
        #endregion



        private void btnOperadorMultiplicar_ServerClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Overrides the base hook and passes true for each of the four flags that
        /// ConfigurarBotones takes.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(
                true,
                true,
                true,
                true);
        }

        /// <summary>
        /// Eliminar.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {

            // The key comes from the hidden fields set on the update-mode first load; when they
            // are empty, as in insert mode, decimal.Parse throws and the general catch shows the
            // message.
            string sCodFormulaGrupo = hdCodFormulaGrupo.Value;
            string sCodConcepto = hdCodConcepto.Value;



            try
            {

                using (FormulaBD CN = new FormulaBD(Motor))
                {
                    // Deletes by the stored group and concept; the redirect runs only if Borrar
                    // returns without an exception.
                    CN.Borrar(decimal.Parse(sCodFormulaGrupo), sCodConcepto);
                }
                // The redirect passes "S" as on save, plus "D" in the fourth argument.
                RedireccionDesdeCRUD(null, null, "S", "D", null);
            }
            catch (ApplicationException exAp)
            {
                // Errors are passed to EventoCatch with the "CL" and "FormulaFltUC" labels, and
                // its returned text is shown, so the user stays on the form.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAp, "CL", "FormulaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaFltUC");
            }

        }

    }
}
