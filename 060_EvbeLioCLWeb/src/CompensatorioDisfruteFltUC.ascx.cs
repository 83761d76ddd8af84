using System;
using System.Data;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
    public class CompensatorioDisfruteFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        private Motor Motor; //Clases que realizan transacciones contra la BD

        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtFechaLiquidacion;
        protected DropDownList ddlTipoDisfrute;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Load de la pagina actual
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Registra la función javascript para preguntar al usuario si realmente desea eliminar el item seleccionado
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            //Registra la función javascript para poder hacer el POSTBack de la página filtro
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            //Hace el llamado de busqueda de la funcion par el empleado
            btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl(string.Empty, this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
			//Eventos a los que reacciona la página actual
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.CompensatorioDisfruteFltUC_Init);
		}

        /// <summary>
        /// Realiza la consulta de datos coincidentes con los parametros de búsqueda filtrados por el
        /// usuario y genera el resumen de la búsqueda
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // This is cleared first so a message from an earlier failure does not stay beside
                // fresh results.
                lblMensajes.Text = "";
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
        }

        /// <summary>
        /// Muestra los datos que zcunmple con los criterios de búsqueda en el DataGrid FiltroEstandarUC1
        /// y muestra además un resumen de la consultad
        /// </summary>
        private void CargarDataGrid()
        {
            //Asignando variables de busqueda
            object Empleado = DBNull.Value, Nombre = DBNull.Value, TipoDisfrute = DBNull.Value, Fecha = DBNull.Value;

            //Valida el formulario de la pantalla filtro
            ValidarFormulario();

            //Asigna los datos para ser enviados al store procedure
            if (txtCodEmpleado.Text != "")
                Empleado = txtCodEmpleado.Text;
            else
                if (txtEmpleado.Text!= "")
                    Nombre = txtEmpleado.Text;

            // The date is passed as the typed text. ValidarFormulario has already checked that it
            // is a date.
            if (txtFechaLiquidacion.Text != "")
                Fecha = txtFechaLiquidacion.Text;

            // "ND" sends no type filter.
            if (ddlTipoDisfrute.SelectedValue != "ND")
                TipoDisfrute = ddlTipoDisfrute.SelectedValue;

            //Carga los datos en el datagrid con los criterios de filtro
            using (CompensatorioDisfrutePrc clsBD = new CompensatorioDisfrutePrc(Motor))
            {
                IDbCommand dbComando;
                // Criteria left unset are sent as DBNull. Empleado and Nombre are never both set:
                // the code wins, and the name is sent only when no code is given.
                dbComando = clsBD.CargarFiltro(Empleado, Nombre, TipoDisfrute, Fecha);
                FiltroEstandarUC1.CargarDatosCommand(dbComando);
            }
        }

        /// <summary>
        /// Valida el formulario de la página
        /// </summary>
        private void ValidarFormulario()
        {
            // These rules run before anything is sent. Each failure throws ApplicationException,
            // and btnBuscar_Click shows it in lblMensajes.
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El codigo de empleado NO es valido");

            // A code with an empty name means txtCodEmpleado_TextChanged found no employee,
            // because it empties the name before each lookup.
            if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                throw new ApplicationException("El empleado NO existe");

            if (txtFechaLiquidacion.Text != "" && !Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La fecha de liquidacion NO es valida");
        }

        /// <summary>
        /// Evento Init de la página actual 
        /// </summary>
        private void CompensatorioDisfruteFltUC_Init(object sender, System.EventArgs e)
        {
            //Se inician las variables requeridas para esta página
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Permite mandar a la pagina CRUD para insertar un disfrute.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // This is set before the redirect because Response.Redirect ends the response and
                // nothing after it runs.
                Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
                Response.Redirect("Default.aspx?IdMenu=CLCODE&IdControl=CL/CompensatorioDisfruteUC&Modo=I");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
        }

        /// <summary>
        /// Evento que carga el nombre del empleado en base al codigo
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The name is emptied before the lookup so an unknown or invalid code leaves no
                // stale name. ValidarFormulario then reports it as a missing employee.
                txtEmpleado.Text = "";
                if (txtCodEmpleado.Text != "")
                {
                    //Validando que el codigo es un numero
                    if (!Validar.EsNumero(txtCodEmpleado.Text))
                        throw new ApplicationException("El codigo del empleado NO es valido");
                    using (CompensatorioDisfruteBD clsBD = new CompensatorioDisfruteBD(Motor))
                    {
                        txtEmpleado.Text = clsBD.CargarEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    }
                    if (txtEmpleado.Text == "")
                        throw new ApplicationException("El empleado NO existe");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
        }

        #region IUserControl Miembros
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";
                //Obteniendo parametros necesarios para consultar registro
                decimal NumVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
                decimal Secuencia = decimal.Parse(ParametrosReservados["SECUENCIA"]);
                string TipoDisfrute = ParametrosReservados["TIPODISFRUTE"];
                //Eliminando disfrute actual a traves de la clase CompensatorioDisfrutePrc.cs
                using (CompensatorioDisfrutePrc clsBD = new CompensatorioDisfrutePrc(Motor))
                {
                    clsBD.Eliminar(NumVinculacion, Secuencia, TipoDisfrute);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
        #endregion
    }
}
