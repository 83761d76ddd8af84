/*
 * Filters and manages vacation processes: the collective variant by default, or simulated
 * vacations when the Caso value is "simulada". Init builds the database engine from the session
 * certificate. Page_Load registers the client confirmation scripts and sets the lookup and filter
 * view for the active variant. A search validates the inputs and passes a command from
 * VacacionesColectivasPrc to FiltroEstandarUC1. Binding then relabels each row's buttons and
 * enables them by the state read from the database. The row actions reverse a process (now, or
 * queued as a process-status record), confirm it to state "H", or open its detail page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Web;
using System.Data;
using EvbeLio.CL.BD;
using System.Threading;
using Xml = EVROLIN.HG.Comun.Xml; // not System.Web.UI.WebControls.Xml


namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Derives from the framework filter base, which supplies Caso, ConfigurarBotones and
    /// RedireccionDesdeCRUD. Configuracion, Eliminar, Exportar and Descargar override its members.
    /// </summary>
    public class VacacionesColectivasFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Label lblCodVacacionesColectivas;
        protected System.Web.UI.WebControls.TextBox txtCodVacacionesColectivas;
        protected System.Web.UI.WebControls.Button btnCodVacacionesColectivas;
        protected System.Web.UI.WebControls.TextBox txtVacacionesColectivas;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaLiquidacion;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        /// <summary>
        /// Shared grid and filter control: it runs the search command, holds the grid and row
        /// buttons, and raises the row events handled below.
        /// </summary>
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Created in the Init handler. Every database call and every error report in this control
        /// goes through it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        /// <summary>
        /// Copied from Caso in Page_Load. "simulada" selects the simulated tables, views,
        /// permissions and URLs, and any other value selects the collective ones. It is set during
        /// Load, so click, TextChanged and data-binding handlers that run after Load see it.
        /// </summary>
        private string scaso;

        #region Formulario.

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered on every request so that the client functions exist before any row
            // button's onclick calls them through ConfirmarReversarIl or ConfirmarConfirmarIl.
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            Page.RegisterStartupScript("ConfirmarReversar", ConfirmarReversar());
            Page.RegisterStartupScript("ConfirmarConfirmar", ConfirmarConfirmar());

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            scaso = Caso;
            // The simulated branch changes the label and the lookup popup and points
            // FiltroEstandarUC1 at the simulated view and filter names. The collective branch only
            // sets the lookup and keeps the filter control's own names.
            if (scaso == "simulada")
            {
                lblCodVacacionesColectivas.Text = "Novedad Vacaciones Simuladas";
                btnCodVacacionesColectivas.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarVacacionesSimuladasConPostBackIl("", txtCodVacacionesColectivas.ClientID, txtVacacionesColectivas.ClientID));
                FiltroEstandarUC1.FiltroVistaManual = "VACACIONESSIMULADAS_VUCL";
                FiltroEstandarUC1.FiltroManual = "VACACIONESSIMULADASFLTUC";

            }
            else
                btnCodVacacionesColectivas.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarVacacionesColectivasConPostBackIl("", txtCodVacacionesColectivas.ClientID, txtVacacionesColectivas.ClientID));

            
        }

        /// <summary>
        /// InitializeComponent attaches the handlers before base.OnInit raises Init, so
        /// VacacionesColectivasFltUC_Init is already subscribed and Motor exists before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodVacacionesColectivas.TextChanged += new System.EventHandler(this.txtCodVacacionesColectivas_TextChanged);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesColectivasFltUC_Init);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new System.Action<Object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<Object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<Object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new System.Action<Object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.Filtro_BtnOpcional2_Click);

        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clears any earlier message so that only this search's error, if any, is shown.
                // Both catch blocks show the text returned by EventoCatch.
                lblMensajes.Text = "";

                ValidarFormulario();
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
        }

        /// <summary>
        /// Empty fields pass. A non-empty code must be numeric and each non-empty date must be
        /// valid. The first bad field throws an ApplicationException, so later fields are not
        /// checked and the grid is not loaded.
        /// </summary>
        private void ValidarFormulario()
        {
            if (txtCodVacacionesColectivas.Text != "" && !Validar.EsNumero(txtCodVacacionesColectivas.Text))
                throw new ApplicationException("El número de proceso de vacaciones " + (scaso == "simulada" ? "simuladas" : "colectivas") + " NO es valido");
            if (txtFechaIni.Text != "" && !Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial NO es valida");
            if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final NO es valida");
            if (txtFechaLiquidacion.Text != "" && !Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La fecha de liquidacion NO es valida");


        }

        /// <summary>
        /// Carga lo que trae el filtro en el DataGrid
        /// </summary>
        private void CargarDataGrid()
        {

            using (VacacionesColectivasPrc Datos = new VacacionesColectivasPrc(Motor))
            {
                IDbCommand commandSql = Datos.CargarFiltro(txtCodVacacionesColectivas .Text,
                    txtFechaIni.Text, txtFechaFin.Text, txtFechaLiquidacion.Text, 
                    ddlEstado.SelectedValue == "(todos)" ? "" : ddlEstado.SelectedValue,scaso);
                // Sets the simulated view names again before loading, matching Page_Load.
                if (scaso == "simulada")
                {
                    FiltroEstandarUC1.FiltroVistaManual = "VACACIONESSIMULADAS_VUCL";
                    FiltroEstandarUC1.FiltroManual = "VACACIONESSIMULADASFLTUC";

                }
                FiltroEstandarUC1.CargarDatosCommand(commandSql);
            }
            // Columns 2 and 3 are shown in both variants and column 4 only in the collective one.
            // DataBind then raises RowDataBound once for each row.
            GridView FiltroGridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
            FiltroGridView.Columns[2].Visible = true;
            FiltroGridView.Columns[3].Visible = true;
            if (scaso != "simulada")
            FiltroGridView.Columns[4].Visible = true;
            FiltroGridView.DataBind();
        }

        private void VacacionesColectivasFltUC_Init(object sender, System.EventArgs e)
        {
            // The certificate comes from Session["Certificado"]. This runs in Init, before
            // Page_Load and every postback handler that uses Motor.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Boton para ir a la ventana de insertar un nuevo registro
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // Stores Buscar_Nuevo navigation in the session, then opens the editor in insert mode.
            // Caso is added only for the simulated variant, so the editor opens the same variant.
            Session["Navegar"] = new Navegar(enumModoNavegar.Buscar_Nuevo);
            if (scaso == "simulada")
                Response.Redirect("Default.aspx?IdMenu=CLNVVCCP&IdControl=CL/VacacionesColectivasUC&Modo=I&Caso=" + scaso);
            else
                Response.Redirect("Default.aspx?IdMenu=CLNVVCCP&IdControl=CL/VacacionesColectivasUC&Modo=I");
            
        }


        /// <summary>
        /// Fills the description box from the typed code. An empty code clears the box and returns
        /// without a message. A non-numeric code raises an error. Otherwise the description is read
        /// from the simulated or the collective table.
        /// </summary>
        private void txtCodVacacionesColectivas_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtVacacionesColectivas.Text = "";
                if (txtCodVacacionesColectivas.Text == "")
                    return;
                if (!Validar.EsNumero(txtCodVacacionesColectivas.Text))
                    throw new ApplicationException("El número de proceso de vacaciones " + (scaso == "simulada" ? "simuladas" : "colectivas") + " no es válido");
                if (scaso == "simulada")
                {
                    using (VacacionesSimuladasBD rDatos = new VacacionesSimuladasBD(Motor))
                    {
                        txtVacacionesColectivas.Text = rDatos.VacacionesSimuladas(Decimal.Parse(txtCodVacacionesColectivas.Text));
                    }

                }
                else
                {
                    
                    using (VacacionesColectivasBD rDatos = new VacacionesColectivasBD(Motor))
                    {
                        txtVacacionesColectivas.Text = rDatos.VacacionesColectivas(Decimal.Parse(txtCodVacacionesColectivas.Text));
                    }
                }
                // An empty description means no process has that code. For example, code 12 with
                // no record leaves the box empty and shows "no existe".
                if (txtVacacionesColectivas.Text == "")
                {
                    throw new ApplicationException("El proceso de vacaciones " + (scaso == "simulada" ? "simuladas" : "colectivas") + " no existe");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
        }


        /// <summary>
        /// Muestra el codigo en la celda del GridView
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //Condiciones
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Finds this row's buttons by the IDs that FiltroEstandarUC1 exposes and gives the
                // three optional ones their captions.
                Button EliminarButton = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                LinkButton Opcional2 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                Opcional2.Text = "Reversar";
                LinkButton Opcional3 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                Opcional3.Text = "Confirmar";
                LinkButton Opcional = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                Opcional.Text = "Gestionar";
                Decimal iCodigo;
                String sEstado;
                int iPos;
                // The code column is found by its reserved field name, which differs by variant.
                // Its cell text is parsed as the process code.
                if (scaso == "simulada")
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESSIMULADAS");
                else
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESCOLECTIVAS");
                iCodigo = Decimal.Parse(e.Row.Cells[iPos].Text);
                // The state is read from the database for each bound row, one query per row,
                // rather than from the grid's ESTADO cell.
                if (scaso == "simulada")
                {

                    using (VacacionesSimuladasBD rDatos = new VacacionesSimuladasBD(Motor))
                    {
                        sEstado = rDatos.Estado(iCodigo);
                    }
                }
                else
                {

                    using (VacacionesColectivasBD rDatos = new VacacionesColectivasBD(Motor))
                    {
                        sEstado = rDatos.Estado(iCodigo);
                    }
                }

                // Delete stays enabled only in state "I". Reversar is enabled only in "P", with a
                // confirmation prompt. Confirmar is disabled only in "H". For example, a row in
                // "P" gets delete disabled and both Reversar and Confirmar enabled with prompts.
                // Gestionar is left enabled in every state.
                if (sEstado != "I")
                    EliminarButton.Enabled = false;
                if (sEstado != "P")
                    Opcional2.Enabled = false;
                else
                    Opcional2.Attributes.Add("onclick", ConfirmarReversarIl());
                if (sEstado == "H")
                    Opcional3.Enabled = false;
                else
                    Opcional3.Attributes.Add("onclick", ConfirmarConfirmarIl());

            }
        }

        /// <summary>
        /// Boton de Consultar personalizado.
        /// </summary>
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, System.EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                lblMensajes.Text = "";

                long lIdProceso;
                Boolean lInmediato;
                string lsXml, sEncabezado;
                decimal lCodigo;
                int iPos;
                if (scaso == "simulada")
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESSIMULADAS");
                else
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESCOLECTIVAS");
                // The process code is taken from the clicked row's reserved code column, which
                // differs by variant.
                lCodigo = Decimal.Parse(gridViewRow.Cells[iPos].Text);
                //Lectura de parametros y validaciones
                lInmediato = Motor.LeerConfiguracion(1057, "N") != "S"; //Confi. Ejec Inmediata
                // With the default "N", or any value other than "S", the reversal runs now. With
                // "S" it is queued as a process-status record.
                if (lInmediato)
                {
                    // InicializarReversar prepares the reversal for this code and variant.
                    // Reversar then runs on a new thread, so the request goes on to the redirect
                    // without waiting. Datos has no using block because that thread still uses it
                    // after this method returns.
                    VacacionesColectivasPrc Datos = new VacacionesColectivasPrc(Motor);
                    lIdProceso = Datos.InicializarReversar(lCodigo,scaso);
                    Thread trd = new Thread(new ThreadStart(Datos.Reversar));
                    trd.Start();
                    

                }
                else
                {
                    //Insercion en tabla proceso estado
                    ParamVacacionesReversar eParams = new ParamVacacionesReversar(lCodigo,scaso);
                    //encabezado
                    
                    lsXml = Xml.Serializar(eParams);
                    // The serialized parameters are stored as a process-status record of type
                    // "VCR".
                    using (EVROLIN.HG.BD.ProcesoEstadoBD rProceso = new EVROLIN.HG.BD.ProcesoEstadoBD(Motor))
                    {


                        // The variant is joined into the format text before {0} is filled. For
                        // code 15 in the collective variant this gives "Reversar Vacaciones
                        // colectivas, Proceso = 15".
                        sEncabezado = String.Format("Reversar Vacaciones "+(scaso == "simulada" ? "simuladas" : "colectivas")+", Proceso = {0}", lCodigo);
                        rProceso.Insertar(sEncabezado, "VCR", lsXml);
                    }


                }

                // Both paths go to the process-status page, where the reversal can be followed.
                base.RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I", null, "S", "I");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
        }

        /// <summary>
        /// Eventos del boton opcional.
        /// </summary>
        private void Filtro_BtnOpcional2_Click(object sender, System.EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                lblMensajes.Text = "";

                Decimal iPrecedente;
                int iPos;
                if (scaso == "simulada")
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESSIMULADAS");
                else
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESCOLECTIVAS");
                // The process code is read from the clicked row's code column.
                iPrecedente = Decimal.Parse(gridViewRow.Cells[iPos].Text);
                if (scaso == "simulada")
                {
                    using (VacacionesSimuladasBD rDatos = new VacacionesSimuladasBD(Motor))
                    {
                        // Permiso is called for update on the variant's entity before the state is
                        // changed to "H".
                        Motor.Seguridad.Permiso("VacacionesSimuladas", "U");
                        rDatos.ActualizarEstado(iPrecedente, "H");
                        
                    }
                }
                else
                {
                    using (VacacionesColectivasBD rDatos = new VacacionesColectivasBD(Motor))
                    {
                        Motor.Seguridad.Permiso("VacacionesColectivas", "U");
                        rDatos.ActualizarEstado(iPrecedente, "H");

                    }
                }
                // Reloads the grid so the confirmed row is rebound. With state "H" its Confirmar
                // button is disabled.
                CargarDataGrid();

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
        }

        /// <summary>
        /// Eventos del boton opcional.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, System.EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                Decimal codigo;
                int iPos,iPosEstado; 
                String estado;
                if (scaso == "simulada")
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESSIMULADAS");
                else
                    iPos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVACACIONESCOLECTIVAS");
                // Reads the code and the grid's ESTADO text from the clicked row and passes both
                // to the detail page in update mode.
                iPosEstado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
                codigo = Decimal.Parse(gridViewRow.Cells[iPos].Text);
                estado = gridViewRow.Cells[iPosEstado].Text;
                // The simulated variant uses a different menu ID and adds Caso. The collective URL
                // has no Caso.
                if (scaso == "simulada")
                    Response.Redirect("Default.aspx?IdMenu=CLSINV&IdControl=CL/VacacionesColectivasDetFltUC&Modo=U&CodVacacionesColectivas=" + codigo.ToString() + "&Estado="+estado+"&Caso="+scaso);
                else
                    Response.Redirect("Default.aspx?IdMenu=CLNVVCCP&IdControl=CL/VacacionesColectivasDetFltUC&Modo=U&CodVacacionesColectivas=" + codigo.ToString() + "&Estado=" + estado);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasFltUC");
            }
        }

        #endregion

        /// <summary>
        /// Función para generar javascript de la confirmación de reversar
        /// </summary>
        public static string ConfirmarReversar()
        {
            // Wraps a client function between Scripts.Encabezado and Scripts.Pie. The function
            // returns the answer to a confirm prompt. In an onclick, "return false" cancels the
            // button's postback, so cancelling the prompt stops the reversal.
            string sScript;
            sScript = Scripts.Encabezado();
            sScript = sScript + "function ConfirmarReversar()\r\n" +
                       "{\r\n" +
                       "  if (confirm('¿Desea reversar el proceso?')==true)\r\n" +
                       "    return (true);\r\n" +
                       "  else\r\n" +
                       "    return (false);\r\n" +
                       "}\r\n";
            sScript = sScript + Scripts.Pie();
            return sScript;
        }

        /// <summary>
        /// Función que retorna invocación para mostrar la ventana de confirmación de reversar
        /// </summary>
        public static string ConfirmarReversarIl()
        {
            // Placed in the onclick of the Reversar row button in RowDataBound. It needs the
            // function registered in Page_Load.
            return "javascript:return ConfirmarReversar();";
        }

        /// <summary>
        /// Función para generar javascript de la confirmación de confirmar
        /// </summary>
        public static string ConfirmarConfirmar()
        {
            // Same pattern as ConfirmarReversar, but for confirmation. The prompt says that the
            // process moves to the historic state.
            string sScript;
            sScript = Scripts.Encabezado();
            sScript = sScript + "function ConfirmarConfirmar()\r\n" +
                       "{\r\n" +
                       "  if (confirm('¿Desea confirmar el proceso, esto implica pasarlo a estado historico?')==true)\r\n" +
                       "    return (true);\r\n" +
                       "  else\r\n" +
                       "    return (false);\r\n" +
                       "}\r\n";
            sScript = sScript + Scripts.Pie();
            return sScript;
        }

        /// <summary>
        /// Función que retorna invocación para mostrar la ventana de confirmación de confirmar
        /// </summary>
        public static string ConfirmarConfirmarIl()
        {
            // Placed in the onclick of the Confirmar row button when the row is not already in
            // "H".
            return "javascript:return ConfirmarConfirmar();";
        }

        #region Aspecto
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }
        #endregion

        #region CRUD
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The code key is chosen by variant, for example "CODVACACIONESCOLECTIVAS" in the
                // collective case.
                lblMensajes.Text = "";
                Decimal lCodigo;
                if (scaso == "simulada")
                    lCodigo = Decimal.Parse(ParametrosReservados["CODVACACIONESSIMULADAS"]);
                else
                    lCodigo = Decimal.Parse(ParametrosReservados["CODVACACIONESCOLECTIVAS"]);

                // The delete runs inside a transaction on Motor and is committed only after Borrar
                // returns.
                Motor.BeginTransaction();
                using (VacacionesColectivasPrc Datos = new VacacionesColectivasPrc(Motor))
                {
                    Datos.Borrar(lCodigo,scaso);
                }
                Motor.CommitTransaction();
            }
            catch
            {
                // Rolls back only if a transaction is open. A failed parse happens before
                // BeginTransaction, so nothing is rolled back then. The exception is rethrown
                // rather than shown in lblMensajes.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        public override void Exportar()
        {
           // Export is handed to the shared filter control.
           FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        
        #endregion
    }
}
