/*
 * Drives a filter screen for activities. On first load it fills the state drop-down, and on every
 * request it wires client-side lookup scripts to the city and activity-type buttons. On search it
 * checks the city code, builds a filtered command through ActividadPrc.CargarFiltro and hands it
 * to FiltroEstandarUC1. Text-changed handlers resolve typed codes into names through ActividadBD.
 * Deletion comes either from the grid's delete command or from the overridden Eliminar, and both
 * refuse records whose status value has all FINALIZA bits set. A Motor built from the session
 * certificate in Init is used by every database call, so Init must run before Load and the event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvbeLio.BS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    public class ActividadFltUC : IUserControlFiltro
    {
        protected System.Web.UI.WebControls.DataGrid dgActividadFlt;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlCodActividadTipo;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.DropDownList ddlModalidad;
        /// <summary>
        /// Connection context created in ActividadFltUC_Init from the session Certificado and
        /// shared by every data and process object in this control.
        /// </summary>
        private Motor Motor;
        private const int INSCRIBE = 1;
        protected System.Web.UI.WebControls.TextBox TxtCodActividad;
        protected System.Web.UI.WebControls.Button BtnActividad;
        protected System.Web.UI.WebControls.TextBox TxtActividad;
        /// <summary>
        /// Bit mask tested with &amp; against the status value from grid cell 10 or the OPCIONES
        /// parameter: deletion is refused only when both low bits are set, e.g. 3 &amp; 3 = 3 and 7
        /// &amp; 3 = 3 block, while 1 &amp; 3 = 1 and 2 &amp; 3 = 2 do not.
        /// </summary>
        private const int FINALIZA = 3;
        protected FiltroEstandarUC FiltroEstandarUC1;
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Startup scripts are registered on every request, postbacks included, so the
            // client-side lookup and confirm functions exist after each round trip.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The lookup scripts receive the client IDs of the code and name boxes so the chosen
            // values can be written back into them.
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
            BtnActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadTipoConPostBackIl("", TxtCodActividad.ClientID, TxtActividad.ClientID));
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The state list is bound only on first load; on postbacks view state keeps its items
            // and the user's selection.
            if (!this.Page.IsPostBack)
            {
                ActividadEstadoLsSel LsSel = new ActividadEstadoLsSel(Motor, true);
                LsSel.CargarDatos();
                ddlEstado.DataSource = LsSel.DataSource;
                ddlEstado.DataTextField = LsSel.DataTextField;
                ddlEstado.DataValueField = LsSel.DataValueField;
                ddlEstado.DataBind();


            }
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.TxtCodActividad.TextChanged += new System.EventHandler(this.TxtCodActividad_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ActividadFltUC_Init);

        }
        #endregion

        #region Metodos

        /// <summary>
        /// An empty city code passes. A non-numeric code, or one for which ValidaCiudad returns an
        /// empty name, sets a message in lblMensajes. The grid is reloaded only when no message was
        /// set.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            lblMensajes.Text = "";
            // Validar Ciudad
            using (ActividadBD ActividadBD = new ActividadBD(Motor))
            {
                if (txtCodCiudad.Text != "")
                {
                    if (!Validar.EsNumero(txtCodCiudad.Text))
                        sMensaje = "El Código de la Ciudad no es válido";
                    else
                        if (ActividadBD.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                        sMensaje = "La Ciudad no existe";
                }
            }


            if (sMensaje == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMensaje;
        }



        /// <summary>
        /// Builds the filter command from the current inputs. Any exception is logged through
        /// UtilHG.EventoCatch and its message is shown in lblMensajes instead of propagating.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                // Cargar Dataset

                using (ActividadBD ActividadBD = new ActividadBD(Motor))
                {
                    ActividadBD.Seleccionar(decimal.Zero);                    
                }

                using (ActividadPrc prc = new ActividadPrc(Motor))
                {
                    // A blank or non-numeric activity code becomes 0, e.g. "abc" gives 0 and "12"
                    // gives 12.
                    decimal cod = (TxtCodActividad.Text == "" ? 0 :
            (Validar.EsNumero(TxtCodActividad.Text) ? decimal.Parse(TxtCodActividad.Text) : 0));

                    IDbCommand Cmd = prc.CargarFiltro(cod,
                        (txtCodCiudad.Text == "" ? decimal.Zero : decimal.Parse(txtCodCiudad.Text)),
                        (ddlEstado.SelectedItem.Text == "(todo)" ? "" : ddlEstado.SelectedItem.Value.ToString()),
                        (ddlModalidad.SelectedItem.Text == "(todo)" ? "" : ddlModalidad.SelectedItem.Value.ToString())
                        );

                    // The shared filter control receives the command; this control does not
                    // execute it itself.
                    FiltroEstandarUC1.CargarDatosCommand(Cmd);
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
            // A Navegar entry is stored in session before redirecting to ActividadUC in insert
            // mode (Modo=I).
            Session["Navegar"] = new Navegar(enumModoNavegar.HijoTransaccionNuevo, "Default.aspx?IdMenu=BSEVAC&IdControl=BS/ActividadUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSEVAC&IdControl=BS/ActividadUC&Modo=I");
        }

        /// <summary>
        /// Cell 10 of the row holds the status value and cell 2 the activity code. The grid's
        /// column order must keep those positions, or this handler and dgActividadFlt_EditCommand
        /// read the wrong data.
        /// </summary>
        private void dgActividadFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {

            if ((int.Parse(e.Item.Cells[10].Text) & FINALIZA) == FINALIZA)
            {

                MostrarMensajes("Este Registro no se puede Eliminar, El Estado de la Actividad no lo permite", ExcepcionTipo.Error);

            }
            else
            {
                string CodActividad = e.Item.Cells[2].Text;
                try
                {
                    using (ActividadBD ActividadBD = new ActividadBD(Motor))
                    {
                        // Only after a successful delete is the grid reloaded.
                        // ApplicationException messages are shown as they are; any other exception
                        // goes through UtilHGPrc.EventoCatch, and the text it returns is shown.
                        ActividadBD.Borrar(decimal.Parse(CodActividad));
                    }
                    CargarDataGrid();
                }
                catch (ApplicationException Ex)
                {
                    lblMensajes.Text = Ex.Message;
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "BS", "ActividadFltUC");
                }
            }
        }

        #endregion

        /// <summary>
        /// Puts the activity code in session and redirects to ActividadUC in update mode, passing
        /// the code as Consecutivo and the status cell as Opcion. The Navegar entry points back to
        /// this filter screen.
        /// </summary>
        private void dgActividadFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string CodActividad = e.Item.Cells[2].Text;
            Session["CodActividad"] = CodActividad;
            Session["Navegar"] = new Navegar(enumModoNavegar.HijoTransaccionNuevo, "Default.aspx?IdMenu=BSEVAC&IdControl=BS/ActividadFltUC");
            Response.Redirect("Default.aspx?IdMenu=BSEVAC&IdControl=BS/ActividadUC&Modo=U&Consecutivo=" + CodActividad + "&Opcion=" + e.Item.Cells[10].Text);
        }

        private void ActividadFltUC_Init(object sender, EventArgs e)
        {
            // Runs on Init, before Page_Load, so Motor is ready for every later handler.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void dgActividadFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry the delete link; header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());

            }
        }

        /// <summary>
        /// Resolves a typed city code into its name. The lookup runs only for a non-empty numeric
        /// code. The name box and message are then cleared, and either the name or an error is
        /// written back: "x1" gives the invalid-code message, and a numeric code with no match
        /// gives the missing-city message.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e)
        {
            string sCiudad = "";
            string sMensaje;
            using (ActividadBD ActividadBD = new ActividadBD(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    sCiudad = ActividadBD.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }
            lblMensajes.Text = "";
            txtCiudad.Text = "";
            sMensaje = "";
            if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";
            if (sMensaje == "" && (txtCodCiudad.Text != ""))
            {
                if (sCiudad == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudad.Text = sCiudad;
            }
            lblMensajes.Text = sMensaje;
        }

        private void dgActividadFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                // Moves the grid to the requested page and reloads the data so that page is shown.
                dgActividadFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        /// <summary>
        /// Same flow as txtCodCiudad_TextChanged, but it resolves the code through
        /// ValidaActividadTipo and fills TxtActividad.
        /// </summary>
        private void TxtCodActividad_TextChanged(object sender, System.EventArgs e)
        {
            string sActividad = "";
            string sMensaje;
            using (ActividadBD ActividadBD = new ActividadBD(Motor))
            {
                if (TxtCodActividad.Text != "" && Validar.EsNumero(TxtCodActividad.Text))
                    sActividad = ActividadBD.ValidaActividadTipo(decimal.Parse(TxtCodActividad.Text));
            }
            lblMensajes.Text = "";
            TxtActividad.Text = "";
            sMensaje = "";
            if (TxtCodActividad.Text != "" && !Validar.EsNumero(TxtCodActividad.Text))
                sMensaje = "El Código de la actividad no es válido";
            if (sMensaje == "" && (TxtCodActividad.Text != ""))
            {
                if (sActividad == "")
                    sMensaje = "La actividad no existe";
                else
                    TxtActividad.Text = sActividad;
            }
            lblMensajes.Text = sMensaje;
        }

        public override void Configuracion()
        {
            // Three flags are passed to ConfigurarBotones to set up the base control's buttons.
            ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // OPCIONES carries the status and CODACTIVIDAD the key. A non-numeric OPCIONES skips
            // the status check and goes straight to deletion.
            if (Validar.EsNumero(ParametrosReservados["OPCIONES"]) && (int.Parse(ParametrosReservados["OPCIONES"]) & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado de la Actividad no lo permite", ExcepcionTipo.Advertencia);
                // ValidarEliminar on the filter control is cleared whenever deletion is refused,
                // or when it fails with an ApplicationException.
                FiltroEstandarUC1.ValidarEliminar = false;
            }
            else
            {
                string CodActividad = ParametrosReservados["CODACTIVIDAD"];
                try
                {
                    using (ActividadPrc prc = new ActividadPrc(Motor))
                    {
                        prc.Borrar(decimal.Parse(CodActividad));
                        // On success it redirects through RedireccionDesdeCRUD with "S" and "D".
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
                catch (ApplicationException)
                {
                    FiltroEstandarUC1.ValidarEliminar = false;
                    // An ApplicationException is reported as the record having associated rows;
                    // the exception's own message is not shown.
                    lblMensajes.Text = "La Actividad no se puede Eliminar, tiene registros asociados";
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "BS", "ActividadFltUC");
                }
            }
        }

        public override void Exportar()
        {
            // Exporting is delegated to the shared filter control.
            FiltroEstandarUC1.Exportar();
        }

        }
}
