/*
 * Lists prepension records for searching and deleting, and sends the user to PrepensionUC to
 * create or edit one. The Init handler builds the Motor from the session certificate. Page_Load
 * then registers the lookup scripts and, on the first request only, fills the pension type and
 * state dropdowns. A search checks the date range and hands a filter command from
 * PrepensionPrc.CargarFiltro to FiltroEstandarUC1, and the same load runs again after paging and
 * after deleting. A deletion, from the grid or through Eliminar, is refused when the stored state
 * code passes a bit test against 5. Otherwise the requirement rows are removed before the main
 * record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Web
{
    /// <summary>
    ///		Descripción breve de PrepensionFltUC.
    /// </summary>
    public class PrepensionFltUC : IUserControlFiltro
    {
        #region Atributos
        protected System.Web.UI.WebControls.DataGrid dgPrepensionFlt;
        Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtDesde;
        protected System.Web.UI.WebControls.TextBox txtHasta;
        protected System.Web.UI.WebControls.DropDownList ddlCodPrepensionEstado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodPensionTipo;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private const int FINALIZA = 5;
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion Atributos
        #region Formulario
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The startup scripts and the lookup button's onclick are set on every request,
            // postbacks included. The lookup receives the client IDs of txtCodEmpleado and
            // txtEmpleado as its targets.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The dropdowns are bound only on the first request. On postbacks their items and
            // selections come back from view state, so binding them again here would reset the
            // user's choice.
            if (! this.Page.IsPostBack)
            {
                PrepensionTipoLsSel lsselPrepensionTipo = new PrepensionTipoLsSel(Motor, true);
                lsselPrepensionTipo.CargarDatos();

                this.ddlCodPensionTipo.DataSource = lsselPrepensionTipo.DataSource;
                this.ddlCodPensionTipo.DataTextField = lsselPrepensionTipo.DataTextField;
                this.ddlCodPensionTipo.DataValueField = lsselPrepensionTipo.DataValueField;
                this.ddlCodPensionTipo.DataBind();

                PrepensionEstadoLsSel lsselPrepensionEstado = new PrepensionEstadoLsSel(Motor, true);
                lsselPrepensionEstado.CargarDatos();

                this.ddlCodPrepensionEstado.DataSource = lsselPrepensionEstado.DataSource;
                this.ddlCodPrepensionEstado.DataTextField = lsselPrepensionEstado.DataTextField;
                this.ddlCodPrepensionEstado.DataValueField = lsselPrepensionEstado.DataValueField;
                this.ddlCodPrepensionEstado.DataBind();
               
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // base.OnInit raises the Init event, so it must follow InitializeComponent, which
            // attaches PrepensionFltUC_Init. In the other order Motor would still be null when
            // Page_Load runs.
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PrepensionFltUC_Init);

        }
        #endregion

        #region Eventos
        private void PrepensionFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensajeError = "";
            lblMensajes.Text = "";
            // Each date may be blank or a valid date. Only the first failing field is reported,
            // and the start date is checked first.
            if (!Validar.EsFechaBlanco(txtDesde.Text))
                sMensajeError = "La Primera Fecha del Intervalo no es Valida";
            else
                if (!Validar.EsFechaBlanco(txtHasta.Text))
                    sMensajeError = "La Segunda Fecha del Intervalo no es Valida";
            if (sMensajeError == "")
            {
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sMensajeError;

        }

        // ************************************************************
        // DataBind
        // ************************************************************
        private void CargarDataGrid()
        {
            // A date is passed as a short date string, or as an empty string when the text is not
            // a valid date; for example, an empty txtHasta sends "". This method also runs after
            // paging and deleting, where no date validation comes before it.
            string sDesde = "";
            string sHasta = "";

            if (Validar.EsFecha(txtDesde.Text))
                sDesde = Fecha.ParseFecha(txtDesde.Text).ToShortDateString();
            if (Validar.EsFecha(txtHasta.Text))
                sHasta = Fecha.ParseFecha(txtHasta.Text).ToShortDateString();

            try
            {
                PrepensionPrc PrepensionPrc = new PrepensionPrc(Motor);
                IDbCommand dbParametros = PrepensionPrc.CargarFiltro(this.txtCodEmpleado.Text == "" ? 0 : decimal.Parse(this.txtCodEmpleado.Text), sDesde, sHasta, this.ddlCodPensionTipo.SelectedItem.Text == "(todo)" ? 0 : 
                    decimal.Parse(this.ddlCodPensionTipo.SelectedItem.Value), this.ddlCodPrepensionEstado.SelectedItem.Text == "(todo)" ? 0 : decimal.Parse(this.ddlCodPrepensionEstado.SelectedItem.Value));
                FiltroEstandarUC1.CargarDatosCommand(dbParametros);
            
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "PrepensionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "PrepensionFltUC");
            }
        }

 
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            this.Session["Navegar"] = new Navegar(enumModoNavegar.Mantenimiento, "Default.aspx?IdMenu=BSPR&IdControl=BS/PrepensionUC&Modo=I");
            this.Response.Redirect("Default.aspx?IdMenu=BSPR&IdControl=BS/PrepensionUC&Modo=I");
        }
        #endregion Eventos
        #region DataGrid
        private void dgPrepensionFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            const int FINALIZA = 5;
            // Cell 2 of the grid row holds the employee code that identifies the record.
            int codigoEstado = LeerEstadoPrepension(decimal.Parse(e.Item.Cells[2].Text));
            // The bit test against binary 101 blocks deletion for states 5 and 7 but not for 1 or
            // 4. A missing record reads as 0 and is not blocked.
            if ((codigoEstado & FINALIZA) == FINALIZA)
            {
                string mostrarVentana = "<script> alert('Este Registro no se puede Eliminar, El Estado del registro no lo permite'); </script>";
                this.Page.RegisterStartupScript("Ventana", mostrarVentana);
            }
            else
            {
                string sCodigoEmpleado = e.Item.Cells[2].Text;

                try
                {
                    using (PrepensionBD MotorPrepension = new PrepensionBD(Motor))
                    {
                        using (PrepensionRequisitoBD MotorPensionRequisito = new PrepensionRequisitoBD(Motor))
                        {
                            // The employee's requirement rows are deleted before the main
                            // prepension record, and then the list is reloaded with the current
                            // filter.
                            MotorPensionRequisito.Borrar(decimal.Parse(sCodigoEmpleado));
                            MotorPrepension.Borrar(decimal.Parse(sCodigoEmpleado));
                            CargarDataGrid();
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "PrepensionFltUC");
                }
            }
        }

        private void dgPrepensionFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The Navegar entry points back to this filter control, and the redirect opens
            // PrepensionUC in update mode with the row's employee code in the query string.
            string sCodEmpleado = e.Item.Cells[2].Text;

            // Mando a llamar otra pagina para que este la modifique
            this.Session["Navegar"] = new Navegar(enumModoNavegar.Mantenimiento, "Default.aspx?IdMenu=BSPR&IdControl=BS/PrepensionFltUC");
            this.Response.Redirect("Default.aspx?IdMenu=BSPR&IdControl=BS/PrepensionUC&Modo=U&" + "CodEmpleado=" + sCodEmpleado);

        }
        private void dgPrepensionFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows carry the cmdEliminar link, so header, footer and pager rows are
            // skipped before the client-side delete confirmation is attached.
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton Borrar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                Borrar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
            }
        }


        #endregion DataGrid

        #region Eventos
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            // The lookup runs only for a non-empty numeric code. Empty input is allowed on this
            // filter and leaves no message. "abc" gives the invalid-code message. A numeric code
            // with no description gives the not-found message; otherwise the name fills
            // txtEmpleado.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensajeError = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sMensajeError = "El Código del Empleado no es válido";
            if (sMensajeError == "" && txtCodEmpleado.Text != "")
            {
                if (sEmpleado == "")
                    sMensajeError = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajeError;
        }
        #endregion Eventos

        private void dgPrepensionFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                // The new page index is set before the query runs again, so the reload shows the
                // requested page.
                this.dgPrepensionFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }
        /// <summary>
        /// The employee code arrives under the CODEMPLEADO key. The key lookup, the parse and the
        /// state read all happen before the try, so a missing key or a non-numeric value reaches
        /// the caller as an exception.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            const int FINALIZA = 5;
            int codigoEstado = LeerEstadoPrepension(decimal.Parse(ParametrosReservados["CODEMPLEADO"]));
            if ((codigoEstado & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado del registro no lo permite", ExcepcionTipo.Advertencia);
                FiltroEstandarUC1.ValidarEliminar = false;
            }
            else
            {

                try
                {
                    using (PrepensionBD MotorPrepension = new PrepensionBD(Motor))
                    {
                        using (PrepensionRequisitoBD MotorPensionRequisito = new PrepensionRequisitoBD(Motor))
                        {
                            MotorPensionRequisito.Borrar(decimal.Parse(ParametrosReservados["CODEMPLEADO"]));
                            MotorPrepension.Borrar(decimal.Parse(ParametrosReservados["CODEMPLEADO"]));
                            CargarDataGrid();
                            MostrarMensajes("Se elimino el registro", ExcepcionTipo.Mensaje);
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "PrepensionFltUC");
                }
            }

        }
        /// <summary>
        /// Returns the state code of the employee's prepension record, or 0 when no row is found.
        /// With 0 the callers' bit test lets the deletion go ahead.
        /// </summary>
        private int LeerEstadoPrepension(decimal dCodEmpleado)
        {
            using (PrepensionBD bdPrepension = new PrepensionBD(Motor))
            {
                bdPrepension.Seleccionar(dCodEmpleado);
                EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable dtbPrepension = (EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable)bdPrepension.DataSource;
                if (dtbPrepension.Rows.Count == 0)
                    return 0;
                return Convert.ToInt32(((EvbeLio.BS.BD.PrepensionDs.Prepension_TBSRow)dtbPrepension.Rows[0]).CodPrepensionEstado);
            }
        }

        #region Exportar

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion Exportar

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
