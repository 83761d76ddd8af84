/*
 * Serves as the search filter for work history records. It checks an optional employee code and an
 * optional city code, looks up their names, and on search passes a filter command to the shared
 * FiltroEstandarUC1 grid control. Init builds the Motor from the session certificate before Load
 * and the handlers use it. Load wires the client-side lookup buttons and, on the first request
 * only, binds the occupation type list. Deleting a row takes its CODEMPLEADO and CONSECUTIVO keys
 * from the dictionary passed in by the base control.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class HistoriaLaboralFltUC : IUserControlFiltro
    {
        #region "Controles"

        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCargo;
        protected DropDownList ddlCodOcupacionTipo;
        protected DropDownList ddlEmpresaTipo;
        protected TextBox txtCodCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCiudad;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected TextBox txtCodEmpleado;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        #endregion

        #region "Variables Globales"

        private String sIdMenu;
        /// <summary>
        /// Database engine built per request in the Init handler from the session's Certificado.
        /// Every lookup and query in this control is given it, so it must exist before Load runs.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        #endregion

        #region "Eventos"

        void Page_Load(object sender, EventArgs e)
        {
            sIdMenu = Page.Request.Params["IdMenu"];
            //Gestiona los Mensajes "JavasScript"
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // Each lookup button runs client script that fills the code box and the name box by
            // their ClientIDs. It is attached again on every request, postbacks included.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl(string.Empty, txtCodCiudad.ClientID, txtCiudad.ClientID));

            // The occupation list is bound only on the first request; on postbacks view state
            // keeps its items and the user's selection.
            if (!Page.IsPostBack)
            {
                //Carga cbxCodOcupacionTipo
                OcupacionTipoLsSel oCodOcupacionTipo = new OcupacionTipoLsSel(Motor, true);
                oCodOcupacionTipo.CargarDatos();
                ddlCodOcupacionTipo.DataSource = oCodOcupacionTipo.DataSource;
                ddlCodOcupacionTipo.DataTextField = oCodOcupacionTipo.DataTextField;
                ddlCodOcupacionTipo.DataValueField = oCodOcupacionTipo.DataValueField;
                ddlCodOcupacionTipo.DataBind();
            }

            // Cleared on every load so a message from an earlier request does not linger; the
            // change and click handlers run after Load and set it again.
            lblMensajes.Text = "";

        }

        void HistoriaLaboralFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init; otherwise
            // HistoriaLaboralFltUC_Init would miss the event and Motor would stay null.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.HistoriaLaboralFltUC_Init);
        }

        /// <summary>
        /// Runs on postback when the employee code changed. An empty code is allowed, since the
        /// filter field is optional: it clears the name and shows no message. A non-numeric code
        /// such as "12a" gives the invalid-code message. A numeric code whose lookup returns an
        /// empty string gives "El Empleado no existe"; otherwise the returned name fills
        /// txtEmpleado.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            string sMensaje;

            using (EvbeLio.PP.BD.ClasesGeneralesBD oVista = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                // The lookup is skipped for empty or non-numeric codes, leaving sEmpleado empty;
                // the checks below tell those cases apart from an unknown employee.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = oVista.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }
            lblMensajes.Text = string.Empty;
            txtEmpleado.Text = "";
            sMensaje = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Same flow as the employee code handler, applied to the city code and txtCiudad.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sCiudad = "";
            string sMensaje;

            using (EvbeLio.PP.BD.ClasesGeneralesBD oVisa = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    sCiudad = oVisa.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }
            lblMensajes.Text = "";
            txtCiudad.Text = "";
            sMensaje = "";
            if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            if (sMensaje == "" && txtCodCiudad.Text != "")
            {
                if (sCiudad == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudad.Text = sCiudad;
            }
            lblMensajes.Text = sMensaje;
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            //Valida que los campos queden bien escritos
            string sMensaje = "";

            // Checks run in a fixed order and only the first failure is reported. Both code
            // formats are checked before either existence lookup, so decimal.Parse is reached only
            // for text that passed EsNumero.
            using (EvbeLio.PP.BD.ClasesGeneralesBD oVista = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    sMensaje = "El Código del Empleado no es válido";
                else if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                    sMensaje = "El Código de la Ciudad no es válido";
                else if (txtCodEmpleado.Text != "" && oVista.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    sMensaje = "El Empleado no existe";
                else if (txtCodCiudad.Text != "" && oVista.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                    sMensaje = "La Ciudad no existe";
            }
            if (sMensaje == "")
            {
                try
                {
                    using (HistoriaLaboralBD oBd = new HistoriaLaboralBD(Motor))
                    {
                        // The filter is built from the current box and list values, so an empty
                        // code is passed on to CargarFiltro as an empty string.
                        CargarDataGrid();
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralFltUC));
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralFltUC));
                }
            }
            else
                lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Asks HistoriaLaboralPrc for a command built from the five filter values and hands it to
        /// FiltroEstandarUC1, which loads the grid from it. Both drop-down lists need items, or
        /// SelectedItem is null.
        /// </summary>
        public void CargarDataGrid()
        {
            using (HistoriaLaboralPrc oBd = new HistoriaLaboralPrc(Motor))
            {
                System.Data.IDbCommand iCmd;
                iCmd = oBd.CargarFiltro(txtCodEmpleado.Text, txtCargo.Text, ddlEmpresaTipo.SelectedItem.Value, ddlCodOcupacionTipo.SelectedItem.Value, txtCodCiudad.Text);
                FiltroEstandarUC1.CargarDatosCommand(iCmd);
            }
        }
        #endregion

        #region "Derivados de IUserControlFiltro"
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// The row keys come from ParametrosReservados. A missing key or a value decimal.Parse
        /// rejects throws, and is reported in lblMensajes through the general catch, as is any
        /// error from Borrar.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string sCodEmpleado, sConsecutivo;
                using (HistoriaLaboralBD oHdt = new HistoriaLaboralBD(Motor))
                {
                    sCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                    sConsecutivo = ParametrosReservados["CONSECUTIVO"];
                    oHdt.Borrar(decimal.Parse(sCodEmpleado), decimal.Parse(sConsecutivo));
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralFltUC));
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", nameof(HistoriaLaboralFltUC));
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the grid control, which holds the loaded data.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion

    }
}
