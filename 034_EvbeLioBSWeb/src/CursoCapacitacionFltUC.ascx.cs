/*
 * Implements a search screen for training courses. It is a user control that fills lookup
 * drop-downs once, builds filter values from text boxes and lists, and hands the resulting
 * database command to the embedded standard filter control for display. A database engine object,
 * built during Init from the session certificate, is shared by every lookup, search and delete on
 * each request, so Init has to run before Load. Code boxes for city, responsible employee and
 * course check their text on change and fill a description box beside them. Deletion, from the
 * grid or from the standard filter's parameters, is refused when the course status has both low
 * bits set.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using System.Data;
using System.Web.UI;

namespace EvbeLio.BS.Web
{
    public class CursoCapacitacionFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Built fresh on each request in CursoCapacitacionFltUC_Init from the session certificate;
        /// every data access in this control goes through it.
        /// </summary>
        private Motor Motor;
        protected Label lblMensajes;
        protected LinkButton lkbNuevo;
        protected TextBox txtCiudad;
        protected Button btnCodCiudad;
        protected TextBox txtCodCiudad;
        protected TextBox txtCodEmpleadoResponsable;
        protected Button btnCodEmpleadoResponsable;
        protected TextBox txtEmpleado;
        protected TextBox txtFechaHoraIni;
        protected TextBox txtFechaHoraFin;
        protected DropDownList ddlCodMedidaTiempo;
        protected DropDownList ddlCodModalidadAcademica;
        protected DropDownList ddlCodAreaConocimiento;
        protected DropDownList ddlEstado;
        protected DropDownList ddlTipoCurso;
        protected DataGrid dgCursoCapacitacionFlt;
        protected TextBox txtCursoCapacitacion;
        protected Button btnBuscar;
        protected TextBox txtCodCurso;
        protected Button btnCodCurso;
        protected FiltroEstandarUC FiltroEstandarUC1;
        const int INSCRIBE = 1;
        /// <summary>
        /// Used as a bit mask: a status value is blocked from deletion when (status &amp; 3) == 3.
        /// For example, 7 &amp; 3 = 3 blocks it, while 2 &amp; 3 = 2 and 1 &amp; 3 = 1 allow it.
        /// </summary>
        const int FINALIZA = 3;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The startup scripts and onclick attributes are added on every request, not only the
            // first. Each lookup button opens a search that writes its result into the code box
            // and the matching description box, identified by their ClientIDs.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleadoResponsable.ClientID, txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
            btnCodCurso.Attributes.Add("onclick", BuscarBSJs.BuscarCursoCapacitacion_TBSIl("", txtCodCurso.ClientID, txtCursoCapacitacion.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The drop-downs are bound only on the first request; on postbacks their items and
            // selections come back from view state, so binding again would reset the user's
            // choices.
            if (!Page.IsPostBack)
            {
                try
                {

                    AreaConocimientoLsSel bsCodAreaConocimiento = new AreaConocimientoLsSel(Motor, true);
                    bsCodAreaConocimiento.CargarDatos();
                    ddlCodAreaConocimiento.DataSource = bsCodAreaConocimiento.DataSource;
                    ddlCodAreaConocimiento.DataTextField = bsCodAreaConocimiento.DataTextField;
                    ddlCodAreaConocimiento.DataValueField = bsCodAreaConocimiento.DataValueField;
                    ddlCodAreaConocimiento.DataBind();

                    ModalidadAcademicaLsSel bsCodModalidadAcademica = new ModalidadAcademicaLsSel(Motor, true);
                    bsCodModalidadAcademica.CargarDatos();
                    ddlCodModalidadAcademica.DataSource = bsCodModalidadAcademica.DataSource;
                    ddlCodModalidadAcademica.DataTextField = bsCodModalidadAcademica.DataTextField;
                    ddlCodModalidadAcademica.DataValueField = bsCodModalidadAcademica.DataValueField;
                    ddlCodModalidadAcademica.DataBind();

                    MedidaTiempoLsSel bsCodMedidaTiempo = new MedidaTiempoLsSel(Motor, true);
                    bsCodMedidaTiempo.CargarDatos();
                    ddlCodMedidaTiempo.DataSource = bsCodMedidaTiempo.DataSource;
                    ddlCodMedidaTiempo.DataTextField = bsCodMedidaTiempo.DataTextField;
                    ddlCodMedidaTiempo.DataValueField = bsCodMedidaTiempo.DataValueField;
                    ddlCodMedidaTiempo.DataBind();

                    ActividadEstadoLsSel bsCodEstado = new ActividadEstadoLsSel(Motor, true);
                    bsCodEstado.CargarDatos();
                    ddlEstado.DataSource = bsCodEstado.DataSource;
                    ddlEstado.DataTextField = bsCodEstado.DataTextField;
                    ddlEstado.DataValueField = bsCodEstado.DataValueField;
                    ddlEstado.DataBind();

                    TipoCursoLsSel bsTipoCurso = new TipoCursoLsSel(Motor, true);
                    bsTipoCurso.CargarDatos();
                    ddlTipoCurso.DataSource = bsTipoCurso.DataSource;
                    ddlTipoCurso.DataTextField = bsTipoCurso.DataTextField;
                    ddlTipoCurso.DataValueField = bsTipoCurso.DataValueField;
                    ddlTipoCurso.DataBind();


                }
                catch (Exception Excepcion)
                {
                    // A lookup failure is logged and its message shown. Lists bound before the
                    // failure stay filled and later ones stay empty.
                    UtilHG.EventoCatch(Excepcion);
                    lblMensajes.Text = Excepcion.Message;
                }
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
        /// event and CursoCapacitacionFltUC_Init is subscribed only inside InitializeComponent.
        /// </summary>
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.txtCodEmpleadoResponsable.TextChanged += new System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.txtCodCurso.TextChanged += new EventHandler(txtCodCurso_TextChanged);
            this.Init += new EventHandler(this.CursoCapacitacionFltUC_Init);
            this.FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
            FiltroEstandarUC1.ManejarFormatoFechaHora = true;
        }
        #endregion
        private void CargarDataGrid()
        {
            // DBNull.Value.ToString() yields an empty string, so a blank name or a missing or
            // invalid date reaches CargarFiltro as "".
            object sTema = DBNull.Value, sFechaHoraIni = DBNull.Value, sFechaHoraFin = DBNull.Value;
            if (txtCursoCapacitacion.Text != "")
                sTema = txtCursoCapacitacion.Text;
            if (Validar.EsFecha(txtFechaHoraIni.Text))
                sFechaHoraIni = Fecha.ParseFecha(txtFechaHoraIni.Text);
            if (Validar.EsFecha(txtFechaHoraFin.Text))
                sFechaHoraFin = Fecha.ParseFecha(txtFechaHoraFin.Text);
            // An invalid date only sets a message; the search still runs with that date left
            // empty. btnBuscar checks the dates first, so this matters mainly for paging.
            if (!Validar.EsFecha(txtFechaHoraIni.Text) && txtFechaHoraIni.Text.Trim() != "")
                lblMensajes.Text = "la fecha inicial es incorecta";
            if (!Validar.EsFecha(txtFechaHoraFin.Text) && txtFechaHoraFin.Text.Trim() != "")
                lblMensajes.Text = "la fecha final es incorecta";



            try
            {
                using (CursoCapacitacionPrc bsCursoCapacitacion = new CursoCapacitacionPrc(this.Motor))
                {
                    IDbCommand comando =
                        bsCursoCapacitacion.CargarFiltro(sTema.ToString(),
                        ddlCodAreaConocimiento.SelectedItem.Text == "(todo)" ? 0 : decimal.Parse(ddlCodAreaConocimiento.SelectedItem.Value), 
                        ddlCodModalidadAcademica.SelectedItem.Text == "(todo)" ? "" : ddlCodModalidadAcademica.SelectedItem.Value.ToString(),
                        txtCodCiudad.Text == "" ? 0 : decimal.Parse(txtCodCiudad.Text),
                        txtCodEmpleadoResponsable.Text == "" ? 0 : decimal.Parse(txtCodEmpleadoResponsable.Text),
                        ddlEstado.SelectedItem.Text == "(todo)" ? "" : ddlEstado.SelectedItem.Value.ToString(),
                        sFechaHoraIni.ToString(),
                        sFechaHoraFin.ToString(),
                         ddlCodMedidaTiempo.SelectedItem.Text == "(todo)" ? 0 : decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value),//la variable es decimal
                         ddlTipoCurso.SelectedItem.Text == "(todo)" ? "0" : ddlTipoCurso.SelectedItem.Value.ToString()
                        );

                   

                    // The standard filter control runs the command and displays the rows.
                    FiltroEstandarUC1.CargarDatosCommand(comando);

                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "FiltroEstandarUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "FiltroEstandarUC");
            }
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // Stores the navigation state with the same insert-mode URL (Modo=I) that the redirect
            // then opens.
            Session["Navegar"] = new Navegar(enumModoNavegar.Flujo, "Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionUC&Modo=I");
        }

        private void dgCursoCapacitacionFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Cell 10 holds the course status; cell 2 holds the course code used as the key for
            // deletion.
            if ((int.Parse(e.Item.Cells[10].Text) & FINALIZA) == FINALIZA)
            {
                base.MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Curso no lo permite", ExcepcionTipo.Error);
                return;
            }

            string Num;
            Num = e.Item.Cells[2].Text;
            try
            {
                using (CursoCapacitacionBD bsCursoCapacitacion = new CursoCapacitacionBD(Motor))
                {
                    bsCursoCapacitacion.Borrar(decimal.Parse(Num));
                    // After a deletion the grid is reloaded with the current filters, inside the
                    // same using block.
                    CargarDataGrid();
                }
            }
            catch (ApplicationException ex)
            {
                // Application exceptions from Borrar show their own message. Other exceptions go
                // through the shared logging helper.
                lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "CursoCapacitacionFltUC");
            }
        }

        private void dgCursoCapacitacionFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string Num;
            Num = e.Item.Cells[2].Text;
            // The code goes into session and the URL (Consecutivo), and the status from cell 10
            // goes in as Opcion. The navigation state points back to this filter screen, so the
            // edit page can return here.
            Session["CodCursoCapacitacion"] = Num;
            Session["Navegar"] = new Navegar(enumModoNavegar.Flujo, "Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionFltUC");
            Response.Redirect("Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionUC&Modo=U&Consecutivo=" + Num + "&Opcion=" + e.Item.Cells[10].Text);
        }

        private void CursoCapacitacionFltUC_Init(object sender, EventArgs e)
        {
            // The cast assumes the session holds a Certificado; the employee lookup helper is
            // built on this same engine.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// Looks the code up first, then validates it. Empty text clears the description and the
        /// message. Non-numeric text such as "x1" gives the invalid-code message. A numeric code
        /// with no match gives "does not exist", and a match fills txtEmpleado.
        /// </summary>
        private void txtCodEmpleadoResponsable_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            if (txtCodEmpleadoResponsable.Text != "" && Validar.EsNumero(txtCodEmpleadoResponsable.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensaje = "";
            if (txtCodEmpleadoResponsable.Text != "" && !Validar.EsNumero(txtCodEmpleadoResponsable.Text))
                sMensaje = "El Código del Responsable no es válido";
            if (sMensaje == "" && txtCodEmpleadoResponsable.Text != "")
                if (sEmpleado == "")
                    sMensaje = "El Responsable no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            lblMensajes.Text = sMensaje;
        }

        BuscarDescripcionCursoCapacitacion bsBuscarDescripcionCursoCapacitacion;

        /// <summary>
        /// Only the first invalid date is reported, since the checks are chained with else-if. The
        /// grid is loaded only when both dates are blank or valid.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            lblMensajes.Text = "";
            if (txtFechaHoraIni.Text != "" && !Validar.EsFecha(txtFechaHoraIni.Text))
                sMensaje = "La Fecha Inicial no es Valida";
            else if (txtFechaHoraFin.Text != "" && !Validar.EsFecha(txtFechaHoraFin.Text))
                sMensaje = "La Fecha Fin no es Valida";
            if (sMensaje == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMensaje;
        }

        private void dgCursoCapacitacionFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header, footer and separator rows have no delete link, so only data rows, including
            // alternating ones, get the confirmation script.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;
            LinkButton objCmd;
            // Assumes every data row has a LinkButton named cmdEliminar in cell 2. A missing
            // control would make objCmd null and throw on the next line.
            objCmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
            objCmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
        }

        /// <summary>
        /// Follows the same pattern as the employee lookup. The city name comes from
        /// ActividadBD.ValidaCiudad, which is queried only for numeric codes, and an empty result
        /// means the city does not exist.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e)
        {
            string sCiudad = "";
            using (ActividadBD bsActividadBD = new ActividadBD(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    sCiudad = bsActividadBD.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }

            lblMensajes.Text = "";
            txtCiudad.Text = "";
            string sMensaje = "";
            if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            if (sMensaje == "" && txtCodCiudad.Text != "")
                if (sCiudad == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudad.Text = sCiudad;
            lblMensajes.Text = sMensaje;
        }

        private void dgCursoCapacitacionFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Sets the requested page, then reloads the data so the grid shows that page with the
            // current filters.
            if (Page.IsPostBack)
            {
                dgCursoCapacitacionFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        /// <summary>
        /// Follows the same lookup pattern for the course code. A match fills txtCursoCapacitacion,
        /// which CargarDataGrid then uses as the course name filter.
        /// </summary>
        private void txtCodCurso_TextChanged(object sender, EventArgs e)
        {
            string sCurso = "";
            using (CursoCapacitacionBD bsCodCurso = new CursoCapacitacionBD(Motor))
            {
                if (txtCodCurso.Text != "" && Validar.EsNumero(txtCodCurso.Text))
                    sCurso = bsCodCurso.ValidaCurso(txtCodCurso.Text);
            }

            lblMensajes.Text = "";
            txtCursoCapacitacion.Text = "";
            string sMensaje = "";
            if (txtCodCurso.Text != "" && !Validar.EsNumero(txtCodCurso.Text))
                sMensaje = "El Código del Curso no es válido";
            if (sMensaje == "" && txtCodCurso.Text != "")
                if (sCurso == "")
                    sMensaje = "El Curso no existe";
                else
                    txtCursoCapacitacion.Text = sCurso;
            lblMensajes.Text = sMensaje;
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Handles deletion requested by the standard filter. ParametrosReservados must contain
        /// OPCIONES (the status, tested with the same mask) and CODCURSOCAPACITACION (the key).
        /// Setting ValidarEliminar to false tells the filter control the deletion did not happen.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            if ((int.Parse(ParametrosReservados["OPCIONES"]) & FINALIZA) == FINALIZA)
            {
                FiltroEstandarUC1.ValidarEliminar = false;
                base.MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Curso no lo permite", ExcepcionTipo.Validacion);
                return;
            }

            string Id = ParametrosReservados["CODCURSOCAPACITACION"];
            try
            {
                using (CursoCapacitacionPrc bsCursoCapacitacion = new CursoCapacitacionPrc(Motor))
                {
                    bsCursoCapacitacion.Borrar(decimal.Parse(Id));
                    base.MostrarMensajes("El registro se elimino correctamente.", ExcepcionTipo.Error);
                }
            }
            catch (ApplicationException)
            {
                FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = "El Curso de Capacitacion no se puede Eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "CursoCapacitacionFltUC");
            }
        }
        public override void Exportar()
        {
            // Exporting is handed entirely to the standard filter control.
            FiltroEstandarUC1.Exportar();
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
             
            }
        }
    }
}
