/*
 * Runs the bulk creation of prepension records for one payroll and shows how many rows were read
 * and how many were inserted. The payroll is picked through a lookup limited to entries with
 * Estado='H', either from the popup or by typing a code, which fills the description box.
 * btnAceptar_Click requires that description and the verification checkbox before it calls
 * PrepensionPrc.InsertarMasivo, whose counts come back through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Web
{
    /// <summary>
    ///		Descripción breve de PrepensionMasivoUC.
    /// </summary>
    public class PrepensionMasivoUC : IUserControl
    {
        #region Atributos
        Motor Motor;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodNomina;
        protected System.Web.UI.WebControls.CheckBox chkVerificar;
        protected System.Web.UI.WebControls.TextBox txtTotalRegistros;
        protected System.Web.UI.WebControls.TextBox txtInsertados;
        protected System.Web.UI.WebControls.TextBox txtNomina;
        protected System.Web.UI.WebControls.Button btnCodNomina;
        protected System.Web.UI.WebControls.Panel pnlResultados;
        #endregion Atributos

        #region Formulario
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The message label is cleared on every request so that an earlier result or error
            // does not stay on screen.
            lblMensajes.Text = "";
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.btnCodNomina.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("ProcesoLiquidacion_tcl", "CodNomina", "Nomina", "Estado='H'", this.txtCodNomina.ClientID, this.txtNomina.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // base.OnInit raises Init, so it runs after InitializeComponent has attached
            // PrepensionUC_Init, which creates Motor.
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodNomina.TextChanged += new System.EventHandler(this.txtCodNomina_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PrepensionUC_Init);

        }
        #endregion Formulario
        #region Eventos
        private void PrepensionUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion Eventos

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sErrores = "";
            decimal dFilasInsertadas;dFilasInsertadas = 0;
            decimal dFilasTotales;dFilasTotales = 0;

            // The description is checked, not the code. txtNomina is filled by the payroll lookup,
            // so an empty description is treated as an invalid code.
            if (this.txtNomina.Text == "")
                sErrores = "El Código de la nomina no es valido";
            else
                if (!chkVerificar.Checked)
                    sErrores = "Debe verificar antes de ejecutar el proceso";

            if (sErrores != "")
            {
                lblMensajes.Text = sErrores;
            }
            else
            {
                try
                {
                    using (PrepensionPrc Prepension = new PrepensionPrc(Motor))
                    {
                        // Both counters start at 0 and are set through ref by the process. The
                        // panel becomes visible only after the call returns.
                        Prepension.InsertarMasivo(txtCodNomina.Text, ref dFilasTotales, ref dFilasInsertadas);

                        this.txtTotalRegistros.Text = dFilasTotales.ToString();
                        this.txtInsertados.Text = dFilasInsertadas.ToString();
                        MostrarMensajes("El proceso se realizó correctamente.", ExcepcionTipo.Mensaje);
                        pnlResultados.Visible = true;
                    }
                    // Unchecking the box makes the user verify again before another run.
                    chkVerificar.Checked = false;
                }
                catch (Exception ex)
                {
                    // Any failure shows the exception message and hides the counts from the
                    // previous run.
                    lblMensajes.Text = ex.Message;
                    pnlResultados.Visible = false;
                }
            }
        }

        private void txtCodNomina_TextChanged(object sender, System.EventArgs e)
        {
            // Clearing the code clears the description and skips the lookup.
            if (this.txtCodNomina.Text == "")
            {
                txtNomina.Text = "";
                return;
            }
            using (BuscarDescripcion bsBuscarDescripcion = new BuscarDescripcion(Motor))
            {
                txtNomina.Text = bsBuscarDescripcion.Valor("ProcesoLiquidacion_TCL", "Nomina", "CodNomina", this.txtCodNomina.Text, "Estado='H'");
            }
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    
    }
}
