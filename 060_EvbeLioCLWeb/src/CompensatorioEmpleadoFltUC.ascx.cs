/*
 * Filters CompensatorioEmpleado records by process and by employee and shows the results through
 * FiltroEstandarUC1. Motor is created during Init from the session Certificado and is used by
 * every lookup and query. Typing a process or employee code triggers a lookup that fills the
 * matching name box, and ValidarFormulario treats an empty name beside a code as a failed lookup.
 * btnBuscar builds an IDbCommand with CompensatorioEmpleadoPrc.CargarFiltro and hands it to
 * FiltroEstandarUC1. Eliminar deletes by keys from ParametrosReservados, and lkbNuevo opens
 * CompensatorioEmpleadoUC with Modo=I.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    public class CompensatorioEmpleadoFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Created in CompensatorioEmpleadoFltUC_Init from the session Certificado; every lookup,
        /// query, delete and catch block here uses it.
        /// </summary>
        Motor Motor;

        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtCodCompensatorioProceso;
        protected TextBox txtCompensatorioProceso;
        protected TextBox txtCodEmpleado;
        protected Button btnCompensatorioProceso;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        /// <summary>
        /// Receives the filter command from CargarDataGrid and handles displaying and exporting the
        /// results.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// The scripts and client-side search handlers are registered on every request, postbacks
        /// included. Motor already exists here because the Init handler created it.
        /// </summary>
        void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript( "Buscar", BuscarJs.Buscar() );
            btnEmpleado.Attributes.Add( "onclick", BuscarJs.BuscarEmpleadoConPostBackIl( "", txtCodEmpleado.ClientID, txtEmpleado.ClientID ) );
            btnCompensatorioProceso.Attributes.Add("onclick", BuscarJs.BuscarCompensatorioProcesoConPostBackIl("", txtCodCompensatorioProceso.ClientID, txtCompensatorioProceso.ClientID));

        }

        /// <summary>
        /// InitializeComponent attaches the handlers before base.OnInit raises Init, which lets
        /// CompensatorioEmpleadoFltUC_Init create Motor before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es exigida por el diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodCompensatorioProceso.TextChanged += new System.EventHandler(this.txtCodCompensatorioProceso_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            lkbNuevo.Click += new EventHandler(lkbNuevo_Click);
            Load += new EventHandler(Page_Load);
            Init += new EventHandler(CompensatorioEmpleadoFltUC_Init);
        }

        void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }

        /// <summary>
        /// A code takes precedence over a name: each name is passed only when its code is empty. So
        /// with process code 7 and its looked-up name both filled, CargarFiltro gets 7 and DBNull
        /// for the name. Fields left empty reach CargarFiltro as DBNull.Value.
        /// </summary>
        void CargarDataGrid()
        {
            object oCodEmpleado = DBNull.Value;
            object oEmpleado = DBNull.Value;
            object oCodCompensatorioProceso = DBNull.Value;
            object oCompensatorioProceso = DBNull.Value;

            ValidarFormulario();
            if (txtCodCompensatorioProceso.Text != "") oCodCompensatorioProceso = txtCodCompensatorioProceso.Text;
            else if (txtCompensatorioProceso.Text != "") oCompensatorioProceso = txtCompensatorioProceso.Text;

            if (txtCodEmpleado.Text != "") oCodEmpleado = txtCodEmpleado.Text;
            else if (txtEmpleado.Text != "") oEmpleado = txtEmpleado.Text;

            using (CompensatorioEmpleadoPrc dt = new CompensatorioEmpleadoPrc(Motor))
            {
                IDbCommand  Filtro ;
                // The command is built and handed to FiltroEstandarUC1 inside the using block,
                // while dt is still open.
                Filtro = dt.CargarFiltro(oCodCompensatorioProceso, oCompensatorioProceso, oCodEmpleado, oEmpleado);
                FiltroEstandarUC1.CargarDatosCommand(Filtro);
            }
        }

        /// <summary>
        /// Empty fields pass. A filled code must be numeric and must have a name beside it, as left
        /// by the TextChanged lookups; otherwise the first failing check throws and the search does
        /// not run. A name typed with no code is not checked.
        /// </summary>
        void ValidarFormulario()
        {
            if (txtCodCompensatorioProceso.Text != "" && !Validar.EsNumero(txtCodCompensatorioProceso.Text)) throw new ApplicationException("El codigo de proceso NO es valido");
            if (txtCodCompensatorioProceso.Text != "" && txtCompensatorioProceso.Text == "") throw new ApplicationException("El proceso NO existe");
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text)) throw new ApplicationException("El codigo de empleado NO es valido");
            if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") throw new ApplicationException("El empleado NO existe");
        }

        void CompensatorioEmpleadoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void dgCompensatorioEmpleadoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                // The keys come from the text of cells 2 and 3 of the clicked row, so they depend
                // on the grid's column order. The list is then reloaded with the current filter.
                decimal dNumVinculacion = decimal.Parse(e.Item.Cells[2].Text);
                decimal dCodCompensatorioProceso = decimal.Parse(e.Item.Cells[3].Text);

                using (CompensatorioEmpleadoPrc dt = new CompensatorioEmpleadoPrc(Motor))
                {
                    dt.Eliminar(dNumVinculacion, dCodCompensatorioProceso);
                }

                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }

        #region Eventres de los Controles
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Session["Navegar"] is set before the redirect because nothing after
                // Response.Redirect runs in this handler.
                Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo);
                Response.Redirect("Default.aspx?IdMenu=CLCOGE&IdControl=CL/CompensatorioEmpleadoUC&Modo=I");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }

        private void txtCodCompensatorioProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The name is cleared before the lookup, so an empty or unknown code leaves it
                // blank. An unknown process only sets the label, while an unknown employee in
                // txtCodEmpleado_TextChanged throws. Either way the blank name makes
                // ValidarFormulario refuse the search.
                txtCompensatorioProceso.Text = "";

                if (txtCodCompensatorioProceso.Text != "")
                {
                    if (!Validar.EsNumero(txtCodCompensatorioProceso.Text)) throw new ApplicationException("El codigo del proceso de compensatorio NO es valido");

                    using (CompensatorioEmpleadoBD dt = new CompensatorioEmpleadoBD(Motor))
                    {
                        txtCompensatorioProceso.Text = dt.CargarCompensatorioProceso(decimal.Parse(txtCodCompensatorioProceso.Text));
                    }

                    if (txtCompensatorioProceso.Text == "") lblMensajes.Text = "El proceso de compensatorio NO existe";
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Same pattern for the employee, using ClasesGeneralesBD.ValidaEmpleado. An empty
                // code just clears the name, which allows searching without an employee filter.
                txtEmpleado.Text = "";

                if (txtCodEmpleado.Text != "")
                {
                    if (!Validar.EsNumero(txtCodEmpleado.Text)) throw new ApplicationException("El codigo del empleado NO es valido");

                    using (ClasesGeneralesBD dt = new ClasesGeneralesBD(Motor))
                    {
                        txtEmpleado.Text = dt.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    }

                    if (txtEmpleado.Text == "") throw new ApplicationException("El empleado NO existe");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }
        #endregion

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                // The keys come from ParametrosReservados under NUMVINCULACION and
                // CODCOMPENSATORIOPROCESO. A missing key throws KeyNotFoundException, and the
                // general catch shows it.
                decimal dNumVinculacion = decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
                decimal dCodCompensatorioProceso = decimal.Parse(ParametrosReservados["CODCOMPENSATORIOPROCESO"]);

                using (CompensatorioEmpleadoPrc dt = new CompensatorioEmpleadoPrc(Motor))
                {
                    dt.Eliminar(dNumVinculacion, dCodCompensatorioProceso);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioEmpleadoFltUC");
            }
        }

        public override void Exportar()
        {
            // Delegated to FiltroEstandarUC1, which received the filter command in CargarDataGrid.
            FiltroEstandarUC1.Exportar();
        }
    }
}
