/*
 * Drives the search screen for employee "vinculación" records. On every request it may hide the
 * calendar and vacation-method filter sections, depending on two configuration flags. On the first
 * request only, it fills four dropdowns. The search button validates the employee code and dates
 * and requires at least one filter. It then asks VinculacionPrc for a command, which
 * FiltroEstandarUC1 loads, sorts and binds. The row-bound handler then enables the delete,
 * contract and revert buttons row by row, using the two fields banderaInactivo and
 * posicionRegistro to carry state between rows. Motor is built from the session certificate during
 * Init, and every later handler depends on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Overrides Configuracion, Eliminar, Exportar and Descargar from IUserControlFiltro. Loading,
    /// sorting and exporting the grid are left to the embedded FiltroEstandarUC1.
    /// </summary>
    public class VinculacionFltUC : IUserControlFiltro
    {
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtFechaIngresoNomina;
        protected TextBox txtFechaIngresoEmpresa;
        protected DropDownList ddlCodVinculacionCategoria;
        protected DropDownList ddlCodVinculacionEstado;
        protected DropDownList ddlCodCalendario;
        protected DropDownList ddlCodMetodoVacaciones;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected DropDownList ddlEstadoRetiro;
        protected CheckBox chkHistorico;
        /// <summary>
        /// Only assigned in VinculacionFltUC_Init, so it is null for any code that runs before the
        /// Init event.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        // Variable  bandera, controla que solo se encuentre un elemento inactivo
        decimal banderaInactivo = 0;
        // Variable posición del registro inactivo
        decimal posicionRegistro = 0;

        /// <summary>
        /// Script registration and section hiding repeat on every request. Dropdown binding happens
        /// only on the first request, and the message label is cleared last.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Registrrar Rutinas Javascript
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());


            //Rutina para los botonoes de la consultas
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Both settings default to "N", and the comparison below is an exact match on "S". Any
            // other stored value, including "s", leaves the section visible.
            string OcutarCalendario = this.Motor.LeerConfiguracion2("OCUL_CALEN_VIN", "N");
            string OcultarMetodoVacaciones = this.Motor.LeerConfiguracion2("OCUL_MVAC_VIN", "N");

            // Hiding is done in the browser through a startup script. Startup scripts are not kept
            // across postbacks, so this must run on every request, not just the first.
            if (OcutarCalendario == "S")
                OcultarSeccion("bloque-calendario-filtro");
            if (OcultarMetodoVacaciones == "S")
                OcultarSeccion("bloque-metodo-vacaciones-filtro");

            // Binding only on the first request lets the dropdowns keep the user's selections from
            // view state. Rebinding on a postback would reset the selections that
            // ValidarCondicionFiltro and CargarDataGrid read.
            if (!this.Page.IsPostBack)
            {
                //Cargar Categoria Vinculacion
                BD.VinculacionCategoriaLsSel LsSelVinculacionCategoria = new VinculacionCategoriaLsSel(this.Motor, true, false);
                // CargarDatos fills the list before its DataSource, text field and value field are
                // copied to the dropdown. The same load-then-bind sequence repeats for each of the
                // four lists.
                LsSelVinculacionCategoria.CargarDatos();
                ddlCodVinculacionCategoria.DataSource = LsSelVinculacionCategoria.DataSource;
                ddlCodVinculacionCategoria.DataTextField = LsSelVinculacionCategoria.DataTextField;
                ddlCodVinculacionCategoria.DataValueField = LsSelVinculacionCategoria.DataValueField;
                ddlCodVinculacionCategoria.DataBind();

                //Cargar Estados Vinculacion
                BD.VinculacionEstadoLsSel LsSelVinculacionEstado = new VinculacionEstadoLsSel(this.Motor, true);
                LsSelVinculacionEstado.CargarDatos();
                ddlCodVinculacionEstado.DataSource = LsSelVinculacionEstado.DataSource;
                ddlCodVinculacionEstado.DataTextField = LsSelVinculacionEstado.DataTextField;
                ddlCodVinculacionEstado.DataValueField = LsSelVinculacionEstado.DataValueField;
                ddlCodVinculacionEstado.DataBind();

                //Cargar Metodo Vacaciones
                BD.MetodoVacacionesLsSel LsSelMetodoVacaciones = new MetodoVacacionesLsSel(this.Motor, true);
                LsSelMetodoVacaciones.CargarDatos();
                ddlCodMetodoVacaciones.DataSource = LsSelMetodoVacaciones.DataSource;
                ddlCodMetodoVacaciones.DataTextField = LsSelMetodoVacaciones.DataTextField;
                ddlCodMetodoVacaciones.DataValueField = LsSelMetodoVacaciones.DataValueField;
                ddlCodMetodoVacaciones.DataBind();

                //Cargar Calendario
                BD.CalendarioLsSel LsSelCalendario = new CalendarioLsSel(this.Motor, true);
                LsSelCalendario.CargarDatos();
                ddlCodCalendario.DataSource = LsSelCalendario.DataSource;
                ddlCodCalendario.DataTextField = LsSelCalendario.DataTextField;
                ddlCodCalendario.DataValueField = LsSelCalendario.DataValueField;
                ddlCodCalendario.DataBind();
            }

            // Postback events such as btnBuscar_Click run after Load, so the label starts empty
            // for them. btnBuscar_Click relies on this when it reads lblMensajes after
            // ValidarCondicionFiltro.
            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must come first because it subscribes VinculacionFltUC_Init to
            // Init, and base.OnInit is what raises Init. That order creates Motor before Page_Load
            // reads configuration.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VinculacionFltUC_Init);

            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new Action<object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional_Click);

        }

        #region FiltroEstandar


        /// <summary>
        /// Fills txtEmpleado with the value ValidaEmpleado returns, or writes a message. For "123"
        /// with a match, the returned value is shown with no message. For "12a" the message is that
        /// the code is not valid. For empty text, both the name and the message end up blank.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string Codigo = "";

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(this.Motor))
            {
                // The database lookup runs only for non-empty numeric text, so decimal.Parse gets
                // a number. Otherwise Codigo stays "" and the checks below decide the message.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    Codigo = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string Mensaje = "";

            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                Mensaje = "El Código del Empleado no es válido";

            if (Mensaje == "" && txtCodEmpleado.Text != "")
            {
                if (Codigo == "")
                    Mensaje = "El Empleado no existe";
                else
                    txtEmpleado.Text = Codigo;
            }
            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Stores a Navegar in session in new-record mode, carrying the same URL it then redirects
        /// to: the VinculacionUC control in mode I.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            //Mandar la direccion con la que quiere que regresen

            Session["Navegar"] = new Navegar(enumModoNavegar.NuevoRegistro, "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&Modo=I");
        }

        /// <summary>
        /// Writes the message only when all eight criteria are empty: code, both dates, five
        /// dropdowns at index 0, and chkHistorico unchecked. For example, checking only
        /// chkHistorico is enough to avoid the message. The method never clears the label, so its
        /// result is read back through lblMensajes.
        /// </summary>
        public void ValidarCondicionFiltro()
        {
            if (txtCodEmpleado.Text == "")
                if (txtFechaIngresoNomina.Text == "" && txtFechaIngresoEmpresa.Text == "")
                    if (ddlCodVinculacionCategoria.SelectedIndex == 0)
                        if (ddlEstadoRetiro.SelectedIndex == 0)
                            if (ddlCodCalendario.SelectedIndex == 0)
                                if (chkHistorico.Checked == false)
                                    if (ddlCodVinculacionEstado.SelectedIndex == 0)
                                        if (ddlCodMetodoVacaciones.SelectedIndex == 0)
                                            lblMensajes.Text = "se debe llenar como minimo algun campo para el filtro";
        }
        /// <summary>
        /// The checks run in a fixed order and the first failure wins: numeric code, payroll date,
        /// company date, then employee existence. A code of "abc" together with a bad date reports
        /// only the code.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";

            // The trimmed text is written back to the textbox, so CargarDataGrid later sends the
            // trimmed code to the query as well.
            txtCodEmpleado.Text = txtCodEmpleado.Text.Trim();

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(this.Motor))
            {
                // The existence check comes last in the chain. It is reached only once the code
                // has passed EsNumero, so the decimal.Parse inside it receives numeric text.
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    Mensaje = "El Código del Empleado no es válido";

                else if (txtFechaIngresoNomina.Text != "" && !Validar.EsFecha(txtFechaIngresoNomina.Text))
                    Mensaje = "La Fecha Ingreso Nómina no es válida";

                else if (txtFechaIngresoEmpresa.Text != "" && !Validar.EsFecha(txtFechaIngresoEmpresa.Text))
                    Mensaje = "La Fecha Ingreso Empresa no es válida";

                else if (txtCodEmpleado.Text != "" && ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    Mensaje = "El Empleado no existe";
            }

            if (Mensaje == "")
            {
                try
                {
                    using (VinculacionBD VinculacionBD = new VinculacionBD(this.Motor))
                    {
                        ValidarCondicionFiltro();
                        // The label was cleared in Page_Load, so here it is non-empty only if
                        // ValidarCondicionFiltro has just set it. In that case the grid is not
                        // loaded.
                        if (lblMensajes.Text == "")
                        {
                            CargarDataGrid();
                        }

                    }
                }
                catch (ApplicationException ex)
                {
                    // An ApplicationException shows only its message.
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    // Any other exception shows its full text from ToString, which includes the
                    // stack trace.
                    lblMensajes.Text = ex.ToString();
                }
            }
            else
                lblMensajes.Text = Mensaje;
        }
        /// <summary>
        /// Passes the raw textbox text and the selected dropdown values to
        /// VinculacionPrc.CargarFiltro. It sets the sort fields and direction before
        /// CargarDatosCommand, then fixes column visibility and binds the grid.
        /// </summary>
        public void CargarDataGrid()
        {

            using (VinculacionPrc VinculacionPRC = new VinculacionPrc(this.Motor))
            {
                IDbCommand cmd = VinculacionPRC.CargarFiltro(txtCodEmpleado.Text, txtFechaIngresoNomina.Text, txtFechaIngresoEmpresa.Text, ddlCodVinculacionCategoria.SelectedItem.Value, ddlCodVinculacionEstado.SelectedItem.Value, ddlCodCalendario.SelectedItem.Value, ddlCodMetodoVacaciones.SelectedItem.Value, ddlEstadoRetiro.SelectedItem.Value, chkHistorico.Checked);
                // The sort must be set before CargarDatosCommand, which receives the command. Rows
                // are ordered by CODVINCULACIONESTADO and then RETIROFECHA, both descending.
                FiltroEstandarUC1.FiltroCampoOrden = "CODVINCULACIONESTADO,RETIROFECHA";
                FiltroEstandarUC1.FiltroCampoOrdenDireccion = "descending";
                FiltroEstandarUC1.CargarDatosCommand(cmd);

            }

            // Permite editar en el evento RowDataBound
            GridView grilla = (GridView)FiltroEstandarUC1.FiltroRegilla;

            // Col "Opciones"
            grilla.Columns[2].Visible = true;
            // Col "Revertir"
            grilla.Columns[3].Visible = false;
            // Column 3 is shown only when configuration 6424 reads exactly "S". The row handler
            // checks the same setting to label and enable the button inside that column.
            if (this.Motor.LeerConfiguracion(6424, "N") == "S")
            {
                grilla.Columns[3].Visible = true;
            }
            // FiltroEstandarUC1_Filtro_RowDataBound runs for each row during this bind. Because
            // the bind comes last, the column visibility set above is already in place when rows
            // are adjusted.
            grilla.DataBind();
        }

        private void VinculacionFltUC_Init(object sender, EventArgs e)
        {
            // Casts the session value stored under "Certificado". The cast throws if that value
            // holds another type.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Acts only on data rows. It finds the reserved columns by name, gets each row's buttons
        /// by ID, and sets their text, links and enabled state from the row's cell text.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Obtener posiciones para campos reservados que se usarán frecuentemente.
                int posNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                int posNumProcedimiento = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ORIGEN");
                int posEstadoVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODVINCULACIONESTADO");
                int posOpciones = FiltroEstandarUC1.ObtenerPosicionCamposReservados("OPCIONES");

                Button btnFiltroBotonEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                LinkButton btnFiltroBotonEditarPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);

                //Modificar Textos de los botones de la regilla
                btnFiltroBotonEditarPersonalizado.Text = "Contrato";
                // Oculta "Revertir"
                if (this.Motor.LeerConfiguracion(6424, "N") == "S")
                {
                    LinkButton btnFiltroBotonRevertirPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                    btnFiltroBotonRevertirPersonalizado.Text = "Revertir";
                    btnFiltroBotonRevertirPersonalizado.Enabled = false;
                }


                // Valida que lo encontrado en la fila, corresponda al estado buscado y que no haya registros previo
                if (decimal.Parse(e.Row.Cells[posEstadoVinculacion].Text).Equals(2) && banderaInactivo.Equals(0))
                {
                    // Almacena la posicion del registro con estado inactivo
                    posicionRegistro = e.Row.DataItemIndex;
                    // Bandera de control
                    banderaInactivo = banderaInactivo + 1;
                }

                // decimal.Parse needs the NUMVINCULACION cell to hold numeric text. The value
                // feeds the contract lookup and the contract link below.
                decimal NumVinculacion = decimal.Parse(e.Row.Cells[posNumVinculacion].Text);

                //procedimiento de post vinculacion
                decimal vinculacionProceso = e.Row.Cells[posNumProcedimiento].Text.Equals("&nbsp;",
                    StringComparison.OrdinalIgnoreCase) 
                    ? 0 
                    : decimal.Parse(e.Row.Cells[posNumProcedimiento].Text);

                //ocultar el boton eliminar si la vinculacion es cambio fecha contrato
                if (vinculacionProceso != 6) //no cambio fecha contrato
                {
                    // Delete stays enabled only when ORIGEN is 6. An empty cell is rendered by the
                    // grid as "&nbsp;", counts as 0 and disables it.
                    btnFiltroBotonEliminar.Enabled = false;
                    btnFiltroBotonEliminar.Attributes.Remove("onClick");
                }

                // Ocultar desde codigo, el link de consulta en filas con estados diferendes a activo
                if (decimal.Parse(e.Row.Cells[posEstadoVinculacion].Text).Equals(1))
                {

                    // OPCIONES is read as an integer bit set, and only the lowest bit is tested.
                    // With 3, 3 & 1 = 1 enables the contract link; with 2, 2 & 1 = 0 disables it.
                    if ((Convert.ToInt32(e.Row.Cells[posOpciones].Text) & 1) == 1)
                    {
                        using (ContratoBD contratoBD = new ContratoBD(Motor))
                        {
                            string EstadoContrato;

                            // A result of 0 opens ContratoUC in mode "I"; any other value opens it
                            // in mode "U". NumVinculacion is appended to the link's query string
                            // in both cases.
                            decimal NumContrato = contratoBD.VerificarContratoVinculacion(NumVinculacion);
                            if (NumContrato == 0)
                                EstadoContrato = "I";
                            else
                                EstadoContrato = "U";

                            // The link's target is written straight into the href attribute, so
                            // the LinkButton acts as a plain link to the contract page.
                            btnFiltroBotonEditarPersonalizado.Attributes.Add("href", "Default.aspx?IdMenu=PPVI&IdControl=PP/ContratoUC&Modo=" + EstadoContrato + "&NumVinculacion=" + NumVinculacion);
                            btnFiltroBotonEditarPersonalizado.Enabled = true;
                            btnFiltroBotonEditarPersonalizado.Visible = true;

                            // Col "Opciones"
                            e.Row.Cells[2].Visible = true;
                            e.Row.Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        btnFiltroBotonEditarPersonalizado.Attributes.Remove("onClick");
                        btnFiltroBotonEditarPersonalizado.Enabled = false;
                    }
                }
                else
                {
                    // Obtener posición del registro con estado inactivo (anteriormente inactivo)
                    if (banderaInactivo > 0 && e.Row.DataItemIndex == posicionRegistro)
                    {
                        if (this.Motor.LeerConfiguracion(6424, "N") == "S")
                        {
                            // Habilita boton de revertir retiro
                            LinkButton btnFiltroBotonRevertirPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                            btnFiltroBotonRevertirPersonalizado.Enabled = true;
                        }
                    }
                }

                //desabilitar las opciones en caso de que no tenga opciones diferentes a consulta.
                if (e.Row.Cells[posOpciones].Text == "0")
                {
                    btnFiltroBotonEditarPersonalizado.Attributes.Remove("onClick");
                    btnFiltroBotonEditarPersonalizado.Enabled = false;

                    // Col "Opciones"
                    e.Row.Cells[2].Visible = true;
                    e.Row.Cells[2].Enabled = false;
                }
            }
        }

        /// <summary>
        /// Realiza el Reverso del retiro de vinculación
        /// </summary>
        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, System.EventArgs e, GridViewRow gridViewRow)
        {
            // Reads NUMVINCULACION from the clicked row's cell and redirects to the
            // reverse-withdrawal page with it. Any exception is passed to UtilHG.EventoCatch and
            // its message is shown in the label.
            try
            {
                int posNumVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                string NumVinculacion = gridViewRow.Cells[posNumVinculacion].Text;
                Response.Redirect("PP/Vinculacion/ReversoRetiroVinculacion?IdMenu=PPVI&numVinculacion=" + NumVinculacion);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #region IMantenimiento

        /// <summary>
        /// Se encarga de hacer visibles o no los botones para el control
        /// </summary>
        public override void Configuracion()
        {
            // The three flags are passed to the base class unchanged.
            base.ConfigurarBotones(false, true, true);
        }
        /// <summary>
        /// Reads the NUMVINCULACION entry from the reserved parameters, so a missing key throws
        /// before anything is deleted. It then calls Borrar and RedireccionDesdeCRUD with "S" and
        /// "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            decimal NumVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
            using (VinculacionPrc VinculacionPrc = new VinculacionPrc(this.Motor))
            {
                VinculacionPrc.Borrar(NumVinculacion);
                RedireccionDesdeCRUD(null, null, "S", "D");
            }
            #endregion
        }
        public override void Exportar()
        {
            // Export is handled entirely by FiltroEstandarUC1, using whatever data it currently
            // holds.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Builds a script that hides the element with the given id once the DOM has loaded; the
        /// doubled braces are escapes in the interpolated string. The registration key includes the
        /// id, so the calendar and vacation sections register separately. A repeat call for the
        /// same id in one request is registered only once.
        /// </summary>
        private void OcultarSeccion(string elementoId)
        {
            // Aquí se usa la función RegisterStartupScript del ClientScript
            string script =
                $@"
            <script>
                document.addEventListener('DOMContentLoaded', function() {{
                    document.getElementById('{elementoId}').style.display = 'none';
                }});
            </script>";
            Page.ClientScript.RegisterStartupScript(GetType(), "HideSectionScript_" + elementoId, script);
        }
    }
}
