/*
 * Filters deferred-vacation records for one employee or for all employees, and is the starting
 * point for adding or deleting such records. When a code is typed, the employee's vinculaciones
 * are loaded into a drop-down. Search then asks VacacionesAplazadasBD for a command filtered by
 * the selected vinculación and hands it to the embedded FiltroEstandarUC grid. The Init handler
 * builds Motor from the session's Certificado, and every later handler uses that instance. Delete
 * removes one record inside a transaction and rolls back on any error. Errors from every handler
 * are turned into text by UtilHGPrc.EventoCatch and shown in lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using System.Data;
using EvbeLio.CL.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    public class VacacionesAplazadasFltUC : IUserControlFiltro
    {
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected LinkButton lkbNuevo;
        protected Button btnBuscar;
        protected TextBox txtEmpleado;
        protected Label lblMensajes;
        protected Label lblAplazamiento;
        /// <summary>
        /// Stays null until the Init handler runs, so any handler that touches the database depends
        /// on Init having fired first.
        /// </summary>
        Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            UtilHGBD g = new UtilHGBD(Motor);
            lblAplazamiento.Text = g.ObtenerEtiqueta("CLAplazarVacacionesTitulo");
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are wired before base.OnInit because base.OnInit raises Init, and the
            // handler that creates Motor must already be subscribed.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesAplazadasFltUC_Init);
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // A search goes ahead when a vinculación is chosen or when the code box is blank, so
            // the filter can run without an employee. A typed code whose lookup bound no
            // vinculaciones leaves the selection empty and reaches the else branch.
            if (ddlVinculacion.SelectedValue != "" || String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
            {
                try
                {
                    lblMensajes.Text = "";
                    CargarDataGrid();
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
                }
            }
            else
                lblMensajes.Text = "El Empleado no existe";
        }

        public void CargarDataGrid()
        {
            using (VacacionesAplazadasBD VacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
            {
                IDbCommand Comando = VacacionesAplazadasBD.CargarFiltro(ddlVinculacion.SelectedValue);

                FiltroEstandarUC1.CargarDatosCommand(Comando);
            }

            GridView Grilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // The first grid column is hidden after each load, on the grid object taken from
            // FiltroRegilla.
            Grilla.Columns[0].Visible = false;
        }

        private void VacacionesAplazadasFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Ingreso);
            Response.Redirect("Default.aspx?IdMenu=CLNVVCAP&IdControl=CL/VacacionesAplazadasUC&Modo=I");
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The old list is cleared before validating, so an invalid code never keeps the
                // previous employee's vinculaciones.
                ddlVinculacion.Items.Clear();

                // Validaciones Generales
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El número de Empleado no es válido");
                VinculacionesLsSel2 Vinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                Vinculaciones.CargarDatos();
                ddlVinculacion.DataSource = Vinculaciones.DataSource;
                ddlVinculacion.DataTextField = Vinculaciones.DataTextField;
                ddlVinculacion.DataValueField = Vinculaciones.DataValueField;
                ddlVinculacion.DataBind();
                // After DataBind, SelectedValue is empty when no rows were bound, meaning the
                // employee has no vinculaciones.
                if (ddlVinculacion.SelectedValue == "" || String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                    throw new ApplicationException("El Empleado no existe");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";

                // A missing key or a value that is not a number throws here, before
                // BeginTransaction, and the general catch handles it.
                decimal lNumVinculacion = Decimal.Parse(ParametrosReservados["NUMVINCULACION"]);
                decimal lProcesoAplazamiento = Decimal.Parse(ParametrosReservados["PROCESOAPLAZAMIENTO"]);

                Motor.BeginTransaction();

                using (VacacionesAplazadasPrc VacacionesAplazadasPrc = new VacacionesAplazadasPrc(Motor))
                {
                    VacacionesAplazadasPrc.BorrarVacacionesAplazadas(lNumVinculacion, lProcesoAplazamiento);
                }

                Motor.CommitTransaction();
            }
            catch (ApplicationException ex)
            {
                // Rollback is guarded because the exception may have come from parsing, before any
                // transaction was opened.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
