/*
 * Web Forms filter control for employee additional-information records. It narrows a grid by
 * employee code and info type and deletes single records. The Init handler builds the database
 * Motor from the session certificate before Load runs, and every handler uses that one Motor. Load
 * fills the type list on the first request only. As the code box changes, the employee name is
 * looked up. The search button checks the code, then passes a filter command to the embedded
 * standard filter control, which also handles export.
 */
using System;
using System.Collections.Generic;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    using HG = EVROLIN.HG;
    public class InfoAdicionalFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodInfoAdicionalTipo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        /// <summary>
        /// Menu id read from the request parameters on every load.
        /// </summary>
        private string  sIdMenu;
        /// <summary>
        /// Database engine created in the Init handler from the session certificate. Every BD
        /// object here is built from it, so it must exist before Load or any click handler runs.
        /// </summary>
        private EVROLIN.HG.BD.Motor      Motor;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;


        private void Page_Load(object sender, System.EventArgs e)
        {
            sIdMenu        = Page.Request.Params["IdMenu"];

            // The client scripts are registered on every request, postbacks included, so the
            // employee lookup button still works after a round trip.
            Page.RegisterStartupScript("Buscar", HG.Web.BuscarJs.Buscar());

           Page.RegisterStartupScript("ConfirmarEliminar", HG.Web.Scripts.ConfirmarEliminar());
            btnCodEmpleado.Attributes.Add("onclick", HG.Web.BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // The type list is bound only on the first request. On postbacks its items and
            // selection come back from view state, and rebinding here would reset the user's
            // choice.
            if (!Page.IsPostBack)
            {
                //Catalogos desplegables
                InfoAdicionalTipoLsSel InfoAdicionalTipoLsSel1 = new InfoAdicionalTipoLsSel(Motor,true);
                InfoAdicionalTipoLsSel1.CargarDatos();
                ddlCodInfoAdicionalTipo.DataSource = InfoAdicionalTipoLsSel1.DataSource;
                ddlCodInfoAdicionalTipo.DataTextField = InfoAdicionalTipoLsSel1.DataTextField;
                ddlCodInfoAdicionalTipo.DataValueField = InfoAdicionalTipoLsSel1.DataValueField;
                ddlCodInfoAdicionalTipo.DataBind();



                //Limpia los mensajes
            }
            // Clears any message left from the previous round trip before this postback's event
            // handlers set a new one.
            lblMensajes.Text = "";
        }


        private void InfoAdicionalFltUC_Init(object sender, System.EventArgs e)
        {
            // Tomar certificado de sesion
            Motor = new HG.BD.Motor((HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #region Código generado por el Diseñador de Web Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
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
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.InfoAdicionalFltUC_Init);
        }
        #endregion
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            using (ClasesGeneralesBD oGeneral = new ClasesGeneralesBD(Motor))
            {
                // The name is looked up only for a non-empty numeric code. An empty result is
                // treated below as an unknown employee.
                if (txtCodEmpleado.Text != "" && HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = oGeneral.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
                

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensajes = "";

            // An empty code is accepted here because it means no employee filter. Only text that
            // is not a number is rejected.
            if (txtCodEmpleado.Text != "" && !HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMensajes = "El Código del Empleado no es válido";

            // For example, code 123 with no matching employee shows "El Empleado no existe" and
            // leaves the name box empty. A known code puts the name in the box instead.
            if (sMensajes == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensajes = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajes;
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensajes = "";
            using (ClasesGeneralesBD oGeneral = new ClasesGeneralesBD(Motor))
            {
                // Repeats the text-change checks because the search can be clicked without the
                // code box having changed. The else-if stops at the first failure.
                if (txtCodEmpleado.Text != "" && !HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sMensajes = "El Código del Empleado no es válido";
                else if (txtCodEmpleado.Text != "" && oGeneral.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    sMensajes = "El Empleado no existe";
            }


            // Any message blocks the search and is shown instead of reloading the grid.
            if (sMensajes == "")
            {
                try
                {
                    using (InfoAdicionalBD oInfoAdicionalBD = new InfoAdicionalBD(Motor))
                    {
                        CargarDataGrid();
                    }
                }
                catch (System.ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalFltUC");
                }
            }
            else
                lblMensajes.Text = sMensajes;
        }


        /// <summary>
        /// Builds the filter command from the raw code text, which may be empty, and the selected
        /// type value. The command goes to the embedded standard filter control to load.
        /// </summary>
        public void CargarDataGrid()
        {
            using (InfoAdicionalBD oInfoAdicional = new InfoAdicionalBD(Motor))
            {

                //Arma la estructura con la cual se filtraran los datos
                IDbCommand oCmd = oInfoAdicional.CargarFiltro(txtCodEmpleado.Text, ddlCodInfoAdicionalTipo.SelectedItem.Value);

                FiltroEstandarUC1.CargarDatosCommand(oCmd);
                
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
                string iCodEmpleado, sCodInfoAdicionalTipo;
                InfoAdicionalBD oInfoAdicionalBD = new InfoAdicionalBD(Motor);
                try
                {
                    // A missing key throws KeyNotFoundException and a non-numeric code throws
                    // FormatException at the parse. Both land in the general catch below, and the
                    // text it returns is shown in the message label.
                    iCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                    sCodInfoAdicionalTipo = ParametrosReservados["CODINFOADICIONALTIPO"];

                    oInfoAdicionalBD.Borrar(decimal.Parse(iCodEmpleado), sCodInfoAdicionalTipo);
                }
                finally
                {
                    // The finally disposes the BD object whether or not the delete succeeds.
                    if (oInfoAdicionalBD != null) oInfoAdicionalBD.Dispose();
                }

            }

            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InfoAdicionalFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the embedded filter control, which holds the loaded grid
            // data.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

    }
}
