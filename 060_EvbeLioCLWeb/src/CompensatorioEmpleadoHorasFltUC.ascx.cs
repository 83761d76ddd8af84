/*
 * Lists CompensatorioHorasEmpleadoBd rows for one vinculación number through FiltroEstandarUC1 and
 * lets rows be deleted. Page_Load creates Motor on every request, before the change and click
 * handlers that use it. Entering a vinculación number looks up the employee name and the
 * vinculación state, and enables btnAceptar only for an active one. btnAceptar and Eliminar both
 * rebuild the filter command from the current number.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using EvbeLio.PP.BD;


namespace EvbeLio.CL.Web
{
    public class CompensatorioEmpleadoHorasFltUC : IUserControlFiltro
    {
        protected TextBox txtEmpleado;
        protected Button btnCodVinculacion;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected TextBox txtCodVinculacion;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Created in Page_Load rather than in an Init handler. Postback change and click events
        /// run after Load, so they find it set.
        /// </summary>
        Motor Motor;

        void Page_Load(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            btnCodVinculacion.Attributes.Add("onclick", BuscarCLJs.BuscarVinculacionConPostBackIl("", txtCodVinculacion.ClientID, txtEmpleado.ClientID));

        }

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
            this.txtCodVinculacion.TextChanged += new System.EventHandler(this.txtCodVinculacion_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            Load += new EventHandler(Page_Load);
        }

        #region Eventos Controles
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            CargarDataGrid();
        }



        #endregion

        void CargarDataGrid()
        {
            decimal lCodVinculacion;
     
            // An empty or non-numeric number becomes 0 before SeleccionarFiltro is called; for
            // example, both "abc" and "" query with 0.
            if (txtCodVinculacion.Text != "" && Validar.EsNumero(txtCodVinculacion.Text)) lCodVinculacion = decimal.Parse(txtCodVinculacion.Text);
            else lCodVinculacion = 0;
          

            using (CompensatorioHorasEmpleadoBd dt = new CompensatorioHorasEmpleadoBd(Motor))
            {
                IDbCommand Filtro;
                Filtro = dt.SeleccionarFiltro(lCodVinculacion);
                FiltroEstandarUC1.CargarDatosCommand(Filtro);
            }
        }

        /// <summary>
        /// Collects one message in sError and writes it at the end. An empty box takes the else
        /// branch, so it shows the not-valid message too. A number with no name gives "La
        /// Vinculación no existe". A found name fills txtEmpleado and enables btnAceptar unless the
        /// state check fails.
        /// </summary>
        private void txtCodVinculacion_TextChanged(object sender, EventArgs e)
        {
            string sNomEmpleado = "";
            string sError = "";
            using (EvbeLio.CL.BD.NovPeriodicaBD dt = new EvbeLio.CL.BD.NovPeriodicaBD(Motor))
            {
                if (txtCodVinculacion.Text != "" && Validar.EsNumero(txtCodVinculacion.Text))
                {
                    sNomEmpleado = dt.CargaVinculacion(decimal.Parse(txtCodVinculacion.Text));
                }
                else
                {
                    txtEmpleado.Text = "";
                    sError = "El Número de la Vinculación no es válido";
                }
            }

            lblMensajes.Text = "";
            if (txtCodVinculacion.Text != "" && !Validar.EsNumero(txtCodVinculacion.Text))
            {
                sError = "El Número de la Vinculación no es válido";
                txtEmpleado.Text = "";
            }

            if (sError == "" && txtCodVinculacion.Text != "")
            {
                if (sNomEmpleado == "")
                {
                    sError = "La Vinculación no existe";
                    txtEmpleado.Text = "";
                }
                else
                {
                    txtEmpleado.Text = sNomEmpleado;
                    // Enabled before the state check so that a button disabled by an earlier
                    // lookup is restored when the new vinculación is active.
                    btnAceptar.Enabled = true;
                    if (!VinculacionActiva(decimal.Parse(txtCodVinculacion.Text)))
                    {
                        btnAceptar.Enabled = false;
                        sError = "Vinculacion Inactiva";
                    }
                }
            }

            lblMensajes.Text = sError;
        }


        private bool VinculacionActiva(decimal NumVinculacion)
        {
            // Only a CodVinculacionEstado of "1" counts as active; any other value returns false.
            string vActiva = Motor.LeerEscalar(" Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()),2).ToString();

            if (vActiva == "1") return true;
            else return false;
        }
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deletes by the NUMVINCULACION key, then reloads using whatever is in
            // txtCodVinculacion. With no try/catch here, a missing key or a failed delete
            // propagates to the caller. Debug.WriteLine is compiled only in debug builds.
            string oNumVinculacion = ParametrosReservados["NUMVINCULACION"];

            using (CompensatorioHorasEmpleadoBd CHE = new CompensatorioHorasEmpleadoBd(Motor))
            {
                Debug.WriteLine("Ha borrar el " + oNumVinculacion);
                CHE.Borrar(decimal.Parse(oNumVinculacion));
            }

            CargarDataGrid();
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
    }
}
