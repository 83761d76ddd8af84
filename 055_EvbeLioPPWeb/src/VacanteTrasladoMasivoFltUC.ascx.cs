/*
 * Search filter for the vacancies of a mass transfer. The user can enter a transfer code and a
 * dependency code, picks an educational area and level, and the matching rows are shown in the
 * embedded FiltroEstandarUC1 control. OnInit wires the handlers and raises Init, which builds the
 * shared Motor from the session certificate before Load fills the two drop-down lists on the first
 * request. The code boxes look up and show a description when their text changes. btnBuscar_Click
 * checks both codes against the database before CargarDataGrid builds the query command, and
 * Eliminar deletes one row only when its reserved ESTADO value is "P".
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Web
{
    public class VacanteTrasladoMasivoFltUC : IUserControlFiltro
    {
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected TextBox txtTrasladoMasivo;
        protected Button btnCodTrasladoMasivo;
        protected TextBox txtCodDependencia;
        protected Button btnCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodTrasladoMasivo;
        protected DropDownList ddlCodAreaEducativa;
        protected DropDownList ddlCodNivelDicta;
        /// <summary>
        /// Data-access context shared by every BD, Prc and list object below.
        /// VacanteTrasladoMasivoFltUC_Init creates it from the "Certificado" session entry, so it
        /// is ready before Load or any postback handler runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Embedded results control: CargarDataGrid hands it the query command, Exportar delegates
        /// to it, and Eliminar sets its ValidarEliminar flag.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        #region Metodos Generales
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Scripts and lookup-button onclick attributes are set on every request, outside the
            // IsPostBack check below.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // Each lookup button's script is given the client ids of its code box and its
            // description box.
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoIl("", txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
            btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));
            // The lists are bound only on the first request; on postbacks their items and
            // selection come back from view state, and rebinding would reset the user's choice.
            if (!Page.IsPostBack)
            {
                AreaEducativaLsSel oAreaEducativaLsSel = new AreaEducativaLsSel(Motor, true);
                oAreaEducativaLsSel.CargarDatos();
                ddlCodAreaEducativa.DataSource = oAreaEducativaLsSel.DataSource;
                ddlCodAreaEducativa.DataTextField = oAreaEducativaLsSel.DataTextField;
                ddlCodAreaEducativa.DataValueField = oAreaEducativaLsSel.DataValueField;
                ddlCodAreaEducativa.DataBind();

                NivelDictaLsSel oNivelDictaLsSel = new NivelDictaLsSel(Motor, true);
                oNivelDictaLsSel.CargarDatos();
                ddlCodNivelDicta.DataSource = oNivelDictaLsSel.DataSource;
                ddlCodNivelDicta.DataTextField = oNivelDictaLsSel.DataTextField;
                ddlCodNivelDicta.DataValueField = oNivelDictaLsSel.DataValueField;
                ddlCodNivelDicta.DataBind();
            }
        }

        private void VacanteTrasladoMasivoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent must come first, because base.OnInit raises the Init event and the
        /// handler that creates Motor is attached only inside InitializeComponent.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodTrasladoMasivo.TextChanged += new System.EventHandler(this.txtCodTrasladoMasivo_TextChanged);
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacanteTrasladoMasivoFltUC_Init);
        }

        /// <summary>
        /// Validates in order and stops at the first error: a non-numeric transfer code, then a
        /// transfer code with no match, then an unknown dependency code; an empty code skips its
        /// check. For example, "12a" fails at once with "Codigo Traslado Masivo no valido" and the
        /// dependency is never queried. "12" with no matching transfer gives "El Traslado Masivo no
        /// existe".
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string strMensajeError = "";
            lblMensajes.Text = "";
            try
            {
                if (txtCodTrasladoMasivo.Text != "" && !Validar.EsNumero(txtCodTrasladoMasivo.Text))
                {
                    strMensajeError = "Codigo Traslado Masivo no valido";
                }
                else
                {
                    using (TrasladoMasivoBD oTrasladoMasivoBD = new TrasladoMasivoBD(Motor))
                    {
                        if (txtCodTrasladoMasivo.Text != "")
                        {
                            // ValidarTrasladoMasivo returns the transfer's description, and an
                            // empty string means no match, as in txtCodTrasladoMasivo_TextChanged.
                            if (oTrasladoMasivoBD.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text)) == "")
                            {
                                strMensajeError = "El Traslado Masivo no existe";
                            }
                        }
                    }
                }
                // The dependency is queried only when the transfer code passed.
                if (strMensajeError == "")
                {
                    using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                    {
                        if (txtCodDependencia.Text != "")
                        {
                            if (oClasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text) == "")
                            {
                                strMensajeError = "La Dependencia no existe";
                            }
                        }
                    }
                }
                // The grid is reloaded only when no message was set.
                if (strMensajeError == "")
                {
                    CargarDataGrid();
                }
                else
                {
                    lblMensajes.Text = strMensajeError;
                }
            }
            catch (System.ApplicationException ex)
            {
                // Both handlers pass the exception to UtilHGPrc.EventoCatch with the module and
                // control names, and show the text it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
        }

        /// <summary>
        /// Passes the raw box texts and the selected list values to the process object unchanged.
        /// The command is loaded into the grid before the process object is disposed at the end of
        /// the using block.
        /// </summary>
        private void CargarDataGrid()
        {
            using (VacanteTrasladoMasivoPrc oVacanteTrasladoMasivoPrc = new VacanteTrasladoMasivoPrc(Motor))
            {
                System.Data.IDbCommand Comm = oVacanteTrasladoMasivoPrc.CargarFiltro(txtCodTrasladoMasivo.Text, txtCodDependencia.Text, ddlCodAreaEducativa.SelectedValue, ddlCodNivelDicta.SelectedValue);
                FiltroEstandarUC1.CargarDatosCommand(Comm);
            }
        }
        /// <summary>
        /// A numeric code is looked up and its description fills txtTrasladoMasivo. An empty or
        /// non-numeric code skips the lookup, so it ends with an empty description and the "no
        /// existe" message, the same as an unknown number.
        /// </summary>
        private void txtCodTrasladoMasivo_TextChanged(object sender, System.EventArgs e)
        {
            string strDescripcion = "";
            try
            {
                using (TrasladoMasivoBD oTrasladoMasivoBD = new TrasladoMasivoBD(Motor))
                {
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text))
                    {
                        strDescripcion = oTrasladoMasivoBD.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text));
                    }
                }
                // The old description and message are cleared first, so a failed lookup never
                // leaves the previous transfer's name on screen.
                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";
                string strMensajesTexto = "";
                if (strDescripcion == "")
                    strMensajesTexto = "El Traslado Masivo no existe";
                else
                    txtTrasladoMasivo.Text = strDescripcion;
                lblMensajes.Text = strMensajesTexto;
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
        }
        /// <summary>
        /// Same pattern for the dependency, except that the text is passed to ValidaDependencia
        /// without a numeric check. An empty code only clears the name and the message.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            string strMensajeError = "";
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodDependencia.Text != "")
                    strMensajeError = oClasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text);
            }
            lblMensajes.Text = "";
            txtDependencia.Text = "";
            string strMensajesTexto = "";
            if (txtCodDependencia.Text != "")
            {
                if (strMensajeError == "")
                    strMensajesTexto = "La Dependencia no existe";
                else
                    txtDependencia.Text = strMensajeError;
            }
            lblMensajes.Text = strMensajesTexto;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }
        /// <summary>
        /// Reads the row keys from ParametrosReservados under fixed upper-case names.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            string strCodTrasladoMasivo = ParametrosReservados["CODTRASLADOMASIVO"];
            string strCodDependencia = ParametrosReservados["CODDEPENDENCIA"];
            string strCodAreaEducativa = ParametrosReservados["CODAREAEDUCATIVA"];
            string strCodNIveDicta = ParametrosReservados["CODNIVELDICTA"];
            try
            {
                // Deletion goes ahead only when ESTADO is exactly "P" (a case-sensitive
                // comparison). Any other value shows a restriction message and sets
                // ValidarEliminar to false.
                if (ParametrosReservados["ESTADO"] == "P")
                {
                    using (VacanteTrasladoMasivoBD oVacanteTrasladoMasivoBD = new VacanteTrasladoMasivoBD(Motor))
                    {
                        // With an empty transfer code the delete call is skipped, but
                        // ValidarEliminar is still set to true. The area and level values are
                        // parsed as decimals here, so they must be numeric.
                        if (strCodTrasladoMasivo != String.Empty)
                            oVacanteTrasladoMasivoBD.Borrar(decimal.Parse(strCodTrasladoMasivo), strCodDependencia, decimal.Parse(strCodAreaEducativa), decimal.Parse(strCodNIveDicta));
                        FiltroEstandarUC1.ValidarEliminar = true;
                    }
                }
                else
                {
                    MostrarMensajes("Esta Vacante no se puede Eliminar, El Estado del Traslado no lo permite.", ExcepcionTipo.Restriccion);
                    FiltroEstandarUC1.ValidarEliminar = false;
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VacanteTrasladoMasivoFltUC");
            }
        }
        #endregion Metodos Generales
        #region Metodos Formularios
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
