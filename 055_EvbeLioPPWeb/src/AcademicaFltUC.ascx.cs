/*
 * Filter screen for academic records. On the first request it fills the study-mode, knowledge-area
 * and education-level drop-down lists. On every request it reads IdMenu, registers the search and
 * delete-confirmation scripts and wires the employee search button. The Motor built in the Init
 * handler is the shared database context for every lookup, list load, search and delete below, so
 * it must exist before Load runs. Typing an employee code looks up and shows the name, the Search
 * button checks the code again and hands a filter command to FiltroEstandarUC1, and Eliminar
 * removes a record by employee code and sequence number.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.GE.BD;
using NivelEducacionLsSelGE = EvbeLio.PP.BD.NivelEducacionLsSel;
using ModalidadAcademicaLsSel = EvbeLio.PP.BD.ModalidadAcademicaLsSel;
using AreaConocimientoLsSel = EvbeLio.BS.BD.AreaConocimientoLsSel;

namespace EvbeLio.PP.Web
{
    public partial class AcademicaFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Read again from the request on every load, so it always reflects the menu of the current
        /// request.
        /// </summary>
        private string sIdMenu;
        /// <summary>
        /// Database context created in the Init handler from the session certificate and passed to
        /// every data-access helper in this control.
        /// </summary>
        private Motor Motor;

        #region Eventos

        private void Page_Load(object sender, EventArgs e)
        {
            // Obtiene el IdMenu de los parámetros recibidos por la página
            sIdMenu = Page.Request.Params["IdMenu"];
            
            // The keys "Buscar" and "ConfirmarEliminar" identify the scripts, so registering them
            // on each load does not emit them twice.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The button opens the client-side employee search, which writes its result into
            // txtCodEmpleado and txtEmpleado through their client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Lists are bound only on the first request; on postbacks they keep their items and
            // the user's selections.
            if (!Page.IsPostBack)
            {
                using (ModalidadAcademicaLsSel _LsSel = new ModalidadAcademicaLsSel(Motor, true))
                {
                    _LsSel.CargarDatos();

                    ddlCodModalidadAcademica.DataSource = _LsSel.DataSource;
                    ddlCodModalidadAcademica.DataTextField = _LsSel.DataTextField;
                    ddlCodModalidadAcademica.DataValueField = _LsSel.DataValueField;
                    ddlCodModalidadAcademica.DataBind();
                }

                using (AreaConocimientoLsSel _LsSel = new AreaConocimientoLsSel(Motor, true))
                {
                    _LsSel.CargarDatos();
                    ddlCodAreaConocimiento.DataSource = _LsSel.DataSource;
                    ddlCodAreaConocimiento.DataTextField = _LsSel.DataTextField;
                    ddlCodAreaConocimiento.DataValueField = _LsSel.DataValueField;
                    ddlCodAreaConocimiento.DataBind();
                }

                using (NivelEducacionLsSelGE _LsSel = new NivelEducacionLsSelGE(Motor, true))
                {
                    _LsSel.CargarDatos();
                    ddlCodNivelEducacion.DataSource = _LsSel.DataSource;
                    ddlCodNivelEducacion.DataTextField = _LsSel.DataTextField;
                    ddlCodNivelEducacion.DataValueField = _LsSel.DataValueField;
                    ddlCodNivelEducacion.DataBind();
                }
            }

            // Load runs before postback event handlers, so this clears messages from earlier
            // requests while still letting the handlers below set a new one.
            lblMensajes.Text = "";
        }

        private void AcademicaFltUC_Init(object sender, EventArgs e)
        {
            // Runs during Init, before Load and the event handlers, which all need Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run first because base.OnInit raises Init, and
            // AcademicaFltUC_Init is only attached to Init inside InitializeComponent.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AcademicaFltUC_Init);

        }

        #region Eventos

        //Empleado

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string Nombre = "";
            // The database lookup happens only for a non-empty code that EsNumero accepts, so
            // decimal.Parse is not reached with text that fails that check.
            using (UtilGEBD _UtilGEBD = new UtilGEBD(Motor)) if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) Nombre = _UtilGEBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string MensajeError = "";
            // Example: "abc" gives "El Código del Empleado no es válido"; an empty box gives no
            // message and an empty name.
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text)) MensajeError = "El Código del Empleado no es válido";
            if (MensajeError == "" && txtCodEmpleado.Text != "")
            {
                // An empty name from ValidaEmpleado means no match, so "123" with no employee
                // gives "El Empleado no existe".
                if (Nombre == "") MensajeError = "El Empleado no existe"; else txtEmpleado.Text = Nombre;
            }
            lblMensajes.Text = MensajeError;
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Redireccionar, "Default.aspx?IdMenu=" + sIdMenu + "&IdControl=GE/AcademicaUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=" + sIdMenu + "&IdControl=GE/AcademicaUC&Modo=I");
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string MensajeError = "";
            // This message only lasts if the numeric check below passes; for non-numeric text the
            // else branch replaces it with "El Empleado no existe".
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text)) MensajeError = "El Empleado no es válido";
            using (UtilGEBD _UtilGEBD = new UtilGEBD(Motor))
            {
                if (Validar.EsNumero(txtCodEmpleado.Text))
                {
                    if(txtCodEmpleado.Text != "" && _UtilGEBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "") MensajeError = "El Empleado no existe";
                }
                else
                {
                    MensajeError = "El Empleado no existe";
                }
            }
            // The grid is loaded only when no message was set; otherwise the message is shown and
            // the earlier results stay as they were.
            if (MensajeError == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = MensajeError;
        }

        #endregion

        private void CargarDataGrid()
        {
            using (AcademicaBD _AcademicaBD = new AcademicaBD(Motor))
            {
                // Passes the employee code and program text as typed, plus the selected value of
                // each of the four lists; an empty code is passed as an empty string.
                System.Data.IDbCommand cmd = _AcademicaBD.CargarFiltro(txtCodEmpleado.Text, ddlCodTipoEstudio.SelectedItem.Value, ddlCodModalidadAcademica.SelectedItem.Value, ddlCodAreaConocimiento.SelectedItem.Value, ddlCodNivelEducacion.SelectedItem.Value, txtPrograma.Text);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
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
                using (AcademicaBD _AcademicaBD = new AcademicaBD(Motor))
                {
                    // A missing key throws KeyNotFoundException and a non-numeric value makes
                    // decimal.Parse throw; both reach the catch below and nothing is deleted.
                    string CodEmpleado = ParametrosReservados["CODEMPLEADO"];
                    string Consecutivo = ParametrosReservados["CONSECUTIVO"];
                    _AcademicaBD.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(Consecutivo));

                    using (AcademicaVerificacionBD _AcademicaVerificacionBD = new AcademicaVerificacionBD(Motor))
                    {
                        // The verification rows are deleted only after the main delete returns,
                        // using the same employee code and sequence number.
                        _AcademicaVerificacionBD.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(Consecutivo));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure from either delete is shown to the user rather than propagated.
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Exportar()
        {
            // Exports whatever FiltroEstandarUC1 currently holds, that is, the results of the last
            // search.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
