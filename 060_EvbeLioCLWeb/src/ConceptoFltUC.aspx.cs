/*
 * Searches concepts by code, type and name and shows them in the shared filter grid, with a link
 * on each row to its group-assignment page. When setting BTNDPL_CONCP is "S", each row also gets a
 * Duplicar button that opens a client-side modal. The modal posts back with hdnTriggerPostback set
 * to "duplicar", and Page_Load routes that postback to ProcesarDuplicarConcepto. That method
 * validates the input, blocks overlapping runs with a session flag, copies the concept through
 * DuplicarConcepto and rebinds the grid with CargarDataGrid. Each exit from the duplicate path
 * after the flag check calls RestaurarBoton, which re-enables the client button and clears the
 * trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Security;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.Web
{
    public partial class ConceptoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Built on each request in ConceptoFltUC_Init from the session certificate. Every data and
        /// error-reporting call on this page receives it.
        /// </summary>
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            // When the modal posts back with the trigger value, duplication runs here and the
            // method returns. The search and confirm-delete scripts are therefore not registered
            // for that response.
            if (IsPostBack && hdnTriggerPostback.Value == "duplicar")
            {
                ProcesarDuplicarConcepto();
                return;
            }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        }
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run before base.OnInit raises Init. Otherwise
            // ConceptoFltUC_Init would not be attached in time and Motor would stay null.
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConceptoFltUC_Init);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.FiltroEstandarUC1.Filtro_BtnOpcional2_Click += new Action<object, EventArgs, GridViewRow>(FiltroEstandarUC1_Filtro_BtnOpcional2_Click);
        
        }
        private void ConceptoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // The session Navegar entry records new-record mode and the target URL before the
            // redirect to the concept editor in insert mode.
            Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo
                , "Default.aspx?IdMenu=CLCN&IdControl=CL/ConceptoUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=CLCN&IdControl=CL/ConceptoUC&Modo=I");
        }
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                // ValidarCondicionFiltro reports a problem by writing to lblMensajes rather than
                // throwing, so the empty-label check decides whether the grid loads.
                ValidarCondicionFiltro();
                if (lblMensajes.Text == "")
                    CargarDataGrid();
            }
            catch (ApplicationException queEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoFltUC");
            }
        }

        public void ValidarCondicionFiltro()
        {
            // The message is set only when all three criteria are blank: no code, the first type
            // entry (index 0) selected, and no name. Any one filled criterion lets the search run.
            if (this.txtCodConcepto.Text == "")
                if (this.ddlTipoConcepto.SelectedIndex == 0)
                    if (this.txtConcepto.Text == "")
                        this.lblMensajes.Text = "se debe llenar como minimo algun campo para el filtro";
        }
        public void CargarDataGrid()
        {

            // The command is handed to the filter control while ConceptoPrc is still open. The
            // grid columns are adjusted after the using block ends.
            using (EvbeLio.CL.Proceso.ConceptoPrc SLConcepto = new EvbeLio.CL.Proceso.ConceptoPrc(Motor))
            {
                IDbCommand cmd = SLConcepto.CargarFiltro(txtCodConcepto.Text, txtConcepto.Text, ddlTipoConcepto.SelectedItem.Value);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }

            // Column indexes match the cells that RowDataBound touches: 2 stays visible, 3 is
            // hidden, and 4 (Duplicar) shows only when BTNDPL_CONCP is "S", with "N" as the
            // default. The columns are set before DataBind, so rows bind against this state.
            bool bMostrarBtnDuplicar = this.Motor.LeerConfiguracion2("BTNDPL_CONCP", "N") == "S";
            GridView grid = (GridView)FiltroEstandarUC1.FiltroRegilla;
            grid.Columns[2].Visible = true;
            grid.Columns[3].Visible = false;
            grid.Columns[4].Visible = bMostrarBtnDuplicar;
            grid.DataBind();

        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                // The concept code is read from the cell at the reserved-field position of
                // CODCONCEPTO, not from a fixed index.
                int ipos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCONCEPTO");

                LinkButton lkb = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                string sCodConcepto = e.Row.Cells[ipos].Text;

                // The Grupos link opens ConceptoGrupoDetUC, which reads CodConcepto from the query
                // string to load and save that concept's group links.
                lkb.Attributes.Add("href", "Default.aspx?IdMenu=CLCN&IdControl=CL/ConceptoGrupoDetUC&CodConcepto=" + sCodConcepto);
                lkb.Enabled = true;
                lkb.Visible = true;
                lkb.Text = "Grupos";
                e.Row.Cells[2].Visible = true;
                e.Row.Cells[2].Enabled = true;

                // Boton Duplicar
                bool bMostrarBtnDuplicar = this.Motor.LeerConfiguracion2("BTNDPL_CONCP", "N") == "S";
                // Duplicar uses the same BTNDPL_CONCP setting as column 4, read again for each
                // data row. The button is set up only when both the control and the setting are
                // present.
                LinkButton lkbDuplicar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                if (lkbDuplicar != null && bMostrarBtnDuplicar)
                {
                    // Obtener CONCEPTO explicitamente del row
                    string sConcepto = "";
                    try
                    {
                        // If the CONCEPTO position falls outside the row's cells, the description
                        // stays empty. Only an exception from the lookup starts the fallback scan,
                        // which takes the first non-empty cell whose text differs from the code.
                        int posConcepto = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CONCEPTO");
                        if (posConcepto >= 0 && posConcepto < e.Row.Cells.Count)
                        {
                            sConcepto = e.Row.Cells[posConcepto].Text;
                        }
                    }
                    catch
                    {
                        // Fallback: buscar donde no es el CODCONCEPTO
                        for (int i = 0; i < e.Row.Cells.Count; i++)
                        {
                            if (e.Row.Cells[i].Text.Length > 0 && e.Row.Cells[i].Text != sCodConcepto)
                            {
                                sConcepto = e.Row.Cells[i].Text;
                                break;
                            }
                        }
                    }

                    lkbDuplicar.Text = "Duplicar";
                    // The data- attributes carry the code and description to the client modal.
                    // data-toggle and data-target let the link open #modalDuplicarConcepto without
                    // a server event, and CommandArgument stores the row index.
                    lkbDuplicar.CommandArgument = e.Row.RowIndex.ToString();
                    lkbDuplicar.Attributes.Add("data-codconcepto", sCodConcepto);
                    lkbDuplicar.Attributes.Add("data-descripcion", sConcepto);
                    lkbDuplicar.Attributes.Add("data-toggle", "modal");
                    lkbDuplicar.Attributes.Add("data-target", "#modalDuplicarConcepto");

                    lkbDuplicar.Enabled = true;
                    lkbDuplicar.Visible = true;
                    e.Row.Cells[4].Visible = true;
                    e.Row.Cells[4].Enabled = true;
                }
                else if (lkbDuplicar != null)
                {
                    // With the setting off, both the button and its cell are hidden, so the row
                    // matches the hidden column.
                    lkbDuplicar.Visible = false;
                    e.Row.Cells[4].Visible = false;
                }
            }
        }

        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sCodConcepto = this.txtCodConcepto.Text;
                // Uppercases the typed code in place. Any error raised by the lookup below is
                // shown in lblMensajes.
                this.txtCodConcepto.Text = sCodConcepto.ToUpper();

                using (EvbeLio.CL.BD.ClasesGeneralesBD sClasesGenerales = new EvbeLio.CL.BD.ClasesGeneralesBD(Motor))
                {
                    if (this.txtCodConcepto.Text != "")
                        sCodConcepto = sClasesGenerales.ValidaConcepto(sCodConcepto.ToUpper());
                }

            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoFltUC");
            }
        }

        private void ProcesarDuplicarConcepto()
        {
            try
            {
                // Control anti-doble-clic usando un token unico por postback
                string controlToken = "DuplicandoConcepto_" + DateTime.Now.Ticks.ToString();
                // Any non-null session value blocks a new duplication, whatever token it holds, so
                // the token only marks the flag as set. Every later exit path removes the flag. A
                // postback that arrives while another one still holds the flag gets the wait
                // message and leaves the flag untouched.
                if (Session["DuplicandoConcepto"] != null)
                {
                    lblMensajes.Text = "Ya se está procesando una duplicación. Espere un momento.";
                    RestaurarBoton();
                    return;
                }
                Session["DuplicandoConcepto"] = controlToken;

                // The original code comes from a hidden field. The new code is trimmed and
                // uppercased, while the description is only trimmed.
                string sCodConceptoOriginal = hdnCodConceptoOriginal.Value;
                string sNuevoCodConcepto = txtNuevoCodConcepto.Text.Trim().ToUpper();
                string sNuevoConcepto = txtNuevoConcepto.Text.Trim();

                if (string.IsNullOrEmpty(sNuevoCodConcepto))
                {
                    lblMensajes.Text = "Debe ingresar un codigo de concepto";
                    Session.Remove("DuplicandoConcepto");
                    RestaurarBoton();
                    return;
                }
                if (string.IsNullOrEmpty(sNuevoConcepto))
                {
                    lblMensajes.Text = "Debe ingresar una descripcion para el concepto";
                    Session.Remove("DuplicandoConcepto");
                    RestaurarBoton();
                    return;
                }

                // Verificar que el nuevo codigo no exista
                using (EvbeLio.CL.BD.ClasesGeneralesBD sClasesGenerales = new EvbeLio.CL.BD.ClasesGeneralesBD(Motor))
                {
                    // A non-empty result from ValidaConcepto means the new code is already in use,
                    // so duplication stops before anything is written.
                    string sExistente = sClasesGenerales.ValidaConcepto(sNuevoCodConcepto);
                    if (!string.IsNullOrEmpty(sExistente))
                    {
                        lblMensajes.Text = "El codigo de concepto ya existe";
                        Session.Remove("DuplicandoConcepto");
                        RestaurarBoton();
                        return;
                    }
                }

                // DuplicarConcepto throws ApplicationException when the original concept is not
                // found. That lands in the first catch below, which clears the flag and restores
                // the button.
                DuplicarConcepto(sCodConceptoOriginal, sNuevoCodConcepto, sNuevoConcepto);

                // Cerrar el modal y recargar el grid
                Page.ClientScript.RegisterStartupScript(this.GetType(), "CerrarModal",
                    "$('#modalDuplicarConcepto').modal('hide');", true);

                // Reloading here puts the new row in the grid on this same response. Names in the
                // success message are HTML-encoded before display.
                CargarDataGrid();
                Session.Remove("DuplicandoConcepto");
                RestaurarBoton();
                MostrarMensajes("Concepto " + HttpUtility.HtmlEncode(sNuevoConcepto) + " duplicado exitosamente de " + HttpUtility.HtmlEncode(sCodConceptoOriginal), ExcepcionTipo.Informacion);
            }
            catch (ApplicationException queEx)
            {
                Session.Remove("DuplicandoConcepto");
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoFltUC");
                RestaurarBoton();
            }
            catch (Exception ex)
            {
                Session.Remove("DuplicandoConcepto");
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoFltUC");
                RestaurarBoton();
            }
        }

        private void RestaurarBoton()
        {
            // Re-enables the client duplicate button and clears hdnTriggerPostback, so the next
            // postback is not routed back into ProcesarDuplicarConcepto.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "RestaurarBoton",
                "$('#btnDuplicarConceptoManual').data('processing', false).prop('disabled', false).html('<i class=\"fas fa-copy\"></i> Duplicar Concepto');", true);
            hdnTriggerPostback.Value = "";
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);

        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // CODCONCEPTO comes from the grid row's reserved parameters. Failures from Borrar are
            // shown in lblMensajes instead of propagating.
            string sCodConcepto = ParametrosReservados["CODCONCEPTO"];
            try
            {
                using (EvbeLio.CL.BD.ConceptoBD sConcepto = new EvbeLio.CL.BD.ConceptoBD(Motor))
                {
                    sConcepto.Borrar(sCodConcepto);
                }
            }
            catch (ApplicationException queEx)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoFltUC");
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        private void FiltroEstandarUC1_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow drRegistro)
        {
            // El duplicado se maneja via JavaScript/modal
        }

        private void DuplicarConcepto(string sCodConceptoOriginal, string sNuevoCodConcepto, string sNuevoConcepto)
        {
            // The copy keeps every other field of the loaded original. Third-party and fund-type
            // links are cleared, TIPOTERCERO becomes empty and AJUSTABLE is forced to "N". The
            // original code is passed alongside the modified object.
            using (EvbeLio.PP.BD.PensionadoBD oPensionadoBD = new EvbeLio.PP.BD.PensionadoBD(this.Motor))
            {
                EvbeLio.CL.Modelo.Concepto_MCL oConceptoOriginal = oPensionadoBD.SeleccionarConcepto(sCodConceptoOriginal);
                // A missing original raises ApplicationException with the code HTML-encoded in its
                // message.
                if (oConceptoOriginal == null)
                    throw new ApplicationException("No se encontro el concepto: " + HttpUtility.HtmlEncode(sCodConceptoOriginal));

                oConceptoOriginal.CODCONCEPTO = sNuevoCodConcepto;
                oConceptoOriginal.CONCEPTO = sNuevoConcepto;
                oConceptoOriginal.CODTERCERO = null;
                oConceptoOriginal.CODTERCEROINTERVENCION = null;
                oConceptoOriginal.TIPOTERCERO = "";
                oConceptoOriginal.CODFONDOTIPO = null;
                oConceptoOriginal.AJUSTABLE = "N";

                oPensionadoBD.DuplicarConcepto(oConceptoOriginal, sCodConceptoOriginal);
            }
        }
    }
}
