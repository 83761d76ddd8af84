/*
 * Holds the search filter for traslado masivo records, with deletion and export of the results.
 * Init builds Motor from the session certificate and finds the child FiltroEstandarUC1. Load
 * registers the client scripts and wires the code lookup button. A search checks the code and the
 * application date first, then CargarDataGrid builds a command from
 * TrasladoMasivoBD.CargarFiltroII and hands it to that child control, which Exportar also uses.
 * Init must run before any handler, because every handler uses Motor and _filtroEstandarUC.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EVROLIN.HG.Proceso;
using System.Data.SqlTypes;
using EvbeLio.PP.Proceso;


namespace EvbeLio.PP.Web
{
    public class TrasladoMasivoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtCodTrasladoMasivo;
        protected TextBox txtTrasladoMasivo;
        protected TextBox txtFechaAplicacion;
        protected DropDownList ddlEstado;
        protected Button btnCodTrasladoMasivo;
        protected TextBox txtCodFormulario;

        /// <summary>
        /// Set in TrasladoMasivoFltUC_Init on each request and passed to every TrasladoMasivoBD
        /// this control opens.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Looked up by ID in Init. CargarDataGrid and Exportar both depend on the lookup finding
        /// the control.
        /// </summary>
        FiltroEstandarUC _filtroEstandarUC;
        private void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts are registered on every load, postbacks included, so they appear in
            // each response.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The lookup writes the chosen code and name into the two text boxes, which the client
            // finds by their rendered ClientIDs.
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoIl("", txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
        }
        private void TrasladoMasivoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit because base.OnInit raises Init, and
        /// TrasladoMasivoFltUC_Init must already be attached to it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodTrasladoMasivo.TextChanged += new System.EventHandler(this.txtCodTrasladoMasivo_TextChanged);
            this.ddlEstado.SelectedIndexChanged += new System.EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TrasladoMasivoFltUC_Init);
        }

        /// <summary>
        /// The checks form one chain, and only the first failure is reported. For example, code
        /// "abc" gives the invalid-code message without a database call. Code "15", when
        /// ValidarTrasladoMasivo returns "", gives "no existe". An empty code skips both checks and
        /// goes on to the date check.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string mensajeError = "";
            lblMensajes.Text = "";

            try
            {
                // This database object is only for validation. It is disposed before
                // CargarDataGrid opens its own.
                using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    if (txtCodTrasladoMasivo.Text != "" && !Validar.EsNumero(txtCodTrasladoMasivo.Text))
                        mensajeError = "Codigo Traslado Masivo no valido";
                    else
                        if (txtCodTrasladoMasivo.Text != "" && trasladoMasivoBD.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text)) == "")
                            mensajeError = "El Traslado Masivo no existe";
                        else
                            if (txtFechaAplicacion.Text != "" && !Validar.EsFecha(txtFechaAplicacion.Text))
                            mensajeError = "Fecha de Aplicacion no valida";
                }

                if (mensajeError == "")
                {
                    CargarDataGrid();
                }
                else
                    lblMensajes.Text = mensajeError;
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoFltUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoFltUC");
            }
        }

        /// <summary>
        /// Rebuilds the grid from the current filter values. Both Buscar and Eliminar call it after
        /// a change.
        /// </summary>
        private void CargarDataGrid()
        {
            using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
            {
                IDbCommand comandoSelect = trasladoMasivoBD.CargarFiltroII
                    (txtCodTrasladoMasivo.Text, txtCodFormulario.Text, txtFechaAplicacion.Text, ddlEstado.SelectedItem.Value == "(todo)" ? "" : ddlEstado.SelectedItem.Value);

                _filtroEstandarUC.CargarDatosCommand(comandoSelect);
            }
        }

        /// <summary>
        /// Fills the name box from the code. A non-numeric or unknown code leaves resultado as "",
        /// which clears the name and shows "no existe".
        /// </summary>
        private void txtCodTrasladoMasivo_TextChanged(object sender, EventArgs e)
        {
            string resultado = "";
            try
            {
                using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text))
                        resultado = trasladoMasivoBD.ValidarTrasladoMasivo(Decimal.Parse(txtCodTrasladoMasivo.Text));
                }

                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";
                string mensajeError = "";
                if (resultado == "")
                    mensajeError = "El Traslado Masivo no existe";
                else
                    txtTrasladoMasivo.Text = resultado;

                lblMensajes.Text = mensajeError;
            }
            catch (ApplicationException exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoFltUC");
            }
            catch (Exception exp)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exp, "PP", "TrasladoMasivoFltUC");
            }
        }

        private void ddlEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Reads the CODTRASLADOMASIVO and ESTADO keys. The dictionary indexer throws if either is
        /// missing. Only state "P" allows the delete. An empty code skips Borrar but still reloads
        /// the grid. Any other state shows a browser alert instead.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            string CodTrasladoMasivo = ParametrosReservados["CODTRASLADOMASIVO"];
            string estado = ParametrosReservados["ESTADO"];

            if (estado == "P")
            {
                using (TrasladoMasivoBD trasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    if (CodTrasladoMasivo != "")
                        trasladoMasivoBD.Borrar(Decimal.Parse(CodTrasladoMasivo));

                    CargarDataGrid();
                }
            }
            else
            {
                string Cadena = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                Page.RegisterStartupScript("Ventana", Cadena);
            }
        }

        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
