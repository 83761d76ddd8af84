/*
 * Drives a search screen for evaluations. Filter values come from text boxes and drop-downs and
 * are checked and turned into numbers or date strings. EvaluacionPrc.CargarGrid turns them into a
 * query, and FiltroEstandarUC1 shows the result. Each result row gets delete, assign, reverse and
 * close buttons, enabled according to the row's state, and their handlers read the evaluation code
 * from the row and act on it through the ED data and process classes. Every handler uses the Motor
 * field, which the Init handler builds from the session certificate before Load runs. A second set
 * of handlers does the same for the DataGrid dgEvaluacionFlt, using fixed cell positions.
 */
namespace EvbeLio.ED.Web
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Web.UI.WebControls;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.ED.BD;
    using EvbeLio.ED.Proceso;

    #endregion

    /// <summary>
    /// Control de usuario para la interfaz de EvaluacionFltUC
    /// </summary>
    public class EvaluacionFltUC : IUserControlFiltro
    {
        #region Definición de campos privados

        protected System.Web.UI.WebControls.Button btnBuscar;

        protected System.Web.UI.WebControls.Label lblMensajes;

        protected System.Web.UI.WebControls.DataGrid dgEvaluacionFlt;

        protected System.Web.UI.WebControls.TextBox txtDesde;

        protected System.Web.UI.WebControls.LinkButton lkbNuevo;

        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionTipo;

        protected System.Web.UI.WebControls.DropDownList ddlEvaluacionClase;

        protected System.Web.UI.WebControls.TextBox txtEvaluacion;

        protected System.Web.UI.WebControls.Button btnCodEvaluacion;

        protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;

        /// <summary>
        /// Shows the results grid and raises the row-bound and row-button events handled below;
        /// reserved columns such as ESTADO or CODEVALUACION are found by name through
        /// ObtenerPosicionCamposReservados rather than by fixed index.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Motor de base de datos
        /// </summary>
        private Motor Motor;

        protected System.Web.UI.WebControls.TextBox txtHasta;

        /// <summary>
        /// Built again in every Page_Load from the current Motor, because fields do not survive
        /// between requests; txtCodEvaluacion_TextChanged uses it to look up the description for a
        /// typed code.
        /// </summary>
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

        #endregion

        #region Métodos de la página

        /// <summary>
        ///     Este método se ejecuta cada vez que la página es cargada
        /// </summary>
        /// <param name="sender">
        ///     Recibe this
        /// </param>
        /// <param name="e">
        ///     El evento que se dispara
        /// </param>
        private void Page_Load(object sender, EventArgs e)
        {
            // These run on first loads and postbacks alike, each under a fixed key, so the
            // confirmation scripts used by the row buttons are always on the page.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());


            // Needs Motor, so it depends on EvaluacionFltUC_Init having run first during OnInit.
            this.bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(this.Motor);
            // The search button runs a client-side script that is given the client IDs of the code
            // and description boxes, so the page can fill both and post back.
            btnCodEvaluacion.Attributes.Add(
                        "onclick", BuscarJs.BuscarEvaluacionConPostBackIl("", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));


            // The class list is filled only on the first request; on postbacks view state keeps
            // its items and selection. The type list is not filled here, so it stays empty until
            // ddlEvaluacionClase_SelectedIndexChanged runs.
            if (!this.Page.IsPostBack)
            {
                var _EvaluacionClase = new EvaluacionClase(Motor, true);
                _EvaluacionClase.CargarDatos();
                ddlEvaluacionClase.DataSource = _EvaluacionClase.DataSource;
                ddlEvaluacionClase.DataTextField = _EvaluacionClase.DataTextField;
                ddlEvaluacionClase.DataValueField = _EvaluacionClase.DataValueField;
                ddlEvaluacionClase.DataBind();
            }
        }

        #endregion

        #region Métodos generados por el diseñador de Web Forms

        /// <summary>
        ///     Evento Init del userControl
        /// </summary>
        /// <param name="e"> </param>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            this.InitializeComponent();
            // InitializeComponent subscribes EvaluacionFltUC_Init to Init before base.OnInit
            // raises that event, so Motor exists before Page_Load and any event handler use it.
            base.OnInit(e);
        }

        /// <summary>
        ///     Método necesario para admitir el Diseñador, no se puede modificar
        ///     el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
            this.ddlEvaluacionClase.SelectedIndexChanged += new System.EventHandler(this.ddlEvaluacionClase_SelectedIndexChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object, EventArgs, GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new System.Action<object, EventArgs, GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new System.Action<object, EventArgs, GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional2_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionFltUC_Init);

        }

        #endregion

        #region Métodos de eventos de DataGrid

        /// <summary>
        ///     Cambio de página
        /// </summary>
        /// <param name="source">
        ///     Viene del evento
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void dgEvaluacionFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Errors go through UtilHGPrc.EventoCatch with module "ED", and the text it returns is
            // shown in lblMensajes; both catch blocks do the same thing.
            try
            {
                this.lblMensajes.Text = "";
                if (this.Page.IsPostBack)
                {
                    // Sets the new page before reloading, so the rebuilt data is shown at the page
                    // the user picked.
                    dgEvaluacionFlt.CurrentPageIndex = e.NewPageIndex;
                    CargarDataGrid();
                }
            }
            catch (AppDomainUnloadedException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
            }

            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionMOdeloFltUC");
            }
        }

        /// <summary>
        ///     Evento btnBuscar_Click
        /// </summary>
        /// <param name="sender">
        ///     Viene del evento
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMsg = string.Empty;



            // Clears the previous message and reloads. CargarDataGrid does all the validation and
            // writes its own errors to lblMensajes.
            if (lblMensajes.Text != "")
                lblMensajes.Text = "";

            if (sMsg == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMsg;
        }

        /// <summary>
        ///     Carga la grilla con datos
        /// </summary>
        private void CargarDataGrid()
        {
            // Reads every filter control in turn. The first invalid value writes its message and
            // returns before the grid is reloaded, so the old results stay visible. Absent filters
            // are passed as 0 or an empty string.
            EvaluacionPrc _EvaluacionPrc = new EvaluacionPrc(Motor);
            

            using (EvaluacionBD _evaluacion = new EvaluacionBD(Motor))
            {

                _evaluacion.Seleccionar(0);

                decimal iCodEvaluacion;
                // An empty box gives 0. Text that Validar.EsNumero accepts is parsed, so "25"
                // gives 25m. Any other text stops loading with a message.
                if (txtCodEvaluacion.Text != "")
                {
                    if (Validar.EsNumero(txtCodEvaluacion.Text))
                        iCodEvaluacion = Decimal.Parse(txtCodEvaluacion.Text);
                    else
                    {
                        lblMensajes.Text = "No es válido el código de evaluación.";
                        return;
                    }
                }
                else
                {
                    iCodEvaluacion = 0;
                }


                decimal iCodEvaluacionClase;
                if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                {
                    if (Validar.EsNumero(ddlEvaluacionClase.SelectedItem.Value.ToString()))
                        iCodEvaluacionClase = Decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    else
                    {
                        lblMensajes.Text = "No es válido el código de evaluación.";
                        return;

                    }
                }
                else
                    iCodEvaluacionClase = 0;

                decimal iCodEvaluacionTipo;

                // The type list is empty until a class has been chosen, and SelectedItem would
                // then be null; this count check sends 0 in that case.
                if (ddlCodEvaluacionTipo.Items.Count > 0)
                {
                    if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                    {
                        if (Validar.EsNumero(ddlCodEvaluacionTipo.SelectedItem.Value.ToString()))
                            iCodEvaluacionTipo = Decimal.Parse(ddlCodEvaluacionTipo.SelectedItem.Value.ToString());
                        else
                        {
                            lblMensajes.Text = "No es válido el código de evaluación.";
                            return;
                        }
                    }
                    else
                        iCodEvaluacionTipo = 0;
                }
                else
                    iCodEvaluacionTipo = 0;

                string sFechaDesde;
                // Dates are passed on as the typed text once Validar.EsFecha accepts them; an
                // empty box passes an empty string.
                if (txtDesde.Text != "")
                {
                    if (Validar.EsFecha(txtDesde.Text))
                        sFechaDesde = txtDesde.Text;
                    else
                    {
                        lblMensajes.Text = "La fecha de inicio no es valida.";
                        return;
                    }
                }
                else
                    sFechaDesde = "";

                string sFechaHasta;
                if (txtHasta.Text != "")
                {
                    if (Validar.EsFecha(txtHasta.Text))
                        sFechaHasta = txtHasta.Text;
                    else
                    {
                        lblMensajes.Text = "La fecha de fin no es valida.";
                        return;
                    }
                }
                else
                    sFechaHasta = "";



                // The five values are passed in this order: code, class, type, from-date, to-date.
                // The result is handed to the filter control, which holds the data for the grid.
                FiltroEstandarUC1.CargarDatosCommand(_EvaluacionPrc.CargarGrid(iCodEvaluacion, iCodEvaluacionClase,iCodEvaluacionTipo ,sFechaDesde,sFechaHasta));

            }

            // Columns 2, 3 and 4 are shown on every load. The grid must have at least five
            // columns, or the indexer throws.
            var gridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
            //Forzamos que se muestren las columnas

            gridView.Columns[2].Visible = true;
            gridView.Columns[3].Visible = true;
            gridView.Columns[4].Visible = true;


            // Binding after the visibility changes makes the rows render with those columns, and
            // it raises FiltroEstandarUC1_Filtro_RowDataBound for each row.
            gridView.DataBind();


        }

        /// <summary>
        ///     Evento lkbNuevo_Click
        /// </summary>
        /// <param name="sender">
        ///     Viene del evento
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // Stores insert mode in the session for the edit screen, then leaves this page for
            // EvaluacionUC with Modo=I.
            this.Session["Navegar"] = new Navegar(EVROLIN.HG.Web.enumModoNavegar.I);
            Response.Redirect("Default.aspx?IdMenu=EDEV&IdControl=ED/EvaluacionUC&Modo=I");
        }


        /// <summary>
        ///     Evento eliminar registro
        /// </summary>
        /// <param name="source">
        ///     Viene del evento
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void dgEvaluacionFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell 5 holds the evaluation code in the DataGrid layout. A failed parse or delete is
            // caught below and its message shown; a successful delete reloads the grid with the
            // current filters.
            string sEvaluacion = e.Item.Cells[5].Text;

            try
            {
                using (EvaluacionBD _evaluacionBd = new EvaluacionBD(Motor))
                {
                    _evaluacionBd.Borrar(Decimal.Parse(sEvaluacion));
                    CargarDataGrid();
                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        ///     Evento update registro
        /// </summary>
        /// <param name="source">
        ///     Viene del evento
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void dgEvaluacionFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Sends the cell 5 code as Consecutivo in update mode. Navegar also carries this
            // page's path and query.
            string scodEvaluacion = e.Item.Cells[5].Text;
            Session["Navegar"] = new Navegar(EVROLIN.HG.Web.enumModoNavegar.U, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDEV&IdControl=ED/EvaluacionUC&Modo=U&Consecutivo=" + scodEvaluacion);
        }

        /// <summary>
        /// Evento Init del userControl
        /// </summary>
        /// <param name="sender">No se usa</param>
        /// <param name="e">No se usa</param>
        private void EvaluacionFltUC_Init(object sender, EventArgs e)
        {
            //Nos creamos un motor
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Runs once per GridView row. Every button starts disabled and is enabled only when the
        /// row qualifies. Comparisons ignore case. For example, state "r", previous-version flag
        /// "N" and type "Anual" enable delete, assign and reverse. State "A" enables only close.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Positions are looked up on every data row, so column order can change without
                // touching this code, as long as the reserved names stay the same.
                var iPosicionEstado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
                var iEsVersionesAnteriores = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESVERSIONANTERIOR");
                var iTipo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("EVALUACIONTIPO");
                 




                var sEstado = e.Row.Cells[iPosicionEstado].Text;
                var sEsVersionAnterior = e.Row.Cells[iEsVersionesAnteriores].Text;
                var sTipo = e.Row.Cells[iTipo].Text;

                //Botón Eliminar
                var btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                // Delete is allowed only in state "R", and it shows the delete confirmation before
                // posting back.
                btnEliminar.Enabled = false;
                if (string.Compare(sEstado, "R", true) == 0)
                {
                    btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    btnEliminar.Enabled = true;
                }

                //Botón Iniciar Proceso
                var btnIniciarProceso = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                btnIniciarProceso.Enabled = false;
                btnIniciarProceso.Text = "Asignar";
                // Assign also needs the row not to be a previous version ("N") and its type text
                // not to equal "Inferior a un año"; those rows keep the button disabled.
                if (string.Compare(sEstado, "R", true) == 0 && string.Compare(sEsVersionAnterior, "N", true) == 0 && string.Compare(sTipo,"Inferior a un año",true) != 0)
                {
                    btnIniciarProceso.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso asignará a la evaluación los empleados que cumplen con los criterios.\\n\\n Asegurese de haber revisado la parametrización necesaria."));
                    btnIniciarProceso.Enabled = true;
                    btnIniciarProceso.Text = "Asignar";
                }

                //Botón Reversar
                var btnReversar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                btnReversar.Text = "Reversar";
                btnReversar.Enabled = false;
                // Reverse uses the same state and version rules as assign but ignores the type, so
                // a "Inferior a un año" row in state "R" can be reversed but not assigned.
                if (string.Compare(sEstado, "R", true) == 0 && string.Compare(sEsVersionAnterior, "N", true) == 0)
                {
                    btnReversar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso eliminará TODOS los empleados asociados a la Evaluación.\\n ¿Esta seguro de realizar este proceso?"));
                    btnReversar.Enabled = true;
                }

                //Botón Cerrar
                var btnCerrar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                btnCerrar.Enabled = false;
                btnCerrar.Text = "Cerrar";
                // Close is available only in state "A", after the user confirms.
                if (string.Compare(sEstado, "A", true) == 0)
                {
                    btnCerrar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Cerrar la Evaluacion?"));
                    btnCerrar.Enabled = true;
                    btnCerrar.Text = "Cerrar";
                }

            }
        }

        /// <summary>
        /// Applies the same button rules to the DataGrid using fixed cells: 12 is the state, 13 the
        /// previous-version flag and 7 the type text. Here the comparisons are case-sensitive.
        /// Header and footer items are skipped by the item-type checks.
        /// </summary>
        private void dgEvaluacionFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            //Botón Eliminar de la grilla
            if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
                (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))
            {
                var btnEliminar = (LinkButton)e.Item.Cells[4].FindControl("cmdEliminar");
                btnEliminar.Enabled = false;
                if (e.Item.Cells[12].Text == "R")
                {
                    btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    btnEliminar.Enabled = true;
                }

            }
            //Botón Cerrar de la grilla
            if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
                (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))
            {

               
                var btnCerrar = (LinkButton)e.Item.Cells[4].FindControl("cmdCerrar");
                btnCerrar.Enabled = false;
                if (e.Item.Cells[12].Text == "A")
                {
                    btnCerrar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Cerrar la Evaluacion?"));
                    btnCerrar.Enabled = true;
                }

            }

            //Botón Iniciar Proceso de la grilla
            if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
                (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))
            {
                var btnIniciarProceso = (LinkButton)e.Item.Cells[4].FindControl("lnkbIniciarProceso");
                btnIniciarProceso.Enabled = false;
                if (e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N" && e.Item.Cells[7].Text != "Inferior a un año")
                {
                    btnIniciarProceso.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso asignará a la evaluación los empleados que cumplen con los criterios.\\n\\n Asegurese de haber revisado la parametrización necesaria."));
                    btnIniciarProceso.Enabled = true;
                }

            }
            //Botón Reversar de la grilla
            if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) ||
                (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem))
            {
                // The reverse button is looked up from cell 3, while the other three come from
                // cell 4.
                var btnReversar = (LinkButton)e.Item.Cells[3].FindControl("lnkbReversar");
                btnReversar.Enabled = false;
                if (e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N")
                {
                    btnReversar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso eliminará TODOS los empleados asociados a la Evaluación.\\n ¿Esta seguro de realizar este proceso?"));
                    btnReversar.Enabled = true;
                }

            }
        }

        #region Eventos Botones Especiales



        /// <summary>
        /// Closes an evaluation only when today is on or after its closing date. For example, if
        /// the closing day is later than today, only the message is shown and nothing is written.
        /// Otherwise CierraEvaluacion runs and the grid is reloaded.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            //Recuperamos el codigo de la evaluación
            string sEvaluacion;
            // Today is turned into text with the current culture's short date pattern and parsed
            // back with Fecha.ParseFecha, so both sides are compared as dates by the same parser.
            string sFechaHoy = DateTime.Now.ToShortDateString();
            string sFechaCierre;
            var iPosicionEvaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
            var iPosicionFechaCierre = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHACIERRE");

            sEvaluacion = gridViewRow.Cells[iPosicionEvaluacion].Text;
            sFechaCierre = gridViewRow.Cells[iPosicionFechaCierre].Text;

            if (Fecha.ParseFecha(sFechaHoy) < Fecha.ParseFecha(sFechaCierre))
                lblMensajes.Text = "La evaluación no puede cerrarse antes de la fecha programada.";
            else
            {
                using (EvaluacionBD _evaluacionBd = new EvaluacionBD(Motor))
                {
                    _evaluacionBd.CierraEvaluacion(Decimal.Parse(sEvaluacion));
                    CargarDataGrid();
                }
            }



        }

        /// <summary>
        /// Reverses the row's evaluation and shows the message text that ReversarEvaluacion
        /// returns. Exceptions are not caught in this handler.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            //Recuperamos el codigo de la evaluación
            string sEvaluacion;
            var iPosicionEvaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
            sEvaluacion = gridViewRow.Cells[iPosicionEvaluacion].Text;
            using (EvaluacionPrc _EvaluacionPrc = new EvaluacionPrc(Motor))
            {
                lblMensajes.Text = _EvaluacionPrc.ReversarEvaluacion(Convert.ToDecimal(sEvaluacion));
            }

        }

        /// <summary>
        /// Starts assigning employees to the row's evaluation and then goes to the process status
        /// screen. Configuration 142 (default "N") decides whether the work runs here or is
        /// recorded as a pending process.
        /// </summary>
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            //Recuperamos el codigo de la evaluación
            string sEvaluacion;
            var iPosicionEvaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
            sEvaluacion = gridViewRow.Cells[iPosicionEvaluacion].Text;

            bool bExisteProceso = true; ;
            // Any value other than "S" makes the work run in this request's process.
            bExisteProceso = Motor.LeerConfiguracion(142, "N") != "S";

            if (bExisteProceso)
            {
                EvaluacionPrc _Evaluacion = new EvaluacionPrc(Motor);
                // InicializarAsignacion is called on the same instance before the thread starts.
                // IniciarEvaluacion takes no arguments, so that instance is all the thread is
                // given.
                long Proceso = _Evaluacion.InicializarAsignacion(Convert.ToDecimal(sEvaluacion));
                ThreadStart delegado = new ThreadStart(_Evaluacion.IniciarEvaluacion);
                Thread hiloNomina = new Thread(delegado);
                // The thread is not joined; the redirect below runs at once while the assignment
                // continues in the background.
                hiloNomina.Start();
            }
            else
            {
                string sDescripcion = string.Format("Procesando asignación a Evaluación {0}", sEvaluacion.ToString());
                //Creamos un parámetro para guardar la evaluación
                ParamAsignacion _Parametro = new ParamAsignacion(Convert.ToDecimal(sEvaluacion));

                //Serializamos la evaluación
                string sParametros = EVROLIN.HG.Comun.Xml.Serializar(_Parametro);

                using (ProcesoEstadoBD _proceso = new ProcesoEstadoBD(Motor))
                {
                    // Records the work as a process row with type "AED" and the XML-serialized
                    // ParamAsignacion holding the evaluation code.
                    _proceso.Insertar(sDescripcion, "AED", sParametros);
                }
            }

            // Always uses IdMenu=PR, while the DataGrid version keeps the current IdMenu.
            Response.Redirect("Default.aspx?IdMenu=PR&IdControl=HG/ProcesoEstadoUC");
        }

        #endregion

        /// <summary>
        /// Paging commands are skipped. Every other command parses cell 5 as the evaluation code,
        /// so a non-numeric cell ends up in the catch blocks. "IniciarProceso" follows the same two
        /// paths as Filtro_BtnConsultarPersonalizado_Click, and "Reversar" shows
        /// ReversarEvaluacion's message.
        /// </summary>
        protected void dgEvaluacionFlt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (e.CommandName != "Page")
                {
                    //Recuperar el código de la evaluación seleccionada
                    decimal iEvaluacion = decimal.Parse(e.Item.Cells[5].Text);

                    if (e.CommandName == "IniciarProceso")
                    {
                        bool bExisteProceso = true; ;
                        bExisteProceso = Motor.LeerConfiguracion(142, "N") != "S";

                        if (bExisteProceso)
                        {
                            EvaluacionPrc _Evaluacion = new EvaluacionPrc(Motor);
                            long Proceso = _Evaluacion.InicializarAsignacion(iEvaluacion);
                            ThreadStart delegado = new ThreadStart(_Evaluacion.IniciarEvaluacion);
                            Thread hiloNomina = new Thread(delegado);
                            hiloNomina.Start();
                        }
                        else
                        {
                            string sDescripcion = string.Format("Procesando asignacion a Evaluación {0}", iEvaluacion.ToString());
                            //Creamos un parámetro para guardar la evaluación
                            ParamAsignacion _Parametro = new ParamAsignacion(iEvaluacion);

                            //Serializamos la evaluación
                            string sParametros = EVROLIN.HG.Comun.Xml.Serializar(_Parametro);

                            using (ProcesoEstadoBD _proceso = new ProcesoEstadoBD(Motor))
                            {
                                _proceso.Insertar(sDescripcion, "AED", sParametros);
                            }
                        }
                        // Keeps the current request's IdMenu when going to the process status
                        // screen.
                        Response.Redirect("Default.aspx?IdMenu=" + this.Page.Request.Params["IdMenu"] + "&IdControl=HG/ProcesoEstadoUC");
                    }
                    else if (e.CommandName == "Reversar")
                    {
                        using (EvaluacionPrc _EvaluacionPrc = new EvaluacionPrc(Motor))
                        {
                            lblMensajes.Text = _EvaluacionPrc.ReversarEvaluacion(iEvaluacion);
                        }
                    }
                }

            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionFltUC");
            }
        }

        /// <summary>
        /// Used as the close action for the DataGrid. Cell 5 is the code and cell 11 the closing
        /// date, and the same rule as FiltroEstandarUC1_Filtro_BtnOpcional2_Click applies: no
        /// closing before that date.
        /// </summary>
        private void dgEvaluacionFlt_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            //Recuperamos el codigo de la evaluación
            string sEvaluacion;
            sEvaluacion = e.Item.Cells[5].Text;

            //Recupermaos la fecha de cierre de la evaluacion que viene formateada dd/mm/yyyy
            string sFechaCierre;
            string sFechaHoy = DateTime.Now.ToShortDateString();
            sFechaCierre = e.Item.Cells[11].Text;

            if (Fecha.ParseFecha(sFechaHoy) < Fecha.ParseFecha(sFechaCierre))
                lblMensajes.Text = "La evaluación no puede cerrarse antes de la fecha programada.";
            else
            {
                using (EvaluacionBD _evaluacionBd = new EvaluacionBD(Motor))
                {
                    _evaluacionBd.CierraEvaluacion(Decimal.Parse(sEvaluacion));
                    CargarDataGrid();
                }
            }
        }

        private void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
                {
                    // The class value is parsed as Int32 here, while CargarDataGrid parses the
                    // same value as decimal.
                    int ietcCOdigo = Int32.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    //Tipo_evaluacion
                    EvbeLio.ED.BD.EvaluacionDesempeno _EvaluacionDesempeno = new EvbeLio.ED.BD.EvaluacionDesempeno(this.Motor);

                    string condicion = _EvaluacionDesempeno.Get_TiposEvaluacion(ietcCOdigo);
                    EvaluacionTipoLsSel _EvaluacionTipo = new EvaluacionTipoLsSel(Motor, true, condicion);

                    _EvaluacionTipo.CargarDatos();
                    ddlCodEvaluacionTipo.DataSource = _EvaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = _EvaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = _EvaluacionTipo.DataValueField;
                    ddlCodEvaluacionTipo.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Looks up the description for the typed code. Empty text clears both the message and the
        /// description. A numeric code that is found shows its description. A numeric code that is
        /// not found, or non-numeric text such as "abc", leaves the description empty and shows "La
        /// evaluación no existe.".
        /// </summary>
        private void txtCodEvaluacion_TextChanged(object sender, EventArgs e)
        {
            string sDescrip = "";
            if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text))
                sDescrip = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
            lblMensajes.Text = "";
            txtEvaluacion.Text = "";
            string sMensajes = "";
            if ((txtCodEvaluacion.Text == "" || !Validar.EsNumero(txtCodEvaluacion.Text)) && txtEvaluacion.Text !="")
                sMensajes = "El código de la evaluación no es válido.";
            txtEvaluacion.Text = "";
            if (sMensajes == "" && txtCodEvaluacion.Text != "")
            {
                if (sDescrip == "")
                    sMensajes = "La evaluación no existe.";
                else
                {
                    txtEvaluacion.Text = sDescrip;
                }
            }
            lblMensajes.Text = sMensajes;

        }

        protected void txtDesde_TextChanged(object sender, EventArgs e)
        {

        }

        #endregion

        #region IUserControlDatos Members

        /// <summary>
        ///     Implementación de la interfaz IUserControlDatos
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        ///     Elimina la evaluación indicada
        /// </summary>
        /// <param name="ParametrosReservados">
        ///     El registro a Borrar
        /// </param>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            // ParametrosReservados must contain "CODEVALUACION"; this lookup is outside the try,
            // so a missing key throws to the caller.
            var sEvaluacion = ParametrosReservados["CODEVALUACION"];

            try
            {
                using (EvaluacionPrc _evaluacionPrc = new EvaluacionPrc(Motor))
                {
                    _evaluacionPrc.Eliminar(sEvaluacion);
                    CargarDataGrid();
                    lblMensajes.Text = "Se ha eliminado la evaluación " + sEvaluacion;
                }
            }
            catch (Exception ex)
            {
                // On failure this sets ValidarEliminar on the filter control to false and shows
                // the error. The grid is reloaded only after a successful delete.
                this.FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = ex.Message;
            }


        }

        public override void Exportar()
        {

            // Export is handed to the filter control, which holds the loaded results.
            this.FiltroEstandarUC1.Exportar();

        }

        public override void Descargar(Dictionary<String, String> ParametrosReservados)
        {
        }

        #endregion
    }
}
