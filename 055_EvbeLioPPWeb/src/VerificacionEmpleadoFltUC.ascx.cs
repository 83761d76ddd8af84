/*
 * Search filter for employee verifications. The user can enter an employee code and picks a
 * verification type and value, and btnBuscar_Click loads the matching rows into FiltroEstandarUC1.
 * Init builds the shared Motor from the session certificate before Load runs. Load fills both
 * lists on the first request and clears the message label on every request; the TextChanged and
 * Click handlers, which run after Load, may set it again. Eliminar deletes one row by the employee
 * and verification-type keys it receives.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class VerificacionEmpleadoFltUC : IUserControlFiltro
    {
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodVerificacionValor;
        protected DropDownList ddlCodVerificacionTipo;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        /// <summary>
        /// Created in VerificacionEmpleadoFltUC_Init from the "Certificado" session entry and used
        /// by every BD, Prc and list object below.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        #region Metodos Generales
        private string sModo;
        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Modo;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The lookup script is given the client ids of the code box and the name box.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // The lists are bound only on the first request, so a postback keeps the user's
            // selection from view state.
            if (!Page.IsPostBack)
            {
                VerificacionTipoLsSel oVerificacionTipoLsSel = new VerificacionTipoLsSel(Motor, true);
                oVerificacionTipoLsSel.CargarDatos();
                ddlCodVerificacionTipo.DataSource = oVerificacionTipoLsSel.DataSource;
                ddlCodVerificacionTipo.DataTextField = oVerificacionTipoLsSel.DataTextField;
                ddlCodVerificacionTipo.DataValueField = oVerificacionTipoLsSel.DataValueField;
                ddlCodVerificacionTipo.DataBind();

                VerificacionValorLsSel oVerificacionValorLsSel = new VerificacionValorLsSel(Motor, true);
                oVerificacionValorLsSel.CargarDatos();
                ddlCodVerificacionValor.DataSource = oVerificacionValorLsSel.DataSource;
                ddlCodVerificacionValor.DataTextField = oVerificacionValorLsSel.DataTextField;
                ddlCodVerificacionValor.DataValueField = oVerificacionValorLsSel.DataValueField;
                ddlCodVerificacionValor.DataBind();
            }
            // Cleared on every request, so a message from an earlier postback is not carried over.
            // Postback event handlers run after Load, so any message they set replaces this empty
            // text.
            lblMensajes.Text = "";
        }
        private void VerificacionEmpleadoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        /// <summary>
        /// InitializeComponent must run before base.OnInit, which raises Init; otherwise the
        /// handler that creates Motor would not yet be attached.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VerificacionEmpleadoFltUC_Init);
        }

        /// <summary>
        /// An empty code clears the name and shows no message. A non-numeric code gives "El Código
        /// del Empleado no es válido" without a lookup. A numeric code shows the name
        /// ValidaEmployee returns, or "El Empleado no existe" when it returns an empty string.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string strMensajeError = "";
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    strMensajeError = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string strMensajesTexto = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                strMensajesTexto = "El Código del Empleado no es válido";
            // Reached only for a non-empty numeric code, because a non-numeric code has already
            // set the message.
            if (strMensajesTexto == "" && txtCodEmpleado.Text != "")
            {
                if (strMensajeError == "")
                    strMensajesTexto = "El Empleado no existe";
                else
                    txtEmpleado.Text = strMensajeError;
            }
            lblMensajes.Text = strMensajesTexto;
        }

        /// <summary>
        /// The checks run before the try block in else-if order, so ValidaEmpleado is called only
        /// for a numeric code and decimal.Parse never sees letters. An empty code skips both checks
        /// and is passed to the search as it is.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string strMensajeError = "";
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    strMensajeError = "El Código del Empleado no es válido";
                else if (txtCodEmpleado.Text != "" && oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    strMensajeError = "El Empleado no existe";
            }
            if (strMensajeError == "")
            {
                try
                {
                    using (VerificacionEmpleadoBD oVerificacionEmpleadoBD = new VerificacionEmpleadoBD(Motor))
                    {
                        CargarDataGrid();
                    }
                }
                catch (System.ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
                }
                catch (System.Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
                }
            }
            else
            {
                lblMensajes.Text = strMensajeError;
            }
        }
        /// <summary>
        /// SelectedItem is null when a list has no items, so both lists must be bound before a
        /// search. The employee code reaches CargarFiltro as raw text.
        /// </summary>
        public void CargarDataGrid()
        {
            using (VerificacionEmpleadoPrc oVerificacionEmpleadoPrc = new VerificacionEmpleadoPrc(Motor))
            {
                System.Data.IDbCommand Comm =
                    oVerificacionEmpleadoPrc.CargarFiltro(
                        txtCodEmpleado.Text,
                        ddlCodVerificacionTipo.SelectedItem.Value,
                        ddlCodVerificacionValor.SelectedItem.Value
                    );
                // The command is loaded into the grid before the process object is disposed.
                FiltroEstandarUC1.CargarDatosCommand(Comm);
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }
        /// <summary>
        /// The keys come from ParametrosReservados. A missing key or a non-numeric value raises
        /// inside the try block and ends as a message from EventoCatch, and nothing is deleted.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (VerificacionEmpleadoBD oVerificacionEmpleadoBD = new VerificacionEmpleadoBD(Motor))
                {
                    string strCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                    string strCodVerificacionTipo = ParametrosReservados["CODVERIFICACIONTIPO"];
                    oVerificacionEmpleadoBD.Borrar(decimal.Parse(strCodEmpleado), decimal.Parse(strCodVerificacionTipo));
                }
            }
            catch (System.ApplicationException ex)
            {
            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
            }
            catch (System.Exception ex)
            {
            lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VerificacionEmpleadoFltUC");
            }
        }
        #endregion Metodos Generales
        #region Metodos Formularios
        /// <summary>
        /// Export is handled entirely by the embedded grid control.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion Metodos Formularios
    }
}
