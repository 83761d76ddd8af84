using ClosedXML.Excel;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Web;
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using EVROLIN.HG.Comun;
using EvbeLio.PP.Web;


namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Define la pagina para la adminisitración de tabla o tablas a través de un filtro estandar.
    /// </summary>
    public class InformacionBancariaFltUC : IUserControlFiltro
    {
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodBanco;
        protected Button btnCodBanco;
        protected TextBox txtBanco;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected DropDownList ddlCodCuentaTipo;
        protected CheckBox chkCuentaNomina;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        protected Button btnAgregarTutor;
        protected Panel pnlTutores;
        protected Panel pnlBtnTutor;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected FiltroEstandarUC FiltroEstandarUC2;

        private string sIdMenu;
        private Motor Motor;
        private bool ActivarTutores = false;
        private int CodConfiguracionTutores = 6509; // 6509 - Módulo de Tutores para Hijos Mayores de edad

        /// <summary>
        /// Visualiza la información de los campos de navegación del registro tipo lmisxPage
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis</param>
        /// <param name="e">Variable EventArgs para que el compilador dé error de sintaxis</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.sIdMenu = this.Page.Request.Params["IdMenu"];

            // The fixed keys register each script block once per page even though this runs on
            // every request.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // Each lookup button gets the client IDs of its code and name boxes so the search
            // window can fill both.
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            this.btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", this.txtCodCiudad.ClientID, this.txtCiudad.ClientID));
            this.btnCodBanco.Attributes.Add("onclick", BuscarPPJs.BuscarBanco_THIl("", this.txtCodBanco.ClientID, this.txtBanco.ClientID));

            // Recomputed on every request from configuration 6509; any value other than "S",
            // including the "N" default, turns tutors off.
            if (Motor.LeerConfiguracion(CodConfiguracionTutores, "N" ) != "S")
            { 
                ActivarTutores = false;
            }
            else
            {
                ActivarTutores = true;
            }
            // Runs on every request, postbacks included, and returns at once when no employee code
            // is entered.
            CargarDatosEmpleado();


            // The account type list is bound only on the first request. On postbacks its items and
            // selection come back from view state, so rebinding here would reset the type the user
            // picked.
            if (!this.Page.IsPostBack)
            {
                //Crea el objeto accesador a los datos de la tabla solicitada.
                CuentaTipoLsSel oCuentaTipo = new CuentaTipoLsSel(this.Motor, true);
                oCuentaTipo.CargarDatos();
                this.ddlCodCuentaTipo.DataSource = oCuentaTipo.DataSource;
                this.ddlCodCuentaTipo.DataTextField = oCuentaTipo.DataTextField;
                this.ddlCodCuentaTipo.DataValueField = oCuentaTipo.DataValueField;
                this.ddlCodCuentaTipo.DataBind();
            }


            // Cleared on every request so a message from an earlier postback does not linger.
            lblMensajes.Text = "";


                bool VerEmpleadoExterno = this.Motor.LeerConfiguracion(6425, "N") == "S" ? true : false;
                // Postback data is already loaded at this point, so the text box holds the posted
                // code. The tutor panels appear only with an employee code entered, configuration
                // 6425 not "S" and tutors enabled; any other value, including the "N" default,
                // counts as not "S".
                if (txtCodEmpleado.Text.ToString() == "" || VerEmpleadoExterno || !ActivarTutores)

                {
                    pnlBtnTutor.Visible = false;
                    pnlTutores.Visible = false;
                }
                else
                {
                    pnlBtnTutor.Visible = true;
                    pnlTutores.Visible = true;
                }

        }

        /// <summary>
        /// Crea el objeto Motor del proyecto Personal de Pagar, para realizar la coneccion a la base
        /// de datos.
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis</param>
        /// <param name="e">Variable EventArgs para que el compilador dé error de sintaxis</param>
        private void InformacionBancariaFltUC_Init(object sender, System.EventArgs e)
        {
            //Crea el objeto Motor
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Los eventos de inicialización necesarios para el Diseñador de Web Forms
        /// </summary>
        /// <param name="e">Variable para que el compilador de error de sintaxis</param>
        /// <remarks>Requerido por el Diseñador de Web Forms</remarks>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms
            //
            InitializeComponent();
            // InitializeComponent has to run before base.OnInit, because base.OnInit raises Init
            // and the handler that creates Motor is attached in InitializeComponent; reversing
            // them leaves Motor null in Page_Load.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.InformacionBancariaFltUC_Init);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodBanco.TextChanged += new System.EventHandler(this.txtCodBanco_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.FiltroEstandarUC2.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object, EventArgs, GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC2.Filtro_BtnOpcional2_Click += new Action<object, EventArgs, GridViewRow>(this.Filtro_BtnEliminarPersonalizado_Click);
            this.FiltroEstandarUC2.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
        }

        /// <summary>
        /// Cambiar el label del registros de los botones del grid
        /// </summary>
        /// <param name="arg1">Variable para que el compilador de error de sintaxis</param>
        /// <param name="e">Variable GridViewRowEventArgs para que el compilador dé error de sintaxis.</param>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object arg1, GridViewRowEventArgs e)
        {
            // Attached only to FiltroEstandarUC2, so this labels the tutor grid's buttons, not the
            // main grid. Header and footer rows are skipped because they hold no buttons.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton oCell = (LinkButton)e.Row.FindControl(this.FiltroEstandarUC2.FiltroBotonConsultarPersonalizado);
                oCell.Text = "Consultar";
                LinkButton oCellEliminar = (LinkButton)e.Row.FindControl(this.FiltroEstandarUC2.FiltroBotonOpcional2ID);

                oCellEliminar.Text = "Eliminar";
                // The delete link asks for client-side confirmation before posting back.
                oCellEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }



        /// <summary>
        /// Determina la acción a seguir cuando se de click en el vinculo IK10
        /// </summary>
        /// <param name="arg1">Variable object para que el compilador de error de sintaxis.</param>
        /// <param name="args">Variable EventArgs para que el compilador de error de sintaxis.</param>
        /// <param name="gridViewRow">Variable GridViewRow para que el compilador de error de sintaxis.</param>
        private void Filtro_BtnConsultarPersonalizado_Click(object arg1, EventArgs args, GridViewRow gridViewRow)
        {            
            
           // With no employee code entered the click does nothing. IDMM falls back to IdMenu when
           // the request has none, and the tutor page opens in mode U keyed by the row's
           // CODEMPLEADO and NUMCUENTA reserved columns.
           if (!string.IsNullOrEmpty(this.txtCodEmpleado.Text))
            {
                Page.Response.Redirect("Default.aspx?IdMenu="
                                        + Request["IdMenu"] + "&IdControl="
                                        + "PP/InformacionBancariaTutorUC&IDMM="
                                        + ((Request["IDMM"] != null) ? Request["IDMM"] : Request["IdMenu"])                               
                                        + "&Modo=U&HGA=C&CodEmpleado="
                                        + gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("CODEMPLEADO")].Text
                                        + "&NumCuenta="
                                        + gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("NUMCUENTA")].Text
                                        );
            }
        }

        /// <summary>
        /// Determina la acción a seguir cuando se de click en el vinculo IK11
        /// </summary>
        /// <param name="arg1">Variable object para que el compilador de error de sintaxis.</param>
        /// <param name="args">Variable EventArgs para que el compilador de error de sintaxis.</param>
        /// <param name="gridViewRow">Variable GridViewRow para que el compilador de error de sintaxis.</param>
        private void Filtro_BtnEliminarPersonalizado_Click(object arg1, EventArgs args, GridViewRow gridViewRow)
        {
            try
            {
                using (InformacionBancariaTutorPrc oInformacionBancariaTutorPrc = new InformacionBancariaTutorPrc(this.Motor))
                {
                    using (InformacionBancariaBD oInformacionBancariaBD = new InformacionBancariaBD(this.Motor))
                    {
                        string codEmpleado = oInformacionBancariaBD.VerificacionDatos(gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("NUMCUENTA")].Text);




                        // A delete is refused when the value returned for the account number
                        // equals that same account number. The ApplicationException thrown here is
                        // caught below and shown in lblMensajes, so nothing is deleted and no
                        // redirect happens.
                        if (codEmpleado == gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("NUMCUENTA")].Text)
                            throw new System.ApplicationException("No se puede eliminar, existen registros relacionados.");
                        // Decimal.Parse throws FormatException when the CODEMPLEADO cell is not
                        // numeric; the general catch below turns that into a message.
                        oInformacionBancariaTutorPrc.Borrar(Decimal.Parse(gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("CODEMPLEADO")].Text), gridViewRow.Cells[this.FiltroEstandarUC2.ObtenerPosicionCamposReservados("NUMCUENTA")].Text);
                        // Only reached when Borrar returns without throwing.
                        base.RedireccionDesdeCRUD(null, null, "S", "D");
                        
                    }

                }
            }
            catch (System.ApplicationException err)
            {
                // The ApplicationException catch must stay before the Exception catch, since
                // ApplicationException derives from Exception; both give the same message
                // handling.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "PP", "InformacionBancariaUC");
            }
            catch (Exception err)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "PP", "InformacionBancariaUC");
            }
        }

        /// <summary>
        /// Verificar que el empleado este correcto cuando pierdan el foco el textbox.
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis.</param>
        /// <param name="e">Variable EventArgs para que el compilador de error de sintaxis.</param>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string strNombre = "";

            using (ClasesGeneralesBD oLSel = new ClasesGeneralesBD(Motor))
            {
                // The lookup runs only for a non-empty numeric code, so strNombre stays "" for an
                // empty or non-numeric code.
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                    strNombre = oLSel.ValidaEmpleado(Decimal.Parse(this.txtCodEmpleado.Text));
            }
            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string strMensaje = "";
            // Format wins over existence: "12a" gives "no es válido" with no lookup, while a
            // numeric code with no match gives "no existe". An empty code clears both the name and
            // the message.
            if (this.txtCodEmpleado.Text != "" && !Validar.EsNumero(this.txtCodEmpleado.Text))
                strMensaje = "El Código del Empleado no es válido";
            if (strMensaje == "" && this.txtCodEmpleado.Text != "")
            {
                if (strNombre == "")
                    strMensaje = "El Empleado no existe";
                else
                    this.txtEmpleado.Text = strNombre;
            }
            this.lblMensajes.Text = strMensaje;
        }

        /// <summary>
        /// Verificar que el cod de la ciudad este correcto cuando pierdan el foco de los textbox.
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis.</param>
        /// <param name="e">Variable EventArgs para que el compilador de error de sintaxis.</param>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e)
        {
            string strNombre = "";

            using (ClasesGeneralesBD oLSel = new ClasesGeneralesBD(Motor))
            {
                // Same rules as the employee code check: lookup only for a non-empty numeric code,
                // format error before existence error, empty code clears name and message.
                if (this.txtCodCiudad.Text != "" && Validar.EsNumero(this.txtCodCiudad.Text))
                    strNombre = oLSel.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudad.Text = "";
            string strMensaje = "";
            if (this.txtCodCiudad.Text != "" && !Validar.EsNumero(this.txtCodCiudad.Text))
                strMensaje = "El Código de la Ciudad no es válido";
            if (strMensaje == "" && this.txtCodCiudad.Text != "")
            {
                if (strNombre == "")
                    strMensaje = "La Ciudad no existe";
                else
                    this.txtCiudad.Text = strNombre;
            }
            this.lblMensajes.Text = strMensaje;
        }

        /// <summary>
        /// Verificar que el cod del banco este correcto cuando pierdan el foco de los textbox.
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis.</param>
        /// <param name="e">Variable EventArgs para que el compilador de error de sintaxis.</param>
        private void txtCodBanco_TextChanged(object sender, System.EventArgs e)
        {
            string strNombre = "";

            using (ClasesGeneralesBD oLSel = new ClasesGeneralesBD(Motor))
            {
                // Same rules as the employee code check: lookup only for a non-empty numeric code,
                // format error before existence error, empty code clears name and message.
                if (this.txtCodBanco.Text != "" && Validar.EsNumero(this.txtCodBanco.Text))
                    strNombre = oLSel.ValidaBanco(Decimal.Parse(this.txtCodBanco.Text));
            }
            this.lblMensajes.Text = "";
            this.txtBanco.Text = "";
            string strMensaje = "";
            if (this.txtCodBanco.Text != "" && !Validar.EsNumero(this.txtCodBanco.Text))
                strMensaje = "El Código del Banco no es válido";
            if (strMensaje == "" && this.txtCodBanco.Text != "")
            {
                if (strNombre == "")
                    strMensaje = "El Banco no existe";
                else
                    this.txtBanco.Text = strNombre;
            }
            this.lblMensajes.Text = strMensaje;
        }

        /// <summary>
        /// Carga la tabla dependiendo de los filtros que se le pasen 
        /// </summary>
        /// <param name="sender">Variable para que el compilador de error de sintaxis.</param>
        /// <param name="e">Variable EventArgs para que el compilador de error de sintaxis.</param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string strMensaje = "";
            using (ClasesGeneralesBD oLSel = new ClasesGeneralesBD(Motor))
            {
                // All three formats are checked before any database lookup, so the Decimal.Parse
                // calls in the later branches only ever see numeric text. The first failing check
                // wins and only its message is shown, for example a bad employee code hides a bad
                // bank code.
                if (this.txtCodEmpleado.Text != "" && !Validar.EsNumero(this.txtCodEmpleado.Text))
                    strMensaje = "El Código del Empleado no es válido";
                else if (this.txtCodBanco.Text != "" && !Validar.EsNumero(this.txtCodBanco.Text))
                    strMensaje = "El Código del Banco no es válido";
                else if (this.txtCodCiudad.Text != "" && !Validar.EsNumero(this.txtCodCiudad.Text))
                    strMensaje = "El Código de la Ciudad no es válido";
                else if (this.txtCodEmpleado.Text != "" && oLSel.ValidaEmpleado(Decimal.Parse(this.txtCodEmpleado.Text)) == "")
                    strMensaje = "El Empleado no existe";
                else if (this.txtCodBanco.Text != "" && oLSel.ValidaBanco(Decimal.Parse(this.txtCodBanco.Text)) == "")
                    strMensaje = "El Banco no existe";
                else if (this.txtCodCiudad.Text != "" && oLSel.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text)) == "")
                    strMensaje = "La Ciudad no existe";
            }
            // The grid is reloaded only when every entered code is numeric and exists; empty codes
            // skip both checks.
            if (strMensaje == "")
            {
                try
                {
                    using (InformacionBancariaBD oInformacionBancariaBD = new InformacionBancariaBD(Motor))
                    {
                        this.CargarDataGrid();
                    }
                }
                catch (ApplicationException ap)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ap, "PP", "InformacionBancariaFltUC");
                }

                catch (Exception ex)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaFltUC");
                }
            }
            else
                this.lblMensajes.Text = strMensaje;
        }


        public void btnAgregarTutor_Click(object sender, System.EventArgs e)
        {
            //Vincula a la página con el parámetro que le corresponde

            if (!string.IsNullOrEmpty(this.txtCodEmpleado.Text))
            {
                Page.Response.Redirect("Default.aspx?IdMenu="
                                        + Request["IdMenu"] + "&IdControl="
                                        + "PP/InformacionBancariaTutorUC&IDMM="
                                        + ((Request["IDMM"] != null) ? Request["IDMM"] : Request["IdMenu"])
                                        + "&Modo=I"
                                        + "&HGA=C"
                                        + "&CodEmpleado="
                                        + txtCodEmpleado.Text.ToString()
                                        );
            }
        }


        /// <summary>
        /// Va a la base de datos a buscar la informacion con los filtros.
        /// </summary>
        public void CargarDataGrid()
        {
            using (InformacionBancariaBD oInformacionBancariaBD = new InformacionBancariaBD(this.Motor))
            {
                // Empty text boxes are passed as empty strings, and the payroll checkbox becomes 1
                // when checked and 0 otherwise.
                IDbCommand cmdTmpForeach = oInformacionBancariaBD.CargarFiltro(this.txtCodEmpleado.Text,
                    this.txtCodBanco.Text,
                    this.txtCodCiudad.Text,
                    this.ddlCodCuentaTipo.SelectedItem.Value,
                    chkCuentaNomina.Checked ? 1 : 0
                    );
                FiltroEstandarUC1.CargarDatosCommand(cmdTmpForeach);
            }

            bool VerEmpleadoExterno = this.Motor.LeerConfiguracion(6425, "N") == "S" ? true : false;

            // The tutor grid is filled under the same employee and 6425 conditions as the panel
            // visibility in Page_Load; that visibility also depends on ActivarTutores.
            if (txtCodEmpleado.Text.ToString() != "" && !VerEmpleadoExterno)
            {

                using (InformacionBancariaTutorBD oInformacionBancariaTutorBD = new InformacionBancariaTutorBD(this.Motor))
                {
                    IDbCommand cmdTmp = oInformacionBancariaTutorBD.CargarFiltroEmpleado(this.txtCodEmpleado.Text.ToString());

                    this.FiltroEstandarUC2.FiltroVistaManual = "INFORMACIONBANCARIATUTOR_TPP";
                    this.FiltroEstandarUC2.IdControlManual = "INFORMACIONBANCARIATUTORFLTUC";
                    // The tutor query text is built by appending cmdTmp.CommandText after "WHERE
                    // 1=1", so that text must be empty or start with its own AND condition; the
                    // vista and control IDs are set just before this call so the load uses the
                    // tutor view rather than the main one.
                    this.FiltroEstandarUC2.CargarDatosFrom(" INFORMACIONBANCARIATUTOR_TPP ibt"
                     + " LEFT JOIN banco_th b on b.codbanco = ibt.codbanco"
                     + " LEFT JOIN ciudad_th c on c.codciudad = ibt.codciudad"
                     + " LEFT JOIN cuentatipo_tpp ct on ct.codcuentatipo = ibt.codcuentatipo"
                     + " WHERE 1=1 "
                     + cmdTmp.CommandText, "INFORMACIONBANCARIATUTORFLTUC"
                    );

                    // This runs after the tutor grid is loaded. It hides the grid's standard
                    // consult and delete columns and shows the custom consult and second optional
                    // columns, which InitializeComponent wires to the redirect and delete handlers
                    // below.
                    GridView grvFiltroTmp = (GridView)this.FiltroEstandarUC2.FiltroRegilla;
                    grvFiltroTmp.Columns[FiltroEstandarUC2.FiltroBtnConsultarIndex].Visible = false;
                    grvFiltroTmp.Columns[FiltroEstandarUC2.FiltroBtnEliminarIndex].Visible = false;
                    grvFiltroTmp.Columns[FiltroEstandarUC2.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
                    grvFiltroTmp.Columns[FiltroEstandarUC2.FiltroBtnOpcional2Index].Visible = true;
                }
            }
        }

        public void CargarDatosEmpleado()
        {
            try
            {
                if (txtCodEmpleado.Text == null || string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    return;
                }

                //Crea el objeto accesador a la datos de la tabla solicitada.
                using (new ClasesGeneralesBD(this.Motor))
                {
                    using (InformacionBancariaTutorBD oInformacionBancariaTutorBD = new InformacionBancariaTutorBD(this.Motor))
                    {
                        // Decimal.Parse throws FormatException on a non-numeric code; the catches
                        // below turn that into a message.
                        oInformacionBancariaTutorBD.Seleccionar(Decimal.Parse(txtCodEmpleado.Text));


                        InformacionBancariaTutorDs.InformacionBancariaTutor_TPPDataTable tblInformacionBancariaDatosPersonales =
                            (InformacionBancariaTutorDs.InformacionBancariaTutor_TPPDataTable)oInformacionBancariaTutorBD.DataSource;
                    }
                }
            }
            catch (ApplicationException ap)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ap, "PP", "InformacionBancariaUC");
            }

            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
            }

        }

        /// <summary>
        /// Configura los botones de la página.
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Realiza la eliminacion de los datos del registro
        /// </summary>
        /// <param name="ParametrosReservados">Scripts que poseé el query predefinido en la base de datos</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (InformacionBancariaPrc oInformacionBancariaPrc = new InformacionBancariaPrc(this.Motor))
                {
                    using (InformacionBancariaBD oInformacionBancariaBD = new InformacionBancariaBD(this.Motor))
                    {
                        // A missing CODEMPLEADO or NUMCUENTA key throws KeyNotFoundException,
                        // which the general catch reports.
                        string strCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                        string strNumCuenta = ParametrosReservados["NUMCUENTA"];


                        //Busqueda para informar si existen registros relacionados.
                        string strCodEmpleadoTmp = oInformacionBancariaBD.VerificacionDatos(strNumCuenta);

                        // Same refusal rule as the tutor grid delete: the ApplicationException is
                        // caught below and nothing is deleted.
                        if (strCodEmpleadoTmp == strNumCuenta)
                        {
                            throw new System.ApplicationException("No se puede eliminar, existen registros relacionados.");
                        }

                        oInformacionBancariaPrc.Borrar(Decimal.Parse(strCodEmpleado), strNumCuenta);
                    }
                }
            }
            catch (System.ApplicationException err)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "PP", "InformacionBancariaFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaFltUC");
            }
        }

        /// <summary>
        /// Realiza la exportacion de datos a excel si el Script de exportacion esta correctamente predefinido.
        /// </summary>
        public override void Exportar()
        {
            // Only the main accounts grid is exported; the tutor grid in FiltroEstandarUC2 is not.
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Sin actividad
        /// </summary>
        /// <param name="ParametrosReservados">Variable Dictionary para que el compilador de error de sintaxis.</param>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
