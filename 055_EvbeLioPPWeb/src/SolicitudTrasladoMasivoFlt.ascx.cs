/*
 * A search filter for mass-transfer requests. A mass-transfer code and a linkage number can each
 * be picked through client-side popups or typed in, and typing triggers a server lookup that shows
 * the description or an error in lblMensajes. The search button validates both values again and
 * only then builds a filtered command, which the embedded standard filter control loads into its
 * grid. The Init handler must run before any other handler, because it creates the Motor from the
 * session certificate and finds the filter control that CargarDataGrid, Eliminar and Exportar use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;


namespace EvbeLio.PP.Web
{
    public class SolicitudTrasladoMasivoFltUC : IUserControlFiltro
    {
        #region Instancias y Inicializacion

        protected Label lblMensajes;
        protected Button btnBuscar;
        protected TextBox txtTrasladoMasivo;
        protected Button btnCodTrasladoMasivo;
        protected TextBox txtVinculacion;
        protected Button btnCodVinculacion;
        protected TextBox txtCodTrasladoMasivo;
        protected TextBox txtNumVinculacion;
        protected RadioButtonList rdbValida;

        /// <summary>
        /// Created in the Init handler from the session certificate; every data-access object in
        /// this control is built with it.
        /// </summary>
        private Motor Motor;
        private FiltroEstandarUC _filtroEstandarUC;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            
            // Each popup gets the client IDs of a code box and its description box so it can fill
            // both; the attribute is added again on every load, including postbacks.
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoIl("", txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
            btnCodVinculacion.Attributes.Add("onclick", BuscarPPJs.BuscarVinculacionIl("", txtNumVinculacion.ClientID, txtVinculacion.ClientID));

        }

        private void SolicitudTrasladoMasivoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit because base.OnInit raises Init, and
        /// SolicitudTrasladoMasivoFltUC_Init must already be subscribed to run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodTrasladoMasivo.TextChanged += new System.EventHandler(this.txtCodTrasladoMasivo_TextChanged);
            this.txtNumVinculacion.TextChanged += new System.EventHandler(this.txNumVinculacion_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SolicitudTrasladoMasivoFltUC_Init);

        }

        #endregion

        #region Eventos
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            // valida que exista el id....

            string valida = "";
            lblMensajes.Text = "";
            try
            {

                using (TrasladoMasivoBD trbd = new TrasladoMasivoBD(Motor))
                {
                    // Each field is checked only when it is not empty, and an empty lookup result
                    // means the record was not found.
                    if (txtCodTrasladoMasivo.Text != "")
                    {
                        if (!Validar.EsNumero(txtCodTrasladoMasivo.Text))
                            valida = "Codigo Traslado Masivo no valido";
                        else if (trbd.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text)) == "")
                            valida = "El Traslado Masivo no existe";
                    }
                }

                // This check runs after the mass-transfer check and overwrites valida, so when
                // both fields fail only the linkage message shows. For example, code "abc" with a
                // non-existent linkage "12" shows "La Vinculacion no existe".
                using (VinculacionBD vinbd = new VinculacionBD(Motor))
                {
                    if (txtNumVinculacion.Text != "")
                    {
                        if (!Validar.EsNumero(txtNumVinculacion.Text))
                            valida = "Numero de Vinculacion no valido";
                        else if (vinbd.ValidarVinculacion(decimal.Parse(txtNumVinculacion.Text)) == "")
                            valida = "La Vinculacion no existe";
                    }
                }


                // The grid reloads only when neither field failed; two empty fields pass straight
                // to the query.
                if (valida == "")
                {
                    CargarDataGrid();
                }
                else
                {
                    lblMensajes.Text = valida;
                }
            }
            catch (ApplicationException aex)
            {
                UtilHG.EventoCatch(aex);
                // ApplicationException shows only its message, while any other exception shows its
                // full ToString text.
                lblMensajes.Text = aex.Message;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.ToString();
            }
        }

        private void CargarDataGrid()
        {
            using (SolicitudTrasladoMasivoBD cocbd = new SolicitudTrasladoMasivoBD(Motor))
            {
                // The raw text of both boxes and the selected radio value go to the query
                // unchanged. The command is consumed before the using block disposes its creator.
                IDbCommand comando = cocbd.CargarFiltroII(txtCodTrasladoMasivo.Text, txtNumVinculacion.Text, rdbValida.SelectedValue);
                _filtroEstandarUC.CargarDatosCommand(comando);
              
            }
        }

        #endregion




        /// <summary>
        /// If the text is not numeric (empty included), no lookup runs, valida stays empty and the
        /// "does not exist" message shows. The description box is cleared first so a stale
        /// description never remains.
        /// </summary>
        protected void txNumVinculacion_TextChanged(object sender, EventArgs e)
        {
            string valida = "";
            try
            {
                using (VinculacionBD vinbd = new VinculacionBD(Motor))
                {
                    if (Validar.EsNumero(txtNumVinculacion.Text))
                        valida = vinbd.ValidarVinculacion(decimal.Parse(txtNumVinculacion.Text));
                }
                lblMensajes.Text = "";
                txtVinculacion.Text = "";

                var msg = "";
                if (valida == "")
                    msg = "La Vinculacion no existe";
                else
                    txtVinculacion.Text = valida;

                lblMensajes.Text = msg;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Mirrors txNumVinculacion_TextChanged for the mass-transfer code, filling
        /// txtTrasladoMasivo on success.
        /// </summary>
        protected void txtCodTrasladoMasivo_TextChanged(object sender, EventArgs e)
        {
            string valida = "";
            try
            {
                using (TrasladoMasivoBD trbd = new TrasladoMasivoBD(Motor))
                {
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text))
                        valida = trbd.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text));
                }
                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";

                var msg = "";
                if (valida == "")
                    msg = "El Traslado Masivo no existe";
                else
                    txtTrasladoMasivo.Text = valida;

                lblMensajes.Text = msg;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #region Metodos

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            // The Dictionary indexer throws KeyNotFoundException if any of the three keys is
            // missing.
            var codtrasladomasivo = ParametrosReservados["CODTRASLADOMASIVO"];
            var numvinculacion = ParametrosReservados["NUMVINCULACION"];
            var estado = ParametrosReservados["ESTADO"];

            // Only records in state "P" can be deleted; any other state shows a browser alert
            // instead.
            if (estado == "P")
            {
                using (SolicitudTrasladoMasivoBD solbd = new SolicitudTrasladoMasivoBD(Motor))
                {
                    // With an empty code nothing is deleted, but the grid still reloads. A
                    // non-numeric linkage number makes decimal.Parse throw here.
                    if (codtrasladomasivo != "")
                    {
                        solbd.Borrar(decimal.Parse(codtrasladomasivo), decimal.Parse(numvinculacion));
                    }
                    CargarDataGrid();
                }
            }
            else
            {
                string ventana = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                Page.RegisterStartupScript("Ventana", ventana);
            }
        }

        public override void Exportar()
        {
            // Export is handed entirely to the embedded filter control, which holds the loaded
            // data.
            _filtroEstandarUC.Exportar();
        }

        public override void Descargar(Dictionary<String, String> ParametrosReservados)
        {
        }

        #endregion
    }
}
