/*
 * Lists activity types, filtered by activity group and by the text typed for the type name. On
 * first load the group list is bound. A search builds a command through
 * TipoActividadPrc.CargarGrid and hands it to FiltroEstandarUC1, which runs it and shows the rows.
 * The new link and the DataGrid edit handler store a Navegar object in session and redirect to the
 * ActividadTipoUC editor, in insert or update mode. Deletes go through Eliminar using the
 * CODACTIVIDADTIPO reserved parameter, and export is passed to the standard filter control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    public class TipoActividadFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.DataGrid dgActividadTipoFlt;
        protected System.Web.UI.WebControls.DropDownList ddlCodActividadGrupo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.TextBox txtActividadTipo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Built in ActividadTipoFltUC_Init from the session certificate; OnInit attaches that
        /// handler before base.OnInit raises Init, so Motor is ready for Page_Load.
        /// </summary>
        private Motor Motor;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The group list is bound only on the first request, so postbacks keep the selected
            // group from view state.
            if (!Page.IsPostBack)
            {
                ActividadGrupoLsSel ActividadGrupos = new ActividadGrupoLsSel(Motor, true);
                ActividadGrupos.CargarDatos();
                ddlCodActividadGrupo.DataSource = ActividadGrupos.DataSource;
                ddlCodActividadGrupo.DataTextField = ActividadGrupos.DataTextField;
                ddlCodActividadGrupo.DataValueField = ActividadGrupos.DataValueField;
                ddlCodActividadGrupo.DataBind();
            }
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ActividadTipoFltUC_Init);
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMsgError = "";
            lblMensajes.Text = "";
            if (sMsgError == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMsgError;
        }
        private void CargarDataGrid()
        {
            try
            {
                using (ActividadTipoBD ActividadTipo = new ActividadTipoBD(Motor))
                {
                    ActividadTipo.Seleccionar(decimal.Zero);
                }

                using (TipoActividadPrc TipoActividad = new TipoActividadPrc(Motor))
                {
                    decimal codActividadGrupo = ddlCodActividadGrupo.SelectedItem.Text == "(todo)" ? decimal.Zero : decimal.Parse(ddlCodActividadGrupo.SelectedItem.Value);
                    // The typed name is trimmed, so text made only of spaces is sent as an empty
                    // filter.
                    IDbCommand comando = TipoActividad.CargarGrid(codActividadGrupo, txtActividadTipo.Text.Trim());

                    // The command is run by the standard filter control, not by this class, so
                    // paging and display of the rows happen there.
                    FiltroEstandarUC1.CargarDatosCommand(comando);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The session Navegar entry is set before the redirect because Response.Redirect ends
            // the request, and any code placed after it would not run.
            Session["Navegar"] = new Navegar(enumModoNavegar.Limpiar, "Default.aspx?IdMenu=BSEVTA&IdControl=BS/ActividadTipoUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSEVTA&IdControl=BS/ActividadTipoUC&Modo=I");
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                
            }
        }

        private void dgActividadTipoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The type code is read from the third cell of the clicked row, so the grid's column
            // order must keep the code there.
            string sCodActividadTipo = e.Item.Cells[2].Text;
            try
            {
                using (ActividadTipoBD ActividadTipo = new ActividadTipoBD(Motor))
                {
                    ActividadTipo.Borrar(Decimal.Parse(sCodActividadTipo));
                    // The grid is reloaded after the delete so that the removed row disappears.
                    CargarDataGrid();
                }
            }
            catch (ApplicationException er)
            {
                lblMensajes.Text = er.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "TipoActividadFltUC");
            }
        }

        private void dgActividadTipoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodActividadTipo = e.Item.Cells[2].Text;
            Session["Navegar"] = new Navegar(enumModoNavegar.Limpiar, "Default.aspx?IdMenu=BSEVTA&IdControl=BS/TipoActividadFltUC");
            // The code from the row is passed as Consecutivo in update mode, and Navegar points
            // back to this filter page.
            Response.Redirect("Default.aspx?IdMenu=BSEVTA&IdControl=BS/ActividadTipoUC&Modo=U&Consecutivo=" + sCodActividadTipo);
        }

        private void ActividadTipoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void dgActividadTipoFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Display the delete confirmation message on the client.
                LinkButton btnEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void dgActividadTipoFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                CargarDataGrid();
            } // if isPostback
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The ParametrosReservados key must exist; the dictionary indexer throws otherwise,
            // and that happens before the try block.
            string sCodActividadTipoEliminar = ParametrosReservados["CODACTIVIDADTIPO"];

            try
            {
                using (TipoActividadPrc TipoActividad = new TipoActividadPrc(Motor))
                {
                    TipoActividad.Eliminar(decimal.Parse(sCodActividadTipoEliminar));
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // A message that starts with "No" is taken to mean the type still has related
                // records. The message is then replaced, and ValidarEliminar is set to false on
                // the filter control.
                if (ex.Message.Substring(0, 2).ToString() == "No")
                {
                    lblMensajes.Text = "El Tipo de Actividad no se puede Eliminar, tiene registros asociados";
                    FiltroEstandarUC1.ValidarEliminar = false;
                }
                else
                    lblMensajes.Text = ex.Message;
            }
        }

        public override void Exportar()
        {
            // The message is cleared before exporting so that an earlier error does not remain
            // next to the export.
            lblMensajes.Text = string.Empty;
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
