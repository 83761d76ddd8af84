/*
 * Filters convenios and lets the user delete or export them. btnBuscar_Click validates the
 * optional convenio code, institution code and dates, and then CargarDataGrid asks
 * ConvenioPrc.CargarFiltro for a command that FiltroEstandarUC1 runs and displays. Motor is built
 * in the Init handler from the session certificate, so it is ready before Load and the postback
 * handlers run. Eliminar deletes by the CODCONVENIO key and reloads the grid, and Exportar is
 * passed to the standard filter control.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;

using EVROLIN.HG.Web;

using EVROLIN.HG.Comun;

namespace EvbeLio.BS.Web
{
    ///<summary>
    ///		Descripción breve de ConvenioFltUC.
    ///</summary>
    public class ConvenioFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.DataGrid dgConvenioFlt;
        protected System.Web.UI.WebControls.TextBox txtCodInstitucion;
        protected System.Web.UI.WebControls.Button btnCodInstitucion;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.TextBox txtInstitucion;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtCodConvenio;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// The embedded standard filter runs the query command, builds the grid, exports, and holds
        /// the ValidarEliminar flag set after a refused delete.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The client click opens the institution search, which writes into the code and name
            // boxes by their client ids.
            btnCodInstitucion.Attributes.Add("onclick", BuscarJs.BuscarInstitucionIl("", txtCodInstitucion.ClientID, txtInstitucion.ClientID));
        }

        #region Código generado por el Diseñador de Web Forms
        ///		Método necesario para admitir el Diseñador. No se puede modificar 
        ///		el contenido del método con el editor de código.
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// Descripción breve de InitializeComponent.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodInstitucion.TextChanged += new System.EventHandler(this.txtCodInstitucion_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(ConvenioFltUC_Init);

        }
        #endregion

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Blank codes mean no filter; non-numeric ones throw an ApplicationException whose
                // text the catch shows.
                if (txtCodConvenio.Text != "" && !Validar.EsNumero(txtCodConvenio.Text)) throw new ApplicationException("El Código del convenio no es válido");
                if (txtCodInstitucion.Text != "" && !Validar.EsNumero(txtCodInstitucion.Text)) throw new ApplicationException("El Código de institución no es válido");
                // The checks run in order and each failure throws, so only the first problem is
                // reported.
                if (!Validar.EsFechaBlanco(txtFechaIni.Text)) throw new ApplicationException("Fecha inicial no es valida");
                if (!Validar.EsFechaBlanco(txtFechaFin.Text)) throw new ApplicationException("Fecha final no es valida");
                CargarDataGrid();
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                lblMensajes.Text = oError.Message;
                // Even after an error, the standard filter's grid is rebuilt through
                // ConstruirRejilla.
                FiltroEstandarUC1.ConstruirRejilla();
            }
        }

        
        private void CargarDataGrid()
        {
            // ConvenioPrc is disposed once the command has been handed to FiltroEstandarUC1; the
            // command is built from the raw text box values checked in btnBuscar_Click.
            using (ConvenioPrc convp = new ConvenioPrc(Motor))
            {
                IDbCommand cmm = convp.CargarFiltro(txtCodConvenio.Text, txtCodInstitucion.Text, txtFechaIni.Text, txtFechaFin.Text);
                FiltroEstandarUC1.CargarDatosCommand(cmm);
            }
        }

        private void dgConvenioFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The convenio code is read from the third cell of the clicked row, so it depends on
            // the grid's column order.
            string sCodConvenio = e.Item.Cells[2].Text;
            try
            {
                using (ConvenioBD Conv = new ConvenioBD(Motor))
                {
                    Conv.Borrar(sCodConvenio);
                }
                CargarDataGrid();
            }
            catch (ApplicationException oApplicationException)
            {
                lblMensajes.Text = oApplicationException.Message;
            }
            catch (Exception oError)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, oError, "BS", "ConvenioFltUC");
            }
        }

        private void ConvenioFltUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so Motor is already set for Page_Load and for every postback
            // handler.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #region Implementacion Interface de Configuracion

        private void txtCodInstitucion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sInstitucion = "";
                // The lookup runs only for a non-empty numeric code, and ActividadBD is disposed
                // right after it.
                using (ActividadBD apd = new ActividadBD(this.Motor))
                {
                    if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text))
                        sInstitucion = apd.ValidaInstitucion(decimal.Parse(txtCodInstitucion.Text));
                }
                lblMensajes.Text = "";
                txtInstitucion.Text = "";
                string sMensaje = "";
                // The name box is cleared before this check, so an empty or non-numeric code
                // leaves it blank and shows the error.
                if (txtCodInstitucion.Text == "" || !Validar.EsNumero(txtCodInstitucion.Text))
                    throw new ApplicationException("El Código de la Institución no es válido");
                if (sMensaje == "" && txtCodInstitucion.Text != "")
                {
                    // An empty lookup result is treated as a missing institution.
                    if (sInstitucion == "") throw new ApplicationException("La Institucion no existe");
                    txtInstitucion.Text = sInstitucion;
                }
                lblMensajes.Text = sMensaje;
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                lblMensajes.Text = oError.Message;
            }
        }

        /// <summary>
        /// Aqui se configura el usercontrol
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Aqui se elimina
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // The key is read outside the try, so a dictionary with no CODCONVENIO entry throws
            // KeyNotFoundException to the caller.
            string sCodConvenio = ParametrosReservados["CODCONVENIO"];
            try
            {
                using (EvbeLio.BS.Proceso.ConvenioPrc bs = new EvbeLio.BS.Proceso.ConvenioPrc(Motor))
                {
                    bs.Borrar(sCodConvenio);
                    CargarDataGrid();
                }
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                // A message starting with "No" is treated as a delete blocked by related records;
                // it shows a fixed message and sets ValidarEliminar to false on the filter
                // control.
                if (oError.Message.Substring(0, 2).ToString() == "No")
                {
                    lblMensajes.Text = "El Convenio no se puede Eliminar, tiene registros asociados";
                    FiltroEstandarUC1.ValidarEliminar = false;
                }
                else
                    lblMensajes.Text = oError.Message;
            }

        }
        /// <summary>
        /// Aqui se exporta.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
        #endregion
    }
}
