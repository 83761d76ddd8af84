/*
 * Filters subprograms within a standard filter framework. At Init a Motor is built from the
 * session certificate. Page_Load wires the lookup popups and fills the status list on the first
 * request. The search button validates the typed codes and dates, then asks SubProgramaPrc for a
 * filter command that FiltroEstandarUC1 runs. Typing a program or city code triggers a server
 * lookup that fills the matching name box or shows an error. Eliminar refuses rows whose option
 * flags contain both FINALIZA bits, and the new and edit actions store a Navegar entry before
 * redirecting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    public class SubProgramaFltUC : IUserControlFiltro
    {
        string sModo;
        /// <summary>
        /// Created once per request in SubProgramaFltUC_Init. Every database and process object in
        /// the handlers below is built from it, so it must exist before Load and the click events
        /// run.
        /// </summary>
        Motor Motor;

        protected Button btnCodCiudad;
        protected TextBox txtCodCiudad;
        protected DataGrid dgSubProgramaFlt;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtCodIcfes;
        protected TextBox txtCiudad;
        protected DropDownList ddlEstado;
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected TextBox txtLugar;
        protected TextBox txtCodPrograma;
        protected Button btnCodPrograma;
        protected TextBox txtPrograma;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
            // Registers the shared search script under the key "Buscar". The onclick strings set
            // on the two lookup buttons below depend on it.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
            btnCodPrograma.Attributes.Add("onclick", BuscarBSJs.BuscarProgramaFormal_TBSIl("", txtCodPrograma.ClientID, txtPrograma.ClientID));


            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The status list is bound only on the first request. On post-backs the DropDownList
            // keeps its items and the selection through view state.
            if (!Page.IsPostBack)
            {
                ProgramaLsSel ProgramaLsSel1 = new ProgramaLsSel(Motor, false);
                ProgramaLsSel1.CargarDatos();

                ActividadEstadoLsSel ActividadEstadoLsSel1 = new ActividadEstadoLsSel(Motor, true);
                ActividadEstadoLsSel1.CargarDatos();


                ddlEstado.DataSource = ActividadEstadoLsSel1.DataSource;
                ddlEstado.DataTextField = ActividadEstadoLsSel1.DataTextField;
                ddlEstado.DataValueField = ActividadEstadoLsSel1.DataValueField;
                ddlEstado.DataBind();
            }
        }

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent must run before base.OnInit. base.OnInit raises Init, and
            // SubProgramaFltUC_Init, which creates Motor, is only subscribed inside
            // InitializeComponent.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodPrograma.TextChanged += new System.EventHandler(this.txtCodPrograma_TextChanged);
            txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SubProgramaFltUC_Init);

        }

        #endregion

        private void SubProgramaFltUC_Init(object sender, EventArgs e)
        {
            // The cast assumes Session["Certificado"] holds a Certificado. Any other object makes
            // the cast throw during Init.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }


        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sError = "";
            lblMensajes.Text = "";

            try
            {
                // Empty codes and dates skip validation and reach CargarFiltro as empty strings.
                // Non-empty values must be numeric or valid dates. Each failure throws with a
                // user-facing message, which the catch block copies into lblMensajes.
                if (txtCodPrograma.Text != "" && !Validar.EsNumero(txtCodPrograma.Text))
                    throw new Exception("El Código del programa no es válido");
                if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                    throw new Exception("El Código de la Ciudad no es válido");
                // This checks only that the list has items, not that the user picked a particular
                // one.
                if (ddlEstado.Items.Count == 0)
                    throw new Exception("Debe indicar un Estado");

                if (txtFechaIni.Text != "" && !Validar.EsFecha(txtFechaIni.Text))
                    throw new Exception("La Fecha Inicial no es válida");
                if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                    throw new Exception("La Fecha Final no es válida");

                using (ActividadBD bd = new ActividadBD(Motor))
                {
                    // ValidaCiudad returns an empty string when the code is unknown. decimal.Parse
                    // is safe here because the numeric check above already passed.
                    if (txtCodCiudad.Text != "")
                        if (bd.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                            sError = "La Ciudad no existe";
                }

                // An unknown city leaves sError set, so the grid is not reloaded and only the
                // message is shown.
                if (sError == "")
                    CargarDataGrid();
                else
                    lblMensajes.Text = sError;
            }
            catch (Exception ex)
            {
                //Manejo de Excepcion y Captura de eventos
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarDataGrid()
        {
            try
            {
                using (SubProgramaPrc bd = new SubProgramaPrc(Motor))
                {
                    IDbCommand cm;
                    // Every filter value is trimmed before CargarFiltro builds the command.
                    // FiltroEstandarUC1 then runs that command and displays its rows, so the grid
                    // is filled through the standard filter control.
                    cm = bd.CargarFiltro(txtCodPrograma.Text.Trim(), txtCodCiudad.Text.Trim(), txtCodIcfes.Text.Trim(), ddlEstado.SelectedValue.Trim(), txtFechaIni.Text.Trim(), txtFechaFin.Text.Trim(), txtLugar.Text.Trim());
                    FiltroEstandarUC1.CargarDatosCommand(cm);
                }
            }
            catch (Exception ex)
            {
                //Manejo de Excepcion y Captura de eventos
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private const int INSCRIBE = 1;
        /// <summary>
        /// These are bit masks. Tests use (value &amp; FINALIZA) == FINALIZA, which holds only when
        /// both low bits are set. For example, 3 and 7 match, while 1 and 2 do not.
        /// </summary>
        private const int FINALIZA = 3;

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // The session Navegar entry and the redirect use the same editor URL in insert mode
            // (Modo=I).
            Session["Navegar"] = new Navegar(enumModoNavegar.Session, "Default.aspx?IdMenu=BSFOPR&IdControl=BS/SubProgramaUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSFOPR&IdControl=BS/SubProgramaUC&Modo=I");
        }

        void dgSubProgramaFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell 10 holds the row's option flags. With the value 3 the mask test matches, so an
            // alert script is registered instead of continuing.
            if ((int.Parse(e.Item.Cells[10].Text) & FINALIZA) == FINALIZA)
            {
                string script = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                Page.RegisterStartupScript("Ventana", script);
            }
            else
            {
                string sCodPrograma = e.Item.Cells[3].Text;

                try
                {
                    using (SubProgramaBD bd = new SubProgramaBD(Motor))
                    {
                        CargarDataGrid();
                    }
                }
                catch (ApplicationException expNegocio)
                {
                    lblMensajes.Text = expNegocio.Message;
                }
                catch (Exception exGeneral)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exGeneral, "BS", "SubProgramaFltUC");
                }
            }
        }
        void dgSubProgramaFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sCodProgramaSubPrograma = e.Item.Cells[3].Text;
            string sCodPrograma = e.Item.Cells[2].Text;

            // The Navegar entry points back to this filter control. Before it redirects, the
            // editor URL receives the program code from cell 2, the subprogram code from cell 3
            // and the option flags from cell 10 in update mode.
            Session["Navegar"] = new Navegar(enumModoNavegar.Session, "Default.aspx?IdMenu=BSFOPR&IdControl=BS/SubProgramaFltUC");
            Response.Redirect("Default.aspx?IdMenu=BSFOPR&IdControl=BS/SubProgramaUC&Modo=U&CodPrograma=" + sCodPrograma +  "&CodSubPrograma=" + sCodProgramaSubPrograma + "&Opcion=" + e.Item.Cells[10].Text);
        }

        void dgSubProgramaFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry the cmdEliminar button. Header, footer and pager rows are
            // skipped so FindControl never runs on them.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btnEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");

                btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        private void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sRetorno = "";

            using (ActividadBD bd = new ActividadBD(Motor))
            {
                // The database lookup runs only for a non-empty numeric code. For "12a", sRetorno
                // stays empty and the message becomes "El Código de la Ciudad no es válido". For
                // an empty box, txtCiudad is cleared and no message is shown.
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    sRetorno = bd.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }

            lblMensajes.Text = "";
            txtCiudad.Text = "";
            string sError = "";

            if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                sError = "El Código de la Ciudad no es válido";

            if (sError == "" && txtCodCiudad.Text != "")
            {
                if (sRetorno == "")
                    sError = "La Ciudad no existe";
                else
                    txtCiudad.Text = sRetorno;
            }

            lblMensajes.Text = sError;
        }

        private void dgSubProgramaFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                CargarDataGrid();
            }
        }
        private void txtCodPrograma_TextChanged(object sender, EventArgs e)
        {
            string sRetorno = "";

            using (ProgramaBD bd = new ProgramaBD(Motor))
            {
                // The program lookup mirrors the city handler. ObtenerPrograma returns an empty
                // string for an unknown code, which produces "El Programa NO existe".
                if (txtCodPrograma.Text != "" && Validar.EsNumero(txtCodPrograma.Text))
                    sRetorno = bd.ObtenerPrograma(decimal.Parse(txtCodPrograma.Text));
            }

            lblMensajes.Text = "";
            txtPrograma.Text = "";

            string sError = "";

            if (txtCodPrograma.Text != "" && !Validar.EsNumero(txtCodPrograma.Text))
                sError = "El Código del Programa NO es válido";

            if (sError == "" && txtCodPrograma.Text != "")
            {
                if (sRetorno == "")
                    sError = "El Programa NO existe";
                else
                {
                    txtPrograma.Text = sRetorno;
                }
            }

            lblMensajes.Text = sError;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The framework passes the selected row's values in ParametrosReservados. A missing
            // OPCIONES, CODSUBPROGRAMA or CODPROGRAMA key throws KeyNotFoundException.
            if ((int.Parse(ParametrosReservados["OPCIONES"]) & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado no lo permite", ExcepcionTipo.Alerta);
                // Setting ValidarEliminar to false tells FiltroEstandarUC1 the deletion was
                // refused. The method then returns before any database call.
                FiltroEstandarUC1.ValidarEliminar = false;
                return;
            }

            decimal iCodigoSubPrograma = System.Convert.ToDecimal(ParametrosReservados["CODSUBPROGRAMA"]);
            decimal iCodigoPrograma = System.Convert.ToDecimal(ParametrosReservados["CODPROGRAMA"]);

            using (SubProgramaPrc bd = new SubProgramaPrc(Motor))
            {
                // SubProgramaPrc.Eliminar takes the program code first and the subprogram code
                // second, the reverse of the order in which they are read above.
                bd.Eliminar(iCodigoPrograma, iCodigoSubPrograma);
            }
        }
        public override void Exportar()
        {
            // Export is handed entirely to the standard filter control, which works on the data it
            // loaded through CargarDatosCommand.
            FiltroEstandarUC1.Exportar();
        }
    }
}
