/*
 * Search screen for programs. On the first load it fills four filter drop-downs. On search it
 * checks an optional institution code, builds a filter command from the selections and hands it to
 * FiltroEstandarUC1. Motor is created in the Init handler from the session certificate and is
 * shared by every later database call, so Init must run before Load. Deletion, from a grid row or
 * from Eliminar, is refused when the program's state carries both FINALIZA bits. The new and edit
 * actions store navigation data in Session and redirect to the ProgramaUC editor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.BS.Web
{
    public class ProgramaFltUC : IUserControlFiltro
    {
        #region Propiedades
        protected DataGrid dgProgramaFlt;
        protected Button btnBuscar;
        protected DropDownList ddlCodMedidaTiempo;
        protected DropDownList ddlCodModalidadAcademica;
        protected DropDownList ddlCodAreaConocimiento;
        protected TextBox txtCodInstitucion;
        protected Button btnCodInstitucion;
        protected DropDownList ddlEstado;
        protected Label lblMensajes;
        protected TextBox txtPrograma;
        protected TextBox txtInstitucion;
        protected LinkButton lkbNuevo;
        protected FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Built on each request in ProgramaFltUC_Init. It stays null until Init has run, and every
        /// list loader and database call below depends on it.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Error text set only by ValidarCodigo. btnBuscar_Click loads results only while it is
        /// still empty. Its initializer gives "" on each new control instance.
        /// </summary>
        public String sMensaje = "";
        private const Int32 INSCRIBE = 1;
        /// <summary>
        /// These are bit masks tested with &amp;. A state value passes the FINALIZA test only when
        /// both the 1 and 2 bits are set: 3 or 7 pass, 1 or 2 do not.
        /// </summary>
        private const Int32 FINALIZA = 3;
        #endregion
        private void Page_Load(System.Object sender, System.EventArgs e)
        {
            // Startup scripts are registered on every load, postbacks included, because
            // registrations are not kept between requests. The institution search button is wired
            // to fill the code and name boxes on the client.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodInstitucion.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarInstitucionIl("",
                                               txtCodInstitucion.ClientID, txtInstitucion.ClientID));
            // The lists are bound only on the first request. On postbacks their items and
            // selections come back from view state, and binding them again would reset what the
            // user picked.
            if (!Page.IsPostBack)
            {
                AreaConocimientoLsSel oAreaConocimientoLsSel = new AreaConocimientoLsSel(Motor, true);
                oAreaConocimientoLsSel.CargarDatos();
                ddlCodAreaConocimiento.DataSource = oAreaConocimientoLsSel.DataSource;
                ddlCodAreaConocimiento.DataTextField = oAreaConocimientoLsSel.DataTextField;
                ddlCodAreaConocimiento.DataValueField = oAreaConocimientoLsSel.DataValueField;
                ddlCodAreaConocimiento.DataBind();

                MedidaTiempoLsSel oMedidaTiempoLsSel = new MedidaTiempoLsSel(Motor, true);
                oMedidaTiempoLsSel.CargarDatos();
                ddlCodMedidaTiempo.DataSource = oMedidaTiempoLsSel.DataSource;
                ddlCodMedidaTiempo.DataTextField = oMedidaTiempoLsSel.DataTextField;
                ddlCodMedidaTiempo.DataValueField = oMedidaTiempoLsSel.DataValueField;
                ddlCodMedidaTiempo.DataBind();

                ModalidadAcademicaLsSel oModalidadAcademicaLsSel = new ModalidadAcademicaLsSel(Motor, true);
                oModalidadAcademicaLsSel.CargarDatos();
                ddlCodModalidadAcademica.DataSource = oModalidadAcademicaLsSel.DataSource;
                ddlCodModalidadAcademica.DataTextField = oModalidadAcademicaLsSel.DataTextField;
                ddlCodModalidadAcademica.DataValueField = oModalidadAcademicaLsSel.DataValueField;
                ddlCodModalidadAcademica.DataBind();

                ActividadEstadoLsSel oActividadEstadoLsSel = new ActividadEstadoLsSel(Motor, true);
                oActividadEstadoLsSel.CargarDatos();
                ddlEstado.DataSource = oActividadEstadoLsSel.DataSource;
                ddlEstado.DataTextField = oActividadEstadoLsSel.DataTextField;
                ddlEstado.DataValueField = oActividadEstadoLsSel.DataValueField;
                ddlEstado.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, so ProgramaFltUC_Init is
            // subscribed in time to build Motor. Swapping these two calls would leave Motor null
            // in Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodInstitucion.TextChanged += new System.EventHandler(this.txtCodInstitucion_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ProgramaFltUC_Init);
        }

        /// <summary>
        /// Validation runs only for a typed code. An empty code means no institution filter, and
        /// CargarDataGrid then sends 0 in its place.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // Valida el Código de la institución solo si se ha digitado.
            if (!string.IsNullOrWhiteSpace(txtCodInstitucion.Text))
            {
                ValidarCodigo();
            }

            // The label is cleared and then set again from sMensaje, so a message from an earlier
            // search does not stay after a successful one.
            lblMensajes.Text = "";
            if (sMensaje == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMensaje;
        }

        private void CargarDataGrid()
        {
            try
            {
                ProgramaPrc oProgramaPrc = new ProgramaPrc(Motor);

                IDbCommand oIDbCommand = oProgramaPrc.CargarFiltro(txtCodInstitucion.Text == "" ? 0 : Decimal.Parse(txtCodInstitucion.Text),
                   ddlCodAreaConocimiento.SelectedItem.Text == "(todo)" ? 0 : Decimal.Parse(ddlCodAreaConocimiento.SelectedItem.Value),
                   ddlCodMedidaTiempo.SelectedItem.Text == "(todo)" ? 0 : Decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value),
                   ddlCodModalidadAcademica.SelectedItem.Text == "(todo)" ? "" : ddlCodModalidadAcademica.SelectedItem.Value.ToString(),
                   txtPrograma.Text,
                   ddlEstado.SelectedItem.Text == "(todo)" ? "" : ddlEstado.SelectedItem.Value.ToString());

                // The prepared command is handed to FiltroEstandarUC1; no rows are read in this
                // control.
                FiltroEstandarUC1.CargarDatosCommand(oIDbCommand);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, ex, "BS", "ProgramaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, ex, "BS", "ProgramaFltUC");
            }
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.NavegarOrigen, "Default.aspx?IdMenu=BSFOPR&IdControl=BS/ProgramaUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSFOPR&IdControl=BS/ProgramaUC&Modo=I");
        }

        /// <summary>
        /// Cell 10 holds the program's state bits and cell 2 its code, the same cells EditCommand
        /// reads. A state with both FINALIZA bits blocks deletion with a browser alert. Otherwise
        /// the program is deleted only when ControlSubPrograma returns 0, and the results are
        /// reloaded afterwards.
        /// </summary>
        private void dgProgramaFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            if ((Int32.Parse(e.Item.Cells[10].Text) & FINALIZA) == FINALIZA)
            {
                String sMensaje = "<script> alert('Este Registro no se puede Eliminar, El Estado del Programa no lo permite'); </script>";
                Page.RegisterStartupScript("Ventana", sMensaje);
            }
            else
            {
                String sCodigo = e.Item.Cells[2].Text;
                try
                {
                    using (ProgramaBD oProgramaBD = new ProgramaBD(Motor))
                    {
                        if (oProgramaBD.ControlSubPrograma(Decimal.Parse(sCodigo)) == 0)
                        {
                            oProgramaBD.Borrar(Decimal.Parse(sCodigo));
                            CargarDataGrid();
                        }
                        else
                        {
                            String sMensaje = "<script> alert('Este Registro no se puede Eliminar, Contiene SubProgramas Asignados'); </script>";
                            Page.RegisterStartupScript("Ventana", sMensaje);
                        }
                    }

                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, ex, "BS", "ProgramaFltUC");
                }
            }
        }

        /// <summary>
        /// The code travels both in Session and in the query string, with cell 10 passed as Opcion.
        /// The filter page URL is recorded as the NavegarOrigen target.
        /// </summary>
        private void dgProgramaFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            String sCodigo = e.Item.Cells[2].Text;
            Session["CodPrograma"] = sCodigo;
            Session["Navegar"] = new Navegar(enumModoNavegar.NavegarOrigen, "Default.aspx?IdMenu=BSFOPR&IdControl=BS/ProgramaFltUC");
            Response.Redirect("Default.aspx?IdMenu=BSFOPR&IdControl=BS/ProgramaUC&Modo=U&Consecutivo=" + sCodigo + "&Opcion=" + e.Item.Cells[10].Text);
        }


        #region Eventos

        private void ProgramaFltUC_Init(System.Object sender, System.EventArgs e)
        {
            // The certificate is read from Session. The resulting Motor is what every list loader
            // and database call in this control uses.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void dgProgramaFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows carry the cmdEliminar link. Header, footer and pager rows are
            // skipped, since FindControl would find nothing there.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdDelete = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdDelete.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void txtCodInstitucion_TextChanged(object sender, System.EventArgs e)
        {
        }

        // Valida si el Código de la institucion es valido
        public void ValidarCodigo()
        {
            // The lookup runs only for a numeric code; otherwise sDescripcion stays "". An empty
            // or non-numeric code sets the invalid-code message, a numeric code with no
            // description sets "La Institucion no existe", and a found one fills txtInstitucion.
            // sMensaje is set here but never cleared, so a failed check blocks the search for the
            // rest of the request.
            String sDescripcion = "";
            using (ActividadBD oActividadBD = new ActividadBD(Motor))
            {
                if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text))
                    sDescripcion = oActividadBD.ValidaInstitucion(Decimal.Parse(txtCodInstitucion.Text));
            }
            lblMensajes.Text = "";
            txtInstitucion.Text = "";

            if (txtCodInstitucion.Text == "" || !Validar.EsNumero(txtCodInstitucion.Text))
                sMensaje = "El Código de la Institucion no es válido";
            if (sMensaje == "" && txtCodInstitucion.Text != "")
            {
                if (sDescripcion == "")
                    sMensaje = "La Institucion no existe";
                else
                    txtInstitucion.Text = sDescripcion;
            }

            lblMensajes.Text = sMensaje;
        }

        private void dgProgramaFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
       {
          // Stores the new page index and reloads the results with the filters currently on
          // screen.
          if (this.Page.IsPostBack)
          {
             dgProgramaFlt.CurrentPageIndex = e.NewPageIndex;
             CargarDataGrid();
          }
        }
        #endregion
        #region Metodos de Navegación

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// The key comes from the CODPROGRAMA entry of ParametrosReservados; a missing key throws.
        /// ProgramaFinalizado reads the stored state, so the check uses the database value rather
        /// than the grid's copy. Exceptions from the check or from Borrar are not caught here.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Valida si el estado del programa permite la elimnación del mismo
            if (ProgramaFinalizado(Decimal.Parse(ParametrosReservados["CODPROGRAMA"])))
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Programa no lo permite", ExcepcionTipo.Aplicacion);
            }
            else
            {
                String sCodigo = ParametrosReservados["CODPROGRAMA"];
                using (ProgramaPrc oProgramaPrc = new ProgramaPrc(Motor))
                {
                    oProgramaPrc.Borrar(Decimal.Parse(sCodigo));
                }
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        // Indica si el estado registrado del programa corresponde a un estado finalizado
        private Boolean ProgramaFinalizado(Decimal dCodPrograma)
        {
            // Loads the program by code and requires exactly one row, throwing
            // ApplicationException with the count otherwise. OpcionEstado turns the state code
            // into bit flags, and the result is true only when both FINALIZA bits are present.
            using (ProgramaBD oProgramaBD = new ProgramaBD(Motor))
            {
                oProgramaBD.Seleccionar(dCodPrograma);
                ProgramaDs.Programa_TBSDataTable oData = (ProgramaDs.Programa_TBSDataTable)oProgramaBD.DataSource;
                if (oData.Rows.Count != 1)
                    throw new ApplicationException("Registros leidos=" + oData.Rows.Count.ToString());

                ProgramaDs.Programa_TBSRow oRow = (ProgramaDs.Programa_TBSRow)oData.Rows[0];
                using (CursoCapacitacionBD oCursoCapacitacionBD = new CursoCapacitacionBD(Motor))
                {
                    return (oCursoCapacitacionBD.OpcionEstado(oRow.Estado.ToString()) & FINALIZA) == FINALIZA;
                }
            }
        }
        #endregion
    }
}
